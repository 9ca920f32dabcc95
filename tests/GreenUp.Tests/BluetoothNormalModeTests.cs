/*
 * Runs the app's Bluetooth and station services in this process, joined as MainActivity joins
 * them, against simulated charging stations from the Station namespace. NormalModeApp builds that
 * wiring once. The collection definition gives the same instance to every test of "Bluetooth
 * normal mode" and runs those tests one after another, because FreshIOC and the Bluetooth adapter
 * are shared by the whole process. Each test makes its own station through NewStation and drives
 * it through IStationService or IBluetoothProvider. It then checks both what the app reports and
 * what the station's registers now hold.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using Android.Bluetooth;
using FreshMvvm;
using Landalin.Calberix.GreenUp;
using Landalin.Calberix.GreenUp.Domain;
using Landalin.Calberix.GreenUp.Domain.Enums;
using Landalin.Calberix.GreenUp.Domain.Exceptions.Bluetooth;
using Landalin.Calberix.GreenUp.Droid;
using Landalin.Calberix.GreenUp.Providers.Contracts;
using Landalin.Calberix.GreenUp.Services.Contracts;
using Plugin.CurrentActivity;
using Station;
using Xunit;

namespace GreenUp.Tests
{
    /// <summary>
    /// The program's own objects joined as MainActivity.SetupIoC joins them outside a test session: the Android platform services,
    /// BluetoothAndroidService as IBluetoothService, then Setup.InitializeIOC. FreshIOC and the adapter are process-wide, so these
    /// tests run alone, one after the other.
    /// </summary>
    public sealed class NormalModeApp : IDisposable
    {
        /// <summary>
        /// Set only when this fixture created the temporary directory; Dispose treats null as a
        /// directory chosen by the environment and leaves it in place.
        /// </summary>
        private readonly DirectoryInfo _data;

        public NormalModeApp()
        {
            // The saved stations go to SharedPreferences files: a directory of this run, unless one is set already.
            if (string.IsNullOrEmpty(Environment.GetEnvironmentVariable("GREENUP_DATA_DIR")))
                Environment.SetEnvironmentVariable("GREENUP_DATA_DIR", (_data = Directory.CreateTempSubdirectory("greenup-bluetooth-")).FullName);
            // All four mock switches are off, so the resolved services talk to the Bluetooth
            // adapter instead of returning canned data.
            App.MockBluetooth = App.MockEliot = App.UseMockedBluetoothData = App.UseMockedEliotData = false;
            // Keeps an activity that is already set, since the current activity is process-wide; a
            // new one is made only when none exists.
            CrossCurrentActivity.Current.Activity = CrossCurrentActivity.Current.Activity ?? new Android.App.Activity();

            // MainActivity's own registrations, as its OnCreate makes them.
            typeof(MainActivity).GetMethod("SetupIoC", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(new MainActivity(), null);
            var c = FreshIOC.Container;

            // Resolved once here, so every test shares these two service instances and any state
            // they hold, such as the list of near stations.
            Provider = c.Resolve<IBluetoothProvider>();
            Stations = c.Resolve<IStationService>();
        }

        public IBluetoothProvider Provider { get; }
        public IStationService Stations { get; }

        public void Dispose()
        {
            // There is nothing to undo when the directory came from the environment.
            if (_data == null) return;
            // The variable is cleared before the directory is deleted, so nothing that runs later
            // picks up a path that no longer exists.
            Environment.SetEnvironmentVariable("GREENUP_DATA_DIR", null);
            _data.Delete(true);
        }
    }

    /// <summary>
    /// DisableParallelization keeps this collection from running alongside any other;
    /// ICollectionFixture builds one NormalModeApp for it and disposes it after the last test.
    /// </summary>
    [CollectionDefinition(Name, DisableParallelization = true)]
    public class BluetoothNormalModeCollection : ICollectionFixture<NormalModeApp>
    {
        public const string Name = "Bluetooth normal mode";
    }

    [Collection(BluetoothNormalModeCollection.Name)]
    public class BluetoothNormalModeTests
    {
        /// <summary>
        /// Static because xUnit makes a new class instance for each test; a shared counter is what
        /// gives every station a distinct name and address.
        /// </summary>
        private static int _lastStation;
        private readonly IBluetoothProvider _provider;
        private readonly IStationService _stations;

        /// <summary>
        /// xUnit passes in the collection's single NormalModeApp.
        /// </summary>
        public BluetoothNormalModeTests(NormalModeApp app)
        {
            _provider = app.Provider;
            _stations = app.Stations;
        }

        /// <summary>A station of its own for each test, in reach, with the name the production scan filter accepts.</summary>
        private static ChargingStation NewStation(Version firmware, uint serial = 4321, ushort reference = 59012)
        {
            // For example, the tenth call gives n = 10, the name "059012-000010" and the address
            // "D4:CA:6E:AA:00:0A", because X2 writes 10 as 0A.
            var n = ++_lastStation;
            var station = new ChargingStation($"059012-{n:000000}", $"D4:CA:6E:AA:00:{n:X2}", firmware, serial, reference);
            // Without this call the station stays out of reach, and neither a scan nor a command
            // would find it.
            station.PutInReach();
            return station;
        }

        /// <summary>The station as BluetoothAndroidService reports a scanned device.</summary>
        private static StationEntity Entity(ChargingStation station) => new StationEntity
        {
            ScanningName = station.Name,
            DeviceName = station.Name,
            DeviceAddress = Address(station)
        };

        /// <summary>
        /// Parses each colon-separated pair as hex, so "D4:CA:6E:AA:00:0A" gives the six bytes D4
        /// CA 6E AA 00 0A, the form that StationEntity.DeviceAddress holds.
        /// </summary>
        private static byte[] Address(BluetoothPeripheral p) => p.Address.Split(':').Select(h => Convert.ToByte(h, 16)).ToArray();

        [Fact]
        public async Task ScanSeesBothStationsOfTheHost()
        {
            // The host's two stations come back as a pair; the last assertion checks that they run
            // different firmware.
            var two = Station.Stations.PutTwoInReach();

            // 1.2 s gives each station time to advertise more than once, which is what the Single
            // checks below rely on.
            await _stations.ScanNearStations(TimeSpan.FromMilliseconds(1200));

            // Each is listed once under its advertised name, though it advertised more than once during the scan.
            foreach (var station in two)
                Assert.Single(_stations.NearStationsList, e => e.DeviceName == station.Name && e.DeviceAddress.SequenceEqual(Address(station)));
            Assert.NotEqual(two[0].Firmware, two[1].Firmware);
        }

        [Fact]
        public async Task AddingAStationReadsItsSerialReferenceVersionAndMacOverTheLink()
        {
            // Serial and reference are given explicitly so that the values read back over the link
            // can be matched.
            var station = NewStation(new Version(1, 1, 44), serial: 10458, reference: 59012);
            var entity = Entity(station);

            await _stations.GetCommissionningStationInfo(entity);

            Assert.Equal(10458u, entity.NumeroSerie);
            // The reference 59012 is read back as this enum member.
            Assert.Equal(ReferenceBorne.M74_231_poste, entity.ReferenceBorne);
            // Version 1.1.44 comes back with every part padded to two digits.
            Assert.Equal("01.01.44", entity.VersionLogicielle.ToString());
            // Neither the hardware version nor the traceability number is passed to NewStation, so
            // both are the station's own values.
            Assert.Equal("01.02.00", entity.VersionMaterielle.ToString());
            Assert.Equal("18W07", entity.NumeroTracabilite.ToString());
            Assert.Equal(Address(station), entity.DeviceAddress);
            // For the address D4:CA:6E:AA:00:0A, for example, the expected bytes are the ASCII of
            // "HWD4CA6EAA000A".
            Assert.Equal(Encoding.ASCII.GetBytes("HW" + station.Address.Replace(":", "")), entity.HardwareId);

            // Firmware older than 1.1.32 has no provisioning registers: the app refuses to commission it.
            var older = Entity(NewStation(new Version(1, 0, 8)));
            await Assert.ThrowsAsync<BluetoothCommandNotSupportedException>(() => _stations.GetCommissionningStationInfo(older));
            // The software version is already filled in when the exception arrives, so the version
            // is read before the check that refuses it.
            Assert.Equal("01.00.08", older.VersionLogicielle.ToString());
        }

        [Fact]
        public async Task CommissioningWritesTheProvisioningRegisters()
        {
            var station = NewStation(new Version(1, 1, 44));
            var entity = await _stations.GetCommissionningStationInfo(Entity(station));
            // The key bytes are 0, 7, 14 … 217 (31 × 7 still fits in a byte), which gives a
            // 44-character Base64 key, long enough to need several 20-byte writes.
            string deviceId = Guid.NewGuid().ToString(), primaryKey = Convert.ToBase64String(new byte[32].Select((_, i) => (byte)(i * 7)).ToArray());

            // True while the station holds no commissioning, so the call is allowed to go ahead.
            Assert.True(await _stations.CheckCommissionDevice(entity));
            await _stations.CommissionDevice(entity, deviceId, "plant-42", primaryKey, "c2Vjb25kYXJ5LWtleQ==", "devices-hub.example");

            // Frames of 40 to 50 bytes went out in 20-byte writes and came back in 20-byte notifications.
            Assert.Equal(new[] { deviceId, "plant-42", primaryKey, "c2Vjb25kYXJ5LWtleQ==", "devices-hub.example" },
                new[] { ChargingStation.IdDevice, ChargingStation.IdPlant, ChargingStation.PrimaryKey, ChargingStation.SecondaryKey, ChargingStation.IotHubUrl }.Select(station.Text));
            // Now false, and a second commissioning is refused with its own exception instead of
            // overwriting the registers.
            Assert.False(await _stations.CheckCommissionDevice(entity));
            await Assert.ThrowsAsync<BluetoothCommissionningAlreadyExists>(() =>
                _stations.CommissionDevice(entity, Guid.NewGuid().ToString(), "plant-43", primaryKey, "x", "devices-hub.example"));
        }

        [Fact]
        public async Task HomeReadsTheStateAndItsActionsChangeTheStation()
        {
            var station = NewStation(new Version(1, 1, 44));
            // GetBluetoothStationInfo fills the Home state on the entity it returns.
            var entity = await _stations.GetBluetoothStationInfo(Entity(station));

            Assert.Equal(EtatBorne.Actif, entity.EtatBorne);
            Assert.Equal(ChargeStatus.BrancheEnAttente_StartStop, entity.ChargeStatus);
            Assert.Equal(ModeCharge.Permanent, entity.ModeCharge);
            // The four charging currents the station offers; 16 A is the one assigned, as the next
            // line checks.
            Assert.Equal(new byte[] { 8, 10, 13, 16 }, entity.CourantCharge);
            Assert.Equal(16, entity.CourantAssigne);
            // A new station has no planning stored.
            Assert.Null(entity.Planning);
            Assert.Equal(3.1, entity.RapportDerniereCharge.HP_Consommation);

            await _stations.TurnOffStation(entity);
            // Each action is checked on the station's register right after the call, not through a
            // new read by the app.
            Assert.Equal(new byte[] { 0 }, station[ChargingStation.EtatBorne]);
            await _stations.TurnOnStation(entity);
            await _stations.StartChargingStation(entity);
            Assert.Equal(new byte[] { 0x04 }, station[ChargingStation.EtatCharge]);
            await _stations.StopChargingStation(entity);
            Assert.Equal(new byte[] { 0 }, station[ChargingStation.Charge]);
            await _stations.SetChargingMode(entity, ModeCharge.Planned);
            // Starts Monday and Thursday at hour 22 and ends at hour 6, at 13 A.
            var planning = new BornePlanning { JoursDebut = new[] { JoursSemaine.Lundi, JoursSemaine.Jeudi }, HeureDebut = 22, QuartHeureDebut = 2, HeureFin = 6, Intensite = 13 };
            await _stations.SetPlanning(entity, planning);
            // The provider returns the current the station now holds.
            Assert.Equal(10, await _provider.SetCourantBorne(entity, 10));

            // A fresh read over the link, so every value checked below comes from the station.
            entity = await _stations.GetBluetoothStationInfo(entity);
            // Turned on again and then stopped, the station is back to active and
            // plugged-in-waiting; only the mode and the current changed.
            Assert.Equal((EtatBorne.Actif, ChargeStatus.BrancheEnAttente_StartStop, ModeCharge.Planned, (byte)10),
                (entity.EtatBorne, entity.ChargeStatus, entity.ModeCharge, entity.CourantAssigne));
            // The end hour 6 comes before the start hour 22, so each end day is the day after its
            // start day: Monday gives Tuesday and Thursday gives Friday.
            Assert.Equal(new[] { JoursSemaine.Mardi, JoursSemaine.Vendredi }, entity.Planning.JoursFin);
            Assert.Equal("22:2-6 13A", $"{entity.Planning.HeureDebut}:{entity.Planning.QuartHeureDebut}-{entity.Planning.HeureFin} {entity.Planning.Intensite}A");
        }

        /// <summary>About 10 s: the provider waits _waitAfterReset after the station's answer.</summary>
        [Fact]
        public async Task ResetIsAnsweredAndClearsAResettableError()
        {
            var station = NewStation(new Version(1, 1, 44));
            // Puts the station into an error state before the reset, so the test can see the reset
            // clear it.
            station[ChargingStation.EtatCharge] = new byte[] { 0x10 };
            station[ChargingStation.ErreurCodification] = new byte[] { 0x0A };

            // True means the station answered the reset; the call returns only after the
            // provider's wait.
            Assert.True(await _stations.ResetBorne(Entity(station)));

            // Exactly one reset reached the station.
            Assert.Equal(1, station.Resets);
            Assert.Equal(new byte[] { 0 }, station[ChargingStation.EtatCharge]);
            Assert.Equal(new byte[] { 0 }, station[ChargingStation.ErreurCodification]);
        }

        /// <summary>About 10 s: the provider waits _waitAfterReset after the station's answer.</summary>
        [Fact]
        public async Task RemovingAStationDecommissionsItThenDisconnects()
        {
            var station = NewStation(new Version(1, 1, 44));
            var entity = await _stations.GetCommissionningStationInfo(Entity(station));
            // Needed for the lookup in the saved list below, which matches on DeviceId.
            entity.DeviceId = Guid.NewGuid().ToString();
            await _stations.CommissionDevice(entity, entity.DeviceId, "plant-42", "pk", "sk", "devices-hub.example");
            // Saves the station as the app does after commissioning, so the removal works on what
            // was stored.
            _stations.AddStationEntityToDataProvider(entity);

            // What MyStationsPageModel does with the saved station.
            var saved = _stations.GetSavedStationEntities().First(s => s.DeviceId == entity.DeviceId);
            // Decommissioning comes first, while the station is still linked; the removal follows.
            await _stations.DecommissionDevice(saved);
            _stations.RemoveStationEntityFromDataProvider(saved, true);

            Assert.False(station.IsCommissioned);
            Assert.False(station.IsConnected);
            Assert.DoesNotContain(_stations.GetSavedStationEntities(), s => s.DeviceId == entity.DeviceId);
            // The station is free again and could be commissioned anew.
            Assert.True(await _stations.CheckCommissionDevice(entity));
        }

        [Fact]
        public async Task FirmwareUpdateFromTheEmbeddedImageRunsToTheEnd()
        {
            var station = NewStation(new Version(1, 0, 8));
            // Uses GetBluetoothStationInfo rather than the commissioning read, because the
            // commissioning read refuses firmware older than 1.1.32.
            var entity = await _stations.GetBluetoothStationInfo(Entity(station));
            var progress = new List<float>();

            // progress.Add collects each progress value the update reports.
            Assert.True(await _stations.UpdateStationFirmware(entity, progress.Add));

            // V01.01.44.hex fills 8 pages of 256 bytes; each was acknowledged in sequence, then the end page and the leave command.
            Assert.Equal(8, station.PagesWritten);
            // Each value is the whole percentage of pages written before a page: 1 × 100 / 8 =
            // 12.5 shows as 12 and 3 × 100 / 8 = 37.5 as 37, and no 100 is reported.
            Assert.Equal(new float[] { 0, 12, 25, 37, 50, 62, 75, 87 }, progress);
            // The station has left its bootloader and reports the new firmware, also when asked
            // over the link.
            Assert.False(station.InBootloader);
            Assert.Equal(new Version(1, 1, 44), station.Firmware);
            Assert.Equal("01.01.44", (await _provider.GetNumeroVersionBorne(entity)).ToString());
        }

        [Fact]
        public async Task WithBluetoothOffCommandsRaiseNotActivatedUntilItIsTurnedOn()
        {
            var station = NewStation(new Version(1, 1, 44));
            var entity = Entity(station);
            // The finally turns the adapter back on even when an assertion fails, because every
            // later test uses the same adapter.
            try
            {
                _provider.TurnBluetoothOnOff(false);

                Assert.False(_provider.IsBluetoothActivated());
                // While the adapter is off, commands fail with this exception.
                await Assert.ThrowsAsync<BluetoothNotActivatedException>(() => _provider.GetNumeroVersionBorne(entity));
                // The scan itself raises nothing; it simply lists no station.
                await _stations.ScanNearStations(TimeSpan.FromMilliseconds(300));
                Assert.DoesNotContain(station.Name, _stations.NearStationsList.Select(e => e.DeviceName));
            }
            finally
            {
                _provider.TurnBluetoothOnOff(true);
            }

            Assert.True(_provider.IsBluetoothActivated()); // waits while the adapter is turning on
            // The same command works again once the adapter is back on.
            Assert.Equal("01.01.44", (await _provider.GetNumeroVersionBorne(entity)).ToString());
        }

        [Fact]
        public async Task CustomCommandWhoseCrcIsBelow0x100GoesOutWithTwoCrcBytes()
        {
            var station = NewStation(new Version(1, 1, 44));

            // Write NomWifi "Hu": 01 05 25 48 75 FF has the CRC 0x0020.
            var reply = await _stations.SendSampleCommand(Entity(station), "0105254875");

            // The reply is the command, the FF byte and the CRC as four hex digits: 0x20 goes out
            // as 0020, two bytes even though it is below 0x100.
            Assert.Equal("0105254875FF0020", reply);
            // The write really changed the station's NomWifi register.
            Assert.Equal("Hu", station.Text(ChargingStation.NomWifi));
        }
    }
}
