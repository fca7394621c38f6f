// Stand-in for the Windows Phone 8 SDK's Microsoft.Phone.Controls pages and frame, and for
// System.Windows.Navigation: a page is found by its XAML file, made, and shown; Back goes back.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Navigation;
using Microsoft.Phone.Shell;

namespace Microsoft.Phone.Controls
{
    public class PhoneApplicationPage : FrameworkElement
    {
        public FrameworkElement Content { get; set; }
        public ApplicationBar ApplicationBar { get; set; }
        public NavigationService NavigationService { get; internal set; }
        public NavigationContext NavigationContext { get; internal set; }

        protected internal virtual void OnNavigatedTo(NavigationEventArgs e) { }
    }

    public class PhoneApplicationFrame : FrameworkElement
    {
        readonly Stack<PhoneApplicationPage> backStack = new();

        public PhoneApplicationPage Content { get; private set; }
        public event EventHandler<NavigationEventArgs> Navigated;
        public event EventHandler<NavigationFailedEventArgs> NavigationFailed;

        /// <summary>Makes the page class that the XAML file names, with the query string as its NavigationContext.</summary>
        public bool Navigate(Uri source)
        {
            // The new page is made and shown before Navigate returns, and NavigationFailed is
            // never raised, where the SDK navigates asynchronously.
            var parts = source.OriginalString.Split('?');
            var type = Application.Current.GetType().Assembly.GetType((string)Xaml.Read(parts[0]).Attribute(Xaml.X + "Class"));
            var page = (PhoneApplicationPage)Activator.CreateInstance(type);
            page.NavigationService = new NavigationService(this);
            page.NavigationContext = new NavigationContext(parts.Skip(1).SelectMany(q => q.Split('&')).Select(p => p.Split('='))
                .ToDictionary(p => p[0], p => Uri.UnescapeDataString(p[1])));
            if (Content != null)
                backStack.Push(Content);
            Show(page, source);
            return true;
        }

        public bool GoBack()
        {
            // With nothing to go back to, this returns false, where the SDK's GoBack returns
            // nothing and throws.
            if (backStack.Count == 0)
                return false;
            // Going back passes a null Uri to OnNavigatedTo and Navigated, where the SDK gives the
            // page's own URI.
            Show(backStack.Pop(), null);
            return true;
        }

        void Show(PhoneApplicationPage page, Uri source)
        {
            Content = page;
            var e = new NavigationEventArgs { Uri = source, Content = page };
            page.OnNavigatedTo(e);
            Navigated?.Invoke(this, e);
        }
    }

    public class Pivot : FrameworkElement
    {
        public List<PivotItem> Items { get; } = new();
        public int SelectedIndex { get; set; }
    }

    public class PivotItem : FrameworkElement
    {
        public string Header { get; set; }
        public FrameworkElement Content { get; set; }
    }
}

namespace System.Windows.Navigation
{
    public class NavigationService
    {
        readonly Microsoft.Phone.Controls.PhoneApplicationFrame frame;

        internal NavigationService(Microsoft.Phone.Controls.PhoneApplicationFrame frame) { this.frame = frame; }

        public bool Navigate(Uri source) => frame.Navigate(source);
    }

    public class NavigationContext
    {
        internal NavigationContext(IDictionary<string, string> queryString) { QueryString = queryString; }

        public IDictionary<string, string> QueryString { get; }
    }

    public class NavigationEventArgs : EventArgs
    {
        public Uri Uri { get; internal set; }
        public object Content { get; internal set; }
    }

    public class NavigationFailedEventArgs : EventArgs { }
}
