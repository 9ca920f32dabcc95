/*
 * Holds shared byte values named for command statuses, a message start and a token.
 */
namespace Landalin.Calberix.GreenUp.Domain.Enums.STK_Enums
{
	public static class STK_Constants
	{
		public static byte STATUS_CMD_OK = 0,
			MESSAGE_START = 0x1B, TOKEN = 0x0E, STATUS_CMD_FAIL = 0xC0,
			STATUS_CMD_INCOMPLETE = 0xC9;
	}
}
