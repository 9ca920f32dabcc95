/*
 * Reads and writes typed settings in one private shared-preferences file, opened through the
 * current activity on each call. Reads branch on the requested type T, and writes branch on the
 * value's runtime type. Both cover bool, float, int, long, string and string collections. Any
 * other type reads back as the default and writes nothing.
 */
using System;
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Plugin.CurrentActivity;
using Landalin.Calberix.GreenUp.PlatformServices.Contracts;

namespace Landalin.Calberix.GreenUp.Droid.PlatformServices
{
    public class SettingsAndroidService : ISettingsService
    {
        public SettingsAndroidService()
        {
        }

        private const string PREFERENCES_FILE_NAME = "GreenUpSettings";

        public T GetValueOrDefault<T>(string key, T defaultValue = default(T))
        {
            try
            {
                var settings = CrossCurrentActivity.Current.Activity.GetSharedPreferences(PREFERENCES_FILE_NAME, FileCreationMode.Private);

                if (typeof(T) == typeof(bool))
                {
                    return (T)(object)settings.GetBoolean(key, (bool)(object)defaultValue);
                }

                if (typeof(T) == typeof(float))
                {
                    return (T)(object)settings.GetFloat(key, (float)(object)defaultValue);
                }

                if (typeof(T) == typeof(int))
                {
                    return (T)(object)settings.GetInt(key, (int)(object)defaultValue);
                }

                if (typeof(T) == typeof(long))
                {
                    return (T)(object)settings.GetLong(key, (long)(object)defaultValue);
                }

                if (typeof(T) == typeof(string))
                {
                    return (T)(object)settings.GetString(key, (string)(object)defaultValue);
                }

                // Matches only when T is exactly ICollection<string>, so a List<string> request
                // falls through to the default.
                if (typeof(T) == typeof(ICollection<string>))
                {
                    return (T)(object)settings.GetStringSet(key, (ICollection<string>)(object)defaultValue);
                }

                // Reached for any type not listed above.
                return defaultValue;
            }
            catch (Exception)
            {
                // Android's typed getters throw on a type mismatch. For example, a key stored with
                // 5L and read as int throws, and the default comes back.
                return defaultValue;
            }
        }

        public bool AddOrUpdateValue(string key, object value)
        {
            var settings = CrossCurrentActivity.Current.Activity.GetSharedPreferences(PREFERENCES_FILE_NAME, FileCreationMode.Private);
            ISharedPreferencesEditor editor = settings.Edit();
            // The checks use the boxed runtime type, so a double such as 1.5 matches none, and
            // Apply runs with no change.
            if (value is bool)
            {
                editor.PutBoolean(key, (bool)value);
            }
            else if (value is float)
            {
                editor.PutFloat(key, (float)value);
            }
            else if (value is int)
            {
                editor.PutInt(key, (int)value);
            }
            else if (value is long)
            {
                editor.PutLong(key, (long)value);
            }
            else if (value is string)
            {
                editor.PutString(key, (string)value);
            }
            else if (value is ICollection<string>)
            {
                editor.PutStringSet(key, (ICollection<string>)value);
            }

            // Apply updates the in-memory preferences at once and writes to disk in the
            // background.
            editor.Apply();

            return false;
        }

        public void ClearAllSettings()
        {
            // Removes every key in this settings file only; other preference files are untouched.
            CrossCurrentActivity.Current.Activity.GetSharedPreferences(PREFERENCES_FILE_NAME, FileCreationMode.Private).Edit().Clear().Apply();
        }
    }
}
