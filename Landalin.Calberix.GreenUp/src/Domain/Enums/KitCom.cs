/*
 * Network link choices taken and returned by IBluetoothProvider.SetNetworkUsed: None, RJ45 or
 * Wifi.
 */
namespace Landalin.Calberix.GreenUp.Domain.Enums
{
    public enum KitCom
    {
        None = 0,
        RJ45 = 1,
        Wifi = 2
    }
}
