/*
 * Lists the actions for one report row. Each action has a type read through
 * StringEnumNotExistConverter and extra event details. The event start time is read from epoch
 * form by EpochDateTimeConverter.
 */
using ObroMex.Core.Models.Reports.Enums;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace ObroMex.Core.Models.Reports
{
    public class RowActionsModel
    {
        public int RowNumber { get; set; }

        public List<ReportActionType> Actions { get; set; }
    }

    public class ReportActionType
    {
        [JsonConverter(typeof(Converters.StringEnumNotExistConverter))]
        public ReportActionEnum Type { get; set; }

        public AdditionalInfo AdditionalInfo{ get; set; }

    }

    public class AdditionalInfo
    {
        public int EventId { get; set; }

        [JsonConverter(typeof(Helpers.EpochDateTimeConverter))]
        public DateTime EventStartDateTime { get; set; }
    }
}
