/*
 * Abortion event metadata: calving ease choices, group lists for cows in a new or the same
 * lactation and for heifers, a type string for each lactation case, and a nullable
 * OpenNewLactation flag.
 */
namespace ObroMex.Core.Models.Events.MetaData
{
    using Enums;
    using global::System.Collections.Generic;
    using Models;

    public class AbortionEventMetadataModel : BaseMetadataModel
    {
        public List<SelectableItemModel> CalvingEases { get; set; }

        public List<GroupsMetaDataModel> CowsGroupsNewLactation { get; set; }

        public List<GroupsMetaDataModel> CowsGroupsSameLactation { get; set; }

        public List<GroupsMetaDataModel> HeifersGroups { get; set; }

        public string AbortionSameLactationType { get; set; }

        public string AbortionNewLactationType { get; set; }

        public bool? OpenNewLactation { get; set; }


    }
}
