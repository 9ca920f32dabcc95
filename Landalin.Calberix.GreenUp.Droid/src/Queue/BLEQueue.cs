using Android.Bluetooth;
using System.Collections.Generic;

namespace Landalin.Calberix.GreenUp.Droid.Queue
{
    /// <summary>
    /// FIFO of pending GATT operations, so a caller can issue them one at a time; the queue itself
    /// does not run them.
    /// </summary>
    public class BLEQueue
    {
        public const int ITEM_TYPE_WRITE = 0;
        public const int ITEM_TYPE_READ = 1;
        public const int ITEM_TYPE_NOTIFICATION = 2;

        private readonly LinkedList<QueueItem> queueItems = new LinkedList<QueueItem>();
        private QueueItem lastItem;

        public void AddWrite(BluetoothGattCharacteristic characteristic, byte[] data)
        {
            // The payload stays with the item; it is put on the shared characteristic only when the
            // item is taken for sending (GetNextItem), so queued writes keep their own bytes.
            var writeQueueItem = new WriteQueueItem()
            {
                ItemType = ITEM_TYPE_WRITE,
                Characteristic = characteristic,
                Data = data
            };
            queueItems.AddLast(writeQueueItem);
        }

        private class WriteQueueItem : QueueItem
        {
            public byte[] Data;
        }

        public void AddRead(BluetoothGattCharacteristic characteristic)
        {
            var readQueueItem = new QueueItem()
            {
                ItemType = ITEM_TYPE_READ,
                Characteristic = characteristic
            };
            queueItems.AddLast(readQueueItem);
        }

        /// <summary>
        /// The enabled flag is stored in the item, so the executor can tell an enable request
        /// from a disable request.
        /// </summary>
        public void AddNotification(BluetoothGattCharacteristic characteristic, bool enabled)
        {
            var notificationQueueItem = new QueueItem()
            {
                ItemType = ITEM_TYPE_NOTIFICATION,
                Characteristic = characteristic,
                Enabled = enabled
            };
            queueItems.AddLast(notificationQueueItem);
        }

        /// <summary>
        /// Removes and returns the head, or null when empty; the item is kept so GetLastItem can
        /// return it, and it becomes null once the queue runs dry.
        /// </summary>
        public QueueItem GetNextItem()
        {
            lastItem = (queueItems == null) || (queueItems.Count == 0) ? null : queueItems.First.Value;
            if (lastItem != null)
            {
                queueItems.RemoveFirst();
            }
            if (lastItem is WriteQueueItem write)
                write.Characteristic.SetValue(write.Data);
            return lastItem;
        }

        public QueueItem GetLastItem()
        {
            return lastItem;
        }

        /// <summary>
        /// Returns the number of pending items; zero means the queue is empty.
        /// </summary>
        public int GetItemCount()
        {
            return queueItems.Count;
        }
    }
}
