/*
 * Wraps one list item together with three optional callbacks and exposes them as commands for row
 * bindings. Each command passes the current Item to its callback when invoked, and a null callback
 * makes that command do nothing. The commands are created on first access and cached, so every
 * binding shares one instance. The two visibility flags raise no change notification, so set them
 * before the row is bound.
 */
using System;
using System.Threading.Tasks;
using MvvmCross.Commands;
using MvvmCross.ViewModels;

namespace ObroMex.Core.Models.WorkingList.Wrappers
{
    public class LedWorkingListItemWrapper<T> : MvxNotifyPropertyChanged
    {
        public LedWorkingListItemWrapper(T item,
            Func<T, Task> toggleAction,
            Func<T, Task> selectedFunc,
            Action<T> removeFunc)
        {
            Item = item;
            ToggleFunc = toggleAction;
            SelectedFunc = selectedFunc;
            RemoveFunc = removeFunc;
        }
        /// <summary>
        /// Any of these may be null; the matching OnX method checks before calling.
        /// </summary>
        private Func<T, Task> ToggleFunc { get; }
        private Func<T, Task> SelectedFunc { get; }
        private Action<T> RemoveFunc { get; }
        
        private T _item;

        /// <summary>
        /// Replacing Item raises a change. Commands read Item when invoked, so later invocations
        /// act on the new item.
        /// </summary>
        public T Item
        {
            get => _item;
            set => SetProperty(ref _item, value);
        }

        public bool IsToggleVisible { get; set; }

        public bool IsDeleteItemVisibleInListItem { get; set; }

        /// <summary>
        /// Awaited through MvxAsyncCommand, so the toggle callback's task completes before the
        /// command finishes.
        /// </summary>
        private async Task OnToggle()
        {
            if(ToggleFunc != null)
                await ToggleFunc(Item);
        }

        private async Task OnSelected()
        {
            if(SelectedFunc != null) 
                await SelectedFunc(Item);
        }

        private void OnRemoved()
        {
            RemoveFunc?.Invoke(Item);
        }

        private global::System.Windows.Input.ICommand _toggleCommand;
        private global::System.Windows.Input.ICommand _selectCommand;
        private global::System.Windows.Input.ICommand _removeCommand;
        
        public global::System.Windows.Input.ICommand ToggleCommand
        {
            // Created once and cached, so repeated reads return the same command instance.
            get => _toggleCommand ?? (_toggleCommand = new MvxAsyncCommand(OnToggle));
        }

        public global::System.Windows.Input.ICommand SelectCommand
        {
            get => _selectCommand ?? (_selectCommand = new MvxAsyncCommand(OnSelected));
        }

        public global::System.Windows.Input.ICommand RemoveCommand
        {
            // Synchronous command, because the remove callback is an Action rather than a
            // Task-returning function.
            get => _removeCommand ?? (_removeCommand = new MvxCommand(OnRemoved));
        }
    }
}
