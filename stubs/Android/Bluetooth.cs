// Stand-in for Android's Bluetooth LE API (Xamarin.Android's Mono.Android, not served by NuGet here): the adapter, LE scan, GATT client and its callbacks as the Android head calls them, over peripherals "in reach" that the host or a test puts there (BluetoothPeripheral, the stand-in's own hook).
//
// What it does as Android does:
// - The adapter is on at start (off when GREENUP_BLUETOOTH=off); Enable/Disable switch it through TurningOn/TurningOff (about 100 ms). Turning off stops the scans and drops every link.
// - StartLeScan reports every peripheral in reach that advertises one of the filter's services, again at each advertising interval, until StopLeScan.
// - ConnectGatt returns the client at once; OnConnectionStateChange(Connected) follows when the peripheral is in reach (else Disconnected after 30 s).
// - One GATT operation at a time per client: while one is in flight, the next returns false. Each goes over the air in one connection interval,
//   then its callback runs (OnCharacteristicWrite, OnCharacteristicRead, OnDescriptorWrite). A write sends the value the characteristic holds at the call.
// - Notifications reach a client that called SetCharacteristicNotification and wrote the descriptor 2902: the value is set on the client's
//   characteristic object, then OnCharacteristicChanged runs.
// - All callbacks of one client run in order on one thread of their own (Android's binder thread); Close ends them.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Android.Content;
using Android.Runtime;
using Java.Util;

namespace Android.Bluetooth
{
    public enum State { Off = 10, TurningOn = 11, On = 12, TurningOff = 13 }

    public enum GattStatus { Success = 0, ReadNotPermitted = 2, WriteNotPermitted = 3, RequestNotSupported = 6, InvalidOffset = 7, Failure = 257 }

    public enum ProfileState { Disconnected = 0, Connecting = 1, Connected = 2, Disconnecting = 3 }

    [Flags]
    public enum GattProperty { Broadcast = 1, Read = 2, WriteNoResponse = 4, Write = 8, Notify = 16, Indicate = 32 }

    [Flags]
    public enum GattPermission { Read = 1, Write = 16 }

    [Flags]
    public enum GattDescriptorPermission { Read = 1, Write = 16 }

    public enum GattServiceType { Primary = 0, Secondary = 1 }

    public class BluetoothManager : Java.Lang.Object
    {
        internal BluetoothManager() { }
        public BluetoothAdapter Adapter => BluetoothAdapter.DefaultAdapter;
    }

    /// <summary>The device's one adapter. It keeps the running LE scans, one BluetoothDevice per address and the peripherals in reach.</summary>
    public class BluetoothAdapter : Java.Lang.Object
    {
        private readonly Dictionary<ILeScanCallback, CancellationTokenSource> _scans = new Dictionary<ILeScanCallback, CancellationTokenSource>();
        private readonly Dictionary<string, BluetoothDevice> _devices = new Dictionary<string, BluetoothDevice>(StringComparer.Ordinal);
        private readonly List<BluetoothPeripheral> _inReach = new List<BluetoothPeripheral>();
        private int _stateChange;

        protected BluetoothAdapter() { }

        public static BluetoothAdapter DefaultAdapter { get; } = new BluetoothAdapter();

        /// <summary>On at start, unless GREENUP_BLUETOOTH is "off" (the phone's Bluetooth switched off before the app starts).</summary>
        public State State { get; private set; } = Environment.GetEnvironmentVariable("GREENUP_BLUETOOTH") == "off" ? State.Off : State.On;
        public bool IsEnabled => State == State.On;

        /// <summary>Time between two reports of the same peripheral during a scan.</summary>
        public int AdvertisingInterval { get; set; } = 500;

        public interface ILeScanCallback : IJavaObject, IDisposable
        {
            void OnLeScan(BluetoothDevice device, int rssi, byte[] scanRecord);
        }

        public virtual bool Enable()
        {
            if (State == State.On || State == State.TurningOn) return true;
            SwitchTo(State.TurningOn, State.On);
            return true;
        }

        public virtual bool Disable()
        {
            if (State == State.Off || State == State.TurningOff) return true;
            SwitchTo(State.TurningOff, State.Off);
            lock (_scans)
            {
                foreach (var scan in _scans.Values) scan.Cancel();
                _scans.Clear();
            }
            foreach (var peripheral in PeripheralsInReach) peripheral.DropLinks();
            return true;
        }

