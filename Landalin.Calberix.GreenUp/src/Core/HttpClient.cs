/*
 * Wraps the framework HTTP client for a JSON API. The constructor validates both tokens, sets the
 * base address, the JSON Accept header, bearer authorization and the subscription-key header, and
 * resolves a logger from the FreshMvvm container. Derived clients call RequestWithResult<T>, which
 * calls the string overload, which calls Request, which serializes an optional body and hands the
 * message to ExecuteRequest. ExecuteRequest races the send against a fixed delay, logs one
 * telemetry event per request and turns a timeout or failed send into EliotConnectivityException,
 * while the string overload turns non-success statuses into HttpResponseException.
 */
namespace Landalin.Calberix.GreenUp.Core
{
    using Domain.Exceptions.Eliot;
    using FreshMvvm;
    using Newtonsoft.Json;
    using Newtonsoft.Json.Serialization;
    using Services.Contracts;
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Net;
    using System.Net.Http;
    using System.Net.Http.Headers;
    using System.Runtime.CompilerServices;
    using System.Text;
    using System.Threading;
    using System.Threading.Tasks;

    /// <summary>
    /// An http client wrapper that automatically configures all requests and provides
    /// a default timeout of 10 seconds to all requests.
    /// </summary>
    public abstract class HttpClient : System.Net.Http.HttpClient
    {
        /// <summary>
        /// Milliseconds: 10000 ms is the Task.Delay that ExecuteRequest races against each send,
        /// separate from the base class Timeout property.
        /// </summary>
        private const int RequestTimeout = 10000;

        /// <summary>
        /// Used only when serializing outgoing bodies: an object with FirstName = "A" and LastName
        /// = null is sent as {"firstName":"A"}.
        /// </summary>
        private JsonSerializerSettings _jsonSettings = new JsonSerializerSettings
        {
            NullValueHandling = NullValueHandling.Ignore,
            ContractResolver = new CamelCasePropertyNamesContractResolver()
        };

        /// <summary>
        /// Tracking telemetry cross application
        /// </summary>
        protected readonly ILoggerService _logger;

        /// <summary>
        /// Initializes a new instance of the <see cref="HttpClient"/> class.
        /// </summary>
        /// <param name="endpoint">The endpoint.</param>
        /// <param name="authorizationToken">The authorization token.</param>
        /// <param name="apiToken">The api token.</param>
        protected HttpClient(string endpoint, string authorizationToken, string apiToken) :
            this(new Uri(endpoint), authorizationToken, apiToken)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="HttpClient"/> class.
        /// </summary>
        /// <param name="endpoint">The endpoint.</param>
        /// <param name="authorizationToken">The authorization token.</param>
        /// <param name="apiToken">The api token.</param>
        protected HttpClient(Uri endpoint, string authorizationToken, string apiToken)
        {
            // The scheme is added below, so a token that already starts with "Bearer" is rejected
            // along with empty or whitespace tokens; past this check both tokens are non-empty and
            // both header steps below always run.
            if (string.IsNullOrWhiteSpace(authorizationToken) || authorizationToken.StartsWith("Bearer") || string.IsNullOrWhiteSpace(apiToken))
            {
                throw new EliotAcquireTokenFailedException();
            }

            // Relative paths passed to Request are resolved against this address.
            BaseAddress = endpoint;
            DefaultRequestHeaders.Accept.Add(MediaTypeWithQualityHeaderValue.Parse("application/json"));
            if (!string.IsNullOrEmpty(authorizationToken))
            {
                DefaultRequestHeaders.Authorization =
                   new AuthenticationHeaderValue("Bearer", authorizationToken);
            }

            if (!string.IsNullOrEmpty(apiToken))
            {
                DefaultRequestHeaders.Add("Ocp-Apim-Subscription-Key", apiToken);
            }

            // Construction depends on ILoggerService already being registered in the FreshIOC
            // container.
            _logger = FreshIOC.Container.Resolve<ILoggerService>();
        }

        /// <summary>
        /// Requests the with result.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="method">The method.</param>
        /// <param name="path">The path.</param>
        /// <param name="param">The parameter.</param>
        /// <returns></returns>
        protected async Task<T> RequestWithResult<T>(
            HttpMethod method,
            string path,
            object param = null,
            [CallerFilePath] string callFilePath = null,
            [CallerMemberName]string callMemberName = null,
            [CallerLineNumber] int callLineNumber = 0) where T : new()
        {
            // The caller attributes are forwarded explicitly so that telemetry records the derived
            // client's call site rather than this method.
            var result = await RequestWithResult(method, path, param, callFilePath, callMemberName, callLineNumber);
            // Deserialization uses Json.NET defaults rather than _jsonSettings; property matching
            // is case-insensitive, so camel-case response fields still bind.
            return JsonConvert.DeserializeObject<T>(result);
        }

