/*
 * Runs a callback repeatedly on the thread pool: after an initial delay it fires, then waits
 * period milliseconds, until the runtime budget is used up or the timer is cancelled. The timer is
 * itself a CancellationTokenSource, so cancelling it ends the loop. The non-generic CustomTimer
 * fixes the state type to object.
 */
using System;
using System.Threading;
using System.Threading.Tasks;

namespace ObroMex.Core.Infra
{
    internal class CustomTimer : CustomTimer<object>
    {
    }

    internal class CustomTimer<T> : CancellationTokenSource, IDisposable
    {
        private CancellationTokenSource _delayCancellation;

        /// <summary>
        ///     The async timer.
        /// </summary>
        /// <param name="callback">
        ///     The callback.
        /// </param>
        /// <param name="state">
        ///     The state.
        /// </param>
        /// <param name="period">
        ///     The period.
        /// </param>
        /// <param name="dueTime">
        ///     The due time.
        /// </param>
        /// <exception cref="ArgumentException">
        /// </exception>
        /// <returns>
        ///     The <see cref="Task" />.
        /// </returns>
        public Task StartAsync(Action<T> callback, T state, int period, int dueTime = 0, int runtime = -1, Action<T> completedCallback = null)
        {
            // Argument checks run inside Task.Run, so invalid arguments surface as a faulted
            // returned Task rather than a synchronous throw.
            return Task.Run(async () =>
           {
               if (dueTime < 0)
               {
                   throw new ArgumentException("dueTime cannot be negative.");
               }

               if (period < 0)
               {
                   throw new ArgumentException("period cannot be negative.");
               }

               if (callback == null)
               {
                   throw new ArgumentException("callback cannot be null.");
               }

               var infinite = runtime <= 0;

               await DelayTask(dueTime);

               while ((runtime > 0 || infinite) && !IsCancellationRequested)
               {
                   callback(state);

                   // runtime is a remaining-time budget: runtime 1000 with period 300 fires at
                   // 1000, 700, 400 and 100, four callbacks, then stops at -200.
                   runtime -= period;

                   await DelayTask(period);
               }

               completedCallback?.Invoke(state);

               Dispose();
           });
        }

        private async Task DelayTask(int millisecondsDelay)
        {
            // A fresh source per delay, kept in the field so Dispose can cancel whichever delay is
            // in progress.
            _delayCancellation = new CancellationTokenSource();

            await Task.Delay(millisecondsDelay, _delayCancellation.Token).ContinueWith((s, e) =>
            {
                return false;
            }, TaskContinuationOptions.OnlyOnCanceled);
        }

        /// <summary>
        /// Hides the base Dispose; because the class lists IDisposable again, calls through
        /// IDisposable reach this method, while calls through a CancellationTokenSource reference
        /// reach the base one.
        /// </summary>
        public new void Dispose()
        {
            Cancel();

            _delayCancellation?.Cancel();
        }
    }
}
