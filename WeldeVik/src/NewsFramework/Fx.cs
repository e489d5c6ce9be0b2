/*
 * Holds the framework's app-wide state in a lazily created singleton. Initialize must run first,
 * because the private constructor needs RootApp and throws otherwise; it stores the app and
 * parser, hooks application events, then reads Instance, which builds the phone frame and
 * lifecycle service and wires launch and activation to LoadDataModel. Settings, feeds and the main
 * view model are created on first use and cached in static fields, keyed by a namespace taken from
 * the application type name. Feed and item lists are saved and restored through StorageHelper and
 * rebuilt into dictionaries keyed by URL or link.
 */
namespace WeldeVik.NewsFramework
{
    using System;
    using System.ComponentModel;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Navigation;
    using Microsoft.Phone.Controls;
    using Microsoft.Phone.Shell;
    using System.Collections.Generic;
    using System.Linq;
    using System.Xml.Serialization;
    
    /// <summary>
    /// The framework's entry point.
    /// </summary>
    public class Fx
    {
        private static Fx fx;

        private string _Namespace;

        /// <summary>
        /// The cached application settings.
        /// </summary>
        private static IAppSettings _Settings;

        /// <summary>
        /// The cached feeds.
        /// </summary>
        private static Feeds _Feeds;

        private bool phoneApplicationInitialized = false;

        private Fx()
        {
            // RootApp is only set by Initialize, so reading Instance before it throws here.
            Check.If(RootApp == null, () =>
            {
                throw new InvalidOperationException(FxConstants.FxInitializeWasNotCalled);
            });

            InitializePhoneApplication();
            
            // Clear the cache if configured to.
            if (bool.Parse(Settings["ClearCacheOnStartUp"]))
            {
                // Runs only when ClearCacheOnStartUp parses as true; bool.Parse throws for text
                // other than True or False in any letter case.
                StorageHelper.ClearCache();
            }
        }

        public static Fx Instance
        {
            get
            {
                return fx ?? (fx = new Fx());
            }
        }

        public static void Initialize(Application app, IRssItemParser rssParser)
        {
            // RootApp must be assigned before Instance is read below, since the constructor
            // depends on it.
            RootApp = app;
            ExtendedParser = rssParser;
            
            app.Startup += Application_Startup;
            app.Exit += Application_Exit;
            app.UnhandledException += Application_UnhandledException;

            // Reading Instance here creates the frame and lifecycle service during Initialize;
            // RegisterEvents then adds the data-loading handlers to the forwarded lifecycle
            // delegates.
            Instance.RegisterEvents();
        }

        internal static Application RootApp { get; set; }

        internal PhoneApplicationFrame RootFrame { get; private set; }

        internal PhoneApplicationService RootService { get; set; }

        internal EventHandler<ActivatedEventArgs> OnActivated { get; set; }
        internal EventHandler<DeactivatedEventArgs> OnDeactivated { get; set; }
        internal EventHandler<LaunchingEventArgs> OnLaunch { get; set; }
        internal EventHandler<ClosingEventArgs> OnClose { get; set; }

        /// <summary>
        /// Null when the frame's content is not a Page, such as before the first navigation
        /// completes.
        /// </summary>
        public Page RootPage { get { return Instance.RootFrame.Content as Page; } }
        
        internal string Namespace
        {
            get
            {
                // An app class MyNews.App gives MyNews; every occurrence of ".App" in the name is
                // removed, and the result is cached.
                return this._Namespace ?? (this._Namespace = Application.Current.ToString().Replace(".App", string.Empty));
            }
        }

        public IAppSettings Settings
        {
            get
            {
                // Cached in a static field, so all later reads share the settings loaded for the
                // first namespace.
                return _Settings ?? (_Settings = new WindowsPhone.AppSettings(this.Namespace));
            }
        }
    
        internal Feeds Feeds
        {
            get
            {
                // Built with the path held in the FeedsPath setting, so Settings is loaded first.
                return _Feeds ?? (_Feeds = new Feeds(this.Namespace, this.Settings[FxConstants.FeedsPath]));
            }
        }

        public static bool IsDesignMode
        {
            // False whenever no root visual is set yet, which holds until the first navigation
            // even inside the designer.
            get { return Application.Current.RootVisual != null && DesignerProperties.GetIsInDesignMode(Application.Current.RootVisual); }
        }

        internal static IRssItemParser ExtendedParser { get; set; }

        /// <summary>
        /// Parsed on every read; int.Parse throws if the setting is not a whole number.
        /// </summary>
        internal int RssItemCount { get { return int.Parse(Instance.Settings[FxConstants.RssItemCount]); } }

