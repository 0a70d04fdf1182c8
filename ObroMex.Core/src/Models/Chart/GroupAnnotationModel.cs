/*
 * Builds a group chart annotation from a routine event type and time. It either translates the
 * event name or takes a supplied tooltip as the name, then formats the date and picks the icon.
 */
using ObroMex.Core.Converters;
using ObroMex.Core.Helpers;
using ObroMex.Core.Models.Chart.Enums;
using ObroMex.Core.Models.Enums;
using System;

namespace ObroMex.Core.Models.Chart
{
    public class GroupAnnotationModel : AnnotationModel
    {
        #region Properties

        public GroupRoutineEventType EventNameEnum { get; set; }

        #endregion Properties

        #region Constructor

        public GroupAnnotationModel()
        {
        }
        
        /// <summary>
        /// Unlike the cow annotation, X is kept as given, with no local-time conversion. The
        /// translation key has the form Enums_GroupRoutineEventType_ followed by the enum value
        /// name.
        /// </summary>
        public GroupAnnotationModel(GroupRoutineEventType eventName, DateTime x)
        {
            EventNameEnum = eventName;

            X = x;
            var eventNameType = "Enums_" + typeof(GroupRoutineEventType).Name + "_" + eventName.ToString();
            EventName = TextSourceValueConverter.Instance.GetTranslation(eventNameType);
            SetDate(x);
            SetIcon(eventName);
        }

        /// <summary>
        /// The tooltip is used verbatim as EventName, so no translation lookup happens.
        /// </summary>
        public GroupAnnotationModel(GroupRoutineEventType eventName, DateTime x, string toolTip)
        {
            X = x;
            EventNameEnum = eventName;
            EventName = toolTip;
            SetDate(x);
            SetIcon(eventName);
        }

        private void SetDate(DateTime x)
        {
            EventDate = x.ToString("dd/MM/yyy HH:mm");
        }

        private void SetIcon(GroupRoutineEventType eventName)
        {
            IconName = EventsHelper.GetGroupRoutineEventIconName(eventName);
        }

        #endregion Constructor
    }
}
