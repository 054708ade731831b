/*
 * A side panel collects employee, date, start time, duration, category colour and notes for one
 * sale step. PlanAsync fills the controls through Init, shows the panel and returns a task that
 * Finish completes with true after a save, or false on close, Escape, a lead click or Cancel. Two
 * one-way paths keep panel and calendar in step: SyncOut sends employee, date, time and duration
 * changes out through the callback, and OnCalendarSelection brings a clicked slot back in. A
 * shared _syncing flag stops either path from echoing the other. Save validates the input, may ask
 * about absence or working hours, writes the values into the SaleStep and, when updating, stores
 * it and its calendar appointment. SaleStepPlanner shows a SalesCalendarView in a modal window,
 * awaits its PlanSlotAsync once loaded and returns whether the plan was saved.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;
using Drabezo.TorveNo.BusinessLayer;
using Drabezo.TorveNo.BusinessLayer.Sales;
using Calendar = Drabezo.TorveNo.BusinessLayer.Sales.Calendar;

namespace TorveNo
{
    // Panel that plans a sales step: employee, date, start time, duration,
    // category and notes. Every change of the slot is passed to the calendar
    // through the callback given to the constructor.
    internal sealed class SaleStepPlanPanel : Border
    {
        /// <summary>
        /// Supplies the step descriptions, the employee list used by Save, and the current
        /// employee, which sets the default selection and the stamp initials.
        /// </summary>
        private readonly ConnectedUser _user;
        /// <summary>
        /// Receives start, end and employee id; only SyncOut calls it.
        /// </summary>
        private readonly Action<DateTime, DateTime, int> _showSlot;
        /// <summary>
        /// Non-null only while a plan runs; IsActive is derived from it, and Finish clears it
        /// before completing the task.
        /// </summary>
        private TaskCompletionSource<bool> _done;
        private Calendar _calendar;
        private Sale _sale;
        private SaleStep _saleStep;
        /// <summary>
        /// When true, Save persists the step and its calendar appointment; when false, Save only
        /// writes the values into the SaleStep object.
        /// </summary>
        private bool _update;
        /// <summary>
        /// Re-entrancy guard shared by SyncOut and OnCalendarSelection, so a selection coming from
        /// the calendar is not sent straight back to it while the controls are being set.
        /// </summary>
        private bool _syncing;
        /// <summary>
        /// False while Init fills the controls, so the change events Init raises do not push
        /// half-set values to the calendar; PlanAsync then calls SyncOut once.
        /// </summary>
        private bool _loaded;
        /// <summary>
        /// ARGB value of the category, where 0 means no category; Save copies it to ColorId.
        /// </summary>
        private int _color;

        public bool IsActive { get { return _done != null; } }
        public string StepText { get { return _step.Text ?? ""; } }
        /// <summary>
        /// The parsed minute count; 0 when the box holds no readable number.
        /// </summary>
        public int PlanDuration { get { return Duration; } }
        /// <summary>
        /// Runs the same checks as the save button, and does nothing when no plan is running.
        /// </summary>
        public void Confirm() { if (IsActive) Save(); }
        // Raised with the sale's id when the lead name is clicked, after the
        // panel has been closed.
        public event Action<int> OpenLeadRequested;

        private readonly TextBlock _lead = new TextBlock
        {
            FontSize = 13, FontWeight = FontWeights.Bold, TextWrapping = TextWrapping.Wrap,
            Cursor = System.Windows.Input.Cursors.Hand
        };
        private readonly TextBlock _step = new TextBlock
        {
            FontSize = 12.5, TextWrapping = TextWrapping.Wrap, Margin = new Thickness(0, 2, 0, 0)
        };
        private readonly ComboBox _employee = new ComboBox { DisplayMemberPath = "Name" };
        private readonly DatePicker _date = new DatePicker();
        private readonly TextBox _time = new TextBox { HorizontalContentAlignment = HorizontalAlignment.Center };
        /// <summary>
        /// Editable so any minute count can be typed; DigitsOnly, called in Build, limits what can
        /// be typed or pasted.
        /// </summary>
        private readonly ComboBox _duration = new ComboBox { IsEditable = true };
        private readonly Button _category = new Button { HorizontalAlignment = HorizontalAlignment.Left };
        private readonly Ellipse _categoryDot = new Ellipse
        {
            Width = 12, Height = 12, Margin = new Thickness(0, 0, 7, 0),
            VerticalAlignment = VerticalAlignment.Center
        };
        private readonly TextBox _note = new TextBox
        {
            AcceptsReturn = true, TextWrapping = TextWrapping.Wrap,
            VerticalScrollBarVisibility = ScrollBarVisibility.Auto, MaxLength = 2048, MinHeight = 90
        };

        /// <summary>
        /// The controls are built and wired once here and reused for every plan; the panel stays
        /// collapsed until PlanAsync shows it.
        /// </summary>
        public SaleStepPlanPanel(ConnectedUser aUser, Action<DateTime, DateTime, int> aShowSlot)
        {
            _user = aUser;
            _showSlot = aShowSlot;

            this.Width = 312;
            this.Margin = new Thickness(10, 0, 0, 0);
            this.CornerRadius = new CornerRadius(8);
            this.BorderThickness = new Thickness(1);
            this.Padding = new Thickness(14, 10, 14, 14);
            this.SetResourceReference(Border.BackgroundProperty, "ExeCardBg");
            this.SetResourceReference(Border.BorderBrushProperty, "ExeCardBorder");
            this.Visibility = Visibility.Collapsed;
            this.Child = Build();

            // Esc while the panel (or a control inside it) has the
            // keyboard closes it - same as the close button.
            this.PreviewKeyDown += (s, e) =>
            {
                if (e.Key == Key.Escape && IsActive)
                {
                    e.Handled = true;
                    // Resolves the running plan as not saved.
                    Finish(false);
                }
            };
        }

        // Field caption in the muted side-text tone.
        private static TextBlock Caption(string aText, double aTop = 8)
        {
            // The default top margin of 8 separates a caption from the field above it; the notes
            // caption passes 0 because its row sets its own margin.
            TextBlock lCaption = new TextBlock { Text = aText, FontSize = 11.5, Margin = new Thickness(0, aTop, 0, 3) };
            lCaption.SetResourceReference(TextBlock.ForegroundProperty, "ExeSubtleText");
            return lCaption;
        }

        // Compact layout: a label over each field.
        private UIElement Build()
        {
            _employee.SetResourceReference(FrameworkElement.StyleProperty, "ExeComboBox");
            _date.SetResourceReference(FrameworkElement.StyleProperty, "ExeDatePicker");
            _time.SetResourceReference(FrameworkElement.StyleProperty, "ExeTextBox");
            InputFilter.SetMode(_time, InputFilterMode.Time);
            _duration.SetResourceReference(FrameworkElement.StyleProperty, "ExeComboBox");
            _note.SetResourceReference(FrameworkElement.StyleProperty, "ExeTextArea");
            _time.Margin = new Thickness(0, 0, 6, 0);
            _note.Margin = new Thickness(0, 0, 0, 0);
            // The presets are kept in ascending order; the Duration setter depends on that order
            // when it inserts other values.
            foreach (int lMinutes in new[] { 15, 30, 45, 60, 90, 120 })
                _duration.Items.Add(lMinutes);

            DockPanel lBody = new DockPanel();

            // Header: closes the panel without planning (cancel) and titles it.
            DockPanel lHeader = new DockPanel { Margin = new Thickness(0, 0, 0, 4) };
            DockPanel.SetDock(lHeader, Dock.Top);
            Button lClose = new Button
            {
                Content = "✕",
                Width = 28,
                Height = 28,
                ToolTip = T.Or("btnClose", "Sluiten")
            };
            lClose.SetResourceReference(FrameworkElement.StyleProperty, "ExeFieldIconButton");
            lClose.Click += (s, e) => Finish(false);
            DockPanel.SetDock(lClose, Dock.Right);
            lHeader.Children.Add(lClose);
            lHeader.Children.Add(new TextBlock
            {
                Text = T.Or("lblplanappointment", "Afspraak plannen"),
                FontSize = 15,
                FontWeight = FontWeights.Bold,
                VerticalAlignment = VerticalAlignment.Center
            });
            lBody.Children.Add(lHeader);

            // Save closes the panel; a failed save keeps it open so nothing
            // has to be typed again.
            Button lSave = new Button
            {
                Content = T.Or("btnSaveandclose", "Opslaan en sluiten"), Margin = new Thickness(0, 10, 0, 0),
                HorizontalAlignment = HorizontalAlignment.Stretch
            };
            lSave.SetResourceReference(FrameworkElement.StyleProperty, "ExeAccentButton");
            // Save decides for itself whether the panel closes.
            lSave.Click += (s, e) => Save();
            DockPanel.SetDock(lSave, Dock.Bottom);
            lBody.Children.Add(lSave);

            // Header block on top: lead (opens the lead) and step (what
            // is being planned), then the slot, category and notes.
            StackPanel lHeading = new StackPanel();
            DockPanel.SetDock(lHeading, Dock.Top);
            _lead.SetResourceReference(TextBlock.ForegroundProperty, "Accent");
            _lead.MouseLeftButtonUp += (s, e) =>
            {
                // A missing sale or an id of 0 makes the click do nothing. Otherwise the plan is
                // finished as not saved before the event is raised.
                int lId = _sale?.Id ?? 0;
                if (lId > 0)
                {
                    Finish(false);
                    OpenLeadRequested?.Invoke(lId);
                }
            };
            lHeading.Children.Add(_lead);
            _step.SetResourceReference(TextBlock.ForegroundProperty, "Text2");
            lHeading.Children.Add(_step);
            TextBlock lHint = new TextBlock
            {
                Text = T.Or("lblclickslotcalendar", "Klik in de agenda op het gewenste tijdstip: datum, uur en personeelslid springen mee."),
                FontSize = 11.5, FontStyle = FontStyles.Italic, TextWrapping = TextWrapping.Wrap,
                Margin = new Thickness(0, 6, 0, 0)
            };
            lHint.SetResourceReference(TextBlock.ForegroundProperty, "Text3");
            lHeading.Children.Add(lHint);
            lHeading.Children.Add(Caption(T.Or("lblEmployee", "Personeelslid")));
            lHeading.Children.Add(_employee);

            Grid lSlot = new Grid();
            // The star weights split the row 44/28/28: the date gets 44% of the width, and the
            // time and duration get 28% each.
            lSlot.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(44, GridUnitType.Star) });
            lSlot.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(28, GridUnitType.Star) });
            lSlot.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(28, GridUnitType.Star) });
            lSlot.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            lSlot.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            AddCell(lSlot, Caption(T.Or("lblDate", "Datum")), 0, 0);
            AddCell(lSlot, Caption(T.Or("lblStartTime", "Startuur")), 0, 1);
            AddCell(lSlot, Caption(T.Or("LBLDURATION", "Duur")), 0, 2);
            _date.Margin = new Thickness(0, 0, 6, 0);
            AddCell(lSlot, _date, 1, 0);
            AddCell(lSlot, _time, 1, 1);
            AddCell(lSlot, _duration, 1, 2);
            lHeading.Children.Add(lSlot);

            DockPanel lCategoryRow = new DockPanel { Margin = new Thickness(0, 10, 0, 0) };
            _category.SetResourceReference(FrameworkElement.StyleProperty, "ExeFlatButton");
            StackPanel lCategoryText = new StackPanel { Orientation = Orientation.Horizontal };
            lCategoryText.Children.Add(_categoryDot);
            lCategoryText.Children.Add(new TextBlock
            {
                Text = T.Or("lblCategory", "Categorie"), VerticalAlignment = VerticalAlignment.Center
            });
            _category.Content = lCategoryText;
            // The palette opens on the button with the current colour, and the chosen colour comes
            // back through SetColor.
            _category.Click += (s, e) => ColorPalette.Show(_category, _color, true, true, SetColor);
            lCategoryRow.Children.Add(_category);
            lHeading.Children.Add(lCategoryRow);

            // Caption left, quick stamp as a flat link at the far right.
            DockPanel lNotesHead = new DockPanel { Margin = new Thickness(0, 10, 0, 3) };
            Button lStamp = new Button
            {
                Content = T.Or("lblAddDateInitials", "+ datum en initialen"),
                VerticalAlignment = VerticalAlignment.Center
            };
            lStamp.SetResourceReference(FrameworkElement.StyleProperty, "StampLink");
            lStamp.Click += (s, e) => AddStamp();
            DockPanel.SetDock(lStamp, Dock.Right);
            lNotesHead.Children.Add(lStamp);
            lNotesHead.Children.Add(Caption(T.Or("lblnotes", "Opmerkingen"), 0));
            lHeading.Children.Add(lNotesHead);

            lBody.Children.Add(lHeading);
            lBody.Children.Add(_note);

            // Every slot control feeds SyncOut. The time is sent only on lost focus, after
            // normalising, so partly typed times are not shown. The editable duration is sent both
            // on selection and on each text change.
            _employee.SelectionChanged += (s, e) => SyncOut();
            _date.SelectedDateChanged += (s, e) => SyncOut();
            _time.LostFocus += (s, e) =>
            {
                TimeInput.NormaliseTime(_time);
                SyncOut();
            };
            _duration.SelectionChanged += (s, e) => SyncOut();
            _duration.AddHandler(System.Windows.Controls.Primitives.TextBoxBase.TextChangedEvent,
                new TextChangedEventHandler((s, e) => SyncOut()));
            DigitsOnly(_duration);
            return lBody;
        }

        private static void AddCell(Grid aGrid, UIElement aElement, int aRow, int aColumn)
        {
            Grid.SetRow(aElement, aRow);
            Grid.SetColumn(aElement, aColumn);
            aGrid.Children.Add(aElement);
        }

        // Starts the panel for one step and resolves when the user
        // confirmed (saved) or cancelled.
        public Task<bool> PlanAsync(Calendar aCalendar, Sale aSale, SaleStep aSaleStep, bool aUpdate)
        {
            // Refuses a second plan while one is running, and refuses null arguments, by returning
            // an already completed false task; the panel state is left untouched.
            if (IsActive || aCalendar == null || aSale == null || aSaleStep == null)
                return Task.FromResult(false);
            // Set before Init, so IsActive is already true while the controls load; _loaded alone
            // keeps SyncOut quiet during that time.
            _done = new TaskCompletionSource<bool>();
            _loaded = false;
            Init(aCalendar, aSale, aSaleStep, aUpdate);
            _loaded = true;
            this.Visibility = Visibility.Visible;
            // Show the initial slot in the calendar right away.
            SyncOut();
            // Focus is deferred to Input priority so it runs after the visibility change has been
            // processed, because a collapsed control cannot take focus.
            this.Dispatcher.BeginInvoke(new Action(() => _employee.Focus()),
                System.Windows.Threading.DispatcherPriority.Input);
            return _done.Task;
        }

        // Guard against a window closing while the panel is active.
        public void Cancel() { Finish(false); }

        private void Finish(bool aSaved)
        {
            // Copied and cleared before completing, so IsActive is false by the time any
            // continuation of the task runs. A second call only collapses the panel again.
            TaskCompletionSource<bool> lDone = _done;
            _done = null;
            this.Visibility = Visibility.Collapsed;
            lDone?.TrySetResult(aSaved);
        }

        private void Init(Calendar aCalendar, Sale aSale, SaleStep aSaleStep, bool aUpdate)
        {
            _calendar = aCalendar;
            _sale = aSale;
            _saleStep = aSaleStep;
            _update = aUpdate;
            // Shows the name with the id in brackets, e.g. "FullName [42]".
            _lead.Text = aSale.FullName + " [" + aSale.Id + "]";
            // A failed or empty lookup leaves the step line empty instead of stopping the plan.
            try { _step.Text = _user.Steps.FindById(aSaleStep.StepId)?.Description ?? string.Empty; }
            catch { _step.Text = string.Empty; }

            // Built from the calendar's employees. If reading them fails, the list stays empty, no
            // employee can be picked, and Save warns.
            List<EmpOption> lEmployees = new List<EmpOption>();
            try
            {
                foreach (Employee lEmployee in aCalendar.Employees)
                    lEmployees.Add(new EmpOption { Id = lEmployee.EmployeeId, Name = lEmployee.FullName });
            }
            catch { }
            _employee.ItemsSource = lEmployees;
            // Preselects the signed-in employee; when that employee is not in the list, nothing is
            // selected.
            int lMe = _user.CurrentEmployee?.EmployeeId ?? 0;
            _employee.SelectedItem = lEmployees.FirstOrDefault(e => e.Id == lMe);

            int? lStepDuration = null;
            try { lStepDuration = aSaleStep.Step?.Duration; } catch { }
            if (aSaleStep.PlannedDate == null)
            {
                _date.SelectedDate = DateTime.Today;
                // A new plan defaults to the next whole hour today, capped at 23:00. At 14:37 this
                // gives 15:00; at 23:10, min(23, 24) gives 23:00.
                _time.Text = DateTime.Today.AddHours(Math.Min(23, DateTime.Now.Hour + 1)).ToString("HH:mm");
                Duration = lStepDuration ?? 30;
                // Only for a new plan, the first employee is the fallback when the current one is
                // not in the list.
                if (_employee.SelectedItem == null && lEmployees.Count > 0)
                    _employee.SelectedIndex = 0;
            }
            else
            {
                DateTime lStart = aSaleStep.PlannedDate.Value;
                _date.SelectedDate = lStart.Date;
                _time.Text = lStart.ToString("HH:mm");
                // Derived from the planned end, rounded to whole minutes: 10:00 to 11:15 gives 75.
                // Without an end, the step's default length or 30 is used.
                Duration = aSaleStep.PlannedDateEnd != null
                    ? (int)Math.Round(aSaleStep.PlannedDateEnd.Value.Subtract(lStart).TotalMinutes)
                    : lStepDuration ?? 30;
                // An already planned employee wins; if that employee is not in the list, the
                // earlier default selection stays.
                if (aSaleStep.PlannedFor != null)
                    _employee.SelectedItem = lEmployees.FirstOrDefault(e => e.Id == aSaleStep.PlannedFor.Value)
                        ?? _employee.SelectedItem;
            }

            // Category and notes come from the step in both cases.
            SetColor(aSaleStep.ColorId);
            _note.Text = aSaleStep.Note ?? string.Empty;
        }

        // The suffix-free minutes value of the duration box (45, not "45min").
        private int Duration
        {
            get
            {
                // NumberStyles.None accepts digits only, with no sign or separators. Empty text,
                // other characters or an overflowing value all leave lMinutes at 0.
                int.TryParse((_duration.Text ?? string.Empty).Trim(), NumberStyles.None,
                    CultureInfo.InvariantCulture, out int lMinutes);
                return lMinutes;
            }
            set
            {
                // Zero and negative values are ignored, leaving the box as it was.
                if (value <= 0)
                    return;
                if (!_duration.Items.Contains(value))
                {
                    // Inserts a new value in ascending position. For example, 75 goes in at index
                    // 4, before 90, in 15, 30, 45, 60, 90, 120. Inserted values stay in the list
                    // for later plans.
                    int lIndex = 0;
                    while (lIndex < _duration.Items.Count && (int)_duration.Items[lIndex] < value)
                        lIndex++;
                    _duration.Items.Insert(lIndex, value);
                }
                _duration.SelectedItem = value;
                // The text is set as well, so the editable box always shows the plain number.
                _duration.Text = value.ToString(CultureInfo.InvariantCulture);
            }
        }

        // PreviewTextInput misses pasting, so digits are checked in both.
        internal static void DigitsOnly(ComboBox aCombo)
        {
            aCombo.PreviewTextInput += (s, e) =>
            {
                // Rejects typed input if any character is not a digit.
                if (!e.Text.All(char.IsDigit))
                    e.Handled = true;
            };
            DataObject.AddPastingHandler(aCombo, (s, e) =>
            {
                // Only Unicode text that is all digits after trimming may be pasted. Surrounding
                // spaces pass this check and are dropped later by the Duration getter's Trim. An
                // empty string also passes, because All is true on no characters.
                string lText = e.DataObject.GetDataPresent(DataFormats.UnicodeText)
                    ? e.DataObject.GetData(DataFormats.UnicodeText) as string : null;
                if (lText == null || !lText.Trim().All(char.IsDigit))
                    e.CancelCommand();
            });
        }

        /// <summary>
        /// 0 when nothing is selected; Save treats 0 as a missing employee.
        /// </summary>
        private int EmployeeId => (_employee.SelectedItem as EmpOption)?.Id ?? 0;
        /// <summary>
        /// A missing date falls back to today and an unreadable time to midnight. Save checks the
        /// time separately, so midnight from this fallback only reaches the SyncOut preview.
        /// </summary>
        private DateTime Start => (_date.SelectedDate ?? DateTime.Today).Date
            + (TimeInput.TryTime(_time, out TimeSpan lTime) ? lTime : TimeSpan.Zero);

        private void SetColor(int aArgb)
        {
            _color = aArgb;
            // 0 draws a hollow dot with a grey outline; any other value draws a filled dot with no
            // outline.
            _categoryDot.Fill = aArgb == 0 ? null : ColorPalette.ToBrush(aArgb);
            _categoryDot.Stroke = aArgb == 0 ? new SolidColorBrush(Color.FromRgb(200, 205, 212)) : null;
        }

        // Panel -> calendar: show the slot (start and length) and the
        // employee currently chosen in the panel.
        private void SyncOut()
        {
            if (!IsActive || !_loaded || _syncing)
                return;
            _syncing = true;
            try
            {
                DateTime lStart = Start;
                // The end is never before the start. Exceptions from the callback are swallowed so
                // a calendar failure does not interrupt editing.
                _showSlot?.Invoke(lStart, lStart.AddMinutes(Math.Max(0, Duration)), EmployeeId);
            }
            catch { }
            finally { _syncing = false; }
        }

        // Calendar -> panel: a slot chosen in the calendar sets date, time
        // and employee here; the duration keeps being the panel's.
        public void OnCalendarSelection(DateTime aStart, int aEmployeeId)
        {
            // Ignored while no plan runs, while Init is loading, or while SyncOut is calling out,
            // so a calendar that changes its selection in reaction to _showSlot does not loop back
            // here.
            if (!IsActive || !_loaded || _syncing)
                return;
            _syncing = true;
            try
            {
                _date.SelectedDate = aStart.Date;
                // Setting the time text raises no SyncOut, because that handler runs on lost
                // focus. The date and employee changes meet the _syncing guard. The duration is
                // left as it is.
                _time.Text = aStart.ToString("HH:mm");
                // An id of 0, or one not in the list, keeps the current employee.
                if (aEmployeeId > 0 && _employee.ItemsSource is List<EmpOption> lEmployees)
                {
                    EmpOption lEmployee = lEmployees.FirstOrDefault(e => e.Id == aEmployeeId);
                    if (lEmployee != null)
                        _employee.SelectedItem = lEmployee;
                }
            }
            catch { }
            finally { _syncing = false; }
        }

        // Add date and initials to the notes.
        private void AddStamp()
        {
            // Stamp is the culture's short date, then the initials between dashes and a trailing
            // space. It goes on a new line when notes already exist, and the caret is moved to the
            // end so typing continues after it.
            string lStamp = DateTime.Today.ToShortDateString() + " -" + (_user.CurrentEmployee?.Initials ?? string.Empty) + "- ";
            _note.Text = string.IsNullOrEmpty(_note.Text) ? lStamp : _note.Text + Environment.NewLine + lStamp;
            _note.Focus();
            _note.CaretIndex = _note.Text.Length;
        }

        // A missing field warns, past dates warn but save, an absent employee
        // or a slot outside the schedule asks for confirmation. A refused
        // save keeps the panel open.
        private void Save()
        {
            // Owner window for every dialog that Save shows.
            Window lOwner = Window.GetWindow(this);
            int lEmployeeId = EmployeeId;
            // Checks run in this order: employee, then duration and time. The date needs no check
            // because Start falls back to today.
            if (lEmployeeId == 0)
            {
                MessageDialog.Warn(lOwner, T.Get("msgNotAllFieldsFilledIn"));
                _employee.IsDropDownOpen = true;
                return;
            }
            int lMinutes = Duration;
            // An empty or zero duration, or a time TimeInput cannot read, stops the save without
            // closing the panel.
            if (lMinutes <= 0 || !TimeInput.TryTime(_time, out TimeSpan lTime))
            {
                MessageDialog.Warn(lOwner, T.Get("msgNotAllFieldsFilledIn"));
                return;
            }
            DateTime lStart = Start;
            DateTime lEnd = lStart.AddMinutes(lMinutes);

            // A past date only warns; the save goes on.
            if (lStart.Date < DateTime.Today)
                MessageDialog.Warn(lOwner, T.Get("msgActivityPast"));

            // An employee not found in the user's list skips both the absence check and the
            // schedule check.
            Employee lEmployeeToPlan = _user.Employees.FindById(lEmployeeId);
            if (lEmployeeToPlan != null)
            {
                // An absence (sickness or leave) asks with No as default;
                // otherwise the schedule is checked.
                try
                {
                    // Absence is checked first. Working hours are checked only when the employee
                    // is not absent and has Schedule set.
                    if (lEmployeeToPlan.IsAbsent(lStart, lEnd))
                    {
                        string lQuestion = T.Or("msgemployeeabsent", "{0} is afwezig op dat moment (ziek of verlof).").Replace("{0}", lEmployeeToPlan.FullName)
                            + Environment.NewLine + T.Or("lblcontinue", "Doorgaan") + "?";
                        // Declining reopens the employee list so another employee can be picked;
                        // the panel stays open.
                        if (!MessageDialog.AskDefaultNo(lOwner, lQuestion))
                        {
                            _employee.IsDropDownOpen = true;
                            return;
                        }
                    }
                    else if (lEmployeeToPlan.Schedule && !lEmployeeToPlan.IsEmployeeInSchedule(lStart, lEnd))
                    {
                        string lQuestion = T.Get("msgNotInWorkingHours", lEmployeeToPlan.FullName, "", "") + Environment.NewLine + T.Or("lblcontinue", "Doorgaan") + "?";
                        if (!MessageDialog.Ask(lOwner, lQuestion))
                        {
                            _employee.IsDropDownOpen = true;
                            return;
                        }
                    }
                }
                catch (Exception lExcep)
                {
                    DebugLog.Warn("afspraak plannen: rooster: " + lExcep.Message, "SalesCalendar");
                }
            }

            // Written only after all checks pass. When _update is false nothing is stored here,
            // and the caller receives the edited object.
            _saleStep.PlannedFor = lEmployeeId;
            _saleStep.PlannedDate = lStart;
            _saleStep.PlannedDateEnd = lEnd;
            _saleStep.Note = _note.Text ?? string.Empty;
            _saleStep.ColorId = _color;
            if (_update)
            {
                try
                {
                    // Ask about an invitation, then save and sync the
                    // calendar appointment.
                    Step lStep = _user.Steps.FindById(_saleStep.StepId);
                    // The invitation answer is asked before the update and passed on to the
                    // appointment sync.
                    bool? lInvite = LeadInviteUi.Ask(lOwner, _sale, lStep, _saleStep.Id);
                    _saleStep.Update();
                    _saleStep.SyncCalendarAppointment(lInvite);
                }
                catch (Exception lExcep)
                {
                    DebugLog.Warn("afspraak plannen: opslaan: " + lExcep, "SalesCalendar");
                    // A failed update shows the error and keeps the panel open; the step object
                    // already holds the new values.
                    MessageDialog.Warn(lOwner, lExcep.Message);
                    return;
                }
            }
            // Reached after a successful update, or directly when not updating.
            Finish(true);
        }

        /// <summary>
        /// List item for the employee box: DisplayMemberPath shows Name, and selection matching in
        /// Init and OnCalendarSelection goes by Id.
        /// </summary>
        private sealed class EmpOption
        {
            public int Id { get; set; }
            public string Name { get; set; } = string.Empty;
        }
    }

    // Planning window around SalesCalendarView; closing the window before a
    // save counts as cancel.
    internal static class SaleStepPlanner
    {
        // Shows a window with SalesCalendarView and plans aSaleStep in it;
        // aSaleStep is edited in place when saved. aOwnerClubId pins the
        // view to that club.
        public static bool Plan(Window aOwner, ConnectedUser aUser, Sale aSale, SaleStep aSaleStep,
            bool aUpdate, int aOwnerClubId = 0)
        {
            // Null input returns false without opening a window.
            if (aSale == null || aSaleStep == null)
                return false;

            SalesCalendarView lView = new SalesCalendarView(aUser);
            // Pins the club only for a positive id and only when the view's DataContext is a
            // SalesCalendarViewModel.
            if (aOwnerClubId > 0 && lView.DataContext is SalesCalendarViewModel lViewModel)
                lViewModel.OwnerClubId = aOwnerClubId;
            Rect lWork = SystemParameters.WorkArea;
            Window lWin = new Window
            {
                Title = T.Or("lblplanappointment", "Afspraak plannen") + " - " + aSale.FullName,
                Icon = SalesIcons.Get("event_32.png"),
                // The window only guarantees it opens fully on the work area.
                Width = Math.Min(1500, lWork.Width - 40),
                Height = Math.Min(900, lWork.Height - 40),
                WindowStartupLocation = aOwner != null
                    ? WindowStartupLocation.CenterOwner
                    : WindowStartupLocation.CenterScreen,
                Owner = aOwner,
                ShowInTaskbar = false,
                Content = new Border
                {
                    Padding = new Thickness(12, 0, 0, 0),
                    Child = lView
                }
            };
            lWin.SetResourceReference(Control.BackgroundProperty, "Bg");
            bool lSaved = false;
            // Planning starts once the window is loaded, and the window closes when the plan
            // finishes. On an exception, the error is shown and lSaved stays false.
            lWin.Loaded += async (s, e) =>
            {
                try
                {
                    lSaved = await lView.PlanSlotAsync(aSale, aSaleStep, aUpdate);
                }
                catch (Exception lExcep)
                {
                    DebugLog.Warn("afspraak plannen: " + lExcep, "SalesCalendar");
                    MessageDialog.Warn(lWin, lExcep.Message);
                }
                // Do not close a window that is already closed.
                if (lWin.IsVisible)
                    lWin.Close();
            };
            // ShowDialog blocks until the window closes, so lSaved already holds the result when
            // it is read.
            lWin.ShowDialog();
            return lSaved;
        }

        // Edits an existing appointment: the step's sale from the database,
        // the window pinned to that sale's club, aUpdate true. False when
        // there is no step or no calendar for that club, or the window was
        // closed without saving.
        public static bool Replan(Window aOwner, ConnectedUser aUser, SaleStep aSaleStep)
        {
            if (aSaleStep == null)
                return false;
            // The sale is loaded by the step's SaleId to get its name and owner club.
            Sale lSale = new Sale(aUser, aSaleStep.SaleId);
            // Only open when a calendar of the sale's club is loaded.
            bool lHasCalendar = false;
            // Looks for a loaded sales calendar whose OwnerId matches the sale's club.
            foreach (Calendar lCalendar in aUser.SalesCalendars)
                if (lCalendar.OwnerId == lSale.OwnerId)
                {
                    lHasCalendar = true;
                    break;
                }
            // The && short-circuits, so the window opens only when such a calendar was found.
            return lHasCalendar && Plan(aOwner, aUser, lSale, aSaleStep, true, lSale.OwnerId);
        }
    }
}
