/*
 * Holds a station's identity, status and settings as a bindable object: each settable property
 * stores its value and raises PropertyChanged only when the value differs, and the status setters
 * also raise the names of the read-only flags computed from them. The flags from IsCharging to
 * CanPowerOn are derived on every read from EtatBorne, ChargeStatus and ErrorCodification, so they
 * hold no state of their own. GetEliotSerialNumber composes a fixed-layout identifier from stored
 * fields, and Equals identifies a station by its DeviceAddress bytes, falling back to ScanningName
 * when either side lacks an address.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Landalin.Calberix.GreenUp.Annotations;
using Landalin.Calberix.GreenUp.Domain.Enums;
using Landalin.Calberix.GreenUp.Helpers;
using Landalin.Calberix.GreenUp.Services.Contracts;
using FreshMvvm;

namespace Landalin.Calberix.GreenUp.Domain
{
    public class StationEntity : System.ComponentModel.INotifyPropertyChanged
    {
        /// <summary>
        /// Both constants open the string built by GetEliotSerialNumber: OfferName gives its first
        /// 20 characters and GammeVersion the next 2. Because they are public consts, their values
        /// are copied into any assembly compiled against them, so changing one means rebuilding
        /// those assemblies.
        /// </summary>
        public const string OfferName = "0000Green-UP-Premium";
        public const string GammeVersion = "00";
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        private string _scanningName;
        private string _plantId;
        private string _deviceName;
        private string _deviceId;
        private byte[] _hardwareId;
        private byte[] _deviceAddress;
        private ChargingPointSide _pointSide;
        private Dictionary<string, string> _platformiOsDeviceIdentifiers;

        /// <summary>
        /// Starts the identifier map empty, so PlatformiOsDeviceIdentifiers reads as non-null until
        /// a caller assigns null through the setter.
        /// </summary>
        public StationEntity()
        {
            _platformiOsDeviceIdentifiers = new Dictionary<string, string>();
        }

        public string ScanningName
        {
            get { return _scanningName; }
            set
            {
                // Every setter follows this shape: it returns on an equal value so no event fires,
                // and otherwise stores the value first and then raises, so handlers read the new
                // value. The static string.Equals compares ordinally and counts two nulls as
                // equal.
                if (string.Equals(_scanningName, value))
                    return;
                _scanningName = value;
                OnPropertyChanged();
            }
        }

        public string PlantId
        {
            get { return _plantId; }
            set
            {
                if (string.Equals(_plantId, value))
                    return;
                _plantId = value;
                OnPropertyChanged();
            }
        }

        public string DeviceName
        {
            get { return _deviceName; }
            set
            {
                if (string.Equals(_deviceName, value))
                    return;
                _deviceName = value;
                OnPropertyChanged();
            }
        }

        public string DeviceId
        {
            get { return _deviceId; }
            set
            {
                if (string.Equals(_deviceId, value))
                    return;
                _deviceId = value;
                OnPropertyChanged();
            }
        }

        public byte[] HardwareId
        {
            get { return _hardwareId; }
            set
            {
                // Equals on two arrays compares references, so assigning a new array with the same
                // bytes still raises PropertyChanged, while changing bytes inside the current
                // array raises nothing. DeviceAddress behaves the same way.
                if (Equals(_hardwareId, value))
                    return;
                _hardwareId = value;
                OnPropertyChanged();
            }
        }

        public byte[] DeviceAddress
        {
            get { return _deviceAddress; }
            set
            {
                if (Equals(_deviceAddress, value))
                    return;
                _deviceAddress = value;
                OnPropertyChanged();
            }
        }

        public ChargingPointSide PointSide
        {
            get { return _pointSide; }
            set
            {
                if (_pointSide == value)
                    return;
                _pointSide = value;
                OnPropertyChanged();
            }
        }

        public Dictionary<string, string> PlatformiOsDeviceIdentifiers
        {
            get { return _platformiOsDeviceIdentifiers; }
            set
            {
                // Reference comparison again: adding or removing entries in the current dictionary
                // raises no event, and only assigning another instance does.
                if (Equals(_platformiOsDeviceIdentifiers, value))
                    return;
                _platformiOsDeviceIdentifiers = value;
                OnPropertyChanged();
            }
        }

        private uint _numeroSerie;

        /// <summary>
        /// Serial that GetEliotSerialNumber uses when the caller passes none.
        /// </summary>
        public uint NumeroSerie
        {
            get { return _numeroSerie; }
            set
            {
                if (_numeroSerie == value)
                    return;
                _numeroSerie = value;
                OnPropertyChanged();
            }
        }

        private string _eliotSerialNumber;

        public string EliotSerialNumber
        {
            get { return _eliotSerialNumber; }
            set
            {
                if (string.Equals(_eliotSerialNumber, value))
                    return;
                _eliotSerialNumber = value;
                OnPropertyChanged();
            }
        }

        private ReferenceBorne _referenceBorne;
        public ReferenceBorne ReferenceBorne
        {
            get { return _referenceBorne; }
            set
            {
                if (_referenceBorne == value)
                    return;
                _referenceBorne = value;
                OnPropertyChanged();
            }
        }

        private NumeroTracabilite _tracabiliteSerieNumber;
        public NumeroTracabilite NumeroTracabilite
        {
            get { return _tracabiliteSerieNumber; }
            set
            {
                if (Equals(_tracabiliteSerieNumber, value))
                    return;
                _tracabiliteSerieNumber = value;
                OnPropertyChanged();
            }
        }

        private BorneFirmwareVersion _borneFirmwareVersion;
        public BorneFirmwareVersion VersionLogicielle
        {
            get { return _borneFirmwareVersion; }
            set
            {
                if (_borneFirmwareVersion == value)
                    return;
                _borneFirmwareVersion = value;
                OnPropertyChanged();
            }
        }

        private BorneHardwareVersion _borneHardwareVersion;
        public BorneHardwareVersion VersionMaterielle
        {
            get { return _borneHardwareVersion; }
            set
            {
                if (Equals(_borneHardwareVersion, value))
                    return;
                _borneHardwareVersion = value;
                OnPropertyChanged();
            }
        }

        private bool _presenceKitCom;
        public bool PresenceKitCom
        {
            get { return _presenceKitCom; }
            set
            {
                if (_presenceKitCom == value)
                    return;
                _presenceKitCom = value;
                OnPropertyChanged();
            }
        }
        private AutomationModeCapacities _automationMode;
        public AutomationModeCapacities AutomationCapacity
        {
            get { return _automationMode; }
            set
            {
                if (_automationMode == value)
                    return;
                _automationMode = value;
                OnPropertyChanged();
            }
        }

        private string _associationCode;
        public string AssociationCode
        {
            get { return _associationCode; }
            set
            {
                if (string.Equals(_associationCode, value))
                    return;
                _associationCode = value;
                OnPropertyChanged();
            }
        }

        private bool _lancerCharge;
        public bool LancerCharge
        {
            get { return _lancerCharge; }
            set
            {
                if (_lancerCharge == value)
                    return;
                _lancerCharge = value;
                OnPropertyChanged();
            }
        }

        private bool _lancerChargeDiffere;
        public bool LancerChargeDiffere
        {
            get { return _lancerChargeDiffere; }
            set
            {
                if (_lancerChargeDiffere == value)
                    return;
                _lancerChargeDiffere = value;
                OnPropertyChanged();
            }
        }

        private ChargeStatus _etatPriseCharge;

        public ChargeStatus ChargeStatus
        {
            get { return _etatPriseCharge; }
            set
            {
                if (_etatPriseCharge == value)
                    return;
                _etatPriseCharge = value;
                // Raises every flag that reads ChargeStatus, then ChargeStatus itself;
                // ErrorUpdateFirmwareDetected is left out because it reads only ErrorCodification.
                // A new flag that reads ChargeStatus must be added here, or bound views keep
                // showing its old value.
                OnPropertyChanged(nameof(IsCharging));
                OnPropertyChanged(nameof(IsWaiting));
                OnPropertyChanged(nameof(ErrorDetected));
                OnPropertyChanged(nameof(ModeChageEditable));
                OnPropertyChanged(nameof(MayChargeNow));
                OnPropertyChanged(nameof(CanChargeNow));
                OnPropertyChanged(nameof(CanStopCharge));
                OnPropertyChanged(nameof(CanPowerOff));
                OnPropertyChanged(nameof(CanPowerOn));
                OnPropertyChanged(nameof(ChargeStatus));
            }
        }

        private ErreurCodification _errorCodification;

        public ErreurCodification ErrorCodification
        {
            get { return _errorCodification; }
            set
            {
                if (_errorCodification == value)
                    return;
                _errorCodification = value;
                // Raises each flag that depends on ErrorCodification, directly or through
                // ErrorUpdateFirmwareDetected and ErrorDetected; IsCharging and IsWaiting read
                // neither, so they are skipped.
                OnPropertyChanged(nameof(ErrorUpdateFirmwareDetected));
                OnPropertyChanged(nameof(ErrorDetected));
                OnPropertyChanged(nameof(ModeChageEditable));
                OnPropertyChanged(nameof(MayChargeNow));
                OnPropertyChanged(nameof(CanChargeNow));
                OnPropertyChanged(nameof(CanStopCharge));
                OnPropertyChanged(nameof(CanPowerOff));
                OnPropertyChanged(nameof(CanPowerOn));
                OnPropertyChanged(nameof(ErrorCodification));
            }
        }

        private RapportCharge _rapportDerniereCharge;
        public RapportCharge RapportDerniereCharge
        {
            get { return _rapportDerniereCharge; }
            set
            {
                if (Equals(_rapportDerniereCharge, value))
                    return;
                _rapportDerniereCharge = value;
                OnPropertyChanged();
            }
        }

        private EtatBorne _etatBorne;
        public EtatBorne EtatBorne
        {
            get { return _etatBorne; }
            set
            {
                if (_etatBorne == value)
                    return;
                _etatBorne = value;
                // Raises the flags that test EtatBorne, either directly or, like MayChargeNow,
                // through CanChargeNow; ErrorDetected and ErrorUpdateFirmwareDetected ignore
                // EtatBorne and are skipped.
                OnPropertyChanged(nameof(IsCharging));
                OnPropertyChanged(nameof(IsWaiting));
                OnPropertyChanged(nameof(ModeChageEditable));
                OnPropertyChanged(nameof(CanChargeNow));
                OnPropertyChanged(nameof(MayChargeNow));
                OnPropertyChanged(nameof(CanStopCharge));
                OnPropertyChanged(nameof(CanPowerOff));
                OnPropertyChanged(nameof(CanPowerOn));
                OnPropertyChanged(nameof(EtatBorne));
            }
        }

        List<byte> _courantCharge;
        public List<byte> CourantCharge
        {
            get { return _courantCharge; }
            set
            {
                // The same rule holds for the list: in-place edits to CourantCharge go unnoticed
                // by listeners, and only a new List instance raises the event.
                if (Equals(_courantCharge, value))
                    return;
                _courantCharge = value;
                OnPropertyChanged();
            }
        }

        private byte _courantAssigne;
        public byte CourantAssigne
        {
            get { return _courantAssigne; }
            set
            {
                if (_courantAssigne == value)
                    return;
                _courantAssigne = value;
                OnPropertyChanged();
            }
        }

        private ModeCharge _modeChargeInstantaneChoisie;

        public ModeCharge ModeCharge
        {
            get { return _modeChargeInstantaneChoisie; }
            set
            {
                if (_modeChargeInstantaneChoisie == value)
                    return;
                _modeChargeInstantaneChoisie = value;
                OnPropertyChanged();
            }
        }

        private BornePlanning _planning;
        public BornePlanning Planning
        {
            get { return _planning; }
            set
            {
                if (Equals(_planning, value))
                    return;
                _planning = value;
                OnPropertyChanged();
            }
        }


        private string _reseauWifi;
        public string ReseauWifi
        {
            get { return _reseauWifi; }
            set
            {
                if (string.Equals(_reseauWifi, value))
                    return;
                _reseauWifi = value;
                OnPropertyChanged();
            }
        }

        private string _clefWifi;
        public string ClefWifi
        {
            get { return _clefWifi; }
            set
            {
                if (string.Equals(_clefWifi, value))
                    return;
                _clefWifi = value;
                OnPropertyChanged();
            }
        }

        private bool _mandatoryUpdateNeeded;

        public bool MandatoryUpdateNeeded
        {
            get { return _mandatoryUpdateNeeded; }
            set
            {
                if (_mandatoryUpdateNeeded == value)
                    return;
                _mandatoryUpdateNeeded = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Called without an argument, CallerMemberName fills in the calling property's name; the
        /// ChargeStatus, ErrorCodification and EtatBorne setters pass names explicitly so they can
        /// raise other properties. With no subscribers the null-conditional call does nothing.
        /// </summary>
        [NotifyPropertyChangedInvocator]
        protected virtual void OnPropertyChanged([System.Runtime.CompilerServices.CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// The flags below have no setters, so their values change only through EtatBorne,
        /// ChargeStatus and ErrorCodification, whose setters announce them. IsCharging needs the
        /// station Actif and the status EnCharge.
        /// </summary>
        public bool IsCharging => EtatBorne == EtatBorne.Actif && ChargeStatus == ChargeStatus.EnCharge;

        /// <summary>
        /// NonConnecte counts as waiting alongside the three BrancheEnAttente states, but only
        /// while EtatBorne is Actif.
        /// </summary>
        public bool IsWaiting => EtatBorne == EtatBorne.Actif && (ChargeStatus == ChargeStatus.BrancheEnAttente_Externe
                                                                  || ChargeStatus == ChargeStatus.BrancheEnAttente_StartStop
                                                                  || ChargeStatus == ChargeStatus.BrancheEnAttente_VE
                                                                  || ChargeStatus == ChargeStatus.NonConnecte);

        public bool ErrorUpdateFirmwareDetected => ErrorCodification == ErreurCodification.WaitingFirmwareUpdate;

        /// <summary>
        /// Includes the firmware-wait state, so a station awaiting a firmware update reports an
        /// error even when ChargeStatus shows none.
        /// </summary>
        public bool ErrorDetected => ChargeStatus == ChargeStatus.ErreurNonResetable
                                     || ChargeStatus == ChargeStatus.ErreurResetable
                                     || ErrorUpdateFirmwareDetected;

        /// <summary>
        /// True only with no error, EtatBorne Actif and a status other than ChargeTerminee.
        /// </summary>
        public bool ModeChageEditable => !ErrorDetected &&
                                         !ErrorUpdateFirmwareDetected &&
                                         EtatBorne == EtatBorne.Actif &&
                                         ChargeStatus != ChargeStatus.ChargeTerminee;

        /// <summary>
        /// Never true together with CanChargeNow, and unlike it ignores EtatBorne. With no error
        /// and status BrancheEnAttente_StartStop, an Inactif station gives MayChargeNow true and
        /// CanChargeNow false, and an Actif one gives the reverse; EnCharge and ChargeTerminee make
        /// both false.
        /// </summary>
        public bool MayChargeNow => !ErrorDetected
                                    && ChargeStatus != ChargeStatus.EnCharge
                                    && ChargeStatus != ChargeStatus.ChargeTerminee
                                    && !CanChargeNow;

        public bool CanChargeNow => !ErrorDetected 
                                    && ChargeStatus == ChargeStatus.BrancheEnAttente_StartStop
                                    && EtatBorne == EtatBorne.Actif;

        /// <summary>
        /// Offered only under the same test as IsCharging, and only while no error is present.
        /// </summary>
        public bool CanStopCharge => EtatBorne == EtatBorne.Actif
                                     && ChargeStatus == ChargeStatus.EnCharge
                                     && !ErrorDetected;

        /// <summary>
        /// CanPowerOff and CanPowerOn test opposite EtatBorne values, so at most one is true, and
        /// any error makes both false.
        /// </summary>
        public bool CanPowerOff => EtatBorne == EtatBorne.Actif
                                   && !ErrorDetected;

        public bool CanPowerOn => EtatBorne == EtatBorne.Inactif
                                   && !ErrorDetected;


        /// <summary>
        /// Raises all ten computed flags whether or not anything changed, unlike the setters, which
        /// stay silent on equal values. Each name is prefix plus property name: a null prefix
        /// becomes empty so plain names go out, and the prefix "Station." would give
        /// "Station.IsCharging" and so on.
        /// </summary>
        public void RaiseViewPropertiesChange(string prefix = null)
        {
            prefix = prefix ?? string.Empty;
            OnPropertyChanged(prefix + nameof(ErrorUpdateFirmwareDetected));
            OnPropertyChanged(prefix + nameof(ErrorDetected));
            OnPropertyChanged(prefix + nameof(ModeChageEditable));
            OnPropertyChanged(prefix + nameof(CanChargeNow));
            OnPropertyChanged(prefix + nameof(MayChargeNow));
            OnPropertyChanged(prefix + nameof(CanStopCharge));
            OnPropertyChanged(prefix + nameof(CanPowerOff));
            OnPropertyChanged(prefix + nameof(CanPowerOn));
            OnPropertyChanged(prefix + nameof(IsCharging));
            OnPropertyChanged(prefix + nameof(IsWaiting));
        }

        public string GetEliotSerialNumber(uint? serialNumber = null)
        {

            // A passed serial overrides NumeroSerie, so a string can be built for another serial
            // without changing the entity.
            uint serial = serialNumber ?? NumeroSerie;
            // Concatenates OfferName, GammeVersion, a literal "00", ReferenceBorne cast to int and
            // padded to 8 digits, NumeroTracabilite's text, the serial padded to 8 digits, and
            // PointSide as an int padded to 2. For example, reference 12, traceability text "T",
            // serial 345 and side 1 give "0000Green-UP-Premium" + "00" + "00" + "00000012" + "T" +
            // "00000345" + "01", 43 characters, and a null NumeroTracabilite adds nothing. Padding
            // only sets a minimum width, so a serial above 99999999 widens its field.
            return $"{OfferName}{GammeVersion}00{(int)ReferenceBorne:00000000}{NumeroTracabilite}{serial:00000000}{(int)PointSide:00}";
        }

        /// <summary>
        /// Identity is the device address when both sides have one, and the scanning name
        /// otherwise. Addresses {1,2} and {1,2} match whatever the names; if either side has a null
        /// address, names "A" and "A" match. A param that is not a StationEntity, or one with
        /// neither address nor name, never matches, so a station with neither is not even equal to
        /// itself.
        /// </summary>
        public override bool Equals(object param)
        {
            var other = param as StationEntity;

            try
            {
                if (other?.DeviceAddress == null && other?.ScanningName == null)
                    return false;
                // Names are compared with string ==, which is ordinal and null-safe, so a named
                // side never equals an unnamed one. Addresses must match in length and in every
                // byte.
                return (DeviceAddress == null
                    ? ScanningName == other.ScanningName
                    : other.DeviceAddress == null
                        ? ScanningName == other.ScanningName
                        : other.DeviceAddress.SequenceEqual(DeviceAddress));
            }
            catch (Exception e)
            {
                // Any exception is logged through the ILoggerService resolved from FreshIOC, with
                // both sides' addresses in hex and their names, and "NULL" standing in for missing
                // values; the stations then count as unequal.
                FreshIOC.Container.Resolve<ILoggerService>()
                     .TrackError(e, new Dictionary<string, string>
                    {
                        {"Class", nameof(StationEntity)},
                        {"Method", nameof(Equals)}
                        ,{"Other Address", other?.DeviceAddress?.ToHexString() ?? "NULL"}
                        ,{"Other ScanningName", other?.ScanningName ?? "NULL"}
                        ,{"Address", DeviceAddress?.ToHexString() ?? "NULL"}
                        ,{"ScanningName", ScanningName ?? "NULL"}
                    });
                return false;
            }
        }
        public override int GetHashCode()
        {
            // Equals compares addresses or, when one side has none, scanning names, so no field
            // gives equal stations equal hashes: every station shares one.
            return 0;
        }
    }
}
