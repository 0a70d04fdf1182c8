using Xunit;

namespace ObroMex.DeviceTests
{
    /// <summary>
    /// LED lighting: lights turned on from a report, the LED report and turning them off.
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
    }
}
