/*
 * Wraps the remote plant, device and terms-of-use services behind IEliotProvider, keeping a data
 * client, a device-management client and a terms client in fields shared by all calls. Every
 * public operation first awaits a connection check that keeps showing a popup until the device is
 * online, then builds any missing client from the settings and the token passed in. Several
 * operations log an error through the output service when their client returns null and hand that
 * null back to the caller. ResetToken clears all three clients so that the next call rebuilds them
 * with whatever token it receives.
 */
using System;
using System.Threading.Tasks;
using Landalin.Calberix.GreenUp.PlatformServices.Contracts;
using Landalin.Calberix.GreenUp.Providers.Contracts;
using Landalin.Calberix.GreenUp.Core.EliotClient;
using System.Collections.Generic;
using MvvmHelpers;
using Landalin.Calberix.GreenUp.Domain.EliotModels;
using Landalin.Calberix.GreenUp.Services.Contracts;
using System.Linq.Expressions;
using Newtonsoft.Json.Linq;
using Xamarin.Forms;
using FreshMvvm;
using Landalin.Calberix.GreenUp.UI.Resources.Other;
using Landalin.Calberix.GreenUp.UI.Resources.Locations;
using Landalin.Calberix.GreenUp.UI.Screens.Models;
using System.Net.Http;
using Landalin.Calberix.GreenUp.Core.ParamModels;

namespace Landalin.Calberix.GreenUp.Providers
{
	/// <summary>
	/// Implements IEliotProvider; the API clients are built lazily and reused between calls, so a
	/// token only takes effect when its client is created.
	/// </summary>
	public class EliotProvider : IEliotProvider
	{
		private readonly IOutputService _logger;
        private readonly IConnectivityService _connectivityService;

        /// <summary>
        /// Created by EnsureConnection with the token of the call that finds it null, and cleared
        /// by ResetToken.
        /// </summary>
        private DataServiceClient _dataServiceClient;
		private DeviceManagmentClient _deviceManagmentClient;

        /// <summary>
        /// Both settings sections are read once, at construction, so later settings changes are not
        /// seen by this instance.
        /// </summary>
        private readonly AzureSettings _azureSettings;
        private readonly ApiSettings _apiSettings;

        private CguApiClient _cguApiClient;

        public EliotProvider(IOutputService logger, IAppSettingsProvider settingsProvider, IConnectivityService connectivityService)
		{
			_logger = logger;
            _azureSettings = settingsProvider.Get().Azure;
            _apiSettings = settingsProvider.Get().Api;
            _connectivityService = connectivityService;
		}


        public async Task<PlantModel> GetPlantInfos(string plantId, string eliotToken)
        {
            await EnsureConnection(eliotToken);
            if (string.IsNullOrEmpty(_dataServiceClient.GetPlantsByKey(plantId).Result))
            {
                _logger.Error("GetBorneInfoByEliot Log", String.Format("{0} : result is null", DateTime.Now));
            }

            return null;
		}

		/// <summary>
		/// Returns the client's result unchanged; a null result is logged with the plant's Id and
		/// still returned as null.
		/// </summary>
		public async Task<PlantModel> CreateNewPlant(PlantModel newPlant, string eliotToken)
		{
            await EnsureConnection(eliotToken);

            PlantModel plantResult = await _dataServiceClient.CreatePlant(newPlant);
			if (plantResult == null)
			{
				_logger.Error("CreateNewPlant Log", String.Format("Erreur à la création du plant {0}", newPlant.Id));
			}
			return plantResult;
		}

        public async Task<RemovePlantResponse> RemovePlant(string plantId, string eliotToken)
        {
            await EnsureConnection(eliotToken);

            RemovePlantResponse removedPlantResult = await _dataServiceClient.RemovePlant(plantId);

            if (removedPlantResult == null)
            {
                _logger.Error("RemovePlant Log", String.Format("Erreur de suppression du plant : {0} ", plantId));
            }

            return removedPlantResult;
        }

		/// <summary>
		/// A null list from the client is logged and returned as is, not replaced by an empty
		/// collection.
		/// </summary>
		public async Task<ObservableRangeCollection<DeviceModel>> GetAllModule(string token)
		{
            await EnsureConnection(token);

			ObservableRangeCollection<DeviceModel> allDeviceList = await _dataServiceClient.GetAllModule();
			if (allDeviceList == null)
			{
				_logger.Error("GetAllModule Log", "Erreur de récupération des plants");
			}
			
            return allDeviceList;
		}

