using System;
using System.Text.RegularExpressions;
using Drabezo.TorveNo.DataLayer;
using Drabezo.TorveNo.DataLayer.DLMemberTableAdapters;

namespace Drabezo.TorveNo.BusinessLayer
{
    /// <summary>
    /// A single movement of a member's store credit (top-up, POS purchase, ...).
    /// </summary>
    public class MemberCredit : BusinessObject
    {
        private readonly DLMember.STMEMBERCREDITRow _row;

        /// <summary>
        /// Kind of a credit movement, derived from the stored fields.
        /// </summary>
        public enum CreditKind
        {
            TopUp,
            WebshopPurchase,
            Reservation,
            Cancellation,
            PosSale,
            Machine,
            Other
        }

        public int Id { get { return _row.credit_sequence_id; } }
        public int MemberId { get { return _row.member_id; } }

        /// <summary>
        /// Webshop orders are booked with a plain note (e.g. "Order Nr.1234") and no order id.
        /// </summary>
        private static readonly Regex OrderNote = new Regex(@"^\s*(Order\s*N(r|o)\.?|Commande\s*N°?|Bestelling\s*(N(r|o)\.?)?)\s*(?<nr>\d+)\s*$", RegexOptions.IgnoreCase | RegexOptions.Compiled);

        /// <summary>
        /// Reservation refunds are booked with a note like "Guest course X: 01/01/2026 10:00 (A)".
        /// </summary>
        private static readonly Regex ReservationNote = new Regex(@"\d{2}[-/]\d{2}[-/]\d{4}\s+\d{1,2}:\d{2}\s*\(.*\)\s*$", RegexOptions.Compiled);

        public MemberCredit(ConnectedUser aConnectedUser, DLMember.STMEMBERCREDITRow aRow)
        {
            ConnectedUser = aConnectedUser;
            _row = aRow;
        }

        public MemberCredit(ConnectedUser aConnectedUser, int sequenceId)
        {
            ConnectedUser = aConnectedUser;
            using (var tableAdapter = TableAdapters.MemberCreditTableAdapter)
            {
                DLMember.STMEMBERCREDITDataTable table = tableAdapter.GetDataBySequenceNo(sequenceId);
                // An unknown sequence id raises MemberCreditNotFound instead of leaving _row null.
                if (table.Rows.Count == 0)
                {
                    throw new BLException(ReturnCodes.MemberCreditNotFound);
                }
                _row = (DLMember.STMEMBERCREDITRow)table.Rows[0];
            }
        }

        /// <summary>
        /// Saves the (new) credit movement.
        /// </summary>
        public void Update()
        {
            using (var tableAdapter = TableAdapters.MemberCreditTableAdapter)
            {
                tableAdapter.Update(_row);
            }
        }

        public decimal Amount
        {
            get { return _row.amount; }
            set { _row.amount = value; }
        }

        public DateTime CreatedOn
        {
            get { return _row.created_on; }
            set { _row.created_on = value; }
        }

        public int PayId
        {
            // A missing pay_id reads as 0, which Kind treats as "no payment".
            get { return _row.Ispay_idNull() ? 0 : _row.pay_id; }
            set { _row.pay_id = value; }
        }

        public int? OrderId
        {
            get { return _row.Isweb_order_idNull() ? (int?)null : _row.web_order_id; }
            set
            {
                if (value == null)
                {
                    _row.Setweb_order_idNull();
                    return;
                }
                _row.web_order_id = value.Value;
            }
        }

        public string Note
        {
            // A null note reads as empty so the regex matches and Trim calls in Kind and
            // Description never see null.
            get { return _row.IsnoteNull() ? string.Empty : _row.note; }
            set { _row.note = value; }
        }

        public string CreatedBy
        {
            get { return _row.created_by; }
            set { _row.created_by = value; }
        }

        public int PosPointId
        {
            get { return _row.pos_point_id; }
            set { _row.pos_point_id = value; }
        }

