/*
 * A logger that also accepts tag filters, added or removed by string.
 */
using ObroMex.Core.Interfaces;

namespace ObroMex.Core.IProviders
{
    public interface IBradarixProvider:ILogger
    {
        void AddTagFilter(string filter);

        void RemoveTagFilter(string filter);
    }
}
