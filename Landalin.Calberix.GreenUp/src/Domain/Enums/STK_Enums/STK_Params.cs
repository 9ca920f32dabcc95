/*
 * Byte codes for the version parameters: hardware, software major and software minor.
 */
namespace Landalin.Calberix.GreenUp.Domain.Enums.STK_Enums
{
    public enum STK_Params : byte
    {
        PARAM_HW_VER = 0x90,
        PARAM_SW_MAJOR = 0x91,
        PARAM_SW_MINOR = 0x92,
    };
}
