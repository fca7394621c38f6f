// Stand-in for the Microsoft Advertising SDK's AdControl: a plain control that shows no ad.
using System.Windows.Controls;

namespace Microsoft.Advertising.Mobile.UI
{
    public class AdControl : Control { }
}
