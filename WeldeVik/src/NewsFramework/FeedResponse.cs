/*
 * Pairs a loaded Feed with any Exception raised while obtaining it.
 */
using System;

namespace WeldeVik.NewsFramework
{
    internal sealed class FeedResponse
    {
        #region Public Properties

        public Feed Item { get; set; }

        public Exception Error { get; set; }

        #endregion
    }
}
