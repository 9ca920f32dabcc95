/*
 * Drives the terms-of-use consent screen. On load it asks the account service whether consent is
 * still required, and if not it sets the shared CguAccepted flag and moves straight to the next
 * container. Otherwise it fetches the terms-of-use and privacy-policy documents, downloads their
 * text from the returned URLs and exposes them as two unchecked items in ListCgu. Each item's
 * PropertyChanged re-raises IsAllCGUAccepted, so the view can follow the checkboxes. The validate
 * command then records acceptance of both documents, sets CguAccepted and navigates on.
 */
using Landalin.Calberix.GreenUp.Core;
using Landalin.Calberix.GreenUp.Core.ParamModels;
using Landalin.Calberix.GreenUp.Services.Contracts;
using Landalin.Calberix.GreenUp.Providers.Contracts;
using System;
using MvvmHelpers;
using System.Windows.Input;
using Landalin.Calberix.GreenUp.Domain.EliotModels;
using Landalin.Calberix.GreenUp.Domain.EliotModels.Enums;
using Landalin.Calberix.GreenUp.Domain.Enums;
using Landalin.Calberix.GreenUp.Helpers.SafeFormsCommand;
using Landalin.Calberix.GreenUp.UI.Resources.Locations;
using Landalin.Calberix.GreenUp.UI.Screens.Models;
using Landalin.Calberix.GreenUp.Core.UI.PageModels;
using System.Net.Http;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using Application = Xamarin.Forms.Application;
using HttpClient = System.Net.Http.HttpClient;

namespace Landalin.Calberix.GreenUp.UI.Screens.PageModels
{
    public class CGUPageModel : PageModelBase
    {
        /// <summary>
        /// Assigned from Application.Current on each appearance; the `as` cast leaves it null when
        /// the current application is not an App.
        /// </summary>
        private App app;
        private int? _cguVersion;
        private string _cguHtml;

        public string CguHtml
        {
            get => _cguHtml;
            set
            {
                // Ordinal comparison means only an exact character match suppresses the
                // notification, and null to null also counts as unchanged.
                if (string.Equals(_cguHtml, value, StringComparison.Ordinal))
                {
                    return;
                }

                _cguHtml = value;
                RaisePropertyChanged();
            }
        }

        #region CTOR
        private readonly INavigationService _navigationService;
        private readonly IOAuthAuthenticationTokenProvider _authenticationTokenProvider;
        private readonly IEliotAccountService _eliotService;
        private readonly IStationService _stationService;
        private readonly IDataProvider _dataProvider;
        private readonly ApiSettings _apiSettings;
        private AzureSettings _azureSettings;
        private IAppSettingsProvider _appSettingsProvider;

        public CGUPageModel(INavigationService navigationService, IOAuthAuthenticationTokenProvider authenticationTokenProvider, ILoggerService loggerService,
            IEliotAccountService eliotService,
            IDataProvider dataProvider,
            IAppSettingsProvider appSettingsProvider)
        {
            _appSettingsProvider = appSettingsProvider;
            _apiSettings = appSettingsProvider.Get().Api;
            _azureSettings = appSettingsProvider.Get().Azure;


            _navigationService = navigationService;
            _authenticationTokenProvider = authenticationTokenProvider;
            _dataProvider = dataProvider;
            _eliotService = eliotService;
        }
        #endregion

        /// <summary>
        /// Starts empty, so IsAllCGUAccepted reads true until LoadDataAsync fills the list.
        /// </summary>
        private ObservableRangeCollection<CGUTemplateModel> _listCgu = new ObservableRangeCollection<CGUTemplateModel>();

