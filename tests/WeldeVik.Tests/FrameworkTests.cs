/*
 * Tests the framework classes directly inside the test process rather than through the host. The
 * static constructor gives the process its own data directory and then constructs the demo App
 * once, before any test runs. Fetch builds a three-item RSS feed, serves it from a FeedServer on a
 * free loopback port, and awaits the RssClient callback. Form is a data context that records which
 * of its methods Command calls, and with which arguments.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;
using System.Windows.Controls;
using WeldeVik.NewsFramework;
using Xunit;

namespace WeldeVik.Tests
{
    /// <summary>The framework's parts that the demo rests on, run in this process beside the demo's App.</summary>
    public class FrameworkTests
    {
        /// <summary>
        /// Runs once, before the first test. The variable must be set before App is constructed so
        /// that anything the App sets up sees the temporary directory.
        /// </summary>
        static FrameworkTests()
        {
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", Directory.CreateTempSubdirectory().FullName);
            new WeldeVik.NewsFramework.Demo.App();
        }

        [Fact]
        public async Task RssClientReadsAtMostTheCountAskedForWithTitlesStrippedAndCutAndThumbnailAndContentFromTheParserOrTheDescription()
        {
            // Fetch asks RssClient for 2 of the feed's 3 items, so the count must be cut to 2.
            var read = await Fetch(new WeldeVik.WindowsPhone.RssExtendedParser
            {
                ThumbnailParser = item => "thumbnail of " + item.Element("link").Value,
                ContentParser = item => "content of " + item.Element("link").Value
            });
            Assert.Null(read.Error);
            Assert.Equal(2, read.Items.Count);
            // The escaped title decodes to a bold-tagged "Big" and 250 x's. Stripping the tags
            // leaves "Big " plus 250 x's, which is 254 characters, and the cut keeps the first
            // 200.
            Assert.Equal(("Big " + new string('x', 250)).Substring(0, 200), read.Items[0].Title);
            // The second item's link ends in /1, and each parser's result is built from that link.
            Assert.Equal("thumbnail of http://127.0.0.1/1", read.Items[1].ThumbnailURL);
            Assert.Equal("content of http://127.0.0.1/1", read.Items[1].Content);

            // Without a parser, the thumbnail is the description's img tag, and the content the description.
            read = await Fetch(null);
            Assert.Null(read.Error);
            Assert.Equal("http://127.0.0.1/1.jpg", read.Items[1].ThumbnailURL);
            // The description's escaped text decodes to a raw img tag followed by "d", and without
            // a parser it is used unchanged as the content.
            Assert.Equal("<img src=\"http://127.0.0.1/1.jpg\">d", read.Items[1].Content);
        }

        private static async Task<RssResponse> Fetch(IRssItemParser parser)
        {
            // Binding port 0 lets the OS pick a free port. The port is read and the socket stopped
            // so that FeedServer's HttpListener can bind it.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            // The index from Select gives links ending /0, /1 and /2. Each description holds an
            // escaped img tag pointing at the matching .jpg.
            var items = string.Concat(new[] { "&lt;b&gt;Big&lt;/b&gt; " + new string('x', 250), "two", "three" }.Select(
                (title, i) => "<item><title>" + title + "</title><link>http://127.0.0.1/" + i + "</link><description>&lt;img src=\"http://127.0.0.1/" + i + ".jpg\"&gt;d</description></item>"));
            var feed = "<rss version=\"2.0\"><channel><title>T</title><description>D</description>" + items + "</channel></rss>";
            // Turns the callback into an awaitable task. TrySetResult does not throw if the
            // callback is called again.
            var done = new TaskCompletionSource<RssResponse>();

            using (new FeedServer(port, new Dictionary<string, string> { { "feed.xml", feed } }))
            {
                WeldeVik.WindowsPhone.RssClient.FetchRssAsync("http://127.0.0.1:" + port + "/feed.xml", 2, parser, response => done.TrySetResult(response));
                // Waits up to 20 seconds. If no callback arrives, Delay wins and Assert.Same fails
                // instead of the test hanging.
                Assert.Same(done.Task, await Task.WhenAny(done.Task, Task.Delay(TimeSpan.FromSeconds(20))));
            }

            return await done.Task;
        }

        [Fact]
        public void SavedAndDeletedArticlesSurviveAReloadFromStorageAndClearingTheCacheEmptiesIt()
        {
            // The link is the key under which RSSItems holds the article after a reload.
            var item = new RssItem { Title = "Saved", Link = "http://127.0.0.1/saved", Content = "content" };

            FeedData.SaveRssItem(item);
            FeedData.LoadFromStorage();
            Assert.Equal("Saved", FeedData.RSSItems[item.Link].Title);

            FeedData.DeleteRssItem(item);
            FeedData.LoadFromStorage();
            Assert.False(FeedData.RSSItems.ContainsKey(item.Link));

            FeedData.SaveRssItem(item);
            // After the cache is cleared, a reload finds nothing, even though the item was saved
            // just before.
            StorageHelper.ClearCache();
            FeedData.LoadFromStorage();
            Assert.Empty(FeedData.RSSItems);
        }

        /// <summary>
        /// Public methods taking CommandArgs are the targets named in the "Event=Method" pairs
        /// given to Command.SetAttach.
        /// </summary>
        public sealed class Form
        {
            public List<string> Calls { get; } = new List<string>();

            public CommandArgs Last { get; private set; }

            public void Typed(CommandArgs args) => Record("Typed", args);

            public void Picked(CommandArgs args) => Record("Picked", args);

            private void Record(string name, CommandArgs args)
            {
                Calls.Add(name);
                Last = args;
            }
        }

        [Fact]
        public void CommandAttachCallsTheDataContextsMethodOfEachPairWithCommandArgs()
        {
            var form = new Form();
            var box = new TextBox { DataContext = form };
            var list = new ListBox { DataContext = form, ItemsSource = new[] { "a", "b" } };

            Command.SetAttach(box, "TextChanged=Typed");
            // Pairs are separated by commas, so the list binds two events to two methods.
            Command.SetAttach(list, "Click=Typed,SelectionChanged=Picked");
            box.Text = "news";
            Assert.Same(box, form.Last.Control);
            // AttachChange.NewValue holds the whole attach string as it was set, not only the pair
            // that fired.
            Assert.Equal("TextChanged=Typed", form.Last.AttachChange.NewValue);
            Assert.IsType<TextChangedEventArgs>(form.Last.EventArgs);

            list.SelectedIndex = 1;
            // Calls holds the text box's Typed and the list's Picked. Changing the selection in
            // code raised no Click, so the list's Typed pair never ran.
            Assert.Equal(new[] { "Typed", "Picked" }, form.Calls);
            Assert.Same(list, form.Last.Control);
        }

        [Fact]
        public void CheckNullRefusesNullAndEmptyTextAndIfAndIfNotRunTheActionForTheirCondition()
        {
            // ParamName carries the message text. The one-argument form names the value's type,
            // and an empty string is refused just like null.
            Assert.Equal("System.String must not be null or empty.", Assert.Throws<ArgumentNullException>(() => Check.Null(string.Empty)).ParamName);
            Assert.Equal("item must not be null or empty.", Assert.Throws<ArgumentNullException>(() => Check.Null("item", null)).ParamName);
            // A single space is neither null nor empty, so it passes.
            Check.Null(" ");

            var ran = new List<string>();
            Check.If(true, () => ran.Add("if"));
            Check.If(false, () => ran.Add("if false"));
            // The three-argument If runs the third action when the condition is false.
            Check.If(false, () => ran.Add("success"), () => ran.Add("failure"));
            Check.IfNot(false, () => ran.Add("if not"));
            Check.IfNot(true, () => ran.Add("if not true"));
            Assert.Equal(new[] { "if", "failure", "if not" }, ran);
        }
    }
}
