/*
 * Converts between an integer source value and a checked state: a control counts as checked when
 * the value equals the integer given as converter parameter, and checking it writes that integer
 * back.
 */
using System;
using System.Net.Http;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Threading;

namespace TorveNo
{
	public sealed class ActivityProgramIsValue : System.Windows.Data.IValueConverter
	{
		public object Convert(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			int expected;
			// A null value or a parameter that is not an integer gives false; value 3 with
			// parameter "3" gives true.
			return value != null && int.TryParse(System.Convert.ToString(parameter, System.Globalization.CultureInfo.InvariantCulture), out expected) ? System.Convert.ToInt32(value, System.Globalization.CultureInfo.InvariantCulture) == expected : false;
		}

		public object ConvertBack(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			bool isChecked = false;
			if (value is bool && (isChecked = (bool)value))
			{
				int result;
				if (int.TryParse(System.Convert.ToString(parameter, System.Globalization.CultureInfo.InvariantCulture), out result))
					return result;
			}
			// An unchecked or non-bool value leaves the source unchanged, so only the control
			// being checked writes its number.
			return System.Windows.Data.Binding.DoNothing;
		}
	}


}
