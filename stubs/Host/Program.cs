// Stand-in for the phone: does what the phone does for an app, and no more. It starts the app's Application
// subclass, raises Startup and Launching, navigates the app's frame to /MainPage.xaml, runs the work queued
// for the UI thread and prints the screen as text; then it takes one command a line from standard input.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Loader;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using System.Xml.Linq;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Shell;

static class Program
{
    private const string Usage = "usage: Host [--light] <app assembly>";
    private const string Commands = "commands: show | select <x:Name> <index> | type <x:Name> <text> | click <content> | appbar <text> | back | deactivate | activate | quit";
    private static Application _App;
    private static int _Requests;

    static int Main(string[] args)
    {
        var appPath = args.LastOrDefault(a => !a.StartsWith("--"));
        if (appPath == null)
        {
            Console.Error.WriteLine(Usage);
            return 2;
        }
        appPath = Path.GetFullPath(appPath);
        AssemblyLoadContext.Default.Resolving += (context, name) =>
        {
            var path = Path.Combine(Path.GetDirectoryName(appPath), name.Name + ".dll");
            return File.Exists(path) ? context.LoadFromAssemblyPath(path) : null;
        };
        // The web requests in flight: the screen is printed once their answers have been handled.
        ActivitySource.AddActivityListener(new ActivityListener
        {
            ShouldListenTo = source => source.Name == "System.Net.Http",
            Sample = (ref ActivityCreationOptions<ActivityContext> options) => ActivitySamplingResult.AllData,
            ActivityStarted = activity => Interlocked.Increment(ref _Requests),
            ActivityStopped = activity => Interlocked.Decrement(ref _Requests),
        });

        var assembly = AssemblyLoadContext.Default.LoadFromAssemblyPath(appPath);
        _App = (Application)Activator.CreateInstance(assembly.GetTypes().First(t => t.IsSubclassOf(typeof(Application))));
        if (args.Contains("--light"))
            _App.Resources["PhoneBackgroundColor"] = Colors.White;
        var service = _App.ApplicationLifetimeObjects.OfType<PhoneApplicationService>().First();
        var frame = PhoneApplicationFrame.Created;
        frame.NavigationFailed += (sender, e) => Console.WriteLine("[navigation failed] " + e.Uri.OriginalString + ": " + e.Exception.Message);
        Run(() =>
        {
            _App.RaiseStartup();
            service.RaiseLaunching();
            frame.Navigate(new Uri("/MainPage.xaml", UriKind.Relative));
        });
        Print(frame);
        Console.WriteLine(Commands);

        string line;
        while ((line = Console.ReadLine()) != null)
        {
            var words = line.Trim().Split(' ', 3);
            if (words[0] == "quit" || (words[0] == "back" && !frame.CanGoBack))
                break;
            Action tap;
            try
            {
                tap = Tap(words, line.Trim().Substring(words[0].Length).Trim(), frame, service);
            }
            catch (Exception e)
            {
                Console.WriteLine("[host] " + e.Message);
                continue;
            }
            Run(tap);
            Print(frame);
        }
        Run(() =>
        {
            service.RaiseClosing();
            _App.RaiseExit();
        });
        return 0;
    }

    /// <summary>What the command does on the phone; a command that names nothing on the screen fails here, before the app is touched.</summary>
    private static Action Tap(string[] words, string rest, PhoneApplicationFrame frame, PhoneApplicationService service)
    {
        switch (words[0])
        {
            case "show":
                return () => { };
            case "select":
                var list = Find<ListBox>(frame, words[1]);
                var index = int.Parse(words[2]);
                return () => list.SelectedIndex = index;
            case "type":
                var box = Find<TextBox>(frame, words[1]);
                return () => box.Text = words.Length > 2 ? words[2] : string.Empty;
            case "click":
                return Elements(frame).OfType<Button>().First(b => Convert.ToString(b.Content) == rest).Tap;
            case "appbar":
                var bar = ((PhoneApplicationPage)frame.Content).ApplicationBar;
                return bar.Buttons.Cast<ApplicationBarMenuItem>().Concat(bar.MenuItems.Cast<ApplicationBarMenuItem>()).First(i => i.Text == rest).Tap;
            case "back":
                return frame.GoBack;
            case "deactivate":
                return service.RaiseDeactivated;
            case "activate":
                return () =>
                {
                    service.RaiseActivated();
                    frame.Return();
                };
            default:
                throw new ArgumentException(Commands);
        }
    }

