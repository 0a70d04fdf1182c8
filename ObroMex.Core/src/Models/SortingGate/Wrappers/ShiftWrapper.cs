/*
 * Wraps a shift item with a parent object, so that a tap on the shift can reach a command on that
 * parent.
 */
using System.Windows.Input;
using MvvmCross.Commands;

namespace ObroMex.Core.Models.SortingGate.Wrappers
{
    public class ShiftWrapper<T>
    {
        #region Fields

        private readonly ShiftItem _menuItem;
        private readonly T _parent;

        #endregion

        #region Properties
        public ShiftItem Item => _menuItem;
        #endregion

        #region Commands

        /// <summary>
        /// Each read builds a new command. The command fetches the parent's ClickOnShiftCommand
        /// property by name through reflection and executes it with the wrapped shift. It does
        /// nothing if the parent is null, the property is missing or the value is not an ICommand.
        /// </summary>
        public IMvxCommand ClickOnShiftCommand => new MvxCommand(() =>
        {
            ((_parent?.GetType()?.GetProperty("ClickOnShiftCommand")?.GetValue(_parent)) as ICommand)?.Execute(_menuItem);
        });
        #endregion

        #region Constructors

        public ShiftWrapper(ShiftItem item, T parent)
        {
            _menuItem = item;
            _parent = parent;
        }
        #endregion
    }
}
