// Stand-in for Android's application framework (Xamarin.Android's Mono.Android, not served by NuGet here): activities, contexts, intents, system services, package info and Build values, run in a plain .NET process.
//
// Hooks for the host program that does Android's part:
// - Android.App.Application.Context is the process's application: the Application constructed last (a plain one is made on first use if the host made none).
// - Activity.PerformCreate/PerformStart/PerformResume/PerformPause/PerformStop/PerformDestroy/PerformActivityResult/PerformRequestPermissionsResult
//   call the protected lifecycle methods as Android does. As on Android, the base OnCreate..OnDestroy tell the application's
//   registered Application.IActivityLifecycleCallbacks, so overrides must call base.
// - Context.StartActivity(Intent) / StartActivity(Type) hand (calling context, intent) to Application.ActivityStarter; while that is null
//   nothing is started (a Debug line says so). The intent carries the Action or the ActivityType to create.
// - Context.GetSystemService(name) gives one shared object per name for the whole process: BluetoothManager, PowerManager (wake locks),
//   ClipboardManager (PrimaryClip), LocationManager (SetProviderEnabled is what the location settings screen does).
// - PackageManager.SystemFeatures (bluetooth_le and gps at start; no bluetooth_le when GREENUP_NO_BLE=1) answers HasSystemFeature; PackageInfo comes from the entry assembly version.
// - Resources.RawResourceProvider gives the bytes of a resource id; the head ships no resource files, so by default every resource is empty.
// - Context.GetSharedPreferences: see SharedPreferences.cs.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using Android.Bluetooth;
using Android.Content;
using Android.Content.PM;
using Android.Content.Res;
using Android.Graphics.Drawables;
using Android.Locations;
using Android.OS;
using Android.Runtime;
using Android.Util;

namespace Android.App
{
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ApplicationAttribute : Attribute { }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = false)]
    public sealed class ActivityAttribute : Attribute
    {
        public string Label { get; set; }
        public string Theme { get; set; }
        public bool MainLauncher { get; set; }
        public bool NoHistory { get; set; }
        public ConfigChanges ConfigurationChanges { get; set; }
        public ScreenOrientation ScreenOrientation { get; set; }
    }

    public enum Result { Canceled = 0, Ok = -1, FirstUser = 1 }

    public class Application : Context
    {
        private static Application _current;
        private readonly List<IActivityLifecycleCallbacks> _callbacks = new List<IActivityLifecycleCallbacks>();

        public Application() { _current = this; }
        public Application(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer) { _current = this; }

        /// <summary>The process's application (the one constructed last).</summary>
        public static Context Context => Current;
        internal static Application Current => _current ?? new Application();

        /// <summary>Receives every StartActivity request: (the context that asked, the intent). Set by the host.</summary>
        public static Action<Context, Intent> ActivityStarter { get; set; }

        /// <summary>Called once by the host when the process starts, before any activity.</summary>
        public virtual void OnCreate() { }

        public interface IActivityLifecycleCallbacks : IJavaObject
        {
            void OnActivityCreated(Activity activity, Bundle savedInstanceState);
            void OnActivityStarted(Activity activity);
            void OnActivityResumed(Activity activity);
            void OnActivityPaused(Activity activity);
            void OnActivityStopped(Activity activity);
            void OnActivityDestroyed(Activity activity);
        }

        public void RegisterActivityLifecycleCallbacks(IActivityLifecycleCallbacks callback)
        {
            lock (_callbacks) _callbacks.Add(callback ?? throw new ArgumentNullException(nameof(callback)));
        }

        public void UnregisterActivityLifecycleCallbacks(IActivityLifecycleCallbacks callback)
        {
            lock (_callbacks) _callbacks.Remove(callback);
        }

        internal void Dispatch(Action<IActivityLifecycleCallbacks> call)
        {
            IActivityLifecycleCallbacks[] snapshot;
            lock (_callbacks) snapshot = _callbacks.ToArray();
            foreach (var callback in snapshot) call(callback);
        }
    }

    public class Activity : Context
    {
        public Activity() { }
        public Activity(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer) { }

        public Application Application => Application.Current;
        public ActionBar ActionBar { get; } = new ActionBar();

        protected virtual void OnCreate(Bundle savedInstanceState) => Application.Dispatch(c => c.OnActivityCreated(this, savedInstanceState));
        protected virtual void OnStart() => Application.Dispatch(c => c.OnActivityStarted(this));
        protected virtual void OnResume() => Application.Dispatch(c => c.OnActivityResumed(this));
        protected virtual void OnPause() => Application.Dispatch(c => c.OnActivityPaused(this));
        protected virtual void OnStop() => Application.Dispatch(c => c.OnActivityStopped(this));
        protected virtual void OnDestroy() => Application.Dispatch(c => c.OnActivityDestroyed(this));
        protected virtual void OnActivityResult(int requestCode, Result resultCode, Intent data) { }
        public virtual void OnRequestPermissionsResult(int requestCode, string[] permissions, [GeneratedEnum] Permission[] grantResults) { }

        // Entry points for the host, in Android's order: Create, Start, Resume ... Pause, Stop, Destroy.
        public void PerformCreate(Bundle savedInstanceState) => OnCreate(savedInstanceState);
        public void PerformStart() => OnStart();
        public void PerformResume() => OnResume();
        public void PerformPause() => OnPause();
        public void PerformStop() => OnStop();
        public void PerformDestroy() => OnDestroy();
        public void PerformActivityResult(int requestCode, Result resultCode, Intent data) => OnActivityResult(requestCode, resultCode, data);
        public void PerformRequestPermissionsResult(int requestCode, string[] permissions, Permission[] grantResults) =>
            OnRequestPermissionsResult(requestCode, permissions, grantResults);
    }

    public class ActionBar : Java.Lang.Object
    {
        public Drawable BackgroundDrawable { get; private set; }
        public void SetBackgroundDrawable(Drawable drawable) => BackgroundDrawable = drawable;
    }
}

