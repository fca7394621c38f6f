using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.IO.IsolatedStorage;
using System.Linq;
using Microsoft.Phone.Marketplace;
using Microsoft.Phone.Shell;
using WP8StartScreen;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    /// <summary>Each test starts a fresh phone and drives the app with the phone program's commands.</summary>
    public abstract class PhoneTest : IDisposable
    {
        protected readonly Phone.Phone phone = new Phone.Phone();

        protected PhoneTest()
        {
            using var store = IsolatedStorageFile.GetUserStoreForApplication();
            foreach (var file in store.GetFileNames("*"))
                store.DeleteFile(file);
        }

        public void Dispose() => SetPaid(false);

        /// <summary>What the screen showed while the app started at the page.</summary>
        protected string Start(string uri = null) => Screen(() => phone.Start(uri));

        /// <summary>What the screen showed while the commands ran, one a line.</summary>
        protected string Do(params string[] commands) => Screen(() => phone.Run(new StringReader(string.Join("\n", commands))));

        static string Screen(Action action)
        {
            var output = new StringWriter();
            var console = Console.Out;
            Console.SetOut(output);
            try { action(); }
            finally { Console.SetOut(console); }
            return output.ToString();
        }

        /// <summary>The store's answer, changed as only a test may.</summary>
        protected static void SetPaid(bool paid) =>
            typeof(LicenseInformation).GetField("trial", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).SetValue(null, !paid);

        /// <summary>Draws and saves a tile as the designer does (the app must have started).</summary>
        protected static int SaveTile(params action_item[] actions)
        {
            int number = TileCreator.create_bitmap(new Tile());
            TileCreator.save_data(actions.ToList(), "isostore:\\Shared\\ShellContent\\tile_live" + number + ".png", number, null);
            return number;
        }

        protected static ObservableCollection<save_item> StoredTiles()
        {
            IsolatedStorageSettings.ApplicationSettings.TryGetValue("tiles", out ObservableCollection<save_item> tiles);
            return tiles;
        }

        protected static List<string> PinnedUris() => ShellTile.ActiveTiles.Select(t => t.NavigationUri.ToString()).ToList();

        protected T Named<T>(string name) => (T)phone.Page.FindName(name);
    }
}
