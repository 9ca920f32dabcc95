namespace Landalin.Calberix.GreenUp.Domain.Enums
{
    /// <summary>
    /// One-byte answer of the station to a provisioning write or a decommissioning: the provider
    /// accepts only Success (1).
    /// </summary>
    public enum TransfertTerminalCode : byte
    {
        Fail = 0x00,
        Success = 0x01
    }
}
