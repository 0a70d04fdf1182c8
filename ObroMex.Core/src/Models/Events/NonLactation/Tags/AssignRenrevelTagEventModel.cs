/*
 * AssignRenrevelTag event displaying the inherited Tag's number, which is null when Tag is unset.
 */
using ObroMex.Core.Infra.Attributes;

namespace ObroMex.Core.Models.Events.NonLactation.Tags
{
    public class AssignRenrevelTagEventModel : TagReplacementEventModel
    {
        [DispalyEvent("EventList_NewTag", IsDefault = true)]
        public string DisplayTagNumber => Tag?.TagNumber;
    }
}
