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
            _phone.Run("menu additional_search_item", "type search_src_text " + animal, "tap search_src_text 0");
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
            Assert.Contains("* page 0\n              fragment CowEventView", output);

            output = _phone.Run("tap tab_item_details", "screen");

            Assert.Matches("TextView \"#?AnimalCard_Details\"", output);
            Assert.Contains("* page 2", output);
        }
    }
}
