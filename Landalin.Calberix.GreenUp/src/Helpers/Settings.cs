/*
 * Keeps two strings in the platform settings store through CrossSettings: a general settings
 * string and the last accepted CGU version. Each property reads or writes the store on every
 * access and caches nothing. A key that has never been written reads back as an empty string.
 */
namespace Landalin.Calberix.GreenUp.Helpers
{
    using Plugin.Settings;
    using Plugin.Settings.Abstractions;

    public static class Settings
    {
        private const string SettingsKey = "settings_key";
        private static readonly string SettingsDefault = string.Empty;

        /// <summary>
        /// The store is resolved from CrossSettings on each use instead of being held in a field.
        /// </summary>
        private static ISettings AppSettings => CrossSettings.Current;

        private const string CGUVersion = "CGU_version";
        private static readonly string CGUVersionDefault = string.Empty;


        /// <summary>
        /// Used to retrieve the settings that is parse with Json
        /// </summary>
        public static string GeneralSettings
        {
            get
            {
                return AppSettings.GetValueOrDefault<string>(SettingsKey, SettingsDefault);
            }
            set
            {
                AppSettings.AddOrUpdateValue<string>(SettingsKey, value);
            }
        }

        /// <summary>
        /// Used to retrieve version of CGU accepted
        /// </summary>
        public static string LastCGUVersion
        {
            get
            {
                return AppSettings.GetValueOrDefault<string>(CGUVersion, CGUVersionDefault);
            }
            set
            {
                AppSettings.AddOrUpdateValue<string>(CGUVersion, value);
            }
        }
    }
}
