/*
 * Shows a modal calendar dialog limited to a date range, with a given day preselected, and returns
 * the chosen date or null. Ask builds the window and runs ShowDialog. The primary button, Enter,
 * or a double-click on a selected date call Choose, which stores the date without its time part
 * and sets DialogResult, which closes the dialog. Cancel and Escape close it without a result, so
 * Ask returns null.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace TorveNo
{
    internal sealed class InvoiceDateWindow : ConfigWindow
    {
        /// <summary>
        /// Only Choose sets this, so it stays null when the dialog closes any other way.
        /// </summary>
        DateTime? _date;
        readonly System.Windows.Controls.Calendar _calendar = new System.Windows.Controls.Calendar { HorizontalAlignment = HorizontalAlignment.Center };

        InvoiceDateWindow(Window aOwner, string aTitle, string aButton, DateTime aToday, DateTime aMin, DateTime aMax)
        {
            InvoiceCreateUi.InitConfig(this, aOwner, aTitle, null);
            var lOk = InvoiceCreateUi.PrimaryButton(aButton);
            lOk.Click += (s, e) => Choose();
            lOk.IsDefault = true;
            var lCancel = InvoiceCreateUi.TextButton(T.Or("btncancel", "Annuleren"));
            lCancel.Click += (s, e) => Close();
            CommandBar = InvoiceCreateUi.CommandBar(new UIElement[] { lOk, lCancel });

            _calendar.DisplayDateStart = aMin;
            _calendar.DisplayDateEnd = aMax;
            _calendar.SelectedDate = aToday;
            _calendar.DisplayDate = aToday;
            _calendar.MouseDoubleClick += (s, e) => { if (_calendar.SelectedDate != null) Choose(); };
            // Geeft de muisopname van de kalender vrij.
            _calendar.PreviewMouseUp += (s, e) =>
            {
                // Only capture held by the calendar's month item is released; capture held by
                // anything else is left alone.
                if (Mouse.Captured is System.Windows.Controls.Primitives.CalendarItem)
                {
                    Mouse.Capture(null);
                }
            };

            var lStack = new StackPanel { Width = 320 };
            // The one-year hint is used only when aMin falls exactly one calendar year before
            // aToday on the same day and month; any other minimum gets the plain hint.
            var lHint = InvoiceCreateUi.Note(
                aMin.Date == aToday.Date.AddYears(-1)
                    ? string.Format(T.Or("lblInvoiceDateHintYear", "Vandaag is gekozen · tot een jaar terug · dubbelklik = {0}."), aButton.ToLowerInvariant())
                    : string.Format(T.Or("lblInvoiceDateHint", "Vandaag is gekozen · dubbelklik = {0}."), aButton.ToLowerInvariant()));
            lHint.Margin = new Thickness(0, 0, 0, 10);
            lStack.Children.Add(lHint);
            lStack.Children.Add(InvoiceCreateUi.Panel(_calendar, new Thickness(8)));
            this.Content = lStack;
            this.PreviewKeyDown += (s, e) =>
            {
                if (e.Key == Key.Escape)
                {
                    e.Handled = true;
                    Close();
                }
            };
        }

        void Choose()
        {
            // With nothing selected, the OK button does nothing and the dialog stays open.
            if (_calendar.SelectedDate == null) return;
            _date = _calendar.SelectedDate.Value.Date;
            DialogResult = true;
        }

        public static DateTime? Ask(Window aOwner, string aTitle, string aButton, DateTime aToday, DateTime aMin, DateTime aMax)
        {
            var lWindow = new InvoiceDateWindow(aOwner, aTitle, aButton, aToday, aMin, aMax);
            // DialogResult is true only after Choose, so _date always holds a value when one is
            // returned.
            return lWindow.ShowDialog() == true ? lWindow._date : null;
        }
    }
}
