using System.Linq;
using System.Text.RegularExpressions;
using Newtonsoft.Json.Linq;
using Xunit;

namespace ObroMex.DeviceTests
{
    /// <summary>
    /// A farm manager records events on an animal from its card's new-event action; the farm keeps them.
    /// </summary>
    [Collection("phone")]
    public class EventTests
    {
        readonly PhoneFixture _phone;

        public EventTests(PhoneFixture phone)
        {
            _phone = phone;
        }

        // Opens the animal's card from the toolbar search and chooses that event (the nth of that name) from its new-event action.
        string OpenEvent(string animal, string eventKey, int nth = 0)
        {
            var screen = NewEventActions(animal);
            // The pattern needs the row number on the line just before the action's name, with an
            // optional '#'. Each match gives one row, so nth picks among actions of the same name.
            var rows = Regex.Matches(screen, "row (\\d+)\\n\\s+TextView @txtEventActionName \"#?" + eventKey + "\"");
            // The message carries the screen, so a failure shows which actions were offered.
            Assert.True(rows.Count > nth, "no new-event action " + eventKey + " in\n" + screen);
            return _phone.Run("tap eventActionList " + rows[nth].Groups[1].Value, "screen");
        }

        // The animal's card with its new-event actions open.
        string NewEventActions(string animal)
        {
            // Every event opens with a sign-in, so a test can run on its own.
            _phone.SignIn("anna", "meadow-7");
            return _phone.Run("menu additional_search_item", "type search_src_text " + animal, "tap search_src_text 0", "tap btnActionList", "screen");
        }

        JObject LastEvent(string animal) => (JObject)_phone.Server.Animal(animal)["events"].Last();

        [Fact]
        public void CalvingWithANewbornSavesAndTheCalfBecomesAnAnimal()
        {
            // The events' tests work on the two calves born here (and on their dam).
            Assert.Contains("fragment CalvingActionView", OpenEvent("2203", "EventType_Calving"));

            // Each add-and-save records one newborn. The last save records the calving itself.
            var output = _phone.Run("tap new_born_add_btn", "type txtNewbornId 7001", "tap btnSaveEvent",
                "tap new_born_add_btn", "type txtNewbornId 7002", "tap btnSaveEvent", "tap btnSaveEvent", "screen");

            Assert.Contains("fragment CowCardView", output);
            Assert.Equal("Calving", (string)LastEvent("2203")["type"]);
            Assert.Equal("Fresh", (string)_phone.Server.Animal("2203")["status"]);
            Assert.Equal("Heifer", (string)_phone.Server.Animal("7001")["status"]);
            Assert.Equal("Heifer", (string)_phone.Server.Animal("7002")["status"]);
            // The app's search learns the calves at its next sync with the farm.
            _phone.Run("wait 11000");
        }
    
        [Fact]
        public void BreedingWithASireAddedFromItsSetupMenuSaves()
        {
            // Only the sire list is put back. The events this test saves stay on the farm for the
            // pregnancy checks.
            var sires = _phone.Server.Snapshot()["sires"];
            try
            {
                OpenEvent("7001", "EventType_Breeding");
                Assert.Contains("\"EventActionView_ManageSireList\"", _phone.Run("tap btn_setup", "screen"));

                // The added sire stays chosen when the farm's sync reloads the sire list.
                _phone.Run("tap txtSetupMenuTitle 0", "type txtSireNumber AN-77", "type txtSireName Angus", "tap btnSaveEvent");
                Assert.Contains("@_breeding_sire_id \"Angus - AN-77\"", _phone.Run("screen"));
                _phone.Run("tap btnSaveEvent");

                var breeding = LastEvent("7001");
                Assert.Equal("Breeding", (string)breeding["type"]);
                Assert.Equal("Angus", (string)breeding["sireName"]);
                Assert.Equal("Inseminated", (string)_phone.Server.Animal("7001")["status"]);
            }
            finally
            {
                // The farm's sire list as it was, for the other classes.
                var farm = _phone.Server.Snapshot();
                farm["sires"] = sires;
                _phone.Server.Restore(farm);
            }
        }

