// Stand-in for Android's Bluetooth LE API (Xamarin.Android's Mono.Android, not served by NuGet here): the types and members the Android head calls, holding the adapter's and GATT objects' own state; no peripheral answers yet (GATT operations return false, "not started").
using System;
using System.Collections.Generic;
using System.Linq;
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

    /// <summary>The device's one adapter (on at start). It keeps the running LE scans and one BluetoothDevice per address.</summary>
    public class BluetoothAdapter : Java.Lang.Object
    {
        private readonly Dictionary<ILeScanCallback, UUID[]> _scans = new Dictionary<ILeScanCallback, UUID[]>();
        private readonly Dictionary<string, BluetoothDevice> _devices = new Dictionary<string, BluetoothDevice>(StringComparer.Ordinal);

        protected BluetoothAdapter() { }

        public static BluetoothAdapter DefaultAdapter { get; } = new BluetoothAdapter();

        public State State { get; protected set; } = State.On;
        public bool IsEnabled => State == State.On;

        public interface ILeScanCallback : IJavaObject, IDisposable
        {
            void OnLeScan(BluetoothDevice device, int rssi, byte[] scanRecord);
        }

        public virtual bool Enable() { State = State.On; return true; }

        public virtual bool Disable()
        {
            lock (_scans) _scans.Clear();
            State = State.Off;
            return true;
        }

        /// <summary>Registers the scan (service filter, null = all) while the adapter is on; false when it is off.</summary>
        public virtual bool StartLeScan(UUID[] serviceUuids, ILeScanCallback callback)
        {
            if (callback == null) throw new ArgumentNullException(nameof(callback));
            if (!IsEnabled) return false;
            lock (_scans) _scans[callback] = serviceUuids;
            return true;
        }

        public virtual void StopLeScan(ILeScanCallback callback)
        {
            lock (_scans) _scans.Remove(callback);
        }

        /// <summary>The running LE scans: callback and its service filter.</summary>
        protected KeyValuePair<ILeScanCallback, UUID[]>[] LeScans { get { lock (_scans) return _scans.ToArray(); } }

        /// <summary>Address bytes in order, e.g. {0x00,0x11,...} gives "00:11:..."; anything but 6 bytes throws, as on Android.</summary>
        public virtual BluetoothDevice GetRemoteDevice(byte[] address)
        {
            if (address == null || address.Length != 6) throw new ArgumentException("Bluetooth address must have 6 bytes");
            return GetRemoteDevice(string.Join(":", address.Select(b => b.ToString("X2"))));
        }

        public virtual BluetoothDevice GetRemoteDevice(string address)
        {
            if (!BluetoothDevice.IsValidAddress(address)) throw new ArgumentException(address + " is not a valid Bluetooth address");
            lock (_devices)
            {
                if (!_devices.TryGetValue(address, out var device)) _devices[address] = device = new BluetoothDevice(address, null);
                return device;
            }
        }
    }

    public class BluetoothDevice : Java.Lang.Object
    {
        /// <summary>For the stand-in's peripherals; address as "AA:BB:CC:DD:EE:FF" (upper case).</summary>
        public BluetoothDevice(string address, string name)
        {
            if (!IsValidAddress(address)) throw new ArgumentException(address + " is not a valid Bluetooth address");
            Address = address;
            Name = name;
        }

        public string Address { get; }
        /// <summary>Null when the device advertises no name.</summary>
        public string Name { get; }

        /// <summary>Makes the GATT client object; whether and when the callback hears of a connection is up to the peripheral behind it (none yet).</summary>
        public virtual BluetoothGatt ConnectGatt(Context context, bool autoConnect, BluetoothGattCallback callback) =>
            new BluetoothGatt(this, callback ?? throw new ArgumentNullException(nameof(callback)));

        public static bool IsValidAddress(string address) =>
            address != null && address.Length == 17 && address.Select((c, i) => i % 3 == 2 ? c == ':' : Uri.IsHexDigit(c) && !char.IsLower(c)).All(ok => ok);

        public override bool Equals(object obj) => obj is BluetoothDevice d && d.Address == Address;
        public override int GetHashCode() => Address.GetHashCode();
        public override string ToString() => Address;
    }

    /// <summary>GATT client. With no peripheral behind it every operation returns false (not started), so no callback follows.</summary>
    public class BluetoothGatt : Java.Lang.Object
    {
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

        public BluetoothGattService GetService(UUID uuid) => Services.FirstOrDefault(s => s.Uuid.Equals(uuid));

        public virtual bool Connect() => false;
        public virtual void Disconnect() { }
        public virtual void Close() { IsClosed = true; }
        public virtual bool DiscoverServices() => false;
        public virtual bool ReadCharacteristic(BluetoothGattCharacteristic characteristic) => false;
        public virtual bool WriteCharacteristic(BluetoothGattCharacteristic characteristic) => false;
        public virtual bool SetCharacteristicNotification(BluetoothGattCharacteristic characteristic, bool enable) => false;
        public virtual bool WriteDescriptor(BluetoothGattDescriptor descriptor) => false;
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
}

namespace Android.Bluetooth.LE
{
    // Only imported by the head (an unused using): a namespace needs one type to exist.
    internal static class NamespaceMarker { }
}
