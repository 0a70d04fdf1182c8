/*
 * Manual breeding event with a byte breeding number as the default display field and a flag for
 * breeding outside the window.
 */
using ObroMex.Core.Converters;
using ObroMex.Core.Infra.Attributes;
using ObroMex.Core.Models.Enums;
using Newtonsoft.Json;

namespace ObroMex.Core.Models.Events.Lactation
{
    public class BreedingEventModel : BaseBreedingEventModel
    {
        [DispalyEvent("EventList_BreedingNumber", IsDefault = true)]
        public byte BreedingNumber { get; set; }
        
        public bool IsOutOfBreedingWindow { get; set; }
        
        /// <summary>
        /// Optional comment enum, read through StringEnumNotExistConverter and displayed with
        /// TranslateKey "{0}".
        /// </summary>
        [DispalyEvent("EventList_BreedingComment", TranslateKey = "{0}")]
        [JsonConverter(typeof(StringEnumNotExistConverter))]
        public BreedingCommentType? BreedingComment { get; set; }
    }
}
