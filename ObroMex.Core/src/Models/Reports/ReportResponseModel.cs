/*
 * Holds one report run: metadata, column definitions, rows as string-keyed value maps, and
 * coloring, navigation and actions tied to row numbers.
 */
using System.Collections.Generic;

namespace ObroMex.Core.Models.Reports
{
    public class ReportResponseModel
    {
        public RunReportMetaDataModel Meta { get; set; }

        public List<ReportColumnModel> Columns { get; set; }

        public List<Dictionary<string, object>> Rows { get; set; }

        public List<ReportCellColorModel> Coloring { get; set; }

        public List<ReportRowNavigationModel> Navigation { get; set; }

        public object HiddenFieldValues { get; set; }

        public List<RowActionsModel> RowActions { get; set; }
    }
}
