/*
 * Code-behind for a page where the user builds a live tile from four quarter panels, each with its
 * own background colour and icon, plus a list of actions run when the tile is launched. Tapping a
 * rectangle sets selected_panel (1 to 4). The colour picker, the accent dialog, the catalog icon
 * list, the icon dialog and the favicon download each write into the matching field of the shared
 * tile_design object, then call update_tiles to redraw the preview. Actions are picked from a
 * dialog; those that need a value open an InputPrompt whose completion handler fills in the last
 * entry of actions. Pinning renders tile_design through TileCreator, saves the actions with it and
 * creates a secondary tile that opens action_launcher with the tile's number.
 */
using Coding4Fun.Phone.Controls;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Media.Effects;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Shell;
using Phone.Controls;
using System.Windows.Media.Imaging;
using ToolStackPNGWriterLib;
using Microsoft.Phone.Tasks;


namespace WP8StartScreen
{
    public partial class TileDesigner : PhoneApplicationPage
    {
        PickerBoxDialog dialog;
        PickerBoxDialog customDialog;
        PickerBoxDialog iconDialog;

        /// <summary>
        /// actionDialog lists avail_actions and imageTypeDialog lists avail_image_types; both react
        /// on Unloaded rather than Closed and read their SelectedIndex there.
        /// </summary>
        PickerBoxDialog actionDialog, imageTypeDialog;
        DialogViewModel viewModel;
        /// <summary>
        /// Colour of the selected panel, also used as the page DataContext; update_tiles resets it
        /// from tile_design on every redraw.
        /// </summary>
        ColorItem currentColorItem;
        int currentIcon;
        InputPrompt actionPrompt;
        /// <summary>
        /// Favicon lookup address built by prompt_Completed2 and read later by favicon_Get once a
        /// size button is pressed.
        /// </summary>
        Uri fav_icon_link;
        /// <summary>
        /// The position of each entry is the sel value that add_action_task switches on, so
        /// reordering this list changes which task each choice creates.
        /// </summary>
        List<action_item> avail_actions = new List<action_item>{new action_item{name="WiFi 开关", description="打开/关闭 WiFi"},
                                                                new action_item{name="蓝牙开关",description="打开/关闭蓝牙"},
                                                                new action_item{name="蜂窝开关", description="打开/关闭手机服务"},
                                                                new action_item{name="飞行模式", description="打开/关闭飞行模式"},
                                                                new action_item{name="市场任务", description="查看市场产品"},
                                                                new action_item{name="电子邮件任务", description="发生电子邮件"},
                                                                new action_item{name="搜索任务", description="完成一个网页搜索"},
                                                                new action_item{name="信息任务", description="发送文本消息"},
                                                                new action_item{name="地图任务", description="在地图上查找一个位置"},
                                                                new action_item{name="网页浏览器任务", description="IE 启动一个网页"}};

        /// <summary>
        /// Index 0 leads to the website prompt and index 1 to the catalog popup in
        /// imageTypeDialog_Unloaded.
        /// </summary>
        List<image_type> avail_image_types = new List<image_type> {new image_type{name="网站", description="从网站下载一个喜爱的图标"},
        new image_type {name = "目录", description="从图标集选择"}};

        /// <summary>
        /// Entry i stands for TileIcons/ic(i+2).png, which is why both icon pickers add 2 to the
        /// selected index.
        /// </summary>
        List<icons> images = new List<icons>();
        /// <summary>
        /// Actions to be saved with the tile; while an input prompt is open, its pending action is
        /// the last entry.
        /// </summary>
        List<action_item> actions = new List<action_item>();
        int selectedIndex = 4;
        /// <summary>
        /// Shared design state: four colours and four icons, one per panel, read by update_tiles
        /// and TileCreator.
        /// </summary>
        Tile tile_design = new Tile();
        public int help_shown; //0-hidden, 1- on 1st page
        /// <summary>
        /// 1 = top left, 2 = top right, 3 = bottom left, 4 = bottom right; every setter switches on
        /// this value.
        /// </summary>
        int selected_panel = 1; 
        public int action_sel;
        /// <summary>
        /// Pixel size of the favicon (16, 32 or 45), set by the size buttons just before
        /// favicon_Get runs.
        /// </summary>
        int web_icon_size;

