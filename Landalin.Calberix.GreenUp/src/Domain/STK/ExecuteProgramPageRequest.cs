/*
 * Builds the byte frame for writing one page. A ten-byte header is made from the write command,
 * the data length, a fixed 0xc1 byte, the memory's delay, three write-command bytes and two poll
 * values, and the data bytes follow it unchanged.
 */
using System.Linq;
using Landalin.Calberix.GreenUp.Domain.Enums.STK_Enums;

namespace Landalin.Calberix.GreenUp.Domain.STK
{
    internal class ExecuteProgramPageRequest : Request
    {
        internal ExecuteProgramPageRequest(byte writeCmd, IMemory memory,
                                  System.Collections.Generic.IReadOnlyCollection<byte> data)
        {
            var pageSize = data.Count;
            // The length goes high byte first, so 300 data bytes give 0x01 then 0x2C; only the low
            // 16 bits of the count fit. CmdBytesWrite must hold at least three bytes.
            var cmdExecutePgm = new[]
                                {
                                    writeCmd,
                                    (byte)(pageSize >> 8),
                                    (byte)(pageSize & 0xFF),
                                    (byte)0xc1,
                                    memory.Delay,
                                    memory.CmdBytesWrite[0],
                                    memory.CmdBytesWrite[1],
                                    memory.CmdBytesWrite[2],
                                    memory.PollVal1,
                                    memory.PollVal2
                                };
            Bytes = cmdExecutePgm.Concat(data).ToArray();
        }
    }
}
