/*
 * Change-group event holding the new group id and name plus the current group name; only the two
 * names carry DispalyEvent, and the new one is IsDefault.
 */
using ObroMex.Core.Infra;
using ObroMex.Core.Infra.Attributes;
using ObroMex.Core.Models.Enums;

namespace ObroMex.Core.Models.Events.NonLactation
{
    public class ChangeGroupEventModel : NonLactationEventModel
    {
        public int NewGroupId { get; set; }
        [DispalyEvent("EventList_NewGroup", IsDefault = true)]
        public string NewGroupName { get; set; }

        [DispalyEvent("EventList_OldGroup")]
        public string CurrentGroupName { get; set; }
    }
}
