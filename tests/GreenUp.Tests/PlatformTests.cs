/*
 * Exercises the Android head's own services directly: the BLE operation queue, the GATT callback
 * service, BluetoothAndroidService, settings, the Bluetooth backdoor, localization, logging, the
 * wake lock and the clipboard. The Bluetooth tests put simulated ChargingStation objects in reach,
 * connect to their addresses, and poll a station's text to see whether a written frame arrived.
 * Tests that change global state (the FreshIOC registration, thread cultures, Console.Out, the
 * Forms context) restore it in a finally block. The firmware test uses the shared NormalModeApp
 * fixture's Stations service.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using Android.Bluetooth;
using Android.Content;
using Android.OS;
using FreshMvvm;
using Landalin.Calberix.GreenUp.Domain;
using Landalin.Calberix.GreenUp.Droid;
using Landalin.Calberix.GreenUp.Droid.PlatformServices;
using Landalin.Calberix.GreenUp.Droid.Queue;
using Landalin.Calberix.GreenUp.Droid.Service;
using Landalin.Calberix.GreenUp.Helpers;
using Landalin.Calberix.GreenUp.PlatformServices.Backdoors;
using Landalin.Calberix.GreenUp.PlatformServices.Backdoors.Factories;
using Landalin.Calberix.GreenUp.PlatformServices.Backdoors.MockedData;
using Landalin.Calberix.GreenUp.PlatformServices.Contracts;
using Plugin.CurrentActivity;
using Station;
using Xunit;

namespace GreenUp.Tests
{
    /// <summary>The Android head's own services, joined as MainActivity joins them (see NormalModeApp).</summary>
    [Collection(BluetoothNormalModeCollection.Name)]
    public class PlatformTests
    {
        /// <summary>
        /// This is the collection fixture shared across the Bluetooth normal-mode collection. It is
        /// used here only for its Stations service.
        /// </summary>
        private readonly NormalModeApp _app;

        public PlatformTests(NormalModeApp app) { _app = app; }

        [Fact]
        public void TheBleQueueGivesItsOperationsInOrderEachWriteWithItsOwnBytes()
        {
            // The characteristic is created with a random UUID and belongs to no device, because
            // the queue only stores it with each operation.
            var fifo = new BluetoothGattCharacteristic(Java.Util.UUID.FromString(Guid.NewGuid().ToString()), GattProperty.Write, GattPermission.Write);
            var queue = new BLEQueue();
            queue.AddWrite(fifo, new byte[] { 1 });
            queue.AddRead(fifo);
            queue.AddWrite(fifo, new byte[] { 2 });
            queue.AddNotification(fifo, true);
            Assert.Equal(4, queue.GetItemCount());

            var taken = new List<string>();
            // The queue is drained until GetNextItem returns null. Each entry records the item
            // type and the characteristic's value at the moment it is taken.
            for (QueueItem item; (item = queue.GetNextItem()) != null;)
                taken.Add(item.ItemType + ":" + BitConverter.ToString(fifo.GetValue()));
            // The read is taken with 01 even though 02 was already queued, so each write's bytes
            // are set on the characteristic when it is taken, not when it is added. The read and
            // the notification show the last write's bytes. The item types appear as 0 for a
            // write, 1 for a read and 2 for a notification.
            Assert.Equal(new[] { "0:01", "1:01", "0:02", "2:02" }, taken);
            Assert.Equal(0, queue.GetItemCount());
            // Once the queue is drained, GetLastItem also gives null.
            Assert.Null(queue.GetLastItem());
        }

        /// <summary>
        /// These are two frames for the station's FIFO. Only the second one's effect is checked, by
        /// reading back the station's NomWifi text as "Hi".
        /// </summary>
        private static readonly byte[] NomWifiHu = HexadecimalHelper.HexStringToByteArray("0105254875FF0020"), NomWifiHi = HexadecimalHelper.HexStringToByteArray("0105254869FFC028");

        /// <summary>A queued operation that gets no callback (a notification without its descriptor) does not hold up the next.</summary>
        [Fact]
        public async Task TheGattQueueGoesOnPastAnOperationWithoutCallback()
        {
            var station = new ChargingStation("059012-000902", "D4:CA:6E:AA:09:02", new Version(1, 1, 44), 902, 59012);
            station.PutInReach();
            var gatt = new BluetoothLeService();
            // The semaphore starts at zero and is released by the connected event. WaitAsync(5000)
            // returns false on a timeout, which fails the assert.
            var connected = new SemaphoreSlim(0);
            gatt.OnBluetoothDeviceConnected += (s, d) => connected.Release();
            // The BluetoothLeService instance is passed as the GATT callback, so its connected
            // event and its queue drive the writes below.
            BluetoothAdapter.DefaultAdapter.GetRemoteDevice(station.Address).ConnectGatt(null, false, gatt);
            Assert.True(await connected.WaitAsync(5000));
            var fifo = gatt.GetSerialPortService().GetCharacteristic(ChargingStation.Fifo);

            gatt.WriteCharacteristic(fifo, NomWifiHu);
            // This characteristic has a random UUID and is not part of the service, so its
            // notification never gets a callback. The queue has to move past it for the next write
            // to reach the station.
            gatt.SetCharacteristicNotification(new BluetoothGattCharacteristic(Java.Util.UUID.FromString(Guid.NewGuid().ToString()), GattProperty.Notify, GattPermission.Read), true);
            gatt.WriteCharacteristic(fifo, NomWifiHi);

            // SpinUntil polls for up to 5 s. Success means the write after the stalled operation
            // was sent.
            Assert.True(SpinWait.SpinUntil(() => station.Text(ChargingStation.NomWifi) == "Hi", 5000));
            gatt.Close();
        }

        /// <summary>
        /// Connecting to another station while linked to one, with a write to it still in flight, links to the other and
        /// sends to it; Dispose needs no station.
        /// </summary>
        [Fact]
        public async Task ConnectingToAnotherStationLinksToItInsteadOfTheFirst()
        {
            // Dispose is called before any connection and must not throw. The same instance is
            // still used afterwards.
            var bluetooth = new BluetoothAndroidService();
            bluetooth.Dispose(); // nothing connected yet
            var first = new ChargingStation("059012-000903", "D4:CA:6E:AA:09:03", new Version(1, 1, 44), 903, 59012) { ConnectionInterval = 300 };
            var second = new ChargingStation("059012-000904", "D4:CA:6E:AA:09:04", new Version(1, 1, 44), 904, 59012);
            first.PutInReach();
            second.PutInReach();
            // Each station's address is turned into its six bytes by dropping the colons; for
            // example "D4:CA:6E:AA:09:03" becomes D4 CA 6E AA 09 03.
            StationEntity Entity(ChargingStation station) => new StationEntity
            {
                ScanningName = station.Name, DeviceName = station.Name, DeviceAddress = HexadecimalHelper.HexStringToByteArray(station.Address.Replace(":", ""))
            };
            // One semaphore counts both connections. Each WaitAsync consumes one release, so the
            // second wait passes only once the second station reports connected.
            var connected = new SemaphoreSlim(0);
            bluetooth.OnBluetoothDeviceConnected += (s, d) => connected.Release();

            bluetooth.ConnectToDevice(Entity(first));
            Assert.True(await connected.WaitAsync(5000));
            bluetooth.SendCommandToDevice(NomWifiHu); // in flight when the next connection starts
            bluetooth.ConnectToDevice(Entity(second));
            Assert.True(await connected.WaitAsync(5000));
            Assert.True(second.IsConnected);
            Assert.False(first.IsConnected);

            // This write is sent after the switch, and only the second station's NomWifi text is
            // checked for it.
            bluetooth.SendCommandToDevice(NomWifiHi);
            Assert.True(SpinWait.SpinUntil(() => second.Text(ChargingStation.NomWifi) == "Hi", 5000));
            bluetooth.Dispose();
        }

        /// <summary>Typed values live in the shared preferences file until the test tool's export clears it.</summary>
        [Fact]
        public void SettingsKeepTheirTypesUntilTheTestToolClearsThem()
        {
            var settings = new SettingsAndroidService();
            settings.AddOrUpdateValue("t.bool", true);
            settings.AddOrUpdateValue("t.int", 7);
            settings.AddOrUpdateValue("t.float", 0.5f);
            settings.AddOrUpdateValue("t.string", "x");

            // A second instance reads what the first wrote, so the values are not kept inside the
            // instance.
            var other = new SettingsAndroidService();
            Assert.Equal((true, 7, 0.5f, "x"), (other.GetValueOrDefault("t.bool", false), other.GetValueOrDefault("t.int", 0),
                other.GetValueOrDefault("t.float", 0f), other.GetValueOrDefault<string>("t.string")));
            // The key holds a string, so asking for an int gives back the default of 3 instead of
            // a converted value.
            Assert.Equal(3, other.GetValueOrDefault("t.string", 3)); // read as another type: the default

            new MainActivity().SettingsBackdoorClearCache(); // exported as SettingsBackdoor_ClearCache
            // The float value is not checked after the clear, only the bool, the int and the
            // string.
            Assert.Equal((false, 0, (string)null), (other.GetValueOrDefault("t.bool", false), other.GetValueOrDefault("t.int", 0), other.GetValueOrDefault<string>("t.string")));
        }

        [Fact]
        public void TheTestToolAddsAStationTheSimulatedScanThenFinds()
        {
            // FreshIOC.Container is global. The backdoor service replaces the Android one here,
            // and the finally block registers BluetoothAndroidService again so other tests resolve
            // the real service.
            var c = FreshIOC.Container;
            c.Register<IBluetoothService, BluetoothBackdoorService>().AsSingleton();
            try
            {
                var found = new TaskCompletionSource<string>();
                var bluetooth = c.Resolve<IBluetoothService>();
                // TrySetResult is used because the event may fire more than once, and only the
                // first name is kept.
                bluetooth.OnBluetoothDeviceDetected += (s, station) => found.TrySetResult(station.ScanningName);

                // The station built from BorneOn.ModeOff() is expected to be found under the
                // scanning name "[Mock] Off".
                new MainActivity().BluetoothBackdoorAddDevice(new BluetoothDeviceBuilder(BorneOn.ModeOff()).Build());
                bluetooth.StartSanBluetooth();

                // Task.Wait(5000) returns false if no detection happens within 5 s.
                Assert.True(found.Task.Wait(5000));
                Assert.Equal("[Mock] Off", found.Task.Result);
            }
            finally
            {
                c.Register<IBluetoothService, BluetoothAndroidService>().AsSingleton();
            }
        }

        [Fact]
        public void SetLocaleSetsTheCultureOfTheThreadAndJava()
        {
            // The thread's cultures are saved first, so the finally block can put them back after
            // SetLocale changes them.
            var (culture, ui) = (Thread.CurrentThread.CurrentCulture, Thread.CurrentThread.CurrentUICulture);
            try
            {
                new LocalizeAndroidService().SetLocale(new CultureInfo("fr"));
                Assert.Equal(("fr", "fr", "fr"), (Thread.CurrentThread.CurrentCulture.Name, Thread.CurrentThread.CurrentUICulture.Name, Java.Util.Locale.Default.Language));
            }
            finally
            {
                (Thread.CurrentThread.CurrentCulture, Thread.CurrentThread.CurrentUICulture) = (culture, ui);
            }
        }

        /// <summary>Log lines go to the console (logcat) and are kept for the telemetry until cleared.</summary>
        [Fact]
        public void ErrorLinesReachTheLogWithTheirMessage()
        {
            var output = new OutputAndroidService();
            // Console.Out is swapped for a StringWriter and restored in finally, even if a logging
            // call throws.
            var (console, written) = (Console.Out, new StringWriter());
            Console.SetOut(written);
            try { output.Info("FIFO", "FIFO READ : 01"); output.Error("GetAllModule Log", "{0} failed"); }
            finally { Console.SetOut(console); }
            // The "{0}" placeholder stays in the output unchanged, so the message is written as
            // given and not formatted. Only the error line is checked on the console.
            Assert.Contains("GetAllModule Log : {0} failed" + Environment.NewLine, written.ToString());
            // GetAllLogs keeps both the Info and the Error line, in call order, each ending with
            // "-tag : message".
            Assert.Collection(output.GetAllLogs(), l => Assert.EndsWith("-FIFO : FIFO READ : 01", l), l => Assert.EndsWith("-GetAllModule Log : {0} failed", l));
            output.Clear();
            Assert.Empty(output.GetAllLogs());
        }

        /// <summary>About 4 s: the whole update of a station's firmware.</summary>
        [Fact]
        public async Task AWakeLockIsHeldWhileTheFirmwareIsWrittenAndReleasedAfter()
        {
            // The station is put at version 1.0.8, and GetBluetoothStationInfo reads it back
            // before the firmware is updated.
            var station = new ChargingStation("059012-000901", "D4:CA:6E:AA:09:01", new Version(1, 0, 8), 901, 59012);
            station.PutInReach();
            var entity = await _app.Stations.GetBluetoothStationInfo(new StationEntity
            {
                ScanningName = station.Name, DeviceName = station.Name, DeviceAddress = new byte[] { 0xD4, 0xCA, 0x6E, 0xAA, 0x09, 0x01 }
            });
            var power = (PowerManager)Android.App.Application.Context.GetSystemService(Context.PowerService);
            var held = new List<bool>();

            // The progress callback records whether any wake lock is held at each of its calls.
            Assert.True(await _app.Stations.UpdateStationFirmware(entity, _ => held.Add(power.IsAnyWakeLockHeld)));

            // Eight progress calls all saw the lock held, and it is released once the update
            // returns.
            Assert.Equal(8, held.Count);
            Assert.DoesNotContain(false, held);
            Assert.False(power.IsAnyWakeLockHeld);

            // Taken twice, it is let go by one release; a release more, or Dispose after it, does nothing.
            var application = FreshIOC.Container.Resolve<IApplicationService>();
            application.ForceNotShuttingDown(true);
            application.ForceNotShuttingDown(true);
            application.ForceNotShuttingDown(false);
            Assert.False(power.IsAnyWakeLockHeld);
            application.ForceNotShuttingDown(false);
            ((IDisposable)application).Dispose();
        }

        [Fact]
        public void TheClipboardGetsTheCopiedText()
        {
            // Forms.Context is a static property read and set through reflection. It is pointed at
            // the current activity for the copy and then restored.
            var context = typeof(Xamarin.Forms.Forms).GetProperty("Context"); // MainActivity's Forms.Init sets it
            var before = context.GetValue(null);
            context.SetValue(null, CrossCurrentActivity.Current.Activity);
            try { FreshIOC.Container.Resolve<IApplicationService>().CopyTextToClipboard("token"); }
            finally { context.SetValue(null, before); }
            // The text is read back from the system clipboard's primary clip.
            Assert.Equal("token", ((ClipboardManager)CrossCurrentActivity.Current.Activity.GetSystemService(Context.ClipboardService)).PrimaryClip.Text);
        }
    }
}
