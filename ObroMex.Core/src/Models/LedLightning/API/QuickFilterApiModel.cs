/*
 * Names a quick filter and says whether it is switched on.
 */
namespace ObroMex.Core.Models.LedLightning.API
{
    public class QuickFilterApiModel
    {
        public string FilterName { get; set; }
        public bool IsFilterOn { get; set; }
    }
}
