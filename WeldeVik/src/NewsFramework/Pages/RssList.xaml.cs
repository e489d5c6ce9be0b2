/*
 * Shows one feed's articles, with the feed chosen by the title query parameter. A stored copy is
 * shown at once, then a fresh fetch either replaces the list or marks the header as failed.
 */
using System.Windows;
using System.Windows.Controls;
using Microsoft.Phone.Controls;

namespace WeldeVik.NewsFramework.Pages {
    public partial class RssList : PhoneApplicationPage {
        FeedInfo _FeedInfo;

        public RssList() {
            InitializeComponent();
            App.PageConstructing(this);
        }

        protected override void OnNavigatedTo(System.Windows.Navigation.NavigationEventArgs e) {
            _FeedInfo = App.Feeds[base.NavigationContext.QueryString["title"]];
            feedHeader.Text = _FeedInfo.Title;

            if (FeedData.Feeds.ContainsKey(_FeedInfo.URL)) {
                listItems.DataContext = new RssListViewModel(FeedData.Feeds[_FeedInfo.URL].Items);
            }
            else {
                feedHeader.Text = FxConstants.StatusUpdating;
            }

            FeedData.Load(_FeedInfo, feedResponse => {
                // The update is queued on the page's dispatcher, so the controls are changed on
                // its UI thread.
                this.Dispatcher.BeginInvoke(() => {
                    // On failure any list already shown stays. The message box appears only for a
                    // fetch error, not for a null item list.
                    if (feedResponse.Error == null && feedResponse.Item.IsLoaded) {
                        listItems.DataContext = new RssListViewModel(feedResponse.Item.Items);
                        feedHeader.Text = _FeedInfo.Title;
                    }
                    else {
                        feedHeader.Text = FxConstants.StatusUpdateFailed;
                    }

                    if (feedResponse.Error != null) {
                        MessageBox.Show(FxConstants.ConnectionError);
                    }
                });
            });
        }

        private void listItems_SelectionChanged(object sender, SelectionChangedEventArgs e) {
            // SelectedIndex is -1 when the selection is cleared, and then nothing navigates.
            if (listItems.SelectedIndex > -1) {
                Fx.Instance.GoToPageInAssembly(FxConstants.LocalNamespace, "/Pages/RssView.xaml?feed={0}&item={1}".FormatWith(_FeedInfo.URL, listItems.SelectedIndex));
            }
        }
    }
}
