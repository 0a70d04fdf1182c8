/*
 * Loads expected-calving graph data before any chart setting is chosen, turns it into a pregnant
 * series and a bred series, and works out the y-axis scale for them. SetCurrentChartSetting drives
 * the flow. It first awaits the fetch, which stores the converted series in GraphResult and the
 * server's setup in ExpectedCalvingSetup. It then reuses the cached setting for the
 * ExpectedCalving key, or builds a new one seeded from that setup and caches it.
 * HandleYAxisResolution reads both GraphResult and the current setting's setup, so it depends on
 * SetCurrentChartSetting having run first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using ObroMex.Core.Enums;
using ObroMex.Core.Helpers;
using ObroMex.Core.Interfaces;
using ObroMex.Core.Models.Chart;
using ObroMex.Core.Models.Chart.Enums;
using ObroMex.Core.Models.Infra;
using ObroMex.Core.ViewModels.Cards;
using ObroMex.Core.ViewModels.Chart;
using ObroMex.Core.Models.Chart.ExpectedCalving;
using ObroMex.Core.Infra.ExtensionMethods;

namespace ObroMex.Core.ViewModels.ExpectedCalving.Chart
{
    public class ExpectedCalvingChartViewModel : BaseChartViewModel
    {
        private ExpectedCalvingSetup _expectedCalvingSetup;
        private List<ChartLegendItem> _displayLegendItems;

        /// <summary>
        /// Filled from the setup returned with the graph data during conversion, and used to seed a
        /// new setting when no usable cached one exists.
        /// </summary>
        public ExpectedCalvingSetup ExpectedCalvingSetup
        {
            get => _expectedCalvingSetup;
            set => SetProperty(ref _expectedCalvingSetup, value);
        }

        public List<ChartLegendItem> DisplayLegendItems
        {
            get => _displayLegendItems;
            set => SetProperty(ref _displayLegendItems, value);
        }

        public ExpectedCalvingChartViewModel(
            IBaseEntityCardViewModel parentCard,
            Action<string> setLeftTextToolbar) : base(parentCard, setLeftTextToolbar)
        {
            HasSetupMenu = false;
            EnforceSetupMustHaveAtLeastOneChoice = true;
        }

        public override async Task SetCurrentChartSetting()
        {
            await GetGraphResultPrematurely();

            var key = GraphType.ExpectedCalving;

            if (_chartSettings != null && _chartSettings.ContainsKey(key))
                CurrentChartSetting = _chartSettings[key];
            else CurrentChartSetting = null;

            // A missing cached setting, or one without a setup, is replaced. If the fetch failed,
            // the setup passed here is whatever ExpectedCalvingSetup held before, possibly null.
            if (CurrentChartSetting == null || !CurrentChartSetting.HasSetup)
            {
                var currentSetting = new ExpectedCalvingSettingViewModel();

                currentSetting.SetSetupModel(ExpectedCalvingSetup);

                CurrentChartSetting = currentSetting;
            }

            if (CurrentChartSetting != null)
                _chartSettings.AddOrUpdate(key, CurrentChartSetting);
            else
                BuildLegend();
        }

        public override Task SetGraphResult()
        {
            return Task.CompletedTask;
        }

        /// <summary>
        /// Only one graph type exists, so the type selector is hidden and the single option is
        /// selected straight away.
        /// </summary>
        public override void SetPossibleGraphTypes()
        {
            IsVisibleSelectedGraphView = false;

            var items = new List<ChartTypeItem>();

            var option = new ChartTypeItem(GraphType.ExpectedCalving, 0)
            {
                IsLast = true
            };

            items.Add(option);
            GraphTypesItems = items;
            SelectedGraph = option;
        }

        public override Task SetChartType(ChartTypeItem graphType)
        {
            SelectedGraph = graphType;

            return Task.CompletedTask;
        }

        public override Task<WebResult<GraphResultModel>> GetGraphResult(int cowId, int graphId, string series = null, string events = null, string days = null)
        {
            return null;
        }

        /// <summary>
        /// Runs on a thread-pool task. Each source point becomes two points with the same X: one in
        /// the Pregnant series and one in the Bred series. For example, a point with X=3,
        /// Pregnant=5 and Bred=8 yields (3,5) in Pregnant and (3,8) in Bred. Pregnant is always
        /// added to the result first.
        /// </summary>
        private Task<GraphResultModel> ConvertToGraphResultModel(ExpectedCalvingGraphResultModel modelToConvert)
        {
            return Task.Run(() =>
            {
                ExpectedCalvingSetup = modelToConvert.Setup;

                var resultModel = new GraphResultModel
                {
                    Series = new List<StandardGraphModel>()
                };

                var pregSeries = new StandardGraphModel
                {
                    SeriesName = SeriesNames.Pregnant,
                    Values = new List<PointModel>()
                };

                var bredSeries = new StandardGraphModel
                {
                    SeriesName = SeriesNames.Bred,
                    Values = new List<PointModel>()
                };


                modelToConvert.Series.ForEach(s =>
                {
                    var pregPoint = new PointModel
                    {
                        X = s.X,
                        Y = s.Pregnant
                    };

                    pregSeries.Values.Add(pregPoint);

                    var bredPoint = new PointModel
                    {
                        X = s.X,
                        Y = s.Bred
                    };

                    bredSeries.Values.Add(bredPoint);
                });

                resultModel.Series.Add(pregSeries);
                resultModel.Series.Add(bredSeries);

                return resultModel;
            });
        }

        /// <summary>
        /// The category label shows only month and year. Any value containing "nan", in any letter
        /// case (for example "NaN"), is shown as blank. Legend items marked empty are left
        /// untouched.
        /// </summary>
        public override void UpDateLegendDateAndTime(string val, DateTime date, SeriesNames seriesName, Boolean isWarning)
        {
            CategoryValue = AppServices.DateTimeProvider.GetDateTimeFormatted(date, "MMM yyyy");

            var legendItem = LegendItems.FirstOrDefault(l => l.Setting.SeriesName == seriesName);
            if (legendItem != null && !legendItem.IsEmpty)
            {
                legendItem.Value = val.ToLower().Contains("nan") ? string.Empty : val;
                legendItem.SetWarningColor(isWarning);
            }
        }

        /// <summary>
        /// Both maxima start at -1, so a series turned off in the setup never wins Math.Max. If an
        /// enabled series has no maximum (null), the result stays (-1, -1). Below 10 the interval
        /// is 1 and the maximum stays -1. Otherwise the interval is the max divided by 10 and
        /// rounded up, and the maximum is the next interval multiple above max. For example, 47
        /// gives interval 5 and maximum 50, and 100 gives interval 10 and maximum 110. Doubles are
        /// truncated first, so 9.8 counts as 9.
        /// </summary>
        public (double Interval, int MaximumValue) HandleYAxisResolution()
        {
            var maximumValue = -1;
            var yAxisInterval = -1d;

            double? bredMax = -1;
            double? pregnantMax = -1;

            // The cast requires the current setting's setup model to be an ExpectedCalvingSetup.
            if (((ExpectedCalvingSetup)CurrentChartSetting.ProtectedSetupModel).Pregnant)
            {
                pregnantMax = ChartHelper.FindSeriesMaxValue(GraphResult.Series, SeriesNames.Pregnant);
            }

            if (((ExpectedCalvingSetup)CurrentChartSetting.ProtectedSetupModel).Bred)
            {
                bredMax = ChartHelper.FindSeriesMaxValue(GraphResult.Series, SeriesNames.Bred);
            }

            if (pregnantMax != null && bredMax != null)
            {
                var max = (int)Math.Max(pregnantMax.Value, bredMax.Value);

                if (max < 10)
                {
                    yAxisInterval = 1;
                }
                else
                {
                    yAxisInterval = Math.Ceiling((max) / 10d);
                    maximumValue = ((((int)(max / yAxisInterval)) + 1) * (int)yAxisInterval);
                }

            }

            return (yAxisInterval, maximumValue);
        }

        /// <summary>
        /// On success GraphResult is replaced. On an unsuccessful result a server error is shown,
        /// and on an exception it is logged. In both of those cases GraphResult keeps its old
        /// value. IsLoading is cleared in finally, including after the early return.
        /// </summary>
        private async Task GetGraphResultPrematurely()
        {
            try
            {
                IsLoading = true;

                var result = await AppServices.DataService.GetExpectedCalvingGraph();

                if (result.SucessWithData)
                {
                    GraphResult = await ConvertToGraphResultModel(result.Data);

                    return;
                }

                ErrorHelper.ShowInternalServerError();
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

        /// <summary>
        /// Builds a fixed two-item legend, Pregnant first, from the helper's defaults rather than
        /// from any setup.
        /// </summary>
        private void BuildLegend()
        {
            var items = new List<ChartLegendItem>();
            items.Add(ChartHelper.GetChartLegendItem(SeriesNames.Pregnant));
            items.Add(ChartHelper.GetChartLegendItem(SeriesNames.Bred));
            LegendItems = items;
        }
    }
}
