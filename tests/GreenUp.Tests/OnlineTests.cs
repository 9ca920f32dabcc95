using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using Xunit;

namespace GreenUp.Tests
{
    /// <summary>The Eliot server stand-in on a free port, in a process of its own; Log holds its request lines.</summary>
    public sealed class EliotServer : IDisposable
    {
        private readonly Process _process;
        private readonly StringBuilder _log = new StringBuilder();

        public EliotServer()
        {
            // Port 0 lets the system pick a free port; the listener is stopped right away so the
            // server process can bind that port.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            Url = $"http://127.0.0.1:{port}/";
            // The port is passed to the server as its only argument.
            _process = Process.Start(new ProcessStartInfo("dotnet", $"{Path.Combine(AppContext.BaseDirectory, "EliotServer.dll")} {port}") { RedirectStandardOutput = true });
            _process.OutputDataReceived += (s, e) => { lock (_log) _log.AppendLine(e.Data); };
            _process.BeginOutputReadLine();
            // Polls the log every 100 ms; the assertion fails as soon as 30 s have passed or the
            // process has exited, and puts the log in the message.
            for (var until = DateTime.UtcNow.AddSeconds(30); !Log.Contains("Now listening"); Thread.Sleep(100))
                Assert.True(DateTime.UtcNow < until && !_process.HasExited, "Server not started:\n" + Log);
        }

        public string Url { get; }
        /// <summary>
        /// Locked because output lines are appended on another thread.
        /// </summary>
        public string Log { get { lock (_log) return _log.ToString(); } }

        /// <summary>Calls the server as the user the sign-in stand-in signs in with this email (object id: the email's MD5).</summary>
        public string Call(HttpMethod method, string path, string email, string json = null)
        {
            // Base64url without padding, the encoding JWT parts use.
            string B64(string s) => Convert.ToBase64String(Encoding.UTF8.GetBytes(s)).TrimEnd('=').Replace('+', '-').Replace('/', '_');
            var request = new HttpRequestMessage(method, Url + path) { Content = json == null ? null : new StringContent(json, Encoding.UTF8, "application/json") };
            // An unsigned token made of a header "{}", a payload holding only oid, and an empty
            // signature after the last dot. The MD5 hash is 16 bytes, exactly one Guid, so the
            // same email always yields the same object id.
            request.Headers.Add("Authorization", $"Bearer {B64("{}")}.{B64($"{{\"oid\":\"{new Guid(MD5.HashData(Encoding.UTF8.GetBytes(email)))}\"}}")}.");
            request.Headers.Add("Ocp-Apim-Subscription-Key", "key");
            // Blocks on the response so tests stay synchronous; the body is returned whatever the
            // status code.
            using (var http = new HttpClient())
                return http.Send(request).Content.ReadAsStringAsync().Result;
        }

        /// <summary>Both documents accepted beforehand, so the app goes past the terms page.</summary>
        public void AcceptTerms(string email)
        {
            // Posts a consent for each of the two documents.
            foreach (var doc in new[] { "ToU", "Privacy_Policy" })
                Call(HttpMethod.Post, "termsandconditions/api/V1.0/consent?documentType=" + doc, email);
        }

        public void Dispose()
        {
            // Checked first because the process may already have ended.
            if (!_process.HasExited) _process.Kill();
            _process.Dispose();
        }
    }

    /// <summary>Normal mode online: the app against the Eliot server stand-in; each test has a server and a new user of its own.</summary>
    public class OnlineTests
    {
        private const string Plants = "servicecatalog/api/v2.0/plants", Modules = "servicecatalog/api/v2.0/modules";

        /// <summary>
        /// Spain as the sign-in country decides which support link the menu test expects.
        /// </summary>
        private static HostSession Host(EliotServer server, string email, DirectoryInfo data = null) => new HostSession(
            new Dictionary<string, string> { ["GREENUP_ELIOT_URL"] = server.Url, ["GREENUP_SIGNIN_EMAIL"] = email, ["GREENUP_SIGNIN_COUNTRY"] = "Spain" }, data);

        /// <summary>From the add-station page to the information page of the 1.1.44 station.</summary>
        private static void PickStation(HostSession host)
        {
            // The Bluetooth search starts only after this button is tapped; the station's name
            // appears once the scan finds it.
            host.WaitFor("Button: Turn on");
            host.Tap("Button: Turn on");
            // This is the name of the station with serial 10458, the one running 1.1.44.
            host.WaitFor("059012-010458");
            host.Tap("059012-010458");
            host.Tap("AddStation_Validate_Btn");
            host.WaitFor("== Station information");
        }

