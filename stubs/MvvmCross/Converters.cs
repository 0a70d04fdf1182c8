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

    /// <summary>
    /// A wrong input type gives UnsetValue, but an exception thrown by the typed Convert reaches
    /// the caller here; MvvmCross catches any exception there and returns its unset value.
    /// </summary>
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

    // Wraps a bound command so that it runs with the binding's parameter (CommandParameter=Value).
    public class MvxCommandParameterValueConverter : IMvxValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value is System.Windows.Input.ICommand command ? new Wrapped(command, parameter) : value;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => value;

        private sealed class Wrapped : System.Windows.Input.ICommand
        {
            private readonly System.Windows.Input.ICommand _command;
            private readonly object _parameter;

            public Wrapped(System.Windows.Input.ICommand command, object parameter)
            {
                _command = command;
                _parameter = parameter;
            }

            public event EventHandler CanExecuteChanged
            {
                add => _command.CanExecuteChanged += value;
                remove => _command.CanExecuteChanged -= value;
            }

            public bool CanExecute(object parameter) => _command.CanExecute(_parameter);

            public void Execute(object parameter) => _command.Execute(_parameter);
        }
    }

    internal sealed class MvxUnset
    {
        public static readonly object Value = new MvxUnset();

        private MvxUnset()
        {
        }
    }
}
