/*
 * Station-level Bluetooth operations built on top of raw byte exchange. Every query or setting
 * takes the target StationEntity and returns a Task with a typed result, such as ReferenceBorne,
 * ErreurCodification or EtatBorne. Set methods that return a value return the same type they set;
 * for example, SetStatusBorne returns an EtatBorne. Firmware update reports its progress as an
 * offset and a total through OnBluetoothFirmwareUpdateProgress.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Landalin.Calberix.GreenUp.Domain;
using Landalin.Calberix.GreenUp.Domain.Enums;

namespace Landalin.Calberix.GreenUp.Providers.Contracts
{
    public interface IBluetoothProvider
    {
        event BluetoothFirmwareUpdateProgressEventHandler OnBluetoothFirmwareUpdateProgress;

        IDictionary<string, string> LastIosIdentifier { get; }

        /// <summary>
        /// Each station found is passed to the callback. The delay defaults to 10000, a plain int
        /// whose unit the signature does not state.
        /// </summary>
        Task StartScanBluetooth(Action<StationEntity> bluetoothDeviceFoundAction, int delay = 10000);

        void StopScanBluetooth();

        /// <summary>
        /// Sends a text command and resolves to the raw reply bytes. addEndOfTrame defaults to
        /// true; pass false to send the string without the end-of-frame addition.
        /// </summary>
        Task<byte[]> SendCustomCommand(StationEntity stationEntity, string command, bool addEndOfTrame = true);

        Task<uint> GetNumeroSerieBorne(StationEntity stationEntity);

        Task<ReferenceBorne> GetReferenceBorne(StationEntity stationEntity);

        Task<NumeroTracabilite> GetTracabilityBorne(StationEntity stationEntity);

        Task<BorneFirmwareVersion> GetNumeroVersionBorne(StationEntity stationEntity);

        Task<BorneHardwareVersion> GetNumeroVersionMaterielleBorne(StationEntity stationEntity);

        Task<bool> GetKitComStatusBorne(StationEntity stationEntity);

        Task<AutomationModeCapacities> GetNumeroAutomationCapacity(StationEntity stationEntity);

        /// <summary>
        /// firmwareVersion is optional and defaults to null. The Task resolves to a bool, and
        /// progress is reported through OnBluetoothFirmwareUpdateProgress.
        /// </summary>
        Task<bool> UpdateFirmwareBorne(StationEntity stationEntity, BorneFirmwareVersion firmwareVersion = null);

        Task<ChargeStatus> GetStatusChargeBorne(StationEntity stationEntity);

        Task<ErreurCodification> GetErrorCodificationBorne(StationEntity stationEntity);

        Task<RapportCharge> GetLastChargeReport(StationEntity stationEntity);

        Task<EtatBorne> GetStatusBorne(StationEntity stationEntity);

        Task<bool> GetLancerChargeBorne(StationEntity stationEntity);

        /// <summary>
        /// Resolves to a list of bytes rather than a single value, while SetCourantBorne takes and
        /// returns a single byte.
        /// </summary>
        Task<List<byte>> GetChargingCourantBorne(StationEntity stationEntity);

        Task<ModeCharge> GetChargingModeBorne(StationEntity stationEntity);

        Task<BornePlanning> GetPlanning(StationEntity stationEntity);

        Task<string> GetWifiNameBorne(StationEntity stationEntity);

        Task<string> GetWifiKeyBorne(StationEntity stationEntity);

        Task<byte[]> GetMacAdresse(StationEntity stationEntity);

        Task<byte[]> GetHardwareId(StationEntity stationEntity);

        Task<ChargingPointSide> GetChargingPointSide(StationEntity stationEntity);

        /// <summary>
        /// The four Check methods match by name with SetPrimaryKey, SetPlantId, SetDeviceId and
        /// SetSecondaryKey, and each resolves to a bool.
        /// </summary>
        Task<bool> CheckPrimaryKey(StationEntity stationEntity);

        Task<bool> CheckPlantId(StationEntity stationEntity);

        Task<bool> CheckDeviceId(StationEntity stationEntity);

        Task<bool> CheckSecondaryKey(StationEntity stationEntity);

        Task SetNameBorne(StationEntity stationEntity, string newName);

        Task SetPlantId(StationEntity stationEntity, string newId);

        Task SetDeviceId(StationEntity stationEntity, string newId);

        Task SetPrimaryKey(StationEntity stationEntity, string newId);

        Task SetSecondaryKey(StationEntity stationEntity, string newId);

        Task SetIotHubUrl(StationEntity stationEntity, string url);

        Task<EtatBorne> SetStatusBorne(StationEntity stationEntity, EtatBorne newEtat);

        Task<byte> SetCourantBorne(StationEntity stationEntity, byte newCourant);

        Task<ModeCharge> SetChargingModeBorne(StationEntity stationEntity, ModeCharge newModeCharge);

        Task<bool> SetCharge(StationEntity stationEntity, bool newChargeValue);

        Task<bool> SetDerogationCharge(StationEntity stationEntity, bool newDerogationChargeValue);

        Task<KitCom> SetNetworkUsed(StationEntity stationEntity, KitCom networkToUse);

        Task SetWifiSsid(StationEntity stationEntity, string newWifiSsid);

        Task SetWifiKey(StationEntity stationEntity, string newWifiKey);

        Task<BornePlanning> SetPlanningBorne(StationEntity stationEntity, BornePlanning planning);

        /// <summary>
        /// ResetBorne, PingBorne and DecommissionnerBorne are the only members with a useQueue
        /// flag, and it is true by default.
        /// </summary>
        Task<bool> ResetBorne(StationEntity stationEntity, bool useQueue = true);

        Task<PingValue> PingBorne(StationEntity stationEntity, bool useQueue = true);

        Task DecommissionnerBorne(StationEntity stationEntity, bool useQueue = true);

        void TurnBluetoothOnOff(bool b);

        bool IsBLESupported();

        bool IsBluetoothActivated();

        /// <summary>
        /// Synchronous, unlike the station calls above, and returns a bool.
        /// </summary>
        bool DisconnectDeviceIfConnected(StationEntity stationEntity);
    }
}