namespace Android.Content
{
    public class Context : Java.Lang.Object
    {
        public const string BluetoothService = "bluetooth";
        public const string ClipboardService = "clipboard";
        public const string LocationService = "location";
        public const string PowerService = "power";

        private static readonly Dictionary<string, Java.Lang.Object> Services = new Dictionary<string, Java.Lang.Object>();

        public Context() { }
        public Context(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer) { }

        public virtual AssetManager Assets => AssetManager.Instance;
        public virtual PackageManager PackageManager => PackageManager.Instance;
        public virtual string PackageName => PackageManager.EntryPackageName;
        public virtual Resources Resources => Resources.System;

        /// <summary>One shared service object per name; null for a name this stand-in does not know.</summary>
        public virtual Java.Lang.Object GetSystemService(string name)
        {
            lock (Services)
            {
                if (!Services.TryGetValue(name, out var service))
                {
                    service = name switch
                    {
                        BluetoothService => new BluetoothManager(),
                        ClipboardService => new ClipboardManager(),
                        LocationService => new LocationManager(),
                        PowerService => new PowerManager(),
                        _ => null
                    };
                    if (service != null) Services[name] = service;
                }
                return service;
            }
        }

        public virtual ISharedPreferences GetSharedPreferences(string name, FileCreationMode mode) => SharedPreferences.Open(name);

        public virtual void StartActivity(Intent intent)
        {
            if (intent == null) throw new ArgumentNullException(nameof(intent));
            var starter = App.Application.ActivityStarter;
            if (starter == null) Debug.WriteLine($"StartActivity({intent}) ignored: no host has set Application.ActivityStarter");
            else starter(this, intent);
        }

        public void StartActivity(Type activityType) => StartActivity(new Intent(this, activityType));
    }

    [Flags]
    public enum FileCreationMode { Private = 0, WorldReadable = 1, WorldWriteable = 2, MultiProcess = 4 }

    public class Intent : Java.Lang.Object
    {
        public Intent(string action) { Action = action; }
        public Intent(Context packageContext, Type type) { ActivityType = type ?? throw new ArgumentNullException(nameof(type)); }

        public string Action { get; }
        /// <summary>The activity class an explicit intent names (null for an action intent).</summary>
        public Type ActivityType { get; }

        public override string ToString() => ActivityType != null ? "Intent { cmp=" + ActivityType.FullName + " }" : "Intent { act=" + Action + " }";
    }

