using System.Linq;
using Newtonsoft.Json.Linq;
using Xunit;

namespace ObroMex.DeviceTests
{
    /// <summary>
    /// Adding animals, groups, branches and bulls, and the sire list; each test puts the farm back as it found it.
    /// </summary>
    [Collection("phone")]
    public class AddEntityTests
    {
        readonly PhoneFixture _phone;

        public AddEntityTests(PhoneFixture phone)
        {
            _phone = phone;
        }

        [Fact]
        public void AddFemaleFromTheAnimalListPostsItAndSearchFindsIt()
        {
            _phone.SignIn("anna", "meadow-7");
            _phone.KeepingTheFarm(() =>
            {
                _phone.Open("Menu_AnimalList");

                var output = _phone.Run("tap FabButton", "type txtCowId 2001", "pick txtGropuComobox 3", "tap txtDisplayDate", "tap button1",
                    "type txtLactation 0", "tap btnNext", "tap btnAddTag", "type txtRenrevelTag 7788", "screen");

                // The starred entry is the one shown as chosen, so picking group 3 must show
                // Heifers.
                Assert.Contains("* Heifers", output);
                Assert.Contains("@txtRenrevelTag \"7788\"", output);

                output = _phone.Run("tap btnSave", "wait 300", "screen");

                Assert.Contains("toast: General_DoneToast", output);
                Assert.Contains("fragment AnimalListView", output);
                var animal = _phone.Server.Animal("2001");
                Assert.Equal(3, (int)animal["groupId"]);
                Assert.Equal("7788", (string)animal["renrevelTag"]);
                // The posted birth date and the animal's BirthDate detail must hold the same
                // value.
                Assert.Equal((long)animal["birthDate"], (long)animal["details"].Single(d => (string)d["name"] == "BirthDate")["value"]);
                // The search list, read when the search opens, follows the farm's outbox, which the app polls every 5 s
                // (first 10 s after signing in).
                Assert.Contains("@custom_search_item_name_text \"2001\"", _phone.Run("wait 12000", "menu additional_search_item", "type search_src_text 200", "screen"));
            });
        }

        [Fact]
        public void AddMaleWithTheYoungStockBundlePostsItAndSearchFindsIt() => WithLicence(Bundle("YoungStockApplicationBundle", "YoungStock"), NoBundle("YoungStockApplicationBundle"), () =>
        {
            _phone.Open("Menu_AnimalList");

            var output = _phone.Run("tap FabButton", "tap actionListview 0", "type txtCowId 3301", "pick txtGropuComobox 3", "tap txtDisplayDate",
                "tap button1", "tap btnNext", "tap btnSave", "wait 300", "screen");

            Assert.Contains("toast: General_DoneToast", output);
            Assert.Contains("@reportRowTitle \"3301\"", output);
            Assert.Equal("Male", (string)_phone.Server.Animal("3301")["sex"]);
            // Twelve seconds covers the first 10 s poll after WithLicence signs in again, so the
            // search list holds 3301.
            Assert.Contains("@custom_search_item_name_text \"3301\"", _phone.Run("wait 12000", "menu additional_search_item", "type search_src_text 330", "screen"));
        });

        [Fact]
        public void WithTheFinishingBundleTheFinishingTabAddsAFinishingAnimal() => WithLicence(Bundle("FinishingApplicationBundle", "Finishing"), NoBundle("FinishingApplicationBundle"), () =>
        {
            // The third argument names what the outbox reports, so the app learns of this
            // finishing group at its next sync.
            _phone.Server.AddOnFarm("groups", new JObject { ["groupNumber"] = 9, ["groupName"] = "Finishing pen", ["finishing"] = true }, "Search");
            _phone.Open("Menu_AnimalList");

            // Swiping the toolbar left reaches the finishing tab, and the toolbar title asserted
            // below proves it.
            var output = _phone.Run("swipe report_toolbar_portrait left", "tap FabButton", "type txtCowId 3302", "pick txtGropuComobox 1",
                "tap txtDisplayDate", "tap button1", "tap btnNext", "tap btnSave", "wait 300", "screen");

            Assert.Contains("toast: General_DoneToast", output);
            Assert.Contains("@toolbar_title \"ApplicationPackage_Finishing Animals\"", output);
            Assert.Contains("@reportRowTitle \"3302\"", output);
            Assert.True((bool)_phone.Server.Animal("3302")["finishing"]);
        });

