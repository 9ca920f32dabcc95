/*
 * Converts a StationEntity to a JSON string and back, with byte-valued data written as hexadecimal
 * strings. The constructor fills missing parts of the given station with defaults so Build can
 * call methods on each object-valued field it serializes; Build then writes one JSON property per
 * field, and BuildFromFormattedString reads the same property names to construct a new entity.
 * Enum fields are stored as a single byte, apart from ReferenceBorne, which keeps two bytes.
 */
using System;
using Landalin.Calberix.GreenUp.Domain;
using Landalin.Calberix.GreenUp.Domain.Enums;
using Landalin.Calberix.GreenUp.Helpers;
using Newtonsoft.Json;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;
using System.Linq;

namespace Landalin.Calberix.GreenUp.PlatformServices.Backdoors.Factories
{
    public class BluetoothDeviceBuilder
    {
        private const char Separator = '|';


        private StationEntity _stationEntity;


        /// <summary>
        /// The defaults are written into the caller's own StationEntity object, so the caller sees
        /// them after construction; a null argument gets a fresh entity instead.
        /// </summary>
        public BluetoothDeviceBuilder(StationEntity stationEntity)
        {
            this._stationEntity = stationEntity;
            InitDefaultValues();
        }

        private void InitDefaultValues()
        {
            if (_stationEntity == null)
            {
                this._stationEntity = new StationEntity();
            }
            if (_stationEntity.DeviceAddress == null)
            {
                _stationEntity.DeviceAddress = new byte[0];
            }
            if (_stationEntity.DeviceAddress == null)
            {
                _stationEntity.DeviceAddress = new byte[0];
            }
            // default(ReferenceBorne) is the enum's zero value, so a station whose reference is
            // zero is treated as unset.
            if (_stationEntity.ReferenceBorne == default(ReferenceBorne))
            {
                _stationEntity.ReferenceBorne = ReferenceBorne.P37_31_poste;
            }

            if (_stationEntity.NumeroTracabilite == null)
            {
                _stationEntity.NumeroTracabilite = new NumeroTracabilite();
            }

            if (_stationEntity.VersionLogicielle == null)
            {
                _stationEntity.VersionLogicielle = new BorneFirmwareVersion();
            }

            if (_stationEntity.VersionMaterielle == null)
            {
                _stationEntity.VersionMaterielle = new BorneHardwareVersion();
            }

            if (_stationEntity.CourantCharge == null)
            {
                // Unset charge currents default to the two-element list 8, 32, which Build writes
                // as a two-string array.
                this._stationEntity.CourantCharge = new List<byte>(new byte[] { 8, 32 });
            }
            if (_stationEntity.Planning == null)
            {
                _stationEntity.Planning = new BornePlanning() { JoursFin = null, JoursDebut = null };
            }

            if (_stationEntity.RapportDerniereCharge == null)
            {
                this._stationEntity.RapportDerniereCharge = new RapportCharge();
            }
        }

        public string Build()
        {
            // Property names here must match the keys BuildFromFormattedString reads; renaming one
            // on either side loses that field on the way back.
            var builder = new JObject();

            builder.Add("DeviceId", _stationEntity.DeviceId);
            builder.Add("DeviceName", _stationEntity.DeviceName);
            builder.Add("DeviceAddress", _stationEntity.DeviceAddress.ToHexString());
            builder.Add("NumeroSerie", _stationEntity.NumeroSerie.ToString());
            // The enum is widened to int and only the first two bytes of BitConverter's output are
            // kept; ToUInt16 on read uses the same byte order, so values up to 65535 round-trip,
            // e.g. 0x0102 is written as bytes 02 01 on a little-endian device and read back as
            // 0x0102.
            builder.Add("ReferenceBorne", BitConverter.GetBytes((int)_stationEntity.ReferenceBorne).Take(2).ToArray().ToHexString());
            builder.Add("NumeroTracabilite", _stationEntity.NumeroTracabilite.BuildBytes().ToHexString());
            builder.Add("VersionLogicielle", _stationEntity.VersionLogicielle.BuildBytes().ToHexString());
            builder.Add("VersionMaterielle", _stationEntity.VersionMaterielle.BuildBytes().ToHexString());
            // bool.ToString gives "True" or "False", which Convert.ToBoolean accepts on the way
            // back.
            builder.Add("PresenceKitCom", _stationEntity.PresenceKitCom.ToString());
            // The enum is cast to byte, so only its low 8 bits are written; the same holds for the
            // status, error, state and mode fields below.
            builder.Add("AutomationCapacity", ((byte)_stationEntity.AutomationCapacity).ToHexString());
            builder.Add("AssociationCode", _stationEntity.AssociationCode);
            builder.Add("ChargeStatus", ((byte)_stationEntity.ChargeStatus).ToHexString());
            builder.Add("ErrorCodification", ((byte)_stationEntity.ErrorCodification).ToHexString());
            builder.Add("EtatBorne", ((byte)_stationEntity.EtatBorne).ToHexString());
            builder.Add("ModeCharge", ((byte)_stationEntity.ModeCharge).ToHexString());
            // Each current byte becomes its own hex string in a JSON array rather than part of one
            // joined string.
            builder.Add("CourantCharge", JArray.FromObject(_stationEntity.CourantCharge.Select(courant => courant.ToHexString()).ToArray()));
            builder.Add("CourantAssigne", _stationEntity.CourantAssigne.ToHexString());
            builder.Add("ReseauWifi", _stationEntity.ReseauWifi);
            builder.Add("ClefWifi", _stationEntity.ClefWifi);
            builder.Add("Planning", _stationEntity.Planning.BuildBytes().ToHexString());
            builder.Add("RapportDerniereCharge", _stationEntity.RapportDerniereCharge.BuildBytes().ToHexString());
            return builder.ToString();
        }


