/*
 * Ends a flow with a single command, which the hardware back button also triggers: it raises
 * IsBusy, waits briefly, pops to the root page and then navigates to the next container before
 * clearing IsBusy.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using Landalin.Calberix.GreenUp.Helpers.SafeFormsCommand;
using Landalin.Calberix.GreenUp.Core.UI.PageModels;
using Landalin.Calberix.GreenUp.Services.Contracts;
using Xamarin.Forms;
using Application = Xamarin.Forms.Application;

namespace Landalin.Calberix.GreenUp.UI.Screens.PageModels
{
    public class CompletePageModel : PageModelEmptyBase
    {
        #region CTOR
        private App _app;
        private readonly INavigationService _navigationService;

        public CompletePageModel(INavigationService navigationService)
        {
            _navigationService = navigationService;
        }
        #endregion

        private bool _isBusy;
        public bool IsBusy
        {
            get => _isBusy;
            set
            {
                if (_isBusy == value)
                    return;

                _isBusy = value;
                RaisePropertyChanged();
            }
        }

        #region Lifecycle
        protected override void ViewIsAppearing(object sender, EventArgs e)
        {
            // IsBusy is raised around the base call and lowered once the App reference is taken.
            IsBusy = true;
            base.ViewIsAppearing(sender, e);

            _app = Application.Current as App;
            IsBusy = false;
        }

        protected override bool OnBackPressed()
        {
            // Back is routed through NextCommand, and returning true stops the default back
            // navigation.
            NextCommand.Execute(null);
            return true;
        }
        #endregion

        #region Commands
        public ICommand NextCommand => new SafeCommand().Async(GoNext);
        private async Task GoNext()
        {
            IsBusy = true;
            // IsBusy is already true during the 200 ms wait, so the view shows the busy state
            // before the stack changes.
            await Task.Delay(200);
            _navigationService.PopToRoot(this);

            // Runs only after PopToRoot, so the next container is reached from the root page.
            _navigationService.NavigateToNextContainer(this, true);

            IsBusy = false;
        }
        #endregion
    }
}
