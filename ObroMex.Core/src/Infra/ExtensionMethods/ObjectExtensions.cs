/*
 * Renders an object's readable public properties as text. AsString walks the properties of the
 * static type T, formats scalars inline, recurses into nested class values by invoking itself
 * through reflection with the value's runtime type, and hands IList values to
 * ListPropertyToString, which recurses into class-typed elements. The ignored-properties list is
 * passed unchanged to every level.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text;

namespace ObroMex.Core.Infra.ExtensionMethods
{
    public static class ObjectExtensions
    {
        /// <summary>
        /// Returns the value of all first level properties (PublicInstance) in a string format.
        /// </summary>
        /// <typeparam name="T">Object type</typeparam>
        /// <param name="obj">The object itself</param>
        /// <param name="separator">buffer between tokens</param>
        /// <param name="ignoredPropertiesList">a list of properties to ignore and skip while concatenating the string.</param>
        /// <returns>String containing property values.</returns>
        public static string AsString<T>(this T obj, string separator, List<PropertyInfo> ignoredPropertiesList = null) where T : class
        {
            // A null object yields an empty string, and a string is returned as-is instead of
            // being reflected over.
            if (obj == null)
            {
                return string.Empty;
            }

            if (typeof(T) == typeof(string))
            {
                return obj.ToString();
            }

            if (ignoredPropertiesList == null)
            {
                ignoredPropertiesList = new List<PropertyInfo>();
            }

            var f = new List<string>();

            // Properties come from typeof(T), not obj.GetType(), so members declared only on a
            // derived runtime type are not listed.
            foreach (var pi in typeof(T).GetProperties().Where(pi => pi.CanRead && !ignoredPropertiesList.Contains(pi)))
            {
                object value = pi.GetValue(obj);

                // With separator "; ", Id 5, Name null and Tags [1, 2] produce "Id = '5'; Name is
                // NULL; Tags: [1, 2]".
                if (value == null)
                {
                    f.Add(pi.Name + " is NULL");
                }
                else
                {
                    if (value is IList list)
                    {
                        f.Add(pi.Name + ": " + ListPropertyToString(list, ignoredPropertiesList));
                    }
                    else if (value.GetType().GetTypeInfo().IsClass && !(value is string))
                    {
                        // AsString is generic, so the nested call is built at run time with
                        // MakeGenericMethod on the value's actual type; nested levels always use
                        // ", " and are wrapped in square brackets.
                        MethodInfo toStringMethodGeneric = typeof(ObjectExtensions).GetMethod(nameof(AsString))?.MakeGenericMethod(value.GetType());
                        f.Add(string.Format("{0}: [{1}]", pi.Name, toStringMethodGeneric?.Invoke(value, new object[] { value, ", ", ignoredPropertiesList })));
                    }
                    else
                    {
                        f.Add(string.Format("{0} = '{1}'", pi.Name, value));
                    }
                }
            }

            return string.Join(separator, f);
        }

        /// <summary>
        /// Empty lists give "[List is empty]". Otherwise non-string class elements are each
        /// expanded with AsString on their own line, and everything else is appended via ToString.
        /// </summary>
        private static string ListPropertyToString(IList lst, List<PropertyInfo> ignoredPropertiesList)
        {
            string result;
            var circular = false;

            if (lst.Count == 0)
            {
                result = "[List is empty]";
            }
            else
            {
                // GetInternalType prefers the IEnumerable<T> type argument and falls back to the
                // first element's runtime type.
                var internalType = lst.GetInternalType()?.GetTypeInfo();

                if (internalType != null && (internalType.IsClass && internalType.AsType() != typeof(string)))
                {
                    circular = true;
                }

                var sb = new StringBuilder();

                sb.Append(circular ? "\t[" : "[");

                for (var i = 0; i < lst.Count; i++)
                {
                    if (circular)
                    {
                        MethodInfo toStringMethodGeneric = typeof(ObjectExtensions)
                            .GetMethod(nameof(AsString))?
                            .MakeGenericMethod(internalType.AsType());

                        // Two elements with A = 1 and A = 2 give a tab and "[", then "{A = '1'}"
                        // and "{A = '2'}" on new double-indented lines joined by ", ", then "]" on
                        // a tab-indented line.
                        sb.Append(string.Format("\n\t\t{{{0}}}", toStringMethodGeneric?.Invoke(lst[i], new[] { lst[i], ", ", ignoredPropertiesList })));
                    }
                    else
                    {
                        sb.Append(lst[i]);
                    }

                    if (i != lst.Count - 1)
                    {
                        sb.Append(", ");
                    }
                    else
                    {
                        // The closing bracket is appended in the last iteration; the empty case
                        // never enters this loop.
                        sb.Append(circular ? "\n\t]" : "]");
                    }
                }

                result = sb.ToString();
            }

            return result;
        }
    }
}
