/*
 * Shows the connected user's bar points (pos points) in a list and edits the selected one in a
 * card of fields. The constructor collects printers and layouts, hooks change events on the card,
 * and shows the first point. Switching points, stepping, adding and closing all pass through
 * ResolveChanges, which offers to save while Changed is set. A new point is created in storage at
 * once and tracked in _newPoint, and it is deleted again if the user leaves it without saving.
 * ShowPoint fills the controls while _loading is set, and SaveCurrent validates the form, writes
 * the shared parameters and then copies the form into the PosPoint.
 */
using System;
using System.Collections.Generic;
using System.Drawing.Printing;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Drabezo.TorveNo.BusinessLayer;
using BusinessLayer = Drabezo.TorveNo.BusinessLayer;

namespace TorveNo
{
    /// <summary>
    /// Venster Kassa-instellingen: de barpunten met hun indeling en hoe de kassa zich gedraagt.
    /// </summary>
    public partial class PosSettingsWindow : ConfigWindow
    {
        /// <summary>
        /// Source of the pos points, layouts, parameters, current club and current employee used
        /// throughout the window.
        /// </summary>
        private readonly ConnectedUser _user;
        /// <summary>
        /// The point shown in the card, or null when none is shown. SaveCurrent, Remove_Click and
        /// History_Click act on this instance.
        /// </summary>
        private PosPoint _posPoint;
        /// <summary>
        /// True while ShowPoint writes the controls, so the change handlers do not mistake loading
        /// for an edit.
        /// </summary>
        private bool _loading;
        private bool _changed;
        /// <summary>
        /// True while FillPoints rebuilds the list, so setting SelectedItem from code does not
        /// start a switch in Points_SelectionChanged.
        /// </summary>
        private bool _syncList;

        /// <summary>Nieuw barpunt, nog niet opgeslagen; wordt weer verwijderd bij weggaan zonder opslaan.</summary>
        private PosPoint _newPoint;

        /// <summary>
        /// Set after a successful save or delete and never reset to false here, so the owner can
        /// tell whether anything was written.
        /// </summary>
        public bool Saved { get; private set; }

        /// <summary>Is de stand van de knop Bartender veranderd?</summary>
        public bool BarModeChanged { get; private set; }

        /// <summary>
        /// Setting this also sets RecordState, which marks the record as dirty or clean in the base
        /// window.
        /// </summary>
        private bool Changed
        {
            get => _changed;
            set
            {
                _changed = value;
                RecordState = value ? ConfigRecordState.Dirty : ConfigRecordState.None;
            }
        }

        /// <summary>
        /// Compares instances rather than Ids. The null check keeps "nothing shown" and "no new
        /// point" from counting as new.
        /// </summary>
        private bool IsNew => _posPoint != null && ReferenceEquals(_posPoint, _newPoint);

        /// <summary>
        /// Order matters: _layouts must be filled before FillPoints and ShowPoint, because both
        /// look layouts up through it.
        /// </summary>
        public PosSettingsWindow(Window aOwner, ConnectedUser aUser)
        {
            InitializeComponent();
            Owner = aOwner;
            _user = aUser;

            try
            {
                // A failure to read the subtitle is ignored, and the subtitle text is simply not
                // shown.
                var lSubtitle = _user.PosPoints.ScreenSubtitle();
                txtSubtitle.Text = lSubtitle ?? string.Empty;
                txtSubtitle.Visibility = string.IsNullOrWhiteSpace(lSubtitle)
                    ? Visibility.Collapsed
                    : Visibility.Visible;
            }
            catch { /* geen subtitel */ }

            // De printers die deze computer kent; een bewaarde keuze die van een andere computer komt blijft staan.
            try
            {
                // Each name goes both into the combo box and into _installedPrinters, which
                // ShowPrinterState checks against.
                foreach (string lName in PrinterSettings.InstalledPrinters)
                {
                    _installedPrinters.Add(lName);
                    cmbTicketPrinter.Items.Add(lName);
                }
            }
            catch (Exception ex) { DebugLog.Warn("pos-instellingen: printers: " + ex.Message, "Pos"); }

            // De indelingen die de kassa kent
            try
            {
                // The position in _layouts matches the combo index, so cmbLayout.SelectedIndex can
                // index _layouts directly in ShowPoint and SaveCurrent.
                foreach (PosLayout lItem in _user.PosLayouts)
                {
                    _layouts.Add(lItem);
                    cmbLayout.Items.Add(lItem.Description ?? string.Empty);
                }
            }
            catch (Exception ex) { DebugLog.Warn("pos-instellingen: layouts: " + ex.Message, "Pos"); }

            // Handlers on the card catch events that bubble up from any control inside it.
            // Check_Changed lets through only CheckBox and RadioButton sources.
            card.AddHandler(CheckBox.CheckedEvent, new RoutedEventHandler(Check_Changed));
            card.AddHandler(CheckBox.UncheckedEvent, new RoutedEventHandler(Check_Changed));
            card.AddHandler(TextBox.TextChangedEvent, new TextChangedEventHandler(Field_Changed));
            card.AddHandler(ComboBox.SelectionChangedEvent, new SelectionChangedEventHandler(Field_Changed));

            // Het eerste punt van de lijst tonen.
            FillPoints(null);
            // FillPoints(null) first builds the rows without a selection so the first row can be
            // read. The second call then selects that row while _syncList is set, so no switch is
            // triggered.
            var lFirst = lstPoints.Items.OfType<PointRow>().FirstOrDefault();
            if (lFirst != null)
            {
                FillPoints(lFirst.Point);
                ShowPoint(lFirst.Point);
            }
            else
                ShowNone();

            // Keeps the window within the screen's work area. For example, a designed height of
            // 900 becomes 860 on a work area 860 high.
            Width = Math.Min(Width, SystemParameters.WorkArea.Width);
            Height = Math.Min(Height, SystemParameters.WorkArea.Height);

            PreviewKeyDown += Window_PreviewKeyDown;
            Closing += Window_Closing;
            // Focus is set only after Loaded, when the text box can take it.
            Loaded += (s, e) => txtName.Focus();

            // Opslaan, vorige en volgende van de titelbalk
            SaveRequested += () => SaveCurrent();
            // Step only changes the list selection. The actual switch, including the save prompt,
            // runs through Points_SelectionChanged.
            PreviousRequested += () => Step(-1);
            NextRequested += () => Step(1);
        }

