using System.Net.Http;
using Newtonsoft.Json.Linq;
using ObroMex.Core.Models.Outbox;
using Xunit;

namespace ObroMex.DeviceTests
{
    /// <summary>
    /// A report's and the LED report's pull to refresh, a date-range filter, and the report view's other row actions.
    /// </summary>
    [Collection("phone")]
    public class ReportViewTests
    {
        readonly PhoneFixture _phone;

        public ReportViewTests(PhoneFixture phone)
        {
            _phone = phone;
        }

        [Fact]
        public void PullingTheReportDownShowsAnAnimalTheFarmAdded()
        {
            _phone.SignIn("anna", "meadow-7");
            _phone.Open("Menu_Reports");
            _phone.Run("tap reportBrowserRow 0");
            _phone.KeepingTheFarm(() =>
            {
                // The added animal is the second row. The report shows only 1034 before the pull.
                _phone.Server.AddOnFarm("animals", new JObject { ["animalName"] = "1099", ["sex"] = "Female", ["status"] = "Open", ["groupId"] = 1, ["dim"] = 20, ["isCulled"] = false }, nameof(OutboxKey.Search));

                var output = _phone.Run("refresh ListReportMvxRecyclerView", "screen");

                Assert.Contains("@report_toolbar_row_count \"2\"", output);
                Assert.Contains("@reportRowTitle \"1099\"", output);
            });
        }

        [Fact]
        public void PullingTheLedReportDownShowsAnAnimalTheFarmLit()
        {
            _phone.SignIn("anna", "meadow-7");
            _phone.Open("Menu_LedReport");
            // The finally turns the LED off again even when an assert fails, so a lit animal does
            // not linger in later LED reports.
            try
            {
                _phone.Farm(HttpMethod.Post, "ledoperation/adhoctask", "{\"reportId\":11,\"animalIds\":[\"3\"]}");

                // The lit animal shows only after the pull.
                var output = _phone.Run("refresh ledReasonList", "screen");

                Assert.Contains("@txtLedAnimalName \"1047\"", output);
            }
            finally
            {
                _phone.Farm(HttpMethod.Post, "ledoperation/turnledoff", "{\"animalIds\":[3]}");
            }
        }

        [Fact]
        public void ADateRangeFilterNarrowsTheAnimalListToTheAnimalsBornInIt()
        {
            _phone.SignIn("anna", "meadow-7");
            _phone.Open("Menu_AnimalList");

            // The birth date filter, between 1 June 2019 and 31 December 2020: of the six animals only 1034 (born 3 January 2020).
            var output = _phone.Run("tap report_toolbar_sort_filter", "tap btnReportFilter", "tap filterList 3", "pick filter_dialog_condition 4",
                "tap txtDisplayDateView 0", "set 2019-06-01", "tap button1", "tap txtDisplayDateView 1", "set 2020-12-31", "tap button1",
                "tap filter_dialog_save_button", "tap btnSetupApply", "screen");

            // "1/6" is the rows shown out of the report's total: one animal of six is left after
            // the filter.
            Assert.Contains("@report_toolbar_row_count \"1/6\"", output);
            Assert.Contains("@reportRowTitle \"1034\"", output);
        }

        [Fact]
        public void TheInseminationFilterNarrowsTheReportAndARowsBreedingWindowOpensItsDialog()
        {
            _phone.SignIn("anna", "meadow-7");
            _phone.Open("Menu_Reports");

            // Animals in heat: 1034 (12 hours, in the insemination window) and 1047 (3 hours).
            var output = _phone.Run("tap reportBrowserRow 3", "tap report_toolbar_secondary_sort", "screen");

            // "1/2": the secondary sort keeps only 1034, the animal in its insemination window.
            Assert.Contains("@report_toolbar_row_count \"1/2\"", output);
            Assert.DoesNotContain("\"1047\"", output);
            output = _phone.Run("tap sfLinearGauge 0", "screen");
            Assert.Contains("fragment BreedingWindowDialogView", output);
            Assert.Contains("@txtBreedingWindowAnimal \"1034\"", output);
            Assert.Contains("@txtBreedingWindowValue \"12 Hours\"", output);
            // Closes the dialog so the next test does not start on top of it.
            _phone.Run("tap close_dialog_button");
        }

        [Fact]
        public void AReportRowOpensTheCowCardAndItsActionsOpenTheirScreens()
        {
            _phone.SignIn("anna", "meadow-7");
            _phone.Open("Menu_Reports");
            _phone.Run("tap reportBrowserRow 0");

            Assert.Contains("fragment CowCardView", _phone.Run("tap ListReportMvxRecyclerView 0", "screen"));
            _phone.Run("back");
            // A left swipe reveals the row's actions, and the sorting action is listed before
            // tag_assign.
            Assert.Matches("@reportActionName \"sorting\"(.|\n)+@reportActionName \"tag_assign\"", _phone.Run("swipe ListReportMvxRecyclerView 0 left", "screen"));
            // Actions are picked by position: 2 is sorting, 5 is tag assign.
            Assert.Contains("fragment SortAnimalActionView", _phone.Run("tap reportActionName 2", "screen"));
            _phone.Run("back");
            // The row is swiped again to bring back its actions before the second one is tapped.
            Assert.Contains("fragment AssignRenrevelTagActionView", _phone.Run("swipe ListReportMvxRecyclerView 0 left", "tap reportActionName 5", "screen"));
            _phone.Run("back");
        }
    }
}