        /// <summary>
        /// InitializeComponent must run first, because the following calls use named XAML elements
        /// (icpList, actions_list, RTL and the rest) and the page Resources styles.
        /// </summary>
        public TileDesigner()
        {
            InitializeComponent();
            InitCustomPickerDialog();
            update_tiles();
            add_image_sources();
            actionPrompt = new InputPrompt();
        }

        /// <summary>
        /// Builds 104 entries, ic2.png through ic105.png; the loop bound 106 is exclusive.
        /// </summary>
        private void add_image_sources()
        {
            for (int i = 2; i < 106; i++)
            {
                var icon = new icons();
                icon.icon_path = "TileIcons/ic" + i + ".png";
                images.Add(icon);
            }
        }

        /// <summary>
        /// Creates the four picker dialogs, styles them from page resources and binds their item
        /// lists. The images list object given to iconDialog and icpList is the same one
        /// add_image_sources fills afterwards.
        /// </summary>
        private void InitCustomPickerDialog()
        {
            viewModel = new DialogViewModel();
            currentColorItem = viewModel.Items[3];
            this.DataContext = currentColorItem;
            customDialog = new PickerBoxDialog();
            customDialog.Title = "ACCENTS";
            iconDialog = new PickerBoxDialog();
            iconDialog.Title = "ICONS";
            actionDialog = new PickerBoxDialog();
            actionDialog.Title = "操作";
            imageTypeDialog = new PickerBoxDialog();
            imageTypeDialog.Title = "图像类型";

            customDialog.Style = this.Resources["Custom"] as Style;
            iconDialog.Style = this.Resources["icon_chooser"] as Style;
            actionDialog.Style = this.Resources["action_chooser"] as Style;
            imageTypeDialog.Style = this.Resources["imagePicker"] as Style;

            customDialog.ItemSource = viewModel.Items;
            iconDialog.ItemSource = images;
            icpList.ItemsSource = images;
            actions_list.ItemsSource = actions;
            actionDialog.ItemSource = avail_actions;
            imageTypeDialog.ItemSource = avail_image_types;

            // The accent and icon dialogs apply their choice on Closed; the action and image-type
            // dialogs are handled on Unloaded.
            customDialog.Closed += new EventHandler(customDialog_Closed);
            iconDialog.Closed += new EventHandler(iconDialog_Closed);
            actionDialog.Unloaded += new RoutedEventHandler(actionDialog_Unloaded);
            imageTypeDialog.Unloaded += new RoutedEventHandler(imageTypeDialog_Unloaded);
        } 

        /// <summary>
        /// With no selection (index -1) neither branch runs and nothing happens.
        /// </summary>
        void imageTypeDialog_Unloaded(object sender, RoutedEventArgs e)
        {
            if (imageTypeDialog.SelectedIndex == 0) //website selected
            {
                InputPrompt prompt = new InputPrompt();
                prompt.Title = "网址";
                prompt.Message = "输入该网站的地址获得喜爱的图标";
                prompt.Value = "http://";
                prompt.Completed += new EventHandler<PopUpEventArgs<string, PopUpResult>>(prompt_Completed2);
                prompt.Show();
            }
            else if (imageTypeDialog.SelectedIndex == 1) //display PopUp with catalog icons
            {
                // The application bar is hidden while the icon popup is open;
                // icpList_SelectionChanged shows it again.
                iconPicker.IsOpen = true;
                ApplicationBar.IsVisible = false;
            }
        }

        /// <summary>
        /// A cancelled prompt leaves fav_icon_link unchanged and opens no size popup.
        /// </summary>
        void prompt_Completed2(object sender, PopUpEventArgs<string, PopUpResult> e)
        {
            if (e.PopUpResult != PopUpResult.Ok)
                return;
            Uri url;
            string webs = e.Result;
            webs = webs.Replace("http://", "");
            bool valid_url = Uri.TryCreate("http://www.google.com/s2/favicons?domain=" + webs, UriKind.Absolute, out url);
            if (valid_url == false)
            {
                MessageBox.Show("输入的网址无效!");
                return;
            }

            // The download waits for the user to choose a size in the icon_Size popup, whose
            // buttons set web_icon_size and call favicon_Get.
            fav_icon_link = url;
            icon_Size.IsOpen = true;
        }

