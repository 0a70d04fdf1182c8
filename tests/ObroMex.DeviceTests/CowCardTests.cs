using Xunit;

namespace ObroMex.DeviceTests
{
    /// <summary>
    /// The cow card: its header and tabs, details and their edits, events, charts and quick sort.
    /// </summary>
    [Collection("phone")]
    public class CowCardTests
    {
        readonly PhoneFixture _phone;

        public CowCardTests(PhoneFixture phone)
        {
            _phone = phone;
        }

        // Opens the card of that animal from the toolbar search.
        string OpenCard(string animal)
        {
            // The half-second wait lets the card load before its screen is read.
            _phone.Run("menu additional_search_item", "type search_src_text " + animal, "tap search_src_text 0", "wait 500");
            return _phone.Run("screen");
        }

        [Fact]
        public void HeaderShowsTheAnimalsGroupAndStatusAndTheTabsSwitchPages()
        {
            _phone.SignIn("anna", "meadow-7");

            var output = OpenCard("1047");

            Assert.Contains("@toolbar_title \"1047\"", output);
            Assert.Contains("TextView \"High yield\"", output);
            Assert.Contains("TextView \"Inseminated\"", output);
            // A card opens on page 0, its events.
            Assert.Matches("\\* page 0\\s+fragment CowEventView", output);

            output = _phone.Run("tap tab_item_details", "screen");

            // The pattern accepts the key with or without a leading '#'.
            Assert.Matches("TextView @txtCardToolbarLeft \"#?AnimalCard_Details\"", output);
            Assert.Contains("* page 2", output);
        }
    
        [Fact]
        public void AnEventIsStoppedAndADeletedEventStaysGone()
        {
            _phone.SignIn("anna", "meadow-7");
            // Cow 1102 starts with a do-not-breed event, which this test deletes for good.
            Assert.Contains("EventType_DoNotBreed", OpenCard("1102"));

            // The do-not-breed event is stopped: after the reload it offers no stop.
            var output = _phone.Run("tap card_event_control", "tap btnEventStop", "tap card_event_control", "screen");
            Assert.Contains("EventType_DoNotBreed", output);
            Assert.DoesNotContain("@btnEventStop", output);

            output = _phone.Run("tap btnEventDelete", "screen");
            Assert.Contains("DeleteEventDialog_Message", output);
            _phone.Run("tap yes_no_dialog_yes_button");

            // Still gone when the card is opened again.
            output = OpenCard("1102");
            Assert.DoesNotContain("EventType_DoNotBreed", output);
            // Only the do-not-breed event is deleted; the dry-off stays.
            Assert.Contains("EventType_DryOff", output);
        }

        [Fact]
        public void ABreedingEventsEditOpensItsScreenWithTheEventsDateAndSire()
        {
            _phone.SignIn("anna", "meadow-7");
            OpenCard("1047");

            var output = _phone.Run("tap tab_item_events", "tap card_event_control 0", "tap btnEventEdit", "screen");

            Assert.Contains("fragment BreedingActionView", output);
            // When a breeding event is edited, its date cannot be changed.
            Assert.Matches("@_breeding_date enabled=false[\\s\\S]+@txtDisplayDate \"12/22/2024\"", output);
            Assert.Contains("@_breeding_sire_id \"Blackstone - HO-551\"", output);
            _phone.Run("back");
        }
    
        [Fact]
        public void SwipingTheCardMovesThroughTheAnimalsOfTheList()
        {
            _phone.SignIn("anna", "meadow-7");
            _phone.Open("Menu_AnimalList");

            // The card of the list's first animal, then the next one and back.
            var first = Header(_phone.Run("tap reports_list_content_recycler_view 0", "screen"));
            // Header gives an empty string when the toolbar pattern does not match, so NotEmpty
            // proves a header was read.
            Assert.NotEmpty(first);

            var next = Header(_phone.Run("swipe card_toolbar left", "screen"));
            Assert.NotEmpty(next);
            Assert.NotEqual(first, next);

            Assert.Equal(first, Header(_phone.Run("swipe card_toolbar right", "screen")));
        }

        /// <summary>
        /// Group 1 captures the first TextView's text after the card toolbar.
        /// </summary>
        static string Header(string screen) => System.Text.RegularExpressions.Regex.Match(screen, "@card_toolbar\\s+TextView \"([^\"]*)\"").Groups[1].Value;

        [Fact]
        public void QuickSortSendsTheAnimalToTheSortingGate()
        {
            _phone.SignIn("anna", "meadow-7");
            OpenCard("1047");

            Assert.Matches("toast: #?General_DoneToast", _phone.Run("menu actionMore 0"));
        }
    
