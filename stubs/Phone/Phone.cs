// Stand-in for the phone: launches the app as the phone does (App, Launching, the manifest's start
// page or a tile's URI), reads one command a line, and prints the screen as text after each input.
using System;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Shapes;
using System.Xml.Linq;
using Coding4Fun.Phone.Controls;
using Microsoft.Phone;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Shell;
using Phone.Controls;
using WP8StartScreen;

namespace Phone
{
    public class Phone
    {
        TextReader input;

        public Phone() { Device.Ask = Ask; }

        public App App { get; private set; }
        public PhoneApplicationPage Page => App.RootFrame.Content;

        public static void Main(string[] args)
        {
            var phone = new Phone();
            phone.Start(args.FirstOrDefault());
            phone.Run(Console.In);
        }

        /// <summary>Starts the app at the manifest's start page, or at the given page URI.</summary>
        public void Start(string uri = null)
        {
            Device.Boot();
            App = new App();
            PhoneApplicationService.Current.Launch();
            uri ??= "/" + XElement.Load(System.IO.Path.Combine(AppContext.BaseDirectory, "Properties/WMAppManifest.xml")).Descendants("DefaultTask").First().Attribute("NavigationPage").Value;
            App.RootFrame.Navigate(new Uri(uri, UriKind.Relative));
            PrintScreen();
        }

        /// <summary>Runs the commands until the input ends or the app closes.</summary>
        public void Run(TextReader commands)
        {
            input = commands;
            for (string line; (line = input.ReadLine()) != null;)
                if (!Do(line.Trim()))
                    return;
        }

        bool Do(string line)
        {
            var w = line.Split(' ', 4);
            switch (w[0])
            {
                case "tap":
                    var element = (FrameworkElement)Page.FindName(w[1]);
                    if (!element.RaiseTap())
                        ((ButtonBase)element).RaiseClick();
                    break;
                case "appbar":
                    ((ApplicationBarIconButton)Page.ApplicationBar.Buttons[int.Parse(w[1])]).RaiseClick();
                    break;
                case "select":
                    ((ListBox)Page.FindName(w[1])).SelectedIndex = int.Parse(w[2]);
                    break;
                case "menu":
                    var row = ((ListBox)Page.FindName(w[1])).ItemContainerGenerator.ContainerFromIndex(int.Parse(w[2]));
                    ((MenuItem)ContextMenuService.GetContextMenu((FrameworkElement)row.Content).Items[0]).RaiseClick();
                    break;
                case "set":
                    var target = Page.FindName(w[1]);
                    var property = target.GetType().GetProperty(w[2]);
                    // The value is written through reflection, so only what the property's setter
                    // itself does follows: a ListBox's SelectedIndex raises SelectionChanged,
                    // while a ColorPicker's Color raises nothing.
                    property.SetValue(target, Xaml.Convert(w[3], property.PropertyType, null, Page));
                    break;
                case "pick":
                    ((PickerBoxDialog)Device.Dialog).Pick(int.Parse(w[1]));
                    break;
                case "type":
                    ((InputPrompt)Device.Dialog).Complete(line.Length > 5 ? line.Substring(5) : "");
                    break;
                case "back":
                    if (Device.Dialog is PickerBoxDialog open)
                        open.Pick(-1);
                    else if (Device.Dialog is InputPrompt typing)
                        typing.Complete(typing.Value, PopUpResult.Cancelled);
                    else if (!App.RootFrame.GoBack())
                    {
                        PhoneApplicationService.Current.Close();
                        return false;
                    }
                    break;
                case "tiles":
                    foreach (var tile in ShellTile.ActiveTiles)
                        Console.WriteLine("tile " + tile.NavigationUri + " " + tile.BackgroundImage + Size(tile.BackgroundImage));
                    return true;
                case "quit":
                    return false;
                default:
                    Console.WriteLine("commands: tap NAME, appbar N, select LIST N, menu LIST N, set NAME PROPERTY VALUE, pick N, type TEXT, ok, cancel, back, tiles, quit");
                    return true;
            }
            // Work queued for the UI thread, such as a web image's download and its ImageOpened,
            // runs here in one go after the command and before the screen is printed, where the
            // phone would run it later on its own. The tiles, quit and unknown commands return
            // before this and leave the queue waiting.
            Device.RunQueue();
            PrintScreen();
            return true;
        }