        private void SwitchTo(State transition, State end)
        {
            var change = Interlocked.Increment(ref _stateChange);
            State = transition;
            Task.Delay(100).ContinueWith(_ => { if (Volatile.Read(ref _stateChange) == change) State = end; });
        }

        /// <summary>Starts reporting the peripherals in reach that advertise one of the services (null = all); false when the adapter is not on.</summary>
        public virtual bool StartLeScan(UUID[] serviceUuids, ILeScanCallback callback)
        {
            if (callback == null) throw new ArgumentNullException(nameof(callback));
            if (!IsEnabled) return false;
            var cts = new CancellationTokenSource();
            lock (_scans)
            {
                if (_scans.ContainsKey(callback)) return false; // Android: "LE Scan has already started"
                _scans[callback] = cts;
            }
            Task.Run(() => ScanAsync(serviceUuids, callback, cts.Token));
            return true;
        }

        public virtual void StopLeScan(ILeScanCallback callback)
        {
            lock (_scans)
            {
                if (_scans.TryGetValue(callback, out var cts)) cts.Cancel();
                _scans.Remove(callback);
            }
        }

        private async Task ScanAsync(UUID[] filter, ILeScanCallback callback, CancellationToken token)
        {
            try
            {
                await Task.Delay(20, token);
                while (!token.IsCancellationRequested && IsEnabled)
                {
                    foreach (var peripheral in PeripheralsInReach)
                    {
                        if (token.IsCancellationRequested) return;
                        if (filter != null && filter.Length > 0 && !filter.Any(u => peripheral.AdvertisedServices.Contains(u))) continue;
                        callback.OnLeScan(GetRemoteDevice(peripheral.Address), peripheral.Rssi, peripheral.ScanRecord());
                    }
                    await Task.Delay(AdvertisingInterval, token);
                }
            }
            catch (OperationCanceledException) { }
            catch (Exception e) { Console.Error.WriteLine("LE scan callback failed: " + e); }
        }

        /// <summary>Address bytes in order, e.g. {0x00,0x11,...} gives "00:11:..."; anything but 6 bytes throws, as on Android.</summary>
        public virtual BluetoothDevice GetRemoteDevice(byte[] address)
        {
            if (address == null || address.Length != 6) throw new ArgumentException("Bluetooth address must have 6 bytes");
            return GetRemoteDevice(string.Join(":", address.Select(b => b.ToString("X2"))));
        }

        public virtual BluetoothDevice GetRemoteDevice(string address)
        {
            if (!BluetoothDevice.IsValidAddress(address)) throw new ArgumentException(address + " is not a valid Bluetooth address");
            BluetoothDevice device;
            lock (_devices)
                if (!_devices.TryGetValue(address, out device)) _devices[address] = device = new BluetoothDevice(address, null);
            // The name is what the peripheral advertises, once it has been in reach.
            var peripheral = FindInReach(address);
            if (peripheral != null) device.Name = peripheral.Name;
            return device;
        }

        // ---- Stand-in hooks (not Android API): the radio environment. ----

        /// <summary>The peripheral can now be scanned and connected.</summary>
        public void PutInReach(BluetoothPeripheral peripheral)
        {
            if (peripheral == null) throw new ArgumentNullException(nameof(peripheral));
            lock (_inReach)
            {
                if (_inReach.Contains(peripheral)) return;
                if (_inReach.Any(p => p.Address == peripheral.Address)) throw new InvalidOperationException("Another peripheral in reach has the address " + peripheral.Address);
                _inReach.Add(peripheral);
            }
        }

        /// <summary>The peripheral leaves: its links drop and scans no longer see it.</summary>
        public void TakeOutOfReach(BluetoothPeripheral peripheral)
        {
            lock (_inReach) if (!_inReach.Remove(peripheral)) return;
            peripheral.DropLinks();
        }

        public IReadOnlyList<BluetoothPeripheral> PeripheralsInReach { get { lock (_inReach) return _inReach.ToArray(); } }

        internal BluetoothPeripheral FindInReach(string address) => PeripheralsInReach.FirstOrDefault(p => p.Address == address);
    }

    public class BluetoothDevice : Java.Lang.Object
    {
        /// <summary>Address as "AA:BB:CC:DD:EE:FF" (upper case).</summary>
        public BluetoothDevice(string address, string name)
        {
            if (!IsValidAddress(address)) throw new ArgumentException(address + " is not a valid Bluetooth address");
            Address = address;
            Name = name;
        }

