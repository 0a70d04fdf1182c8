using Xunit;

namespace ObroMex.DeviceTests
{
    /// <summary>
    /// Working lists: a new list of animals and reports with their beeps, kept by the farm, worked through with the wand
    /// and deleted.
    /// </summary>
    [Collection("phone")]
    public class WorkingListTests
    {
        readonly PhoneFixture _phone;

        public WorkingListTests(PhoneFixture phone)
        {
            _phone = phone;
        }

        [Fact]
        public void NewListIsKeptWorkedThroughWithTheWandAndDeleted()
        {
            _phone.SignIn("tom", "barn-42");
            Assert.Contains("\"Check open cows\"", _phone.Open("Menu_WorkingList"));

            var output = _phone.Run("tap working_list_new", "type working_list_name Morning check",
                "tap working_list_add_animals", "type animal_searchbox 1047", "tap working_list_beeps 2", "tap working_list_dialog_save_button",
                "tap working_list_add_report", "pick working_list_report 1", "tap working_list_dialog_save_button", "screen");
            Assert.Matches("row 0\\s+TextView \"1047\"\\s+TextView \"3\"", output);
            Assert.Matches("row 1\\s+TextView \"Pregnant cows\"\\s+TextView \"1\"", output);

            _phone.Run("tap working_list_apply");
            // The app has no way back from the lists but Back; the user leaves it and starts it again.
            _phone.Restart();
            _phone.Open("Menu_Wand");

            output = _phone.Run("tap wand_actions 4", "wand 982000000001047", "screen");

            Assert.Contains("wand: shows \"In List\"\nwand: beep 400 200 3", output);
            Assert.Contains("fragment WandMiniCowCardDialog", output);
            Assert.Matches("TextView \"1047\"\\s+TextView \"High yield\"", output);

            _phone.Run("tap cancel_image");
            Assert.Matches("row 1\\s+TextView \"Morning check\"", _phone.Open("Menu_WorkingList"));

            Assert.Matches("TextView \"#?DeleteWorkingListHeader\"", _phone.Run("tap working_list_delete 1", "screen"));
            Assert.DoesNotContain("Morning check", _phone.Run("tap delete_dialog_yes_button", "screen"));
            _phone.Restart();
        }
    }
}
