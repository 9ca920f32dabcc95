/*
 * Key-value settings store. Reads fall back to a default value, and writes return a bool.
 */
namespace Landalin.Calberix.GreenUp.PlatformServices.Contracts
{
    public interface ISettingsService
    {
        T GetValueOrDefault<T>(string key, T defaultValue = default(T));

        bool AddOrUpdateValue(string key, object value);

        void ClearAllSettings();
    }
}