        public string Address { get; }
        /// <summary>Null until the device has advertised a name.</summary>
        public string Name { get; internal set; }

        /// <summary>Makes the GATT client and starts connecting; the callback hears of the connection (or of its failure) later.</summary>
        public virtual BluetoothGatt ConnectGatt(Context context, bool autoConnect, BluetoothGattCallback callback)
        {
            var gatt = new BluetoothGatt(this, callback ?? throw new ArgumentNullException(nameof(callback)));
            gatt.Connect();
            return gatt;
        }

        public static bool IsValidAddress(string address) =>
            address != null && address.Length == 17 && address.Select((c, i) => i % 3 == 2 ? c == ':' : Uri.IsHexDigit(c) && !char.IsLower(c)).All(ok => ok);

        public override bool Equals(object obj) => obj is BluetoothDevice d && d.Address == Address;
        public override int GetHashCode() => Address.GetHashCode();
        public override string ToString() => Address;
    }

    /// <summary>GATT client of one remote device.</summary>
    public class BluetoothGatt : Java.Lang.Object
    {
        /// <summary>Android's GATT_CONN_TIMEOUT / GATT_ERROR statuses, which the bound enum does not name.</summary>
        private const GattStatus ConnectionTimeout = (GattStatus)8, ConnectFailed = (GattStatus)133;
        private const int ConnectTimeout = 30000;

        private readonly object _gate = new object();
        private readonly Queue<(int delay, Action action)> _callbacks = new Queue<(int, Action)>();
        private readonly HashSet<UUID> _notifying = new HashSet<UUID>();
        private bool _dispatching, _busy, _connected;
        private BluetoothPeripheral _peripheral;

        protected internal BluetoothGatt(BluetoothDevice device, BluetoothGattCallback callback)
        {
            Device = device;
            Callback = callback;
        }

        public BluetoothDevice Device { get; }
        protected BluetoothGattCallback Callback { get; }
        public bool IsClosed { get; private set; }

        /// <summary>Filled by service discovery.</summary>
        public IList<BluetoothGattService> Services { get; } = new List<BluetoothGattService>();

        public BluetoothGattService GetService(UUID uuid) { lock (_gate) return Services.FirstOrDefault(s => s.Uuid.Equals(uuid)); }

        /// <summary>(Re)connects to the device; the result comes through OnConnectionStateChange.</summary>
        public virtual bool Connect()
        {
            lock (_gate) if (IsClosed || _connected) return false;
            Task.Run(async () =>
            {
                var adapter = BluetoothAdapter.DefaultAdapter;
                for (var waited = 0; waited < ConnectTimeout; waited += 50)
                {
                    await Task.Delay(50);
                    lock (_gate) if (IsClosed || _connected) return;
                    var peripheral = adapter.IsEnabled ? adapter.FindInReach(Device.Address) : null;
                    if (peripheral == null) continue;
                    lock (_gate)
                    {
                        if (IsClosed) return;
                        _peripheral = peripheral;
                        _connected = true;
                    }
                    peripheral.Attach(this);
                    Post(0, () => Callback.OnConnectionStateChange(this, GattStatus.Success, ProfileState.Connected));
                    return;
                }
                Post(0, () => Callback.OnConnectionStateChange(this, ConnectFailed, ProfileState.Disconnected));
            });
            return true;
        }

        /// <summary>Ends the link; OnConnectionStateChange(Disconnected) follows.</summary>
        public virtual void Disconnect()
        {
            if (Detach()) Post(0, () => Callback.OnConnectionStateChange(this, GattStatus.Success, ProfileState.Disconnected));
        }

        /// <summary>Ends the link and this client: no callback follows.</summary>
        public virtual void Close()
        {
            Detach();
            lock (_gate)
            {
                IsClosed = true;
                _callbacks.Clear();
            }
        }

        public virtual bool DiscoverServices()
        {
            BluetoothPeripheral peripheral;
            lock (_gate) { if (!_connected || IsClosed) return false; peripheral = _peripheral; }
            Post(peripheral.ConnectionInterval, () =>
            {
                lock (_gate) if (Services.Count == 0) foreach (var s in peripheral.CreateServices()) Services.Add(s);
                Callback.OnServicesDiscovered(this, GattStatus.Success);
            });
            return true;
        }

