/*
 * REST client for plants and modules, built on the base class's Request and RequestWithResult
 * helpers with paths relative to the endpoint given at construction. The list methods replace a
 * null result with an empty collection. UpdateModuleProperties turns a set of property selectors
 * into a partial JSON body and sends it as a PATCH, so only the chosen members of a module change.
 */
using System;
using System.Collections.Generic;
using System.Dynamic;
using System.Linq.Expressions;
using System.Net.Http;
using System.Threading.Tasks;
using Landalin.Calberix.GreenUp.Domain.EliotModels;
using Landalin.Calberix.GreenUp.Domain.EliotModels.Exceptions;
using MvvmHelpers;
using Newtonsoft.Json;

namespace Landalin.Calberix.GreenUp.Core.EliotClient
{
    public class DataServiceClient : HttpClient
    {
        #region Constructor

        public DataServiceClient(string endpoint, string authorizationToken,string ApiKey)
                : base(endpoint, authorizationToken, ApiKey)
        {
        }


        public DataServiceClient(System.Uri endpoint, string authorizationToken,string ApiKey)
           : base(endpoint, authorizationToken, ApiKey)
        {
        }
        #endregion
        #region Public methods

        public async Task<PlantModel> CreatePlant(PlantModel plant)
        {
            // A null plant throws before any request is sent.
            if (plant == null) throw new NullReferenceException();
            return await RequestWithResult<PlantModel>(HttpMethod.Post, "plants", plant);
        }

        public async Task<RemovePlantResponse> RemovePlant(string plantId)
        {
            // Only null is rejected here; an empty id still builds the path "plants/".
            if (plantId == null) throw new NullReferenceException();
            return await RequestWithResult<RemovePlantResponse>(HttpMethod.Delete, string.Format("plants/{0}", plantId));
        }

        public async System.Threading.Tasks.Task<MvvmHelpers.ObservableRangeCollection<PlantModel>> GetAllPlants()
        {   
            MvvmHelpers.ObservableRangeCollection<PlantModel> plants = await RequestWithResult<MvvmHelpers.ObservableRangeCollection<PlantModel>>(HttpMethod.Get, "plants");
            // Callers get an empty collection instead of null, so they can iterate or bind without
            // checking.
            if (plants == null) plants = new MvvmHelpers.ObservableRangeCollection<PlantModel>();
            return plants;
        }

        public class PlantCreationResponseList
        {
            public ObservableRangeCollection<PlantModel> value { get; set; }
        }

        public async System.Threading.Tasks.Task<string> GetPlantsByKey(string plantId)
        {
            // Returns the raw JSON text of the plant without deserializing it.
            HttpResponseMessage response = await Request(HttpMethod.Get, string.Format("plants/{0}", plantId));
            return await response.Content.ReadAsStringAsync();
        }

        public async System.Threading.Tasks.Task<MvvmHelpers.ObservableRangeCollection<DeviceModel>> GetAllModule()
        {
            var devices = await RequestWithResult<MvvmHelpers.ObservableRangeCollection<DeviceModel>>(HttpMethod.Get, "modules");
            if (devices == null) devices = new MvvmHelpers.ObservableRangeCollection<DeviceModel>();
            return devices;
        }

        public class DeviceList
        {
            public ObservableRangeCollection<DeviceModel> value { get; set; }
        }

        /// <summary>
        /// For example, the selectors d =&gt; d.Id and d =&gt; d.Name on a device with Id "m1" send
        /// PATCH modules/m1 with a body holding the keys "Id" and "Name" and their current values.
        /// </summary>
        public async System.Threading.Tasks.Task UpdateModuleProperties(DeviceModel device, IEnumerable<Expression<Func<DeviceModel, object>>> propertySelectors)
        {
            if (device == null)
                throw new NullReferenceException();
            
            // ExpandoObject lets keys be added at runtime while still serializing as a plain JSON
            // object. Listing the same member twice makes Add throw, because the key already
            // exists. A null selector sequence throws when the loop starts.
            IDictionary<string, object> json = new ExpandoObject();
            foreach (var propertySelector in propertySelectors)
            {
                // Each selector must be a direct member access such as d => d.Name; a value-type
                // member comes wrapped in a conversion to object, which is unwrapped. Any other
                // kind of body makes this cast throw InvalidCastException. The key is the C#
                // member name.
                var body = ((LambdaExpression)propertySelector).Body;
                string fieldName = ((MemberExpression)((body as UnaryExpression)?.Operand ?? body)).Member.Name;
                // Compiling and invoking each selector reads the member's current value from this
                // device; value types come back boxed.
                object fieldValue = propertySelector.Compile().DynamicInvoke(device);
                json.Add(fieldName, fieldValue);
            }
            // The response is not read, so callers learn nothing about the outcome from this
            // method.
            await Request(new HttpMethod("PATCH"), $"modules/{device.Id}", json);
        }
        #endregion
    }

}