        [Fact]
        public void AutomaticNaturalBreedingWithoutASireSaves()
        {
            OpenEvent("7002", "EventType_AutomaticNaturalBreeding");

            _phone.Run("tap btnSaveEvent");

            Assert.Equal("AutomaticNaturalBreeding", (string)LastEvent("7002")["type"]);
        }

        [Fact]
        public void PregnancyChecksSaveEachResult()
        {
            // The insemination saved above is the one chosen.
            var breeding = (int)_phone.Server.Animal("7001")["events"].Last(e => (string)e["type"] == "Breeding")["eventId"];
            foreach (var (box, type) in new[] { ("Positive", "PositivePregnancyCheck"), ("Negative", "NegativePregnancyCheck"), ("Uncertain", "UncertainPregnancyCheck") })
            {
                // The starred "0 - " entry shows the first insemination chosen.
                Assert.Contains("* 0 - ", OpenEvent("7001", "EventType_PregnancyCheck"));
                _phone.Run("tap chk" + box + "Pregnancy", "tap btnSaveEvent");
                Assert.Equal(type, (string)LastEvent("7001")["type"]);
                // Each check must point at the saved insemination's eventId.
                Assert.Equal(breeding, (int)LastEvent("7001")["effectiveInsemination"]);
            }
            // After the three checks, the last of which is uncertain, the animal is Open.
            Assert.Equal("Open", (string)_phone.Server.Animal("7001")["status"]);
        }

        [Fact]
        public void DryOffSavesIntoTheChosenGroup()
        {
            OpenEvent("2203", "EventType_DryOff");

            _phone.Run("pick dryOffReasonSelect 1", "tap btnSaveEvent");

            Assert.Equal("DryOff", (string)LastEvent("2203")["type"]);
            Assert.Equal("Dry", (string)_phone.Server.Animal("2203")["status"]);
            // Dry-off reason 1 puts the animal into group 2.
            Assert.Equal(2, (int)_phone.Server.Animal("2203")["groupId"]);
        }

        [Fact]
        public void AbortionOpeningANewLactationSaves()
        {
            // With nth 1, the second abortion action opens, the one with a new lactation ticked.
            // Saving it makes the lactation number 1.
            Assert.Contains("@chkNewLactation checked", OpenEvent("7001", "EventType_Abortion", 1));

            _phone.Run("tap btnSaveEvent");

            Assert.Equal("AbortionNewLactation", (string)LastEvent("7001")["type"]);
            Assert.Equal(1, (int)_phone.Server.Animal("7001")["lactationNumber"]);
        }

        [Fact]
        public void ChangeGroupMovesTheAnimal()
        {
            // Save stays disabled until a group is picked.
            Assert.Contains("@btnSaveEvent enabled=false", OpenEvent("7002", "EventType_ChangeGroup"));

            _phone.Run("pick changeGroupSelect 4", "tap btnSaveEvent");

            Assert.Equal(4, (int)_phone.Server.Animal("7002")["groupId"]);
        }

        [Fact]
        public void CullingMovesTheAnimalToTheCulledList()
        {
            OpenEvent("7002", "EventType_Culling");

            _phone.Run("pick cullingReasonSelect 2", "tap btnSaveEvent");

            // Culling reason 2 is stored as Sold.
            Assert.Equal("Sold", (string)LastEvent("7002")["cullingReason"]["Value"]);
            Assert.True((bool)_phone.Server.Animal("7002")["isCulled"]);
        }
    
        [Fact]
        public void DoNotBreedWithoutAnEndSaves()
        {
            OpenEvent("7001", "EventType_DoNotBreed");

            _phone.Run("tap btnSaveEvent");

            Assert.Equal("DoNotBreed", (string)LastEvent("7001")["type"]);
        }

