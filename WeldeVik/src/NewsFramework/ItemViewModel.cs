namespace WeldeVik.NewsFramework
{
    /// <summary>
    /// An entry of a list: a feed or an article.
    /// </summary>
    public sealed class ItemViewModel
    {
        #region Public Properties

        public string LineOne { get; set; }

        public string LineTwo { get; set; }

        public string LineThree { get; set; }

        #endregion
    }
}
