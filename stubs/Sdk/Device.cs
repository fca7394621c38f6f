// Stand-in for the phone itself: its UI queue, the message box and the dialog on its screen (set by
// the phone program), and a start that rereads what the phone keeps.
using System;
using System.Collections.Generic;
using System.IO.IsolatedStorage;
using System.Windows;
using Microsoft.Phone.Shell;

namespace Microsoft.Phone
{
    internal static class Device
    {
        internal static readonly Queue<Action> Queue = new();
        internal static object Dialog;
        internal static Func<string, string, MessageBoxButton, MessageBoxResult> Ask;

        internal static void RunQueue()
        {
            while (Queue.Count > 0)
                Queue.Dequeue()();
        }

        internal static void Boot()
        {
            IsolatedStorageSettings.settings = null;
            ShellTile.tiles = null;
            Queue.Clear();
            Dialog = null;
        }
    }
}
