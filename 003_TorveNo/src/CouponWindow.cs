/*
 * Lists every gift coupon in the connected user's data, lets permitted employees edit, add, delete
 * and link them, and writes all changes back in one save. The constructor loads the coupon table
 * once and wraps each row in a list item kept in _all. ApplyFilter rebuilds the visible list from
 * _all after each search, expiry-filter change, add or remove. Selecting an item calls ShowCoupon,
 * which fills the detail fields while the _loading flag is set. The edit handlers write straight
 * into the selected row and go through Edited, while table events and SetButtons keep the save
 * button and RecordState in step with pending changes.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Drabezo.TorveNo.BusinessLayer;
using static Drabezo.TorveNo.DataLayer.DLPos;

namespace TorveNo
{
    /// <summary>
    /// <b>Cadeaubonnen</b> — elke uitgegeven bon staat hier, geldig of niet. De A4-bon komt van
    /// <c>GetA4Pdf</c>.
    /// </summary>
    internal partial class CouponWindow : ConfigWindow
    {
        // ---------- toestand ----------

        private readonly ConnectedUser _user;
        /// <summary>
        /// Owns the coupon table and makes the single UpdateCoupon call that stores every pending
        /// row change.
        /// </summary>
        private readonly Coupons _coupons;
        /// <summary>
        /// The one table that all list items, the export grid and the change check read from; rows
        /// added or deleted here are what Save sends.
        /// </summary>
        private readonly STCOUPONDataTable _table;
        /// <summary>
        /// Read once from the employee's AllowCouponEdit right; every edit field, and the add,
        /// delete and link actions, are gated on it.
        /// </summary>
        private readonly bool _canEdit;
        /// <summary>
        /// Comes from the enable_bills parameter of the active club; only the value "1" shows the
        /// bill panel and adds the bill column to the export.
        /// </summary>
        private readonly bool _enableBills;

        /// <summary>alle rijen, zichtbaar of niet — de lijst filtert enkel het beeld</summary>
        private readonly List<CouponListItem> _all = new List<CouponListItem>();

        /// <summary>
        /// The item shown in the detail pane, or null when the filtered list is empty; ApplyFilter
        /// tries to keep it selected.
        /// </summary>
        private CouponListItem _current;
        /// <summary>
        /// True while ShowCoupon copies a row into the controls, so the change handlers, through
        /// CanWrite, do not write those values back into the row.
        /// </summary>
        private bool _loading;
        /// <summary>
        /// Set by a successful Save so that the Close it triggers skips the unsaved-changes
        /// question.
        /// </summary>
        private bool _closeWithoutAsking;
        /// <summary>
        /// Maps owner id to club name; filled on the first ClubName call and then kept for the
        /// window's life.
        /// </summary>
        private Dictionary<int, string> _clubNames;
        /// <summary>true na een geslaagde opslag — lezen door de aanroeper</summary>
        public bool Saved { get; private set; }

        /// <summary>
        /// The order matters: the controls must exist (InitializeComponent) before the title,
        /// labels and fields are set, and _all must be filled before ApplyFilter and the export
        /// grid use it. A window without an owner is centred on the screen instead.
        /// </summary>
        public CouponWindow(System.Windows.Window aOwner, ConnectedUser aUser)
        {
            _user = aUser;
            _canEdit = aUser.CurrentEmployee?.AllowCouponEdit ?? false;
            _enableBills = Param("enable_bills") == "1";

            InitializeComponent();
            Owner = aOwner;
            if (aOwner == null)
                WindowStartupLocation = WindowStartupLocation.CenterScreen;

            _coupons = new Coupons(aUser);
            _table = _coupons.GetTable();

            // Title and subtitle are optional; a failing lookup or a blank value leaves the XAML
            // defaults in place.
            try
            {
                var title = _coupons.ScreenTitle(null);
                if (!string.IsNullOrWhiteSpace(title))
                    Title = title;
            }
            catch { }
            try
            {
                var subtitle = _coupons.ScreenSubtitle(null);
                if (!string.IsNullOrWhiteSpace(subtitle))
                {
                    txtSubtitle.Text = subtitle;
                    txtSubtitle.Visibility = Visibility.Visible;
                }
            }
            catch { }

            var cur = Currency();
            curAmount.Text = cur;
            curRest.Text = cur;
            var months = MonthsValid();
            // The help text gets the month count twice: once to pick the singular or plural form,
            // and once as the {0} value.
            txtExpiryHelp.Text = string.Format(
                ClubUtilities.ResolvePlural(T.Or("lblCouponValidityHelp", 
                "Geldig tot {0} maanden na aanmaak (coupon_months_valid)."), months), months);
            pnlBill.Visibility = _enableBills ? Visibility.Visible : Visibility.Collapsed;
            btnAdd.IsEnabled = _canEdit;
            btnBarcode.ToolTip = T.Or("lblBarcodeSequenceHelp", 
                "Drukt het volg nr. af als EAN13-barcode (enkel bij 13 cijfers).");

            // Without the edit right the detail fields are disabled, so a coupon can be read but
            // not changed.
            foreach (Control field in new Control[] { txtAmount, txtRest, dpExpiry, txtMessage, txtNote })
                field.IsEnabled = _canEdit;

            foreach (STCOUPONRow row in _table.Rows)
                _all.Add(NewItem(row));

            BuildExportColumns();

            // Any row change or deletion re-checks the table for pending changes, keeping the save
            // button and RecordState current.
            _table.RowChanged += (s, e) => SetButtons();
            _table.RowDeleted += (s, e) => SetButtons();

            ApplyFilter();
            SetButtons();

            // Requests raised by the base window only act when the matching button is enabled, so
            // they obey the same rights and dirty state as a click.
            SaveRequested += () => { if (btnSave.IsEnabled) Save(); };
            AddRequested += () => { if (btnAdd.IsEnabled) Add(); };
            PreviewKeyDown += (s, e) =>
            {
                // Escape goes through Close, so OnClosing still asks about unsaved changes.
                if (e.Key == Key.Escape)
                {
                    e.Handled = true;
                    Close();
                }
            };
        }

        private CouponListItem NewItem(STCOUPONRow aRow)
        {
            return new CouponListItem(aRow, Money, Today);
        }

        /// <summary>
        /// The date used for expiry checks is the user's own clock, or the machine date if that
        /// call throws.
        /// </summary>
        private System.DateTime Today
        {
            get
            {
                try { return _user.Now.Date; }
                catch { return System.DateTime.Today; }
            }
        }

        /// <summary>
        /// Formats money with the user's rounding and currency format, falling back to plain two
        /// decimals (12.5 becomes 12.50) when that call fails.
        /// </summary>
        private string Money(decimal aMoney)
        {
            try { return _user.RoundMoneyNoRuleCurrency(aMoney); }
            catch { return aMoney.ToString("N2"); }
        }

        /// <summary>
        /// Falls back to the euro sign both when the lookup returns null and when it throws.
        /// </summary>
        private string Currency()
        {
            try { return Trends.GetCurrencySymbol(_user.Currency) ?? "€"; }
            catch { return "€"; }
        }

        /// <summary>op de actieve vestiging</summary>
        private string Param(string aName)
        {
            try
            {
                // Looks up the value for the active club, or club id 0 when there is none; a null
                // value or a failing lookup both become an empty string, so callers can compare
                // text without null checks.
                return _user.GetParameterValue(aName, _user.CurrentClub?.Id ?? 0) ?? string.Empty;
            }
            catch { return string.Empty; }
        }

        private int MonthsValid()
        {
            try
            {
                // Uses coupon_months_valid only when it is numeric; otherwise, or on any error,
                // the default is 12 months. Add and the help text both rely on this value.
                if (_user.Parameters.IsParameterNumeric("coupon_months_valid", 0, false))
                    return _user.Parameters.GetParameterValueNumeric("coupon_months_valid", 0);
            }
            catch { }
            return 12;
        }

        // ---------- lijst ----------

        /// <summary>0 alles · 1 verlopen · 2 geldig</summary>
        private int ExpiryFilter
        {
            get
            {
                // Expired is tested first and Valid is the fallback, so the filter reads as valid
                // when no button is checked.
                if (rbExpired.IsChecked == true) return 1;
                if (rbAll.IsChecked == true) return 0;
                return 2;
            }
        }

        private bool Matches(CouponListItem aItem, string aText, int aExpiry, System.DateTime aToday)
        {
            STCOUPONRow row = aItem.Row;
            // Deleted or detached rows never show, even while _all still holds their item.
            if (row.RowState == DataRowState.Deleted || row.RowState == DataRowState.Detached)
                return false;

            // A coupon counts as expired only when its expiry date lies strictly before today: one
            // that expires today is still valid, and a coupon without an expiry date never
            // expires.
            bool lExpired = !row.IsNull("expiry_date") && row.expiry_date.Date < aToday;
            if (aExpiry == 1 && !lExpired)
                return false;
            if (aExpiry == 2 && lExpired)
                return false;
            if (aText.Length == 0)
                return true;

            int lNumber;
            // Digit-only text also matches the coupon id exactly and then falls through to the
            // substring test, so searching 12 finds coupon 12 as well as any code or note that
            // contains 12, in any letter case.
            if (int.TryParse(aText, out lNumber) && row.coupon_id == lNumber)
                return true;
            return (!row.Ischeck_keyNull() && row.check_key.IndexOf(aText, StringComparison.OrdinalIgnoreCase) >= 0)
                || (!row.IsNull("note") && row.note.IndexOf(aText, StringComparison.OrdinalIgnoreCase) >= 0);
        }

        private void ApplyFilter(CouponListItem aSelect = null)
        {
            // Checked and TextChanged handlers can fire while InitializeComponent is still
            // building the controls, before the list exists.
            if (lstCoupons == null)
                return;

            string lText = txtSearch.Text.Trim();
            int lExpiry = ExpiryFilter;
            var lToday = Today;
            var lVisible = _all.Where(i => Matches(i, lText, lExpiry, lToday)).ToList();

            // Prefers the requested item, else the current one; if neither passes the filter, the
            // first visible item is taken, and an empty list shows the empty pane.
            var lSelect = aSelect ?? _current;
            // A new list instance is assigned each time, so Remove can read the visible items back
            // from ItemsSource as a List.
            lstCoupons.ItemsSource = lVisible;
            txtListHead.Text = T.Or("lblcoupons", "Cadeaubonnen").ToUpper() + " (" + lVisible.Count + ")";
            // The totals cover only the rows now in view, not the whole table.
            SetTotals(lVisible);

            lstCoupons.SelectedItem = (lSelect != null && lVisible.Contains(lSelect))
                ? lSelect
                : lVisible.FirstOrDefault();

            if (lstCoupons.SelectedItem != null)
                lstCoupons.ScrollIntoView(lstCoupons.SelectedItem);
            else
                ShowCoupon(null);
        }

        private void SetTotals(IEnumerable<CouponListItem> aItems)
        {
            // Null amounts and remainders are skipped. For example, two visible coupons of 25 and
            // 50 with remainders 0 and 30 show value 75 and rest 30.
            decimal lAmount = 0;
            decimal lRest = 0;
            foreach (var item in aItems)
            {
                if (!item.Row.IsNull("amount"))
                    lAmount += item.Row.amount;
                if (!item.Row.IsNull("remainder"))
                    lRest += item.Row.remainder;
            }
            txtTotals.Text = T.Or("lblValue", "Waarde") + " " + Money(lAmount)
                + " · " + T.Or("lblremainder", "Rest") + " " + Money(lRest)
                + " " + T.Or("lblInView", "(in beeld)");
        }

        private void Search_TextChanged(object sender, TextChangedEventArgs e)
        {
            ApplyFilter();
        }

        private void Expiry_Checked(object sender, RoutedEventArgs e)
        {
            // Checked can fire while the window is still being built; the constructor runs the
            // first filter itself.
            if (this.IsLoaded)
                ApplyFilter();
        }

        private void Coupons_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ShowCoupon(lstCoupons.SelectedItem as CouponListItem);
        }

        /// <summary>
        /// Selecteert de bon met dit volg nr. Staat de bon verborgen door het verloop- of
        /// zoekfilter, dan wordt dat filter vrijgemaakt.
        /// </summary>
        public void SelectCoupon(int aCouponId)
        {
            // Ids of zero or below, unknown ids and deleted rows are ignored, and the selection
            // stays as it was.
            if (aCouponId <= 0)
                return;
            CouponListItem lItem = _all.FirstOrDefault(i =>
                i.Row.RowState != DataRowState.Deleted && i.Row.RowState != DataRowState.Detached
                && i.Row.coupon_id == aCouponId);
            if (lItem == null)
                return;
            // Tests the coupon against the current expiry filter only; if the filter would hide
            // it, the filter switches to all. Any search text is cleared as well, so the coupon
            // cannot stay hidden.
            if (!Matches(lItem, string.Empty, ExpiryFilter, Today))
                rbAll.IsChecked = true;
            if (txtSearch.Text.Length > 0)
                txtSearch.Text = string.Empty;
            ApplyFilter(lItem);
        }

        private static bool IsSaved(STCOUPONRow aRow)
        {
            // A row counts as stored when it is neither new nor detached and carries a positive
            // id; PDF and barcode stay disabled for rows that are not stored.
            return aRow.RowState != DataRowState.Added && aRow.RowState != DataRowState.Detached && aRow.coupon_id > 0;
        }

        private void ShowCoupon(CouponListItem aItem)
        {
            _current = aItem;
            detail.Visibility = aItem == null ? Visibility.Collapsed : Visibility.Visible;
            txtEmpty.Visibility = aItem == null ? Visibility.Visible : Visibility.Collapsed;
            btnRemove.IsEnabled = _canEdit && aItem != null;
            btnPdf.IsEnabled = aItem != null && IsSaved(aItem.Row);
            // Enabled only when the stored coupon id, as text, is exactly 13 characters long;
            // unsaved rows give empty text.
            btnBarcode.IsEnabled = BarcodeOf(aItem?.Row).Length == 13;
            if (aItem == null)
                return;

            STCOUPONRow lRow = aItem.Row;
            // The try/finally makes sure an exception while filling the fields cannot leave
            // _loading on and block all later edits.
            _loading = true;
            try
            {
                txtAmount.Text = lRow.IsNull("amount") ? string.Empty : lRow.amount.ToString("N2");
                txtRest.Text = lRow.IsNull("remainder") ? string.Empty : lRow.remainder.ToString("N2");
                dpExpiry.SelectedDate = lRow.IsNull("expiry_date") ? (System.DateTime?)null : lRow.expiry_date;
                txtMessage.Text = lRow.Ispersonal_msgNull() ? string.Empty : lRow.personal_msg;
                txtNote.Text = lRow.IsNull("note") ? string.Empty : lRow.note;
                // Clears any red error border left by the previous coupon's invalid input.
                txtAmount.ClearValue(Border.BorderBrushProperty);
                txtRest.ClearValue(Border.BorderBrushProperty);
            }
            finally
            {
                _loading = false;
            }
            ShowHeader();
            ShowCustomer();
        }

        private void ShowHeader()
        {
            CouponListItem lItem = _current;
            if (lItem == null)
                return;
            STCOUPONRow lRow = lItem.Row;

            // A coupon without a code shows a dash.
            txtCode.Text = lItem.Code.Length > 0 ? lItem.Code : "-";
            txtStatus.Text = lItem.StatusText;
            chipStatus.SetResourceReference(FrameworkElement.StyleProperty,
                lItem.Status == CouponStatus.Expired ? "ChipRed"
                : lItem.Status == CouponStatus.UsedUp ? "ChipGrey"
                : "ChipGreen");

            List<string> lMeta = new List<string>();
            // Unsaved rows show a not-saved label instead of the sequence number, because their id
            // is not final yet.
            lMeta.Add(IsSaved(lRow)
                ? T.Or("lblSequenceno", "Volg nr.") + " " + lRow.coupon_id
                : T.Or("lblNotSavedYet", "nog niet opgeslagen"));
            if (!lRow.IsNull("created_on"))
            {
                string lCreated = T.Or("lblCreatedLower", "aangemaakt") + " " + lRow.created_on.ToString("dd/MM/yyyy");
                if (!lRow.IsNull("created_by") && lRow.created_by.Trim().Length > 0)
                    lCreated += " " + T.Or("lblByLower", "door") + " " + lRow.created_by.Trim();
                lMeta.Add(lCreated);
            }
            // A null owner id is looked up as club 0; when ClubName returns empty text, the club
            // part is left out.
            string lClub = ClubName(lRow.IsNull("owner_id") ? 0 : lRow.owner_id);
            if (lClub.Length > 0)
                lMeta.Add(lClub);
            txtMeta.Text = string.Join(" · ", lMeta);

            decimal lAmount = lRow.IsNull("amount") ? 0 : lRow.amount;
            decimal lRest = lRow.IsNull("remainder") ? 0 : lRow.remainder;
            txtRestBig.Text = Money(lRest);
            txtRestBig.SetResourceReference(TextBlock.ForegroundProperty,
                lItem.Status == CouponStatus.Expired ? "ChipRedText"
                : lItem.Status == CouponStatus.UsedUp ? "CardGridMuted"
                : "ChipGreenText");
            txtRestOf.Text = T.Or("lblRestOf", "rest van") + " " + Money(lAmount);

            restBarHost.Visibility = lAmount > 0 ? Visibility.Visible : Visibility.Collapsed;
            // The bar width is the remainder's share of the amount, clamped to 0..1, times the
            // host width. With amount 50, remainder 20 and a host 200 wide, the bar is 80 wide. A
            // remainder above the amount fills the bar, a negative one empties it, and a zero
            // amount hides the bar.
            restBar.Width = lAmount <= 0 ? 0 : restBarHost.Width * (double)Math.Max(0m, Math.Min(1m, lRest / lAmount));
            restBar.SetResourceReference(Border.BackgroundProperty, lItem.Status == CouponStatus.Expired
                ? "ChipRedText" : "ChipGreenText");
        }

        private string ClubName(int aOwnerId)
        {
            if (_clubNames == null)
            {
                _clubNames = new Dictionary<int, string>();
                try
                {
                    foreach (DataRow row in _user.Clubs.GetData(true).Rows)
                    {
                        if (row.RowState == DataRowState.Deleted)
                            continue;
                        // A later row with the same owner id overwrites an earlier one. A failure
                        // is only logged and keeps whatever was loaded so far, with no retry on
                        // later calls.
                        _clubNames[Convert.ToInt32(row["owner"])] = Convert.ToString(row["name"]);
                    }
                }
                catch (Exception lEx)
                {
                    DebugLog.Warn("cadeaubonnen: clubs: " + lEx.Message, "Coupon");
                }
            }
            // With one club or none loaded, the club name adds nothing and is left out of the
            // header.
            if (_clubNames.Count <= 1)
                return string.Empty;
            string lName;
            return _clubNames.TryGetValue(aOwnerId, out lName) ? lName ?? string.Empty : string.Empty;
        }

        private void ShowCustomer()
        {
            CouponListItem lItem = _current;
            if (lItem == null)
                return;
            STCOUPONRow lRow = lItem.Row;
            bool lHasCustomer = lItem.HasCustomer;

            pnlCustomer.Visibility = lHasCustomer ? Visibility.Visible : Visibility.Collapsed;
            pnlNoCustomer.Visibility = lHasCustomer ? Visibility.Collapsed : Visibility.Visible;
            btnUnlink.IsEnabled = _canEdit;
            btnLink.IsEnabled = _canEdit;
            if (lHasCustomer)
            {
                runMemberName.Text = lItem.CustomerText;
                txtMemberNr.Text = T.Or("lblMemberShort", "Lid") + " " + lRow.member_id;
                // The initials are the first letters of the first and last words, in upper case:
                // "alpha beta gamma" gives AG, a single word gives one letter, and an empty name
                // gives #.
                string[] lParts = lItem.CustomerText.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                txtInitials.Text = lParts.Length == 0
                    ? "#"
                    : (lParts[0].Substring(0, 1) + (lParts.Length > 1 ? lParts[lParts.Length - 1].Substring(0, 1) : string.Empty)).ToUpperInvariant();
            }

            // Only a positive bill id counts as a linked ticket.
            bool lHasTicket = !lRow.Isbill_idNull() && lRow.bill_id > 0;
            txtBillLink.Visibility = lHasTicket ? Visibility.Visible : Visibility.Collapsed;
            txtNoBill.Visibility = lHasTicket ? Visibility.Collapsed : Visibility.Visible;
            if (lHasTicket)
                runBill.Text = T.Or("lblTicketCaption", "Ticket") + " " + lRow.bill_id;
        }

        // ---------- verandert ----------

        private bool CanWrite
        {
            get
            {
                // Every edit handler checks this first: nothing is written while the fields are
                // being loaded, without the edit right, with nothing selected, or on a row that is
                // already deleted.
                return !_loading && _canEdit && _current != null
                    && _current.Row.RowState != DataRowState.Deleted && _current.Row.RowState != DataRowState.Detached;
            }
        }

        private void Edited()
        {
            // Refreshes the list item from the row, then redraws the header and the save state.
            // The list is not filtered again, so an edited coupon stays in view until the next
            // filter.
            _current?.Refresh();
            ShowHeader();
            SetButtons();
        }

        private static bool TryAmount(string aText, out decimal aValue)
        {
            // Empty or blank input counts as zero and is accepted, so clearing an amount box
            // stores 0.
            string lText = (aText ?? string.Empty).Trim();
            if (lText.Length == 0)
            {
                aValue = 0;
                return true;
            }
            return DecimalInput.TryParse(lText, out aValue);
        }

        private void Amount_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (!CanWrite)
                return;
            var lBox = (TextBox)sender;
            decimal lValue;
            // Text that cannot be parsed marks the box red and leaves the row untouched until the
            // input becomes valid.
            if (!TryAmount(lBox.Text, out lValue))
            {
                lBox.SetResourceReference(Border.BorderBrushProperty, "ChipRedText");
                return;
            }
            lBox.ClearValue(Border.BorderBrushProperty);

            var lRow = _current.Row;
            // One handler serves both boxes; the sender decides whether the amount or the
            // remainder is written.
            if (lBox == txtAmount)
            {
                // An unchanged value returns early, so typing the same amount again does not mark
                // the row as edited.
                if (!lRow.IsNull("amount") && lRow.amount == lValue)
                    return;
                lRow.amount = lValue;
            }
            else
            {
                if (!lRow.IsNull("remainder") && lRow.remainder == lValue)
                    return;
                lRow.remainder = lValue;
            }
            Edited();
        }

        private void Expiry_SelectedDateChanged(object sender, SelectionChangedEventArgs e)
        {
            // Clearing the date picker does nothing; only a chosen date is stored, without its
            // time part.
            if (!CanWrite || !dpExpiry.SelectedDate.HasValue)
                return;
            System.DateTime lDate = dpExpiry.SelectedDate.Value;
            var lRow = _current.Row;
            if (!lRow.IsNull("expiry_date") && lRow.expiry_date == lDate.Date)
                return;
            lRow.expiry_date = lDate.Date;
            Edited();
        }

        private void Text_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (!CanWrite)
                return;
            var lRow = _current.Row;
            // One handler serves both text boxes: the message box writes personal_msg and every
            // other sender writes the note. A null field counts as empty text, so an empty box on
            // a null field causes no write.
            if (sender == txtMessage)
            {
                var lMessage = lRow.Ispersonal_msgNull() ? string.Empty : lRow.personal_msg;
                if (lMessage == txtMessage.Text)
                    return;
                lRow.personal_msg = txtMessage.Text;
            }
            else
            {
                var lNote = lRow.IsNull("note") ? string.Empty : lRow.note;
                if (lNote == txtNote.Text)
                    return;
                lRow.note = txtNote.Text;
            }
            Edited();
        }

        private void SetButtons()
        {
            // GetChanges returns null when no row is added, modified or deleted, so the button is
            // on only when there are pending changes and the user has the edit right.
            btnSave.IsEnabled = _canEdit && _table.GetChanges() != null;
            RecordState = btnSave.IsEnabled ? ConfigRecordState.Dirty : ConfigRecordState.Saved;
        }

        // ---------- acties ----------

        private void Save_Click(object sender, RoutedEventArgs e)
        {
            Save();
        }

        private void Add_Click(object sender, RoutedEventArgs e)
        {
            Add();
        }

        private void Remove_Click(object sender, RoutedEventArgs e)
        {
            Remove();
        }

        private void Pdf_Click(object sender, RoutedEventArgs e)
        {
            Pdf();
        }

        private void Barcode_Click(object sender, RoutedEventArgs e)
        {
            PrintBarcode();
        }

        private void Excel_Click(object sender, RoutedEventArgs e)
        {
            Excel();
        }

        private bool Save()
        {
            try
            {
                // Stores every pending change in the table at once, not just the selected coupon.
                _coupons.UpdateCoupon();
            }
            catch (Exception lEx)
            {
                DebugLog.Warn("cadeaubonnen: opslaan: " + lEx, "Coupon");
                MessageDialog.Warn(this, lEx.Message);
                return false;
            }
            // Saved tells the caller that something was stored; the Close that follows skips the
            // unsaved-changes question.
            Saved = true;
            _closeWithoutAsking = true;
            Close();
            return true;
        }

        private void Add()
        {
            if (!_canEdit)
                return;
            try
            {
                // A new coupon starts at zero value, with a generated check key, the current
                // employee and club, and an expiry MonthsValid months from today; with the default
                // of 12 it expires a year after it is created.
                STCOUPONRow lRow = _table.NewSTCOUPONRow();
                lRow.note = string.Empty;
                lRow.amount = 0;
                lRow.remainder = 0;
                lRow.created_by = _user.CurrentEmployee?.FullName ?? string.Empty;
                lRow.created_on = _user.Now;
                lRow.expiry_date = _user.Now.Date.AddMonths(MonthsValid());
                lRow.coupon_nbr = 0;
                lRow.check_key = CouponFactory.GenerateVoucher();
                lRow.owner_id = _user.CurrentClub?.Id ?? 0;
                _table.Rows.Add(lRow);

                var lItem = NewItem(lRow);
                // New coupons go to the top of the full list.
                _all.Insert(0, lItem);
                // de nieuwe bon moet ook zichtbaar zijn
                if (rbExpired.IsChecked == true)
                    rbValid.IsChecked = true;
                if (txtSearch.Text.Length > 0)
                    txtSearch.Text = string.Empty;
                ApplyFilter(lItem);
                SetButtons();
                // Focus lands in the amount box with its text selected, so the value can be typed
                // straight away.
                txtAmount.Focus();
                txtAmount.SelectAll();
            }
            catch (Exception lEx)
            {
                DebugLog.Warn("cadeaubonnen: toevoegen: " + lEx, "Coupon");
                MessageDialog.Warn(this, lEx.Message);
            }
        }

        private void Remove()
        {
            if (!_canEdit || _current == null)
                return;
            try
            {
                if (!MessageDialog.Ask(this, T.Get("msgAskDelRecords")))
                    return;

                CouponListItem lItem = _current;
                // Captures the visible list and the item's place in it before the delete, because
                // ApplyFilter rebuilds the list.
                var lVisible = lstCoupons.ItemsSource as List<CouponListItem> ?? new List<CouponListItem>();
                int lIndex = lVisible.IndexOf(lItem);
                // Delete marks a stored row for deletion so that Save removes it, while a row that
                // was never saved simply leaves the table; the item also leaves _all.
                lItem.Row.Delete();
                _all.Remove(lItem);
                _current = null;
                // Selects the neighbour above the removed item: with A, B and C visible, removing
                // B selects A and removing A selects B. An item not found in the list gives index
                // -1, so the first remaining item is chosen.
                var lNext = lVisible.Where(i => i != lItem).ElementAtOrDefault(Math.Max(0, lIndex - 1));
                ApplyFilter(lNext);
                SetButtons();
            }
            catch (Exception lEx)
            {
                DebugLog.Warn("cadeaubonnen: verwijderen: " + lEx, "Coupon");
                MessageDialog.Warn(this, lEx.Message);
            }
        }

        private void LinkMember_Click(object sender, RoutedEventArgs e)
        {
            if (!_canEdit || _current == null)
                return;
            // Only a positive id returned by the picker is linked; cancelling leaves the coupon as
            // it was.
            int? lMember = BarMemberPickWindow.Ask(this, _user);
            if (lMember.HasValue && lMember.Value > 0)
                SetMemberId(_current.Row, lMember.Value);
        }

        private void Unlink_Click(object sender, RoutedEventArgs e)
        {
            if (!_canEdit || _current == null)
                return;
            if (!MessageDialog.Ask(this, T.Or("msgUnlinkCouponCustomer", "De klant van deze cadeaubon loskoppelen?")))
                return;
            // Both the id and the stored name are cleared, so the coupon no longer shows a
            // customer.
            _current.Row.Setmember_idNull();
            _current.Row.Setmember_nameNull();
            Edited();
            ShowCustomer();
        }

        /// <summary>
        /// Koppelt het lid aan de bon, enkel als het lid bestaat.
        /// </summary>
        private void SetMemberId(STCOUPONRow aRow, int aMemberId)
        {
            try
            {
                // The member must be found by id; if it is not, a warning is shown and the row
                // stays unchanged.
                var lNames = _user.MemberFactory.GetNamesByIds(new[] { aMemberId });
                string lName;
                if (!lNames.TryGetValue(aMemberId, out lName))
                {
                    MessageDialog.Warn(this, T.Get("msgMemberNotFound", aMemberId.ToString(), "", ""));
                    return;
                }
                aRow.member_id = aMemberId;
                lName = lName ?? string.Empty;
                // The stored name is cut to its first 50 characters.
                aRow.member_name = lName.Length > 50 ? lName.Substring(0, 50) : lName;
                Edited();
                ShowCustomer();
            }
            catch (Exception lEx)
            {
                DebugLog.Warn("cadeaubonnen: klant: " + lEx, "Coupon");
                MessageDialog.Warn(this, lEx.Message);
            }
        }

        private void Member_Click(object sender, RoutedEventArgs e)
        {
            STCOUPONRow lRow = _current?.Row;
            if (lRow == null || lRow.Ismember_idNull() || lRow.member_id <= 0)
                return;
            // Uses the shell's member-window hook when one is set, and otherwise the plain member
            // opener.
            if (ShellLinks.OpenMemberWindow != null)
                ShellLinks.OpenMemberWindow(lRow.member_id, null);
            else
                ShellLinks.OpenMember(lRow.member_id);
        }

        private void Bill_Click(object sender, RoutedEventArgs e)
        {
            STCOUPONRow lRow = _current?.Row;
            // A coupon without a positive bill id shows an information message instead.
            if (lRow == null || lRow.Isbill_idNull() || lRow.bill_id <= 0)
            {
                MessageDialog.Info(this, T.Or("msgNoBillForCoupon", "Deze cadeaubon is niet op een rekening verkocht."));
                return;
            }
            BillDetailWindow.Open(this, _user, lRow.bill_id);
        }

        private void CopyCode_Click(object sender, RoutedEventArgs e)
        {
            if (_current == null || _current.Code.Length == 0)
                return;
            try
            {
                // Clipboard errors are only logged, and the copy then silently does nothing.
                Clipboard.SetText(_current.Code);
            }
            catch (Exception lEx)
            {
                DebugLog.Warn("cadeaubonnen: kopiëren: " + lEx.Message, "Coupon");
            }
        }

        private void Pdf()
        {
            STCOUPONRow lRow = _current?.Row;
            // Only stored coupons get a PDF, because it is built from the coupon id.
            if (lRow == null || !IsSaved(lRow))
                return;
            int lCouponId = lRow.coupon_id;
            try
            {
                var lPdf = new Coupon(_user, lCouponId).GetA4Pdf(null);
                // A missing or empty PDF ends the action without a message.
                if (lPdf == null || lPdf.Length == 0)
                    return;
                // The file is saved as cadeaubon_<id>.pdf in the Downloads folder of the user
                // profile, replacing any earlier file of that name, and then opened with the
                // default PDF program through the shell.
                string lPath = Path.Combine(Environment.GetFolderPath(
                    Environment.SpecialFolder.UserProfile), "Downloads", "cadeaubon_" + lCouponId + ".pdf");
                File.WriteAllBytes(lPath, lPdf);
                Process.Start(new ProcessStartInfo(lPath) { UseShellExecute = true });
            }
            catch (Exception lEx)
            {
                DebugLog.Warn("cadeaubonnen: pdf: " + lEx, "Coupon");
                MessageDialog.Warn(this, T.Or("lblcouponpdf", "Cadeaubon PDF (A4)"), lEx.Message);
            }
        }

        private static string BarcodeOf(STCOUPONRow aRow)
        {
            // The barcode text is the stored coupon id; unsaved or missing rows give empty text,
            // which disables printing.
            return aRow != null && IsSaved(aRow) ? aRow.coupon_id.ToString() : string.Empty;
        }

        private void PrintBarcode()
        {
            string lCode = BarcodeOf(_current?.Row);
            // Printing runs only for 13-character codes, matching the button state.
            if (lCode.Length != 13)
                return;
            try
            {
                // Problems that the printer reports come back through the callback as warnings;
                // exceptions are logged and shown.
                new VoucherLabelPrint(_user).PrintEan13(lCode, m => MessageDialog.Warn(this, m));
            }
            catch (Exception lEx)
            {
                DebugLog.Warn("cadeaubonnen: afdrukken: " + lEx, "Coupon");
                MessageDialog.Warn(this, lEx.Message);
            }
        }

        // ---------- export ----------

        private readonly DataGrid _exportGrid = CouponScreenParts.NewGrid();

        /// <summary>
        /// Builds an off-screen grid used only for the Excel export. It is bound to the table's
        /// default view rather than the filtered list, so the export holds every current row
        /// whatever the search or expiry filter; the bill column is added only when bills are
        /// enabled.
        /// </summary>
        private void BuildExportColumns()
        {
            _exportGrid.Columns.Add(CouponScreenParts.TextColumn(
                T.Or("lblSequenceno", "Volg Nr"), "coupon_id", 70, true, true));
            _exportGrid.Columns.Add(CouponScreenParts.TextColumn(
                T.Or("lblcoupon", "Cadeaubon"), "check_key", 110));
            _exportGrid.Columns.Add(CouponScreenParts.TextColumn(
                T.Or("lblmemberid", "Lid Nr."), "member_id", 70));
            _exportGrid.Columns.Add(CouponScreenParts.TextColumn(
                T.Or("lblCustomer", "Klant"), "member_name", 180));
            if (_enableBills)
                _exportGrid.Columns.Add(CouponScreenParts.TextColumn(
                    T.Or("lblsalesbill", "Verkoopbon"), "bill_id", 80));
            _exportGrid.Columns.Add(CouponScreenParts.TextColumn(
                T.Or("lblamount", "Bedrag"), "amount", 80, true, true, "N2"));
            _exportGrid.Columns.Add(CouponScreenParts.TextColumn(
                T.Or("lblremainder", "Rest"), "remainder", 80, true, true, "N2"));
            _exportGrid.Columns.Add(CouponScreenParts.TextColumn(
                T.Or("lblCreatedon", "Aangemaakt op"), "created_on", 120));
            _exportGrid.Columns.Add(CouponScreenParts.TextColumn(
                T.Or("lblValidUntilDate", "Vervaldatum"), "expiry_date", 110));
            _exportGrid.Columns.Add(CouponScreenParts.TextColumn(
                T.Or("lblNote", "Memo"), "note", 300));
            _exportGrid.Columns.Add(CouponScreenParts.TextColumn(
                T.Or("lblPersonalMsg", "Persoonlijke boodschap"), "personal_msg", 220));
            _exportGrid.Columns.Add(CouponScreenParts.TextColumn(
                T.Or("lblEmployee", "Aangemaakt door"), "created_by", 130));
            _exportGrid.Columns.Add(CouponScreenParts.TextColumn(
                T.Or("lblclub", "Club"), "owner_id", 150));
            _exportGrid.ItemsSource = _table.DefaultView;
        }

        private void Excel()
        {
            try
            {
                // An export error is shown to the user but, unlike in the other actions, not
                // written to the debug log.
                ExcelExport.Save(this, _exportGrid,
                    T.Or("lblcoupons", "Cadeaubonnen"),
                    (Application.Current as App)?.ClientSettings,
                    T.Or("lblcoupons", "Cadeaubonnen"));
            }
            catch (Exception lEx)
            {
                MessageDialog.Warn(this, lEx.Message);
            }
        }

        // ---------- afsluiten ----------

        protected override void OnClosing(CancelEventArgs e)
        {
            // Asks only when changes are pending and the close did not come from a successful
            // Save.
            if (!_closeWithoutAsking && btnSave.IsEnabled)
            {
                bool? lchoice = MessageDialog.AskChoice(this,
                    T.Or("msgSaveChanges", "Wijzigingen opslaan?"), null,
                    T.Or("btnSave", "Opslaan"), T.Or("btnDontSave", "Niet opslaan"));
                // Cancelling keeps the window open with its changes.
                if (lchoice == null)
                {
                    // Annuleren
                    e.Cancel = true;
                    return;
                }
                if (lchoice == true)
                {
                    // Cancels this close and runs Save once the current close handling has
                    // finished. Save closes the window again on success; on failure the window
                    // stays open with a warning. Choosing not to save falls through and closes,
                    // dropping the pending changes.
                    e.Cancel = true;
                    Dispatcher.BeginInvoke(new Action(() => Save()));
                    return;
                }
            }
            base.OnClosing(e);
        }
    }
}
