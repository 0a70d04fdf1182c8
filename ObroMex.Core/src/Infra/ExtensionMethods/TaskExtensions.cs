using System;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;

namespace ObroMex.Core.Infra.ExtensionMethods
{
    public static class TaskExtensions
    {
        /// <summary>
        /// Fires and forgets the specified task. Make sure to wrap entire continuation in a try/catch if onException is null.</summary>
        /// <param name="task">Task.</param>
        /// <param name="continueOnCapturedContext">If set to <c>true</c> continue on captured context.</param>
        /// <param name="onException">On exception.</param>
        public static async void SafeFireAndForget(this Task task, bool continueOnCapturedContext = true, Action<Exception> onException = null)
        {
            try
            {
                await task.ConfigureAwait(continueOnCapturedContext);
            }
            catch (Exception ex) when (null != onException)
            {
                onException(ex);
            }
        }

        /// <summary>
        /// Returns a Task that is marked as Canceled as soon as the CancellationToken object is canceled
        /// </summary>
        /// <returns>The Task object that corresponds to the canceled CancellationToken object.</returns>
        public static Task AsTask(this CancellationToken cancellationToken)
        {
            var tcs = new TaskCompletionSource<object>();
            // The registration is never disposed, and a token that can never be cancelled gives a
            // task that never completes.
            cancellationToken.Register(() => tcs.TrySetCanceled(), false);

            return tcs.Task;
        }
    }
}
