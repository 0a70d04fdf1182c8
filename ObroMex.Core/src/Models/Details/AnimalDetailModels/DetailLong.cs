/*
 * Animal detail row whose "value" is a nullable DateTime converted by EpochDateTimeConverter, not
 * a plain number.
 */
using System;
using ObroMex.Core.Helpers;
using Newtonsoft.Json;

namespace ObroMex.Core.Models.Details.AnimalDetailModels
{
    public class DetailLong : AnimalDetailModel
    {
        [JsonProperty(PropertyName = "value")]
        [JsonConverter(typeof(EpochDateTimeConverter))]
        public DateTime? Value { get; set; }
    }
}
