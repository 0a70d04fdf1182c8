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
            var farm = _phone.Server.Snapshot();
            try
            {
                _phone.Open("Menu_AnimalList");

                var output = _phone.Run("tap FabButton", "type txtCowId 2001", "pick txtGropuComobox 3", "tap txtDisplayDate", "tap button1",
                    "type txtLactation 0", "tap btnNext", "tap btnAddTag", "type txtRenrevelTag 7788", "screen");

                Assert.Contains("* Heifers", output);
                Assert.Contains("@txtRenrevelTag \"7788\"", output);

                output = _phone.Run("tap btnSave", "wait 300", "screen");

                Assert.Contains("toast: General_DoneToast", output);
                Assert.Contains("fragment AnimalListView", output);
                var animal = _phone.Server.Animal("2001");
                Assert.Equal(3, (int)animal["groupId"]);
                Assert.Equal("7788", (string)animal["renrevelTag"]);
                // The search list, read when the search opens, follows the farm's outbox, which the app polls every 5 s
                // (first 10 s after signing in).
                Assert.Contains("@custom_search_item_name_text \"2001\"", _phone.Run("wait 12000", "menu additional_search_item", "type search_src_text 200", "screen"));
            }
            finally
            {
                _phone.Server.Restore(farm);
            }
        }
    }
}
