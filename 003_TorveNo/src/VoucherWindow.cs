/*
 * Manages vouchers held in one typed data table inside a WPF window, and keeps edits in memory
 * until Save passes the whole table back to the user's voucher factory. The constructor loads
 * article names and every table row into list items, and a filter over those items feeds the list
 * box. The selected item's row fills the detail controls, and each control's change handler writes
 * straight back into that row; a _loading flag blocks those handlers while the controls are being
 * filled. SetButtons derives the dirty state from the table's pending changes, and closing with
 * pending changes asks whether to save first.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Shapes;
using System.Windows.Threading;

using Drabezo.TorveNo.BusinessLayer;
using static Drabezo.TorveNo.DataLayer.DLPos;

namespace TorveNo
{

    /// <summary>
    /// Beheer van de vouchers.
    /// </summary>
    internal partial class VoucherWindow : ConfigWindow
    {
        /// <summary>
        /// Reads the employee and data sources; whether editing is allowed is taken once from the
        /// employee at construction and stays fixed.
        /// </summary>
        private readonly ConnectedUser _user;
        private readonly STVOUCHERDataTable _table;
        private readonly bool _canEdit;
        private readonly VoucherLabelPrint _label;
        private readonly DataView _items;
        /// <summary>
        /// Item whose row the detail panel shows and edits; null when nothing is selected.
        /// </summary>
        private VoucherListItem _current;
        /// <summary>
        /// True while ShowVoucher copies a row into the controls, so the change handlers that this
        /// fires do not write the values back.
        /// </summary>
        private bool _loading;
        /// <summary>
        /// Set only by a successful Save, so OnClosing does not ask again about changes that were
        /// just written.
        /// </summary>
        private bool _closeWithoutAsking;

        /// <summary>
        /// Article id to article name, filled once in the constructor and used to build display
        /// text for each voucher.
        /// </summary>
        private readonly Dictionary<int, string> _articleNames = new Dictionary<int, string>();
        /// <summary>
        /// Every voucher item known to the window, unfiltered and newest inserted at the front; the
        /// list box only ever shows a filtered copy.
        /// </summary>
        private readonly List<VoucherListItem> _all = new List<VoucherListItem>();
        /// <summary>
        /// One toggle per weekday, indexed 0 to 6 to match VoucherListItem.DayColumns and each
        /// button's Tag.
        /// </summary>
        private readonly ToggleButton[] _days = new ToggleButton[7];
        private readonly DispatcherTimer _toastTimer = new DispatcherTimer { Interval = TimeSpan.FromSeconds(3) };
        /// <summary>
        /// Grid that is never shown, bound to the whole table and used only as the source for the
        /// Excel export.
        /// </summary>
        private readonly DataGrid _exportGrid = CouponScreenParts.NewGrid();

        public bool Saved { get; private set; }

        public VoucherWindow(Window aOwner, ConnectedUser aUser)
        {
            _user = aUser;
            // A missing current employee counts as no edit right, so the window opens read-only.
            _canEdit = aUser.CurrentEmployee?.AllowVoucherEdit ?? false;
            _label = new VoucherLabelPrint(aUser);
            InitializeComponent();
            Owner = aOwner;
            if (aOwner == null)
                WindowStartupLocation = WindowStartupLocation.CenterScreen;

            try
            {
                // View over the current article rows, sorted by pos_name, for the article combo;
                // if loading throws, _items stays null and the combo gets no items.
                _items = new DataView(aUser.PosItems.GetData(false), string.Empty, "pos_name", DataViewRowState.CurrentRows);
                foreach (DataRowView lRow in _items)
                {
                    // Only rows whose item_id is an int get a name; other rows fall back to the
                    // "#id" text in ArticleName.
                    if (lRow["item_id"] is int lId)
                        _articleNames[lId] = Convert.ToString(lRow["pos_name"]);
                }
            }
            catch (Exception ex)
            {
                DebugLog.Warn("vouchers: artikels: " + ex.Message, "Voucher");
            }
            cmbArticle.ItemsSource = _items;

            _table = aUser.VoucherFactory.GetTable();
            // The article view lives as long as the window and is disposed when it closes.
            Closed += (s, e) => { _items?.Dispose(); };

            for (int i = 0; i < 7; i++)
            {
                // Tag holds the weekday index that Day_Changed uses to pick the matching day
                // column.
                var lDay = new ToggleButton { Content = VoucherListItem.DayName(i), Tag = i, IsEnabled = _canEdit };
                lDay.SetResourceReference(FrameworkElement.StyleProperty, "DayChip");
                lDay.Checked += Day_Changed;
                lDay.Unchecked += Day_Changed;
                _days[i] = lDay;
                pnlDays.Children.Add(lDay);
            }

            txtLabelHelp.Text = _label.UseQrCode
                ? T.Or("lblVoucherLabelQrHelp", "QR-code met nummer en geldigheid (coupon_qrcode = 1).")
                : T.Or("lblVoucherLabelEanHelp", "EAN13-barcode van het vouchernummer (13 cijfers).");

            foreach (Control lControl in new Control[] { txtNumberEdit, cmbArticle, dpFrom, dpTo, chkSingleUse, txtNote })
                lControl.IsEnabled = _canEdit;
            btnAdd.IsEnabled = _canEdit;

            // The timer is single-shot: the first tick stops it and hides the toast.
            _toastTimer.Tick += (s, e) =>
            {
                _toastTimer.Stop();
                toast.Visibility = Visibility.Collapsed;
            };

            // Items must exist before ApplyFilter runs below, or the list would start empty.
            foreach (STVOUCHERRow lRow in _table.Rows)
                _all.Add(NewItem(lRow));

            BuildExportColumns();

            // Any row change or delete, including those from the detail handlers, re-evaluates the
            // save button and record state.
            _table.RowChanged += (s, e) => SetButtons();
            _table.RowDeleted += (s, e) => SetButtons();

            ApplyFilter(null);
            SetButtons();

            // Keyboard-driven save and add run only when the matching button is enabled, so they
            // follow the same rights and dirty state as the buttons.
            SaveRequested += () =>
            {
                if (btnSave.IsEnabled)
                    Save();
            };
            AddRequested += () =>
            {
                if (btnAdd.IsEnabled)
                    Add();
            };
            PreviewKeyDown += (s, e) =>
            {
                if (e.Key == Key.Escape)
                {
                    e.Handled = true;
                    Close();
                }
            };
        }

        /// <summary>
        /// Each item gets the name lookup and the Today getter instead of fixed values, so its
        /// texts follow later lookups and the current date.
        /// </summary>
        private VoucherListItem NewItem(STVOUCHERRow aRow)
        {
            return new VoucherListItem(aRow, ArticleName, Today);
        }

        /// <summary>
        /// Unknown ids show as the id with a hash prefix, e.g. 42 gives "#42".
        /// </summary>
        private string ArticleName(int aId)
        {
            string lName;
            if (!_articleNames.TryGetValue(aId, out lName))
                return "#" + aId;
            return lName;
        }

        /// <summary>
        /// Date part of the user's clock; if reading that clock throws, the local system date is
        /// used.
        /// </summary>
        private DateTime Today
        {
            get
            {
                try
                {
                    return _user.Now.Date;
                }
                catch
                {
                    return DateTime.Today;
                }
            }
        }

        /// <summary>0 = alle, 1 = vervallen, 2 = geldig.</summary>
        private int ExpiryFilter
        {
            // Valid (2) is the fallback whenever neither the expired nor the all button is
            // checked.
            get
            {
                if (rbExpired.IsChecked == true)
                    return 1;
                if (rbAll.IsChecked == true)
                    return 0;
                return 2;
            }
        }

        /// <summary>
        /// Items whose Live is false never match. An item is expired only when valid_to is set and
        /// lies before aToday; a voucher with no end date is never expired. Empty search text then
        /// matches everything.
        /// </summary>
        private static bool Matches(VoucherListItem aItem, string aText, int aExpiry, DateTime aToday)
        {
            if (!aItem.Live)
                return false;

            STVOUCHERRow lRow = aItem.Row;
            bool lExpired = !lRow.IsNull("valid_to") && lRow.valid_to.Date < aToday;
            if (aExpiry == 1 && !lExpired)
                return false;
            if (aExpiry == 2 && lExpired)
                return false;

            if (aText.Length == 0)
                return true;

            // Spaces are removed only for the number check, so "1234 56" is searched as 123456 in
            // the voucher number; text containing any non-digit skips that check.
            string lDigits = aText.Replace(" ", string.Empty);
            if (lDigits.Length > 0)
            {
                if (lDigits.All(char.IsDigit) && aItem.Number.Contains(lDigits))
                    return true;
            }

            // The note and article search uses the trimmed text with its spaces kept, ignoring
            // case, e.g. "abc" matches a note containing "ABC".
            return (!lRow.IsNull("note") && lRow.note.IndexOf(aText, StringComparison.OrdinalIgnoreCase) >= 0)
                || aItem.ArticleText.IndexOf(aText, StringComparison.OrdinalIgnoreCase) >= 0;
        }

        private void ApplyFilter(VoucherListItem aSelect)
        {
            // Guards against change events that fire during InitializeComponent, before the list
            // box exists.
            if (lstVouchers == null)
                return;

            string lText = txtSearch.Text.Trim();
            int lExpiry = ExpiryFilter;
            DateTime lToday = Today;
            List<VoucherListItem> lList = _all.Where(i => Matches(i, lText, lExpiry, lToday)).ToList();
            // Without an explicit item to select, the current selection is kept if it still passes
            // the filter.
            VoucherListItem lSelect = aSelect ?? _current;

            lstVouchers.ItemsSource = lList;
            txtListHead.Text = T.Or("lblvouchers", "Vouchers").ToUpper() + " (" + lList.Count + ")";
            txtTotals.Text = string.Format(ClubUtilities.ResolvePlural(T.Or("lblVouchersInView", "{0} vouchers in beeld"), lList.Count), lList.Count);

            // Falls back to the first visible item; setting SelectedItem raises SelectionChanged,
            // which calls ShowVoucher for the new item.
            lstVouchers.SelectedItem = lSelect != null && lList.Contains(lSelect) ? lSelect : lList.FirstOrDefault();
            if (lstVouchers.SelectedItem != null)
            {
                lstVouchers.ScrollIntoView(lstVouchers.SelectedItem);
                return;
            }
            // An empty result clears the detail panel here, because no selection change will do
            // it.
            ShowVoucher(null);
        }

        private void Search_TextChanged(object sender, TextChangedEventArgs e)
        {
            ApplyFilter(null);
        }

        private void Expiry_Checked(object sender, RoutedEventArgs e)
        {
            // Radio buttons raise Checked while the window loads; filtering is skipped until it
            // has loaded.
            if (IsLoaded)
                ApplyFilter(null);
        }

        private void Vouchers_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ShowVoucher(lstVouchers.SelectedItem as VoucherListItem);
        }

        private void ShowVoucher(VoucherListItem aItem)
        {
            _current = aItem;
            detail.Visibility = aItem == null ? Visibility.Collapsed : Visibility.Visible;
            txtEmpty.Visibility = aItem == null ? Visibility.Visible : Visibility.Collapsed;
            btnRemove.IsEnabled = _canEdit && aItem != null;
            if (aItem == null)
                return;

            STVOUCHERRow lRow = aItem.Row;
            // Each assignment below can fire a change handler; _loading makes CanWrite false so
            // those handlers return without touching the row, and finally clears it even if a
            // control throws.
            _loading = true;
            try
            {
                txtNumberEdit.Text = aItem.Number;
                // Removes any red border left by an invalid number typed for the previous voucher.
                txtNumberEdit.ClearValue(Border.BorderBrushProperty);
                cmbArticle.SelectedValue = lRow.Isitem_idNull() ? null : (object)lRow.item_id;
                dpFrom.SelectedDate = lRow.IsNull("valid_from") ? null : (DateTime?)lRow.valid_from;
                dpTo.SelectedDate = lRow.IsNull("valid_to") ? null : (DateTime?)lRow.valid_to;
                for (int i = 0; i < 7; i++)
                    _days[i].IsChecked = !lRow.IsNull(VoucherListItem.DayColumns[i]) && (bool)lRow[VoucherListItem.DayColumns[i]];
                chkSingleUse.IsChecked = !lRow.IsNull("single_use") && lRow.single_use;
                txtNote.Text = lRow.IsNull("note") ? string.Empty : lRow.note;
            }
            finally
            {
                _loading = false;
            }
            ShowHeader();
            ShowLabel();
        }

        private void ShowHeader()
        {
            VoucherListItem lItem = _current;
            if (lItem == null)
                return;

            STVOUCHERRow lRow = lItem.Row;
            txtNumber.Text = lItem.NumberText;
            txtStatus.Text = lItem.StatusText;
            // Chip colour follows status: red for expired, grey for used, green otherwise.
            chipStatus.SetResourceReference(FrameworkElement.StyleProperty,
                lItem.Status == VoucherStatus.Expired ? "ChipRed" : lItem.Status == VoucherStatus.Used ? "ChipGrey" : "ChipGreen");

            // Meta line is the sequence number, then, if created_on is set, the creation date and,
            // if not blank, the creator, joined with a middle dot.
            var lMeta = new List<string> { T.Or("lblSequenceno", "Volg nr.") + " " + lRow.voucher_id };
            if (!lRow.IsNull("created_on"))
            {
                string lCreated = T.Or("lblCreatedLower", "aangemaakt") + " " + lRow.created_on.ToString("dd/MM/yyyy");
                if (!lRow.IsNull("created_by") && lRow.created_by.Trim().Length > 0)
                    lCreated = lCreated + " " + T.Or("lblByLower", "door") + " " + lRow.created_by.Trim();
                lMeta.Add(lCreated);
            }
            txtMeta.Text = string.Join(" · ", lMeta);
            txtUsedOn.Text = lRow.Isused_onNull() ? T.Or("lblNotUsedYet", "(nog niet gebruikt)") : lRow.used_on.ToString("dd/MM/yyyy HH:mm");
        }

        private void ShowLabel()
        {
            VoucherListItem lItem = _current;
            if (lItem == null)
                return;

            string lNumber = lItem.Number;
            // When the number cannot be printed, both label previews are hidden, the hint text is
            // shown, and nothing is drawn.
            bool lCanPrint = _label.CanPrint(lNumber);
            btnPrint.IsEnabled = lCanPrint;
            txtNoLabel.Visibility = lCanPrint ? Visibility.Collapsed : Visibility.Visible;
            pnlQr.Visibility = lCanPrint && _label.UseQrCode ? Visibility.Visible : Visibility.Collapsed;
            pnlEan.Visibility = lCanPrint && !_label.UseQrCode ? Visibility.Visible : Visibility.Collapsed;
            if (!lCanPrint)
                return;

            if (_label.UseQrCode)
            {
                imgQr.Source = QrImage(lNumber);
                txtQrCode.Text = lNumber;
                txtQrArticle.Text = lItem.ArticleText;
                // The validity line is left empty when the item has no validity text.
                txtQrValid.Text = lItem.ValidityText.Length > 0 ? T.Or("lblValidLower", "geldig") + " " + lItem.ValidityText : string.Empty;
                return;
            }

            // EAN preview is drawn as one rectangle per '1' bit on the canvas.
            cnvBars.Children.Clear();
            string lBits = VoucherLabelPrint.Ean2Bin(lNumber);
            if (lBits.Length > 0)
            {
                // The canvas width is split evenly over the bits, e.g. 95 bits on a 190-wide
                // canvas gives bars 2 wide at x = i * 2.
                double lBarWidth = cnvBars.Width / lBits.Length;
                for (int i = 0; i < lBits.Length; i++)
                {
                    if (lBits[i] == '1')
                    {
                        // Each bar is widened by 0.2 so neighbouring bars overlap slightly instead
                        // of leaving thin gaps between them.
                        var lBar = new Rectangle { Width = lBarWidth + 0.2, Height = cnvBars.Height, Fill = Brushes.Black, SnapsToDevicePixels = true };
                        Canvas.SetLeft(lBar, i * lBarWidth);
                        cnvBars.Children.Add(lBar);
                    }
                }
            }
            txtEanCode.Text = VoucherLabelPrint.PrintCode(lNumber);
        }

        private static ImageSource QrImage(string aCode)
        {
            try
            {
                // Returns null when no image bytes come back or anything throws; the warning is
                // logged and the QR image then shows nothing.
                byte[] lBytes = ClubUtilities.GetQrImageCore(aCode);
                if (lBytes == null)
                    return null;

                var lImage = new BitmapImage();
                using (var lStream = new MemoryStream(lBytes))
                {
                    lImage.BeginInit();
                    // OnLoad reads the whole stream during EndInit, so the stream can be disposed
                    // right after; Freeze makes the bitmap read-only.
                    lImage.CacheOption = BitmapCacheOption.OnLoad;
                    lImage.StreamSource = lStream;
                    lImage.EndInit();
                }
                lImage.Freeze();
                return lImage;
            }
            catch (Exception ex)
            {
                DebugLog.Warn("vouchers: qr: " + ex.Message, "Voucher");
                return null;
            }
        }

        private bool CanWrite
        {
            // Writes are allowed only outside loading, with edit rights, and on a selected item
            // whose Live is true.
            get { return !_loading && _canEdit && _current != null && _current.Live; }
        }

        /// <summary>
        /// Called after every row write: refreshes the item's derived texts, redraws the header and
        /// label (the number feeds the barcode), then updates the save state.
        /// </summary>
        private void Edited()
        {
            _current?.Refresh();
            ShowHeader();
            ShowLabel();
            SetButtons();
        }

        private void Number_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (!CanWrite)
                return;

            long lNumber;
            // Text that does not parse as a long, e.g. "12a" or empty, turns the border red and
            // leaves the row unchanged.
            if (!long.TryParse(txtNumberEdit.Text.Trim(), out lNumber))
            {
                txtNumberEdit.SetResourceReference(Border.BorderBrushProperty, "ChipRedText");
                return;
            }
            txtNumberEdit.ClearValue(Border.BorderBrushProperty);

            STVOUCHERRow lRow = _current.Row;
            // An unchanged number is not written again, so re-typing the same value does not
            // refresh the item or the labels.
            if (!lRow.Isvoucher_nbrNull() && lRow.voucher_nbr == lNumber)
                return;
            lRow.voucher_nbr = lNumber;
            Edited();
        }

        private void Article_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Only an int selection is written; a cleared combo leaves item_id as it is.
            if (!CanWrite || !(cmbArticle.SelectedValue is int lItemId))
                return;

            STVOUCHERRow lRow = _current.Row;
            if (!lRow.Isitem_idNull() && lRow.item_id == lItemId)
                return;
            lRow.item_id = lItemId;
            Edited();
        }

        private void Date_SelectedDateChanged(object sender, SelectionChangedEventArgs e)
        {
            // A cleared picker has no date and returns here, so the stored date stays as it is.
            if (!CanWrite || !(((DatePicker)sender).SelectedDate is DateTime lDate))
                return;

            // The sender decides the column: dpFrom writes valid_from, any other picker writes
            // valid_to.
            string lColumn = ReferenceEquals(sender, dpFrom) ? "valid_from" : "valid_to";
            STVOUCHERRow lRow = _current.Row;
            if (!lRow.IsNull(lColumn) && ((DateTime)lRow[lColumn]).Date == lDate.Date)
                return;
            // Only the date part is stored, and comparing date parts above means a change of time
            // alone is ignored.
            lRow[lColumn] = lDate.Date;
            Edited();
        }

        private void Day_Changed(object sender, RoutedEventArgs e)
        {
            if (!CanWrite)
                return;

            var lDay = (ToggleButton)sender;
            string lColumn = VoucherListItem.DayColumns[(int)lDay.Tag];
            bool lChecked = lDay.IsChecked == true;
            STVOUCHERRow lRow = _current.Row;
            // A null day column is always written, even when the toggle is unchecked.
            if (!lRow.IsNull(lColumn) && (bool)lRow[lColumn] == lChecked)
                return;
            lRow[lColumn] = lChecked;
            Edited();
        }

        private void SingleUse_Changed(object sender, RoutedEventArgs e)
        {
            if (!CanWrite)
                return;

            bool lSingleUse = chkSingleUse.IsChecked == true;
            STVOUCHERRow lRow = _current.Row;
            if (!lRow.IsNull("single_use") && lRow.single_use == lSingleUse)
                return;
            lRow.single_use = lSingleUse;
            Edited();
        }

        private void Note_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (!CanWrite)
                return;

            STVOUCHERRow lRow = _current.Row;
            // A null note counts as empty text, so an empty box over a null note writes nothing.
            if ((lRow.IsNull("note") ? string.Empty : lRow.note) == txtNote.Text)
                return;
            lRow.note = txtNote.Text;
            Edited();
        }

        private void SetButtons()
        {
            // GetChanges returns null when the table has no added, modified or deleted rows, so
            // Save is enabled only with pending changes and edit rights.
            btnSave.IsEnabled = _canEdit && _table.GetChanges() != null;
            RecordState = btnSave.IsEnabled ? ConfigRecordState.Dirty : ConfigRecordState.Saved;
        }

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

        private void Excel_Click(object sender, RoutedEventArgs e)
        {
            Excel();
        }

        private void Save()
        {
            try
            {
                // On failure the error is logged and shown, and the window stays open with its
                // changes still pending.
                _user.VoucherFactory.UpdateTable(_table);
            }
            catch (Exception ex)
            {
                DebugLog.Warn("vouchers: opslaan: " + ex, "Voucher");
                MessageDialog.Warn(this, ex.Message, null);
                return;
            }
            Saved = true;
            // Close then goes through OnClosing without the save prompt.
            _closeWithoutAsking = true;
            Close();
        }

        private void Add()
        {
            if (!_canEdit)
                return;

            try
            {
                DataTable lArticles = _user.PosItems.GetData(false);
                // A new voucher starts with the first article row that is neither deleted nor
                // detached; without one, the user is warned and nothing is created.
                DataRow lFirst = lArticles?.Rows.Cast<DataRow>()
                    .FirstOrDefault(r => r.RowState != DataRowState.Deleted && r.RowState != DataRowState.Detached);
                if (!(lFirst?["item_id"] is int lItemId))
                {
                    MessageDialog.Warn(this, T.Get("msgNoArticlesConfigured"), null);
                    return;
                }

                // Validity defaults to 12 months and is replaced by voucher_months when that
                // parameter is numeric, so valid_to becomes today plus that many months.
                int lMonths = 12;
                if (_user.Parameters.IsParameterNumeric("voucher_months", 0, false))
                    lMonths = _user.Parameters.GetParameterValueNumeric("voucher_months", 0);

                DateTime lToday = _user.Now.Date;
                long lNumber = _user.VoucherFactory.AddNew(_user.CurrentEmployee?.FullName ?? string.Empty, string.Empty,
                    lToday, lToday.AddMonths(lMonths), lItemId, true, true, true, true, true, true, true, true,
                    _user.CurrentClub?.Id ?? 0);
                // Saved is set as soon as AddNew returns a number, before the window's own Save
                // runs.
                Saved = true;

                // Merging with preserveChanges true brings in the new row while keeping local
                // edits that are not yet saved.
                _table.Merge(_user.VoucherFactory.GetTable(), true);
                // Rows compared by reference; any merged row not yet wrapped is inserted at the
                // front of the list.
                var lKnown = new HashSet<DataRow>(_all.Select(i => (DataRow)i.Row));
                foreach (STVOUCHERRow lRow in _table.Rows)
                {
                    if (!lKnown.Contains(lRow))
                        _all.Insert(0, NewItem(lRow));
                }

                // The new item is found by the number AddNew returned; if none matches,
                // ApplyFilter falls back to the current or first item.
                VoucherListItem lNew = _all.FirstOrDefault(i => i.Live && !i.Row.Isvoucher_nbrNull() && i.Row.voucher_nbr == lNumber);
                // Switches from the expired filter and clears the search so the new voucher, valid
                // from today, can be seen; each change also re-runs the filter, and the final call
                // selects the new item.
                if (rbExpired.IsChecked == true)
                    rbValid.IsChecked = true;
                if (txtSearch.Text.Length > 0)
                    txtSearch.Text = string.Empty;
                ApplyFilter(lNew);
                SetButtons();
                ShowToast(string.Format(T.Or("msgVoucherCreated", "Voucher {0} aangemaakt"), VoucherListItem.Group(lNumber.ToString())));
            }
            catch (BLException)
            {
                MessageDialog.Warn(this, T.Get("msgVoucherNumberNotAvailable"), null);
            }
            catch (Exception ex)
            {
                DebugLog.Warn("vouchers: toevoegen: " + ex, "Voucher");
                MessageDialog.Warn(this, ex.Message, null);
            }
        }

        private void ShowToast(string aText)
        {
            txtToast.Text = aText;
            toast.Visibility = Visibility.Visible;
            // Stopping before starting restarts the interval, so each new toast stays up its full
            // three seconds.
            _toastTimer.Stop();
            _toastTimer.Start();
        }

        private void Remove()
        {
            if (!_canEdit || _current == null)
                return;

            try
            {
                // Declining the question leaves everything as it is.
                if (!MessageDialog.Ask(this, T.Get("msgAskDelRecords"), null))
                    return;

                VoucherListItem lItem = _current;
                // Position in the visible list is taken before the delete, so the next selection
                // stays close to the removed item.
                List<VoucherListItem> lVisible = lstVouchers.ItemsSource as List<VoucherListItem> ?? new List<VoucherListItem>();
                int lIndex = lVisible.IndexOf(lItem);
                // Only the row is marked deleted; the database changes on Save, and the row delete
                // handler enables the save button.
                lItem.Row.Delete();
                _all.Remove(lItem);
                _current = null;

                // Picks the item before the removed one, or the first if it was first, e.g.
                // removing B from [A, B, C] selects A and removing A selects B.
                VoucherListItem lNext = lVisible.Where(i => !ReferenceEquals(i, lItem)).ElementAtOrDefault(Math.Max(0, lIndex - 1));
                ApplyFilter(lNext);
                SetButtons();
            }
            catch (Exception ex)
            {
                DebugLog.Warn("vouchers: verwijderen: " + ex, "Voucher");
                MessageDialog.Warn(this, ex.Message, null);
            }
        }

        private void Print_Click(object sender, RoutedEventArgs e)
        {
            VoucherListItem lItem = _current;
            if (lItem == null)
                return;

            STVOUCHERRow lRow = lItem.Row;
            // A missing end date is passed as null.
            DateTime? lValidTo = lRow.IsNull("valid_to") ? null : (DateTime?)lRow.valid_to;
            try
            {
                // Warnings raised while printing are shown in a dialog owned by this window.
                _label.Print(lItem.Number, lValidTo, m => MessageDialog.Warn(this, m, null));
            }
            catch (Exception ex)
            {
                DebugLog.Warn("vouchers: afdrukken: " + ex, "Voucher");
                MessageDialog.Warn(this, ex.Message, null);
            }
        }

        /// <summary>
        /// Columns bind to raw row fields, so the export shows item ids rather than article names
        /// and includes rows that the list filter hides.
        /// </summary>
        private void BuildExportColumns()
        {
            _exportGrid.Columns.Add(CouponScreenParts.TextColumn(T.Or("lblSequenceno", "Volg Nr"), "voucher_id", 65, true, true, null));
            _exportGrid.Columns.Add(CouponScreenParts.TextColumn(T.Or("lblvouchernumber", "Vouchernummer"), "voucher_nbr", 120, true, true, null));
            _exportGrid.Columns.Add(CouponScreenParts.TextColumn(T.Or("lblarticle", "Artikel"), "item_id", 200, true, false, null));
            _exportGrid.Columns.Add(CouponScreenParts.TextColumn(T.Or("lblvalidfrom", "Geldig vanaf"), "valid_from", 105, true, false, null));
            _exportGrid.Columns.Add(CouponScreenParts.TextColumn(T.Or("lblValidUntilDate", "Vervaldatum"), "valid_to", 105, true, false, null));
            _exportGrid.Columns.Add(CouponScreenParts.TextColumn(T.Or("lblCreatedon", "Aanmaakdatum"), "created_on", 120, true, false, null));
            _exportGrid.Columns.Add(CouponScreenParts.TextColumn(T.Or("lblEmployee", "Personeelslid"), "created_by", 120, true, false, null));
            _exportGrid.Columns.Add(CouponScreenParts.TextColumn(T.Or("lblsingleuse", "Eenmalig gebruik"), "single_use", 70, true, false, null));
            _exportGrid.Columns.Add(CouponScreenParts.TextColumn(T.Or("lblusedon", "Gebruikt op"), "used_on", 120, true, false, null));
            _exportGrid.Columns.Add(CouponScreenParts.TextColumn(T.Or("lblmonday", "Maandag"), "monday", 42, true, false, null));
            _exportGrid.Columns.Add(CouponScreenParts.TextColumn(T.Or("lbltuesday", "Dinsdag"), "tuesday", 42, true, false, null));
            _exportGrid.Columns.Add(CouponScreenParts.TextColumn(T.Or("lblwednesday", "Woensdag"), "wednesday", 42, true, false, null));
            _exportGrid.Columns.Add(CouponScreenParts.TextColumn(T.Or("lblthursday", "Donderdag"), "thursday", 42, true, false, null));
            _exportGrid.Columns.Add(CouponScreenParts.TextColumn(T.Or("lblfriday", "Vrijdag"), "friday", 42, true, false, null));
            _exportGrid.Columns.Add(CouponScreenParts.TextColumn(T.Or("lblsaturday", "Zaterdag"), "saturday", 42, true, false, null));
            _exportGrid.Columns.Add(CouponScreenParts.TextColumn(T.Or("lblsunday", "Zondag"), "sunday", 42, true, false, null));
            _exportGrid.Columns.Add(CouponScreenParts.TextColumn(T.Or("lblNote", "Memo"), "note", 200, true, false, null));
            // DefaultView leaves out rows marked deleted, so vouchers removed but not yet saved
            // are not exported.
            _exportGrid.ItemsSource = _table.DefaultView;
        }

        private void Excel()
        {
            try
            {
                ExcelExport.Save(this, _exportGrid, T.Or("lblvouchers", "Vouchers"), (Application.Current as App)?.ClientSettings,
                    T.Or("lblvouchers", "Vouchers"), null, null);
            }
            catch (Exception ex)
            {
                MessageDialog.Warn(this, ex.Message, null);
            }
        }

        protected override void OnClosing(CancelEventArgs e)
        {
            if (!_closeWithoutAsking && btnSave.IsEnabled)
            {
                // A null answer (dialog cancelled) keeps the window open; "don't save" closes it
                // and drops the changes.
                bool? lChoice = MessageDialog.AskChoice(this, T.Or("msgSaveChanges", "Wijzigingen opslaan?"), null,
                    T.Or("btnSave", "Opslaan"), T.Or("btnDontSave", "Niet opslaan"));
                if (!lChoice.HasValue)
                {
                    e.Cancel = true;
                    return;
                }
                if (lChoice.Value)
                {
                    e.Cancel = true;
                    // Save calls Close, which WPF does not allow while a close is already in
                    // progress, so this close is cancelled and Save is queued to run afterwards.
                    Dispatcher.BeginInvoke(new Action(Save));
                    return;
                }
            }
            // Stops the toast timer so it cannot tick after the window is gone.
            _toastTimer.Stop();
            base.OnClosing(e);
        }
    }
}
