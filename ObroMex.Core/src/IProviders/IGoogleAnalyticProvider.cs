using ObroMex.Core.Interfaces;

namespace ObroMex.Core.IProviders
{
    /// <summary>
    /// Declares no members of its own; everything comes from IAnalytic.
    /// </summary>
    public interface IGoogleAnalyticProvider : IAnalytic
    {
    }
}
