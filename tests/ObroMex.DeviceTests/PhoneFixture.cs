using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Device;
using Xunit;
using Xunit.Abstractions;
using Xunit.Sdk;

[assembly: TestCaseOrderer("ObroMex.DeviceTests.DeclarationOrderer", "ObroMex.DeviceTests")]
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace ObroMex.DeviceTests
{
    // Every device test class shares the one phone (the app's IoC container is process-wide): [Collection("phone")].
    [CollectionDefinition("phone")]
    public sealed class PhoneCollection : ICollectionFixture<PhoneFixture>
    {
    }

    /// <summary>
    /// One phone for the test run, as a user keeps one: the app started from its launcher on the device stand-in,
    /// its network routed to the farm server stand-in in this process, with a fresh data folder.
    /// </summary>
    public sealed class PhoneFixture : IDisposable
    {
        readonly StringWriter _output = new StringWriter();
        readonly IDisposable _route;

        public PhoneFixture()
        {
            var data = Path.Combine(Path.GetTempPath(), "obromex-device-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(data);
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", data);
            Server = new FarmServer.Server();
            _route = Route.To(Server.Start(Path.Combine(AppContext.BaseDirectory, "farm.json")));
            Commands.Out = _output;
            Phone = new Phone(Assembly.Load("ObroMex.Droid"), data);
            Device = new Commands(Phone);
            Phone.Boot();
            Phone.Ui.RunUntilIdle();
        }

        public FarmServer.Server Server { get; }
        public Phone Phone { get; }
        public Commands Device { get; }
        public string Top => Phone.Top?.GetType().Name;

        // Runs the commands and returns what the device printed for them.
        public string Run(params string[] commands)
        {
            _output.GetStringBuilder().Clear();
            foreach (var command in commands)
                Device.Run(command);
            return _output.ToString();
        }

        // The side menu's item with that text (its key, as the texts show), chosen as a user would.
        public string Open(string item)
        {
            // Home is the back arrow while a screen is stacked over the menu's, the drawer's toggle after; a settings
            // screen has its own header button; another screen that hides the toolbar is left with Back.
            var menu = Run("screen");
            for (var i = 0; i < 10 && menu.Contains("@left_sidebar_menu (drawer closed)"); i++)
                menu = Run(menu.Contains("  menu @home") ? "menu home" : menu.Contains("@settingsToolbarLeftIcon") ? "tap settingsToolbarLeftIcon" : "back", "screen");
            var rows = System.Text.RegularExpressions.Regex.Matches(menu.Substring(menu.IndexOf("@left_sidebar_menu")), "row (\\d+)\\n\\s+\\S+ \"#?" + item + "\"");
            Assert.True(rows.Count == 1, "no side-menu item " + item + " in\n" + menu);
            return Run("tap left_sidebar_menu " + rows[0].Groups[1].Value, "screen");
        }

        // Brings the phone to the dashboard signed in as that user: leaves any screen, logs another user out, signs in.
        public string SignIn(string user, string password)
        {
            Relaunch();
            for (var i = 0; i < 10 && Top != "MainView" && Top != "LoginView"; i++)
                Run("back");
            if (Top == "MainView" && User != user)
                SignOut();
            if (Top == "LoginView")
            {
                Run("type txtUserName " + user, "type txtPassword " + password, "type txtFarmId demo17", "tap loginButton");
                if (Top == "EulaView")
                    Run("tap linkTermsUse", "tap chkTermsUse", "tap linkPrivacyPolicy", "tap chkPrivacyPolicy",
                        "tap linkLicenseAgreement", "tap chkLicenseAgreement", "tap btnEulaApply");
                Assert.Equal("MainView", Top);
                User = user;
            }
            return Open("Menu_Dashboard");
        }

        // Runs a test that changes the farm, then puts the farm back as the test found it.
        public void KeepingTheFarm(Action test)
        {
            var farm = Server.Snapshot();
            try
            {
                test();
            }
            finally
            {
                Server.Restore(farm);
            }
        }

        public void SignOut()
        {
            Relaunch();
            // What the tap on Log Out showed, so a failure shows the screen it left.
            var shown = Top == "MainView" ? Open("Menu_LogOut") : "";
            User = null;
            Assert.True(Top == "LoginView", shown);
        }

        public string User { get; private set; }

        // A call to the farm server as anna, as the app makes it.
        public string Farm(System.Net.Http.HttpMethod method, string path, string body)
        {
            using var http = new System.Net.Http.HttpClient();
            var request = new System.Net.Http.HttpRequestMessage(method, Server.BaseUrl + path);
            if (body != null)
                request.Content = new System.Net.Http.StringContent(body, System.Text.Encoding.UTF8, "application/json");
            request.Headers.Add("Authorization", "Basic " + Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes("anna_demo17_IL01:meadow-7")));
            request.Headers.Add("FarmId", "demo17");
            var response = http.Send(request);
            response.EnsureSuccessStatusCode();
            return response.Content.ReadAsStringAsync().Result;
        }

        // An app whose process ended is started again from its icon, as the user would.
        void Relaunch()
        {
            if (Phone.Top == null)
                Run("launch");
        }

        // The user leaves the app with Back and starts it again from its icon.
        public void Restart()
        {
            for (var i = 0; i < 10 && Top != null; i++)
                Run("back");
            var shown = Run("launch", "screen");
            Assert.True(Top == "MainView", shown);
        }

        public void Dispose()
        {
            _route.Dispose();
            Server.Stop();
        }
    }

    // The tests of a class follow one user through the app, so they run in the order they are written.
    public sealed class DeclarationOrderer : ITestCaseOrderer
    {
        public IEnumerable<TTestCase> OrderTestCases<TTestCase>(IEnumerable<TTestCase> testCases) where TTestCase : ITestCase
            => testCases.OrderBy(t => t.TestMethod.Method.ToRuntimeMethod().MetadataToken);
    }
}
