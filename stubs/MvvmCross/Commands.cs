// Stand-in for MvvmCross (commands): only the members ObroMex calls.
using System;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;
using MvvmCross.Base;

namespace MvvmCross.Commands
{
    public interface IMvxCommand : ICommand
    {
    }

    public class MvxCommand : IMvxCommand
    {
        private readonly Action _execute;
        private readonly Func<bool> _canExecute;

        public MvxCommand(Action execute, Func<bool> canExecute = null)
        {
            _execute = execute;
            _canExecute = canExecute;
        }

        /// <summary>
        /// This stub never raises CanExecuteChanged, so a bound control never re-queries
        /// CanExecute. MvvmCross's MvxCommand raises it through RaiseCanExecuteChanged.
        /// </summary>
        public event EventHandler CanExecuteChanged;

        public bool CanExecute(object parameter) => _canExecute == null || _canExecute();

        public void Execute(object parameter)
        {
            if (CanExecute(parameter))
            {
                _execute();
            }
        }
    }

    public class MvxCommand<T> : IMvxCommand
    {
        private readonly Action<T> _execute;
        private readonly Func<T, bool> _canExecute;

        public MvxCommand(Action<T> execute, Func<T, bool> canExecute = null)
        {
            _execute = execute;
            _canExecute = canExecute;
        }

        /// <summary>
        /// As with MvxCommand, nothing in this stub raises CanExecuteChanged.
        /// </summary>
        public event EventHandler CanExecuteChanged;

        public bool CanExecute(object parameter) => _canExecute == null || _canExecute(MvxAsyncCommandBase.Cast<T>(parameter));

        public void Execute(object parameter)
        {
            if (CanExecute(parameter))
            {
                _execute(MvxAsyncCommandBase.Cast<T>(parameter));
            }
        }
    }

    // Shared running-state logic: without concurrent executions a second Execute while one runs is ignored.
    public abstract class MvxAsyncCommandBase : IMvxCommand
    {
        private readonly bool _allowConcurrentExecutions;
        private int _running;

        protected MvxAsyncCommandBase(bool allowConcurrentExecutions)
        {
            _allowConcurrentExecutions = allowConcurrentExecutions;
        }

        public event EventHandler CanExecuteChanged;

        // A parameter of another type (a number written in a binding) is converted, as MvvmCross does.
        internal static T Cast<T>(object parameter) => parameter == null ? default : parameter is T typed ? typed
            : (T)System.Convert.ChangeType(parameter, Nullable.GetUnderlyingType(typeof(T)) ?? typeof(T), System.Globalization.CultureInfo.InvariantCulture);

        public bool CanExecute(object parameter)
        {
            return (_allowConcurrentExecutions || Volatile.Read(ref _running) == 0) && CanExecuteImpl(parameter);
        }

        public async void Execute(object parameter)
        {
            if (!CanExecute(parameter))
            {
                return;
            }

            if (!_allowConcurrentExecutions)
            {
                if (Interlocked.CompareExchange(ref _running, 1, 0) != 0)
                {
                    return;
                }

                RaiseCanExecuteChanged();
            }

            try
            {
                await ExecuteImpl(parameter);
            }
            catch (OperationCanceledException)
            {
            }
            finally
            {
                if (!_allowConcurrentExecutions)
                {
                    Volatile.Write(ref _running, 0);
                    RaiseCanExecuteChanged();
                }
            }
        }

        private void RaiseCanExecuteChanged()
        {
            var handler = CanExecuteChanged;
            if (handler != null)
            {
                MvxMainThread.Run(() => handler(this, EventArgs.Empty));
            }
        }

        private protected abstract bool CanExecuteImpl(object parameter);

        private protected abstract Task ExecuteImpl(object parameter);
    }

    public class MvxAsyncCommand : MvxAsyncCommandBase
    {
        private readonly Func<Task> _execute;
        private readonly Func<bool> _canExecute;

        public MvxAsyncCommand(Func<Task> execute, Func<bool> canExecute = null, bool allowConcurrentExecutions = false)
            : base(allowConcurrentExecutions)
        {
            _execute = execute;
            _canExecute = canExecute;
        }

        private protected override bool CanExecuteImpl(object parameter) => _canExecute == null || _canExecute();

        private protected override Task ExecuteImpl(object parameter) => _execute() ?? Task.CompletedTask;
    }

    public class MvxAsyncCommand<T> : MvxAsyncCommandBase
    {
        private readonly Func<T, Task> _execute;
        private readonly Func<T, bool> _canExecute;

        public MvxAsyncCommand(Func<T, Task> execute, Func<T, bool> canExecute = null, bool allowConcurrentExecutions = false)
            : base(allowConcurrentExecutions)
        {
            _execute = execute;
            _canExecute = canExecute;
        }

        private protected override bool CanExecuteImpl(object parameter) => _canExecute == null || _canExecute(Cast<T>(parameter));

        private protected override Task ExecuteImpl(object parameter) => _execute(Cast<T>(parameter)) ?? Task.CompletedTask;
    }
}
