/*
 * Tag version update that derives from BaseEventModel directly, not from TagReplacementEventModel,
 * and displays new and old version strings.
 */
using ObroMex.Core.Infra.Attributes;

namespace ObroMex.Core.Models.Events.NonLactation.Tags
{
    public class UpdateTagEventModel : BaseEventModel
    {
        [DispalyEvent("EventList_NewVersion", IsDefault = true)]
        public string NewVersion { get; set; }

        [DispalyEvent("EventList_OldVersion")]
        public string OldVersion { get; set; }
    }
}
