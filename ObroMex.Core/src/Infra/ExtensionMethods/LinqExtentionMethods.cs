using ObroMex.Core.Interfaces;
using MvvmCross;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace ObroMex.Core.Infra.ExtensionMethods
{
    public static class LinqExtentionMethods
    {
        /// <summary>
        /// Gets the first element of unique key in the sequence.
        /// </summary>
        public static IEnumerable<TSource> DistinctBy<TSource, TKey>(this IEnumerable<TSource> source, Func<TSource, TKey> keySelector)
        {
            // Keeps the first element for each key in source order. Evaluation is deferred and
            // lazy, and the key set lives for one enumeration.
            var seenKeys = new HashSet<TKey>();
            foreach (var element in source)
            {
                if (seenKeys.Add(keySelector(element)))
                {
                    yield return element;
                }
            }
        }

        /// <summary>
        ///     The is not null.
        /// </summary>
        /// <param name="obj">
        ///     The obj.
        /// </param>
        /// <typeparam name="T">
        /// </typeparam>
        /// <returns>
        ///     The <see cref="bool" />.
        /// </returns>
        public static bool IsNotNull<T>(this T obj)
            where T : class
        {
            return !obj.IsNull();
        }

        /// <summary>
        ///     The is null.
        /// </summary>
        /// <param name="obj">
        ///     The obj.
        /// </param>
        /// <typeparam name="T">
        /// </typeparam>
        /// <returns>
        ///     The <see cref="bool" />.
        /// </returns>
        public static bool IsNull<T>(this T obj)
            where T : class
        {
            // ReferenceEquals avoids any overloaded == on T.
            return ReferenceEquals(obj, null);
        }

        /// <summary>
        ///     Checks if the list is null or empty.
        /// </summary>
        /// <param name="enumerable">
        ///     The list.
        /// </param>
        /// <typeparam name="T">
        /// </typeparam>
        /// <returns>
        ///     The <see cref="bool" />.
        /// </returns>
        public static bool IsNullOrEmpty<T>(this IEnumerable<T> enumerable)
        {
            if (enumerable == null)
            {
                return true;
            }

            // Any() may start enumerating the sequence, which matters for one-shot sequences.
            return !enumerable.Any();
        }

        /// <summary>
        ///     Checks if the list is null or empty.
        /// </summary>
        /// <param name="list">
        ///     The list.
        /// </param>
        /// <typeparam name="T">
        /// </typeparam>
        /// <returns>
        ///     The <see cref="bool" />.
        /// </returns>
        public static bool IsNotNullOrEmpty<T>(this IEnumerable<T> list) => !list.IsNullOrEmpty();

        /// <summary>
        /// Returns default for an index past the end. A negative index or null list throws inside
        /// the try, so it is logged when logError is true and still returns default.
        /// </summary>
        public static T GetItemInIndex<T>(this IList<T> list, int index, bool logError = true)
        {
            try
            {
                return index < list.Count ? list[index] : default;
            }
            catch (Exception e)
            {
                if (logError)
                {
                    Mvx.IoCProvider.Resolve<ILogService>().HandleException(e);
                }

                return default;
            }
        }

        /// <summary>
        ///     The remove if exist.
        /// </summary>
        /// <param name="sd">
        ///     The sd.
        /// </param>
        /// <param name="key">
        ///     The key.
        /// </param>
        /// <typeparam name="TKey">
        /// </typeparam>
        /// <typeparam name="TValue">
        /// </typeparam>
        public static void RemoveIfExist<TKey, TValue>(this IDictionary<TKey, TValue> sd, TKey key)
        {
            // A null dictionary or missing key is a no-op.
            if (!sd.IsNull() && sd.ContainsKey(key))
            {
                sd.Remove(key);
            }
        }

        /// <summary>
        ///     The add or get.
        /// </summary>
        /// <param name="sd">
        ///     The sd.
        /// </param>
        /// <param name="key">
        ///     The key.
        /// </param>
        /// <typeparam name="TKey">
        /// </typeparam>
        /// <typeparam name="TValue">
        /// </typeparam>
        /// <returns>
        /// </returns>
        public static TValue AddOrGet<TKey, TValue>(this IDictionary<TKey, TValue> sd, TKey key)
        {
            // A null dictionary returns default without adding anything.
            var val = default(TValue);

            if (!sd.IsNull())
            {
                if (sd.ContainsKey(key))
                {
                    val = sd[key];
                }
                else
                {
                    // Needs TValue to have a public parameterless constructor; a string value
                    // throws here.
                    val = Activator.CreateInstance<TValue>();
                    sd.Add(key, val);
                }
            }

            return val;
        }

        /// <summary>
        ///     The add or update.
        /// </summary>
        /// <param name="sd">
        ///     The sd.
        /// </param>
        /// <param name="key">
        ///     The key.
        /// </param>
        /// <param name="val">
        ///     The val.
        /// </param>
        /// <typeparam name="TKey">
        /// </typeparam>
        /// <typeparam name="TValue">
        /// </typeparam>
        public static void AddOrUpdate<TKey, TValue>(this IDictionary<TKey, TValue> sd, TKey key, TValue val)
        {
            // Does nothing when the dictionary is null.
            if (!sd.IsNull())
            {
                if (sd.ContainsKey(key))
                {
                    sd[key] = val;
                }
                else
                {
                    sd.Add(key, val);
                }
            }
        }

        /// <summary>
        ///     Add a new item to the list, if there is one already, replace it
        /// </summary>
        /// <typeparam name="TObj"></typeparam>
        /// <param name="list">the list of object</param>
        /// <param name="obj">the specific object</param>
        /// <param name="predicete">the predicate to search for match object (if one is found it will be replaced with obj)</param>
        public static void AddOrUpdate<TObj>(this IList<TObj> list, TObj obj, Func<TObj, bool> predicete) where TObj : class
        {
            if (list.IsNotNull())
            {
                // Only the first match is replaced. IndexOf uses the list's equality, which can
                // find an earlier equal item instead of the matched one.
                var existingObj = list.FirstOrDefault(predicete);

                if (existingObj != null)
                {
                    var index = list.IndexOf(existingObj);
                    list[index] = obj;
                }
                else
                {
                    list.Add(obj);
                }
            }
        }

        /// <summary>
        /// The for each.
        /// </summary>
        /// <param name="source">
        /// The source.
        /// </param>
        /// <param name="action">
        /// The action.
        /// </param>
        /// <typeparam name="T">
        /// </typeparam>
        public static void ForEach<T>(this IEnumerable<T> source, Action<T> action)
        {
            // Null source or action is silently ignored.
            if (source == null || action == null)
            {
                return;
            }

            foreach (var item in source)
            {
                action(item);
            }
        }

        /// <summary>
        /// The all indexes of.
        /// </summary>
        /// <param name="str">
        /// The str.
        /// </param>
        /// <param name="value">
        /// The value.
        /// </param>
        /// <returns>
        /// The <see cref="IEnumerable"/>.
        /// </returns>
        public static IEnumerable<int> AllIndexesOf(this string str, string value)
        {
            var indexes = new List<int>();

            // An empty value would match at every position, so it returns no indexes; a null str
            // throws at IndexOf.
            if (string.IsNullOrEmpty(value))
            {
                return indexes;
            }

            var index = 0;

            while (true)
            {
                index = str.IndexOf(value, index, StringComparison.Ordinal);

                if (index > -1)
                {
                    indexes.Add(index);
                }
                else
                {
                    return indexes;
                }

                // Skips past each match, so matches never overlap: "aaaa" with "aa" gives 0 and 2.
                index += value.Length;
            }
        }

        /// <summary>
        ///     The all equal.
        /// </summary>
        /// <param name="values">
        ///     The values.
        /// </param>
        /// <typeparam name="T">
        /// </typeparam>
        /// <returns>
        ///     The <see cref="bool" />.
        /// </returns>
        public static bool AllEqual<T>(this IEnumerable<T> values)
            where T : struct
        {
            // Materialises the sequence once so it is not enumerated twice; an empty sequence
            // counts as all equal.
            var list = values.ToList();

            if (!list.Any())
            {
                return true;
            }

            T? first = list.First();

            return list.Skip(1).All(v => first.Equals(v));
        }

        /// <summary>
        ///     Gets text from end of the string
        /// </summary>
        /// <param name="text"></param>
        /// <param name="length"></param>
        /// <returns></returns>
        public static string GetEnding(this string text, int length)
        {
            // A null text is returned as null; a text no longer than length comes back whole.
            if (string.IsNullOrEmpty(text) || text.Length <= length)
            {
                return text;
            }

            return text.Substring(text.Length - length);
        }
    }
}
