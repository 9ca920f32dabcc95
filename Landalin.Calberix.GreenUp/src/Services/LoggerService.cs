/*
 * Sends analytics events and errors to HockeyApp's MetricsManager, adding mock flags, app version,
 * device information and buffered log output to each. Both tracking methods build a string
 * property map, call MetricsManager.TrackEvent once, and then clear the output service's log
 * buffer, so the next call only carries lines written after it. Events attach logs only outside
 * the production environment, while errors always attach them. When a caller passes
 * additionalProperties, that same dictionary is filled in place and sent.
 */
using System.Collections.Generic;
using System.Linq;
using Landalin.Calberix.GreenUp.Core;
using Landalin.Calberix.GreenUp.Domain.Exceptions;
using Landalin.Calberix.GreenUp.PlatformServices.Contracts;
using Landalin.Calberix.GreenUp.Providers;
using Landalin.Calberix.GreenUp.Services.Contracts;
using HockeyApp;

namespace Landalin.Calberix.GreenUp.Services
{
    public class LoggerService : ILoggerService
    {
        private readonly IApplicationService _applicationService;
        private readonly IOutputService _outputService;

        public LoggerService(IApplicationService applicationService, IOutputService outputService)
        {
            _applicationService = applicationService;
            _outputService = outputService;
        }

        /// <summary>
        /// Caller keys win over device information, because device entries are only added when
        /// absent. The fixed keys that follow use Add, which throws ArgumentException if the caller
        /// already supplied MockBluetooth, MockEliot, Version or Logs.
        /// </summary>
        public void TrackEvent(string eventName, Dictionary<string, double> measurments = null, Dictionary<string, string> additionalProperties = null)
        {
            var properties = additionalProperties ?? new Dictionary<string, string>();

            foreach (var currentProperty in GetProperties())
            {
                if (!properties.ContainsKey(currentProperty.Key))
                {
                    properties.Add(currentProperty.Key, currentProperty.Value);
                }
            }

            properties.Add("MockBluetooth", $"{App.MockBluetooth}");
            properties.Add("MockEliot", $"{App.MockEliot}");

            properties.Add("Version", _applicationService.GetVersion());

            // In production the buffered logs are not sent, but they are still cleared below.
            if (AppSettingsProvider.Environment != Environment.CalberixProduction)
            {
                var logs = _outputService.GetAllLogs();

                if (logs != null && logs.Any())
                {
                    properties.Add("Logs", string.Join("\n", logs));
                }
            }
            
            MetricsManager.TrackEvent(eventName, properties, measurments);

            _outputService.Clear();
        }

        /// <summary>
        /// Unlike TrackEvent, device information is merged last here, so every error key takes
        /// precedence over a device key with the same name.
        /// </summary>
        public void TrackError(System.Exception error, Dictionary<string, string> additionalProperties = null)
        {
            var properties = additionalProperties ?? new Dictionary<string, string>();

            // GreenUpException and its subclasses are reported as MANAGED_ERROR, and any other
            // exception as EXCEPTION.
            var isManaged = error is GreenUpException;
            properties.Add("ErrorType", error.GetType().Name);
            properties.Add("ErrorMessage", error.Message);
            properties.Add("ErrorStack", error.StackTrace);
            properties.Add("MockBluetooth", $"{App.MockBluetooth}");
            properties.Add("MockEliot", $"{App.MockEliot}");

            properties.Add("Version", _applicationService.GetVersion());

            var errorData = new Dictionary<string, string>();

            if (error.Data != null)
            {
                var enumerator = error.Data.GetEnumerator();

                while (enumerator.MoveNext())
                {
                    // Null values render as empty text, so Data {Id: 5, Tag: null} becomes
                    // "Id=5;Tag=" in ErrorData.
                    errorData.Add(enumerator.Key.ToString(), enumerator.Value?.ToString());
                }
            }

            var logs = _outputService.GetAllLogs();

            properties.Add("ErrorData", string.Join(";", errorData.Select(d => $"{d.Key}={d.Value}")));

            if (logs != null && logs.Any())
            {
                properties.Add("ErrorLogs", string.Join("\n", logs));
            }

            foreach (var currentProperty in GetProperties())
            {
                if (!properties.ContainsKey(currentProperty.Key))
                {
                    properties.Add(currentProperty.Key, currentProperty.Value);
                }
            }

            MetricsManager.TrackEvent((isManaged) ? "MANAGED_ERROR" : "EXCEPTION", properties);

            _outputService.Clear();
        }

        private Dictionary<string, string> GetProperties()
        {
            // Copies the device information, so merging never changes the service's own
            // dictionary.
            return new Dictionary<string, string>(_applicationService.GetDeviceInformation());
        }
    }
}
