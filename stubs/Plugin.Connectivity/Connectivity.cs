// Stand-in for Plugin.Connectivity (not served by NuGet here): network state read from the machine's own interfaces.
using System;
using System.Linq;
using System.Net.NetworkInformation;

namespace Plugin.Connectivity.Abstractions
{
    public delegate void ConnectivityChangedEventHandler(object sender, ConnectivityChangedEventArgs e);

    public class ConnectivityChangedEventArgs : EventArgs
    {
        public bool IsConnected { get; set; }
    }

    public interface IConnectivity
    {
        bool IsConnected { get; }
        event ConnectivityChangedEventHandler ConnectivityChanged;
    }
}

namespace Plugin.Connectivity
{
    using Plugin.Connectivity.Abstractions;

    public static class CrossConnectivity
    {
        private static readonly Lazy<IConnectivity> Implementation = new Lazy<IConnectivity>(() => new ConnectivityImplementation());
        public static IConnectivity Current => Implementation.Value;
    }

    /// <summary>
    /// Connected means some interface is up. Loopback counts (Linux reports it as "unknown",
    /// not "up"), because the app's servers may be local.
    /// </summary>
    public class ConnectivityImplementation : IConnectivity
    {
        public event ConnectivityChangedEventHandler ConnectivityChanged;

        public ConnectivityImplementation()
        {
            try
            {
                NetworkChange.NetworkAvailabilityChanged += (s, e) =>
                    ConnectivityChanged?.Invoke(this, new ConnectivityChangedEventArgs { IsConnected = IsConnected });
            }
            catch (Exception) { /* no change notifications on this platform */ }
        }

        public bool IsConnected
        {
            get
            {
                try
                {
                    return NetworkInterface.GetAllNetworkInterfaces().Any(n =>
                        n.OperationalStatus == OperationalStatus.Up ||
                        (n.NetworkInterfaceType == NetworkInterfaceType.Loopback && n.OperationalStatus != OperationalStatus.Down));
                }
                catch (NetworkInformationException)
                {
                    return NetworkInterface.GetIsNetworkAvailable();
                }
            }
        }
    }
}
