/*
 * Exposes the Connectivity plugin's shared CrossConnectivity.Current instance, so callers can read
 * the current network state and attach or detach handlers on its ConnectivityChanged event.
 */
using Landalin.Calberix.GreenUp.Services.Contracts;
using Plugin.Connectivity;
using Plugin.Connectivity.Abstractions;
namespace Landalin.Calberix.GreenUp.Services
{
    public class ConnectivityService : IConnectivityService
    {
        public bool IsConnected()
        {
            return CrossConnectivity.Current.IsConnected;
        }

        public void AddConnectivityChangedListener(ConnectivityChangedEventHandler currentOnConnectivityChanged)
        {
            CrossConnectivity.Current.ConnectivityChanged += currentOnConnectivityChanged;
        }

        /// <summary>
        /// Detaching only works with the same delegate instance that was passed in when attaching.
        /// </summary>
        public void RemoveConnectivityChangedListener(ConnectivityChangedEventHandler currentOnConnectivityChanged)
        {
            CrossConnectivity.Current.ConnectivityChanged -= currentOnConnectivityChanged;
        }
    }
}
