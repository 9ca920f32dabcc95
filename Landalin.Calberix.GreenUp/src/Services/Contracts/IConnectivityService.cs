/*
 * Network reachability check, plus adding and removing change listeners of the Plugin.Connectivity
 * handler type. Each listener that is added should be removed again.
 */
using Plugin.Connectivity.Abstractions;

namespace Landalin.Calberix.GreenUp.Services.Contracts
{
    public interface IConnectivityService
    {
        bool IsConnected();

        void AddConnectivityChangedListener(ConnectivityChangedEventHandler currentOnConnectivityChanged);

        void RemoveConnectivityChangedListener(ConnectivityChangedEventHandler currentConnectivityChanged);
    }
}