        /// <summary>
        /// Closes the size popup and starts loading the favicon; the result is handled in
        /// icon_ImageOpened.
        /// </summary>
        private void favicon_Get()
        {
            icon_Size.IsOpen = false;
            BitmapImage icon = new BitmapImage();
            icon.CreateOptions = BitmapCreateOptions.None; //must set this first before setting UriSource!
            icon.UriSource = fav_icon_link;
            icon.ImageOpened += new EventHandler<RoutedEventArgs>(icon_ImageOpened);
        }

        /// <summary>
        /// The sender is the same BitmapImage made in favicon_Get; its content is replaced with a
        /// PNG of the resized favicon centred on a transparent 45x45 canvas.
        /// </summary>
        void icon_ImageOpened(object sender, RoutedEventArgs e)
        {
            BitmapImage icon = (BitmapImage)sender;

            WriteableBitmap bitmap = new WriteableBitmap(icon);
            // Scales the downloaded image to a square of web_icon_size, whatever its original
            // size.
            bitmap = bitmap.Resize(web_icon_size, web_icon_size, WriteableBitmapExtensions.Interpolation.Bilinear);

            WriteableBitmap bmp1 = new WriteableBitmap(45, 45);
            bmp1.Clear(Colors.Transparent);

            // Offset that centres the icon: for size 16, 22.5 - 8 = 14.5, truncated to 14; for 32
            // it is 6; for 45 it is 0, so the icon fills the canvas.
            int xy = (int)((45 / 2.0) - (web_icon_size / 2.0));
            var rect_dest = new Rect(xy, xy, web_icon_size, web_icon_size);
            bmp1.Blit(rect_dest, bitmap, new Rect(0, 0, web_icon_size, web_icon_size));
            var memstream = new MemoryStream();
            // The canvas is encoded as PNG into memory and rewound to the start, because SetSource
            // reads from the current stream position.
            PNGWriter.WritePNG(bmp1, memstream);
            memstream.Seek(0, SeekOrigin.Begin);
            icon.SetSource(memstream);

            // The icon goes to whichever panel is selected when the download finishes, not when it
            // started.
            switch (selected_panel)
            {
                case 1:
                    tile_design.icon_top_left = icon;
                    break;
                case 2:
                    tile_design.icon_top_right = icon;
                    break;
                case 3:
                    tile_design.icon_bottom_left = icon;
                    break;
                case 4:
                    tile_design.icon_bottom_right = icon;
                    break;
                default:
                    break;
            }

            update_tiles();
        }

        /// <summary>
        /// Each call makes a new InputPrompt, so its Completed handler is attached only once.
        /// </summary>
        private void show_dialog(string title, string message)
        {
            actionPrompt = new InputPrompt();
            actionPrompt.Completed += new EventHandler<PopUpEventArgs<string, PopUpResult>>(prompt_Completed);
            actionPrompt.Title = title;
            actionPrompt.Message = message;
            if (title.Contains("Web"))
            {
                actionPrompt.Value = "http://";
            }
            actionPrompt.Show();
        }

        void actionDialog_Unloaded(object sender, RoutedEventArgs e)
        {
            if (actionDialog.SelectedIndex != -1)
            {
                add_action_task(actionDialog.SelectedIndex);
            }
        }

