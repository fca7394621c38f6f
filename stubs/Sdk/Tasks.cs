// Stand-in for the Windows Phone 8 SDK's Microsoft.Phone.Tasks launchers and its Marketplace
// licence. A launcher opens nothing: Show prints one line naming the task and its values, and the
// app is deactivated, then activated as the user comes back. The store always answers "trial".
using System;
using System.Linq;
using Microsoft.Phone.Shell;

namespace Microsoft.Phone.Tasks
{
    public abstract class Launcher
    {
        public void Show()
        {
            Console.WriteLine("task " + GetType().Name + ": " + string.Join(", ", GetType().GetProperties().Select(p => p.Name + "=" + p.GetValue(this))));
            PhoneApplicationService.Current.LeaveAndReturn();
        }
    }

    public enum ConnectionSettingsType { WiFi, Bluetooth, Cellular, AirplaneMode }

    public sealed class ConnectionSettingsTask : Launcher { public ConnectionSettingsType ConnectionSettingsType { get; set; } }
    public sealed class MarketplaceDetailTask : Launcher { public string ContentIdentifier { get; set; } }
    public sealed class MarketplaceSearchTask : Launcher { public string SearchTerms { get; set; } }
    public sealed class EmailComposeTask : Launcher { public string To { get; set; } }
    public sealed class SearchTask : Launcher { public string SearchQuery { get; set; } }
    public sealed class SmsComposeTask : Launcher { public string To { get; set; } }
    public sealed class BingMapsTask : Launcher { public string SearchTerm { get; set; } }
    public sealed class WebBrowserTask : Launcher { public Uri Uri { get; set; } }
}

namespace Microsoft.Phone.Marketplace
{
    public sealed class LicenseInformation
    {
        static bool trial = true;

        public bool IsTrial() => trial;
    }
}
