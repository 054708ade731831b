/*
 * Maps a bound subscription id to a translated pay-period label by looking the subscription up on
 * the running App's connected user. Any negative month count gives the weekly label, 1 to 11 gives
 * monthly, 12 or more gives yearly, and zero gives an empty string. A null value, an unfound
 * subscription or one without a pay period falls through to "Prepaid". The conversion is one-way.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using Drabezo.TorveNo.BusinessLayer;

namespace Club_BarTender_Wpf.Converters
{
    public class SubscriptionPeriodConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value != null)
            {
                int subscriptionId = (int)value;

                App curApp = (App)System.Windows.Application.Current;
                // If ConnectedUser or Subscriptions is null, the chain yields null and the method
                // falls through to "Prepaid".
                var subscription =
                    curApp.ConnectedUser?.Subscriptions?.FindSubscriptionById(subscriptionId);
                if (subscription != null)
                {
                    int? payPeriodMonths = null;
                    if (subscription.HasPayPeriod)
                    {
                        payPeriodMonths = subscription.PayPeriodMonths;
                    }
                    if (payPeriodMonths != null)
                    {
                        // Worked cases: -1 gives weekly, 3 gives monthly, 12 or 24 give yearly,
                        // and 0 matches no range and reaches the empty-string return.
                        if (payPeriodMonths <= -1)
                        {
                            return curApp.Translate("LBLWEEKLY");
                        }

                        if (payPeriodMonths >= 1 &&
                            payPeriodMonths <= 11)
                        {
                            return curApp.Translate("LBLMONTHLY");
                        }

                        if (payPeriodMonths >= 12)
                        {
                            return curApp.Translate("LBLYEARLY");
                        }

                        return "";
                    }
                }
            }

            return "Prepaid";
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException("One-way binding only.");
        }

        public Func<string, string> Translate { get; set; } = (key) => key;
    }
}
