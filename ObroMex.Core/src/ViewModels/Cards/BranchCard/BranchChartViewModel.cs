/*
 * Adapts the shared chart tab to a branch: graph data comes from the branch graph call. When the
 * branch consistency graph is selected, the result's consistency values are copied into
 * ConsistencyInfo and a last-days series is built; any other graph clears the severity.
 */
using ObroMex.Core.Helpers;
using ObroMex.Core.Models.Chart;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using ObroMex.Core.Models.Chart.Enums;
using ObroMex.Core.Models.Infra;

namespace ObroMex.Core.ViewModels.Cards.BranchCard
{
	public class BranchChartViewModel : BaseChartViewModel
	{
		public StandardGraphModel ConsistencyLastDaysSeries { get; private set; }

		public BranchChartViewModel(BranchCardViewModel parent, Action<string> setLeftTextToolbar) : base(parent, setLeftTextToolbar)
		{
		}


		public override async Task RefreshChartDataExtension()
		{
			await base.RefreshChartDataExtension();
			if (SelectedGraph.GraphType == GraphType.BranchConsistencyGraph)
			{
				ConsistencyInfo.SetInfo(
					GraphResult.ConsistencySeverity,
					GraphResult.LastDaysAverage,
					GraphResult.LastDaysConsistency);

				ConsistencyLastDaysSeries = new StandardGraphModel
				{
					Values = new List<PointModel>(),
					SeriesName = SeriesNames.X
				};

				var daysAgo = GraphResult.LastDaysAverage;

				// i runs from 7 down to 0, giving eight points, each with Y equal to
				// LastDaysAverage, so the series draws a flat line at that average.
				for (var i = 7; i >= 0; i--)
				{
					var date = DateTime.Now;
					date.AddDays(-i);

					ConsistencyLastDaysSeries.Values.Add(new PointModel
					{
						Y = daysAgo
					});
				}
			}
			else
				ConsistencyInfo.ConsistencySeverity = null;
		}

		public override Task<WebResult<GraphResultModel>> GetGraphResult(int cowId, int graphId, string series = null, string events = null, string days = null)
		{
			return AppServices.DataService.GetBranchGraphData(cowId, graphId, series, events);
		}
	}
}