        /// <summary>
        /// sel is an index into avail_actions and must be 0 to 9. In trial mode a second action is
        /// refused and the Marketplace page is offered instead.
        /// </summary>
        private void add_action_task(int sel)
        {
            if (actions.Count >= 1 && (App.Current as App).IsTrial == true)
            {
                MessageBoxResult res = MessageBox.Show("Sorry, but you are limited to one action in the trial version! Press 'OK' to go to the Marketplace.", "WP8 瓷砖   示例网【译者】汉化", MessageBoxButton.OKCancel);
                if (res == MessageBoxResult.OK)
                {
                    var marketplaceDetailTask = new MarketplaceDetailTask();
                    marketplaceDetailTask.ContentIdentifier = "00000000-0000-0000-0000-000000000000";
                    marketplaceDetailTask.Show();
                }

            }
            else
            {
                // Cases 0 to 3 are complete at once (task 1, con_task 1 to 4 picks the
                // connection). Cases 4 to 9 set task 2 to 7 and open a prompt whose result
                // prompt_Completed writes into this same object.
                action_item ai = new action_item();

                ai.description = "";
                switch (sel)
                {
                    case 0: //wifi
                        ai.task = 1;
                        ai.con_task = 1;
                        break;
                    case 1: //bt 
                        ai.task = 1;
                        ai.con_task = 2;
                        break;
                    case 2: //cell
                        ai.task = 1;
                        ai.con_task = 3;
                        break;
                    case 3: //flight
                        ai.task = 1;
                        ai.con_task = 4;
                        break;
                    case 4: //market
                        ai.task = 2;
                        show_dialog("Marketplace Task", "Please enter a marketplace ID.");
                        break;
                    case 5: //email
                        ai.task = 3;
                        show_dialog("Email Task", "Please enter an address to send emails to.");
                        break;
                    case 6: //search
                        ai.task = 4;
                        show_dialog("Search Task", "Please enters terms that will be searched for.");
                        break;
                    case 7: //sms
                        ai.task = 5;
                        show_dialog("SMS Task", "Please enter a number to sends texts to");
                        break;
                    case 8: //maps
                        ai.task = 6;
                        show_dialog("Maps Task", "Please enter an address to display");
                        break;
                    case 9: //ie
                        ai.task = 7;
                        show_dialog("Web Task", "Please enter a website to navigate to");
                        break;
                    default:
                        break;
                }
                ai.name = avail_actions[sel].name;

                // The action is added before the prompt returns, so prompt_Completed can find it
                // as the last entry and remove it on cancel.
                actions.Add(ai);

                // Setting ItemsSource to null and back makes the ListBox re-read the List, which
                // raises no change notifications itself.
                actions_list.ItemsSource = null;
                actions_list.ItemsSource = actions;
            }
        }

        /// <summary>
        /// Completes or discards the action added by add_action_task; it assumes that action is
        /// still the last entry of actions.
        /// </summary>
        void prompt_Completed(object sender, PopUpEventArgs<string, PopUpResult> e)
        {
            bool valid_url = true;
            if (e.PopUpResult != PopUpResult.Ok)
            {
                actions.RemoveAt(actions.Count - 1);
                actions_list.ItemsSource = null;
                actions_list.ItemsSource = actions;
                return;
            }
            // The entered text goes into the field that matches the task code: 2 Marketplace ID, 3
            // email address, 4 search terms, 5 SMS number, 6 map address, 7 web address.
            switch (actions[actions.Count - 1].task)
            {
                case 2:
                    actions[actions.Count - 1].mark_task = e.Result;
                    break;
                case 3:
                    actions[actions.Count - 1].email_task = e.Result;
                    break;
                case 4:
                    actions[actions.Count - 1].search_task = e.Result;
                    break;
                case 5:
                    actions[actions.Count - 1].sms_task = e.Result;
                    break;
                case 6:
                    actions[actions.Count - 1].maps_address = e.Result;
                    break;
                case 7:
                    Uri url;
                    if (Uri.TryCreate(e.Result, UriKind.Absolute, out url))
                    {
                        actions[actions.Count - 1].web_task = url;
                    }
                    else
                    {
                        actions.RemoveAt(actions.Count - 1);
                        actions_list.ItemsSource = null;
                        actions_list.ItemsSource = actions;
                        MessageBox.Show("Inavlid URL format!");
                        valid_url = false;
                    }
                    break;
                default:
                    break;
            }
            // For a kept action, the entered text also becomes its description shown in the list.
            if (valid_url == true)
            {
                actions[actions.Count - 1].description = e.Result;

                actions_list.ItemsSource = null;
                actions_list.ItemsSource = actions;
            }
        }

        void iconDialog_Closed(object sender, EventArgs e)
        {
            // Dialog index 0 maps to ic2.png, so index 3 loads ic5.png.
            currentIcon = iconDialog.SelectedIndex + 2;
            BitmapImage new_icon = new BitmapImage(new Uri("TileIcons/ic" + currentIcon + ".png", UriKind.RelativeOrAbsolute));
            switch (selected_panel)
            {
                case 1:
                    tile_design.icon_top_left = new_icon;
                    break;
                case 2:
                    tile_design.icon_top_right = new_icon;
                    break;
                case 3:
                    tile_design.icon_bottom_left = new_icon;
                    break;
                case 4:
                    tile_design.icon_bottom_right = new_icon;
                    break;
                default:
                    break;
            }

            update_tiles();
        }

