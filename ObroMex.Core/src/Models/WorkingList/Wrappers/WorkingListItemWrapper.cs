/*
 * Wraps list items for binding, with lazily created commands that forward to callbacks from the
 * caller. WorkingListBeepsWrapper exposes one click command passing its item to an action.
 * WorkingListItemWrapper<T> adds observable Item and CanDelete properties plus delete and async
 * select commands. When a callback is absent, its command does nothing.
 */
using System;
using MvvmCross.Commands;
using MvvmCross.ViewModels;
using System.Windows.Input;
using System.Threading.Tasks;
using ObroMex.Core.Models.WorkingList;

namespace ObroMex.Core.Models.WorkingList.Wrappers
{
    public class WorkingListBeepsWrapper
    {
        public WorkingListBeepItem Item { get; }
        /// <summary>
        /// Created on first access and then reused, so bindings always get the same command
        /// instance.
        /// </summary>
        public ICommand ClickCommand => _clickCommand ?? (_clickCommand = new MvxCommand(OnClick));

        private ICommand _clickCommand;
        private readonly Action<WorkingListBeepItem> _onClickAction;


        public WorkingListBeepsWrapper(WorkingListBeepItem item, Action<WorkingListBeepItem> onClickAction)
        {
            Item = item;
            _onClickAction = onClickAction;
        }

        private void OnClick()
        {
            _onClickAction?.Invoke(Item);
        }
    }

    public class WorkingListItemWrapper<T> : MvxNotifyPropertyChanged
    {
        private T _item;
        /// <summary>
        /// Starts true; it is exposed for binding and not read by the commands here.
        /// </summary>
        private bool _canDelete = true;

        private ICommand _deleteCommand;
        private ICommand _selectCommand;

        private Action<T> DeleteAction { get; }

        private Func<T, Task> SelectedFunc { get; }

        public T Item
        {
            get => _item;
            set => SetProperty(ref _item, value);
        }

        public bool CanDelete
        {
            get => _canDelete;
            set => SetProperty(ref _canDelete, value);
        }

        public ICommand DeleteCommand => _deleteCommand ?? (_deleteCommand = new MvxCommand(OnDelete));

        /// <summary>
        /// MvxAsyncCommand awaits OnSelected, which passes the current Item at execution time, not
        /// the one given to the constructor.
        /// </summary>
        public ICommand SelectCommand => _selectCommand ?? (_selectCommand = new MvxAsyncCommand(OnSelected));

        public WorkingListItemWrapper(T item, Action<T> deleteAction = null, Func<T, Task> selectedFunc = null)
        {
            Item = item;
            DeleteAction = deleteAction;
            SelectedFunc = selectedFunc;
        }

        private void OnDelete()
        {
            DeleteAction?.Invoke(Item);
        }

        private async Task OnSelected()
        {
            // Without a select function the command completes at once.
            if (SelectedFunc != null) await SelectedFunc(Item);
        }
    }
}
