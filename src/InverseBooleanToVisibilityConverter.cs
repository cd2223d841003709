/*
 * Inverts a boolean for visibility bindings: only a boxed true collapses the element; false, null
 * or anything else shows it.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace Launcher;

public sealed class InverseBooleanToVisibilityConverter : IValueConverter
{
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        => value is true ? Visibility.Collapsed : Visibility.Visible;

    /// <summary>
    /// Only Collapsed maps back to true, so Hidden and Visible both give false.
    /// </summary>
    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        => value is Visibility visibility && visibility == Visibility.Collapsed;
}