        public ObservableRangeCollection<CGUTemplateModel> ListCgu
        {
            get => _listCgu;
            set
            {
                // Assigning the same collection again raises nothing.
                if (Equals(_listCgu, value))
                    return;

                _listCgu = value;

                // A new list changes what IsAllCGUAccepted counts, so dependent bindings are
                // refreshed along with ListCgu itself.
                RaisePropertyChanged(nameof(IsAllCGUAccepted));
                RaisePropertyChanged(nameof(SendCGURefused));
                RaisePropertyChanged();
            }
        }
        public bool IsAllCGUAccepted
        {
            // True when no item has IsValidated false; with two items and only one checked the
            // count is 1, so the result is false.
            get => ListCgu.Count(x => x.IsValidated == false) == 0;

        }
        public override async Task LoadDataAsync()
        {
            await base.LoadDataAsync();

            // The unavailability context covers the whole load, including the early return after
            // navigation.
            using (new ScreenUnavailabilityContext(this))
            {
                var consentParameters = CGUApiParamModelExtensions.GetNewParamForConsent(_appSettingsProvider, _dataProvider);
                var consentStatus = await _eliotService.GetTermsOfUseConsentStatus(consentParameters);

                //if ConsentStatus Required Action is not None => show CGU screen
                if (!consentStatus.RequiredAction.ToLower().Equals(RequiredAction.None.ToString().ToLower()))
                {
                    _dataProvider.CguAccepted = false;
                }
                else //CGU Ok => no need to display
                {

                    //Continue : User already accepted
                    _dataProvider.CguAccepted = true;
                    // Returning here skips the document queries and downloads entirely.
                    _navigationService.NavigateToNextContainer(this);
                    return;
                }

                // Else show
                var cguParameters = new CGUApiParamModel()
                {
                    AppId = _azureSettings.ClientId,
                    DocumentType = _apiSettings.CguParamDocType,
                    Extension = _apiSettings.CguParamExtension,
                    Language = _dataProvider.CurrentCulture.ToString(),
                    Version = "0"
                };

                // recuperation des donnnées CGU
                cguParameters.DocumentType = DocumentTypeEnum.ToU.ToString();
                // One parameter object is reused, and DocumentType (first set from settings) is
                // overwritten before each call, so the two results describe the terms of use and
                // the privacy policy in turn.
                var resultTou = await _eliotService.GetTermsOfUseConsentStatus(cguParameters);

                // recuperation des donnnées PP
                cguParameters.DocumentType = DocumentTypeEnum.Privacy_Policy.ToString();
                var resultPp = await _eliotService.GetTermsOfUseConsentStatus(cguParameters);


                // Each result's Url is fetched as text and becomes the body of one template item.
                var cguTou = await new HttpClient().GetStringAsync(resultTou.Url);
                var cguPp = await new HttpClient().GetStringAsync(resultPp.Url);

                // Both items start unchecked; assigning through the ListCgu setter raises the
                // dependent notifications.
                ListCgu = new ObservableRangeCollection<CGUTemplateModel>
                {
                    new CGUTemplateModel(GreenUpLoc.CGU_Title_TOU, cguTou, GreenUpLoc.CGU_CheckBoxText_ValidationTOU, false, 0),
                    new CGUTemplateModel(GreenUpLoc.CGU_Title_PP, cguPp, GreenUpLoc.CGU_CheckBoxText_ValidationPP, false, 0)
                };

                foreach (var cguTemplateModel in ListCgu)
                {
                    // Without this subscription, ticking a box would change IsAllCGUAccepted with
                    // no notification reaching the view.
                    cguTemplateModel.PropertyChanged += (sender, args) =>
                    {
                        RaisePropertyChanged(nameof(IsAllCGUAccepted));
                    };
                }
            }
        }
        protected override void ViewIsAppearing(object sender, EventArgs e)
        {
            base.ViewIsAppearing(sender, e);


            app = Application.Current as App;
        }

        #region Commands
        /// <summary>
        /// Expression-bodied, so each read builds a new SafeCommand around the async handler.
        /// </summary>
        public ICommand SendCGUValidated => new SafeCommand().Async(SendCGUValidatedExecute);

        private async Task SendCGUValidatedExecute()
        {
            using (new ScreenUnavailabilityContext(this))
            {
                // CGU ok => on va a la vue suivante
                if (!IsAllCGUAccepted)
                    return;

                // Called once per document type, terms of use first; an exception from either call
                // leaves the method before CguAccepted is set and before navigation.
                await _eliotService.AcceptTermsOfUse(new CGUApiParamModel { AppId = "", DocumentType = DocumentTypeEnum.ToU.ToString(), Extension = "", Language = "", Version = "" });
                await _eliotService.AcceptTermsOfUse(new CGUApiParamModel { AppId = "", DocumentType = DocumentTypeEnum.Privacy_Policy.ToString(), Extension = "", Language = "", Version = "" });

                _dataProvider.CguAccepted = true;
            }
            // Runs after the using block is disposed, so the screen is released before navigating.
            _navigationService.NavigateToNextContainer(this);
        }

        public ICommand SendCGURefused => new SafeCommand(SendCGURefusedExecute);

        private void SendCGURefusedExecute()
        {
            // The alert message is the number of documents still unchecked.
            CoreMethods.DisplayAlert("titre", ListCgu.Count(x => x.IsValidated == false).ToString(), "Ok");
        }
        #endregion
    }
}
