/*
 * Client for device-level calls under the "device" path: commissioning, removal and sending
 * commands. Each method rejects a missing argument with NullReferenceException before any request.
 * In CommissionDevice, a Conflict status becomes AlreadyCommissionedDeviceException. Any other
 * HttpResponseException is rethrown unchanged, with its stack trace kept.
 */
using System;
using System.Net.Http;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Landalin.Calberix.GreenUp.Domain.EliotModels;
using Landalin.Calberix.GreenUp.Domain.EliotModels.Exceptions;
using Landalin.Calberix.GreenUp.Domain.Exceptions.Eliot;

namespace Landalin.Calberix.GreenUp.Core.EliotClient
{
    public class DeviceManagmentClient : HttpClient
    {
        #region Constructor

        public DeviceManagmentClient(string endpoint, string authorizationToken, string apiKey) : base(endpoint, authorizationToken, apiKey)
        { }

        #endregion
        #region Public methods

        public async Task<DeviceCommissioningResponse> CommissionDevice(DeviceModel device)
        {
            if (device == null) throw new NullReferenceException();            
            try
            {
                return await RequestWithResult<DeviceCommissioningResponse>(HttpMethod.Post, "device", device);
            }
            catch (HttpResponseException httpRespException)
            {
                // gu-217
                if (httpRespException.StatusCode == System.Net.HttpStatusCode.Conflict)
                    throw new AlreadyCommissionedDeviceException();
                else
                    throw;
            }
        }

        public async Task<RemoveDeviceResponse> RemoveDevice(string deviceId)
        {
            // Empty ids are rejected as well as null ones, unlike the plant-removal check in
            // DataServiceClient.
            if (string.IsNullOrEmpty(deviceId)) throw new NullReferenceException();

            return await RequestWithResult<RemoveDeviceResponse>(HttpMethod.Delete, $"device/{deviceId}");
        }

        public async Task<string> SendCommandToDevice(string deviceId, string command)
        {
            if (string.IsNullOrEmpty(deviceId)) throw new NullReferenceException();
            // The command text is parsed as JSON so that it is embedded as a JSON value and not as
            // a quoted string. Malformed JSON throws here, before any request.
            var cmd = new DeviceCommandModel()
            {
                Command = JsonConvert.DeserializeObject(command)
            };

            return await RequestWithResult(HttpMethod.Post, $"device/{deviceId}/commands", cmd);
        }

        #endregion
    }
}
