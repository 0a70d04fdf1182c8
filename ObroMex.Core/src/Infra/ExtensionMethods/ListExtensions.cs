using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace ObroMex.Core.Infra.ExtensionMethods
{
    public static class ListExtensions
    {
        /// <summary>
        /// Gets the internal type of elements inside a list using reflection.
        /// </summary>
        /// <remarks>
        /// This function expects a list that is either:
        /// - Declared as an <code>IEnumerable&lt;<see cref="Type"/>&gt;</code>.
        /// - Containing at least one element.
        /// </remarks>
        /// <param name="lst">List to look into.</param>
        /// <returns>Type of <code>IList</code> items.</returns>
        public static Type GetInternalType(this IList lst)
        {
            // The first single-argument generic IEnumerable<> interface wins, so for a List of
            // string this is string.
            Type type = lst.GetType()?
                .GetInterfaces()?
                .Where(i => i.GetTypeInfo().IsGenericType && i.GenericTypeArguments.Length == 1)
                .FirstOrDefault(i => i.GetGenericTypeDefinition() == typeof(IEnumerable<>));

            if (type?.GenericTypeArguments != null && type.GenericTypeArguments.Length > 0)
            {
                return type.GenericTypeArguments[0];
            }

            // Fallback for untyped lists: takes the runtime type of the first item. An empty list
            // gives null, and a null first item throws.
            return lst.Count != 0 ? lst[0].GetType() : null;
        }
    }
}