        public int OwnerId
        {
            get { return _row.owner_id; }
            set { _row.owner_id = value; }
        }

        /// <summary>
        /// The reservation/participation this credit belongs to, if any.
        /// </summary>
        public int? ReservationId
        {
            // A null and a zero set_sequence_no both mean "no reservation", so callers only need
            // to test for null.
            get { return _row.Isset_sequence_noNull() || _row.set_sequence_no == 0 ? (int?)null : _row.set_sequence_no; }
        }

        /// <summary>
        /// The debet (bill) this credit belongs to, if any.
        /// </summary>
        public int? BillId
        {
            // As with ReservationId, a zero bill_id is treated the same as a null one.
            get { return _row.Isbill_idNull() || _row.bill_id == 0 ? (int?)null : _row.bill_id; }
        }

        /// <summary>
        /// The webshop order number this credit refers to, derived from the order id or its booking note.
        /// </summary>
        public int? OrderNumber
        {
            get
            {
                // A stored order id always wins over the note; the note is only parsed for
                // bookings that carry no id.
                if (OrderId != null)
                {
                    return OrderId;
                }
                Match match = OrderNote.Match(Note);
                int number;
                // A number too large for an int fails TryParse and yields null instead of
                // throwing, as does an empty note.
                return match.Success && int.TryParse(match.Groups["nr"].Value, out number) ? number : (int?)null;
            }
        }

        /// <summary>
        /// The kind of this credit movement, derived from the stored fields.
        /// </summary>
        public CreditKind Kind
        {
            get
            {
                // A zero amount counts as not positive, so it falls into the spending kind of
                // whichever rule matches first.
                bool positive = Amount > 0;
                // The order of these checks is the precedence: an order number beats a
                // reservation, which beats a bill or POS point, which beats a payment; reordering
                // them changes how mixed rows are classified.
                if (OrderNumber != null)
                {
                    return positive ? CreditKind.TopUp : CreditKind.WebshopPurchase;
                }
                if (ReservationId != null || ReservationNote.IsMatch(Note))
                {
                    return positive ? CreditKind.Cancellation : CreditKind.Reservation;
                }
                if (BillId != null || PosPointId > 0)
                {
                    return positive ? CreditKind.TopUp : CreditKind.PosSale;
                }
                if (PayId > 0)
                {
                    return positive ? CreditKind.TopUp : CreditKind.Other;
                }
                // No note and a single-word created-by: booked by a machine rather than a user.
                if (Note.Trim().Length == 0 && CreatedBy.Trim().Length > 0 && CreatedBy.Trim().IndexOf(' ') < 0)
                {
                    // For example, a created-by of "sync" with no note is Machine, while "Jan
                    // Smit" falls through to Other.
                    return positive ? CreditKind.TopUp : CreditKind.Machine;
                }
                // Other is returned for both signs here, unlike the rules above.
                return CreditKind.Other;
            }
        }

        /// <summary>
        /// A human-readable description of this movement, cleaned of internal booking conventions.
        /// </summary>
        public string Description
        {
            get
            {
                string text = Note.Trim();
                // Webshop order notes carry nothing beyond the order number, so they describe as
                // an empty string.
                if (OrderNote.IsMatch(text))
                {
                    return string.Empty;
                }
                if (Kind == CreditKind.Cancellation)
                {
                    // Drop a short prefix ending in ": " from refund notes.
                    int separator = text.IndexOf(": ", StringComparison.Ordinal);
                    // The prefix is only dropped when ": " appears within the first 20 characters
                    // and not at the start, so a longer text or a time such as "10:00" with no
                    // space is kept whole.
                    if (separator > 0 && separator < 20)
                    {
                        text = text.Substring(separator + 2).Trim();
                    }
                }
                // Checked after the refund prefix is removed, so a note may lose both prefixes.
                if (text.StartsWith("Type -2 (club balance)", StringComparison.OrdinalIgnoreCase))
                {
                    text = text.Substring("Type -2 (club balance)".Length).Trim();
                }
                return text;
            }
        }
    }
}
