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

        /// <summary>
        /// The xUnit "phone" collection gives every test class this one shared PhoneFixture and
        /// runs them one after another. Whatever a test leaves on the phone or the farm is what the
        /// next test starts from.
        /// </summary>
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
            // The regex allows a leading "#" before the menu item's name, so this uses Matches
            // rather than Contains.
            Assert.Matches("CheckedTextView \"#?Menu_GroupList\" checked", _phone.Run("menu home", "screen"));

            output = _phone.Open("Menu_Dashboard");

            Assert.Contains("fragment DashboardView", output);
            Assert.DoesNotContain("fragment GroupListView", output);
        }

        [Fact]
        public void DashboardAlertsAndReportsOpenTheirScreens()
        {
            _phone.SignIn("anna", "meadow-7");

            // Alert page 1 opens a cow card and page 2 a group card. Back returns to the dashboard
            // before the next page is picked.
            Assert.Contains("fragment CowCardView", _phone.Run("pick alertsViewPager 1", "tap alert_layout", "screen"));
            _phone.Run("back");
            Assert.Contains("fragment GroupCardView", _phone.Run("pick alertsViewPager 2", "tap alert_layout", "screen"));
            _phone.Run("back");
            // The maintenance alert opens the maintenance report, filtered by the alert's issue.
            Assert.Matches("@toolbar_title \"Maintenance calls\"[\\s\\S]*fragment ReportsView", _phone.Run("pick alertsViewPager 0", "tap alert_layout", "screen"));
            _phone.Run("back");
            Assert.Matches("@toolbar_title \"Open cows\"[\\s\\S]*fragment ReportsView", _phone.Run("tap dashboardReportsList 0", "screen"));
        }

        [Fact]
        public void GuestCannotRemoveAKpi()
        {
            _phone.SignIn("guest", "view-only");

            var output = _phone.Run("tap btnRemoveKpi", "screen");

            // The guest's tap leaves the KPI tile in place and shows no done toast.
            Assert.Contains("@txtKpiName \"Enum_KpiName_ConceptionRate\"", output);
            Assert.DoesNotContain("General_DoneToast", output);
        }

        [Fact]
        public void FarmManagerRemovesAKpiAndChoosesAnotherInTheKpiBrowser()
        {
            _phone.SignIn("anna", "meadow-7");

            var output = _phone.Run("tap btnRemoveKpi", "screen");
            Assert.Contains("toast: General_DoneToast", output);
            Assert.DoesNotContain("@kpiTile", output);

            output = _phone.Run("tap btnAddKpi", "screen");
            Assert.Contains("fragment KpiBrowserView", output);
            Assert.Contains("@txtKpiName \"Enum_KpiName_DaysOpen\"", output);
            // The browser offers only KPIs that are not already on the dashboard.
            Assert.DoesNotContain("HealthRate", output);

            Assert.Contains("toast: General_DoneToast", _phone.Run("tap btnFavoriteKpi 1"));
            output = _phone.Run("back", "screen");

            Assert.Contains("fragment DashboardView", output);
            Assert.Contains("@txtKpiName \"Enum_KpiName_DaysOpen\"", output);
            // Toggles the favourite back and leaves the browser, because the dashboard's KPIs
            // carry over into the other tests on the shared phone.
            _phone.Run("tap kpiTile", "tap btnFavoriteKpi 1", "back");
        }

        [Fact]
        public void ContactUsShowsTheFarmsContactPage()
        {
            _phone.SignIn("anna", "meadow-7");

            var output = _phone.Open("Menu_ContactUs");

            Assert.Contains("fragment WebPageView", output);
            Assert.Contains("@web_view url=http://support.farm.test/contact", output);
        }

        [Fact]
        public void LogOutReturnsToSignInAndForgetsThePassword()
        {
            _phone.SignIn("anna", "meadow-7");

            _phone.SignOut();
            var output = _phone.Run("screen");

            Assert.Contains("@txtUserName \"anna\"", output);
            // The password field's line ends right after its id, so the field holds no text.
            Assert.Matches("@txtPassword\\n", output);
        }
    }
}
