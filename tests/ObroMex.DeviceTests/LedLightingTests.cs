using Newtonsoft.Json.Linq;
using Xunit;

namespace ObroMex.DeviceTests
{
    /// <summary>
    /// LED lighting: lights turned on from a report, the LED report and turning them off, the farm's LED switch.
    /// </summary>
    [Collection("phone")]
    public class LedLightingTests
    {
        readonly PhoneFixture _phone;

        public LedLightingTests(PhoneFixture phone)
        {
            _phone = phone;
        }

        [Fact]
        public void ReportsLedActionTurnsTheReportsAnimalsOn()
        {
            _phone.SignIn("anna", "meadow-7");
            var output = _phone.Run("tap dashboardReportsList 0", "screen");
            Assert.Contains("item 1 \"Led_TurnLedOnTitle\"", output);

            output = _phone.Run("menu setup_menu 1", "tap rbBlinkFast", "pick ledDurationSlider 40", "screen");
            Assert.Contains("fragment TurnOnLedView", output);
            Assert.Contains("@rbBlinkFast checked", output);
            Assert.Contains("@txtLedDuration \"40Minutes_Short\"", output);

            output = _phone.Run("tap ledToolbarRightIcon", "screen");

            Assert.Contains("toast: General_DoneToast", output);
            Assert.Contains("fragment ReportsView", output);
            // The open cow is lit, the report named as the reason.
            output = _phone.Open("Menu_LedReport");
            Assert.Contains("@txtLedCategoryTitle \"Open cows\"", output);
            Assert.Contains("@txtLedAnimalName \"1034\"", output);
        }

        [Fact]
        public void LedReportShowsTheLitAnimalsByTabAndTurnsOneOff()
        {
            _phone.SignIn("anna", "meadow-7");
            var output = _phone.Open("Menu_LedReport");
            Assert.Contains("@txtLedCount \"1\"", output);

            output = _phone.Run("tap led_groupCardsTabItem", "screen");
            Assert.Contains("@txtLedCategoryTitle \"High yield\"", output);

            output = _phone.Run("tap led_miniCowCardsTabItem", "tap ledCategoryAnimals 0", "screen");
            Assert.Contains("fragment LedMiniCowCardDialog", output);
            Assert.Contains("@txtLedReason \"Open cows\"", output);

            output = _phone.Run("tap btnLedMiniCowCardTurnOff", "screen");

            Assert.DoesNotContain("LedMiniCowCardDialog", output);
            Assert.Contains("@txtLedCount \"0\"", output);
            Assert.DoesNotContain("\"1034\"", output);
        }

        [Fact]
        public void SettingsSwitchTurnsTheFarmsLedsOffAndOnWithTheirMenuItems()
        {
            _phone.SignIn("anna", "meadow-7");
            var output = _phone.Open("Menu_Settings");
            Assert.Matches("@txtSettingsItemTitle \"MenuItemLedSetting\"\\s+TextView @txtSettingsItemInfo \"General_Enabled\"", output);

            output = _phone.Run("tap settingsItemsList 1", "tap switchLedEnable", "tap settingsToolbarRightIcon", "tap settingsToolbarLeftIcon", "screen");

            Assert.Contains("\"General_Disabled\"", output);
            Assert.DoesNotContain("Menu_LedReport", output);

            // The header's menu button closes the side menu again before the LED setting is opened.
            output = _phone.Run("tap settingsToolbarLeftIcon", "tap settingsItemsList 1", "tap switchLedEnable", "tap settingsToolbarRightIcon", "wait 12000",
                "tap settingsToolbarLeftIcon", "screen");

            Assert.Contains("\"General_Enabled\"", output);
            Assert.Contains("Menu_LedReport", output);
            Assert.Contains("Menu_WorkingList", output);
            _phone.Open("Menu_Dashboard");
        }

        [Fact]
        public void LedSettingsItemIsDisabledInSuspendMode()
        {
            _phone.SignIn("anna", "meadow-7");
            _phone.Server.SetLicence(new JObject { ["ServerStatus"] = "Suspend" });
            try
            {
                // The outbox reports the change and the app signs in again.
                _phone.Run("wait 12000");
                var output = _phone.Open("Menu_Settings");

                Assert.Contains("@txtSettingsItemTitle \"MenuItemLedSetting\" enabled=false", output);
                Assert.Contains("fragment MainSettingsView", _phone.Run("tap settingsItemsList 1", "screen"));
            }
            finally
            {
                // The settings toolbar, not the action bar, opens the side menu.
                _phone.Run("tap settingsToolbarLeftIcon");
                _phone.Open("Menu_Dashboard");
                _phone.Server.SetLicence(new JObject { ["ServerStatus"] = "Active" });
                _phone.Run("wait 12000");
            }
        }
    }
}
