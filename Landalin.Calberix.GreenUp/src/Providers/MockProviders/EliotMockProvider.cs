using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Landalin.Calberix.GreenUp.Core.ParamModels;
using Landalin.Calberix.GreenUp.Domain;
using Landalin.Calberix.GreenUp.Domain.EliotModels;
using Landalin.Calberix.GreenUp.Domain.EliotModels.Exceptions;
using Landalin.Calberix.GreenUp.Providers.Contracts;
using Landalin.Calberix.GreenUp.UI.Resources.Locations;
using Landalin.Calberix.GreenUp.UI.Screens.Models;
using MvvmHelpers;
using Newtonsoft.Json;

namespace Landalin.Calberix.GreenUp.Providers.MockProviders
{
    /// <summary>
    /// In-memory account for the test session: plants, commissioned devices and the terms-of-use
    /// acceptance live in this instance only, so a new registration starts empty. Tokens are
    /// ignored and nothing goes over the network. Models are copied on the way in and out, so
    /// callers never hold the stored objects.
    /// </summary>
    public class EliotMockProvider : IEliotProvider
    {
        #region Variables

        /// <summary>
        /// Page models call in from background threads, so every access to the store takes this
        /// lock.
        /// </summary>
        private readonly object _lock = new object();

        private readonly List<PlantModel> _plants = new List<PlantModel>();
        private readonly List<DeviceModel> _devices = new List<DeviceModel>();

        /// <summary>
        /// Given to plants created without an owner, because the station info screen only
        /// continues with a plant that has one.
        /// </summary>
        private readonly string _ownerId = Guid.NewGuid().ToString();

        private bool _termsOfUseAccepted;

        #endregion
        #region Test data

        /// <summary>
        /// Stores the plants. A plant without Id gets a new one on the given instance itself, so
        /// the caller can pass that same instance to AddDevicesToPlant. A plant with a stored Id
        /// replaces the stored one.
        /// </summary>
        public void AddPlants(IEnumerable<PlantModel> plants)
        {
            lock (_lock)
            {
                foreach (var plant in plants)
                {
                    if (string.IsNullOrEmpty(plant.Id))
                        plant.Id = NewId();
                    if (string.IsNullOrEmpty(plant.OwnerId))
                        plant.OwnerId = _ownerId;

                    _plants.RemoveAll(p => p.Id == plant.Id);
                    _plants.Add(Copy(plant));
                }
            }
        }

        /// <summary>
        /// Stores the stations as devices commissioned in the plant. Stations without DeviceId
        /// stand for stations not commissioned yet and are skipped. A device with a stored Id
        /// replaces the stored one.
        /// </summary>
        public void AddDevicesToPlant(IEnumerable<StationEntity> stations, PlantModel plant)
        {
            lock (_lock)
            {
                foreach (var station in stations)
                {
                    if (string.IsNullOrEmpty(station?.DeviceId))
                        continue;

                    var device = station.ToDeviceModel(plant.Id);
                    device.OwnerId = plant.OwnerId;

                    _devices.RemoveAll(d => d.Id == device.Id);
                    _devices.Add(device);
                }
            }
        }

        #endregion
        #region Plants

        public Task<PlantModel> GetPlantInfos(string plantId, string eliotToken)
        {
            lock (_lock)
            {
                return Task.FromResult(Copy(_plants.FirstOrDefault(p => p.Id == plantId)));
            }
        }

        /// <summary>
        /// Like the server, answers with a new object carrying an Id and an owner; the given plant
        /// is left as it is. A null plant throws NullReferenceException, as the real provider
        /// does.
        /// </summary>
        public Task<PlantModel> CreateNewPlant(PlantModel newPlant, string eliotToken)
        {
            if (newPlant == null)
                throw new NullReferenceException(nameof(newPlant));

            var plant = Copy(newPlant);
            if (string.IsNullOrEmpty(plant.Id))
                plant.Id = NewId();
            if (string.IsNullOrEmpty(plant.OwnerId))
                plant.OwnerId = _ownerId;

            lock (_lock)
            {
                _plants.RemoveAll(p => p.Id == plant.Id);
                _plants.Add(plant);
            }

            return Task.FromResult(Copy(plant));
        }

