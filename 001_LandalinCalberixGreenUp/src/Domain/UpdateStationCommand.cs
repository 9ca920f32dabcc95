using System;
using Landalin.Calberix.GreenUp.Domain.Enums.STK_Enums;
using Landalin.Calberix.GreenUp.Helpers;

namespace Landalin.Calberix.GreenUp.Domain
{
    public class UpdateStationCommand
    {
        private const byte DeviceCode = 0xb2;
        private const byte DeviceRevision = 0x00;
        private const byte LockBytes = 0x01;
        private const byte FuseBytes = 0x03;
        private const byte Timeout = 0xc8;
        private const byte StabDelay = 0x64;
        private const byte CmdExeDelay = 0xff;
        private const byte SynchLoops = 0x20;
        private const byte ByteDelay = 0x00;
        private const byte PollIndex = 0x03;
        private const byte PollValue = 0x53;
        private const byte cmd0 = 0xAC;
        private const byte cmd1 = 0x53;
        private const byte cmd2 = 0x00;
        private const byte cmd3 = 0x00;

        public byte[] BuildOpenProgramModeCommand()
        {
            return new byte[] { 0x10 };
        }

        public byte[] BuildSignOnModeCommand()
        {
            return new byte[] { 0x01 };
        }

        public byte[] BuildCloseProgramModeCommand()
        {
            return new byte[] { 0x11, 0x01,0x01 };
        }

        /// <summary>
        /// The frame is: start byte, sequence, two-byte big-endian body length, token, body, then
        /// checksum. For example, a 3-byte body gives a 9-byte frame with length bytes 0x00 0x03.
        /// </summary>
        private byte[] PrepareSTKv2Cmd(byte[] CommandByte, byte sequence)
        {
            try
            {
                var command_length = CommandByte.Length;
                var allocation_length = command_length + 6;
                var TempByte = new byte[allocation_length];

                TempByte[0] = STK_Constants.MESSAGE_START;
                TempByte[1] = sequence;
                TempByte[2] = (byte)(command_length >> 8);
                TempByte[3] = (byte)(command_length & 0xFF);
                TempByte[4] = STK_Constants.TOKEN;
                for (var i = 0; i < CommandByte.Length; i++)
                {
                    TempByte[i + 5] = CommandByte[i];
                }
                // The checksum is computed over the whole buffer while its last slot is still
                // zero.
                TempByte[allocation_length - 1] = CRCHelper.STKChecksum(TempByte);

                return TempByte;
            }
            catch (Exception)
            {
                throw;
            }
        }
    }
}
