/*
 * Lists the saved tiles and lets the user add, pin, delete and get help on them. The tiles live in
 * isolated storage settings under the key "tiles", and saved_items is that same stored collection,
 * so deleting an entry changes the collection and then writes it back. A pinned tile points to
 * action_launcher with its tile number in the query string, and an existing pin is found by its
 * navigation URI ending in "?tile=" plus that number. FilePathToImageConverter turns
 * a stored image path into a bitmap; paths that start with "isostore:" are read from isolated
 * storage.
 */
using System;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Resources;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Navigation;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Shell;
using System.IO.IsolatedStorage;
using System.Windows.Data;
using System.Windows.Media.Imaging;
using System.Globalization;
using Microsoft.Phone.Tasks;

namespace WP8StartScreen
{
    public partial class MainPage : PhoneApplicationPage
    {

        /// <summary>
        /// Stays null when nothing has been saved yet.
        /// </summary>
        ObservableCollection<save_item> saved_items;
        bool help_shown=false;

        public MainPage() {
            InitializeComponent();

            // On a first run the key is missing, so the list box keeps no source.
            bool result = IsolatedStorageSettings.ApplicationSettings.TryGetValue("tiles", out saved_items);

            if (result)
                listBox1.ItemsSource = saved_items;

            var myApp = Application.Current as App;
            if (myApp.IsTrial)
                adControl1.Visibility = Visibility.Visible;
        }

        /// <summary>
        /// Add-tile button.
        /// </summary>
        private void ApplicationBarIconButton_Click(object sender, EventArgs e)
        {
            // A trial allows one tile: once the list holds any item, the user is offered the
            // Marketplace page instead of the designer.
            if (listBox1.Items.Count >= 1 && (Application.Current as App).IsTrial)
            {
                MessageBoxResult result = MessageBox.Show("Sorry, but you are limited to one tile in the trial version! Press 'OK' to go to the Marketplace.", "WP8 瓷砖   示例网【译者】汉化", MessageBoxButton.OKCancel);

                if (result == MessageBoxResult.OK) {
                    MarketplaceDetailTask marketplaceDetailTask = new MarketplaceDetailTask();

                    marketplaceDetailTask.ContentIdentifier = "00000000-0000-0000-0000-000000000000";

                    marketplaceDetailTask.Show();
                }
            }
            else {
                NavigationService.Navigate(new Uri("/TileDesigner.xaml", UriKind.Relative));              
            }
        }

        /// <summary>
        /// Toggles the help overlay and keeps help_shown in step with its visibility.
        /// </summary>
        private void ApplicationBarIconButton_Click_1(object sender, EventArgs e)
        {
            if (help_shown == true)
            {
                help_shown = false;
                help_grid.Visibility = Visibility.Collapsed;
            }
            else 
            {
                help_grid.Visibility = Visibility.Visible;
                help_shown = true;
            }
        }

        /// <summary>
        /// Pins the selected tile to the start screen.
        /// </summary>
        private void ApplicationBarIconButton_Click_2(object sender, EventArgs e)
        {
            // With nothing selected the button does nothing.
            if (listBox1.SelectedIndex == -1)
                return;

            string path = saved_items[listBox1.SelectedIndex].tile_file;

            var ST = ShellTile.ActiveTiles.FirstOrDefault(x => x.NavigationUri.ToString().EndsWith("?tile=" + saved_items[listBox1.SelectedIndex].tile_number));

            // A tile is pinned only when none is found, so pressing the button again adds no
            // duplicate.
            if (ST == null)
            {
                StandardTileData d = new StandardTileData()
                {
                    BackgroundImage = new Uri(path, UriKind.Absolute),
                };

                // action_launcher reads this tile number back from QueryString["tile"] to find the
                // tile's actions.
                ShellTile.Create(new Uri("/action_launcher.xaml?tile=" + saved_items[listBox1.SelectedIndex].tile_number, UriKind.Relative), d);
            }
        }

        /// <summary>
        /// Context-menu delete: removes the pin, the list entry and the stored copy.
        /// </summary>
        private void MenuItem_Click_1(object sender, RoutedEventArgs e)
        {
            // The menu item's DataContext is the bound save_item, which leads to its container and
            // then to its index.
            ListBoxItem lbi = listBox1.ItemContainerGenerator.ContainerFromItem((sender as MenuItem).DataContext) as ListBoxItem;

            // Get the selected index
            Int32 SelectedIndex = this.listBox1.ItemContainerGenerator.IndexFromContainer(lbi);

            var ST = ShellTile.ActiveTiles.FirstOrDefault(x => x.NavigationUri.ToString().EndsWith("?tile=" + saved_items[SelectedIndex].tile_number));

            // Unpins the start tile first, while its number can still be read from saved_items.
            if (ST != null)
            {
                ST.Delete();
                
            }

            saved_items.RemoveAt(SelectedIndex);

            // Setting ItemsSource to null and back makes the list box rebuild its items from the
            // collection.
            listBox1.ItemsSource = null;
            listBox1.ItemsSource = saved_items;
            
            // Remove followed by Add replaces the stored value, and Save then writes the settings
            // to storage.
            IsolatedStorageSettings.ApplicationSettings.Remove("tiles");
            IsolatedStorageSettings.ApplicationSettings.Add("tiles", saved_items);
            IsolatedStorageSettings.ApplicationSettings.Save();
        }

        /// <summary>
        /// Tapping the overlay only ever hides it.
        /// </summary>
        private void help_grid_Tap(object sender, System.Windows.Input.GestureEventArgs e)
        {
            if (help_shown == true)
            {
                help_shown = false;
                help_grid.Visibility = Visibility.Collapsed;
            }
        }
    }

    public class FilePathToImageConverter : IValueConverter
    {
        /// <summary>
        /// A single store handle is shared by all conversions.
        /// </summary>
        static IsolatedStorageFile ISF = IsolatedStorageFile.GetUserStoreForApplication();

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            string filePath = value as string;

            // Return nothing in the absence of a value.
            if (String.IsNullOrEmpty(filePath))
                return null;

            // Example: "isostore:/img/a.png" is opened as "/img/a.png". A string of exactly
            // "isostore:" fails the length test and goes to the other branch.
            if (filePath.Length > 9 && filePath.ToLower().Substring(0,9).Equals("isostore:"))
            {
                
                using (IsolatedStorageFileStream file = ISF.OpenFile(filePath.Substring(9), FileMode.Open, FileAccess.Read))
                {
                    var imageSource = new BitmapImage();
                    imageSource.SetSource(file);
                    return imageSource;
                }
            }
            else
            {
                // Any other path is turned into a Uri without a UriKind, so it is taken as
                // absolute.
                BitmapImage image = new BitmapImage(new Uri(filePath));
                    return image;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The binding is one-way only.
            throw new NotSupportedException();
        }
    }
}
