using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json.Nodes;
using Xunit;

namespace GreenUp.Tests
{
    /// <summary>The program started from its start command, driven through its screen.</summary>
    public class ScreensTests
    {
        /// <summary>A test session, on its first screen: the current station's home.</summary>
        private static HostSession TestSession(out string shown)
        {
            var host = new HostSession(new Dictionary<string, string> { ["GREENUP_SIGNIN_CANCEL"] = "1" });
            foreach (var _ in Enumerable.Range(0, 10)) host.Tap("Label: 1.0.0");
            shown = host.Tap("Button: Turn on");
            host.WaitFor("Button: Edit program");
            return host;
        }

        /// <summary>Normal mode, no account server: settings that say the terms were accepted, so sign-in leads on.</summary>
        private static HostSession SignedIn(bool withoutBluetoothLe = false)
        {
            var data = Directory.CreateTempSubdirectory("greenup-screens-");
            File.WriteAllText(Path.Combine(data.FullName, "GreenUpSettings.json"), "{\"CguAccepted\":{\"type\":\"boolean\",\"value\":true}}");
            return new HostSession(new Dictionary<string, string> { ["GREENUP_NO_BLE"] = withoutBluetoothLe ? "1" : "0" }, data);
        }

        private static JsonNode Preferences(HostSession host) =>
            JsonNode.Parse(File.ReadAllText(Path.Combine(host.Data.FullName, "GreenUpSettings.json")));

        [Fact]
        public void WithoutBluetoothLeTheErrorPageShowsAndTheTermsAreAskedAgainAfterAPause()
        {
            using (var host = SignedIn(withoutBluetoothLe: true))
            {
                host.WaitFor("== ErrorPage");
                Assert.Contains("Label: Bluetooth not supported", host.Screen);
                Assert.Contains("does not support Bluetooth Low Energy", host.Screen);
                host.Dispose(); // the activity pauses
                Assert.False((bool)Preferences(host)["CguAccepted"]["value"]);
            }
        }

        /// <summary>LoadCurrentStation opens home; the settings reach the station, the consumption and the settings file.</summary>
        [Fact]
        public void SettingsChangeTheCurrentThePricesOfTheConsumptionAndTheLanguageAndAreKept()
        {
            using (var host = TestSession(out var shown))
            {
                Assert.Contains("== Loading (LoadCurrentStationPage)\n== Home", shown);
                host.Tap("Menu: Menu");
                host.Tap("Item: Settings");
                host.WaitFor("Slider: 1");
                Assert.Matches(@"Version\n\[\d+\] Label: 1\.0\.0", host.Screen);
                host.Type("Slider", "3");
                host.Type("Entry: \"0.12\"", "0.5");
                // The confirmation comes in the chosen language; the screens opened after it too.
                Assert.Contains("Label: La langue a été modifiée.", host.Type("Picker: Language", "French"));
                host.Tap("Button: OK");
                host.Tap("Menu: Menu");
                host.Tap("Item: Consumption");
                // 0.358 kWh off-peak at 0.5, written as French numbers.
                host.WaitFor("Label: 0,358 kWh");
                Assert.Contains("Label: 0,4 kWh\n[5] Label: Énergie\n[6] Label: 0,18\n[7] Label: Coût\n[8] Label: 134 g", host.Screen);
                host.Tap("Menu: Menu");
                host.Tap("Item: Settings");
                host.WaitFor("Slider: 3"); // read back from the station
                host.Dispose();
                var preferences = Preferences(host);
                Assert.Equal((0.5f, "fr"), ((float)preferences["OffPeakPrice"]["value"], (string)preferences["CurrentCulture"]["value"]));
            }
        }

        [Fact]
        public void AProgramIsValidatedThenWrittenAndShownAsTheNextCharge()
        {
            using (var host = TestSession(out _))
            {
                host.Tap("Button: Edit program");
                host.Back();
                Assert.DoesNotContain("popup", host.Screen);
                host.Tap("Button: Edit program");
                host.Tap(") End at");
                // The station's program repeats on Monday, Wednesday and Friday: without a day it cannot be confirmed.
                foreach (var day in new[] { "Mon", "Wed", "Fri" }) host.Tap("Button: " + day);
                Assert.Contains("Button: Confirm (disabled)", host.Screen);
                host.Tap("Button: Sat");
                host.Tap("Button: Start at");
                host.Type("NumberPicker: 20", "22");
                host.Tap("Button: Confirm");
                host.WaitFor("Next charge starts at\n[6] Label: 22");
            }
        }

        [Fact]
        public void TheFirmwareUpdateOfferedOnHomeRunsToItsEnd()
        {
            using (var host = TestSession(out _))
            {
                Assert.Contains("popup FirmwareUpdateAvailablePage", host.Tap("Button: Update"));
                host.Tap("Button: Later");
                Assert.DoesNotContain("popup", host.Screen);
                host.Tap("Button: Update");
                host.Tap("Button: Update");
                host.Back(); // not while it runs
                Assert.Contains("popup FirmwareUpdatePage", host.Screen);
                host.WaitFor("Label: 100");
                host.Tap("Button: OK");
                host.WaitFor("Button: Edit program");
                Assert.DoesNotContain("firmware", host.Screen);
            }
        }

        /// <summary>The location prompt before the first scan, then the update a station asks for before it can be added.</summary>
        [Fact]
        public void TheLocationPromptThenTheFirmwareUpdateFromStationInfo()
        {
            using (var host = SignedIn())
            {
                host.WaitFor("needs your location");
                host.Tap("Button: Turn on");
                host.WaitFor("Item: 059001-004217");
                host.Tap("Item: 059001-004217");
                host.Tap("AddStation_Validate_Btn");
                host.WaitFor("Ooh_Validate_Btn"); // no account server: its plants cannot be read
                host.Tap("Ooh_Validate_Btn");
                host.WaitFor("A firmware update is needed");
                host.Tap("Button: Update");
                host.Tap("Button: Update");
                host.WaitFor("Label: 100");
                host.Tap("Button: OK");
                host.WaitFor("\"My station\"\n[4] Label: No station attached yet"); // the update is no longer asked for
            }
        }

        [Fact]
        public void EachMenuEntryOpensItsPageOrLink()
        {
            using (var host = TestSession(out _))
            {
                host.Tap("Menu: Menu");
                Assert.Contains("== Home (", host.Back()); // back closes the open menu
                foreach (var (page, loaded) in new[] { ("My stations", "[Mock] Reset"), ("Consumption", "134 g"), ("Settings", "Slider: 1"), ("Home", "Edit program") })
                {
                    host.Tap("Menu: Menu");
                    Assert.Contains($"== {page} (", host.Tap("Item: " + page));
                    host.WaitFor(loaded);
                }
                host.Tap("Menu: Menu");
                Assert.Contains("(opens https://", host.Tap("Item: Help"));
                host.Tap("Menu: Menu");
                Assert.Contains("== EliotLoginPage", host.Tap("Item: Sign out"));
            }
        }
    }
}
