using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using AndroidHost;
using Xamarin.Forms.Platform.Android;
using Xunit;

namespace GreenUp.Tests
{
    /// <summary>
    /// The app started in this process as the host program starts it. Forms, the app's container and the popup stack are
    /// process-wide, so one host runs per test process, shared by the tests of this collection.
    /// </summary>
    public sealed class StartedApp : IDisposable
    {
        private readonly DirectoryInfo _data = Directory.CreateTempSubdirectory("greenup-start-");
        private readonly Host _host;

        public StartedApp()
        {
            // A new user (empty settings) who closes the sign-in page; no call leaves the machine.
            Environment.SetEnvironmentVariable("GREENUP_DATA_DIR", _data.FullName);
            Environment.SetEnvironmentVariable("GREENUP_SIGNIN_CANCEL", "1");
            Environment.SetEnvironmentVariable("GREENUP_ELIOT_URL", "http://127.0.0.1:9/");
            var screens = new StringWriter();
            _host = new Host(screens);
            _host.Start();
            FirstScreen = screens.ToString();
        }

        public string FirstScreen { get; }

        /// <summary>Runs on the app's main thread, as the app's own code does.</summary>
        public T OnMainThread<T>(Func<T> func)
        {
            var done = new TaskCompletionSource<T>();
            MainLooper.Post(() =>
            {
                try { done.SetResult(func()); }
                catch (Exception e) { done.SetException(e); }
            });
            return done.Task.GetAwaiter().GetResult();
        }

        public void Dispose()
        {
            _host.Quit();
            foreach (var name in new[] { "GREENUP_DATA_DIR", "GREENUP_SIGNIN_CANCEL", "GREENUP_ELIOT_URL" })
                Environment.SetEnvironmentVariable(name, null);
            _data.Delete(true);
        }
    }

    [CollectionDefinition(Name, DisableParallelization = true)]
    public class StartedAppCollection : ICollectionFixture<StartedApp>
    {
        public const string Name = "Started app";
    }

    [Collection(StartedAppCollection.Name)]
    public class StartTests
    {
        private readonly StartedApp _app;

        public StartTests(StartedApp app) { _app = app; }

        [Fact]
        public void TheFirstScreenOfANewUserIsTheLoginPage()
        {
            var lines = _app.FirstScreen.Split('\n').Select(l => l.TrimEnd()).ToList();
            Assert.Equal("== EliotLoginPage", lines.First(l => l.StartsWith("== ")));
            Assert.Contains(lines, l => l.EndsWith("] Button: Sign in"));
        }
    }
}
