/*
 * Edits the check-in points of the connected user's club: a list on the left, and a form for the
 * open point on the right. The constructor fills the type list, routes every field change inside
 * the card to the Changed flag and calls LoadScreen. A pick in the list goes through PickDisplay,
 * which runs later on the dispatcher, then through FillDisplays and LoadDisplay. SaveCurrent
 * writes the form back to the ClientDisplay record and to the scan hint parameter, rebuilds the
 * list and sends a REFRESH signal. _displayId names the open point, _loading mutes change handlers
 * while controls are filled, and _syncPicker mutes list selection while the list is rebuilt.
 * Settings of this PC (pinned point, customer screen, auto ticket) go to the application's
 * ClientSettings rather than to the point record.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using System.Windows.Input;
using Drabezo.TorveNo.BusinessLayer;
using Drabezo.TorveNo.Logon;
using Image = System.Drawing.Image;

namespace TorveNo
{
    /// <summary>
    /// Check-in point settings: the list of points and the settings of the chosen point.
    /// </summary>
    public partial class ClientDisplayWindow : ConfigWindow
    {
        /// <summary>
        /// Source of the club, the parameters, the rooms and the ClientDisplays collection; every
        /// load, save, copy and delete goes through it.
        /// </summary>
        private readonly ConnectedUser _user;

        /// <summary>
        /// Set while LoadScreen or LoadDisplay fills controls. Field_Changed then does not mark the
        /// form dirty, and handlers that reset choices (SetButtons(true), OpenGate_Changed,
        /// ClientScreen_SelectionChanged) leave the loaded values alone.
        /// </summary>
        private bool _loading;
        private bool _changed;
        /// <summary>
        /// Set while FillDisplays replaces the list items and selection, so Points_SelectionChanged
        /// does not treat that as a user pick.
        /// </summary>
        private bool _syncPicker;
        /// <summary>
        /// Id of the point shown in the form; 0 when none is open, for example after a remove that
        /// leaves no points. Save, copy, history and content buttons all check it for a value above
        /// 0.
        /// </summary>
        private int _displayId;
        /// <summary>
        /// Working copy of the background. LoadDisplay copies the record's image into a new Bitmap
        /// and SaveCurrent copies it back, so crops and removals stay off the record until a save.
        /// </summary>
        private Image _background;
        /// <summary>
        /// Whether txtLink shows the password in clear; every LoadDisplay resets it to hidden.
        /// </summary>
        private bool _showPassword;
        /// <summary>True after the admin chord: the card for this PC stays visible for every type.</summary>
        private bool _adminMode;

        // Club parameter behind the scan hint text.
        internal const string ScanHintParameter = "checkin_scan_hint";
        /// <summary>
        /// Customer-screen value for "no customer screen". Screens use their index from 0 upward
        /// and -1 means automatic, so this value cannot clash with either.
        /// </summary>
        private const int NoCustomerDisplay = -99;

        /// <summary>
        /// Id and name of each point, in the same order as the rows in lstPoints; Step moves
        /// through this list by index.
        /// </summary>
        private List<PickItem> _points = new List<PickItem>();
        /// <summary>
        /// Font text and colour name from the font dialog, kept here until saved. The colour is
        /// dropped on load when no font is set.
        /// </summary>
        private string _fontText = string.Empty;
        private string _foreColor = string.Empty;
        /// <summary>
        /// Full tablet link, password included. ShowLink masks it for display, while copy and open
        /// use it as it is.
        /// </summary>
        private string _link = string.Empty;
        /// <summary>Marks unsaved edits and sets <see cref="ConfigWindow.RecordState"/>.</summary>
        private bool Changed
        {
            // Reads the backing field. The setter also moves RecordState between Dirty and None,
            // so the base window's record state follows every mark and reset.
            get { return _changed; }
            set
            {
                _changed = value;
                RecordState = value ? ConfigRecordState.Dirty : ConfigRecordState.None;
            }
        }

        /// <summary>True when a point was saved, copied or removed.</summary>
        public bool Saved { get; private set; }

        /// <summary>
        /// The current club of the user; it can be null, which Param and SaveCurrent check for.
        /// </summary>
        private Club Club { get { return _user.CurrentClub; } }
        /// <summary>
        /// ClientSettings of the running App, or null when Application.Current is not an App; every
        /// caller checks for null first.
        /// </summary>
        private static ClientSettings Cs { get { return (Application.Current as App)?.ClientSettings; } }

        /// <summary>Club parameter; empty when it is not set.</summary>
        private string Param(string aName)
        {
            // Looks the parameter up for the current club, or for club id 0 without a club. A null
            // result becomes empty text, so SaveCurrent can compare it with the trimmed field
            // text.
            return _user.GetParameterValue(aName, Club?.Id ?? 0) ?? string.Empty;
        }

        /// <summary>Number from a text field; empty or wrong text counts as 0, the result stays within the range.</summary>
        private static int Number(string aText, int aMin, int aMax)
        {
            // Examples: " 120 " gives 120, "abc" gives 0, "-5" with range 0..99999 gives 0,
            // "123456" gives 99999. "9999999999" does not fit an int, so TryParse fails and the
            // result is 0, not the maximum.
            int lValue;
            if (!int.TryParse((aText ?? string.Empty).Trim(), out lValue))
            {
                lValue = 0;
            }
            // Clamped after parsing, so a value of 0 outside the range is raised to aMin.
            return Math.Max(aMin, Math.Min(aMax, lValue));
        }

        /// <param name="aOwner">Main Window of TorveNo.</param>
        /// <param name="aUser">A connected User.</param>
        public ClientDisplayWindow(Window aOwner, ConnectedUser aUser)
        {
            InitializeComponent();
            Owner = aOwner;
            _user = aUser;
            // One entry per enum value in enum order, with Undefined shown as empty text.
            // SelectedType and LoadDisplay treat the combo index as the enum value, so this
            // mapping holds only while the values run 0, 1, 2 ... in order.
            foreach (ClientDisplayAppType lType in Enum.GetValues(typeof(ClientDisplayAppType)))
            {
                cmbType.Items.Add(lType == ClientDisplayAppType.Undefined ? string.Empty : lType.ToString());
            }
            // Handlers sit on the card, so the routed events of every checkbox, text box and
            // selector inside it bubble to the dirty flag without wiring each control.
            card.AddHandler(ToggleButton.CheckedEvent, new RoutedEventHandler(Check_Changed));
            // Unchecked counts as an edit as well; Check_Changed passes on only events whose
            // source is a CheckBox.
            card.AddHandler(ToggleButton.UncheckedEvent, new RoutedEventHandler(Check_Changed));
            card.AddHandler(TextBoxBase.TextChangedEvent, new TextChangedEventHandler(Field_Changed));
            card.AddHandler(Selector.SelectionChangedEvent, new SelectionChangedEventHandler(Field_Changed));
            // Shows this machine's name, so the user can see which PC the "this PC" settings
            // belong to.
            lblThisPcName.Text = T.Or("lblOnlyThisPcShort", "Enkel deze pc") + " · " + Environment.MachineName;
            // Wait cursor while the load runs. A failing load is logged and shown, and the window
            // still opens with whatever was filled before the failure.
            Mouse.OverrideCursor = Cursors.Wait;
            try
            {
                LoadScreen();
            }
            catch (Exception lEx)
            {
                DebugLog.Warn("check-in punten laden: " + lEx, "ClientDisplay");
                MessageDialog.Warn(aOwner, lEx.Message);
            }
            finally
            {
                Mouse.OverrideCursor = null;
            }
            // The window never gets larger than the work area.
            Width = Math.Min(Width, SystemParameters.WorkArea.Width);
            Height = Math.Min(Height, SystemParameters.WorkArea.Height);
            // Escape handling and the admin chord both come in through PreviewKeyDown.
            PreviewKeyDown += Window_PreviewKeyDown;
            Closing += Window_Closing;
            // Puts focus on the name field once the window has loaded.
            Loaded += delegate(object s, RoutedEventArgs e) { txtName1.Focus(); };
            // Save, previous and next requests from the ConfigWindow base use the same paths as
            // the buttons in this window.
            SaveRequested += delegate { SaveCurrent(); };
            PreviousRequested += delegate { Step(-1); };
            NextRequested += delegate { Step(+1); };
        }

        /// <summary>The template body takes the card header background.</summary>
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            // Only when the template has a Border named "body"; other templates are left as they
            // are.
            if (GetTemplateChild("body") is Border lBody)
            {
                lBody.SetResourceReference(Border.BackgroundProperty, "CardGridHeader");
            }
        }

        /// <summary>Escape closes this window unless a dropdown is open. The admin chord shows the management settings.</summary>
        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // With one of these four dropdowns open, Escape goes to that dropdown and the window
            // stays open.
            if (e.Key == Key.Escape && !cmbType.IsDropDownOpen && !cmbRoom.IsDropDownOpen
                && !cmbLayout.IsDropDownOpen && !cmbAction1.IsDropDownOpen)
            {
                e.Handled = true;
                Close();
                return;
            }
            // AdminHotkey.IsChord decides whether this key event is the chord; any other key
            // passes through untouched.
            if (!AdminHotkey.IsChord(e, _user))
            {
                return;
            }
            e.Handled = true;
            // Admin mode stays on for the life of the window. It shows the save-id row, enables
            // remove, and makes ApplyAppTypeVisibility keep the this-PC card visible for every
            // type.
            _adminMode = true;
            rowSaveId.Visibility = Visibility.Visible;
            btnRemove.IsEnabled = true;
            ApplyAppTypeVisibility();
        }

        /// <summary>Typed data asks for saving rather than for being thrown away.</summary>
        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // With no edits the window closes at once.
            if (!Changed)
            {
                return;
            }
            // Declining the question closes the window and drops the edits.
            if (!MessageDialog.Ask(this, T.Or("msgSaveChanges", "Wijzigingen opslaan?")))
            {
                return;
            }
            // A failed save (a bad time or an error) cancels the close, so the edits stay on
            // screen.
            if (!SaveCurrent())
            {
                e.Cancel = true;
            }
        }

        private void Field_Changed(object sender, RoutedEventArgs e)
        {
            // Control updates made while a point is loading are not edits.
            if (!_loading)
            {
                Changed = true;
            }
        }

        private void Check_Changed(object sender, RoutedEventArgs e)
        {
            // Only checkboxes count. Other toggle buttons that bubble Checked or Unchecked to the
            // card, such as radio buttons, do not mark the form.
            if (e.OriginalSource is CheckBox)
            {
                Field_Changed(sender, e);
            }
        }

        /// <summary>Only digits are accepted.</summary>
        private void Digits_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            // Rejects the typed text if any character is not a digit; empty input passes, since
            // All over no characters is true. SaveCurrent still clamps through Number.
            e.Handled = !e.Text.All(char.IsDigit);
        }

        /// <summary>Loads the rooms, the settings of this PC and the points, then opens a point.</summary>
        private void LoadScreen()
        {
            // Muted so filling the rooms, the auto-ticket box and the screen list neither marks
            // the form dirty nor writes settings back.
            _loading = true;
            try
            {
                // Drops the collection held by the user, so the points read below come from a
                // fresh read of ClientDisplays.
                _user.ClientDisplays = null;
                List<PickItem> lRooms = new List<PickItem>();
                // Rooms come from the room_id and room_name columns of GetData(true) and feed the
                // room combo as PickItem values.
                foreach (System.Data.DataRow lRow in _user.Rooms.GetData(true).Rows)
                {
                    lRooms.Add(new PickItem(Convert.ToInt32(lRow["room_id"]), Convert.ToString(lRow["room_name"])));
                }
                cmbRoom.ItemsSource = lRooms;
                if (Cs != null)
                {
                    // Auto ticket is a setting of this PC, not of the point.
                    chkAutoTicket.IsChecked = Cs.CheckinAutoTicket;
                }
                // Runs inside the muted section, so selecting the stored screen does not call
                // CustomerDisplay.Apply.
                FillClientScreens();
            }
            finally
            {
                _loading = false;
            }
            // This PC's point first, otherwise the first point.
            int lPinned = 0;
            try
            {
                // Reading the pinned id may throw when this PC has no setting; the point then
                // counts as unpinned (0).
                lPinned = Cs?.TorveNoDisplayId ?? 0;
            }
            catch
            {
                // No setting on this PC.
            }
            List<ClientDisplay> lList = _user.ClientDisplays.OfType<ClientDisplay>().ToList();
            // Example with points 3, 7 and 9: pinned 7 opens 7, pinned 12 falls back to 3, and an
            // empty list gives 0.
            int lStart = lList.Any(p => p.Id == lPinned) ? lPinned : lList.Select(p => p.Id).FirstOrDefault();
            FillDisplays(lStart);
            // With no points nothing is loaded, and the form keeps its default contents.
            if (lStart > 0)
            {
                LoadDisplay(lStart);
            }
            // Also resets the flag when no point was loaded, because the muted fill above set
            // nothing.
            Changed = false;
        }

        /// <summary>Left list of the points; <paramref name="aSelectId"/> is selected too.</summary>
        private void FillDisplays(int aSelectId)
        {
            // Rebuilding and reselecting raises SelectionChanged, which must not start a
            // PickDisplay.
            _syncPicker = true;
            try
            {
                int lPinned = 0;
                try
                {
                    // Read again here so the this-PC mark is right after SaveId_Click changes the
                    // pinned point.
                    lPinned = Cs?.TorveNoDisplayId ?? 0;
                }
                catch
                {
                    // No setting on this PC.
                }
                List<ClientDisplay> lList = _user.ClientDisplays.OfType<ClientDisplay>().ToList();
                // _points and the rows come from the same list in the same order, so an index in
                // one matches the other.
                _points = lList.Select(p => new PickItem(p.Id, p.Description)).ToList();
                List<PointRow> lRows = lList.Select(p => new PointRow(p, p.Id == lPinned)).ToList();
                lstPoints.ItemsSource = lRows;
                // An id with no row, such as 0, leaves nothing selected.
                lstPoints.SelectedItem = lRows.FirstOrDefault(i => i.Id == aSelectId);
                // Scrolls to the selection, or to the first row when nothing is selected.
                lstPoints.ScrollIntoView(lstPoints.SelectedItem ?? lRows.FirstOrDefault());
                // Header shows the count, for example "CHECK-IN PUNTEN (4)" in the fallback text.
                lblPointsHead.Text = T.Or("lblCheckInPoints", "Check-in punten").ToUpper() + string.Format(" ({0})", lRows.Count);
            }
            finally
            {
                _syncPicker = false;
            }
        }

        private void Points_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Only a pick by the user reaches PickDisplay.
            if (!_syncPicker && lstPoints.SelectedItem is PointRow lRow)
            {
                PickDisplay(lRow.Id);
            }
        }

        /// <summary>Picks another point; unsaved data is asked for, then the next one loads.</summary>
        private void PickDisplay(int aId)
        {
            // Picking the open point again does nothing, so its unsaved edits are not reloaded
            // away.
            if (aId == _displayId)
            {
                return;
            }
            // After the selection change, so unsaved data can be asked for first.
            Dispatcher.BeginInvoke(new Action(() =>
            {
                // Three outcomes: no edits loads the new point at once, declining the question
                // drops the edits and loads it, and a failed save stays put.
                if (Changed && MessageDialog.Ask(this, T.Or("msgSaveChanges", "Wijzigingen opslaan?")) && !SaveCurrent())
                {
                    // The open point stays selected so its edits are kept.
                    FillDisplays(_displayId);
                    return;
                }
                // The list is rebuilt before loading, so a name just saved shows in its row.
                FillDisplays(aId);
                LoadDisplay(aId);
            }), System.Windows.Threading.DispatcherPriority.Input);
        }

        private void Previous_Click(object sender, RoutedEventArgs e) { Step(-1); }
        private void Next_Click(object sender, RoutedEventArgs e) { Step(+1); }

        /// <summary>One point up (-1) or down (+1) in the list, the ends stay put.</summary>
        private void Step(int aDelta)
        {
            // Position of the open point in _points; -1 when it is not there, for example with
            // _displayId 0.
            int lIndex = _points.FindIndex(delegate(PickItem i) { return i.Id == _displayId; });
            // Without an open point both directions go to the first point. Example with 5 points
            // and index 4: +1 gives 5, out of range, so nothing happens; -1 gives 3.
            int lTarget = lIndex < 0 ? 0 : lIndex + aDelta;
            // An empty list also ends here, because target 0 is not below a count of 0.
            if (lTarget < 0 || lTarget >= _points.Count)
            {
                return;
            }
            PickDisplay(_points[lTarget].Id);
        }

        /// <summary>Point form filled with point <paramref name="aId"/>.</summary>
        private void LoadDisplay(int aId)
        {
            // An unknown id leaves the form and _displayId unchanged.
            ClientDisplay lDisplay = _user.ClientDisplays.FindById(aId);
            if (lDisplay == null)
            {
                return;
            }
            _loading = true;
            try
            {
                _displayId = lDisplay.Id;
                lblid.Text = "id " + lDisplay.Id + " · " + T.Or("lblMax20Chars", "max. 20 tekens");
                txtStandByDisplay1.Text = lDisplay.StandbyText;
                // The scan hint is a club parameter, so every point shows and edits the same text.
                txtScanHint.Text = Param(ScanHintParameter);
                chkCheckInDisplay1.IsChecked = lDisplay.CheckInMember;
                chkShowInfoDisplay1.IsChecked = lDisplay.ShowMemberinfo;
                chkShowReservationDisplay1.IsChecked = lDisplay.ShowReservation;
                chkMaxDisplay1.IsChecked = lDisplay.Maximize;
                chkHideTaskDisplay1.IsChecked = lDisplay.HideTaskbar;
                chkPrintTicket1.IsChecked = lDisplay.AutoPrintTicket;
                chkShowStatus1.IsChecked = lDisplay.ShowStatus;
                chkPrintTicketCheckIn1.IsChecked = lDisplay.AutoPrintTicketCheckIn;
                lblshowphoto.IsChecked = lDisplay.ShowPicture;
                lblshowpoints.IsChecked = lDisplay.ShowPoints;
                txtCheckInMessage1.Text = lDisplay.MessageText;
                txtPrintText1.Text = lDisplay.PrintText;
                NumMinTime.Text = lDisplay.MinimumSecondsBetween.ToString();
                lblReservationCheckIn.IsChecked = lDisplay.ReservationCheckin;
                chkSelfService1.IsChecked = lDisplay.SelfService;
                numScreenSaver2.Text = lDisplay.Screensavertimer.ToString();
                chkOnlyReservations1.IsChecked = lDisplay.SubstractOnlyReservations;
                chkAlsoReservations1.IsChecked = lDisplay.SubstractAlsoReservations;
                chkOpenGate2.IsChecked = lDisplay.OpenGate;
                lblShowCheckInBtn.IsChecked = lDisplay.ShowCheckInButton;
                lblShowCheckOutBtn.IsChecked = lDisplay.ShowCheckOutButton;
                txtName1.Text = lDisplay.Description;
                lblShowSectionWebshop.IsChecked = lDisplay.ShowWebshop;
                // Layout is matched case-insensitively against the text of the combo items. With
                // no match nothing is selected, and SaveCurrent would then store empty text.
                cmbLayout.SelectedItem = cmbLayout.Items.OfType<ComboBoxItem>().FirstOrDefault(i => string.Equals(i.Content as string, lDisplay.DisplayLayout, StringComparison.OrdinalIgnoreCase));
                // An AppType outside the combo's range selects index 0, the empty Undefined entry.
                int lType = (int)lDisplay.AppType;
                cmbType.SelectedIndex = lType >= 0 && lType < cmbType.Items.Count ? lType : 0;
                _fontText = lDisplay.Font ?? string.Empty;
                // The colour is kept only with a font. Example: Font "" and ForeColor "Red" leave
                // _foreColor empty.
                _foreColor = _fontText.Length > 0 ? lDisplay.ForeColor ?? string.Empty : string.Empty;
                ShowFont();
                LoadTimes(lDisplay);
                _background = null;
                try
                {
                    if (lDisplay.Image != null)
                    {
                        // A copy, so edits in the form do not touch lDisplay.Image until saved.
                        _background = new Bitmap(lDisplay.Image);
                    }
                }
                catch (Exception lEx)
                {
                    // A background that cannot be read is logged and treated as no background.
                    DebugLog.Warn("achtergrond laden: " + lEx.Message, "ClientDisplay");
                }
                ShowBackground();
                // The tablet link carries the base URL, the club id, the point id and the club's
                // web_functions_password parameter, which is empty when unset.
                _link = string.Format("{0}/checkin/clientcheckin?ClubId={1}&CheckinPointId={2}&password={3}",
                    _user.GetBaseUrlCore(Club.Id, true), Club.Id, lDisplay.Id, Param("web_functions_password"));
                // The password starts hidden for every point loaded.
                _showPassword = false;
                ShowLink();
                ShowKioskCounts(lDisplay);
                cmbRoom.SelectedValue = lDisplay.RoomId;
                // Panels, help items, history and copy need a stored point, that is an id above 0.
                bool lSaved = lDisplay.Id > 0;
                btnPanels.IsEnabled = lSaved;
                btnHelpItems.IsEnabled = lSaved;
                btnHistory.IsEnabled = lSaved;
                btnCopy.IsEnabled = lSaved;
                ShowPreviewTexts();
                // The type combo is set above, so visibility and the type cards follow this
                // point's type.
                ApplyAppTypeVisibility();
                // false: enablement follows the loaded values, but loaded checks are not cleared
                // even when they clash.
                SetButtons(false);
            }
            finally
            {
                _loading = false;
            }
            // Loading leaves the point unedited and the record state at None.
            Changed = false;
        }

        /// <summary>Close-time parts of the point; empty text when the part is not set.</summary>
        private void LoadTimes(ClientDisplay aDisplay)
        {
            string lStored = aDisplay.AutoCloseTime ?? string.Empty;
            // Only a stored value containing ':' counts as a timed close; anything else shows as
            // "no action".
            if (lStored.Contains(":"))
            {
                dateAction1.Text = ShowTime(lStored);
                string lWeek = aDisplay.AutoCloseTimeWeekEnd ?? string.Empty;
                // An empty or invalid weekend time shows the weekday time.
                dateAction1Weekend.Text = lWeek.Contains(":") ? ShowTime(lWeek) : dateAction1.Text;
                // Combo positions: 0 no action, 1 any other task, 2 ShutdownPC, 3
                // CloseApplication. Save stores the position minus one as the task.
                cmbAction1.SelectedIndex = aDisplay.AutoCloseTask == AutoCloseTask.ShutdownPC ? 2
                    : aDisplay.AutoCloseTask == AutoCloseTask.CloseApplication ? 3 : 1;
                // The clock boxes can be edited only while a close action is chosen.
                dateAction1.IsEnabled = true;
                dateAction1Weekend.IsEnabled = true;
            }
            else
            {
                cmbAction1.SelectedIndex = 0;
                dateAction1.Text = string.Empty;
                dateAction1Weekend.Text = string.Empty;
                dateAction1.IsEnabled = false;
                dateAction1Weekend.IsEnabled = false;
            }
        }

        /// <summary>Stored time (h:mm or h.mm) shown as h:mm; empty when it is not a clock time.</summary>
        private static string ShowTime(string aStored)
        {
            int lHours, lMinutes;
            // Examples: "8.5" gives "8:05", "07:30" gives "7:30", and "24:00" or "x" gives empty
            // text.
            if (!TryTime(aStored, out lHours, out lMinutes))
            {
                return string.Empty;
            }
            return lHours + ":" + lMinutes.ToString("00");
        }

        /// <summary>h:mm text; false when it is not a clock time.</summary>
        private static bool TryTime(string aText, out int aHours, out int aMinutes)
        {
            aHours = aMinutes = 0;
            // '.' is read as ':', so "13.45" passes. "1:2:3" has three parts and fails, and "9:"
            // fails on the empty minutes.
            string[] lParts = (aText ?? string.Empty).Trim().Replace('.', ':').Split(':');
            // Hours 0-23 and minutes 0-59; " 9:00 " passes because the text is trimmed first.
            return lParts.Length == 2
                   && int.TryParse(lParts[0], out aHours) && int.TryParse(lParts[1], out aMinutes)
                   && aHours >= 0 && aHours < 24 && aMinutes >= 0 && aMinutes < 60;
        }

        /// <summary>Shows the chosen font in the sample and in the stand-by preview.</summary>
        private void ShowFont()
        {
            // txtMemberFont serves as the sample; its family and style are copied to the stand-by
            // preview below.
            SettingsFont.Preview(txtMemberFont, _fontText, SettingsFont.ToColor(_foreColor));
            // Without a chosen colour the preview text stays white.
            previewStandBy.FontFamily = txtMemberFont.FontFamily;
            previewStandBy.FontStyle = txtMemberFont.FontStyle;
            previewStandBy.Foreground = _foreColor.Length > 0 ? txtMemberFont.Foreground : System.Windows.Media.Brushes.White;
        }

        private void ShowBackground(string aFile = null)
        {
            // Picture, empty icon, buttons and hover badge all follow whether _background is set.
            imgBackground.Source = ToSource(_background);
            icoNoBackground.Visibility = _background == null ? Visibility.Visible : Visibility.Collapsed;
            btnRemoveBackground.IsEnabled = _background != null;
            btnAdjustBackground.IsEnabled = _background != null;
            RecordPhoto.SetHoverBadge(brdBackground, _background != null);
            // A file name is shown only right after a pick from disk, for example "bg.png · 1920 ×
            // 1080"; otherwise only the size is shown.
            lblBackgroundInfo.Text = _background == null
                ? T.Or("lblnopicture", "Geen afbeelding")
                : (aFile != null ? Path.GetFileName(aFile) + " · " : string.Empty) + _background.Width + " × " + _background.Height;
        }

        private void Preview_TextChanged(object sender, TextChangedEventArgs e)
        {
            // The preview follows every keystroke in the stand-by and message boxes.
            ShowPreviewTexts();
        }

        /// <summary>Copies the stand-by text and the message to the preview.</summary>
        private void ShowPreviewTexts()
        {
            previewStandBy.Text = txtStandByDisplay1.Text;
            previewMessage.Text = txtCheckInMessage1.Text;
        }

        private void ShowLink()
        {
            // Case-insensitive search for the password parameter.
            int lPos = _link.IndexOf("password=", StringComparison.OrdinalIgnoreCase);
            // Everything after "password=" is replaced, so "…&password=abc" shows as
            // "…&password=••••••". Without the parameter the link shows as it is.
            txtLink.Text = _showPassword || lPos < 0 ? _link : _link.Substring(0, lPos + "password=".Length) + "••••••";
            runShowPassword.Text = _showPassword ? T.Or("lblHidePassword", "Wachtwoord verbergen") : T.Or("lblShowPassword", "Wachtwoord tonen");
            // Any redraw clears an earlier "copied" note.
            lblLinkCopied.Text = string.Empty;
        }

        private void ShowPassword_Click(object sender, RoutedEventArgs e)
        {
            _showPassword = !_showPassword;
            ShowLink();
        }

        private void CopyLink_Click(object sender, RoutedEventArgs e)
        {
            // Empty until a point has been loaded.
            if (string.IsNullOrWhiteSpace(_link))
            {
                return;
            }
            try
            {
                // Copies the full link, password included. A clipboard error is shown, not thrown.
                Clipboard.SetText(_link);
                lblLinkCopied.Text = "  " + T.Or("lblCopied", "Gekopieerd");
            }
            catch (Exception lEx)
            {
                MessageDialog.Warn(this, lEx.Message);
            }
        }

        /// <summary>Panel and help item counts of a saved kiosk point.</summary>
        private void ShowKioskCounts(ClientDisplay aDisplay)
        {
            // Cleared first, so a non-kiosk or unsaved point shows no stale counts.
            rowPanels.Help = rowHelpItems.Help = null;
            if (aDisplay.AppType != ClientDisplayAppType.Kiosk || aDisplay.Id <= 0)
            {
                return;
            }
            try
            {
                // Reading Panels or HelpItems may fail; the error is only logged, and the help
                // text stays empty.
                rowPanels.Help = string.Format(ClubUtilities.ResolvePlural(T.Or("lblNPanels", "{0} panelen"), aDisplay.Panels.Count), aDisplay.Panels.Count);
                rowHelpItems.Help = string.Format(ClubUtilities.ResolvePlural(T.Or("lblNItems", "{0} items"), aDisplay.HelpItems.Count), aDisplay.HelpItems.Count);
            }
            catch (Exception lEx)
            {
                DebugLog.Warn("kiosk-inhoud tellen: " + lEx.Message, "ClientDisplay");
            }
        }

        /// <summary>
        /// No selection (-1) or the empty first entry (0) counts as Undefined; other indexes are
        /// cast straight to the enum.
        /// </summary>
        private ClientDisplayAppType SelectedType { get { return cmbType.SelectedIndex <= 0 ? ClientDisplayAppType.Undefined : (ClientDisplayAppType)cmbType.SelectedIndex; } }

        private void Type_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Selection can change while InitializeComponent is still running, before the controls
            // used below are ready.
            if (!IsInitialized)
            {
                return;
            }
            ApplyAppTypeVisibility();
        }

        /// <summary>A type card drives the hidden combo box, which keeps the type on save.</summary>
        private void TypeCard_Checked(object sender, RoutedEventArgs e)
        {
            // Each card's Tag holds its combo index as text. A card without a valid Tag is
            // ignored.
            if (!IsInitialized || !(sender as RadioButton is RadioButton lCard) || !int.TryParse(lCard.Tag as string, out int lIndex))
            {
                return;
            }
            // The combo's SelectionChanged then reruns ApplyAppTypeVisibility. The equality check
            // ends the loop when SyncTypeCards checks this card again.
            if (cmbType.SelectedIndex != lIndex)
            {
                cmbType.SelectedIndex = lIndex;
            }
        }

        /// <summary>Cards follow the type when a point is loaded.</summary>
        private void SyncTypeCards()
        {
            ClientDisplayAppType lType = SelectedType;
            foreach (RadioButton lCard in new[] { typeKiosk, typeDesk, typeTablet, typeMirorel })
            {
                // A card is checked exactly when its Tag equals the type. Undefined leaves all
                // four unchecked unless a Tag is 0.
                lCard.IsChecked = int.TryParse(lCard.Tag as string, out int lIndex) && lIndex == (int)lType;
            }
        }

        /// <summary>
        /// Shows, hides or disables the rows that apply to the chosen type. Rows that are disabled
        /// or hidden keep their values, and SaveCurrent still writes them.
        /// </summary>
        private void ApplyAppTypeVisibility()
        {
            ClientDisplayAppType lType = SelectedType;
            bool lKiosk = lType == ClientDisplayAppType.Kiosk;
            bool lMirorel = lType == ClientDisplayAppType.Mirorel;
            // TorveNo is the tablet type and ClubCheckInApp is the desk type, matching the names
            // used for the type note below.
            bool lTablet = lType == ClientDisplayAppType.TorveNo;
            bool lDesk = lType == ClientDisplayAppType.ClubCheckInApp;
            SyncTypeCards();
            lblNoType.Visibility = lType == ClientDisplayAppType.Undefined ? Visibility.Visible : Visibility.Collapsed;
            SetVisible(rowMaximize, lKiosk || lDesk);
            SetVisible(rowHideTaskbar, lKiosk || lDesk);
            SetVisible(rowShowChecks, lKiosk || lDesk);
            SetVisible(rowBackground, lKiosk || lDesk);
            // Layout and open gate are disabled rather than hidden; the help text says why.
            rowLayout.IsEnabled = !lKiosk && !lMirorel;
            rowLayout.Help = lKiosk ? T.Or("lblNotForKiosk", "Niet beschikbaar bij een kiosk.")
                           : lMirorel ? T.Or("lblNotForMirorel", "Niet beschikbaar bij Mirorel.")
                           : T.Or("lblLayoutHelp", "Full of Compact (web-check-in).");
            rowOpenGate.IsEnabled = !lKiosk;
            rowOpenGate.Help = lKiosk ? T.Or("lblNotForKiosk", "Niet beschikbaar bij een kiosk.")
                             : T.Or("lblOpenGateHelp", "Dit punt mag de poort openen (als het abonnement dat toelaat).");
            UpdateGateButtons();
            // Ticket options apply to every type except Mirorel and tablet, Undefined included.
            bool lTicketing = !lMirorel && !lTablet;
            SetVisible(rowPrintTicket, lTicketing);
            SetVisible(rowPrintTicketCheckIn, lTicketing);
            rowPrintText.IsEnabled = !lMirorel;
            rowPrintText.Help = lMirorel ? T.Or("lblNotForMirorel", "Niet beschikbaar bij Mirorel.") : T.Or("lblTextAtBottomHelp", "Onderaan het ticket.");
            // IsFirst moves the first-row styling when the ticket rows above are hidden.
            rowPrintText.IsFirst = !lTicketing;
            SetVisible(rowAutoTicket, lTicketing);
            SetVisible(rowClientScreen, lTicketing);
            rowSaveId.IsFirst = !lTicketing;
            // The admin chord keeps the this-PC card visible whatever the type.
            SetVisible(cardThisPc, lTicketing || _adminMode);
            SetVisible(cardKiosk, lKiosk);
            SetVisible(cardLink, !lKiosk && !lMirorel);
            // The note lists what this type does not show. A kiosk misses only the tablet link, a
            // desk only the kiosk options, and Mirorel misses five groups.
            List<string> lMissing = new List<string>();
            if (!(lKiosk || lDesk))
            {
                lMissing.Add(T.Or("lblMissingDisplayItems", "gegevens/foto/punten tonen, achtergrond en volledig scherm"));
            }
            if (!lTicketing)
            {
                lMissing.Add(T.Or("lblMissingTickets", "tickets"));
            }
            if (!lKiosk)
            {
                lMissing.Add(T.Or("lblMissingKiosk", "kiosk-opties"));
            }
            if (lKiosk || lMirorel)
            {
                lMissing.Add(T.Or("lblMissingLink", "de link voor de tablet"));
            }
            if (!lTicketing)
            {
                lMissing.Add(T.Or("lblMissingThisPc", "de instellingen van deze pc"));
            }
            string lTypeName = lKiosk ? "Kiosk" : lDesk ? T.Or("lblTypeDesk", "Balie") : lTablet ? "Tablet" : lMirorel ? "Mirorel" : null;
            // No note for Undefined, or when nothing is missing.
            lblTypeNote.Text = lTypeName == null || lMissing.Count == 0 ? string.Empty
                             : string.Format(T.Or("lblOnlySettingsForType", "Je ziet enkel de instellingen die gelden voor {0}. Niet van toepassing: {1}."), lTypeName, string.Join(", ", lMissing));
        }

        /// <summary>Shows or collapses an element.</summary>
        private static void SetVisible(UIElement aElement, bool aVisible)
        {
            aElement.Visibility = aVisible ? Visibility.Visible : Visibility.Collapsed;
        }

        /// <summary>Customer screen choices: none, automatic and every connected screen.</summary>
        private void FillClientScreens()
        {
            // Fixed entries come first: -99 for none and -1 for automatic. Each connected screen
            // follows with its index in AllScreens.
            List<PickItem> lItems = new List<PickItem> { new PickItem(NoCustomerDisplay, T.Or("lblNoCustomerDisplay", "Geen klantenscherm")),
                                                          new PickItem(-1, T.Or("lblAutomaticClubSetting", "Automatisch (clubinstelling)")) };
            System.Windows.Forms.Screen[] lScreens;
            try
            {
                // If screen enumeration fails, the list offers only the two fixed entries.
                lScreens = System.Windows.Forms.Screen.AllScreens;
            }
            catch
            {
                // Without screens the list offers none.
                lScreens = new System.Windows.Forms.Screen[0];
            }
            for (int i = 0; i < lScreens.Length; i++)
            {
                Rectangle lBounds = lScreens[i].Bounds;
                // The windows screen number (eigenschappen van beeldscherm), with this list's own position when that is missing.
                string lLabel = T.Or("lblScreenN", "Scherm {0}").Replace("{0}", WindowsNumber(lScreens[i], i))
                               + " · " + lBounds.Width + " × " + lBounds.Height;
                if (lScreens[i].Primary)
                {
                    // The main screen gets an extra mark after its size.
                    lLabel += " (" + T.Or("lblMainScreen", "hoofdscherm") + ")";
                }
                lItems.Add(new PickItem(i, lLabel));
            }
            int lScreenId = -1;
            bool lShow = false;
            try
            {
                // A failed read keeps the defaults: automatic, with the customer window off.
                lScreenId = Cs?.TorveNoClientCheckinScreenId ?? -1;
                lShow = Cs?.Checkin2ndDisplay ?? false;
            }
            catch
            {
                // No settings: automatic, customer window not shown.
            }
            // A stored index beyond the connected screens gets its own entry, so the choice stays
            // visible. Example: stored 2 with two screens adds "Scherm 3 (niet aangesloten)".
            if (lScreenId >= lScreens.Length)
            {
                lItems.Add(new PickItem(lScreenId, T.Or("lblScreenN", "Scherm {0}").Replace("{0}", (lScreenId + 1).ToString()) + " (" + T.Or("lblScreenNotConnected", "niet aangesloten") + ")"));
            }
            cmbClientScreen.ItemsSource = lItems;
            // Off, or id -2, selects none; any other id below -1 selects automatic; everything
            // else selects the stored index.
            cmbClientScreen.SelectedValue = !lShow || lScreenId == -2 ? NoCustomerDisplay : (lScreenId < -1 ? -1 : lScreenId);
        }

        /// <summary>The Windows screen number: DISPLAY2 in the name reads as screen 2, without a match the list position is used.</summary>
        private static string WindowsNumber(System.Windows.Forms.Screen aScreen, int aIndex)
        {
            // Example: "\\.\DISPLAY2" gives "2". A name without a trailing DISPLAY number falls
            // back to the list position plus one.
            System.Text.RegularExpressions.Match lMatch = System.Text.RegularExpressions.Regex.Match(aScreen.DeviceName ?? string.Empty, @"DISPLAY(\d+)$", System.Text.RegularExpressions.RegexOptions.IgnoreCase);
            return lMatch.Success ? lMatch.Groups[1].Value : (aIndex + 1).ToString();
        }

        /// <summary>A layout change with the customer window on this PC redraws at once, without the save first.</summary>
        private void Layout_Changed(object sender, RoutedEventArgs e)
        {
            if (_loading)
            {
                return;
            }
            // Only when a customer window is open and shows the point in this form.
            CheckInClientWindow lCurrent = CustomerDisplay.Current;
            if (lCurrent == null || _displayId <= 0 || lCurrent.PointId != _displayId)
            {
                return;
            }
            try
            {
                // Sends the unsaved maximize and hide-taskbar checks to the open customer window;
                // the record is not written.
                lCurrent.PreviewLayout(chkMaxDisplay1.IsChecked == true, chkHideTaskDisplay1.IsChecked == true);
            }
            catch (Exception lEx)
            {
                DebugLog.Warn("klantenscherm voorbeeld: " + lEx.Message, "CheckIn");
            }
            // Brings this window back to the front after the preview call.
            Activate();
        }

        /// <summary>Stores the customer screen of this PC and applies it at once.</summary>
        private void ClientScreen_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Skipped while loading, so filling the list does not write the stored choice back.
            if (_loading || Cs == null || !(cmbClientScreen.SelectedValue is int lValue))
            {
                return;
            }
            try
            {
                // "None" only switches the customer window off; the stored screen index is kept.
                if (lValue == NoCustomerDisplay)
                {
                    Cs.Checkin2ndDisplay = false;
                }
                else
                {
                    // Any other entry, automatic (-1) or a screen index, is stored and switches
                    // the window on.
                    Cs.TorveNoClientCheckinScreenId = lValue;
                    Cs.Checkin2ndDisplay = true;
                }
            }
            catch (Exception lEx)
            {
                MessageDialog.Warn(this, lEx.Message);
                return;
            }
            // Written and applied at once, outside the point's save; a failed write returns before
            // this.
            CustomerDisplay.Apply();
            Activate();
        }

        /// <summary>Gate buttons are only available with open gate on, never for kiosk or Mirorel.</summary>
        private void UpdateGateButtons()
        {
            // Kiosk and Mirorel always lock both gate buttons; other types follow the open-gate
            // checkbox.
            switch (SelectedType)
            {
                case ClientDisplayAppType.Kiosk:
                case ClientDisplayAppType.Mirorel:
                    break;
                default:
                    // Other types follow the open-gate check. The buttons' own checks are cleared
                    // only by OpenGate_Changed.
                    bool lOpenGate = chkOpenGate2.IsChecked == true;
                    rowCheckInBtn.IsEnabled = lOpenGate;
                    rowCheckOutBtn.IsEnabled = lOpenGate;
                    return;
            }
            rowCheckInBtn.IsEnabled = false;
            rowCheckOutBtn.IsEnabled = false;
        }

        /// <summary>Turning the gate off also clears both gate buttons.</summary>
        private void OpenGate_Changed(object sender, RoutedEventArgs e)
        {
            if (!IsInitialized)
            {
                return;
            }
            // Only a user change clears the two button checks; during a load they keep their
            // stored values.
            if (!_loading)
            {
                if (chkOpenGate2.IsChecked != true)
                {
                    lblShowCheckInBtn.IsChecked = false;
                    lblShowCheckOutBtn.IsChecked = false;
                }
            }
            // Enablement is updated in both cases.
            UpdateGateButtons();
        }

        /// <summary>Member check-in changes which reservation options apply.</summary>
        private void CheckInDisplay_Changed(object sender, RoutedEventArgs e)
        {
            if (!IsInitialized || _loading)
            {
                return;
            }
            // A user change may clear reservation checks that no longer apply.
            SetButtons(true);
        }

        /// <summary>A room change updates the reservation options.</summary>
        private void Room_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (!IsInitialized || _loading)
            {
                return;
            }
            // Same clearing for a room change.
            SetButtons(true);
        }

        /// <summary>Buttons follow the chosen values and reset unusable choices.</summary>
        private void SetButtons(bool aClear)
        {
            bool lPoint = chkCheckInDisplay1.IsChecked == true;
            // A room counts only when the selected value is an int above 0.
            bool lRoom = cmbRoom.SelectedValue is int lId && lId > 0;
            // Reservation deduction needs member check-in on. Reservation check-in needs a room
            // with member check-in off.
            rowOnlyReservations.IsEnabled = lPoint;
            rowAlsoReservations.IsEnabled = lPoint;
            rowReservationCheckIn.IsEnabled = lRoom && !lPoint;
            // Example: room 4 chosen with member check-in on gives a disabled row and the "turn
            // off member check-in" help.
            rowReservationCheckIn.Help = lRoom && !lPoint ? T.Or("lblReservationCheckInHelp", "Inchecken lukt enkel met een reservatie in deze zaal.")
                : !lRoom && lPoint ? T.Or("lblReservationCheckInNoRoomAndCheckIn", "Niet beschikbaar: kies eerst een zaal en zet Lid inchecken uit.")
                : !lRoom ? T.Or("lblReservationCheckInNoRoom", "Niet beschikbaar: kies eerst een zaal.")
                : T.Or("lblReservationCheckInNoCheckIn", "Niet beschikbaar: zet Lid inchecken uit.");
            // false leaves clashing loaded checks in place; only user changes clear them.
            if (!aClear)
            {
                return;
            }
            if (!lPoint)
            {
                chkOnlyReservations1.IsChecked = false;
                chkAlsoReservations1.IsChecked = false;
            }
            if (!rowReservationCheckIn.IsEnabled)
            {
                lblReservationCheckIn.IsChecked = false;
            }
        }

        /// <summary>Clock boxes follow the close-time choice; an empty time takes the current one.</summary>
        private void Action_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (!IsInitialized || _loading)
            {
                return;
            }
            // Position 0 is "no action".
            bool lTimed = cmbAction1.SelectedIndex > 0;
            dateAction1.IsEnabled = lTimed;
            dateAction1Weekend.IsEnabled = lTimed;
            // An empty time takes the current time of _user.Now in H:mm, for example "14:05". The
            // weekend box then copies the weekday box.
            if (lTimed && dateAction1.Text.Trim().Length == 0)
            {
                dateAction1.Text = _user.Now.ToString("H:mm");
            }
            if (lTimed && dateAction1Weekend.Text.Trim().Length == 0)
            {
                dateAction1Weekend.Text = dateAction1.Text;
            }
        }

        /// <summary>Saves the chosen point at once, so the window stays open for the next one.</summary>
        private void Save_Click(object sender, RoutedEventArgs e)
        {
            SaveCurrent();
        }

        /// <summary>Save the open point; false on a bad time (marked) or a save error.</summary>
        private bool SaveCurrent()
        {
            // Both close-time boxes are checked only when a close action is chosen; with "no
            // action" the texts are ignored and stored as empty.
            bool lClosing = cmbAction1.SelectedIndex > 0;
            // Old error marks are cleared before a new check.
            dateAction1.Tag = null;
            dateAction1Weekend.Tag = null;
            if (lClosing)
            {
                int lHour, lMin;
                // These parses only decide validity; the values are parsed again below.
                if (!TryTime(dateAction1.Text, out lHour, out lMin) || !TryTime(dateAction1Weekend.Text, out lMin, out lHour))
                {
                    // Both boxes are checked; the mark tells the user which one is wrong.
                    if (!TryTime(dateAction1.Text, out lHour, out lMin))
                    {
                        // Tag true marks the box that failed, so both boxes can be marked in one
                        // save.
                        dateAction1.Tag = true;
                    }
                    if (!TryTime(dateAction1Weekend.Text, out lMin, out lHour))
                    {
                        dateAction1Weekend.Tag = true;
                    }
                    MessageDialog.Warn(this, T.Get("msgNotAllFieldsFilledIn"));
                    // Nothing is written when a time is invalid.
                    return false;
                }
            }
            Mouse.OverrideCursor = Cursors.Wait;
            try
            {
                if (Cs != null)
                {
                    // Auto ticket is stored on every save, even when no point is open.
                    Cs.CheckinAutoTicket = chkAutoTicket.IsChecked == true;
                }
                int lTask = 0;
                string lTime = string.Empty;
                string lWeekEnd = string.Empty;
                if (lClosing)
                {
                    TryTime(dateAction1.Text, out int lHour, out int lMin);
                    TryTime(dateAction1Weekend.Text, out int lWeekHour, out int lWeekMin);
                    // Stored without padding: 7:05 is saved as "7:5", and ShowTime later shows it
                    // again as "7:05".
                    lTime = lHour + ":" + lMin;
                    lWeekEnd = lWeekHour + ":" + lWeekMin;
                    // Combo position minus one, so position 1 stores task 0.
                    lTask = cmbAction1.SelectedIndex - 1;
                }
                // Without an open point the record is skipped, but the scan hint, the list refresh
                // and the signal still run and the save returns true.
                ClientDisplay lDisplay = _displayId > 0 ? _user.ClientDisplays.FindById(_displayId) : null;
                if (lDisplay != null)
                {
                    lDisplay.Description = txtName1.Text;
                    lDisplay.CheckInMember = chkCheckInDisplay1.IsChecked == true;
                    lDisplay.ShowMemberinfo = chkShowInfoDisplay1.IsChecked == true;
                    lDisplay.ShowReservation = chkShowReservationDisplay1.IsChecked == true;
                    lDisplay.Maximize = chkMaxDisplay1.IsChecked == true;
                    lDisplay.HideTaskbar = chkHideTaskDisplay1.IsChecked == true;
                    lDisplay.AutoPrintTicket = chkPrintTicket1.IsChecked == true;
                    lDisplay.ShowStatus = chkShowStatus1.IsChecked == true;
                    lDisplay.AutoPrintTicketCheckIn = chkPrintTicketCheckIn1.IsChecked == true;
                    lDisplay.ShowPicture = lblshowphoto.IsChecked == true;
                    lDisplay.ShowPoints = lblshowpoints.IsChecked == true;
                    lDisplay.MessageText = txtCheckInMessage1.Text;
                    lDisplay.PrintText = txtPrintText1.Text;
                    // Clamped through Number: 0-99999 seconds here, 0-1000 for the screensaver
                    // timer.
                    lDisplay.MinimumSecondsBetween = Number(NumMinTime.Text, 0, 99999);
                    lDisplay.StandbyText = txtStandByDisplay1.Text;
                    lDisplay.SelfService = chkSelfService1.IsChecked == true;
                    lDisplay.Screensavertimer = Number(numScreenSaver2.Text, 0, 1000);
                    lDisplay.SubstractOnlyReservations = chkOnlyReservations1.IsChecked == true;
                    lDisplay.SubstractAlsoReservations = chkAlsoReservations1.IsChecked == true;
                    lDisplay.OpenGate = chkOpenGate2.IsChecked == true;
                    lDisplay.Font = _fontText;
                    lDisplay.ForeColor = _foreColor;
                    lDisplay.AutoCloseTask = (AutoCloseTask)lTask;
                    lDisplay.AutoCloseTime = lTime;
                    lDisplay.AutoCloseTimeWeekEnd = lWeekEnd;
                    // An unmatched layout is stored as empty text.
                    lDisplay.DisplayLayout = (cmbLayout.SelectedItem as ComboBoxItem)?.Content as string ?? string.Empty;
                    lDisplay.ReservationCheckin = lblReservationCheckIn.IsChecked == true;
                    lDisplay.RoomId = cmbRoom.SelectedValue is int lRoom ? lRoom : 0;
                    lDisplay.ShowCheckInButton = lblShowCheckInBtn.IsChecked == true;
                    lDisplay.ShowCheckOutButton = lblShowCheckOutBtn.IsChecked == true;
                    lDisplay.AppType = SelectedType;
                    lDisplay.ShowWebshop = lblShowSectionWebshop.IsChecked == true;
                    // Another copy, so the record and the form each hold their own bitmap.
                    lDisplay.Image = _background == null ? null : new Bitmap(_background);
                    // Both writes happen before Saved is set; a failure in either jumps to the
                    // catch and leaves Saved as it was.
                    lDisplay.UpdateImage();
                    lDisplay.Update();
                    Saved = true;
                }
                if (Club != null)
                {
                    // Written only when the trimmed text differs from the stored parameter, which
                    // counts as empty when unset.
                    if ((txtScanHint.Text ?? string.Empty).Trim() != Param(ScanHintParameter))
                    {
                        _user.Parameters.Update((txtScanHint.Text ?? string.Empty).Trim(), ScanHintParameter, _user.CurrentEmployee?.FullName ?? string.Empty, Club.Id);
                    }
                }
                // Rebuilds the list, so a renamed point shows its new name.
                FillDisplays(_displayId);
                Changed = false;
                try
                {
                    // Asks the running check-in screens to refresh; a failure here is only logged,
                    // and the save still counts.
                    DebugLog.Info("SignalCheckin REFRESH: " + _user.ClientDisplays.SignalCheckin("REFRESH", 0, 0).Message, "ClientDisplay");
                }
                catch (Exception lEx)
                {
                    DebugLog.Warn("SignalCheckin REFRESH: " + lEx.Message, "ClientDisplay");
                }
                return true;
            }
            catch (Exception lEx)
            {
                Mouse.OverrideCursor = null;
                // The full exception goes to the log, and only its message to the user. false
                // makes Closing cancel and PickDisplay keep the point.
                DebugLog.Warn("check-in punt opslaan: " + lEx, "ClientDisplay");
                MessageDialog.Warn(this, lEx.Message);
                return false;
            }
            finally
            {
                Mouse.OverrideCursor = null;
            }
        }

        /// <summary>Copy makes a new point from the open one and selects it; unsaved data is asked for first.</summary>
        private void Copy_Click(object sender, RoutedEventArgs e)
        {
            if (_displayId <= 0)
            {
                return;
            }
            // If the user declines to save, the copy is made from the stored record, and loading
            // the copy drops the unsaved edits.
            if (Changed && MessageDialog.Ask(this, T.Or("msgSaveChanges", "Wijzigingen opslaan?")) && !SaveCurrent())
            {
                return;
            }
            Mouse.OverrideCursor = Cursors.Wait;
            ClientDisplay lCopy;
            try
            {
                // null when the point is gone; then nothing happens.
                lCopy = _user.ClientDisplays.FindById(_displayId)?.Copy();
            }
            catch (Exception lEx)
            {
                Mouse.OverrideCursor = null;
                DebugLog.Warn("check-in punt kopiëren: " + lEx, "ClientDisplay");
                MessageDialog.Warn(this, lEx.Message);
                return;
            }
            finally
            {
                Mouse.OverrideCursor = null;
            }
            if (lCopy == null)
            {
                return;
            }
            Saved = true;
            // The new copy is selected and opened.
            FillDisplays(lCopy.Id);
            LoadDisplay(lCopy.Id);
        }

        private void Remove_Click(object sender, RoutedEventArgs e)
        {
            if (_displayId <= 0)
            {
                return;
            }
            // The button is enabled by the admin chord.
            if (!MessageDialog.Ask(this, T.Or("msgAskDelRecords", "Wil je de geselecteerde records verwijderen?")))
            {
                return;
            }
            try
            {
                ClientDisplay lDisplay = _user.ClientDisplays.FindById(_displayId);
                if (lDisplay == null)
                {
                    return;
                }
                // Delete can refuse, for example for the default point; the form then stays as it
                // is.
                if (!lDisplay.Delete())
                {
                    MessageDialog.Warn(this, "Cannot delete the default ClientDisplay.");
                    return;
                }
            }
            catch (Exception lEx)
            {
                DebugLog.Warn("check-in punt verwijderen: " + lEx, "ClientDisplay");
                MessageDialog.Warn(this, lEx.Message);
                return;
            }
            Saved = true;
            // Reloaded after the delete, so the removed point leaves the list.
            _user.ClientDisplays = null;
            int lNext = _user.ClientDisplays.OfType<ClientDisplay>().Select(p => p.Id).FirstOrDefault();
            // Cleared before rebuilding, because the removed id no longer names a point. With no
            // points left, later saves and copies skip the record.
            _displayId = 0;
            FillDisplays(lNext);
            if (lNext > 0)
            {
                LoadDisplay(lNext);
            }
            Changed = false;
        }

        /// <summary>The access gate rules of the chosen point.</summary>
        private void AccessGates_Click(object sender, RoutedEventArgs e)
        {
            // Opens the access-hours window for the open point id, which is 0 when no point is
            // open.
            new ClubAccessHoursWindow(this, _user, _displayId, true).ShowDialog();
        }

        private void History_Click(object sender, RoutedEventArgs e)
        {
            if (_displayId > 0)
            {
                // History of the stored point under the "CLIENTDISPLAY" entity, with the name
                // field as the title.
                HistoryWindow.Entity(this, _user, "CLIENTDISPLAY", _displayId, txtName1.Text);
            }
        }

        /// <summary>Marks this point as the point of this PC.</summary>
        private void SaveId_Click(object sender, RoutedEventArgs e)
        {
            if (_displayId <= 0 || Cs == null)
            {
                return;
            }
            // Pins the point for this PC at once, without a save; LoadScreen opens this point
            // first next time.
            Cs.TorveNoDisplayId = _displayId;
            Saved = true;
            // Rebuilds the list to move the this-PC mark.
            FillDisplays(_displayId);
        }

        /// <summary>Opens the link in the default browser.</summary>
        private void LinkTablet_Click(object sender, RoutedEventArgs e)
        {
            string lLink = _link;
            if (string.IsNullOrWhiteSpace(lLink))
            {
                return;
            }
            try
            {
                // Shell execute opens the full link, password included, in the default browser.
                System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo(lLink) { UseShellExecute = true });
            }
            catch (Exception lEx)
            {
                MessageDialog.Warn(this, lEx.Message);
            }
        }

        /// <summary>Opens the panels of this kiosk point.</summary>
        private void Panels_Click(object sender, RoutedEventArgs e)
        {
            if (_displayId <= 0)
            {
                return;
            }
            // Panels and help items need a stored point, that is an id above 0.
            ClientDisplayContentWindow.ShowPanels(this, _user, _displayId, DisplayName());
        }

        private void HelpItems_Click(object sender, RoutedEventArgs e)
        {
            if (_displayId <= 0)
            {
                return;
            }
            ClientDisplayContentWindow.ShowHelpItems(this, _user, _displayId, DisplayName());
        }

        /// <summary>Point name for the content window; empty when it cannot be read.</summary>
        private string DisplayName()
        {
            try
            {
                // Takes the stored name, not the name field, so an unsaved rename does not show in
                // the content window.
                return _user.ClientDisplays.FindById(_displayId)?.Description ?? string.Empty;
            }
            catch
            {
                // Heading only.
                return string.Empty;
            }
        }

        // --------------------------------------------------------- Font and background ---
        private void Font_Click(object sender, RoutedEventArgs e)
        {
            if (!SettingsFont.Pick(this, _fontText, SettingsFont.ToColor(_foreColor),
                                   out string lFont, out System.Drawing.Color lColor))
            {
                // A cancelled dialog changes nothing.
                return;
            }
            _fontText = lFont;
            // Color.Name gives a colour name for known colours and an ARGB hex string for others.
            _foreColor = lColor.Name;
            ShowFont();
            Changed = true;
        }

        /// <summary>Picks a new background file.</summary>
        private void Background_Click(object sender, RoutedEventArgs e)
        {
            PickBackground();
        }

        /// <summary>With a background the crop opens; without one the file dialog.</summary>
        private void BackgroundPicture_Click(object sender, MouseButtonEventArgs e)
        {
            // Clicking the picture crops an existing background, or asks for a file when there is
            // none.
            if (_background != null)
            {
                AdjustBackground();
                return;
            }
            PickBackground();
        }

        private void AdjustBackground_Click(object sender, RoutedEventArgs e)
        {
            AdjustBackground();
        }

        /// <summary>Crops the current background; a cancelled crop keeps it unchanged.</summary>
        private void AdjustBackground()
        {
            // The crop gets the current background; null means cancelled.
            Image lResult = RecordPhotoWindow.CropImage(this, _background, null);
            if (lResult == null)
            {
                return;
            }
            _background = lResult;
            ShowBackground();
            Changed = true;
        }

        private void PickBackground()
        {
            // Filter covering the formats LoadImage can read, through GDI+ or its WPF fallback.
            Microsoft.Win32.OpenFileDialog lDialog = new Microsoft.Win32.OpenFileDialog
            {
                Filter = "Image Files|*.jpg;*.jpeg;*.png;*.gif;*.tif;*.bmp;*.webp;*.heic;*.heif;*.avif",
                FilterIndex = 1
            };
            if (lDialog.ShowDialog(this) != true)
            {
                return;
            }
            // The picked file goes through the crop first; null means cancelled. The returned path
            // is what gets loaded.
            string lFile = RecordPhotoWindow.CropFile(this, lDialog.FileName, null);
            if (lFile == null)
            {
                return;
            }
            Mouse.OverrideCursor = Cursors.Wait;
            try
            {
                // A file that cannot be read keeps the old background and shows the error.
                _background = LoadImage(lFile);
            }
            catch (Exception lEx)
            {
                Mouse.OverrideCursor = null;
                MessageDialog.Warn(this, lEx.Message);
                return;
            }
            finally
            {
                Mouse.OverrideCursor = null;
            }
            // The file name is shown because this background has just been picked from disk.
            ShowBackground(lFile);
            Changed = true;
        }

        private void RemoveBackground_Click(object sender, RoutedEventArgs e)
        {
            if (_background == null)
            {
                return;
            }
            // Removed only in the form; SaveCurrent writes null to the record.
            _background = null;
            ShowBackground();
            Changed = true;
        }

        /// <summary>
        /// Reads an image file; formats GDI+ cannot decode, such as WEBP, HEIC or AVIF, go through the WPF decoders.
        /// Errors reach the caller.
        /// </summary>
        private static Image LoadImage(string aFile)
        {
            // Read into memory once: the file is not held open, and both decode attempts use the
            // same bytes.
            byte[] lBytes = File.ReadAllBytes(aFile);
            try
            {
                // GDI+ needs its source stream for as long as the image lives, so a new Bitmap
                // copy is returned and the stream can be closed.
                using (MemoryStream lStream = new MemoryStream(lBytes))
                using (Image lFile = Image.FromStream(lStream))
                {
                    return new Bitmap(lFile);
                }
            }
            catch (Exception ex) when (ex is ArgumentException || ex is OutOfMemoryException || ex is System.Runtime.InteropServices.ExternalException)
            {
                using (MemoryStream lStream = new MemoryStream(lBytes))
                {
                    // WPF decodes with the codecs installed on the system. OnLoad reads everything
                    // before the stream closes, and only the first frame is used.
                    System.Windows.Media.Imaging.BitmapFrame lFrame = System.Windows.Media.Imaging.BitmapFrame.Create(lStream, System.Windows.Media.Imaging.BitmapCreateOptions.None, System.Windows.Media.Imaging.BitmapCacheOption.OnLoad);
                    // Re-encoded as PNG, which GDI+ can read, so the result has the same Image
                    // type as the first path.
                    System.Windows.Media.Imaging.PngBitmapEncoder lEncoder = new System.Windows.Media.Imaging.PngBitmapEncoder();
                    lEncoder.Frames.Add(lFrame);
                    using (MemoryStream lPng = new MemoryStream())
                    {
                        lEncoder.Save(lPng);
                        // Rewound so Image.FromStream reads from the start.
                        lPng.Position = 0;
                        using (Image lFile = Image.FromStream(lPng))
                        {
                            return new Bitmap(lFile);
                        }
                    }
                }
            }
        }

        /// <summary>Preview from this form: PNG in memory, nothing written to disk.</summary>
        private static System.Windows.Media.ImageSource ToSource(Image aImage)
        {
            if (aImage == null)
            {
                return null;
            }
            try
            {
                using (MemoryStream lStream = new MemoryStream())
                {
                    // A copy is saved as PNG, leaving aImage untouched.
                    using (Bitmap lCopy = new Bitmap(aImage))
                    {
                        lCopy.Save(lStream, ImageFormat.Png);
                    }
                    // Rewound so BitmapImage reads the PNG from the start.
                    lStream.Position = 0;
                    System.Windows.Media.Imaging.BitmapImage lSource = new System.Windows.Media.Imaging.BitmapImage();
                    lSource.BeginInit();
                    // OnLoad decodes during EndInit, so the stream can be disposed when the using
                    // block ends.
                    lSource.CacheOption = System.Windows.Media.Imaging.BitmapCacheOption.OnLoad;
                    lSource.StreamSource = lStream;
                    lSource.EndInit();
                    // Frozen, so the image cannot change and can be used from other threads.
                    lSource.Freeze();
                    return lSource;
                }
            }
            catch (Exception lEx)
            {
                // On failure the picture stays empty, while the buttons and size text still follow
                // _background.
                DebugLog.Warn("achtergrond: " + lEx.Message, "ClientDisplay");
                return null;
            }
        }

        /// <summary>Point row for the list: name, id, type icon and the mark for this PC.</summary>
        private sealed class PointRow
        {
            /// <param name="d">Point.</param>
            /// <param name="aThisPc">The point of this PC.</param>
            public PointRow(ClientDisplay d, bool aThisPc)
            {
                Id = d.Id;
                Name = d.Description ?? string.Empty;
                IdText = "id " + d.Id;
                // Only the row for the PC's pinned point shows the mark.
                ThisPcVisibility = aThisPc ? Visibility.Visible : Visibility.Collapsed;
                // Icon per type; Undefined and any other value get the default icon.
                switch (d.AppType)
                {
                    case ClientDisplayAppType.Kiosk: Icon = MahApps.Metro.IconPacks.PackIconLucideKind.LaptopMinimalCheck; break;
                    case ClientDisplayAppType.ClubCheckInApp: Icon = MahApps.Metro.IconPacks.PackIconLucideKind.ConciergeBell; break;
                    case ClientDisplayAppType.Mirorel: Icon = MahApps.Metro.IconPacks.PackIconLucideKind.Fuel; break;
                    case ClientDisplayAppType.TorveNo: Icon = MahApps.Metro.IconPacks.PackIconLucideKind.Tablet; break;
                    default: Icon = MahApps.Metro.IconPacks.PackIconLucideKind.CheckCheck; break;
                }
            }

            public int Id { get; }
            public string Name { get; }
            public string IdText { get; }
            public MahApps.Metro.IconPacks.PackIconLucideKind Icon { get; }
            public Visibility ThisPcVisibility { get; }
        }

        /// <summary>One combo box entry: the value plus the text shown.</summary>
        private sealed class PickItem
        {
            /// <summary>
            /// A null text becomes empty, so ToString never returns null.
            /// </summary>
            public PickItem(int aId, string aText)
            {
                Id = aId;
                Text = aText ?? string.Empty;
            }

            public int Id { get; }
            public string Text { get; }
            /// <summary>
            /// Combo boxes show this text when no template is set.
            /// </summary>
            public override string ToString()
            {
                return Text;
            }
        }
    }
}
