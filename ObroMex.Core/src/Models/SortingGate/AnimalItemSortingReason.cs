/*
 * Groups a reason text with the text color, icon name and tint used to display it.
 */
namespace ObroMex.Core.Models.SortingGate
{
    public class AnimalItemSortingReason
    {
        #region Properties

        public string Reason { get; set; }
        public string TextColor { get; set; }
        public string IconName { get; set; }
        public string TintColor { get; set; }

        #endregion
    }
}
