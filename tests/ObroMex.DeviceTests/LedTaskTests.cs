using MvvmCross;
using ObroMex.Core.IProviders;
using Xunit;

namespace ObroMex.DeviceTests
{
    /// <summary>
    /// Scheduled LED tasks (the LED working lists): a task by report is applied, switched off and removed; a task by
    /// animals needs its animals; a farmer gets no LED tasks.
    /// </summary>
    [Collection("phone")]
    public class LedTaskTests
    {
        readonly PhoneFixture _phone;

        public LedTaskTests(PhoneFixture phone)
        {
            _phone = phone;
        }

        [Fact]
        public void TaskByReportIsAppliedSwitchedOffAndRemoved()
        {
            _phone.SignIn("anna", "meadow-7");
            _phone.Open("Menu_WorkingList");
            var output = _phone.Run("tap btnLedTaskAddFirst", "pick spnLedTaskReport 1", "type txtLedTaskGroupSearch Hi", "tap txtLedTaskGroupSearch 0",
                "tap ledTaskWeekDays 1", "tap txtDisplayTimeView", "set 08:30", "tap button1", "tap rbLedTaskBlinkFast", "pick durationSlider 60", "screen");
            Assert.Contains("@chkLedTaskQuickFilter \"Report_QuickFilter_NewCases\" checked", output);
            Assert.Contains("@txtLedTaskGroup \"High yield\"", output);

            output = _phone.Run("tap ledTaskApply", "screen");

            Assert.Contains("fragment MainWorkingListView", output);
            Assert.Contains("@txtLedTaskName \"Report_QuickFilter_NewCases\"", output);
            Assert.Contains("@txtLedTaskHours \"08:30-09:30\"", output);
            Assert.Contains("@txtLedTaskDays \"DayOfWeek_Short_Day2\"", output);
            Assert.Contains("@txtLedTaskCollection \"High yield\"", output);
            Assert.Contains("@chkLedTaskEnabled checked", output);

            // Switched off, the task stays off when the list is read again.
            _phone.Run("tap chkLedTaskEnabled");
            OpenSideMenu();
            output = _phone.Open("Menu_WorkingList");
            Assert.Contains("CheckBox @chkLedTaskEnabled\n", output);

            output = _phone.Run("tap ledTasksList 0", "tap btnLedTaskRemove", "tap delete_dialog_yes_button", "screen");

            Assert.Contains("fragment MainWorkingListView", output);
            Assert.DoesNotContain("@txtLedTaskName", output);
            Assert.Contains("@btnLedTaskAddFirst", output);
            OpenSideMenu();
        }

        [Fact]
        public void TaskByAnimalsWithoutAnimalsCannotBeApplied()
        {
            _phone.SignIn("anna", "meadow-7");
            _phone.Open("Menu_WorkingList");
            var output = _phone.Run("tap btnLedTaskAddFirst", "pick spnLedTaskType 1", "tap txtDisplayDateView", "set 2026-12-20", "tap button1",
                "tap txtDisplayTimeView", "set 06:00", "tap button1", "screen");
            Assert.Contains("@txtDisplayTime \"06:00\"", output);

            Assert.Equal("no view @ledTaskApply on screen", _phone.Run("tap ledTaskApply").Trim());

            output = _phone.Run("type txtLedTaskAnimalSearch 10", "tap txtLedTaskAnimalSearch 0", "screen");
            Assert.Contains("@txtLedTaskAnimal \"1021\"", output);
            Assert.Contains("@ledTaskApply", output);
            // Closed unapplied: nothing reached the farm.
            output = _phone.Run("tap ledTaskClose", "screen");
            Assert.Contains("@btnLedTaskAddFirst", output);
            OpenSideMenu();
        }

        // The working list hides the toolbar and locks the side menu, so the app offers no way on from it but Back,
        // which leaves the app: the test opens the side menu as the app's own provider does.
        void OpenSideMenu()
        {
            _phone.Phone.Ui.Post(_ => Mvx.IoCProvider.Resolve<IApplicationProvider>().ToggleSideBarMenu(), null);
            _phone.Run("wait 100");
        }

        [Fact]
        public void FarmerGetsNoLedTasks()
        {
            _phone.SignIn("tom", "barn-42");
            // The working lists have the reader's page only.
            var output = _phone.Open("Menu_WorkingList");

            Assert.Contains("fragment MainWorkingListView", output);
            Assert.DoesNotContain("@btnLedTaskAddFirst", output);
            Assert.DoesNotContain("@ledTasksList", output);
            OpenSideMenu();
        }
    }
}
