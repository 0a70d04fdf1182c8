using Newtonsoft.Json.Linq;
using Xunit;

namespace ObroMex.DeviceTests
{
    /// <summary>
    /// The reports browser, a report with its row actions and PDF share, and expected calving.
    /// </summary>
    [Collection("phone")]
    public class ReportsTests
    {
        readonly PhoneFixture _phone;

        public ReportsTests(PhoneFixture phone)
        {
            _phone = phone;
        }

        [Fact]
        public void TheBrowserListsReportsByCategoryAndAFavouriteReachesTheDashboard()
        {
            _phone.SignIn("anna", "meadow-7");

            var output = _phone.Open("Menu_Reports");

            Assert.Matches("@txtReportCategory \"Reproduction\"(.|\\n)+\"Open cows\"(.|\\n)+\"Pregnant cows\"(.|\\n)+@txtReportCategory \"Health\"", output);
            try
            {
                output = _phone.Run("swipe reportBrowserRow 1 left", "tap favoritetextView", "wait 11000", "screen");
                Assert.Contains("fragment ReportsBrowserView", output);

                Assert.Matches("@dashboardReportsList\\s+row 0\\s+TextView \"Open cows\"(.|\\n)+\"Pregnant cows\"", _phone.Open("Menu_Dashboard"));
            }
            finally
            {
                _phone.Open("Menu_Reports");
                _phone.Run("swipe reportBrowserRow 1 left", "tap favoritetextView", "wait 11000");
            }
            Assert.DoesNotContain("\"Pregnant cows\"", _phone.Open("Menu_Dashboard"));
        }

        [Fact]
        public void ACategoryThePlanLacksShowsItsUpgradeTeaserWhichOpensTheWebPage()
        {
            _phone.Server.SetLicence(new JObject { ["BizModeParameters"] = new JObject { ["ApplicationBundle"] = "Premium", ["FinishingApplicationBundle"] = "Finishing" } });
            try
            {
                _phone.SignOut();
                _phone.SignIn("anna", "meadow-7");

                var output = _phone.Open("Menu_Reports");

                Assert.Contains("@txtReportCategory \"YoungStock\"", output);
                Assert.Contains("fragment WebPageView", _phone.Run("tap btnTeaserLearnMore", "screen"));
                _phone.Run("back");
            }
            finally
            {
                _phone.Server.SetLicence(new JObject { ["BizModeParameters"] = new JObject { ["ApplicationBundle"] = "None", ["FinishingApplicationBundle"] = "None" } });
                _phone.SignOut();
            }
        }
    }
}
