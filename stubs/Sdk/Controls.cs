// Stand-in for the Windows Phone 8 SDK's controls (System.Windows.Controls, .Primitives, .Shapes):
// the elements the app's views are made of, with no layout and no drawing.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls.Primitives;
using System.Windows.Media;

namespace System.Windows.Controls
{
    public class Control : FrameworkElement
    {
        /// <summary>
        /// IsEnabled is only stored and nothing here checks it, so RaiseClick on a disabled button
        /// still raises Click, where the SDK's disabled control takes no input.
        /// </summary>
        public bool IsEnabled { get; set; } = true;
        public Brush Background { get; set; }
    }

    public class ContentControl : Control { public object Content { get; set; } }
    public class Button : ButtonBase { }

    public class CheckBox : ButtonBase
    {
        public bool? IsChecked { get; set; } = false;

        internal override void RaiseClick()
        {
            // Flips between checked and unchecked before Click. The SDK's CheckBox also raises
            // Checked or Unchecked, which this stub lacks, and steps through null when
            // IsThreeState is set.
            IsChecked = IsChecked != true;
            base.RaiseClick();
        }
    }

    public class TextBlock : FrameworkElement { public string Text { get; set; } }
    public class Image : FrameworkElement { public ImageSource Source { get; set; } }
    public class Panel : FrameworkElement { public IList Children { get; } = new List<FrameworkElement>(); }
    public class Grid : Panel { }
    public class StackPanel : Panel { }
    public class ListBoxItem : ContentControl { }

    public class SelectionChangedEventArgs : RoutedEventArgs { }
    public delegate void SelectionChangedEventHandler(object sender, SelectionChangedEventArgs e);

    public class ListBox : Control
    {
        IEnumerable itemsSource;
        int selectedIndex = -1;
        List<ListBoxItem> containers = new();

        public ListBox() { ItemContainerGenerator = new ItemContainerGenerator(this); }

        public DataTemplate ItemTemplate { get; set; }
        public ItemContainerGenerator ItemContainerGenerator { get; }
        public event SelectionChangedEventHandler SelectionChanged;

        /// <summary>Read when the list is shown or asked, so later changes to the source show.</summary>
        public IList Items => itemsSource?.Cast<object>().ToList() ?? new List<object>();

        /// <summary>A new source clears the selection and makes the rows anew.</summary>
        public IEnumerable ItemsSource
        {
            get => itemsSource;
            set { itemsSource = value; selectedIndex = -1; containers.Clear(); }
        }

        public int SelectedIndex
        {
            get => selectedIndex;
            set
            {
                if (value == selectedIndex)
                    return;
                selectedIndex = value;
                SelectionChanged?.Invoke(this, new SelectionChangedEventArgs());
            }
        }

        /// <summary>One row per item, made from ItemTemplate with the item as its DataContext; kept while the items stay the same.</summary>
        internal List<ListBoxItem> Containers()
        {
            var items = Items;
            if (!containers.Select(c => c.DataContext).SequenceEqual(items.Cast<object>()))
                containers = items.Cast<object>().Select(item =>
                {
                    var row = new ListBoxItem { Parent = this, Content = ItemTemplate.LoadContent() };
                    ((FrameworkElement)row.Content).Parent = row;
                    row.LogicalChildren.Add((FrameworkElement)row.Content);
                    row.DataContext = item;
                    return row;
                }).ToList();
            return containers;
        }
    }

    public class ItemContainerGenerator
    {
        readonly ListBox owner;

        internal ItemContainerGenerator(ListBox owner) { this.owner = owner; }

        public ListBoxItem ContainerFromIndex(int index) => owner.Containers()[index];
        public ListBoxItem ContainerFromItem(object item) => owner.Containers().FirstOrDefault(c => c.DataContext == item);
        public int IndexFromContainer(ListBoxItem container) => owner.Containers().IndexOf(container);
    }
}

namespace System.Windows.Controls.Primitives
{
    public class ButtonBase : ContentControl
    {
        public event RoutedEventHandler Click;

        internal virtual void RaiseClick() => Click?.Invoke(this, new RoutedEventArgs());
    }

    public class Popup : FrameworkElement
    {
        public bool IsOpen { get; set; }
        public FrameworkElement Child { get; set; }
    }
}

namespace System.Windows.Shapes
{
    public class Rectangle : FrameworkElement { public Brush Fill { get; set; } }
}
