using System;
using System.IO;
using System.Reflection;
using Device;
using Xunit;

namespace ObroMex.DeviceTests
{
    /// <summary>
    /// The app started from its launcher on the device stand-in, as a user taps its icon.
    /// </summary>
    public class StartTests
    {
        [Fact]
        public void LauncherReachesSignInWhereAnEmptyFarmIdIsRefused()
        {
            var data = Path.Combine(Path.GetTempPath(), "obromex-device-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(data);
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", data);
            var output = new StringWriter();
            Commands.Out = output;
            var phone = new Phone(Assembly.Load("ObroMex.Droid"), data);
            var device = new Commands(phone);

            phone.Boot();
            phone.Ui.RunUntilIdle();
            Assert.Equal("LoginView", phone.Top.GetType().Name);

            device.Run("type txtUserName anna");
            device.Run("type txtPassword meadow-7");
            device.Run("tap loginButton");
            device.Run("screen");

            Assert.Matches("@txtValidationMessage \"#?Login_FarmIDValidation\"", output.ToString());
            Assert.Equal("LoginView", phone.Top.GetType().Name);
        }
    }
}
