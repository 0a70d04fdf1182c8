/*
 * Chart point that adds optional bred and pregnant values.
 */
namespace ObroMex.Core.Models.Chart.ExpectedCalving
{
    public class ExpectedCalvingPointModel : PointModel
    {
        public double? Bred { get; set; }
        public double? Pregnant { get; set; }
    }
}
