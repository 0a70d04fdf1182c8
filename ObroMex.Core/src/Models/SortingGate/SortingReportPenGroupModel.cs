/*
 * Groups animal items under a key, a name, an icon, a count and a tint. GroupCount is set
 * separately and is not derived from AnimalItems.
 */
using System.Collections.ObjectModel;

namespace ObroMex.Core.Models.SortingGate
{
    public class SortingReportPenGroupModel
    {
        public string GroupKey { get; set; }
        public string GroupName { get; set; }
        public string GroupIcon { get; set; }
        public int GroupCount { get; set; }
        public string TintColor { get; set; }
        public ObservableCollection<AnimalItem> AnimalItems { get; set; }
    }
}
