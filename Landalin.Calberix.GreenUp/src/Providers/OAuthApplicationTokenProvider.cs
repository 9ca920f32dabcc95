/*
 * Obtains an application access token through the OAuth 2 client-credentials grant and carries out
 * the HTTP call itself, since the class is its own HttpClient. GetToken posts form fields to the
 * authority's token endpoint, then the chain RequestWithResult<T>, RequestWithResult, Request and
 * ExecuteRequest deserializes the reply, checks the status, builds the message and sends it.
 * Caller file, member and line are filled in by the compiler at the outermost call and passed down
 * unchanged so the log names the real caller. ExecuteRequest races the send against a timeout,
 * logs timing and request details, and turns a timeout or failed send into
 * EliotConnectivityException.
 */
using System.Diagnostics;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using Landalin.Calberix.GreenUp.Domain.Exceptions.Eliot;
using Landalin.Calberix.GreenUp.Providers.Contracts;
using Landalin.Calberix.GreenUp.Services.Contracts;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using System.Collections.Generic;

namespace Landalin.Calberix.GreenUp.Providers
{
    public class OAuthApplicationTokenProvider : HttpClient, IOAuthApplicationTokenProvider
    {
        #region Variables

        /// <summary>
        /// In milliseconds, so a request that has not finished within 10 seconds is treated as a
        /// connectivity failure.
        /// </summary>
        private const int RequestTimeout = 10 * 1000;

        protected readonly ILoggerService _logger;
        protected readonly ADSettings _adSettings;

        // Define the JSON settings.
        private JsonSerializerSettings _jsonSettings = new JsonSerializerSettings
        {
            NullValueHandling = NullValueHandling.Ignore,
            ContractResolver = new CamelCasePropertyNamesContractResolver()
        };
        #endregion
        #region Methods

        public OAuthApplicationTokenProvider(ILoggerService logger, IAppSettingsProvider settingsProvider)
        {
            _logger = logger;
            // The AD section is read once here; later changes from the settings provider are not
            // seen.
            _adSettings = settingsProvider.Get().AD;
        }

        public async Task<string> GetToken()
        {
            HttpMethod method = HttpMethod.Post;
            // Nothing is inserted between the two parts, so Authority must end with a slash for
            // the path to form correctly.
            string path = string.Format("{0}oauth2/token", _adSettings.Authority);
 
            // These are sent as an application/x-www-form-urlencoded body by Request.
            Dictionary<string, string> param = new Dictionary<string, string>();
            param.Add("client_id", _adSettings.ApiAzureClientId);
            param.Add("client_secret", _adSettings.ApiAzureClientSecret);
            param.Add("grant_type", "client_credentials");
            param.Add("resource", _adSettings.ResourceId);

            AppToken result = await RequestWithResult<AppToken>(method, path, param);
            // Only the access token is returned; expiry and other fields of the reply are dropped.
            return result.Access_Token;
        }

        protected async Task<T> RequestWithResult<T>(HttpMethod method, string path, Dictionary<string, string> param = null, [CallerFilePath] string callFilePath = null, [CallerMemberName] string callMemberName = null,
            [CallerLineNumber] int callLineNumber = 0) where T : new()
        {
            var result = await RequestWithResult(method, path, param, callFilePath, callMemberName, callLineNumber);

            // A null reply body would deserialize to null, and GetToken would then fail on
            // Access_Token.
            return JsonConvert.DeserializeObject<T>(result);
        }

        protected async Task<string> RequestWithResult(HttpMethod method, string path, Dictionary<string, string> param = null, [CallerFilePath] string callFilePath = null, [CallerMemberName] string callMemberName = null,
            [CallerLineNumber] int callLineNumber = 0)
        {
            var response = await Request(method, path, param, callFilePath, callMemberName, callLineNumber);

            // Any non-2xx status raises HttpResponseException carrying only the status code; the
            // body is not read.
            if (response.IsSuccessStatusCode)
            {
                return await response.Content.ReadAsStringAsync();
            }

            throw new HttpResponseException(response.StatusCode);
        }

        protected async Task<HttpResponseMessage> Request(HttpMethod method, string path, Dictionary<string, string> param = null, [CallerFilePath] string callFilePath = null, [CallerMemberName] string callMemberName = null,
            [CallerLineNumber] int callLineNumber = 0)
        {
            var requestMessage = new HttpRequestMessage(method, path);
            
            // Without parameters, the request is sent with no body.
            if (param != null)
            {
                requestMessage.Content = new FormUrlEncodedContent(param);
            }

            return await ExecuteRequest(requestMessage, callFilePath, callMemberName, callLineNumber);
        }
        
        private async Task<HttpResponseMessage> ExecuteRequest(HttpRequestMessage requestMessage, string callFilePath, string callMemberName, int callLineNumber)
        {
            // Execute request and mesure time 

            var stopWatch = new Stopwatch();
            // The timing also includes reading the request body below, not only the network call.
            stopWatch.Start();

            var content = requestMessage.Content == null ? string.Empty : await requestMessage.Content.ReadAsStringAsync();
            // One token serves both the send and the delay, so cancelling it later stops whichever
            // of them is still running.
            var cancellationTokenSource = new CancellationTokenSource();

            var requestTask = SendAsync(requestMessage, cancellationTokenSource.Token);
            var timeoutTask = Task.Delay(RequestTimeout, cancellationTokenSource.Token);

            // WhenAny does not rethrow; a failed send is reported below like a timeout.
            var firstCompletedTask = await Task.WhenAny(requestTask, timeoutTask);

            // On a timeout the logged time is about RequestTimeout, because the delay finished
            // first.
            stopWatch.Stop();

            // Log API call

            var measurment = new Dictionary<string, double>{
                {"ElapsedTime", stopWatch.ElapsedMilliseconds}
            };

            // Bodies are logged only as "[redacted]" when non-empty, so the client secret never
            // reaches the log.
            var properties = new Dictionary<string, string>{
                {"Class", callFilePath},
                {"Method", callMemberName},
                {"LineNumber", callLineNumber.ToString()},
                {"requestUri", requestMessage.RequestUri.AbsoluteUri},
                {"requestContent", string.IsNullOrEmpty(content) ? content : "[redacted]"},
                {"requestMethod", requestMessage.Method.ToString()}
            };

            // Response details are added only when the send finished first and did not fault; a
            // canceled send still reaches this branch.
            if (firstCompletedTask == requestTask && !requestTask.IsFaulted)
            {
                var responseContent = await requestTask.Result.Content.ReadAsStringAsync();
                properties.Add("responseStatusCode", requestTask.Result.StatusCode.ToString());
                properties.Add("responseContent", string.IsNullOrEmpty(responseContent) ? responseContent : "[redacted]");
            }

            // The event is logged in every case, including timeouts, before any exception is
            // thrown.
            _logger.TrackEvent("Eliot Request", measurment, properties);

            // Cancel everything
            cancellationTokenSource.Cancel(false);


            // Callers see EliotConnectivityException on timeout, or when the send failed (server
            // unreachable), rather than the send's own exception.
            if (firstCompletedTask == timeoutTask || requestTask.IsFaulted)
            {
                throw new EliotConnectivityException();
            }

            // The send has completed here, so this returns without waiting.
            return await requestTask;
        }

        #endregion
    }
}
