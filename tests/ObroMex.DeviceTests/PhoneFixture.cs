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
    /// <summary>
    /// One phone for the class, as a user keeps one: the app started from its launcher on the device stand-in,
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
