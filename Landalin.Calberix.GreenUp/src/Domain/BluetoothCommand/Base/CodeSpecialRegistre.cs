using Landalin.Calberix.GreenUp.Core.Attributes;
namespace Landalin.Calberix.GreenUp.Domain.BluetoothCommand.Base
{
    /// <summary>
    /// Liste des codes spéciaux registres EVlink (défini au CCTP).
    /// </summary>
    public enum CodeSpecialRegistre : byte
    {
        /// <summary>
        /// These bytes reuse 0x01–0x03 from CodesRegistre. Only the enum type, not the value, tells
        /// a special code from a register code.
        /// </summary>
        Ping = 0x01,
        Reset = 0x02,
        Decommissioning = 0x03
    }
}
