/*
 * Fakes the station's answer to a long write. Incoming command chunks pile up in a static buffer
 * shared by all instances until it holds at least 260 bytes. Then a single short reply is built
 * and the buffer is replaced with an empty one for the next write.
 */
using Landalin.Calberix.GreenUp.Domain;
using Landalin.Calberix.GreenUp.Domain.Enums;
using Landalin.Calberix.GreenUp.Helpers;
using Landalin.Calberix.GreenUp.Providers.Contracts;
using FreshMvvm;
using System.Collections.Generic;
using System.Linq;

namespace Landalin.Calberix.GreenUp.PlatformServices.Backdoors.Factories
{
    using MockedData;

    public class BluetoothCommandSTKWriteBuilder : BluetoothCommandBuilder
    {
        public static List<byte> AllWriteCommand = new List<byte>();
        public BluetoothCommandSTKWriteBuilder(byte[] lastCommand, StationEntity stationEntityForGetResult) :
                base(lastCommand, stationEntityForGetResult)
        {
        }

        public byte[] BuildResult(ref BluetoothCommandType commandType)
        {
            // While the buffer holds fewer than 260 bytes, null is returned to mean no reply yet.
            if (AllWriteCommand.Count < 260)
            {
                AllWriteCommand.AddRange(_lastCommand);
                if (AllWriteCommand.Count < 260)
                {
                    return null;
                }
            }

            byte stk = 0x00;
            // Skips the first two and last two bytes, so with 260 bytes it checks indices 2 to
            // 257. Only an all-0xFF body sets commandType to STK and copies the firmware version
            // from app settings onto the station entity. Otherwise commandType is unchanged and
            // stk stays 0x00.
            if (AllWriteCommand.GetRange(2, AllWriteCommand.Count - 4).All(b => b == 0xFF))
            {

                AppSettings settings = FreshIOC.Container.Resolve<IAppSettingsProvider>().Get();
                commandType = BluetoothCommandType.STK;
                _stationEntityForGetResult.VersionLogicielle = settings.Borne.BorneFirmwareVersion;
                stk = 0xFF;
            }


            // The reply echoes the first two buffered bytes plus stk, and the checksum step
            // appends their XOR.
            var result = new byte[] { AllWriteCommand[0], AllWriteCommand[1], stk };
            AllWriteCommand = new List<byte>();
            return BuildFromStringAndAddChecksum(result.ToHexString());
        }

        private byte[] BuildFromStringAndAddChecksum(string result)
        {
            var returnList = HexadecimalHelper.HexStringToByteArray(result).ToList();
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
