/*
 * Lets the user turn pseudo-localization on or off and set a bloating percentage, both kept in the
 * memory cache. Initialize loads the cached values and remembers them, and the BloatingPercentage
 * setter checks each edit. The save command acts only when something changed: it swaps the
 * registered ILocalizationService, writes the cache, reinitializes localization, rebuilds the menu
 * items and closes the screen.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using System.Windows.Input;
using ObroMex.Core.Enums;
using ObroMex.Core.Helpers;
using ObroMex.Core.Interfaces;
using ObroMex.Core.IProviders;
using ObroMex.Core.Models.Infra;
using ObroMex.Core.Models.Wrappers;
using ObroMex.Core.Services;
using ObroMex.Core.ViewModels.Settings;
using MvvmCross;
using MvvmCross.Commands;
using MvvmCross.ViewModels;

namespace ObroMex.Core.ViewModels.Setup
{
    public class PsuedoLocalizationViewModel : BaseViewModel<InitParams>, ISettingsSetup
    {
        private SettingsToolbarWrapper _settingsToolBarViewModel;

        private bool _initialLocalizationFlagValue;
        private string _initialBloatingValue;
        private bool _psuedoLocalizationEnabled;
        private string _bloatingPercentage;

        /// <summary>
        /// Every non-empty bloating entry must match this decimal pattern from RegexHelper.
        /// </summary>
        readonly string _pattern = RegexHelper.GetDecimalRegexExpression(3, 1);

        ICommand _saveCommand;

        /// <summary>
        /// Used when the cache holds no bloating value, and on save when the entered text cannot be
        /// parsed.
        /// </summary>
        readonly double _bloatingDefaultValue = 40;

        public SettingsToolbarWrapper SettingsToolBarViewModel
        {
            get => _settingsToolBarViewModel;
            set => SetProperty(ref _settingsToolBarViewModel, value);
        }

        public bool PsuedoLocalizationEnabled
        {
            get => _psuedoLocalizationEnabled;
            set => SetProperty(ref _psuedoLocalizationEnabled, value);
        }

        public string BloatingPercentage
        {
            get => _bloatingPercentage;
            set
            {
                // The parse result is only used for the upper bound. Because && binds tighter than
                // ||, null or empty text is accepted without checking the pattern or the bound.
                double.TryParse(value, out var valueResult);
                if (string.IsNullOrEmpty(value) || Regex.IsMatch(value, _pattern) && valueResult <= 100)
                {
                    SetProperty(ref _bloatingPercentage, value);
                }
                else
                {
                    // A rejected entry leaves the field unchanged and raises a change, so the
                    // bound view reads back the previous value. For example, typing "150" fails
                    // the limit of 100 and reverts to the last accepted text.
                    RaisePropertyChanged(() => BloatingPercentage);
                }
            }
        }

        public ICommand SaveCommand
        {
            get
            {
                if (_saveCommand == null)
                {
                    _saveCommand = new MvxAsyncCommand(OnSaveCommandAsync);
                }

                return _saveCommand;
            }
        }

        public PsuedoLocalizationViewModel()
        {

        }

        public override async Task Initialize()
        {
            await base.Initialize();

            // SaveCommand is passed in here, so the toolbar's save action runs OnSaveCommandAsync.
            SettingsToolBarViewModel = new SettingsToolbarWrapper(this, "Psuedolocalization", false, SaveCommand);

            var isPsuedoLocalization = await CacheHelper.GetObject<bool>("isPsuedoLocalization", null, CacheType.Memory, false);

            // The first values are kept so that save can tell whether anything changed.
            PsuedoLocalizationEnabled = _initialLocalizationFlagValue = isPsuedoLocalization;

            var psuedoLocalizationValue = await CacheHelper.GetObject<string>("PsuedoLocalizationValue", null, CacheType.Memory, false);

            // If the cached value is missing or empty, it falls back to "40", formatted with the
            // invariant culture.
            var defaulBloatingtext = string.IsNullOrEmpty(psuedoLocalizationValue) ? _bloatingDefaultValue.ToString(CultureInfo.InvariantCulture) : psuedoLocalizationValue;

            BloatingPercentage = _initialBloatingValue = defaulBloatingtext;
        }

        private async Task OnSaveCommandAsync()
        {
            // If neither the flag nor the text differs from what Initialize loaded, the command
            // does nothing and the screen stays open.
            if (PsuedoLocalizationEnabled != _initialLocalizationFlagValue || BloatingPercentage != _initialBloatingValue)
            {
                List<Task> tasks = new List<Task>();

                if (PsuedoLocalizationEnabled)
                {
                    var isParsed = double.TryParse(BloatingPercentage, out var bloatingValueResult);

                    // An empty or unparsable entry such as "" gives the service 40, but the raw
                    // text is still what gets cached.
                    var newValue = isParsed ? bloatingValueResult : _bloatingDefaultValue;
                    // Replaces the ILocalizationService singleton, so later lookups get the
                    // pseudo-localization service.
                    Mvx.IoCProvider.RegisterSingleton<ILocalizationService>(new PseudoLocalizationService(newValue));

                    var putResult = CacheHelper.InsertObject("PsuedoLocalizationValue", BloatingPercentage, CacheType.Memory, false);
                    tasks.Add(putResult);
                }
                else
                {
                    if (!PsuedoLocalizationEnabled)
                    {
                        Mvx.IoCProvider.RegisterSingleton<ILocalizationService>(new LocalizationService());

                        // Turning the feature off clears the cached percentage, so the next
                        // Initialize shows the default of 40.
                        var putResult = CacheHelper.InsertObject("PsuedoLocalizationValue", "", CacheType.Memory, false);
                        tasks.Add(putResult);
                    }
                }

                var result = CacheHelper.InsertObject("isPsuedoLocalization", PsuedoLocalizationEnabled, CacheType.Memory, false);
                tasks.Add(result);

                // All cache writes finish before localization is reinitialized from the newly
                // registered service.
                await Task.WhenAll(tasks);

                await Mvx.IoCProvider.Resolve<ILocalizationService>().InitializeAsync();
                // The menu items are rebuilt from TextSource so they pick up the reloaded text.
                AppServices.AppRepository.SetMenuItems(TextSource);

                await Infra.AppServices.GetIocDependcy<INavigationService>().CloseViewModel(this);
                AppServices.ApplicationProvider.HideKeyBoard();
            }
        }
    }
}