        /// <summary>A user with a plant and the terms accepted commissions the 1.1.44 station and lands on Home.</summary>
        private static HostSession Commissioned(EliotServer server, string email)
        {
            // Terms and a plant exist before the app starts, so the app goes past the terms page
            // and offers the plant "Home".
            server.AcceptTerms(email);
            server.Call(HttpMethod.Post, Plants, email, "{\"name\":\"Home\",\"type\":\"House\"}");
            var host = Host(server, email);
            PickStation(host);
            // Waits until the plant shows on the information page before moving on.
            host.WaitFor("Tap: Home");
            host.Tap("StationInfo_Next_Btn");
            host.WaitFor("== All set!");
            host.Tap("Button: OK");
            // Returns only once Home shows the station's mode, so callers start from a settled
            // screen.
            host.WaitFor("Label: Mode"); // Home has read the station
            return host;
        }

        private static void Menu(HostSession host, string item)
        {
            // Each menu item is waited for before it is tapped, because the menu opens in the
            // background.
            host.Tap("Menu: Menu");
            host.WaitFor("Item: " + item);
            host.Tap("Item: " + item);
        }

        [Fact]
        public void ANewUserAcceptsBothTermsOnceAndIsNotAskedAgain()
        {
            using (var server = new EliotServer())
            {
                // Both sessions use one data folder, which keeps the signed-in account between the
                // two starts; HostSession.Dispose does not delete the folder.
                var data = Directory.CreateTempSubdirectory("greenup-online-");
                using (var host = Host(server, "terms@example.com", data))
                {
                    host.WaitFor("CheckBox: [ ] I have read and accept the privacy policy");
                    host.Tap("accept the terms of use");
                    host.Tap("accept the privacy policy");
                    // Validates once both boxes are checked.
                    host.Tap("CGU_Push_Accepter");
                    host.WaitFor("== Add a station");
                }
                // The consent is now stored on the server, which requires nothing more for the
                // privacy policy.
                Assert.Contains("\"requiredAction\":\"None\"", server.Call(HttpMethod.Get, "termsandconditions/api/V1.0/consent?documentType=Privacy_Policy", "terms@example.com"));
                // Signed in on the next start, the user goes on past the terms page without its boxes.
                using (var host = Host(server, "terms@example.com", data))
                    host.WaitFor("== Add a station");
            }
        }

        [Fact]
        public void PlantsAreCreatedByGpsWhenTheAccountHasNoneThenFromThePicker()
        {
            using (var server = new EliotServer())
            {
                // No plant is created beforehand, so the account has none and the first plant
                // comes from the GPS.
                server.AcceptTerms("plants@example.com");
                using var host = Host(server, "plants@example.com");
                PickStation(host);
                host.WaitFor("Tap: My installation");
                host.Tap("Tap: My installation");
                host.Tap("Tap: Create");
                // Each type command writes into a numbered entry of the create popup: name,
                // country, zip code and address.
                foreach (var (entry, text) in new[] { (5, "Garage"), (9, "France"), (11, "69009"), (13, "2 rue Test") })
                    host.Do($"type {entry} {text}");
                host.Tap("CreatePlantPopup_Validate_Btn");
                host.WaitFor("Tap: Garage");
                var plants = server.Call(HttpMethod.Get, Plants, "plants@example.com");
                // The plant made from the GPS, with its own zip code, stored alongside the one
                // created from the picker.
                Assert.Contains("\"name\":\"My installation\",\"type\":\"House\",\"country\":\"France\",\"zipCode\":\"69002\"", plants);
                Assert.Contains("\"name\":\"Garage\",\"type\":\"House\",\"country\":\"France\",\"zipCode\":\"69009\",\"address\":\"2 rue Test\"", plants);
            }
        }

        [Fact]
        public void AStationIsCommissionedAsADeviceOfTheServer()
        {
            using (var server = new EliotServer())
            using (Commissioned(server, "station@example.com"))
            {
                // The server log shows that the app registered the station as a device.
                Assert.Contains("POST /devicemanagement/api/v1.0/device -> 200", server.Log);
                // The module the server stored holds the serial number, hardware id and MAC
                // address that the app sent.
                Assert.Contains("\"serialNumber\":\"0000Green-UP-Premium00000005901219W420001045801\",\"hardwareId\":\"4857443443413645303130343538\",\"macAddress\":\"D4:CA:6E:01:04:58\"",
                    server.Call(HttpMethod.Get, Modules, "station@example.com"));
            }
        }

        [Fact]
        public void MyStationsTakeInTheServersModulesOnRefresh()
        {
            using (var server = new EliotServer())
            using (var host = Commissioned(server, "refresh@example.com"))
            {
                Menu(host, "My stations");
                host.WaitFor("Item: My station");
                // Splitting the plants JSON on quotes leaves the first property's value at index
                // 3; for example, [{"id":"p1",... gives p1, which is used here as the plant id.
                var plant = server.Call(HttpMethod.Get, Plants, "refresh@example.com").Split('"')[3];
                // A second device is added straight on the server, not through the app.
                server.Call(HttpMethod.Post, "devicemanagement/api/v1.0/device", "refresh@example.com", $"{{\"plantId\":\"{plant}\",\"serialNumber\":\"4217\",\"macAddress\":\"D4:CA:6E:01:42:17\"," +
                    "\"hardwareVersion\":\"01.02.00\",\"firmwareVersion\":\"01.00.08\",\"tags\":[{\"key\":\"Name\",\"value\":\"Garage station\"}]}");
                // The refresh pulls in the server's modules, so the new one shows under its Name
                // tag.
                host.Tap("MyStations_Refresh_Btn");
                host.WaitFor("Item: Garage station");
            }
        }

