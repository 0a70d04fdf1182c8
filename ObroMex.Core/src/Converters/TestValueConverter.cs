/*
 * Pass-through converter that returns values unchanged in both directions, pausing in the debugger
 * when one is attached so a binding's values can be inspected.
 */
using System;
using System.Diagnostics;
using System.Globalization;
using MvvmCross.Converters;

namespace ObroMex.Core.Converters
{
    public class TestValueConverter : IMvxValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Only breaks when a debugger is attached, so normal runs are unaffected.
            if (Debugger.IsAttached)
                Debugger.Break();
            return value;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (Debugger.IsAttached)
                Debugger.Break();
            return value;
        }
    }
}