		public async Task<ObservableRangeCollection<PlantModel>> GetAllPlants(string eliotToken)
		{
            await EnsureConnection(eliotToken);

            ObservableRangeCollection<PlantModel> allPlantList = await _dataServiceClient.GetAllPlants();
			if (allPlantList == null)
			{
				_logger.Error("GetAllPlants Log", "Erreur de récupération des plants");
			}

			return allPlantList;
		}

		/// <summary>
		/// A null commissioning response is logged with the device serial number and passed back to
		/// the caller.
		/// </summary>
		public async Task<DeviceCommissioningResponse> CommissionDevice(DeviceModel newDevice, string eliotToken)
		{
            await EnsureConnection(eliotToken);

            DeviceCommissioningResponse deviceCommise = await _deviceManagmentClient.CommissionDevice(newDevice);
			if (deviceCommise == null)
			{
				_logger.Error("CommissionDevice Log", String.Format("Erreur de commissionnement du device N°Série : {0}", newDevice.SerialNumber));
			}

			return deviceCommise;
		}

        public async Task UpdateDeviceTags(DeviceModel device, string eliotToken)
        {
            await EnsureConnection(eliotToken);

            // The expression list names the one DeviceModel member handed to
            // UpdateModuleProperties, here Tags. The two update methods below differ only in that
            // member, and none of the three checks or logs the outcome.
            await _dataServiceClient.UpdateModuleProperties(device, new List<Expression<Func<DeviceModel, Object>>> {
                    d => d.Tags
                });
        }

        public async Task UpdateDeviceMacAdress(DeviceModel device, string eliotToken)
        {
            await EnsureConnection(eliotToken);

            await _dataServiceClient.UpdateModuleProperties(device, new List<Expression<Func<DeviceModel, Object>>> {
                    d => d.MacAddress
                });
        }

        public async Task UpdateDeviceFirmwareVersion(DeviceModel device, string eliotToken)
        {
            await EnsureConnection(eliotToken);

            await _dataServiceClient.UpdateModuleProperties(device, new List<Expression<Func<DeviceModel, Object>>> {
                    d => d.FirmwareVersion
                });
        }

        public async Task<RemoveDeviceResponse> RemoveDevice(string deviceId, string eliotToken)
        {
            await EnsureConnection(eliotToken);

            // Unlike most operations here, this returns the device client's response directly,
            // without logging when it is null.
            return await _deviceManagmentClient.RemoveDevice(deviceId);
        }

        public async Task<GetCguConsentResponse> GetTermsOfUseConsentStatus(CGUApiParamModel param, string token, string cguToken)
        {
            // Only the terms client is ensured here; the data and device clients are left as they
            // are.
            await EnsureCguConnection(token, cguToken);

            GetCguConsentResponse result = await _cguApiClient.GetLastCguConsent(param);
            if (result == null)
            {
                _logger.Error("Get CGU Consent", String.Format("Erreur de récupération de l'état du consent sur le dernier CGU v.{0}", param.Version));
            }

            return result;
        }

		public async Task<string> GetTermsOfUseVersion(CGUApiParamModel param, string token, string cguToken)
        {
            await EnsureCguConnection(token, cguToken);

            GetCguResponse result = await _cguApiClient.GetLastCgu(param);

            if (result != null)
            {
                return result.Version;
			}

			_logger.Error("GetTermsOfUseVersion", String.Format("Erreur de récupération des CGU {0} ", param.Extension));
            // When no terms document comes back, the string "0" is returned instead of null, after
            // logging the requested extension.
            return "0";
		}

