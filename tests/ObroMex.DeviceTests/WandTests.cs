using System;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;
using Xunit;

namespace ObroMex.DeviceTests
{
    /// <summary>
    /// The wand: the paired tag reader connects, reads tags and the results report shows each read with its action.
    /// </summary>
    [Collection("phone")]
    public class WandTests
    {
        readonly PhoneFixture _phone;

        public WandTests(PhoneFixture phone)
        {
            _phone = phone;
        }

        [Fact]
        public async Task ScannedEidIsAssignedToTheAnimalChosenAndShowsInTheResults()
        {
            _phone.SignIn("tom", "barn-42");
            var output = _phone.Open("Menu_Wand");
            Assert.Contains("fragment WandActionSelectDialog", output);
            // The wand the phone is paired with is offered once under "switch device".
            Assert.Matches("menu @F1_WAND_More_Action_Menu_Switch_Device \"\"\\s+item 0 \"RS420 wand\"\\s+dialog", output);

            output = _phone.Run("tap wand_actions 2", "wand 982000000003001", "screen");

            Assert.Contains("fragment WandAssignEidTagDialog", output);
            Assert.Contains("TextView \"982000000003001\"", output);

            output = _phone.Run("type animal_searchbox 3001", "tap assign_button", "screen");

            Assert.Contains("@wand_results_count \"1/1\"", output);
            Assert.Matches("row 0\\s+TextView \"3001\"\\s+TextView \"982000000003001\"", output);
            // The farm keeps the tag's event; the test takes it away again.
            using var farm = new HttpClient { BaseAddress = new Uri(_phone.Server.BaseUrl) };
            farm.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Basic", Convert.ToBase64String(Encoding.UTF8.GetBytes("tom_demo17_IL01:barn-42")));
            farm.DefaultRequestHeaders.Add("FarmId", "demo17");
            var tagEvent = JObject.Parse(await farm.GetStringAsync("animals/6/events"))["result"].Single(e => (string)e["type"] == "NFC_REPLACE_RFID");
            Assert.True((await farm.DeleteAsync("animals/6/events/" + tagEvent["eventId"])).IsSuccessStatusCode);
        }

        [Fact]
        public void EidTheFarmDoesNotKnowIsReportedAsAnimalNotFound()
        {
            _phone.SignIn("tom", "barn-42");
            _phone.Open("Menu_Wand");

            var output = _phone.Run("tap wand_actions 0", "wand 982000000009999,7777", "screen");

            Assert.Contains("fragment WandResultItemDialog", output);
            Assert.Matches("TextView \"982000000009999\"\\s+TextView \"7777\"\\s+TextView \"#?WandError_AnimalNotFound\"", output);
            Assert.Contains("@wand_results_count \"0/1\"", output);
            _phone.Run("tap cancelIcon");
        }

        [Fact]
        public void AnAssignedEidIsFoundByTheNextReadAndShownOnTheCard()
        {
            _phone.SignIn("tom", "barn-42");
            _phone.KeepingTheFarm(() =>
            {
                _phone.Open("Menu_Wand");
                _phone.Run("tap wand_actions 2", "wand 982000000004444", "type animal_searchbox 3001", "tap assign_button");

                // Once the outbox has reported the tag, the EID-and-Flex read finds 3001 by it and pairs the Flex tag.
                var output = _phone.Run("wait 12000", "tap wand_action", "tap wand_actions 0", "wand 982000000004444,7001", "screen");

                Assert.Contains("@wand_results_count \"1/1\"", output);
                Assert.Equal("7001", (string)_phone.Server.Animal("3001")["renrevelTag"]);
                output = _phone.Run("tap cancelIcon", "menu additional_search_item", "type search_src_text 3001", "tap search_src_text 0", "tap tab_item_details", "screen");
                Assert.Matches("\"DetailsView_RfidTag\"\\s+TextView \"982000000004444\"", output);
                // Back on the wand's screen, its last result shows again.
                _phone.Run("back", "tap cancelIcon");
            });
        }
    }
}