        [Fact]
        public void WeightSavesTheTypedValue()
        {
            Assert.Contains("@btnSaveEvent enabled=false", OpenEvent("7001", "EventType_Weight"));

            _phone.Run("type value_weight 212", "tap btnSaveEvent");

            // The typed weight is stored as weightValueLBS, 212 giving 212.0.
            Assert.Equal(212.0, (double)LastEvent("7001")["weightValueLBS"]);
        }

        [Fact]
        public void GeneralEventSavesItsDescription()
        {
            OpenEvent("7001", "EventType_General");

            // Of the farm's descriptions only Hoof trimming is offered for "Ho".
            var output = _phone.Run("type general_event_descrption Ho", "screen");
            // Vaccination is among the farm's descriptions but is not offered for "Ho".
            Assert.DoesNotContain("\"Vaccination\"", output);
            _phone.Run("tap general_event_descrption 0", "tap btnSaveEvent");

            Assert.Equal("Hoof trimming", (string)LastEvent("7001")["description"]["Value"]);
        }

        [Fact]
        public void UnsortUntilAPickedDateAndTimeSaves()
        {
            OpenEvent("7001", "EventType_Unsort");

            // The second date-time picker on the screen is the end.
            _phone.Run("tap txtDisplayDateView 1", "set 2030-01-20", "tap button1", "tap txtDisplayTimeView 1", "set 08:30", "tap button1", "tap btnSaveEvent");

            var unsort = LastEvent("7001");
            Assert.Equal("Unsort", (string)unsort["type"]);
            // The end is stored as Unix seconds and compared in local time: 2030-01-20 08:30 as
            // picked.
            Assert.Equal(new System.DateTime(2030, 1, 20, 8, 30, 0), System.DateTimeOffset.FromUnixTimeSeconds((long)unsort["expirationDate"]).LocalDateTime);
        }

        [Fact]
        public void WeaningMovesTheAnimalToThePickedGroup()
        {
            Assert.Contains("@btnSaveEvent enabled=false", OpenEvent("7001", "EventType_Weaning"));

            _phone.Run("pick weaning_combobox 4", "tap btnSaveEvent");

            Assert.Equal("Weaning", (string)LastEvent("7001")["type"]);
            Assert.Equal(4, (int)_phone.Server.Animal("7001")["groupId"]);
        }

        [Fact]
        public void WithTheFinishingBundleCastrationAndStartOfBackgroundingAndFinishingSave()
        {
            // Before the finishing licence, castration is not offered.
            Assert.DoesNotContain("EventType_Castration", NewEventActions("7001"));
            _phone.Server.SetLicence(new JObject { ["BizModeParameters"] = new JObject { ["FinishingApplicationBundle"] = "Finishing" } });
            try
            {
                foreach (var type in new[] { "Castration", "StartBackground", "StartFinishing" })
                {
                    OpenEvent("7001", "EventType_" + type);
                    _phone.Run("tap btnSaveEvent");
                    Assert.Equal(type, (string)LastEvent("7001")["type"]);
                }
            }
            finally
            {
                // Clearing BizModeParameters takes the finishing bundle away again.
                _phone.Server.SetLicence(new JObject { ["BizModeParameters"] = null });
                // The app signs in again at its next sync with the farm.
                _phone.Run("wait 12000");
            }
        }

        [Fact]
        public void FlexTagIsAssignedThenChangedByAnNfcReadThenRemoved()
        {
            // The scan takes the tag held to the phone: its text record's digits fill the field.
            AssignChangeAndRemoveTag("RenrevelTag", "renrevelTag", new[] { "type SelectTagAutoComplete 4455" }, "4455", "4466",
                "tap btnNfcScan", "nfc 4466", "screen");
        }

