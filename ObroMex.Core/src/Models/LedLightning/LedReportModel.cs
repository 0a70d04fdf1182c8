/*
 * Builds a report's display name, icon and tint color. BeefOperations gets a fixed cow icon and
 * color, and every other category asks ReportHelper for both.
 */
using ObroMex.Core.Models.Reports.Enums;
using ObroMex.Core.Helpers;

namespace ObroMex.Core.Models.LedLightning
{
	public class LedReportModel
	{
		public string Name { get; set; }
		public string IconName { get; set; }
		public string TintColor { get; set; }

		public LedReportModel(string reportName, ReportCategory reportCategory)
		{
			Name = reportName;

			if (reportCategory == ReportCategory.BeefOperations)
			{
				IconName = "cow";
				TintColor = "#178B82";
			}
			else
			{
				IconName = ReportHelper.GetIconByReportCategory(reportCategory);
				TintColor = ReportHelper.GetIconColorByReportCategory(reportCategory);
			}

		}
	}
}
