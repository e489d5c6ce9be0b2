/*
 * Builds a dictionary of feed descriptions, keyed by title, from an XML resource loaded through
 * System.Windows.Application; the root element's main attribute becomes Main, and each child
 * element becomes one FeedInfo entry.
 */
using System.Collections.Generic;
using System.IO;
using System.Xml.Linq;

namespace WeldeVik.NewsFramework
{
    public sealed class Feeds : Dictionary<string, FeedInfo>
    {
        #region Public Properties

        public string Main { get; set; }

        #endregion

        #region Internal Constructor (Public API)

        internal Feeds(string namespaceMainPage, string feedPath)
        {
            using (StreamReader textStreamReader = new StreamReader(System.Windows.Application.GetResourceStream(new System.Uri(FxConstants.DifferentAssemblyPath.FormatWith(namespaceMainPage, feedPath), System.UriKind.Relative)).Stream))
            {
                XElement element = XElement.Load(textStreamReader);
                Main = element.Attribute("main").Value;
                foreach (XElement item in element.Elements())
                {
                    // Add throws on a duplicate title, and a missing title, subtitle or url
                    // attribute makes Value throw a NullReferenceException.
                    Add(item.Attribute("title").Value, new FeedInfo(item.Attribute("title").Value, item.Attribute("subtitle").Value, item.Attribute("url").Value));
                }
            }
        }

        #endregion
    }
}
