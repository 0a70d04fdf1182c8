using Newtonsoft.Json.Linq;
using Xunit;

namespace ObroMex.DeviceTests
{
    /// <summary>
    /// The branch card (finishing bundle, set on the farm by the test): its info and details, a new name and number
    /// saved on the farm, its member groups, and the branch deleted from the branch list.
    /// </summary>
    [Collection("phone")]
    public class BranchCardTests
    {
        readonly PhoneFixture _phone;

        public BranchCardTests(PhoneFixture phone)
        {
            _phone = phone;
        }

        [Fact]
        public void BranchCardSavesANewNameAndNumberListsItsGroupsAndTheBranchIsDeleted()
        {
            // Taken once signed in: the farm keeps the user's accepted licence terms.
            _phone.SignIn("anna", "meadow-7");
            var farm = _phone.Server.Snapshot();
            _phone.Server.SetLicence(new JObject { ["BizModeParameters"] = new JObject { ["ApplicationBundle"] = "Premium", ["FinishingApplicationBundle"] = "Finishing" } });
            try
            {
                // A finishing group in the branch, made on the farm.
                _phone.Server.AddOnFarm("groups", new JObject { ["groupNumber"] = 21, ["groupName"] = "Feedlot pen", ["branchId"] = 1, ["finishing"] = true }, "Search");
                _phone.SignOut();
                _phone.SignIn("anna", "meadow-7");
                _phone.Open("Menu_BranchList");

                var output = _phone.Run("tap reports_list_content_recycler_view 0", "tap itemCowDetails", "screen");
                Assert.Contains("@toolbar_title \"North barn\"", output);
                Assert.Matches("BranchDetailsView_BranchNumber\"\\s+TextView \"1\"", output);

                _phone.Run("swipe detailsRow 0 left", "type txtDetailsEdit South barn", "tap btnSaveDetails");
                output = _phone.Run("swipe detailsRow 1 left", "type txtDetailsEdit 7", "tap btnSaveDetails", "screen");
                Assert.Contains("@toolbar_title \"South barn\"", output);
                Assert.Matches("BranchDetailsView_BranchNumber\"\\s+TextView \"7\"", output);

                Assert.Matches("\\* page 2\\s+ReportMvxRecyclerView[^\\n]*\\n\\s+row 0[\\s\\S]*@reportRowTitle \"Feedlot pen\"", _phone.Run("tap itemGroupMembers", "screen"));

                Assert.Contains("@reportRowTitle \"South barn\"", _phone.Open("Menu_BranchList"));
                output = _phone.Run("swipe reports_list_content_recycler_view 0 left", "tap reportActionName 0", "screen");
                Assert.Contains("@report_toolbar_row_count \"0\"", output);
                Assert.DoesNotContain("South barn", output);
            }
            finally
            {
                _phone.Server.SetLicence(new JObject { ["BizModeParameters"] = new JObject { ["ApplicationBundle"] = "None", ["FinishingApplicationBundle"] = "None" } });
                _phone.Server.Restore(farm);
                _phone.SignOut();
            }
        }
    }
}