        /// <summary>
        /// Always a new collection of copies, which the caller may add to.
        /// </summary>
        public Task<ObservableRangeCollection<PlantModel>> GetAllPlants(string eliotToken)
        {
            lock (_lock)
            {
                return Task.FromResult(new ObservableRangeCollection<PlantModel>(_plants.Select(p => Copy(p))));
            }
        }

        /// <summary>
        /// Removes the plant only; its devices stay stored. A null id throws
        /// NullReferenceException, as the real provider does.
        /// </summary>
        public Task<RemovePlantResponse> RemovePlant(string plantId, string eliotToken)
        {
            if (plantId == null)
                throw new NullReferenceException(nameof(plantId));

            lock (_lock)
            {
                _plants.RemoveAll(p => p.Id == plantId);
            }

            return Task.FromResult(new RemovePlantResponse());
        }

        #endregion
        #region Devices

        /// <summary>
        /// A device whose Id or MAC address is already stored throws
        /// AlreadyCommissionedDeviceException, as the server's conflict answer does. Otherwise the
        /// device is stored under its own Id (a new one when it has none) with two new keys.
        /// </summary>
        public Task<DeviceCommissioningResponse> CommissionDevice(DeviceModel newDevice, string eliotToken)
        {
            if (newDevice == null)
                throw new NullReferenceException(nameof(newDevice));

            var device = Copy(newDevice);

            lock (_lock)
            {
                if (_devices.Any(d => (!string.IsNullOrEmpty(device.Id) && d.Id == device.Id)
                    || (!string.IsNullOrEmpty(device.MacAddress) && string.Equals(d.MacAddress, device.MacAddress, StringComparison.OrdinalIgnoreCase))))
                {
                    throw new AlreadyCommissionedDeviceException();
                }

                if (string.IsNullOrEmpty(device.Id))
                    device.Id = NewId();
                if (string.IsNullOrEmpty(device.OwnerId))
                    device.OwnerId = _plants.FirstOrDefault(p => p.Id == device.PlantId)?.OwnerId ?? _ownerId;

                _devices.Add(device);
            }

            return Task.FromResult(new DeviceCommissioningResponse
            {
                DeviceId = device.Id,
                PrimaryKey = NewKey(),
                SecondaryKey = NewKey()
            });
        }

        public Task UpdateDeviceTags(DeviceModel device, string eliotToken)
        {
            UpdateDevice(device);
            return Task.CompletedTask;
        }

        public Task UpdateDeviceFirmwareVersion(DeviceModel device, string eliotToken)
        {
            UpdateDevice(device);
            return Task.CompletedTask;
        }

        public Task UpdateDeviceMacAdress(DeviceModel device, string eliotToken)
        {
            UpdateDevice(device);
            return Task.CompletedTask;
        }

        /// <summary>
        /// An unknown id returns normally. A null or empty id throws NullReferenceException, as
        /// the real provider does.
        /// </summary>
        public Task<RemoveDeviceResponse> RemoveDevice(string deviceId, string eliotToken)
        {
            if (string.IsNullOrEmpty(deviceId))
                throw new NullReferenceException(nameof(deviceId));

            lock (_lock)
            {
                _devices.RemoveAll(d => d.Id == deviceId);
            }

            return Task.FromResult(new RemoveDeviceResponse());
        }

        /// <summary>
        /// Always a new collection of copies. The cloud list is authoritative for the local cache,
        /// so it holds exactly the stored devices.
        /// </summary>
        public Task<ObservableRangeCollection<DeviceModel>> GetAllModule(string token)
        {
            lock (_lock)
            {
                return Task.FromResult(new ObservableRangeCollection<DeviceModel>(_devices.Select(d => Copy(d))));
            }
        }

        /// <summary>
        /// No device answers, so the result is an empty JSON object. An empty id throws
        /// NullReferenceException, as the real provider does.
        /// </summary>
        public Task<string> SendCommandToDevice(string deviceId, string command, string eliotToken)
        {
            if (string.IsNullOrEmpty(deviceId))
                throw new NullReferenceException(nameof(deviceId));

            return Task.FromResult("{}");
        }

        /// <summary>
        /// Tokens are not kept, so there is nothing to reset; the stored account stays, as it would
        /// on the server.
        /// </summary>
        public void ResetToken()
        {
        }

