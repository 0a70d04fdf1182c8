using System.Linq;
using System.Net.Http;
using System.Text.RegularExpressions;
using Newtonsoft.Json.Linq;
using Xunit;

namespace ObroMex.DeviceTests
{
    /// <summary>
    /// Sorting gate: the sorting report of the current and a past shift, the scheduler, sorting tasks and sorting one animal.
    /// </summary>
    [Collection("phone")]
    public class ScheduledSortingTests
    {
        readonly PhoneFixture _phone;

        public ScheduledSortingTests(PhoneFixture phone)
        {
            _phone = phone;
        }

        [Fact]
        public void SortingReportShowsTheShiftsAnimalsByPenAndOpensAnAnimalsCard()
        {
            _phone.SignIn("anna", "meadow-7");

            // The farm's hoof-trimming task sorts the dry cows into the treatment pen every shift.
            var output = _phone.Open("Menu_SortingReport");
            Assert.Contains("@sortingPenHeader \"SortingPen Treatment pen\"", output);
            Assert.Contains("@sortingGroupName \"Hoof trimming\"", output);
            // The cow card's quick sort may have added its animal to the shift.
            Assert.Matches("@sortedFromPlanned \"0/[12]\"", output);

            // Switches the view to groups, where the dry cows the task sorts are named.
            output = _phone.Run("tap viewByButton", "pick viewBySpinner 1", "screen");
            Assert.Contains("@sortingGroupName \"Dry cows\"", output);

            // A past shift from the shift history: its animals are sorted.
            output = _phone.Run("menu menu_more_actions 1", "screen");
            // In the past shift, its one planned animal is sorted.
            Assert.Contains("@sortedFromPlanned \"1/1\"", output);

            output = _phone.Run("tap sortingAnimalId", "screen");
            Assert.Contains("@animalDialogHeader \"1102 (Sorted)\"", output);

            output = _phone.Run("tap animalDialogCardButton", "screen");
            Assert.Contains("fragment CowCardView", output);
            Assert.Contains("@toolbar_title \"1102\"", output);
        }

        [Fact]
        public void SortingReportShowsATaskChangedOnTheFarmAfterAPull()
        {
            _phone.SignIn("anna", "meadow-7");
            _phone.KeepingTheFarm(() =>
            {
                Assert.Contains("@sortingGroupName \"Hoof trimming\"", _phone.Open("Menu_SortingReport"));
                // Renames the farm's task 1. The new name appears only after the pull.
                _phone.Farm(HttpMethod.Put, "v2/sorting/task/1", "{\"comment\":\"Hoof care\"}");

                Assert.Contains("@sortingGroupName \"Hoof care\"", _phone.Run("refresh pensGroupsListView", "screen"));
            });
        }

        // The shift dialog of next week's second shift on its second day, a cell that is never in the past.
        string OpenNextWeeksCell()
        {
            _phone.Open("Menu_SortingScheduler");
            return _phone.Run("swipe SfSchedule left", "tap ScheduleCell 8", "screen");
        }

