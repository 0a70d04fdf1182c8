/*
 * Bindable state for a card header: a left and a right icon with text and colors, a filter icon
 * with its colors, and two commands. Setting either icon also updates its Has flag, so a view can
 * hide an absent icon. The constructor sets the filter icon, the left command and both icon
 * colors, then calls Reset to clear both sides.
 */
using MvvmCross.ViewModels;
using System.Windows.Input;

namespace ObroMex.Core.Models.Wrappers
{
  public class CardToolbarWrapper : MvxNotifyPropertyChanged
  {
    private bool _showFilterIcon;
    private string _leftIconColor;
    private string _leftIcon = null;
    private string _leftText = "";
    private bool _hasLeftIcon;
    private string _rightIconColor;
    private string _rightIcon = null;
    private string _rightText = "";
    private bool _hasRightIcon;
    /// <summary>
    /// Set to "filter_add" by the constructor; the two filter colors below start from their field
    /// initializers.
    /// </summary>
    private string _filterIcon;
    private string _filterEnabledColor = "#168C84";
    private string _filterBackgroundEnabledColor = "#e7f8f6";
    private ICommand _onClickLeftIcon;
    private ICommand _showSortFilterModeCommand;

    /// <summary>
    /// rightIconColor defaults to null; ShowSortFilterModeCommand and ShowFilterIcon are not set
    /// here and start as null and false.
    /// </summary>
    public CardToolbarWrapper(ICommand onClickLeftIcon, string leftIconColor, string rightIconColor = null)
    {
      FilterIcon = "filter_add";
      OnClickLeftIcon = onClickLeftIcon;
      LeftIconColor = leftIconColor;
      RightIconColor = rightIconColor;
      Reset();
    }

    public bool ShowFilterIcon
    {
      get => _showFilterIcon;
      set => SetProperty(ref _showFilterIcon, value);
    }

        public string LeftIconColor
        {
            get => _leftIconColor;
            set => SetProperty(ref _leftIconColor, value);
        }

        public string LeftIcon
        {
            get => _leftIcon;
            // The flag is recomputed from the stored field on every assignment: null or "" gives
            // false, any other string true.
            set
            {
                SetProperty(ref _leftIcon, value);
                HasLeftIcon = !string.IsNullOrEmpty(_leftIcon);
            }
        }

        public bool HasLeftIcon
        {
            get => _hasLeftIcon;
            set => SetProperty(ref _hasLeftIcon, value);
        }

        public string LeftText
        {
            get => _leftText;
            set => SetProperty(ref _leftText, value);
        }

        public string RightIconColor
        {
            get => _rightIconColor;
            set => SetProperty(ref _rightIconColor, value);
        }

        public string RightIcon
        {
            get => _rightIcon;
            // Same rule as LeftIcon: HasRightIcon follows whether the stored icon is null or
            // empty.
            set
            {
                SetProperty(ref _rightIcon, value);
                HasRightIcon = !string.IsNullOrEmpty(_rightIcon);
            }
        }

        public bool HasRightIcon
        {
            get => _hasRightIcon;
            set => SetProperty(ref _hasRightIcon, value);
        }

        public string RightText
        {
            get => _rightText;
            set => SetProperty(ref _rightText, value);
        }

        public string FilterIcon
        {
            get => _filterIcon;
            set => SetProperty(ref _filterIcon, value);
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
    /// <summary>
    /// Clears icons and texts on both sides; through the icon setters this also turns HasLeftIcon
    /// and HasRightIcon false. Colors, filter settings and commands are kept.
    /// </summary>
    public void Reset()
    {
                LeftIcon = null;
                LeftText = "";
                RightIcon = null;
                RightText = "";
    }
    public ICommand OnClickLeftIcon
    {
      get => _onClickLeftIcon;
      set => SetProperty(ref _onClickLeftIcon, value);
    }
    public ICommand ShowSortFilterModeCommand
    {
      get => _showSortFilterModeCommand;
      set => SetProperty(ref _showSortFilterModeCommand, value);
    }

  }
}