        /// <summary>
        /// Stores the chosen accent ColorItem object itself, not a copy, in the selected panel.
        /// </summary>
        void customDialog_Closed(object sender, EventArgs e)
        {
            currentColorItem = (ColorItem)customDialog.SelectedItem;
            this.DataContext = currentColorItem;
            switch (selected_panel)
            {
                case 1:
                    tile_design.color_top_left = currentColorItem;
                    break;
                case 2:
                    tile_design.color_top_right = currentColorItem;
                    break;
                case 3:
                    tile_design.color_bottom_left = currentColorItem;
                    break;
                case 4:
                    tile_design.color_bottom_right = currentColorItem;
                    break;
                default:
                    break;
            }
            update_tiles();
        }

        /// <summary>
        /// Opens the colour popup; Button_Click applies the choice when it closes.
        /// </summary>
        private void buttonColor_Click(object sender, RoutedEventArgs e)
        {
            ColorPickerPop.IsOpen = true;
        }

        private void buttonIcon_Click(object sender, RoutedEventArgs e)
        {
        }

        /// <summary>
        /// TileCreator.create_bitmap renders the design and returns the tile number used both in
        /// the image file name and in the launch URI.
        /// </summary>
        private void process_Tile()
        {
            int num = TileCreator.create_bitmap(tile_design);
            // Tile images taken from isolated storage must sit under Shared\ShellContent, which
            // the isostore: URI below points to.
            string uri_loc = "\\Shared\\ShellContent\\tile_live" + num.ToString() + ".png"; 
            StandardTileData tileData = new StandardTileData
            {
                BackgroundImage = new Uri("isostore:" + uri_loc, UriKind.Absolute),
            };

            // In trial mode a Marketplace action (task 8) is appended to actions; it stays in the
            // list after this method returns.
            if ((App.Current as App).IsTrial == true)
            {
                actions.Add(new action_item(){name="Purchase WP8 Tiles", description="Opens the Marketplace", mark_task="00000000-0000-0000-0000-000000000000", task=8});
            }


            TileCreator.save_data(actions, "isostore:" + uri_loc, num, tile_design);
            // The tile number in the query string lets action_launcher load the data save_data
            // stored under that number.
            Uri relative_uri = new Uri("/action_launcher.xaml?tile=" + num, UriKind.Relative);
            ShellTile.Create(relative_uri, tileData);
          
        }

        /// <summary>
        /// The four tap handlers only change selected_panel and redraw; the pickers then act on the
        /// new panel.
        /// </summary>
        private void Rectangle_Tap(object sender, System.Windows.Input.GestureEventArgs e)
        {
            selected_panel = 1;
            update_tiles();
        }

        private void Rectangle_Tap_1(object sender, System.Windows.Input.GestureEventArgs e)
        {
            selected_panel = 2;
            update_tiles();
        }

        private void Rectangle_Tap_2(object sender, System.Windows.Input.GestureEventArgs e)
        {
            selected_panel = 3;
            update_tiles();
        }

        private void Rectangle_Tap_3(object sender, System.Windows.Input.GestureEventArgs e)
        {
            selected_panel = 4;
            update_tiles();
        }

