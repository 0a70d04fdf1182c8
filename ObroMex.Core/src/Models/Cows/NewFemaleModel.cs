/*
 * Female animal to create. It adds a lactation number, mapped to the JSON name Lactation, and an
 * optional calving date in epoch form.
 */
using System;
using ObroMex.Core.Helpers;
using Newtonsoft.Json;

namespace ObroMex.Core.Models.Cows
{
    public class NewFemaleModel : AnimalModel
    {
        [JsonProperty("Lactation")]
        public int LactationNumber { get; set; }
        [JsonConverter(typeof(EpochDateTimeConverter))]
        public DateTime? CalvingDate { get; set; }
    }
}
