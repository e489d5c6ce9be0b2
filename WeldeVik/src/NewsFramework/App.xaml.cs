/*
 * Holds the framework's app-wide state in lazily built statics: the namespace taken from the
 * running Application type, the settings read under it, and the feed list found through a setting.
 * Launch and Activate load the category view model unless it is already loaded. Pages call
 * PageConstructing while being built to get their orientation and title from settings. Workflow
 * fills the main panorama's title and theme background, and writes and reads feeds and articles as
 * XML files through StorageHelper.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using WeldeVik.WindowsPhone;

namespace WeldeVik.NewsFramework
{
    public sealed class App
    {
        private static string _Namespace = null;
        private static Feeds _Feeds = null;
        private static AppSettings _AppSettings = null;
        /// <summary>
        /// The default ToString gives the type's full name, so an app class
        /// WeldeVik.NewsFramework.Demo.App yields WeldeVik.NewsFramework.Demo. Replace removes
        /// every ".App" in the name, not only the last one.
        /// </summary>
        internal static string Namespace { get {  if (string.IsNullOrEmpty(_Namespace)) _Namespace = Application.Current.ToString().Replace(".App", string.Empty); return _Namespace; } }
        /// <summary>
        /// Reading Feeds first builds Settings, which needs Namespace; the FeedsPath setting says
        /// where the feed list is.
        /// </summary>
        internal static Feeds Feeds { get { if (_Feeds == null) _Feeds = new Feeds(Namespace, Settings[FxConstants.FeedsPath]); return _Feeds; } }
        internal static AppSettings Settings { get { if (_AppSettings == null) _AppSettings = new AppSettings(Namespace); return _AppSettings; } }
        internal static int RssItemCount
        {
            get
            {
                // The setting is parsed again on each read, so a value that is not an integer
                // throws FormatException every time.
                return int.Parse(Settings[FxConstants.RssItemCount]);
            }
        }

        private static RssExtendedParser _RssExtendedParser;
        /// <summary>
        /// This is not created lazily and stays null until the app assigns it.
        /// </summary>
        public static RssExtendedParser ExtendedParser { get { return _RssExtendedParser; } set { _RssExtendedParser = value; } }

        private static CategoryViewModel _CategoryViewModel = null;
        internal static CategoryViewModel ViewModelCategory
        {
            get
            {
                return _CategoryViewModel ?? (_CategoryViewModel = new CategoryViewModel());
            }
        }

        public static void Launch()
        {
            Load();
        }


        public static void Activate()
        {
            Load();
        }

        public static void Deactivate()
        {
        }

        public static void Close()
        {
        }

        private static void Load()
        {
            // Activate uses this too, so returning to the app reloads only when the view model
            // reports that it has no data.
            if (!ViewModelCategory.IsDataLoaded)
            {
                ViewModelCategory.LoadData();
            }
        }

        public static void PageConstructing(Page page)
        {
            // Orientation support using string: Both/Portrait/Landscape
            var applicationPage = page as Microsoft.Phone.Controls.PhoneApplicationPage;
            // Matching is case-sensitive, and any other value allows both orientations. The page
            // must be a PhoneApplicationPage, or applicationPage is null.
            switch(Settings[FxConstants.PageOrientation])
            {
                case "Portrait":
                    applicationPage.SupportedOrientations = Microsoft.Phone.Controls.SupportedPageOrientation.Portrait;
                    break;
                case "Landscape":
                    applicationPage.SupportedOrientations = Microsoft.Phone.Controls.SupportedPageOrientation.Landscape;
                    break;
                default:
                    applicationPage.SupportedOrientations = Microsoft.Phone.Controls.SupportedPageOrientation.PortraitOrLandscape;
                    break;
            }

            var pageTitle = page.FindName(FxConstants.PageTitle);
            // A Panorama or Pivot named pageTitle gets AppTitle as its Title and a TextBlock gets
            // it as its Text; any other element, or none, is left alone.
            if (pageTitle is Microsoft.Phone.Controls.Panorama)
                ((Microsoft.Phone.Controls.Panorama)pageTitle).Title = Settings[FxConstants.AppTitle];
            else if (pageTitle is Microsoft.Phone.Controls.Pivot)
                ((Microsoft.Phone.Controls.Pivot)pageTitle).Title = Settings[FxConstants.AppTitle];
            else if (pageTitle is TextBlock)
                ((TextBlock)pageTitle).Text = Settings[FxConstants.AppTitle];
        }

        public static void MainPageLoading(Page mainPage)
        {
        }


        internal class Workflow
        {
            // Process panorama
            public static void LoadMainPagePanorama(System.Windows.Controls.UserControl panorama)
            {
                var panoramaTitle = panorama.FindName(FxConstants.PageTitle) as Microsoft.Phone.Controls.Panorama;
                panoramaTitle.Title = App.Settings[FxConstants.AppTitle];
                var backgroundFile = PhoneUI.CurrentPhoneBackground == PhoneBackground.Dark ? Settings[FxConstants.DarkThemeBackground] : Settings[FxConstants.LightThemeBackground];
                var imageBrush = panorama.FindName(FxConstants.ImageBrush) as System.Windows.Media.ImageBrush;
                // With namespace WeldeVik.NewsFramework.Demo and setting /Images/bg.jpg, this
                // gives /WeldeVik.NewsFramework.Demo;component/Images/bg.jpg, so the setting must
                // start with '/'.
                imageBrush.ImageSource = new System.Windows.Media.Imaging.BitmapImage(new Uri(FxConstants.DifferentAssemblyPath.FormatWith(Namespace, backgroundFile), UriKind.Relative));
            }

            // Save all feed items into xml cache
            public static void SaveFeedItems(Dictionary<string, Feed> feedItems)
            {
                // Only the values are written, and ReadFeedItems rebuilds the keys from each
                // feed's URL.
                var serializable = feedItems.Select(i => i.Value).ToList();
                StorageHelper.SaveFile<List<Feed>>(FxConstants.FeedItemsXmlFileName, serializable);
            }

            // Read all feed items
            public static Dictionary<string, Feed> ReadFeedItems()
            {
                var dictionary = new Dictionary<string, Feed>();
                var serializable = StorageHelper.ReadFile<List<Feed>>(FxConstants.FeedItemsXmlFileName);
                // Add throws ArgumentException if two stored feeds share a URL.
                serializable.ForEach(feedItem => dictionary.Add(feedItem.URL, feedItem));
                return dictionary;
            }

            // Read all rss items
            public static Dictionary<string, RssItem> ReadRssItems()
            {
                var dictionary = new Dictionary<string, RssItem>();
                var serializable = StorageHelper.ReadFile<List<RssItem>>(FxConstants.RSSItemsXmlFileName);
                // The keys are each article's Link, matching FeedData.SaveRssItem, so a repeated
                // Link throws here too.
                serializable.ForEach(rssItem => dictionary.Add(rssItem.Link, rssItem));
                return dictionary;
            }
        }
    }
}