    /// <summary>Does the step, then the work queued for the UI thread, until no web request is in flight and nothing more is queued.</summary>
    private static void Run(Action step)
    {
        Guard(step);
        var quiet = Stopwatch.StartNew();
        // On the phone the UI thread keeps running. Here, pumping stops after 300 ms in which
        // nothing ran and no HTTP request was in flight, so work queued later waits for the next
        // command.
        while (quiet.ElapsedMilliseconds < 300)
        {
            var ran = false;
            Guard(() => ran = Dispatcher.RunNext());
            if (ran || Volatile.Read(ref _Requests) > 0)
                quiet.Restart();
            Thread.Sleep(ran ? 0 : 10);
        }
    }

    /// <summary>An exception that escapes the app's code goes to Application.UnhandledException, as on the phone.</summary>
    private static void Guard(Action action)
    {
        try
        {
            action();
        }
        catch (Exception e)
        {
            while (e is TargetInvocationException && e.InnerException != null)
                e = e.InnerException;
            _App.RaiseUnhandledException(e);
        }
    }

    private static IEnumerable<UIElement> Elements(UIElement element) =>
        element.LogicalChildren.SelectMany(child => new[] { child }.Concat(Elements(child)));

    private static T Find<T>(UIElement root, string name) where T : FrameworkElement =>
        Elements(root).OfType<T>().FirstOrDefault(e => e.Name == name) ?? throw new InvalidOperationException("No " + typeof(T).Name + " named " + name + " on the screen");

    private static void Print(ContentControl frame)
    {
        var page = (PhoneApplicationPage)frame.Content;
        Console.WriteLine("=== " + page.GetType().FullName + " (" + page.SupportedOrientations + ")");
        Print(page, string.Empty);
        foreach (ApplicationBarMenuItem item in page.ApplicationBar?.Buttons ?? new List<object>())
            Console.WriteLine("app bar button: " + item.Text);
        foreach (ApplicationBarMenuItem item in page.ApplicationBar?.MenuItems ?? new List<object>())
            Console.WriteLine("app bar menu item: " + item.Text);
        Console.WriteLine("===");
    }

    private static void Print(UIElement element, string indent)
    {
        var text = Describe(element);
        if (text != null)
        {
            Console.WriteLine(indent + text);
            indent += "  ";
        }
        if (element is ListBox list)
        {
            // Each item through the bindings of the list's item template.
            var paths = list.ItemTemplate.Content.DescendantsAndSelf().Attributes().Select(a => a.Value)
                .Where(v => v.StartsWith("{Binding ")).Select(v => v.Substring(9).TrimEnd('}')).ToList();
            var items = list.Shown;
            for (var i = 0; i < items.Count; i++)
                Console.WriteLine(indent + "[" + i + "] " + string.Join(" | ", paths.Select(p => items[i].GetType().GetProperty(p)?.GetValue(items[i]))));
        }
        if (element is WebBrowser browser)
            foreach (var script in browser.InvokedScripts)
                Console.WriteLine(indent + "script: " + script);
        foreach (var child in element.LogicalChildren)
            Print(child, indent);
    }

    private static string Describe(UIElement element)
    {
        switch (element)
        {
            case Panorama panorama:
                return "panorama \"" + panorama.Title + "\", background " + ((panorama.Background as ImageBrush)?.ImageSource as BitmapImage)?.UriSource?.OriginalString;
            case PanoramaItem item:
                return "panorama item \"" + item.Header + "\"";
            case ListBox list:
                return "list " + list.Name + ":";
            case TextBox box:
                return "text box " + box.Name + ": " + box.Text;
            case TextBlock block:
                return "text " + block.Name + ": " + block.Text;
            case Button button:
                return "button: " + button.Content;
            case WebBrowser browser:
                return "web browser " + browser.Name + " (" + browser.Visibility + "): " + browser.SaveToString();
            default:
                return null;
        }
    }
}
