/*
 * Drives the main page through the phone program. Each test starts the app, saves tiles as the
 * designer does and restarts so the page reads them. It then runs app-bar, list, menu and tap
 * commands, and checks the printed screen, page elements, pinned start tiles and stored settings.
 * The licence answers trial unless SetPaid changes it, and Dispose sets it back.
 */
using System.IO.IsolatedStorage;
using System.Linq;
using System.Windows;
using Microsoft.Phone.Shell;
using WP8StartScreen;
using Xunit;

namespace Tests
{
    public class MainPageTests : PhoneTest
    {
        [Fact]
        public void Start_reads_the_trial_licence_and_shows_the_main_page_with_its_ad()
        {
            // Start with no URI opens the main page.
            var screen = Start();

            Assert.True(phone.App.IsTrial);
            Assert.IsType<MainPage>(phone.Page);
            Assert.Contains("AdControl adControl1", screen);
            Assert.Equal(Visibility.Visible, Named<FrameworkElement>("adControl1").Visibility);
        }

        [Fact]
        public void Coming_back_from_a_launcher_reads_the_licence_again()
        {
            Start();
            SaveTile();
            Start();
            // The purchase comes after start, so the app can only see it by reading the licence
            // again when the marketplace task returns.
            SetPaid(true);

            var screen = Do("appbar 0", "ok");

            Assert.Contains("task MarketplaceDetailTask", screen);
            Assert.False(phone.App.IsTrial);
        }

        [Fact]
        public void Saved_tiles_are_listed_with_image_and_description_after_a_restart()
        {
            Start();
            SaveTile(new action_item { name = "WiFi" }, new action_item { name = "Maps" });

            // The second Start is the restart that builds the list from storage. The description
            // joins the action names with commas.
            var screen = Start();

            Assert.Contains("[0] Image 173x173 | TextBlock \"WiFi,Maps\"", screen);
        }

        [Fact]
        public void Add_opens_the_designer_and_in_trial_a_second_tile_brings_the_marketplace_offer()
        {
            Start();
            Do("appbar 0");
            Assert.IsType<TileDesigner>(phone.Page);

            SaveTile();
            Start();
            // With one tile saved, trial shows the offer. Cancel must open no task and stay on the
            // main page.
            var cancelled = Do("appbar 0", "cancel");
            Assert.Contains("limited to one tile", cancelled);
            Assert.DoesNotContain("task", cancelled);
            Assert.IsType<MainPage>(phone.Page);

            // Answering ok instead opens the marketplace detail task.
            Assert.Contains("task MarketplaceDetailTask: ContentIdentifier=00000000-0000-0000-0000-000000000000", Do("appbar 0", "ok"));
        }

        [Fact]
        public void Pin_creates_the_selected_tiles_start_tile_once_and_nothing_without_a_selection()
        {
            Start();
            SaveTile();
            Start();

            // Without a selection pin adds nothing: only the app's own tile at / is active.
            Do("appbar 2");
            Assert.Equal(new[] { "/" }, PinnedUris());

            // Pinning the same row twice must add one start tile.
            Do("select listBox1 0", "appbar 2", "appbar 2");
            Assert.Equal(new[] { "/", "/action_launcher.xaml?tile=1" }, PinnedUris());
            Assert.Equal("isostore:\\Shared\\ShellContent\\tile_live1.png", Assert.IsType<System.Uri>(ShellTile.ActiveTiles.Last().BackgroundImage).OriginalString);

            // Tile 10's pin is not tile 1's.
            ShellTile.ActiveTiles.Last().Delete();
            IsolatedStorageSettings.ApplicationSettings.Remove("num_tiles");
            // Setting num_tiles to 9 makes the next saved tile number 10.
            IsolatedStorageSettings.ApplicationSettings.Add("num_tiles", 9);
            SaveTile();
            Start();
            // Row 1 is tile 10 and row 0 is tile 1, following the stored order.
            Do("select listBox1 1", "appbar 2", "select listBox1 0", "appbar 2");
            Assert.Equal(new[] { "/", "/action_launcher.xaml?tile=10", "/action_launcher.xaml?tile=1" }, PinnedUris());
        }

        [Fact]
        public void Delete_removes_the_start_tile_the_row_and_the_stored_entry()
        {
            Start();
            SaveTile(new action_item { name = "first" });
            IsolatedStorageSettings.ApplicationSettings.Remove("num_tiles");
            IsolatedStorageSettings.ApplicationSettings.Add("num_tiles", 9);
            SaveTile(new action_item { name = "tenth" });
            Start();
            Do("select listBox1 1", "appbar 2", "select listBox1 0", "appbar 2");

            // Runs the context menu command on row 0, the tile numbered 1.
            var screen = Do("menu listBox1 0");

            Assert.DoesNotContain("first", screen);
            Assert.Contains("[0] Image 173x173 | TextBlock \"tenth\"", screen);
            Assert.Equal(new[] { "/", "/action_launcher.xaml?tile=10" }, PinnedUris());
            // The restart reads storage fresh: only tile 10 may remain.
            Start();
            Assert.Equal(10, Assert.Single(StoredTiles()).tile_number);
        }

        [Fact]
        public void Help_shows_the_overlay_and_help_or_a_tap_hides_it()
        {
            Start();
            // Fetched once; the same element is checked after each command.
            var help = Named<FrameworkElement>("help_grid");

            Do("appbar 1");
            Assert.Equal(Visibility.Visible, help.Visibility);
            Do("appbar 1");
            Assert.Equal(Visibility.Collapsed, help.Visibility);
            // With the overlay shown, a tap on it hides it.
            Do("appbar 1", "tap help_grid");
            Assert.Equal(Visibility.Collapsed, help.Visibility);
        }
    }
}
