using System;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using Drabezo.TorveNo.BusinessLayer;
using SalesCalendar = Drabezo.TorveNo.BusinessLayer.Sales.Calendar;
using SalesCalendarItem = Drabezo.TorveNo.BusinessLayer.Sales.CalendarItem;

namespace TorveNo
{
    /// <summary>
    /// A sales appointment of a sales calendar: new (from a chosen start, employee and activity) or
    /// existing. Saving stores it (and pushes it to the linked agenda); deleting removes it. The
    /// times chosen are shown in the calendar through aShowSlot while editing.
    /// </summary>
    public class SalesAppointmentWindow : Window
    {
        private readonly ConnectedUser _user;
        private readonly SalesCalendarItem _item;
        private readonly Action<DateTime, DateTime, int> _showSlot;
        private readonly int _employeeId;
        private readonly DatePicker _date = new DatePicker { Margin = new Thickness(0, 0, 0, 8) };
        private readonly TextBox _from = new TextBox { Width = 70, Margin = new Thickness(0, 0, 8, 0) };
        private readonly TextBox _to = new TextBox { Width = 70 };
        private readonly TextBox _description = new TextBox { Margin = new Thickness(0, 0, 0, 8) };
        private readonly TextBox _name = new TextBox { Margin = new Thickness(0, 0, 0, 8) };
        private readonly TextBox _note = new TextBox { Height = 80, AcceptsReturn = true, TextWrapping = TextWrapping.Wrap, VerticalScrollBarVisibility = ScrollBarVisibility.Auto };

        public SalesAppointmentWindow(Window aOwner, ConnectedUser aUser, SalesCalendar aCalendar, SalesCalendarItem aItem, DateTime aStart,
            int aEmployeeId = 0, Drabezo.TorveNo.BusinessLayer.Activity aActivity = null, Action<DateTime, DateTime, int> aShowSlot = null)
        {
            _user = aUser;
            _showSlot = aShowSlot;
            if (aOwner != null && aOwner.IsVisible) Owner = aOwner;
            WindowStartupLocation = WindowStartupLocation.CenterOwner;
            Width = 440;
            SizeToContent = SizeToContent.Height;
            ResizeMode = ResizeMode.NoResize;

            bool lNew = aItem == null || aItem.Id <= 0;
            if (lNew)
            {
                _item = aItem ?? new SalesCalendarItem(aUser);
                _item.CalendarId = aCalendar?.Id ?? _item.CalendarId;
                DateTime lStart = aStart == DateTime.MinValue ? DateTime.Now.Date.AddHours(DateTime.Now.Hour + 1) : aStart;
                int lMinutes = aActivity != null && aActivity.DurationMinutes > 0 ? aActivity.DurationMinutes : 30;
                _item.StartTime = lStart;
                _item.StopTime = lStart.AddMinutes(lMinutes);
                _item.EmployeeId = aEmployeeId > 0 ? aEmployeeId : aUser.CurrentEmployee?.Id ?? 0;
                _item.CreatedBy = aUser.CurrentEmployee?.FullName ?? string.Empty;
            }
            else
            {
                _item = aItem;
            }
            _employeeId = _item.EmployeeId;
            Title = (lNew ? T.Or("lblNewAppointment", "Nieuwe afspraak") : T.Or("lblAppointment", "Afspraak"))
                + (aCalendar != null ? " - " + aCalendar.Description : string.Empty);

            _date.SelectedDate = _item.StartTime.Date;
            _from.Text = _item.StartTime.ToString("HH:mm");
            _to.Text = _item.StopTime.ToString("HH:mm");
            _description.Text = _item.Description;
            _name.Text = _item.FullName;
            _note.Text = _item.Note;

            StackPanel lTimes = new StackPanel { Orientation = Orientation.Horizontal, Margin = new Thickness(0, 0, 0, 8) };
            lTimes.Children.Add(_from);
            lTimes.Children.Add(_to);
            _date.SelectedDateChanged += (s, e) => ShowSlot();
            _from.LostFocus += (s, e) => ShowSlot();
            _to.LostFocus += (s, e) => ShowSlot();

            StackPanel lButtons = new StackPanel { Orientation = Orientation.Horizontal, HorizontalAlignment = HorizontalAlignment.Right, Margin = new Thickness(0, 12, 0, 0) };
            if (!lNew)
            {
                Button lDelete = new Button { Content = T.Or("btnDelete", "Verwijderen"), MinWidth = 90, Margin = new Thickness(0, 0, 8, 0) };
                lDelete.Click += (s, e) => Delete();
                lButtons.Children.Add(lDelete);
            }
            Button lCancel = new Button { Content = T.Or("btncancel", "Annuleren"), MinWidth = 90, IsCancel = true, Margin = new Thickness(0, 0, 8, 0) };
            Button lSave = new Button { Content = T.Or("btnSave", "Opslaan"), MinWidth = 90, IsDefault = true };
            lSave.Click += (s, e) => Save();
            lButtons.Children.Add(lCancel);
            lButtons.Children.Add(lSave);

            StackPanel lRoot = new StackPanel { Margin = new Thickness(16) };
            Add(lRoot, T.Or("lbldate", "Datum"), _date);
            Add(lRoot, T.Or("lblFromTo", "Van - tot"), lTimes);
            Add(lRoot, T.Or("lbldescription", "Omschrijving"), _description);
            Add(lRoot, T.Or("lblname", "Naam"), _name);
            Add(lRoot, T.Or("lblnote", "Notitie"), _note);
            lRoot.Children.Add(lButtons);
            Content = lRoot;
        }

