/*
 * Edits one row of the clubs table in a modal dialog. The constructor either fills the form from
 * the row whose owner matches the club id or fills defaults for a new club, then snapshots the
 * form. Save_Click validates the form and writes it into a new or existing row, then pushes the
 * table through the clubs object. On success it audits either the added club or the before/after
 * pairs of the two snapshots, and closes with a true dialog result. Admin mode, switched on at
 * construction or by a key chord, decides whether the invoicing id is written and whether the
 * module switches can be changed.
 */
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Input;

using Drabezo.TorveNo.BusinessLayer;
using static Drabezo.TorveNo.DataLayer.DLGeneral;

namespace ClubMaintenance
{
    /// <summary>
    /// Add or change one club's data. Country is a dropdown over the country catalogue; a club whose country is
    /// not in that catalogue keeps its free text, shown and saved unchanged. The invoicing id and the module
    /// switches (allow_*) can only be changed in admin mode.
    /// </summary>
    public partial class ClubEditWindow : Window
    {
        private readonly ConnectedUser _user;
        private readonly int _clubId;                  // 0 = new club
        private bool _adminMode;                       // invoicing id and module switches editable
        /// <summary>
        /// The form's values in field order, taken before the edit; compared with a second snapshot after the
        /// save to audit the changed fields.
        /// </summary>
        private readonly List<(string Field, string Value)> _before;

        /// <summary>
        /// An id of 0 or less opens an empty form for a new club; a positive id loads that club's
        /// row, and a missing row falls back to the new-club defaults.
        /// </summary>
        public ClubEditWindow(ConnectedUser aUser, int aClubId, bool aAdminMode = false)
        {
            InitializeComponent();
            _user = aUser;
            _clubId = aClubId;
            SetAdminMode(aAdminMode);
            // Dragging starts only when the press lands on a Border, so clicks on inputs keep
            // their normal behaviour; DragMove throws when the button is no longer down, which the
            // empty catch absorbs.
            MouseLeftButtonDown += (s, e) =>
            {
                if (e.ButtonState == MouseButtonState.Pressed && e.OriginalSource is System.Windows.Controls.Border)
                {
                    try { DragMove(); } catch { }
                }
            };

            // If the catalogue cannot be loaded, the dropdown stays empty and Fill still shows the
            // stored country as free text.
            try { cmbCountry.ItemsSource = Drabezo.TorveNo.BusinessLayer.Countries.GetAll(); } catch { }

            if (_clubId > 0) Fill(Table.FindByowner(_clubId));
            else FillDefaults();

            // Taken after filling, so the audit compares the stored values with what is saved; for
            // a new club it is taken but the audit does not use it.
            _before = Snapshot();

            // Focus waits for Loaded, when the window and its controls are shown.
            Loaded += (s, e) =>
            {
                txtName.Focus();
                txtName.SelectAll();
            };
        }

        /// <summary>
        /// Save_Click pairs the entries of two calls by position, so both calls must keep the same
        /// order and count; a checkbox in the indeterminate state counts as off.
        /// </summary>
        private List<(string Field, string Value)> Snapshot()
        {
            string Check(System.Windows.Controls.CheckBox c) => Audit.OnOff(c.IsChecked.GetValueOrDefault());
            return new List<(string, string)>
            {
                (T.Get("lblName"), txtName.Text.Trim()),
                (T.Get("lblAddress"), txtAddress.Text.Trim()),
                (T.Get("lblZip"), txtZip.Text.Trim()),
                (T.Get("lblCity"), txtCity.Text.Trim()),
                (T.Get("lblCountry"), cmbCountry.SelectedValue as string ?? cmbCountry.Text?.Trim() ?? string.Empty),
                (T.Get("lblRegion"), txtRegion.Text.Trim()),
                (T.Get("lblPhone"), txtPhone.Text.Trim()),
                (T.Get("lblEmail"), txtEmail.Text.Trim()),
                (T.Get("lblMemberIdStart"), txtMemberStart.Text.Trim()),
                (T.Get("lblMemberIdEnd"), txtMemberEnd.Text.Trim()),
                (T.Get("lblSequenceNo"), txtSequence.Text.Trim()),
                (T.Get("lblInvoicingId"), txtInvoicingId.Text.Trim()),
                (T.Get("lblActive"), Check(chkActive)),
                (T.Get("lblModuleMembers"), Check(chkMembers)),
                (T.Get("lblModuleCheckIn"), Check(chkCheckIn)),
                (T.Get("lblModuleSubscriptions"), Check(chkSubs)),
                (T.Get("lblModuleSaleSub"), Check(chkMemberPays)),
                (T.Get("lblModuleInvoices"), Check(chkInvoices)),
                (T.Get("lblModulePlanner"), Check(chkPlanner)),
                (T.Get("lblModulePos"), Check(chkPos)),
                (T.Get("lblModuleSales"), Check(chkSales)),
                (T.Get("lblModuleChatbot"), Check(chkChatbot)),
            };
        }

