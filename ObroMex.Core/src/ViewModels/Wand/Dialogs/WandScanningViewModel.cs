/*
 * A scanning dialog with a 30-second timeout. If it is not closed in time, the timer stops itself
 * and invokes the caller's timeout callback. CloseDialog stops and unhooks the timer before
 * raising OnCloseDialog.
 */
using System;
using System.Threading.Tasks;
using System.Timers;
using ObroMex.Core.Interfaces;
using ObroMex.Core.Models.Infra;

namespace ObroMex.Core.ViewModels.Wand.Dialogs
{
    public class WandScanningViewModel : BaseViewModel<InitParams>, IDialogViewModel
    {
        private readonly Func<Task> _timeoutAction;
        private readonly Timer _timeoutTimer;
        public event CloseDialogDelegate OnCloseDialog;

        public WandScanningViewModel(Func<Task> timeoutAction)
        {
            _timeoutAction = timeoutAction;

            // The interval is in milliseconds, so 30000 is 30 seconds.
            _timeoutTimer = new Timer(30000);
            _timeoutTimer.Elapsed += _timeoutTimer_Elapsed;
            _timeoutTimer.Enabled = true;
        }

        private async void _timeoutTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            // The timer is disabled on its first Elapsed, which makes it fire once even though
            // System.Timers repeats by default.
            _timeoutTimer.Enabled = false;
            if (_timeoutAction != null)
                await _timeoutAction.Invoke();
        }

        public void CloseDialog()
        {
            _timeoutTimer.Enabled = false;
            // Unhooking the handler keeps the timeout callback from running after the dialog has
            // been closed.
            _timeoutTimer.Elapsed -= _timeoutTimer_Elapsed;
            OnCloseDialog?.Invoke();
        }

        public delegate void CloseDialogDelegate();
    }
}
