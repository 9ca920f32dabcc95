/*
 * Builds a four-byte read frame with no payload: the read command, memory.PageSize split high byte
 * then low byte, and the first byte of CmdBytesRead.
 */
namespace Landalin.Calberix.GreenUp.Domain.STK
{
    internal class ExecuteReadPageRequest : Request
    {
        internal ExecuteReadPageRequest(byte readCmd, IMemory memory)
        {
            var pageSize = memory.PageSize;
            var cmdBytesRead = memory.CmdBytesRead[0];
            Bytes = new[]
                    {
                        readCmd,                  
                        (byte)(pageSize >> 8),    
                        (byte)(pageSize & 0xFF),  
                        cmdBytesRead              
                    };
        }
    }
}
