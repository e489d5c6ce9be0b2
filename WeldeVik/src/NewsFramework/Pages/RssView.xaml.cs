/*
 * Shows one RSS item as generated HTML in a WebBrowser control. It picks the item from the query
 * string: a feed name with an item index, an index into the latest feed, or a saved-item key. The
 * application bar can save or delete the item from saved items, change the font size, open the
 * original link, and share the item by email or SMS. The constructor builds the bar and wires its
 * handlers. OnNavigatedTo resolves the item and fills the bar. browser_Loaded then renders the
 * page. The zoom buttons call the setContent script embedded by HTML_TEMPLATE instead of
 * navigating again.
 */
using System;
using WeldeVik.NewsFramework;
using WeldeVik.WindowsPhone;
using System.Windows;
using System.Windows.Media;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Shell;
using System.Windows.Controls;
using Microsoft.Phone.Tasks;

namespace WeldeVik.NewsFramework.Pages {
    public partial class RssView : PhoneApplicationPage {
        /// <summary>
        /// These bar items are created once per page instance and added again by
        /// PrepareApplicationBar on each navigation, so their handlers are attached only once.
        /// </summary>
        private ApplicationBarIconButton _Delete = new ApplicationBarIconButton(new Uri("/Images/appbar.delete.rest.png", UriKind.Relative));
        private ApplicationBarIconButton _Save = new ApplicationBarIconButton(new Uri("/Images/appbar.save.rest.png", UriKind.Relative));
        private ApplicationBarIconButton _ZoomOut = new ApplicationBarIconButton(new Uri("/Images/appbar.minus.rest.png", UriKind.Relative));
        private ApplicationBarIconButton _ZoomIn = new ApplicationBarIconButton(new Uri("/Images/appbar.new.rest.png", UriKind.Relative));
        private ApplicationBarIconButton _GoToOriginalSite = new ApplicationBarIconButton(new Uri("/Images/appbar.next.rest.png", UriKind.Relative));
        private ApplicationBarMenuItem _ShareViaEmail = new ApplicationBarMenuItem("share via email");
        private ApplicationBarMenuItem _ShareViaSMS = new ApplicationBarMenuItem("share via sms");

        /// <summary>
        /// Both strings receive query values through out parameters. _SelectedFeed is also reused
        /// to hold the "latest" index or the "saved" key.
        /// </summary>
        string _SelectedFeed = string.Empty,
        _SelectedItem = string.Empty;

        RssItem _SelectedRssItem;

        /// <summary>
        /// Font size in pixels, shared by the first render and both zoom handlers.
        /// </summary>
        int _CurrentFontSize = 16;
        /// <summary>
        /// Filled from the item in browser_Loaded; the zoom handlers pass it back to the page
        /// script unchanged.
        /// </summary>
        string _Content = string.Empty;


        public RssView() {
            InitializeComponent();
            App.PageConstructing(this);
            AddApplicationBar();
        }

        void AddApplicationBar() {
            // The bar starts empty. Its buttons are added in PrepareApplicationBar only after the
            // item is known, because the first button depends on whether the item is saved.
            base.ApplicationBar = new ApplicationBar() {
                IsMenuEnabled = true,
                IsVisible = true,
                Opacity = 1.0
            };

            _Delete.Text = "delete";
            _Delete.Click += new EventHandler(_Delete_Click);

            _Save.Text = "save";
            _Save.Click += new EventHandler(_Save_Click);

            _ZoomOut.Text = "zoom out";
            _ZoomOut.Click += new EventHandler(_ZoomOut_Click);

            _ZoomIn.Text = "zoom in";
            _ZoomIn.Click += new EventHandler(_ZoomIn_Click);

            _GoToOriginalSite.Text = "original site";
            _GoToOriginalSite.Click += new EventHandler(_GoToOriginalSite_Click);

            _ShareViaEmail.Click += new EventHandler(_ShareViaEmail_Click);
            _ShareViaSMS.Click += new EventHandler(_ShareViaSMS_Click);
        }

        void _ShareViaSMS_Click(object sender, EventArgs e) {
            SmsComposeTask smsTask = new SmsComposeTask();
            // The placeholders are replaced literally, so "{article-title}" and "{article-url}"
            // become the item's title and link wherever they appear in the template.
            smsTask.Body = App.Settings["ShareArticleBodyTemplate"].Replace("{article-title}", _SelectedRssItem.Title).Replace("{article-url}", _SelectedRssItem.Link);
            smsTask.Show();
        }

        void _ShareViaEmail_Click(object sender, EventArgs e) {
            EmailComposeTask emailTask = new EmailComposeTask();

            emailTask.Subject = App.Settings["ShareArticleSubjectTemplate"];
            emailTask.Body = App.Settings["ShareArticleBodyTemplate"].Replace("{article-title}", _SelectedRssItem.Title).Replace("{article-url}", _SelectedRssItem.Link);

            emailTask.Show();
        }

        void _Delete_Click(object sender, EventArgs e) {
            // After the saved state changes, the first bar button is swapped so Save and Delete
            // always reflect the current state.
            FeedData.DeleteRssItem(_SelectedRssItem);
            SetSaveOrDeleteButton();
        }

        void _Save_Click(object sender, EventArgs e) {
            FeedData.SaveRssItem(_SelectedRssItem);
            SetSaveOrDeleteButton();
        }

