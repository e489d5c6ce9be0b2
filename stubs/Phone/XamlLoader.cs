// Stand-in for the phone platform: what Application.LoadComponent does, reading a page's XAML at run time.
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows.Controls;
using System.Xml.Linq;

namespace System.Windows
{
    /// <summary>
    /// Reads a page's XAML by reflection: Load applies the root's attributes to the component
    /// itself, Create and AddContent build the child elements, and each x:Name is collected into
    /// the component's NameScope for FindName.
    /// </summary>
    internal static class XamlLoader
    {
        internal static readonly XNamespace XamlNamespace = "http://schemas.microsoft.com/winfx/2006/xaml";
        private static readonly XNamespace _Presentation = "http://schemas.microsoft.com/winfx/2006/xaml/presentation";
        private static readonly string[] _PresentationNamespaces = { "System.Windows", "System.Windows.Controls", "System.Windows.Media", "System.Windows.Media.Imaging" };

        /// <summary>Applies the XAML's root to the component itself and builds what it holds.</summary>
        internal static void Load(object component, Uri uri)
        {
            var names = new Dictionary<string, object>();
            Apply(component, XElement.Load(Application.GetResourceStream(uri).Stream), component, names);
            if (component is FrameworkElement element)
                element.NameScope = names;
        }

        private static void Apply(object target, XElement xml, object root, Dictionary<string, object> names)
        {
            foreach (var attribute in xml.Attributes().Where(a => !a.IsNamespaceDeclaration))
            {
                if (attribute.Name == XamlNamespace + "Name")
                {
                    names[attribute.Value] = target;
                    if (target is FrameworkElement element)
                        element.Name = attribute.Value;
                }
                else if (attribute.Name.Namespace != XamlNamespace)
                    SetAttribute(target, xml, attribute, root);
            }
            foreach (var child in xml.Elements())
            {
                var dot = child.Name.LocalName.IndexOf('.');
                if (dot < 0)
                {
                    AddContent(target, Create(child, root, names));
                    continue;
                }
                // A property element such as Panorama.Background; a layout one with no such property is ignored.
                var property = target.GetType().GetProperty(child.Name.LocalName.Substring(dot + 1));
                foreach (var value in property == null ? Enumerable.Empty<XElement>() : child.Elements())
                    property.SetValue(target, Create(value, root, names));
            }
        }

        private static object Create(XElement xml, object root, Dictionary<string, object> names)
        {
            var created = Activator.CreateInstance(ResolveType(xml.Name));
            if (created is DataTemplate template)
                template.Content = xml.Elements().FirstOrDefault();
            else
                Apply(created, xml, root, names);
            return created;
        }

        private static void AddContent(object parent, object child)
        {
            if (parent is Panel panel)
                panel.Children.Add((UIElement)child);
            else if (parent is ItemsControl items)
                items.Items.Add(child);
            else
                ((ContentControl)parent).Content = child;
        }

        private static void SetAttribute(object target, XElement xml, XAttribute attribute, object root)
        {
            var name = attribute.Name.LocalName;
            var value = attribute.Value;
            var dot = name.IndexOf('.');
            if (dot >= 0)
            {
                // An attached property such as fx:Command.Attach; a layout one such as Grid.Row is ignored.
                var owner = ResolveType((attribute.Name.Namespace == XNamespace.None ? xml.GetDefaultNamespace() : attribute.Name.Namespace) + name.Substring(0, dot));
                owner.GetMethod("Set" + name.Substring(dot + 1))?.Invoke(null, new[] { target, value });
                return;
            }
            var eventInfo = target.GetType().GetEvent(name);
            if (eventInfo != null)
            {
                eventInfo.AddEventHandler(target, Delegate.CreateDelegate(eventInfo.EventHandlerType, root, value));
                return;
            }
            var property = target.GetType().GetProperty(name);
            if (property == null)
                return;
            // Text values only become enums or go through Convert.ChangeType, so the real parser's
            // type converters and markup extensions such as StaticResource are not applied, and a
            // binding keeps just its path.
            if (value.StartsWith("{Binding", StringComparison.Ordinal))
                ((FrameworkElement)target).Bindings[name] = value.Substring(8).Trim(' ', '}').Replace("Path=", string.Empty);
            else
                property.SetValue(target, property.PropertyType.IsEnum ? Enum.Parse(property.PropertyType, value)
                    : Convert.ChangeType(value, property.PropertyType == typeof(object) ? typeof(string) : property.PropertyType, CultureInfo.InvariantCulture));
        }

        /// <summary>The default namespace maps to the stand-in's System.Windows types; a clr-namespace to that namespace in any loaded assembly.</summary>
        private static Type ResolveType(XName name)
        {
            var clrNamespaces = name.Namespace == _Presentation ? _PresentationNamespaces
                : new[] { name.NamespaceName.Substring("clr-namespace:".Length).Split(';')[0] };
            return AppDomain.CurrentDomain.GetAssemblies()
                .SelectMany(a => clrNamespaces.Select(n => a.GetType(n + "." + name.LocalName)))
                .First(t => t != null);
        }
    }
}
