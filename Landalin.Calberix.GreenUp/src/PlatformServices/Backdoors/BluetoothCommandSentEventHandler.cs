/*
 * Event signature carrying the raw command bytes that were sent.
 */
namespace Landalin.Calberix.GreenUp.PlatformServices.Backdoors
{
    public delegate void BluetoothCommandSentEventHandler(object sender, byte[] command);
}
