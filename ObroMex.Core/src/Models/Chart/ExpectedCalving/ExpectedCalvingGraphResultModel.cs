/*
 * Expected-calving chart result: the widget setup plus the list of chart points.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace ObroMex.Core.Models.Chart.ExpectedCalving
{
    public class ExpectedCalvingGraphResultModel
    {
        public ExpectedCalvingSetup Setup { get; set; }

        public List<ExpectedCalvingPointModel> Series { get; set; }
    }
}
