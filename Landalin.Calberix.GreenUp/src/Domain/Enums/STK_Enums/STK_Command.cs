/*
 * Byte command codes for the STK programming exchange: sign-on, parameter read, address load, and
 * entering, leaving, writing and reading flash and EEPROM in ISP mode.
 */
namespace Landalin.Calberix.GreenUp.Domain.Enums.STK_Enums
{
    public enum STK_Command : byte
    {
        CMD_SIGN_ON = 0x01,
        CMD_GET_PARAMETER = 0x03,
        CMD_LOAD_ADDRESS = 0x06,
        CMD_ENTER_PROGRMODE_ISP = 0x10,
        CMD_LEAVE_PROGMODE_ISP = 0x11,
        CMD_PROGRAM_FLASH_ISP = 0x13,
        CMD_READ_FLASH_ISP = 0x14,
        CMD_PROGRAM_EEPROM_ISP = 0x15,
        CMD_READ_EEPROM_ISP = 0x16,
    };
}