        #endregion
        #region Terms of use

        /// <summary>
        /// Accepts both documents at once, leaving DocumentType set to "Privacy_Policy" as the
        /// real provider does. Later consent requests answer "None".
        /// </summary>
        public Task<bool> AcceptTermsOfUse(CGUApiParamModel cguApiParamModel, string token, string cguToken)
        {
            cguApiParamModel.DocumentType = "Privacy_Policy";

            lock (_lock)
            {
                _termsOfUseAccepted = true;
            }

            return Task.FromResult(true);
        }

        /// <summary>
        /// "Consent" until AcceptTermsOfUse, then "None". No document can be served without a
        /// server, so Url cannot be downloaded; the test session never shows the terms screen.
        /// </summary>
        public Task<GetCguConsentResponse> GetTermsOfUseConsentStatus(CGUApiParamModel param, string token, string cguToken)
        {
            bool accepted;
            lock (_lock)
            {
                accepted = _termsOfUseAccepted;
            }

            return Task.FromResult(new GetCguConsentResponse
            {
                RequiredAction = accepted ? "None" : "Consent",
                Version = "1",
                Language = param.Language,
                Extension = param.Extension,
                Url = "about:blank"
            });
        }

        public Task<string> GetTermsOfUseVersion(CGUApiParamModel param, string token, string cguToken)
        {
            return Task.FromResult("1");
        }

        /// <summary>
        /// The terms of use then the privacy policy, unchecked, as the real provider builds them,
        /// with short inline HTML instead of downloaded documents. DocumentType is left set to
        /// "Privacy_Policy" as the real provider does.
        /// </summary>
        public Task<ObservableRangeCollection<CGUTemplateModel>> GetTermsOfUseHtml(CGUApiParamModel cguApiParamModel, string token, string cguToken)
        {
            cguApiParamModel.DocumentType = "Privacy_Policy";
            var cguTou = "<html><body><h1>" + GreenUpLoc.CGU_Title_TOU + "</h1><p>Test session terms of use.</p></body></html>";
            var cguPp = "<html><body><h1>" + GreenUpLoc.CGU_Title_PP + "</h1><p>Test session privacy policy.</p></body></html>";

            return Task.FromResult(new ObservableRangeCollection<CGUTemplateModel>
            {
                new CGUTemplateModel(GreenUpLoc.CGU_Title_TOU, cguTou, GreenUpLoc.CGU_CheckBoxText_ValidationTOU, false, 0),
                new CGUTemplateModel(GreenUpLoc.CGU_Title_PP, cguPp, GreenUpLoc.CGU_CheckBoxText_ValidationPP, false, 0)
            });
        }

        #endregion
        #region Helpers

        /// <summary>
        /// Copies Tags, MacAddress and FirmwareVersion onto the stored device with the same Id, as
        /// the real PATCH does. An unknown Id changes nothing and does not throw, since the real
        /// call ignores the answer. A null device throws NullReferenceException.
        /// </summary>
        private void UpdateDevice(DeviceModel device)
        {
            if (device == null)
                throw new NullReferenceException(nameof(device));

            lock (_lock)
            {
                var stored = _devices.FirstOrDefault(d => d.Id == device.Id);
                if (stored == null)
                    return;

                stored.Tags = device.Tags?.Select(t => new TagModel { Key = t.Key, Value = t.Value }).ToList();
                stored.MacAddress = device.MacAddress;
                stored.FirmwareVersion = device.FirmwareVersion;
            }
        }

        /// <summary>
        /// A deep copy through JSON, as a server round trip would give. Null stays null.
        /// </summary>
        private static T Copy<T>(T item) where T : class
        {
            return item == null ? null : JsonConvert.DeserializeObject<T>(JsonConvert.SerializeObject(item));
        }

        private static string NewId()
        {
            return Guid.NewGuid().ToString();
        }

        /// <summary>
        /// 32 random bytes in base64, the shape of a device key.
        /// </summary>
        private static string NewKey()
        {
            return Convert.ToBase64String(Guid.NewGuid().ToByteArray().Concat(Guid.NewGuid().ToByteArray()).ToArray());
        }

        #endregion
    }
}