        /// <summary>
        /// Calls GetData on each access rather than holding the table in a field.
        /// </summary>
        private STDBPROFILEDataTable Table => (STDBPROFILEDataTable)_user.Clubs.GetData(false);

        /// <summary>Highest owner in the clubs table = the sequence number of the most recently added club.</summary>
        private int MaxOwner()
        {
            int lMax = 0;
            // Deleted rows are read through their original version, since reading a deleted row's
            // current value throws, and their owner still counts. Example: owners 1, 2 and 5 with
            // 5 deleted give 5. Null or non-numeric owners are skipped, and an empty table gives
            // 0.
            foreach (DataRow lRow in Table.Rows)
            {
                object lOwner = lRow.RowState == DataRowState.Deleted ? lRow["owner", DataRowVersion.Original] : lRow["owner"];
                int lOwnerId;
                if (lOwner != null && lOwner != System.DBNull.Value && int.TryParse(System.Convert.ToString(lOwner), out lOwnerId) && lOwnerId > lMax) lMax = lOwnerId;
            }
            return lMax;
        }

        private void FillDefaults()
        {
            // The shown id and the default sequence number are the next owner, e.g. 6 after a
            // highest owner of 5.
            int lNext = MaxOwner() + 1;
            lblTitle.Text = T.Get("lblNewClub");
            lblSubtitle.Text = $"{T.Get("lblClubId")} {lNext}";
            // default to the country of club 1
            string lHome = null;
            // A missing club 1 or a failed lookup leaves null, so no country is preselected.
            try { lHome = _user.Clubs.FindByClubId(1)?.CountryCode; } catch { }
            cmbCountry.SelectedValue = lHome;
            txtMemberStart.Text = "1";
            txtSequence.Text = lNext.ToString();
            // New clubs start active with most modules on; sales and chatbot start off.
            chkActive.IsChecked = chkMembers.IsChecked = chkCheckIn.IsChecked = chkSubs.IsChecked = chkMemberPays.IsChecked = true;
            chkInvoices.IsChecked = chkPlanner.IsChecked = chkPos.IsChecked = true;
            chkSales.IsChecked = chkChatbot.IsChecked = false;
        }

        private void Fill(DataRow r)
        {
            if (r == null) { FillDefaults(); return; }

            lblTitle.Text = Text(r, "name");
            lblSubtitle.Text = $"{T.Get("lblClubId")} {_clubId}";
            txtName.Text = Text(r, "name");
            txtAddress.Text = Text(r, "address");
            txtZip.Text = Text(r, "zip");
            txtCity.Text = Text(r, "city");
            // A code not in the catalogue leaves SelectedValue null, which is how an off-catalogue
            // country is detected on the next line.
            cmbCountry.SelectedValue = Text(r, "country");
            if (cmbCountry.SelectedValue == null && Text(r, "country").Length > 0)
                cmbCountry.Text = Text(r, "country");   // free text on record, outside the catalogue — shown as-is
            txtRegion.Text = Text(r, "region");
            txtPhone.Text = Text(r, "telephone_nbr");
            txtEmail.Text = Text(r, "email_address");
            txtMemberStart.Text = Text(r, "member_id_start");
            txtMemberEnd.Text = Text(r, "member_id_end");
            txtSequence.Text = Text(r, "sequence_no");
            txtInvoicingId.Text = Text(r, "club_member_id");
            chkActive.IsChecked = Flag(r, "active");
            chkMembers.IsChecked = Flag(r, "allow_members");
            chkCheckIn.IsChecked = Flag(r, "allow_checkin");
            chkSubs.IsChecked = Flag(r, "allow_subs");
            chkMemberPays.IsChecked = Flag(r, "allow_member_pays");
            chkInvoices.IsChecked = Flag(r, "allow_invoices");
            chkPlanner.IsChecked = Flag(r, "allow_planner");
            chkPos.IsChecked = Flag(r, "allow_pos");
            chkSales.IsChecked = Flag(r, "allow_sales");
            chkChatbot.IsChecked = Flag(r, "allow_chatbot");
        }

