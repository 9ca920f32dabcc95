/*
 * Declares the contract for a service that handles charging stations. It covers scanning for
 * nearby stations, keeping a saved list of stations, reading and clearing a device cache,
 * commissioning and decommissioning, firmware updates and sending commands to a station. Almost
 * every operation takes the StationEntity it acts on, and the device-level operations return
 * tasks.
 */
using System;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using Landalin.Calberix.GreenUp.Domain;
using Landalin.Calberix.GreenUp.Domain.Enums;
using MvvmHelpers;

namespace Landalin.Calberix.GreenUp.Services.Contracts
{
    public interface IStationService
    {
        /// <summary>
        /// The property is get-only, and ObservableCollection raises change notifications when
        /// items are added or removed, so a bound view can follow the list without the property
        /// being reassigned.
        /// </summary>
        ObservableCollection<StationEntity> NearStationsList { get; }

        StationEntity GetCurrentStation();
        ObservableRangeCollection<StationEntity> GetSavedStationEntities();
        bool AddStationEntityToDataProvider(StationEntity station);
        /// <summary>
        /// tryDisconnect is false when a caller omits it.
        /// </summary>
        bool RemoveStationEntityFromDataProvider(StationEntity station, bool tryDisconnect = false);

        void SetCurrentBluetoothDeviceFromCache(StationEntity currentStationEntity);

        void ResetCache();
        void CleanCache();

        Task ScanNearStations(TimeSpan scanDuration);
        void StopScanNearStations();
        Task CommissionDevice(StationEntity stationEntity, string deviceId, string plantId, string primaryKey, string secondaryKey, string iotHubUrl);
        Task DecommissionDevice(StationEntity stationEntity);
        /// <summary>
        /// Progress reaches the caller as a float through the callback. forcedFirmwareVersion is
        /// null when omitted, and the bool result is the outcome of the update.
        /// </summary>
        Task <bool> UpdateStationFirmware(StationEntity stationEntity, Action<float> onProgressChangedCallback, BorneFirmwareVersion forcedFirmwareVersion = null);

        Task<StationEntity> GetBluetoothStationInfo(StationEntity stationEntity);
        Task<StationEntity> GetCommissionningStationInfo(StationEntity stationEntity);

        /// <summary>
        /// overrideCommandsWithEndOfTrame is true when a caller omits it, and the reply arrives as
        /// a string.
        /// </summary>
        Task<string> SendSampleCommand(StationEntity stationEntity, string command, bool overrideCommandsWithEndOfTrame = true);

        bool IsBLESupported();


        Task TurnOnStation(StationEntity stationEntity);
        Task TurnOffStation(StationEntity stationEntity);
        Task StartChargingStation(StationEntity stationEntity);
        Task StopChargingStation(StationEntity stationEntity);
        Task SetChargingMode(StationEntity stationEntity, ModeCharge chargeMode);
        Task SetPlanning(StationEntity stationEntity, BornePlanning planning);
        Task SetCourantChargeAssigne(StationEntity stationEntity, byte courantAssigne);
        Task<bool> ResetBorne(StationEntity stationEntity);

        Task<bool> CheckCommissionDevice(StationEntity stationEntity);
        bool DisconnectDeviceIfConnected(StationEntity stationEntity);
        void UpdateStationInList(StationEntity currentStation);
    }
}