        public virtual bool ReadCharacteristic(BluetoothGattCharacteristic characteristic)
        {
            if (characteristic == null || (characteristic.Properties & GattProperty.Read) == 0) return false;
            return StartOperation(peripheral =>
            {
                var value = peripheral.OnCharacteristicRead(characteristic.Uuid);
                if (value != null) characteristic.SetValue(value.ToArray());
                return () => Callback.OnCharacteristicRead(this, characteristic, value == null ? GattStatus.ReadNotPermitted : GattStatus.Success);
            });
        }

        public virtual bool WriteCharacteristic(BluetoothGattCharacteristic characteristic)
        {
            if (characteristic == null || (characteristic.Properties & (GattProperty.Write | GattProperty.WriteNoResponse)) == 0) return false;
            var value = characteristic.GetValue()?.ToArray(); // the bytes go out as they are now
            if (value == null) return false;
            return StartOperation(peripheral =>
            {
                var status = peripheral.OnCharacteristicWrite(characteristic.Uuid, value);
                return () => Callback.OnCharacteristicWrite(this, characteristic, status);
            });
        }

        /// <summary>Local only, as on Android: lets notifications of the characteristic through to the callback.</summary>
        public virtual bool SetCharacteristicNotification(BluetoothGattCharacteristic characteristic, bool enable)
        {
            if (characteristic == null) return false;
            lock (_gate)
            {
                if (IsClosed) return false;
                if (enable) _notifying.Add(characteristic.Uuid); else _notifying.Remove(characteristic.Uuid);
            }
            return true;
        }

        public virtual bool WriteDescriptor(BluetoothGattDescriptor descriptor)
        {
            var value = descriptor?.GetValue()?.ToArray();
            if (value == null || descriptor.Characteristic == null) return false;
            return StartOperation(peripheral =>
            {
                var status = peripheral.DescriptorWritten(this, descriptor.Characteristic.Uuid, descriptor.Uuid, value);
                return () => Callback.OnDescriptorWrite(this, descriptor, status);
            });
        }

        /// <summary>One operation in flight: it reaches the peripheral after a connection interval, then its callback runs with the client free again.</summary>
        private bool StartOperation(Func<BluetoothPeripheral, Action> overTheAir)
        {
            BluetoothPeripheral peripheral;
            lock (_gate)
            {
                if (!_connected || IsClosed || _busy) return false;
                _busy = true;
                peripheral = _peripheral;
            }
            Post(peripheral.ConnectionInterval, () =>
            {
                var callback = overTheAir(peripheral);
                lock (_gate) _busy = false;
                callback();
            });
            return true;
        }

        /// <summary>From the peripheral: a notification on this link.</summary>
        internal void Notified(UUID characteristicUuid, byte[] value, int delay) => Post(delay, () =>
        {
            BluetoothGattCharacteristic characteristic;
            lock (_gate)
            {
                if (!_connected || !_notifying.Contains(characteristicUuid)) return;
                characteristic = Services.SelectMany(s => s.Characteristics).FirstOrDefault(c => c.Uuid.Equals(characteristicUuid));
            }
            if (characteristic == null) return;
            characteristic.SetValue(value);
            Callback.OnCharacteristicChanged(this, characteristic);
        });

        /// <summary>From the adapter or the peripheral: the link is gone.</summary>
        internal void LinkLost()
        {
            if (Detach()) Post(0, () => Callback.OnConnectionStateChange(this, ConnectionTimeout, ProfileState.Disconnected));
        }

        private bool Detach()
        {
            BluetoothPeripheral peripheral;
            lock (_gate)
            {
                if (!_connected) return false;
                _connected = false;
                _busy = false;
                _notifying.Clear();
                peripheral = _peripheral;
                _peripheral = null;
            }
            peripheral.Detach(this);
            return true;
        }

        /// <summary>Runs the callbacks of this client one after the other, each after its delay.</summary>
        private void Post(int delay, Action action)
        {
            lock (_gate)
            {
                if (IsClosed) return;
                _callbacks.Enqueue((delay, action));
                if (_dispatching) return;
                _dispatching = true;
            }
            Task.Run(async () =>
            {
                while (true)
                {
                    (int delay, Action action) next;
                    lock (_gate)
                    {
                        if (IsClosed || _callbacks.Count == 0) { _dispatching = false; return; }
                        next = _callbacks.Dequeue();
                    }
                    if (next.delay > 0) await Task.Delay(next.delay);
                    lock (_gate) if (IsClosed) { _dispatching = false; return; }
                    try { next.action(); }
                    catch (Exception e) { Console.Error.WriteLine("GATT callback failed: " + e); }
                }
            });
        }
    }

