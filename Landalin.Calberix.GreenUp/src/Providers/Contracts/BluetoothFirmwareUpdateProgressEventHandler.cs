namespace Landalin.Calberix.GreenUp.Providers.Contracts
{
    /// <summary>
    /// Event on firmware update progress from bluetooth
    /// </summary>
    /// <param name="sender">Sender.</param>
    /// <param name="currentOffset">Current offset written.</param>
    /// <param name="totalToWrite">Total length to write.</param>
    public delegate void BluetoothFirmwareUpdateProgressEventHandler(
        object sender, 
        int currentOffset,
        int totalToWrite);
}
