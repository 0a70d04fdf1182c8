/*
 * Bindable description of one chart annotation: its position on the time axis, icon, display date
 * and event name, with alignment defaulting to centre. The derived annotation types fill these in
 * from event data.
 */
using ObroMex.Core.Enums;
using MvvmCross.ViewModels;
using System;

namespace ObroMex.Core.Models.Chart
{
    public class AnnotationModel : MvxNotifyPropertyChanged, ICloneable
    {
        #region Private fields

        private string _iconName;
        private string _eventDate;
        private string _eventName;

        public AlignmentType Alignment { get; set; } = AlignmentType.Center;

        #endregion Private fields

        #region Properties

        /// <summary>
        /// Position of the annotation on the chart's time axis. This is a plain auto-property, so
        /// setting it raises no change notification.
        /// </summary>
        public DateTime X { get; set; }

        public string IconName
        {
            get => _iconName;
            set => SetProperty(ref _iconName, value);
        }

        public string EventDate
        {
            get => _eventDate;
            set => SetProperty(ref _eventDate, value);
        }

        public string EventName
        {
            get => _eventName;
            set => SetProperty(ref _eventName, value);
        }

        #endregion Properties

        /// <summary>
        /// Makes a shallow copy of the five base properties into a new AnnotationModel. When called
        /// on a derived instance, the result is still the base type, so members such as
        /// EventNameEnum are not carried over.
        /// </summary>
        public object Clone()
        {
            return new AnnotationModel
            {
                X = X,
                IconName = IconName,
                EventDate = EventDate,
                Alignment = Alignment,
                EventName = EventName
            };
        }
    }
}
