using ObroMex.Core.Converters;
using ObroMex.Core.Infra.Attributes;
using ObroMex.Core.Models.Enums;
using Newtonsoft.Json;
using System;

namespace ObroMex.Core.Models.Events.System
{
    /// <summary>
    /// A distress alert; Duration is in minutes and DurationText shows it for the event list.
    /// </summary>
    public class DistressEventModel : SystemEventModel
    {
        [DispalyEvent("EventList_DistressType", IsDefault = true)]
        public DistressAlertType AlertType { get; set; }
        public int Duration { get; set; }

        [DispalyEvent("EventList_AlertDuration")]
        public string DurationText { get; set; }

        [DispalyEvent("EventList_DaysInPregnancy")]
        public int? DaysInPregnancy { get; set; }
        /// <summary>
        /// 90 minutes becomes "01:30"; zero or negative leaves the text empty. The hours part does
        /// not wrap at 24, so 1500 minutes shows as "25:00".
        /// </summary>
        public void SetDisplayTexts()
        {
            if (Duration > 0)
            {
                var durationTime = TimeSpan.FromMinutes(Duration);
                DurationText = ((long)durationTime.TotalHours).ToString("00") + durationTime.ToString(@"\:mm");
            }
            else
            {
                DurationText = "";
            }
        }
    }
}
