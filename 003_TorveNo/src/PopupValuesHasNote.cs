/*
 * Converts a bound value to true only for a non-empty string; converting back returns
 * Binding.DoNothing, so the source is never changed.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace TorveNo
{
	internal sealed class PopupValuesHasNote : IValueConverter
	{
		public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			return value is string lText && lText.Length > 0;
		}

		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
			return Binding.DoNothing;
		}
	}
}
