/*
 * At startup, turns off debugging overlays, loads the XAML, then registers a parser whose two
 * callbacks both read each feed item's description element.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using System.Xml.Linq;
using WeldeVik.NewsFramework;

namespace WeldeVik.NewsFramework.Demo
{
    public partial class App : Application
    {
        public App()
        {
            if (System.Diagnostics.Debugger.IsAttached)
            {
                Application.Current.Host.Settings.EnableFrameRateCounter = false;
                Application.Current.Host.Settings.EnableRedrawRegions = false;
                Application.Current.Host.Settings.EnableCacheVisualization = false;
            }

            InitializeComponent();

            Fx.Initialize(this, new RssExtendedParser
                {
                    ThumbnailParser = item =>
                        {
                            var description = item.Element("description").Value;
                            var start = description.IndexOf("<img");
                            // The tag runs from "<img" through the next '>' inclusive: for "x<img
                            // src='a.jpg'/>" start is 1 and end is 19, giving the whole tag.
                            var end = description.IndexOf('>', start) + 1;
                            // XElement.Parse needs the cut-out tag to be well-formed XML, such as
                            // self-closing, before its src attribute can be read.
                            return XElement.Parse(description.Substring(start, end - start)).Attribute("src").Value;
                        },
                    ContentParser = item =>
                        {
                            Check.Null(item);
                            return item.Element("description").Value;
                        },
                });
        }
    }
}
