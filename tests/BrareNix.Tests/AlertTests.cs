/*
 * Tests the alert map and alert history tabs after entering as a guest, and reads every result
 * from the phone's screen text. The constructor taps Guest Access, so each test starts on the
 * tabbed pages. The map test reaches into the page tree for the web view. The history test uses
 * Speeds to check the lake and threshold filters, then checks that the chosen filters survive
 * switching tabs and that going offline leaves the last list in place.
 */
using System.Linq;
using System.Text.RegularExpressions;
using Xamarin.Forms;
using Xunit;

namespace BrareNix.Tests
{
    public class AlertTests : AppTest
    {
        public AlertTests() => Tap("Guest Access");

        [Fact]
        public void RefreshMapLoadsTheMapAgain()
        {
            // The cast chain assumes guest access left a TabbedPage whose current page is the map
            // page, with the WebView as the grid's first child; a layout change makes this line
            // throw.
            var map = (WebView)((Grid)((AlertMapPage)((TabbedPage)Phone.App.MainPage).CurrentPage).Content).Children[0];
            var shown = map.Source;
            Assert.Contains("(web view https://lakealerts.example/Home/MobileMap)", Screen);

            Tap("Refresh Map");

            // NotSame shows Refresh Map assigned a new source object even though the URL is
            // unchanged.
            Assert.NotSame(shown, map.Source);
            Assert.Equal("https://lakealerts.example/Home/MobileMap", ((UrlWebViewSource)map.Source).Url);
        }

        // The wind speeds of the alerts shown, each of which must be on the given lake.
        int[] Speeds(string lake)
        {
            // Group 1 is the sustained speed and group 2 the rest of the line, the lake name; the
            // gust speed is matched but ignored.
            var alerts = Regex.Matches(Screen, @"Wind (\d+) MPH, gusts \d+ MPH on ([^\n]+)");
            Assert.All(alerts, alert => Assert.Equal(lake, alert.Groups[2].Value));
            return alerts.Select(alert => int.Parse(alert.Groups[1].Value)).ToArray();
        }

        [Fact]
        public void AlertHistoryFiltersByLakeAndThreshold()
        {
            Phone.Do("tab Alerts");
            var utah25 = Speeds("Utah Lake");
            Assert.NotEmpty(utah25);
            Assert.All(utah25, speed => Assert.True(speed >= 25));

            Type("Select A Lake", "1");
            Tap("( ) 35MPH");
            var bear35 = Speeds("Bear Lake");
            Assert.NotEmpty(bear35);
            Assert.All(bear35, speed => Assert.True(speed >= 35));
            Tap("( ) 30MPH");
            var bear30 = Speeds("Bear Lake");
            // A strictly longer list needs at least one Bear Lake alert at 30 to 34 MPH in the
            // server's data.
            Assert.True(bear30.Length > bear35.Length);

            Phone.Do("tab Map");
            Phone.Do("tab Alerts");
            Assert.Contains("Select A Lake: Bear Lake", Screen);
            Assert.Contains("(o) 30MPH", Screen);

            // Offline, the list keeps what it showed.
            GoOffline();
            Tap("Refresh Alerts");
            // Leaving and returning to the tab redisplays the list after the failed refresh,
            // before it is compared with the last online result.
            Phone.Do("tab Map");
            Phone.Do("tab Alerts");
            Assert.Equal(bear30, Speeds("Bear Lake"));
        }
    }
}
