/*
 * BluetoothUpdateFirmwareException subtype with no members, only its implicit parameterless
 * constructor.
 */
namespace Landalin.Calberix.GreenUp.Domain.Exceptions.Bluetooth
{
    public class BluetoothBornInUpdateFirmwareMode : BluetoothUpdateFirmwareException
    {
    }
}
