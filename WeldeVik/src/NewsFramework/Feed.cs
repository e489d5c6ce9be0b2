using System.Collections.Generic;

namespace WeldeVik.NewsFramework
{
    /// <summary>
    /// A fetched feed, stored in isolated storage.
    /// </summary>
    public sealed class Feed
    {
        #region Public Properties

        public string URL { get; set; }

        public List<RssItem> Items { get; set; }

        public bool IsLoaded { get; set; }

        #endregion
    }
}
