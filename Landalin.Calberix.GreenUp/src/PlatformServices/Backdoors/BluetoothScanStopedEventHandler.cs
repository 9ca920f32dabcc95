/*
 * Event signature raised when a Bluetooth scan stops, carrying only the sender.
 */
namespace Landalin.Calberix.GreenUp.PlatformServices.Backdoors
{
    public delegate void BluetoothScanStopedEventHandler(object sender);
}
