/*
 * Base for chart setup models, holding the setup of the events shown on the chart.
 */
using Newtonsoft.Json;

namespace ObroMex.Core.Models.Chart.Setup
{
    public class BaseSetupModel
    {
        public SetupInfoModel Events { get; set; }
    }
}
