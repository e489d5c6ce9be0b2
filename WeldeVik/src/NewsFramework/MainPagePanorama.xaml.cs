/*
 * Fills a panorama's latest-news list in two stages. First it shows feed items cached in storage,
 * or an "updating" header when there are none. Then it replaces them with the result of an
 * asynchronous feed load. When the control loads, it binds the category list and the saved-article
 * list. Selections in the latest and saved lists navigate to the article page, passing the
 * selected index or the saved item's LineThree value in the query string. Two buttons hand off to
 * the phone's search and web browser tasks.
 */
using System.Windows;
using System.Windows.Controls;
using Microsoft.Phone.Controls;
using WeldeVik.WindowsPhone;
using System;
using System.Linq;


namespace WeldeVik.NewsFramework {
    public partial class MainPagePanorama : UserControl {
        public MainPagePanorama() {
            this.InitializeComponent();

            // Called after InitializeComponent so the named controls in the XAML already exist
            // when the workflow receives this control.
            App.Workflow.LoadMainPagePanorama(this);

            // Load up Latest
            LoadLatest();
        }


        /// <summary>
        /// Cached items from storage are shown at once so the list is not empty while waiting. The
        /// callback passed to FeedData.Load then replaces them with the fresh feed, or leaves them
        /// in place and marks the header as failed.
        /// </summary>
        void LoadLatest() {
            FeedInfo info = new FeedInfo(String.Empty, String.Empty, App.Feeds.Main);

            FeedData.LoadFromStorage();

            if (FeedData.Feeds.ContainsKey(App.Feeds.Main)) {
                var feed = FeedData.Feeds[App.Feeds.Main];

                if (feed.Items != null && feed.Items.Count > 0) {
                    listLatest.DataContext = new RssListViewModel(feed.Items);
                }
                else {
                    panoramaItemHeader.Header = FxConstants.StatusUpdating;
                }
            }
            else {
                panoramaItemHeader.Header = FxConstants.StatusUpdating;
            }

            // The callback updates controls only through Dispatcher.BeginInvoke, so its changes
            // run on the UI thread whatever thread delivers the response.
            FeedData.Load(info, feedResponse => {
                if (feedResponse.Error == null) {
                    Feed feed = feedResponse.Item;

                    this.Dispatcher.BeginInvoke(() => {
                        // A response with no error can still hold a feed that did not load; that
                        // case shows the failure header but no message box.
                        if (feed.IsLoaded) {
                            listLatest.DataContext = new RssListViewModel(feed.Items);
                            panoramaItemHeader.Header = FxConstants.LatestHeader;
                        }
                        else {
                            panoramaItemHeader.Header = FxConstants.StatusUpdateFailed;
                        }
                    });
                }
                else {
                    this.Dispatcher.BeginInvoke(() => {
                        panoramaItemHeader.Header = FxConstants.StatusUpdateFailed;
                        MessageBox.Show(FxConstants.ConnectionError);
                    });
                }
            });
        }

        private void listCategories_SelectionChanged(object sender, SelectionChangedEventArgs e) {
            CategoryViewModel.HandleSelection(sender, e);
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e) {
            listCategories.DataContext = App.ViewModelCategory;
            // Saved items are stored as a dictionary, so only its values are projected into the
            // list shown here.
            listSaved.DataContext = new RssListViewModel(FeedData.RSSItems.Select(i => i.Value).ToList());
        }

        private void listLatest_SelectionChanged(object sender, SelectionChangedEventArgs e) {
            // SelectedIndex is -1 when the selection is cleared, and that change must not
            // navigate.
            if (listLatest.SelectedIndex > -1) {
                // For example, tapping the fourth item gives "/Pages/RssView.xaml?latest=3".
                // RssView uses that index into the items of the App.Feeds.Main feed.
                Fx.Instance.GoToPageInAssembly(FxConstants.LocalNamespace, "/Pages/RssView.xaml?latest={0}".FormatWith(listLatest.SelectedIndex));
            }
        }

        private void listSaved_SelectionChanged(object sender, SelectionChangedEventArgs e) {
            if (listSaved.SelectedIndex > -1) {
                // RssView uses the "saved" value directly as a key into FeedData.RSSItems, so
                // LineThree must hold that dictionary's key.
                Fx.Instance.GoToPageInAssembly(FxConstants.LocalNamespace, "/Pages/RssView.xaml?saved={0}".FormatWith((listSaved.SelectedItem as ItemViewModel).LineThree));
            }
        }

        private void Button_Click(object sender, RoutedEventArgs e) {
            string host = App.Settings["AppHomepage"].Replace("http://", string.Empty).Replace("https://", string.Empty).Replace("www.", string.Empty);

            Microsoft.Phone.Tasks.SearchTask searchTask =
                new Microsoft.Phone.Tasks.SearchTask() {
                    SearchQuery = "{0} site:{1}".FormatWith(txtSearch.Text, host)
                };

            searchTask.Show();
        }

        private void Button_Click_1(object sender, RoutedEventArgs e) {
            Microsoft.Phone.Tasks.WebBrowserTask webBrowseTask  =
                new Microsoft.Phone.Tasks.WebBrowserTask(){
                    URL = "http://project.example"
                };

            webBrowseTask.Show();
        }
    }
}
