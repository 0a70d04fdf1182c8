/*
 * Holds an animal's name, sex and optional lactation status on top of BaseInfoModel, with both
 * enums read and written through StringEnumNotExistConverter.
 */
using ObroMex.Core.Converters;
using ObroMex.Core.Models.Base;
using ObroMex.Core.Models.Enums;
using Newtonsoft.Json;

namespace ObroMex.Core.Models.Cows
{
    public class AnimalInfoModel : BaseInfoModel
    {
        public string AnimalName { get; set; }

        [JsonConverter(typeof(StringEnumNotExistConverter))]
        public Sex Sex { get; set; }

        [JsonConverter(typeof(StringEnumNotExistConverter))]
        public LactationStatuses? Status { get; set; }
    }
}
