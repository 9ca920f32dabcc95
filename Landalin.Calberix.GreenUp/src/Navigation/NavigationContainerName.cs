/*
 * Names of the root navigation containers; Setup.GetNextNavigation returns one of these and
 * InitializeNavigation matches it to the container built under that name.
 */
namespace Landalin.Calberix.GreenUp.Navigation
{
    public class NavigationContainerName
    {
        public const string ValidateCGUContainer = "FirstNavigationContainer";
        public const string AddStationContainer = "AddStationContainer";
        public const string MainContainer = "MainContainer";
        public const string LoginContainer = "LoginContainer";
        public const string ErrorContainer = "ErrorContainer";
        public const string LoadCurrentStationContainer = "LoadCurrentStationContainer";
    }
}
