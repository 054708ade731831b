/*
 * Shows a bound amount as a money value for the current user: a numeric value is made positive and
 * passed to the user's RoundMoneyCurrency, whose result becomes the displayed value. A null value,
 * DBNull, no current user, or any exception gives null. Text that does not parse as a decimal is
 * passed through unchanged. ConvertBack always returns null, so edits in the target are not
 * written back.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace ClubTablet.Converters
{
	class ValueToCurrencyConverter : IValueConverter
	{
		public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			try
			{
                if (value == null)
                {
                    return null;
                }

                var user = ClubTablet.Utilities.TorveNoUtility.user;
                if (user != null)
                {
                    // Both this conversion and the TryParse below use the current thread culture,
                    // not the culture argument passed in by the binding.
                    string convStr = System.Convert.ToString(value);
                    if (value != System.DBNull.Value)
                    {
                        decimal convertedValue;
                        if (!string.IsNullOrEmpty(convStr) && decimal.TryParse(convStr, out convertedValue))
                        {
                            decimal substractableAmount = System.Convert.ToDecimal(convertedValue);
                            // The sign is dropped before rounding, so -12.50 and 12.50 display the
                            // same: -12.50 becomes 12.50 and is then rounded.
                            if (substractableAmount < 0)
                            {
                                substractableAmount = (decimal)-1 * substractableAmount;
                            }
                            return user.RoundMoneyCurrency(substractableAmount);
                        }
                        else
                        {
                            // For example, a string such as "n/a" fails TryParse and is shown as
                            // it is, not as null.
                            return value;
                        }
                    }
                    else
                    {
                        return null;
                    }
                }
                else
                {
                    return null;
                }
			}
			catch (Exception ex)
			{
				// Any failure, including one thrown by RoundMoneyCurrency, leaves the bound target
				// empty.
				return null;
			}
		}

		public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			return null;
		}
	}
}
