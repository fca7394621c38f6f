/*
 * Drives the tile designer through scripted UI commands and checks square colours, icons, the
 * action list, the help overlays and the saved, pinned tile. Each test first calls Design and then
 * sends command strings to Do. It reads controls back through Named and asserts on the screen text
 * that Do returns. Paid state, stored tiles and pinned URIs come from the PhoneTest base.
 */
using System;
using System.IO;
using System.IO.IsolatedStorage;
using System.Net;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Shapes;
using WP8StartScreen;
using Xunit;

namespace Tests
{
    public class TileDesignerTests : PhoneTest
    {
        /// <summary>
        /// Every test calls this first; Start must run before any Do, and the first app bar tap
        /// opens the screen that later commands address.
        /// </summary>
        string Design()
        {
            Start();
            return Do("appbar 0");
        }

        /// <summary>
        /// The cast assumes each square's Rectangle is filled with a SolidColorBrush and throws for
        /// any other brush.
        /// </summary>
        Color Fill(string square) => ((SolidColorBrush)Named<Rectangle>(square).Fill).Color;

        [Fact]
        public void A_tapped_square_is_drawn_in_full_colour_and_the_others_faded()
        {
            Design();

            Do("tap RBR");

            // The selected square keeps alpha FF while unselected ones drop to alpha 96 hex, which
            // is 150 of 255.
            Assert.Equal("#FF0000FF", Fill("RBR").ToString());
            Assert.Equal("#960000FF", Fill("RTL").ToString());
        }

        [Fact]
        public void The_picker_colour_the_accent_or_transparent_colour_the_selected_square()
        {
            Design();

            Do("tap RTR", "tap buttonColor", "set colorPickerBox Color #FF00FF00", "tap buttonOK");
            Assert.Equal("#FF00FF00", Fill("RTR").ToString());

            Do("tap buttonColor", "tap buttonAccent", "tap buttonOK");
            Assert.Equal(((SolidColorBrush)Application.Current.Resources["PhoneAccentBrush"]).Color, Fill("RTR"));

            // Ticking the transparent box disables parts of the picker, so the screen text must
            // contain "disabled" before OK applies Colors.Transparent.
            var screen = Do("tap buttonColor", "tap transCheck");
            Assert.Contains("disabled", screen);
            Do("tap buttonOK");
            Assert.Equal(Colors.Transparent, Fill("RTR"));
        }

        [Fact]
        public void A_catalog_icon_becomes_the_squares_icon()
        {
            Design();

            // Element 103 of the rendered catalog is checked to show the list loaded; selecting
            // entry 5 then yields ic7.png, so list position and file number differ.
            var screen = Do("tap buttonIcon", "pick 1");
            Assert.Contains("[103] Image TileIcons/ic105.png 45x45", screen);
            Do("select icpList 5");

            Assert.Equal("TileIcons/ic7.png", ((BitmapImage)Named<Image>("img1").Source).UriSource.OriginalString);
        }

        [Fact]
        public void A_websites_favicon_is_resized_and_centred_as_the_squares_icon()
        {
            // Port 0 lets the OS choose a free port, and http_proxy is pointed at it before
            // Design, so the site request reaches the local favicon server.
            var server = Favicons.Server.Start(0);
            Environment.SetEnvironmentVariable("http_proxy", "http://127.0.0.1:" + ((IPEndPoint)server.LocalEndpoint).Port);
            Design();

            Do("tap buttonIcon", "pick 0", "type http://example.com", "tap size16");
            server.Stop();

            var icon = new WriteableBitmap((BitmapSource)Named<Image>("img1").Source);
            Assert.Equal(45, icon.PixelWidth);
            // Pixels are row-major ARGB ints: the corner pixel 0 is fully clear, centre 22*45+22 =
            // 1012 is opaque, and 22*45+31 = 1021 is clear, consistent with a 16 pixel icon
            // centred at columns 14 to 30.
            Assert.Equal(0, icon.Pixels[0]);
            Assert.Equal(255, icon.Pixels[22 * 45 + 22] >> 24 & 0xFF);
            Assert.Equal(0, icon.Pixels[22 * 45 + 31] >> 24 & 0xFF);
        }

