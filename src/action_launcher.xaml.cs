/*
 * Shows the actions of the start tile that opened the page and launches the phone task for the one
 * the user picks. OnNavigatedTo reads the tile number from the query string, finds the matching
 * save_item in the stored "tiles" collection and binds its actions. The selection handler indexes
 * that same list with the list box's index and picks a launcher from the action's task code, 1 to
 * 8.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using Microsoft.Phone.Controls;
using System.IO.IsolatedStorage;
using Microsoft.Phone.Tasks;

namespace WP8StartScreen
{
    public partial class action_launcher : PhoneApplicationPage
    {
        /// <summary>
        /// The list box shows this list in its own order, so a selected index maps straight onto an
        /// action.
        /// </summary>
        List<action_item> actions;

        public action_launcher()
        {
            InitializeComponent();

            var myApp = Application.Current as App;
            // Trial builds show the ad here too.
            if (myApp.IsTrial)
                adControl1.Visibility = Visibility.Visible;

        }

        protected override void OnNavigatedTo(System.Windows.Navigation.NavigationEventArgs e)
        {
            ObservableCollection<save_item> saved_items;

            bool result = IsolatedStorageSettings.ApplicationSettings.TryGetValue("tiles", out saved_items);

            if (result)
            {
                // Matching compares text, so tile_number 3 matches "?tile=3". The loop never stops
                // early, so if two items share a number, the later one wins.
                foreach (save_item item in saved_items)
                    if (item.tile_number.ToString() == NavigationContext.QueryString["tile"])
                        actions = item.actions;

                // If no item matches, actions keeps its earlier value.
                listBox1.ItemsSource = actions;
            }

            base.OnNavigatedTo(e);
        } 

        private void listBox1_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            action_item action = actions[listBox1.SelectedIndex];

            // Codes: 1 connection settings, 2 store search, 3 email, 4 web search, 5 text message,
            // 6 maps, 7 web page, 8 store item. Any other code does nothing.
            switch (action.task)
            {
                case 1:
                    {
                        ConnectionSettingsTask connectionSettingsTask = new ConnectionSettingsTask();

                        // Codes 1 to 4 choose the settings page; any other value leaves the task's
                        // default setting, and it still opens.
                        switch (action.con_task)
                        {
                            case 1:
                                connectionSettingsTask.ConnectionSettingsType = ConnectionSettingsType.WiFi;
                                break;
                            case 2:
                                connectionSettingsTask.ConnectionSettingsType = ConnectionSettingsType.Bluetooth;
                                break;
                            case 3:
                                connectionSettingsTask.ConnectionSettingsType = ConnectionSettingsType.Cellular;
                                break;
                            case 4:
                                connectionSettingsTask.ConnectionSettingsType = ConnectionSettingsType.AirplaneMode;
                                break;
                        }

                        connectionSettingsTask.Show();
                    }
                    break;
                case 2:
                    {
                        // mark_task is used as search terms here, but as a content identifier in
                        // case 8.
                        var marketplaceSearchTask = new MarketplaceSearchTask
                        {
                            SearchTerms = action.mark_task
                        };

                        marketplaceSearchTask.Show();
                    }
                    break;
                case 3:
                    {
                        // Only the recipient is filled in; the user writes the subject and body.
                        var email = new EmailComposeTask
                        {
                            To = action.email_task
                           
                        };

                        email.Show();
                    }
                    break;

                case 4:
                    {
                        var searchTask = new SearchTask
                        {
                            SearchQuery = action.search_task
                        };

                        searchTask.Show();
                    }
                    break;

                case 5:
                    {
                        // Likewise, only the recipient number is set.
                        var sms = new SmsComposeTask
                        {
                            To = action.sms_task

                        };

                        sms.Show();
                    }
                    break;

                case 6:
                    {
                        var bingMapsTask = new BingMapsTask
                            {
                                SearchTerm = action.maps_address
                            };

                        bingMapsTask.Show();
                     }
                    break;
                case 7:
                    {
                        // web_task is passed straight through as the page's Uri.
                        var browser = new WebBrowserTask
                        {
                            Uri = action.web_task
                        };
                        browser.Show();
                    }
                    break;
                case 8:
                    {
                        // Opens the store page for the item whose identifier is kept in mark_task.
                        MarketplaceDetailTask detail = new MarketplaceDetailTask
                        {
                            ContentIdentifier = action.mark_task
                        };

                        detail.Show();
                    }
                    break;

            }
        }
    }
}
