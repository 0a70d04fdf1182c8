/*
 * Male finishing animal to create, adding an optional castration date converted through
 * EpochDateTimeConverter.
 */
using ObroMex.Core.Converters;
using ObroMex.Core.Helpers;
using Newtonsoft.Json;
using System;

namespace ObroMex.Core.Models.Cows
{
    public class NewFinishingMaleModel : FinishingAnimalModel
    {
        [JsonConverter(typeof(EpochDateTimeConverter))]
        public DateTime? CastrationDate { get; set; }
    }
}
