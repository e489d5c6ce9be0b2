// Stand-in for the phone platform: the Microsoft.Phone controls, lifecycle service, application bar and tasks.
// Renders nothing; what the app hands the phone (a launched task) is printed.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Controls;

namespace Microsoft.Phone.Controls
{
    /// <summary>
    /// Phone controls and services that hold values only; the host raises the lifecycle events, and
    /// tasks print a line rather than opening another app.
    /// </summary>
    public enum SupportedPageOrientation { Portrait, Landscape, PortraitOrLandscape }

    public class PhoneApplicationPage : Page
    {
        public SupportedPageOrientation SupportedOrientations { get; set; }

        public Shell.IApplicationBar ApplicationBar { get; set; }
    }

    public class PhoneApplicationFrame : Frame
    {
        public PhoneApplicationFrame()
        {
            Created = this;
        }

        /// <summary>The app's frame, which the host navigates to the start page.</summary>
        internal static PhoneApplicationFrame Created { get; private set; }
    }

    public class Panorama : ItemsControl
    {
        public object Title { get; set; }
    }

    public class PanoramaItem : ContentControl
    {
        public object Header { get; set; }
    }

    public class Pivot : ItemsControl
    {
        public object Title { get; set; }
    }

    public class WebBrowser : Control
    {
        private string _Html = string.Empty;

        public bool IsScriptEnabled { get; set; }

        /// <summary>The scripts invoked, with their arguments, in order.</summary>
        internal List<string> InvokedScripts { get; } = new List<string>();

        public void NavigateToString(string html) => _Html = html;

        public string SaveToString() => _Html;

        /// <summary>
        /// Records the call and returns null; the phone's control runs the script in the loaded
        /// page and returns its result.
        /// </summary>
        public object InvokeScript(string scriptName, params string[] args)
        {
            InvokedScripts.Add(scriptName + "(" + string.Join(", ", args) + ")");
            return null;
        }
    }
}

namespace Microsoft.Phone.Shell
{
    public sealed class LaunchingEventArgs : EventArgs
    {
    }

    public sealed class ActivatedEventArgs : EventArgs
    {
    }

    public sealed class DeactivatedEventArgs : EventArgs
    {
    }

    public sealed class ClosingEventArgs : EventArgs
    {
    }

    /// <summary>
    /// Has no static Current and no State dictionary, unlike the phone's service.
    /// </summary>
    public class PhoneApplicationService
    {
        public event EventHandler<LaunchingEventArgs> Launching;

        public event EventHandler<ActivatedEventArgs> Activated;

        public event EventHandler<DeactivatedEventArgs> Deactivated;

        public event EventHandler<ClosingEventArgs> Closing;

        internal void RaiseLaunching() => Launching?.Invoke(this, new LaunchingEventArgs());

        internal void RaiseActivated() => Activated?.Invoke(this, new ActivatedEventArgs());

        internal void RaiseDeactivated() => Deactivated?.Invoke(this, new DeactivatedEventArgs());

        internal void RaiseClosing() => Closing?.Invoke(this, new ClosingEventArgs());
    }

    public interface IApplicationBar
    {
        bool IsMenuEnabled { get; set; }

        bool IsVisible { get; set; }

        double Opacity { get; set; }

        IList Buttons { get; }

        IList MenuItems { get; }
    }

    /// <summary>
    /// Starts hidden with opacity 0, as field defaults; the phone's bar starts visible and opaque.
    /// </summary>
    public class ApplicationBar : IApplicationBar
    {
        public bool IsMenuEnabled { get; set; }

        public bool IsVisible { get; set; }

        public double Opacity { get; set; }

        public IList Buttons { get; } = new List<object>();

        public IList MenuItems { get; } = new List<object>();
    }

    public class ApplicationBarMenuItem
    {
        public ApplicationBarMenuItem(string text)
        {
            Text = text;
        }

        public string Text { get; set; }

        public event EventHandler Click;

        internal void Tap() => Click?.Invoke(this, EventArgs.Empty);
    }

    public class ApplicationBarIconButton : ApplicationBarMenuItem
    {
        public ApplicationBarIconButton(Uri iconUri)
            : base(null)
        {
            IconUri = iconUri;
        }

        public Uri IconUri { get; set; }
    }
}

namespace Microsoft.Phone.Tasks
{
    public sealed class SearchTask
    {
        public string SearchQuery { get; set; }

        public void Show() => Console.WriteLine("[search task] " + SearchQuery);
    }

    public sealed class WebBrowserTask
    {
        public string URL { get; set; }

        public void Show() => Console.WriteLine("[web browser task] " + URL);
    }

    public sealed class SmsComposeTask
    {
        public string Body { get; set; }

        public void Show() => Console.WriteLine("[sms compose task] body: " + Body);
    }

    public sealed class EmailComposeTask
    {
        public string Subject { get; set; }

        public string Body { get; set; }

        public void Show() => Console.WriteLine("[email compose task] subject: " + Subject + "; body: " + Body);
    }
}
