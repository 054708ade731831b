using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace TorveNo
{
    /// <summary>The converters the theme dictionary (Themes/Styles.xaml) offers the screens under a key.</summary>
    public sealed class FalseToVisibleConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
            => value is bool b && b ? Visibility.Collapsed : Visibility.Visible;

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
            => value is Visibility v && v != Visibility.Visible;
    }

    /// <summary>True dims the element (a done or disabled tile), false leaves it opaque.</summary>
    public sealed class TrueToLowOpacityConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
            => value is bool b && b ? 0.45 : 1.0;

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
            => Binding.DoNothing;
    }

    /// <summary>Visible for true, a number above zero or a non-empty text; collapsed otherwise.</summary>
    public sealed class VisibilityConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            bool lShow;
            switch (value)
            {
                case null: lShow = false; break;
                case bool b: lShow = b; break;
                case string s: lShow = s.Length > 0; break;
                case IConvertible c when value.GetType().IsPrimitive || value is decimal:
                    lShow = c.ToDouble(CultureInfo.InvariantCulture) > 0; break;
                default: lShow = true; break;
            }
            return lShow ? Visibility.Visible : Visibility.Collapsed;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
            => Binding.DoNothing;
    }
}
