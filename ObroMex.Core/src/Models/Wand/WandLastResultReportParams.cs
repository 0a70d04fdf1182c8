/*
 * Bundles a wand action with its list of result items for a last-result report, and the
 * constructor fills both so neither starts null.
 */
using System.Collections.Generic;

namespace ObroMex.Core.Models.Wand
{
    public class WandLastResultReportParams
    {
        public WandActionModel ActionModel { get; set; }
        public List<WandResultReportItem> ResultItems { get; set; }

        public WandLastResultReportParams()
        {
            ResultItems = new List<WandResultReportItem>();
            ActionModel = new WandActionModel();
        }
    }
}
