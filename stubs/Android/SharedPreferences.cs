// Stand-in for Android's SharedPreferences (Xamarin.Android, not served by NuGet here): typed key/value stores kept from one start to the next, one JSON file per name in GREENUP_DATA_DIR (default: LocalApplicationData/GreenUp).
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text.Json;
using System.Text.Json.Nodes;
using Android.Runtime;

namespace Android.Content
{
    /// <summary>
    /// Imitates Android's SharedPreferences with one in-memory store per resolved file path for the
    /// whole process, saving typed values to JSON files instead of Android's XML files in the app's
    /// shared_prefs folder; edits are staged in an editor and written on Commit or Apply. Unlike
    /// Android's ISharedPreferences, this interface has no way to register or unregister a change
    /// listener, so nothing is notified when a value changes.
    /// </summary>
    public interface ISharedPreferences : IJavaObject
    {
        IDictionary<string, object> All { get; }
        bool Contains(string key);
        bool GetBoolean(string key, bool defValue);
        float GetFloat(string key, float defValue);
        int GetInt(string key, int defValue);
        long GetLong(string key, long defValue);
        string GetString(string key, string defValue);
        ICollection<string> GetStringSet(string key, ICollection<string> defValues);
        ISharedPreferencesEditor Edit();
    }

    public interface ISharedPreferencesEditor : IJavaObject
    {
        ISharedPreferencesEditor PutBoolean(string key, bool value);
        ISharedPreferencesEditor PutFloat(string key, float value);
        ISharedPreferencesEditor PutInt(string key, int value);
        ISharedPreferencesEditor PutLong(string key, long value);
        ISharedPreferencesEditor PutString(string key, string value);
        ISharedPreferencesEditor PutStringSet(string key, ICollection<string> values);
        ISharedPreferencesEditor Remove(string key);
        ISharedPreferencesEditor Clear();
        bool Commit();
        void Apply();
    }

    /// <summary>
    /// One store per file for the whole process. Values keep their type (bool, float, int, long, string, string set):
    /// reading a key with another type's getter throws InvalidCastException, as Android throws ClassCastException.
    /// An edit is staged until Commit/Apply; Clear runs before the edit's puts, whatever their order. Both write the file at once.
    /// </summary>
    internal sealed class SharedPreferences : Java.Lang.Object, ISharedPreferences
    {
        private static readonly Dictionary<string, SharedPreferences> Stores = new Dictionary<string, SharedPreferences>(StringComparer.Ordinal);
        private readonly Dictionary<string, object> _values = new Dictionary<string, object>(StringComparer.Ordinal);
        private readonly string _path;

        private SharedPreferences(string path) { _path = path; Load(); }

