// Stand-in for Xamarin.Forms' Android platform (Xamarin.Forms.Platform.Android, not served by NuGet here): the main thread's message queue, the headless platform services Forms.Init installs, and the renderers the platform creates for what is shown.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Android.Content;
using Xamarin.Forms.Internals;

namespace Xamarin.Forms.Platform.Android
{
    /// <summary>
    /// The main thread's message queue (Android's main looper). The host runs Loop on its main thread; Post may be called
    /// from any thread. While the loop runs, the thread's SynchronizationContext posts here, so awaits resume on it.
    /// </summary>
    public static class MainLooper
    {
        private static readonly BlockingCollection<Action> Queue = new BlockingCollection<Action>();
        private static int _threadId = -1, _pending;
        private static long _lastActivity = DateTime.UtcNow.Ticks;

        public static bool IsMainThread => Environment.CurrentManagedThreadId == _threadId;
        /// <summary>Messages posted and not yet finished.</summary>
        public static int Pending => Volatile.Read(ref _pending);
        /// <summary>When a message was last posted or finished.</summary>
        public static DateTime LastActivity => new DateTime(Interlocked.Read(ref _lastActivity), DateTimeKind.Utc);

        /// <summary>Runs on the main thread each time the queue becomes empty (Android's IdleHandler).</summary>
        public static event Action Idle;
        /// <summary>An exception a message threw; the loop goes on. Without a handler it is written to standard error.</summary>
        public static event Action<Exception> UnhandledException;

        public static void Post(Action action)
        {
            if (action == null) throw new ArgumentNullException(nameof(action));
            Interlocked.Increment(ref _pending);
            Touch();
            Queue.Add(action);
        }

        /// <summary>Runs the queue on the calling thread, which becomes the main thread, until the token is cancelled.</summary>
        public static void Loop(CancellationToken token)
        {
            _threadId = Environment.CurrentManagedThreadId;
            SynchronizationContext.SetSynchronizationContext(new LooperSynchronizationContext());
            try
            {
                while (!token.IsCancellationRequested)
                {
                    Run(Queue.Take(token));
                    Interlocked.Decrement(ref _pending);
                    Touch();
                    if (Pending == 0) Run(() => Idle?.Invoke());
                }
            }
            catch (OperationCanceledException) { }
            finally { _threadId = -1; }
        }

        private static void Run(Action action)
        {
            try { action(); }
            catch (Exception e)
            {
                if (UnhandledException != null) UnhandledException(e);
                else Console.Error.WriteLine("Unhandled exception on the main thread: " + e);
            }
        }

        private static void Touch() => Interlocked.Exchange(ref _lastActivity, DateTime.UtcNow.Ticks);

        private sealed class LooperSynchronizationContext : SynchronizationContext
        {
            public override void Post(SendOrPostCallback d, object state) => MainLooper.Post(() => d(state));

            public override void Send(SendOrPostCallback d, object state)
            {
                if (IsMainThread) { d(state); return; }
                using (var done = new ManualResetEventSlim())
                {
                    MainLooper.Post(() => { try { d(state); } finally { done.Set(); } });
                    done.Wait();
                }
            }

            public override SynchronizationContext CreateCopy() => this;
        }
    }

    /// <summary>Device.PlatformServices on the headless Android: the main looper, timers, named sizes, app files and web streams.</summary>
    public class HeadlessPlatformServices : IPlatformServices
    {
        private static readonly HttpClient Http = new HttpClient();
        private readonly Assembly _appAssembly;

        public HeadlessPlatformServices(Assembly appAssembly) { _appAssembly = appAssembly; }

        public bool IsInvokeRequired => !MainLooper.IsMainThread;
        public string RuntimePlatform => Device.Android;
        public OSAppTheme RequestedTheme => OSAppTheme.Light;

        public void BeginInvokeOnMainThread(Action action) => MainLooper.Post(action);

        /// <summary>As Android's Handler.PostDelayed: the callback runs on the main thread and again while it returns true.</summary>
        public void StartTimer(TimeSpan interval, Func<bool> callback)
        {
            Timer timer = null;
            timer = new Timer(_ => MainLooper.Post(() =>
            {
                if (callback()) timer.Change(interval, Timeout.InfiniteTimeSpan);
                else timer.Dispose();
            }), null, interval, Timeout.InfiniteTimeSpan);
        }

        public Ticker CreateTicker() => new LooperTicker();

        /// <summary>The app's assembly first, then every other loaded one.</summary>
        public Assembly[] GetAssemblies() =>
            new[] { _appAssembly }.Concat(AppDomain.CurrentDomain.GetAssemblies().Where(a => !a.IsDynamic && a != _appAssembly)).ToArray();

        public string GetHash(string input) => GetMD5Hash(input);

        public string GetMD5Hash(string input)
        {
            using (var md5 = MD5.Create())
                return string.Concat(md5.ComputeHash(Encoding.UTF8.GetBytes(input)).Select(b => b.ToString("x2")));
        }

        /// <summary>Android's text sizes, in sp.</summary>
        public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes)
        {
            switch (size)
            {
                case NamedSize.Micro: return 10;
                case NamedSize.Small: return 14;
                case NamedSize.Medium: return 17;
                case NamedSize.Large: return 22;
                case NamedSize.Body: return 16;
                case NamedSize.Caption: return 12;
                case NamedSize.Header: return 96;
                case NamedSize.Subtitle: return 16;
                case NamedSize.Title: return 24;
                default: return 14;
            }
        }

        public Color GetNamedColor(string name) => Color.Default;

