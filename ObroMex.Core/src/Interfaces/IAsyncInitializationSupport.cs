/*
 * Exposes the task of async initialization for callers to await.
 */
using System.Threading.Tasks;

namespace ObroMex.Core.Interfaces
{
    public interface IAsyncInitializationSupport
    {
        Task AsyncInitializer { get; }
    }
}