        /// <summary>
        /// Builds a new StationEntity from Build's output; JObject.Parse throws on malformed JSON.
        /// </summary>
        public static StationEntity BuildFromFormattedString(string param)
        {
            var json = JObject.Parse(param);

            // ScanningName is filled from DeviceName because Build writes no separate key for it;
            // CourantCharge joins the array's strings into one hex string and decodes it, so a
            // two-entry array comes back as a two-byte list; Planning starts from a BornePlanning
            // with no days and takes the value BuildFromBytes returns.
            return new StationEntity()
            {
                DeviceId = (string)json["DeviceId"],
                DeviceName = (string)json["DeviceName"],
                ScanningName = (string)json["DeviceName"],
                NumeroSerie = Convert.ToUInt32((string)json["NumeroSerie"]),
                DeviceAddress = HexadecimalHelper.HexStringToByteArray((string)json["DeviceAddress"]),
                ReferenceBorne = (ReferenceBorne)BitConverter.ToUInt16(HexadecimalHelper.HexStringToByteArray((string)json["ReferenceBorne"]), 0),
                NumeroTracabilite = NumeroTracabilite.FromBytes(HexadecimalHelper.HexStringToByteArray((string)json["NumeroTracabilite"])),
                VersionLogicielle = BorneFirmwareVersion.FromBytes(HexadecimalHelper.HexStringToByteArray((string)json["VersionLogicielle"])),
                VersionMaterielle = BorneHardwareVersion.FromBytes(HexadecimalHelper.HexStringToByteArray((string)json["VersionMaterielle"])),
                PresenceKitCom = Convert.ToBoolean((string)json["PresenceKitCom"]),
                AutomationCapacity = (AutomationModeCapacities)HexadecimalHelper.HexStringToByteArray((string)json["AutomationCapacity"])[0],
                AssociationCode = (string)json["AssociationCode"],
                ChargeStatus = (ChargeStatus)HexadecimalHelper.HexStringToByteArray((string)json["ChargeStatus"])[0],
                ErrorCodification = (ErreurCodification)HexadecimalHelper.HexStringToByteArray((string)json["ErrorCodification"])[0],
                EtatBorne = (EtatBorne)HexadecimalHelper.HexStringToByteArray((string)json["EtatBorne"])[0],
                CourantCharge = HexadecimalHelper.HexStringToByteArray(string.Join("", json["CourantCharge"])).ToList(),
                CourantAssigne = HexadecimalHelper.HexStringToByteArray((string)json["CourantAssigne"])[0],
                ModeCharge = (ModeCharge)HexadecimalHelper.HexStringToByteArray((string)json["ModeCharge"])[0],
                ReseauWifi = (string)json["ReseauWifi"],
                ClefWifi = (string)json["ClefWifi"],
                Planning = new BornePlanning() {JoursFin = null, JoursDebut= null}.BuildFromBytes(HexadecimalHelper.HexStringToByteArray((string)json["Planning"])),
                RapportDerniereCharge = new RapportCharge().BuildFromBytes(HexadecimalHelper.HexStringToByteArray((string)json["RapportDerniereCharge"]))
            };
        }

    }
}
