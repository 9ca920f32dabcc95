/*
 * Event signature carrying a block of bytes received over Bluetooth.
 */
namespace Landalin.Calberix.GreenUp.PlatformServices.Contracts
{
    public delegate void BluetoothFifoReceivedEventHandler(object sender, byte[] e);
}
