// Stand-in for the phone platform: the application object, its resources and the message box.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Media;
using System.Windows.Resources;

namespace System.Windows
{
    /// <summary>
    /// Application state for the host: the constructor sets Current, and Startup, Exit and
    /// UnhandledException fire only through the internal Raise methods.
    /// </summary>
    public class Application
    {
        public Application()
        {
            Current = this;
            // PhoneBackgroundColor is fixed to opaque black here, whereas the phone sets it from
            // the user's theme.
            Resources["PhoneBackgroundColor"] = Color.FromArgb(255, 0, 0, 0);
        }

        public static Application Current { get; private set; }

        public SilverlightHost Host { get; } = new SilverlightHost();

        public IList ApplicationLifetimeObjects { get; } = new List<object>();

        public UIElement RootVisual { get; set; }

        public Dictionary<object, object> Resources { get; } = new Dictionary<object, object>();

        public event StartupEventHandler Startup;

        public event EventHandler Exit;

        public event EventHandler<ApplicationUnhandledExceptionEventArgs> UnhandledException;

        internal void RaiseStartup() => Startup?.Invoke(this, new StartupEventArgs());

        internal void RaiseExit() => Exit?.Invoke(this, EventArgs.Empty);

        internal void RaiseUnhandledException(Exception e) => UnhandledException?.Invoke(this, new ApplicationUnhandledExceptionEventArgs(e));

        /// <summary>Reads "/Assembly;component/path" from that assembly's embedded resources; a path with no assembly is the app's own. Null where there is none.</summary>
        public static StreamResourceInfo GetResourceStream(Uri uriResource)
        {
            var text = uriResource.OriginalString;
            var split = text.IndexOf(";component/", StringComparison.Ordinal);
            var assembly = split < 0 ? Current.GetType().Assembly : Assembly.Load(text.Substring(1, split - 1));
            var path = split < 0 ? text.TrimStart('/') : text.Substring(split + ";component/".Length);
            var name = assembly.GetManifestResourceNames().FirstOrDefault(n => string.Equals(n, path, StringComparison.OrdinalIgnoreCase));
            return name == null ? null : new StreamResourceInfo(assembly.GetManifestResourceStream(name));
        }

        public static void LoadComponent(object component, Uri resourceLocator)
        {
            XamlLoader.Load(component, resourceLocator);
        }
    }

    public sealed class SilverlightHost
    {
        public Settings Settings { get; } = new Settings();
    }

    public sealed class Settings
    {
        public bool EnableFrameRateCounter { get; set; }

        public bool EnableRedrawRegions { get; set; }

        public bool EnableCacheVisualization { get; set; }
    }

    public delegate void StartupEventHandler(object sender, StartupEventArgs e);

    public sealed class StartupEventArgs : EventArgs
    {
    }

    public class ApplicationUnhandledExceptionEventArgs : EventArgs
    {
        public ApplicationUnhandledExceptionEventArgs(Exception ex)
        {
            ExceptionObject = ex;
        }

        public Exception ExceptionObject { get; }

        public bool Handled { get; set; }
    }

    public static class MessageBox
    {
        /// <summary>
        /// Prints the text and returns nothing, unlike Silverlight's MessageBox.Show, which shows a
        /// modal box and returns a MessageBoxResult.
        /// </summary>
        public static void Show(string messageBoxText) => Console.WriteLine("[message box] " + messageBoxText);
    }
}

namespace System.Windows.Resources
{
    public class StreamResourceInfo
    {
        public StreamResourceInfo(Stream stream)
        {
            Stream = stream;
        }

        public Stream Stream { get; }
    }
}

namespace System.ComponentModel
{
    public static class DesignerProperties
    {
        /// <summary>No designer runs here.</summary>
        public static bool GetIsInDesignMode(System.Windows.DependencyObject element) => false;
    }
}
