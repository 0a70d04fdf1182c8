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

        // Opens the animal's card from the toolbar search and chooses that event from its new-event action.
        string OpenEvent(string animal, string eventKey)
        {
            _phone.SignIn("anna", "meadow-7");
            _phone.Run("menu additional_search_item", "type search_src_text " + animal, "tap search_src_text 0", "tap btnActionList");
            var screen = _phone.Run("screen");
            var rows = Regex.Matches(screen, "row (\\d+)\\n\\s+TextView @txtEventActionName \"#?" + eventKey + "\"");
            Assert.True(rows.Count == 1, "no new-event action " + eventKey + " in\n" + screen);
            return _phone.Run("tap eventActionList " + rows[0].Groups[1].Value, "screen");
        }

        JObject LastEvent(string animal) => (JObject)_phone.Server.Animal(animal)["events"].Last();

        [Fact]
        public void CalvingWithANewbornSavesAndTheCalfBecomesAnAnimal()
        {
            Assert.Contains("fragment CalvingActionView", OpenEvent("1021", "EventType_Calving"));

            var output = _phone.Run("tap new_born_add_btn", "type txtNewbornId 7001", "tap btnSaveEvent", "tap btnSaveEvent", "screen");

            Assert.Contains("fragment CowCardView", output);
            Assert.Equal("Calving", (string)LastEvent("1021")["type"]);
            Assert.Equal("Fresh", (string)_phone.Server.Animal("1021")["status"]);
            Assert.Equal("Heifer", (string)_phone.Server.Animal("7001")["status"]);
        }
    }
}
