// Stand-in for the phone platform: the elements and controls that the project's pages and code use. It renders nothing.
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Media;
using System.Xml.Linq;

namespace System.Windows
{
    /// <summary>
    /// Elements with no rendering: containers expose their children through LogicalChildren, which
    /// Loaded and Unloaded walk, and bindings copy DataContext values by reflection.
    /// </summary>
    public enum Visibility { Visible, Collapsed }

    public delegate void RoutedEventHandler(object sender, RoutedEventArgs e);

    public class RoutedEventArgs : EventArgs
    {
    }

    public class UIElement : DependencyObject
    {
        public Visibility Visibility { get; set; }

        /// <summary>The elements inside this one, for the frame and the host to walk.</summary>
        internal virtual IEnumerable<UIElement> LogicalChildren => Enumerable.Empty<UIElement>();
    }

    public class FrameworkElement : UIElement
    {
        private object _DataContext;

        public string Name { get; set; }

        /// <summary>The "{Binding Path}" attributes of this element: property name, path.</summary>
        internal Dictionary<string, string> Bindings { get; } = new Dictionary<string, string>();

        /// <summary>The x:Names of the XAML that this element was loaded from.</summary>
        internal Dictionary<string, object> NameScope { get; set; }

        public object DataContext
        {
            get { return _DataContext; }
            set
            {
                _DataContext = value;
                // Applies only this element's own bindings, once; unlike Silverlight, children do
                // not inherit DataContext and later changes on the source are not picked up.
                foreach (var binding in Bindings)
                    GetType().GetProperty(binding.Key).SetValue(this, value?.GetType().GetProperty(binding.Value)?.GetValue(value));
            }
        }

        public event RoutedEventHandler Loaded;

        public event RoutedEventHandler Unloaded;

        public event RoutedEventHandler LostFocus;

        public object FindName(string name) => NameScope != null && NameScope.TryGetValue(name, out var found) ? found : null;

        internal void RaiseLoaded()
        {
            Loaded?.Invoke(this, new RoutedEventArgs());
            foreach (var child in LogicalChildren.OfType<FrameworkElement>())
                child.RaiseLoaded();
        }

        internal void RaiseUnloaded()
        {
            Unloaded?.Invoke(this, new RoutedEventArgs());
            foreach (var child in LogicalChildren.OfType<FrameworkElement>())
                child.RaiseUnloaded();
        }
    }

    /// <summary>Keeps its XAML content; nothing builds it, as nothing renders here.</summary>
    public class DataTemplate : DependencyObject
    {
        internal XElement Content { get; set; }
    }
}

namespace System.Windows.Controls
{
    public class Control : FrameworkElement
    {
        public Brush Background { get; set; }
    }

    public class ContentControl : Control
    {
        public object Content { get; set; }

        internal override IEnumerable<UIElement> LogicalChildren => Content is UIElement e ? new[] { e } : Enumerable.Empty<UIElement>();
    }

    public class UserControl : ContentControl
    {
    }

    public class Panel : FrameworkElement
    {
        public List<UIElement> Children { get; } = new List<UIElement>();

        internal override IEnumerable<UIElement> LogicalChildren => Children;
    }

    public class Grid : Panel
    {
    }

    public class StackPanel : Panel
    {
    }

    public class TextBlock : FrameworkElement
    {
        public string Text { get; set; }
    }

    public delegate void TextChangedEventHandler(object sender, TextChangedEventArgs e);

    public class TextChangedEventArgs : RoutedEventArgs
    {
    }

    public class TextBox : Control
    {
        private string _Text = string.Empty;

        public string Text
        {
            get { return _Text; }
            set
            {
                _Text = value;
                TextChanged?.Invoke(this, new TextChangedEventArgs());
            }
        }

        public event TextChangedEventHandler TextChanged;
    }

    public class ButtonBase : ContentControl
    {
        public event RoutedEventHandler Click;

        internal void Tap() => Click?.Invoke(this, new RoutedEventArgs());
    }

    public class Button : ButtonBase
    {
    }

    public class ItemsControl : Control
    {
        private IEnumerable _ItemsSource;

        /// <summary>
        /// Items and ItemsSource stay separate here; in Silverlight, Items reflects ItemsSource
        /// once that is set.
        /// </summary>
        public ObservableCollection<object> Items { get; } = new ObservableCollection<object>();

        public virtual IEnumerable ItemsSource
        {
            get { return _ItemsSource; }
            set { _ItemsSource = value; }
        }

        public DataTemplate ItemTemplate { get; set; }

        /// <summary>What the control lists: its ItemsSource where one is set, else its Items.</summary>
        internal IList<object> Shown => (ItemsSource ?? Items).Cast<object>().ToList();

        internal override IEnumerable<UIElement> LogicalChildren => Items.OfType<UIElement>();
    }
}

namespace System.Windows.Controls.Primitives
{
    public class Selector : ItemsControl
    {
        private int _SelectedIndex = -1;

        public override IEnumerable ItemsSource
        {
            get { return base.ItemsSource; }
            set
            {
                if (value == base.ItemsSource)
                    return;
                base.ItemsSource = value;
                SelectedIndex = -1;
            }
        }

        public int SelectedIndex
        {
            get { return _SelectedIndex; }
            set
            {
                if (value == _SelectedIndex)
                    return;
                _SelectedIndex = value;
                SelectionChanged?.Invoke(this, new SelectionChangedEventArgs());
            }
        }

        public object SelectedItem
        {
            get { return SelectedIndex < 0 ? null : Shown[SelectedIndex]; }
            set { SelectedIndex = Shown.IndexOf(value); }
        }

        public event SelectionChangedEventHandler SelectionChanged;
    }
}

namespace System.Windows.Controls
{
    public delegate void SelectionChangedEventHandler(object sender, SelectionChangedEventArgs e);

    /// <summary>
    /// Carries no AddedItems or RemovedItems, unlike Silverlight's event args.
    /// </summary>
    public class SelectionChangedEventArgs : RoutedEventArgs
    {
    }

    public class ListBox : Primitives.Selector
    {
    }
}
