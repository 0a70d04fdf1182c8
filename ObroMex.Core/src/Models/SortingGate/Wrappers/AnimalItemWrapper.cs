/*
 * Wraps an animal item together with a parent object, so that a row's remove command can reach a
 * command on that parent.
 */
using System.Windows.Input;
using MvvmCross.Commands;

namespace ObroMex.Core.Models.SortingGate.Wrappers
{
    public class AnimalItemWrapper<T>
    {
        #region Fields

        private readonly AnimalItem _menuItem;
        private readonly T _parent;

        #endregion

        #region Properties

        public AnimalItem Item => _menuItem;
        #endregion

        #region Commands

        /// <summary>
        /// Each read builds a new command. The command looks up a public property named
        /// RemoveAnimalCommand on the parent's runtime type and runs it with the wrapped item. A
        /// null parent, a missing property or a value that is not an ICommand makes it do nothing.
        /// </summary>
        public IMvxCommand RemoveAnimalCommand => new MvxCommand(() =>
        {
            ((_parent?.GetType()?.GetProperty("RemoveAnimalCommand")?.GetValue(_parent)) as ICommand)?.Execute(_menuItem);
        });


        #endregion

        #region Constructors

        public AnimalItemWrapper(AnimalItem item, T parent)
        {
            _menuItem = item;
            _parent = parent;
        }

        #endregion
    }
}
