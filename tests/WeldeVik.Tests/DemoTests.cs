/*
 * Runs the demo app end to end. Each test starts a host process through PhoneHost, feeds it
 * scripted commands, and checks the text the host prints for every screen. Most tests wrap the run
 * in FeedServer.Demo so the feeds the app fetches are served locally on port 8080. Tests without
 * it check how the app behaves when fetching fails. xUnit builds a new class instance per test, so
 * each test gets its own PhoneHost storage directory, and saved state carries only between runs
 * inside one test. Each screen begins with a "=== " header, and LastScreen cuts the output down to
 * the final one.
 */
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

namespace WeldeVik.Tests
{
    /// <summary>What the demo does, each part run in the stand-in phone host as the README starts it.</summary>
    public class DemoTests
    {
        /// <summary>
        /// Header that the host prints at the top of the panorama page. Tests use StartsWith, so
        /// the output must begin with exactly this line.
        /// </summary>
        private const string Main = "=== WeldeVik.NewsFramework.Demo.MainPage";
        /// <summary>
        /// Header of the article page in portrait orientation. LastScreen keeps the leading "===",
        /// so StartsWith works on its result.
        /// </summary>
        private const string View = "=== WeldeVik.NewsFramework.Pages.RssView (Portrait)";
        /// <summary>
        /// A fresh PhoneHost per test means a fresh storage directory, so saved articles and stored
        /// news never leak between tests.
        /// </summary>
        private readonly PhoneHost _Phone = new PhoneHost();

        [Fact]
        public void StartShowsTheTitledPanoramaWithTheLatestNewsTheCategoriesAndNoSavedArticle()
        {
            // Run waits for the host to exit, so every fetch has finished before the server is
            // disposed at the end of the block.
            using (FeedServer.Demo())
            {
                var screen = _Phone.Run();

                Assert.StartsWith(Main, screen);
                Assert.Contains("panorama \"News Framework Demo\", background /WeldeVik.NewsFramework.Demo;component/Images/PanoramaBackgroundDark.png", screen);
                Assert.Contains("panorama item \"latest\"\n    list listLatest:\n"
                    + "      [0] Harbour bridge opens after ten years | http://127.0.0.1:8080/images/bridge.jpg\n", screen);
                Assert.Contains("list listCategories:\n      [0] World\n      [1] Sports\n      [2] Technology\n", screen);
                // An empty saved list prints its header followed straight by the next panorama
                // item, with no rows between them.
                Assert.Contains("list listSaved:\n  panorama item", screen);
            }
        }

        [Fact]
        public void WhenTheLatestFeedCannotBeFetchedTheHeaderSaysTheUpdateFailedAndTheConnectionErrorIsShown()
        {
            // No server is started and test parallelization is off, so nothing listens on port
            // 8080 and the fetch fails.
            var screen = _Phone.Run();

            Assert.Contains("[message box] The news could not be fetched. Check your connection and try again.", screen);
            Assert.Contains("panorama item \"update failed\"", screen);
        }

        [Fact]
        public void TheStoredLatestNewsIsListedWhenTheNextFetchFails()
        {
            using (FeedServer.Demo())
            {
                // This first run stores the fetched latest news in this test's storage. The run
                // below has no server, so its list can only come from that store.
                _Phone.Run();
            }

            var screen = _Phone.Run();

            Assert.Contains("panorama item \"update failed\"\n    list listLatest:\n      [0] Harbour bridge opens after ten years", screen);
        }

        [Fact]
        public void OpeningALatestArticleShowsItAt16pxInTheDarkThemeOnAPageSetUpFromTheSettings()
        {
            using (FeedServer.Demo())
            {
                // Index 1 is the second latest article. The 16px in the page's style is the size
                // before any zoom step.
                var screen = PhoneHost.LastScreen(_Phone.Run("select listLatest 1"));

                Assert.StartsWith(View, screen);
                Assert.Contains("text pageTitle: News Framework Demo", screen);
                Assert.Contains("background-color:#302202; color: white; font-size:16px;\"><h2>City council votes on new bike lanes</h2>"
                    + "<img src='http://127.0.0.1:8080/images/bike-lanes.jpg'/><p>City council votes on new bike lanes.</p></body></html>", screen);
            }
        }

        [Fact]
        public void TheLightThemeGivesTheLightBackgroundAndDarkTextOnALightPage()
        {
            using (FeedServer.Demo())
            {
                // Passing true makes PhoneHost add the --light switch to the host's arguments.
                var output = _Phone.Run(true, "select listLatest 0");

                Assert.Contains("background /WeldeVik.NewsFramework.Demo;component/Images/PanoramaBackgroundLight.png", output);
                Assert.Contains("background-color:transparent; color: black; font-size:16px;", PhoneHost.LastScreen(output));
            }
        }

