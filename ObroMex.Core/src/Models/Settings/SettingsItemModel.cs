/*
 * Models one settings row with a SettingsType, a title, secondary text and an enabled flag that
 * also drives the row's color.
 */
using ObroMex.Core.Enums;
using MvvmCross.ViewModels;


namespace ObroMex.Core.Models.Settings
{
    public class SettingsItemModel : MvxNotifyPropertyChanged
    {
        #region Fields

        private bool _isEnabled = true;
        private string _title;
        private string _secondaryInfoTitle;

        #endregion

        #region Constructors
        public SettingsItemModel() {
        }
        #endregion

        #region Properties
        public SettingsType SettingsType { get; set; }

        public string Title
        {
            get => _title;
            set => SetProperty(ref _title, value);
        }

        public string SecondaryInfoTitle
        {
            get => _secondaryInfoTitle;
            set => SetProperty(ref _secondaryInfoTitle, value);
        }

        public bool IsEnabled
        {
            get => _isEnabled;
            set
            {
                // RowColor is computed, so its change is raised after every assignment, even when
                // the value did not change. Without that call, bound rows would keep the old
                // color.
                SetProperty(ref _isEnabled, value);
                RaisePropertyChanged(nameof(RowColor));
            }
        }

        /// <summary>
        /// A disabled row returns "#9b9b9b" and an enabled row returns "#053040". Items start
        /// enabled.
        /// </summary>
        public string RowColor => !IsEnabled ? "#9b9b9b" : "#053040";
        #endregion
    }
}
