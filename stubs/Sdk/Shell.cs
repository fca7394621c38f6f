// Stand-in for the Windows Phone 8 SDK's Microsoft.Phone.Shell: the app's lifetime events, its app
// bar, and the Start screen's tiles, which are kept in the app's store and last across starts.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.IO.IsolatedStorage;
using System.Linq;

namespace Microsoft.Phone.Shell
{
    public enum IdleDetectionMode { Enabled, Disabled }
    public class LaunchingEventArgs : EventArgs { }
    public class ActivatedEventArgs : EventArgs { }
    public class DeactivatedEventArgs : EventArgs { }
    public class ClosingEventArgs : EventArgs { }

    public class PhoneApplicationService
    {
        public PhoneApplicationService() { Current = this; }

        public static PhoneApplicationService Current { get; private set; }
        public IdleDetectionMode UserIdleDetectionMode { get; set; }
        public event EventHandler<LaunchingEventArgs> Launching;
        public event EventHandler<ActivatedEventArgs> Activated;
        public event EventHandler<DeactivatedEventArgs> Deactivated;
        public event EventHandler<ClosingEventArgs> Closing;

        internal void Launch() => Launching?.Invoke(this, new LaunchingEventArgs());
        internal void Close() => Closing?.Invoke(this, new ClosingEventArgs());

        /// <summary>The user leaves the app for a launcher and comes back.</summary>
        internal void LeaveAndReturn()
        {
            Deactivated?.Invoke(this, new DeactivatedEventArgs());
            Activated?.Invoke(this, new ActivatedEventArgs());
        }
    }

    public class ApplicationBar
    {
        public bool IsVisible { get; set; } = true;
        /// <summary>
        /// The list takes any number of buttons, where the SDK's app bar allows at most four.
        /// </summary>
        public IList Buttons { get; } = new List<ApplicationBarIconButton>();
    }

    public class ApplicationBarIconButton
    {
        public Uri IconUri { get; set; }
        public string Text { get; set; }
        public event EventHandler Click;

        internal void RaiseClick() => Click?.Invoke(this, EventArgs.Empty);
    }

    public abstract class ShellTileData { }
    public class StandardTileData : ShellTileData { public Uri BackgroundImage { get; set; } }

    public sealed class ShellTile
    {
        const string File = "StartScreen.txt";
        internal static List<ShellTile> tiles;

        public Uri NavigationUri { get; private set; }
        internal Uri BackgroundImage { get; private set; }

        /// <summary>The app's primary tile first, then the tiles it pinned.</summary>
        public static IEnumerable<ShellTile> ActiveTiles => Tiles();

        public static void Create(Uri navigationUri, ShellTileData initialData)
        {
            // A second tile with the same NavigationUri is added here as well, where the SDK's
            // ShellTile.Create throws InvalidOperationException for a URI already pinned.
            Tiles().Add(new ShellTile { NavigationUri = navigationUri, BackgroundImage = ((StandardTileData)initialData).BackgroundImage });
            Save();
        }

        public void Delete()
        {
            Tiles().Remove(this);
            Save();
        }

        static List<ShellTile> Tiles()
        {
            if (tiles != null)
                return tiles;
            using var store = IsolatedStorageFile.GetUserStoreForApplication();
            var lines = new[] { "/\t" };
            if (store.FileExists(File))
                using (var reader = new StreamReader(store.OpenFile(File, FileMode.Open)))
                    lines = reader.ReadToEnd().Split('\n', StringSplitOptions.RemoveEmptyEntries);
            return tiles = lines.Select(l => l.Split('\t')).Select(t => new ShellTile
            {
                NavigationUri = new Uri(t[0], UriKind.Relative),
                BackgroundImage = t[1] == "" ? null : new Uri(t[1], UriKind.RelativeOrAbsolute)
            }).ToList();
        }

        static void Save()
        {
            using var store = IsolatedStorageFile.GetUserStoreForApplication();
            using var writer = new StreamWriter(store.OpenFile(File, FileMode.Create));
            foreach (var t in tiles)
                writer.Write(t.NavigationUri + "\t" + t.BackgroundImage + "\n");
        }
    }
}
