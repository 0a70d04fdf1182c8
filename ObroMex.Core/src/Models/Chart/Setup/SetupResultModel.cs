/*
 * Outcome of saving a chart setup for a graph id. Failures starts as an empty list rather than
 * null.
 */
using System.Collections.Generic;

namespace ObroMex.Core.Models.Chart.Setup
{
    public class SetupResultModel
    {
        public SetupResultModel()
        {
            Failures = new List<SetupErrorModel>();
        }

        public bool Succeeded { get; set; }

        public List<SetupErrorModel> Failures { get; set; }

        public int GraphId { get; set; }
    }
}
