/*
 * Edits one calendar group through a view model that the constructor loads once and then binds as
 * DataContext. Radio-button tabs switch between the settings, customers, access, rooms, employees,
 * activities and authorisations pages. A change to the view model (except a few filter and caption
 * names) or to any row present after loading puts the window into a dirty state, and
 * Window_Closing uses that state to ask whether to save. Saving pushes the focused text box and
 * any open grid edits into the model, runs the model's validation and a time check, then saves
 * with the checked mirror ids and closes. Numeric and time boxes are kept in bounds by keyboard
 * and focus handlers that share the per-box ranges table, and each side action (delete, empty,
 * translate, history, picture, template) catches its own exceptions and shows them as a warning.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using Drabezo.TorveNo.BusinessLayer;
using Microsoft.Win32;

namespace TorveNo
{
    /// <summary>De dialoog van een kalender: zijn instellingen, de klanten, de toegang, de zalen, de medewerkers, de activiteiten en de bevoegdheden — alles op een scherm.</summary>
    public partial class CalendarGroupWindow : ConfigWindow
    {
        /// <summary>
        /// Property names whose change notifications do not count as an edit: switching a list
        /// filter, its caption or the missing-description flag leaves the record clean.
        /// </summary>
        private static readonly HashSet<string> NotAChange = new HashSet<string> { "EmployeeFilterCaption", "EmployeeFilterOn", "SubscriptionFilterCaption", "SubscriptionFilterOn", "DescriptionMissing" };

        private readonly ConnectedUser _user;
        /// <summary>
        /// Holds all data shown in the dialog; it is loaded once in the constructor and written
        /// back only by Save_Click through Save.
        /// </summary>
        private readonly CalendarGroupViewModel _vm;
        /// <summary>
        /// Bounds per numeric text box, shared by the text-input, arrow-key and lost-focus
        /// handlers; a box missing from this table is treated as 0 to int.MaxValue.
        /// </summary>
        private readonly Dictionary<TextBox, (int Min, int Max)> _ranges = new Dictionary<TextBox, (int Min, int Max)>();

        /// <summary>
        /// Set by the first edit and never reset; together with _closeWithoutAsking it decides
        /// whether closing asks to save.
        /// </summary>
        private bool _changed;
        /// <summary>
        /// Set just before a deliberate Close (cancel, after a save or a delete) so Window_Closing
        /// lets the window go without asking.
        /// </summary>
        private bool _closeWithoutAsking;

        /// <summary>
        /// The template's ScrollViewer, kept so FitFormPages can read its viewport width.
        /// </summary>
        private ScrollViewer _scroll;

        /// <summary>
        /// True after a successful save, and also after emptying the calendar, although the window
        /// stays open then.
        /// </summary>
        public bool Saved { get; private set; }
        /// <summary>
        /// True only after MarkAsDeleted returned NoError.
        /// </summary>
        public bool Deleted { get; private set; }

        /// <summary>De bewaarde kalender.</summary>
        public int CalGroupId => _vm.Id;

        public CalendarGroupWindow(Window aOwner, ConnectedUser aUser, int aCalGroupId)
        {
            InitializeComponent();
            Owner = aOwner;
            _user = aUser;
            _vm = new CalendarGroupViewModel(aUser, aCalGroupId);

            // The finally block resets the wait cursor even when Load throws; that exception then
            // leaves the constructor and no window is shown.
            Mouse.OverrideCursor = Cursors.Wait;
            try { _vm.Load(); }
            finally { Mouse.OverrideCursor = null; }

            DataContext = _vm;
            // A blank description keeps the title from the XAML, and a missing picture keeps the
            // default icon.
            if (!string.IsNullOrWhiteSpace(_vm.Description))
                Title = _vm.Description;
            if (_vm.Picture != null)
                Icon = _vm.Picture;

            // Each mirror choice becomes a checkable item, pre-checked when its id is among the
            // stored mirror ids; this runs before SelectionChanged is wired, so filling the list
            // does not mark the record dirty.
            foreach (var lChoice in _vm.MirrorChoices)
                cmbMirrorPlanner.Items.Add(new MultiSelectItem { Id = lChoice.Id, Text = lChoice.Text, IsChecked = _vm.MirrorIds.Contains(lChoice.Id) });

            var lEmployee = _user.CurrentEmployee;
            // Without a current employee, or without AllowPlannerUpdate, both Remove and Empty are
            // hidden. Empty also needs an id above 1, so it never shows for a new record.
            bool lCanUpdate = lEmployee != null && lEmployee.AllowPlannerUpdate;
            btnRemove.Visibility = lCanUpdate ? Visibility.Visible : Visibility.Collapsed;
            btnEmpty.Visibility = _vm.Id > 1 && lCanUpdate ? Visibility.Visible : Visibility.Collapsed;
            btnEmpty.IsEnabled = _vm.Id > 1 && lCanUpdate;
            // History exists only for a record that is already stored, which means a positive id.
            btnHistory.IsEnabled = _vm.Id > 0;

            // De getallenvelden hebben elk hun eigen onder- en bovengrens.
            _ranges[txtMaxDays] = (0, 999);
            _ranges[txtMaxPlaces] = (1, 999);
            _ranges[txtMinAge] = (0, 99);
            _ranges[txtMaxPeriodPlaces] = (0, 1000);
            _ranges[txtPeriodQty] = (0, 1000);
            // Only txtMinBefore and txtCancelDays have a negative lower bound, so only these two
            // accept a leading minus sign in Num_PreviewTextInput.
            _ranges[txtMinBefore] = (-99999, 99999);
            _ranges[txtCancelDays] = (-1, 999);
            _ranges[txtMaxTotal] = (0, 999);

            // The XAML size is clamped to the work area so the dialog fits on smaller screens.
            Width = Math.Min(Width, SystemParameters.WorkArea.Width);
            Height = Math.Min(Height, SystemParameters.WorkArea.Height);

            PreviewKeyDown += Window_PreviewKeyDown;
            // The base's save request runs the same path as the Save button, validation included.
            SaveRequested += () => Save_Click(this, null);
            Loaded += (_, _) => txtDescription.Focus();

            // Een nieuwe kalender bestaat nog niet in de database.
            if (_vm.Id <= 0)
                RecordState = ConfigRecordState.New;

            // The change handlers are attached only after Load, so values set while loading do not
            // count as edits. Each row of every grid list reports through its own PropertyChanged.
            _vm.PropertyChanged += (_, e) => { if (!NotAChange.Contains(e.PropertyName)) MarkChanged(); };
            foreach (var lRow in _vm.Subscriptions)
                lRow.PropertyChanged += (_, _) => MarkChanged();
            foreach (var lRow in _vm.Options)
                lRow.PropertyChanged += (_, _) => MarkChanged();
            foreach (var lRow in _vm.Rooms.Concat(_vm.Employees).Concat(_vm.Activities).Concat(_vm.Authorisations))
                lRow.PropertyChanged += (_, _) => MarkChanged();
            cmbMirrorPlanner.SelectionChanged += MarkChanged;

            // Closing is hooked last, once the dirty tracking is in place.
            Closing += Window_Closing;
        }

        private void MarkChanged()
        {
            // Only the first call does anything, so RecordState is set to Dirty once per window.
            if (_changed)
                return;
            _changed = true;
            RecordState = ConfigRecordState.Dirty;
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            // "body" and "scroll" are parts of the ConfigWindow template; if either is missing,
            // its step is skipped.
            if (GetTemplateChild("body") is Border lBody)
                lBody.SetResourceReference(Border.BackgroundProperty, "CardGridHeader");
            if (GetTemplateChild("scroll") is ScrollViewer lScroll)
            {
                _scroll = lScroll;
                // A resize and a change of viewport width (such as a vertical scroll bar
                // appearing) both refit the pages.
                lScroll.SizeChanged += (_, _) => FitFormPages();
                lScroll.ScrollChanged += (_, e) => { if (e.ViewportWidthChange != 0) FitFormPages(); };
            }
        }

        /// <summary>Kalendergegevens en Klanten krijgen de volle breedte van de scroller, maar nooit minder dan hun MinWidth.</summary>
        private void FitFormPages()
        {
            if (_scroll == null)
                return;
            double lWidth = _scroll.ViewportWidth;
            // Before layout the viewport width can be NaN or 0, which would shrink both pages to
            // MinWidth, so the call waits for a real width. With a viewport of 900 and a MinWidth
            // of 700 a page gets 900; with a viewport of 500 it keeps 700.
            if (double.IsNaN(lWidth) || lWidth <= 0)
                return;
            pageSettings.Width = Math.Max(pageSettings.MinWidth, lWidth);
            pageCustomers.Width = Math.Max(pageCustomers.MinWidth, lWidth);
        }

        private void Cancel_Click(object sender, RoutedEventArgs e)
        {
            // Cancel skips the question and drops any unsaved edits.
            _closeWithoutAsking = true;
            Close();
        }

        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            if (_closeWithoutAsking || !_changed)
                return;
            // AskChoice yields null when dismissed, false for not saving and true for saving.
            var lAnswer = MessageDialog.AskChoice(this, T.Or("msgSaveChanges", "Wijzigingen opslaan?"), null, T.Or("btnSave", "Opslaan"), T.Or("btnDontSave", "Niet opslaan"));
            // Dismissing the question keeps the window open.
            if (lAnswer == null)
            {
                e.Cancel = true;
                return;
            }
            // Declining to save simply lets the close go on.
            if (lAnswer == false)
                return;
            // WPF does not allow Close while a window is already closing, so this close is
            // cancelled and Save_Click is posted to run after the handler returns. Save_Click
            // closes the window itself after success with _closeWithoutAsking set, and leaves it
            // open after a validation or save error.
            e.Cancel = true;
            Dispatcher.BeginInvoke(new Action(() => Save_Click(this, null)));
        }

        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Escape goes through Close and so through Window_Closing, so unsaved edits still
            // bring up the question; PreviewKeyDown sees the key before a focused control does.
            if (e.Key == Key.Escape)
            {
                e.Handled = true;
                Close();
                return;
            }
            // The admin key chord only enables the empty button.
            if (AdminHotkey.IsChord(e, _user))
            {
                e.Handled = true;
                btnEmpty.IsEnabled = true;
            }
        }

        /// <summary>De tabs vervangen elkaar hier in plaats van in een TabControl.</summary>
        private void Tab_Checked(object sender, RoutedEventArgs e)
        {
            // Checked can fire while InitializeComponent is still building the window, before the
            // pages exist; IsInitialized and the per-page null check cover that. Each tab's Tag
            // holds the Name of the page it shows.
            if (!IsInitialized || sender is not RadioButton lTab)
                return;
            foreach (var lPage in new FrameworkElement[] { pageSettings, pageCustomers, pageAccess, pageRooms, pageEmployees, pageActivities, pageAuthorisations })
            {
                if (lPage != null)
                    lPage.Visibility = lPage.Name == (string)lTab.Tag ? Visibility.Visible : Visibility.Collapsed;
            }

            // Alleen de kalendergegevens en de klanten scrollen als geheel.
            string lTag = (string)lTab.Tag;
            // Other pages get no outer scrolling, so their grids scroll on their own.
            ContentScrolls = lTag == "pageSettings" || lTag == "pageCustomers";
        }

        /// <summary>De toegangspagina toont de abonnementen of de opties; de filter- en selectieknoppen horen alleen bij de abonnementen.</summary>
        private void SubTab_Checked(object sender, RoutedEventArgs e)
        {
            // Same guard as Tab_Checked, since the sub-tabs can also fire Checked during
            // initialisation.
            if (!IsInitialized || panelSubscriptions == null || panelOptions == null)
                return;
            // Any state other than the subscriptions sub-tab being checked, null included, shows
            // the options.
            bool lSettings = subTabSubscriptions.IsChecked == true;
            panelSubscriptions.Visibility = lSettings ? Visibility.Visible : Visibility.Collapsed;
            panelOptions.Visibility = lSettings ? Visibility.Collapsed : Visibility.Visible;
            subscriptionTools.Visibility = lSettings ? Visibility.Visible : Visibility.Collapsed;
        }

        /// <summary>
        /// Checking the tabs triggers Tab_Checked and SubTab_Checked, which switch the visible
        /// pages.
        /// </summary>
        private void ShowAccess(bool aSubscriptions)
        {
            tabAccess.IsChecked = true;
            if (aSubscriptions)
                subTabSubscriptions.IsChecked = true;
            else
                subTabOptions.IsChecked = true;
        }

        private void CommitGrids()
        {
            foreach (var lGrid in new[] { gridSubscriptions, gridOptions, gridRooms, gridEmployees, gridActivities, gridAuthorisations })
            {
                // Each grid commits its open row, cell included. If that returns false, the row
                // edit is cancelled so the grid leaves edit mode. Exceptions are swallowed per
                // grid so one failing grid does not stop the others from committing.
                try { if (!lGrid.CommitEdit(DataGridEditingUnit.Row, true)) lGrid.CancelEdit(DataGridEditingUnit.Row); }
                catch { }
            }
        }

        private void Save_Click(object sender, RoutedEventArgs e)
        {
            // De getallenvelden en het memo brengen hun tekst alleen bij Enter of bij verlaten naar het model; een net getypte waarde zou anders worden weggelaten.
            if (Keyboard.FocusedElement is TextBox lFocused)
                lFocused.GetBindingExpression(TextBox.TextProperty)?.UpdateSource();
            CommitGrids();

            // Validate returns a text key or null, plus the tab with the problem: 0 focuses the
            // description with no message, 1 the subscriptions, 2 the options, and any other
            // number shows the warning without switching tab.
            string lError = _vm.Validate(out int lProblemTab);
            if (lError != null)
            {
                if (lProblemTab == 0)
                {
                    tabSettings.IsChecked = true;
                    txtDescription.Focus();
                    return;
                }
                if (lProblemTab == 1)
                    ShowAccess(true);
                else if (lProblemTab == 2)
                    ShowAccess(false);
                MessageDialog.Warn(this, T.Get(lError));
                return;
            }

            // Elk zichtbaar tijdveld moet een geldige tijd bevatten.
            var lTimeBoxes = new List<TextBox> { txtFrom, txtTo, txtCancelTime };
            // From, To and the cancel time are always checked; the upfront time only when visible
            // and the wait-list time only with AutoShift.
            if (_vm.UpfrontTimeVisible)
                lTimeBoxes.Add(txtUpfrontTime);
            if (_vm.AutoShift)
                lTimeBoxes.Add(txtWaitListTime);
            foreach (var lBox in lTimeBoxes)
            {
                // The loop stops at the first invalid box: it is marked through Tag, the settings
                // tab is shown, a warning appears and the box gets focus; later boxes are not
                // checked in that round.
                if (CalendarGroupViewModel.TryTime(lBox.Text, out _))
                    continue;
                lBox.Tag = true;
                tabSettings.IsChecked = true;
                MessageDialog.Warn(this, T.Get("msgNotAllFieldsFilledIn"));
                lBox.Focus();
                return;
            }

            // The mirror ids come from the combo box at save time; OfType drops any selected id
            // that is not an int.
            var lMirrorIds = cmbMirrorPlanner.SelectedIds.OfType<int>().ToList();
            Mouse.OverrideCursor = Cursors.Wait;
            try
            {
                // If Save throws, the error is logged and shown and the method returns, leaving
                // the window open with all edits so the user can retry; finally resets the cursor
                // on every path.
                _vm.Save(lMirrorIds);
            }
            catch (Exception lex)
            {
                Mouse.OverrideCursor = null;
                DebugLog.Warn("kalender opslaan: " + lex, "Planner");
                MessageDialog.Warn(this, lex.Message);
                return;
            }
            finally
            {
                Mouse.OverrideCursor = null;
            }
            Saved = true;
            _closeWithoutAsking = true;
            Close();
        }

        private void Remove_Click(object sender, RoutedEventArgs e)
        {
            var lEmployee = _user.CurrentEmployee;
            // Permission is checked again here and not only through the button's visibility.
            if (lEmployee == null || !lEmployee.AllowPlannerUpdate)
                return;
            // A record that is not yet stored has nothing to delete.
            if (_vm.Id <= 0)
                return;
            try
            {
                // Two separate confirmations are needed; declining either leaves everything
                // unchanged.
                if (!MessageDialog.Ask(this, T.Get("msgDeleteCalendarGroup", _vm.Group.Description, "", "")))
                    return;
                if (!MessageDialog.Ask(this, T.Get("msgAskDeleteContinue")))
                    return;
                Mouse.OverrideCursor = Cursors.Wait;
                ReturnModel lReturn;
                try
                {
                    lReturn = _vm.Group.MarkAsDeleted(lEmployee);
                }
                finally
                {
                    Mouse.OverrideCursor = null;
                }
                // Only NoError counts as success; a null result or any other code shows the
                // returned message (empty when there is none) and keeps the window open.
                if (lReturn != null && lReturn.ReturnCode == ReturnCodes.NoError)
                {
                    // Other views are told to refresh their calendar groups before this window
                    // closes.
                    _user.RefreshMyTorveNo("CALENDARGROUP");
                    Deleted = true;
                    _closeWithoutAsking = true;
                    Close();
                }
                else
                    MessageDialog.Warn(this, lReturn?.Message ?? string.Empty);
            }
            catch (Exception lex)
            {
                DebugLog.Warn("kalender verwijderen: " + lex, "Planner");
                MessageDialog.Warn(this, lex.Message);
            }
        }

        private void Empty_Click(object sender, RoutedEventArgs e)
        {
            var lEmployee = _user.CurrentEmployee;
            if (lEmployee == null || !lEmployee.AllowPlannerUpdate)
                return;
            try
            {
                if (!MessageDialog.Ask(this, T.Get("msgEmptyCalendar", _vm.Group.Description, "", "")))
                    return;
                Mouse.OverrideCursor = Cursors.Wait;
                try
                {
                    // Clean works directly on the stored group, apart from the save path.
                    _vm.Group.Clean();
                }
                finally
                {
                    Mouse.OverrideCursor = null;
                }
                // The window stays open after emptying; Saved reports that stored data changed.
                Saved = true;
            }
            catch (Exception lex)
            {
                DebugLog.Warn("kalender leegmaken: " + lex, "Planner");
                MessageDialog.Warn(this, lex.Message);
            }
        }

        private void Translate_Click(object sender, RoutedEventArgs e)
        {
            // Translations attach to a stored group, so a new record must be saved first.
            if (_vm.Id <= 0)
            {
                MessageDialog.Info(this, T.Or("msgSaveFirst", "Sla eerst op."));
                return;
            }
            try
            {
                TranslationWindow.ShowFor(this, _user, _vm.Group);
            }
            catch (Exception lex)
            {
                DebugLog.Warn("kalender vertalen: " + lex, "Planner");
                MessageDialog.Warn(this, lex.Message);
            }
        }

        private void History_Click(object sender, RoutedEventArgs e)
        {
            if (_vm.Id <= 0)
                return;
            try
            {
                // Loggings is fetched once and captured, so both the history window's reload
                // callback and its admin delete (keyed by history_sequence_no) work on that same
                // object.
                var lLoggings = _vm.Group.Loggings;
                new HistoryWindow(this, _user, () => lLoggings.GetData(), null, 820, _vm.Group.Description)
                    .WithValueKinds(ChangeLogValueKinds.ForCalendarGroup(_user))
                    .WithAdminDelete("history_sequence_no", lId => lLoggings.Delete(lId))
                    .ShowDialog();
            }
            catch (Exception lex)
            {
                DebugLog.Warn("kalender historiek: " + lex, "Planner");
                MessageDialog.Warn(this, lex.Message);
            }
        }

        /// <summary>De eerste letter van de omschrijving wordt meteen een hoofdletter.</summary>
        private void Description_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            // Only a character typed into an empty box is changed. For example, "a" into an empty
            // box becomes "A", while "A" or "1" pass unchanged because ToUpper returns them as
            // they are.
            if (sender is not TextBox lBox || lBox.Text.Length > 0 || string.IsNullOrEmpty(e.Text))
                return;
            string lUpper = e.Text.ToUpper(CultureInfo.CurrentCulture);
            if (lUpper == e.Text)
                return;
            // Handled stops the original character; the text is set directly and the caret moved
            // to the end, because setting Text leaves the caret at the start.
            e.Handled = true;
            lBox.Text = lUpper;
            lBox.CaretIndex = lBox.Text.Length;
        }

        /// <summary>De medewerkersweergave vraagt minstens één gekozen medewerker.</summary>
        private void EmployeeView_Click(object sender, RoutedEventArgs e)
        {
            // Open grid edits are committed first so EmployeeCount includes a checkbox just ticked
            // in an unfinished row.
            CommitGrids();
            if (_vm.EmployeeView && _vm.EmployeeCount == 0)
            {
                MessageDialog.Warn(this, T.Get("msgPleaseSelectEmployee"));
                _vm.EmployeeView = false;
            }
        }

        /// <summary>De cijfervelden kunnen niet anders dan met cijfers worden gevuld.</summary>
        private void Digits_PreviewTextInput(object sender, TextCompositionEventArgs e) =>
            e.Handled = !e.Text.All(char.IsDigit);

        /// <summary>Een minteken mag alleen vooraan, en alleen in een veld met een negatieve ondergrens.</summary>
        private void Num_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            if (sender is not TextBox lBox)
                return;
            // Only boxes whose range starts below zero may take a minus. In txtMinBefore a "-" is
            // accepted only with the caret at position 0 and no minus present yet; in txtMaxDays
            // it is always refused.
            bool lNegative = _ranges.TryGetValue(lBox, out var lRange) && lRange.Min < 0;
            // Every character of the composed text must pass; one failing character rejects the
            // whole input.
            e.Handled = !e.Text.All(c => char.IsDigit(c) || (lNegative && c == '-' && lBox.CaretIndex == 0 && !lBox.Text.Contains('-')));
        }

        /// <summary>Een spatie is hier nooit geldig, en de pijltjes tikken het getal een stap op of af, zonder aan de rand te overlopen.</summary>
        private void Num_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (sender is not TextBox lBox)
                return;
            // A TextBox handles the space key itself and does not pass it through
            // PreviewTextInput, so the digit filters never see it and it is blocked here.
            if (e.Key == Key.Space)
            {
                e.Handled = true;
                return;
            }
            if (e.Key != Key.Up && e.Key != Key.Down)
                return;
            var lRange = _ranges.TryGetValue(lBox, out var lBounds) ? lBounds : (Min: 0, Max: int.MaxValue);
            // The current text is parsed within the box's bounds with the minimum as fallback,
            // stepped by one and clamped. In txtMaxPlaces (1 to 999), "999" with Up gives 1000,
            // kept at 999; "1" with Down gives 0, kept at 1.
            int lValue = CalendarGroupViewModel.ParseInt(lBox.Text, lRange.Min, lRange.Max, lRange.Min) + (e.Key == Key.Up ? 1 : -1);
            lBox.Text = Math.Max(lRange.Min, Math.Min(lRange.Max, lValue)).ToString(CultureInfo.InvariantCulture);
            lBox.CaretIndex = lBox.Text.Length;
            e.Handled = true;
        }

        /// <summary>Getypte tekst blijft niet staan: wat geldig was wordt herschreven, de rest valt terug op het minimum (en nooit onder 0).</summary>
        private void Num_LostFocus(object sender, RoutedEventArgs e)
        {
            if (sender is not TextBox lBox)
                return;
            var lRange = _ranges.TryGetValue(lBox, out var lBounds) ? lBounds : (Min: 0, Max: int.MaxValue);
            // The fallback is the minimum but never below 0: in txtCancelDays (-1 to 999) unusable
            // text becomes "0", while a valid "-1" stays. The result is written in invariant
            // culture.
            string lText = CalendarGroupViewModel.ParseInt(lBox.Text, lRange.Min, lRange.Max, Math.Max(lRange.Min, 0)).ToString(CultureInfo.InvariantCulture);
            // Text is only written when it differs, to avoid an extra binding update.
            if (lBox.Text != lText)
                lBox.Text = lText;
        }

        /// <summary>Met de pijltjes stapt de tijd een minuut op of af; met [Shift] een uur.</summary>
        private void Time_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (sender is not TextBox lBox || (e.Key != Key.Up && e.Key != Key.Down))
                return;
            // The return value is ignored; stepping starts from whatever TryTime writes to lTime.
            CalendarGroupViewModel.TryTime(lBox.Text, out var lTime);
            TimeSpan lStep = Keyboard.Modifiers.HasFlag(ModifierKeys.Shift) ? TimeSpan.FromHours(1) : TimeSpan.FromMinutes(1);
            // C# modulo keeps the sign of the left side, hence the added 1440 below. 00:00 minus a
            // minute gives -1, then 1439, shown as 23:59; 23:30 plus an hour gives 1470, then 30,
            // shown as 00:30.
            lTime = e.Key == Key.Up ? lTime + lStep : lTime - lStep;
            lTime = TimeSpan.FromMinutes(((lTime.TotalMinutes % 1440) + 1440) % 1440); // Tot voorbij middernacht stappen brengt het weer naar de andere kant der dag.
            // TimeText formats a DateTime, so the time of day is added to today's date first.
            lBox.Text = CalendarGroupViewModel.TimeText(DateTime.Today.Add(lTime));
            lBox.Tag = null; // De tijd is nu geldig; de markering verdwijnt.
            lBox.CaretIndex = lBox.Text.Length;
            e.Handled = true;
        }

        /// <summary>Een geldige tijd wordt herschreven; een ongeldige wordt gemarkeerd.</summary>
        private void Time_LostFocus(object sender, RoutedEventArgs e)
        {
            if (sender is TextBox lBox)
                NormaliseTime(lBox);
        }

        /// <summary>
        /// Returns whether the text is a valid time. A valid time is rewritten in the standard form
        /// and its mark cleared; an invalid one gets Tag = true and keeps the typed text, so
        /// Save_Click can catch it.
        /// </summary>
        private static bool NormaliseTime(TextBox aBox)
        {
            if (!CalendarGroupViewModel.TryTime(aBox.Text, out var lTime))
            {
                aBox.Tag = true;
                return false;
            }
            aBox.Text = CalendarGroupViewModel.TimeText(DateTime.Today.Add(lTime));
            aBox.Tag = null;
            return true;
        }

        /// <summary>
        /// Midnight in a "to" field means the end of the day, 1440 minutes; any other time counts
        /// its own minutes, so 17:30 gives 1050.
        /// </summary>
        private static int EndMinutes(TimeSpan aTime) => aTime == TimeSpan.Zero ? 1440 : (int)aTime.TotalMinutes;

        /// <summary>Ligt "van" na "tot", dan schuift "tot" mee; 00:00 telt in "tot" als het einde van de dag.</summary>
        private void From_LostFocus(object sender, RoutedEventArgs e)
        {
            // Nothing is adjusted when "from" is invalid or "to" cannot be read. From 18:00 (1080)
            // with To 17:00 (1020) moves To to 18:00; with To 00:00 (1440) it stays.
            if (!NormaliseTime(txtFrom) || !CalendarGroupViewModel.TryTime(txtTo.Text, out var lTo))
                return;
            CalendarGroupViewModel.TryTime(txtFrom.Text, out var lFrom);
            if (lFrom.TotalMinutes > EndMinutes(lTo))
                _vm.ToText = txtFrom.Text;
        }

        /// <summary>Zie <see cref="From_LostFocus"/> — de spiegeling.</summary>
        private void To_LostFocus(object sender, RoutedEventArgs e)
        {
            // With To 08:00 and From 09:00, From is moved back to 08:00; To 00:00 counts as 1440
            // and never pulls From.
            if (!NormaliseTime(txtTo) || !CalendarGroupViewModel.TryTime(txtFrom.Text, out var lFrom))
                return;
            CalendarGroupViewModel.TryTime(txtTo.Text, out var lTo);
            if (EndMinutes(lTo) < lFrom.TotalMinutes)
                _vm.FromText = txtTo.Text;
        }

        /// <summary>Een klik op de afbeelding past een bestaande afbeelding aan of kiest een nieuwe.</summary>
        private void Picture_Click(object sender, MouseButtonEventArgs e)
        {
            // Without a picture, the click opens the file chooser instead.
            if (_vm.HasPicture)
            {
                AdjustPicture();
                return;
            }
            PickPicture();
        }

        private void AdjustPicture_Click(object sender, RoutedEventArgs e) => AdjustPicture();

        /// <summary>De bewaarde afbeelding wordt opnieuw bijgesneden.</summary>
        private void AdjustPicture()
        {
            // A null result means the crop was cancelled, and the stored image stays as it was.
            var lCropped = RecordPhotoWindow.CropImage(this, _vm.Image, 1);
            if (lCropped == null)
                return;
            // The window icon follows the new picture whenever the model yields one.
            _vm.SetImage(lCropped);
            if (_vm.Picture != null)
                Icon = _vm.Picture;
        }

        private void AddPicture_Click(object sender, RoutedEventArgs e) => PickPicture();

        private void RemovePicture_Click(object sender, RoutedEventArgs e)
        {
            _vm.SetImage(null);
            // Without a picture the window falls back to the default sidebar icon.
            Icon = AppIcons.Source("Sidebar/event_32.png");
        }

        /// <summary>Het keuzevenster toont het plaatje volledig; pas bij het bijsnijden wordt een vierkant gevraagd.</summary>
        private void PickPicture()
        {
            var lDialog = new OpenFileDialog { Filter = "Image Files|*.jpg;*.jpeg;*.png;*.gif;*.tif;*.bmp;*.webp;*.heic;*.heif;*.avif", FilterIndex = 1 };
            if (lDialog.ShowDialog(Window.GetWindow(this)) != true)
                return;
            // The cropper works on the chosen file and returns the path of the result, or null
            // when cancelled.
            string lFile = RecordPhotoWindow.CropFile(this, lDialog.FileName, 1);
            if (lFile == null)
                return;
            Mouse.OverrideCursor = Cursors.Wait;
            try
            {
                // A file that cannot be decoded lands in the catch below and only shows a warning;
                // the stored image is unchanged.
                _vm.SetImage(LoadImage(lFile));
                if (_vm.Picture != null)
                    Icon = _vm.Picture;
            }
            catch (Exception lex)
            {
                Mouse.OverrideCursor = null;
                MessageDialog.Warn(this, lex.Message);
            }
            finally
            {
                Mouse.OverrideCursor = null;
            }
        }

        /// <summary>Wat System.Drawing niet kan lezen, wordt eerst via WPF naar PNG omgezet.</summary>
        private static System.Drawing.Image LoadImage(string aFile)
        {
            // The bytes are read once, so the fallback decodes the same data without opening the
            // file again.
            byte[] lBytes = File.ReadAllBytes(aFile);
            try
            {
                using var lStream = new MemoryStream(lBytes);
                using var lLoaded = System.Drawing.Image.FromStream(lStream);
                // An image from FromStream needs its stream to stay open; copying it into a new
                // Bitmap lets both usings dispose the stream and the loaded image.
                return new System.Drawing.Bitmap(lLoaded);
            }
            catch (Exception lex) when (lex is ArgumentException or OutOfMemoryException or System.Runtime.InteropServices.ExternalException)
            {
                using var lStream = new MemoryStream(lBytes);
                // OnLoad decodes the image fully at creation, so the stream can close; the first
                // frame is then encoded as PNG, which GDI+ can read.
                var lFrame = BitmapFrame.Create(lStream, BitmapCreateOptions.None, BitmapCacheOption.OnLoad);
                var lPng = new PngBitmapEncoder();
                lPng.Frames.Add(lFrame);
                using var lPngStream = new MemoryStream();
                lPng.Save(lPngStream);
                // The position goes back to 0 after writing, so FromStream reads the PNG from its
                // start.
                lPngStream.Position = 0;
                using var lAsDrawing = System.Drawing.Image.FromStream(lPngStream);
                return new System.Drawing.Bitmap(lAsDrawing);
            }
        }

        /// <summary>Het gekozen sjabloon wordt in de berichteneditor geopend.</summary>
        private void PreviewReservation_Click(object sender, RoutedEventArgs e) => PreviewTemplate(_vm.ReservationMailId);

        private void PreviewCancellation_Click(object sender, RoutedEventArgs e) => PreviewTemplate(_vm.CancellationMailId);

        private void PreviewWizard_Click(object sender, RoutedEventArgs e) => PreviewTemplate(_vm.WizardMailId);

        private void PreviewTemplate(int aTemplateId)
        {
            // An id of 0 or less is ignored, so the button does nothing when no template is set.
            if (aTemplateId <= 0)
                return;
            try
            {
                MessageComposer.EditTemplate(this, _user, aTemplateId);
            }
            catch (Exception lex)
            {
                DebugLog.Warn("kalender: sjabloon tonen: " + lex, "Planner");
                MessageDialog.Warn(this, lex.Message);
            }
        }

        private void WizardLink_Click(object sender, RoutedEventArgs e)
        {
            // A blank URL does nothing.
            if (string.IsNullOrWhiteSpace(_vm.WizardUrl))
                return;
            try
            {
                // UseShellExecute opens the URL with the system's default handler instead of
                // starting it as a program; the returned Process, which may be null, is disposed
                // at once because nothing waits for it.
                System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo(_vm.WizardUrl) { UseShellExecute = true })?.Dispose();
            }
            catch (Exception lex)
            {
                MessageDialog.Warn(this, lex.Message);
            }
        }

        // Filteren en selecteren gaan via een klein menu onder de knop. CommitGrids gaat vooraf, zodat een open cel eerst wordt bewaard.
        private void EmployeeFilter_Click(object sender, RoutedEventArgs e) => ShowMenu(btnEmployeeFilter, T.Or("CHKACTIVE", "Actief"), "Filter", () => _vm.SetEmployeeFilter(true), T.Or("btnNoFilter", "Geen filter"), "FilterX", () => _vm.SetEmployeeFilter(false));

        private void EmployeeSelect_Click(object sender, RoutedEventArgs e) => ShowMenu(btnEmployeeSelect, T.Or("lblSelectAll", "Alles selecteren"), "ListChecks", () => _vm.SetAllEmployees(true), T.Or("lbldeselect", "Niets"), "Square", () => _vm.SetAllEmployees(false));

        /// <summary>De abonnementen krijgen hetzelfde filter- en selectiemenu als de medewerkers.</summary>
        private void SubscriptionFilter_Click(object sender, RoutedEventArgs e) => ShowMenu(btnSubscriptionFilter, T.Or("CHKACTIVE", "Actief"), "Filter", () => _vm.SetSubscriptionFilter(true), T.Or("btnNoFilter", "Geen filter"), "FilterX", () => _vm.SetSubscriptionFilter(false));

        private void SubscriptionSelect_Click(object sender, RoutedEventArgs e) => ShowMenu(btnSubscriptionSelect, T.Or("lblSelectAll", "Alles selecteren"), "ListChecks", () => _vm.SetAllSubscriptions(true), T.Or("lbldeselect", "Niets"), "Square", () => _vm.SetAllSubscriptions(false));

        private void ShowMenu(Button aButton, string aText1, string aIcon1, Action aPick1, string aText2, string aIcon2, Action aPick2)
        {
            // Open grid edits are committed before the menu action changes the rows.
            CommitGrids();
            // A new two-item menu is built on each click, placed below its button; setting IsOpen
            // shows it at once, and each item runs its own action.
            var lMenu = new System.Windows.Controls.ContextMenu { PlacementTarget = aButton, Placement = System.Windows.Controls.Primitives.PlacementMode.Bottom };
            var lFilter = new System.Windows.Controls.MenuItem { Header = aText1, Icon = AppIcons.Element(aIcon1, 15) };
            lFilter.Click += (_, _) => aPick1();
            lMenu.Items.Add(lFilter);
            var lClear = new System.Windows.Controls.MenuItem { Header = aText2, Icon = AppIcons.Element(aIcon2, 15) };
            lClear.Click += (_, _) => aPick2();
            lMenu.Items.Add(lClear);
            lMenu.IsOpen = true;
        }
    }
}
