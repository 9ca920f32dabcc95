// Stand-in for the Android half of Xamarin.Forms (Xamarin.Forms.Platform.Android, not served by NuGet here): Forms.Init (headless platform setup), ExportRenderer and the activity that loads the Forms application.
using System;
using Android.App;
using Android.Content;
using Android.OS;

namespace Xamarin.Forms
{
    public static class Forms
    {
        /// <summary>The context given to Init (the main activity).</summary>
        public static Context Context { get; private set; }
        public static bool IsInitialized { get; private set; }

        /// <summary>
        /// What Forms' Android platform sets up: the headless platform services (Android, the main thread's queue,
        /// timers), the device, the system resources, then the renderers, effects and dependencies the loaded
        /// assemblies export (the activity's own assembly first).
        /// </summary>
        public static void Init(Context activity, Bundle bundle)
        {
            Context = activity ?? throw new ArgumentNullException(nameof(activity));
            if (IsInitialized) return;
            Device.PlatformServices = new Platform.Android.HeadlessPlatformServices(activity.GetType().Assembly);
            Device.Info = new Platform.Android.HeadlessDeviceInfo();
            Device.SetIdiom(TargetIdiom.Phone);
            DependencyService.Register<Internals.ISystemResourcesProvider, Platform.Android.SystemResourcesProvider>();
            Internals.Registrar.RegisterAll(new[] { typeof(ExportRendererAttribute) });
            IsInitialized = true;
        }
    }

    /// <summary>[assembly: ExportRenderer(typeof(FormsElement), typeof(Renderer))].</summary>
    [AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
    public sealed class ExportRendererAttribute : HandlerAttribute
    {
        public ExportRendererAttribute(Type handler, Type target) : base(handler, target) { }
        public ExportRendererAttribute(Type handler, Type target, Type[] supportedVisuals) : base(handler, target, supportedVisuals) { }
    }
}

namespace Xamarin.Forms.Platform.Android
{
    /// <summary>
    /// The activity hosting a Forms application. LoadApplication makes it Application.Current; then, as Forms does on
    /// Android, the first OnStart sends Start, OnPause sends Sleep, and OnResume after a pause sends Resume.
    /// </summary>
    public class FormsAppCompatActivity : Activity
    {
        private Application _application;
        private bool _started, _paused;

        public static int ToolbarResource { get; set; }
        public static int TabLayoutResource { get; set; }

        /// <summary>The application given to LoadApplication.</summary>
        public Application FormsApplication => _application;

        protected void LoadApplication(Application application)
        {
            _application = application ?? throw new ArgumentNullException(nameof(application));
            Xamarin.Forms.Application.SetCurrentApplication(application);
        }

        protected override void OnStart()
        {
            base.OnStart();
            if (_started || _application == null) return;
            _started = true;
            _application.SendStart();
        }

        protected override void OnPause()
        {
            base.OnPause();
            if (_application == null) return;
            _paused = true;
            _application.SendSleep();
        }

        protected override void OnResume()
        {
            base.OnResume();
            if (!_paused || _application == null) return;
            _paused = false;
            _application.SendResume();
        }
    }
}
