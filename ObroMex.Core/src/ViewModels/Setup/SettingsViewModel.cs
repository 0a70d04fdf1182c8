/*
 * Developer settings screen that loads the current environment, logging, compatibility, farm-mode,
 * direct-IP and pseudo-localization settings, lets the user edit them, and writes them back on
 * save. Initialize reads the pseudo-localization flag and bloating percentage from the memory
 * cache. Init fills the picker lists and current values from AppServices and the injected
 * IIpTicker. OnSaveCommandAsync pushes each value back to its service and then closes the view.
 * The forced farm mode, compatibility values and log-provider toggles take effect only in the Dev
 * environment, and are cleared or reset to defaults otherwise.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using System.Windows.Input;
using ObroMex.Core.Enums;
using ObroMex.Core.Helpers;
using ObroMex.Core.Interfaces;
using ObroMex.Core.Models.Enums;
using ObroMex.Core.Models.Infra;
using ObroMex.Core.Services;
using MvvmCross;
using MvvmCross.Commands;
using static ObroMex.Core.Helpers.RegexHelper;
using ObroMex.Core.Models;

namespace ObroMex.Core.ViewModels.Setup
{
    public class SettingsViewModel : BaseViewModel<InitParams>
    {
        /// <summary>
        /// Pattern the bloating text must match; it is built once per instance by
        /// GetDecimalRegexExpression with the arguments shown.
        /// </summary>
        private readonly string _pattern = GetDecimalRegexExpression(3, 1);
        private readonly IIpTicker _ipTicker;
        private ICommand _closeCommand;
        private ICommand _saveCommand;
        private bool _isPsuedoEnabled;
        private string _bloatingPercentage;
        private SelectItemModel<EnvironmentMode> _selectedEnvironmentModeSelectedItem;
        private List<SelectItemModel<EnvironmentMode>> _environmentModesItemsSource;
        private SelectItemModel<VerbosityLevel> _appVerbosityLevelSelectedItem;
        private List<SelectItemModel<VerbosityLevel>> _appVerbosityLevelsItemsSource;
        /// <summary>
        /// Sentinel "Default" entry marked with Index -1; choosing it means no forced farm mode.
        /// Its Model value is never applied, because save tests for this exact instance first.
        /// </summary>
        private readonly SelectItemModel<FarmMode> _defaultFarmMode;
        private SelectItemModel<FarmMode> _selectedFarmModeSelectedItem;
        private List<SelectItemModel<FarmMode>> _farmModesItemsSource;
        private bool _advancedLogging;
        private bool _logToInternalFile;
        private bool _enableCompatibility;
        private string _minimumServerVersion;
        private bool _bradarix;
        private bool _logToOutput;
        private bool _directIpEnabled;

        public ICommand CloseCommand => _closeCommand ?? (_closeCommand = new MvxAsyncCommand(OnCloseCommand));

        public ICommand SaveCommand => _saveCommand ?? (_saveCommand = new MvxAsyncCommand(OnSaveCommandAsync));

        public bool IsPsuedoEnabled
        {
            get => _isPsuedoEnabled;
            set => SetProperty(ref _isPsuedoEnabled, value);
        }

        public string BloatingPercentage
        {
            get => _bloatingPercentage;
            set
            {
                // A failed parse leaves result at 0, so only the pattern check can reject such
                // text; null or empty text is accepted outright.
                double.TryParse(value, out var result);
                // For example, "40" is accepted when it matches the pattern and parses to 40,
                // which is at most 100, while text parsing to 150 is rejected whatever the pattern
                // says.
                if (string.IsNullOrEmpty(value) || (Regex.IsMatch(value, _pattern) && result <= 100))
                {
                    SetProperty(ref _bloatingPercentage, value);
                    return;
                }

                // On rejection the field keeps its old value, and raising the change event makes
                // the bound input re-read it, undoing the typed text.
                RaisePropertyChanged(nameof(BloatingPercentage));
            }
        }

        /// <summary>
        /// This flag and the two below dereference EnvironmentModeSelectedItem, so they need
        /// InitEnvironment to have run first.
        /// </summary>
        public bool IsDevEnvironment => EnvironmentModeSelectedItem.Model == EnvironmentMode.Dev;
        
        public bool IsBetaEnvironment => EnvironmentModeSelectedItem.Model == EnvironmentMode.Beta;

        public bool IsProdEnvironment => EnvironmentModeSelectedItem.Model == EnvironmentMode.Prod;

        public SelectItemModel<EnvironmentMode> EnvironmentModeSelectedItem
        {
            get => _selectedEnvironmentModeSelectedItem;
            set
            {
                // The three environment flags derive from this item, so each gets its own change
                // notice after the item changes.
                SetProperty(ref _selectedEnvironmentModeSelectedItem, value);
                RaisePropertyChanged(nameof(IsDevEnvironment));
                RaisePropertyChanged(nameof(IsBetaEnvironment));
                RaisePropertyChanged(nameof(IsProdEnvironment));
            }
        }

        public List<SelectItemModel<EnvironmentMode>> EnvironmentModesItemsSource
        {
            get => _environmentModesItemsSource;
            set => SetProperty(ref _environmentModesItemsSource, value);
        }

        public SelectItemModel<VerbosityLevel> AppVerbosityLevelSelectedItem
        {
            get => _appVerbosityLevelSelectedItem;
            set => SetProperty(ref _appVerbosityLevelSelectedItem, value);
        }

        public List<SelectItemModel<VerbosityLevel>> AppVerbosityLevelsItemsSource
        {
            get => _appVerbosityLevelsItemsSource;
            set => SetProperty(ref _appVerbosityLevelsItemsSource, value);
        }

        public SelectItemModel<FarmMode> FarmModeSelectedItem
        {
            get => _selectedFarmModeSelectedItem;
            set => SetProperty(ref _selectedFarmModeSelectedItem, value);
        }

        public List<SelectItemModel<FarmMode>> FarmModeItemsSource
        {
            get => _farmModesItemsSource;
            set => SetProperty(ref _farmModesItemsSource, value);
        }

        public bool AdvancedLogging { get => _advancedLogging;
            set
            {
                _advancedLogging = value;
                RaisePropertyChanged(nameof(AdvancedLogging));
            }
        }

        public bool LogToInternalFile
        {
            get => _logToInternalFile;
            set
            {
                _logToInternalFile = value;
                RaisePropertyChanged(nameof(LogToInternalFile));
            }
        }

        public bool EnableCompatibility
        {
            get => _enableCompatibility;
            set
            {
                _enableCompatibility = value;
                RaisePropertyChanged(nameof(EnableCompatibility));
            }
        }

        public string MinimumServerVersion
        {
            get => _minimumServerVersion;
            set
            {
                _minimumServerVersion = value;
                RaisePropertyChanged(nameof(MinimumServerVersion));
            }
        }

        public bool Bradarix
        {
            get => _bradarix;
            set
            {
                _bradarix = value;
                RaisePropertyChanged(nameof(Bradarix));
            }
        }

        public bool LogToOutput
        {
            get => _logToOutput;
            set
            {
                _logToOutput = value;
                RaisePropertyChanged(nameof(LogToOutput));
            }
        }

        public bool DirectIpEnabled
        {
            get => _directIpEnabled;
            set => SetProperty(ref _directIpEnabled, value);
        }

        public SettingsViewModel(IIpTicker ipTicker)
        {
            _ipTicker = ipTicker;
            _defaultFarmMode = new SelectItemModel<FarmMode>()
                {
                    Caption = "Default",
                    Index = -1,
                    Model = FarmMode.Dairy
                };
        }

        /// <summary>
        /// Close failures are logged rather than thrown, which also keeps OnSaveCommandAsync from
        /// failing at its last step.
        /// </summary>
        private async Task OnCloseCommand()
        {
            try
            {
                await AppServices.NavigationService.CloseViewModel(this);
            }
            catch (Exception ex)
            {
                AppServices.LogService.HandleException(ex);
            }
        }

        private async Task OnSaveCommandAsync()
        {
            try
            {
                // If any step throws, the steps before it remain applied, the exception is logged,
                // and the view stays open because OnCloseCommand is never reached.
                await AppServices.LoginService.SetEnvironmentMode(EnvironmentModeSelectedItem.Model);
                AppServices.LogService.MinVerbosityLevel = AppVerbosityLevelSelectedItem.Model;
                // Forces a farm mode only in Dev with a real entry chosen; picking the Default
                // sentinel, or being in any other environment, clears it to null.
                AppServices.LoginService.ForceFarmMode = IsDevEnvironment && !Equals(FarmModeSelectedItem, _defaultFarmMode) ? FarmModeSelectedItem.Model : (FarmMode?)null;
                if (IsDevEnvironment)
                {
                    // Compatibility values from the screen apply only in Dev; other environments
                    // reset them through SetDefaultProperties.
                    AppServices.CompatibiltyService.SetCompatibilityProperties(EnableCompatibility, MinimumServerVersion);
                }
                else
                {
                    AppServices.CompatibiltyService.SetDefaultProperties();
                }
                AppServices.LogService.EnableExtendedLog = AdvancedLogging;
                SaveLogProviders();
                AppServices.LogService.LogToInternalFile = LogToInternalFile;
                _ipTicker.IsEnable = DirectIpEnabled;
                // DirectIpEnabled goes to the user-account cache, while the pseudo-localization
                // values below go only to the memory cache, which Initialize reads back.
                await CacheHelper.InsertObject(nameof(DirectIpEnabled), DirectIpEnabled, CacheType.UserAccount);
                // Replaces the registered localization service before the values are cached, using
                // BloatingPercentage as it parses at this moment.
                InitLocalization(IsPsuedoEnabled);
                await CacheHelper.InsertObject("isPsuedoLocalization", IsPsuedoEnabled, CacheType.Memory);
                // Cached as text, matching the string type that Initialize reads back.
                await CacheHelper.InsertObject("PsuedoLocalizationValue", BloatingPercentage, CacheType.Memory);
                await OnCloseCommand();
            }
            catch (Exception ex)
            {
                AppServices.LogService.HandleException(ex);
            }
        }

        /// <summary>
        /// Sets the environment first so that the IsDev, IsBeta and IsProd flags are valid for
        /// anything bound to them.
        /// </summary>
        public void Init()
        {
            InitEnvironment();
            InitVerbosityLevel();
            InitFarmMode();
            MinimumServerVersion = AppServices.CompatibiltyService.MinimumServerVersion;
            EnableCompatibility = AppServices.CompatibiltyService.EnableServerVersionCompatible;
            AdvancedLogging = AppServices.LogService.EnableExtendedLog;
            LogToInternalFile = AppServices.LogService.LogToInternalFile;
            InitLogProviders();
            DirectIpEnabled = _ipTicker.IsEnable;
        }

        private void InitLogProviders()
        {
            var logProviders = AppServices.LogService.GetLogProviders();
            // Each toggle reflects whether its provider is currently registered with the log
            // service.
            Bradarix = logProviders.Contains(AppServices.BradarixProvider);
            LogToOutput = logProviders.Contains(AppServices.DebugTraceProvider);
        }

        private void SaveLogProviders()
        {
            // Outside Dev the two toggles are ignored and the default provider set is restored.
            if (IsDevEnvironment)
            {
                if (Bradarix)
                    AppServices.LogService.AddProvider(AppServices.BradarixProvider);
                else
                    AppServices.LogService.RemoveProvider(AppServices.BradarixProvider);
                if (LogToOutput)
                    AppServices.LogService.AddProvider(AppServices.DebugTraceProvider);
                else
                    AppServices.LogService.RemoveProvider(AppServices.DebugTraceProvider);
            }
            else
            {
                AppServices.LogService.SetDefaultLogProviders();
            }
        }

        /// <summary>
        /// Runs the base initialization first, then restores the pseudo-localization settings from
        /// the memory cache; Init loads everything else.
        /// </summary>
        public override async Task Initialize()
        {
            await base.Initialize();
            
            IsPsuedoEnabled = await CacheHelper.GetObject<bool>("isPsuedoLocalization", null, CacheType.Memory);
            
            var tempBloatingPercentage = await CacheHelper.GetObject<string>("PsuedoLocalizationValue", null, CacheType.Memory);
            // Falls back to "40" when nothing is cached or the cached text is empty, and the value
            // still passes through the validating setter.
            BloatingPercentage = string.IsNullOrEmpty(tempBloatingPercentage) ? "40" : Convert.ToString(tempBloatingPercentage);
        }

        private void InitFarmMode()
        {
            var items = Enum.GetValues(typeof(FarmMode)).Cast<FarmMode>();
            FarmModeItemsSource = items.GetSelectItemsSource(s => s.ToString());
            // Inserted at position 0 so that Default shows as the top choice.
            FarmModeItemsSource.Insert(0, _defaultFarmMode);
            // The Index != -1 test skips the sentinel. For example, when ForceFarmMode is Dairy,
            // the sentinel's Dairy Model would otherwise match first. First throws if no other
            // entry has that mode.
            FarmModeSelectedItem = AppServices.LoginService.ForceFarmMode == null 
                ? _defaultFarmMode : FarmModeItemsSource.First(item => item.Model == AppServices.LoginService.ForceFarmMode.Value && item.Index != -1);
        }

        private void InitVerbosityLevel()
        {
            var verbosityLevels = Enum.GetValues(typeof(VerbosityLevel)).Cast<VerbosityLevel>();
            AppVerbosityLevelsItemsSource = verbosityLevels.GetSelectItemsSource(s => s.ToString());
            // The selection is a new item built from the service's current level, not an element
            // taken from the list.
            AppVerbosityLevelSelectedItem = new SelectItemModel<VerbosityLevel>
            {
                Model = AppServices.LogService.MinVerbosityLevel,
                Caption = AppServices.LogService.MinVerbosityLevel.ToString()
            };
        }

        private void InitEnvironment()
        {
            var environmentModes = Enum.GetValues(typeof(EnvironmentMode)).Cast<EnvironmentMode>();
            EnvironmentModesItemsSource = environmentModes.GetSelectItemsSource(s => s.ToString());
            EnvironmentModeSelectedItem = new SelectItemModel<EnvironmentMode>
            {
                Model = AppServices.LoginService.AppEnvironment,
                Caption = AppServices.LoginService.AppEnvironment.ToString()
            };
        }

        private void InitLocalization(bool isLocalizationEnabled)
        {
            // Text that does not parse, including empty text, gives 0 as the bloating percentage.
            double.TryParse(BloatingPercentage, out var bloatingPercentage);
            // Registers a new singleton on each call, so later resolutions of ILocalizationService
            // return the pseudo or normal service chosen here.
            Mvx.IoCProvider.RegisterSingleton<ILocalizationService>(isLocalizationEnabled
                ? new PseudoLocalizationService(bloatingPercentage)
                : new LocalizationService());
        }
    }
}