    public abstract class BluetoothGattCallback : Java.Lang.Object
    {
        protected BluetoothGattCallback() { }

        public virtual void OnConnectionStateChange(BluetoothGatt gatt, GattStatus status, ProfileState newState) { }
        public virtual void OnServicesDiscovered(BluetoothGatt gatt, GattStatus status) { }
        public virtual void OnCharacteristicRead(BluetoothGatt gatt, BluetoothGattCharacteristic characteristic, GattStatus status) { }
        public virtual void OnCharacteristicWrite(BluetoothGatt gatt, BluetoothGattCharacteristic characteristic, GattStatus status) { }
        public virtual void OnCharacteristicChanged(BluetoothGatt gatt, BluetoothGattCharacteristic characteristic) { }
        public virtual void OnDescriptorWrite(BluetoothGatt gatt, BluetoothGattDescriptor descriptor, GattStatus status) { }
        public virtual void OnReadRemoteRssi(BluetoothGatt gatt, int rssi, GattStatus status) { }
    }

    public class BluetoothGattService : Java.Lang.Object
    {
        public BluetoothGattService(UUID uuid, GattServiceType serviceType)
        {
            Uuid = uuid ?? throw new ArgumentNullException(nameof(uuid));
            Type = serviceType;
        }

        public UUID Uuid { get; }
        public GattServiceType Type { get; }
        public IList<BluetoothGattCharacteristic> Characteristics { get; } = new List<BluetoothGattCharacteristic>();

        public bool AddCharacteristic(BluetoothGattCharacteristic characteristic)
        {
            characteristic.Service = this;
            Characteristics.Add(characteristic);
            return true;
        }

        public BluetoothGattCharacteristic GetCharacteristic(UUID uuid) => Characteristics.FirstOrDefault(c => c.Uuid.Equals(uuid));
    }

    public class BluetoothGattCharacteristic : Java.Lang.Object
    {
        private byte[] _value;

        public BluetoothGattCharacteristic(UUID uuid, GattProperty properties, GattPermission permissions)
        {
            Uuid = uuid ?? throw new ArgumentNullException(nameof(uuid));
            Properties = properties;
            Permissions = permissions;
        }

        public UUID Uuid { get; }
        public GattProperty Properties { get; }
        public GattPermission Permissions { get; }
        public BluetoothGattService Service { get; internal set; }
        public IList<BluetoothGattDescriptor> Descriptors { get; } = new List<BluetoothGattDescriptor>();

        /// <summary>Keeps the array itself (not a copy), as Android does.</summary>
        public virtual bool SetValue(byte[] value) { _value = value; return true; }
        public virtual byte[] GetValue() => _value;

        public bool AddDescriptor(BluetoothGattDescriptor descriptor)
        {
            descriptor.Characteristic = this;
            Descriptors.Add(descriptor);
            return true;
        }

        public BluetoothGattDescriptor GetDescriptor(UUID uuid) => Descriptors.FirstOrDefault(d => d.Uuid.Equals(uuid));
    }

    public class BluetoothGattDescriptor : Java.Lang.Object
    {
        private byte[] _value;

        public BluetoothGattDescriptor(UUID uuid, GattDescriptorPermission permissions)
        {
            Uuid = uuid ?? throw new ArgumentNullException(nameof(uuid));
            Permissions = permissions;
        }

        public static IList<byte> EnableNotificationValue => Array.AsReadOnly(new byte[] { 1, 0 });
        public static IList<byte> EnableIndicationValue => Array.AsReadOnly(new byte[] { 2, 0 });
        public static IList<byte> DisableNotificationValue => Array.AsReadOnly(new byte[] { 0, 0 });

        public UUID Uuid { get; }
        public GattDescriptorPermission Permissions { get; }
        public BluetoothGattCharacteristic Characteristic { get; internal set; }

        public virtual bool SetValue(byte[] value) { _value = value; return true; }
        public virtual byte[] GetValue() => _value;
    }

    /// <summary>
    /// Stand-in hook (not Android API): a device on the other side of the radio, put in reach with BluetoothAdapter.PutInReach.
    /// It advertises its name and services, builds its GATT table for each client that connects, receives what clients write
    /// and notifies them. Notifications reach only the clients that wrote the characteristic's descriptor 2902 with 01 00.
    /// </summary>
    public abstract class BluetoothPeripheral
    {
        internal static readonly UUID ClientConfiguration = UUID.FromString("00002902-0000-1000-8000-00805f9b34fb");
        private readonly object _gate = new object();
        private readonly Dictionary<BluetoothGatt, HashSet<UUID>> _clients = new Dictionary<BluetoothGatt, HashSet<UUID>>();

