// Stand-in for the Phone.Controls library's PickerBoxDialog: a full-screen list to pick one item
// from, its rows drawn by the ItemTemplate that its Style sets.
using System;
using System.Collections;
using System.Linq;
using System.Windows;
using Microsoft.Phone;

namespace Phone.Controls
{
    public class PickerBoxDialog : FrameworkElement
    {
        public string Title { get; set; }
        public IEnumerable ItemSource { get; set; }
        public DataTemplate ItemTemplate { get; set; }
        public int SelectedIndex { get; set; } = -1;
        public object SelectedItem { get; set; }
        public event EventHandler Closed;

        public void Show() => Device.Dialog = this;

        /// <summary>The user picked a row, or pressed back (-1): the dialog closes and leaves the screen.</summary>
        internal void Pick(int index)
        {
            Device.Dialog = null;
            SelectedIndex = index;
            SelectedItem = index < 0 ? null : ItemSource.Cast<object>().ElementAt(index);
            Closed?.Invoke(this, EventArgs.Empty);
            RaiseUnloaded();
        }
    }
}