        [Fact]
        public void EidTagIsAssignedChangedAndRemoved()
        {
            // The farm's first free EID, picked from the suggestions once its first digits are typed.
            AssignChangeAndRemoveTag("RfIdTag", "rfidTag", new[] { "type assign_tag_number 98200", "tap assign_tag_number 0" }, "982000000004001", "982000000007011",
                "type change_tag_number 982000000007011", "screen");
        }

        // Assigns a tag of that kind with the assign commands, changes it to the new one with the change commands, removes it; the farm's animal follows.
        void AssignChangeAndRemoveTag(string kind, string field, string[] assign, string assigned, string changed, params string[] change)
        {
            OpenEvent("7001", "EventType_Assign" + kind);
            // The assign commands are followed by a save.
            _phone.Run(assign.Append("tap btnSaveEvent").ToArray());
            Assert.Equal(assigned, (string)_phone.Server.Animal("7001")[field]);

            OpenEvent("7001", "EventType_Change" + kind);
            // The change commands end with "screen", so their output must show the new tag.
            Assert.Contains("\"" + changed + "\"", _phone.Run(change));
            _phone.Run("tap btnSaveEvent");
            Assert.Equal(changed, (string)_phone.Server.Animal("7001")[field]);

            Assert.Contains("@txtAnimalTag \"" + changed + "\"", OpenEvent("7001", "EventType_Remove" + kind));
            _phone.Run("tap btnSaveEvent");
            Assert.Equal("Remove" + kind, (string)LastEvent("7001")["type"]);
            // After removal the farm keeps the field as a JSON null.
            Assert.Equal(JTokenType.Null, _phone.Server.Animal("7001")[field].Type);
        }

        [Fact]
        public void AnAnimalWithLactationsIsNotSavedWithItsCalvingDateLeftEmpty()
        {
            _phone.SignIn("anna", "meadow-7");
            _phone.Open("Menu_AnimalList");
            _phone.Run("tap FabButton", "type txtCowId 2002", "pick txtGropuComobox 3", "type txtLactation 2", "tap btnNext");

            // Stage 2's scan fills the Flex tag too; the calving date stays empty.
            var output = _phone.Run("tap btnAddTag", "tap btnNfcScan", "nfc 7799", "tap btnSave", "screen");

            Assert.Contains("@txtRenrevelTag \"7799\"", output);
            Assert.Contains("@btnSave is disabled", output);
            // A refused save leaves no animal 2002 on the farm.
            Assert.Null(_phone.Server.Animal("2002"));
        }

        [Fact]
        public void TheFirstEventOfAnAnimalWithNoEventsIsRecordedFromItsCard()
        {
            _phone.SignIn("anna", "meadow-7");
            _phone.KeepingTheFarm(() =>
            {
                // The app's search learns the new animal at its next sync with the farm.
                _phone.Server.AddOnFarm("animals", new JObject { ["animalName"] = "2005", ["sex"] = "Female", ["status"] = "Heifer", ["groupId"] = 3, ["isCulled"] = false }, "Search");
                _phone.Run("wait 12000");
                OpenEvent("2005", "EventType_Weight");

                var output = _phone.Run("type value_weight 180", "tap btnSaveEvent", "screen");

                // The weight must be the card's first and only event row.
                Assert.Matches("@event_list\\s+row 0\\s+LinearLayout @card_event_control\\s+LinearLayout\\s+LinearLayout\\s+TextView \"#?EventType_Weight\"", output);
                Assert.Equal(180.0, (double)LastEvent("2005")["weightValueLBS"]);
            });
        }

        [Fact]
        public void AViewOnlyUserGetsNoNewEventAction()
        {
            _phone.SignIn("guest", "view-only");

            var output = _phone.Run("menu additional_search_item", "type search_src_text 7001", "tap search_src_text 0", "screen");

            Assert.Contains("fragment CowEventView", output);
            // A view-only user still sees the events, but the card offers no action list.
            Assert.DoesNotContain("@btnActionList", output);
        }
    }
}
