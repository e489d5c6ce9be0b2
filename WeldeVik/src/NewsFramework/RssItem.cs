namespace WeldeVik.NewsFramework
{
    /// <summary>
    /// An article of a feed, stored in isolated storage.
    /// </summary>
    public sealed class RssItem
    {
        #region Public Properties

        public string Title { get; set; }

        public string Link { get; set; }

        public string Description { get; set; }

        public string ThumbnailURL { get; set; }

        public string Content { get; set; }

        #endregion
    }
}
