// Stand-in for the Coding4Fun.Phone.Controls library: the text prompt and the colour picker.
using System;
using System.Windows.Controls;
using System.Windows.Media;
using Microsoft.Phone;

namespace Coding4Fun.Phone.Controls
{
    public enum PopUpResult { Ok, Cancelled }

    public class PopUpEventArgs<T, TPopUpResult> : EventArgs
    {
        public T Result { get; set; }
        public TPopUpResult PopUpResult { get; set; }
    }

    public class InputPrompt
    {
        public string Title { get; set; }
        public string Message { get; set; }
        public string Value { get; set; }
        public event EventHandler<PopUpEventArgs<string, PopUpResult>> Completed;

        public void Show() => Device.Dialog = this;

        /// <summary>The user typed the text and pressed OK, or pressed back (Cancelled).</summary>
        internal void Complete(string text, PopUpResult result = PopUpResult.Ok)
        {
            Device.Dialog = null;
            Value = text;
            Completed?.Invoke(this, new PopUpEventArgs<string, PopUpResult> { Result = text, PopUpResult = result });
        }
    }

    public class ColorPicker : Control { public Color Color { get; set; } }
}
