using ObroMex.Core.Interfaces;

namespace ObroMex.Core.IProviders
{
    /// <summary>
    /// Declares no members of its own; everything comes from ILogger.
    /// </summary>
    public interface ILogFileProvider : ILogger
    {
    }
}
