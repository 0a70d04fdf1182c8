// Stand-in for MvvmCross (value converters): only the members ObroMex calls.
using System;
using System.Globalization;

namespace MvvmCross.Converters
{
    public interface IMvxValueConverter
    {
        object Convert(object value, Type targetType, object parameter, CultureInfo culture);
        object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture);
    }

    public abstract class MvxValueConverter<TFrom, TTo> : IMvxValueConverter
    {
        // Marks a value the typed converter cannot take; the binding then uses its fallback value.
        internal static readonly object UnsetValue = MvxUnset.Value;

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return TryCast(value, out TFrom from) ? Convert(from, targetType, parameter, culture) : UnsetValue;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return TryCast(value, out TTo to) ? ConvertBack(to, targetType, parameter, culture) : UnsetValue;
        }

        protected virtual TTo Convert(TFrom value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }

        protected virtual TFrom ConvertBack(TTo value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }

        private static bool TryCast<T>(object value, out T result)
        {
            if (value is T typed)
            {
                result = typed;
                return true;
            }

            result = default;
            return value == null && default(T) == null;
        }
    }

    // Hands the binding's command on wrapped, so it runs with the binding's CommandParameter.
    public class MvxCommandParameterValueConverter : IMvxValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture) =>
            value is System.Windows.Input.ICommand command ? new Commands.MvxWrappingCommand(command, parameter) : value;

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => throw new NotSupportedException();
    }

    internal sealed class MvxUnset
    {
        public static readonly object Value = new MvxUnset();

        private MvxUnset()
        {
        }
    }
}