        private static void Add(Panel aRoot, string aCaption, UIElement aField)
        {
            aRoot.Children.Add(new TextBlock { Text = aCaption, Margin = new Thickness(0, 0, 0, 2) });
            aRoot.Children.Add(aField);
        }

        private bool ReadTimes(out DateTime aStart, out DateTime aEnd)
        {
            aStart = aEnd = DateTime.MinValue;
            if (!_date.SelectedDate.HasValue) return false;
            if (!TimeSpan.TryParseExact(_from.Text.Trim(), new[] { @"h\:mm", @"hh\:mm" }, CultureInfo.InvariantCulture, out TimeSpan lFrom)) return false;
            if (!TimeSpan.TryParseExact(_to.Text.Trim(), new[] { @"h\:mm", @"hh\:mm" }, CultureInfo.InvariantCulture, out TimeSpan lTo)) return false;
            aStart = _date.SelectedDate.Value.Date + lFrom;
            aEnd = _date.SelectedDate.Value.Date + lTo;
            return aEnd > aStart;
        }

        private void ShowSlot()
        {
            if (_showSlot != null && ReadTimes(out DateTime lStart, out DateTime lEnd)) _showSlot(lStart, lEnd, _employeeId);
        }

        private void Save()
        {
            if (!ReadTimes(out DateTime lStart, out DateTime lEnd))
            {
                MessageDialog.Warn(this, T.Or("msgInvalidTime", "Geef een geldige datum en een begin vóór het einde."));
                return;
            }
            try
            {
                _item.StartTime = lStart;
                _item.StopTime = lEnd;
                _item.Description = _description.Text.Trim();
                _item.FullName = _name.Text.Trim();
                _item.Note = _note.Text;
                _item.Update(_user.CurrentEmployee?.FullName ?? string.Empty);
                DialogResult = true;
            }
            catch (Exception lEx)
            {
                MessageDialog.Warn(this, lEx.Message);
            }
        }

        private void Delete()
        {
            if (!MessageDialog.Ask(this, T.Or("msgDeleteAppointment", "Afspraak verwijderen?"))) return;
            try
            {
                _item.Delete();
                DialogResult = true;
            }
            catch (Exception lEx)
            {
                MessageDialog.Warn(this, lEx.Message);
            }
        }
    }
}