    public class ClipboardManager : Java.Lang.Object
    {
        internal ClipboardManager() { }
        public ClipData PrimaryClip { get; set; }
        public bool HasPrimaryClip => PrimaryClip != null;
    }

    public class ClipData : Java.Lang.Object
    {
        private ClipData(string label, string text) { Label = label; Text = text; }
        public static ClipData NewPlainText(string label, string text) => new ClipData(label, text);

        public string Label { get; }
        public string Text { get; }
    }
}

namespace Android.Content.PM
{
    [Flags]
    public enum ConfigChanges { Orientation = 128, ScreenSize = 1024 }

    public enum ScreenOrientation { Unspecified = -1, Landscape = 0, Portrait = 1 }

    public enum Permission { Denied = -1, Granted = 0 }

    [Flags]
    public enum PackageInfoFlags { Activities = 1 }

    public class PackageInfo : Java.Lang.Object
    {
        public string PackageName { get; internal set; }
        public string VersionName { get; internal set; }
        public int VersionCode { get; internal set; }
    }

    public class PackageManager : Java.Lang.Object
    {
        public const string FeatureBluetoothLe = "android.hardware.bluetooth_le";
        public const string FeatureLocationGps = "android.hardware.location.gps";

        internal static readonly PackageManager Instance = new PackageManager();
        private static Assembly Entry => Assembly.GetEntryAssembly() ?? typeof(PackageManager).Assembly;
        internal static string EntryPackageName => Entry.GetName().Name.ToLowerInvariant();

        private PackageManager() { }

        /// <summary>What this device has (GREENUP_NO_BLE=1: a phone without Bluetooth LE); a host may remove a feature to show how the app copes.</summary>
        public ISet<string> SystemFeatures { get; } = new HashSet<string> { FeatureLocationGps, Environment.GetEnvironmentVariable("GREENUP_NO_BLE") == "1" ? FeatureLocationGps : FeatureBluetoothLe };

        public bool HasSystemFeature(string name) => SystemFeatures.Contains(name);

        /// <summary>Only this app's package is installed. VersionName is the entry assembly's Major.Minor.Build; VersionCode Major*10000+Minor*100+Build.</summary>
        public PackageInfo GetPackageInfo(string packageName, PackageInfoFlags flags)
        {
            if (packageName != EntryPackageName) throw new NameNotFoundException(packageName);
            var v = Entry.GetName().Version ?? new Version(1, 0, 0);
            var build = Math.Max(v.Build, 0);
            return new PackageInfo { PackageName = packageName, VersionName = $"{v.Major}.{v.Minor}.{build}", VersionCode = v.Major * 10000 + v.Minor * 100 + build };
        }

        public class NameNotFoundException : Exception
        {
            public NameNotFoundException(string name) : base(name) { }
        }
    }
}

namespace Android.Content.Res
{
    public class Resources : Java.Lang.Object
    {
        private Resources() { }
        public static Resources System { get; } = new Resources();

        /// <summary>Bytes of a resource id (raw or drawable); the default gives an empty stream, as no resource files ship here.</summary>
        public static Func<int, Stream> RawResourceProvider { get; set; }

        public DisplayMetrics DisplayMetrics { get; } = new DisplayMetrics();

        public Stream OpenRawResource(int id) => RawResourceProvider?.Invoke(id) ?? new MemoryStream(Array.Empty<byte>(), false);
        public Drawable GetDrawable(int id) => new Drawable();
    }

    /// <summary>The app's assets folder: "Assets" beside the program.</summary>
    public sealed class AssetManager : Java.Lang.Object
    {
        internal static readonly AssetManager Instance = new AssetManager();
        private AssetManager() { }
        internal string Root => Path.Combine(AppContext.BaseDirectory, "Assets");
    }

    /// <summary>A colour per state set; the first row whose states all match wins (negative ids mean "not in that state").</summary>
    public class ColorStateList : Java.Lang.Object
    {
        private readonly int[][] _states;
        private readonly int[] _colors;

        public ColorStateList(int[][] states, int[] colors)
        {
            _states = states ?? throw new ArgumentNullException(nameof(states));
            _colors = colors ?? throw new ArgumentNullException(nameof(colors));
        }

        public int DefaultColor => _colors.Length == 0 ? 0 : _colors[0];

