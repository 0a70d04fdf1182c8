using Newtonsoft.Json.Linq;
using Xunit;

namespace ObroMex.DeviceTests
{
    /// <summary>
    /// The cards' charts and their setup.
    /// </summary>
    [Collection("phone")]
    public class ChartTests
    {
        readonly PhoneFixture _phone;

        public ChartTests(PhoneFixture phone)
        {
            _phone = phone;
        }

        // The chart tab of cow 1047's card, opened from the toolbar search.
        static readonly string[] OpenCowChart = { "menu additional_search_item", "type search_src_text 1047", "tap search_src_text 0", "wait 2000", "tap tab_item_graph", "wait 1000", "screen" };

        [Fact]
        public void ThePlansGraphsOfACowAreDrawnFromTheFarm()
        {
            _phone.Server.SetLicence(new JObject { ["BizModeParameters"] = new JObject { ["ApplicationBundle"] = "Premium" } });
            try
            {
                _phone.SignIn("anna", "meadow-7");

                var output = _phone.Run(OpenCowChart);
                Assert.Contains("series CustomRangeAreaSeries 3 points", output);
                Assert.Contains("series HealthThreshold 3 points", output);
                Assert.Contains("series ActivityTrend 3 points", output);

                // Graph type 1 is drawn on page 2.
                output = _phone.Run("tap txtCardToolbarLeft", "tap graphTypesList 1", "screen");
                Assert.Matches("SfChart\\s+series HeatTrend 3 points\\s+series DailyRumination 3 points\\s+annotations 1\\s+page 2", output);
            }
            finally
            {
                // Put back in finally even when an assert fails, so later tests sign in without
                // Premium.
                _phone.Server.SetLicence(new JObject { ["BizModeParameters"] = new JObject { ["ApplicationBundle"] = "None" } });
                _phone.SignOut();
            }
        }

        [Fact]
        public void TheChartSetupIsSavedOnTheFarmAndResetAndTheChartFollows()
        {
            _phone.SignIn("anna", "meadow-7");
            var output = _phone.Run(OpenCowChart);
            Assert.DoesNotContain("series DailyEating", output);
            Assert.Contains("annotations 1", output);

            // Daily eating is added, the events are taken off, and the setup is saved.
            output = _phone.Run("tap chartSetupImgPortrait", "tap setupSeriesList 2", "tap setupSeriesList 4", "tap setupImg", "tap setupMenuList 0", "screen");
            Assert.Contains("series DailyEating 3 points", output);
            Assert.DoesNotContain("annotations", output);
            Assert.True((bool)_phone.Server.Snapshot()["graphSetups"]["1"]["series"]["DailyEating"]["IsSelected"]);

            // The default setup comes back.
            output = _phone.Run("tap chartSetupImgPortrait", "tap setupImg", "tap setupMenuList 1", "screen");
            Assert.Matches("series HeatTrend 3 points\\s+series DailyRumination 3 points\\s+annotations 1\\s+page 2", output);
            // A reset removes the farm's setup for key "1" instead of storing the default.
            Assert.Null(_phone.Server.Snapshot()["graphSetups"]["1"]);
        }

        [Fact]
        public void APremiumGroupsChartsAndTheFinishingBranchsHeatStressChartAreDrawn()
        {
            _phone.Server.SetLicence(new JObject { ["BizModeParameters"] = new JObject { ["ApplicationBundle"] = "Premium", ["FinishingApplicationBundle"] = "Finishing" } });
            try
            {
                _phone.SignOut();
                _phone.SignIn("anna", "meadow-7");

                var output = _phone.Run("menu additional_search_item", "type search_src_text High", "tap search_src_text 0", "tap tab_item_graph", "tap txtCardToolbarLeft", "screen");
                Assert.Contains("series CurrentRumination 3 points", output);
                // The group graph list must end with row 4, rumination consistency, which is
                // tapped next.
                Assert.Matches("@graphTypesList(\\s+row \\d\\s+TextView \"GroupChartView_\\w+\")+\\s+row 4\\s+TextView \"GroupChartView_RuminationConsistency\"", output);

                // The consistency graph leaves out sick and early-lactation animals until the filter adds them.
                output = _phone.Run("tap graphTypesList 4", "screen");
                Assert.Matches("TextView \"518\"\\s+TextView \"17\"\\s+FrameLayout @chart_layout\\s+SfChart\\s+series", output);
                output = _phone.Run("tap imgCardToolbarFilter", "tap chkHealthAndDim", "screen");
                Assert.Matches("TextView \"488\"\\s+TextView \"26\"", output);

                output = _phone.Run("tap txtCardToolbarLeft", "tap graphTypesList 3", "screen");
                Assert.Matches("SfChart(\\s+series AverageDaily(Rumination|Panting) 3 points){2}\\s+page 4", output);

                _phone.Open("Menu_BranchList");
                output = _phone.Run("tap reports_list_content_recycler_view 0", "tap itemGraph", "screen");
                // Its series are the setup's: the outbox's branch setup sync reads the group daily graph's (LocalCacheService).
                Assert.Matches("@chartViewPager\\s+\\* page 0\\s+SfChart(\\s+series AverageDaily\\w+ 3 points){2}", output);
            }
            finally
            {
                // Both bundle keys go back to None, and signing out keeps the licence from
                // reaching the next test's sign-in.
                _phone.Server.SetLicence(new JObject { ["BizModeParameters"] = new JObject { ["ApplicationBundle"] = "None", ["FinishingApplicationBundle"] = "None" } });
                _phone.SignOut();
            }
        }

        [Fact]
        public void TheExpectedCalvingChartSetupIsSavedOnTheFarmAndReadBack()
        {
            _phone.SignIn("anna", "meadow-7");
            _phone.Open("Menu_Reports");
            Assert.Contains("series Pregnant 3 points", _phone.Run("tap reportBrowserRow 2", "tap tab_graph", "screen"));

            // Pregnant cows are taken off the chart.
            var output = _phone.Run("tap chartSetupImgPortrait", "tap setupSeriesList 0", "tap btnSetupApply", "screen");
            Assert.Matches("SfChart\\s+series Bred 3 points\\s+page 1", output);
            // The setup is kept on the farm under the ExpectedCalving widget, so reopening the
            // report below reads it back.
            Assert.False((bool)_phone.Server.Snapshot()["widgets"]["ExpectedCalving"]["setup"]["pregnant"]);

            _phone.Open("Menu_Reports");
            output = _phone.Run("tap reportBrowserRow 2", "tap tab_graph", "screen");
            Assert.Matches("SfChart\\s+series Bred 3 points\\s+page 1", output);

            // And put back.
            Assert.Contains("series Pregnant 3 points", _phone.Run("tap chartSetupImgPortrait", "tap setupSeriesList 0", "tap btnSetupApply", "screen"));
        }
    }
}
