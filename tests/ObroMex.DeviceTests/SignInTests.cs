/*
 * Drives the sign-in screen through the shared phone fixture: refused sign-ins, the environment
 * setting, the terms acceptance and the search reached afterwards. Several tests type only the
 * password, so they assume the user name and farm ID are already in the fields, and the search
 * test assumes the dashboard is open. Farm server state is changed through the fixture, and the
 * trial status is set back in a finally block.
 */
using MvvmCross;
using Newtonsoft.Json.Linq;
using ObroMex.Core.Enums;
using ObroMex.Core.Interfaces;
using Xunit;

namespace ObroMex.DeviceTests
{
    /// <summary>
    /// A user taps the app's icon, meets the sign-in screen and signs in to the farm.
    /// </summary>
    [Collection("phone")]
    public class SignInTests
    {
        readonly PhoneFixture _phone;

        public SignInTests(PhoneFixture phone)
        {
            _phone = phone;
        }

        [Fact]
        public void LauncherReachesSignInWhereAnEmptyFarmIdIsRefused()
        {
            _phone.SignOut();

            // A type command with no text leaves the farm ID empty, which the login must refuse
            // with the farm ID message while keeping the button enabled.
            var output = _phone.Run("type txtUserName anna", "type txtPassword meadow-7", "type txtFarmId", "tap loginButton", "screen");

            Assert.Matches("@txtValidationMessage \"#?Login_FarmIDValidation\"", output);
            Assert.DoesNotContain("@loginButton enabled=false", output);
            // Top names the foremost screen; staying on LoginView shows that no navigation
            // happened.
            Assert.Equal("LoginView", _phone.Top);
        }

        [Fact]
        public void GearOpensTheSettingsWhoseSaveSetsTheEnvironment()
        {
            Assert.Contains("activity SettingsView", _phone.Run("tap btnSettings", "screen"));
            Assert.Contains("activity LoginView", _phone.Run("back", "screen"));

            _phone.Run("tap btnSettings", "pick spnEnvironment 0", "tap btnSave");

            Assert.Equal("LoginView", _phone.Top);
            // Spinner index 0 must map to Beta, read back from the login service resolved through
            // the MvvmCross container.
            Assert.Equal(EnvironmentMode.Beta, Mvx.IoCProvider.Resolve<ILoginService>().AppEnvironment);
        }

        [Fact]
        public void WrongPasswordIsRefusedAsUnauthorised()
        {
            var output = _phone.Run("type txtUserName anna", "type txtPassword meadow-8", "type txtFarmId demo17", "tap loginButton", "screen");

            Assert.Matches("@txtValidationMessage \"#?Login_Unauthorized\"", output);
            Assert.DoesNotContain("@loginButton enabled=false", output);
            Assert.Equal("LoginView", _phone.Top);
        }

        [Fact]
        public void TrialServerIsRefusedWithTheRightPassword()
        {
            // A Trial server status must make the login refuse even the right password; Active is
            // restored whatever the outcome.
            _phone.Server.SetLicence(new JObject { ["ServerStatus"] = "Trial" });
            try
            {
                var output = _phone.Run("type txtPassword meadow-7", "tap loginButton", "screen");

                Assert.Matches("@txtValidationMessage \"#?Login_TrailMode\"", output);
                Assert.Equal("LoginView", _phone.Top);
            }
            finally
            {
                _phone.Server.SetLicence(new JObject { ["ServerStatus"] = "Active" });
            }
        }

        [Fact]
        public void SignInAcceptsTheLicenceTermsAndReachesTheDashboard()
        {
            // As on a new phone: anna has not accepted the terms yet, whichever class signed her in before.
            var farm = _phone.Server.Snapshot();
            // The first user's acceptance is cleared in a snapshot that is then restored, so the
            // terms screen appears no matter which test signed in before.
            farm["users"][0]["eulaApproved"] = false;
            _phone.Server.Restore(farm);

            _phone.Run("type txtPassword meadow-7", "tap loginButton");
            Assert.Equal("EulaView", _phone.Top);

            // Each document's link is opened before its box is ticked, and apply then accepts all
            // three.
            _phone.Run("tap linkTermsUse", "tap chkTermsUse", "tap linkPrivacyPolicy", "tap chkPrivacyPolicy",
                "tap linkLicenseAgreement", "tap chkLicenseAgreement", "tap btnEulaApply");
            var output = _phone.Run("screen");

            Assert.Equal("MainView", _phone.Top);
            Assert.Contains("fragment DashboardView", output);
            // The farm's alerts, KPI tile and favourite reports, from the farm server's data.
            Assert.Contains("@txtAlertEntity \"1047\"", output);
            Assert.Contains("@txtKpiMainValue \"42%\"", output);
            Assert.Contains("\"Open cows\"", output);
        }

        [Fact]
        public void ToolbarSearchSuggestsTheFarmsAnimalsAndOpensTheChosenCard()
        {
            var output = _phone.Run("menu additional_search_item", "type search_src_text 104", "screen");
            Assert.Contains("@custom_search_item_name_text \"1047\"", output);
            // The suggestions must filter on the typed digits: 1047 contains 104, 1021 does not.
            Assert.DoesNotContain("\"1021\"", output);

            // Tapping suggestion 0 opens that animal's card, titled with its number.
            output = _phone.Run("tap search_src_text 0", "screen");

            Assert.Contains("fragment CowCardView", output);
            Assert.Contains("@toolbar_title \"1047\"", output);
        }
    }
}
