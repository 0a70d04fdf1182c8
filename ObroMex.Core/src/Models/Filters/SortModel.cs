/*
 * One sortable report column as offered for selection: key, caption, preset order, default flag
 * and direction. Caption and IsSelected raise change notifications; Key, IsDefault, SortOrder and
 * IsAscending do not.
 */
using ObroMex.Core.Enums;
using ObroMex.Core.Infra;
using ObroMex.Core.Infra.Attributes;
using ObroMex.Core.Models.Reports;
using MvvmCross.ViewModels;

namespace ObroMex.Core.Models.Filters
{
    public class SortModel : MvxNotifyPropertyChanged
    {
        private bool _isAscending;
        private string _caption;
        private bool _isSelected;

        public string Key { get; set; }

        public bool IsDefault { get; set; }

        public string DescendingPath { get; private set; }

        public int? SortOrder { get; set; }

        public bool IsAscending
        {
            get => _isAscending;

            set
            {
                // DescendingPath is kept in step here and stays null until IsAscending is first
                // assigned; false gives "-" and true gives an empty string.
                _isAscending = value;
                DescendingPath = _isAscending ? "" : "-";
            }
        }

        public string Caption
        {
            get => _caption;
            set => SetProperty(ref _caption, value);
        }

        public bool IsSelected
        {
            get => _isSelected;
            set => SetProperty(ref _isSelected, value);
        }
    }
}
