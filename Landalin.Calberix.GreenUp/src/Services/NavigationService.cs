/*
 * Wraps FreshMvvm page-model navigation so that each move runs on the UI thread through
 * Device.BeginInvokeOnMainThread. Before navigating, most methods give the page model a
 * PageModelCoreMethods built from its current page if it has none, because every push and pop goes
 * through CoreMethods. Container moves either pop the current stack or switch the root navigation
 * container. The next container can be chosen by asynchronous setup logic.
 */
using Landalin.Calberix.GreenUp.Core.UI.Containers;
using Landalin.Calberix.GreenUp.Core.UI.PageModels;
using Landalin.Calberix.GreenUp.Navigation;
using Landalin.Calberix.GreenUp.Services.Contracts;
using Landalin.Calberix.GreenUp.UI.Screens.PageModels;
using FreshMvvm;
using System;
using Xamarin.Forms;

namespace Landalin.Calberix.GreenUp.Services
{
    class NavigationService : INavigationService
    {
        /// <summary>
        /// Does not create CoreMethods, so the page model must already have them; data is handed
        /// along with the pop.
        /// </summary>
        public void GoBack(FreshBasePageModel pageModel, object data, bool animated = true, bool modal = false)
        {
            Device.BeginInvokeOnMainThread(() => 
            {
                pageModel.CoreMethods.PopPageModel(data, modal, animated);
            });
        }

        /// <summary>
        /// If the container is the current one, the current stack is popped to its root; a
        /// different name swaps the app's root navigation to that container.
        /// </summary>
        public void NavigateToRoot(FreshBasePageModel pageModel, string containerName)
        {
            if (pageModel.CoreMethods == null)
            {
                pageModel.CoreMethods = new PageModelCoreMethods(pageModel.CurrentPage, pageModel);
            }
            if (pageModel.CurrentNavigationServiceName == containerName)
            {
                PopToRoot(pageModel);
            }
            else
            {
                Device.BeginInvokeOnMainThread(() => 
                {
                    pageModel.CoreMethods.SwitchOutRootNavigation(containerName);
                });
            }
        }

        public void PopToRoot(FreshBasePageModel pageModel) 
        {
            if (pageModel.CoreMethods == null)
            {
                pageModel.CoreMethods = new PageModelCoreMethods(pageModel.CurrentPage, pageModel);
            }
            Device.BeginInvokeOnMainThread(() => 
            {
                pageModel.CoreMethods.PopToRoot(true);
            });
        }
        
        public void PopToHome(FreshBasePageModel pageModel)
        {
            if (pageModel.CoreMethods == null)
            {
                pageModel.CoreMethods = new PageModelCoreMethods(pageModel.CurrentPage, pageModel);
            }
            // The main container is looked up by name; if it is not a MasterNavigationContainer,
            // the method returns without navigating.
            var mainContainer = FreshIOC.Container.Resolve<IFreshNavigationService>(NavigationContainerName.MainContainer) as MasterNavigationContainer;

            if (mainContainer == null) return;
            
            Device.BeginInvokeOnMainThread(() =>
            {
                // Home is selected in the menu before popping, and PopToRoot dispatches its own
                // pop as a further main-thread call.
                mainContainer.SelectPageMenu<HomePageModel>();
                PopToRoot(pageModel);
            });
        }

        /// <summary>
        /// This is async void: the caller resumes at the first await, and navigation happens later,
        /// once the setup step has named the container.
        /// </summary>
        public async void NavigateToNextContainer(FreshBasePageModel pageModel, bool isAppStarted = true)
        {
            NavigateToContainer(pageModel, await Setup.GetNextNavigation(isAppStarted), isAppStarted);
        }

        public void NavigateToContainer(FreshBasePageModel pageModel, string containerName, bool isAppStarted = true)
        {
            if (pageModel.CoreMethods == null)
            {
                pageModel.CoreMethods = new PageModelCoreMethods(pageModel.CurrentPage, pageModel);
            }
            // NavigateToRoot is called here from the main thread and dispatches again for the
            // actual switch or pop.
            Device.BeginInvokeOnMainThread(() => {
                NavigateToRoot(pageModel, containerName);
            });
        }

        public void NavigateTo<T>(FreshBasePageModel pageModel, object initData = null) where T : PageModelBase
        {
            if (pageModel.CoreMethods == null)
            {
                pageModel.CoreMethods = new PageModelCoreMethods(pageModel.CurrentPage, pageModel);
            }
            Device.BeginInvokeOnMainThread(() => 
            {
                // Pushes non-modally, with animation.
                pageModel.CoreMethods.PushPageModel<T>(initData, false, true);
            });
        }

        public void NavigateToFreshPage<TPageModel>(FreshBasePageModel pageModel, object initData = null) where TPageModel : FreshBasePageModel
        {
            if (pageModel.CoreMethods == null)
            {
                pageModel.CoreMethods = new PageModelCoreMethods(pageModel.CurrentPage, pageModel);
            }
            Device.BeginInvokeOnMainThread(() =>
            {
                pageModel.CoreMethods.PushPageModel<TPageModel>(initData, false, true);
            });
        }
    }
}
