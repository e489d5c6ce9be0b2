namespace WeldeVik.NewsFramework
{
    /// <summary>
    /// The setting names, file names, addresses and messages that the framework uses.
    /// </summary>
    internal static class FxConstants
    {
        #region Addresses

        /// <summary>
        /// The framework's own assembly, where its pages are.
        /// </summary>
        public const string LocalNamespace = "WeldeVik.NewsFramework";

        /// <summary>
        /// A path in another assembly: {0} is the assembly, {1} the path, which starts with "/".
        /// </summary>
        public const string DifferentAssemblyPath = "/{0};component{1}";

        /// <summary>
        /// The app's settings file in the app's assembly {0}.
        /// </summary>
        public const string AppConfigFile = "/{0};component/App.config";

        #endregion

        #region Element names

        public const string PageTitle = "pageTitle";

        public const string ImageBrush = "imgBrush";

        #endregion

        #region Setting names

        public const string AppTitle = "AppTitle";

        public const string FeedsPath = "FeedsPath";

        public const string RssItemCount = "RssItemCount";

        public const string PageOrientation = "PageOrientation";

        public const string DarkThemeBackground = "DarkThemeBackground";

        public const string LightThemeBackground = "LightThemeBackground";

        #endregion

        #region Storage file names

        public const string FeedItemsXmlFileName = "FeedItems.xml";

        public const string RSSItemsXmlFileName = "RssItems.xml";

        #endregion

        #region Messages

        public const string CheckNotNull = "{0} must not be null or empty.";

        public const string CheckCondition = "The condition {0} has no action.";

        public const string FxInitializeWasNotCalled = "Fx.Initialize must be called before Fx.Instance is used.";

        public const string LatestHeader = "latest";

        public const string StatusUpdating = "updating...";

        public const string StatusUpdateFailed = "update failed";

        public const string ConnectionError = "The news could not be fetched. Check your connection and try again.";

        #endregion
    }
}
