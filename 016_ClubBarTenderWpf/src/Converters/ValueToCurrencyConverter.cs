/*
 * Turns a bound value into its absolute amount rounded by the connected user's currency rounding.
 * A null value is passed back as is. DBNull, no connected user or any exception gives null. Text
 * that is not a decimal is returned unchanged.
 */
using System;
using System.Windows.Data;

namespace Club_BarTender_Wpf.Converters
{
    internal class ValueToCurrencyConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            try
            {
                if (value == null) return value;

                var app = (App)System.Windows.Application.Current;
                var connectedUser = app.ConnectedUser;

                if (connectedUser == null) return null;

                string strValue = System.Convert.ToString(value);

                if (value == DBNull.Value)
                    return null;

                // The overload used parses with the current culture, not the culture argument.
                bool parsed = decimal.TryParse(strValue, out var res);

                if (string.IsNullOrEmpty(strValue) || parsed == false) return value;

                decimal val = res;

                // Sign is dropped before rounding, so -12.5 and 12.5 both come out as the rounded
                // 12.5.
                if (val < 0)
                    val *= -1;

                return connectedUser.RoundMoneyCurrency(val);
            }
            catch (Exception)
            {
                return null;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter,
            System.Globalization.CultureInfo culture) => null;
    }
}