        /// <summary>
        /// Both helpers tolerate a column the table lacks or a null value: Text then gives an empty
        /// string and Flag gives false.
        /// </summary>
        private static string Text(DataRow r, string aColumn) =>
            r.Table.Columns.Contains(aColumn) && !r.IsNull(aColumn) ? System.Convert.ToString(r[aColumn]).Trim() : string.Empty;
        private static bool Flag(DataRow r, string aColumn) =>
            r.Table.Columns.Contains(aColumn) && !r.IsNull(aColumn) && System.Convert.ToBoolean(r[aColumn]);

        /// <summary>
        /// Validation runs before the table is touched, so an invalid form leaves every row
        /// unchanged.
        /// </summary>
        private void Save_Click(object sender, RoutedEventArgs e)
        {
            string lError = Validate();
            if (lError != null) { ShowError(lError); return; }

            STDBPROFILEDataTable lTable = Table;
            STDBPROFILERow lRow = null;
            bool lIsNew = _clubId <= 0;
            try
            {
                if (lIsNew)
                {
                    lRow = lTable.NewSTDBPROFILERow();
                    // The owner is computed again here rather than taken from the subtitle, so it
                    // reflects the table at save time.
                    lRow.owner = MaxOwner() + 1;
                    // Columns outside the form get fixed starting values: empty strings, adding
                    // and removing members on, ticket desk off.
                    lRow.url = "";
                    lRow.email_display_name = "";
                    lRow.allow_add_members = true;
                    lRow.allow_remove_members = true;
                    lRow.bank_account_nbr = "";
                    lRow.bank_bic = "";
                    lRow.bank_creditor_id = "";
                    lRow.fin_code = "";
                    lRow.vat = "";
                    lRow.allow_ticketdesk = false;
                }
                else
                {
                    lRow = lTable.FindByowner(_clubId);
                    if (lRow == null) { ShowError(T.Get("msgClubNotFound", _clubId, "", "")); return; }
                }

                lRow.name = txtName.Text.Trim();
                lRow.address = txtAddress.Text.Trim();
                lRow.zip = txtZip.Text.Trim();
                // City and region go through Set, which skips columns the table lacks; the other
                // fields are written through typed properties.
                Set(lRow, "city", txtCity.Text.Trim());
                // the catalogue's code; free text kept when a country off that catalogue is on record
                lRow.country = cmbCountry.SelectedValue as string ?? cmbCountry.Text?.Trim() ?? string.Empty;
                Set(lRow, "region", txtRegion.Text.Trim());
                lRow.telephone_nbr = txtPhone.Text.Trim();
                lRow.email_address = txtEmail.Text.Trim();
                // Validate has already ensured this is a whole number of at least 1, so Parse does
                // not throw here.
                lRow.member_id_start = long.Parse(txtMemberStart.Text.Trim());
                // Empty or non-numeric text stores a database null instead of a number.
                SetInt(lRow, "member_id_end", txtMemberEnd.Text);
                SetInt(lRow, "sequence_no", txtSequence.Text);
                if (_adminMode) SetInt(lRow, "club_member_id", txtInvoicingId.Text);   // admin mode only
                // Checkbox values are written in either mode; with the modules panel disabled they
                // hold the values loaded by Fill or FillDefaults.
                lRow.active = chkActive.IsChecked.GetValueOrDefault();
                lRow.allow_members = chkMembers.IsChecked.GetValueOrDefault();
                lRow.allow_checkin = chkCheckIn.IsChecked.GetValueOrDefault();
                lRow.allow_subs = chkSubs.IsChecked.GetValueOrDefault();
                lRow.allow_member_pays = chkMemberPays.IsChecked.GetValueOrDefault();
                lRow.allow_invoices = chkInvoices.IsChecked.GetValueOrDefault();
                lRow.allow_planner = chkPlanner.IsChecked.GetValueOrDefault();
                lRow.allow_pos = chkPos.IsChecked.GetValueOrDefault();
                lRow.allow_sales = chkSales.IsChecked.GetValueOrDefault();
                lRow.allow_chatbot = chkChatbot.IsChecked.GetValueOrDefault();

                // The new row joins the table only after every field is set, so an exception while
                // filling it leaves no half-filled row in the table.
                if (lIsNew) lTable.Rows.Add(lRow);

                Mouse.OverrideCursor = Cursors.Wait;
                // If this throws, the catch below clears the wait cursor and the dialog stays open
                // showing the message.
                _user.Clubs.Update();
            }
            catch (System.Exception ex)
            {
                Mouse.OverrideCursor = null;
                // reload so that rows left from the failed save are discarded
                try { _user.Clubs.Refresh(); } catch { }
                ShowError(ex.Message);
                return;
            }
            finally { Mouse.OverrideCursor = null; }

            // Auditing runs only after a successful update; a new club is logged by owner and
            // name, an edit by the field pairs of the two snapshots.
            if (lIsNew)
            {
                Audit.Log(_user, "auditClubAdded", string.Empty, $"{lRow.owner} {lRow.name}", lRow.owner);
            }
            else
            {
                List<(string Field, string Value)> lAfter = Snapshot();
                // Zip pairs the snapshots by position into (field, old value, new value) triples.
                Audit.LogChanges(_user, "auditClubEdited", _before.Zip(lAfter, (b, a) => (b.Field, b.Value, a.Value)), _clubId);
            }

            // A failed refresh is ignored, since the save itself has already succeeded.
            try { _user.RefreshMyTorveNo("CLUB"); } catch { }

            // A true result closes the dialog and makes ShowDialog return true to the caller.
            DialogResult = true;
        }

