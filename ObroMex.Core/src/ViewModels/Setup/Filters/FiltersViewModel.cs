/*
 * Drives the filter screen. Initialize loads the stored filter options for the key passed in, and
 * picking a filter builds a dialog view model of the matching kind. Saving that dialog copies its
 * selection back onto the picked filter. The list shown holds new FilterModel objects built from
 * the non-default options, so dialog edits reach only those objects until apply writes the list
 * back into the shared SortFilterModel. Cancel publishes only a refresh message.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using ObroMex.Core.Helpers;
using ObroMex.Core.Infra.ExtensionMethods;
using ObroMex.Core.Models.Filters;
using ObroMex.Core.Models.Infra;
using ObroMex.Core.Models.NavigationsArgs;
using ObroMex.Core.Models.Reports;
using ObroMex.Core.Models.Reports.Enums;
using ObroMex.Core.Resources.Localization;
using ObroMex.Core.ViewModels.Setup.Filters.FilterDailogs;
using MvvmCross.Commands;
using ObroMex.Core.Messages;

namespace ObroMex.Core.ViewModels.Setup.Filters
{
    public class FiltersViewModel : BaseSetupViewModel<InitParamsWithType<ActionEventToolbarParams>>
    {
        private SortFilterModel _sortFilterModel;
        /// <summary>
        /// Rebuilt each time a filter is picked. It is null when nothing is picked or the filter
        /// type has no dialog.
        /// </summary>
        private BaseFilterDailogViewModel _filterDialogViewModel;

        private List<FilterModel> _filterItems;
        public BaseFilterDailogViewModel FilterDialogViewModel
        {
            get
            {
                return _filterDialogViewModel;
            }
            set
            {
                _filterDialogViewModel = value;
                RaisePropertyChanged(() => FilterDialogViewModel);
            }
        }
        public List<FilterModel> FilterItems
        {
            get
            {
                return _filterItems;
            }
            set
            {
                SetProperty(ref _filterItems, value);
            }
        }

        private FilterModel _filterItemSelected;
        public FilterModel FilterItemSelected
        {
            get
            {
                return _filterItemSelected;
            }
            // Set only through FilterSelectedCommand. Each set rebuilds FilterDialogViewModel, and
            // BuildDialogViewModel relies on this field already holding the new model.
            private set
            {
                _filterItemSelected = value;
                FilterDialogViewModel = BuildDialogViewModel(_filterItemSelected);
            }
        }

        private MvxCommand<FilterModel> _filterSelectedCommand;

        public MvxCommand<FilterModel> FilterSelectedCommand
        {
            get
            {
                // Created on first read and then reused. Picking the same filter again still
                // builds a fresh dialog from its current FiltersSelected.
                _filterSelectedCommand = _filterSelectedCommand ?? new MvxCommand<FilterModel>((model) =>
                {
                    FilterItemSelected = model;
                });
                return _filterSelectedCommand;
            }
        }

        public override async Task Initialize()
        {
            await base.Initialize();
            // The toolbar flags and title come from the navigation parameters. Its key selects,
            // through AddOrGet, the same SortFilterModel entry the sort screen reaches for that
            // key.
            ToolbarWrapper.HasMenu = NavigationParameter.Paramater.HasMenu;
            ToolbarWrapper.HasSavePreferencesButton = NavigationParameter.Paramater.HasSavePreferencesButton;
            ToolbarWrapper.Title = NavigationParameter.StringValue;

            _sortFilterModel = AppServices.AppRepository.SortFilterCollection.AddOrGet(NavigationParameter.Paramater.Key);
            // Default options are left out of the list. Each remaining option is wrapped in a new
            // FilterModel built from it.
            FilterItems = _sortFilterModel.FilterOptions.Where(f => !f.IsDefault).Select(f => new FilterModel(f)).ToList();
        }

        protected override async Task OnApplyWithoutSavingCommand()
        {
            // Options whose key has no match in FilterItems (the defaults left out in Initialize)
            // are appended, so the stored list still holds them once FilterItems replaces it.
            var dataList = _sortFilterModel.FilterOptions.Where(f => !FilterItems.Exists(cf => cf.Key == f.Key));

            FilterItems.AddRange(dataList);
            _sortFilterModel.FilterOptions = FilterItems;
            // The refresh message carries true here and false on cancel, where the stored options
            // are left as they were.
            AppServices.MvxMessenger.Publish(new RefreshMessage(this, true));
            await base.OnApplyWithoutSavingCommand();
        }

        protected override async Task OnCancel()
        {
            AppServices.MvxMessenger.Publish(new RefreshMessage(this, false));
            await base.OnCancel();
        }

        protected override Task SavePreferencesCommand()
        {
            // Adds nothing to the base behaviour. Filter edits are written back only by
            // OnApplyWithoutSavingCommand.
            return base.SavePreferencesCommand();
        }

        private BaseFilterDailogViewModel BuildDialogViewModel(FilterModel filterModel)
        {
            BaseFilterDailogViewModel dialogVm = null;
            if (filterModel == null)
            {
                return null;
            }

            // Each FilterType maps to its own dialog. Only CheckList, Boolean and Search are
            // seeded with values from filterModel.
            switch (filterModel.FilterType)
            {
                case FilterType.CheckList:

                    var tempDialogVm = new FilterDailogCheckListViewModel
                    {
                        Items = new List<FilterCheckListItem>()
                    };
                    // The first row is a combined select/unselect-all row with a null key. Tapping
                    // it unticks every row when all rows, itself included, are ticked, and ticks
                    // every row otherwise.
                    var selectAllItem = FilterHelper.BuildFilterCheckList(null, TextSource[nameof(MobileResources.EventActionView_Select)] + " / " + TextSource[nameof(MobileResources.EventActionView_UnSelect)] + " " + TextSource[nameof(MobileResources.EventActionView_All)], false, null, false, true, (item) =>
                    {
                        if (tempDialogVm.Items.IsNotNullOrEmpty())
                        {
                            var allSelected = tempDialogVm.Items.All(i => i.IsSelected);
                            tempDialogVm.Items.ForEach(i =>
                            {
                                i.IsSelected = !allSelected;
                            });
                        }
                    });

                    tempDialogVm.Items.Add(selectAllItem);
                    // Stays true only while every value row built so far is ticked. With no values
                    // it stays true, so the select-all row starts ticked.
                    var allEntriesSelected = true;

                    if (filterModel.IsNotNull() && filterModel.FilterValues.IsNotNull() && filterModel.FilterValues.Values.IsNotNullOrEmpty())
                    {
                        foreach (var item in filterModel.FilterValues.Values)
                        {
                            // A row starts ticked when its value appears in FiltersSelected.
                            // Tapping it flips it and then sets the select-all row to whether
                            // every other row is ticked. Example: values A and B with only A
                            // selected give A ticked, B unticked and select-all unticked.
                            var dialogItemVm = FilterHelper.BuildFilterCheckList(item.Value, item.ParsedKey.Value, filterModel.FilterValues.IsLocalization, filterModel.FilterValues?.CalculationName, filterModel.FiltersSelected.IsNotNullOrEmpty() && filterModel.FiltersSelected.Any(s => s == item.Value), false, (i) =>
                            {
                                i.IsSelected = !i.IsSelected;
                                selectAllItem.IsSelected = !tempDialogVm.Items.Any(checkItem => !checkItem.IsSelected && checkItem != selectAllItem);
                            });

                            if (allEntriesSelected)
                            {
                                allEntriesSelected = dialogItemVm.IsSelected;
                            }

                            tempDialogVm.Items.Add(dialogItemVm);
                        }
                    }

                    selectAllItem.IsSelected = allEntriesSelected;
                    dialogVm = tempDialogVm;
                    break;
                case FilterType.Boolean:
                    // There are two fixed rows keyed "true" and "false". Each action ticks the
                    // tapped row and unticks the other, so at most one row is ticked after a tap.
                    var tempDialogVmBool = new FilterDailogCheckListViewModel();
                    tempDialogVmBool.Items = new List<FilterCheckListItem>
                    {
                        FilterHelper.BuildFilterCheckList("true", TextSource[nameof(MobileResources.Dailog_Bool_Yes)], false, filterModel.FilterValues?.CalculationName, filterModel.FiltersSelected.IsNotNullOrEmpty() && filterModel.FiltersSelected.Any(s => s == "true"), false,(item) =>
                        {
                            tempDialogVmBool.Items.ForEach(i =>
                            {
                                i.IsSelected = i.Key == item.Key;
                            });
                        }),
                        FilterHelper.BuildFilterCheckList("false", TextSource[nameof(MobileResources.Dailog_Bool_No)], false, filterModel.FilterValues?.CalculationName, filterModel.FiltersSelected.IsNotNullOrEmpty() && filterModel.FiltersSelected.Any(s => s == "false"), false,(item) =>
                        {
                            tempDialogVmBool.Items.ForEach(i =>
                            {
                                i.IsSelected = i.Key == item.Key;
                            });
                        })
                    };

                    dialogVm = tempDialogVmBool;
                    break;
                case FilterType.Search:
                    var searchViewModel = new FilterDailogSearchViewModel();
                    if (filterModel.IsNotNull() && filterModel.FilterValues.IsNotNull() && filterModel.FilterValues.Values.IsNotNullOrEmpty())
                    {
                        // FilterItemSelected is the same object as filterModel here, because the
                        // setter assigns the field before calling this method.
                        searchViewModel.InitSearch(filterModel.FilterValues?.Values.Select(k => k.Value).ToList(),FilterItemSelected.Key == "AnimalIDCalculation");
                    }
                    dialogVm = searchViewModel;
                    break;
                case FilterType.Numeric:
                    // Numeric, DateTime and Date dialogs start without the filter's current
                    // values.
                    dialogVm = new FilterDailogNumericViewModel();
                    break;
                case FilterType.DateTime:
                    dialogVm = new FilterDailogDateTimeViewModel(filterModel.FilterType);
                    break;
                case FilterType.Date:
                    dialogVm = new FilterDailogDateTimeViewModel(filterModel.FilterType);
                    break;
                default:
                    // Unknown types are logged and leave dialogVm null. No SaveAction is attached
                    // and FilterDialogViewModel becomes null.
                    AppServices.LogService.LogInfoAndBreak("Missing FilterType");
                    break;
            }
            if (dialogVm != null)
            {
                // On save, the dialog's condition, selected keys and display strings are copied
                // onto the currently picked filter. A null argument leaves the filter unchanged.
                dialogVm.SaveAction = (vm) =>
                {
                    if (vm != null)
                    {
                        FilterItemSelected.FilterCondition = vm.FilterCondition;
                        FilterItemSelected.FiltersSelected = vm.SelectedKeys;
                        FilterItemSelected.FilterSelectedKeys = vm.DisplayKey;
                        FilterItemSelected.FilterSelectedValues = vm.DisplayValue;
                    }
                };
            }
            return dialogVm;
        }
    }
}
