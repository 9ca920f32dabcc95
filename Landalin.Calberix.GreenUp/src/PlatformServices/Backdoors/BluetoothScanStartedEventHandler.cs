/*
 * Event signature raised when a Bluetooth scan starts, carrying only the sender.
 */
namespace Landalin.Calberix.GreenUp.PlatformServices.Backdoors
{
    public delegate void BluetoothScanStartedEventHandler(object sender);
}
