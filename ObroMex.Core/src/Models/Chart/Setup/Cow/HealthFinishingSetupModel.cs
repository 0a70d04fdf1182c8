/*
 * Setup for the finishing health chart: the inherited events setup plus its series setup.
 */
namespace ObroMex.Core.Models.Chart.Setup.Cow
{
    public class HealthFinishingSetupModel : BaseSetupModel
    {
        public HealthFinishingSetupSeries Series { get; set; }
    }
}
