using System;
using System.Net;

namespace WeldeVik.NewsFramework
{
    /// <summary>
    /// The state of a feed request that RssClient hands to its response callback.
    /// </summary>
    internal sealed class RssResponseCallback
    {
        #region Public Properties

        public string URL { get; set; }

        public HttpWebRequest Request { get; set; }

        public int Count { get; set; }

        public IRssItemParser ExtendedParser { get; set; }

        public Action<RssResponse> Callback { get; set; }

        #endregion
    }
}
