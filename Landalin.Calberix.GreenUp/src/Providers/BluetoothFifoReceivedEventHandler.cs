namespace Landalin.Calberix.GreenUp.Providers
{
    /// <summary>
    /// Same shape as the platform-level received handler, declared separately in the providers
    /// namespace.
    /// </summary>
    public delegate void BluetoothFifoReceivedEventHandler(object sender, byte[] e);
}
