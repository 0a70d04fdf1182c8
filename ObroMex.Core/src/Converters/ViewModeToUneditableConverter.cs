/*
 * Two-way binding between ViewMode and bool: New gives true and other modes give false; back, true
 * gives New and false gives Edit.
 */
using System;
using System.Globalization;
using MvvmCross.Converters;
using ObroMex.Core.Enums;

namespace ObroMex.Core.Converters
{
    public class ViewModeToUneditableConverter : MvxValueConverter<ViewMode, bool>
    {
        protected override bool Convert(ViewMode value, Type targetType, object parameter, CultureInfo culture) => (value == ViewMode.New);

        protected override ViewMode ConvertBack(bool value, Type targetType, object parameter, CultureInfo culture) => value ? ViewMode.New : ViewMode.Edit;
    }
}
