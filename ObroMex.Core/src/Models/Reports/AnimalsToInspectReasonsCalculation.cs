/*
 * Holds the JSON that ReportCellDataContext parses to show a cell's most important inspection
 * reason.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace ObroMex.Core.Models.Reports
{
    public class AnimalsToInspectReasonsCalculation
    {
        public string MostImportantReport { get; set; }
        public List<object> RestOfReports { get; set; }
    }
}
