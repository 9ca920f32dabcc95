using System;
using System.IO;
using System.Linq;
using AndroidHost;
using Xunit;

namespace GreenUp.Tests
{
    /// <summary>
    /// Starts the app as the host program does. Forms, the app's container and the popup stack are process-wide, so one
    /// host runs per test process: this is the only test that starts it.
    /// </summary>
    public class StartTests
    {
        [Fact]
        public void TheFirstScreenOfANewUserIsTheLoginPage()
        {
            var data = Directory.CreateTempSubdirectory("greenup-start-");
            // A new user (empty settings) who closes the sign-in page; no call leaves the machine.
            Environment.SetEnvironmentVariable("GREENUP_DATA_DIR", data.FullName);
            Environment.SetEnvironmentVariable("GREENUP_SIGNIN_CANCEL", "1");
            Environment.SetEnvironmentVariable("GREENUP_ELIOT_URL", "http://127.0.0.1:9/");
            var screens = new StringWriter();
            var host = new Host(screens);
            try
            {
                host.Start();
                var lines = screens.ToString().Split('\n').Select(l => l.TrimEnd()).ToList();
                Assert.Equal("== EliotLoginPage", lines.First(l => l.StartsWith("== ")));
                Assert.Contains(lines, l => l.EndsWith("] Button: Sign in"));
            }
            finally
            {
                host.Quit();
                foreach (var name in new[] { "GREENUP_DATA_DIR", "GREENUP_SIGNIN_CANCEL", "GREENUP_ELIOT_URL" })
                    Environment.SetEnvironmentVariable(name, null);
                data.Delete(true);
            }
        }
    }
}
