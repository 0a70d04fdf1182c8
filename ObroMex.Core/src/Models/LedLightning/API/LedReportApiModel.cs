/*
 * Holds the LED report's list of animals, which is not initialized here.
 */
using System.Collections.Generic;

namespace ObroMex.Core.Models.LedLightning.API
{
    public class LedReportApiModel
    {
        public List<LedReportAnimalApiModel> Animals { get; set; }
    }
}
