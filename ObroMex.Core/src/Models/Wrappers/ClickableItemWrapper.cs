/*
 * Pairs a fixed item with a lazily created command that passes that item to the given action; a
 * null action makes each click a no-op.
 */
using MvvmCross.Commands;
using System;
using System.Windows.Input;

namespace ObroMex.Core.Models.Wrappers
{
    public class ClickableItemWrapper<T>
    {
        public T Item { get; }
        private ICommand _clickCommand;
        public ICommand ClickCommand => _clickCommand ?? (_clickCommand = new MvxCommand(OnClick));

        private readonly Action<T> _onClickAction;

        public ClickableItemWrapper(T item, Action<T> onClickAction)
        {
            this.Item = item;
            this._onClickAction = onClickAction;
        }

        private void OnClick()
        {
            _onClickAction?.Invoke(Item);
        }
    }
}
