/*
 * Receives Bluetooth LE scan results from the Android adapter and logs each device's name and
 * address to the console. It then republishes the device through a static event, so every receiver
 * instance feeds the same subscribers.
 */
using System;
using Android.Bluetooth;

namespace Landalin.Calberix.GreenUp.Droid.BroadcastReceivers
{
    public class BluetoothReceiver : Java.Lang.Object, BluetoothAdapter.ILeScanCallback
    {
        public delegate void BluetoothDeviceFoundEventHandler(object sender, BluetoothDevice e);
        /// <summary>
        /// Static: handlers receive devices from any receiver instance and stay attached until
        /// removed or until UnregisterAllEventHandlers clears them all.
        /// </summary>
        public static event BluetoothDeviceFoundEventHandler OnBluetoothDeviceFound;

        public BluetoothReceiver()
        {
        }

        public BluetoothReceiver(IntPtr handle, Android.Runtime.JniHandleOwnership transfer) : base(handle, transfer)
        {
         }


        public void UnregisterAllEventHandlers()
        {
            OnBluetoothDeviceFound = null;
        }

        public void OnLeScan(BluetoothDevice device, int rssi, byte[] scanRecord)
        {
            System.Console.WriteLine(string.Format("Device Found : {0} ({1})", device.Name, device.Address));
            InvokeOnBluetoothDeviceFound(device);
        }


        public void Dispose() { }

        public void InvokeOnBluetoothDeviceFound(BluetoothDevice device)
        {
            // Copying to a local means the null check and the call use the same delegate even if
            // handlers change in between.
            var handler = OnBluetoothDeviceFound;
            handler?.Invoke(this, device);
        }

        // The Java handle of this callback, which the adapter hands to Java for the scan.
        public IntPtr Handle
        {
            get { return base.Handle; }
        }
    }
}