        [Fact]
        public void WithTheFinishingBundleABranchIsAddedToTheBranchList() => WithLicence(Bundle("FinishingApplicationBundle", "Finishing"), NoBundle("FinishingApplicationBundle"), () =>
        {
            _phone.Open("Menu_BranchList");

            var output = _phone.Run("tap FabButton", "type txtDialogInput South barn", "type txtDialogInputNumber 2", "tap btnSave", "wait 300", "screen");

            Assert.Contains("toast: General_DoneToast", output);
            Assert.Contains("@reportRowTitle \"South barn\"", output);
            // The branch number typed in the dialog, 2, is what the farm stores as
            // groupBranchNumber.
            Assert.Contains("\"groupBranchNumber\": 2", _phone.Server.Snapshot()["branches"].ToString());
        });

        [Fact]
        public void OnABeefFarmAGroupGetsABullFromTheSireListAndItsCardShowsIt() => WithLicence(new JObject { ["farmMode"] = "Beef" }, new JObject { ["farmMode"] = "Dairy" }, () =>
        {
            _phone.Open("Menu_GroupList");

            // Row 3 is swiped open, and action 0 edits its group. Restore replaces the typed heat
            // index 50 with 70.
            var output = _phone.Run("swipe reports_list_content_recycler_view 3 left", "tap reportActionName 0", "type txtHeatIndex 50", "tap btnAddBull",
                "type txtBullSire 310", "tap txtBullSire 0", "tap yes_no_dialog_yes_button", "tap btnRestore", "screen");

            Assert.Contains("@txtBullSire \"Copper - JE-310\"", output);
            Assert.Contains("@txtHeatIndex \"70\"", output);
            Assert.Contains("toast: General_DoneToast", _phone.Run("tap btnSave", "wait 300"));
            // The group edited above is element 3 of the farm's groups. Its only bull is the sire
            // with id 2, Copper.
            Assert.Equal("[2]", _phone.Server.Snapshot()["groups"][3]["bullIds"].ToString(Newtonsoft.Json.Formatting.None));
            Assert.Matches("TextView \"Bull\"\\s+TextView \"Copper - JE-310\"",
                _phone.Run("menu additional_search_item", "type search_src_text Spare", "tap search_src_text 0", "tap tab_item_details", "screen"));
        });

        [Fact]
        public void TheSireListGetsANewSireEditsAndDeletesItAndTheBullPickerFollowsTheFarm() => WithLicence(new JObject { ["farmMode"] = "Beef" }, new JObject { ["farmMode"] = "Dairy" }, () =>
        {
            _phone.Open("Menu_GroupList");

            var output = _phone.Run("swipe reports_list_content_recycler_view 3 left", "tap reportActionName 0", "tap btnAddBull", "tap btnBullMenu",
                "tap txtSetupMenuTitle 0", "type txtSireNumber AN-77", "type txtSireName Angus", "tap btnSaveEvent", "wait 300", "screen");

            Assert.Contains("@txtBullSire \"Angus - AN-77\"", output);
            Assert.Contains("\"Angus\"", _phone.Server.Snapshot()["sires"].ToString());
            // A sire the farm gets elsewhere: the outbox reports the sire list, and the group's bull picker offers it (below).
            _phone.Server.AddOnFarm("sires", new JObject { ["number"] = "HE-12", ["name"] = "Hereford" }, "SireList");

            // The sync that brings it reloads the sire list: the rows are chosen after it.
            output = _phone.Run("wait 11000", "tap btnBullMenu", "tap txtSetupMenuTitle 1", "swipe sire_list_recycler_view 2 left", "tap reportActionName 1",
                "type txtSireName Angus Red", "tap btnSaveEvent", "wait 300", "screen");

            Assert.Contains("@reportRowTitle \"Angus Red\"", output);
            Assert.Contains("\"Angus Red\"", _phone.Server.Snapshot()["sires"].ToString());

            // On a swiped sire row, action 1 edits and action 0 deletes.
            output = _phone.Run("swipe sire_list_recycler_view 2 left", "tap reportActionName 0", "screen");

            Assert.DoesNotContain("Angus", output);
            Assert.DoesNotContain("Angus", _phone.Server.Snapshot()["sires"].ToString());

            // After going back, the wait lets a sync bring the farm's sire list to the group's
            // bull picker.
            Assert.Contains("TextView \"Hereford - HE-12\"", _phone.Run("back", "wait 11000", "type txtBullSire HE-12", "screen"));
        });

