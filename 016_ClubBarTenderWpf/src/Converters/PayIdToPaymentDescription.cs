using System;
using System.Globalization;
using System.Linq;
using System.Windows.Data;

namespace Club_BarTender_Wpf.Converters
{
    public class PayIdToPaymentDescription : IValueConverter
    {
        /// <summary>
        /// Maps a payment method id to its description from the connected user's methods. Null,
        /// DBNull and values that are not integers, for example "abc", give an empty string; an id
        /// missing from the list gives null.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null)
            {
                return string.Empty;
            }
            if (value == DBNull.Value)
            {
                return string.Empty;
            }
            int payId;


            // Accepts boxed ints, longs in int range and numeric strings alike, for example 3 or
            // "3"; a decimal such as 3.0 becomes "3.0" and fails to parse.
            if (int.TryParse(System.Convert.ToString(value), out payId))
            {
                var app = ((App)System.Windows.Application.Current);

                var connectedUser = app?.ConnectedUser;

                // Null instead of empty here lets the binding fall back to its TargetNullValue
                // until a user is connected.
                if (connectedUser == null || connectedUser.PayMethods == null)
                {
                    return null; // Not connected yet
                }

                // The first method with a matching id wins if ids repeat.
                return connectedUser.PayMethods.FirstOrDefault(x => x.Id == payId)?.Description;
            }
            else
            {
                return string.Empty;
            }

        }
        //
        // Summary:
        //     Converts a binding target value to the source binding value.
        //
        // Parameters:
        //   value:
        //     The value that is produced by the binding target.
        //
        //   targetType:
        //     The type to convert to.
        //
        //   parameter:
        //     The converter parameter to use.
        //
        //   culture:
        //     The culture to use in the converter.
        //
        // Returns:
        //     A converted value. If the method returns null, the valid null value is used.
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return string.Empty;
        }
    }
}
