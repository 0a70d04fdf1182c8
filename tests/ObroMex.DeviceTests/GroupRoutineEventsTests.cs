using Newtonsoft.Json.Linq;
using Xunit;

namespace ObroMex.DeviceTests
{
    /// <summary>
    /// Group routine events, a setting of a SolutionAdvice farm with the Premium bundle: create, edit, delete.
    /// </summary>
    [Collection("phone")]
    public class GroupRoutineEventsTests
    {
        readonly PhoneFixture _phone;

        public GroupRoutineEventsTests(PhoneFixture phone)
        {
            _phone = phone;
        }

        [Fact]
        public void RoutineEventIsCreatedForAGroupEditedAndDeleted()
        {
            // Routine events need a SolutionAdvice farm with the Premium bundle; signing out and
            // in again makes the app read the new licence.
            _phone.Server.SetLicence(new JObject { ["farmMode"] = "SolutionAdvice", ["BizModeParameters"] = new JObject { ["ApplicationBundle"] = "Premium" } });
            try
            {
                _phone.SignOut();
                _phone.SignIn("anna", "meadow-7");
                _phone.Open("Menu_Settings");
                var output = _phone.Run("tap settingsItemsList 2", "tap btnNewRoutineEvent", "pick spnRoutineEventType 1", "tap txtDisplayTimeView", "button OK",
                    "type routineEventGroups Hi", "tap routineEventGroups 0", "tap btnRoutineEventApply", "screen");

                // "#?" accepts the enum key with or without a leading '#'; the time after it
                // depends on the clock.
                Assert.Matches("row 0\\s+TextView \"#?Enums_GroupRoutineEventType_Milking [^\"]*\"\\s+TextView \"High yield\"", output);

                output = _phone.Run("tap routineEventsList 0", "pick spnRoutineEventType 3", "tap btnRoutineEventApply", "screen");

                Assert.Matches("row 0\\s+TextView \"#?Enums_GroupRoutineEventType_Cooling [^\"]*\"", output);

                output = _phone.Run("tap routineEventsList 0", "tap btnRoutineEventDelete", "tap delete_dialog_yes_button", "screen");

                Assert.Contains("fragment GroupRoutineEventsListView", output);
                Assert.DoesNotContain("Cooling", output);
            }
            finally
            {
                // The default Dairy licence without a bundle is restored, and the app signs out so
                // the next test signs in under it.
                _phone.Server.SetLicence(new JObject { ["farmMode"] = "Dairy", ["BizModeParameters"] = new JObject { ["ApplicationBundle"] = "None" } });
                _phone.SignOut();
            }
        }
    }
}
