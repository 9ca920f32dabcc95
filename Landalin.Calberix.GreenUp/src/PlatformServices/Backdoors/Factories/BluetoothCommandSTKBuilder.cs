/*
 * Fakes a charging station's replies to Bluetooth commands. BuildResult reads one byte of the last
 * command received and picks a fixed reply frame for it. BuildFromStringAndAddChecksum then parses
 * that hex text into bytes and appends a one-byte XOR checksum.
 */
using Landalin.Calberix.GreenUp.Domain;
using Landalin.Calberix.GreenUp.Domain.Enums;
using Landalin.Calberix.GreenUp.Helpers;
using Landalin.Calberix.GreenUp.Providers.Contracts;
using FreshMvvm;
using System.Linq;
namespace Landalin.Calberix.GreenUp.PlatformServices.Backdoors.Factories
{
    using MockedData;

    public class BluetoothCommandSTKBuilder : BluetoothCommandBuilder
    {
        public BluetoothCommandSTKBuilder(byte[] lastCommand, StationEntity stationEntityForGetResult) :
                base(lastCommand, stationEntityForGetResult)
        {
        }

        /// <summary>
        /// The reply is chosen by _lastCommand[5], so the command must hold at least six bytes. For
        /// 0x11, 0x13 and 0x01 it sets commandType, while 0x10 and any other value leave the
        /// caller's commandType as it was.
        /// </summary>
        public byte[] BuildResult(ref BluetoothCommandType commandType)
        {
            switch (_lastCommand[5])
            {
                case 0x10:
                    return BuildFromStringAndAddChecksum("1B0100020E1000");
                case 0x11:
                    commandType = BluetoothCommandType.Normal;
                    // get result command
                    return BuildFromStringAndAddChecksum("1B0100020E1100");
                case 0x13:
                    commandType = BluetoothCommandType.Write;
                    return BuildFromStringAndAddChecksum("1B0100020E1300");
                case 0x01:
                    commandType = BluetoothCommandType.STK;
                    return BuildFromStringAndAddChecksum("1B01000B0E0100080102030405060708");
                default:
                    // Any unrecognised value at index 5 gets this single fallback reply.
                    return BuildFromStringAndAddChecksum("1B0100010ECE");
            }
        }

        private byte[] BuildFromStringAndAddChecksum(string result)
        {
            var returnList = HexadecimalHelper.HexStringToByteArray(result).ToList();
            // XOR of every byte in order, for example 0x01, 0x02, 0x04 gives 0x07, which is then
            // added as the last byte.
            byte chk = 0;
            foreach (var elm in returnList)
            {
                chk = (byte)(chk ^ elm);
            }
            returnList.Add(chk);

            return returnList.ToArray();
        }
    }
}
