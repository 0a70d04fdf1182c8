/*
 * Finishing group metadata that adds a list of localized branch names.
 */
using System.Collections.Generic;
using ObroMex.Core.Models.Reports;

namespace ObroMex.Core.Models.Group.Finishing
{
    public class GroupsDetailsFinishingModel : BaseGroupsDetailsModel
    {
        public List<DynamicLocalizationModel> Branches { get; set; }
    }
}
