/*
 * Setup for the health chart: the inherited events setup plus the health series setup.
 */
namespace ObroMex.Core.Models.Chart.Setup.Cow
{
    public class HealthSetupModel : BaseSetupModel
    {
        public HealthSetupSeries Series { get; set; }
    }
}
