// Stand-in for the phone's XAML reader behind Application.LoadComponent: builds a page's elements
// from its markup, with attribute values, event handlers on the page, resources by x:Key,
// {StaticResource}, one-way {Binding Path, Converter=...}, templates, styles and attached properties.
using System;
using System.Collections;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Data;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Xml.Linq;

namespace System.Windows
{
    internal static class Xaml
    {
        internal static readonly XNamespace X = "http://schemas.microsoft.com/winfx/2006/xaml";
        /// <summary>
        /// Types of the default XML namespace are looked up in these CLR namespaces whatever the
        /// xmlns says. Silverlight maps namespaces by their declared URIs instead.
        /// </summary>
        static readonly string[] Presentation = { "System.Windows", "System.Windows.Controls", "System.Windows.Controls.Primitives", "System.Windows.Shapes", "System.Windows.Media" };
        static readonly string[] ContentProperties = { "Children", "Items", "Buttons", "Setters", "Content", "Child" };

        internal static XElement Read(string file) => XElement.Load(Path.Combine(AppContext.BaseDirectory, file.TrimStart('/')));

        internal static void Load(object root, string file)
        {
            Fill(root, Read(file), root, (root as FrameworkElement)?.Names);
            (root as FrameworkElement)?.Refresh();
        }

        /// <summary>Names go to the page's scope; a template's elements (names == null) register none.</summary>
        internal static object Build(XElement e, object root, IDictionary names)
        {
            var o = Activator.CreateInstance(TypeOf(e.Name));
            Fill(o, e, root, names);
            return o;
        }

        static void Fill(object o, XElement e, object root, IDictionary names)
        {
            if (o is DataTemplate template)
            {
                template.Markup = e.Elements().First();
                template.Root = root;
                return;
            }
            foreach (var a in e.Attributes().Where(a => !a.IsNamespaceDeclaration))
            {
                if (a.Name.Namespace == X)
                {
                    if (a.Name.LocalName == "Name")
                    {
                        ((FrameworkElement)o).Name = a.Value;
                        if (names != null)
                            names[a.Value] = o;
                    }
                    continue;
                }
                var ev = o.GetType().GetEvent(a.Name.LocalName);
                if (ev != null)
                {
                    ev.AddEventHandler(o, Delegate.CreateDelegate(ev.EventHandlerType, root, a.Value));
                    continue;
                }
                var p = o.GetType().GetProperty(a.Name.LocalName);
                // Only one-way bindings with a single-word path are read. A dotted path keeps just
                // its first part, and Mode is ignored, unlike Silverlight, which follows property
                // paths and two-way bindings.
                var binding = Regex.Match(a.Value, @"^\{Binding\s*(?:Path=)?(\w*)(?:.*Converter=\{StaticResource (\w+)\})?");
                if (binding.Success)
                    ((FrameworkElement)o).Bindings.Add((p, binding.Groups[1].Value, (IValueConverter)Resource(root, binding.Groups[2].Value)));
                else
                    p.SetValue(o, Convert(a.Value, p.PropertyType, e, root));
            }
            foreach (var c in e.Elements())
            {
                int dot = c.Name.LocalName.IndexOf('.');
                if (dot < 0)
                {
                    var content = ContentProperties.Select(n => o.GetType().GetProperty(n)).First(p => p != null);
                    Put(o, content, c, root, names);
                    continue;
                }
                var owner = TypeOf(c.Name.Namespace + c.Name.LocalName.Substring(0, dot));
                var name = c.Name.LocalName.Substring(dot + 1);
                if (owner.IsInstanceOfType(o))
                    foreach (var k in c.Elements())
                        Put(o, o.GetType().GetProperty(name), k, root, names);
                else // an attached property, set through its owner
                    owner.GetMethod("Set" + name).Invoke(null, new[] { o, Build(c.Elements().First(), root, names) });
            }
        }

        /// <summary>A read-only list takes the child, a dictionary takes it under its x:Key, any other property is set to it.</summary>
        static void Put(object o, Reflection.PropertyInfo p, XElement c, object root, IDictionary names)
        {
            var kid = Build(c, root, names);
            var current = p.GetValue(o);
            if (current is IDictionary d)
                d[(string)c.Attribute(X + "Key")] = kid;
            else if (current is IList list && !p.CanWrite)
                list.Add(kid);
            else
                p.SetValue(o, kid);
            if (kid is FrameworkElement k && o is FrameworkElement f)
            {
                k.Parent = f;
                f.LogicalChildren.Add(k);
            }
        }

        static object Resource(object root, string key)
        {
            if (key == "")
                return null;
            if (root is FrameworkElement f && f.Resources.TryGetValue(key, out var found))
                return found;
            // An unknown key throws KeyNotFoundException from the dictionary rather than
            // Silverlight's XAML parse error.
            return Application.Current.Resources[key];
        }

        internal static Type TypeOf(XName name)
        {
            var ns = name.NamespaceName;
            var candidates = ns.StartsWith("clr-namespace:") ? new[] { ns.Substring(14).Split(';')[0] } : Presentation;
            return candidates.SelectMany(n => AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(n + "." + name.LocalName)))
                .First(t => t != null);
        }

        /// <summary>Turns markup text into a value of the property's type.</summary>
        internal static object Convert(string s, Type t, XElement context, object root)
        {
            if (s.StartsWith("{StaticResource "))
                return Resource(root, s.Substring(16).TrimEnd('}'));
            t = Nullable.GetUnderlyingType(t) ?? t;
            if (t == typeof(string) || t == typeof(object))
                return s;
            if (t.IsEnum)
                return Enum.Parse(t, s);
            if (t == typeof(Uri))
                return new Uri(s, UriKind.RelativeOrAbsolute);
            if (t == typeof(Color))
                return Color.Parse(s);
            if (t == typeof(Brush))
                return new SolidColorBrush(Color.Parse(s));
            if (t == typeof(ImageSource))
                return new BitmapImage(new Uri(s, UriKind.RelativeOrAbsolute));
            if (t == typeof(Type))
                return TypeOf(context.GetNamespaceOfPrefix(s.Split(':')[0]) + s.Split(':')[1]);
            return System.Convert.ChangeType(s, t, CultureInfo.InvariantCulture);
        }
    }
}