        [Fact]
        public void An_action_takes_its_value_and_in_trial_a_second_one_brings_the_offer()
        {
            Design();

            // Without SetPaid the app runs as trial, so the second add shows the limit message and
            // cancelling it leaves one entry.
            Do("set Pivot SelectedIndex 1", "appbar 1", "pick 5", "type a@b.c");
            var screen = Do("appbar 1", "pick 0", "cancel");

            Assert.Contains("limited to one action", screen);
            Assert.Contains("[0] TextBlock \"电子邮件任务\" | TextBlock \"a@b.c\"", screen);
            Assert.Single(Named<ListBox>("actions_list").Items);
        }

        [Fact]
        public void A_web_address_that_is_not_absolute_removes_the_action_with_a_message()
        {
            Design();

            // The typed text has no scheme, so it is not an absolute URI; prompt and message are
            // matched verbatim.
            var screen = Do("appbar 1", "pick 9", "type example", "ok");

            Assert.Contains("prompt Web Task: Please enter a website to navigate to [http://]", screen);
            Assert.Contains("Inavlid URL format!", screen);
            Assert.Empty(Named<ListBox>("actions_list").Items);
        }

        [Fact]
        public void Paid_allows_more_than_one_action()
        {
            // SetPaid runs before Design, so the designer starts in paid mode.
            SetPaid(true);
            Design();

            var screen = Do("set Pivot SelectedIndex 1", "appbar 1", "pick 0", "appbar 1", "pick 6", "type cats");

            Assert.Contains("[1] TextBlock \"搜索任务\" | TextBlock \"cats\"", screen);
        }

        [Fact]
        public void Delete_removes_an_action()
        {
            Design();
            Do("appbar 1", "pick 0");

            Do("menu actions_list 0");

            Assert.Empty(Named<ListBox>("actions_list").Items);
        }

        [Fact]
        public void Create_saves_the_drawn_tile_with_its_actions_and_pins_it()
        {
            Design();
            Do("tap RTR", "tap buttonColor", "set colorPickerBox Color #FF00FF00", "tap buttonOK", "appbar 1", "pick 0");

            Do("appbar 0");

            // Exactly one tile is stored; its description joins two entries with a comma,
            // actions[1] holds task 8, and the pinned URI's tile=1 matches tile_live1.png.
            var saved = Assert.Single(StoredTiles());
            Assert.Equal("WiFi 开关,Purchase WP8 Tiles", saved.description);
            Assert.Equal(8, saved.actions[1].task);
            Assert.Contains("/action_launcher.xaml?tile=1", PinnedUris());
            var image = new BitmapImage();
            using (var store = IsolatedStorageFile.GetUserStoreForApplication())
            using (var file = store.OpenFile("\\Shared\\ShellContent\\tile_live1.png", FileMode.Open))
                image.SetSource(file);
            var tile = new WriteableBitmap(image);
            Assert.Equal(173, tile.PixelWidth);
            // On the 173 wide image, (5,5) lies in the top-left square, (167,5) in the top-right
            // square painted green, and (86,86) at the centre.
            AssertNear(Colors.Blue, tile.Pixels[5 * 173 + 5]);
            AssertNear(Color.FromArgb(255, 0, 255, 0), tile.Pixels[5 * 173 + 167]);
            AssertNear(Colors.Black, tile.Pixels[86 * 173 + 86]);
        }

        static void AssertNear(Color expected, int argb)
        {
            // Only red, green and blue are compared, each within ±8, so an expected 0 accepts -8
            // to 8; alpha is ignored.
            foreach (var shift in new[] { 16, 8, 0 })
                Assert.InRange(argb >> shift & 0xFF, (expected.Argb >> shift & 0xFF) - 8, (expected.Argb >> shift & 0xFF) + 8);
        }

        [Fact]
        public void Help_shows_the_current_pivot_pages_overlay_and_hides_it()
        {
            Design();

            // The second appbar 2 press hides page 1's grid, and after switching pivot pages the
            // third press shows help_grid_2.
            Do("appbar 2");
            Assert.Equal(Visibility.Visible, Named<Grid>("help_grid_1").Visibility);
            Do("appbar 2", "set Pivot SelectedIndex 1", "appbar 2");
            Assert.Equal(Visibility.Collapsed, Named<Grid>("help_grid_1").Visibility);
            Assert.Equal(Visibility.Visible, Named<Grid>("help_grid_2").Visibility);
            Do("tap help_grid_2");
            Assert.Equal(Visibility.Collapsed, Named<Grid>("help_grid_2").Visibility);
        }
    }
}
