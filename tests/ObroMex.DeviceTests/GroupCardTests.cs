using Xunit;

namespace ObroMex.DeviceTests
{
    /// <summary>
    /// The group card: its details with the averages, a rename saved on the farm, its members sorted and filtered.
    /// </summary>
    [Collection("phone")]
    public class GroupCardTests
    {
        readonly PhoneFixture _phone;

        public GroupCardTests(PhoneFixture phone)
        {
            _phone = phone;
        }

        /// <summary>
        /// Searches for the name and opens the first result, so the name must pick out the wanted
        /// group before any other.
        /// </summary>
        string OpenGroup(string name) => _phone.Run("menu additional_search_item", "type search_src_text " + name, "tap search_src_text 0", "screen");

        [Fact]
        public void SearchOpensTheGroupCardWhoseDetailsShowTheAveragesAndARenameIsSaved()
        {
            _phone.SignIn("anna", "meadow-7");

            var output = OpenGroup("High");

            Assert.Contains("fragment GroupCardView", output);
            Assert.Contains("@toolbar_title \"High yield\"", output);
            // Three members, one pregnant, lactations 1, 2 and 3.
            Assert.Contains("TextView \"3 (3)\"", output);
            // One pregnant cow out of three: 1 / 3 * 100 is shown unrounded as a double,
            // 33.333333333333336%.
            Assert.Contains("TextView \"33.333333333333336%\"", output);
            // The average lactation is (1 + 2 + 3) / 3 = 2.
            Assert.Contains("TextView \"2\"", output);

            output = _phone.Run("swipe detailsRow 0 left", "type txtDetailsEdit Top yield", "tap btnSaveDetails", "screen");

            Assert.Contains("@toolbar_title \"Top yield\"", output);
            Assert.Contains("\"Top yield\"", OpenGroup("Top"));
            // The old name is put back, since other tests search for "High".
            _phone.Run("swipe detailsRow 0 left", "type txtDetailsEdit High yield", "tap btnSaveDetails");
        }

        [Fact]
        public void MembersAreSortedAndFilteredAndARowOpensTheCowCard()
        {
            _phone.SignIn("anna", "meadow-7");
            OpenGroup("High");

            var output = _phone.Run("tap tab_item_gomembers", "tap txtCardToolbarLeft", "tap btnReportSort", "tap sortList 2", "tap btnSortDescending", "tap btnSetupApply", "screen");
            // Members are sorted by column 2, descending; page 2 holds them in the order 1021,
            // 1047, 1034.
            Assert.Matches("\\* page 2(.|\n)+\"1021\"(.|\n)+\"1047\"(.|\n)+\"1034\"", output);

            output = _phone.Run("tap txtCardToolbarLeft", "tap btnReportFilter", "tap filterList 0", "type filter_dialog_search_box 1047",
                "tap filter_dialog_save_button", "tap btnSetupApply", "screen");
            Assert.Matches("\\* page 2(.|\n)+\"1047\"", output);
            Assert.DoesNotContain("\"1021\"", output);

            output = _phone.Run("tap ListReportMvxRecyclerView 0", "wait 500", "screen");
            Assert.Contains("fragment CowCardView", output);
            Assert.Contains("@toolbar_title \"1047\"", output);
        }

        [Fact]
        public void GroupWithoutAnimalsIsDeletedFromTheGroupList()
        {
            // Taken once signed in: the farm keeps the user's accepted licence terms.
            _phone.SignIn("anna", "meadow-7");
            _phone.KeepingTheFarm(() =>
            {
                Assert.Contains("\"Spare pen\"", _phone.Open("Menu_GroupList"));

                // Row 3 is "Spare pen", and action 1 deletes it; the test relies on it having no
                // animals.
                var output = _phone.Run("swipe reports_list_content_recycler_view 3 left", "tap reportActionName 1", "screen");

                Assert.Contains("@reportRowTitle \"Heifers\"", output);
                Assert.DoesNotContain("Spare pen", output);
                Assert.DoesNotContain("\"Spare pen", OpenGroup("Spare"));
            });
        }

        [Fact]
        public void ADeletedGroupANoteAndANewNameAreStillSoAfterTheAppIsStartedAgain()
        {
            // Taken once signed in: the farm keeps the user's accepted licence terms.
            _phone.SignIn("anna", "meadow-7");
            _phone.KeepingTheFarm(() =>
            {
                _phone.Open("Menu_GroupList");
                // The first "menu 1" opens the notes list and the second starts a new note, linked
                // to the group found by typing "Hi".
                _phone.Run("swipe reports_list_content_recycler_view 3 left", "tap reportActionName 1",
                    "menu 1", "menu 1", "type txtNoteName Hoof check", "type groupsAutoComplete Hi", "tap groupsAutoComplete 0", "tap btnNoteApply");
                OpenGroup("High");
                _phone.Run("swipe detailsRow 0 left", "type txtDetailsEdit Top yield", "tap btnSaveDetails");

                // After the restart the deletion, the note and the new name can only come from
                // what the app and farm kept.
                _phone.Restart();

                var output = _phone.Open("Menu_GroupList");
                Assert.Matches("row 0\\s+[^\"]+@reportRowTitle \"Top yield\"", output);
                Assert.DoesNotContain("Spare pen", output);
                Assert.Matches("row 0\\s+TextView \"Hoof check\"", _phone.Run("menu 1", "screen"));
                _phone.Run("back");
                Assert.Contains("@toolbar_title \"Top yield\"", _phone.Run("tap reports_list_content_recycler_view 0", "screen"));

                // The old name is put back for the other tests.
                _phone.Run("swipe detailsRow 0 left", "type txtDetailsEdit High yield", "tap btnSaveDetails");
            });
        }
    }
}