        private void InitializePhoneApplication()
        {
            // The flag makes a repeated call return early, so the service and frame are created
            // once.
            if (phoneApplicationInitialized)
                return;

            // Create the frame but don't set it as RootVisual yet; this allows the splash
            // screen to remain active until the application is ready to render.
            RootService = new PhoneApplicationService();
            RootService.Activated += RootService_Activated;
            RootService.Deactivated += RootService_Deactivated;
            RootService.Launching += RootService_Launching;
            RootService.Closing += RootService_Closing;
            // Adding the service to ApplicationLifetimeObjects is what makes the platform raise
            // its Launching, Activated, Deactivated and Closing events.
            RootApp.ApplicationLifetimeObjects.Add(RootService);

            if (phoneApplicationInitialized)
                return;

            RootFrame = new PhoneApplicationFrame();
            // The frame becomes the root visual only after its first navigation, in
            // CompleteInitializePhoneApplication, which then unhooks itself.
            RootFrame.Navigated += CompleteInitializePhoneApplication;

            // Handle navigation failures
            RootFrame.NavigationFailed += RootFrame_NavigationFailed;

            // Ensure we don't initialize again
            phoneApplicationInitialized = true;
        }

        /// <summary>
        /// Do not add any additional code to this method
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The e.</param>
        private void CompleteInitializePhoneApplication(object sender, NavigationEventArgs e)
        {
            // Set the root visual to allow the application to render
            if (RootApp.RootVisual != RootFrame)
                RootApp.RootVisual = RootFrame;

            // Remove this handler since it is no longer needed
            RootFrame.Navigated -= this.CompleteInitializePhoneApplication;
        }

        internal static MainPanoramaViewModel MainPanoramaViewModel 
        {
            get
            {
                return _MainPanoramaViewModel ?? (_MainPanoramaViewModel = new MainPanoramaViewModel());
            }
        }

        private static MainPanoramaViewModel _MainPanoramaViewModel = null;

        private void RegisterEvents()
        {
            // Reactivation loads with true and a fresh launch with false; these delegates are
            // raised by RootService_Activated and RootService_Launching.
            OnActivated += (s, e) => Instance.LoadDataModel(true);
            OnLaunch += (s, e) => Instance.LoadDataModel(false);
        }

        private static void Application_Startup(object sender, StartupEventArgs e)
        {
        }

        private static void Application_Exit(object sender, EventArgs e)
        {
        }

        // Code to execute on unhandled exceptions
        private static void Application_UnhandledException(object sender, ApplicationUnhandledExceptionEventArgs e)
        {
            if (System.Diagnostics.Debugger.IsAttached)
            {
                // An unhandled exception has occurred; break into the debugger
                System.Diagnostics.Debugger.Break();
            }
            else
            {
                MessageBox.Show(e.ExceptionObject.Message);
            }
        }

        // Code to execute if a navigation fails
        private void RootFrame_NavigationFailed(object sender, NavigationFailedEventArgs e)
        {
            if (System.Diagnostics.Debugger.IsAttached)
            {
                // A navigation has failed; break into the debugger
                System.Diagnostics.Debugger.Break();
            }
        }

        private void RootService_Launching(object sender, LaunchingEventArgs e)
        {
            // Forwards only when a handler is set, so an unset delegate makes the event a no-op.
            if (OnLaunch != null) OnLaunch(sender, e);
        }

        private void RootService_Activated(object sender, ActivatedEventArgs e)
        {
            if (OnActivated != null) OnActivated(sender, e);
        }

        private void RootService_Deactivated(object sender, DeactivatedEventArgs e)
        {
            if (OnDeactivated != null) OnDeactivated(sender, e);
        }

        private void RootService_Closing(object sender, ClosingEventArgs e)
        {
            if (OnClose != null) OnClose(sender, e);
        }

        internal void GoToPageInAssembly(string assemblyName, string pathToPage)
        {
            // Both names are formatted into DifferentAssemblyPath and navigated as a relative URI.
            RootFrame.Navigate(new Uri(FxConstants.DifferentAssemblyPath.FormatWith(assemblyName, pathToPage), UriKind.Relative));
        }

        internal void SaveFeedItems(Dictionary<string, Feed> feedItems)
        {
            // Only the values are stored; on read, keys are rebuilt from each feed's URL.
            var list = feedItems.Select(i => i.Value).ToList();
            StorageHelper.SaveFile(FxConstants.FeedItemsXmlFileName, list);
        }

        internal Dictionary<string, Feed> ReadFeedItems()
        {
            Dictionary<string, Feed> dictionary = new Dictionary<string, Feed>();
            var list = StorageHelper.ReadFile<List<Feed>>(FxConstants.FeedItemsXmlFileName);
            // Dictionary.Add throws ArgumentException if two saved feeds share a URL.
            list.ForEach(feedItem => dictionary.Add(feedItem.URL, feedItem));
            return dictionary;
        }

        internal Dictionary<string, RssItem> ReadRssItems()
        {
            Dictionary<string, RssItem> dictionary = new Dictionary<string, RssItem>();
            var list = StorageHelper.ReadFile<List<RssItem>>(FxConstants.RSSItemsXmlFileName);
            // Items are keyed by Link, so duplicate links in the saved file throw in the same way.
            list.ForEach(rssItem => dictionary.Add(rssItem.Link, rssItem));
            return dictionary;
        }

        private void LoadDataModel(bool onActivated)
        {
            Check.If(onActivated, App.Activate, App.Launch);
        }
    }
}
