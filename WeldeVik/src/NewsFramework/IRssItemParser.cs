using System;
using System.Xml.Linq;

namespace WeldeVik.NewsFramework
{
    /// <summary>
    /// The app's parser of its feeds' entries, handed to Fx.Initialize.
    /// </summary>
    public interface IRssItemParser
    {
        Func<XElement, string> ThumbnailParser { get; }

        Func<XElement, string> ContentParser { get; }
    }
}
