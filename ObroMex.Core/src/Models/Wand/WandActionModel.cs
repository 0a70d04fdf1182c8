/*
 * Describes one wand action with its title, icon, optional action type and working-list link, and
 * derives hex colors from its selection and border flags.
 */
using ObroMex.Core.Enums;

namespace ObroMex.Core.Models.Wand
{
    public class WandActionModel
    {
        public string Title { get; set; }
        public string IconName { get; set; }
        public WandActionType? ActionType { get; set; }
        public bool SpecialBorder { get; set; }

        /// <summary>
        /// Recomputed on each read from IsSelected; the class raises no change notifications.
        /// </summary>
        public string ItemColor => IsSelected ? "#1999D6" : "#053040";
        public string BorderColor => SpecialBorder ? "#1999D6" : "#CBCCCE";
        public bool IsSelected { get; set; }

        public int WorkingListId { get; set; }
        public WorkingListBasedOn WorkingListBasedOn { get; set; }
    }
}