        /// <summary>
        /// Requests the with result.
        /// </summary>
        /// <param name="method">The method.</param>
        /// <param name="path">The path.</param>
        /// <param name="param">The parameter.</param>
        /// <returns></returns>
        protected async Task<string> RequestWithResult(
            HttpMethod method,
            string path,
            object param = null,
            [CallerFilePath] string callFilePath = null,
            [CallerMemberName]string callMemberName = null,
            [CallerLineNumber] int callLineNumber = 0)
        {
            var result = await Request(method, path, param, callFilePath, callMemberName, callLineNumber);

            // The response has already been logged at this point; a non-2xx status throws with
            // only the status code, and its body is not returned.
            if (!result.IsSuccessStatusCode)
            {
                throw new HttpResponseException(result.StatusCode);
            }

            return await result.Content.ReadAsStringAsync();
        }

        /// <summary>
        /// Requests the specified method.
        /// </summary>
        /// <param name="method">The method.</param>
        /// <param name="path">The path.</param>
        /// <param name="param">The parameter.</param>
        /// <returns></returns>
        protected async Task<HttpResponseMessage> Request(
            HttpMethod method,
            string path,
            object param = null,
            [CallerFilePath] string callFilePath = null,
            [CallerMemberName]string callMemberName = null,
            [CallerLineNumber] int callLineNumber = 0)
        {
            var requestMessage = new HttpRequestMessage(method, path);
            // With no parameter the message is sent without content, as for a typical GET or
            // DELETE.
            if (param != null)
            {
                var serializedRequest = JsonConvert.SerializeObject(param, Formatting.None, _jsonSettings);
                requestMessage.Content = new StringContent(serializedRequest, Encoding.UTF8, "application/json");
            }

            return await ExecuteRequest(requestMessage, callFilePath, callMemberName, callLineNumber);
        }

        private async Task<HttpResponseMessage> ExecuteRequest(HttpRequestMessage requestMessage, string callFilePath, string callMemberName, int callLineNumber)
        {
            Stopwatch stopWatch = new Stopwatch();
            stopWatch.Start();

            // The body is read back as a string only so it can be included in the telemetry event.
            var content = requestMessage.Content == null ? string.Empty : await requestMessage.Content.ReadAsStringAsync();
            var cancellationTokenSource = new CancellationTokenSource();
            // The send and the delay share one token, so a single cancellation later stops
            // whichever task is still running.
            var requestTask = SendAsync(requestMessage, cancellationTokenSource.Token);
            var timeoutTask = Task.Delay(RequestTimeout, cancellationTokenSource.Token);

            // WhenAny does not rethrow a faulted send; the failure is checked explicitly below.
            var firstCompletedTask = await Task.WhenAny(requestTask, timeoutTask);

            // On a timeout the measured time stops at about 10000 ms even if the send is still
            // running.
            stopWatch.Stop();

            var measurment = new Dictionary<string, double>
            {
                { "ElapsedTime",  stopWatch.ElapsedMilliseconds }
            };
            
            var properties = new Dictionary<string, string>
            {
                { "Class",callFilePath },
                {  "Method", callMemberName },
                { "LineNumber", callLineNumber.ToString() },
                { "requestUri", requestMessage.RequestUri.AbsoluteUri },
                { "requestContent" , content},
                { "requestMethod", requestMessage.Method.ToString() }
            };

            // Response details are logged only when the send finished first and did not fault;
            // RequestWithResult reads the same content again afterwards.
            if (firstCompletedTask == requestTask && !requestTask.IsFaulted)
            {
                var result = await requestTask.Result.Content.ReadAsStringAsync();
                properties.Add("responseStatusCode", requestTask.Result.StatusCode.ToString());
                properties.Add("responseContent", result);

            }

            // Exactly one event is tracked per request, including timeouts and failed sends,
            // before any exception is thrown.
            _logger.TrackEvent("Eliot Request", measurment, properties);

            // If the send won, this stops the pending delay; if the delay won, it aborts the
            // outstanding send.
            cancellationTokenSource.Cancel(throwOnFirstException: false);

            // The timeout, like a send that failed (server unreachable), is reported only after the
            // event is logged and the send is cancelled.
            if (firstCompletedTask == timeoutTask || requestTask.IsFaulted)
            {
                // Callers see the same exception for both cases; the send's own exception is not
                // passed on.
                throw new EliotConnectivityException();
            }

            // Reached only when the send completed first without faulting, so this yields the
            // response whatever its status code.
            return await requestTask;
        }
    }
}
