namespace Landalin.Calberix.GreenUp.Domain.BluetoothCommand.Base
{
    /// <summary>
    /// Liste des codes de fonction EVlink, à rajouter à l'adresse pour obtenir les codes de registre (défini au CCTP).
    /// </summary>
    public enum CodesFonction : byte
    {
        /// <summary>
        /// Only the numeric values matter. Special is 0x03, below Read and Write, so member order
        /// is not code order.
        /// </summary>
        Read = 0x04,
        Write = 0x05,
        Special = 0x03
    }
}