        public int GetColorForState(int[] stateSet, int defaultColor)
        {
            for (var i = 0; i < _states.Length && i < _colors.Length; i++)
                if (_states[i].All(s => s >= 0 ? stateSet.Contains(s) : !stateSet.Contains(-s)))
                    return _colors[i];
            return defaultColor;
        }
    }
}

namespace Android.OS
{
    public sealed class Bundle : Java.Lang.Object { }

    public enum WakeLockFlags { Partial = 1, ScreenDim = 6, ScreenBright = 10, Full = 26 }

    public class PowerManager : Java.Lang.Object
    {
        private readonly List<WakeLock> _locks = new List<WakeLock>();
        internal PowerManager() { }

        public WakeLock NewWakeLock(WakeLockFlags levelAndFlags, string tag)
        {
            var wakeLock = new WakeLock(levelAndFlags, tag);
            lock (_locks) _locks.Add(wakeLock);
            return wakeLock;
        }

        /// <summary>True while any wake lock made here is held (the screen stays on).</summary>
        public bool IsAnyWakeLockHeld { get { lock (_locks) return _locks.Any(l => l.IsHeld); } }

        /// <summary>Reference counted by default: each Acquire needs one Release, and one Release too many throws, as on Android.</summary>
        public sealed class WakeLock : Java.Lang.Object
        {
            private int _count;
            private bool _referenceCounted = true;
            internal WakeLock(WakeLockFlags flags, string tag) { Flags = flags; Tag = tag; }

            public WakeLockFlags Flags { get; }
            public string Tag { get; }
            public bool IsHeld { get { lock (this) return _count > 0; } }

            public void SetReferenceCounted(bool value) { lock (this) _referenceCounted = value; }

            public void Acquire() { lock (this) _count = _referenceCounted ? _count + 1 : 1; }

            public void Release()
            {
                lock (this)
                {
                    if (!_referenceCounted) { _count = 0; return; }
                    if (_count == 0) throw new Java.Lang.RuntimeException("WakeLock under-locked " + Tag);
                    _count--;
                }
            }
        }
    }

    public enum BuildVersionCodes { Lollipop = 21, LollipopMr1 = 22, M = 23, N = 24, NMr1 = 25, O = 26, OMr1 = 27, P = 28 }

    /// <summary>Describes the stand-in device: the host program, on the machine it runs on.</summary>
    public static class Build
    {
        public static string Brand => "GreenUp";
        public static string Manufacturer => "GreenUp";
        public static string Model => "GreenUp host";
        public static string Device => "greenup_host";
        public static string Product => "greenup_host";
        public static string Display => RuntimeInformation.OSDescription;
        public static string Hardware => RuntimeInformation.ProcessArchitecture.ToString().ToLowerInvariant();
        public static string Fingerprint => $"{Brand}/{Product}/{Device}:{VERSION.Release}/stand-in/{Environment.Version}:user/release-keys";
        public static string Radio => "unknown";
        public static string RadioVersion => "unknown";

        public static class VERSION
        {
            public static string Codename => "REL";
            public static string Release => "8.1.0";
            public static string Sdk => ((int)SdkInt).ToString();
            public static BuildVersionCodes SdkInt => BuildVersionCodes.OMr1;
        }
    }
}

namespace Android.Locations
{
    /// <summary>Location providers of the device, all on at start; the host's location settings screen turns them on or off.</summary>
    public class LocationManager : Java.Lang.Object
    {
        public const string GpsProvider = "gps";
        public const string NetworkProvider = "network";

        private readonly Dictionary<string, bool> _enabled = new Dictionary<string, bool> { [GpsProvider] = true, [NetworkProvider] = true };
        internal LocationManager() { }

        public bool IsProviderEnabled(string provider)
        {
            if (provider == null) throw new ArgumentNullException(nameof(provider));
            lock (_enabled) return _enabled.TryGetValue(provider, out var on) && on;
        }

        public void SetProviderEnabled(string provider, bool enabled)
        {
            lock (_enabled) _enabled[provider ?? throw new ArgumentNullException(nameof(provider))] = enabled;
        }
    }
}

namespace Android.Provider
{
    public static class Settings
    {
        public const string ActionLocationSourceSettings = "android.settings.LOCATION_SOURCE_SETTINGS";
    }
}
