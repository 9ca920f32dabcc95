/*
 * Base page model that loads its data each time the page appears and reports progress. On every
 * appearing, Init resolves the logger, UI and navigation services once and hooks the page's back
 * button to OnBackPressed. Unless reloading has been switched off, LoadDataAsync then runs on a
 * background task while PageState shows fetching and error flags. Each load is timed and logged,
 * failures show an error popup, and a Bluetooth-off error asks the user to enable Bluetooth and
 * retries when they accept. Subclasses override LoadDataAsync, OnLoadDataError and OnBackPressed.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Threading.Tasks;
using Landalin.Calberix.GreenUp.Core.UI.Models;
using Landalin.Calberix.GreenUp.Core.UI.Pages;
using Landalin.Calberix.GreenUp.Domain.Exceptions;
using Landalin.Calberix.GreenUp.Domain.Exceptions.Bluetooth;
using Landalin.Calberix.GreenUp.Domain.Exceptions.Eliot;
using Landalin.Calberix.GreenUp.Services.Contracts;
using Landalin.Calberix.GreenUp.UI.Popups.PageModels;
using Landalin.Calberix.GreenUp.UI.Resources.Locations;
using Landalin.Calberix.GreenUp.UI.Resources.Other;
using FreshMvvm;
using Xamarin.Forms;

namespace Landalin.Calberix.GreenUp.Core.UI.PageModels
{
    public abstract class PageModelBase : FreshBasePageModel
    {
        #region Fields

        /// <summary>
        /// ViewIsAppearing only reads this flag, so after SetNoLoadOnNextAppearing every later
        /// appearing skips loading until SetLoadOnNextAppearing sets it back.
        /// </summary>
        private bool _reloadOnAppearing = true;


        private INavigationService _navigationService;
        private ILoggerService _loggerService;
        private IUIService _uiService;

        private bool _isBusy;
        /// <summary>
        /// Makes Init resolve services and attach the back handler only once per page model.
        /// </summary>
        private bool _isLoaded;
        private PopupPageModelBase _loadingPopup;
        private TaskCompletionSource<bool> _loadingPopupPushedCompletionSource;

        private PageModelState _pageState;
        private bool _isLoadingEliotData;
        private bool _isLoadingBluetoothData;

        public PageModelState PageState
        {
            get { return _pageState; }
            set
            {
                // Assigning a new state object raises PropertyChanged. Writing the fields of the
                // same instance, as ViewIsAppearing does, does not raise it here.
                if (Equals(_pageState, value))
                    return;
                _pageState = value;
                RaisePropertyChanged();
            }
        }

        public bool IsLoadingEliotData
        {
            get { return _isLoadingEliotData; }
            private set
            {
                if (_isLoadingEliotData == value)
                    return;
                _isLoadingEliotData = value;
                RaisePropertyChanged();
            }
        }

        public bool IsLoadingBluetoothData
        {
            get { return _isLoadingBluetoothData; }
            private set
            {
                if (_isLoadingBluetoothData == value)
                    return;
                _isLoadingBluetoothData = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// This setter has no getter. It inverts its value onto the page: false sets IsLoading,
        /// which also keeps MasterNavigationContainer's menu closed. CurrentPage must be a
        /// PageBase.
        /// </summary>
        public bool IsAvailable { set { ((PageBase)CurrentPage).IsLoading = !value; } }
        /// <summary>
        /// Delay in milliseconds before a pushed loading popup counts as shown.
        /// </summary>
        const int TimeToPushPopup = 1000;
        #endregion

        public void SetLinkOpened()
        {
            // Runs the disappearing logic while the page stays visible, so a loading popup is
            // closed before a link opens.
            ViewIsDisappearing(this, EventArgs.Empty);
        }
        protected virtual bool OnBackPressed()
        {
            return false;
        }

        protected void SetNoLoadOnNextAppearing()
        {
            _reloadOnAppearing = false;
        }

        protected void SetLoadOnNextAppearing()
        {
            _reloadOnAppearing = true;
        }

        protected virtual async Task OnLoadDataError(Exception exception)
        {
            // GreenUpException and EliotException messages are shown as they are. Any other
            // exception calls Debugger.Break and shows the generic localized message.
            if (!(exception is GreenUpException || exception is EliotException))
            {
                Debugger.Break();
            }
            // Resolves the service here if needed, since this can run before Init has set it.
            if (_uiService == null)
            {
                _uiService = FreshIOC.Container.Resolve<IUIService>();
            }
            string exceptionMessaage = (exception is GreenUpException || exception is EliotException) ? exception.Message : GreenUpLoc.Ooh_GenericMessage;
            await _uiService.ShowOhOhPopup(ImagePaths.PictoModalBluetooth, exceptionMessaage);
        }

        public virtual async Task LoadDataAsync()
        {
            // The default does nothing and completes immediately.
            await Task.FromResult(true);
        }

        protected override void ViewIsAppearing(object sender, EventArgs e)
        {
            base.ViewIsAppearing(sender, e);

            // Init runs before the reload check, so the services and the back handler are ready
            // even when loading is skipped.
            Init();

            if (!_reloadOnAppearing)
            {
                return;
            }

            // Loading runs on a pool thread, so ViewIsAppearing returns before the data arrives.
            Task.Run(async () =>
            {
                PageState = new PageModelState
                {
                    IsFetchingError = false,
                    IsFetchingData = true
                };

                // These properties tag both the timing event and any error log with the concrete
                // class name.
                var loadDataProperties = new Dictionary<string, string>
                {
                    { "Class", GetType().Name },
                    { "Method", nameof(LoadDataAsync) }
                };

                bool retryLoadData;
                // The loop repeats only when the user agrees to turn on Bluetooth. If they
                // decline, or any other exception occurs, it runs once.
                do
                {
                    retryLoadData = false;
                    var stopWatch = new Stopwatch();
                    stopWatch.Start();
                    try
                    {
                        await LoadDataAsync();
                        stopWatch.Stop();
                        // Elapsed time is logged only for a load that succeeds.
                        _loggerService.TrackEvent(nameof(LoadDataAsync), new Dictionary<string, double> { { "ElapsedTime", stopWatch.ElapsedMilliseconds } }, loadDataProperties);
                    }
                    catch (BluetoothNotActivatedException)
                    {
                        // This catch comes before the general one, so a Bluetooth-off error is not
                        // logged as an error or shown as a failure.
                        retryLoadData = await _uiService.RequestBluetoothActivation();
                    }
                    catch (Exception ex)
                    {
                        _loggerService.TrackError(ex, loadDataProperties);
                        OnLoadDataError(ex);
                        PageState.IsFetchingError = true;
                    }
                    finally
                    {
                        stopWatch.Stop();
                        // IsFetchingData is cleared after each attempt, including one that is
                        // about to be retried.
                        PageState.IsFetchingData = false;
                    }
                } while (retryLoadData);
            });
        }

        protected override void ViewIsDisappearing(object sender, EventArgs e)
        {
            base.ViewIsDisappearing(sender, e);
            // Leaving the page closes any loading popup it pushed.
            _loadingPopup?.ClosePopup();
        }

        private async void HideLoadingPopup()
        {
            // Waits until ShowLoadingPopup marks the popup as pushed, after TimeToPushPopup, so
            // the close comes after the push.
            if (_loadingPopupPushedCompletionSource != null && await _loadingPopupPushedCompletionSource.Task)
            {
                _loadingPopup?.ClosePopup();
            }
        }

        private async void ShowLoadingPopup()
        {
            // The completion source is created before the push, so HideLoadingPopup called
            // meanwhile waits instead of closing nothing.
            _loadingPopupPushedCompletionSource = new TaskCompletionSource<bool>();
            _loadingPopup = _uiService.PushPopup<LoadingPopupPageModel>();
            await Task.Delay(TimeToPushPopup);
            _loadingPopupPushedCompletionSource.SetResult(true);
        }

        /// <summary>
        /// Answers PageBase.OnBackButtonPressed, which blocks until it gets this result; the
        /// default false lets the page go back.
        /// </summary>
        private void SetBackResult(object sender, EventArgs eventArgs)
        {
            ((PageBase)CurrentPage).SetBackResult(OnBackPressed());
        }

        public void Init()
        {
            if (!_isLoaded)
            {
                _loggerService = FreshIOC.Container.Resolve<ILoggerService>();
                _uiService = FreshIOC.Container.Resolve<IUIService>();
                _navigationService = FreshIOC.Container.Resolve<INavigationService>();
                // Only PageBase pages raise BackButtonPressed; other pages keep the default back
                // behaviour.
                if (CurrentPage is PageBase)
                {
                    ((PageBase)CurrentPage).BackButtonPressed += SetBackResult;
                }
                _isLoaded = true;
            }
        }
    }
}