        [Fact]
        public void NewGroupsTaskIsInTheSchedulerAfterARestartAndIsEditedAndDeleted()
        {
            _phone.SignIn("anna", "meadow-7");
            _phone.KeepingTheFarm(() =>
            {
                var output = _phone.Open("Menu_SortingScheduler");
                // Keeps the first cell's text as the shown week's label. Swiping left must drop
                // it, and swiping right must bring it back.
                var week = Regex.Match(output, "ScheduleCell\\s+TextView \"([^\"]+)\"").Groups[1].Value;
                output = _phone.Run("swipe SfSchedule left", "screen");
                Assert.DoesNotContain(week, output);
                Assert.Contains(week, _phone.Run("swipe SfSchedule right", "screen"));

                // Cell 8 is the cell OpenNextWeeksCell opens, so it is never in the past.
                output = _phone.Run("swipe SfSchedule left", "tap ScheduleCell 8", "screen");
                Assert.Contains("@shiftDialogTitle \"Evening\"", output);
                Assert.Contains("@shiftTaskName \"Hoof trimming\"", output);
                // The comment "Lame cows" becomes the task's name. The group search "Hi" picks its
                // first match, High yield.
                _phone.Run("tap shiftDialogNewTask", "pick sortingTaskType 2", "pick sortingTaskPen 1", "type sortingCommentTxt Lame cows",
                    "type sortingTaskGroupSearch Hi", "tap sortingTaskGroupSearch 0", "tap sortingTaskSave");

                // The user leaves the app and starts it again.
                _phone.Restart();
                output = OpenNextWeeksCell();
                // Each \S+ skips the element prefix between fields. The number in brackets is the
                // group's animal count.
                Assert.Matches("@shiftTaskName \"Lame cows\"\\s+\\S+ @shiftTaskSubtitle \"\\S+\"\\s+\\S+ @shiftTaskAnimals \"High yield\\(1\\)\"", output);

                // Its group changed and repeated every week on that day.
                output = _phone.Run("tap shiftDialogTasks 1", "tap sortingTaskGroupRemove", "type sortingTaskGroupSearch Dr", "tap sortingTaskGroupSearch 0",
                    "tap repeatesEveryCheckBox", "tap sortingTaskDaysOfWeek 1", "tap sortingTaskSave", "swipe SfSchedule left", "tap ScheduleCell 8", "screen");
                Assert.Matches("@shiftTaskName \"Lame cows\"\\s+\\S+ @shiftTaskSubtitle \"\\S+\"\\s+\\S+ @shiftTaskAnimals \"Dry cows\\(2\\)\"", output);

                _phone.Run("tap shiftDialogTasks 1", "tap sortingTaskDelete");
                // The deleted task is gone from the cell and from the farm's stored tasks, so the
                // delete reached the server.
                Assert.DoesNotContain("Lame cows", _phone.Run("tap ScheduleCell 8", "screen"));
                Assert.DoesNotContain("Lame cows", _phone.Server.Snapshot()["sorting"]["tasks"].ToString());
            });
        }

        [Fact]
        public void AnimalsTaskWithNoPenIsNotSentAndWithAPenIsSaved()
        {
            _phone.SignIn("anna", "meadow-7");
            _phone.KeepingTheFarm(() =>
            {
                OpenNextWeeksCell();
                var output = _phone.Run("tap shiftDialogNewTask", "pick sortingTaskType 1", "type sortingCommentTxt Vet check",
                    "type sortingTaskAnimalSearch 110", "tap sortingTaskAnimalSearch 0", "tap sortingTaskSave", "screen");
                // With no pen chosen, Save stays disabled, the form stays open and no task reaches
                // the farm.
                Assert.Contains("@sortingTaskSave is disabled", output);
                Assert.Contains("fragment NewSortingTaskView", output);
                Assert.DoesNotContain("Vet check", _phone.Server.Snapshot()["sorting"]["tasks"].ToString());

                // Picking pen 2 enables Save. The task then lists its one animal, 1102, found by
                // searching "110".
                output = _phone.Run("pick sortingTaskPen 2", "tap sortingTaskSave", "tap ScheduleCell 8", "screen");
                Assert.Matches("@shiftTaskName \"Vet check\"\\s+\\S+ @shiftTaskSubtitle \"\\S+\"\\s+\\S+ @shiftTaskAnimals \"1102\"", output);
                Assert.Contains("fragment AnimalsSortingTaskView", _phone.Run("tap shiftDialogTasks 1", "screen"));
            });
        }

        [Fact]
        public void SortAnimalFromTheCowCardMakesATaskForThatAnimal()
        {
            _phone.SignIn("guest", "view-only");
            // The guest gets Settings in the menu but no sorting screens.
            var menu = _phone.Run("menu home", "screen");
            Assert.Contains("\"Menu_Settings\"", menu);
            Assert.DoesNotContain("Menu_Sorting", menu);

            _phone.SignIn("anna", "meadow-7");
            _phone.KeepingTheFarm(() =>
            {
                // The sort date is two days from today, so the chosen shift is in the future. The
                // half-second wait lets the cow card load before its menu is opened.
                _phone.Run("menu additional_search_item", "type search_src_text 1047", "tap search_src_text 0", "wait 500", "menu actionMore 1",
                    "tap txtDisplayDateView", "set " + System.DateTime.Today.AddDays(2).ToString("yyyy-MM-dd"), "tap button1");
                var output = _phone.Run("pick sortAnimalShift 2", "pick sortAnimalPen 1", "type sortAnimalComment Lame", "tap sortAnimalSave");
                Assert.Matches("toast: #?General_DoneToast", output);

                // Single fails if no task, or more than one, carries the comment "Lame". The task
                // must hold exactly the one animal.
                var task = _phone.Server.Snapshot()["sorting"]["tasks"].OfType<JObject>().Single(t => (string)t["comment"] == "Lame");
                Assert.Equal("1047", (string)task["animals"].Single());
            });
        }
    }
}
