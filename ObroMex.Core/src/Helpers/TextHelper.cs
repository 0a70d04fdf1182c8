/*
 * String helpers: one turns free text into an underscore-joined token, the other looks up an enum
 * value by name and reads the enum's declared default.
 */
using MvvmCross;
using ObroMex.Core.Interfaces;
using System;
using System.ComponentModel;
using System.Reflection;

namespace ObroMex.Core.Helpers
{
    public static class TextHelper
    {
        /// <summary>
        /// Null or whitespace-only input gives an empty string. Otherwise the text is trimmed and
        /// only ' ' characters become underscores, so " cow group " becomes "cow_group".
        /// </summary>
        public static string ClearText(string txt)
        {
            if (string.IsNullOrWhiteSpace(txt))
            {
                return "";
            }

            return txt.Trim().Replace(' ', '_');
        }

        /// <summary>
        /// The out parameter receives the value whose name equals the trimmed input ignoring case,
        /// or default(TEnum) when none does. The return value is the enum's DefaultValueAttribute
        /// value, whatever the input.
        /// </summary>
        public static TEnum GetEnumFromString<TEnum>(string nameEnum, out TEnum typeEnum)
            where TEnum : struct, IComparable, IFormattable
        {
            var default_TEnum = default(TEnum);
            typeEnum = default(TEnum);

            try
            {
                var type = typeof(TEnum);
                DefaultValueAttribute attr = type.GetTypeInfo().GetCustomAttribute<DefaultValueAttribute>();
                if (type.IsConstructedGenericType && type.GetGenericTypeDefinition() == typeof(Nullable<>))
                {
                    var typeNullable = Nullable.GetUnderlyingType(type);
                }

                // With no DefaultValueAttribute on the enum, attr is null and this line throws,
                // and the catch logs the exception. Both results then stay default(TEnum) and no
                // name lookup runs.
                default_TEnum = (TEnum)attr.Value;

                if (!string.IsNullOrEmpty(nameEnum))
                {
                    foreach (var item in Enum.GetValues(typeof(TEnum)))
                    {
                        if (item.ToString().ToLower().Equals(nameEnum.Trim().ToLower()))
                        {
                            typeEnum = (TEnum)item;
                            break;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Mvx.IoCProvider.Resolve<ILogService>().HandleException(ex);
            }

            return default_TEnum;
        }
    }
}
