/*
 * Loads every KPI from the data service, keeps those whose category matches the navigation
 * parameter, and exposes them as KpiWrapper items for a list. Initialize, the refresh command and
 * a successful favorite change all rebuild the list through BuildKpiItems. Each rebuild raises
 * InvalidateList first and then replaces KpiItems with a new collection. Favorites are sorted
 * first and start expanded. SetFaivoriteItem lets admins or farm managers change the favorite for
 * the current category.
 */
using ObroMex.Core.Enums;
using ObroMex.Core.Helpers;
using ObroMex.Core.Infra;
using ObroMex.Core.Infra.ExtensionMethods;
using ObroMex.Core.Interfaces;
using ObroMex.Core.Models.Infra;
using ObroMex.Core.Models.KPI;
using ObroMex.Core.Models.KPI.Wrappers;
using ObroMex.Core.Models.Reports.Enums;
using ObroMex.Core.Models.Wrappers;
using MvvmCross.Commands;
using MvvmCross.ViewModels;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;

namespace ObroMex.Core.ViewModels.KPI
{
    public class KpiBrowserViewModel : BaseViewModel<ReportCategory>
    {
        /// <summary>
        /// Read from NavigationParameter on each use, so filtering and the favorite request both
        /// use the category this view model was navigated with.
        /// </summary>
        private ReportCategory _categoryKpi => NavigationParameter;
        private ObservableCollection<KpiWrapper> _kpiItems;

        #region Events

        /// <summary>
        /// The explicit add and remove over a private delegate let outside code subscribe, while
        /// only this class can raise the event.
        /// </summary>
        private event Action _invalidateList;
        public event Action InvalidateList
        {
            add { _invalidateList += value; }
            remove { _invalidateList -= value; }
        }

        #endregion

        #region Properties

        public ObservableCollection<KpiWrapper> KpiItems
        {
            get => _kpiItems;
            set
            {
                SetProperty(ref _kpiItems, value);
            }
        }

        private bool _isRefreshing;

        public bool IsRefreshing
        {
            get => _isRefreshing;
            set
            {
                _isRefreshing = value;
                RaisePropertyChanged(() => IsRefreshing);
            }
        }

        #endregion

        #region Commands

        private ICommand _refreshCommand;
        /// <summary>
        /// Created once on first access. A refresh goes through the same BuildKpiItems path as
        /// Initialize, which also clears IsRefreshing when it finishes.
        /// </summary>
        public ICommand RefreshCommand => _refreshCommand ?? (_refreshCommand = new MvxAsyncCommand(BuildKpiItems));

        private ICommand _selectedItemCommand;

        /// <summary>
        /// The tapped wrapper only has its IsOpen flag flipped, which expands or collapses that
        /// row.
        /// </summary>
        public ICommand SelectedItemCommand
            => _selectedItemCommand ?? (_selectedItemCommand = new MvxCommand<KpiWrapper>(OnSelectedItemCommand));

        #endregion

        public override async Task Initialize()
        {
            await base.Initialize();
            await BuildKpiItems();
        }

        #region Methods

        /// <summary>
        /// When the call fails or returns no data, the list becomes empty rather than keeping the
        /// old items.
        /// </summary>
        private async Task BuildKpiItems()
        {
            var items = await AppServices.DataService.GetAllKpi();
            var kpiItems = new System.Collections.Generic.List<KpiWrapper>();

            if (!items.HasError && items.HasData)
            {
                // OrderByDescending on a bool puts favorites first, and LINQ's stable sort keeps
                // the service order within each group. Passing IsFavorite as isOpen makes
                // favorites start expanded.
                foreach (var itemModel in items.Data.Where(d => d.Category == _categoryKpi).OrderByDescending(d => d.IsFavorite))
                {
                    kpiItems.Add(ConvertModelToWrapper(itemModel, itemModel.IsFavorite));
                }
            }

            // Subscribers are notified before KpiItems is replaced.
            _invalidateList?.Invoke();
            KpiItems = new ObservableCollection<KpiWrapper>(kpiItems);
            IsRefreshing = false;
        }

