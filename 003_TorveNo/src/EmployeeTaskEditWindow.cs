using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Drabezo.TorveNo.BusinessLayer;

namespace TorveNo
{
    /// <summary>
    /// New task for the employees picked in the employee search: one subject and text, a due date or a recurrence,
    /// saved as a task of its own for each employee (EmployeeTasks.AddForEmployees).
    /// </summary>
    public sealed class EmployeeTaskEditWindow : CardWindow
    {
        private readonly ConnectedUser _user;
        private readonly List<int> _empIds;
        private readonly TextBox _subject = new TextBox();
        private readonly TextBox _task = new TextBox { AcceptsReturn = true, TextWrapping = TextWrapping.Wrap, Height = 90, VerticalScrollBarVisibility = ScrollBarVisibility.Auto };
        private readonly DatePicker _date = new DatePicker();
        private readonly CheckBox _recurring = new CheckBox { VerticalAlignment = VerticalAlignment.Center };
        private readonly TextBox _every = new TextBox { Text = "1", Width = 60, HorizontalAlignment = HorizontalAlignment.Left };
        private readonly ComboBox _unit = new ComboBox { Width = 160, HorizontalAlignment = HorizontalAlignment.Left };
        private readonly DatePicker _until = new DatePicker();

        public EmployeeTaskEditWindow(Window aOwner, ConnectedUser aUser, List<int> aEmpIds)
            : base(aOwner, T.Or("lblNewTask", "Nieuwe taak"), string.Format(T.Or("lblForEmployees", "Voor {0} medewerker(s)"), aEmpIds?.Count ?? 0))
        {
            _user = aUser;
            _empIds = aEmpIds ?? new List<int>();
            _date.SelectedDate = aUser?.Now.Date ?? DateTime.Today;
            foreach (TimeUnit lUnit in new[] { TimeUnit.Days, TimeUnit.Weeks, TimeUnit.Months, TimeUnit.Years })
                _unit.Items.Add(lUnit);
            _unit.SelectedItem = TimeUnit.Weeks;

            var lBody = new StackPanel();
            lBody.Children.Add(Row(T.Or("lblsubject", "Onderwerp"), _subject));
            lBody.Children.Add(Row(T.Or("lblTask", "Taak"), _task));
            lBody.Children.Add(Row(T.Or("lbldate", "Datum"), _date));
            lBody.Children.Add(Row(T.Or("lblRecurring", "Herhalen"), _recurring));
            lBody.Children.Add(Row(T.Or("lblEvery", "Elke"), _every));
            lBody.Children.Add(Row(T.Or("lblUnit", "Eenheid"), _unit));
            lBody.Children.Add(Row(T.Or("lblUntil", "Tot"), _until));
            Body = lBody;

            var lButtons = new StackPanel { Orientation = Orientation.Horizontal, HorizontalAlignment = HorizontalAlignment.Right };
            lButtons.Children.Add(DialogButton(T.Or("btnCancel", "Annuleren"), (s, e) => Close()));
            lButtons.Children.Add(DialogButton(T.Or("btnSave", "Opslaan"), Save_Click, true));
            Footer = lButtons;
            Loaded += (s, e) => _subject.Focus();
        }

        private void Save_Click(object sender, RoutedEventArgs e)
        {
            if (string.IsNullOrWhiteSpace(_subject.Text))
            {
                MessageBox.Show(this, T.Or("msgSubjectRequired", "Geef een onderwerp op."), Title);
                return;
            }
            bool lRecurring = _recurring.IsChecked == true;
            int.TryParse(_every.Text, out int lEvery);
            var lModel = new EmployeeTaskPostModel
            {
                CreatedOn = _user.Now,
                CreatedBy = _user.CurrentEmployee?.FullName ?? string.Empty,
                Subject = _subject.Text.Trim(),
                Task = _task.Text,
                TaskType = EmployeeTask.TaskTypeType.Normal,
                TaskStatus = lRecurring ? EmployeeTask.TaskStatusType.Recurring : EmployeeTask.TaskStatusType.Ongoing,
                HasRecurringTask = lRecurring,
                StartDate = lRecurring ? _date.SelectedDate : null,
                DueDate = lRecurring ? null : _date.SelectedDate,
                RecurringTimeUnit = lRecurring ? (int)(TimeUnit)_unit.SelectedItem : (int)TimeUnit.None,
                RecurringTimeQuantity = lRecurring ? Math.Max(1, lEvery) : 0,
                RecurringEndDate = lRecurring ? _until.SelectedDate : null
            };
            try
            {
                EmployeeTasks.AddForEmployees(_user, _empIds, lModel);
            }
            catch (Exception ex)
            {
                DebugLog.Warn("employee task: " + ex.Message, "Employees");
                MessageBox.Show(this, ex.Message, Title);
                return;
            }
            DialogResult = true;
        }
    }
}
