/*
 * Starts the app by turning off the host's diagnostic overlays when a debugger is attached,
 * loading the XAML, then setting up the framework with a feed parser that reads each item's
 * description: its first img tag's src as thumbnail (none without one), the full text as content.
 */
using System;
using System.Resources;
using System.Windows;
using System.Diagnostics;
using System.Text.RegularExpressions;
using WeldeVik.WindowsPhone;

namespace WeldeVik.NewsFramework.Demo
{
    public partial class App : Application
    {    
        public App()
        {
            if (Debugger.IsAttached)
            {
                Application.Current.Host.Settings.EnableFrameRateCounter = false;
                Application.Current.Host.Settings.EnableRedrawRegions = false;
                Application.Current.Host.Settings.EnableCacheVisualization = false;
            }

            this.InitializeComponent();      
            
            Fx.Initialize(this, new RssExtendedParser
            {
                ThumbnailParser = item =>
                {
                    var description = item.Element("description").Value;
                    var tagStart = description.IndexOf("<img");
                    if (tagStart < 0)
                    {
                        return null;
                    }
                    // Searching from tagStart finds the '>' that closes that tag; for <p><img
                    // src="a.jpg"/></p>, tagStart is 3 and tagEnd 21, giving an 18-character
                    // substring.
                    var tagEnd = description.IndexOf('>', tagStart) + 1;
                    description = description.Substring(tagStart, tagEnd - tagStart);
                    // An HTML tag need not be well-formed XML, so its src is matched, quoted or not.
                    return Regex.Match(description, "src\\s*=\\s*[\"']?([^\"'\\s>]+)").Groups[1].Value;
                },

                ContentParser = item =>
                {
                    Check.Null(item);
                    return item.Element("description").Value;
                }
            });
        }
    }
}
