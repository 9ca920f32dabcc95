/*
 * Answers one received Bluetooth frame in place of a station by producing the reply frame as
 * bytes. BuildResult reads the function code at index 1 and passes control to the read, write or
 * special builder, and each of those switches on the register byte at index 2. Reads encode fields
 * of the shared StationEntity. Writes decode the data block through GetLastDataBytes, store it on
 * that entity and echo the stored value. Special frames handle ping, reset and decommissioning.
 * Because the entity is held by reference, every builder made with the same entity sees earlier
 * writes; the ref commandType is the only other output.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Text;
using Landalin.Calberix.GreenUp.Domain;
using Landalin.Calberix.GreenUp.Domain.BluetoothCommand;
using Landalin.Calberix.GreenUp.Domain.BluetoothCommand.Base;
using Landalin.Calberix.GreenUp.Domain.Enums;
using Landalin.Calberix.GreenUp.Helpers;

namespace Landalin.Calberix.GreenUp.PlatformServices.Backdoors.Factories
{
    /// <summary>
    /// Builds the reply frame for one received frame. Byte 1 of the frame is the function code,
    /// byte 2 the register and data starts at byte 3. Write frames update the shared station entity
    /// in place.
    /// </summary>
    public class BluetoothCommandBuilder
    {
        /// <summary>
        /// Index of the first data byte, after the bytes at indices 0, 1 and 2, where index 1 is
        /// the function code and index 2 is the register.
        /// </summary>
        private const int TrameDataStartingIndex = 3;
        /// <summary>
        /// Count of frame bytes that are not data; GetLastDataBytes takes Length minus this many
        /// bytes as the data block.
        /// </summary>
        private const int TrameNondataSize = 6;
        /// <summary>
        /// Readonly fixes only the references. The frame array and the entity stay mutable, and the
        /// Reset branch hands the frame array itself back to the caller.
        /// </summary>
        protected readonly byte[] _lastCommand;
        protected readonly StationEntity _stationEntityForGetResult;

        /// <summary>
        /// Both arguments are kept by reference, so writes persist in the given entity for later
        /// builders that share it.
        /// </summary>
        public BluetoothCommandBuilder(byte[] lastCommand, StationEntity stationEntityForGetResult)
        {
            _lastCommand = lastCommand;
            _stationEntityForGetResult = stationEntityForGetResult;
        }

        /// <summary>
        /// commandType is left unchanged except for a read of CodesTransfertTerminal and a ping
        /// answered with ClientValue, which set it to STK.
        /// </summary>
        public byte[] BuildResult(ref BluetoothCommandType commandType)
        {
            // The frame needs at least two bytes for this index, and at least three for the
            // register lookups that follow. A shorter frame throws IndexOutOfRangeException before
            // any reply is built.
            switch (_lastCommand[1])
            {
                case (byte)CodesFonction.Read://Lecture de la station
                    return BuildReadResult(ref commandType);

                case (byte)CodesFonction.Write://Ecriture sur la station
                    return BuildWriteResult();

                case (byte)CodesFonction.Special:
                    return BuildSpecialResult(ref commandType);

                // An unknown function code stops in an attached debugger, and the caller then
                // receives null.
                default:
                    Debugger.Break();
                    return null;
            }
        }

       
        #region SpecifiqueMethode
        /// <summary>
        /// Each case stores the decoded value on the entity before building the reply, so the reply
        /// is encoded from the entity's field. A later read of the same register returns the same
        /// value. Several registers only echo, and some store into a differently named field.
        /// </summary>
        private byte[] BuildWriteResult()//Ecriture
        {
            // The register byte is kept as a raw byte so the terminal-register case can cast it
            // back and echo exactly the register that was asked for.
            var key = _lastCommand[2];

            switch (key)
            {
                case (byte)CodesRegistre.NomBorne:
                    // The reply is re-encoded from the stored name, so it carries what was kept
                    // rather than the raw request bytes.
                    _stationEntityForGetResult.DeviceName = HexadecimalHelper.ToUTF8String(GetLastDataBytes());
                    return new BluetoothCommand<string>(
                        CodesFonction.Write,
                        CodesRegistre.NomBorne,
                        _stationEntityForGetResult.DeviceName).BuildTrameCommand(data => Encoding.UTF8.GetBytes(data));

                case (byte)CodesRegistre.PrimaryKey:
                case (byte)CodesRegistre.IdPlant:
                case (byte)CodesRegistre.IdDevice:
                case (byte)CodesRegistre.SecondaryKey:
                case (byte)CodesRegistre.IotHubUrl:
                case (byte)CodesRegistre.HardwareId:
                    // These registers change no station state. The one-byte reply is Success
                    // while the station holds no plant or device id, and Fail once it does.
                    var codeTransfertTerminal = _stationEntityForGetResult.PlantId == null && _stationEntityForGetResult.DeviceId == null
                      ? (byte)TransfertTerminalCode.Success
                      : (byte)TransfertTerminalCode.Fail;

                    // The reply echoes the register that was requested.
                    return new BluetoothCommand<List<byte>>(
                        CodesFonction.Write,
                        (CodesRegistre)key,
                        new List<byte> { codeTransfertTerminal }).BuildTrameCommand(data => data.ToArray());

                case (byte)CodesRegistre.EtatBorne:
                    // Only the first data byte is used. An empty data block makes this index
                    // throw.
                    _stationEntityForGetResult.EtatBorne = (EtatBorne)GetLastDataBytes()[0];
                    // BitConverter.GetBytes on an int yields four bytes in machine order. Take(1)
                    // keeps the low byte on a little-endian machine, so EtatBorne value 2 becomes
                    // the single byte 0x02, and any value above 255 would lose its high bits.
                    return new BluetoothCommand<EtatBorne>(
                        CodesFonction.Write,
                        CodesRegistre.EtatBorne,
                        _stationEntityForGetResult.EtatBorne).BuildTrameCommand(data => BitConverter.GetBytes((int)data).Take(1).ToArray());

                // A write to this register sets CourantAssigne, not the CourantCharge list, and
                // only the first data byte is used. An empty data block makes First() throw
                // InvalidOperationException.
                case (byte)CodesRegistre.CourantCharge:
                    // The reply echoes the value just stored. A read of this register sends the
                    // CourantCharge bytes followed by CourantAssigne.
                    _stationEntityForGetResult.CourantAssigne = GetLastDataBytes().ToList().First();

                    return new BluetoothCommand<byte>(
                        CodesFonction.Write,
                        CodesRegistre.CourantCharge,
                        _stationEntityForGetResult.CourantAssigne).BuildTrameCommand(data => new[] { data });
                case (byte)CodesRegistre.ModeCharge:
                    // The cast does not check the byte against the named ModeCharge values, so any
                    // byte is stored and echoed unchanged. An empty data block throws on index 0.
                    _stationEntityForGetResult.ModeCharge = (ModeCharge)GetLastDataBytes()[0];
                    return new BluetoothCommand<ModeCharge>(
                        CodesFonction.Write,
                        CodesRegistre.ModeCharge,
                        _stationEntityForGetResult.ModeCharge).BuildTrameCommand(data => BitConverter.GetBytes((int)data).Take(1).ToArray());

                case (byte)CodesRegistre.ValeurPlanning:

                    // The planning is parsed by BornePlanning.BuildFromBytes and the reply is
                    // re-encoded with BuildBytes. The echo therefore reflects what the parser
                    // kept, not the raw request bytes.
                    _stationEntityForGetResult.Planning = new BornePlanning().BuildFromBytes(GetLastDataBytes());

                    return new BluetoothCommand<BornePlanning>(
                        CodesFonction.Write,
                        CodesRegistre.ValeurPlanning,
                        _stationEntityForGetResult.Planning).BuildTrameCommand(data => data.BuildBytes());

                case (byte)CodesRegistre.Charge:
                    // Any nonzero first data byte reads as true. ChargeStatus must be set after
                    // LancerCharge because it is derived from it.
                    _stationEntityForGetResult.LancerCharge = BitConverter.ToBoolean(GetLastDataBytes(), 0);
                    _stationEntityForGetResult.ChargeStatus = _stationEntityForGetResult.LancerCharge ? ChargeStatus.EnCharge : ChargeStatus.BrancheEnAttente_StartStop;
                    return new BluetoothCommand<bool>(
                        CodesFonction.Write,
                        CodesRegistre.Charge,
                        _stationEntityForGetResult.LancerCharge).BuildTrameCommand(data => new[] { Convert.ToByte(data) });

                case (byte)CodesRegistre.DerogationCharge:
                    // Stored as LancerChargeDiffere, which the reply echoes.
                    _stationEntityForGetResult.LancerChargeDiffere = BitConverter.ToBoolean(GetLastDataBytes(), 0);
                    return new BluetoothCommand<bool>(
                        CodesFonction.Write,
                        CodesRegistre.DerogationCharge,
                        _stationEntityForGetResult.LancerChargeDiffere).BuildTrameCommand(data => new[] { Convert.ToByte(data) });

                // The network kit chosen is echoed; the stored PresenceKitCom is left untouched.
                case (byte)CodesRegistre.ReseauKitComUtilise:
                    return new BluetoothCommand<byte>(
                        CodesFonction.Write,
                        CodesRegistre.ReseauKitComUtilise, GetLastDataBytes()[0])
                        .BuildTrameCommand(kit => new[] { kit });

                // The clock is not kept; the written value is echoed.
                case (byte)CodesRegistre.Horloge:
                    return new BluetoothCommand<byte[]>(
                        CodesFonction.Write,
                        CodesRegistre.Horloge, GetLastDataBytes())
                        .BuildTrameCommand(data => data);

                case (byte)CodesRegistre.NomWifi:
                    // The Wi-Fi name is decoded to a string, stored as ReseauWifi and re-encoded
                    // as UTF-8 for the reply. A later NomWifi read returns these same bytes.
                    _stationEntityForGetResult.ReseauWifi = HexadecimalHelper.ToUTF8String(GetLastDataBytes());
                    return new BluetoothCommand<string>(
                        CodesFonction.Write,
                        CodesRegistre.NomWifi,
                        _stationEntityForGetResult.ReseauWifi).BuildTrameCommand(data => Encoding.UTF8.GetBytes(data));

                case (byte)CodesRegistre.ClefWifi:
                    // Same flow as NomWifi, storing into ClefWifi, which the ClefWifi read
                    // returns.
                    _stationEntityForGetResult.ClefWifi = HexadecimalHelper.ToUTF8String(GetLastDataBytes());
                    return new BluetoothCommand<string>(
                        CodesFonction.Write,
                        CodesRegistre.ClefWifi,
                        _stationEntityForGetResult.ClefWifi).BuildTrameCommand(data => Encoding.UTF8.GetBytes(data));

                // A write to a register not listed here returns null to BuildResult and so to its
                // caller, after breaking into an attached debugger.
                default:
                    Debugger.Break();
                    return null;
            }
        }

        /// <summary>
        /// No read branch changes the station entity. The only side effect is commandType, set to
        /// STK for LancerMiseAJour. Every reply is tagged CodesFonction.Read with the register that
        /// was read.
        /// </summary>
        private byte[] BuildReadResult(ref BluetoothCommandType commandType)
        {
            switch (_lastCommand[2])
            {
                case (byte)CodesRegistre.NomBorne:
                    return new BluetoothCommand<string>(
                        CodesFonction.Read,
                        CodesRegistre.NomBorne,
                        _stationEntityForGetResult.DeviceName).BuildTrameCommand(data => Encoding.UTF8.GetBytes(data));
                case (byte)CodesRegistre.NumeroSerie:
                    // GetBytes on a long gives eight bytes in machine order. On a little-endian
                    // machine Take(3) keeps the three lowest bytes and Reverse puts the most
                    // significant first. For example, 123456 is 0x01E240 and goes out as 01 E2 40,
                    // while bits above 24 are dropped.
                    return new BluetoothCommand<long>(
                        CodesFonction.Read,
                        CodesRegistre.NumeroSerie,
                        _stationEntityForGetResult.NumeroSerie)
                        .BuildTrameCommand(data => BitConverter.GetBytes(data).Take(3).Reverse().ToArray());
                case (byte)CodesRegistre.ChargingPointSide:
                    return new BluetoothCommand<ChargingPointSide>(
                        CodesFonction.Read,
                        CodesRegistre.ChargingPointSide, _stationEntityForGetResult.PointSide)
                        .BuildTrameCommand(data => BitConverter.GetBytes((int)data).Take(1).ToArray());

                case (byte)CodesRegistre.ReferenceBorne:
                    // Same pattern with two bytes. On a little-endian machine, value 0x0102 is
                    // sent as 01 02, most significant first.
                    return new BluetoothCommand<ReferenceBorne>(
                        CodesFonction.Read,
                        CodesRegistre.ReferenceBorne, _stationEntityForGetResult.ReferenceBorne)
                        .BuildTrameCommand(data => BitConverter.GetBytes((int)data).Take(2).Reverse().ToArray());

                case (byte)CodesRegistre.NumeroTracabilite:
                    return new BluetoothCommand<NumeroTracabilite>(
                        CodesFonction.Read,
                        CodesRegistre.NumeroTracabilite,
                        _stationEntityForGetResult.NumeroTracabilite)
                        .BuildTrameCommand(numero => numero.BuildBytes());

                case (byte)CodesRegistre.VersionFirmware:
                    return new BluetoothCommand<BorneFirmwareVersion>(
                        CodesFonction.Read,
                        CodesRegistre.VersionFirmware, _stationEntityForGetResult.VersionLogicielle)
                        .BuildTrameCommand(version => version.BuildBytes());

                case (byte)CodesRegistre.VersionHardware:
                    return new BluetoothCommand<BorneHardwareVersion>(
                        CodesFonction.Read,
                        CodesRegistre.VersionHardware, _stationEntityForGetResult.VersionMaterielle)
                        .BuildTrameCommand(version => version.BuildBytes());

                case (byte)CodesRegistre.PresenceKitCom:
                    // The bool is sent as one byte, 1 or 0.
                    return new BluetoothCommand<bool>(
                        CodesFonction.Read,
                        CodesRegistre.PresenceKitCom, _stationEntityForGetResult.PresenceKitCom)
                        .BuildTrameCommand(data => new[] { Convert.ToByte(data) });

                case (byte)CodesRegistre.AutoModePossibilite:
                    // Like the other enum reads, this sends only the low byte of the enum's int
                    // value.
                    return new BluetoothCommand<AutomationModeCapacities>(
                        CodesFonction.Read,
                        CodesRegistre.AutoModePossibilite, _stationEntityForGetResult.AutomationCapacity)
                        .BuildTrameCommand(data => BitConverter.GetBytes((int)data).Take(1).ToArray());

                case (byte)CodesRegistre.EtatCharge:
                    return new BluetoothCommand<ChargeStatus>(
                        CodesFonction.Read,
                        CodesRegistre.EtatCharge, _stationEntityForGetResult.ChargeStatus)
                        .BuildTrameCommand(data => BitConverter.GetBytes((int)data).Take(1).ToArray());

                case (byte)CodesRegistre.ErreurCodification:
                    return new BluetoothCommand<ErreurCodification>(
                        CodesFonction.Read,
                        CodesRegistre.ErreurCodification, _stationEntityForGetResult.ErrorCodification)
                        .BuildTrameCommand(data => BitConverter.GetBytes((int)data).Take(1).ToArray());

                case (byte)CodesRegistre.EtatBorne:
                    return new BluetoothCommand<EtatBorne>(
                        CodesFonction.Read,
                        CodesRegistre.EtatBorne, _stationEntityForGetResult.EtatBorne)
                        .BuildTrameCommand(data => BitConverter.GetBytes((int)data).Take(1).ToArray());

                case (byte)CodesRegistre.CourantCharge:

                    // Copies the list so that appending CourantAssigne leaves the station's
                    // CourantCharge unchanged. A null CourantCharge throws here.
                    var curent = new List<byte>(_stationEntityForGetResult.CourantCharge);
                    // CourantAssigne is always the last byte of this reply.
                    curent.Add(_stationEntityForGetResult.CourantAssigne);

                    // The reply data is the CourantCharge bytes in order, followed by
                    // CourantAssigne. With CourantCharge {10, 16} and CourantAssigne 16, the data
                    // is 10 16 16.
                    return new BluetoothCommand<List<byte>>(
                        CodesFonction.Read,
                        CodesRegistre.CourantCharge,
                        curent).BuildTrameCommand(data => data.ToArray());

                case (byte)CodesRegistre.ModeCharge:
                    return new BluetoothCommand<ModeCharge>(
                        CodesFonction.Read,
                        CodesRegistre.ModeCharge,
                        _stationEntityForGetResult.ModeCharge)
                        .BuildTrameCommand(data => BitConverter.GetBytes((int)data).Take(1).ToArray());

                case (byte)CodesRegistre.ValeurPlanning:
                    // The stored planning is encoded with BuildBytes, so a planning written
                    // earlier through ValeurPlanning is read back in the same encoding.
                    return new BluetoothCommand<BornePlanning>(
                        CodesFonction.Read,
                        CodesRegistre.ValeurPlanning,
                        _stationEntityForGetResult.Planning)
                        .BuildTrameCommand(data => data.BuildBytes());
                case (byte)CodesRegistre.NomWifi:
                    return new BluetoothCommand<string>(
                        CodesFonction.Read,
                        CodesRegistre.NomWifi,
                        _stationEntityForGetResult.ReseauWifi).BuildTrameCommand(data => Encoding.UTF8.GetBytes(data));

                case (byte)CodesRegistre.ClefWifi:
                    return new BluetoothCommand<string>(
                        CodesFonction.Read,
                        CodesRegistre.ClefWifi,
                        _stationEntityForGetResult.ClefWifi).BuildTrameCommand(data => Encoding.UTF8.GetBytes(data));

                case (byte)CodesRegistre.Charge:
                    return new BluetoothCommand<bool>(
                        CodesFonction.Read,
                        CodesRegistre.Charge,
                        _stationEntityForGetResult.LancerCharge)
                        .BuildTrameCommand(data => new[] { Convert.ToByte(data) });

                case (byte)CodesRegistre.LancerMiseAJour:
                    // Flags the exchange as STK; the reply carries no data.
                    commandType = BluetoothCommandType.STK;
                    // This is built with no value and no encoder, so the frame carries only the
                    // function code and the register.
                    return new BluetoothCommand<byte[]>(
                        CodesFonction.Read,
                        CodesRegistre.LancerMiseAJour)
                        .BuildTrameCommand();

                case (byte)CodesRegistre.InfoDernierCharge:
                    // The report is encoded by RapportCharge.BuildBytes from
                    // RapportDerniereCharge.
                    return new BluetoothCommand<RapportCharge>(
                        CodesFonction.Read,
                        CodesRegistre.InfoDernierCharge,
                        _stationEntityForGetResult.RapportDerniereCharge)
                        .BuildTrameCommand(rapport => rapport.BuildBytes());

                case (byte)CodesRegistre.MacAdresse:
                    // The raw DeviceAddress bytes are not sent as they are. ToHexString first
                    // turns them into a string, with string.Empty as its second argument.
                    // UTF8StringToByteArray then turns that string into the reply bytes.
                    // HardwareId goes through the same chain.
                    return new BluetoothCommand<byte[]>(
                        CodesFonction.Read,
                        CodesRegistre.MacAdresse,
                        _stationEntityForGetResult.DeviceAddress)
                        .BuildTrameCommand(adress => HexadecimalHelper.UTF8StringToByteArray(HexadecimalHelper.ToHexString(adress, string.Empty)));

                case (byte)CodesRegistre.Horloge:
                    // The clock is taken fresh from BorneHorloge.Now() on every read. Because a
                    // Horloge write is only echoed and never stored, a write never changes what a
                    // later read returns.
                    return new BluetoothCommand<BorneHorloge>(
                        CodesFonction.Read,
                        CodesRegistre.Horloge, BorneHorloge.Now())
                        .BuildTrameCommand(horloge => horloge.BuildBytes());

                // A station holds no id or key until it is commissioned: each reads as zeros.
                case (byte)CodesRegistre.PrimaryKey:
                case (byte)CodesRegistre.IdPlant:
                case (byte)CodesRegistre.IdDevice:
                case (byte)CodesRegistre.SecondaryKey:
                    // This condition is the negation of the one in the write branch. A station
                    // that answers Fail to terminal-register writes reads "1", one UTF-8 byte;
                    // otherwise it reads "00000000", eight bytes.
                    var commissioned = _stationEntityForGetResult.PlantId != null || _stationEntityForGetResult.DeviceId != null;
                    return new BluetoothCommand<string>(
                        CodesFonction.Read,
                        (CodesRegistre)_lastCommand[2], commissioned ? "1" : "00000000")
                        .BuildTrameCommand(data => Encoding.UTF8.GetBytes(data));

                case (byte)CodesRegistre.HardwareId:
                    // HardwareId is turned into a string by ToHexString and back into bytes by
                    // UTF8StringToByteArray, just as MacAdresse is.
                    return new BluetoothCommand<byte[]>(
                        CodesFonction.Read,
                        CodesRegistre.HardwareId,
                        _stationEntityForGetResult.HardwareId)
                        .BuildTrameCommand(id => HexadecimalHelper.UTF8StringToByteArray(HexadecimalHelper.ToHexString(id, string.Empty)));

                // An unknown read register ends like the other defaults: a debugger break, then
                // null to the caller.
                default:
                    Debugger.Break();
                    return null;
            }
        }

        /// <summary>
        /// Here the register byte is read as a CodeSpecialRegistre. The replies cast it back to
        /// CodesRegistre because the BluetoothCommand constructor takes that type, and only the
        /// numeric value goes into the frame.
        /// </summary>
        private byte[] BuildSpecialResult(ref BluetoothCommandType commandType)
        {
            switch (_lastCommand[2])
            {
                case (byte)CodeSpecialRegistre.Ping:
                    // A station waiting for a firmware update answers ClientValue and switches the
                    // exchange to STK. Every other state answers BorneValue.
                    var pingValue = _stationEntityForGetResult.ErrorCodification != ErreurCodification.WaitingFirmwareUpdate
                        ? PingValue.BorneValue
                        : PingValue.ClientValue;
                    if (pingValue == PingValue.ClientValue)
                        commandType = BluetoothCommandType.STK;

                    return new BluetoothCommand<PingValue>(
                        CodesFonction.Special,
                        (CodesRegistre)CodeSpecialRegistre.Ping, pingValue).BuildTrameCommand(value => new[] { (byte)value });

                case (byte)CodeSpecialRegistre.Reset:
                    // The request frame itself is returned as the reply, as the same array
                    // instance.
                    _stationEntityForGetResult.ChargeStatus = ChargeStatus.EnCharge;
                    // The caller and this builder now share one array, so any change the caller
                    // makes to the reply also changes _lastCommand.
                    return this._lastCommand;

                case (byte)CodeSpecialRegistre.Decommissioning:
                    // Clearing both ids makes later writes to the terminal registers answer
                    // Success again. The decommissioning is answered with Success.
                    _stationEntityForGetResult.DeviceId = null;
                    _stationEntityForGetResult.PlantId = null;
                    // Decommissioning always answers Success, whatever the ids held before. This
                    // is the only branch that clears PlantId and DeviceId, and after it
                    // PrimaryKey, IdPlant, IdDevice and SecondaryKey read as zeros again.
                    return new BluetoothCommand<byte>(
                        CodesFonction.Special,
                        (CodesRegistre)CodeSpecialRegistre.Decommissioning, (byte)TransfertTerminalCode.Success).BuildTrameCommand(value => new[] { value });

                // An unknown special register breaks into an attached debugger and returns null.
                default:
                    Debugger.Break();
                    return null;
            }
        }
        #endregion
        /// <summary>
        /// Copies the Length - 6 data bytes starting at index 3. For example, a 7-byte frame gives
        /// the byte at index 3. A frame of 6 bytes or less gives an empty array, so callers that
        /// read [0] would throw.
        /// </summary>
        private byte[] GetLastDataBytes()
        {
            // A list is used because the data length comes from the frame. The loop adds exactly
            // Length - 6 bytes, or none when that is zero or negative.
            var result = new List<byte>();

            var LastCommandIndex = TrameDataStartingIndex;
            // Each pass copies one byte and advances the index, so the loop reads indices 3
            // through Length - 4. For a 10-byte frame it copies indices 3, 4, 5 and 6, and indices
            // 7, 8 and 9 are never copied.
            while (result.Count < _lastCommand.Length - TrameNondataSize)
            {
                result.Add(_lastCommand[LastCommandIndex]);
                LastCommandIndex++;
            }
            // A new array is returned, so callers may keep or change it without touching the
            // received frame.
            return result.ToArray();
        }



    }
}
