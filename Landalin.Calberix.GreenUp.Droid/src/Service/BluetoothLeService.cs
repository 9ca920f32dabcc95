/*
 * Acts as the GATT callback for one Bluetooth LE link and serialises the operations sent to it.
 * Reads, writes and notification changes are queued, and only one runs at a time. The callbacks
 * for reads, writes and descriptor writes free the queue and start the next item. Link state
 * changes and characteristic data are passed on as events. A connection is reported only after
 * service discovery succeeds. Close drops the GATT object and any pending work, so the next
 * connection begins with an empty queue.
 */
using Android.Bluetooth;
using Android.Runtime;
using Landalin.Calberix.GreenUp.Droid.Helpers;
using Landalin.Calberix.GreenUp.Droid.Queue;
using Landalin.Calberix.GreenUp.PlatformServices;
using System.Linq;

namespace Landalin.Calberix.GreenUp.Droid.Service
{
    public class BluetoothLeService : BluetoothGattCallback
    {
        #region Events

        public delegate void BluetoothCharacteristicChangedEventHandler(object sender, BluetoothGattCharacteristic characteristic);
        public delegate void BluetoothCharacteristicReadEventHandler(object sender, BluetoothGattCharacteristic characteristic);
        public delegate void BluetoothDeviceConnectedEventHandler(object sender, BluetoothDevice device);
        public delegate void BluetoothDeviceDisconnectedEventHandler(object sender, BluetoothDevice device);

        public event BluetoothDeviceConnectedEventHandler OnBluetoothDeviceConnected;
        public event BluetoothDeviceDisconnectedEventHandler OnBluetoothDeviceDisconnected;
        public event BluetoothCharacteristicChangedEventHandler OnBluetoothCharacteristicChanged;
        public event BluetoothCharacteristicReadEventHandler OnBluetoothCharacteristicRead;

        #endregion

        #region Properties

        /// <summary>
        /// True both before any connection and after a disconnect or Close.
        /// </summary>
        public bool IsDisonnected
        {
            get
            {
                return mConnectionState == STATE_DISCONNECTED;
            }
        }

        #endregion

        #region Membres

        private static readonly int STATE_DISCONNECTED = 0;
        private static readonly int STATE_CONNECTING = 1;
        private static readonly int STATE_CONNECTED = 2;

        /// <summary>
        /// Holds one of the state constants above and changes only in connection callbacks and in
        /// Close.
        /// </summary>
        private int mConnectionState = STATE_DISCONNECTED;
        private BluetoothManager mBluetoothManager;
        private BluetoothAdapter mBluetoothAdapter;
        private string mBluetoothDeviceAddress;
        private BluetoothGatt mBluetoothGatt;

        // Queue
        private BLEQueue bleQueue = null;
        /// <summary>
        /// True when no GATT operation is waiting for its callback. ProcessQueue sets it false and
        /// completion callbacks set it true.
        /// </summary>
        private bool bleQueueIsFree = true;

        #endregion

        #region Constructeur

        /// <summary>
        /// Every instance starts with an empty queue that is free to run.
        /// </summary>
        public BluetoothLeService() : base()
        {
            bleQueue = new BLEQueue();
        }

        #endregion

        #region Methodes publique

        public override void OnConnectionStateChange(BluetoothGatt gatt, GattStatus status, ProfileState newState)
        {
            if (newState == ProfileState.Connected)
            {
                // The GATT object is kept only once the link is up, so queued operations need a
                // connected link before they can be sent.
                mConnectionState = STATE_CONNECTED;
                // Attempts to discover services after successful connection.
                mBluetoothGatt = gatt;
                // Discovery completes in OnServicesDiscovered, which raises the connected event.
                gatt.DiscoverServices();
            }
            else if (newState == ProfileState.Disconnected)
            {
                mConnectionState = STATE_DISCONNECTED;

                // A disconnect only updates the state and raises the event. The GATT object and
                // the queue are released only by Close.
                OnBluetoothDeviceDisconnected?.Invoke(this, gatt.Device);
            }
        }

        public override void OnServicesDiscovered(BluetoothGatt gatt, GattStatus status)
        {
            if (status == GattStatus.Success)
            {
                // Subscribers learn of a connection only after services are known. A failed
                // discovery raises no event.
                OnBluetoothDeviceConnected?.Invoke(this, gatt.Device);
            }
        }

        public override void OnCharacteristicRead(BluetoothGatt gatt, BluetoothGattCharacteristic characteristic, GattStatus status)
        {
            if (status == GattStatus.Success)
            {
                OnBluetoothCharacteristicRead?.Invoke(this, characteristic);
            }
            // The queue is freed even when the read failed, so a failed read does not hold up
            // later items.
            bleQueueIsFree = true;
            ProcessQueue();
        }

        public override void OnCharacteristicChanged(BluetoothGatt gatt, BluetoothGattCharacteristic characteristic)
        {
            OnBluetoothCharacteristicChanged?.Invoke(this, characteristic);
        }

        public override void OnDescriptorWrite(BluetoothGatt gatt, BluetoothGattDescriptor descriptor, GattStatus status)
        {
            // Descriptor writes come from notification items, so this completion frees the queue
            // for the next item.
            bleQueueIsFree = true;
            ProcessQueue();
        }

