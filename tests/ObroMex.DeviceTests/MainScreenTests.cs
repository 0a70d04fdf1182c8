using Xunit;

namespace ObroMex.DeviceTests
{
    /// <summary>
    /// The main screen: the side menu's screens in the one content frame, the dashboard, KPIs, contact us and log out.
    /// </summary>
    [Collection("phone")]
    public class MainScreenTests
    {
        readonly PhoneFixture _phone;

        public MainScreenTests(PhoneFixture phone)
        {
            _phone = phone;
        }

        [Fact]
        public void SideMenuShowsEachScreenInTheContentFrameAndTheDashboardComesBack()
        {
            _phone.SignIn("anna", "meadow-7");

            var output = _phone.Open("Menu_GroupList");

            Assert.Contains("fragment GroupListView", output);
            Assert.DoesNotContain("fragment DashboardView", output);
            Assert.Contains("(drawer closed)", output);
            Assert.Matches("CheckedTextView \"#?Menu_GroupList\" checked", _phone.Run("menu home", "screen"));

            output = _phone.Open("Menu_Dashboard");

            Assert.Contains("fragment DashboardView", output);
            Assert.DoesNotContain("fragment GroupListView", output);
        }
    }
}
