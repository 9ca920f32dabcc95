// Stand-in for a charging station (hardware that can't be had here), seen as a Bluetooth LE peripheral through the Android stand-in:
// its serial-port service carries the station's frames (notes/bluetooth.md §1.2) and, in update mode, the STK500v2 bootloader (§1.4).
// Written from the protocol notes, independently of the app's own frame code.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Android.Bluetooth;
using Java.Util;

namespace Station
{
    /// <summary>
    /// Registers that keep what is written for as long as this object lives, answering in the frame format
    /// <c>01 | FC | REG | data | FF | CRC16 (Modbus, high byte first)</c>; the special commands (ping, reset, decommission);
    /// the clock; and, after the "enter update" read, a bootloader that takes STK500v2 commands and the 260-byte page frames.
    /// The station's MCU restarts behind its BLE module, so resets and updates keep the link up.
    /// </summary>
    public class ChargingStation : BluetoothPeripheral
    {
        public static readonly UUID SerialPortService = UUID.FromString("2456e1b9-26e2-8f83-e744-f34f01e9d701");
        public static readonly UUID Fifo = UUID.FromString("2456e1b9-26e2-8f83-e744-f34f01e9d703");
        public static readonly UUID Credits = UUID.FromString("2456e1b9-26e2-8f83-e744-f34f01e9d704");
        private static readonly UUID ClientConfiguration = UUID.FromString("00002902-0000-1000-8000-00805f9b34fb");

        private const byte Special = 0x03, Read = 0x04, Write = 0x05;
        private const byte Ping = 0x01, Reset = 0x02, Decommission = 0x03;
        public const byte NumeroSerie = 0x01, ReferenceBorne = 0x02, NumeroTracabilite = 0x03, VersionFirmware = 0x04, VersionHardware = 0x05,
            PresenceKitCom = 0x06, AutoModePossibilite = 0x07, PrimaryKey = 0x08, NomBorne = 0x09, Horloge = 0x0A, IdPlant = 0x0B, IdDevice = 0x0C,
            SecondaryKey = 0x0D, TypeDevice = 0x0E, ChargingPointSide = 0x0F, EtatCharge = 0x11, ErreurCodification = 0x12, InfoDernierCharge = 0x14,
            EtatBorne = 0x15, CourantCharge = 0x16, ModeCharge = 0x17, ValeurPlanning = 0x18, Charge = 0x19, DerogationCharge = 0x20,
            CourantSessionEVPlug = 0x21, CourantSessionDomPlug = 0x22, LancerMiseAJour = 0x23, ReseauKitComUtilise = 0x24, NomWifi = 0x25,
            ClefWifi = 0x26, CourantSessionDeCharge = 0x27, ListeWifi = 0x28, DecalageModePermanent = 0x29, MacAdresse = 0x30, IotHubUrl = 0x31,
            HardwareId = 0x32;

        /// <summary>The registers a write cannot change (the write is answered with the value kept).</summary>
        private static readonly byte[] ReadOnly = { NumeroSerie, ReferenceBorne, NumeroTracabilite, VersionFirmware, VersionHardware, PresenceKitCom,
            AutoModePossibilite, TypeDevice, ChargingPointSide, EtatCharge, ErreurCodification, InfoDernierCharge, CourantSessionEVPlug,
            CourantSessionDomPlug, CourantSessionDeCharge, ListeWifi, MacAdresse, HardwareId };
        /// <summary>Written once by commissioning, cleared by decommissioning; a blank one reads as zeros.</summary>
        private static readonly byte[] Provisioning = { PrimaryKey, IdPlant, IdDevice, SecondaryKey, IotHubUrl };
        private static readonly byte[] Blank = Encoding.UTF8.GetBytes("00000000");
        /// <summary>Registers a firmware knows only from the given version on.</summary>
        private static readonly Dictionary<byte, Version> Since = new Dictionary<byte, Version>
        {
            [MacAdresse] = new Version(1, 0, 7),
            [PrimaryKey] = new Version(1, 1, 32), [IdPlant] = new Version(1, 1, 32), [IdDevice] = new Version(1, 1, 32),
            [SecondaryKey] = new Version(1, 1, 32), [IotHubUrl] = new Version(1, 1, 32), [HardwareId] = new Version(1, 1, 32)
        };

