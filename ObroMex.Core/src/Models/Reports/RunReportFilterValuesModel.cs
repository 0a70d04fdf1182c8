/*
 * Groups the filter values for one calculation name. IsLocalization marks the values as keys that
 * need translation.
 */
using ObroMex.Core.Models.Infra;
using System.Collections.Generic;

namespace ObroMex.Core.Models.Reports
{
    public class RunReportFilterValuesModel
    {
        public string CalculationName { get; set; }

        public List<LocalizedKeyValueModel> Values { get; set; }

        public bool IsLocalization { get; set; }
    }
}
