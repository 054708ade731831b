/*
 * Holds one bill for a detail view: it loads the bill's sale lines and payment lines into
 * observable collections and keeps payment edits and removals local until Save writes them back.
 * The constructor fills the pay method list, and Load must succeed before the other members return
 * bill data. Payment rows report edits through their Changed event, and that event and every
 * change to the Payments collection trigger RaiseState, which re-notifies the totals and save
 * flags. Save deletes the removed rows first, then adds or updates the dirty rows, then reloads
 * the bill. An invoiced bill blocks Add, Remove and Save.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.Globalization;
using System.Linq;
using TorveNo.Helpers;
using Drabezo.TorveNo.BusinessLayer;

namespace TorveNo
{
    public sealed class BillDetailViewModel : ObservableObject
    {
        /// <summary>
        /// Error code of a BLException that Save treats as a refusal because the bill is on an
        /// invoice.
        /// </summary>
        private const int InvoicedReadonlyError = 756;

        private readonly ConnectedUser _user;
        private readonly int _billId;
        private Bill _bill;

        /// <summary>
        /// The window sets these callbacks, and every call goes through ?. so a null Ask counts as
        /// a "no" and a null Warn drops the message.
        /// </summary>
        public Func<string, bool> Ask;
        public Action<string> Warn;

        /// <summary>
        /// Stored payment rows that were taken out of Payments but still exist in the store; Save
        /// deletes them, and LoadPayments clears the list.
        /// </summary>
        private readonly List<BillDetailPaymentRow> _deleted = new List<BillDetailPaymentRow>();

        public ObservableCollection<BillDetailSaleRow> SaleLines { get; } = new ObservableCollection<BillDetailSaleRow>();
        public ObservableCollection<BillDetailPaymentRow> Payments { get; } = new ObservableCollection<BillDetailPaymentRow>();
        public ObservableCollection<InvoiceOption> PayMethods { get; } = new ObservableCollection<InvoiceOption>();

        public BillDetailViewModel(ConnectedUser aUser, int aBillId)
        {
            _user = aUser;
            _billId = aBillId;
            // Any add, remove or clear of the payment rows refreshes the paid, open and save-state
            // bindings.
            Payments.CollectionChanged += ((s, e) => RaiseState());
            FillPayMethods();
        }

        private Employee Emp { get { return _user?.CurrentEmployee; } }

        /// <summary>
        /// Falls back to the current culture's two-decimal number format when the user's rounding
        /// call throws.
        /// </summary>
        private string Money(decimal a)
        {
            try { return _user.RoundMoneyNoRuleCurrency(a); }
            catch { return a.ToString("N2"); }
        }

        public int BillId { get { return _billId; } }
        public bool HasChanges { get; private set; }

        public bool IsInvoiced { get { return _bill?.IsInvoiced == true; } }
        public bool IsEditable { get { return !IsInvoiced; } }
        public bool AllowMemberPay { get { return Emp?.AllowMemberPay == true; } }
        public bool CanAdd { get { return IsEditable && AllowMemberPay; } }
        public bool CanRemove { get { return IsEditable && Emp?.AllowPosDelete == true; } }
        /// <summary>
        /// True while a removal is waiting or any row has unsaved edits; the window uses it to
        /// decide whether to offer saving on close.
        /// </summary>
        public bool HasPendingChanges { get { return _deleted.Count > 0 || Payments.Any(p => p.IsDirty); } }
        public bool CanSave { get { return AllowMemberPay && !IsInvoiced && HasPendingChanges; } }

        public string Title { get { return T.Or("lblTicketCaption", "Ticket") + " " + _billId; } }

        public string DateLine
        {
            get
            {
                if (_bill == null) return string.Empty;
                // The quoted slashes keep a literal '/' whatever date separator the culture uses.
                string when = _bill.CreatedOn.ToString("dddd dd'/'MM'/'yyyy HH:mm",
                    CultureInfo.CurrentUICulture);
                return string.IsNullOrWhiteSpace(_bill.CreatedBy)
                    ? when
                    : when + " · " + _bill.CreatedBy;
            }
        }

        public int MemberId { get { return _bill?.MemberId ?? 0; } }
        public bool HasMember { get { return MemberId > 0; } }
        public string MemberName
        {
            get
            {
                if (!string.IsNullOrWhiteSpace(_bill?.MemberName))
                    return _bill.MemberName.Trim();
                return T.Or("lblmember", "Lid") + " " + MemberId;
            }
        }
        public string MemberNumberText { get { return T.Or("lblMemberShort", "Lid") + " " + MemberId; } }
        /// <summary>
        /// Takes the first letter of the first and last words and upper-cases them, so "ab cd ef"
        /// gives "AE", a single word gives one letter, and an empty or missing name gives "#".
        /// </summary>
        public string MemberInitials
        {
            get
            {
                string[] parts = (_bill?.MemberName ?? string.Empty)
                    .Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                if (parts.Length == 0) return "#";
                return (parts[0].Substring(0, 1)
                        + (parts.Length > 1 ? parts[parts.Length - 1].Substring(0, 1) : string.Empty)
                    ).ToUpperInvariant();
            }
        }

        public int InvoiceId { get { return _bill?.InvoiceId ?? 0; } }
        public string InvoiceText { get { return InvoiceId > 0 ? InvoiceId.ToString() : string.Empty; } }

        private decimal Total { get { return _bill?.Amount ?? 0m; } }
        private decimal Paid { get { return Payments.Sum(p => p.Amount); } }
        /// <summary>
        /// Open is negative when the payments exceed the bill amount.
        /// </summary>
        private decimal Open { get { return Total - Paid; } }

        public string TotalText { get { return Money(Total); } }
        public string PaidText { get { return Money(Paid); } }
        /// <summary>
        /// Shows zero instead of a negative open amount; OpenNote reports the overpayment instead,
        /// so for a total of 50 and payments of 60 this shows 0 and OpenNote shows the overpaid
        /// label with 10.
        /// </summary>
        public string OpenText { get { return Money(Open > 0 ? Open : 0m); } }
        public bool IsOpen { get { return Open > 0m; } }
        public string OpenNote
        {
            get
            {
                if (Open > 0m) return string.Empty;
                return Open < 0m
                    ? T.Or("lblOverpaid", "te veel betaald") + " " + Money(-Open)
                    : T.Or("lblFullyPaid", "volledig betaald");
            }
        }
        public string StatusText
        {
            get
            {
                return IsOpen
                    ? T.Or("lblOpenAmount", "Open") + " " + OpenText
                    : T.Or("lblpaid", "Betaald");
            }
        }

        public string SaleTotalText { get { return Money(SaleLines.Sum(s => s.Amount)); } }
        public string ArticlesTitle { get { return T.Or("lblArticles", "Artikels") + " (" + SaleLines.Count + ")"; } }
        public string PaymentsTitle { get { return T.Or("lblPayments", "Betalingen") + " (" + Payments.Count + ")"; } }

        private void FillPayMethods()
        {
            try
            {
                // Deleted rows are skipped because reading their current field values throws in
                // ADO.NET.
                foreach (DataRow row in _user.PayMethods.GetData(false, true).Rows)
                {
                    if (row.RowState == DataRowState.Deleted) continue;
                    PayMethods.Add(new InvoiceOption
                    {
                        Id = Convert.ToInt32(row["pay_id"]),
                        Text = Convert.ToString(row["description"])
                    });
                }
            }
            catch (Exception ex) { DebugLog.Warn("rekening: betaalwijzen: " + ex.Message, "Pos"); }
        }

        private string PayName(int aPayId)
        {
            InvoiceOption option = PayMethods.FirstOrDefault(o => (int)o.Id == aPayId);
            // A positive id that is missing from the list is shown as a removed method with its
            // id, and zero or a negative id as no method.
            return option?.Text ?? UnknownPayName(aPayId);
        }

        private static string UnknownPayName(int aPayId)
        {
            return aPayId > 0
                ? T.Or("lblRemovedPayMethod", "Verwijderde betaalwijze") + " (" + aPayId + ")"
                : T.Or("lblNoPayMethod", "Geen betaalwijze");
        }

        /// <summary>
        /// Returns false after a warning only when the bill itself cannot be built; a failure while
        /// reading sale lines is only logged, so the view still opens with the lines read so far.
        /// </summary>
        public bool Load()
        {
            try { _bill = new Bill(_user, _billId); }
            catch (Exception ex)
            {
                DebugLog.Warn("rekening " + _billId + ": " + ex.Message, "Pos");
                Warn?.Invoke(T.Get("msgNotFound", _billId.ToString(), "", ""));
                return false;
            }

            SaleLines.Clear();
            try
            {
                foreach (MemberPayment line in _bill.SaleLines)
                    SaleLines.Add(new BillDetailSaleRow
                    {
                        Quantity = line.Quantity,
                        Description = line.Description ?? string.Empty,
                        Amount = line.TotalAmount,
                        AmountText = Money(line.TotalAmount),
                        CreatedOn = line.CreatedOn
                    });
            }
            catch (Exception ex) { DebugLog.Warn("rekening " + _billId + ": verkooplijnen: " + ex.Message, "Pos"); }

            LoadPayments();
            RaiseHeader();
            return true;
        }

        /// <summary>
        /// Rebuilds the payment rows from the stored bill and drops any pending removals, so
        /// unsaved edits are lost.
        /// </summary>
        private void LoadPayments()
        {
            _deleted.Clear();
            Payments.Clear();
            foreach (BillItem item in _bill.BillItems)
            {
                // A payment whose method is missing from the list gets a placeholder option so
                // that its row still has a matching choice.
                if (!PayMethods.Any(o => (int)o.Id == item.PayMethodId))
                    PayMethods.Add(new InvoiceOption { Id = item.PayMethodId, Text = UnknownPayName(item.PayMethodId) });
                AddRow(new BillDetailPaymentRow(item));
            }
            RaiseState();
        }

        /// <summary>
        /// Each row gets the name and money formatters and reports its edits here; Remove unhooks
        /// Changed again.
        /// </summary>
        private void AddRow(BillDetailPaymentRow aRow)
        {
            aRow.PayName = PayName;
            aRow.Money = Money;
            aRow.Changed += RaiseState;
            Payments.Add(aRow);
        }

        /// <summary>
        /// These strings must match the property names exactly, or a renamed property stops
        /// refreshing in the view.
        /// </summary>
        private void RaiseHeader()
        {
            string[] props =
            {
                "DateLine", "MemberId", "HasMember", "MemberName", "MemberNumberText", "MemberInitials",
                "InvoiceId", "InvoiceText", "IsEditable", "CanAdd", "CanRemove",
                "TotalText", "SaleTotalText", "ArticlesTitle"
            };
            foreach (string p in props) OnPropertyChanged(p);
        }

        private void RaiseState()
        {
            string[] props =
            {
                "IsInvoiced", "HasPendingChanges", "CanSave",
                "PaidText", "OpenText", "IsOpen", "OpenNote", "StatusText", "PaymentsTitle"
            };
            foreach (string p in props) OnPropertyChanged(p);
        }

        /// <summary>
        /// Callers return at once when this is true; the warning fills the placeholder with "bill →
        /// invoice".
        /// </summary>
        private bool RefuseWhenInvoiced()
        {
            if (!IsInvoiced) return false;
            Warn?.Invoke(string.Format(
                T.Or("msgbillinvoicedreadonly",
                    "Deze rekening(en) staan op een factuur en kunnen niet meer gewijzigd of verwijderd worden: {0}. Verwijder eerst de factuur."),
                string.Format("{0} → {1}", _billId, _bill.InvoiceId.Value)));
            return true;
        }

        /// <summary>
        /// Splits the read-only message around its {0} placeholder so the view can place the
        /// reference between the two halves; "A {0} B" gives "A " and " B", and a template without
        /// {0} gives the whole text plus a space, then an empty string.
        /// </summary>
        private string[] InvoicedParts
        {
            get
            {
                string template = T.Or("msgbillinvoicedreadonly",
                    "Deze rekening(en) staan op een factuur en kunnen niet meer gewijzigd of verwijderd worden: {0}. Verwijder eerst de factuur.");
                int at = template.IndexOf("{0}", StringComparison.Ordinal);
                return at < 0
                    ? new[] { template + " ", string.Empty }
                    : new[] { template.Substring(0, at), template.Substring(at + 3) };
            }
        }
        public string InvoicedBefore { get { return InvoicedParts[0]; } }
        public string InvoicedAfter { get { return InvoicedParts[1]; } }

        /// <summary>
        /// Returns null when the bill is invoiced, the employee may not record member payments, or
        /// no bill is loaded.
        /// </summary>
        public BillDetailPaymentRow Add()
        {
            if (RefuseWhenInvoiced()) return null;
            if (!(Emp?.AllowMemberPay ?? false) || _bill == null) return null;
            // The new line proposes the remaining amount: for a total of 80 and payments of 50 it
            // gets 30, and with payments of 90 it gets 0.
            decimal open = _bill.Amount - Paid;
            var row = new BillDetailPaymentRow(DefaultPayId(),
                open > 0 ? open : 0m, _bill.BookDate, Emp.FullName);
            AddRow(row);
            RaiseState();
            return row;
        }

        /// <summary>
        /// Picks the first non-deleted pay method and falls back to 1 when there is none or the
        /// lookup throws.
        /// </summary>
        private int DefaultPayId()
        {
            try
            {
                foreach (DataRow row in _user.PayMethods.GetData(false).Rows)
                {
                    if (row.RowState == DataRowState.Deleted) continue;
                    return Convert.ToInt32(row["pay_id"]);
                }
            }
            catch { }
            return 1;
        }

        /// <summary>
        /// Needs permission, a row and a "yes" from Ask; a new row that was never stored is just
        /// dropped from the list.
        /// </summary>
        public void Remove(BillDetailPaymentRow aRow)
        {
            if (RefuseWhenInvoiced()) return;
            if (!(Emp?.AllowPosDelete ?? false) || aRow == null) return;
            if (!(Ask?.Invoke(T.Get("msgAskDelRecords")) ?? false)) return;
            Payments.Remove(aRow);
            aRow.Changed -= RaiseState;
            if (!aRow.IsNew) _deleted.Add(aRow);   // eigenlijk verwijderen bij het opslaan
            RaiseState();
        }

        /// <summary>
        /// Writes removals before the dirty rows. HasChanges is set after each write so that the
        /// window's caller learns something was stored, even if a later write fails.
        /// </summary>
        public void Save()
        {
            if (RefuseWhenInvoiced()) return;
            try
            {
                foreach (BillDetailPaymentRow row in _deleted)
                {
                    row.Item.Delete();
                    HasChanges = true;
                }
                _deleted.Clear();

                foreach (BillDetailPaymentRow row in Payments.Where(p => p.IsDirty).ToList())
                {
                    if (row.IsNew)
                    {
                        // The current employee's name is preferred over the name stored on the row
                        // when the row was created.
                        _bill.AddPaymentLine(row.Amount, Emp?.FullName ?? row.CreatedBy,
                            row.PayId, row.BookDate, row.Note);
                    }
                    else
                    {
                        // An existing row copies its edited fields onto its stored item before
                        // saving it.
                        row.Item.PayMethodId = row.PayId;
                        row.Item.BookDate = row.BookDate;
                        row.Item.Amount = row.Amount;
                        row.Item.Note = row.Note;
                        row.Item.Save();
                    }
                    HasChanges = true;
                }
            }
            catch (BLException blEx) when ((int)blEx.ErrorCode == InvoicedReadonlyError)
            {
                Warn?.Invoke(string.Format(
                    T.Or("msgbillinvoicedreadonly",
                        "Deze rekening(en) staan op een factuur en kunnen niet meer gewijzigd of verwijderd worden: {0}. Verwijder eerst de factuur."),
                    _billId));
            }
            catch (Exception ex) { Warn?.Invoke(ex.Message); }

            // The bill is reloaded even after a failed write, so the view shows what was actually
            // stored and the unsaved edits are dropped.
            try
            {
                _bill = new Bill(_user, _billId);
                LoadPayments();
                RaiseHeader();
            }
            catch (Exception ex) { Warn?.Invoke(ex.Message); }
        }
    }
}
