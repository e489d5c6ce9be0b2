// Stand-in for the phone platform: pages, the frame that navigates between them, and its journal.
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Navigation;
using System.Xml.Linq;

namespace System.Windows.Controls
{
    /// <summary>
    /// Navigation runs synchronously: Navigate builds the page from its XAML's x:Class, and the
    /// frame keeps left pages on a stack so GoBack and Return show the same instance.
    /// </summary>
    public class Page : UserControl
    {
        public NavigationContext NavigationContext { get; internal set; }

        protected virtual void OnNavigatedTo(NavigationEventArgs e)
        {
        }

        /// <summary>
        /// Only OnNavigatedTo is called; the phone's Page also calls OnNavigatingFrom and
        /// OnNavigatedFrom, which have no counterpart here.
        /// </summary>
        internal void NavigatedTo(NavigationEventArgs e) => OnNavigatedTo(e);
    }

    public class Frame : ContentControl
    {
        private readonly Stack<KeyValuePair<Uri, Page>> _BackStack = new Stack<KeyValuePair<Uri, Page>>();
        private Uri _Source;

        public event NavigatedEventHandler Navigated;

        public event NavigationFailedEventHandler NavigationFailed;

        public bool CanGoBack => _BackStack.Count > 0;

        /// <summary>Creates the x:Class of the page's XAML, in the assembly that the address names (the app's own where it names none).</summary>
        public bool Navigate(Uri source)
        {
            Page page;
            try
            {
                var parts = source.OriginalString.Split('?', 2);
                var info = Application.GetResourceStream(new Uri(parts[0], UriKind.Relative));
                if (info == null)
                    throw new InvalidOperationException("No XAML at " + parts[0]);
                var xClass = XElement.Load(info.Stream).Attribute(XamlLoader.XamlNamespace + "Class").Value;
                var type = AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(xClass)).First(t => t != null);
                page = (Page)Activator.CreateInstance(type);
                page.NavigationContext = new NavigationContext(parts.Length < 2 ? new Dictionary<string, string>() :
                    parts[1].Split('&').Select(p => p.Split('=', 2)).ToDictionary(p => p[0], p => Uri.UnescapeDataString(p.Length > 1 ? p[1] : string.Empty)));
            }
            catch (Exception e)
            {
                while (e is TargetInvocationException && e.InnerException != null)
                    e = e.InnerException;
                NavigationFailed?.Invoke(this, new NavigationFailedEventArgs(source, e));
                return false;
            }
            if (Content is Page left)
            {
                left.RaiseUnloaded();
                _BackStack.Push(new KeyValuePair<Uri, Page>(_Source, left));
            }
            Show(source, page);
            return true;
        }

        /// <summary>The phone's back key: the page left behind is shown again, the same instance.</summary>
        public void GoBack()
        {
            (Content as Page)?.RaiseUnloaded();
            var back = _BackStack.Pop();
            Show(back.Key, back.Value);
        }

        /// <summary>The app comes back to the screen: the page that it left is navigated to again, the same instance.</summary>
        internal void Return() => Show(_Source, (Page)Content);

        private void Show(Uri source, Page page)
        {
            _Source = source;
            Content = page;
            var e = new NavigationEventArgs(source, page);
            Navigated?.Invoke(this, e);
            page.NavigatedTo(e);
            page.RaiseLoaded();
        }
    }
}

namespace System.Windows.Navigation
{
    public sealed class NavigationContext
    {
        internal NavigationContext(IDictionary<string, string> queryString)
        {
            QueryString = queryString;
        }

        public IDictionary<string, string> QueryString { get; }
    }

    public delegate void NavigatedEventHandler(object sender, NavigationEventArgs e);

    public delegate void NavigationFailedEventHandler(object sender, NavigationFailedEventArgs e);

    public class NavigationEventArgs : EventArgs
    {
        /// <summary>
        /// Carries no NavigationMode, so a page cannot tell a back navigation from a new one as it
        /// can on the phone.
        /// </summary>
        internal NavigationEventArgs(Uri uri, object content)
        {
            Uri = uri;
            Content = content;
        }

        public Uri Uri { get; }

        public object Content { get; }
    }

    public class NavigationFailedEventArgs : EventArgs
    {
        internal NavigationFailedEventArgs(Uri uri, Exception exception)
        {
            Uri = uri;
            Exception = exception;
        }

        public Uri Uri { get; }

        public Exception Exception { get; }

        public bool Handled { get; set; }
    }
}
