/*
 * Wraps a weekday item with a parent object, so that tapping the day can reach a command on that
 * parent.
 */
using System.Windows.Input;
using MvvmCross.Commands;

namespace ObroMex.Core.Models.SortingGate.Wrappers
{
    public class DayOfWeekWrapper<T>
    {
        #region Fields

        private readonly DayOfWeekItem _menuItem;
        private readonly T _parent;

        #endregion

        #region Properties
        public DayOfWeekItem Item => _menuItem;
        #endregion

        #region Commands

        /// <summary>
        /// Each read builds a new command. The command finds the parent's ClickOnDayOfWeekCommand
        /// property by name through reflection and executes it with the wrapped day. It does
        /// nothing when the parent is null, the property is missing or the value is not an
        /// ICommand.
        /// </summary>
        public IMvxCommand ClickOnDayOfWeekCommand => new MvxCommand(() =>
        {
            ((_parent?.GetType().GetProperty("ClickOnDayOfWeekCommand")?.GetValue(_parent)) as ICommand)?.Execute(_menuItem);
        });
        #endregion

        #region Constructors

        public DayOfWeekWrapper(DayOfWeekItem item, T parent)
        {
            _menuItem = item;
            _parent = parent;
        }
        #endregion
    }
}
