/*
 * Shared value converters that turn nulls, strings and counts into Visibility for bindings. Each
 * converter shown here throws NotSupportedException from ConvertBack, so it only works in bindings
 * that never write back.
 */
using System.Windows;
using System.Windows.Data;

namespace TorveNo;

internal static class SalesConverters
{
    public static readonly IValueConverter NotNullToVis = new NotNullToVisConverter();
    public static readonly IValueConverter NullToVis    = new NullToVisConverter();
    public static readonly IValueConverter BoolToVis    = new BoolToVis();
    public static readonly IValueConverter InverseBoolToVis = new InverseBoolToVis();
    public static readonly IValueConverter CountToVis   = new CountToVisConverter();

    private sealed class NullToVisConverter : IValueConverter
    {
        /// <summary>
        /// Visible only for null, the reverse of NotNullToVis.
        /// </summary>
        public object Convert(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture) =>
            value == null ? Visibility.Visible : Visibility.Collapsed;
        public object ConvertBack(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture) =>
            throw new System.NotSupportedException();
    }

    private sealed class CountToVisConverter : IValueConverter
    {
        /// <summary>
        /// Visible only for an int above 0; any other type, a boxed long included, collapses.
        /// </summary>
        public object Convert(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture) =>
            value is int i && i > 0 ? Visibility.Visible : Visibility.Collapsed;
        public object ConvertBack(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture) =>
            throw new System.NotSupportedException();
    }

    private sealed class NotNullToVisConverter : IValueConverter
    {
        /// <summary>
        /// An empty string counts as null and collapses; whitespace or any other non-null value
        /// shows.
        /// </summary>
        public object Convert(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture) =>
            value != null && (!(value is string s) || s.Length > 0) ? Visibility.Visible : Visibility.Collapsed;
        public object ConvertBack(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture) =>
            throw new System.NotSupportedException();
    }
}
