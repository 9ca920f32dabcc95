namespace Landalin.Calberix.GreenUp.Domain.Enums.STK_Enums
{
    /// <summary>
    /// EndWriting at 0xFF lies apart from the result codes 0x00 to 0x04; OK is 0, which is also the
    /// enum's default.
    /// </summary>
    public enum STK_WriteConstants : byte
    {
        EndWriting = 0xFF,

        // return errors
        OK = 0x00,
        ChecksumError = 0x01,   /// CheckSumError
        SequenceError = 0x02,   /// SequenceError
        Timeout = 0x03,
        ShuttingDown = 0x04 /// Firmware is shutting down
    };
}