        private enum Mode { Firmware, Bootloader, Pages }

        private readonly object _gate = new object();
        private readonly Dictionary<byte, byte[]> _registers = new Dictionary<byte, byte[]>();
        private readonly List<byte> _received = new List<byte>();
        private DateTime _lastReceived;
        private Mode _mode = Mode.Firmware;
        private bool _programming, _lastPageReceived;
        private List<byte[]> _pages = new List<byte[]>();
        private TimeSpan _clockAtSet;
        private DateTime _clockSetAt;

        /// <summary>A station with plain defaults for everything but its identity; change any register through the indexer.</summary>
        public ChargingStation(string name, string address, Version firmware, uint serial, ushort reference)
            : base(address, name, SerialPortService)
        {
            var mac = address.Replace(":", "");
            this[NumeroSerie] = new[] { (byte)(serial >> 16), (byte)(serial >> 8), (byte)serial };
            this[ReferenceBorne] = new[] { (byte)(reference >> 8), (byte)reference };
            this[NumeroTracabilite] = new byte[] { 18, 7 };
            this[VersionFirmware] = new[] { (byte)firmware.Major, (byte)firmware.Minor, (byte)firmware.Build };
            this[VersionHardware] = new byte[] { 1, 2, 0 };
            this[PresenceKitCom] = new byte[] { 0 };
            this[AutoModePossibilite] = new byte[] { 1 };
            foreach (var register in Provisioning) this[register] = Blank;
            this[NomBorne] = Encoding.UTF8.GetBytes(name);
            this[TypeDevice] = new byte[] { 1 };
            this[ChargingPointSide] = new byte[] { 0 };
            this[EtatCharge] = new byte[] { 0x01 };                     // plugged, waiting for start
            this[ErreurCodification] = new byte[] { 0 };
            this[InfoDernierCharge] = new byte[] { 2, 30, 1, 15, 0x0C, 0x1C, 0x07, 0xD0 }; // 2 h 30 at 3.1 kW, 1 h 15 at 2.0 kW
            this[EtatBorne] = new byte[] { 1 };
            this[CourantCharge] = new byte[] { 8, 10, 13, 16, 16 };     // the currents offered, then the one assigned
            this[ModeCharge] = new byte[] { 0 };
            this[ValeurPlanning] = new byte[5];                         // no program
            this[Charge] = new byte[] { 0 };
            this[DerogationCharge] = new byte[] { 0 };
            this[CourantSessionEVPlug] = new byte[] { 0 };
            this[CourantSessionDomPlug] = new byte[] { 0 };
            this[ReseauKitComUtilise] = new byte[] { 0 };
            this[NomWifi] = new byte[0];
            this[ClefWifi] = new byte[0];
            this[CourantSessionDeCharge] = new byte[] { 0 };
            this[ListeWifi] = new byte[0];
            this[DecalageModePermanent] = new byte[] { 0 };
            this[MacAdresse] = Encoding.UTF8.GetBytes(mac);
            this[HardwareId] = Encoding.ASCII.GetBytes("HW" + mac);
            var now = DateTime.Now;
            SetClock((int)now.DayOfWeek == 0 ? 7 : (int)now.DayOfWeek, now.TimeOfDay);
        }

        /// <summary>A register's data bytes as the station holds them (a copy).</summary>
        public byte[] this[byte register]
        {
            get { lock (_gate) return _registers.TryGetValue(register, out var v) ? v.ToArray() : null; }
            set { lock (_gate) _registers[register] = value?.ToArray() ?? throw new ArgumentNullException(nameof(value)); }
        }

        public string Text(byte register) => Encoding.UTF8.GetString(this[register] ?? new byte[0]);
        public Version Firmware { get { var v = this[VersionFirmware]; return new Version(v[0], v[1], v[2]); } }
        public bool InBootloader { get { lock (_gate) return _mode != Mode.Firmware; } }
        public bool IsCommissioned => Provisioning.Any(r => this[r] != null && !IsBlank(this[r]));
        /// <summary>How many times the MCU restarted on a reset command.</summary>
        public int Resets { get; private set; }
        /// <summary>Pages acknowledged in the last programming (the end page not counted).</summary>
        public int PagesWritten { get { lock (_gate) return _pages.Count; } }

