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
        private const int TrameDataStartingIndex = 3;
        private const int TrameNondataSize = 6;
        private const byte KitComWriteRegistre = 36;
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
            switch (_lastCommand[1])
            {
                case (byte)CodesFonction.In://Lecture de la station
                    return BuildReadResult(ref commandType);

                case (byte)CodesFonction.Out://Ecriture sur la station
                    return BuildWriteResult();

                case (byte)CodesFonction.Reset:
                    return BuildSpecialResult(ref commandType);

                // An unknown function code stops in an attached debugger, and the caller then
                // receives null.
                default:
                    Debugger.Break();
                    return null;
            }
        }

       
        #region SpecifiqueMethode
        private byte[] BuildWriteResult()//Ecriture
        {
            var key = _lastCommand[2];

            switch (key)
            {
                case (byte)CodesRegistre.DeviceName:
                    // The reply is re-encoded from the stored name, so it carries what was kept
                    // rather than the raw request bytes.
                    _stationEntityForGetResult.DeviceName = HexadecimalHelper.ToUTF8String(_lastCommand);
                    return new BluetoothCommand<string>(
                        CodesFonction.Out,
                        CodesRegistre.DeviceName,
                        _stationEntityForGetResult.DeviceName).BuildTrameCommand(data => Encoding.UTF8.GetBytes(data));

                case (byte)CodesRegistre.DateAjoutUser:
                case (byte)CodesRegistre.RechercheMAJ:
                case (byte)CodesRegistre.EnregistrerPresenceAutomatisme:
                case (byte)CodesRegistre.EnregistrerHorsPresenceAutomatisme:
                case (byte)CodesRegistre.EnregistrerTerminalBluetooth:
                case (byte)CodesRegistre.GestionTerminaux:
                    // These registers change no station state. The one-byte reply tells whether
                    // the station already holds a plant or device id. Pairing clears both ids,
                    // which makes this answer NotClientValue.
                    var codeTransfertTerminal = _stationEntityForGetResult.PlantId != null || _stationEntityForGetResult.DeviceId != null
                      ? (byte)PingValue.ClientValue
                      : (byte)PingValue.NotClientValue;

                    var functionCode = (byte)CodesFonction.Out;
                    // Same byte as key; the reply echoes the register that was requested.
                    var key2 = _lastCommand[2];
                    return new BluetoothCommand<List<byte>>(
                        (CodesFonction)functionCode,
                        (CodesRegistre)key2,
                        new List<byte> { codeTransfertTerminal }).BuildTrameCommand();

                case (byte)CodesRegistre.EtatBorne:
                    // Only the first data byte is used. An empty data block makes this index
                    // throw.
                    _stationEntityForGetResult.EtatBorne = (EtatBorne)GetLastDataBytes()[0];
                    return new BluetoothCommand<EtatBorne>(
                        CodesFonction.Out,
                        CodesRegistre.EtatBorne,
                        _stationEntityForGetResult.EtatBorne).BuildTrameCommand(data => BitConverter.GetBytes((int)data).Take(1).ToArray());

                case (byte)CodesRegistre.CourantAssigne:
                    // The reply below carries the CourantCharge bytes, not the value just stored.
                    // A read of this register sends those bytes followed by CourantAssigne.
                    _stationEntityForGetResult.CourantAssigne = GetLastDataBytes().ToList().First();

                    return new BluetoothCommand<List<byte>>(
                        CodesFonction.Out,
                        CodesRegistre.CourantAssigne,
                        _stationEntityForGetResult.CourantCharge).BuildTrameCommand(data => data.ToArray()).ToArray();
                case (byte)CodesRegistre.ModeCharge:
                    _stationEntityForGetResult.ModeCharge = (ModeCharge)GetLastDataBytes()[0];
                    return new BluetoothCommand<ModeCharge>(
                        CodesFonction.Out,
                        CodesRegistre.ModeCharge,
                        _stationEntityForGetResult.ModeCharge).BuildTrameCommand(data => BitConverter.GetBytes((int)data).Take(1).ToArray());

                case (byte)CodesRegistre.ParametreChargeDifferee:

                    _stationEntityForGetResult.Planning = new BornePlanning().BuildFromBytes(GetLastDataBytes());

                    return new BluetoothCommand<BornePlanning>(
                        CodesFonction.Out,
                        CodesRegistre.ParametreChargeDifferee,
                        _stationEntityForGetResult.Planning).BuildTrameCommand(data => data.BuildBytes());

                case (byte)CodesRegistre.LancerCharge:
                    // Any nonzero first data byte reads as true. ChargeStatus must be set after
                    // LancerCharge because it is derived from it.
                    _stationEntityForGetResult.LancerCharge = BitConverter.ToBoolean(GetLastDataBytes(), 0);
                    _stationEntityForGetResult.ChargeStatus = _stationEntityForGetResult.LancerCharge ? ChargeStatus.Car_Connected : ChargeStatus.Software_Locked;
                    return new BluetoothCommand<bool>(
                        CodesFonction.Out,
                        CodesRegistre.LancerCharge,
                        _stationEntityForGetResult.LancerCharge).BuildTrameCommand(numero => new[] { Convert.ToByte(numero) });

                case (byte)CodesRegistre.ValidationChargeDifferee:
                    // This register changes no state; the reply reports LancerChargeDiffere as it
                    // stands.
                    return new BluetoothCommand<bool>(
                        CodesFonction.Out,
                        CodesRegistre.ValidationChargeDifferee,
                        _stationEntityForGetResult.LancerChargeDiffere).BuildTrameCommand(numero => new[] { Convert.ToByte(numero) });

                // Answered with the PresenceKitCom register code, not this one, and the stored
                // value is left untouched.
                case KitComWriteRegistre:
                    return new BluetoothCommand<bool>(
                        CodesFonction.Out,
                        CodesRegistre.PresenceKitCom, _stationEntityForGetResult.PresenceKitCom)
                        .BuildTrameCommand(numero => new[] { Convert.ToByte(numero) });

                case (byte)CodesRegistre.WifiSsidNetwork:
                    _stationEntityForGetResult.ReseauWifi = HexadecimalHelper.ToUTF8String(_lastCommand);
                    return new BluetoothCommand<string>(
                        CodesFonction.Out,
                        CodesRegistre.WifiSsidNetwork,
                        _stationEntityForGetResult.ReseauWifi).BuildTrameCommand(data => Encoding.UTF8.GetBytes(data));

                case (byte)CodesRegistre.WifiKey:
                    _stationEntityForGetResult.ClefWifi = HexadecimalHelper.ToUTF8String(_lastCommand);
                    return new BluetoothCommand<string>(
                        CodesFonction.Out,
                        CodesRegistre.WifiKey,
                        _stationEntityForGetResult.ClefWifi).BuildTrameCommand(data => Encoding.UTF8.GetBytes(data));

                default:
                    Debugger.Break();
                    return null;
            }
        }

        private byte[] BuildReadResult(ref BluetoothCommandType commandType)
        {
            switch (_lastCommand[2])
            {
                case (byte)CodesRegistre.DeviceName:
                    return new BluetoothCommand<string>(
                        CodesFonction.In,
                        CodesRegistre.DeviceName,
                        _stationEntityForGetResult.DeviceName).BuildTrameCommand(data => Encoding.UTF8.GetBytes(data));
                case (byte)CodesRegistre.NumeroSerie:
                    return new BluetoothCommand<long>(
                        CodesFonction.In,
                        CodesRegistre.NumeroSerie,
                        _stationEntityForGetResult.NumeroSerie)
                        .BuildTrameCommand(data => BitConverter.GetBytes(data).Take(3).Reverse().ToArray());
                case (byte)CodesRegistre.PointSide:
                    return new BluetoothCommand<ChargingPointSide>(
                        CodesFonction.In,
                        CodesRegistre.PointSide, _stationEntityForGetResult.PointSide)
                        .BuildTrameCommand(data => BitConverter.GetBytes((int)data).Take(1).ToArray());

                case (byte)CodesRegistre.ReferenceBorne:
                    return new BluetoothCommand<ReferenceBorne>(
                        CodesFonction.In,
                        CodesRegistre.ReferenceBorne, _stationEntityForGetResult.ReferenceBorne)
                        .BuildTrameCommand(data => BitConverter.GetBytes((int)data).Take(2).Reverse().ToArray());

                case (byte)CodesRegistre.NumeroTracabilite:
                    return new BluetoothCommand<NumeroTracabilite>(
                        CodesFonction.In,
                        CodesRegistre.NumeroTracabilite,
                        _stationEntityForGetResult.NumeroTracabilite)
                        .BuildTrameCommand(numero => numero.BuildBytes());

                case (byte)CodesRegistre.FirmwareVersion:
                    return new BluetoothCommand<BorneFirmwareVersion>(
                        CodesFonction.In,
                        CodesRegistre.FirmwareVersion, _stationEntityForGetResult.VersionLogicielle)
                        .BuildTrameCommand(version => version.BuildBytes());

                case (byte)CodesRegistre.HardwareVersion:
                    return new BluetoothCommand<BorneHardwareVersion>(
                        CodesFonction.In,
                        CodesRegistre.HardwareVersion, _stationEntityForGetResult.VersionMaterielle)
                        .BuildTrameCommand(version => version.BuildBytes());

                case (byte)CodesRegistre.PresenceKitCom:
                    return new BluetoothCommand<bool>(
                        CodesFonction.In,
                        CodesRegistre.PresenceKitCom, _stationEntityForGetResult.PresenceKitCom)
                        .BuildTrameCommand(numero => new[] { Convert.ToByte(numero) });

                case (byte)CodesRegistre.AutomationCapacity:
                    return new BluetoothCommand<AutomationModeCapacities>(
                        CodesFonction.In,
                        CodesRegistre.AutomationCapacity, _stationEntityForGetResult.AutomationCapacity)
                        .BuildTrameCommand(data => BitConverter.GetBytes((int)((byte)data)).Take(1).ToArray());

                case (byte)CodesRegistre.EtatCharge:
                    return new BluetoothCommand<ChargeStatus>(
                        CodesFonction.In,
                        CodesRegistre.EtatCharge, _stationEntityForGetResult.ChargeStatus)
                        .BuildTrameCommand(data => BitConverter.GetBytes((int)data).Take(1).ToArray());

                case (byte)CodesRegistre.ErrorCodification:
                    return new BluetoothCommand<ErreurCodification>(
                        CodesFonction.In,
                        CodesRegistre.ErrorCodification, _stationEntityForGetResult.ErrorCodification)
                        .BuildTrameCommand(data => BitConverter.GetBytes((int)data).Take(1).ToArray());

                case (byte)CodesRegistre.EtatBorne:
                    return new BluetoothCommand<EtatBorne>(
                        CodesFonction.In,
                        CodesRegistre.EtatBorne, _stationEntityForGetResult.EtatBorne)
                        .BuildTrameCommand(data => BitConverter.GetBytes((int)data).Take(1).ToArray());

                case (byte)CodesRegistre.CourantAssigne:

                    // Copies the list so that appending CourantAssigne leaves the station's
                    // CourantCharge unchanged. A null CourantCharge throws here.
                    var curent = new List<byte>(_stationEntityForGetResult.CourantCharge);
                    // CourantAssigne is always the last byte of this reply.
                    curent.Add(_stationEntityForGetResult.CourantAssigne);

                    return new BluetoothCommand<List<byte>>(
                        CodesFonction.In,
                        CodesRegistre.CourantAssigne,
                        curent).BuildTrameCommand(data => data.ToArray()).ToArray();

                case (byte)CodesRegistre.ModeCharge:
                    return new BluetoothCommand<ModeCharge>(
                        CodesFonction.In,
                        CodesRegistre.ModeCharge,
                        _stationEntityForGetResult.ModeCharge)
                        .BuildTrameCommand(data => BitConverter.GetBytes((int)data).Take(1).ToArray());

                case (byte)CodesRegistre.ParametreChargeDifferee:
                    return new BluetoothCommand<BornePlanning>(
                        CodesFonction.In,
                        CodesRegistre.ParametreChargeDifferee,
                        _stationEntityForGetResult.Planning)
                        .BuildTrameCommand(data => data.BuildBytes());
                case (byte)CodesRegistre.WifiSsidNetwork:
                    return new BluetoothCommand<string>(
                        CodesFonction.In,
                        CodesRegistre.WifiSsidNetwork,
                        _stationEntityForGetResult.ReseauWifi).BuildTrameCommand(data => Encoding.UTF8.GetBytes(data));

                case (byte)CodesRegistre.WifiKey:
                    return new BluetoothCommand<string>(
                        CodesFonction.In,
                        CodesRegistre.WifiKey,
                        _stationEntityForGetResult.ClefWifi).BuildTrameCommand(data => Encoding.UTF8.GetBytes(data));

                case (byte)CodesRegistre.LancerCharge:
                    return new BluetoothCommand<bool>(
                        CodesFonction.In,
                        CodesRegistre.LancerCharge,
                        _stationEntityForGetResult.LancerCharge)
                        .BuildTrameCommand(numero => new[] { Convert.ToByte(numero) });

                case (byte)CodesRegistre.CodesTransfertTerminal:
                    // Flags the exchange as STK; the reply carries no data.
                    commandType = BluetoothCommandType.STK;
                    return new BluetoothCommand<byte[]>(
                        CodesFonction.In,
                        CodesRegistre.CodesTransfertTerminal)
                        .BuildTrameCommand();

                case (byte)CodesRegistre.RapportDerniereCharge:
                    return new BluetoothCommand<RapportCharge>(
                        CodesFonction.In,
                        CodesRegistre.RapportDerniereCharge,
                        _stationEntityForGetResult.RapportDerniereCharge)
                        .BuildTrameCommand(rapport => rapport.BuildBytes());

                case (byte)CodesRegistre.DeviceAddress:
                    return new BluetoothCommand<byte[]>(
                        CodesFonction.In,
                        CodesRegistre.DeviceAddress,
                        _stationEntityForGetResult.DeviceAddress)
                        .BuildTrameCommand(adress => HexadecimalHelper.UTF8StringToByteArray(HexadecimalHelper.ToHexString(adress, string.Empty)));

                case (byte)CodesRegistre.HardwareId:
                    return new BluetoothCommand<byte[]>(
                        CodesFonction.In,
                        CodesRegistre.HardwareId,
                        _stationEntityForGetResult.HardwareId)
                        .BuildTrameCommand(id => HexadecimalHelper.UTF8StringToByteArray(HexadecimalHelper.ToHexString(id, string.Empty)));

                default:
                    Debugger.Break();
                    return null;
            }
        }

        private byte[] BuildSpecialResult(ref BluetoothCommandType commandType)
        {
            switch (_lastCommand[2])
            {
                case (byte)CodesRegistre.Ping:
                    // Only a station waiting for a firmware update answers NotClientValue. Every
                    // other state answers ClientValue and switches the exchange to STK.
                    var pingValue = _stationEntityForGetResult.ErrorCodification != ErreurCodification.WaitingFirmwareUpdate
                        ? PingValue.ClientValue
                        : PingValue.NotClientValue;
                    if (pingValue == PingValue.ClientValue)
                        commandType = BluetoothCommandType.STK;

                    return new BluetoothCommand<PingValue>(
                        CodesFonction.Reset,
                        CodesRegistre.Ping, pingValue).BuildTrameCommand(value => new[] { (byte)value });

                case (byte)CodesRegistre.DebutCharge:
                    // The request frame itself is returned as the reply, as the same array
                    // instance.
                    _stationEntityForGetResult.ChargeStatus = ChargeStatus.EnCharge;
                    return this._lastCommand;

                case (byte)CodesRegistre.TentativeAppairageTerminalBluetooth:
                    // Clearing both ids makes later writes to the terminal registers answer
                    // NotClientValue. The pairing attempt is always answered with Fail.
                    _stationEntityForGetResult.DeviceId = null;
                    _stationEntityForGetResult.PlantId = null;
                    return new BluetoothCommand<byte>(
                        CodesFonction.Reset,
                        CodesRegistre.TentativeAppairageTerminalBluetooth, (byte)TransfertTerminalCode.Fail).BuildTrameCommand(value => new[] { value });

                default:
                    Debugger.Break();
                    return null;
            }
        }
        #endregion
        /// <summary>
        /// Copies Length - 5 bytes starting at index 3. For example, a 7-byte frame gives the bytes
        /// at indices 3 and 4. A frame shorter than 6 bytes gives an empty array, so callers that
        /// read [0] would throw.
        /// </summary>
        private byte[] GetLastDataBytes()
        {
            var result = new List<byte>();

            var LastCommandIndex = TrameDataStartingIndex;
            while (result.Count <= _lastCommand.Length - TrameNondataSize)
            {
                result.Add(_lastCommand[LastCommandIndex]);
                LastCommandIndex++;
            }
            return result.ToArray();
        }



    }
}