        /// <summary>The size of a tile's image, read as the app's list reads it.</summary>
        static string Size(Uri image)
        {
            if (new FilePathToImageConverter().Convert(image?.OriginalString, typeof(ImageSource), null, null) is not BitmapSource bitmap)
                return "";
            return " " + bitmap.PixelWidth + "x" + bitmap.PixelHeight;
        }

        /// <summary>The message box waits for "ok" or "cancel".</summary>
        MessageBoxResult Ask(string text, string caption, MessageBoxButton button)
        {
            PrintScreen();
            Console.WriteLine("message " + caption + ": " + text + (button == MessageBoxButton.OK ? " [ok]" : " [ok/cancel]"));
            for (string line; (line = input?.ReadLine()?.Trim()) != null;)
            {
                if (line == "ok")
                    return MessageBoxResult.OK;
                if (line == "cancel" && button == MessageBoxButton.OKCancel)
                    return MessageBoxResult.Cancel;
                Console.WriteLine("answer the message: ok" + (button == MessageBoxButton.OK ? "" : " or cancel"));
            }
            // When the input ends while a message box waits, Cancel is given, even for a box that
            // shows only OK.
            return MessageBoxResult.Cancel;
        }

        public void PrintScreen()
        {
            Console.WriteLine("== " + Page.GetType().Name + " ==");
            Print(Page, "", Console.Out);
            if (Device.Dialog is PickerBoxDialog picker)
            {
                Console.WriteLine("picker " + picker.Title);
                foreach (var (item, i) in picker.ItemSource.Cast<object>().Select((item, i) => (item, i)))
                {
                    var row = picker.ItemTemplate.LoadContent();
                    row.DataContext = item;
                    Console.WriteLine("  [" + i + "] " + Row(row));
                }
            }
            if (Device.Dialog is InputPrompt prompt)
                Console.WriteLine("prompt " + prompt.Title + ": " + prompt.Message + " [" + prompt.Value + "]");
            if (Page.ApplicationBar?.IsVisible == true)
                Console.WriteLine("app bar: " + string.Join("  ", Page.ApplicationBar.Buttons.Cast<ApplicationBarIconButton>().Select((b, i) => "[" + i + "] " + b.Text)));
        }

        /// <summary>Each visible element with a name or something to show, then what it holds; a list shows its rows.</summary>
        static void Print(FrameworkElement e, string indent, TextWriter output)
        {
            if (e.Visibility != Visibility.Visible || e is Popup { IsOpen: false })
                return;
            var shown = Describe(e);
            if (e.Name != null || shown != "")
            {
                output.WriteLine(indent + e.GetType().Name + (e.Name != null ? " " + e.Name : "") + shown);
                indent += "  ";
            }
            if (e is ListBox list)
                foreach (var (row, i) in list.Containers().Select((row, i) => (row, i)))
                    output.WriteLine(indent + "[" + i + "]" + (i == list.SelectedIndex ? "* " : " ") + Row(row));
            var children = e is Pivot pivot ? new FrameworkElement[] { pivot.Items[pivot.SelectedIndex] } : e.LogicalChildren.ToArray();
            foreach (var child in children)
                Print(child, indent, output);
        }

        static string Row(FrameworkElement row)
        {
            var lines = new StringWriter();
            Print(row, "", lines);
            return string.Join(" | ", lines.ToString().Split('\n', StringSplitOptions.RemoveEmptyEntries).Select(l => l.Trim()));
        }

        static string Describe(FrameworkElement e) => e switch
        {
            TextBlock t => " \"" + t.Text + "\"",
            CheckBox c => " \"" + c.Content + "\"" + (c.IsChecked == true ? " [x]" : " [ ]"),
            ButtonBase b => " \"" + b.Content + "\"" + (b.Background is SolidColorBrush s ? " " + s.Color : ""),
            Rectangle r => " " + (r.Fill as SolidColorBrush)?.Color + " " + r.Width + "x" + r.Height,
            Image i => i.Source is BitmapSource s ? (s as BitmapImage)?.UriSource?.OriginalString.Insert(0, " ") + " " + s.PixelWidth + "x" + s.PixelHeight : " (none)",
            ColorPicker p => " " + p.Color + (p.IsEnabled ? "" : " disabled"),
            PivotItem p => " \"" + p.Header + "\"",
            _ => ""
        };
    }
}
