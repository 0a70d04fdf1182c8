/*
 * Drives a pick-one list built from every SortingReportViewByOption value. Each option gets a
 * localized title and a text color. Choosing an option recolors the old and new choices, hides the
 * list and reports the choice through SelectedViewAction. The constructor preselects the first
 * option, so an item is selected from the start.
 */
using ObroMex.Core.Enums;
using ObroMex.Core.Helpers;
using ObroMex.Core.Infra;
using ObroMex.Core.Models.Infra;
using ObroMex.Core.ViewModels;
using MvvmCross;
using MvvmCross.Commands;
using MvvmCross.Plugin.Messenger;
using MvvmCross.ViewModels;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;

namespace ObroMex.Core.Models.SortingGate
{
    public class SortingReportViewByFilterModel : BaseViewModel<InitParams>
    {
        #region Fields

        private readonly string _selectedItemTextColor = "#01646E";
        private readonly string _unselectedItemTextColor = "#053040";

        #endregion

        #region Private Properties

        private ObservableCollection<SelectItemExtendedModel<SortingReportViewByOption>> _viewByOptionsItemSource;
        private SelectItemExtendedModel<SortingReportViewByOption> _viewByOptionSelectedItem;
        private bool _isVisible;

        #endregion

        #region Properties

        public ObservableCollection<SelectItemExtendedModel<SortingReportViewByOption>> ViewByOptionsItemSource
        {
            get => _viewByOptionsItemSource;
            set => SetProperty(ref _viewByOptionsItemSource, value);
        }

        public SelectItemExtendedModel<SortingReportViewByOption> ViewByOptionSelectedItem
        {
            get => _viewByOptionSelectedItem;
            set
            {
                // The previous item is recolored before SetProperty, because afterwards the field
                // holds the new item. Reselecting the same item recolors it twice, leaves it in
                // the selected color and still raises the callback.
                if (_viewByOptionSelectedItem != null)
                {
                    _viewByOptionSelectedItem.TextColor = _unselectedItemTextColor;
                }
                
                SetProperty(ref _viewByOptionSelectedItem, value);

                _viewByOptionSelectedItem.TextColor = _selectedItemTextColor;

                // The Task returned by SelectedViewAction is not awaited, so the setter returns
                // before the callback finishes. During the constructor SelectedViewAction is still
                // null, so the first selection calls nothing.
                IsVisible = false;
                SelectedViewAction?.Invoke(_viewByOptionSelectedItem.Model);
            }
        }

        public bool IsVisible
        {
            get => _isVisible;
            set => SetProperty(ref _isVisible, value);
        }
        #endregion

        public Func<SortingReportViewByOption, Task> SelectedViewAction { get; set; }

        #region Constructors
        public SortingReportViewByFilterModel()
        {
            // Titles come from TextSource, keyed by each value's enum name. Every item starts in
            // the unselected color.
            var items = SearchHelper.GetExtendedSelectItemsSource(
                ((SortingReportViewByOption[])Enum.GetValues(typeof(SortingReportViewByOption))).ToList()
                    .Cast<SortingReportViewByOption>().ToList(),
                s => TextSource[s.ToString()], _unselectedItemTextColor);

            ViewByOptionsItemSource = new ObservableCollection<SelectItemExtendedModel<SortingReportViewByOption>>(items);
            ViewByOptionSelectedItem = ViewByOptionsItemSource.FirstOrDefault();
        }
        #endregion
    }
}
