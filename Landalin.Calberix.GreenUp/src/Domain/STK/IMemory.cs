/*
 * Describes one target memory area for STK programming: its MemoryType, its total and page sizes,
 * its polling bytes, a delay, and the command bytes for reading and writing.
 */
using Landalin.Calberix.GreenUp.Domain.Enums.STK_Enums;

namespace Landalin.Calberix.GreenUp.Domain.STK
{
    interface IMemory
    {
        MemoryType Type { get; }
        int Size { get; }
        int PageSize { get; }

        byte PollVal1 { get; }
        byte PollVal2 { get; }

        byte Delay { get; }

        byte[] CmdBytesRead { get; }
        byte[] CmdBytesWrite { get; }
    }
}
