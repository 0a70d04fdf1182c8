/*
 * Wraps one KPI as a bindable row for the KPI browser. The constructor turns the raw numbers into
 * display strings and a color once. Setting IsFavotite or IsOpen also refreshes the icon name that
 * is derived from it. The favorite command calls back into the parent KpiBrowserViewModel, which
 * is held for the wrapper's lifetime.
 */
using ObroMex.Core.Enums;
using ObroMex.Core.Helpers;
using ObroMex.Core.Models.Wrappers;
using ObroMex.Core.ViewModels.KPI;
using MvvmCross.Commands;
using MvvmCross.ViewModels;
using System.Threading.Tasks;
using System.Windows.Input;

namespace ObroMex.Core.Models.KPI.Wrappers
{
    public class KpiWrapper: MvxNotifyPropertyChanged
    {
        private readonly KpiBrowserViewModel _parentViewModel;
        /// <summary>
        /// PrefixLabel is set first because the main value text embeds it. Example: mainValue 12.5
        /// with isPrecented true gives "12.5%". A null mainValue gives "--" and the color
        /// "#FFFFFF", whatever mainValueColor is.
        /// </summary>
        public KpiWrapper(KpiBrowserViewModel parentViewModel,
            KpiName name, double? mainValue, double? seconderyValue, 
            KpiColorCode mainValueColor, bool isPrecented)
        {
            _parentViewModel = parentViewModel;
            Name = name;

            if (isPrecented)
            {
                PrefixLabel = "%";
            }

            var mainValueStr = "--";

            if (mainValue!=null)
            {
                mainValueStr = $"{mainValue}{PrefixLabel}";
                MainValueColor = ReportHelper.GetIconColorByKpiColorCode(mainValueColor);
            }
            else
            {
                MainValueColor = "#FFFFFF";
            }
            
            MainValue = mainValueStr;

            // A null secondary value leaves SecondaryValue at its empty-string default. Otherwise
            // the value is wrapped in parentheses, so 3 becomes "(3)".
            if (seconderyValue != null)
            {
                SecondaryValue = $"({seconderyValue.Value})";
            }
        }

        public KpiName Name { get; }
        public string PrefixLabel { get; } = string.Empty;

        private BreedingWindowWrapper _breedingWindow;
        public BreedingWindowWrapper BreedingWindow
        {
            get => _breedingWindow;
            set => SetProperty(ref _breedingWindow, value);
        }

        private string _kpiName;
        public string KpiName
        {
            get => _kpiName;
            set => SetProperty(ref _kpiName, value);
        }

        private string _discriptionKpi;
        public string DiscriptionKpi
        {
            get => _discriptionKpi;
            set => SetProperty(ref _discriptionKpi, value);
        }

        private string _mainValue;
        public string MainValue
        {
            get => _mainValue;
            set => SetProperty(ref _mainValue, value);
        }

        private string _mainValueColor;
        public string MainValueColor
        {
            get => _mainValueColor;
            set => SetProperty(ref _mainValueColor, value);
        }

        private string _secondaryValue = string.Empty;
        public string SecondaryValue
        {
            get => _secondaryValue;
            set => SetProperty(ref _secondaryValue, value);
        }

        private bool _isFavotite;
        public bool IsFavotite
        {
            get => _isFavotite;
            set
            {
                // SetProperty only notifies for IsFavotite, so IconName, which is computed from
                // it, needs its own notification before bindings refresh.
                SetProperty(ref _isFavotite, value);
                RaisePropertyChanged(() => IconName);
            }
        }
        
        public string IconName
        {
            get => IsFavotite ? "favorites" : "favorites_remove";
        }
        
        private bool _isOpen;
        public bool IsOpen
        {
            get => _isOpen;
            set
            {
                // ExtendIconName is computed, so it is notified explicitly after each assignment.
                SetProperty(ref _isOpen, value);
                RaisePropertyChanged(() => ExtendIconName);
            }
        }

        public string ExtendIconName
        {
            get => IsOpen ? "trend_increase" : "trend_decrease";
        }

        private ICommand _setFavoriteCommand;
        public ICommand SetFavoriteCommand => _setFavoriteCommand 
            ?? (_setFavoriteCommand = new MvxAsyncCommand(OnSetFavoriteCommand));
        
        /// <summary>
        /// This only adds a favorite. When the KPI is already a favorite the command does nothing,
        /// and it never sets IsFavotite itself.
        /// </summary>
        private async Task OnSetFavoriteCommand()
        {
            if(!IsFavotite)
                await _parentViewModel.SetFaivoriteItem(Name);
        }
    }
}
