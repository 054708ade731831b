/*
 * Shows a modal card with a calendar and an optional time field, and returns the picked date
 * through the static Ask method. The constructor clamps the start date into the allowed range,
 * prefills the time when the initial value has one and builds the body and the footer. Choose
 * checks the time text with TryParseTime and stores the result in _date before it sets
 * DialogResult, which ends ShowDialog. Ask returns _date only when the dialog ended with
 * DialogResult true.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;

namespace TorveNo
{
    /// <summary>Date (or date and time) picker in a dialog card.</summary>
    public sealed class ChooseDateWindow : CardWindow
    {
        private DateTime? _date;
        private readonly System.Windows.Controls.Calendar _calendar = new System.Windows.Controls.Calendar { HorizontalAlignment = HorizontalAlignment.Center };
        private readonly CheckBox _withTime = new CheckBox { VerticalAlignment = VerticalAlignment.Center };
        private readonly TextBox _time = new TextBox
        {
            Width = 70,
            HorizontalContentAlignment = HorizontalAlignment.Center,
            Text = "09:00",
            IsEnabled = false,
            MaxLength = 5
        };

        private ChooseDateWindow(Window aOwner, string aTitle, DateTime aInitial, DateTime? aMin, DateTime? aMax,
            string aButton, bool aAllowTime)
            : base(aOwner,
                string.IsNullOrEmpty(aTitle) ? T.Or("LBLSELECTDATE", "Selecteer datum") : aTitle,
                null, Png("Sidebar/event_32.png"), 32, 32, 300)
        {
            DateTime lInitial = aInitial.Date;
            // The initial date is clamped to the range: an initial of 5 January with a minimum of
            // 10 January opens on 10 January.
            if (aMin.HasValue && lInitial < aMin.Value.Date) lInitial = aMin.Value.Date;
            if (aMax.HasValue && lInitial > aMax.Value.Date) lInitial = aMax.Value.Date;
            if (aMin.HasValue) _calendar.DisplayDateStart = aMin.Value.Date;
            if (aMax.HasValue) _calendar.DisplayDateEnd = aMax.Value.Date;
            _calendar.SelectedDate = lInitial;
            _calendar.DisplayDate = lInitial;
            // Double-click confirms only when no time is wanted. With the time box checked, the
            // user has to press the button so the time is taken from the text box.
            _calendar.MouseDoubleClick += (s, e) => { if (_calendar.SelectedDate.HasValue && !(_withTime.IsChecked ?? false)) Choose(); };
            // the Calendar leaves the mouse captured on its CalendarItem after a day click;
            // release it so the next click reaches the dialog's buttons
            _calendar.PreviewMouseUp += (s, e) =>
            {
                if (Mouse.Captured is CalendarItem) Mouse.Capture(null);
            };

            _withTime.SetResourceReference(StyleProperty, "ExeCheckBox");
            _withTime.Content = T.Or("lblTime", "Tijdstip");
            _withTime.Checked += (s, e) => { _time.IsEnabled = true; _time.Focus(); _time.SelectAll(); };
            // A Tag of true marks a time that Choose rejected. Unchecking the box or editing the
            // text resets it to false.
            _withTime.Unchecked += (s, e) => { _time.IsEnabled = false; _time.Tag = false; };
            _time.SetResourceReference(StyleProperty, "ExeTextBox");
            _time.Margin = new Thickness(10, 0, 0, 0);
            _time.TextChanged += (s, e) => { _time.Tag = false; };
            // Only a non-midnight initial value turns the time option on; midnight keeps the
            // default 09:00 and an unchecked box. Checking the box here also raises Checked, which
            // focuses and selects the time text.
            if (aInitial.TimeOfDay.Ticks > 0)
            {
                _time.Text = aInitial.ToString("HH:mm", CultureInfo.InvariantCulture);
                _withTime.IsChecked = true;
            }

            StackPanel lBody = new StackPanel();
            lBody.Children.Add(_calendar);
            StackPanel lTimeRow = new StackPanel
            {
                Orientation = Orientation.Horizontal,
                HorizontalAlignment = HorizontalAlignment.Center,
                Margin = new Thickness(0, 12, 0, 0)
            };
            lTimeRow.Children.Add(_withTime);
            lTimeRow.Children.Add(_time);
            // Hiding the row does not uncheck the box. If aInitial carried a time, Choose still
            // adds it to the date.
            if (!aAllowTime) lTimeRow.Visibility = Visibility.Collapsed;
            lBody.Children.Add(lTimeRow);
            Body = lBody;

            StackPanel lFooter = new StackPanel
            {
                Orientation = Orientation.Horizontal,
                HorizontalAlignment = HorizontalAlignment.Right,
                Margin = new Thickness(0, 14, 0, 0)
            };
            lFooter.Children.Add(DialogButton(T.Or("btncancel", "Annuleren"),
                (s, e) => { Close(); }, false));
            lFooter.Children.Add(DialogButton(string.IsNullOrEmpty(aButton) ? T.Or("btnSend", "Verstuur") : aButton,
                (s, e) => Choose(), true));
            Footer = lFooter;
        }

        private void Choose()
        {
            // Without a selected date the call does nothing and the dialog stays open.
            if (!_calendar.SelectedDate.HasValue) return;
            DateTime lResult = _calendar.SelectedDate.Value.Date;
            if (_withTime.IsChecked ?? false)
            {
                TimeSpan lTime;
                if (!TryParseTime(_time.Text, out lTime))
                {
                    // An unparsable time keeps the dialog open, flags the box through Tag and
                    // returns focus to it.
                    _time.Tag = true;
                    _time.Focus();
                    return;
                }
                lResult = lResult.Add(lTime);
            }
            _date = lResult;
            DialogResult = true;
        }

        private static bool TryParseTime(string aText, out TimeSpan aTime)
        {
            aTime = TimeSpan.Zero;
            // Dots, 'h' and 'u' are all read as the hour separator, so "9.30", "9h30" and "9u30"
            // all become 9:30.
            string lText = (aText ?? string.Empty).Trim().Replace('.', ':').Replace('h', ':').Replace('u', ':');
            // a bare number: 1-2 digits are hours, otherwise the last two digits are minutes (934 = 9:34)
            if (lText.Length > 0 && lText.IndexOf(':') < 0)
                lText = lText.Length <= 2 ? lText + ":00" : lText.Substring(0, lText.Length - 2) + ":" + lText.Substring(lText.Length - 2);
            string[] lParts = lText.Split(':');
            int lHour, lMin;
            if (lParts.Length != 2 || !int.TryParse(lParts[0], out lHour) ||
                !int.TryParse(lParts[1].Length == 0 ? "0" : lParts[1], out lMin)) return false;
            // Only hours 0-23 and minutes 0-59 pass; "25" becomes 25:00 and is rejected.
            if (lHour < 0 || lHour > 23 || lMin < 0 || lMin > 59) return false;
            aTime = new TimeSpan(lHour, lMin, 0);
            return true;
        }

        /// <returns>The chosen (and optionally time-completed) date, or null when cancelled.</returns>
        public static DateTime? Ask(Window aOwner, string aTitle, DateTime aInitial,
            DateTime? aMinDate = null, DateTime? aMaxDate = null, string aButtonText = null, bool aAllowTime = true)
        {
            ChooseDateWindow lWindow = new ChooseDateWindow(aOwner, aTitle, aInitial, aMinDate, aMaxDate, aButtonText, aAllowTime);
            // Cancelling or closing the window leaves DialogResult not true, so null comes back
            // even when a date was selected.
            return lWindow.ShowDialog() == true ? lWindow._date : null;
        }
    }
}
