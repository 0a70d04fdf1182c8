using System.Net.Http;
using Newtonsoft.Json.Linq;
using Xunit;

namespace ObroMex.DeviceTests
{
    /// <summary>
    /// The animal, group and culled lists: rows from the farm, row taps, add actions, un-culling, filter and sort.
    /// </summary>
    [Collection("phone")]
    public class ListsTests
    {
        readonly PhoneFixture _phone;

        public ListsTests(PhoneFixture phone)
        {
            _phone = phone;
        }

        [Fact]
        public void AnimalListShowsTheFarmsAnimalsOpensTheirCardAndAddsAnAnimal()
        {
            _phone.SignIn("anna", "meadow-7");

            var output = _phone.Open("Menu_AnimalList");

            Assert.Contains("@report_toolbar_row_count \"6\"", output);
            Assert.Matches("@reportRowTitle \"1021\"\\s+TextView @reportRowGroup \"High yield\"\\s+ReportCellsLinearLayout[^\\n]*\\n(.*\\n){3}.*@textViewKey \"DIM\"\\s+TextView @textViewValue \"180\"", output);
            Assert.Contains("fragment CardsPresenterView", _phone.Run("tap reports_list_content_recycler_view 0", "screen"));
            _phone.Run("back");
            Assert.Contains("fragment AddCowView", _phone.Run("tap FabButton", "screen"));
            _phone.Run("back");
        }

        [Fact]
        public void GroupListShowsGroupsOpensTheCardAddsAGroupAndOpensTheNotes()
        {
            _phone.SignIn("anna", "meadow-7");

            var output = _phone.Open("Menu_GroupList");

            Assert.Contains("@report_toolbar_row_count \"4\"", output);
            Assert.Contains("@reportRowTitle \"Dry cows\"", output);
            Assert.Contains("fragment GroupCardView", _phone.Run("tap reports_list_content_recycler_view 1", "screen"));
            _phone.Run("back");
            Assert.Contains("fragment CreateGroupView", _phone.Run("tap FabButton", "screen"));
            _phone.Run("back");
            Assert.Contains("fragment NotesListView", _phone.Run("menu 1", "screen"));
            _phone.Run("back");
        }

        [Fact]
        public void UnCullingMovesTheAnimalFromTheCulledListToTheAnimalList()
        {
            _phone.SignIn("anna", "meadow-7");
            // A culled animal's card offers no actions.
            _phone.Open("CulledAnimalList");
            Assert.DoesNotContain("menu @actionMore", _phone.Run("tap reports_list_content_recycler_view 0", "screen"));
            Assert.Contains("@reportRowTitle \"1260\"", _phone.Open("CulledAnimalList"));

            try
            {
                Assert.Contains("@reportActionName \"unculled\"", _phone.Run("swipe reports_list_content_recycler_view 0 left", "screen"));
                var output = _phone.Run("tap reportActionName", "screen");

                Assert.Contains("@report_toolbar_row_count \"0\"", output);
                Assert.DoesNotContain("1260", output);
                Assert.Contains("@reportRowTitle \"1260\"", _phone.Open("Menu_AnimalList"));
            }
            finally
            {
                SetCulled(7, true);
            }
        }

        [Fact]
        public void AFilterNarrowsTheRowsAndASavedSortOrdersThem()
        {
            _phone.SignIn("anna", "meadow-7");
            _phone.Open("Menu_AnimalList");

            var output = _phone.Run("tap report_toolbar_sort_filter", "tap btnReportFilter", "tap filterList 1", "tap filter_dialog_check_list 2",
                "tap filter_dialog_save_button", "tap btnSetupApply", "screen");

            Assert.Contains("@report_toolbar_row_count \"2/6\"", output);
            Assert.Matches("\"2203\"[^@]+@reportRowGroup \"Heifers\"(.|\n)+\"3001\"", output);
            Assert.DoesNotContain("\"1021\"", output);

            try
            {
                output = _phone.Run("tap report_toolbar_sort_filter", "tap btnReportClearSortFilter", "tap report_toolbar_sort_filter", "tap btnReportSort",
                    "tap sortList 1", "tap btnSortDescending", "tap btnSetupSavePreferences", "screen");

                Assert.Matches("\"High yield\"(.|\n)+\"Heifers\"(.|\n)+\"Dry cows\"", output);
                // The farm keeps the saved sort: a list asked for without one comes back in that order.
                Assert.Matches("High yield.+Heifers.+Dry cows", _phone.Farm(HttpMethod.Get, "animals?type=Long&limit=10", null));
            }
            finally
            {
                _phone.Farm(HttpMethod.Put, "animals/changesort", "{\"newSortBy\":null}");
            }
        }

        [Fact]
        public void ASearchFilterThatMatchesNoAnimalLeavesTheListEmpty()
        {
            _phone.SignIn("anna", "meadow-7");
            _phone.Open("Menu_AnimalList");

            var output = _phone.Run("tap report_toolbar_sort_filter", "tap btnReportFilter", "tap filterList 0", "type filter_dialog_search_box 9999",
                "tap filter_dialog_save_button", "tap btnSetupApply", "screen");

            Assert.Contains("@report_toolbar_row_count \"0/6\"", output);
            Assert.DoesNotContain("@reportRowTitle", output);
        }

        [Fact]
        public void WithTheFinishingBundleTheBranchListShowsBranchesAddsOneAndOpensTheCard()
        {
            _phone.Server.SetLicence(new JObject { ["BizModeParameters"] = new JObject { ["ApplicationBundle"] = "Premium", ["FinishingApplicationBundle"] = "Finishing" } });
            try
            {
                _phone.SignOut();
                _phone.SignIn("anna", "meadow-7");

                var output = _phone.Open("Menu_BranchList");

                Assert.Contains("fragment BranchListView", output);
                Assert.Contains("@reportRowTitle \"North barn\"", output);
                Assert.Contains("fragment AddBranchView", _phone.Run("tap FabButton", "screen"));
                _phone.Run("back");
                Assert.Contains("fragment BranchCardView", _phone.Run("tap reports_list_content_recycler_view 0", "screen"));
                _phone.Run("back");
            }
            finally
            {
                _phone.Server.SetLicence(new JObject { ["BizModeParameters"] = new JObject { ["ApplicationBundle"] = "None", ["FinishingApplicationBundle"] = "None" } });
                _phone.SignOut();
            }
        }

        // Puts the farm back as it was: the animal culled again, as the farm server's own endpoint does it.
        void SetCulled(int animalId, bool culled) =>
            _phone.Farm(HttpMethod.Put, "animals/" + animalId + "/isculled", "{\"cowId\":" + animalId + ",\"newState\":" + (culled ? "true" : "false") + "}");
    }
}
