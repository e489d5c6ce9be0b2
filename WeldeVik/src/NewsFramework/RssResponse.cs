using System;
using System.Collections.Generic;

namespace WeldeVik.NewsFramework
{
    /// <summary>
    /// What RssClient read from a feed, or the error that stopped it.
    /// </summary>
    internal sealed class RssResponse
    {
        #region Public Properties

        public string URL { get; set; }

        public List<RssItem> Items { get; set; }

        public string Title { get; set; }

        public string Description { get; set; }

        public Exception Error { get; set; }

        #endregion
    }
}
