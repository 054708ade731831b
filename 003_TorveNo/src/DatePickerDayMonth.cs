/*
 * Shows a DatePicker's selected date as day and month only while the attached IsOn flag is set,
 * and lets the user type just a day and month. When IsOn first changes on a picker, OnIsOnChanged
 * hooks its events once. HookTextBox attaches to the template's text box. Normalize turns short
 * input such as 5/3 into a full date in the picker's own format. Later queues a low-priority
 * rewrite of the box text after the picker's own updates: "dd/MM" when on, the full culture format
 * when off.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;

namespace TorveNo
{
    public static class DatePickerDayMonth
    {
        /// <summary>
        /// Setting IsOn on anything other than a DatePicker has no effect, because the change
        /// handler ignores it.
        /// </summary>
        public static readonly DependencyProperty IsOnProperty =
            DependencyProperty.RegisterAttached(
                "IsOn", typeof(bool), typeof(DatePickerDayMonth),
                new PropertyMetadata(false, OnIsOnChanged));

        /// <summary>
        /// Private marker set on both the picker and its text box, so each gets its handlers at
        /// most once however often IsOn toggles or the picker reloads.
        /// </summary>
        static readonly DependencyProperty HookedProperty =
            DependencyProperty.RegisterAttached(
                "DayMonthHooked", typeof(bool), typeof(DatePickerDayMonth),
                new PropertyMetadata(false));

        public static bool GetIsOn(DependencyObject d) { return (bool)d.GetValue(IsOnProperty); }
        public static void SetIsOn(DependencyObject d, bool value) { d.SetValue(IsOnProperty, value); }

        static void OnIsOnChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var dp = d as DatePicker;
            if (dp == null) return;

            if (!(bool)dp.GetValue(HookedProperty))
            {
                dp.SetValue(HookedProperty, true);

                // The template's text box may not exist yet when IsOn is set, so it is hooked
                // again on Loaded; the Hooked check inside HookTextBox stops duplicate handlers.
                dp.Loaded += (s, a) => { HookTextBox(dp); Later(dp); };
                dp.SelectedDateChanged += (s, a) => Later(dp);
                dp.CalendarClosed += (s, a) => Later(dp);

                HookTextBox(dp);
            }

            // Runs on every change, so turning IsOn off queues a rewrite back to the full culture
            // format.
            Later(dp);
        }

        static TextBox Box(DatePicker dp)
        {
            // Null until the template is applied; callers then skip their work.
            return dp.Template == null ? null : dp.Template.FindName("PART_TextBox", dp) as TextBox;
        }

        static CultureInfo Culture(DatePicker dp)
        {
            try
            {
                // GetSpecificCulture can throw for a language tag with no specific culture; the
                // current culture is used instead.
                return dp.Language.GetSpecificCulture();
            }
            catch
            {
                return CultureInfo.CurrentCulture;
            }
        }

        static string OwnText(DatePicker dp, DateTime aDate)
        {
            CultureInfo culture = Culture(dp);
            DateTimeFormatInfo mir = culture.DateTimeFormat;
            // Matches the picker's own Long or Short format, so the picker can read the rewritten
            // text back as a date.
            string format = dp.SelectedDateFormat == DatePickerFormat.Long
                ? mir.LongDatePattern
                : mir.ShortDatePattern;
            return aDate.ToString(format, mir);
        }

        static void HookTextBox(DatePicker dp)
        {
            TextBox tb = Box(dp);
            if (tb == null || (bool)tb.GetValue(HookedProperty)) return;
            tb.SetValue(HookedProperty, true);

            // Normalizing in the preview phase rewrites the text before focus has actually left,
            // and also on Enter.
            tb.PreviewLostKeyboardFocus += (s, e) => Normalize(dp, tb);
            tb.PreviewKeyDown += (s, e) => { if (e.Key == Key.Return) Normalize(dp, tb); };
            tb.GotKeyboardFocus += (s, e) => Later(dp);
        }

        static void Normalize(DatePicker dp, TextBox tb)
        {
            if (!GetIsOn(dp)) return;

            string s = (tb.Text ?? string.Empty).Trim();
            // Empty text is left for the picker to handle.
            if (s.Length == 0) return;

            CultureInfo culture = Culture(dp);

            // An unquoted / matches the culture's date separator and the quoted form matches a
            // literal slash; dash and dot variants accept other ways of typing.
            string[] patterns = { "d/M", "dd/MM", "d'/'M", "dd'/'MM", "d-M", "dd-MM", "d.M", "dd.MM" };
            DateTime d;
            if (DateTime.TryParseExact(s, patterns, culture, DateTimeStyles.None, out d))
            {
                // The year comes from the current selection, else 2000. Example: with a selection
                // in 2023, input 29/2 gives 29 Feb 2000, because 2023 has no 29 February and 2000
                // is a leap year.
                int year = dp.SelectedDate.HasValue ? dp.SelectedDate.Value.Year : 2000;
                if (d.Month == 2 && d.Day == 29 && !DateTime.IsLeapYear(year))
                    year = 2000;

                tb.Text = OwnText(dp, new DateTime(year, d.Month, d.Day));
            }

            Later(dp);
        }

        static void Later(DatePicker dp)
        {
            // Background priority puts this after pending higher-priority dispatcher work, so it
            // overwrites text the picker writes itself.
            dp.Dispatcher.BeginInvoke(new Action(() =>
            {
                TextBox tb = Box(dp);
                if (tb == null || !dp.SelectedDate.HasValue) return;

                string cur = GetIsOn(dp)
                    ? dp.SelectedDate.Value.ToString("dd/MM", CultureInfo.InvariantCulture)
                    : OwnText(dp, dp.SelectedDate.Value);

                // Comparing first avoids rewriting the text when it already matches.
                if (tb.Text != cur) tb.Text = cur;
            }), DispatcherPriority.Background);
        }
    }
}
