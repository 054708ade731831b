/*
 * Supplies two converters for the mail screen as shared static instances that bindings can
 * reference. One shows an element only while its bound value is null; the other turns two bound
 * flags into a visibility. Both work one way only: converting back throws.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace TorveNo
{
    /// <summary>
    /// Converters voor het mail-scherm.
    /// </summary>
    public static class MailConverters
    {
        public static readonly IMultiValueConverter GridVisible = new GridVisibleConverter();
        public static readonly IValueConverter NullToVisible = new NullToVisibleConverter();

        private sealed class NullToVisibleConverter : IValueConverter
        {
            public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
            {
                // Any non-null value collapses the element, an empty string included.
                return value == null ? Visibility.Visible : Visibility.Collapsed;
            }

            public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
            {
                throw new NotSupportedException();
            }
        }

        /// <summary>
        /// Waarden: [0] en [1] als bool.
        /// Zichtbaar alleen als [0] true is en [1] niet.
        /// </summary>
        private sealed class GridVisibleConverter : IMultiValueConverter
        {
            public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
            {
                // A missing entry or a value that is not a bool counts as false. For example,
                // [true, null] gives Visible, while [true, true] and [false, false] give
                // Collapsed.
                bool hasSelection = values.Length > 0 && values[0] is bool && (bool)values[0];
                bool detailActive = values.Length > 1 && values[1] is bool && (bool)values[1];
                return (hasSelection && !detailActive) ? Visibility.Visible : Visibility.Collapsed;
            }

            public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
            {
                throw new NotSupportedException();
            }
        }
    }
}
