// Stand-in for MvvmCross (main-thread dispatch contract): only the members ObroMex calls.
using System;
using System.Threading.Tasks;

namespace MvvmCross.Base
{
    // The platform registers the implementation; it must run the action inline when already on the main thread.
    public interface IMvxMainThreadAsyncDispatcher
    {
        Task ExecuteOnMainThreadAsync(Action action, bool maskExceptions = true);
    }

    internal static class MvxMainThread
    {
        // Runs the action through the registered dispatcher, or right here when none is registered.
        public static Task Run(Action action)
        {
            if (Mvx.IoCProvider.TryResolve(out IMvxMainThreadAsyncDispatcher dispatcher) && dispatcher != null)
            {
                return dispatcher.ExecuteOnMainThreadAsync(action);
            }

            action();
            return Task.CompletedTask;
        }
    }
}