        public void PutInReach() => BluetoothAdapter.DefaultAdapter.PutInReach(this);
        public void TakeOutOfReach() => BluetoothAdapter.DefaultAdapter.TakeOutOfReach(this);

        protected override IEnumerable<BluetoothGattService> CreateServices()
        {
            var service = new BluetoothGattService(SerialPortService, GattServiceType.Primary);
            foreach (var uuid in new[] { Fifo, Credits })
            {
                var characteristic = new BluetoothGattCharacteristic(uuid, GattProperty.Write | GattProperty.WriteNoResponse | GattProperty.Notify,
                    GattPermission.Write);
                characteristic.AddDescriptor(new BluetoothGattDescriptor(ClientConfiguration, GattDescriptorPermission.Read | GattDescriptorPermission.Write));
                service.AddCharacteristic(characteristic);
            }
            return new[] { service };
        }

        protected override void OnConnectionChanged(bool connected)
        {
            lock (_gate) _received.Clear();
        }

        /// <summary>Bytes written to the FIFO go to the MCU's serial port; the credits characteristic is accepted and ignored.</summary>
        protected override GattStatus OnCharacteristicWrite(UUID characteristic, byte[] value)
        {
            if (!characteristic.Equals(Fifo)) return GattStatus.Success;
            lock (_gate)
            {
                var now = DateTime.UtcNow;
                if (now - _lastReceived > TimeSpan.FromSeconds(1)) _received.Clear(); // a stale half message is dropped
                _lastReceived = now;
                _received.AddRange(value);
                switch (_mode)
                {
                    case Mode.Firmware: ReceiveFrame(value.Length); break;
                    case Mode.Bootloader: ReceiveStk(); break;
                    case Mode.Pages: ReceivePage(); break;
                }
            }
            return GattStatus.Success;
        }

        // ---- The station firmware: frames ----

        private void ReceiveFrame(int lastPacketLength)
        {
            var n = _received.Count;
            if (_received[0] != 0x01) { _received.Clear(); return; } // not a frame (e.g. a bootloader probe): ignored
            if (n >= 6 && _received[n - 3] == 0xFF && Crc16(_received, n - 2) == (_received[n - 2] << 8 | _received[n - 1]))
            {
                var frame = _received.ToArray();
                _received.Clear();
                Answer(frame[1], frame[2], frame.Skip(3).Take(n - 6).ToArray());
            }
            else if (lastPacketLength < 20) _received.Clear(); // ended without a valid CRC: ignored
        }

        private void Answer(byte function, byte register, byte[] data)
        {
            byte[] reply = null;
            switch (function)
            {
                case Read: reply = ReadRegister(register, data); break;
                case Write: reply = WriteRegister(register, data); break;
                case Special: reply = SpecialCommand(register, data); break;
            }
            if (reply == null) return; // unknown to this firmware: no answer
            var frame = new List<byte> { 0x01, function, register };
            frame.AddRange(reply);
            frame.Add(0xFF);
            var crc = Crc16(frame, frame.Count);
            frame.Add((byte)(crc >> 8));
            frame.Add((byte)crc);
            Send(frame);

            if (function == Read && register == LancerMiseAJour && reply[0] == 2) EnterBootloader();
        }

        private bool Knows(byte register) =>
            _registers.ContainsKey(register) && (!Since.TryGetValue(register, out var since) || FirmwareVersion() >= since);

        private Version FirmwareVersion() { var v = _registers[VersionFirmware]; return new Version(v[0], v[1], v[2]); }

        private byte[] ReadRegister(byte register, byte[] data)
        {
            if (register == LancerMiseAJour) return new[] { data.Length == 1 && data[0] == 2 ? (byte)2 : (byte)0 };
            if (register == Horloge) return Clock();
            return Knows(register) ? _registers[register].ToArray() : null;
        }

