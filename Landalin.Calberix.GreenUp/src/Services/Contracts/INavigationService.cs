/*
 * Page navigation driven from FreshMvvm page models; each call takes the page model it starts
 * from. NavigateTo requires a PageModelBase type, while NavigateToFreshPage accepts any
 * FreshBasePageModel. Container methods take a container name or move to the next container, with
 * isAppStarted true by default.
 */
using Landalin.Calberix.GreenUp.Core.UI.PageModels;
using FreshMvvm;

namespace Landalin.Calberix.GreenUp.Services.Contracts
{
    public interface INavigationService
    {
        /// <summary>
        /// data is handed back on return; animated defaults to true and modal to false.
        /// </summary>
        void GoBack(FreshBasePageModel pageModel, object data, bool animated = true, bool modal = false);

        void NavigateToRoot(FreshBasePageModel pageModel, string containerName);

        void NavigateToContainer(FreshBasePageModel pageModel, string containerName, bool isAppStarted = true);

        void PopToRoot(FreshBasePageModel pageModel);

        void PopToHome(FreshBasePageModel pageModel);

        void NavigateToNextContainer(FreshBasePageModel pageModel, bool isAppStarted = true);

        void NavigateTo<T>(FreshBasePageModel pageModel, object initData = null) where T : PageModelBase;

        void NavigateToFreshPage<TPageModel>(FreshBasePageModel pageModel, object initData = null) where TPageModel : FreshBasePageModel;
    }
}
