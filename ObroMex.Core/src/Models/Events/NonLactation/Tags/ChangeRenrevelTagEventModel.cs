/*
 * Tag change event holding the new Tag and PreviousTag; the new number is the IsDefault display
 * and the previous number a secondary one, each null when its tag is missing.
 */
using ObroMex.Core.Infra.Attributes;
using ObroMex.Core.Models.Events.MetaData;

namespace ObroMex.Core.Models.Events.NonLactation.Tags
{
    public class ChangeRenrevelTagEventModel : TagReplacementEventModel
    {
        [DispalyEvent("EventList_NewTag", IsDefault = true)]
        public string DisplayTagNumber => Tag?.TagNumber;

        [DispalyEvent("EventList_PreviousTag")]
        public string DisplayOldTagNumber => PreviousTag?.TagNumber;

        public TagModel PreviousTag { get; set; }
    }
}