        void _ZoomOut_Click(object sender, EventArgs e) {
            // The new size is stored before it is sent, and it never drops below 2: 16 goes to 14,
            // while 2 stays at 2. The array order must match setContent(size, title, content).
            browser.InvokeScript("setContent", new String[] {
                (_CurrentFontSize = Math.Max(_CurrentFontSize - 2, 2)).ToString(),
                _SelectedRssItem.Title,
                _Content
            });
        }

        void _ZoomIn_Click(object sender, EventArgs e) {
            // There is no upper limit: each click adds 2, so 16 becomes 18, then 20.
            browser.InvokeScript("setContent", new String[] {
                (_CurrentFontSize += 2).ToString(),
                _SelectedRssItem.Title,
                _Content
            });
        }

        void _GoToOriginalSite_Click(object sender, EventArgs e) {
            WebBrowserTask webTask = new WebBrowserTask();
            webTask.URL = _SelectedRssItem.Link;
            webTask.Show();
        }

        protected override void OnNavigatedTo(System.Windows.Navigation.NavigationEventArgs e) {
            // The item index is read only when "feed" is also present. int.Parse throws if the
            // index is not numeric. If no key matches, _SelectedRssItem keeps its earlier value.
            // PrepareApplicationBar reads its Link, so an item must already be set.
            if (base.NavigationContext.QueryString.TryGetValue("feed", out _SelectedFeed) &&
                base.NavigationContext.QueryString.TryGetValue("item", out _SelectedItem)) {

                Feed feed = FeedData.Feeds[_SelectedFeed];
                _SelectedRssItem = feed.Items[int.Parse(_SelectedItem)];
            }
            else if (base.NavigationContext.QueryString.TryGetValue("latest", out _SelectedFeed)) {
                Feed feed = FeedData.Feeds[App.Feeds.Main];
                _SelectedRssItem = feed.Items[int.Parse(_SelectedFeed)];
            }
            else if (base.NavigationContext.QueryString.TryGetValue("saved", out _SelectedFeed)) {
                _SelectedRssItem = FeedData.RSSItems[_SelectedFeed];
            }

            // Set up brushes
            browser.Background = new SolidColorBrush(PhoneUI.CurrentPhoneBackground == PhoneBackground.Dark ? Color.FromArgb(255, 48, 34, 02) : Colors.White);
            // Runs on every navigation to the page, after the item is resolved.
            PrepareApplicationBar();
        }

        void PrepareApplicationBar() {
            // Clearing first stops repeated navigations from adding the same buttons and menu
            // items again.
            base.ApplicationBar.Buttons.Clear();
            base.ApplicationBar.MenuItems.Clear();
            // Save or Delete must stay at index 0, because SetSaveOrDeleteButton overwrites that
            // slot.
            base.ApplicationBar.Buttons.Add((FeedData.RSSItems.ContainsKey(_SelectedRssItem.Link)) ? _Delete : _Save);

            base.ApplicationBar.Buttons.Add(_ZoomOut);
            base.ApplicationBar.Buttons.Add(_ZoomIn);
            base.ApplicationBar.Buttons.Add(_GoToOriginalSite);

            base.ApplicationBar.MenuItems.Add(_ShareViaEmail);
            base.ApplicationBar.MenuItems.Add(_ShareViaSMS);

            SetSaveOrDeleteButton();
        }

        void SetSaveOrDeleteButton() {
            // Saved items are keyed by the item's Link, so membership decides whether Delete or
            // Save is shown.
            base.ApplicationBar.Buttons[0] = (FeedData.RSSItems.ContainsKey(_SelectedRssItem.Link)) ? _Delete : _Save;
        }

        private void browser_Loaded(object sender, RoutedEventArgs e) {
            // Check.Null throws ArgumentNullException when no item was resolved, which stops
            // rendering.
            Check.Null(_SelectedRssItem);

            _Content = _SelectedRssItem.Content;

            // Scripting must be on before the page loads so the zoom handlers can call setContent.
            browser.IsScriptEnabled = true;
            RenderPage(_CurrentFontSize);

            browser.Visibility = System.Windows.Visibility.Visible;
        }

        void RenderPage(int fontSize) {
            // HTML_TEMPLATE stops inside the body's style attribute right after
            // "background-color:", so this appends the colors, the font size and the closing
            // quote. With a dark theme at size 16 it yields "#302202; color: white;
            // font-size:16px;">". The title and content are inserted as raw HTML.
            string htmlTemplate = HTML_TEMPLATE +
                (PhoneUI.CurrentPhoneBackground == PhoneBackground.Dark ? "#302202; color: white" : "transparent; color: black") +
                "; font-size:" + fontSize +
                "px;\"><h2>" + _SelectedRssItem.Title + "</h2>"
                + _Content +
                "</body></html>";

            browser.NavigateToString(htmlTemplate);
        }

        private void PhoneApplicationPage_Unloaded(object sender, RoutedEventArgs e) {
            // Detaches the handlers that were attached in AddApplicationBar.
            _Save.Click -= new EventHandler(_Save_Click);
            _ZoomOut.Click -= new EventHandler(_ZoomOut_Click);
            _ZoomIn.Click -= new EventHandler(_ZoomIn_Click);
            _GoToOriginalSite.Click -= new EventHandler(_GoToOriginalSite_Click);
        }


        /// <summary>
        /// The embedded setContent function replaces the whole body with the title heading and a
        /// div at the new font size. This is how zooming updates the page without navigating again.
        /// </summary>
        const string
            HTML_TEMPLATE = @"<html><script> function setContent(size, title, content){ window.document.body.innerHTML = '<h2>' + title + '</h2><div style=""font-size:' + size + 'px"">' + content + '</div>'; } </script><style></style><body style=""background-color:";
    }
}
