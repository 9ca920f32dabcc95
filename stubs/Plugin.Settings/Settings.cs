// Stand-in for Plugin.Settings (not served by NuGet here): key/value settings kept in memory for the process.
using System.Collections.Generic;

namespace Plugin.Settings.Abstractions
{
    public interface ISettings
    {
        T GetValueOrDefault<T>(string key, T defaultValue = default);
        bool AddOrUpdateValue<T>(string key, T value);
    }
}

namespace Plugin.Settings
{
    using Plugin.Settings.Abstractions;

    public static class CrossSettings
    {
        public static ISettings Current { get; set; } = new SettingsImplementation();
    }

    public class SettingsImplementation : ISettings
    {
        private readonly Dictionary<string, object> _values = new Dictionary<string, object>();

        public T GetValueOrDefault<T>(string key, T defaultValue = default)
        {
            lock (_values)
                return _values.TryGetValue(key, out var value) && value is T typed ? typed : defaultValue;
        }

        /// <summary>Returns true when the stored value was added or changed.</summary>
        public bool AddOrUpdateValue<T>(string key, T value)
        {
            lock (_values)
            {
                if (_values.TryGetValue(key, out var old) && Equals(old, value))
                    return false;
                _values[key] = value;
                return true;
            }
        }
    }
}
