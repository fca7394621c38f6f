/*
 * Renders a 174-pixel square tile image from four colored quadrants with optional icons, writes it
 * under a numbered file name in isolated storage, and records the actions tied to that tile in
 * application settings. create_bitmap paints the theme background, fills and decorates each
 * quadrant, then takes the next number from a persisted counter before saving and returns that
 * number. save_data stores a numbered entry with its image path and actions in the settings list.
 * The remaining types hold the tile design, a list of selectable colors, action data and a
 * converter from color to brush for bindings.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.IO.IsolatedStorage;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace WP8StartScreen
{
public class TileCreator {
    // Method to create a tile from a bitmap
    public static int create_bitmap(Tile tile){
        // Quadrants span 0–79 and 94–173 on each axis, so the band between them keeps the theme
        // background color as a separator.
        WriteableBitmap bitmap = new WriteableBitmap (174,174);
        // Getting theme
        Visibility background = (Visibility)System.Windows.Application.Current.Resources["PhoneLightThemeVisibility"];
        // light theme
        if (background == Visibility.Visible) {
                bitmap.Clear(Colors.White);
        }
        else // Dark theme
        {
            bitmap.Clear (Colors.Black);
        }
        // Main Tile - Top Left
        if (tile.color_top_left.Color != Colors.Transparent) {
            bitmap.FillRectangle (0, 0, 79, 79, tile.color_top_left.Color);
        }
        // Top Right
        if (tile.color_top_right.Color != Colors.Transparent) {
            bitmap.FillRectangle (94, 0, 173, 79, tile.color_top_right.Color);
        }
        // Bottom Left
        if (tile.color_bottom_left.Color != Colors.Transparent) {
            bitmap.FillRectangle (0, 94, 79, 173, tile.color_bottom_left.Color);
        }
        // Bottom Right
        if (tile.color_bottom_right.Color != Colors.Transparent) {
            bitmap.FillRectangle (94, 94, 173, 173, tile.color_bottom_right.Color);
        }
        // Main Tile - Top Left
        if (tile.icon_top_left != null) {
            // The offset of 17 roughly centers a 45-pixel icon in an 80-pixel quadrant, since (80
            // - 45) / 2 = 17.5, and only the icon's top-left 45 by 45 region is copied.
            bitmap.Blit(new Rect(17,17,45,45), new WriteableBitmap(tile.icon_top_left),new Rect(0,0,45,45));
        }
        // Top Right
        if (tile.icon_top_right != null) {
            // The right column starts at 94, so the icon sits at 94 + 17 = 111.
            bitmap.Blit(new Rect(111,17,45,45), new WriteableBitmap(tile.icon_top_right),new Rect(0,0,45,45));
        }
        // Bottom Left
        if (tile.icon_bottom_left != null) {
            bitmap.Blit(new Rect(17,111,45,45), new WriteableBitmap(tile.icon_bottom_left),new Rect(0,0,45,45));
        }
        // Bottom Right
        if (tile.icon_bottom_right != null) {
            bitmap.Blit(new Rect(111,111,45,45), new WriteableBitmap(tile.icon_bottom_right),new Rect(0,0,45,45));
        }
        // Save tile
        int tile_number = get_and_inc_tile ();
        // Shared\ShellContent is the isolated storage folder the phone shell reads tile images
        // from.
        string path = "\\Shared\\ShellContent\\tile_live" + tile_number + ".png";
        using (IsolatedStorageFile store = IsolatedStorageFile.GetUserStoreForApplication())
        {
            string directory = Path.GetDirectoryName(path);
            // The folder is created on first use.
            if (!store.DirectoryExists(directory))
            {
                store.CreateDirectory(directory);
            }
            // FileMode.Create replaces any file already at this path.
            using (IsolatedStorageFileStream fileStream = new IsolatedStorageFileStream(path, FileMode.Create, store))
            {
                bitmap.SaveJpeg(fileStream, 173, 173, 0, 100);
            }
        }
        return tile_number;
    }
    // Method to get and increment the tile counter
    private static int get_and_inc_tile(){
        int value = 0;
        // A missing key leaves value at 0, so the first number handed out is 1.
        bool got_value = IsolatedStorageSettings.ApplicationSettings.TryGetValue<int> ("num_tiles", out value);
        value ++;
        // The old entry is removed first because Add throws when the key already exists.
        if (got_value) {
            IsolatedStorageSettings.ApplicationSettings.Remove("num_tiles");
        }
        IsolatedStorageSettings.ApplicationSettings.Add ("num_tiles", value);
        // The new count is not saved here; save_data's Save call writes it to storage along with
        // the tile list.
        return value;
    }
    // Method to save tile creation data
    public static void save_data(List<action_item> actions, string image_path, int tile_number, Tile design){
        ObservableCollection<save_item> items;
        // Earlier entries are loaded so the new one is appended to them; with no stored list, a
        // new empty one is started.
        bool got_item = IsolatedStorageSettings.ApplicationSettings.TryGetValue<ObservableCollection<save_item>> ("tiles", out items);
        if (!got_item)
            items = new ObservableCollection<save_item> ();
        save_item item = new save_item ();
        item.actions = actions;
        item.tile_file = image_path;
        item.tile_number = tile_number;
        string description = "";
        // Names are joined with commas and the trailing comma is trimmed, e.g. "Call" and "Email"
        // give "Call,Email,", then "Call,Email"; no actions give an empty description.
        foreach(action_item action in actions){
            description+= action.name+",";
        }
        if (description!="")
            description = description.Substring(0,description.Length-1);
        item.description = description;
        items.Add (item);
        // Remove and Add replace the stored list, and Save then writes the settings to storage.
        IsolatedStorageSettings.ApplicationSettings.Remove ("tiles");
        IsolatedStorageSettings.ApplicationSettings.Add ("tiles", items);
        IsolatedStorageSettings.ApplicationSettings.Save ();
    }
}
public class Tile{
    // top left
    public BitmapImage icon_top_left;
    public ColorItem color_top_left;
    // top right
    public BitmapImage icon_top_right;
    public ColorItem color_top_right;
    // bottom Left
    public BitmapImage icon_bottom_left;
    public ColorItem color_bottom_left;
    // bottom right
    public BitmapImage icon_bottom_right;
    public ColorItem color_bottom_right;
    /// <summary>
    /// All four color fields point to this one shared instance, so changing its Color through one
    /// quadrant changes every quadrant that still uses it.
    /// </summary>
    private ColorItem temp_ci = new ColorItem();
    public Tile(){
        temp_ci.Color = Colors.Blue;
        temp_ci.Text = "blue";
        color_top_left = temp_ci;
        color_top_right = temp_ci;
        color_bottom_left = temp_ci;
        color_bottom_right = temp_ci;
    }

}
public class ColorItem
{
    public string Text {get; set;}
    public Color Color { get; set;}
}
public class action_item{
    public int task {get;set;}
    public string name {get;set;}
    public string description {get;set;}
    public int con_task;
    public string mark_task;
    public string email_task;
    public string search_task;
    public string sms_task;
    public string maps_address;
    public Uri web_task;
}
public class save_item{
    public List<action_item> actions {get;set;}
    public string tile_file {get;set;}
    public int tile_number {get;set;}
    public string description {get;set;}
}
/// <summary>
/// Converts a Color to a SolidColorBrush for one-way bindings and returns null for null input;
/// ConvertBack throws.
/// </summary>
public class ColorToBrushConverter : IValueConverter
{
    public object Convert(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
    {
        if (value != null)
            return new SolidColorBrush((Color)value);
        return null;
    }

    public object ConvertBack(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
    {
        throw new NotImplementedException();
    }
}
/// <summary>
/// The "transparent" choice makes create_bitmap skip filling that quadrant.
/// </summary>
public class DialogViewModel
{
    public DialogViewModel()
    {
        Items = new List<ColorItem>()
        {
            new ColorItem{Text = "transparent" ,Color = Colors.Transparent},
            new ColorItem{Text = "orange" ,Color = Colors.Orange},
            new ColorItem{Text = "red" ,Color = Colors.Red},
            new ColorItem{Text = "blue" ,Color = Colors.Blue},
            new ColorItem{Text = "magenta" ,Color = Colors.Magenta},
            new ColorItem{Text = "purple" ,Color = Colors.Purple},
            new ColorItem{Text = "green" ,Color = Colors.Green},
            new ColorItem{Text = "cyan" ,Color = Colors.Cyan},
            new ColorItem{Text = "brown" ,Color = Colors.Brown},
            new ColorItem{Text = "yellow" ,Color = Colors.Yellow}
        };
    }
    public List<ColorItem> Items { get; set; }
}
}
