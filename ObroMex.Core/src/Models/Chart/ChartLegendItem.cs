/*
 * Bindable legend entry for one chart series, carrying its value text, icon, title and colour plus
 * the series setting. The first colour assigned is remembered, so the entry can switch to a
 * warning colour and back.
 */
using MvvmCross.ViewModels;

namespace ObroMex.Core.Models.Chart
{
    public class ChartLegendItem : MvxNotifyPropertyChanged
    {
        #region Private fields

        /// <summary>
        /// Captured from the first non-empty Color assignment and not overwritten after that.
        /// SetWarningColor(false) restores it.
        /// </summary>
        private string _defaultColor;
        private string _value;
        private string _iconName;
        private string _title;
        private string _color;

        #endregion Private fields

        #region Constructor

        public ChartLegendItem()
        {
            // Setting starts non-null, so callers can fill in series fields without creating it
            // first.
            Setting = new SeriesSetting();
        }

        #endregion Constructor

        #region Properties

        public string Value
        {
            get => _value;
            set => SetProperty(ref _value, value);
        }

        public string IconName
        {
            get => _iconName;
            set => SetProperty(ref _iconName, value);
        }

        public string Title
        {
            get => _title;
            set => SetProperty(ref _title, value);
        }

        public string Color
        {
            get => _color;
            set
            {
                var color = value;
                if (string.IsNullOrEmpty(_defaultColor))
                {
                    _defaultColor = color;
                }

                SetProperty(ref _color, color);
            }
        }

        public SeriesSetting Setting { get; set; }

        public string ValueFormat { get; set; }

        public bool IsEmpty { get; set; }

        #endregion Properties

        #region Public methods

        /// <summary>
        /// true assigns the fixed warning colour and false assigns the remembered first colour. If
        /// the warning colour is the first colour ever set, it also becomes the remembered default.
        /// </summary>
        public void SetWarningColor(bool isWarning)
        {
            if (isWarning)
            {
                Color = "#A51E22";
                return;
            }

            Color = _defaultColor;
        }

        #endregion Public methods
    }
}
