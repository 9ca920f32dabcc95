/*
 * Kinds of Bluetooth command, split into Normal, STK programming and Write.
 */
namespace Landalin.Calberix.GreenUp.PlatformServices.Backdoors.Factories
{
    public enum BluetoothCommandType
    {
        Normal,
        STK,
        Write,
    }
}
