/*
 * Platform setup, a GPS check and toggle, and async location and scanning permission checks that
 * resolve to a bool.
 */
using System.Threading.Tasks;

namespace Landalin.Calberix.GreenUp.PlatformServices.Contracts
{
    public interface ISetupPlatformService
    {
        void Setup();

        bool IsGpsActivated();

        void TurnGPSOnOff(bool b);

        Task<bool> CheckLocationPermission(bool forceLocation);

        Task<bool> CheckScanningPermissions();
    }
}
