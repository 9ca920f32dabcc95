/*
 * Account-level remote operations: the same plant, device and terms-of-use calls as IEliotProvider
 * but without token parameters, plus connecting, disconnecting and showing the user profile.
 * DisconnectUser is synchronous and takes the calling page model.
 */
using System.Threading.Tasks;
using Landalin.Calberix.GreenUp.Core.ParamModels;
using Landalin.Calberix.GreenUp.Domain.EliotModels;
using FreshMvvm;
using MvvmHelpers;

namespace Landalin.Calberix.GreenUp.Services.Contracts
{
    public interface IEliotAccountService
    {
        /// <summary>
        /// Two separate checks. IEliotProvider's terms-of-use calls take a cguToken in addition to
        /// the main token.
        /// </summary>
        Task<bool> IsCguConnected();

        Task<bool> IsConnected();

        Task<bool> ConnectUser();

        bool DisconnectUser(FreshBasePageModel pageModel);

        Task ShowUserProfile();

        Task<PlantModel> CreateNewPlant(PlantModel newPlant);

        Task<ObservableRangeCollection<PlantModel>> GetAllsPlants();

        Task<ObservableRangeCollection<DeviceModel>> GetAllModule();

        Task<DeviceCommissioningResponse> CommissionDevice(DeviceModel deviceToComm);

        /// <summary>
        /// A single update call here, where IEliotProvider splits device updates into tags,
        /// firmware version and MAC address.
        /// </summary>
        Task UpdateDevice(DeviceModel deviceToUpdate);

        Task<RemoveDeviceResponse> RemoveDevice(string deviceIdtoRemove);

        Task<RemovePlantResponse> RemovePlant(string plantIdToRemove);

        Task<GetCguConsentResponse> GetTermsOfUseConsentStatus(CGUApiParamModel param);

        Task<bool> AcceptTermsOfUse(CGUApiParamModel param);
    }
}
