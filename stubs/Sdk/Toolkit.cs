// Stand-in for the Windows Phone Toolkit's context menu (ContextMenu, ContextMenuService, MenuItem).
using System.Collections;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Windows;

namespace Microsoft.Phone.Controls
{
    /// <summary>
    /// Items takes only MenuItem objects here: adding another object through IList throws, unlike
    /// the toolkit, which takes any item.
    /// </summary>
    public class ContextMenu : FrameworkElement { public IList Items { get; } = new List<MenuItem>(); }

    public class MenuItem : FrameworkElement
    {
        public object Header { get; set; }
        public event RoutedEventHandler Click;

        internal void RaiseClick() => Click?.Invoke(this, new RoutedEventArgs());
    }

    public static class ContextMenuService
    {
        static readonly ConditionalWeakTable<FrameworkElement, ContextMenu> menus = new();

        public static ContextMenu GetContextMenu(FrameworkElement element) => menus.TryGetValue(element, out var menu) ? menu : null;

        /// <summary>The menu takes the element's DataContext.</summary>
        public static void SetContextMenu(FrameworkElement element, ContextMenu value)
        {
            value.Parent = element;
            menus.AddOrUpdate(element, value);
        }
    }
}
