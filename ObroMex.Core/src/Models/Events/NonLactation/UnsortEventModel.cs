/*
 * Unsort event with nullable expiration and end dates read through EpochDateTimeConverter;
 * DisplayDate shows only the expiration date.
 */
using ObroMex.Core.Converters;
using ObroMex.Core.Enums;
using ObroMex.Core.Helpers;
using ObroMex.Core.Infra;
using ObroMex.Core.Infra.Attributes;
using ObroMex.Core.IProviders;
using MvvmCross;
using System;
using Newtonsoft.Json;

namespace ObroMex.Core.Models.Events.NonLactation
{
    public class UnsortEventModel : NonLactationEventModel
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
                // This stays null without an ExpirationDate; otherwise IDateTimeProvider is
                // resolved from the MvvmCross container on every read and formats the date with
                // "d".
                string date = null;
                if (ExpirationDate.HasValue)
                {
                    date = Mvx.IoCProvider.Resolve<IDateTimeProvider>()
                        .GetDateTimeFormatted(ExpirationDate.Value, "d");
                }
                return date;
            }
        }
    }
}