        private string Validate()
        {
            // Only the first failing check is reported; its box gets Tag = true as an error mark,
            // which Field_Changed clears on the next edit.
            if (txtName.Text.Trim().Length == 0) { txtName.Tag = true; return T.Get("msgClubNameRequired"); }

            long lStart;
            // The start must be a whole number of at least 1. An empty end is allowed, and a
            // filled end must not be below the start: start 5 with end 3 fails, start 5 with end 5
            // passes.
            if (!long.TryParse(txtMemberStart.Text.Trim(), out lStart) || lStart < 1)
            { txtMemberStart.Tag = true; return T.Get("msgMemberIdRange"); }
            if (txtMemberEnd.Text.Trim().Length > 0)
            {
                long lEnd;
                if (!long.TryParse(txtMemberEnd.Text.Trim(), out lEnd) || lEnd < lStart)
                { txtMemberEnd.Tag = true; return T.Get("msgMemberIdRange"); }
            }
            return null;
        }

        private static void Set(DataRow r, string aColumn, string aValue)
        {
            if (r.Table.Columns.Contains(aColumn)) r[aColumn] = aValue;
        }
        /// <summary>
        /// Text too large for an int, such as 99999999999, also stores a database null.
        /// </summary>
        private static void SetInt(DataRow r, string aColumn, string aText)
        {
            if (!r.Table.Columns.Contains(aColumn)) return;
            int lValue;
            if (int.TryParse((aText ?? string.Empty).Trim(), out lValue)) r[aColumn] = lValue;
            else r[aColumn] = System.DBNull.Value;
        }

        /// <summary>
        /// With admin mode off the invoicing id is read-only and the module switches are disabled.
        /// </summary>
        private void SetAdminMode(bool aOn)
        {
            // The invoicing id also leaves the tab order while it is read-only.
            _adminMode = aOn;
            txtInvoicingId.IsReadOnly = !aOn;
            txtInvoicingId.IsTabStop = aOn;
            pnlModules.IsEnabled = aOn;
        }

        /// <summary>
        /// The admin key chord switches admin mode on and moves to the invoicing id.
        /// </summary>
        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Once admin mode is on, further chords pass through; marking the chord handled keeps
            // its keys from reaching the focused control.
            if (_adminMode || !AdminKey.IsChord(e, _user)) return;
            e.Handled = true;

            SetAdminMode(true);
            txtInvoicingId.Focus();
            txtInvoicingId.SelectAll();
        }

        /// <summary>
        /// Rejects the whole typed composition if any of its characters is not a digit.
        /// </summary>
        private void Digits_PreviewTextInput(object sender, TextCompositionEventArgs e) => e.Handled = !e.Text.All(char.IsDigit);

        /// <summary>
        /// Editing a field clears its error mark and hides any error text.
        /// </summary>
        private void Field_Changed(object sender, System.Windows.Controls.TextChangedEventArgs e)
        {
            if (sender is System.Windows.Controls.TextBox lBox) lBox.Tag = null;
            // Fill's text changes raise this event before Loaded as well; the error label is
            // hidden only once the window has loaded.
            if (IsLoaded) lblError.Visibility = Visibility.Collapsed;
        }

        private void ShowError(string aText)
        {
            lblError.Text = aText;
            lblError.Visibility = Visibility.Visible;
        }
    }
}
