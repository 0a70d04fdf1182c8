/*
 * Represents a selectable weekday whose text color follows its selection state.
 */
using MvvmCross.ViewModels;
using System;

namespace ObroMex.Core.Models.SortingGate
{
    public class DayOfWeekItem : MvxNotifyPropertyChanged
    {
        #region Fields

        private bool _isSelected;
        /// <summary>
        /// Starts at the unselected color, so a new, unselected item already shows the matching
        /// color.
        /// </summary>
        private string _textColor = "#59595C";
        #endregion

        #region Properties

        public DayOfWeek DayOfWeek { get; set; }

        public bool IsSelected
        {
            get => _isSelected;
            set
            {
                SetProperty(ref _isSelected, value);
                // Setting true gives "#FFFFFF" and setting false gives "#59595C". TextColor raises
                // its own change notification.
                TextColor = value ? "#FFFFFF" : "#59595C";
            }
        }

        public string DayOfWeekText { get; set; } 
        public string TextColor
        {
            get => _textColor;
            set => SetProperty(ref _textColor, value);
        }

        #endregion
    }
}
