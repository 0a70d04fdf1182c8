/*
 * Builds a cow chart annotation from an event name and time: it shifts the time to local,
 * translates the event's name, and formats the display date and icon.
 */
using ObroMex.Core.Converters;
using ObroMex.Core.Enums;
using ObroMex.Core.Helpers;
using ObroMex.Core.IProviders;
using ObroMex.Core.Models.Chart.Enums;
using ObroMex.Core.Models.Enums;
using System;
using MvvmCross;

namespace ObroMex.Core.Models.Chart
{
    public class CowAnnotationModel : AnnotationModel
    {
        #region Properties

        public EventsName EventNameEnum { get; set; }

        #endregion Properties

        #region Constructor

        public CowAnnotationModel()
        {
            
        }

        /// <summary>
        /// The translation key drops every occurrence of "Event" from the enum value name, so a
        /// value spelled SampleEvent gives the key EventType_Sample.
        /// </summary>
        public CowAnnotationModel(EventsName eventName, DateTime x) 
        {
            EventNameEnum = eventName;

            X = x.ToLocalTime();
            var eventNameType = typeof(EventType).Name + "_" + eventName.ToString().Replace("Event", string.Empty);
            EventName = TextSourceValueConverter.Instance.GetTranslation(eventNameType);
            // EventDate stays null when the IoC provider or the resolved date provider is null.
            EventDate = Mvx.IoCProvider?.Resolve<IDateTimeProvider>()?.GetDateTimeFormatted(x.ToLocalTime(), "MMM,dd HH:mm");
            IconName = EventsHelper.GetIconName(eventName);
        }

        #endregion Constructor
    }
}