        protected BluetoothPeripheral(string address, string name, params UUID[] advertisedServices)
        {
            if (!BluetoothDevice.IsValidAddress(address)) throw new ArgumentException(address + " is not a valid Bluetooth address");
            Address = address;
            Name = name;
            AdvertisedServices = advertisedServices ?? new UUID[0];
        }

        public string Address { get; }
        public string Name { get; }
        public IReadOnlyList<UUID> AdvertisedServices { get; }
        public int Rssi { get; set; } = -60;
        /// <summary>Milliseconds for one operation or notification over the air.</summary>
        public int ConnectionInterval { get; set; } = 15;
        public bool IsConnected { get { lock (_gate) return _clients.Count > 0; } }

        /// <summary>A fresh GATT table for one client (each client holds its own objects, as on Android).</summary>
        protected internal abstract IEnumerable<BluetoothGattService> CreateServices();

        /// <summary>A client wrote the value (with response); the status goes back to it.</summary>
        protected internal abstract GattStatus OnCharacteristicWrite(UUID characteristic, byte[] value);

        /// <summary>A client reads; null refuses.</summary>
        protected internal virtual byte[] OnCharacteristicRead(UUID characteristic) => null;

        /// <summary>The first client came or the last one left.</summary>
        protected virtual void OnConnectionChanged(bool connected) { }

        /// <summary>Sends the value to every client that enabled notifications on the characteristic, one connection interval each.</summary>
        protected void Notify(UUID characteristic, byte[] value)
        {
            BluetoothGatt[] targets;
            lock (_gate) targets = _clients.Where(c => c.Value.Contains(characteristic)).Select(c => c.Key).ToArray();
            foreach (var gatt in targets) gatt.Notified(characteristic, value.ToArray(), ConnectionInterval);
        }

        /// <summary>The advertising data: flags, the 128-bit service list and the complete local name.</summary>
        public byte[] ScanRecord()
        {
            var record = new List<byte> { 2, 0x01, 0x06 };
            if (AdvertisedServices.Count > 0)
            {
                record.Add((byte)(1 + 16 * AdvertisedServices.Count));
                record.Add(0x07);
                foreach (var uuid in AdvertisedServices)
                {
                    var hex = uuid.ToString().Replace("-", "");
                    record.AddRange(Enumerable.Range(0, 16).Select(i => Convert.ToByte(hex.Substring(30 - 2 * i, 2), 16)));
                }
            }
            if (!string.IsNullOrEmpty(Name))
            {
                var name = System.Text.Encoding.UTF8.GetBytes(Name);
                record.Add((byte)(1 + name.Length));
                record.Add(0x09);
                record.AddRange(name);
            }
            return record.ToArray();
        }

        internal void Attach(BluetoothGatt gatt)
        {
            bool first;
            lock (_gate)
            {
                first = _clients.Count == 0;
                _clients[gatt] = new HashSet<UUID>();
            }
            if (first) OnConnectionChanged(true);
        }

        internal void Detach(BluetoothGatt gatt)
        {
            bool last;
            lock (_gate) last = _clients.Remove(gatt) && _clients.Count == 0;
            if (last) OnConnectionChanged(false);
        }

        internal GattStatus DescriptorWritten(BluetoothGatt gatt, UUID characteristic, UUID descriptor, byte[] value)
        {
            if (!descriptor.Equals(ClientConfiguration) || value.Length != 2) return GattStatus.WriteNotPermitted;
            lock (_gate)
            {
                if (!_clients.TryGetValue(gatt, out var enabled)) return GattStatus.Failure;
                if ((value[0] & 1) != 0) enabled.Add(characteristic); else enabled.Remove(characteristic);
            }
            return GattStatus.Success;
        }

        internal void DropLinks()
        {
            BluetoothGatt[] clients;
            lock (_gate) clients = _clients.Keys.ToArray();
            foreach (var gatt in clients) gatt.LinkLost();
        }
    }
}

namespace Android.Bluetooth.LE
{
    // Only imported by the head (an unused using): a namespace needs one type to exist.
    internal static class NamespaceMarker { }
}