        /// <summary>
        /// Each of the four colour fields of tile_design is dereferenced, so all must be set before
        /// this runs. Non-transparent panels are drawn at alpha 150, and then the selected panel is
        /// refilled with its full colour so it stands out.
        /// </summary>
        private void update_tiles()
        {
            // Color is a struct, so changing col_set.A affects only the brush, never the colours
            // stored in tile_design.
            byte panel_trans = 150;
            // Growth in pixels for the selected panel; at 0 every rectangle stays 165x165.
            int dif = 0;

            //TL
            Color col_set = tile_design.color_top_left.Color;
            // Only an exact Colors.Transparent match keeps its alpha of 0; any other colour gets
            // alpha 150.
            if(col_set != Colors.Transparent)
            col_set.A= panel_trans;
            RTL.Fill = new SolidColorBrush(col_set);
            RTL.Width = 165;
            RTL.Height = 165;

            //TR
            col_set = tile_design.color_top_right.Color;
            if(col_set != Colors.Transparent)
            col_set.A = panel_trans;
            RTR.Fill = new SolidColorBrush(col_set);
            RTR.Width = 165;
            RTR.Height = 165;

            //BL
            col_set = tile_design.color_bottom_left.Color;
            if(col_set != Colors.Transparent)
            col_set.A = panel_trans;
            RBL.Fill = new SolidColorBrush(col_set);
            RBL.Width = 165;
            RBL.Height = 165;

            //BR
            col_set = tile_design.color_bottom_right.Color;
            if (col_set != Colors.Transparent)
                col_set.A = panel_trans;
            RBR.Fill = new SolidColorBrush(col_set);
            RBR.Width = 165;
            RBR.Height = 165;

            //highlight selected tile
            switch (selected_panel)
            {
                case 1:
                    RTL.Fill = new SolidColorBrush(tile_design.color_top_left.Color);
                    RTL.Width += dif;
                    RTL.Height += dif;
                    currentColorItem = tile_design.color_top_left;
                    // Only the selected panel's image is refreshed, and only when an icon is set,
                    // so the other images keep their last Source.
                    if (tile_design.icon_top_left != null)
                        img1.Source = tile_design.icon_top_left;
                    break;
                case 2:
                    RTR.Fill = new SolidColorBrush(tile_design.color_top_right.Color);
                    RTR.Width += dif;
                    RTR.Height += dif;
                    currentColorItem = tile_design.color_top_right;
                    if (tile_design.icon_top_right != null)
                        img2.Source = tile_design.icon_top_right;
                    break;
                case 3:
                    RBL.Fill = new SolidColorBrush(tile_design.color_bottom_left.Color);
                    RBL.Width += dif;
                    RBL.Height += dif;
                    currentColorItem = tile_design.color_bottom_left;
                    if (tile_design.icon_bottom_left != null)
                        img3.Source = tile_design.icon_bottom_left;
                    break;
                case 4:
                    RBR.Fill = new SolidColorBrush(tile_design.color_bottom_right.Color);
                    RBR.Width += dif;
                    RBR.Height += dif;
                    currentColorItem = tile_design.color_bottom_right;
                    if (tile_design.icon_bottom_right != null)
                        img4.Source = tile_design.icon_bottom_right;
                    break;
                default:
                    break;
            }
            // Binds the page to the selected panel's colour, so switching panels also switches
            // what the bound controls show.
            this.DataContext = currentColorItem;
        }

        private void appbar_button1_Click(object sender, EventArgs e)
        {
            process_Tile();
        }

        /// <summary>
        /// Opens the action picker; actionDialog_Unloaded adds the chosen action.
        /// </summary>
        private void appbar_button2_Click(object sender, EventArgs e)
        {
            actionDialog.Show();
        }

        private void TextBlock_Hold(object sender, System.Windows.Input.GestureEventArgs e)
        {
           
        }

        private void ActionContext_Opened(object sender, RoutedEventArgs e)
        {

        }


        /// <summary>
        /// Finds the list row from the menu's DataContext and removes the action at that row's
        /// index from actions.
        /// </summary>
        private void MenuItem_Click(object sender, RoutedEventArgs e)
        {
            MenuItem mnu = sender as MenuItem;
            ListBoxItem item = actions_list.ItemContainerGenerator.ContainerFromItem(mnu.DataContext) as ListBoxItem;
            int ind = actions_list.ItemContainerGenerator.IndexFromContainer(item);
            actions.RemoveAt(ind);

            actions_list.ItemsSource = null;
            actions_list.ItemsSource = actions;
        }

        /// <summary>
        /// help_shown is 0 when hidden, otherwise Pivot.SelectedIndex + 1; value 1 uses help_grid_1
        /// and any other value uses help_grid_2.
        /// </summary>
        private void ApplicationBarIconButton_Click(object sender, EventArgs e)
        {
            if (help_shown == 0)
            {
                help_shown = Pivot.SelectedIndex + 1;
                if (help_shown == 1)
                    help_grid_1.Visibility = System.Windows.Visibility.Visible;
                else
                    help_grid_2.Visibility = System.Windows.Visibility.Visible;
            }
            else
            {
                if (help_shown == 1)
                {
                    help_grid_1.Visibility = System.Windows.Visibility.Collapsed;
                    help_shown = 0;
                }
                else
                {
                    help_grid_2.Visibility = System.Windows.Visibility.Collapsed;
                    help_shown = 0;
                }

            }
        }

