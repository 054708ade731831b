/*
 * Loads the member settings of the current club into one window and writes them back. The
 * constructor builds the sound rows and gate lists, then LoadScreen reads every value through
 * Param into the controls. While it does, _loading keeps the change handlers quiet, so the
 * dependent enabled states are set once afterwards. Extra member fields are rows built in code,
 * kept in _fields in Id order and written back by SaveFields. Save stores club parameters and,
 * through Cs, values that belong to this pc only. The window closes only when Save succeeds.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;
using System.Windows.Threading;
using MahApps.Metro.IconPacks;
using Drabezo.TorveNo.BusinessLayer;
using Drabezo.TorveNo.DataLayer;
using Drabezo.TorveNo.Logon;
using TorveNo.Helpers;

namespace TorveNo
{
    /// <summary>
    /// "Ledeninstellingen" as an app window: check-in, member record, extra fields and points, one tab each.
    /// </summary>
    public partial class MemberSettingsWindow : ConfigWindow
    {
        /// <summary>The highest number of extra member fields.</summary>
        private const int MaxFields = 30;

        /// Fixed column widths (-1 the name takes the rest), a column gap between every pair.
        private static readonly double[] FieldColumns = { 52, 66, -1, 150, 96, 110, 80, 80 };
        /// <summary>
        /// Width of the empty grid column placed between each pair of field columns; the sound rows
        /// reuse it as the right margin of the path text.
        /// </summary>
        private const double FieldGap = 10;

        /// <summary>One "Extra velden" line: which values belong with which control.</summary>
        private sealed class FieldRow
        {
            /// <summary>
            /// Number of the stored line: the parameters member_fields_{Id}_text, _dddw, _mand,
            /// _active and _width all use it, so rows are numbered 1 to n with no gaps.
            /// </summary>
            public int Id;
            public Border Row;
            public CheckBox Use, Mandatory, ReadOnly;
            public bool Named;                     // whether the description holds text
            public TextBox Text, Width;
            public ComboBox Type;
            public Button Values;
            /// <summary>
            /// Dash shown in the values cell instead of the Values button for types without a value
            /// list; SetFieldButtons shows exactly one of the two.
            /// </summary>
            public TextBlock NoValues;
        }

        /// <summary>One choice in the reception scanner list.</summary>
        private sealed class ReceptionScannerOption
        {
            /// <summary>
            /// Code is the value written to the client settings; Label only shows in the combo
            /// through DisplayMemberPath.
            /// </summary>
            public string Code { get; set; }
            public string Label { get; set; }
        }

        /// <summary>
        /// Rows of the extra-field table in Id order. LoadFields fills Ids 1..n without gaps, so
        /// AddField_Click can use Count + 1 as the next Id and SaveFields writes each row under its
        /// own Id.
        /// </summary>
        private readonly List<FieldRow> _fields = new List<FieldRow>();

        /// <summary>
        /// User whose parameters, club and currency the whole window reads and writes; LoadScreen
        /// and Save use it directly, so it must not be null.
        /// </summary>
        private readonly ConnectedUser _user;
        /// <summary>
        /// True while LoadScreen fills the controls, so handlers that check it skip their work;
        /// LoadScreen then runs SetCheckboxes and SetMandatoryWarnings once itself after clearing
        /// it.
        /// </summary>
        private bool _loading;

        /// <summary>True when the settings were saved.</summary>
        public bool Saved { get; private set; }

        /// <summary>
        /// Current club of the user; its Id keys every parameter read and write, and Save and parts
        /// of LoadScreen need it to be non-null.
        /// </summary>
        private Club Club => _user?.CurrentClub;

        /// <summary>
        /// Settings of this pc from the running App; null when the application object is not an
        /// App, and then every pc-level value is neither loaded nor saved.
        /// </summary>
        private static ClientSettings Cs => (Application.Current as App)?.ClientSettings;

        /// <summary>
        /// Reads one club parameter with club id 0 when there is no club; a missing user, club or
        /// value gives an empty string, so callers compare with "1" or "0" without null checks.
        /// </summary>
        private string Param(string aName) => _user?.GetParameterValue(aName, Club?.Id ?? 0) ?? string.Empty;

        public MemberSettingsWindow(Window aOwner, ConnectedUser aUser, bool aShowAdditionalFields = false)
        {
            InitializeComponent();
            Owner = aOwner;
            _user = aUser;
            // The sound rows must exist before LoadScreen, which loops over the keys of
            // _soundNames to fill them.
            BuildSoundRows();
            lblThisPc.Text = T.Or("lblOnlyThisPcShort", "Enkel deze pc") + " · " + Environment.MachineName;
            // Gate numbers 0 to 16 are offered; a stored number outside this range is added later
            // by SetComboText.
            for (int lValue = 0; lValue <= 16; lValue++)
            {
                cmbCheckInGate.Items.Add(lValue.ToString());
                cmbCheckOutGate.Items.Add(lValue.ToString());
            }

            // Wait cursor for the load; finally restores it even when loading throws.
            Mouse.OverrideCursor = Cursors.Wait;
            try
            {
                LoadScreen();
            }
            catch (Exception ex)
            {
                // A failed load is logged and shown, but the window still opens with whatever
                // controls were already filled.
                DebugLog.Warn("leden-instellingen laden: " + ex, "MemberSettings");
                MessageDialog.Warn(aOwner, ex.Message);
            }
            finally
            {
                Mouse.OverrideCursor = null;
            }

            // The extra-fields request ticks the tabRecord tab, whose Checked handler Tab_Checked
            // then shows the page named in its Tag.
            if (aShowAdditionalFields)
                tabRecord.IsChecked = true;
            // Escape handling runs in the preview phase, so it sees the key before the focused
            // control does.
            PreviewKeyDown += Window_PreviewKeyDown;
            // The base window's SaveRequested takes the same path as the save button, so the
            // window closes only if Save succeeds.
            SaveRequested += () => SaveAndClose_Click(this, null);
        }

        public override void OnApplyTemplate()
        {
            // Template parts are looked up by name and skipped when the template lacks them;
            // horizontal scrolling is turned off and the body border takes the CardGridHeader
            // brush as a dynamic resource.
            base.OnApplyTemplate();
            if (GetTemplateChild("scroll") is System.Windows.Controls.ScrollViewer lScroll)
                lScroll.HorizontalScrollBarVisibility = System.Windows.Controls.ScrollBarVisibility.Disabled;
            if (GetTemplateChild("body") is Border lBody)
                lBody.SetResourceReference(Border.BackgroundProperty, "CardGridHeader");
        }

        private void Cancel_Click(object sender, RoutedEventArgs e) => Close();

        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key != Key.Escape)
                return;
            // Escape closes the window without saving, except while a combo box around the focused
            // element has its drop-down open, so that Escape only closes the list.
            if (Keyboard.FocusedElement is DependencyObject lFocus && FindAncestor<ComboBox>(lFocus) is ComboBox lCombo && lCombo.IsDropDownOpen)
                return;
            // Marking the key handled keeps the focused control from also acting on this Escape.
            e.Handled = true;
            Close();
        }

        /// <summary>
        /// Walks up from aStart and returns the nearest element of type TAncestor, or null at the
        /// top of the tree.
        /// </summary>
        private static TAncestor FindAncestor<TAncestor>(DependencyObject aStart) where TAncestor : DependencyObject
        {
            // VisualTreeHelper.GetParent only accepts Visual and Visual3D objects, so other
            // elements, such as text content, move to their logical parent instead.
            for (DependencyObject lCurrent = aStart; lCurrent != null;
                 lCurrent = lCurrent is Visual || lCurrent is System.Windows.Media.Media3D.Visual3D
                     ? VisualTreeHelper.GetParent(lCurrent) : LogicalTreeHelper.GetParent(lCurrent))
            {
                if (lCurrent is TAncestor lHit)
                    return lHit;
            }

            return null;
        }

        private void Tab_Checked(object sender, RoutedEventArgs e)
        {
            // Checked can fire while InitializeComponent sets a tab's initial IsChecked, before
            // the window is initialized, so such calls are ignored.
            if (!IsInitialized || sender is not RadioButton lTab)
                return;
            // Each page is shown when its Name equals the Tag string of the checked tab and
            // collapsed otherwise; a tab whose Tag names no page hides all four.
            foreach (FrameworkElement lPage in new FrameworkElement[] { pageCheckIn, pageRecord, pageFields, pagePoints })
            {
                if (lPage != null)
                    lPage.Visibility = lPage.Name == (string)lTab.Tag ? Visibility.Visible : Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Blocks any typed text that holds a non-digit, e.g. "-" or ",", so the box takes whole
        /// numbers only; it is also wired to each extra-field width box.
        /// </summary>
        private void Digits_PreviewTextInput(object sender, TextCompositionEventArgs e) => e.Handled = !e.Text.All(char.IsDigit);

        // digits and a decimal separator
        private void Amount_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            // Both "," and "." pass whatever the culture; turning them into a number is left to
            // the code that reads the amount.
            e.Handled = !e.Text.All(c => char.IsDigit(c) || c == ',' || c == '.');
        }

        // =====              Screen                  =====

        private void LoadScreen()
        {
            // _loading is set before any control changes so handlers that check it stay quiet;
            // finally clears it even if loading throws.
            _loading = true;
            try
            {
                string lCurrency = _user.Currency ?? string.Empty;
                string lValueParam = T.Get("lblvalue1euro", lCurrency);
                // When the lookup gives back the key string itself, the row title is built from
                // the currency instead, e.g. "Waarde voor EUR" for currency EUR.
                rowPointsValue.Title = lValueParam == "lblvalue1euro" ? string.Format("Waarde voor {0}", lCurrency) : lValueParam;
                _user.Parameters.Refresh();
                if (Cs != null)
                    chkCheckInopenstartup.IsChecked = Cs.ShowCheckinOnStartup;
                // Each sound row is filled from the parameter named by its key; an empty value
                // shows as no sound.
                foreach (string lSoundParameter in _soundNames.Keys.ToList())
                    SetSound(lSoundParameter, Param(lSoundParameter));
                chkFitTest.IsChecked = Param("enable_member_tests") == "1";
                // Credit, points and open table items are read from the Club object, while Save
                // writes them as the parameters enable_member_credit, enable_member_points and
                // enable_member_table_items.
                lblcredit2.IsChecked = Club.EnableMemberCredit;
                lblPointsSystem.IsChecked = Club.EnableMemberPoints;
                lblinvoices.IsChecked = Param("enable_member_invoices") == "1";
                // Suspensions are on unless the stored value is exactly "0", so a missing
                // parameter counts as on.
                TABFREEZINGS.IsChecked = Param("enable_member_suspends") != "0";
                LBLCOMMUNICATION2.IsChecked = Param("enable_member_communication") == "1";
                NodeSales.IsChecked = Param("enable_member_sales") == "1";
                lblOpenArticles.IsChecked = Club.EnableMemberTableItems;
                chkMemberBills.IsChecked = Param("enable_member_bills") == "1";
                // The no-entrance switch has no parameter of its own: it is on whenever a gate
                // amount is stored, and Save stores an empty amount to switch it off.
                lblNoEntrance1.IsChecked = !string.IsNullOrWhiteSpace(Param("checkin_negative_with_remainder_amount_gate"));
                lblRed1.IsChecked = Param("checkin_negative_with_remainder") == "1";
                lblask2ndCheckin.IsChecked = Param("checkin_ask_2nd_time") == "1";
                lblPaymethodMandatory.IsChecked = Param("member_mandatory_pay_type") == "1";
                // two independent decisions, three options: nothing, warn, block
                if (Param("checkin_negative_without_cost") != "1")
                    segCostNone.IsChecked = true;
                else if (Param("checkin_open_gate_without_cost") == "1")
                    segCostWarn.IsChecked = true;
                else
                    segCostBlock.IsChecked = true;
                // checkout_enabled holds 0 for off or the 1-based choice of cmbCheckout, and a
                // value that does not parse leaves 0, so off. E.g. stored "2" ticks check-out and
                // selects index 1; "9" with fewer items falls back to index 0.
                double.TryParse(Param("checkout_enabled"), System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.CurrentCulture, out double lCheckOutTime);
                chkCheckout.IsChecked = lCheckOutTime > 0;
                if (lCheckOutTime > 0)
                {
                    int lIndex = (int)Math.Round(lCheckOutTime - 1);
                    cmbCheckout.SelectedIndex = lIndex >= 0 && lIndex < cmbCheckout.Items.Count ? lIndex : 0;
                }
                lblshowremaindermember.IsChecked = Param("checkin_negative_with_remainder_show_details") == "1";
                // Grace days stay between 0 and 100 and the refresh between 0 and 100000; Clamp
                // turns unparsable text into 0, and Save clamps the same way.
                numGraceDays.Text = Clamp(Param("checkin_grace_period_days"), 0, 100).ToString();
                numAutoRefresh.Text = Clamp(Param("checkin_club_refresh"), 0, 100000).ToString();
                chkAutoFocus.IsChecked = Param("checkin_auto_focus") == "1";
                string lVisitValid = Param("visit_valid_all_day");
                // Only "0" unticks the box; an empty value counts as ticked.
                chkVisitValidAllDay.IsChecked = lVisitValid != "0";
                // Values 2 and 3 lock the row because the box cannot express them; Save leaves
                // them stored unchanged.
                if (lVisitValid == "2" || lVisitValid == "3")
                {
                    rowVisitValidAllDay.IsEnabled = false;
                    rowVisitValidAllDay.Help = T.Or("lblVisitValidWholeDayLocked", "Niet beschikbaar: ingesteld op één beurt per dag over alle check-inplaatsen.");
                }
                // Amounts are bounded to 0..10000 for display; an unparsable or missing parameter
                // shows as 0.
                NumAmountRemainder.Text = ShowAmount(ClubUtilities.ParameterToDecimal(Param("checkin_negative_with_remainder_amount")) ?? 0);
                decimal? lAmountGate = ClubUtilities.ParameterToDecimal(Param("checkin_negative_with_remainder_amount_gate"));
                NumAmountRemainderGate.Text = ShowAmount(lAmountGate ?? 0);
                if (Cs != null)
                {
                    // Gate numbers live on this pc in the client settings; SetComboText adds a
                    // stored number missing from 0..16 so it stays selected.
                    SetComboText(cmbCheckInGate, Cs.GateCheckIn.ToString());
                    SetComboText(cmbCheckOutGate, Cs.GateCheckOut.ToString());
                }
                LoadReceptionScanners(Cs?.ReceptionScanner ?? string.Empty);
                // Mandatory member fields are one string with one character per field;
                // LoadMandatoryFields splits it.
                LoadMandatoryFields(Param("member_mandatory_fields"));
                // The check-in and both reservation values are shown as stored; the item,
                // subscription and value amounts pass through ShowPoints to appear in the current
                // culture.
                txtPointsCheckin.Text = Param("member_points_checkin");
                txtPointsPositem.Text = ShowPoints(Param("member_points_pos_item_1"));
                txtPointsReservation.Text = Param("member_points_reservation");
                txtPointsReservationNotPresent.Text = Param("member_points_reservation_not_present");
                txtPointsSub.Text = ShowPoints(Param("member_points_sub_pay_1"));
                txtpointsvalue.Text = ShowPoints(Param("member_points_credit_value_1"));
                txtpointsforreservation.Text = Param("member_points_reservation_mandatory");
                ChkMax1Perday.IsChecked = Param("member_points_checkin_max_1_per_day") == "1";
                lblpointscreditdouble.IsChecked = Param("member_points_double_credit") == "1";
                // LoadFields runs inside the _loading block; its rows take their values before
                // their own handlers are attached.
                LoadFields();
            }
            finally
            {
                _loading = false;
            }
            // With _loading cleared, the dependent enabled states are set once for the loaded
            // values.
            SetCheckboxes();
            SetMandatoryWarnings();
            // The points tab is visible only when the points system is switched on;
            // PointsSystem_Changed keeps it in step afterwards.
            tabPoints.Visibility = lblPointsSystem.IsChecked.GetValueOrDefault() ? Visibility.Visible : Visibility.Collapsed;
        }

        /// <summary>
        /// Which reader does the check-in on THIS pc: the configured com ports, the open USB and
        /// contactless readers, the chip card readers and the fingerprint reader.
        /// </summary>
        private void LoadReceptionScanners(string aCurrent)
        {
            List<ReceptionScannerOption> lOptions = new List<ReceptionScannerOption>();
            // Adds an option unless one with the same code, compared case-insensitively, is
            // already listed; the first label for a code is kept.
            void Add(string aCode, string aLabel)
            {
                if (!lOptions.Any(o => string.Equals(o.Code, aCode, StringComparison.OrdinalIgnoreCase)))
                    lOptions.Add(new ReceptionScannerOption { Code = aCode, Label = aLabel });
            }
            // Adds a configured com port with its trimmed name as code and skips a blank one; the
            // label names its role followed by the port in brackets, e.g. "(COM3)".
            void Port(string aPort, string aKey, string aRole)
            {
                if (!string.IsNullOrWhiteSpace(aPort))
                    Add(aPort.Trim(), T.Or(aKey, aRole) + " (" + aPort.Trim() + ")");
            }

            // The empty code always comes first and means no reader is chosen; a null or empty
            // stored value matches it below.
            Add(string.Empty, T.Or("lblRecScanNone", "Geen (elke lezer checkt in)"));
            // Any failure while probing readers is logged, and the options found so far are still
            // offered.
            try
            {
                ClientSettings lSettings = Cs;
                if (lSettings != null)
                {
                    Port(lSettings.ComPort, "lblRecScanCheckIn", "Check-in-lezer");
                    Port(lSettings.Comport2ndCheckin, "lblRecScanCheckIn2", "2e check-in-lezer");
                    Port(lSettings.Comport3thCheckin, "lblRecScanCheckIn3", "3e check-in-lezer");
                    Port(lSettings.ComPortCheckOut, "lblRecScanCheckOut", "Check-out-lezer");
                    Port(lSettings.ComPort2ndCheckOut, "lblRecScanCheckOut2", "2e check-out-lezer");
                }
                CardReaders lReaders = CardReaders.Instance;
                // The reader number is added to the ACR120 label only when both USB readers are
                // open, so a single reader shows without a number.
                bool lTwoReaders = lReaders.Acr120UsbOpen(1) && lReaders.Acr120UsbOpen(2);
                for (int lReader = 1; lReader <= 2; lReader++)
                {
                    if (lReaders.Acr120UsbOpen(lReader))
                        Add("USB" + lReader, T.Or("lblRecScanAcr120", "RFID-lezer ACR120 USB") + (lTwoReaders ? " " + lReader : string.Empty));
                }

                IReadOnlyList<string> lSmartCards = lReaders.SmartCardReaderNames;
                // A contactless option is added for each of the models 122, 125 and 128 that
                // occurs anywhere in a smart card reader name, with code ACR followed by the
                // model.
                foreach (string lModel in new[] { "122", "125", "128" })
                {
                    if (lSmartCards.Any(n => n.Contains(lModel)))
                        Add("ACR" + lModel, T.Or("lblRecScanContactless", "Contactloze lezer") + " ACR" + lModel);
                }

                // Chip card readers are listed under their own names only when
                // ChipSmartcardCheckin is 2; a name already used as a code is not added twice.
                if ((lSettings?.ChipSmartcardCheckin ?? 0) == 2)
                    foreach (string lName in lSmartCards)
                        Add(lName, T.Or("lblRecScanChip", "Chipkaartlezer") + ": " + lName);
                if (FingerPrintReader.Enabled)
                    Add("SECU", T.Or("lblRecScanFinger", "Vingerafdruklezer"));
            }
            catch (Exception ex)
            {
                DebugLog.Warn("receptiescanner: " + ex.Message, "MemberSettings");
            }

            // Looks up the stored code case-insensitively; a null stored value is matched as empty
            // and so finds the first option.
            ReceptionScannerOption lCurrent = lOptions.FirstOrDefault(o => string.Equals(o.Code, aCurrent ?? string.Empty, StringComparison.OrdinalIgnoreCase));
            if (lCurrent == null)
            {
                // a stored reader that is not found here stays selected instead of falling back to none
                lCurrent = new ReceptionScannerOption { Code = aCurrent, Label = aCurrent + " (" + T.Or("lblRecScanNotFound", "niet gevonden op deze pc") + ")" };
                lOptions.Add(lCurrent);
            }
            // The combo shows Label, while the selected object keeps Code for Save.
            cmbReceptionScanner.DisplayMemberPath = nameof(ReceptionScannerOption.Label);
            cmbReceptionScanner.ItemsSource = lOptions;
            cmbReceptionScanner.SelectedItem = lCurrent;
        }

        /// <summary>
        /// Selects aValue in a combo of strings, adding it first when it is missing; a null value
        /// leaves the selection untouched.
        /// </summary>
        private static void SetComboText(ComboBox aCombo, string aValue)
        {
            if (aValue == null)
                return;
            if (!aCombo.Items.OfType<string>().Contains(aValue))
                aCombo.Items.Add(aValue);
            aCombo.SelectedItem = aValue;
        }

        /// <summary>
        /// Parses the trimmed text as an int and bounds it: with 0..100, " 150 " gives 100, "-5"
        /// gives 0 and "abc" gives 0.
        /// </summary>
        private static int Clamp(string aText, int aMin, int aMax)
        {
            if (!int.TryParse((aText ?? string.Empty).Trim(), out int lValue))
                lValue = 0;
            return Math.Max(aMin, Math.Min(aMax, lValue));
        }

        /// <summary>
        /// Bounds the value to 0..10000 and shows at most two decimals in the current culture, e.g.
        /// 12.5 keeps one decimal and 15000 shows as 10000.
        /// </summary>
        private static string ShowAmount(decimal aValue) => Math.Max(0M, Math.Min(10000M, aValue)).ToString("0.##", System.Globalization.CultureInfo.CurrentCulture);

        private void LoadMandatoryFields(string aValue)
        {
            // Position i of the string belongs to one field; positions past the end read as '0',
            // so a short or empty value leaves the remaining boxes unticked.
            string lValue = aValue ?? string.Empty;
            char At(int i) => i < lValue.Length ? lValue[i] : '0';
            // A '1' marks a field mandatory. For first name, name, e-mail, phone and the three
            // address parts, '2' marks mandatory with only a warning, so both boxes are ticked.
            // Member id, birth date, photo and status only know '1'. E.g. "00120000000" makes name
            // mandatory and e-mail warn-only.
            lblmemberid.IsChecked = At(0) == '1';
            lblfirstname.IsChecked = At(1) == '1' || At(1) == '2';
            lblonlywarn3.IsChecked = At(1) == '2';
            lblname.IsChecked = At(2) == '1' || At(2) == '2';
            lblonlywarn2.IsChecked = At(2) == '2';
            lblemail.IsChecked = At(3) == '1' || At(3) == '2';
            lblOnlyWarn8.IsChecked = At(3) == '2';
            LBLTELEPHONE.IsChecked = At(4) == '1' || At(4) == '2';
            lblOnlyWarn7.IsChecked = At(4) == '2';
            LBLDAYOFBIRTH.IsChecked = At(5) == '1';
            lblPhoto.IsChecked = At(6) == '1';
            lblstatus.IsChecked = At(7) == '1';
            mandStreet.IsChecked = At(8) == '1' || At(8) == '2';
            mandStreetWarn.IsChecked = At(8) == '2';
            mandZip.IsChecked = At(9) == '1' || At(9) == '2';
            mandZipWarn.IsChecked = At(9) == '2';
            mandCity.IsChecked = At(10) == '1' || At(10) == '2';
            mandCityWarn.IsChecked = At(10) == '2';
        }

        private void Remainder_Changed(object sender, RoutedEventArgs e)
        {
            // Ignores events from InitializeComponent and from LoadScreen, which applies
            // SetCheckboxes itself afterwards.
            if (!IsInitialized || _loading)
                return;
            SetCheckboxes();
        }

        private void Remainder_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (!IsInitialized || _loading)
                return;
            // Redraws the remainder strip on every edit of either amount box.
            UpdateRemainderBar();
        }

        /// <summary>Every mention depends on the switch above it — a field that cannot change has no place being filled in.</summary>
        private void SetCheckboxes()
        {
            // Everything about amounts depends on lblRed1: with it off, the amounts, the details
            // switch and the no-entrance row are disabled, and the row is dimmed to half opacity.
            bool lCounts = lblRed1.IsChecked.GetValueOrDefault();
            lblshowremaindermember.IsEnabled = lCounts;
            NumAmountRemainder.IsEnabled = lCounts;
            rowNoEntrance1.IsEnabled = lCounts;
            rowNoEntrance1.Opacity = lCounts ? 1 : 0.5;
            // The gate amount is editable only when both lblRed1 and the no-entrance switch are
            // on.
            NumAmountRemainderGate.IsEnabled = lCounts && lblNoEntrance1.IsChecked.GetValueOrDefault();
            // Turning the remainder off also clears the show-details tick, so Save writes 0 for
            // it.
            if (!lCounts)
                lblshowremaindermember.IsChecked = false;
            UpdateRemainderBar();
        }

        /// <summary>
        /// Null when the text is not a number; callers treat that as 0.
        /// </summary>
        private static decimal? ReadAmount(TextBox aValue) => DecimalInput.Parse(aValue.Text);

        /// <summary>
        /// Prefixes the user's currency, or € when none is set, and always shows two decimals with
        /// the current culture's separator, e.g. 50 becomes "€ 50.00" or "€ 50,00".
        /// </summary>
        private string Money(decimal aValue) => (_user?.Currency ?? "€") + " " + aValue.ToString("0.00", System.Globalization.CultureInfo.CurrentCulture);

        /// <summary>
        /// The remainder settings as one strip: allowed, warned and refused.
        /// </summary>
        private void UpdateRemainderBar()
        {
            // lNoEntrance needs both switches; negative or unparsable amounts count as 0.
            bool lCounts = lblRed1.IsChecked.GetValueOrDefault();
            bool lNoEntrance = lCounts && lblNoEntrance1.IsChecked.GetValueOrDefault();
            decimal lWarn = Math.Max(0M, ReadAmount(NumAmountRemainder) ?? 0M);
            decimal lBlock = Math.Max(0M, ReadAmount(NumAmountRemainderGate) ?? 0M);
            string lAllowed = T.Or("lblIn", "binnen");
            if (!lCounts)
            {
                // With the remainder off, the allowed block spans all three columns and the other
                // two are hidden.
                barInText.Text = T.Or("lblAlwaysIn", "Altijd binnen");
                barWarn.Visibility = barBlock.Visibility = Visibility.Collapsed;
                Grid.SetColumnSpan(barIn, 3);
            }
            else
            {
                Grid.SetColumnSpan(barIn, 1);
                barInText.Text = "≤ " + Money(lWarn) + " · " + lAllowed;
                barWarn.Visibility = Visibility.Visible;
                // Warn spans two columns when there is no block part; otherwise each part takes
                // one. E.g. warn 50 and block 100 with currency € give parts that start with "≤ €
                // 50.00", "> € 50.00" and "> € 100.00".
                Grid.SetColumnSpan(barWarn, lNoEntrance ? 1 : 2);
                barWarnText.Text = "> " + Money(lWarn) + " · " + T.Or("lblWarn", "Waarschuwen").ToLower();
                barBlock.Visibility = lNoEntrance ? Visibility.Visible : Visibility.Collapsed;
                // The block part never shows an amount below the warning: block 30 with warn 50
                // shows the 50 amount, and the hint below explains why.
                barBlockText.Text = "> " + Money(Math.Max(lWarn, lBlock)) + " · " + T.Or("lblNoEntrance1", "Geen toegang").ToLower();
            }

            // the tooltip repeats the text for a block too narrow to show it
            barInText.ToolTip = barInText.Text;
            barWarnText.ToolTip = barWarnText.Text;
            barBlockText.ToolTip = barBlockText.Text;

            string lHint = null;
            // A no-entrance tick kept while the remainder is off gets one hint, and a block amount
            // below the warning amount gets another, e.g. block 30 with warn 50; otherwise the
            // hint is hidden.
            if (!lCounts && lblNoEntrance1.IsChecked.GetValueOrDefault())
                lHint = T.Or("lblNoEntranceNeedsWarn", "Geen toegang werkt enkel samen met Waarschuwen.");
            else if (lNoEntrance && lBlock < lWarn)
                lHint = string.Format(T.Or("lblNoEntranceBelowWarn", "Geen toegang geldt pas vanaf het hoogste bedrag ({0})."), Money(lWarn));
            remainderHint.Text = lHint ?? string.Empty;
            remainderHint.Visibility = lHint == null ? Visibility.Collapsed : Visibility.Visible;
        }

        private void Mandatory_Changed(object sender, RoutedEventArgs e)
        {
            // Skipped during initialization and during LoadScreen, which calls
            // SetMandatoryWarnings itself.
            if (!IsInitialized || _loading)
                return;
            SetMandatoryWarnings();
        }

        /// <summary>Every warning option depends on the field above it, and names what it does.</summary>
        private void SetMandatoryWarnings()
        {
            // Pairs each field that can be warn-only with its warning box; the pairs must match
            // LoadMandatoryFields and MandatoryFields.
            foreach ((CheckBox lField, CheckBox lWarn) in new[] {
                (lblname, lblonlywarn2), (lblfirstname, lblonlywarn3),
                (LBLTELEPHONE, lblOnlyWarn7), (lblemail, lblOnlyWarn8),
                (mandStreet, mandStreetWarn), (mandZip, mandZipWarn), (mandCity, mandCityWarn) })
            {
                // A warning box is usable only while its field is mandatory; unticking the field
                // clears the warning, so MandatoryFields then writes 0 rather than 2.
                lWarn.IsEnabled = lField.IsChecked.GetValueOrDefault();
                if (!lWarn.IsEnabled)
                    lWarn.IsChecked = false;
                // The label states the effect of the current tick: only a warning when ticked, a
                // blocked save otherwise.
                lWarn.Content = lWarn.IsChecked.GetValueOrDefault()
                    ? T.Or("lblOnlyWarnLower", "enkel waarschuwen")
                    : T.Or("lblBlocksSaving", "blokkeert opslaan");
            }
        }

        private void PointsSystem_Changed(object sender, RoutedEventArgs e)
        {
            // Not guarded by _loading, so it also runs when LoadScreen sets the switch; LoadScreen
            // sets the tab visibility again at its end.
            if (!IsInitialized)
                return;
            tabPoints.Visibility = lblPointsSystem.IsChecked.GetValueOrDefault() ? Visibility.Visible : Visibility.Collapsed;
        }

        /// <summary>Switching check-out on starts at the first choice.</summary>
        private void Checkout_Changed(object sender, RoutedEventArgs e)
        {
            if (!IsInitialized || _loading)
                return;
            // Only a user tick resets the choice to index 0; unticking keeps the selection, and
            // Save then writes 0.
            if (chkCheckout.IsChecked.GetValueOrDefault())
                cmbCheckout.SelectedIndex = 0;
        }

        private void GateIn_Click(object sender, RoutedEventArgs e) => TestGate(cmbCheckInGate, gateInDone);
        private void GateOut_Click(object sender, RoutedEventArgs e) => TestGate(cmbCheckOutGate, gateOutDone);

        private void TestGate(ComboBox aGate, TextBlock aDone)
        {
            // Takes the selected gate, or the typed text when the combo has no string selected; a
            // typed "x" shows a warning and sends nothing.
            if (!int.TryParse(aGate.SelectedItem as string ?? aGate.Text, out int lGate))
            {
                MessageDialog.Warn(this, T.Or("msgNotNumeric", "Geen geldig getal."));
                return;
            }
            // The gate is opened at once with the shown number, without saving it first.
            TorveNo.Helpers.GateController.OpenGate(lGate);
            aDone.Text = string.Format(T.Or("lblGateCommandSent", "Poort {0} aangestuurd"), lGate);
            // The confirmation text clears after four seconds; the timer stops in its first tick,
            // so it runs only once.
            DispatcherTimer lTimer = new DispatcherTimer { Interval = TimeSpan.FromSeconds(4) };
            lTimer.Tick += (_, _) => { lTimer.Stop(); aDone.Text = string.Empty; };
            lTimer.Start();
        }

        // =====                Geluiden                   =====

        private readonly Dictionary<string, string> _sounds = new Dictionary<string, string>();
        /// <summary>
        /// _sounds keeps the stored value per sound parameter and _soundNames the text block that
        /// shows it; both use the parameter name as key and are filled together in AddSoundRow.
        /// </summary>
        private readonly Dictionary<string, TextBlock> _soundNames = new Dictionary<string, TextBlock>();

        /// <summary>
        /// Builds the six sound rows in display order; the parameter names given here are the keys
        /// Save later reads from _sounds, so both lists must stay in step.
        /// </summary>
        private void BuildSoundRows()
        {
            // the dot's colour marks the event; the full path is on the tooltip
            AddSoundRow("lblValid", "Geldig", "checkin_sound_ok", "CheckInOkText");
            AddSoundRow("lblInvalid", "Ongeldig", "checkin_sound_nok", "CheckInRefusedText");
            AddSoundRow("lblBirthDay", "Verjaardag", "checkin_sound_birthday", "CardPrimary");
            AddSoundRow("ttlMemberFile", "Ledendossier", "checkin_sound_memberfile", "CheckInNeutralText");
            AddSoundRow("lblCredit", "Krediet", "checkin_sound_credit", "CheckInWarnText");
            AddSoundRow("lblRemainder", "Saldo", "checkin_sound_remainder", "CheckInRefusedText");
        }

        /// <summary>
        /// Adds one row with the event name and a coloured dot, the chosen file, and buttons to
        /// choose, play and clear it.
        /// </summary>
        private void AddSoundRow(string aKey, string aFallback, string aParameter, string aDotBrush)
        {
            Border lRow = new Border();
            lRow.SetResourceReference(StyleProperty, "SettingsTableRow");     // the table's own row rules
            if (soundRows.Children.Count == 0)                                // the first line has
                lRow.BorderThickness = new Thickness(0);                      // no separator above it
            Grid lGrid = new Grid();
            // Columns: 150 for the event, the rest for the path, and auto width for the buttons.
            lGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(150) });
            lGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
            lGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            lRow.Child = lGrid;

            StackPanel lEvent = new StackPanel { Orientation = Orientation.Horizontal, VerticalAlignment = VerticalAlignment.Center };
            Ellipse lDot = new Ellipse { Width = 8, Height = 8, Margin = new Thickness(0, 0, 8, 0), VerticalAlignment = VerticalAlignment.Center };
            lDot.SetResourceReference(Shape.FillProperty, aDotBrush);
            lEvent.Children.Add(lDot);
            TextBlock lName = new TextBlock { Text = T.Or(aKey, aFallback) };
            lName.SetResourceReference(StyleProperty, "SettingsCellText");
            lEvent.Children.Add(lName);
            lGrid.Children.Add(lEvent);

            TextBlock lPath = new TextBlock
            {
                FontFamily = new FontFamily("Consolas"), FontSize = 12.5,
                TextTrimming = TextTrimming.CharacterEllipsis, VerticalAlignment = VerticalAlignment.Center,
                Margin = new Thickness(0, 0, FieldGap, 0)
            };
            Grid.SetColumn(lPath, 1);
            lGrid.Children.Add(lPath);
            // Both dictionaries get the key here; the value stays empty until LoadScreen or the
            // user sets it.
            _soundNames[aParameter] = lPath;
            _sounds[aParameter] = string.Empty;

            StackPanel lButtons = new StackPanel { Orientation = Orientation.Horizontal };
            Grid.SetColumn(lButtons, 2);
            Button lChoose = new Button { Content = T.Or("lblChoose", "Kiezen"), Margin = new Thickness(0, 0, 6, 0) };
            lChoose.SetResourceReference(StyleProperty, "ConfigButton");
            // Each handler captures aParameter, so the buttons act on their own row; Play reads
            // _sounds when clicked and so plays the latest choice, even before saving.
            lChoose.Click += (_, _) => BrowseSound(aParameter);
            lButtons.Children.Add(lChoose);
            Button lPlay = IconButton(PackIconLucideKind.Play, T.Or("btnSitePlay", "Afspelen"));
            lPlay.Click += (_, _) => PlaySound(_sounds[aParameter]);
            lButtons.Children.Add(lPlay);
            Button lClear = IconButton(PackIconLucideKind.X, T.Or("lblNoSound", "Geen geluid"));
            lClear.Click += (_, _) => SetSound(aParameter, string.Empty);
            lButtons.Children.Add(lClear);
            lGrid.Children.Add(lButtons);

            soundRows.Children.Add(lRow);
        }

        /// <summary>"Geen geluid" is its own state, not an empty string in a box.</summary>
        private void SetSound(string aParameter, string aFile)
        {
            // The raw value is stored as given, null as empty; only the display is shortened to
            // the file name, with the full path on the tooltip.
            _sounds[aParameter] = aFile ?? string.Empty;
            TextBlock lPath = _soundNames[aParameter];
            bool lNone = string.IsNullOrWhiteSpace(aFile);
            string lShown;
            // If Path.GetFileName rejects the text with an ArgumentException, the raw value is
            // shown instead.
            try
            {
                lShown = lNone ? T.Or("lblNoSoundLower", "geen geluid") : System.IO.Path.GetFileName(aFile.Trim());
            }
            catch (ArgumentException)
            {
                lShown = aFile;
            }
            lPath.Text = lShown;
            lPath.ToolTip = lNone ? null : aFile;
            lPath.FontStyle = lNone ? FontStyles.Italic : FontStyles.Normal;
            // The foreground follows a theme resource and is greyed for no sound.
            lPath.SetResourceReference(TextBlock.ForegroundProperty, lNone ? "CardGridDone" : "CardGridText");
        }

        /// <summary>
        /// Builds a button with a Lucide glyph as content and its text only as tooltip; both are
        /// styled from resources.
        /// </summary>
        private static Button IconButton(PackIconLucideKind aKind, string aToolTip)
        {
            PackIconLucide lIcon = new PackIconLucide { Kind = aKind };
            lIcon.SetResourceReference(StyleProperty, "ConfigGlyph");
            Button lButton = new Button { ToolTip = aToolTip, Content = lIcon };
            lButton.SetResourceReference(StyleProperty, "ConfigIconButton");
            return lButton;
        }

        /// <summary>Lets the user pick a .wav file.</summary>
        private void BrowseSound(string aParameter)
        {
            // Only .wav files are offered; cancelling leaves the current choice.
            Microsoft.Win32.OpenFileDialog lDialog = new Microsoft.Win32.OpenFileDialog { Filter = "WAV Files (*.wav)|*.wav", FilterIndex = 1 };
            if (lDialog.ShowDialog(this).GetValueOrDefault())
                SetSound(aParameter, lDialog.FileName);
        }

        private static void PlaySound(string aFile)
        {
            if (string.IsNullOrWhiteSpace(aFile))
                return;
            try
            {
                // a relative path is resolved against the content folder
                string lPath = aFile.StartsWith(".")
                    ? ClientFolders.ContentRelative(aFile)
                    : aFile;
                // A missing file is only logged; the user sees nothing.
                if (!System.IO.File.Exists(lPath))
                {
                    DebugLog.Warn(lPath + " not found", "MemberSettings");
                    return;
                }
                // Load reads the file synchronously, so errors reach the catch; Play then starts
                // playback without waiting for it to end.
                System.Media.SoundPlayer lPlayer = new System.Media.SoundPlayer(lPath);
                lPlayer.Load();
                lPlayer.Play();
            }
            catch (Exception ex)
            {
                DebugLog.Warn("Error playing " + aFile + ": " + ex.Message, "MemberSettings");
            }
        }

        // =====             Extra velden             =====

        /// <summary>
        /// The table: active, description, type, width, values, then the two rules.
        /// One row per line up to the last one with a name; an unticked row is loaded too.
        /// </summary>
        private void LoadFields()
        {
            // Rebuilds the table from the stored parameters: header first, then the rows.
            fieldRows.Children.Clear();
            _fields.Clear();
            fieldRows.Children.Add(FieldHeader());
            // lLast is the highest Id with a stored name; e.g. names at 2 and 5 give rows 1 to 5,
            // with 1, 3 and 4 empty, so the Ids stay contiguous.
            int lLast = 0;
            for (int lId = 1; lId <= MaxFields; lId++)
            {
                if (Param($"member_fields_{lId}_text").Length > 0)
                    lLast = lId;
            }
            for (int lId = 1; lId <= lLast; lId++)
                AddFieldRow(lId);
            UpdateFieldCount();
        }

        private void UpdateFieldCount()
        {
            // Counts only rows with a non-blank name, e.g. five rows with two names show "2 / 30".
            lblFieldCount.Text = string.Format("{0} / {1}", _fields.Count(f => f.Text.Text.Trim().Length > 0), MaxFields);
            bool lEmpty = _fields.Count == 0;
            // With no rows, the table and add button are hidden and the empty placeholder is shown
            // instead.
            fieldRows.Visibility = btnAddField.Visibility = lEmpty ? Visibility.Collapsed : Visibility.Visible;
            fieldsEmpty.Visibility = lEmpty ? Visibility.Visible : Visibility.Collapsed;
            // The add button is disabled at 30 rows; its tooltip gives the reason and is set to
            // show while the button is disabled.
            btnAddField.IsEnabled = _fields.Count < MaxFields;
            btnAddField.ToolTip = btnAddField.IsEnabled ? null : T.Or("lblMaxExtraFields", "Maximum 30 extra velden");
            ToolTipService.SetShowOnDisabled(btnAddField, true);
        }

        private static Grid FieldGrid()
        {
            // Eight content columns with a FieldGap column between each pair, 15 in all; the name
            // column takes the remaining width, with a minimum of 160.
            Grid lGrid = new Grid();
            for (int i = 0; i < FieldColumns.Length; i++)
            {
                if (i > 0)
                    lGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(FieldGap) });
                lGrid.ColumnDefinitions.Add(FieldColumns[i] < 0
                    ? new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star), MinWidth = 160 }
                    : new ColumnDefinition { Width = new GridLength(FieldColumns[i]) });
            }
            return lGrid;
        }

        /// <summary>Cells take the even columns, the gaps sit between them.</summary>
        private static void Place(Grid aGrid, UIElement aChild, int aColumn)
        {
            // Content column n sits at grid index 2n, e.g. column 3 (type) at index 6.
            Grid.SetColumn(aChild, aColumn * 2);
            aGrid.Children.Add(aChild);
        }

        private Border FieldHeader()
        {
            Border lHeader = new Border();
            lHeader.SetResourceReference(StyleProperty, "SettingsTableHead");
            Grid lGrid = FieldGrid();
            // Column 1 holds the Info tag and has no header text.
            foreach ((int lColumn, string lTitle) in new[] {
                (0, T.Or("lblActive", "Actief")), (2, T.Or("lblDescription", "Benaming")),
                (3, T.Or("lblType", "Soort")), (4, T.Or("lblWidth", "Breedte")),
                (5, T.Or("lblvalues", "Waarden")), (6, T.Or("lblmandatory", "Verplicht")),
                (7, T.Or("lblreadonly", "Alleen lezen")) })
            {
                TextBlock lText = new TextBlock { Text = lTitle };
                lText.SetResourceReference(StyleProperty, "SettingsTableHeadText");
                Place(lGrid, lText, lColumn);
            }
            lHeader.Child = lGrid;
            return lHeader;
        }

        private void AddFieldRow(int aId)
        {
            FieldRow lField = new FieldRow { Id = aId };
            lField.Row = new Border();
            lField.Row.SetResourceReference(StyleProperty, "SettingsTableRow");
            Grid lGrid = FieldGrid();
            lField.Row.Child = lGrid;

            lField.Use = new CheckBox { ToolTip = T.Or("msgMemberFieldActiveTip", "Uit: het veld verdwijnt uit de ledenfiche, de formulieren en de app. Wat leden al ingevuld hebben, blijft bewaard.") };
            lField.Use.SetResourceReference(StyleProperty, "ConfigSwitch");
            // The active switch sits in column 0 and ticks itself when a name is typed into a
            // blank row.
            Place(lGrid, lField.Use, 0);

            // a tag with the number of the stored line
            Border lTag = new Border { Child = new TextBlock { Text = T.Or("lblinfo", "Info") + $" {aId}" } };
            lTag.SetResourceReference(StyleProperty, "ChipGrey");
            Place(lGrid, lTag, 1);

            lField.Text = new TextBox { MaxLength = 255, VerticalAlignment = VerticalAlignment.Center, ToolTip = T.Or("msgMemberFieldEmptyNameTip", "Maak de benaming leeg om het veld te verwijderen.") };
            lField.Text.SetResourceReference(StyleProperty, "ConfigText");
            Place(lGrid, lField.Text, 2);

            // The positions of these six items are the stored type: 0 text, 1 combobox, 2 tick, 3
            // date, 4 list, 5 multiselect; SetFieldButtons relies on the same indices.
            lField.Type = new ComboBox { VerticalAlignment = VerticalAlignment.Center };
            lField.Type.SetResourceReference(StyleProperty, "ConfigCombo");
            lField.Type.Items.Add(T.Or("lblText", "Tekst"));
            lField.Type.Items.Add("Combobox");
            lField.Type.Items.Add(T.Or("lblcheck", "Vinkje"));
            lField.Type.Items.Add(T.Or("lbldate", "Datum"));
            lField.Type.Items.Add(T.Or("lblList", "Lijst"));
            lField.Type.Items.Add("Multiselect");
            Place(lGrid, lField.Type, 3);

            // At most three characters, typed as digits only.
            lField.Width = new TextBox { MaxLength = 3, VerticalAlignment = VerticalAlignment.Center };
            lField.Width.SetResourceReference(StyleProperty, "ConfigNumber");
            ConfigForm.SetSuffix(lField.Width, "px");
            lField.Width.PreviewTextInput += Digits_PreviewTextInput;
            Place(lGrid, lField.Width, 4);

            // combo, list and multiselect get a button that opens their values, the others a dash
            Grid lValues = new Grid { VerticalAlignment = VerticalAlignment.Center };
            lField.Values = new Button { Content = T.Or("lblvalues", "Waarden") + " ›", HorizontalAlignment = HorizontalAlignment.Left };
            lField.Values.SetResourceReference(StyleProperty, "ConfigSetupButton");
            // The values button opens the value window for this row through the captured lField.
            lField.Values.Click += (_, _) => FieldValues_Click(lField);
            lField.NoValues = new TextBlock();
            lField.NoValues.SetResourceReference(StyleProperty, "SettingsDash");
            lValues.Children.Add(lField.Values);
            lValues.Children.Add(lField.NoValues);
            Place(lGrid, lValues, 5);

            lField.Mandatory = new CheckBox { HorizontalAlignment = HorizontalAlignment.Left, ToolTip = T.Or("lblmandatoryfield", "Verplicht veld") };
            lField.Mandatory.SetResourceReference(StyleProperty, "ConfigCheck");
            Place(lGrid, lField.Mandatory, 6);
            lField.ReadOnly = new CheckBox { HorizontalAlignment = HorizontalAlignment.Left, ToolTip = T.Or("lblreadonly", "Alleen lezen") };
            lField.ReadOnly.SetResourceReference(StyleProperty, "ConfigCheck");
            Place(lGrid, lField.ReadOnly, 7);

            // Values are set before any handler is attached, so loading them fires no row events.
            lField.Text.Text = Param($"member_fields_{aId}_text");
            // A row is active only with a name and an active flag other than "0"; an empty flag
            // counts as active.
            lField.Use.IsChecked = lField.Text.Text.Length > 0 && Param($"member_fields_{aId}_active") != "0";
            lField.Width.Text = Param($"member_fields_{aId}_width");
            // dddw in the database means the type combo; its position is the stored value, whatever it stands for
            if (int.TryParse(Param($"member_fields_{aId}_dddw"), out int lType) && lType >= 0)
            {
                // A stored type beyond the list gets filler items up to its index, named from
                // MemberFieldLayout when that number is defined and by number otherwise, so the
                // stored value is kept and saved back; e.g. type 7 adds items 6 and 7.
                while (lField.Type.Items.Count <= lType)
                    lField.Type.Items.Add(Enum.IsDefined(typeof(Drabezo.TorveNo.BusinessLayer.MemberFieldLayout), lField.Type.Items.Count)
                        ? ((Drabezo.TorveNo.BusinessLayer.MemberFieldLayout)lField.Type.Items.Count).ToString()
                        : lField.Type.Items.Count.ToString());
                lField.Type.SelectedIndex = lType;
            }
            // A missing or negative type leaves SelectedIndex at -1. The _mand value holds 1 for
            // mandatory, 2 for read-only and anything else for neither.
            string lMand = Param($"member_fields_{aId}_mand");
            lField.Mandatory.IsChecked = lMand == "1";
            lField.ReadOnly.IsChecked = lMand == "2";
            SetFieldButtons(lField);

            lField.Use.Checked += (_, _) => FieldUse_Changed(lField);
            lField.Use.Unchecked += (_, _) => FieldUse_Changed(lField);
            // Acts only when the row changes between blank and named, compared with the cached
            // Named flag; more text in an already named row changes nothing here.
            lField.Text.TextChanged += (_, _) =>
            {
                bool lNamed = lField.Text.Text.Trim().Length > 0;
                if (lNamed != lField.Named)
                {
                    lField.Named = lNamed;
                    // naming a line is using it — a tick the user forgot would strand the name
                    if (lNamed)
                        lField.Use.IsChecked = true;
                    UpdateFieldCount();
                }
            };
            // Named is set after the handler is attached, so the first edit compares with the
            // loaded state.
            lField.Named = lField.Text.Text.Trim().Length > 0;
            lField.Type.SelectionChanged += (_, _) => SetFieldButtons(lField);
            // mandatory and read-only exclude each other
            lField.Mandatory.Checked += (_, _) => lField.ReadOnly.IsChecked = false;
            lField.ReadOnly.Checked += (_, _) => lField.Mandatory.IsChecked = false;

            // The row is appended to both the list and the table, which keeps _fields in Id order.
            _fields.Add(lField);
            fieldRows.Children.Add(lField.Row);
        }

        private void FieldUse_Changed(FieldRow aField)
        {
            SetFieldButtons(aField);
            UpdateFieldCount();
        }

        /// <summary>Values and width go only where they mean something.</summary>
        private static void SetFieldButtons(FieldRow aField)
        {
            // Width is enabled for text, combobox, list and multiselect, and for no selection
            // (-1). The values button shows for combobox, list and multiselect only, and the dash
            // for the rest.
            bool lActive = aField.Use.IsChecked.GetValueOrDefault();
            int lType = aField.Type.SelectedIndex;
            aField.Width.IsEnabled = lType <= 1 || lType >= 4;              // text, combo, list, multiselect
            bool lHasValues = lType == 4 || lType == 1 || lType == 5;       // list, combo, multiselect
            aField.Values.Visibility = lHasValues ? Visibility.Visible : Visibility.Collapsed;
            aField.NoValues.Visibility = lHasValues ? Visibility.Collapsed : Visibility.Visible;
            // An inactive row stays editable but is dimmed to 0.55 opacity.
            aField.Row.Opacity = lActive ? 1 : 0.55;
        }

        private void AddField_Click(object sender, RoutedEventArgs e)
        {
            // At 30 rows nothing is added; the button is also disabled then.
            if (_fields.Count >= MaxFields)
                return;
            // The next Id is Count + 1 because rows are always 1..n. Type, width and flags come
            // from whatever is stored under that Id, because SaveFields only empties the name of
            // lines no longer shown.
            AddFieldRow(_fields.Count + 1);
            FieldRow lField = _fields[_fields.Count - 1];
            // Ticked even though the name is still empty; UpdateFieldCount counts it only once a
            // name is typed.
            lField.Use.IsChecked = true;
            UpdateFieldCount();
            // Focus is set at Input priority, after higher-priority layout work, so the new text
            // box can take it.
            Dispatcher.BeginInvoke(new Action(() => lField.Text.Focus()), System.Windows.Threading.DispatcherPriority.Input);
        }

        private void FieldValues_Click(FieldRow aField)
        {
            string lName = Param($"member_fields_{aField.Id}_text");
            // The title uses the stored name, not the text being edited, and falls back to Info
            // with the Id; the dialog is modal.
            new MemberInfoFieldValuesWindow(this, _user, aField.Id, lName.Length > 0 ? lName : T.Or("lblinfo", "Info") + $" {aField.Id}").ShowDialog();
        }

        /// <summary>
        /// Every name is emptied first, so a line the screen no longer shows is cleared.
        /// </summary>
        private void SaveFields(Parameters aParameters, int aClubId)
        {
            // All 30 names are cleared first, then each shown row rewrites its own. With rows 1 to
            // 5 shown, a name stored above 5 is removed, and a name the user emptied stays empty,
            // so the next LoadFields stops at the last named row.
            for (int lId = 1; lId <= MaxFields; lId++)
                aParameters.Save($"member_fields_{lId}_text", string.Empty, aClubId);
            foreach (FieldRow lField in _fields)
            {
                aParameters.Save($"member_fields_{lField.Id}_text", lField.Text.Text, aClubId);
                // The type index is stored as is, which is -1 when nothing is selected.
                aParameters.Save($"member_fields_{lField.Id}_dddw", lField.Type.SelectedIndex.ToString(), aClubId);
                // Mandatory wins if both boxes are ticked: 1, else 2 for read-only, else 0.
                aParameters.Save($"member_fields_{lField.Id}_mand", lField.Mandatory.IsChecked.GetValueOrDefault() ? "1" : lField.ReadOnly.IsChecked.GetValueOrDefault() ? "2" : "0", aClubId);
                // Active is 0 only for a named row that is unticked; an unticked blank row still
                // stores 1.
                aParameters.Save($"member_fields_{lField.Id}_active", lField.Use.IsChecked.GetValueOrDefault() || lField.Text.Text.Trim().Length == 0 ? "1" : "0", aClubId);
                // A width that is empty or not numeric is not written, so the stored width stays.
                if (IsNum(lField.Width.Text))
                    aParameters.Save($"member_fields_{lField.Id}_width", lField.Width.Text, aClubId);
            }
        }

        private static bool IsNum(string aText) => DecimalInput.TryParse(aText, out decimal _);

        /// <summary>Point values are stored with the invariant culture.</summary>
        private static string PointsParam(TextBox aValue)
        {
            // A value read as 1.5 is stored as "1.5" whatever the culture; text that does not
            // parse is stored as "0".
            return DecimalInput.TryParse(aValue.Text, out decimal lValue)
                ? lValue.ToString(System.Globalization.CultureInfo.InvariantCulture)
                : "0";
        }

        /// <summary>A stored point value is shown in the current culture.</summary>
        private static string ShowPoints(string aStored)
        {
            // The reverse of PointsParam: a parsed value is shown in the current culture, and text
            // that does not parse is shown unchanged.
            return DecimalInput.TryParse(aStored, out decimal lValue)
                ? lValue.ToString(System.Globalization.CultureInfo.CurrentCulture)
                : aStored;
        }

        /// <summary>
        /// Writes a checkbox as "1" or "0"; an indeterminate box counts as "0".
        /// </summary>
        private static string Check(CheckBox aCheck) => aCheck.IsChecked.GetValueOrDefault() ? "1" : "0";

        private static string Amount(TextBox aAmount)
        {
            // Amounts, unlike points, are stored in the current culture, bounded to 0..10000, with
            // 0 for text that does not parse; e.g. "-3" becomes "0".
            return Math.Max(0M, Math.Min(10000M, DecimalInput.TryParse(aAmount.Text, out decimal lValue) ? lValue : 0M))
                .ToString(System.Globalization.CultureInfo.CurrentCulture);
        }

        // =====                Opslag                  =====

        private void SaveAndClose_Click(object sender, RoutedEventArgs e)
        {
            // The window stays open when Save fails, so the edits stay on screen.
            if (Save())
                Close();
        }

        private bool Save()
        {
            Mouse.OverrideCursor = Cursors.Wait;
            try
            {
                Parameters lParams = _user.Parameters;
                // A null club throws here and ends in the catch below.
                int lClubId = Club.Id;
                // Stores the 1-based check-out choice, e.g. index 1 as "2", with no selection
                // stored as "1", and "0" when check-out is off.
                lParams.Save("checkout_enabled", chkCheckout.IsChecked.GetValueOrDefault() ? (Math.Max(0, cmbCheckout.SelectedIndex) + 1).ToString() : "0", lClubId);
                lParams.Save("checkin_auto_focus", Check(chkAutoFocus), lClubId);
                lParams.Save("checkin_negative_with_remainder_show_details", Check(lblshowremaindermember), lClubId);
                // a stored 2 or 3 is kept: this box only writes 0 or 1
                string lVisitValid = Param("visit_valid_all_day");
                if (lVisitValid != "2" && lVisitValid != "3")
                    lParams.Save("visit_valid_all_day", Check(chkVisitValidAllDay), lClubId);
                lParams.Save("enable_member_tests", Check(chkFitTest), lClubId);
                lParams.Save("enable_member_credit", Check(lblcredit2), lClubId);
                lParams.Save("enable_member_points", Check(lblPointsSystem), lClubId);
                lParams.Save("checkin_ask_2nd_time", Check(lblask2ndCheckin), lClubId);
                lParams.Save("member_mandatory_pay_type", Check(lblPaymethodMandatory), lClubId);
                lParams.Save("checkin_club_refresh", Clamp(numAutoRefresh.Text, 0, 100000).ToString(), lClubId);
                lParams.Save("checkin_grace_period_days", Clamp(numGraceDays.Text, 0, 100).ToString(), lClubId);
                lParams.Save("checkin_sound_ok", _sounds["checkin_sound_ok"], lClubId);
                lParams.Save("checkin_sound_nok", _sounds["checkin_sound_nok"], lClubId);
                lParams.Save("checkin_sound_birthday", _sounds["checkin_sound_birthday"], lClubId);
                lParams.Save("checkin_sound_remainder", _sounds["checkin_sound_remainder"], lClubId);
                lParams.Save("checkin_sound_memberfile", _sounds["checkin_sound_memberfile"], lClubId);
                lParams.Save("checkin_sound_credit", _sounds["checkin_sound_credit"], lClubId);
                lParams.Save("checkin_negative_with_remainder_amount", Amount(NumAmountRemainder), lClubId);
                lParams.Save("enable_member_invoices", Check(lblinvoices), lClubId);
                lParams.Save("enable_member_suspends", Check(TABFREEZINGS), lClubId);
                lParams.Save("enable_member_communication", Check(LBLCOMMUNICATION2), lClubId);
                lParams.Save("enable_member_sales", Check(NodeSales), lClubId);
                lParams.Save("enable_member_table_items", Check(lblOpenArticles), lClubId);
                lParams.Save("enable_member_bills", Check(chkMemberBills), lClubId);
                // An empty gate amount marks the no-entrance switch as off, matching how
                // LoadScreen reads it.
                lParams.Save("checkin_negative_with_remainder_amount_gate", lblNoEntrance1.IsChecked.GetValueOrDefault() ? Amount(NumAmountRemainderGate) : string.Empty, lClubId);
                lParams.Save("member_points_reservation_mandatory", txtpointsforreservation.Text, lClubId);
                if (Cs != null)
                {
                    // Gate numbers go to the client settings of this pc; text that does not parse
                    // becomes gate 0.
                    Cs.GateCheckIn = int.TryParse(cmbCheckInGate.SelectedItem as string ?? cmbCheckInGate.Text, out int lCheckIn) ? lCheckIn : 0;
                    Cs.GateCheckOut = int.TryParse(cmbCheckOutGate.SelectedItem as string ?? cmbCheckOutGate.Text, out int lCheckOut) ? lCheckOut : 0;
                }
                lParams.Save("checkin_negative_with_remainder", Check(lblRed1), lClubId);
                // The open-gate flag is the inverse of the no-entrance switch.
                lParams.Save("checkin_open_gate_with_remainder", lblNoEntrance1.IsChecked.GetValueOrDefault() ? "0" : "1", lClubId);
                // The cost choice is split over two parameters: none stores 0 and leaves the
                // open-gate flag as it was, warn stores 1 and 1, and block stores 1 and 0, the
                // mapping LoadScreen reverses.
                lParams.Save("checkin_negative_without_cost", segCostNone.IsChecked.GetValueOrDefault() ? "0" : "1", lClubId);
                if (segCostWarn.IsChecked.GetValueOrDefault())
                    lParams.Save("checkin_open_gate_without_cost", "1", lClubId);
                else if (segCostBlock.IsChecked.GetValueOrDefault())
                    lParams.Save("checkin_open_gate_without_cost", "0", lClubId);
                // Extra fields are written with the same parameters object and club id.
                SaveFields(lParams, lClubId);
                lParams.Refresh();
                if (Cs != null)
                {
                    // the code of the chosen reader, or empty when any reader checks in
                    Cs.ReceptionScanner = (cmbReceptionScanner.SelectedItem as ReceptionScannerOption)?.Code ?? string.Empty;
                    Cs.ShowCheckinOnStartup = chkCheckInopenstartup.IsChecked.GetValueOrDefault();
                }
                // The mandatory-field string is rebuilt from the ticks in the order
                // LoadMandatoryFields reads it.
                lParams.Save("member_mandatory_fields", MandatoryFields(), lClubId);
                lParams.Save("member_points_checkin", PointsParam(txtPointsCheckin), lClubId);
                lParams.Save("member_points_pos_item_1", PointsParam(txtPointsPositem), lClubId);
                lParams.Save("member_points_reservation", PointsParam(txtPointsReservation), lClubId);
                lParams.Save("member_points_sub_pay_1", PointsParam(txtPointsSub), lClubId);
                lParams.Save("member_points_credit_value_1", PointsParam(txtpointsvalue), lClubId);
                // The no-show points are written only when the box holds a number; otherwise the
                // stored value stays.
                if (IsNum(txtPointsReservationNotPresent.Text))
                    lParams.Save("member_points_reservation_not_present", PointsParam(txtPointsReservationNotPresent), lClubId);
                lParams.Save("member_points_checkin_max_1_per_day", Check(ChkMax1Perday), lClubId);
                lParams.Save("member_points_double_credit", Check(lblpointscreditdouble), lClubId);

                _user.SetInfoFields(null);  // the info fields are read again
                _user.RefreshMyTorveNo("PARAMETER");
                // Saved stays true after the first successful save, even if a later one fails.
                Saved = true;
                return true;
            }
            catch (Exception ex)
            {
                // The cursor is reset before the message so the dialog does not show the wait
                // cursor; finally resets it again on every path.
                Mouse.OverrideCursor = null;
                DebugLog.Warn("leden-instellingen opslaan: " + ex, "MemberSettings");
                MessageDialog.Warn(this, ex.Message);
                return false;
            }
            finally
            {
                Mouse.OverrideCursor = null;
            }
        }

        /// <summary>
        /// Builds eleven characters in the order LoadMandatoryFields reads them: id, first name,
        /// name, e-mail, phone, birth date, photo, status, street, zip, city.
        /// </summary>
        private string MandatoryFields()
        {
            // Warn gives 0 when the field is off, 2 when it is mandatory but only warns, and 1
            // otherwise; e.g. name mandatory and e-mail warn-only give "00120000000".
            string Warn(CheckBox aField, CheckBox aWarn) => aField.IsChecked.GetValueOrDefault() ? (aWarn.IsChecked.GetValueOrDefault() ? "2" : "1") : "0";
            return Check(lblmemberid)
                + Warn(lblfirstname, lblonlywarn3) + Warn(lblname, lblonlywarn2)
                + Warn(lblemail, lblOnlyWarn8) + Warn(LBLTELEPHONE, lblOnlyWarn7)
                + Check(LBLDAYOFBIRTH) + Check(lblPhoto) + Check(lblstatus)
                + Warn(mandStreet, mandStreetWarn) + Warn(mandZip, mandZipWarn) + Warn(mandCity, mandCityWarn);
        }
    }
}
