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
            Assert.Contains("@sortedFromPlanned \"0/1\"", output);

            output = _phone.Run("tap viewByButton", "pick viewBySpinner 1", "screen");
            Assert.Contains("@sortingGroupName \"Dry cows\"", output);

            // A past shift from the shift history: its animals are sorted.
            output = _phone.Run("menu menu_more_actions 1", "screen");
            Assert.Contains("@sortedFromPlanned \"1/1\"", output);

            output = _phone.Run("tap sortingAnimalId", "screen");
            Assert.Contains("@animalDialogHeader \"1102 (Sorted)\"", output);

            output = _phone.Run("tap animalDialogCardButton", "screen");
            Assert.Contains("fragment CowCardView", output);
            Assert.Contains("@toolbar_title \"1102\"", output);
        }
    }
}
