// Stand-in for HockeyApp's shared MetricsManager (HockeySDK, not served by NuGet here): each event becomes one trace line.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;

namespace HockeyApp
{
    /// <summary>
    /// Events go to System.Diagnostics.Trace (never the console, which is the app's screen), one
    /// line each: "HockeyApp event NAME {k=v; ...} {k=v; ...}", with line breaks escaped.
    /// </summary>
    public static class MetricsManager
    {
        public static void TrackEvent(string eventName, Dictionary<string, string> properties = null, Dictionary<string, double> measurements = null)
        {
            string Join<T>(Dictionary<string, T> d) =>
                d == null ? "{}" : "{" + string.Join("; ", d.Select(p => FormattableString.Invariant($"{p.Key}={p.Value}"))) + "}";
            var line = $"HockeyApp event {eventName} {Join(properties)} {Join(measurements)}";
            Trace.WriteLine(line.Replace("\r", "\\r").Replace("\n", "\\n"));
        }
    }
}
