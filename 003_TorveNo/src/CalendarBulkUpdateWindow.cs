/*
 * A modal WPF dialog that applies one set of edits to many calendar items at once. Open drops rows
 * without a positive id, shows the window and reports whether any item was stored. The constructor
 * lays out arithmetic rows for price, quantity and duration, check-gated rows for the other
 * fields, and a progress row. FillChoices fills the lists and ties each check box to its control.
 * StartAsync reads every input once, then loads, changes and updates each item in turn. It sets
 * clash refusals aside for a second pass under an override and gathers other failures into one
 * warning. _running blocks a second start and closing while the loop runs.
 */
using Drabezo.TorveNo.BusinessLayer;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace TorveNo
{
    // "Bulkbewerkingen" for the calendar items picked in the search.  Touches only the ticked fields, so the
    // unticked rest of each item stays.
    internal sealed class CalendarBulkUpdateWindow : Window
    {
        private readonly ConnectedUser _user;
        private readonly List<int> _ids;
        private readonly string _currency;
        private readonly Button _start;
        /// <summary>
        /// Stays null until the palette returns a colour; the colour is only written when its box
        /// is ticked and this has a value.
        /// </summary>
        private int? _pickedColor;
        /// <summary>
        /// True only while StartAsync works through the items; StartAsync and OnClosing both check
        /// it.
        /// </summary>
        private bool _running;
        /// <summary>
        /// Becomes true after the first successful Update and stays true even if later items fail.
        /// </summary>
        public bool Saved { get; private set; }

        private CalendarBulkUpdateWindow(Window aOwner, ConnectedUser aUser, List<CalendarSearchRow> aRows)
            : base()
        {
            _user = aUser;
            // Non-positive ids are dropped and duplicates removed, so each item is loaded and
            // updated once even if the search listed it twice. The progress maximum is this count,
            // not aRows.Count.
            _ids = aRows.Select(r => r.Id).Where(i => i > 0).Distinct().ToList();
            // The currency only labels the price unit list, so a throwing getter just leaves that
            // label empty.
            try { _currency = aUser.Currency ?? string.Empty; } catch { _currency = string.Empty; }
            SearchBulkUi.InitWindow(this, aOwner, T.Or("lblbulkoperations", "Bulkbewerkingen"), "Sidebar/memberedit.png");
            DockPanel lRoot = new DockPanel { Margin = new Thickness(12) };
            lRoot.Children.Add(SearchBulkUi.ScreenTitle(Title));
            StackPanel lBar = SearchBulkUi.Bar();
            _start = SearchBulkUi.BarButton(T.Or("LBLSTART", "Starten"), "Reports/gear_run.png");
            // A click during a run does nothing, because StartAsync returns at once while _running
            // is set.
            _start.Click += async (s, e) => { await StartAsync(); };
            lBar.Children.Add(_start);
            // the money of the selection, so the staff sees what they touch
            decimal lSum = aRows.Where(r => r.Cost.HasValue && r.Cost.Value > 0).Sum(r => r.Cost.Value);
            // This counts the rows as passed in, duplicates included, so it can be higher than the
            // number of items actually updated.
            lBar.Children.Add(SearchBulkUi.Subtitle($"{aRows.Count} {T.Get("lblCalendarItems")}"));
            string lSumText;
            // If formatting in the user's currency throws, the sum is shown as a plain two-decimal
            // number.
            try { lSumText = aUser.RoundMoneyCurrency(lSum); }
            catch { lSumText = lSum.ToString("N2"); }
            TextBlock lBarSum = SearchBulkUi.Subtitle(lSumText);
            lBarSum.Margin = new Thickness(12, 0, 0, 0);
            lBar.Children.Add(lBarSum);
            lRoot.Children.Add(lBar);

            FillChoices(aRows);

            Grid lRows = SearchBulkUi.Rows(130.0);
            // The price, quantity and duration rows have no check box. Whether they apply depends
            // on the chosen operator and the amount, which StartAsync decides.
            SearchBulkUi.AddRow(lRows, T.Or("LBLCOSTPRICE", "Prijs"), _priceOp, Gap(), _price, Gap(), _priceUnit);
            SearchBulkUi.AddRow(lRows, T.Or("lblquantity", "Aantal"), _qtyOp, Gap(), _qty);
            SearchBulkUi.AddRow(lRows, T.Or("LBLDURATION", "Tijdsduur"), _durationOp, Gap(), _duration,
                new TextBlock { Text = "min.", VerticalAlignment = VerticalAlignment.Center, Margin = new Thickness(8, 0, 0, 0) });
            SearchBulkUi.AddSection(lRows, T.Or("lblCalendarItems", "Kalenderitems"));
            SearchBulkUi.AddRow(lRows, T.Or("lblEmployee", "Personeelslid"), _chkEmployee, _employee);
            SearchBulkUi.AddRow(lRows, T.Or("lblRoom", "Zaal"), _chkRoom, _room);
            SearchBulkUi.AddRow(lRows, T.Or("lblFrom", "Van"), _chkFrom, _from);
            SearchBulkUi.AddRow(lRows, T.Or("lblTo", "Tot"), _chkTo, _to);
            SearchBulkUi.AddRow(lRows, T.Or("BTNCALENDAR", "Kalender"), _chkCalendar, _calendar);
            SearchBulkUi.AddRow(lRows, T.Or("LBLPROGRAM", "Activiteit"), _chkActivity, _activity);
            SearchBulkUi.AddSection(lRows, T.Or("lblDetails", "Details"));
            // The private row has no check box either; its blank first entry means "leave
            // unchanged".
            SearchBulkUi.AddRow(lRows, T.Or("lblprivate", "Privé"), _private);
            SearchBulkUi.AddRow(lRows, T.Or("LBLFORECOLOR", "Kleur"), _chkColor, _color);
            SearchBulkUi.AddRow(lRows, T.Or("lblmemo", "Memo"), double.NaN, _chkNote, _note);

            // The row starts collapsed and is only shown by StartAsync when more than one item is
            // processed.
            _progressRow.Children.Add(new TextBlock { Text = T.Or("lblprogress", "Vooruitgang"), VerticalAlignment = VerticalAlignment.Center, Margin = new Thickness(0, 0, 10, 0) });
            _progressRow.Children.Add(_progress);
            _progressRow.Children.Add(_progressText);
            StackPanel lCardBody = new StackPanel();
            lCardBody.Children.Add(lRows);
            lCardBody.Children.Add(_progressRow);
            lRoot.Children.Add(SearchBulkUi.Card(T.Or("lblbulkoperations", "Bulkbewerkingen"), lCardBody));
            Content = lRoot;
        }

        private static FrameworkElement Gap() => new Border { Width = 8 };

        private void FillChoices(List<CalendarSearchRow> aRows)
        {
            // All three operator boxes get "+", "-" and "=". Only the price box gets a default
            // selection, so quantity and duration stay without an operator, and are therefore
            // skipped, until the user picks one.
            ComboBox[] lArithmetic = { _priceOp, _qtyOp, _durationOp };
            foreach (ComboBox lOp in lArithmetic)
            {
                lOp.Items.Add("+"); lOp.Items.Add("-"); lOp.Items.Add("=");
            }
            _priceOp.SelectedIndex = 0;
            _priceUnit.Items.Add(_currency);
            _priceUnit.Items.Add("%");
            _priceUnit.SelectedIndex = 0;
            // "=" sets an absolute price, so the currency/percent unit has no effect and is
            // disabled. StartAsync ignores the unit for "=".
            _priceOp.SelectionChanged += (s, e) => _priceUnit.IsEnabled = (_priceOp.SelectedItem as string) != "=";
            // Each list is loaded on its own; a failure only logs a warning and leaves that list
            // empty, and the window still opens.
            try { _employee.ItemsSource = SearchBulkUi.Choices(_user.Employees.GetData(true), "emp_id", "fullname"); }
            catch (Exception ex) { DebugLog.Warn("kalender bulk: personeel: " + ex.Message, "Search"); }
            try { _room.ItemsSource = SearchBulkUi.Choices(_user.Rooms.GetData(true), "room_id", "room_name"); }
            catch (Exception ex) { DebugLog.Warn("kalender bulk: zalen: " + ex.Message, "Search"); }
            try { _calendar.ItemsSource = SearchBulkUi.Choices(_user.CalendarGroups.GetData(true), "cal_group_id", "cal_group_description"); }
            catch (Exception ex) { DebugLog.Warn("kalender bulk: kalenders: " + ex.Message, "Search"); }
            try { _activity.ItemsSource = SearchBulkUi.Choices(_user.Activities.GetActiveData((string)null), "set_id", "set_id"); }
            catch (Exception ex) { DebugLog.Warn("kalender bulk: activiteiten: " + ex.Message, "Search"); }
            // The first entry is preselected when a list has items; an empty list gets no
            // selection.
            foreach (ComboBox lBox in new[] { _employee, _room, _calendar, _activity }) lBox.SelectedIndex = lBox.Items.Count > 0 ? 0 : -1;
            // StartAsync reads this box by index: 0 (blank) leaves items alone, 1 makes them
            // private, 2 makes them public.
            _private.Items.Add(string.Empty);
            _private.Items.Add(T.Get("lblYes"));
            _private.Items.Add(T.Get("lblNo"));
            _private.SelectedIndex = 0;
            // van/tot pre-filled with the first selected item's own hours
            CalendarSearchRow lFirst = aRows.FirstOrDefault();
            // A missing first row or start/stop time falls back to 00:00.
            _from.Text = lFirst?.Start?.ToString("HH:mm") ?? "00:00";
            _to.Text = lFirst?.Stop?.ToString("HH:mm") ?? "00:00";
            InputFilter.SetMode(_from, InputFilterMode.Time);
            InputFilter.SetMode(_to, InputFilterMode.Time);
            _color.SetResourceReference(FrameworkElement.StyleProperty, "ExeFieldIconButton");
            var lPaletteGlyph = new MahApps.Metro.IconPacks.PackIconLucide
            {
                Kind = MahApps.Metro.IconPacks.PackIconLucideKind.Pipette, Width = 13, Height = 13, Foreground = Brushes.Gray,
            };
            var lSwatch = new Border
            {
                Width = 20, Height = 20, CornerRadius = new CornerRadius(3), BorderThickness = new Thickness(1),
                BorderBrush = new SolidColorBrush(Color.FromRgb(200, 205, 212)), Background = Brushes.Transparent,
                Child = lPaletteGlyph,
            };
            _color.Content = lSwatch;
            // The palette opens on the current pick, or 0. Its callback stores the ARGB value and
            // paints the swatch. When ToBrush gives null, the pipette glyph is shown again.
            _color.Click += (s, e) => ColorPalette.Show(_color, _pickedColor ?? 0, true, true, argb =>
            {
                _pickedColor = argb;
                SolidColorBrush lBrush = ColorPalette.ToBrush(argb);
                lSwatch.Background = lBrush ?? Brushes.Transparent;
                lSwatch.Child = lBrush == null ? (UIElement)lPaletteGlyph : null;
            });
            // the check enables the value it fills, never more
            SearchBulkUi.Enables(_chkEmployee, _employee);
            SearchBulkUi.Enables(_chkRoom, _room);
            SearchBulkUi.Enables(_chkFrom, _from);
            SearchBulkUi.Enables(_chkTo, _to);
            SearchBulkUi.Enables(_chkCalendar, _calendar);
            SearchBulkUi.Enables(_chkActivity, _activity);
            SearchBulkUi.Enables(_chkColor, _color);
            SearchBulkUi.Enables(_chkNote, _note);
        }
        private readonly ComboBox _priceOp = SearchBulkUi.MakeComboBox(60.0);
        private readonly ComboBox _priceUnit = SearchBulkUi.MakeComboBox(70.0);
        private readonly TextBox _price = SearchBulkUi.MakeNumberBox(80.0, false);
        private readonly ComboBox _qtyOp = SearchBulkUi.MakeComboBox(60.0);
        private readonly TextBox _qty = SearchBulkUi.MakeNumberBox(80.0, false);
        private readonly ComboBox _durationOp = SearchBulkUi.MakeComboBox(60.0);
        private readonly TextBox _duration = SearchBulkUi.MakeNumberBox(80.0, true);
        private readonly CheckBox _chkEmployee = SearchBulkUi.MakeCheckBox(false), _chkRoom = SearchBulkUi.MakeCheckBox(false),
            _chkFrom = SearchBulkUi.MakeCheckBox(false), _chkTo = SearchBulkUi.MakeCheckBox(false),
            _chkCalendar = SearchBulkUi.MakeCheckBox(false), _chkActivity = SearchBulkUi.MakeCheckBox(false),
            _chkColor = SearchBulkUi.MakeCheckBox(false), _chkNote = SearchBulkUi.MakeCheckBox(false);
        private readonly ComboBox _employee = SearchBulkUi.MakeComboBox(240.0), _room = SearchBulkUi.MakeComboBox(240.0),
            _calendar = SearchBulkUi.MakeComboBox(240.0), _activity = SearchBulkUi.MakeComboBox(240.0), _private = SearchBulkUi.MakeComboBox(120.0);
        private readonly TextBox _from = SearchBulkUi.MakeTextBox(70.0, 5), _to = SearchBulkUi.MakeTextBox(70.0, 5);
        private readonly Button _color = new Button { Width = 30, Height = 24, ToolTip = T.Or("LBLFORECOLOR", "Kleur") };
        private readonly TextBox _note = SearchBulkUi.MakeTextArea(360.0, 90.0, 2048);
        private readonly StackPanel _progressRow = new StackPanel { Orientation = Orientation.Horizontal, Margin = new Thickness(0, 10, 0, 0), Visibility = Visibility.Collapsed };
        private readonly ProgressBar _progress = new ProgressBar { Width = 260, Height = 12, VerticalAlignment = VerticalAlignment.Center };
        private readonly TextBlock _progressText = new TextBlock { VerticalAlignment = VerticalAlignment.Center, Margin = new Thickness(10, 0, 0, 0) };

        /// <summary>
        /// '.' and 'u' are turned into ':' before parsing, so "9.30" and "9u30" parse like "9:30".
        /// Example: "9.5" becomes "9:5", matches "h:m" and gives 09:05. Null or blank text fails,
        /// and so does any result of one day or more.
        /// </summary>
        private static bool TryTime(string aText, out TimeSpan aTime)
        {
            aTime = TimeSpan.Zero;
            return TimeSpan.TryParseExact((aText ?? string.Empty).Trim().Replace('.', ':').Replace('u', ':'),
                       new[] { "h\\:mm", "hh\\:mm", "h\\:m" }, System.Globalization.CultureInfo.InvariantCulture, out aTime) && aTime < TimeSpan.FromDays(1);
        }

        protected override void OnClosing(System.ComponentModel.CancelEventArgs e)
        {
            // The loop keeps saving items and closes the window itself at the end, so closing is
            // refused until it finishes.
            if (_running) e.Cancel = true;
            base.OnClosing(e);
        }

        /// <summary>
        /// If the user's decimal setting throws, prices are checked against two decimals.
        /// </summary>
        private int Decimals { get { try { return _user.NumberOfDecimals; } catch { return 2; } } }

        private async Task StartAsync()
        {
            // Guards against a second run being started while one is in progress.
            if (_running) return;
            TimeSpan lFromTime = TimeSpan.Zero, lToTime = TimeSpan.Zero;
            if (_chkFrom.IsChecked == true && !TryTime(_from.Text, out lFromTime))
            {
                _from.Tag = true; MessageDialog.Warn(this, T.Or("lblFrom", "Van") + ": HH:mm"); return;
            }
            if (_chkTo.IsChecked == true && !TryTime(_to.Text, out lToTime))
            {
                _to.Tag = true; MessageDialog.Warn(this, T.Or("lblTo", "Tot") + ": HH:mm"); return;
            }
            _from.Tag = null; _to.Tag = null;
            // Allowed ranges: price 0 to 1000 with the user's decimals, quantity 0 to 1000 whole,
            // duration -1000 to 1000 whole minutes. Any failure stops the run before it starts.
            if (!SearchBulkUi.TryNumber(this, _price, decimal.Zero, 1000, Decimals, out decimal lPrice)) return;
            if (!SearchBulkUi.TryNumber(this, _qty, decimal.Zero, 1000, 0, out decimal lQty)) return;
            if (!SearchBulkUi.TryNumber(this, _duration, -1000, 1000, 0, out decimal lMinutes)) return;

            // All choices are read once before the loop, so every item gets the same values even
            // if the user edits the form during the run.
            string lPriceOp = (_priceOp.SelectedItem as string) ?? string.Empty;
            bool lPercent = (_priceUnit.SelectedItem as string) == "%";
            string lQtyOp = (_qtyOp.SelectedItem as string) ?? string.Empty;
            string lDurationOp = (_durationOp.SelectedItem as string) ?? string.Empty;
            int lEmployeeId = SearchBulkUi.ChosenId(_employee), lRoomId = SearchBulkUi.ChosenId(_room), lCalendarId = SearchBulkUi.ChosenId(_calendar);
            string lSetId = (_activity.SelectedItem as SearchChoice)?.Id?.ToString() ?? string.Empty;
            int lPrivate = _private.SelectedIndex;
            // The current employee's name is passed to every Update, including the retry pass.
            string lEmp = _user.CurrentEmployee?.FullName ?? string.Empty;
            _running = true; _start.IsEnabled = false;
            _progress.Minimum = 0; _progress.Maximum = _ids.Count; _progress.Value = 0;
            _progressText.Text = "0";
            // The progress row is only shown when more than one item is processed.
            _progressRow.Visibility = _ids.Count > 1 ? Visibility.Visible : Visibility.Collapsed;
            Mouse.OverrideCursor = Cursors.Wait;
            List<string> lErrors = new List<string>();
            List<CalendarItem> lRefused = new List<CalendarItem>();
            List<string> lRefusedLines = new List<string>();
            try
            {
                foreach (int lId in _ids)
                {
                    // Yielding at background priority lets the window repaint the progress between
                    // items.
                    await System.Windows.Threading.Dispatcher.Yield(System.Windows.Threading.DispatcherPriority.Background);
                    try
                    {
                        CalendarItem lItem = new CalendarItem(_user, lId);
                        // The price is only changed when the operator is "=" or the amount is
                        // non-zero. An item without a cost counts as 0. Example: cost 50 with "+"
                        // 10 % gives delta 5, so 55. Cost 15 with "-" 20 in currency gives -5,
                        // which is stored as 0.
                        if (lPriceOp == "=" || lPrice != decimal.Zero)
                        {
                            decimal lCost = lItem.HasCost ? lItem.Cost : decimal.Zero;
                            decimal lDelta = lPercent ? lCost * lPrice / 100m : lPrice;
                            if (lPriceOp == "=") lCost = lPrice; else if (lPriceOp == "+") lCost += lDelta; else lCost -= lDelta;
                            lItem.Cost = lCost < decimal.Zero ? decimal.Zero : lCost;
                        }
                        // "-" never goes below 0: 3 minus 5 gives 0. "=" writes the amount as is,
                        // so "=" with 0 sets the item's maximum reservations to 0.
                        if (lQtyOp == "+") lItem.MaxReservations = (int)Math.Round(lItem.MaxReservations + lQty);
                        else if (lQtyOp == "-") lItem.MaxReservations = Math.Max(0, (int)Math.Round(lItem.MaxReservations - lQty));
                        else if (lQtyOp == "=") lItem.MaxReservations = (int)lQty;
                        if (_chkEmployee.IsChecked == true)
                        {
                            lItem.EmployeeId = lEmployeeId;
                            if (lEmployeeId > 0 && (!lItem.HasProgram || lItem.Program.ColorId == 0))
                            {
                                Employee lEmployee = _user.Employees.FindById(lEmployeeId);
                                if (lEmployee != null && lEmployee.ColorId != 0) lItem.ColorId = lEmployee.ColorId;
                            }
                        }
                        if (lPrivate == 1) lItem.PrivateItem = true; else if (lPrivate == 2) lItem.PrivateItem = false;
                        if (_chkRoom.IsChecked == true) lItem.RoomId = lRoomId;
                        if (_chkActivity.IsChecked == true) lItem.ChangeActivity(lSetId);
                        // "=" sets the stop to start plus the minutes, but only for positive
                        // minutes. "+" adds them, and negative minutes shorten the item. "-" only
                        // subtracts when the stop stays after the start. Example: 10:00–11:00 with
                        // "-" 45 gives 11:00 to 10:15, but with "-" 60 the stop would equal the
                        // start, so it stays 11:00.
                        if (lMinutes != decimal.Zero)
                        {
                            if (lDurationOp == "=")
                            { if (lMinutes > decimal.Zero) lItem.StopTime = lItem.StartTime.AddMinutes((double)lMinutes); }
                            else if (lDurationOp == "+") lItem.StopTime = lItem.StopTime.AddMinutes((double)lMinutes);
                            else if (lDurationOp == "-" && lItem.StopTime.AddMinutes((double)-lMinutes) > lItem.StartTime)
                                lItem.StopTime = lItem.StopTime.AddMinutes((double)-lMinutes);
                        }
                        if (_chkCalendar.IsChecked == true) lItem.CalendarGroupId = lCalendarId;
                        if (_chkColor.IsChecked == true && _pickedColor.HasValue) lItem.ColorId = _pickedColor.Value;
                        if (_chkNote.IsChecked == true) lItem.Note = _note.Text ?? string.Empty;
                        // The from/to times run last, after the duration change. They replace only
                        // the time of day and keep each time's own date, so a ticked end time
                        // overrides any duration edit.
                        if (_chkFrom.IsChecked == true) lItem.StartTime = lItem.StartTime.Date.Add(lFromTime);
                        if (_chkTo.IsChecked == true) lItem.StopTime = lItem.StopTime.Date.Add(lToTime);
                        // An update refused as a coach clash (as IsClash judges it) is kept with a
                        // readable line for the retry prompt. Other exceptions reach the outer
                        // catch and go into lErrors.
                        try { lItem.Update(lEmp); Saved = true; }
                        catch (Exception lClash) when (CoachClashPrompt.IsClash(lClash)) { lRefused.Add(lItem); lRefusedLines.Add($"{lItem.Description} {lItem.StartTime:dd/MM/yyyy}: {lClash.Message}"); }
                    }
                    catch (Exception lEx) { lErrors.Add($"{lId}: {lEx.Message}"); }
                    // Progress advances for every id, failed or not, so the bar always ends at the
                    // item count.
                    _progress.Value += 1;
                    _progressText.Text = ((int)_progress.Value).ToString();
                }
            }
            finally
            {
                // The finally block restores the cursor and start button and hides the progress
                // row, even if the loop throws.
                Mouse.OverrideCursor = null;
                _running = false; _start.IsEnabled = true;
                _progressRow.Visibility = Visibility.Collapsed;
            }
            // One prompt lists at most 20 refused items. On Allow, the already changed item
            // objects are saved again inside the override scope, and any failure there joins the
            // other errors.
            if (lRefused.Count > 0
                && CoachClashPrompt.Ask(this, _user, T.Or("msgNsetNotChangedCoach", "Niet aangepast:"), false, string.Join(Environment.NewLine, lRefusedLines.Take(20))) == CoachClashMode.Allow)
            {
                using (CoachDoubleBooking.Override(_user.CurrentEmployee, CoachClashMode.Allow))
                    foreach (CalendarItem lItem in lRefused)
                    {
                        try { lItem.Update(lEmp); Saved = true; }
                        catch (Exception lError) { lErrors.Add($"{lItem.Id}: {lError.Message}"); }
                    }
            }
            // At most 20 errors are shown, and the window then closes whatever the outcome.
            if (lErrors.Count > 0) MessageDialog.Warn(this, string.Join(Environment.NewLine, lErrors.Take(20)));
            Close();
        }

        public static bool Open(Window aOwner, ConnectedUser aUser, IList<CalendarSearchRow> aRows)
        {
            // A null list, or one whose rows all have ids of 0 or less, gives a warning and false
            // without opening the window.
            List<CalendarSearchRow> lRows = aRows?.Where(r => r.Id > 0).ToList() ?? new List<CalendarSearchRow>();
            if (lRows.Count == 0) { MessageDialog.Warn(aOwner, T.Get("msgNoRowsSelected")); return false; }
            CalendarBulkUpdateWindow lDialog = new CalendarBulkUpdateWindow(aOwner, aUser, lRows);
            lDialog.ShowDialog();
            // True when at least one item was saved, whether in the first pass or the retry.
            return lDialog.Saved;
        }
    }
}
