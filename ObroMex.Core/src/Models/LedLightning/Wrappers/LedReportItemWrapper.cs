/*
 * Wraps any item with display colors and a command that passes the item to a selection callback. A
 * null callback makes the command do nothing.
 */
using System;
using MvvmCross.Commands;

namespace ObroMex.Core.Models.LedLightning.Wrappers
{
    public class LedReportItemWrapper<T>
    {
		private readonly Action<T> _selectItem;

        public T Item { get; }

        public string EntityColor { get; }

        public string EntityTextColor { get; }

        public LedReportItemWrapper(Action<T> selectItem, T item,string entityColor, string textXColor)
        {
			_selectItem = selectItem;
            Item = item;
            EntityColor = entityColor;
            EntityTextColor = textXColor;
        }

        /// <summary>
        /// A new command object is created each time this property is read.
        /// </summary>
        public IMvxCommand SelectItemCommand => new MvxCommand(()=> _selectItem?.Invoke(Item));
    }
}