        /// <summary>About 25 s: the station is decommissioned over Bluetooth, with the provider's wait after its reset.</summary>
        [Fact]
        public void RemovingTheStationDeletesItsDevice()
        {
            using (var server = new EliotServer())
            using (var host = Commissioned(server, "remove@example.com"))
            {
                Menu(host, "My stations");
                host.WaitFor("Item: My station");
                // Opens the station's row to reach its delete button.
                host.Tap("picto_btn_small_down");
                host.Tap("OneStation_Delete_Btn");
                host.Tap("DeleteValidation_Confirm_Btn");
                host.WaitFor("== Add a station");
                // The server was asked to delete the device, and the next line checks that no
                // module is left for this user.
                Assert.Contains("DELETE /devicemanagement/api/v1.0/device/", server.Log);
                Assert.Equal("[]", server.Call(HttpMethod.Get, Modules, "remove@example.com"));
            }
        }

        /// <summary>
        /// The sign-in stand-in keeps the account in the data folder: the next start needs no sign-in. Quitting paused the
        /// activity, which cleared the terms flag (MainActivity.OnPause), so the terms page checks the consent first, then Home
        /// opens on the saved station.
        /// </summary>
        [Fact]
        public void AReturningUserStartsOnTheSavedStationWithoutSigningIn()
        {
            using (var server = new EliotServer())
            {
                DirectoryInfo data;
                // The data folder outlives the first session, so the second start finds the saved
                // account and the saved station.
                using (var host = Commissioned(server, "return@example.com")) data = host.Data;
                using (var host = Host(server, "return@example.com", data))
                {
                    // Started holds every screen printed before the first action, and no login
                    // page is among them.
                    Assert.DoesNotContain("EliotLoginPage", host.Started);
                    Assert.Contains("== CGUPage", host.Started);
                    Assert.Contains("Tap: My station", host.WaitFor("Label: Mode"));
                }
            }
        }

        /// <summary>My account is left out of the menu in the production environment of this build (Setup.cs).</summary>
        [Fact]
        public void TheMenuOpensTheSupportOfTheUsersCountryAndSignsOut()
        {
            using (var server = new EliotServer())
            using (var host = Commissioned(server, "menu@example.com"))
            {
                host.Tap("Menu: Menu");
                // The menu lists Help but not My account.
                Assert.DoesNotContain("My account", host.WaitFor("Item: Help"));
                // Help opens the Spanish support page because the sign-in country is Spain.
                Assert.Contains("(opens http://www.vendor-es.example/asistencia-tecnica)", host.Tap("Item: Help"));
                host.Tap("Menu: Menu");
                host.WaitFor("Item: Sign out");
                // Signing out lands on the login page.
                Assert.Contains("== EliotLoginPage", host.Tap("Item: Sign out")); // which signs in again by itself
            }
        }

        [Fact]
        public void WithTheServerStoppedTheConnectionMessageShows()
        {
            // Not in a using block, because the test stops the server partway through.
            var server = new EliotServer();
            server.AcceptTerms("offline@example.com");
            using (var host = Host(server, "offline@example.com"))
            {
                host.WaitFor("== Add a station");
                // Stops the server once the app is on the add-station page, so the failure comes
                // while the station is being picked.
                server.Dispose();
                PickStation(host);
                host.WaitFor("Unable to reach the online service. Check your internet connection.");
            }
        }

        [Fact]
        public void WithBluetoothOffTheAppAsksToTurnItOnThenFindsTheStations()
        {
            using (var server = new EliotServer())
            {
                server.AcceptTerms("radio@example.com");
                // GREENUP_BLUETOOTH set to off starts the app with the adapter off; no country is
                // given, and HostSession makes a new temporary data folder.
                using (var host = new HostSession(new Dictionary<string, string> { ["GREENUP_ELIOT_URL"] = server.Url, ["GREENUP_SIGNIN_EMAIL"] = "radio@example.com", ["GREENUP_BLUETOOTH"] = "off" }))
                {
                    host.WaitFor("Bluetooth is off. Turn it on");
                    // Turns Bluetooth on from the app's prompt, after which the usual station pick
                    // follows.
                    host.Tap("Button: Turn on");
                    PickStation(host);
                }
            }
        }
    }
}
