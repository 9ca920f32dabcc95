/*
 * Wraps remote calls for plants, devices, device commands and terms of use. Each call takes a
 * token string from the caller, and the terms-of-use calls also take a separate cguToken. Results
 * come back as response models or as ObservableRangeCollection lists that can be bound directly.
 */
using System.Threading.Tasks;
using Landalin.Calberix.GreenUp.Core.ParamModels;
using Landalin.Calberix.GreenUp.Domain.EliotModels;
using Landalin.Calberix.GreenUp.Domain.Enums;
using Landalin.Calberix.GreenUp.UI.Screens.Models;
using MvvmHelpers;

namespace Landalin.Calberix.GreenUp.Providers.Contracts
{
    public interface IEliotProvider
    {
        Task<PlantModel> GetPlantInfos(string plantId, string eliotToken);

        Task<PlantModel> CreateNewPlant(PlantModel newPlant, string eliotToken);

        Task<ObservableRangeCollection<PlantModel>> GetAllPlants(string eliotToken);

        Task<DeviceCommissioningResponse> CommissionDevice(DeviceModel newDevice, string eliotToken);

        /// <summary>
        /// Device changes are split into three calls (tags, firmware version and MAC address), and
        /// each call takes the whole DeviceModel.
        /// </summary>
        Task UpdateDeviceTags(DeviceModel device, string eliotToken);

        Task UpdateDeviceFirmwareVersion(DeviceModel device, string eliotToken);

        Task UpdateDeviceMacAdress(DeviceModel device, string eliotToken);

        Task<RemoveDeviceResponse> RemoveDevice(string deviceId, string eliotToken);

        Task<RemovePlantResponse> RemovePlant(string plantId, string eliotToken);

        Task<ObservableRangeCollection<DeviceModel>> GetAllModule(string token);

        /// <summary>
        /// The device is addressed by its remote deviceId string, not by a StationEntity, and the
        /// reply comes back as a string.
        /// </summary>
        Task<string> SendCommandToDevice(string deviceId, string command, string eliotToken);

        Task<bool> AcceptTermsOfUse(CGUApiParamModel cguApiParamModel, string token, string cguToken);
        Task<GetCguConsentResponse> GetTermsOfUseConsentStatus(CGUApiParamModel param, string token, string cguToken);
        /// <summary>
        /// The only synchronous member, and the only one that takes no arguments.
        /// </summary>
        void ResetToken();

        Task<string> GetTermsOfUseVersion(CGUApiParamModel param, string token, string cguToken);

        Task<ObservableRangeCollection<CGUTemplateModel>> GetTermsOfUseHtml(CGUApiParamModel cguApiParamModel, string token, string cguToken);
    }
}
