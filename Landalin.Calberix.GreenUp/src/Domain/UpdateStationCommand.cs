/*
 * Builds the byte messages for a programming session over an STK-named protocol. The three public
 * builders return bare command bodies for sign-on, entering programming mode and leaving it, each
 * led by an STK_Command value. A private helper wraps such a body into a framed message with a
 * sequence byte, a length, a token and a checksum.
 */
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
            return new byte[] { (byte)STK_Command.CMD_ENTER_PROGRMODE_ISP };
        }

        public byte[] BuildSignOnModeCommand()
        {
            return new byte[] { (byte)STK_Command.CMD_SIGN_ON };
        }

        public byte[] BuildCloseProgramModeCommand()
        {
            // Unlike the other builders, leaving programming mode sends two parameter bytes, both
            // 0x01, after the command byte.
            return new byte[] { (byte)STK_Command.CMD_LEAVE_PROGMODE_ISP, 0x01, 0x01 };
        }

        /// <summary>
        /// The frame is: start byte, sequence, two-byte big-endian body length, token, body, then
        /// checksum. For example, a 3-byte body gives a 9-byte frame with length bytes 0x00 0x03.
        /// </summary>
        private byte[] PrepareSTKv2Cmd(byte[] commandBytes, byte sequence)
        {
            try
            {
                var command_length = commandBytes.Length;
                // The six extra bytes are the start byte, sequence, two length bytes and token
                // before the body, plus the checksum after it.
                var allocation_length = command_length + 6;
                var frame = new byte[allocation_length];

                frame[0] = STK_Constants.MESSAGE_START;
                frame[1] = sequence;
                // The body length is split high byte first. For example, a 300-byte body gives
                // 0x01 then 0x2C.
                frame[2] = (byte)(command_length >> 8);
                frame[3] = (byte)(command_length & 0xFF);
                frame[4] = STK_Constants.TOKEN;
                for (var i = 0; i < commandBytes.Length; i++)
                {
                    frame[i + 5] = commandBytes[i];
                }
                // The checksum is computed over the whole buffer while its last slot is still
                // zero.
                frame[allocation_length - 1] = CRCHelper.STKChecksum(frame);

                return frame;
            }
            catch (Exception)
            {
                // A bare rethrow keeps the original stack trace, so a null commandBytes still
                // surfaces to the caller as the same exception.
                throw;
            }
        }
    }
}
