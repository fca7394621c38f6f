// Stand-in for the Windows Phone 8 SDK's System.Windows core: the application object, elements,
// resources, styles, templates, message box and the event types the app's pages use.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;
using Microsoft.Phone;

namespace System.Windows
{
    public class Application
    {
        public static Application Current { get; private set; }
        public ResourceDictionary Resources { get; } = new ResourceDictionary();
        public IList ApplicationLifetimeObjects { get; } = new List<object>();
        public FrameworkElement RootVisual { get; set; }
        public SilverlightHost Host { get; } = new SilverlightHost();
        public event EventHandler<ApplicationUnhandledExceptionEventArgs> UnhandledException;

        public Application()
        {
            Current = this;
            // The theme resources the phone gives every app: a dark theme with a blue accent.
            Resources["PhoneLightThemeVisibility"] = Visibility.Collapsed;
            // The theme is fixed: always dark with this accent, unlike a phone, where the user
            // picks both.
            Resources["PhoneAccentBrush"] = new SolidColorBrush(Color.FromArgb(255, 0x1B, 0xA1, 0xE2));
        }

        public static void LoadComponent(object component, Uri resourceLocator)
        {
            Xaml.Load(component, resourceLocator.OriginalString.Split(";component/")[1]);
        }
    }

    public class SilverlightHost { public Settings Settings { get; } = new Settings(); }
    public class Settings { public bool EnableFrameRateCounter { get; set; } }
    public class ApplicationUnhandledExceptionEventArgs : EventArgs { }

    public enum Visibility { Visible, Collapsed }
    public enum MessageBoxButton { OK, OKCancel }
    public enum MessageBoxResult { None, OK, Cancel }

    public static class MessageBox
    {
        public static MessageBoxResult Show(string messageBoxText) => Show(messageBoxText, "", MessageBoxButton.OK);

        /// <summary>Modal: the phone asks its user and answers.</summary>
        public static MessageBoxResult Show(string messageBoxText, string caption, MessageBoxButton button) => Device.Ask(messageBoxText, caption, button);
    }

    /// <summary>
    /// Negative sizes are stored as given, unlike Silverlight's Rect, which throws on a negative
    /// width or height.
    /// </summary>
    public struct Rect
    {
        public Rect(double x, double y, double width, double height) { X = x; Y = y; Width = width; Height = height; }
        public double X { get; set; }
        public double Y { get; set; }
        public double Width { get; set; }
        public double Height { get; set; }
    }

    public class RoutedEventArgs : EventArgs { }
    public delegate void RoutedEventHandler(object sender, RoutedEventArgs e);

    public class ResourceDictionary : Dictionary<object, object> { }

    public class Setter
    {
        public string Property { get; set; }
        public object Value { get; set; }
    }

    public class Style
    {
        public Type TargetType { get; set; }
        public IList Setters { get; } = new List<Setter>();

        /// <summary>
        /// Setters overwrite any value set earlier on the element, unlike Silverlight, where a
        /// local value outranks the style. Taking the style away also restores nothing.
        /// </summary>
        internal void Apply(object target)
        {
            foreach (Setter s in Setters)
                target.GetType().GetProperty(s.Property).SetValue(target, s.Value);
        }
    }

    public class DataTemplate
    {
        internal System.Xml.Linq.XElement Markup;
        internal object Root;

        public FrameworkElement LoadContent() => (FrameworkElement)Xaml.Build(Markup, Root, null);
    }

    public class FrameworkElement
    {
        object dataContext;
        Style style;
        internal readonly List<(PropertyInfo Property, string Path, IValueConverter Converter)> Bindings = new();
        internal readonly Dictionary<string, object> Names = new();

        public string Name { get; set; }
        public Visibility Visibility { get; set; }
        /// <summary>
        /// Width and Height start at 0 here, unlike Silverlight, where an unset size is NaN.
        /// </summary>
        public double Width { get; set; }
        public double Height { get; set; }
        public FrameworkElement Parent { get; internal set; }
        internal List<FrameworkElement> LogicalChildren { get; } = new();
        public ResourceDictionary Resources { get; } = new ResourceDictionary();
        public Style Style { get => style; set { style = value; value?.Apply(this); } }

        /// <summary>Inherited from the parent unless set here; setting it updates the bindings below.</summary>
        public object DataContext
        {
            get => dataContext ?? Parent?.DataContext;
            set { dataContext = value; Refresh(); }
        }

        public event EventHandler<GestureEventArgs> Tap;
        public event RoutedEventHandler Unloaded;

        public object FindName(string name) => Names.TryGetValue(name, out var o) ? o : null;

        internal bool RaiseTap()
        {
            Tap?.Invoke(this, new GestureEventArgs());
            return Tap != null;
        }

        internal void RaiseUnloaded() => Unloaded?.Invoke(this, new RoutedEventArgs());

        internal void Refresh()
        {
            var source = DataContext;
            foreach (var b in Bindings)
            {
                if (source == null)
                    break;
                object value = b.Path == "" ? source : source.GetType().GetProperty(b.Path)?.GetValue(source);
                if (b.Converter != null)
                    value = b.Converter.Convert(value, b.Property.PropertyType, null, CultureInfo.CurrentCulture);
                else if (value is string s)
                    value = Xaml.Convert(s, b.Property.PropertyType, null, null);
                b.Property.SetValue(this, value);
            }
            foreach (var child in LogicalChildren)
                child.Refresh();
        }
    }
}

namespace System.Windows.Input
{
    public class GestureEventArgs : RoutedEventArgs { }
}

namespace System.Windows.Data
{
    public interface IValueConverter
    {
        object Convert(object value, Type targetType, object parameter, CultureInfo culture);
        object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture);
    }
}

// Namespaces the pages import and use nothing from: a namespace exists for another assembly only
// when it holds a type.
namespace System.Windows.Documents { internal class Unused { } }
namespace System.Windows.Ink { internal class Unused { } }
namespace System.Windows.Media.Animation { internal class Unused { } }
namespace System.Windows.Media.Effects { internal class Unused { } }
