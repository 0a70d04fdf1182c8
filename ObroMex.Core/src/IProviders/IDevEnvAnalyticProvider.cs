/*
 * An analytics sink that also exposes its output as a single AnalyticOutput string.
 */
using ObroMex.Core.Interfaces;

namespace ObroMex.Core.IProviders
{
    public interface IDevEnvAnalyticProvider:IAnalytic
    {
        string AnalyticOutput { get; }
    }
}
