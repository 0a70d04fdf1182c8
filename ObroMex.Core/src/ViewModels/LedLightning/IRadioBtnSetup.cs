/*
 * Exposes a blink selector view model and a string-keyed text source for radio button setup.
 */
using ObroMex.Core.Infra;
using ObroMex.Core.ViewModels.WorkingList;

namespace ObroMex.Core.ViewModels.LedLightning
{
    public interface IRadioBtnSetup
    {
        BlinkSelectorViewModel BlinkSelectorViewModel { get; set; }
        IndexerProvider<string, string> TextSource { get; }
    }
}
