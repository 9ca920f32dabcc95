/*
 * Holds the settable parameters the request builders read (page size, delay, poll values, read and
 * write command bytes), plus Size; subclasses supply only Type.
 */
using Landalin.Calberix.GreenUp.Domain.Enums.STK_Enums;

namespace Landalin.Calberix.GreenUp.Domain.STK
{
    internal abstract class Memory : IMemory
    {
        public abstract MemoryType Type { get; }
        public int Size { get; set; }
        public int PageSize { get; set; }
        public byte PollVal1 { get; set; }
        public byte PollVal2 { get; set; }
        public byte Delay { get; set; }
        public byte[] CmdBytesRead { get; set; }
        public byte[] CmdBytesWrite { get; set; }
    }
}
