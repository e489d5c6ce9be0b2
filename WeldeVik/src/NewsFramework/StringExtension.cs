/*
 * Extension helpers: culture-aware string formatting used for framework messages, and a copy of
 * parsed RSS items into the view-model collection that lists bind to.
 */
namespace WeldeVik.NewsFramework
{
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Diagnostics;

    /// <summary>
    /// Provides Extensions for various classes
    /// </summary>
    internal static class StringExtension
    {
        /// <summary>
        /// Provides strong typed string formatter.
        /// </summary>
        /// <param name="instance">The instance.</param>
        /// <param name="args">The args.</param>
        /// <returns>The formatted string</returns>
        [DebuggerStepThrough]
        public static string FormatWith(this string instance, params object[] args)
        {
            // Formats with the current UI culture, so numbers and dates in args follow the phone's
            // display language.
            return string.Format(System.Globalization.CultureInfo.CurrentUICulture, instance, args);
        }

        /// <summary>
        /// Copies to observable collection.
        /// </summary>
        /// <param name="items">The items.</param>
        /// <param name="collection">The collection.</param>
        [DebuggerStepThrough]
        public static void CopyToObservableCollection(this List<RssItem> items, ObservableCollection<ItemViewModel> collection)
        {
            // The target is cleared first, so it ends up holding exactly the list's items in list
            // order; an empty list leaves it empty.
            collection.Clear();
            
            foreach (var item in items)
            {
                // Title, thumbnail URL and link map to LineOne, LineTwo and LineThree.
                collection.Add(new ItemViewModel
                    {
                        LineOne = item.Title,
                        LineTwo = item.ThumbnailURL,
                        LineThree = item.Link
                    });
            }
        }
    }
}
