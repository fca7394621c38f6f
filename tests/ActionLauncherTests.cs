using System;
using WP8StartScreen;
using Xunit;

namespace Tests
{
    public class ActionLauncherTests : PhoneTest
    {
        [Fact]
        public void A_pinned_tile_lists_its_actions_and_opens_the_picked_task()
        {
            // Start must come first: SaveTile needs the started app.
            Start();
            SaveTile(new action_item { name = "mail", description = "a@b.c", task = 3, email_task = "a@b.c" });

            var screen = Start("/action_launcher.xaml?tile=1");
            // Row 0 shows the action's name, then its description.
            Assert.Contains("[0] TextBlock \"mail\" | TextBlock \"a@b.c\"", screen);

            Assert.Contains("task EmailComposeTask: To=a@b.c", Do("select listBox1 0"));
        }

        [Fact]
        public void Each_task_code_opens_its_task_with_the_saved_value()
        {
            Start();
            SaveTile(
                new action_item { task = 1, con_task = 1 }, new action_item { task = 1, con_task = 2 },
                new action_item { task = 1, con_task = 3 }, new action_item { task = 1, con_task = 4 },
                new action_item { task = 2, mark_task = "games" }, new action_item { task = 4, search_task = "cats" },
                new action_item { task = 5, sms_task = "555" }, new action_item { task = 6, maps_address = "Main St" },
                new action_item { task = 7, web_task = new Uri("http://example.com/") }, new action_item { task = 8, mark_task = "id-1" });
            Start("/action_launcher.xaml?tile=1");

            // One run covers all ten rows. The test relies on each launcher returning the app to
            // this page, so that the next select finds listBox1 again.
            var screen = Do("select listBox1 0", "select listBox1 1", "select listBox1 2", "select listBox1 3", "select listBox1 4",
                "select listBox1 5", "select listBox1 6", "select listBox1 7", "select listBox1 8", "select listBox1 9");

            // Only presence is asserted, not order. Task code 1 with con_task 1 to 4 gives WiFi,
            // Bluetooth, Cellular and AirplaneMode. Codes 2 to 8 map to search, web, SMS, maps,
            // browser and marketplace tasks.
            foreach (var line in new[] {
                "ConnectionSettingsTask: ConnectionSettingsType=WiFi", "ConnectionSettingsTask: ConnectionSettingsType=Bluetooth",
                "ConnectionSettingsTask: ConnectionSettingsType=Cellular", "ConnectionSettingsTask: ConnectionSettingsType=AirplaneMode",
                "MarketplaceSearchTask: SearchTerms=games", "SearchTask: SearchQuery=cats", "SmsComposeTask: To=555",
                "BingMapsTask: SearchTerm=Main St", "WebBrowserTask: Uri=http://example.com/", "MarketplaceDetailTask: ContentIdentifier=id-1" })
                Assert.Contains("task " + line, screen);
        }
    }
}
