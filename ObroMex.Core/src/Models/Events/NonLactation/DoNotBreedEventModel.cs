/*
 * Do-not-breed event with nullable expiration and end dates read through EpochDateTimeConverter,
 * an Active flag under the JSON name "active", and DisplayDate built from ExpirationDate.
 */
using ObroMex.Core.Converters;
using ObroMex.Core.Enums;
using ObroMex.Core.Helpers;
using ObroMex.Core.Infra;
using ObroMex.Core.Infra.Attributes;
using ObroMex.Core.IProviders;
using MvvmCross;
using Newtonsoft.Json;
using System;

namespace ObroMex.Core.Models.Events.NonLactation
{
    public class DoNotBreedEventModel : NonLactationEventModel
    {
        [JsonConverter(typeof(EpochDateTimeConverter))]
        public DateTime? ExpirationDate { get; set; }

        [JsonConverter(typeof(EpochDateTimeConverter))]
        public DateTime? EndDate { get; set; }

        [DispalyEvent("EventList_ExpirationDate", IsDefault = true)]
        public string DisplayDate
        {
            get
            {
                // This is null without an ExpirationDate; otherwise IDateTimeProvider is resolved
                // from the MvvmCross container on each read and formats the date with "d", and
                // EndDate plays no part.
                string date = null;
                if (ExpirationDate.HasValue)
                {
                    date = Mvx.IoCProvider.Resolve<IDateTimeProvider>().GetDateTimeFormatted(ExpirationDate.Value, "d");
                }
                return date;
            }
        }

        [JsonProperty(PropertyName = "active")]
        public bool Active { get; set; }
    }
}
