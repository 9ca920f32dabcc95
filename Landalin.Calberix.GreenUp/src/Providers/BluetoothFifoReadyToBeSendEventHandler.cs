/*
 * Event signature carrying a byte block that is ready to send over Bluetooth.
 */
namespace Landalin.Calberix.GreenUp.Providers
{
    public delegate void BluetoothFifoReadyToBeSendEventHandler(object sender, byte[] e);
}