        public async Task<ObservableRangeCollection<CGUTemplateModel>> GetTermsOfUseHtml(CGUApiParamModel cguApiParamModel, string token, string cguToken)
        {
            await EnsureCguConnection(token, cguToken);

            // This changes the caller's parameter model: DocumentType is set to "ToU", then to
            // "Privacy_Policy", so the caller's object holds "Privacy_Policy" afterwards. The two
            // requests always run in this order.
            cguApiParamModel.DocumentType = "ToU";
            GetCguResponse resultTou = await _cguApiClient.GetLastCgu(cguApiParamModel);
            cguApiParamModel.DocumentType = "Privacy_Policy";
            GetCguResponse resultPp = await _cguApiClient.GetLastCgu(cguApiParamModel);

			// Each document is downloaded from the address returned by the terms-of-use service;
			// without both, nothing is shown.
			if (resultTou == null || resultPp == null)
			{
				_logger.Error("GetTermsOfUseVersion", String.Format("Erreur de récupération des CGU {0} ", cguApiParamModel.Extension));
				return new ObservableRangeCollection<CGUTemplateModel>();
			}
			// Each Url must be absolute, because the Uri constructor rejects a relative string.
			// Any download failure is not caught here and propagates to the caller.
			var cguTou = await new HttpClient().GetStringAsync(new Uri(resultTou.Url));
			var cguPp = await new HttpClient().GetStringAsync(new Uri(resultPp.Url));

            ObservableRangeCollection<CGUTemplateModel> cgusAdded = new ObservableRangeCollection<CGUTemplateModel>();
            // The terms of use come first and the privacy policy second, each with its matching
            // localized title and checkbox text, and both start unchecked.
            cgusAdded.Add(new CGUTemplateModel(GreenUpLoc.CGU_Title_TOU, cguTou, GreenUpLoc.CGU_CheckBoxText_ValidationTOU, false, 0));
            cgusAdded.Add(new CGUTemplateModel(GreenUpLoc.CGU_Title_PP, cguPp, GreenUpLoc.CGU_CheckBoxText_ValidationPP, false, 0));

            if (cgusAdded != null && cgusAdded.Count > 0)
            {
                return cgusAdded;
            }

            _logger.Error("GetTermsOfUseVersion", String.Format("Erreur de récupération des CGU {0} ", cguApiParamModel.Extension));
            return new ObservableRangeCollection<CGUTemplateModel>();
        }

        public async Task<bool> AcceptTermsOfUse(CGUApiParamModel cguApiParamModel, string token, string cguToken)
        {
            await EnsureCguConnection(token, cguToken);

            // As in GetTermsOfUseHtml, the caller's model is reused for both requests and ends up
            // holding "Privacy_Policy".
            cguApiParamModel.DocumentType = "ToU";
            bool resultTou = await _cguApiClient.AcceptLastCgu(cguApiParamModel);
            cguApiParamModel.DocumentType = "Privacy_Policy";
            bool resultPp = await _cguApiClient.AcceptLastCgu(cguApiParamModel);

			// The non-short-circuit & is applied after both requests have already run. The result
			// is true only when both documents were accepted, so true & false gives false.
			return resultPp & resultTou;
        }

		/// <summary>
		/// Drops all three clients so the next operation rebuilds them, which is the only way a new
		/// token replaces one held by an existing client.
		/// </summary>
		public void ResetToken()
		{
			_dataServiceClient = null;
			_deviceManagmentClient = null;
            _cguApiClient = null;
		}

        public async Task<string> SendCommandToDevice(string deviceId, string command, string eliotToken)
        {
            await EnsureConnection(eliotToken);

            string commandResult = await _deviceManagmentClient.SendCommandToDevice(deviceId, command);
            if (commandResult == null)
            {
                _logger.Error("SendCommandToDevice Log", String.Format("Erreur d'envoie de commande au device d'ID : {0}", deviceId));
            }
            return commandResult;
        }


        /// <summary>
        /// Each popup is awaited before connectivity is checked again, so the loop only advances
        /// once the popup finishes and repeats for as long as the device stays offline.
        /// </summary>
        private async Task EnsureConnection(string eliotToken)
        {
            while(!_connectivityService.IsConnected())
            {
                await FreshIOC.Container.Resolve<IUIService>().ShowOhOhPopup(ImagePaths.PictoTutoConnexion, GreenUpLoc.OhOhPopup_EliotConnection);
            }

            // The test includes _cguApiClient, which this method never sets. Until a terms
            // operation has built that client, both data clients are rebuilt with the current
            // token on every call.
            if(_dataServiceClient == null || _deviceManagmentClient == null || _cguApiClient == null)
            {
                _dataServiceClient = new DataServiceClient(_apiSettings.EndPointDataService, eliotToken, _apiSettings.ApiKeyCgu);
                _deviceManagmentClient = new DeviceManagmentClient(_apiSettings.EndPointDevice, eliotToken, _apiSettings.ApiKeyCgu);
            }
        }

        /// <summary>
        /// The two tokens are fixed when the terms client is created. Different tokens passed to
        /// later calls go unused until ResetToken clears the client.
        /// </summary>
        private async Task EnsureCguConnection(string token, string cguToken)
        {
            while (!_connectivityService.IsConnected())
            {
                await FreshIOC.Container.Resolve<IUIService>().ShowOhOhPopup(ImagePaths.PictoTutoConnexion, GreenUpLoc.OhOhPopup_EliotConnection);
            }

            if (_cguApiClient == null)
            {
                _cguApiClient = new CguApiClient(_apiSettings.EndPointCGU, token, _apiSettings.ApiKeyCgu, cguToken);
            }
        }

    }
}
