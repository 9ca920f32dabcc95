/*
 * Picks the first root navigation container: the main one when the data provider's current station
 * has a DeviceId, otherwise the add-station container.
 */
using FreshMvvm;
using Landalin.Calberix.GreenUp.Core.UI.PageModels;
using Landalin.Calberix.GreenUp.Navigation;
using Landalin.Calberix.GreenUp.Providers.Contracts;

namespace Landalin.Calberix.GreenUp.Helpers
{
    public static class NavigationHelper
    {
        public static void FirstNavigation(PageModelBase pageModel)
        {
            var dataProvider = FreshIOC.Container.Resolve<IDataProvider>();
            // A station saved without a DeviceId (what clearing it saves) counts as none.
            if (dataProvider.CurrentStation?.DeviceId != null)
            {
                pageModel.CoreMethods.SwitchOutRootNavigation(NavigationContainerName.MainContainer);
                // Returning here keeps the add-station switch below from also running.
                return;
            }
            pageModel.CoreMethods.SwitchOutRootNavigation(NavigationContainerName.AddStationContainer);
        }
    }
}