        /// <summary>Het deel "body" van de sjabloon krijgt de achtergrond CardGridHeader.</summary>
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            // When the template has no "body" Border, the cast yields null and nothing is set.
            var lBody = GetTemplateChild("body") as Border;
            lBody?.SetResourceReference(Border.BackgroundProperty, "CardGridHeader");
        }

        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // When a drop-down is open, Escape is left to close that drop-down instead of the
            // window.
            if (e.Key == Key.Escape && !cmbLayout.IsDropDownOpen && !cmbTicketPrinter.IsDropDownOpen
                && !cmbAction.IsDropDownOpen)
            {
                e.Handled = true;
                Close();
            }
        }

        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Closing is cancelled when the user cancels the prompt or the save fails. Otherwise
            // an unsaved new point is deleted again.
            if (!ResolveChanges()) { e.Cancel = true; return; }
            DropNewPoint();
        }

        /// <summary>Vraagt of er nog iets te bewaren valt; bewaart het zelf als het nodig is.</summary>
        private bool ResolveChanges()
        {
            // Returns true when nothing is pending, the user declines, or the save succeeds. It
            // returns false on Cancel (null) or a failed save. Declining only clears the flag,
            // since the form is copied into the PosPoint only by SaveCurrent.
            if (!Changed) return true;
            var lChoice = MessageDialog.AskChoice(this, T.Or("msgSaveChanges", "Wijzigingen opslaan?"),
                null, T.Or("btnSave", "Opslaan"), T.Or("btnDontSave", "Niet opslaan"));
            if (lChoice == null) return false;
            if (lChoice == true) return SaveCurrent();
            Changed = false;
            return true;
        }

        /// <summary>Een nog niet opgeslagen nieuw barpunt wordt weer verwijderd.</summary>
        private void DropNewPoint()
        {
            // The delete is attempted once. Even if it fails, the new point is forgotten locally
            // so it is not offered again.
            if (_newPoint == null) return;
            try
            {
                _user.PosPoints.Delete(_newPoint.Id);
            }
            catch (Exception ex) { DebugLog.Warn("pos-instellingen: nieuw punt laten vallen: " + ex.Message, "Pos"); }
            if (ReferenceEquals(_posPoint, _newPoint)) _posPoint = null;
            _newPoint = null;
        }

        // ==================================================================
        //  Wijzigingen
        // ==================================================================

        private void Field_Changed(object sender, RoutedEventArgs e) { if (!_loading && _posPoint != null) Changed = true; }
        private void Check_Changed(object sender, RoutedEventArgs e)
        {
            // CheckedEvent and UncheckedEvent also bubble from other toggle buttons in the card.
            // Only check boxes and radio buttons count as edits.
            if (e.OriginalSource is CheckBox || e.OriginalSource is RadioButton) Field_Changed(sender, e);
        }

        // ==================================================================
        //  Parameters
        // ==================================================================

        private string Param(string aName)
            => _user.GetParameterValue(aName, _user.CurrentClub?.Id ?? 0) ?? string.Empty;

        /// <summary>
        /// A non-empty value that does not yet exist for id 0 is inserted. Every other case,
        /// including an empty value, goes to Update with the current club id, or 0 without a club.
        /// </summary>
        private void SaveParam(string aName, string aValue)
        {
            aValue = aValue ?? string.Empty;
            if (aValue.Length > 0 && !_user.Parameters.HasParameter(aName, 0, false))
                _user.Parameters.Insert(aName, aValue, 0, "", "", true);
            else
                _user.Parameters.Update(aValue, aName, string.Empty, _user.CurrentClub?.Id ?? 0);
        }

        // ==================================================================
        //  Kassa's
        // ==================================================================

        private sealed class PointRow
        {
            /// <summary>
            /// Points without a description show the "new bar point" text. For layout "Bar" with
            /// caption "indeling", LayoutText is "indeling: Bar", and an empty layout gives empty
            /// text.
            /// </summary>
            public PointRow(PosPoint aPoint, string aLayout, string aLayoutCaption, string aNewName)
            {
                Point = aPoint;
                Name = string.IsNullOrWhiteSpace(aPoint.Description) ? aNewName : aPoint.Description;
                LayoutText = string.IsNullOrEmpty(aLayout) ? string.Empty : aLayoutCaption + ": " + aLayout;
            }

            public PosPoint Point { get; }
            public string Name { get; }
            public string LayoutText { get; }
        }

        /// <summary>
        /// Rebuilds every row from _user.PosPoints on each call. If enumeration fails partway, the
        /// rows read so far are still shown.
        /// </summary>
        private void FillPoints(PosPoint aSelected)
        {
            _syncList = true;
            try
            {
                var lRows = new List<PointRow>();
                try
                {
                    foreach (PosPoint lItem in _user.PosPoints)
                        lRows.Add(new PointRow(lItem, LayoutName(lItem.LayoutId),
                            T.Or("lblLayoutLower", "indeling"), T.Or("lblNewPosPoint", "Nieuw barpunt")));
                }
                catch (Exception ex) { DebugLog.Warn("pos-instellingen: kassa's: " + ex.Message, "Pos"); }

                lstPoints.ItemsSource = lRows;
                // Selects by instance first, then by Id for anything other than the new point, so
                // a reloaded copy of the same point is still found. A null aSelected leaves no
                // selection.
                lstPoints.SelectedItem = lRows.FirstOrDefault(r => ReferenceEquals(r.Point, aSelected))
                    ?? (aSelected != null && !ReferenceEquals(aSelected, _newPoint)
                        ? lRows.FirstOrDefault(r => r.Point.Id == aSelected.Id) : null);
                if (lstPoints.SelectedItem != null) lstPoints.ScrollIntoView(lstPoints.SelectedItem);

                // The new point is left out of the count. For example, 3 rows including an unsaved
                // new one give "BARPUNTEN (2)".
                int lShown = lRows.Count(r => !ReferenceEquals(r.Point, _newPoint));
                lblPointsHead.Text = T.Or("lblBarPoints", "Barpunten").ToUpper() + $" ({lShown})";
            }
            finally { _syncList = false; }
        }

        /// <summary>
        /// An unknown layout id gives an empty name, and PointRow then shows no layout text.
        /// </summary>
        private string LayoutName(int aLayoutId) => _layouts.FirstOrDefault(l => l.Id == aLayoutId)?.Description ?? string.Empty;

        private void Points_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Ignored during a rebuild, for a non-row selection, or when the shown point is
            // re-selected. The switch itself is deferred to the dispatcher at Input priority.
            if (_syncList || lstPoints.SelectedItem is not PointRow lRow || ReferenceEquals(lRow.Point, _posPoint)) return;
            // Pas nadat de lijst losgelaten is opnieuw vullen: opnieuw bouwen midden in de selectiegebeurtenis van
            // de lijst laat de lijst de nieuwe regels dubbel tekenen.
            Dispatcher.BeginInvoke(new Action(() => SwitchTo(lRow.Point)), System.Windows.Threading.DispatcherPriority.Input);
        }

        private void SwitchTo(PosPoint aPoint)
        {
            // When the user cancels or the save fails, the list is rebuilt with the current point
            // selected again, which undoes the click.
            if (!ResolveChanges()) { FillPoints(_posPoint); return; }
            DropNewPoint();
            FillPoints(aPoint);
            ShowPoint(aPoint);
        }

        /// <summary>Een punt verder door de lijst; voorbij het begin of het einde gebeurt niets.</summary>
        private void Step(int aDelta)
        {
            // When the current point is not in the list, the target is row 0 whatever the delta.
            // For example, with 3 rows at index 2, +1 gives 3, which is out of range, so nothing
            // happens.
            var lRows = lstPoints.Items.OfType<PointRow>().ToList();
            int lIndex = lRows.FindIndex(r => ReferenceEquals(r.Point, _posPoint));
            int lTarget = lIndex < 0 ? 0 : lIndex + aDelta;
            if (lTarget < 0 || lTarget >= lRows.Count) return;
            lstPoints.SelectedItem = lRows[lTarget];
        }

        /// <summary>
        /// Leaves the card disabled and clean. _newPoint is not touched here.
        /// </summary>
        private void ShowNone()
        {
            _posPoint = null;
            card.IsEnabled = false;
            btnHistory.IsEnabled = false;
            btnRemove.IsEnabled = false;
            Changed = false;
        }

        private void ShowPoint(PosPoint aPoint)
        {
            _posPoint = aPoint;
            card.IsEnabled = true;
            // Everything written to controls until the finally block is loading, not editing.
            _loading = true;
            try
            {
                txtName.Text = _posPoint.Description;
                chkMaximize.IsChecked = _posPoint.Maximize;
                chkHideTaskbar.IsChecked = _posPoint.HideTaskbar;
                chkShowBorder.IsChecked = _posPoint.ShowBorder;
                chkClubDesk.IsChecked = _posPoint.ReceptionType == ReceptionType.ShowReception;
                chkPrintTicket.IsChecked = _posPoint.PrintTicket;
                // De keuze die niet op deze computer gekend is blijft gekozen, mét melding.
                string lPrinter = _posPoint.TicketPrinter ?? string.Empty;
                // A saved printer unknown on this computer is added to the combo so it stays
                // selected. ShowPrinterState then shows the missing-printer label.
                if (lPrinter.Length > 0 && !cmbTicketPrinter.Items.Cast<object>().Any(
                    o => string.Equals(o as string, lPrinter, StringComparison.Ordinal)))
                    cmbTicketPrinter.Items.Add(lPrinter);
                cmbTicketPrinter.SelectedItem = lPrinter.Length > 0 ? lPrinter : null;
                chkTables.IsChecked = _posPoint.ShowTables;
                chkSubscriptions.IsChecked = _posPoint.ShowSubscriptions;
                chkOrders.IsChecked = _posPoint.ShowOrders;
                chkStock.IsChecked = _posPoint.ShowStock;

                // Any balance type other than Warning or Mandatory shows as "none".
                switch (_posPoint.BalanceType)
                {
                    case BusinessLayer.Balance.BalanceType.Warning: segBalanceWarn.IsChecked = true; break;
                    case BusinessLayer.Balance.BalanceType.Mandatory: segBalanceMandatory.IsChecked = true; break;
                    default: segBalanceNone.IsChecked = true; break;
                }

                // Gives -1 when the point's layout is not among _layouts, leaving no selection.
                // SaveCurrent then falls back to layout id 1.
                cmbLayout.SelectedIndex = _layouts.FindIndex(l => l.Id == _posPoint.LayoutId);

                // Clears the invalid-time markers that ShowTimeError reads, so a previous point's
                // errors do not carry over.
                txtActionTime.Tag = txtActionTimeWeekend.Tag = null;
                // The combo index encodes the action: 0 is off, 1 is auto-close enabled with task
                // None, 2 is close application, and 3 is log off. SaveCurrent reverses this
                // mapping.
                if (_posPoint.AutoCloseApplicationEnabled)
                {
                    txtActionTime.Text = TimeText(SafeTime(() => _posPoint.AutoCloseApplicationTime));
                    txtActionTimeWeekend.Text = TimeText(SafeTime(() => _posPoint.AutoCloseApplicationTimeWeekEnd));
                    cmbAction.SelectedIndex = _posPoint.AutoCloseTask switch
                    {
                        BusinessLayer.AutoCloseTask.CloseApplication => 2,
                        BusinessLayer.AutoCloseTask.Logoff => 3,
                        _ => 1
                    };
                }
                else
                {
                    // With no action, the weekend field shows today's midnight ("0:00"), and
                    // SetLayout resets the weekday field the same way.
                    cmbAction.SelectedIndex = 0;
                    txtActionTimeWeekend.Text = TimeText(DateTime.Today);
                }

                // Het vergrendelen is een parameter (0 seconden is nooit)
                if (!int.TryParse(Param("employee_idle_time_bar"), NumberStyles.Integer, CultureInfo.InvariantCulture,
                    out int lIdle))
                {
                    // A missing or unreadable value is written back as "0" and then treated as
                    // "never lock".
                    try { SaveParam("employee_idle_time_bar", "0"); }
                    catch (Exception ex) { DebugLog.Warn("pos-instellingen: idle: " + ex.Message, "Pos"); }
                    lIdle = 0;
                }
                // Stored values above 10000 are shown capped. For example, 25000 shows as 10000.
                if (lIdle > 0)
                {
                    txtIdleTime.Text = Math.Min(10000, lIdle).ToString(CultureInfo.InvariantCulture);
                    chkEmployee.IsChecked = true;
                }
                else
                    chkEmployee.IsChecked = false;

                // The default member is a club parameter shown as its raw id, with the name looked
                // up beside it.
                txtUser.Text = Param("bar_default_member_id");
                ShowDefaultMember();

                // The bartender mode is read again for each point shown, and SaveCurrent compares
                // the choice against it.
                var lMode = Bartender.Mode(_user);
                segBarHidden.IsChecked = lMode == BartenderMode.Hidden;
                segBarInternal.IsChecked = lMode == BartenderMode.Internal;
                segBarClubDesk.IsChecked = lMode == BartenderMode.ClubDesk;
                ShowBarModeHelp();

                // These run after all fields are set, so enable states, help texts and the printer
                // warning match the loaded values.
                SetLayout();
                ShowBalanceHelp();
                ShowPrinterState();
            }
            finally { _loading = false; }

            // An unsaved point has no history yet. Changed = IsNew marks a fresh point dirty so
            // leaving it prompts to save.
            btnHistory.IsEnabled = !IsNew;
            btnRemove.IsEnabled = true;
            Changed = IsNew;
        }

        /// <summary>De tijd uit aGet; lukt dat niet, dan vandaag.</summary>
        private static DateTime SafeTime(Func<DateTime> aGet)
        {
            // Any exception from the getter gives today's midnight instead.
            try { return aGet(); } catch { return DateTime.Today; }
        }

        /// <summary>
        /// Hours without padding and minutes with two digits. For example, 7:05 becomes "7:05" and
        /// 23:45 becomes "23:45".
        /// </summary>
        private static string TimeText(DateTime aTime) => aTime.ToString("H:mm", CultureInfo.InvariantCulture);

        // ==================================================================
        //  Stand
        // ==================================================================

        private void ShowDefaultMember()
        {
            string lName = string.Empty;
            // Only a positive numeric id is looked up. Otherwise, or when the lookup throws, the
            // name label is emptied.
            if (int.TryParse(txtUser.Text, out int lId) && lId > 0)
            {
                try { lName = new Member(_user, lId, false, 0).FullName ?? string.Empty; }
                catch (Exception ex) { DebugLog.Warn("pos-instellingen: standaardlid: " + ex.Message, "Pos"); }
            }
            lblDefaultUser.Text = lName;
        }

        private void SetLayout()
        {
            // Index 0 means no automatic action. The weekday time is reset, error markers are
            // cleared, and the time panel is disabled.
            bool lAuto = cmbAction.SelectedIndex > 0;
            if (!lAuto)
            {
                txtActionTime.Text = TimeText(DateTime.Today);
                txtActionTime.Tag = txtActionTimeWeekend.Tag = null;
            }
            pnlActionTimes.IsEnabled = lAuto;
            // The idle-seconds field is editable only while the employee lock is checked.
            txtIdleTime.IsEnabled = chkEmployee.IsChecked == true;
            ShowTimeError();
        }

        private void ShowBalanceHelp()
        {
            // Warn is checked first, then Mandatory, and anything else gets the "no count" help.
            lblBalanceHelp.Text = segBalanceWarn.IsChecked == true
                ? T.Or("lblBalanceWarnHelp", "Een melding als de begintelling van vandaag of de eindtelling van een vorige dag ontbreekt; verkopen kan wel.")
                : segBalanceMandatory.IsChecked == true
                    ? T.Or("lblBalanceMandatoryHelp", "Verkopen kan pas na de begintelling van vandaag; een vergeten eindtelling wordt gemeld.")
                    : T.Or("lblBalanceNoneHelp", "De kassa vraagt geen telling.");
        }

        /// <summary>De indelingen in de volgorde van de keuzelijst en de printers van deze computer.</summary>
        private readonly List<BusinessLayer.PosLayout> _layouts = new List<BusinessLayer.PosLayout>();
        /// <summary>
        /// Ordinal, to match the exact printer names compared in ShowPrinterState.
        /// </summary>
        private readonly HashSet<string> _installedPrinters = new HashSet<string>(StringComparer.Ordinal);

        private void ShowPrinterState()
        {
            string lPrinter = cmbTicketPrinter.SelectedItem as string ?? string.Empty;
            // The label shows only for a non-empty choice that is not among this computer's
            // installed printers.
            lblPrinterMissing.Visibility = lPrinter.Length > 0 && !_installedPrinters.Contains(lPrinter)
                ? Visibility.Visible : Visibility.Collapsed;
        }

        private void ShowTimeError()
        {
            // A Tag of true marks an invalid time. It counts only while the time panel is enabled.
            bool lBad = pnlActionTimes.IsEnabled && (Equals(txtActionTime.Tag, true) || Equals(txtActionTimeWeekend.Tag, true));
            lblTimeError.Visibility = lBad ? Visibility.Visible : Visibility.Collapsed;
        }

        // ==================================================================
        //  Evenementen
        // ==================================================================

        private void Action_SelectionChanged(object sender, SelectionChangedEventArgs e) { if (!_loading) SetLayout(); }
        /// <summary>
        /// IsInitialized guards these handlers against events raised while the XAML is still being
        /// loaded.
        /// </summary>
        private void Employee_Changed(object sender, RoutedEventArgs e) { if (IsInitialized) txtIdleTime.IsEnabled = chkEmployee.IsChecked == true; }
        private void Balance_Checked(object sender, RoutedEventArgs e) { if (IsInitialized) ShowBalanceHelp(); }
        private void BarMode_Checked(object sender, RoutedEventArgs e) { if (IsInitialized) ShowBarModeHelp(); }
        private void Printer_SelectionChanged(object sender, SelectionChangedEventArgs e) { if (IsInitialized) ShowPrinterState(); }
        /// <summary>
        /// Rejects any typed text that contains a non-digit character.
        /// </summary>
        private void Digits_PreviewTextInput(object sender, TextCompositionEventArgs e)
            => e.Handled = !e.Text.All(char.IsDigit);

        // ------------------------------------------------------------------
        //  Stand Bartender
        // ------------------------------------------------------------------

        /// <summary>De gekozen stand uit de radioknoppen.</summary>
        private BartenderMode ChosenBarMode()
        {
            // When neither other button is checked, the choice is Hidden.
            if (segBarInternal.IsChecked == true) return BartenderMode.Internal;
            if (segBarClubDesk.IsChecked == true) return BartenderMode.ClubDesk;
            return BartenderMode.Hidden;
        }

        /// <summary>De toelichting bij de gekozen stand.</summary>
        private void ShowBarModeHelp()
        {
            lblBarModeHelp.Text = ChosenBarMode() switch
            {
                BartenderMode.Internal => T.Or("lblBarModeInternalHelp", "De kassa opent in TorveNo zelf, met de artikelpagina's in het menu."),
                BartenderMode.ClubDesk => T.Or("lblBarModeClubDeskHelp", "Start Club Desk met de aangemelde medewerker, of haalt het naar voren als het al open staat."),
                _ => T.Or("lblBarModeHiddenHelp", "Geen knop Bartender in het menu.")
            };
        }

        private void User_LostFocus(object sender, RoutedEventArgs e) { ShowDefaultMember(); }

        private void SearchMember_Click(object sender, RoutedEventArgs e)
        {
            int? lPicked = BarMemberPickWindow.Ask(this, _user);
            // A cancelled pick (null) or a non-positive id leaves the field unchanged.
            if (lPicked == null || lPicked.Value <= 0) return;
            txtUser.Text = lPicked.Value.ToString(CultureInfo.InvariantCulture);
            ShowDefaultMember();
        }

        private void IdleTime_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Space is swallowed, so the field keeps only digits.
            if (e.Key == Key.Space) { e.Handled = true; return; }
            if (e.Key != Key.Up && e.Key != Key.Down) return;
            // Unreadable text counts as 0. Steps of 5 are clamped to 0..10000, so 9998 Up gives
            // 10000 and 3 Down gives 0.
            int.TryParse(txtIdleTime.Text, out int lNow);
            txtIdleTime.Text = Math.Max(0, Math.Min(10000, lNow + (e.Key == Key.Up ? 5 : -5))).ToString(CultureInfo.InvariantCulture);
            txtIdleTime.CaretIndex = txtIdleTime.Text.Length;
            e.Handled = true;
        }

        /// <summary>
        /// Rewrites the field to its clamped number. For example, an empty field becomes "0".
        /// </summary>
        private void IdleTime_LostFocus(object sender, RoutedEventArgs e)
            => txtIdleTime.Text = IdleSeconds().ToString(CultureInfo.InvariantCulture);

        /// <summary>De seconden uit het veld: altijd 0..10 000.</summary>
        private int IdleSeconds()
        {
            int lSeconds;
            // Empty text, non-digits, or a number too large for int all parse as 0.
            int.TryParse((txtIdleTime.Text ?? string.Empty).Trim(), out lSeconds);
            return Math.Max(0, Math.Min(10000, lSeconds));
        }

        // ------------------------------------------------------------------
        //  Tijden
        // ------------------------------------------------------------------

        /// <summary>"23:45" en onderdelen; false = geen tijd.</summary>
        private static bool TryTime(TextBox aBox, out TimeSpan aTime)
        {
            // Accepts '.' and 'h' as separators. For example, "7" becomes "7:00", "745" becomes
            // "7:45", "2345" becomes "23:45", and "7.30" becomes "7:30".
            string lText = (aBox.Text ?? string.Empty).Trim().Replace('.', ':').Replace('h', ':');
            if (lText.Length > 0 && lText.IndexOf(':') < 0 && lText.Length <= 2) lText += ":00";
            if (lText.Length >= 3 && lText.Length <= 4 && lText.IndexOf(':') < 0)
                lText = lText.Substring(0, lText.Length - 2) + ":" + lText.Substring(lText.Length - 2);
            // The last format also allows one-digit minutes, so "7:5" is 7:05. Only times under a
            // full day are accepted.
            if (TimeSpan.TryParseExact(lText, new[] { "h\\:mm", "hh\\:mm", "h\\:m" }, CultureInfo.InvariantCulture, out aTime)
                && aTime < TimeSpan.FromDays(1))
                return true;
            // On failure the out value is zero, which callers may still use, as SaveCurrent and
            // Time_PreviewKeyDown do.
            aTime = TimeSpan.Zero;
            return false;
        }

        private void Time_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (sender is not TextBox lBox || e.Key != Key.Up && e.Key != Key.Down) return;
            // Unreadable text starts from 0:00. Shift steps by an hour, otherwise by a minute.
            TryTime(lBox, out TimeSpan lNow);
            var lStep = Keyboard.Modifiers.HasFlag(ModifierKeys.Shift) ? TimeSpan.FromHours(1) : TimeSpan.FromMinutes(1);
            lNow = (e.Key == Key.Up ? lNow + lStep : lNow - lStep);
            // Wraps around midnight. For example, 0:00 minus one minute gives -1, then (-1 + 1440)
            // % 1440 = 1439, which is 23:59.
            lNow = TimeSpan.FromMinutes(((lNow.TotalMinutes % 1440) + 1440) % 1440);
            lBox.Text = TimeText(DateTime.Today.Add(lNow));
            lBox.Tag = null;
            ShowTimeError();
            e.Handled = true;
        }

        private void Time_LostFocus(object sender, RoutedEventArgs e)
        {
            if (sender is not TextBox lBox) return;
            // A valid entry is rewritten in standard form. An invalid one keeps its text and is
            // flagged.
            if (TryTime(lBox, out TimeSpan lTime))
            {
                lBox.Text = TimeText(DateTime.Today.Add(lTime));
                lBox.Tag = null;
            }
            else
                lBox.Tag = true;
            ShowTimeError();
        }

        // ==================================================================
        //  Opslaan
        // ==================================================================

        private void Save_Click(object sender, RoutedEventArgs e) { SaveCurrent(); }

        /// <summary>
        /// Returns true when no point is shown or the save succeeds. It returns false on an empty
        /// name, an invalid time while an action is chosen, or an exception.
        /// </summary>
        private bool SaveCurrent()
        {
            if (_posPoint == null) return true;
            if (string.IsNullOrWhiteSpace(txtName.Text))
            {
                txtName.Tag = true;
                MessageDialog.Warn(this, T.Or("msgNameRequired", "Vul een naam in."));
                txtName.Focus();
                return false;
            }
            txtName.Tag = null;

            if (cmbAction.SelectedIndex > 0)
                foreach (var lBox in new[] { txtActionTime, txtActionTimeWeekend })
                    if (!TryTime(lBox, out _))
                    {
                        lBox.Tag = true;
                        ShowTimeError();
                        lBox.Focus();
                        return false;
                    }

            // Parameters are written first, then the point itself with its Update call.
            Mouse.OverrideCursor = Cursors.Wait;
            try
            {
                // Parameters
                SaveParam("employee_idle_time_bar",
                    chkEmployee.IsChecked == true ? IdleSeconds().ToString(CultureInfo.InvariantCulture) : "0");
                SaveParam("bar_default_member_id", (txtUser.Text ?? string.Empty).Trim());
                var lMode = ChosenBarMode();
                // The bartender mode parameter is written only when the choice differs.
                // BarModeChanged tells the owner about it.
                if (lMode != Bartender.Mode(_user))
                {
                    SaveParam("enable_bartender_launch", Bartender.Value(lMode));
                    BarModeChanged = true;
                }

                var lTask = BusinessLayer.AutoCloseTask.None;
                // When the panel is off and the text is invalid, the times are simply zero, since
                // those strings are cleared below.
                TryTime(txtActionTime, out var lAt);
                TryTime(txtActionTimeWeekend, out var lAtWeekend);
                // Unpadded parts. For example, 7:05 gives "7:5", and with index 0 both strings
                // become empty.
                string lHasAt = $"{lAt.Hours}:{lAt.Minutes}", lHasAtWeekend = $"{lAtWeekend.Hours}:{lAtWeekend.Minutes}";
                switch (cmbAction.SelectedIndex)
                {
                    case 1:
                        lTask = BusinessLayer.AutoCloseTask.None;
                        break;
                    case 2: // sluiten
                        lTask = BusinessLayer.AutoCloseTask.CloseApplication;
                        break;
                    case 3: // afmelden
                        lTask = BusinessLayer.AutoCloseTask.Logoff;
                        break;
                    default:
                        lHasAt = lHasAtWeekend = string.Empty;
                        break;
                }

                // With no valid layout selection, layout id 1 is stored.
                int lLayoutId = cmbLayout.SelectedIndex >= 0 && cmbLayout.SelectedIndex < _layouts.Count
                    ? _layouts[cmbLayout.SelectedIndex].Id : 1;

                _posPoint.Description = (txtName.Text ?? string.Empty).Trim();
                _posPoint.LayoutId = lLayoutId;
                _posPoint.HideTaskbar = chkHideTaskbar.IsChecked == true;
                _posPoint.Maximize = chkMaximize.IsChecked == true;
                _posPoint.ShowBorder = chkShowBorder.IsChecked == true;
                _posPoint.ReceptionType = chkClubDesk.IsChecked == true ? ReceptionType.ShowReception : ReceptionType.NoReception;
                _posPoint.TicketPrinter = cmbTicketPrinter.SelectedItem as string ?? string.Empty;
                _posPoint.PrintTicket = chkPrintTicket.IsChecked == true;
                _posPoint.ShowStock = chkStock.IsChecked == true;
                _posPoint.ShowSubscriptions = chkSubscriptions.IsChecked == true;
                _posPoint.ShowOrders = chkOrders.IsChecked == true;
                _posPoint.ShowTables = chkTables.IsChecked == true;
                _posPoint.AutoCloseTask = lTask;
                _posPoint.AutocloseApplicationString = lHasAt;
                _posPoint.AutocloseApplicationWeekEndString = lHasAtWeekend;
                _posPoint.BalanceType = segBalanceMandatory.IsChecked == true ? BusinessLayer.Balance.BalanceType.Mandatory
                    : segBalanceWarn.IsChecked == true ? BusinessLayer.Balance.BalanceType.Warning
                    : BusinessLayer.Balance.BalanceType.NoAction;
                // The save is recorded under the current employee's name, or an empty name without
                // one.
                _posPoint.Update(_user.CurrentEmployee?.FullName ?? string.Empty);
                Saved = true;
            }
            catch (Exception ex)
            {
                // Resets the cursor before the message box, so the dialog is not shown with the
                // wait cursor.
                Mouse.OverrideCursor = null;
                DebugLog.Warn("pos-instellingen: opslaan: " + ex, "Pos");
                MessageDialog.Warn(this, ex.Message);
                return false;
            }
            finally { Mouse.OverrideCursor = null; }

            // A saved new point becomes an ordinary one, so DropNewPoint no longer deletes it. The
            // list is rebuilt to show its name and layout.
            _newPoint = null;
            Changed = false;
            FillPoints(_posPoint);
            btnHistory.IsEnabled = true;
            return true;
        }

        // ==================================================================
        //  Nieuw / verwijderen
        // ==================================================================

        private void Add_Click(object sender, RoutedEventArgs e)
        {
            // AddNew stores the point right away. It stays in _newPoint until saved, or is deleted
            // by DropNewPoint.
            if (!ResolveChanges()) return;
            DropNewPoint();
            try
            {
                var lNew = _user.PosPoints.AddNew();
                _newPoint = lNew;
                FillPoints(lNew);
                ShowPoint(lNew);
                txtName.Focus();
            }
            catch (Exception ex)
            {
                DebugLog.Warn("pos-instellingen: nieuw: " + ex, "Pos");
                MessageDialog.Warn(this, ex.Message);
            }
        }

        private void Remove_Click(object sender, RoutedEventArgs e)
        {
            if (_posPoint == null) return;
            // A point without a description is named "-" in the confirmation.
            string lName = string.IsNullOrWhiteSpace(_posPoint.Description) ? "-" : _posPoint.Description;
            if (!MessageDialog.Ask(this, T.Or("msgDeleteRowNamed", "'{0}' verwijderen?").Replace("{0}", lName))) return;

            // The index is taken before removal so a neighbouring row can be selected afterwards.
            int lIndex = lstPoints.Items.OfType<PointRow>().ToList().FindIndex(r => ReferenceEquals(r.Point, _posPoint));
            // An unsaved new point is dropped through DropNewPoint. A stored point is deleted and
            // then written with Update.
            if (IsNew)
                DropNewPoint();
            else
            {
                try
                {
                    _user.PosPoints.Delete(_posPoint.Id);
                    _user.PosPoints.Update(); // schrijft het verwijderen weg
                    Saved = true;
                }
                catch (Exception ex)
                {
                    DebugLog.Warn("pos-instellingen: verwijderen: " + ex, "Pos");
                    MessageDialog.Warn(this, ex.Message);
                    // After a failed delete, the collection is reloaded if possible and the
                    // current point is shown again in the list.
                    try { _user.PosPoints.Refresh(); } catch { }
                    FillPoints(_posPoint);
                    return;
                }
                _posPoint = null;
            }

            Changed = false;
            FillPoints(null);
            var lRows = lstPoints.Items.OfType<PointRow>().ToList();
            if (lRows.Count == 0) { ShowNone(); return; }
            // Keeps the same position, clamped. For example, removing index 2 of 3 leaves 2 rows
            // and selects index 1, while an index of -1 selects row 0.
            var lRow = lRows[Math.Max(0, Math.Min(lIndex, lRows.Count - 1))];
            FillPoints(lRow.Point);
            ShowPoint(lRow.Point);
        }

        private void History_Click(object sender, RoutedEventArgs e)
        {
            // History is keyed by the entity name "POSPOINT" and the point's Id, which an unsaved
            // point does not yet have in history.
            if (_posPoint == null || IsNew) return;
            HistoryWindow.Entity(this, _user, "POSPOINT", _posPoint.Id, _posPoint.Description);
        }
    }
}
