/*
 * Drives the sort screen. Initialize fetches the stored SortFilterModel for the passed key, lists
 * its non-default sort options, and preselects the stored choice (or the first option) with its
 * direction. Picking an option or a direction changes only screen state until apply or
 * save-preferences runs UpdateSortParameters. That method writes the direction into the chosen
 * option and records it as SortOptionSelected. SortItems holds the stored SortModel objects
 * themselves, so the IsSelected flags set on a pick land on them at once.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows.Input;
using System.Linq;
using ObroMex.Core.Infra.ExtensionMethods;
using ObroMex.Core.Models.Filters;
using ObroMex.Core.Messages;
using ObroMex.Core.Models.Infra;
using ObroMex.Core.Models.NavigationsArgs;
using ObroMex.Core.Models.Reports;
using MvvmCross.Commands;

namespace ObroMex.Core.ViewModels.Setup.Filters
{
    public class SortViewModel : BaseSetupViewModel<InitParamsWithType<ActionEventToolbarParams>>
    {
        private SortFilterModel _sortFilterModel;

        public override async Task Initialize()
        {
            await base.Initialize();

            _sortFilterModel = AppServices.AppRepository.SortFilterCollection.AddOrGet(NavigationParameter.Paramater.Key);

            ToolbarWrapper.HasMenu = NavigationParameter.Paramater.HasMenu;
            ToolbarWrapper.HasSavePreferencesButton = NavigationParameter.Paramater.HasSavePreferencesButton;
            // The save delegate comes from the caller. Without it, SavePreferencesCommand does
            // nothing at all.
            SavePreferencesCommandDelegate = NavigationParameter.Paramater.SavePreferences;

            // SortItems must be filled before SortItem is assigned, because the SortItem setter
            // marks IsSelected only when the list is non-empty.
            SortItems = _sortFilterModel.SortOptions.Where(s => !s.IsDefault).ToList();
            SortItem = _sortFilterModel.SortOptionSelected ?? SortItems.FirstOrDefault();

            if (SortItem != null)
            {
                // With no options and no stored choice, SortItem is null and the direction falls
                // back to ascending.
                IsAscending = SortItem.IsAscending;
            }
            else
            {
                IsAscending = true;
            }
        }

        private Func<Task<WebResult<ReportSortSavingModel>>> SavePreferencesCommandDelegate { get; set; }

        protected override async Task OnApplyWithoutSavingCommand()
        {
            UpdateSortParameters();
            AppServices.MvxMessenger.Publish(new RefreshMessage(this, true));
            await base.OnApplyWithoutSavingCommand();
        }

        protected override async Task OnCancel()
        {
            AppServices.MvxMessenger.Publish(new RefreshMessage(this, false));
            await base.OnCancel();
        }

        /// <summary>
        /// Starts as an empty SortModel, so SortItem is non-null before Initialize runs.
        /// </summary>
        private SortModel _sortItem = new SortModel();

        private ICommand _setAscendingCommand;
        public ICommand SetAscendingCommand
        {
            get
            {
                _setAscendingCommand = _setAscendingCommand ?? new MvxCommand(() =>
                {
                    IsAscending = true;
                });
                return _setAscendingCommand;
            }
        }

        private ICommand _setDescendingCommand;
        public ICommand SetDescendingCommand
        {
            get
            {
                _setDescendingCommand = _setDescendingCommand ?? new MvxCommand(() =>
                {
                    IsAscending = false;
                });
                return _setDescendingCommand;
            }
        }

        private MvxCommand<SortModel> _sortSelectedCommand;

        public ICommand SortSelectedCommand
        {
            get
            {
                _sortSelectedCommand = _sortSelectedCommand ?? new MvxCommand<SortModel>(OnSelectSort);
                return _sortSelectedCommand;
            }
        }

        private void OnSelectSort(SortModel model)
        {
            SortItem = model;
        }

        private List<SortModel> _sortItems;
        public List<SortModel> SortItems
        {
            get
            {
                return _sortItems;
            }
            set
            {
                SetProperty(ref _sortItems, value);
            }
        }

        public SortModel SortItem
        {
            get
            {
                return _sortItem;
            }
            set
            {
                var model = value;
                // A null value skips the flag loop but still clears SortItem. Matching is by key,
                // so a model whose key is not in the list leaves every entry unselected.
                if (model != null && SortItems.IsNotNullOrEmpty())
                {
                    foreach (var sortModel in SortItems)
                    {
                        sortModel.IsSelected = sortModel.Key == model.Key;
                    }
                }
                SetProperty(ref _sortItem, model);
            }
        }

        private bool _isAscending;
        public bool IsAscending
        {
            get
            {
                return _isAscending;
            }
            set
            {
                SetProperty(ref _isAscending, value);
                // The two colour strings swap, so the active direction's button gets "#1999D6" and
                // the other gets "#003040".
                if (_isAscending)
                {
                    AscendingColor = "#1999D6";
                    DecendingColor = "#003040";
                }
                else
                {
                    AscendingColor = "#003040";
                    DecendingColor = "#1999D6";
                }
            }
        }

        private string _ascendingColor;

        public string AscendingColor
        {
            get
            {
                return _ascendingColor;
            }
            set
            {
                SetProperty(ref _ascendingColor, value);
            }
        }


        private string _decendingColor;

        public string DecendingColor
        {
            get
            {
                return _decendingColor;
            }
            set
            {
                SetProperty(ref _decendingColor, value);
            }
        }

        protected override async Task SavePreferencesCommand()
        {
            if (SavePreferencesCommandDelegate != null)
            {
                // The sort choice is recorded before the delegate runs. The delegate's result is
                // not inspected, and the refresh message and base save follow either way.
                UpdateSortParameters();

                await SavePreferencesCommandDelegate();
                AppServices.MvxMessenger.Publish(new RefreshMessage(this, true));
                await base.SavePreferencesCommand();
            }
        }

        private void UpdateSortParameters()
        {
            if (SortItem != null)
            {
                SortItem.IsAscending = IsAscending;
            }
            // Assigned even when SortItem is null, which clears the stored choice.
            _sortFilterModel.SortOptionSelected = SortItem;
        }
    }
}