        [Fact]
        public void PickingACategoryListsItsArticlesAndPickingOneOpensIt()
        {
            using (FeedServer.Demo())
            {
                // Category 1 is Sports in the order checked by the first test. Item 2 is its third
                // article, which the last screen then shows.
                var output = _Phone.Run("select listCategories 1", "select listItems 2");

                Assert.Contains("text feedHeader: Sports\nlist listItems:\n  [0] Home team wins the cup final | http://127.0.0.1:8080/images/cup-final.jpg\n", output);
                Assert.Contains("<h2>Coach signs a three-year deal</h2>", PhoneHost.LastScreen(output));

                // The demo's parser reads an HTML img tag as it comes, and an article without one has no thumbnail.
                Assert.Contains("text feedHeader: World\nlist listItems:\n  [0] Summit ends with a climate pact | http://127.0.0.1:8080/images/summit.jpg\n"
                    + "  [1] Elections called in the north | \n  [2] Aid ships reach the islands | http://127.0.0.1:8080/images/aid.jpg\n", _Phone.Run("select listCategories 0"));
            }
        }

        [Fact]
        public void ASavedArticleIsListedKeptAcrossStartsOpenedFromTheSavedListAndDeleted()
        {
            using (FeedServer.Demo())
            {
                // Opens the third latest article, saves it from the app bar, then goes back to the
                // panorama. While the article is open, its first button has become delete.
                var saved = _Phone.Run("select listLatest 2", "appbar save", "back");
                Assert.Contains("app bar button: delete\napp bar button: zoom out", saved);
                Assert.Contains("list listSaved:\n      [0] Storm warning for the west coast", PhoneHost.LastScreen(saved));

                // A second process started on the same storage still lists the article, which
                // shows that saving persists across starts. Opening it and deleting it swaps the
                // button back to save and empties the list.
                var deleted = _Phone.Run("select listSaved 0", "appbar delete", "back");
                Assert.Contains("<h2>Storm warning for the west coast</h2>", deleted);
                Assert.Contains("app bar button: save\napp bar button: zoom out", deleted);
                Assert.Contains("list listSaved:\n  panorama item", PhoneHost.LastScreen(deleted));
            }
        }

        [Fact]
        public void ZoomingInAndOutSetsTheContentTwoPixelsLargerOrSmaller()
        {
            using (FeedServer.Demo())
            {
                // Starting from 16, two zoom-ins give 18 and 20, and one zoom-out returns to 18.
                var screen = PhoneHost.LastScreen(_Phone.Run("select listLatest 0", "appbar zoom in", "appbar zoom in", "appbar zoom out"));

                // Collects the size argument of each setContent script line in the last screen, in
                // the order they were printed.
                var sizes = Regex.Matches(screen, @"script: setContent\((\d+), Harbour bridge opens after ten years, <img").Select(m => m.Groups[1].Value);
                Assert.Equal(new[] { "18", "20", "18" }, sizes);
            }
        }

        [Fact]
        public void OriginalSiteOpensTheArticlesLinkInTheBrowser()
        {
            using (FeedServer.Demo())
            {
                Assert.Contains("[web browser task] http://127.0.0.1:8080/articles/bridge.html", _Phone.Run("select listLatest 0", "appbar original site"));
            }
        }

        [Fact]
        public void SharingFillsTheSettingsTemplatesWithTheArticlesTitleAndLink()
        {
            using (FeedServer.Demo())
            {
                var output = _Phone.Run("select listLatest 0", "appbar share via email", "appbar share via sms");

                Assert.Contains("[email compose task] subject: An article from News Framework Demo; body: Harbour bridge opens after ten years: http://127.0.0.1:8080/articles/bridge.html", output);
                Assert.Contains("[sms compose task] body: Harbour bridge opens after ten years: http://127.0.0.1:8080/articles/bridge.html", output);
            }
        }

        [Fact]
        public void SearchLooksForTheTypedTextOnTheAppsHomepage()
        {
            // Search needs no feed server. The query is the typed text followed by a site filter
            // for the app's homepage.
            Assert.Contains("[search task] storm site:example.com", _Phone.Run("type txtSearch storm", "click search"));
        }

        [Fact]
        public void FeedbackOpensTheFeedbackAddressInTheBrowser()
        {
            Assert.Contains("[web browser task] http://project.example", _Phone.Run("click feedback"));
        }

        [Fact]
        public void LeavingAndComingBackKeepsTheCategoriesAndTheArticlesAppBar()
        {
            // No server runs here, yet after deactivating and activating the categories are still
            // listed.
            var screen = PhoneHost.LastScreen(_Phone.Run("deactivate", "activate"));

            Assert.Contains("list listCategories:\n      [0] World\n      [1] Sports\n      [2] Technology\n", screen);

            using (FeedServer.Demo())
            {
                // After returning to an open article, the screen must end with its full app bar:
                // four buttons and two menu items, then the closing "===" line.
                var article = PhoneHost.LastScreen(_Phone.Run("select listLatest 0", "appbar share via email", "deactivate", "activate"));

                Assert.EndsWith("</html>\napp bar button: save\napp bar button: zoom out\napp bar button: zoom in\napp bar button: original site\n"
                    + "app bar menu item: share via email\napp bar menu item: share via sms\n===\n", article);
            }
        }

        [Fact]
        public void AnExceptionThatEscapesTheAppIsShownByItsUnhandledExceptionHandler()
        {
            using (FeedServer.Demo())
            {
                // Index 7 lies past the end of the latest list, so the selection throws. The
                // message box shows that exception's message.
                Assert.Contains("[message box] Index was out of range.", _Phone.Run("select listLatest 7"));
            }
        }
    }
}
