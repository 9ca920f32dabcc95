/*
 * Telemetry hooks: named events with optional numeric measurements and string properties, and
 * exceptions with optional properties. Both dictionaries default to null.
 */
using System;
using System.Collections.Generic;

namespace Landalin.Calberix.GreenUp.Services.Contracts
{
    public interface ILoggerService
    {
        void TrackEvent(string eventName, Dictionary<string, double> measurments = null, Dictionary<string, string> additionalProperties = null);

        void TrackError(Exception error, Dictionary<string, string> additionalProperties = null);
        
    }
}
