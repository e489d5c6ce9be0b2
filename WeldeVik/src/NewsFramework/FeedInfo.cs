/*
 * Holds one entry of the app's feed list. RssList finds it from the page's title parameter, shows
 * its Title and fetches its URL.
 */
namespace WeldeVik.NewsFramework
{
    /// <summary>
    /// A feed of the app's feed list.
    /// </summary>
    public sealed class FeedInfo
    {
        #region Public Properties

        public string Title { get; set; }

        public string Subtitle { get; set; }

        public string URL { get; set; }

        #endregion

        #region Constructor

        public FeedInfo(string title, string subtitle, string url)
        {
            Title = title;
            Subtitle = subtitle;
            URL = url;
        }

        #endregion
    }
}