        public Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken) => Http.GetStreamAsync(uri, cancellationToken);

        public IIsolatedStorageFile GetUserStoreForApplication() => new AppFiles();

        /// <summary>Android would start the browser; here Platform.UriOpened is told.</summary>
        public void OpenUriAction(Uri uri)
        {
            if (Platform.UriOpened != null) Platform.UriOpened(uri);
            else Console.WriteLine("open " + uri);
        }

        public void QuitApplication() => Platform.QuitRequested?.Invoke();

        /// <summary>Nothing is measured on the headless screen.</summary>
        public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint) => new SizeRequest(Size.Zero);

        /// <summary>Animation frames every 16 ms, on the main thread.</summary>
        private sealed class LooperTicker : Ticker
        {
            private Timer _timer;
            protected override void EnableTimer() => _timer = new Timer(_ => MainLooper.Post(() => SendSignals(-1)), null, 16, 16);
            protected override void DisableTimer() { _timer?.Dispose(); _timer = null; }
        }

        /// <summary>The app's private files: "files" in GREENUP_DATA_DIR (default LocalApplicationData/GreenUp).</summary>
        private sealed class AppFiles : IIsolatedStorageFile
        {
            private static string Root
            {
                get
                {
                    var dir = Environment.GetEnvironmentVariable("GREENUP_DATA_DIR");
                    if (string.IsNullOrWhiteSpace(dir)) dir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "GreenUp");
                    return Path.Combine(dir, "files");
                }
            }

            private static string Full(string path) => Path.Combine(Root, path);
            public Task CreateDirectoryAsync(string path) { Directory.CreateDirectory(Full(path)); return Task.CompletedTask; }
            public Task<bool> GetDirectoryExistsAsync(string path) => Task.FromResult(Directory.Exists(Full(path)));
            public Task<bool> GetFileExistsAsync(string path) => Task.FromResult(File.Exists(Full(path)));
            public Task<DateTimeOffset> GetLastWriteTimeAsync(string path) => Task.FromResult(new DateTimeOffset(File.GetLastWriteTimeUtc(Full(path))));
            public Task<Stream> OpenFileAsync(string path, FileMode mode, FileAccess access) => OpenFileAsync(path, mode, access, FileShare.Read);

            public Task<Stream> OpenFileAsync(string path, FileMode mode, FileAccess access, FileShare share)
            {
                Directory.CreateDirectory(Path.GetDirectoryName(Full(path)));
                return Task.FromResult<Stream>(new FileStream(Full(path), mode, access, share));
            }
        }
    }

    /// <summary>A 1080x1920 phone at 3x: 360x640 dp, portrait.</summary>
    public class HeadlessDeviceInfo : DeviceInfo
    {
        public HeadlessDeviceInfo() { CurrentOrientation = DeviceOrientation.Portrait; }
        public override Size PixelScreenSize => new Size(1080, 1920);
        public override Size ScaledScreenSize => new Size(360, 640);
        public override double ScalingFactor => 3;
    }

    /// <summary>The device styles (Device.Styles keys) the platform provides to DynamicResource.</summary>
    public class SystemResourcesProvider : ISystemResourcesProvider
    {
        public IResourceDictionary GetSystemResources()
        {
            var resources = new ResourceDictionary();
            foreach (var key in new[] { Device.Styles.TitleStyleKey, Device.Styles.SubtitleStyleKey, Device.Styles.BodyStyleKey,
                                        Device.Styles.CaptionStyleKey, Device.Styles.ListItemTextStyleKey, Device.Styles.ListItemDetailTextStyleKey })
                resources[key] = new Style(typeof(Label));
            return resources;
        }
    }

    /// <summary>
    /// The renderers of the elements on screen. CreateRendererWithContext builds the renderer the loaded assemblies export
    /// for the element's type (Forms' Registrar), or a default one, and gives it the element, which attaches its effects.
    /// </summary>
    public static class Platform
    {
        private static readonly BindableProperty RendererProperty =
            BindableProperty.CreateAttached("Renderer", typeof(IVisualElementRenderer), typeof(Platform), null);

        /// <summary>Told of each Device.OpenUri (Android would start the browser).</summary>
        public static Action<Uri> UriOpened { get; set; }
        /// <summary>Told when Forms asks the application to quit.</summary>
        public static Action QuitRequested { get; set; }

        public static IVisualElementRenderer GetRenderer(VisualElement element) => (IVisualElementRenderer)element.GetValue(RendererProperty);

        public static IVisualElementRenderer CreateRendererWithContext(VisualElement element, Context context)
        {
            var type = Registrar.Registered.GetHandlerTypeForObject(element);
            IVisualElementRenderer renderer;
            if (type == null || !typeof(IVisualElementRenderer).IsAssignableFrom(type))
                renderer = element is Page ? new PageRenderer(context) : (IVisualElementRenderer)new DefaultRenderer(context);
            else if (type.GetConstructor(new[] { typeof(Context) }) != null)
                renderer = (IVisualElementRenderer)Activator.CreateInstance(type, context);
            else
                renderer = (IVisualElementRenderer)Activator.CreateInstance(type);
            element.SetValue(RendererProperty, renderer);
            renderer.SetElement(element);
            return renderer;
        }

        /// <summary>
        /// Gives every element under root that has none its renderer, as Android does when the views are shown. Children of
        /// an element drawn by an exported view renderer are that renderer's business and are left alone.
        /// </summary>
        public static void Attach(Element root)
        {
            if (root is VisualElement visual)
            {
                var renderer = GetRenderer(visual) ?? CreateRendererWithContext(visual, Forms.Context);
                if (!(root is Page) && !(renderer is DefaultRenderer)) return;
            }
            foreach (var child in ((IElementController)root).LogicalChildren.ToList()) Attach(child);
            if (root is ListView list)
                foreach (var cell in ((ITemplatedItemsView<Cell>)list).TemplatedItems.OfType<ViewCell>().ToList())
                    if (cell.View != null) Attach(cell.View);
        }
    }
}