        /// <summary>
        /// Tapping the overlay hides whichever help grid is shown and resets help_shown to 0.
        /// </summary>
        private void help_grid_1_Tap(object sender, System.Windows.Input.GestureEventArgs e)
        {
            if (help_shown == 1)
                help_grid_1.Visibility = System.Windows.Visibility.Collapsed;
            else
                help_grid_2.Visibility = System.Windows.Visibility.Collapsed;
            help_shown = 0;
        }

        /// <summary>
        /// Applies the picker colour to the selected panel as a new ColorItem; a checked
        /// transparency box overrides it with Colors.Transparent.
        /// </summary>
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            ColorPickerPop.IsOpen = false;
            ColorItem current = new ColorItem();
            current.Color = colorPickerBox.Color;
            if (transCheck.IsChecked == true)
            {
                current.Color = Colors.Transparent;
            }
            this.DataContext = current;
            switch (selected_panel)
            {
                case 1:
                    tile_design.color_top_left = current;
                    break;
                case 2:
                    tile_design.color_top_right = current;
                    break;
                case 3:
                    tile_design.color_bottom_left = current;
                    break;
                case 4:
                    tile_design.color_bottom_right = current;
                    break;
                default:
                    break;
            }
            update_tiles();
        }

        /// <summary>
        /// The picker is disabled while transparency is checked, since Button_Click would ignore
        /// its colour.
        /// </summary>
        private void transCheck_Click(object sender, RoutedEventArgs e)
        {

            if (transCheck.IsChecked == false)
            {
                colorPickerBox.IsEnabled = true;
            }
            else
            {
                colorPickerBox.IsEnabled = false;
            }

           
        }

        /// <summary>
        /// Loads the phone's current accent colour into the picker without applying it to any
        /// panel.
        /// </summary>
        private void Button_Click_1(object sender, RoutedEventArgs e)
        {
            colorPickerBox.Color = (Application.Current.Resources["PhoneAccentBrush"] as SolidColorBrush).Color;
        }

        /// <summary>
        /// Opens the image source choice; imageTypeDialog_Unloaded acts on it.
        /// </summary>
        private void Button_Click_2(object sender, RoutedEventArgs e)
        {
            imageTypeDialog.Show();
        }

        /// <summary>
        /// Picking an icon closes the popup, brings back the application bar and assigns
        /// ic(index+2).png to the selected panel.
        /// </summary>
        private void icpList_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            iconPicker.IsOpen = false;
            ApplicationBar.IsVisible = true;
            currentIcon = icpList.SelectedIndex + 2;
            BitmapImage new_icon = new BitmapImage(new Uri("TileIcons/ic" + currentIcon + ".png", UriKind.RelativeOrAbsolute));
            switch (selected_panel)
            {
                case 1:
                    tile_design.icon_top_left = new_icon;
                    break;
                case 2:
                    tile_design.icon_top_right = new_icon;
                    break;
                case 3:
                    tile_design.icon_bottom_left = new_icon;
                    break;
                case 4:
                    tile_design.icon_bottom_right = new_icon;
                    break;
                default:
                    break;
            }

            update_tiles();
        }

        /// <summary>
        /// These three buttons set the favicon size to 16, 32 or 45 pixels and then start the
        /// download.
        /// </summary>
        private void Button_Click_3(object sender, RoutedEventArgs e)
        {
            web_icon_size = 16;
            favicon_Get();
        }

        private void Button_Click_4(object sender, RoutedEventArgs e)
        {
            web_icon_size = 32;
            favicon_Get();
        }

        private void Button_Click_5(object sender, RoutedEventArgs e)
        {
            web_icon_size = 45;
            favicon_Get();
        }




    }

    /// <summary>
    /// Item shown by imageTypeDialog; name is the title and description the subtitle.
    /// </summary>
    public class image_type
    {
        public string name { get; set; }
        public string description { get; set; }
    }

    /// <summary>
    /// Item in the icon lists, holding the relative path of one catalog icon image.
    /// </summary>
    public class icons
    {
        public string icon_path { get; set; }
    }
}
