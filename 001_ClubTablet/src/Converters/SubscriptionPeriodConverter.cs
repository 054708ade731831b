/*
 * Turns a boxed subscription id from a binding into a label for that subscription's billing
 * period, looking the id up in the current user's subscription list. A negative month count is
 * shown as weekly, 1 to 11 months as monthly, and 12 or more as yearly, each through the
 * application's Translate lookup.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace ClubTablet.Converters
{
    public class SubscriptionPeriodConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value != null)
            {
                // The unboxing cast needs an int; any other value type throws InvalidCastException
                // here.
                int subscriptionId = (int)value;
                App app = (App)Application.Current;
                var sub = ClubTablet.Utilities.TorveNoUtility.user?.Subscriptions?.FindSubscriptionById(subscriptionId);
                if (sub != null)
                {

                    // Stays null when the subscription has no pay period, so control falls past
                    // all the range checks to the Prepaid result.
                    int? payPeriodMonths = null;
                    if (sub.HasPayPeriod)
                    {
                        payPeriodMonths = sub.PayPeriodMonths;
                    }
                    // Worked cases: -1 gives the weekly label, 3 gives monthly, 11 gives monthly,
                    // 12 or 24 gives yearly.
                    if (payPeriodMonths != null)
                    {
                        if (payPeriodMonths <= -1)
                        {
                            return app.Translate("LBLWEEKLY");
                        }
                        else if (payPeriodMonths >= 1 && payPeriodMonths <= 11)
                        {
                            return app.Translate("LBLMONTHLY");
                        }
                        else if (payPeriodMonths >= 12)
                        {
                            return app.Translate("LBLYEARLY");
                        }
                        // Only a pay period of exactly 0 months reaches this line, so zero gives
                        // an empty label.
                        return "";

                    }


                }
            }
            // The literal "Prepaid" is returned untranslated in three cases: a null id, an id not
            // found for the current user, or a subscription without a pay period.
            return "Prepaid";
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException("One-way binding only.");
        }


        // Property for translation delegate
        public Func<string, string> Translate { get; set; } = key => key; // Default returns the key
    }
}
