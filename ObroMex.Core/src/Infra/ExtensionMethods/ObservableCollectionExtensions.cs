using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace ObroMex.Core.Infra.ExtensionMethods
{
    public static class ObservableCollectionExtensions
    {
        /// <summary>
        /// Add a range of items to the observable collection
        /// </summary>
        /// <typeparam name="T">The type paramater</typeparam>
        /// <param name="current">The collection to add to.</param>
        /// <param name="items">The list of new items.</param>
        public static void AddRange<T>(this ObservableCollection<T> current, IEnumerable<T> items)
        {
            if (items != null)
            {
                // Each Add raises its own change notification; there is no batch notification.
                items.ForEach(current.Add);
            }
        }
    }
}
