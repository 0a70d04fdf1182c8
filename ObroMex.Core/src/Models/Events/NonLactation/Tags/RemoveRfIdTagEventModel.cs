/*
 * RfId tag removal event showing only PreviousTag's number, which is null without PreviousTag; the
 * inherited Tag has no display entry.
 */
using ObroMex.Core.Infra.Attributes;
using ObroMex.Core.Models.Events.MetaData;

namespace ObroMex.Core.Models.Events.NonLactation.Tags
{
    public class RemoveRfIdTagEventModel : TagReplacementEventModel
    {
        [DispalyEvent("EventList_PreviousTag", IsDefault = true)]
        public string DisplayOldTagNumber => PreviousTag?.TagNumber;

        public TagModel PreviousTag { get; set; }
    }
}