        internal static string DataDirectory
        {
            get
            {
                var dir = Environment.GetEnvironmentVariable("GREENUP_DATA_DIR");
                return string.IsNullOrWhiteSpace(dir)
                    ? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create), "GreenUp")
                    : dir;
            }
        }

        internal static SharedPreferences Open(string name)
        {
            if (name == null) throw new ArgumentNullException(nameof(name));
            if (name.Length == 0 || name.IndexOfAny(Path.GetInvalidFileNameChars()) >= 0 || name.Contains('/') || name.Contains('\\'))
                throw new ArgumentException("File " + name + " contains a path separator");
            var path = Path.GetFullPath(Path.Combine(DataDirectory, name + ".json"));
            lock (Stores)
            {
                if (!Stores.TryGetValue(path, out var store)) Stores[path] = store = new SharedPreferences(path);
                return store;
            }
        }

        public IDictionary<string, object> All { get { lock (_values) return _values.ToDictionary(p => p.Key, p => Copy(p.Value)); } }
        public bool Contains(string key) { lock (_values) return _values.ContainsKey(key); }
        public bool GetBoolean(string key, bool defValue) => Read(key, defValue);
        public float GetFloat(string key, float defValue) => Read(key, defValue);
        public int GetInt(string key, int defValue) => Read(key, defValue);
        public long GetLong(string key, long defValue) => Read(key, defValue);
        public string GetString(string key, string defValue) => Read(key, defValue);
        public ICollection<string> GetStringSet(string key, ICollection<string> defValues) => (ICollection<string>)Copy(Read<ISet<string>>(key, null)) ?? defValues;
        public ISharedPreferencesEditor Edit() => new Editor(this);

        private T Read<T>(string key, T defValue)
        {
            lock (_values)
            {
                if (!_values.TryGetValue(key, out var value)) return defValue;
                if (value is T typed) return typed;
                throw new InvalidCastException($"Preference '{key}' holds a {Kind(value)}, not a {typeof(T).Name}");
            }
        }

        private static object Copy(object value) => value is ISet<string> set ? new HashSet<string>(set) : value;

        private bool Write(bool clear, Dictionary<string, object> changes)
        {
            string json;
            lock (_values)
            {
                if (clear) _values.Clear();
                foreach (var change in changes)
                    if (change.Value == null) _values.Remove(change.Key);
                    else _values[change.Key] = change.Value;
                var root = new JsonObject();
                foreach (var pair in _values)
                    root[pair.Key] = new JsonObject { ["type"] = Kind(pair.Value), ["value"] = ToNode(pair.Value) };
                json = root.ToJsonString(new JsonSerializerOptions { WriteIndented = true });
            }
            try
            {
                lock (this)
                {
                    Directory.CreateDirectory(Path.GetDirectoryName(_path));
                    var temp = _path + ".tmp";
                    File.WriteAllText(temp, json);
                    File.Move(temp, _path, true);
                }
                return true;
            }
            catch (Exception e) when (e is IOException || e is UnauthorizedAccessException)
            {
                Debug.WriteLine($"SharedPreferences: cannot write {_path}: {e.Message}");
                return false;
            }
        }

        private void Load()
        {
            if (!File.Exists(_path)) return;
            try
            {
                foreach (var pair in JsonNode.Parse(File.ReadAllText(_path)).AsObject())
                {
                    var node = pair.Value["value"];
                    _values[pair.Key] = (string)pair.Value["type"] switch
                    {
                        "boolean" => node.GetValue<bool>(),
                        "float" => node.GetValue<float>(),
                        "int" => node.GetValue<int>(),
                        "long" => node.GetValue<long>(),
                        "string" => node.GetValue<string>(),
                        "set" => new HashSet<string>(node.AsArray().Select(n => n.GetValue<string>())),
                        var other => throw new FormatException("unknown type " + other)
                    };
                }
            }
            catch (Exception e) when (e is JsonException || e is FormatException || e is InvalidOperationException || e is NullReferenceException || e is IOException)
            {
                // Android starts over with an empty store when its file cannot be read.
                Debug.WriteLine($"SharedPreferences: {_path} unreadable, starting empty: {e.Message}");
                _values.Clear();
            }
        }

        private static string Kind(object value) => value switch
        {
            bool _ => "boolean", float _ => "float", int _ => "int", long _ => "long", string _ => "string", ISet<string> _ => "set",
            _ => throw new ArgumentException("unsupported preference type " + value?.GetType())
        };

        private static JsonNode ToNode(object value) => value switch
        {
            bool b => JsonValue.Create(b), float f => JsonValue.Create(f), int i => JsonValue.Create(i), long l => JsonValue.Create(l),
            string s => JsonValue.Create(s), ISet<string> set => new JsonArray(set.OrderBy(x => x, StringComparer.Ordinal).Select(x => (JsonNode)JsonValue.Create(x)).ToArray()),
            _ => throw new ArgumentException("unsupported preference type " + value?.GetType())
        };

        private sealed class Editor : Java.Lang.Object, ISharedPreferencesEditor
        {
            private readonly SharedPreferences _store;
            private readonly Dictionary<string, object> _changes = new Dictionary<string, object>(StringComparer.Ordinal); // null value = remove
            private bool _clear;

            public Editor(SharedPreferences store) { _store = store; }

            private ISharedPreferencesEditor Put(string key, object value)
            {
                lock (_changes) _changes[key ?? throw new ArgumentNullException(nameof(key))] = value;
                return this;
            }

            public ISharedPreferencesEditor PutBoolean(string key, bool value) => Put(key, value);
            public ISharedPreferencesEditor PutFloat(string key, float value) => Put(key, value);
            public ISharedPreferencesEditor PutInt(string key, int value) => Put(key, value);
            public ISharedPreferencesEditor PutLong(string key, long value) => Put(key, value);
            public ISharedPreferencesEditor PutString(string key, string value) => Put(key, value);
            public ISharedPreferencesEditor PutStringSet(string key, ICollection<string> values) => Put(key, values == null ? null : new HashSet<string>(values));
            public ISharedPreferencesEditor Remove(string key) => Put(key, null);
            public ISharedPreferencesEditor Clear() { lock (_changes) _clear = true; return this; }

            public bool Commit()
            {
                lock (_changes)
                {
                    var written = _store.Write(_clear, _changes);
                    _changes.Clear();
                    _clear = false;
                    return written;
                }
            }

            /// <summary>
            /// Android's Apply updates memory at once but writes to disk in the background. Here
            /// Apply runs Commit, so the file is written synchronously before it returns, and a
            /// failed write gives no result to the caller.
            /// </summary>
            public void Apply() => Commit();
        }
    }
}
