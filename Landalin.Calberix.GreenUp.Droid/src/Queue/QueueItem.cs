using Android.Bluetooth;

namespace Landalin.Calberix.GreenUp.Droid.Queue
{
    /// <summary>
    /// One queued GATT operation; ItemType is one of BLEQueue's ITEM_TYPE constants, and -1 means
    /// not set.
    /// </summary>
    public class QueueItem
    {
        public int ItemType = -1;
        public BluetoothGattCharacteristic Characteristic;
        // For a notification item: true enables, false disables.
        public bool Enabled;
    }
}
