/*
 * Tracks charging stations and talks to them over Bluetooth, using one provider for radio commands
 * and another for a stored station list and current station. Any edit to the saved list works on a
 * fresh collection built from the stored one, then writes it back to the data provider, first
 * assigning an empty collection. Scanning sends each found device through a callback that filters
 * it by environment and name before adding it to NearStationsList. Station reads go through
 * RequestCommand, which turns an unsupported-command exception into a default value unless told to
 * rethrow. Commissioning, firmware update and the simple commands mostly await one or more
 * provider calls in a fixed order.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Landalin.Calberix.GreenUp.Domain;
using Landalin.Calberix.GreenUp.Domain.BluetoothCommand.Base;
using Landalin.Calberix.GreenUp.Domain.Enums;
using Landalin.Calberix.GreenUp.Domain.Exceptions.Bluetooth;
using Landalin.Calberix.GreenUp.Helpers;
using Landalin.Calberix.GreenUp.Providers;
using Landalin.Calberix.GreenUp.Providers.Contracts;
using Landalin.Calberix.GreenUp.Services.Contracts;
using MvvmHelpers;
using Environment = Landalin.Calberix.GreenUp.Core.Environment;

namespace Landalin.Calberix.GreenUp.Services
{
    public class StationService : IStationService
    {
        readonly IBluetoothProvider _bluetoothProvider;
        readonly IDataProvider _dataProvider;
        readonly IEliotProvider _eliotProvider;

        /// <summary>
        /// Anchored pattern: six digits, a dash, six digits, then any number of "-Right" or "-Left"
        /// suffixes. "123456-654321" and "123456-654321-Left" match, and so does
        /// "123456-654321-Left-Right" because of the trailing star; "12345-654321" does not.
        /// </summary>
        public const string StationNameRegexString = @"^([0-9]{6})-([0-9]{6})(-(Right|Left))*$";
        /// <summary>
        /// Built once per service instance from the constant above, and used only when filtering
        /// scan results.
        /// </summary>
        readonly Regex StationNameRegex = new Regex(StationNameRegexString);

        /// <summary>
        /// The near-station list starts empty and is the same instance for the life of the service,
        /// so bindings to it keep seeing later additions.
        /// </summary>
        public StationService(IBluetoothProvider bluetoothProvider, IDataProvider dataProvider)
        {
            _bluetoothProvider = bluetoothProvider;
            _dataProvider = dataProvider;
            NearStationsList = new ObservableCollection<StationEntity>();
        }

        public event BluetoothLoadingChangedEventHandler OnBluetoothLoadingChanged;
        public event EliotLoadingChangedEventHandler OnEliotLoadingChanged;

        /// <summary>
        /// Only TryAddDeviceToStationList adds to this collection, and nothing in this class
        /// removes entries, so devices found in earlier scans stay listed.
        /// </summary>
        public ObservableCollection<StationEntity> NearStationsList { get; private set; }

        #region Cache

        public StationEntity GetCurrentStation()
        {
            return _dataProvider.CurrentStation;
        }

        /// <summary>
        /// Appends without checking for duplicates, so adding the same station twice stores it
        /// twice. The provider's StationList setter runs twice, once with an empty collection and
        /// once with the new list. Always returns true.
        /// </summary>
        public bool AddStationEntityToDataProvider(StationEntity station)
        {
            var list = GetSavedStationEntities();
            list.Add(station);
            _dataProvider.StationList = new ObservableRangeCollection<StationEntity>();
            _dataProvider.StationList = list;
            return true;
        }

        /// <summary>
        /// Removes only the first entry equal to station, then rebuilds the stored list by
        /// re-adding the rest one by one. For a saved [A, B, C] with B removed, the stored list
        /// goes [] then [A] then [A, C]. Always returns true, even when nothing matched.
        /// </summary>
        public bool RemoveStationEntityFromDataProvider(StationEntity station, bool tryDisconnect = false)
        {
            // Save station list in memory
            var list = GetSavedStationEntities();

            // EmptyCache
            _dataProvider.StationList = new ObservableRangeCollection<StationEntity>();

            // The null-conditional skips null entries in the saved list instead of throwing on
            // them.
            var stationToRemove = list.FirstOrDefault(s => s?.Equals(station) == true);
            if (stationToRemove != null)
                list.Remove(stationToRemove);

            // Each call reads the stored list back and appends to it, which works only because the
            // stored list was emptied above. With n remaining entries, the setter is called 2n
            // times.
            foreach (var e in list)
            {
                AddStationEntityToDataProvider(e);
            }

            // The static Equals also covers a null CurrentStation, so clearing happens only when
            // the removed station was current.
            if (Equals(_dataProvider.CurrentStation, station))
                _dataProvider.CurrentStation = null;

            if (tryDisconnect)
                _bluetoothProvider.DisconnectDeviceIfConnected(station);
            return true;
        }

        /// <summary>
        /// Returns a new collection built from the stored one, so callers can edit it without
        /// touching the provider until they assign it back. A null stored list gives an empty
        /// collection.
        /// </summary>
        public ObservableRangeCollection<StationEntity> GetSavedStationEntities()
        {
            var list = _dataProvider.StationList;
            return new ObservableRangeCollection<StationEntity>(list ?? new List<StationEntity>());
        }

        public void SetCurrentBluetoothDeviceFromCache(StationEntity currentStationEntity)
        {
            _dataProvider.CurrentStation = currentStationEntity;
        }

        public void ResetCache()
        {
            _dataProvider.StationList = new ObservableRangeCollection<StationEntity>();
            _dataProvider.CurrentStation = null;
        }

        /// <summary>
        /// Needs a non-null CurrentStation, because its DeviceId is read first. The list is written
        /// back with the same contents, and the current station is then set to the list entry with
        /// the same DeviceId, or null if none has it.
        /// </summary>
        public void CleanCache()
        {
            var stationId = _dataProvider.CurrentStation.DeviceId;
            _dataProvider.CurrentStation = null;
            var lastList = new ObservableRangeCollection<StationEntity>();
            lastList.AddRange(GetSavedStationEntities());
            _dataProvider.StationList = new ObservableRangeCollection<StationEntity>();
            _dataProvider.StationList = lastList;
            _dataProvider.CurrentStation =
                _dataProvider.StationList.FirstOrDefault(s => s.DeviceId == stationId);
        }

        /// <summary>
        /// The station ends up last in the list: updating B in [A, B, C] gives [A, C, B], and a
        /// station that was not saved is simply appended. The current station is saved first
        /// because removal can clear it, and the same object is restored afterwards.
        /// </summary>
        public void UpdateStationInList(StationEntity station)
        {
            var currentDevice = _dataProvider.CurrentStation;

            RemoveStationEntityFromDataProvider(station);

            AddStationEntityToDataProvider(station);

            _dataProvider.CurrentStation = currentDevice;
        }

        #endregion

        #region Scan

        /// <summary>
        /// The duration is truncated to whole milliseconds, so 2.5 seconds becomes 2500. Each
        /// device the provider reports goes to TryAddDeviceToStationList.
        /// </summary>
        public async Task ScanNearStations(TimeSpan scanDuration)
        {
            await _bluetoothProvider.StartScanBluetooth(TryAddDeviceToStationList, (int)scanDuration.TotalMilliseconds);
        }

        #endregion

        #region Configuration

        public void StopScanNearStations()
        {
            _bluetoothProvider.StopScanBluetooth();
        }

        /// <summary>
        /// The five writes run one after another. If one throws, the later values are not sent and
        /// the earlier ones remain written to the device.
        /// </summary>
        public async Task CommissionDevice(StationEntity stationEntity, string deviceId, string plantId, string primaryKey, string secondaryKey, string iotHubUrl)
        {
            await _bluetoothProvider.SetDeviceId(stationEntity, deviceId);
            await _bluetoothProvider.SetPlantId(stationEntity, plantId);
            await _bluetoothProvider.SetPrimaryKey(stationEntity, primaryKey);
            await _bluetoothProvider.SetSecondaryKey(stationEntity, secondaryKey);
            await _bluetoothProvider.SetIotHubUrl(stationEntity, iotHubUrl);
        }

        public async Task DecommissionDevice(StationEntity stationEntity)
        {
            await _bluetoothProvider.DecommissionnerBorne(stationEntity, true);
        }

        /// <summary>
        /// Fills the given entity in place and returns it. Unsupported reads leave the default
        /// value (null, false or zero) rather than failing, but any other exception stops the
        /// sequence and leaves the entity partly updated. The result is also passed to
        /// CacheHelper.UpdateStation.
        /// </summary>
        public async Task<StationEntity> GetBluetoothStationInfo(StationEntity stationEntity)
        {
            stationEntity.VersionLogicielle = await RequestCommand(_bluetoothProvider.GetNumeroVersionBorne, stationEntity);
            stationEntity.VersionMaterielle = await RequestCommand(_bluetoothProvider.GetNumeroVersionMaterielleBorne, stationEntity);
            stationEntity.NumeroSerie = await RequestCommand(_bluetoothProvider.GetNumeroSerieBorne, stationEntity);
            stationEntity.ReferenceBorne = await RequestCommand(_bluetoothProvider.GetReferenceBorne, stationEntity);
            stationEntity.NumeroTracabilite = await RequestCommand(_bluetoothProvider.GetTracabilityBorne, stationEntity);
            stationEntity.ChargeStatus = await RequestCommand(_bluetoothProvider.GetStatusChargeBorne, stationEntity);
            stationEntity.EtatBorne = await RequestCommand(_bluetoothProvider.GetStatusBorne, stationEntity);
            stationEntity.PresenceKitCom = await RequestCommand(_bluetoothProvider.GetKitComStatusBorne, stationEntity);
            stationEntity.LancerCharge = await RequestCommand(_bluetoothProvider.GetLancerChargeBorne, stationEntity);
            stationEntity.AutomationCapacity = await RequestCommand(_bluetoothProvider.GetNumeroAutomationCapacity, stationEntity);
            stationEntity.ErrorCodification = await RequestCommand(_bluetoothProvider.GetErrorCodificationBorne, stationEntity);
            stationEntity.ModeCharge = await RequestCommand(_bluetoothProvider.GetChargingModeBorne, stationEntity);
            stationEntity.RapportDerniereCharge = await RequestCommand(_bluetoothProvider.GetLastChargeReport, stationEntity);
            stationEntity.DeviceAddress = await RequestCommand(_bluetoothProvider.GetMacAdresse, stationEntity);
            stationEntity.HardwareId = await RequestCommand(_bluetoothProvider.GetHardwareId, stationEntity);
            var courant = await RequestCommand(_bluetoothProvider.GetChargingCourantBorne, stationEntity);
            // The last value of the reply is the assigned current and all earlier values are the
            // charge currents. [16, 16, 10, 32] gives CourantCharge [16, 16, 10] and
            // CourantAssigne 32. A one-element reply gives an empty CourantCharge.
            if (courant != null && courant.Any())
            {
                stationEntity.CourantCharge = courant.GetRange(0, courant.Count - 1);
                stationEntity.CourantAssigne = courant.Last();
            }
            stationEntity.Planning = await RequestCommand(_bluetoothProvider.GetPlanning, stationEntity);

            // Only the first identifier pair is used, and only if its key is not already present,
            // so an existing value is never overwritten.
            var iosIdentifiers = _bluetoothProvider.LastIosIdentifier?.ToList();
            if (iosIdentifiers != null && iosIdentifiers.Any())
            {
                if (!stationEntity.PlatformiOsDeviceIdentifiers.ContainsKey(iosIdentifiers[0].Key))
                    stationEntity.PlatformiOsDeviceIdentifiers.Add(iosIdentifiers[0].Key, iosIdentifiers[0].Value);
            }

            CacheHelper.UpdateStation(stationEntity);
            return stationEntity;
        }

        /// <summary>
        /// Every read here rethrows when unsupported, so one unsupported register aborts the whole
        /// call. Afterwards, missing support for any of the five commissioning registers also
        /// throws. A station in firmware-update mode is reported as the same not-supported
        /// exception, so callers handle one exception type.
        /// </summary>
        public async Task<StationEntity> GetCommissionningStationInfo(StationEntity stationEntity)
        {
            try
            {
                stationEntity.VersionLogicielle = await RequestCommand(_bluetoothProvider.GetNumeroVersionBorne, stationEntity, true);
                stationEntity.VersionMaterielle = await RequestCommand(_bluetoothProvider.GetNumeroVersionMaterielleBorne, stationEntity, true);
                stationEntity.ReferenceBorne = await RequestCommand(_bluetoothProvider.GetReferenceBorne, stationEntity, true);
                stationEntity.NumeroSerie = await RequestCommand(_bluetoothProvider.GetNumeroSerieBorne, stationEntity, true);
                stationEntity.NumeroTracabilite = await RequestCommand(_bluetoothProvider.GetTracabilityBorne, stationEntity, true);
                stationEntity.PresenceKitCom = await RequestCommand(_bluetoothProvider.GetKitComStatusBorne, stationEntity, true);
                stationEntity.AutomationCapacity = await RequestCommand(_bluetoothProvider.GetNumeroAutomationCapacity, stationEntity, true);
                stationEntity.DeviceAddress = await RequestCommand(_bluetoothProvider.GetMacAdresse, stationEntity, true);
                stationEntity.PointSide = await RequestCommand(_bluetoothProvider.GetChargingPointSide, stationEntity, true);
                stationEntity.HardwareId = await RequestCommand(_bluetoothProvider.GetHardwareId, stationEntity, true);

                if (!CodeRegistreExtensions.IsSupportedByStation(CodesRegistre.IdDevice, stationEntity) ||
                    !CodeRegistreExtensions.IsSupportedByStation(CodesRegistre.IdPlant, stationEntity) ||
                    !CodeRegistreExtensions.IsSupportedByStation(CodesRegistre.IotHubUrl, stationEntity) ||
                    !CodeRegistreExtensions.IsSupportedByStation(CodesRegistre.PrimaryKey, stationEntity) ||
                    !CodeRegistreExtensions.IsSupportedByStation(CodesRegistre.SecondaryKey, stationEntity))
                    throw new BluetoothCommandNotSupportedException();

                var iosIdentifiers = _bluetoothProvider.LastIosIdentifier?.ToList();
                if (iosIdentifiers != null && iosIdentifiers.Any())
                {
                    if (!stationEntity.PlatformiOsDeviceIdentifiers.ContainsKey(iosIdentifiers[0].Key))
                        stationEntity.PlatformiOsDeviceIdentifiers.Add(iosIdentifiers[0].Key, iosIdentifiers[0].Value);
                }
            }
            catch (BluetoothBornInUpdateFirmwareMode)
            {
                throw new BluetoothCommandNotSupportedException();
            }

            return stationEntity;
        }

        #endregion

        #region Firmwaremanagement

        public async Task<bool> UpdateStationFirmware(StationEntity stationEntity, Action<float> onProgressChangedCallback, BorneFirmwareVersion forcedVersion = null)
        {
            // Progress is a percentage, for example 512 of 2048 bytes gives 25. The handler is
            // removed when this update ends, so a later update reports only to its own callback.
            BluetoothFirmwareUpdateProgressEventHandler onProgress = (sender, offset, totalToWrite) => onProgressChangedCallback((float)(100 * offset / totalToWrite));
            _bluetoothProvider.OnBluetoothFirmwareUpdateProgress += onProgress;

            try
            {
                // The finally block removes the handler whether the update returns, fails or
                // throws.
                return await _bluetoothProvider.UpdateFirmwareBorne(stationEntity, forcedVersion);
            }
            finally
            {
                _bluetoothProvider.OnBluetoothFirmwareUpdateProgress -= onProgress;
            }
        }

        /// <summary>
        /// The provider returns the device's raw response bytes, and this method turns them into a
        /// hexadecimal string.
        /// </summary>
        public async Task<string> SendSampleCommand(StationEntity stationEntity, string command, bool overrideCommandsWithEndOfTrame = true)
        {
            var result = await _bluetoothProvider.SendCustomCommand(stationEntity, command, overrideCommandsWithEndOfTrame);
            return HexadecimalHelper.ToHexString(result);
        }

        #endregion Firmwaremanagement

        public bool IsBLESupported()
        {
            return _bluetoothProvider.IsBLESupported();
        }

        #region Commands

        public async Task TurnOnStation(StationEntity stationEntity)
        {
            await _bluetoothProvider.SetStatusBorne(stationEntity, EtatBorne.Actif);
        }

        public async Task TurnOffStation(StationEntity stationEntity)
        {
            await _bluetoothProvider.SetStatusBorne(stationEntity, EtatBorne.Inactif);
        }

        public async Task StartChargingStation(StationEntity stationEntity)
        {
            await _bluetoothProvider.SetCharge(stationEntity, true);
        }

        public async Task StopChargingStation(StationEntity stationEntity)
        {
            await _bluetoothProvider.SetCharge(stationEntity, false);
        }

        public async Task SetChargingMode(StationEntity stationEntity, ModeCharge chargeMode)
        {
            await _bluetoothProvider.SetChargingModeBorne(stationEntity, chargeMode);
        }

        public async Task SetPlanning(StationEntity stationEntity, BornePlanning planning)
        {
            await _bluetoothProvider.SetPlanningBorne(stationEntity, planning);
        }

        public async Task SetCourantChargeAssigne(StationEntity stationEntity, byte courantAssigne)
        {
            await _bluetoothProvider.SetCourantBorne(stationEntity, courantAssigne);
        }

        public async Task<bool> ResetBorne(StationEntity stationEntity)
        {
            return await _bluetoothProvider.ResetBorne(stationEntity, true);
        }

        /// <summary>
        /// The &amp;&amp; chain stops at the first false, so later checks are not sent. An
        /// unsupported check returns the default false, which makes the whole result false.
        /// </summary>
        public async Task<bool> CheckCommissionDevice(StationEntity stationEntity)
        {
            return await RequestCommand(_bluetoothProvider.CheckPrimaryKey, stationEntity) &&
                    await RequestCommand(_bluetoothProvider.CheckPlantId, stationEntity) &&
                    await RequestCommand(_bluetoothProvider.CheckDeviceId, stationEntity) &&
                    await RequestCommand(_bluetoothProvider.CheckSecondaryKey, stationEntity);
        }

        #endregion Commands

        #region Private Method

        /// <summary>
        /// Forwards directly to the provider and returns its result unchanged.
        /// </summary>
        public bool DisconnectDeviceIfConnected(StationEntity stationEntity)
        {
            return _bluetoothProvider.DisconnectDeviceIfConnected(stationEntity);
        }

        /// <summary>
        /// In mock Bluetooth mode, or in any environment other than production and pre-production,
        /// every device is accepted. Otherwise the name must match the station pattern, and a null
        /// name is tested as empty and rejected. Contains relies on StationEntity equality to skip
        /// duplicates.
        /// </summary>
        private void TryAddDeviceToStationList(StationEntity device)
        {
            if (App.MockBluetooth || (AppSettingsProvider.Environment != Environment.CalberixProduction && AppSettingsProvider.Environment != Environment.CalberixPreProd) || StationNameRegex.IsMatch(device.DeviceName ?? string.Empty))
            {
                if (!NearStationsList.Contains(device))
                    NearStationsList.Add(device);
            }
        }

        /// <summary>
        /// Only BluetoothCommandNotSupportedException is caught. Other exceptions propagate to the
        /// caller.
        /// </summary>
        private async Task<T> RequestCommand<T>(Func<StationEntity, Task<T>> commandToSend, StationEntity stationEntity, bool throwIfNotSupported = false)
        {
            try
            {
                return await commandToSend(stationEntity);
            }
            catch (BluetoothCommandNotSupportedException)
            {
                // A bare throw keeps the original stack trace when the caller asked for strict
                // support.
                if (throwIfNotSupported)
                    throw;

                // default(T) is null for reference types, false for bool and zero for numbers,
                // which is what the info methods store for unsupported registers.
                return default(T);
            }
        }

        #endregion Private Method
    }
}