        [Fact]
        public void AnEditedNumberIsSavedAndAnEmptyNumberIsRefused()
        {
            _phone.SignIn("anna", "meadow-7");
            OpenCard("1102");

            // The first details row is the number. Swiping it left opens its editor.
            _phone.Run("tap tab_item_details", "swipe detailsRow left", "type txtDetailsSearch 1102B", "tap btnSaveDetails");
            // The farm's details, read again.
            var output = _phone.Run("tap tab_item_events", "tap tab_item_details", "screen");
            Assert.Contains("@toolbar_title \"1102B\"", output);
            Assert.Matches("DetailsView_AnimalName\"\\s+TextView \"1102B\"", output);

            // The farm refuses an empty number: the card says so about that detail and keeps the number.
            output = _phone.Run("swipe detailsRow left", "type txtDetailsSearch ", "tap btnSaveDetails", "wait 500", "screen");
            Assert.Matches("@error_dialog_title \"#?DetailsView_AnimalName\"", output);
            output = _phone.Run("tap error_dialog_ok_button", "tap tab_item_events", "tap tab_item_details", "screen");
            Assert.Matches("DetailsView_AnimalName\"\\s+TextView \"1102B\"", output);

            // This test runs outside KeepingTheFarm, so it sets the number back to 1102 for the
            // other tests.
            _phone.Run("swipe detailsRow left", "type txtDetailsSearch 1102", "tap btnSaveDetails");
        }

        [Fact]
        public void NumberDateAndListEditsAreSavedAndCancelRestoresTheValue()
        {
            // Taken once signed in: the farm keeps the user's accepted licence terms.
            _phone.SignIn("anna", "meadow-7");
            _phone.KeepingTheFarm(() =>
            {
                OpenCard("1102");

                // Rows: number, tag, group, lactation number, birth date.
                var output = _phone.Run("tap tab_item_details", "swipe detailsRow 3 left", "type txtDetailsEdit 5", "tap btnSaveDetails",
                    "swipe detailsRow 3 left", "type txtDetailsEdit 9", "screen");
                Assert.Matches("DetailsView_LactationNumber\"\\s+TextView \"9\"", output);
                // Closing the editor drops the unsaved 9 and shows the saved 5 again.
                output = _phone.Run("tap btnCloseLayout", "screen");
                Assert.Matches("DetailsView_LactationNumber\"\\s+TextView \"5\"", output);

                // The picked date 2018-02-05 is shown as month/day/year, 2/5/2018.
                _phone.Run("swipe detailsRow 4 left", "tap txtDisplayDateView", "set 2018-02-05", "tap button1", "tap btnSaveDetails");
                _phone.Run("swipe detailsRow 2 left", "pick spinnerDetailsEdit 2", "tap btnSaveDetails");

                // The farm's details, read again.
                output = _phone.Run("tap tab_item_events", "tap tab_item_details", "screen");
                Assert.Matches("DetailsView_LactationNumber\"\\s+TextView \"5\"", output);
                Assert.Matches("DetailsView_BirthDate\"\\s+TextView \"2/5/2018\"", output);
                Assert.Matches("DetailsView_Group\"\\s+TextView \"Heifers\"", output);
            });
        }

        [Fact]
        public void AnEditedDetailAndADeletedEventAreStillSoAfterTheAppIsStartedAgain()
        {
            // Taken once signed in: the farm keeps the user's accepted licence terms.
            _phone.SignIn("anna", "meadow-7");
            _phone.KeepingTheFarm(() =>
            {
                // The dry-off is the older of the card's events (the do-not-breed one may be gone already).
                var card = OpenCard("1102");
                Assert.Contains("EventType_DryOff", card);
                // If the do-not-breed event is still listed, the dry-off is row 1; otherwise it is
                // row 0.
                var dryOff = card.Contains("EventType_DoNotBreed") ? 1 : 0;
                _phone.Run("tap card_event_control " + dryOff, "tap btnEventDelete", "tap yes_no_dialog_yes_button",
                    "tap tab_item_details", "swipe detailsRow 3 left", "type txtDetailsEdit 6", "tap btnSaveDetails");

                // The restart proves the delete and the edit were kept by the farm, not only on
                // screen.
                _phone.Restart();

                Assert.DoesNotContain("EventType_DryOff", OpenCard("1102"));
                Assert.Matches("DetailsView_LactationNumber\"\\s+TextView \"6\"", _phone.Run("tap tab_item_details", "screen"));
            });
        }
    }
}
