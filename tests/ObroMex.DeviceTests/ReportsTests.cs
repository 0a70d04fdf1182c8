using System.Linq;
using System.Text.RegularExpressions;
using Newtonsoft.Json.Linq;
using UglyToad.PdfPig;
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

            // The regex checks the order: the Reproduction header, then its reports, then the
            // Health header.
            Assert.Matches("@txtReportCategory \"Reproduction\"(.|\\n)+\"Open cows\"(.|\\n)+\"Pregnant cows\"(.|\\n)+@txtReportCategory \"Health\"", output);
            try
            {
                // A farm change made before (another test's) reaches the app at the next sync and rebuilds the rows: wait it out.
                output = _phone.Run("wait 11000", "swipe reportBrowserRow 1 left", "tap favoritetextView", "wait 11000", "screen");
                Assert.Contains("fragment ReportsBrowserView", output);

                // Row 1 of the browser, Pregnant cows, now follows Open cows in the dashboard's
                // report list.
                Assert.Matches("@dashboardReportsList\\s+row 0\\s+TextView \"Open cows\"(.|\\n)+\"Pregnant cows\"", _phone.Open("Menu_Dashboard"));
            }
            finally
            {
                // Unfavourites the same row and waits out the sync again, whether or not the
                // asserts passed. The check below confirms the dashboard is back as it was.
                _phone.Open("Menu_Reports");
                _phone.Run("swipe reportBrowserRow 1 left", "tap favoritetextView", "wait 11000");
            }
            Assert.DoesNotContain("\"Pregnant cows\"", _phone.Open("Menu_Dashboard"));
        }

        [Fact]
        public void AReportShowsItsRowsOpensARowActionsScreenAndSharesItsRowsAsAPdf()
        {
            _phone.SignIn("anna", "meadow-7");
            _phone.Open("Menu_Reports");

            var output = _phone.Run("tap reportBrowserRow 0", "screen");

            Assert.Contains("fragment ReportsView", output);
            Assert.Contains("@report_toolbar_row_count \"1\"", output);
            Assert.Contains("@reportRowTitle \"1034\"", output);
            Assert.Contains("@reportActionName \"breeding\"", _phone.Run("swipe ListReportMvxRecyclerView 0 left", "screen"));
            Assert.Contains("fragment BreedingActionView", _phone.Run("tap reportActionName 0", "screen"));
            _phone.Run("back");

            output = _phone.Run("menu setup_menu 0");

            // Sharing opens a chooser for a SEND intent of a PDF. Its file path is read from that
            // line, and if the line does not match, the path is empty and Open fails.
            var path = Regex.Match(output, "intent: android.intent.action.CHOOSER of android.intent.action.SEND application/pdf file://(.+\\.pdf)").Groups[1].Value;
            using var pdf = PdfDocument.Open(path);
            // Joins the text of all pages, so a value on any page is found.
            var text = string.Join(" ", pdf.GetPages().Select(p => p.Text));
            Assert.Contains("Open cows", text);
            Assert.Contains("1034", text);
        }

        [Fact]
        public void ExpectedCalvingShowsItsChartFromTheFarmsWidgetAndItsReport()
        {
            _phone.SignIn("anna", "meadow-7");
            _phone.Open("Menu_Reports");

            var output = _phone.Run("tap reportBrowserRow 2", "tap tab_graph", "screen");

            Assert.Contains("fragment ExpectedCalvingView", output);
            Assert.Matches("@chartPager\\s+\\* page 0\\s+SfChart", output);
            Assert.DoesNotContain("error_dialog", output);
            // The chart tab keeps the report's rows below the chart.
            Assert.Matches("@report_toolbar_title \"Expected calving\"(.|\\n)+@reportRowTitle \"1021\"", output);
        }

        [Fact]
        public void ACategoryThePlanLacksShowsItsUpgradeTeaserWhichOpensTheWebPage()
        {
            _phone.Server.SetLicence(new JObject { ["BizModeParameters"] = new JObject { ["ApplicationBundle"] = "Premium", ["FinishingApplicationBundle"] = "Finishing" } });
            try
            {
                // Signing out and in comes after the licence change, so the new session starts
                // under the Premium plan.
                _phone.SignOut();
                _phone.SignIn("anna", "meadow-7");

                var output = _phone.Open("Menu_Reports");

                Assert.Contains("@txtReportCategory \"YoungStock\"", output);
                Assert.Contains("fragment WebPageView", _phone.Run("tap btnTeaserLearnMore", "screen"));
                _phone.Run("back");
            }
            finally
            {
                // Puts both bundles back to "None" and signs out, so the next test signs in under
                // the plain licence.
                _phone.Server.SetLicence(new JObject { ["BizModeParameters"] = new JObject { ["ApplicationBundle"] = "None", ["FinishingApplicationBundle"] = "None" } });
                _phone.SignOut();
            }
        }
    }
}
