/*
 * WPF value converters between bool and Visibility, or between bool and its negation. Any value
 * that is not a bool, including null, counts as false, so BoolToVis gives Collapsed and
 * InverseBool gives true.
 */
using System;
using System.Globalization;

using System.Windows;

namespace TorveNo
{
    public class BoolToVis : System.Windows.Data.IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return ((value is bool && (bool)value) ? Visibility.Visible : Visibility.Collapsed);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Only Visible maps back to true, while Hidden and Collapsed both give false.
            return ((value is Visibility) && ((Visibility)value == Visibility.Visible));
        }
    }

    public class InverseBool : System.Windows.Data.IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Convert and ConvertBack apply the same negation.
            return (!(value is bool && (bool)value));
        }
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return (!(value is bool && (bool)value));
        }
    }

    public class InverseBoolToVis : System.Windows.Data.IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return ((value is bool && (bool)value) ? Visibility.Collapsed : Visibility.Visible);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Hidden counts as not visible here, so it maps back to true.
            return ((value is Visibility) && ((Visibility)value != Visibility.Visible));
        }
    }
}