        private byte[] WriteRegister(byte register, byte[] data)
        {
            if (register == Horloge)
            {
                if (data.Length != 4 || data[0] < 1 || data[0] > 7 || data[1] > 23 || data[2] > 59 || data[3] > 59) return Clock();
                SetClock(data[0], new TimeSpan(data[1], data[2], data[3]));
                return Clock();
            }
            if (!Knows(register)) return null;
            if (ReadOnly.Contains(register)) return _registers[register].ToArray();
            if (Provisioning.Contains(register))
            {
                // Stored when blank (or already this value); a commissioned station refuses until it is decommissioned.
                var held = _registers[register];
                if (!IsBlank(held) && !held.SequenceEqual(data)) return new byte[] { 0 };
                _registers[register] = data.ToArray();
                return new byte[] { 1 };
            }
            switch (register)
            {
                case CourantCharge:
                    var currents = _registers[CourantCharge];
                    if (data.Length == 1 && currents.Take(currents.Length - 1).Contains(data[0])) currents[currents.Length - 1] = data[0];
                    return new[] { currents[currents.Length - 1] };
                case Charge:
                    var start = data.Length > 0 && data[0] != 0 && _registers[EtatBorne][0] == 1;
                    var status = _registers[EtatCharge][0];
                    if (start && status >= 0x01 && status <= 0x03) _registers[EtatCharge] = new byte[] { 0x04 };
                    if (!start && status == 0x04) _registers[EtatCharge] = new byte[] { 0x01 };
                    _registers[Charge] = new[] { (byte)(start ? 1 : 0) };
                    return _registers[Charge].ToArray();
                case EtatBorne:
                    if (data.Length != 1 || data[0] > 1) return _registers[EtatBorne].ToArray();
                    _registers[EtatBorne] = data.ToArray();
                    if (data[0] == 0 && _registers[Charge][0] == 1) WriteRegister(Charge, new byte[] { 0 });
                    return data.ToArray();
                default:
                    _registers[register] = data.ToArray();
                    return data.ToArray();
            }
        }

        private byte[] SpecialCommand(byte command, byte[] data)
        {
            switch (command)
            {
                case Ping:
                    return new byte[] { 0x02 }; // "I am a station" (the app pings with 01)
                case Reset:
                    Resets++;
                    _registers[Charge] = new byte[] { 0 };
                    var status = _registers[EtatCharge][0];
                    if (status == 0x04) _registers[EtatCharge] = new byte[] { 0x01 };
                    if (status == 0x10) _registers[EtatCharge] = new byte[] { 0x00 };  // a resettable error clears
                    if (_registers[ErreurCodification][0] != 0xFF) _registers[ErreurCodification] = new byte[] { 0 };
                    return new byte[] { 1 };
                case Decommission:
                    // The app sends the device id it commissioned; another id is refused.
                    if (!Knows(IdDevice)) return new byte[] { 1 };
                    var id = _registers[IdDevice];
                    if (!IsBlank(id) && !id.SequenceEqual(data)) return new byte[] { 0 };
                    foreach (var register in Provisioning) _registers[register] = Blank.ToArray();
                    return new byte[] { 1 };
                default:
                    return null;
            }
        }

        private void SetClock(int day, TimeSpan time)
        {
            _clockAtSet = TimeSpan.FromDays(day - 1) + time;
            _clockSetAt = DateTime.UtcNow;
        }

        /// <summary>[day of week 1 (Monday)..7, hour, minute, second], running on from the last time set.</summary>
        private byte[] Clock()
        {
            var t = TimeSpan.FromSeconds(Math.Floor((_clockAtSet + (DateTime.UtcNow - _clockSetAt)).TotalSeconds % TimeSpan.FromDays(7).TotalSeconds));
            return new[] { (byte)(t.Days + 1), (byte)t.Hours, (byte)t.Minutes, (byte)t.Seconds };
        }

        private static bool IsBlank(byte[] value) => value.All(b => b == (byte)'0');

        // ---- The bootloader: STK500v2 messages, then page frames ----

        private void EnterBootloader()
        {
            _mode = Mode.Bootloader;
            _programming = false;
            _received.Clear();
        }

