/*
 * Bindable state for a list toolbar: icon, title, row count, sort and filter icons, and the
 * commands that open sort and filter modes. Sort and filter each have a foreground and a
 * background color that SetSortEnabled and SetFilterEnabled swap between two fixed values, and
 * both constructors start with both marked disabled.
 */
using MvvmCross.ViewModels;
using System.Windows.Input;

namespace ObroMex.Core.Models.Wrappers
{
    public class ToolbarWrapper : MvxNotifyPropertyChanged
    {
        public ToolbarWrapper(ICommand showSortFilterModeCommand, ICommand secondarySortCommand)
        {
            ShowSortFilterModeCommand = showSortFilterModeCommand;
            SecondarySortCommand = secondarySortCommand;

            // These calls set all four color properties, so none is null after construction.
            SetFilterEnabled(false);
            SetSortEnabled(false);
        }

        /// <summary>
        /// This overload leaves SecondarySortCommand null.
        /// </summary>
        public ToolbarWrapper(ICommand showSortFilterModeCommand)
        {
            ShowSortFilterModeCommand = showSortFilterModeCommand;

            SetFilterEnabled(false);
            SetSortEnabled(false);
        }

        /// <summary>
        /// Sort and filter icon names start null; neither constructor sets them.
        /// </summary>
        private string _sortIcon;
        private string _filterIcon;
        private string _iconName;
        private string _title;
        /// <summary>
        /// Held as text, so the caller formats the count before assigning it.
        /// </summary>
        private string _rowCount;
        private string _filterEnabledColor;
        private string _filterBackgroundEnabledColor;
        private string _sortEnabledColor;
        private string _sortBackgroundEnabledColor;

    public string SortIcon
    {
      get => _sortIcon;
      set => this.SetProperty(ref _sortIcon, value);
    }

        public string FilterIcon
        {
            get => _filterIcon;
            set => SetProperty(ref _filterIcon, value);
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

        public string RowCount
        {
            get => _rowCount;
            set => SetProperty(ref _rowCount, value);
        }

        public string FilterEnabledColor
        {
            get => _filterEnabledColor;
            set => SetProperty(ref _filterEnabledColor, value);
        }


        public string FilterBackgroundEnabledColor
        {
            get => _filterBackgroundEnabledColor;
            set => SetProperty(ref _filterBackgroundEnabledColor, value);
        }

        public string SortEnabledColor
        {
            get => _sortEnabledColor;
            set => SetProperty(ref _sortEnabledColor, value);
        }
        public string SortBackgroundEnabledColor
        {
            get => _sortBackgroundEnabledColor;
            set => SetProperty(ref _sortBackgroundEnabledColor, value);
        }

    /// <summary>
    /// Enabled and disabled swap the same two colors between foreground and background: enabled
    /// gives SortEnabledColor "#56c3b8", disabled gives "#e0eceb".
    /// </summary>
    public void SetSortEnabled(bool enabled)
        {
            if (enabled)
            {
                SortBackgroundEnabledColor = "#e0eceb";
                SortEnabledColor = "#56c3b8";
            }
            else
            {
                SortBackgroundEnabledColor = "#56c3b8";
                SortEnabledColor = "#e0eceb";
            }
        }
    /// <summary>
    /// Same swap as SetSortEnabled, applied to the filter color pair.
    /// </summary>
    public void SetFilterEnabled(bool enabled)
    {
      if (enabled)
      {
        FilterBackgroundEnabledColor = "#e0eceb";
        FilterEnabledColor = "#56c3b8";
      }
      else
      {
        FilterBackgroundEnabledColor = "#56c3b8";
        FilterEnabledColor = "#e0eceb";
      }
    }
    public ICommand ShowViewByFilterCommand { get; }
    /// <summary>
    /// Get-only, so this command is fixed once the constructor has run.
    /// </summary>
    public ICommand ShowSortFilterModeCommand { get; }
    public ICommand SecondarySortCommand { get; }
  }

}
