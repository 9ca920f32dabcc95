/*
 * Handles the account sign-in screen. On appearance it either shows the login button or, when the
 * static _retry flag is set, starts sign-in itself; Android makes this check in LoadDataAsync and
 * iOS in ViewIsAppearing. Sign-in checks network connectivity, reuses an existing account session
 * when one is found, otherwise asks the account service to connect the user, and then moves to the
 * next container. _retry and _hideBtn together decide whether the button is shown, and every
 * failure path shows it again.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using Landalin.Calberix.GreenUp.Core;
using Landalin.Calberix.GreenUp.Core.UI.PageModels;
using Landalin.Calberix.GreenUp.Domain.EliotModels.Exceptions;
using Landalin.Calberix.GreenUp.Helpers.SafeFormsCommand;
using Landalin.Calberix.GreenUp.PlatformServices.Contracts;
using Landalin.Calberix.GreenUp.Providers.Contracts;
using Landalin.Calberix.GreenUp.Services.Contracts;
using Landalin.Calberix.GreenUp.UI.Resources.Locations;
using Landalin.Calberix.GreenUp.UI.Resources.Other;
using Xamarin.Forms;
using System.Diagnostics.CodeAnalysis;
using Application = Xamarin.Forms.Application;

namespace Landalin.Calberix.GreenUp.UI.Screens.PageModels
{
    public class EliotLoginPageModel : PageModelBase
    {
        private readonly INavigationService _navigationService;
        private readonly IUIService _uiService;
        private readonly IConnectivityService _connectivityService;
        private readonly IEliotAccountService _eliotAccountService;
        private readonly IApplicationService _applicationService;
        /// <summary>
        /// Set while a sign-in runs or after it succeeds; it keeps an appearance from showing the
        /// button again.
        /// </summary>
        private bool _hideBtn;

        public EliotLoginPageModel(INavigationService navigationService, IUIService uiService, IConnectivityService connectivityService, IEliotAccountService eliotAccountService, IDataProvider dataProvider, IApplicationService applicationService)
        {
            _navigationService = navigationService;
            _uiService = uiService;
            _connectivityService = connectivityService;
            _eliotAccountService = eliotAccountService;
            _applicationService = applicationService;
            // Creating this page flags the station list for reload.
            dataProvider.MyStationsReloadNeeded = true;
        }
        
        private bool _isLoginBtnVisible;

        public bool IsLoginBtnVisible
        {
            get => _isLoginBtnVisible;
            set
            {
                if (_isLoginBtnVisible == value)
                    return;

                _isLoginBtnVisible = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// Null-conditional, so Version is null when no application service was injected.
        /// </summary>
        public string Version => _applicationService?.GetVersion();

        #region Commands

        public ICommand SwitchMockCommand => new SafeCommand().Async(SwitchMockCommandExecute);

        private async Task SwitchMockCommandExecute()
        {
            // The direct cast requires the running application to be an App.
            await((App)Application.Current).TryBeginTestSession();
        }

        public void LogOnNextAppearing()
        {
            // _retry is static, so this affects the next appearance of any instance of this page.
            _retry = true;
        }
        #endregion

        #region Lifecycle

        public override async Task LoadDataAsync()
        {
            // Completes at once; the await only keeps the method asynchronous.
            await Task.FromResult(true);

            if (Device.RuntimePlatform == Device.Android)
            {
                // The button appears only when no retry is pending and no sign-in has hidden it;
                // with _retry set, sign-in starts without user input.
                if (!_retry && !_hideBtn)
                {
                    IsLoginBtnVisible = true;
                }
                else if (_retry)
                    SignIn.Execute(null);
            }
        }

        protected override void ViewIsAppearing(object sender, EventArgs e)
        {
            base.ViewIsAppearing(sender, e);

            // Same decision as in LoadDataAsync, made here for iOS.
            if (Device.RuntimePlatform == Device.iOS)
            {
                if (!_retry && !_hideBtn)
                {
                    IsLoginBtnVisible = true;
                }
                else if (_retry)
                    SignIn.Execute(null);
            }

        }
        #endregion

        #region Commands

        public ICommand SignIn => new SafeCommand().Async(SignInImpl);

        private async Task SignInImpl()
        {
            try
            {
                using (new ScreenUnavailabilityContext(this))
                {
                    // State is reset before any await, so an appearance during sign-in neither
                    // shows the button nor starts another retry.
                    IsLoginBtnVisible = false;
                    _retry = false;
                    _hideBtn = true;

                    if (!_connectivityService.IsConnected())
                    {
                        await _uiService.ShowOhOhPopup(ImagePaths.PictoTutoConnexion, GreenUpLoc.OhOhPopup_EliotConnection);
                        _hideBtn = false;
                        IsLoginBtnVisible = true;
                        return;
                    }

                    // Short-circuit: ConnectUser is called only when the existing-session check
                    // returns false or throws.
                    if (await TestEliotConnection() || await _eliotAccountService.ConnectUser())
                    {
                        _hideBtn = true;
                        _navigationService.NavigateToNextContainer(this);
                    }
                    else
                    {
                        // auto retry if again started //
                        IsLoginBtnVisible = true;
                        _hideBtn = false;
                        // Executes a fresh SignIn command, which starts over from the connectivity
                        // check and repeats for as long as connecting keeps failing.
                        SignIn.Execute(null);
                    }
                }
            }
            catch (AuthenticationCanceledByUserException)
            {
                // A cancellation by the user only restores the button and reports no error.
                IsLoginBtnVisible = true;
                _hideBtn = false;
            }
            catch (Exception ex)
            {
                // Any other exception restores the button and is handed to OnLoadDataError.
                IsLoginBtnVisible = true;
                _hideBtn = false;
                await OnLoadDataError(ex);
            }
        }

        private async Task<bool> TestEliotConnection()
        {
            try
            {
                // Any exception from the check is reported as not connected.
                return await _eliotAccountService.IsConnected();
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Static and initially true, so the first appearance of this page in the process signs in
        /// automatically.
        /// </summary>
        static bool _retry = true;
        #endregion
    }
}
