/*
 * Carries a working list's optional id, its name and its setting records.
 */
using System.Collections.Generic;

namespace ObroMex.Core.Models.WorkingList.ApiModels
{
    public class WorkingListApiModel
    {
        public int? Id { get; set; }
        public string WorkingListName { get; set; }
        public List<WorkingListSettingApiModel> Settings { get; set; }
    }
}