        [Fact]
        public void CreateGroupFromTheGroupListPostsItAndTheListShowsItAfterARestartToo()
        {
            _phone.SignIn("anna", "meadow-7");
            _phone.KeepingTheFarm(() =>
            {
                _phone.Open("Menu_GroupList");

                var output = _phone.Run("tap FabButton", "type txtGroupName Calves pen", "type txtGroupNumber 7", "type txtHeatIndex 55",
                    "tap btnRestore", "pick cbBranchGroup 2", "screen");

                // Restore sets the heat index to 70 whatever was typed, here 55.
                Assert.Contains("@txtHeatIndex \"70\"", output);
                Assert.Contains("* Enum_Branch_Dry", output);

                output = _phone.Run("tap btnSave", "wait 300", "screen");

                Assert.Contains("toast: General_DoneToast", output);
                Assert.Contains("@reportRowTitle \"Calves pen\"", output);
                Assert.Contains("\"groupName\": \"Calves pen\"", _phone.Server.Snapshot()["groups"].ToString());

                // The user leaves the app and starts it again: the group is still there.
                _phone.Restart();
                // Open returns the screen it shows, so the list is read right after the restart.
                Assert.Contains("@reportRowTitle \"Calves pen\"", _phone.Open("Menu_GroupList"));
            });
        }

        [Fact]
        public void CreateGroupWithoutANameCannotBeSaved()
        {
            _phone.SignIn("anna", "meadow-7");
            _phone.Open("Menu_GroupList");

            var output = _phone.Run("tap FabButton", "type txtGroupNumber 8", "pick cbBranchGroup 1", "tap btnSave", "screen");

            // A group without a name is never posted: save stays disabled and the create screen
            // stays open.
            Assert.Contains("@btnSave is disabled", output);
            Assert.Contains("fragment CreateGroupView", output);
            Assert.DoesNotContain("\"groupNumber\": 8", _phone.Server.Snapshot()["groups"].ToString());
            // The dialog is closed so the next test does not start on it.
            _phone.Run("tap btnClose");
        }

        /// <summary>
        /// The finishing plan also needs the Premium ApplicationBundle. For example,
        /// Bundle("FinishingApplicationBundle", "Finishing") gives BizModeParameters {
        /// ApplicationBundle: Premium, FinishingApplicationBundle: Finishing }, while a young stock
        /// plan gets its own key only.
        /// </summary>
        static JObject Bundle(string bundle, string plan) => new JObject { ["BizModeParameters"] = plan == "Finishing"
            ? new JObject { ["ApplicationBundle"] = "Premium", [bundle] = plan } : new JObject { [bundle] = plan } };

        /// <summary>
        /// Sets both the bundle and ApplicationBundle back to None.
        /// </summary>
        static JObject NoBundle(string bundle) => new JObject { ["BizModeParameters"] = new JObject { ["ApplicationBundle"] = "None", [bundle] = "None" } };

        // The farm gets that licence (a bundle, the finishing one beside a breeding plan; or a farm mode) for the test,
        // anna signs in again, and afterwards the farm and its licence are put back.
        void WithLicence(JObject on, JObject off, System.Action test)
        {
            _phone.Server.SetLicence(on);
            // The snapshot is taken with the licence on, so the off licence is set separately
            // after the restore.
            var farm = _phone.Server.Snapshot();
            try
            {
                // Signing out first makes the next sign-in a fresh one under the new licence.
                _phone.SignOut();
                _phone.SignIn("anna", "meadow-7");
                test();
            }
            finally
            {
                _phone.Server.Restore(farm);
                _phone.Server.SetLicence(off);
                // Signing out means the next test signs in under the licence put back.
                _phone.SignOut();
            }
        }
    }
}
