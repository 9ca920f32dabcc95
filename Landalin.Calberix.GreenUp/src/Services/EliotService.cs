/*
 * Serves plant, device and terms-of-use requests by forwarding them to IEliotProvider together
 * with the signed-in user's access token. It also manages that token through the OAuth providers.
 * The authentication field is the shared state: IsConnected and ConnectUser set it, DisconnectUser
 * clears it, and the Token property refreshes it by blocking on IsConnected. A separate
 * application token, cached in cguToken, goes with the terms-of-use calls. IsConnected also stores
 * the user's country in IDataProvider.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Landalin.Calberix.GreenUp.Core.ParamModels;
using Landalin.Calberix.GreenUp.Domain.EliotModels;
using Landalin.Calberix.GreenUp.Domain.EliotModels.Exceptions;
using Landalin.Calberix.GreenUp.Domain.Exceptions.Eliot;
using Landalin.Calberix.GreenUp.PlatformServices.Contracts;
using Landalin.Calberix.GreenUp.Providers;
using Landalin.Calberix.GreenUp.Providers.Contracts;
using Landalin.Calberix.GreenUp.Services.Contracts;
using Landalin.Calberix.GreenUp.UI.Screens.PageModels;
using Landalin.Calberix.GreenUp.Domain.Enums;
using Landalin.Calberix.GreenUp.Helpers;
using JWT;
using FreshMvvm;
using Microsoft.Identity.Client;
using MvvmHelpers;

namespace Landalin.Calberix.GreenUp.Services
{
    public class EliotService : IEliotAccountService
    {
        #region Private Fields

        private readonly IEliotProvider _eliotProvider;
        private readonly IOAuthAuthenticationTokenProvider _oAuthAuthenticationTokenProvider;
        private readonly IOAuthApplicationTokenProvider _oAuthApplicationTokenProvider;
        private readonly IOutputService _outputService;
        private readonly IAppSettingsProvider _settingsProvider;
        private readonly IDataProvider _dataProvider;

        private const int ConnectAsyncTimeout = 5000;

        #endregion

        #region Properties

        /// <summary>
        /// Tries a silent acquisition when no token has been retrieved or the held one is expired,
        /// blocking on .Result. The last check catches a non-null result whose TokenRetrieved is
        /// false, which IsConnected still reports as success. After a refresh, expiry is not
        /// checked again.
        /// </summary>
        public string Token
        {
            get
            {
                if (authentication == null || !authentication.TokenRetrieved)
                    if (!IsConnected().Result)
                        throw new EliotAcquireTokenFailedException();

                if (authentication != null && authentication.TokenRetrieved && authentication.IsExpired)
                    if (!IsConnected().Result)
                        throw new EliotAcquireTokenFailedException();

                if (authentication == null || !authentication.TokenRetrieved)
                    throw new EliotAcquireTokenFailedException();

                return authentication.Token;

            }
        }

        #endregion

        #region Constructor

        public EliotService(IEliotProvider eliotProvider, IOAuthAuthenticationTokenProvider oAuthAuthenticationTokenProvider, IOAuthApplicationTokenProvider oAuthApplicationTokenProvider, IOutputService outputService, IAppSettingsProvider settingsProvider, IDataProvider dateProvider)
        {
            _eliotProvider = eliotProvider;
            _oAuthAuthenticationTokenProvider = oAuthAuthenticationTokenProvider;
            _oAuthApplicationTokenProvider = oAuthApplicationTokenProvider;
            _outputService = outputService;
            _settingsProvider = settingsProvider;
            _dataProvider = dateProvider;
        }

        #endregion

        #region IEliotAccountService Implementation

        /// <summary>
        /// Each forwarding method reads Token before the provider call, so it can throw
        /// EliotAcquireTokenFailedException before any request is sent.
        /// </summary>
        public async Task<PlantModel> CreateNewPlant(PlantModel newPlant)
        {
            return await _eliotProvider.CreateNewPlant(newPlant, Token);
        }
       

        public async Task<ObservableRangeCollection<PlantModel>> GetAllsPlants()
        {
            return await _eliotProvider.GetAllPlants(Token);
        }

        public async Task<ObservableRangeCollection<DeviceModel>> GetAllModule()
        {
            return await _eliotProvider.GetAllModule(Token);
        }

        public async Task<DeviceCommissioningResponse> CommissionDevice(DeviceModel deviceToComm)
        {
            return await _eliotProvider.CommissionDevice(deviceToComm, Token);
        }

        /// <summary>
        /// Runs three requests one after another, each reading Token again. If one throws, the
        /// later updates are skipped, and the MAC address update runs only when MacAddress is not
        /// null.
        /// </summary>
        public async Task UpdateDevice(DeviceModel deviceToUpdate)
        {
            await _eliotProvider.UpdateDeviceTags(deviceToUpdate, Token);
            await _eliotProvider.UpdateDeviceFirmwareVersion(deviceToUpdate, Token);

            if (deviceToUpdate.MacAddress != null)
            {
                await _eliotProvider.UpdateDeviceMacAdress(deviceToUpdate, Token);
            }
        }

        public async Task<RemoveDeviceResponse> RemoveDevice(string deviceIdtoRemove)
        {
            return await _eliotProvider.RemoveDevice(deviceIdtoRemove, Token);
        }

        public async Task<RemovePlantResponse> RemovePlant(string plantIdToRemove)
        {
            return await _eliotProvider.RemovePlant(plantIdToRemove, Token);
        }

        #endregion

        #region Private Methods
        
        /// <summary>
        /// Runs the password-reset flow and then interactive sign-in, which also follows when the
        /// user cancels the reset. Any other MsalServiceException is swallowed, and the result then
        /// only shows whether an earlier authentication is still held. Because ConnectUser calls
        /// this method again on an AADB2C90118 error, repeated errors repeat the reset and sign-in
        /// cycle.
        /// </summary>
        private async Task<bool> ForgotPassword()
        {
            try
            {
                await _oAuthAuthenticationTokenProvider.ForgotPasswordAsync();
                return await ConnectUser();
            }
            catch (MsalServiceException exception)
            {
                if (exception.ErrorCode == "authentication_canceled")
                {
                    return await ConnectUser();
                }
            }

            return authentication != null;
        }

        #endregion
        
        /// <summary>
        /// Clears both providers' tokens, the local authentication and the CGU acceptance flag.
        /// Then it uses the FreshIOC container to mark the login page, reset the station cache and
        /// navigate, the last only when pageModel is not null. It returns true in every case.
        /// </summary>
        public bool DisconnectUser(FreshBasePageModel pageModel)
        {
            _oAuthAuthenticationTokenProvider.ReleaseToken();
            _eliotProvider.ResetToken();
            authentication = null;
            _dataProvider.CguAccepted = false;

            FreshIOC.Container.Resolve<EliotLoginPageModel>().LogOnNextAppearing();
            FreshMvvm.FreshIOC.Container.Resolve<IStationService>().ResetCache();
            if (pageModel != null)
            {
                FreshIOC.Container.Resolve<INavigationService>().NavigateToNextContainer(pageModel, true);
            }
            return true;
        }

        /// <summary>
        /// A null result leaves authentication as it was, yet "Token retrieved" is still logged.
        /// </summary>
        public async Task<bool> IsConnected()
        {
            _outputService.Info("EliotConnexion", "Trying to acquire token silently");

            var authenticationResult = await _oAuthAuthenticationTokenProvider.AcquireTokenSilentAsync().ConfigureAwait(false);

            Dictionary<string, object> jsonPayload = null;
            // The JWT is decoded without checking its signature, only to read claims. "MOCK_TOKEN"
            // and null results skip decoding.
            if (authenticationResult != null && authenticationResult.Token != "MOCK_TOKEN")
                jsonPayload = JWT.Builder.JwtBuilder.Create().DoNotVerifySignature().Decode<Dictionary<string, object>>(authenticationResult.Token);

            // A payload with "country":"FR" sets UserCountry to "FR". Without that claim, the
            // country name comes from CurrentCulture.
            if (jsonPayload != null && jsonPayload.ContainsKey("country"))
                _dataProvider.UserCountry = jsonPayload["country"].ToString();
            else
                _dataProvider.UserCountry = TranslateHelper.GetCountryNameByCulture(_dataProvider.CurrentCulture.ToCultureInfo());

            _outputService.Info("EliotConnexion", "Token retrieved");

            if (authenticationResult != null)
                authentication = authenticationResult;

            return authenticationResult != null;

        }

        /// <summary>
        /// Reading CguToken may fetch the application token synchronously, and any failure there
        /// propagates.
        /// </summary>
        public async Task<bool> IsCguConnected()
        {
            await Task.FromResult(true); 
            return CguToken != null;
        }

        #region CGU
        private string cguToken;
        /// <summary>
        /// Fetched on first read and whenever the cached value is null or empty.
        /// GetAwaiter().GetResult() blocks and rethrows the provider's own exception. Once the
        /// value is non-empty, this class never fetches it again.
        /// </summary>
        public string CguToken
        {
            get
            {
                if (string.IsNullOrEmpty(cguToken))
                {
                    cguToken = _oAuthApplicationTokenProvider.GetToken().GetAwaiter().GetResult();
                }
                return cguToken;
            }
        }
        #endregion

        /// <summary>
        /// Runs interactive sign-in. Cancellation becomes AuthenticationCanceledByUserException,
        /// and an AADB2C90118 error starts the password-reset flow. Other MsalServiceException
        /// errors are swallowed, so true can come from an earlier sign-in.
        /// </summary>
        public async Task<bool> ConnectUser()
        {
            try
            {
                var authenticationResult = await _oAuthAuthenticationTokenProvider.AcquireTokenAsync();

                if (authenticationResult != null)
                    authentication = authenticationResult;
            }
            catch (MsalServiceException exception)
            {
                /*
                 * Exception to force forgot password if AADB2C90118 is present in the error message.
                 */

                if (exception.ErrorCode == "authentication_canceled")
                    throw new AuthenticationCanceledByUserException();

                if (exception.Message.Contains("AADB2C90118"))
                {
                    await ForgotPassword();
                }

            }

            return authentication != null;
        }

        /// <summary>
        /// Any exception from the profile editor is swallowed, so callers cannot tell whether the
        /// edit succeeded.
        /// </summary>
        public async Task ShowUserProfile()
        {
            try
            {
                await _oAuthAuthenticationTokenProvider.EditEliotProfile().ConfigureAwait(false);
            }
            catch (Exception)
            {
            }

        }

        /// <summary>
        /// Arguments are evaluated left to right, so Token is read before CguToken here and after
        /// it in AcceptTermsOfUse. Either read may block or throw.
        /// </summary>
        public async Task<GetCguConsentResponse> GetTermsOfUseConsentStatus(CGUApiParamModel param)
        {
            return await _eliotProvider.GetTermsOfUseConsentStatus(param, Token, CguToken);
        }

        public async Task<bool> AcceptTermsOfUse(CGUApiParamModel param)
        {
            return await _eliotProvider.AcceptTermsOfUse(param, CguToken, Token);
        }

        #region Members
        /// <summary>
        /// Null means no user is signed in. IsConnected and ConnectUser only ever store non-null
        /// results here, and only DisconnectUser sets it back to null.
        /// </summary>
        private EliotAuthenticationResult authentication;
        #endregion
    }
}
