/*
 * Memory kinds an IMemory describes: FLASH 0x00, EEPROM 0x01.
 */
namespace Landalin.Calberix.GreenUp.Domain.Enums.STK_Enums
{
    public enum MemoryType
    {
        FLASH = 0x00,
        EEPROM = 0x01
    };
}
