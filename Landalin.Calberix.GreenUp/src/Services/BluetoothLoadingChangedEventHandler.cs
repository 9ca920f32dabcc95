/*
 * Event signature reporting through a bool whether Bluetooth work is in progress.
 */
namespace Landalin.Calberix.GreenUp.Services
{
    public delegate void BluetoothLoadingChangedEventHandler(object sender, bool isLoading);
}
