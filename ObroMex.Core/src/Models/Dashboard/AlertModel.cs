/*
 * Carries one dashboard alert: three enums (type, localization and entity type) read through
 * StringEnumNotExistConverter, a non-nullable alert time through EpochDateTimeConverter, and the
 * entity's number and optional id.
 */
using System;
using ObroMex.Core.Converters;
using ObroMex.Core.Helpers;
using ObroMex.Core.Models.Enums;
using Newtonsoft.Json;

namespace ObroMex.Core.Models.Dashboard
{
    public class AlertModel
    {
        [JsonConverter(typeof(StringEnumNotExistConverter))]
        public AlertTypes AlertType { get; set; }

        [JsonConverter(typeof(StringEnumNotExistConverter))]
        public AlertLocalization AlertLocalization { get; set; }

        [JsonConverter(typeof(StringEnumNotExistConverter))]
        public EntityTypes EntityType { get; set; }

        [JsonConverter(typeof(EpochDateTimeConverter))]
        public DateTime AlertDateTime { get; set; }

        public string EntityNumber { get; set; }
        public int? EntityId { get; set; }

    }
}