        /// <summary>1B | seq | size (2, big-endian) | 0E | body | XOR of all before.</summary>
        private void ReceiveStk()
        {
            if (_received[0] != 0x1B) { _received.Clear(); return; } // station frames mean nothing to the bootloader
            if (_received.Count < 5) return;
            var size = _received[2] << 8 | _received[3];
            if (_received.Count < size + 6) return;
            var message = _received.Take(size + 6).ToArray();
            _received.Clear();
            if (message[4] != 0x0E || Xor(message, size + 5) != message[size + 5]) return;
            var body = message.Skip(5).Take(size).ToArray();

            byte[] answer;
            switch (body[0])
            {
                case 0x01: // CMD_SIGN_ON
                    answer = new byte[] { 0x01, 0x00, 0x08 }.Concat(Encoding.ASCII.GetBytes("AVRISP_2")).ToArray();
                    break;
                case 0x10: // CMD_ENTER_PROGMODE_ISP
                    _programming = true;
                    answer = new byte[] { 0x10, 0x00 };
                    break;
                case 0x13: // CMD_PROGRAM_FLASH_ISP with no bytes: the page frames follow
                    var ok = _programming && size >= 10 && body[1] == 0 && body[2] == 0;
                    answer = new byte[] { 0x13, ok ? (byte)0x00 : (byte)0xC0 };
                    if (ok)
                    {
                        _pages = new List<byte[]>();
                        _lastPageReceived = false;
                    }
                    break;
                case 0x11: // CMD_LEAVE_PROGMODE_ISP
                    answer = new byte[] { 0x11, 0x00 };
                    break;
                default:
                    answer = new byte[] { body[0], 0xC9 }; // STATUS_CMD_UNKNOWN
                    break;
            }
            var reply = new List<byte> { 0x1B, message[1], (byte)(answer.Length >> 8), (byte)answer.Length, 0x0E };
            reply.AddRange(answer);
            reply.Add(Xor(reply, reply.Count));
            Send(reply);

            if (body[0] == 0x13 && answer[1] == 0x00) _mode = Mode.Pages;
            if (body[0] == 0x11) LeaveProgramming();
        }

        /// <summary>seq (2, big-endian) | 256 data | XOR of the 258 before | 0E, acknowledged with seq | status | XOR.</summary>
        private void ReceivePage()
        {
            if (_received.Count < 260) return;
            var page = _received.Take(260).ToArray();
            _received.Clear();
            var seq = page[0] << 8 | page[1];
            var data = page.Skip(2).Take(256).ToArray();
            byte status;
            if (page[259] != 0x0E || Xor(page, 258) != page[258]) status = 0x01;                 // checksum error
            else if (seq == _pages.Count - 1 && data.SequenceEqual(_pages[seq])) status = 0x00;  // a resend of the last page
            else if (seq != _pages.Count) status = 0x02;                                         // sequence error
            else if (data.All(b => b == 0xFF))
            {
                status = 0xFF;                                                                    // end of writing
                _lastPageReceived = true;
                _mode = Mode.Bootloader;
            }
            else
            {
                _pages.Add(data);
                status = 0x00;
            }
            Send(new[] { page[0], page[1], status, (byte)(page[0] ^ page[1] ^ status) });
        }

        /// <summary>A complete known image starts as the new firmware; with no page written the old one starts again; otherwise the bootloader stays.</summary>
        private void LeaveProgramming()
        {
            _programming = false;
            var version = _lastPageReceived ? Stations.VersionOfImage(_pages) : null;
            if (version != null) _registers[VersionFirmware] = new[] { (byte)version.Major, (byte)version.Minor, (byte)version.Build };
            if (version != null || (_pages.Count == 0 && !_lastPageReceived)) _mode = Mode.Firmware;
            _lastPageReceived = false;
        }

        // ---- Link ----

        /// <summary>The BLE module notifies what the MCU sends, 20 bytes at a time.</summary>
        private void Send(IList<byte> bytes)
        {
            for (var i = 0; i < bytes.Count; i += 20) Notify(Fifo, bytes.Skip(i).Take(20).ToArray());
        }

        /// <summary>Modbus CRC-16: initial FFFF, reflected polynomial A001.</summary>
        internal static int Crc16(IList<byte> bytes, int count)
        {
            var crc = 0xFFFF;
            for (var i = 0; i < count; i++)
            {
                crc ^= bytes[i];
                for (var bit = 0; bit < 8; bit++) crc = (crc & 1) != 0 ? (crc >> 1) ^ 0xA001 : crc >> 1;
            }
            return crc;
        }

        private static byte Xor(IList<byte> bytes, int count)
        {
            byte x = 0;
            for (var i = 0; i < count; i++) x ^= bytes[i];
            return x;
        }
    }
}
