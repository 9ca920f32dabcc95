/*
 * Memory whose Type reports MemoryType.FLASH; every other setting comes from Memory.
 */
using Landalin.Calberix.GreenUp.Domain.Enums.STK_Enums;

namespace Landalin.Calberix.GreenUp.Domain.STK
{
    internal class FlashMemory : Memory
    {
        public override MemoryType Type => MemoryType.FLASH;
    }
}