        public override void OnCharacteristicWrite(BluetoothGatt gatt, BluetoothGattCharacteristic characteristic, GattStatus status)
        {
            // Write completions free the queue whatever the status.
            bleQueueIsFree = true;
            ProcessQueue();
        }

        public override void OnReadRemoteRssi(BluetoothGatt gatt, int rssi, GattStatus status)
        {
            BroadcastRssi(rssi);
        }

        #endregion

        #region Methodes prives

        /// <summary>
        /// Starts the next queued operation only when none is in flight. The flag is cleared before
        /// the item is dispatched, and it is set again only when the call reports that no callback
        /// will come, and then the next item is started. Otherwise the queue stays blocked until
        /// the matching callback, or until Close.
        /// </summary>
        private void ProcessQueue()
        {
            if (bleQueueIsFree)
            {
                bleQueueIsFree = false;
                // A null item means the queue is empty, so the flag is restored and nothing is
                // sent.
                QueueItem myItem = bleQueue.GetNextItem();
                if (myItem == null)
                {
                    bleQueueIsFree = true;
                    return;
                }
                bool willCallBack = false;
                switch (myItem.ItemType)
                {
                    case BLEQueue.ITEM_TYPE_READ:
                        willCallBack = mBluetoothGatt.ReadCharacteristic(myItem.Characteristic);
                        break;
                    case BLEQueue.ITEM_TYPE_WRITE:
                        willCallBack = mBluetoothGatt.WriteCharacteristic(myItem.Characteristic);
                        break;
                    case BLEQueue.ITEM_TYPE_NOTIFICATION:
                        // Start the notify; need to setup the descriptor for notify and wait for callback
                        mBluetoothGatt.SetCharacteristicNotification(myItem.Characteristic, myItem.Enabled);
                        // Notifications are switched on at the peer through the client
                        // characteristic configuration descriptor.
                        BluetoothGattDescriptor descriptor = myItem.Characteristic.GetDescriptor(Java.Util.UUID.FromString(GattAttributes.CLIENT_CHARACTERISTIC_CONFIG));
                        if (descriptor != null)
                        {
                            // The enable or disable value comes from the item's own flag, so one
                            // item can switch notifications either way.
                            descriptor.SetValue((myItem.Enabled ? BluetoothGattDescriptor.EnableNotificationValue : BluetoothGattDescriptor.DisableNotificationValue).ToArray());
                            willCallBack = mBluetoothGatt.WriteDescriptor(descriptor);
                        }
                        else
                        {
                            // A characteristic without that descriptor gets only the local
                            // notification setting, and it is treated as done at once.
                            willCallBack = false;
                        }
                        break;
                }
                if (!willCallBack)
                {
                    bleQueueIsFree = true;
                    // Calls that report no callback are chained here, so a run of failing items is
                    // drained one after another.
                    ProcessQueue();
                }
            }
        }

        private void BroadcastRssi(int rssi)
        {
        }

        public void DiscoverServices()
        {
            // Does nothing until a connection has stored the GATT object.
            mBluetoothGatt?.DiscoverServices();
        }

        public void Close()
        {
            if (mBluetoothGatt == null)
            {
                return;
            }

            // After Close the next connection sets mBluetoothGatt again in
            // OnConnectionStateChange. No callback follows Close, so the operation in flight and
            // those queued for this link are dropped here, and the queue is free for the next one.
            mBluetoothGatt.Close();
            mBluetoothGatt = null;
            mConnectionState = STATE_DISCONNECTED;
            bleQueue = new BLEQueue();
            bleQueueIsFree = true;
        }

        public void ReadCharacteristic(BluetoothGattCharacteristic characteristic)
        {
            // A characteristic without the Read property is not queued. ProcessQueue still runs,
            // so earlier queued work may start.
            if (((int)characteristic.Properties & (int)GattProperty.Read) > 0)
            {
                bleQueue.AddRead(characteristic);
            }
            // If another operation is in flight, this call returns at once and the read waits for
            // that operation's callback.
            ProcessQueue();
        }

        public void SetCharacteristicNotification(BluetoothGattCharacteristic characteristic, bool enabled)
        {
            // The queue keeps the enabled flag, and the dispatch code writes the matching
            // descriptor value.
            if (((int)characteristic.Properties & (int)GattProperty.Notify) > 0)
            {
                bleQueue.AddNotification(characteristic, enabled);
            }
            ProcessQueue();
        }

        /// <summary>
        /// Only characteristics with the Write property are queued. The data goes to the queue
        /// item and is put on its characteristic when the item is sent.
        /// </summary>
        public void WriteCharacteristic(BluetoothGattCharacteristic characteristic, byte[] data)
        {
            if (((int)characteristic.Properties & (int)GattProperty.Write) > 0)
            {
                bleQueue.AddWrite(characteristic, data);
            }
            ProcessQueue();
        }

        public BluetoothGattService GetSerialPortService()
        {
            // Needs a stored GATT object from a connection, and returns the service found by
            // discovery for the serial-port UUID.
            return mBluetoothGatt.GetService(Java.Util.UUID.FromString(GattAttributes.UUID_SERVICE_SERIAL_PORT));
        }
        #endregion
    }
}