        /// <summary>
        /// Users who are not admins or farm managers get a silent return. On success a done notice
        /// is shown and the list is rebuilt. Failures show an error model, and exceptions are
        /// logged. The finally block always clears IsLoading.
        /// </summary>
        public async Task SetFaivoriteItem(KpiName name)
        {
            try
            {
                if (!AppServices.BizModelRepository.IsAdminOrFarmManager())
                    return;

                IsLoading = true;
                var favorite = new FavoriteKpi { Category = _categoryKpi, NewFavorite = name };

                var result = await AppServices.DataService.UpdateFavoriteKpi(favorite);

                // Both the call result (success with data) and the payload's own Succeeded flag
                // must be true.
                if(result.SucessWithData  && result.Data.Succeeded)
                {
                    AppServices.NotifyUserProvider.ShowDone();
                    await BuildKpiItems();
                    return;
                }

                ErrorHelper.ShowErrorModel(result, "General_ErrorTitle");
            }
            catch (Exception ex)
            {
                AppServices.LogService.HandleException(ex);
            }
            finally
            {
                IsLoading = false;
            }
        }

        private void OnSelectedItemCommand(KpiWrapper wrapper)
        {
            wrapper.IsOpen = !wrapper.IsOpen;
        }

        private KpiWrapper ConvertModelToWrapper(KpiModel model, bool isOpen)
        {
            // A null MainValue gives false, not an exception.
            var isPercentage = model.MainValue?.Type == KpiValueType.Percentage;

            var sectionList = new System.Collections.Generic.List<RangeInfoWrapper>();

            foreach (var section in model.Graph.Sections)
            {
                var backgroundColor = ReportHelper.GetIconColorByKpiColorCode(section.ColorCode);
                // Each graph section becomes a range with its own limits and a color mapped from
                // its KPI color code.
                sectionList.Add(new RangeInfoWrapper(section.MinSectionLimit, section.MaxSectionLimit, backgroundColor));
            }

            float? currentValue = null;
            // Without a graph value, CurrentValue stays null.
            if (model.GraphValue != null)
            {
                currentValue = (float)(double)model.GraphValue;
            }

            var breeding = new BreedingWindowWrapper(sectionList.ToArray())
            {
                GraphType = model.Graph.Type.GetValueOrDefault(),
                CurrentValue = currentValue
            };

            // Color point positions are percentages of the span from breeding.MinValue to
            // breeding.MaxValue. For example, with min 0, max 200 and position 25, the result is
            // 25 * 200 / 100 + 0 = 50.
            if (breeding.GraphType == KpiGraphType.Gradient && model.Graph?.ColorPoints.IsNotNullOrEmpty() == true)
            {
                var minPoint = breeding.MinValue;
                var dis = breeding.MaxValue - breeding.MinValue;
                var list = new System.Collections.Generic.List<(double Point, string ColorCode)>();
                foreach (var item in model.Graph.ColorPoints)
                {
                    var position = item.Position * dis / 100d + minPoint;
                    var colorcode = ReportHelper.GetIconColorByKpiColorCode(item.ColorCode);

                    list.Add(new ValueTuple<double, string>(position, colorcode));
                }

                breeding.GradientColor = list;
            }

            // The display texts come from keys built on the KPI name. A name Foo reads
            // Enum_KpiName_Foo and Discription_KpiName_Foo.
            return new KpiWrapper(this, model.Name, model.MainValue?.Value, model.SecondaryValue?.Value, model.ColorCode, isPercentage)
            {
                BreedingWindow = breeding,
                KpiName = TextSource[$"Enum_{nameof(KpiName)}_{model.Name}"],
                DiscriptionKpi = TextSource[$"Discription_{nameof(KpiName)}_{model.Name}"],
                IsFavotite = model.IsFavorite,
                IsOpen = isOpen
            };
        }

        #endregion
    }
}
