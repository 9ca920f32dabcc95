/*
 * Drives the app's test session end to end: each UI test opens its own HostSession with sign-in
 * cancelled, switches to the simulated stations, and then taps, types and waits for text in the
 * session's screen dump. Begin, Menu, WaitUntil and Scan hold the steps the tests share; Begin
 * hands back an open session that the caller disposes through using. The last test skips the UI
 * and calls the Bluetooth provider directly against the simulated stations.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Landalin.Calberix.GreenUp.Domain;
using Landalin.Calberix.GreenUp.Domain.Enums;
using Landalin.Calberix.GreenUp.Domain.Exceptions.Bluetooth;
using Landalin.Calberix.GreenUp.Droid.PlatformServices;
using Landalin.Calberix.GreenUp.PlatformServices.Backdoors;
using Landalin.Calberix.GreenUp.PlatformServices.Backdoors.Factories;
using Landalin.Calberix.GreenUp.PlatformServices.Backdoors.MockedData;
using Landalin.Calberix.GreenUp.Providers;
using Xunit;

namespace GreenUp.Tests
{
    /// <summary>The jobs of the test session, each from the start command, through the simulated stations.</summary>
    public class TestSessionTests
    {
        [Fact]
        public void TheVersionTappedTenTimesThenConfirmedOpensTheSimulatedHome()
        {
            // GREENUP_SIGNIN_CANCEL set to "1" starts the app as a user who closes the sign-in
            // page.
            using (var host = new HostSession(new Dictionary<string, string> { ["GREENUP_SIGNIN_CANCEL"] = "1" }))
            {
                // Exactly ten taps; the popup is checked only after the tenth.
                foreach (var _ in Enumerable.Range(0, 10))
                    host.Tap("Label: 1.0.0");
                Assert.Contains("SimpleConfirmationPopupPage", host.Screen);
                host.Tap("Button: Turn on");
                host.WaitFor("== Home");
            }
        }

        /// <summary>The test session on the home of its first station, loaded over the simulated link.</summary>
        private static HostSession Begin()
        {
            // Same start as the first test, but without checking the popup; the caller owns the
            // returned session and must dispose it.
            var host = new HostSession(new Dictionary<string, string> { ["GREENUP_SIGNIN_CANCEL"] = "1" });
            foreach (var _ in Enumerable.Range(0, 10))
                host.Tap("Label: 1.0.0");
            host.Tap("Button: Turn on");
            // The station home counts as loaded only once its Mode label shows.
            host.WaitFor("Label: Mode");
            return host;
        }

        /// <summary>
        /// Items are tapped by their visible label, behind the "Item: " prefix.
        /// </summary>
        private static void Menu(HostSession host, string item)
        {
            host.Tap("Menu: Menu");
            host.Tap("Item: " + item);
        }

        /// <summary>
        /// Polls for at most 60 s, every 250 ms, so about 240 rounds; if the screen already
        /// matches, no command is sent.
        /// </summary>
        private static void WaitUntil(HostSession host, Func<string, bool> shown)
        {
            for (var until = DateTime.UtcNow.AddSeconds(60); !shown(host.Screen) && DateTime.UtcNow < until; Thread.Sleep(250))
                host.Do("");
            // On timeout the whole screen text becomes the failure message.
            Assert.True(shown(host.Screen), host.Screen);
        }

        /// <summary>From My stations: the add page scans and lists the stations in reach, the app asking for the location first.</summary>
        private static void Scan(HostSession host)
        {
            Menu(host, "My stations");
            // The Reset station in the list shows that My stations has loaded before Add is
            // tapped.
            host.WaitFor("Item: [Mock] Reset");
            host.Tap("Button: MyStations_Add_Btn");
            // Turn on answers the location prompt, and the scan starts after it.
            host.WaitFor("needs your location");
            host.Tap("Button: Turn on");
        }

        [Fact]
        public void TheScanListsEverySimulatedStation()
        {
            using (var host = Begin())
            {
                Scan(host);
                // Counting starts only once this station is listed.
                host.WaitFor("Item: [Mock] On without programme");
                // The nine simulated stations, commissioned or not, each once.
                Assert.Equal(9, host.Screen.Split('\n').Count(l => l.Contains("] Item: [M")));
                // Validate stays disabled while no station is picked.
                Assert.Contains("Button: AddStation_Validate_Btn (disabled)", host.Screen);
            }
        }

        /// <summary>About 30 s. The simulated stations run firmware 1.0.8, which has no provisioning registers yet.</summary>
        [Fact]
        public void AddingAStationUpdatesItsFirmwareThenCommissionsItInAPlant()
        {
            using (var host = Begin())
            {
                Scan(host);
                // The trailing " |" matches "[Mock] On" but not "[Mock] On without programme".
                host.WaitFor("Item: [Mock] On |");
                host.Tap("Item: [Mock] On |");
                host.Tap("Button: AddStation_Validate_Btn");
                host.WaitFor("A firmware update is needed");
                host.WaitFor("Tap: Default");
                // The entry takes the station's name, which comes back on the home tile as
                // "Garage".
                host.Type("Entry:", "Garage");
                // Next waits for the update.
                host.Tap("Button: StationInfo_Next_Btn");
                // Checked right after the tap: the page did not change while the update is
                // pending.
                Assert.Contains("== Station information", host.Screen);

                host.Tap("Button: Update");
                host.Tap("Button: Update");
                // The progress label reaches 100 when the simulated update is done.
                host.WaitFor("Label: 100");
                host.Tap("Button: OK");
                // The warning clears only after the update ends, so it is polled rather than
                // awaited once.
                WaitUntil(host, s => !s.Contains("A firmware update is needed"));
                host.Tap("Button: StationInfo_Next_Btn");
                host.WaitFor("== All set!");
                host.Tap("Button: OK");
                // The new station shows on the home under the typed name, plugged in and waiting.
                host.WaitFor("Tap: Garage | Plugged in, waiting");
            }
        }

        /// <summary>The first station of the account: charging, programmed for 20 h, and each action seen on the screen.</summary>
        [Fact]
        public void HomeShowsTheStationAndDrivesIt()
        {
            using (var host = Begin())
            {
                Assert.Contains("Tap: [MOCK] 059003-000002 | Charging", host.Screen);
                // 20 is the programmed start hour of the first station.
                Assert.Contains("Label: 20", host.Screen);
                host.Tap("Button: Turn off");
                // Each action is followed by a wait for the new state in the tile text, since the
                // home updates after the station answers.
                host.WaitFor("059003-000002 | Off");
                host.Tap("Button: Turn on");
                host.WaitFor("059003-000002 | Charging");
                host.Tap("Button: Stop charging");
                host.WaitFor("059003-000002 | Plugged in, waiting");
                host.Tap("Button: Charge now");
                host.WaitFor("059003-000002 | Charging");

                host.Tap("Tap: Programmed");
                host.Tap("Item: Direct charge");
                // Both conditions must hold at once: direct charge is chosen and the next-charge
                // line has gone.
                WaitUntil(host, s => s.Contains("Tap: Direct charge") && !s.Contains("Next charge starts at"));
                host.Tap("Tap: Direct charge");
                host.Tap("Item: Programmed");
                host.WaitFor("Button: Edit program");
                host.Tap("Button: Edit program");
                host.Tap("Button: Start at");
                // The picker showing 20 is set to 22; after Confirm the label shows 22 and the
                // next-charge line returns.
                host.Type("NumberPicker: 20", "22");
                host.Tap("Button: Confirm");
                host.WaitFor("Label: 22");
                Assert.Contains("Next charge starts at", host.Screen);
            }
        }

        /// <summary>About 45 s: the provider waits 10 s after the reset, the home 10 s more.</summary>
        [Fact]
        public void HomeResetsAStationInFaultThenRestartsItsRefresh()
        {
            using (var host = Begin())
            {
                Menu(host, "My stations");
                host.WaitFor("Tap: [Mock] Reset");
                host.Tap("Tap: [Mock] Reset");
                host.WaitFor("Button: Home_Reset_Btn");
                // A station in fault shows its reset button and the restart message in its tile.
                Assert.Contains("[Mock] Reset | Fault: restart the station", host.Screen);
                host.Tap("Button: Home_Reset_Btn");
                host.WaitFor("[Mock] Reset | Charging");
                // Once the station charges again, the reset button is gone.
                Assert.DoesNotContain("Home_Reset_Btn", host.Screen);

                host.Tap("Button: Turn off");
                host.WaitFor("[Mock] Reset | Off");
                host.Tap("Button: Restart");
                // After Restart the home reloads, Mode shows again, and the station is still Off.
                WaitUntil(host, s => s.Contains("Label: Mode") && s.Contains("[Mock] Reset | Off"));
            }
        }

        [Fact]
        public void MyStationsSelectsDeletesAndAdds()
        {
            using (var host = Begin())
            {
                Menu(host, "My stations");
                host.WaitFor("Tap: [Mock] Off");
                host.Tap("Tap: [Mock] Off");
                host.WaitFor("== Home");
                host.WaitFor("Label: Mode");
                // Picking a station in My stations opens the home on it.
                Assert.Contains("Tap: [Mock] Off | Off", host.Screen);

                // The current station is listed last; its details hold the delete button.
                Menu(host, "My stations");
                host.WaitFor("Item: [Mock] Off");
                // The arrow opens the details of the last listed station, the current one.
                host.Tap("Tap: [picto_btn_small_down.png]");
                host.Tap("Button: OneStation_Delete_Btn");
                host.Tap("Button: DeleteValidation_Confirm_Btn");
                // Waits until the deleted station is gone and the list has loaded again.
                WaitUntil(host, s => !s.Contains("[Mock] Off") && s.Contains("Item: [Mock] Reset"));
                Assert.DoesNotContain("popup", host.Screen);

                host.Tap("Button: MyStations_Add_Btn");
                // Add works the same from My stations after a deletion.
                host.WaitFor("== Add a station");
            }
        }

        [Fact]
        public void StationSettingsSetTheCurrentThePricesAndTheLanguage()
        {
            using (var host = Begin())
            {
                Menu(host, "Settings");
                // Currents 8, 16, 20 and 32 A; 16 A assigned.
                host.WaitFor("Label: 32A");
                // The slider is an index into 8, 16, 20, 32 A: 1 is 16 A, and typing 3 picks 32 A.
                Assert.Contains("Slider: 1", host.Screen);
                host.Type("Slider:", "3");
                // The entry showing price 0.16 is set to 0.21.
                host.Type("Entry: \"0.16\"", "0.21");
                Thread.Sleep(2000);
                host.Do("");
                // After a 2 s pause and an empty command, the settings page, with its version
                // label, is still on screen.
                Assert.Contains("Label: 1.0.0", host.Screen);

                // Leaving for Home and coming back shows that the current and the price were kept.
                Menu(host, "Home");
                host.WaitFor("Label: Mode");
                Menu(host, "Settings");
                host.WaitFor("Label: 32A");
                Assert.Contains("Slider: 3", host.Screen);
                Assert.Contains("Entry: \"0.21\"", host.Screen);
                host.Type("Picker: Language", "French");
                // A change of language asks for confirmation.
                host.WaitFor("SimpleConfirmationPopupPage");
            }
        }

        [Fact]
        public void HomeUpdatesTheFirmwareThroughTheSimulatedBootloader()
        {
            using (var host = Begin())
            {
                // The simulated station runs older firmware than the app offers, so the banner
                // shows.
                Assert.Contains("A new firmware version is available", host.Screen);
                host.Tap("Button: Update");
                host.Tap("Button: Update");
                host.WaitFor("FirmwareUpdatePage");
                // Waits for a percentage other than 100, so progress is seen before the end.
                WaitUntil(host, s => s.Contains("Label: %") && !s.Contains("Label: 100"));
                host.WaitFor("Label: 100");
                host.Tap("Button: OK");
                host.WaitFor("Label: Mode");
                // After the update the banner is gone.
                Assert.DoesNotContain("A new firmware version is available", host.Screen);
            }
        }

        /// <summary>
        /// In this process, what the provider sends off the jobs' paths, answered by the simulated station as the protocol
        /// defines. A station waiting for its firmware signs on as a bootloader; the next one speaks the normal protocol.
        /// </summary>
        [Fact]
        public async Task TheSimulatedStationAnswersWhatTheProviderSends()
        {
            // The simulated Bluetooth service, receiver and provider run in this process, with no
            // HostSession.
            var service = new BluetoothBackdoorService();
            var waiting = BorneOn.ModeOn();
            // Distinct addresses keep the stations apart in the receiver.
            waiting.DeviceAddress = new byte[] { 1, 2, 3, 4, 5, 6 };
            // The error code makes this station answer as a bootloader.
            waiting.ErrorCodification = ErreurCodification.WaitingFirmwareUpdate;
            StationEntity station = BorneOn.ModeOn(), commissioned = BorneOn.ModeOff();
            // The chained assignment gives both stations the same version object, 1.1.44, in place
            // of their default.
            station.VersionLogicielle = commissioned.VersionLogicielle = new BorneFirmwareVersion { MajorVersion = 1, MinorVersion = 1, BuildVersion = 44 };
            var receiver = new BluetoothReceiver(service);
            receiver.InitWithDevices(new[] { waiting, station, commissioned });
            // Two dependencies are passed as null; the calls below do not reach them.
            var provider = new BluetoothProvider(service, null, new OutputAndroidService(), new AppSettingsProvider(), null);
            // A station added afterwards joins the array given at start.
            var added = BorneOn.ModeOn();
            added.DeviceAddress = new byte[] { 6, 5, 4, 3, 2, 1 };
            // The station joins after InitWithDevices, and it still answers a ping.
            receiver.BD_AddAvailableDevice(new BluetoothDeviceBuilder(added).Build());
            Assert.Equal(PingValue.BorneValue, await provider.PingBorne(added));

            // A station in bootloader mode fails the status request with this exception.
            await Assert.ThrowsAsync<BluetoothBornInUpdateFirmwareMode>(() => provider.GetStatusBorne(waiting));

            Assert.Equal(PingValue.BorneValue, await provider.PingBorne(station));
            Assert.NotNull(await provider.GetHorloge(station));
            await provider.SetWifiSsid(station, "Maison");
            Assert.Equal("Maison", await provider.GetWifiNameBorne(station));
            // The provider returns the current set, 13 here.
            Assert.Equal(13, await provider.SetCourantBorne(station, 13));
            Assert.True(await provider.SetDerogationCharge(station, true));
            Assert.Equal(KitCom.Wifi, await provider.SetNetworkUsed(station, KitCom.Wifi));
            // True for a station that holds no device id yet, and SetDeviceId then succeeds.
            Assert.True(await provider.CheckDeviceId(station));
            await provider.SetDeviceId(station, "device-1");
            // A station that holds a device id keeps it.
            Assert.False(await provider.CheckDeviceId(commissioned));
            // Setting a second id on the commissioned station throws.
            await Assert.ThrowsAsync<BluetoothCommissionningAlreadyExists>(() => provider.SetDeviceId(commissioned, "device-2"));
        }
    }
}
