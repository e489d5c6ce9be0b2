/*
 * Caches fetched feeds by URL and saved articles by link in static dictionaries. LoadFromStorage
 * fills them from storage, and each change writes the changed set back.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using WeldeVik.WindowsPhone;

namespace WeldeVik.NewsFramework
{
    /// <summary>
    /// The feed store: fetched feeds by URL and saved articles by link, kept in isolated storage.
    /// </summary>
    internal sealed class FeedData
    {
        private static Dictionary<string, Feed> _Feeds = new Dictionary<string, Feed>();
        private static Dictionary<string, RssItem> _RSSItems = new Dictionary<string, RssItem>();

        #region Public Properties

        public static Dictionary<string, Feed> Feeds { get { return _Feeds; } }

        public static Dictionary<string, RssItem> RSSItems { get { return _RSSItems; } }

        #endregion

        #region Public Methods

        public static void LoadFromStorage()
        {
            // Both dictionaries are replaced, so references taken earlier from Feeds or RSSItems
            // keep the old contents.
            _Feeds = Fx.Instance.ReadFeedItems();
            _RSSItems = Fx.Instance.ReadRssItems();
        }

        // Fetches the feed, keeps and stores it, then calls back with the feed or the error
        public static void Load(FeedInfo info, Action<FeedResponse> callback)
        {
            RssClient.FetchRssAsync(info.URL, Fx.Instance.RssItemCount, Fx.ExtendedParser, response =>
            {
                if (response.Error != null)
                {
                    callback(new FeedResponse { Error = response.Error });
                    return;
                }

                // If there is no error but Items is null, the feed has IsLoaded false; it is
                // handed back but neither kept nor saved.
                var feed = new Feed { URL = info.URL, Items = response.Items, IsLoaded = response.Items != null };
                if (feed.IsLoaded)
                {
                    // A newer fetch of the same URL replaces the older one, and then every kept
                    // feed is written again.
                    Feeds[info.URL] = feed;
                    Fx.Instance.SaveFeedItems(Feeds);
                }
                callback(new FeedResponse { Item = feed });
            });
        }

        public static void SaveRssItem(RssItem item)
        {
            RSSItems[item.Link] = item;
            StorageHelper.SaveFile(FxConstants.RSSItemsXmlFileName, RSSItems.Values.ToList());
        }

        public static void DeleteRssItem(RssItem item)
        {
            // Removing a link that is not stored changes nothing, yet the file is still rewritten.
            RSSItems.Remove(item.Link);
            StorageHelper.SaveFile(FxConstants.RSSItemsXmlFileName, RSSItems.Values.ToList());
        }

        #endregion
    }
}
