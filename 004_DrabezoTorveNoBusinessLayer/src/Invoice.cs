/*
 * Wraps one row of the invoice header table as a business object and builds everything around it.
 * It loads lines, payments, member and reminder data on demand, logs field changes on save and
 * books payments. It also renders a built-in PDF with iTextSharp, writes a UBL 2.1 document for
 * Peppol and fills an InvoiceFileDescription model. Scalar properties read and write the typed row
 * _row, and nothing reaches the database until Update or a table-adapter call runs. LoadComplete
 * fills the row and several caches in one reader pass; each Preloaded field is handed out once,
 * then cleared, so the same member queries afresh afterwards. Sending to Peppol validates locally,
 * resolves the customer's participant id over HTTP, embeds the PDF in the UBL and records the
 * remote status on the row.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.Linq;
using System.Globalization;
using System.Net.Http;
using System.Security.Cryptography;
using System.Text;
using System.Xml;
using Drabezo.TorveNo.DataLayer;
using iTextSharp.text;
using iTextSharp.text.pdf;

using System.IO;
using System.Threading.Tasks;
using Drabezo.TorveNo.BusinessLayer.Automation;
using Drabezo.TorveNo.BusinessLayer.Codabox;
using Drabezo.TorveNo.BusinessLayer.General.Models;
using Newtonsoft.Json;
using Drabezo.TorveNo.BusinessLayer.General.Mail;
using Drabezo.TorveNo.BusinessLayer.Integrations.Peppol;
using Drabezo.TorveNo.DataLayer.DLPlannerTableAdapters;
using Drabezo.TorveNo.DataLayer.DLPosTableAdapters;
using Microsoft.Data.SqlClient;

namespace Drabezo.TorveNo.BusinessLayer
{
    /// <summary>
    /// Represents an invoice.
    /// </summary>
    public class Invoice : BusinessObject, IEntity
    {
        #region Instance variables
        /// <summary>
        /// The typed header row that every scalar property reads and writes. Changes stay in
        /// memory, with an original and a current version per column, until Update hands the row to
        /// the table adapter; those two versions drive both the Peppol amount lock and the
        /// per-field history log in Update.
        /// </summary>
        private readonly DLPos.STINVOICERow _row;
        // The footer logo resource as base64, the form the footer page event reads.
        private static string InvoiceFooterLogo => Convert.ToBase64String(ClubUtilities.ImageToBytes(Properties.Resources.InvoiceFooterLogo, System.Drawing.Imaging.ImageFormat.Png));
        /// <summary>
        /// Cached InvoicePayment wrappers built from _data_payments. Null means not built yet;
        /// UpdatePaymentLine and DeletePaymentLine reset it to null so the next Payments read
        /// rebuilds from the database.
        /// </summary>
        private List<InvoicePayment> _payments;
        /// <summary>
        /// Cached InvoiceLine wrappers built from mLines. InsertLine resets it together with
        /// mLines, so the next Lines read reloads both from the database.
        /// </summary>
        private List<InvoiceLine> mListLines;
        /// <summary>
        /// Payment rows behind _payments; LoadComplete sets it to a copy of the preloaded table,
        /// otherwise EnsureLinesAndPaymentTables fills it on first use.
        /// </summary>
        private DLPos.STINVOICEPAYMENTDataTable _data_payments;
        /// <summary>
        /// Line rows behind mListLines; LoadComplete sets it to a copy of the preloaded table,
        /// otherwise EnsureLinesAndPaymentTables fills it on first use.
        /// </summary>
        private DLPos.STINVOICELINEDataTable mLines;
        /// <summary>
        /// Bill id found by BillId, meaningful only once mBillIdLoaded is true; it stays null when
        /// no bill references this invoice.
        /// </summary>
        private int? mBillId;
        /// <summary>
        /// Set before the bill query runs, so the search happens once per instance even when it
        /// finds nothing or fails part way.
        /// </summary>
        private bool mBillIdLoaded;
        /// <summary>
        /// Backing cache of the Member property; LoadComplete and LookupAndStorePeppolId assign it
        /// directly so that no separate member query is needed.
        /// </summary>
        private Member mMember;

        // Prefetched by LoadComplete in one round trip instead of a separate query each.
        private DLPos mPreloadedDetails;
        /// <summary>
        /// Reminder status, reminder count and latest reminder date read by LoadComplete.
        /// GetReminderState returns it once and sets it back to null, so a second call reads the
        /// database.
        /// </summary>
        private (InvoiceReminderStatus Status, int Sent, DateTime? LastSentOn)? mPreloadedReminder;
        /// <summary>
        /// Sent items read by LoadComplete when aWithSentItems is set; SentMessages returns the
        /// list once and clears it, after which it queries the adapter.
        /// </summary>
        private List<SentItem> mPreloadedSentItems;
        /// <summary>
        /// Extra line descriptions keyed by line_seq_no, filled on the first ExtraDescriptionOf
        /// call. The dictionary is created before the query, so it is not refilled on later calls,
        /// even when that query failed.
        /// </summary>
        private Dictionary<int, string> mExtraDescriptions;
        /// <summary>
        /// How many times IsStoredPeppolIdStillRegistered asks the directory search before treating
        /// the member's stored id as no longer registered.
        /// </summary>
        private const int StoredPeppolIdAttempts = 3;
        /// <summary>
        /// Pause in milliseconds before each retry of the stored-id search; with three attempts at
        /// most two pauses run, 4000 ms in total.
        /// </summary>
        private const int StoredPeppolIdRetryDelayMs = 2000;

        /// <summary>
        /// Returned when no Peppol id can be resolved for the customer via the lookup. Shown to
        /// the user as-is, so a "not found" stays distinct from a failed check.
        /// </summary>
        public const string PeppolNotRegisteredMessage = "Customer not registered in Peppol";
        #endregion

        #region Constructors
        /// <summary>
        /// Primary key of the row. LookupAndStorePeppolId builds a row with 0 here, and
        /// StructuredMsg only derives a message when this value is above zero.
        /// </summary>
        public int Id
        { get { return _row.invoice_id; } }

        /// <summary>
        /// Looked up in the connected user's InvoiceRelations on every read; null when the relation
        /// is not found. Nothing is cached, so repeated reads repeat the lookup.
        /// </summary>
        public InvoiceRelation Relation
        {
            get { return ConnectedUser.InvoiceRelations.FindById(RelationId); }
        }

        /// <summary>
        /// Raw relation_id of the row; Relation resolves it and CheckValidFrom passes it to the
        /// date check.
        /// </summary>
        public int RelationId
        {
            get { return _row.relation_id; }
        }

        /// <summary>
        /// Gets the creation date of the invoice.
        /// </summary>
        public DateTime CreatedOn
        {
            get { return _row.created_on; }
        }

        /// <summary>
        /// Gets whether the invoice has been printed.
        /// </summary>
        public bool Printed
        {
            get { return _row.printed; }
        }

        /// <summary>
        /// Gets whether the invoice belongs to a member.
        /// </summary>
        public bool HasMemberId
        {
            // Reads only the null flag of member_id, so it stays true for an id whose member no
            // longer exists until the Member getter nulls the id in the row.
            get { return !_row.Ismember_idNull(); }
        }

        /// <summary>
        /// Creates a new instance of class Invoice and loads all the information of the invoice with a specified id.
        /// </summary>
        /// <param name="aConnectedUser">The user who is logged in</param>
        /// <param name="aInvoiceId">The id of the invoice</param>
        public Invoice(ConnectedUser aConnectedUser, int aInvoiceId)
        {
            // Queries the row by id through the invoice table adapter. An empty result becomes
            // BLException InvoiceNotFound, so this constructor never leaves _row unset.
            ConnectedUser = aConnectedUser;
            using (var lTa = TableAdapters.InvoiceTableAdapter)
            {
                DLPos.STINVOICEDataTable lTbl = lTa.GetDataById(aInvoiceId);
                if (lTbl.Rows.Count == 0)
                {
                    throw new BLException(ReturnCodes.InvoiceNotFound);
                }
                _row = (DLPos.STINVOICERow)lTbl.Rows[0];
            }
        }

        /// <summary>
        /// Wraps a row the caller already holds without any query. LoadComplete uses it with a row
        /// read from the database, LookupAndStorePeppolId with a detached in-memory row that is
        /// never saved.
        /// </summary>
        public Invoice(ConnectedUser aConnectedUser, DLPos.STINVOICERow aRow)
        {
            ConnectedUser = aConnectedUser;
            _row = aRow;
        }

        /// <summary>
        /// Loads the invoice header together with everything a detail page needs (lines, payments, member and
        /// reminder status) in a single round trip via <see cref="DLInvoices.ReadComplete"/>. The returned
        /// instance keeps the already loaded tables, so later access does not hit the database again.
        /// </summary>
        public static Invoice LoadComplete(ConnectedUser aConnectedUser, int aInvoiceId, bool aWithSentItems = false)
        {
            // Empty tables that receive the result sets of DLInvoices.ReadComplete in their fixed
            // order: header, lines, payments, one reminder row read by hand, member, and sent
            // items only when aWithSentItems is true.
            var lTbl = new DLPos.STINVOICEDataTable();
            var lDetails = new DLPos();
            var lMemberTbl = new DLMember.STMEMBERDataTable();
            var lSentTbl = aWithSentItems ? new DLPlanner.STSENTITEMSDataTable() : null;
            // Default reminder state, kept when the reminder result set returns no row.
            var lReminder = (status: InvoiceReminderStatus.Default, sent: 0, lastSentOn: (DateTime?)null);

            using (SqlConnection lConn = aConnectedUser.GetConnection())
            using (System.Data.IDataReader lReader = DLInvoices.ReadComplete(lConn, aInvoiceId, aWithSentItems))
            {
                // DataTable.Load consumes one result set and advances the reader to the next, so
                // these three calls take the header, the lines and the payments one after another.
                lTbl.Load(lReader);
                lDetails.STINVOICELINE.Load(lReader);
                lDetails.STINVOICEPAYMENT.Load(lReader);

                // The reminder result set is read field by field: column 0 is the status, column 1
                // the reminder count, and columns 2 to 4 hold the first, second and third reminder
                // dates.
                if (lReader.Read())
                {
                    DateTime? lastSent = null;
                    // Scans from the last reminder date column back to the first and keeps the
                    // first non-null value, which is the latest reminder; with dates only in
                    // columns 2 and 3 the loop stops at column 3.
                    for (int i = 4; i >= 2; i--)
                    {
                        if (!lReader.IsDBNull(i))
                        {
                            lastSent = lReader.GetDateTime(i);
                            break;
                        }
                    }

                    lReminder = (
                        lReader.IsDBNull(0) ? InvoiceReminderStatus.Default : (InvoiceReminderStatus)Convert.ToInt32(lReader.GetValue(0)),
                        lReader.GetInt32(1),
                        lastSent);
                }

                // The reminder set was consumed with Read rather than Load, so the reader does not
                // move on by itself and must be advanced explicitly before the member table is
                // loaded.
                lReader.NextResult();
                lMemberTbl.Load(lReader);

                if (lSentTbl != null)
                {
                    lSentTbl.Load(lReader);
                }
            }

            // Checked after the reader and connection are disposed; without a header row the other
            // tables are discarded and InvoiceNotFound is thrown, as in the id constructor.
            if (lTbl.Rows.Count == 0)
            {
                throw new BLException(ReturnCodes.InvoiceNotFound);
            }

            // The original DLPos goes to mPreloadedDetails for the first LinesAndPayments call,
            // while mLines and _data_payments receive independent copies; handing out the
            // preloaded set, which callers may edit, therefore leaves the cached wrappers' tables
            // untouched.
            var lInvoice = new Invoice(aConnectedUser, (DLPos.STINVOICERow)lTbl.Rows[0])
            {
                mPreloadedDetails = lDetails,
                mPreloadedReminder = lReminder,

                // Keep copies of the loaded tables so later reads never return null.
                mLines = (DLPos.STINVOICELINEDataTable)lDetails.STINVOICELINE.Copy(),
                _data_payments = (DLPos.STINVOICEPAYMENTDataTable)lDetails.STINVOICEPAYMENT.Copy()
            };

            // Build the detail collections right away from the loaded tables.
            lInvoice.mListLines = lInvoice.LinesFromTable();
            lInvoice._payments = lInvoice.PaymentsFromTable();

            // A member is built only when ReadComplete returned a member row; otherwise mMember
            // stays null and the Member property loads it lazily later.
            if (lMemberTbl.Rows.Count > 0)
            {
                lInvoice.mMember = new Member(aConnectedUser, (DLMember.STMEMBERRow)lMemberTbl.Rows[0], false);
            }

            if (lSentTbl != null)
            {
                // Stores an empty list rather than null when sent items were requested but none
                // exist, so SentMessages still returns it without a query on its first read.
                lInvoice.mPreloadedSentItems = new List<SentItem>();
                foreach (DLPlanner.STSENTITEMSRow lRow in lSentTbl.Rows)
                {
                    lInvoice.mPreloadedSentItems.Add(new SentItem(aConnectedUser, lRow));
                }
            }

            return lInvoice;
        }

        /// <summary>
        /// Queries lines and payments of this invoice in one round trip, straight from the database.
        /// </summary>
        private DLPos LoadLinesAndPayments()
        {
            // Builds a new DLPos on every call and fills lines and payments over one connection;
            // the caches are not touched, so each caller decides whether to keep the result.
            var lLinesAndPayments = new DLPos();

            using (SqlConnection lConn = ConnectedUser.GetConnection())
            {
                DLInvoices.FillLinesAndPayments(lConn, Id, lLinesAndPayments.STINVOICELINE, lLinesAndPayments.STINVOICEPAYMENT);
            }

            return lLinesAndPayments;
        }

        /// <summary>
        /// Wraps every row of mLines in an InvoiceLine, in table order. mLines must be set first,
        /// which Lines ensures through EnsureLinesAndPaymentTables and LoadComplete through its
        /// copies.
        /// </summary>
        private List<InvoiceLine> LinesFromTable()
        {
            var lReturn = new List<InvoiceLine>();
            foreach (DLPos.STINVOICELINERow lRow in mLines)
            {
                lReturn.Add(new InvoiceLine(ConnectedUser, lRow));
            }
            return lReturn;
        }

        /// <summary>
        /// Wraps every row of _data_payments in an InvoicePayment, in table order; the same
        /// precondition applies as for LinesFromTable.
        /// </summary>
        private List<InvoicePayment> PaymentsFromTable()
        {
            var lReturn = new List<InvoicePayment>();
            foreach (DLPos.STINVOICEPAYMENTRow lRow in _data_payments)
            {
                lReturn.Add(new InvoicePayment(ConnectedUser, lRow));
            }
            return lReturn;
        }

        /// <summary>
        /// Returns at once when both tables are cached; otherwise one combined query runs and only
        /// the tables still null are taken from it, so a cached lines table survives while the
        /// payments are reloaded, and the other way round.
        /// </summary>
        private void EnsureLinesAndPaymentTables()
        {
            if (mLines != null && _data_payments != null)
            {
                return;
            }

            DLPos lOld = LoadLinesAndPayments();
            if (mLines == null)
            {
                mLines = lOld.STINVOICELINE;
            }

            if (_data_payments == null)
            {
                _data_payments = lOld.STINVOICEPAYMENT;
            }
        }

        /// <summary>
        /// Gets the member to which the invoice belongs.
        /// Null if the invoice does not belong to a member.
        /// </summary>
        public Member Member
        {
            get
            {
                // MemberId reports -1 for an invoice without member, and then no lookup is
                // attempted.
                if (MemberId.Equals(-1))
                {
                    return null;
                }

                try
                {
                    if (mMember == null)
                    {
                        mMember = new Member(ConnectedUser, MemberId, false);
                    }
                }
                catch (BLException)
                {
                    // A failing Member constructor counts as a missing member. Only when
                    // MemberFactory confirms the id is gone is member_id nulled, and only in the
                    // row, so a later Update persists and logs the removal; either way the caller
                    // gets null.
                    if (!ConnectedUser.MemberFactory.ExistsId(MemberId))
                    {
                        _row.Setmember_idNull();
                    }
                    return null;
                }
                return mMember;
            }
        }

        /// <summary>
        /// Gets or sets the eight digit structured message of the invoice.
        /// This message is printed on the invoice with which the member can make an automatic payment (structured messages only work for Belgian banks).
        /// The structured message is calculated with the id of the invoice. Because there is a unique constraint (per club) on the structured message
        /// the banking can automatically be connected to the invoices without using the Garvobex \ Finance \ link receipts menu.
        /// </summary>
        /// <example>
        /// Dim lInvoice As New Invoice(TestHelper.User)
        /// TextBox1.Text = lInvoice.StructuredMsg
        /// </example>
        public string StructuredMsg
        {
            get
            {
                // A null or empty message is derived from Id on read and written into the row, so
                // merely reading it can mark the row as modified; an unsaved row with Id 0 gets no
                // message and reads as empty.
                if ((_row.Isstructured_msgNull() || _row.structured_msg.Length == 0) && Id > 0)
                {
                    _row.structured_msg = ClubUtilities.CalculatedStructuredMsg(Id);
                }

                if (_row.Isstructured_msgNull())
                {
                    return string.Empty;
                }
                return _row.structured_msg;
            }
            set
            { _row.structured_msg = value; }
        }

        /// <summary>
        /// Populates the field structured_msg where it is missing.
        /// </summary>
        public void ProcessStrucMsg()
        {
            // Fills and immediately saves only rows whose creation year passes this test and whose
            // message is null. An empty but non-null message is left alone here, while the
            // StructuredMsg getter would derive one for it.
            if (CreatedOn.Year >= 2018 && _row.Isstructured_msgNull())
            {
                _row.structured_msg = ClubUtilities.CalculatedStructuredMsg(Id);
                using (var lTa = TableAdapters.InvoiceTableAdapter)
                {
                    lTa.Update(_row);
                }
            }
        }

        /// <summary>
        /// Gets or sets the description of the invoice.
        /// Deprecated because of expansion with line items.
        /// </summary>
        /// <example>
        /// Dim lInvoice As New Invoice(TestHelper.User, 1)
        /// TextBox1.Text = Lines(0).Description
        /// Dim lString As New StringBuilder()
        /// Dim lSeq As Integer = 0
        /// For Each lInvoiceLine As InvoiceLine In (From x In lInvoice.Lines Order By x.SeqNo Select x)
        ///     lString.Append(InvoiceLine.Description)
        ///     lString.Append(" ")
        ///     lString.Append(InvoiceLine.Quantity)
        ///     lString.Append(" x ")
        ///     lString.Append(InvoiceLine.UnitPriceExVat)
        /// Next
        /// TextBox1.Text = lString.ToString()
        ///</example>
        [Obsolete("Description is no longer in the STINVOICE table but has moved to the STINVOICELINE table", false)]
        public string Description
        {
            get
            {
                // Always returns an empty string, and the setter discards its value; line text is
                // kept on the invoice lines.
                return string.Empty;
            }
            set
            {
            }
        }

        /// <summary>
        /// Loads every non-null extra_description of this invoice once and answers later calls from
        /// the dictionary. The batch first tests with COL_LENGTH that the column exists and only
        /// then runs the select through sp_executesql, so on a database without that column the
        /// batch returns no rows instead of failing to compile.
        /// </summary>
        public string ExtraDescriptionOf(InvoiceLine aLine)
        {
            if (mExtraDescriptions == null)
            {
                mExtraDescriptions = new Dictionary<int, string>();

                try
                {
                    using (SqlConnection lConn = ConnectedUser.GetConnection())
                    using (SqlCommand lCmd = new SqlCommand(@"IF COL_LENGTH('Pos.STINVOICELINE', 'extra_description') IS NOT NULL
                        EXEC sp_executesql N'SELECT line_seq_no, extra_description FROM Pos.STINVOICELINE WHERE invoice_id = @id AND extra_description IS NOT NULL', N'@id int', @id", lConn))
                    {
                        lCmd.Parameters.AddWithValue("@id", Id);
                        using (SqlDataReader lReader = lCmd.ExecuteReader())
                        {
                            while (lReader.Read())
                            {
                                // Keyed by line_seq_no with the text trimmed; if the same sequence
                                // number appeared twice, the row read last would win.
                                mExtraDescriptions[lReader.GetInt32(0)] = lReader.GetString(1).Trim();
                            }
                        }
                    }
                }
                catch (Exception lEx)
                {
                    // Any failure is logged as a warning and leaves the dictionary empty, so every
                    // line of this instance then gets an empty extra description.
                    InsertLoggingWarning("Invoice.ExtraDescriptionOf: " + lEx.Message, "ExtraDescriptionOf");
                }
            }

            // Looked up with aLine.Id; a null line or a missing key returns an empty string, which
            // the UBL and PDF code test with Length.
            return aLine != null && mExtraDescriptions.TryGetValue(aLine.Id, out string lDescription) ? lDescription : string.Empty;
        }

        /// <summary>
        /// Gets the calculated image to bePRINTED on the invoice to be scanned by a banking app.
        /// </summary>
        /// <returns></returns>
        public System.Drawing.Image GetQrImage
        {
            // Renders the text of GetQrText through ClubUtilities; the text is empty when there is
            // no club, no IBAN or nothing left to pay.
            get { return ClubUtilities.GetQrImage(GetQrText()); }
        }

        /// <summary>
        /// Gets the calculated image to bePRINTED on the invoice, to be scanned by a banking app.
        /// </summary>
        /// <returns></returns>
        public string GetQrText()
        {
            // Without a club there are no bank details, so no payment QR text is produced.
            if (Club == null)
            {
                return string.Empty;
            }

            // Bank details come from the club first; only when the club IBAN is empty are IBAN and
            // BIC both taken from the company profile, so the pair never mixes the two sources.
            var lIban = Club.IBAN;
            var lBic = Club.BIC;

            if (lIban.Length == 0 && Club.CompanyProfile != null)
            {
                lIban = Club.CompanyProfile.IBAN;
                lBic = Club.CompanyProfile.BIC;
            }

            // No payload when there is still no account to pay to or when the remainder is exactly
            // zero.
            if (lIban.Length == 0 || Remainder == 0)
            {
                return string.Empty;
            }

            // Builds the SEPA credit-transfer QR payload, one field per CRLF-separated line, with
            // the structured message wrapped in +++ as the payment reference. The amount uses the
            // invariant culture, so a remainder of 12.5 is written as EUR12.50 whatever the
            // current culture.
            return "BCD\r\n002\r\n1\r\nSCT\r\n" + lBic + "\r\n" + Club.CompanyName + "\r\n" + lIban + "\r\nEUR" + Remainder.ToString("0.00", CultureInfo.InvariantCulture) + "\r\n\r\n\r\n+++" + StructuredMsg + "+++\r\n";
        }

        /// <summary>
        /// Gets or sets the type of the invoice.
        /// view <see cref="Drabezo.TorveNo.BusinessLayer.InvoiceType">InvoiceType</see>
        /// </summary>
        public InvoiceType InvoiceType
        {
            get
            { return (InvoiceType)_row.invoice_type; }
            set
            { _row.invoice_type = (int)value; }
        }

        /// <summary>
        /// Gets or sets the status of the invoice.
        /// </summary>
        public int StatusId
        {
            get { return _row.status; }
            set { _row.status = value; }
        }

        /// <summary>
        /// Gets or sets the administration to which the invoice belongs.
        /// </summary>
        public int OwnerId
        {
            // Club id of the invoice; 0 is treated as no club by GenerateUBLInvoice, IsPeppolValid
            // and CreateModel.
            get
            { return _row.owner_id; }
            set
            { _row.owner_id = value; }
        }

        /// <summary>
        /// Gets or sets the company (invoicing entity) the invoice is issued for.
        /// Null when no company is linked: the club of the invoice then determines the company.
        /// </summary>
        public int? CompanyId
        {
            // A null company_id is reported as null rather than 0, so callers can tell a missing
            // link apart; the setter maps null back to a database null.
            get { return _row.Iscompany_idNull() ? (int?)null : _row.company_id; }
            set
            {
                if (value.HasValue)
                {
                    _row.company_id = value.Value;
                }
                else
                {
                    _row.Setcompany_idNull();
                }
            }
        }

        /// <summary>
        /// The company profile the invoice is issued for: the explicitly linked company when set, otherwise the
        /// company of the invoice's club.
        /// </summary>
        public CompanyProfile CompanyProfile
        {
            get
            {
                // An explicitly linked company always wins over the club's company.
                if (CompanyId.HasValue)
                {
                    return ConnectedUser.CompanyProfiles.FindByCompanyId(CompanyId.Value);
                }

                // Without a linked company the club's company id is copied into CompanyId, so
                // reading this property can modify the row, and a later Update saves the copied
                // value; a club without company writes null.
                var lClub = ConnectedUser.Clubs.FindByClubId(OwnerId);
                if (lClub == null)
                {
                    return null;
                }

                CompanyId = lClub.CompanyId;
                return lClub.CompanyId.HasValue ? ConnectedUser.CompanyProfiles.FindByCompanyId(lClub.CompanyId.Value) : null;
            }
        }

        /// <summary>
        /// Gets the club (administration) to which the invoice belongs.
        /// </summary>
        public Club Club
        {
            get
            {
                // Resolved from owner_id on every read; null when the connected user's club list
                // does not contain it, which GetQrText returns empty for and
                // GenerateStandardDocumentPDF throws for.
                return ConnectedUser.Clubs.FindByClubId(_row.owner_id);
            }
        }

        /// <summary>
        /// Gets or sets the name of the member to which the invoice must be sent.
        /// </summary>
        /// <example>
        /// Dim lInvoice As New Invoice(TestHelper.User, 513)
        ///  TextBox1.Text = lInvoice.Customer
        ///</example>
        public string Customer
        {
            get { return _row.customer; }
            // The value is cut to 50 characters by Truncate before it reaches the row.
            set { _row.customer = Truncate(value, 50); }
        }

        /// <summary>
        /// Gets or sets the employee who has created the invoice.
        /// </summary>
        /// <example>
        /// Dim lInvoice As New Invoice(TestHelper.User, 513)
        ///  TextBox1.Text = lInvoice.CreatedBy
        ///</example>
        public string CreatedBy
        {
            get
            { return _row.created_by; }
            set
            { _row.created_by = value; }
        }

        /// <summary>
        /// Gets or sets the email address to which the invoice must ben sent.
        /// </summary>
        /// <example>
        /// Dim lInvoice As New Invoice(TestHelper.User, 513)
        ///  TextBox1.Text = lInvoice.Email
        ///</example>
        public string Email
        {
            get
            {
                if (_row.Iscustomer_emailNull())
                {
                    return string.Empty;
                }
                else
                {
                    var lRetval = _row.customer_email.Replace("é", "e"
                      ).Replace("è", "e"
                      ).Replace("á", "a"
                      ).Replace("à", "a"
                      ).Replace("ë", "e"
                      ).Replace("ê", "e"
                      ).Replace("ù", "u"
                      ).Replace("ï", "i"
                      ).Replace("ç", "c"
                      ).Replace("ö", "o"
                      ).Replace("ä", "a"
                      ).Replace("ü", "u"
                      ).Replace("ô", "o"
                      ).Replace("î", "i"
                      ).Replace("ñ", "n"
                      ).Replace("Ü", "U"
                      ).Replace("Ö", "O"
                      ).Replace("Ï", "I"
                      ).Replace("õ", "o"
                      ).Replace("â", "a"
                      ).Replace("i̎", "i"
                      ).Replace("ñ", "n"
                      ).Trim();
                    Char[] lChars = lRetval.ToCharArray();

                    lRetval = string.Empty;
                    foreach (char lChar in lChars)
                    {
                        if ((lChar < 256) && (Convert.ToByte(lChar) > 32)) lRetval = lRetval + Convert.ToString(lChar);
                    }
                    return lRetval;
                }
            }
            set
            {
                // Applies the same character filter but not the accent replacement, so accented
                // letters below 256 are stored as typed and only replaced when the address is
                // read.
                Char[] lChars = value.ToCharArray();

                value = string.Empty;
                foreach (char lChar in lChars)
                {
                    if ((lChar < 256) && (Convert.ToByte(lChar) > 32)) value = value + Convert.ToString(lChar);
                }
                _row.customer_email = value;
            }
        }

        /// <summary>
        /// Gets or sets the template that must be used to print the invoice.
        /// </summary>
        /// <example>
        /// Dim lInvoice As New Invoice(TestHelper.User, 513)
        ///  TextBox1.Text = lInvoice.Template
        ///</example>
        public string Template
        {
            // A null template reads as empty; GetReportPDF treats an empty template as the signal
            // to use the built-in PDF.
            get
            { return _row.IstemplateNull() ? string.Empty : _row.template; }
            set
            { _row.template = value; }
        }

        /// <summary>
        /// Gets or sets the total amount of the invoice including VAT.
        /// </summary>
        /// <example>
        /// Dim lInvoice As New Invoice(TestHelper.User, 513)
        ///  TextBox1.Text = lInvoice.Amount
        ///</example>
        public decimal Amount
        {
            // VAT-inclusive total. RecalculateTotals assigns it from the lines, Update rounds it
            // and, once the invoice is with Peppol, restores the original value.
            get
            { return _row.amount; }
            set
            {
                _row.amount = value;
            }
        }

        /// <summary>
        /// Gets or sets the VAT amount.
        /// </summary>
        /// <example>
        /// Dim lInvoice As New Invoice(TestHelper.User, 513)
        ///  TextBox1.Text = lInvoice.VatAmount
        ///</example>
        public decimal VatAmount
        {
            get { return _row.vat; }
            set { _row.vat = value; }
        }

        /// <summary>
        /// City of the invoice.
        /// </summary>
        public string City
        {
            // Address getters turn a null column into an empty string, so IsPeppolValid can test
            // Length without null checks; the setters cut the text to 50 characters.
            get { return _row.IscityNull() ? string.Empty : _row.city; }
            set { _row.city = Truncate(value, 50); }
        }

        /// <summary>
        /// Zip of the invoice.
        /// </summary>
        public string Zip
        {
            get { return _row.IszipNull() ? string.Empty : _row.zip; }
            set { _row.zip = Truncate(value, 50); }
        }

        /// <summary>
        /// Street of the invoice.
        /// </summary>
        public string Street
        {
            get { return _row.IsstreetNull() ? string.Empty : _row.street; }
            set { _row.street = Truncate(value, 50); }
        }

        /// <summary>
        /// Vat number of the invoice.
        /// </summary>
        public string VatNumber
        {
            // Kept as typed, cut to 20 characters; VatNumberNumeric and VatNumberWithCountry
            // derive the forms the UBL, the Peppol lookup and the reverse-charge test need.
            get { return _row.Isvat_nbrNull() ? string.Empty : _row.vat_nbr; }
            set { _row.vat_nbr = Truncate(value, 20); }
        }

        /// <summary>
        /// Whatever ClubUtilities.GetNumericPart returns for VatNumber, recomputed on every read.
        /// GenerateUBLInvoice uses its length to choose between a VAT-based and a member-id-based
        /// customer party.
        /// </summary>
        public string VatNumberNumeric
        {
            get
            {
                return ClubUtilities.GetNumericPart(VatNumber);
            }
        }

        /// <summary>
        /// VAT number of the customer with its country prefix: a number that already starts with a country code is
        /// cleaned up as it is, otherwise the country of the invoice is put in front of the numeric part.
        /// </summary>
        public string VatNumberWithCountry
        {
            get
            {
                var lVatNumber = VatNumber.Trim();
                // An empty VAT number stays empty instead of becoming a bare country prefix.
                if (lVatNumber.Length == 0)
                {
                    return lVatNumber;
                }

                // A value that starts with a letter keeps only letters and digits, upper-cased:
                // "be 0123.456.789" becomes BE0123456789.
                if (char.IsLetter(lVatNumber[0]))
                {
                    // already a full VAT number with its country prefix
                    return new string(lVatNumber.Where(char.IsLetterOrDigit).ToArray()).ToUpperInvariant();
                }

                // Otherwise the invoice country, or BE when blank, is put in front of the numeric
                // part, and a 9 character Belgian part gets its leading zero through
                // GetFormattedCompanyNumber: 123456789 becomes BE0123456789.
                var lCountry = string.IsNullOrWhiteSpace(CountryCode) ? "BE" : CountryCode.Trim().ToUpperInvariant();
                return GetFormattedCompanyNumber(lCountry, VatNumberNumeric);
            }
        }

        /// <summary>
        /// Reverse charge applies when the seller and the customer are established in different
        /// EU countries and the customer has a VAT number.
        /// </summary>
        public static bool IsReverseChargeFor(string aSellerCountry, string aBuyerCountry, string aBuyerVat)
        {
            // Without a buyer VAT number there is no reverse charge, whatever the countries are.
            if (string.IsNullOrWhiteSpace(aBuyerVat))
            {
                return false;
            }

            var lBuyer = (aBuyerCountry ?? string.Empty).Trim().ToUpperInvariant();
            // When the buyer country is not a two-letter code, the first two letters of the VAT
            // number stand in: country empty with VAT NL123 gives NL.
            if (lBuyer.Length != 2 && aBuyerVat.Trim().Length >= 2 && char.IsLetter(aBuyerVat.Trim()[0]) && char.IsLetter(aBuyerVat.Trim()[1]))
            {
                lBuyer = aBuyerVat.Trim().Substring(0, 2).ToUpperInvariant();
            }

            if (lBuyer == "EL")
            {
                lBuyer = "GR"; // ISO 3166 code of Greece
            }

            // A seller country that is not two characters long is replaced by BE.
            var lSeller = (aSellerCountry ?? string.Empty).Trim().ToUpperInvariant();
            if (lSeller.Length != 2)
            {
                lSeller = "BE";
            }

            // True only when Countries.IsEuMember accepts both codes and they differ: seller BE
            // with buyer NL gives true, BE with BE or BE with a non-member gives false.
            return Countries.IsEuMember(lBuyer) && Countries.IsEuMember(lSeller) && lBuyer != lSeller;
        }

        /// <summary>
        /// ISO country code of the seller, taken from the invoicing company profile with a club fallback.
        /// </summary>
        public string SellerCountryCode
        {
            get
            {
                // Company profile country first, then the club country, then BE; any exception
                // while resolving them also yields BE, so this getter does not throw.
                try
                {
                    var lCountry = CompanyProfile?.CountryCode;
                    if (string.IsNullOrWhiteSpace(lCountry))
                    {
                        lCountry = Club?.CountryCode;
                    }
                    return string.IsNullOrWhiteSpace(lCountry) ? "BE" : lCountry.Trim().ToUpperInvariant();
                }
                catch
                {
                    return "BE";
                }
            }
        }

        /// <summary>
        /// True when this invoice qualifies for reverse charge (see <see cref="IsReverseChargeFor"/>).
        /// </summary>
        public bool IsReverseCharge
        {
            // Evaluated on every read from SellerCountryCode, the invoice CountryCode and the raw
            // VatNumber; GenerateUBLInvoice reads it once and reuses the value for every group and
            // line.
            get { return IsReverseChargeFor(SellerCountryCode, CountryCode, VatNumber); }
        }

        /// <summary>
        /// A non-zero rate is always standard-rated, even under reverse charge, so only 0% groups
        /// and lines can become AE: 21 gives S, 0 with reverse charge gives AE, 0 without gives Z.
        /// </summary>
        private string UblTaxCategory(decimal aVatPerc, bool aReverseCharge)
        {
            if (aVatPerc != 0)
            {
                return "S"; // standard rate
            }

            return aReverseCharge ? "AE" : "Z"; // reverse charge / zero rated
        }

        /// <summary>
        /// Gets or sets the starting date of the invoice.
        /// </summary>
        /// <example>
        /// Dim lInvoice As New Invoice(TestHelper.User, 513)
        ///  TextBox1.Text = lInvoice.ValidFrom
        ///</example>
        public DateTime ValidFrom
        {
            // Issue date: written as IssueDate and TaxPointDate in the UBL, printed as the
            // document date, and used as the base of the read-only day count.
            get
            { return _row.valid_from; }
            set
            { _row.valid_from = value; }
        }

        /// <summary>
        /// Gets or sets the ending date of the invoice.
        /// </summary>
        /// <example>
        /// Dim lInvoice As New Invoice(TestHelper.User, 513)
        ///  TextBox1.Text = lInvoice.ValidTo
        ///</example>
        public DateTime ValidTo
        {
            // Due date: written as DueDate for documents that are not credit notes and printed as
            // the valid-until date.
            get
            { return _row.valid_to; }
            set
            { _row.valid_to = value; }
        }

        /// <summary>
        /// Gets or sets the field ref_yours of the invoice.
        /// </summary>
        /// <example>
        /// Dim lInvoice As New Invoice(TestHelper.User, 513)
        ///  TextBox1.Text = lInvoice.RefYours
        ///</example>
        public string RefYours
        {
            // Customer reference; the UBL BuyerReference prefers it over RefOurs, and the PDF
            // prints it under the receiver.
            get
            { return _row.ref_yours; }
            set
            { _row.ref_yours = Truncate(value, 50); }
        }

        /// <summary>
        /// Gets or sets the field ref_ours of the invoice.
        /// </summary>
        /// <example>
        /// Dim lInvoice As New Invoice(TestHelper.User, 513)
        ///  TextBox1.Text = lInvoice.RefOurs
        ///</example>
        public string RefOurs
        {
            get
            { return _row.ref_ours; }
            set
            { _row.ref_ours = Truncate(value, 50); }
        }

        /// <summary>
        /// Gets or sets the field remainder of the invoice.
        /// </summary>
        /// <example>
        /// Dim lInvoice As New Invoice(TestHelper.User, 513)
        ///  TextBox1.Text = lInvoice.Remainder
        ///</example>
        public decimal Remainder
        {
            // Amount still open. Update rounds it and zeroes anything within one cent, SetPaid
            // sets it to 0, and GetQrText and the UBL PayableAmount use it directly.
            get
            { return _row.remainder; }
            set
            { _row.remainder = value; }
        }

        /// <summary>
        /// Gets or sets the note.
        /// </summary>
        /// <value>The note of this invoice.</value>
        public string Note
        {
            get
            { return _row.note; }
            set
            { _row.note = value; }
        }

        /// <summary>
        /// Gets or sets the country code.
        /// </summary>
        /// <example>
        /// Dim lInvoice As New Invoice(TestHelper.User, 513)
        ///  TextBox1.Text = lInvoice.CountryCode
        ///</example>
        public string CountryCode
        {
            // Unlike the address setters, this setter neither truncates nor normalises; readers
            // such as PeppolCountryCode and IsReverseChargeFor trim and upper-case it themselves.
            get { return _row.Iscountry_codeNull() ? string.Empty : _row.country_code; }
            set { _row.country_code = value; }
        }

        /// <summary>
        /// Country of the invoice, used for the Peppol ubl; falls back on the prefix of the VAT number, then on BE.
        /// </summary>
        public string PeppolCountryCode
        {
            get
            {
                // An explicit country code always wins over the VAT prefix.
                if (!string.IsNullOrWhiteSpace(CountryCode))
                {
                    return CountryCode.Trim().ToUpperInvariant();
                }

                // No country: the first two letters of the VAT number are used, with EL read as
                // GR, so VAT EL123 gives GR and VAT 0123 falls through to BE.
                var lVatNumber = VatNumber.Trim();
                if (lVatNumber.Length >= 2 && char.IsLetter(lVatNumber[0]) && char.IsLetter(lVatNumber[1]))
                {
                    var lCode = lVatNumber.Substring(0, 2).ToUpperInvariant();
                    return lCode == "EL" ? "GR" : lCode;
                }

                return "BE";
            }
        }

        public DateTime? PeppolSentOn
        {
            // Nullable view of peppol_sent_on; UpdatePeppolStatus only stamps it when it is still
            // empty and a sent status arrives.
            get { return _row.Ispeppol_sent_onNull() ? (DateTime?)null : _row.peppol_sent_on; }
            set
            {
                if (value.HasValue)
                {
                    _row.peppol_sent_on = value.Value;
                }
                else
                {
                    _row.Setpeppol_sent_onNull();
                }
            }
        }
        #endregion

        #region Methods
        /// <summary>
        /// Logs each print of an invoice in the database.
        /// </summary>
        /// <example>
        /// Dim lInvoice As New Invoice(TestHelper.User, 513)
        ///     Dim lById As System.Collections.ObjectModel.Collection(Of Invoice) = Drabezo.TorveNo.BusinessLayer.PosSearch.SearchInvoicesById(TestHelper.User, 513)
        ///     If lInvoice.Id = 513 Then
        ///         lInvoice.Print()
        ///     End If
        /// </example>
        public void Print()
        {
            // Only calls the adapter's Print for this id; _row is not changed, so Printed keeps
            // its old value until the row is read again.
            using (var lTa = TableAdapters.InvoiceTableAdapter)
            {
                lTa.Print(Id);
            }
        }

        /// <summary>
        /// Gets all the lines and payments
        /// If this table is changed row by row, the changes must be placed by ta.update(this)
        /// </summary>
        public DLPos LinesAndPayments
        {
            get
            {
                // The set preloaded by LoadComplete is handed out exactly once and then cleared;
                // every later read returns a freshly queried DLPos, so callers that edit the
                // tables each work on their own copy.
                if (mPreloadedDetails != null)
                {
                    var lPreloaded = mPreloadedDetails;
                    mPreloadedDetails = null;
                    return lPreloaded;
                }

                return LoadLinesAndPayments();
            }
        }

        /// <summary>
        /// Updates the lines
        /// </summary>
        /// <param name="aLines">The lines</param>
        public void UpdateLines(DLPos.STINVOICELINEDataTable aLines)
        {
            // Bill-generated invoices, and Peppol-sent invoices whose lines would differ, are
            // rejected before anything is deleted.
            ThrowWhenFromBill();
            ThrowWhenLinesLockedByPeppol(aLines);
            using (var lTa = TableAdapters.InvoiceLineTableAdapter)
            {
                // Replaces the whole line set: every stored line of this invoice is removed first,
                // and the table is then written back as if every row were new.
                lTa.DeleteById(Id);

                // Accepting changes on a deleted row removes it from the table, so the loop runs
                // backwards to keep the remaining indexes valid.
                for (int i = aLines.Rows.Count - 1; i >= 0; i--)
                {
                    DLPos.STINVOICELINERow lRow = aLines[i];
                    if (lRow.RowState == DataRowState.Deleted)
                    {
                        lRow.AcceptChanges();
                    }
                }
                // Makes every remaining row Unchanged, because SetAdded below only works on
                // unchanged rows.
                aLines.AcceptChanges();

                // Every row becomes Added, so the adapter Update issues an insert for each,
                // matching the delete above.
                for (int i = aLines.Rows.Count - 1; i >= 0; i--)
                {
                    aLines[i].SetAdded();
                }
                using (var lTa2 = TableAdapters.InvoiceLineTableAdapter)
                {
                    lTa2.Update(aLines);
                }
            }
        }

        /// <summary>
        /// Updates the payments
        /// </summary>
        /// <param name="aPayments">The payments</param>
        public void UpdatePayments(DLPos.STINVOICEPAYMENTDataTable aPayments)
        {
            // Plain adapter update: each row is inserted, updated or deleted according to its
            // RowState. No bill or Peppol lock is checked and Remainder is not recalculated.
            using (var lTa = TableAdapters.InvoicePaymentTableAdapter)
            {
                lTa.Update(aPayments);
            }
        }

        /// <summary>
        /// Updates the pdf of this invoice.
        /// </summary>
        /// <param name="aPdf"></param>
        public void UpdatePdf(byte[] aPdf)
        {
            // Stores the rendered PDF bytes through DLInvoices on its own connection; _row is not
            // changed.
            using (var lConn = ConnectedUser.GetConnection())
            {
                DLInvoices.UpdatePdf(lConn, aPdf, Id);
            }
        }

        /// <summary>
        /// Updates this instance.
        /// </summary>
        /// <example>
        /// Dim lInvoice As New Invoice(TestHelper.User, 513)
        ///     lInvoice.Customer = "Test invoice"
        ///     lInvoice.Update()
        /// </example>
        public ReturnModel Update(string employee = "")
        {
            // Amounts are rounded first, so the Peppol comparison and the history entries work on
            // the precision that is stored.
            _row.amount = ConnectedUser.RoundMoneyNoRule(_row.amount);
            _row.vat = ConnectedUser.RoundMoneyNoRule(_row.vat);

            // A Peppol-dispatched invoice cannot be recalled: keep its amounts stable.
            if (IsSentToPeppol && _row.RowState == DataRowState.Modified)
            {
                // Example: original amount 100.00 with remainder 100.00, lines now totalling
                // 120.00 with remainder 120.00; the remainder drops by the 20.00 difference back
                // to 100.00, and amount and VAT return to their original values.
                decimal lOriginalAmount = ConnectedUser.RoundMoneyNoRule(Convert.ToDecimal(_row["amount", DataRowVersion.Original]));
                decimal lOriginalVat = ConnectedUser.RoundMoneyNoRule(Convert.ToDecimal(_row["vat", DataRowVersion.Original]));
                if (_row.amount != lOriginalAmount || _row.vat != lOriginalVat)
                {
                    _row.remainder = _row.remainder - (_row.amount - lOriginalAmount);
                    _row.amount = lOriginalAmount;
                    _row.vat = lOriginalVat;
                }
            }

            // Anything within one cent of zero counts as settled, so 0.004 or -0.01 is stored as
            // 0.
            if (_row.remainder <= 0.01m && _row.remainder >= -0.01m)
            {
                _row.remainder = 0;
            }

            _row.remainder = ConnectedUser.RoundMoneyNoRule(_row.remainder);
            Club lClub = ConnectedUser.Clubs.FindByClubId(OwnerId);
            // Rejects an owner that is set, unknown to the connected user and different from the
            // stored one; an unchanged owner passes even when it is unknown.
            if (OwnerId != 0 && (lClub == null && OwnerId != (int)_row["owner_id", DataRowVersion.Original]))
            {
                throw new BLException(ReturnCodes.OwnerMandatory);
            }

            // A type change after the invoice received a Peppol id is refused before anything is
            // logged or saved.
            if (IsTypeChangedAfterPeppol())
            {
                throw new BLException(ReturnCodes.InvoiceTypeLockedByPeppol);
            }

            // Only an actual type change triggers AlignTemplateWithType, so an existing template
            // mismatch is not altered by an ordinary save.
            if (_row.RowState == DataRowState.Modified && _row.invoice_type != Convert.ToInt32(_row["invoice_type", DataRowVersion.Original]))
            {
                AlignTemplateWithType();
            }

            // A missing company is filled from the club; an explicit company id is left as it is
            // at this point.
            if (_row.Iscompany_idNull() && lClub != null && lClub.CompanyId.HasValue)
            {
                _row.company_id = lClub.CompanyId.Value;
            }

            // Member id written with every history entry below; 0 when the invoice has no member.
            int lLogMemberId = 0;
            if (!_row.Ismember_idNull())
            {
                lLogMemberId = MemberId;
            }

            string lOld = string.Empty;

            // Each block below compares the original row version with the current value and writes
            // one history entry per changed field, all on one connection; unchanged fields produce
            // no entry.
            decimal lOriginalFinalAmount = ConnectedUser.RoundMoney(Convert.ToDecimal(_row["amount", DataRowVersion.Original]));
            using (var lConn = ConnectedUser.GetConnection())
            {
                if (lOriginalFinalAmount != _row.amount)
                {
                    DLInvoiceHistory.InsertLog(lConn, Id, employee, Translate("lblamount"), lOriginalFinalAmount.ToString(), Amount.ToString(), ConnectedUser.Now, lLogMemberId);
                }

                // Three member cases are logged: an id added, an id removed, and one id replaced
                // by another; the ids are written as text.
                object lOriginalMemberId = _row["member_id", DataRowVersion.Original];
                if (lOriginalMemberId == DBNull.Value && !_row.Ismember_idNull())
                {
                    DLInvoiceHistory.InsertLog(lConn, Id, employee, Translate("lblmemberid"), string.Empty, MemberId.ToString(), ConnectedUser.Now, lLogMemberId);
                }
                else if (lOriginalMemberId != DBNull.Value && _row.Ismember_idNull())
                {
                    DLInvoiceHistory.InsertLog(lConn, Id, employee, Translate("lblmemberid"), lOriginalMemberId.ToString(), string.Empty, ConnectedUser.Now, lLogMemberId);
                }
                else if (lOriginalMemberId != DBNull.Value && (int)lOriginalMemberId != MemberId)
                {
                    DLInvoiceHistory.InsertLog(lConn, Id, employee, Translate("lblmemberid"), lOriginalMemberId.ToString(), MemberId.ToString(), ConnectedUser.Now, lLogMemberId);
                }

                // A null original customer is compared as an empty string.
                lOld = Convert.ToString(_row["customer", DataRowVersion.Original]);
                if ((lOld ?? "") != Customer)
                {
                    DLInvoiceHistory.InsertLog(lConn, Id, employee, Translate("lblcustomer"), lOld, Customer, ConnectedUser.Now, lLogMemberId);
                }

                object lOldCountryCode = _row["country_code", DataRowVersion.Original];
                if (lOldCountryCode == DBNull.Value)
                {
                    lOldCountryCode = string.Empty;
                }

                if (lOldCountryCode.ToString() != CountryCode)
                {
                    DLInvoiceHistory.InsertLog(lConn, Id, employee, Translate("lblcountry"), lOldCountryCode.ToString(), CountryCode, ConnectedUser.Now, lLogMemberId);
                }

                // lIsVatNumberChangeable holds the original customer_email value; its three cases
                // mirror the member cases, and the current value compared and logged is the
                // filtered Email getter, not the raw column.
                object lIsVatNumberChangeable = _row["customer_email", DataRowVersion.Original];
                if (lIsVatNumberChangeable == DBNull.Value && !_row.Iscustomer_emailNull())
                {
                    DLInvoiceHistory.InsertLog(lConn, Id, employee, Translate("lblemail"), string.Empty, Email, ConnectedUser.Now, lLogMemberId);
                }
                else if (lIsVatNumberChangeable != DBNull.Value && _row.Iscustomer_emailNull())
                {
                    DLInvoiceHistory.InsertLog(lConn, Id, employee, Translate("lblemail"), lIsVatNumberChangeable.ToString(), string.Empty, ConnectedUser.Now, lLogMemberId);
                }
                else if (lIsVatNumberChangeable != DBNull.Value)
                {
                    if ((lIsVatNumberChangeable.ToString() ?? "") != Email)
                    {
                        DLInvoiceHistory.InsertLog(lConn, Id, employee, Translate("lblemail"), lIsVatNumberChangeable.ToString(), Email, ConnectedUser.Now, lLogMemberId);
                    }
                }

                object lOldRefOurs = _row["ref_ours", DataRowVersion.Original];
                if (lOldRefOurs == DBNull.Value)
                {
                    lOldRefOurs = string.Empty;
                }

                if (lOldRefOurs.ToString() != RefOurs)
                {
                    DLInvoiceHistory.InsertLog(lConn, Id, employee, Translate("lblrefours"), lOldRefOurs.ToString(), RefOurs, ConnectedUser.Now, lLogMemberId);
                }

                object lOldRefYours = _row["ref_yours", DataRowVersion.Original];
                if (lOldRefYours == DBNull.Value)
                {
                    lOldRefYours = string.Empty;
                }

                if (lOldRefYours.ToString() != RefYours)
                {
                    DLInvoiceHistory.InsertLog(lConn, Id, employee, Translate("lblrefyours"), lOldRefYours.ToString(), RefYours, ConnectedUser.Now, lLogMemberId);
                }

                object lOldTemplate = _row["template", DataRowVersion.Original];
                if (lOldTemplate == DBNull.Value)
                {
                    lOldTemplate = string.Empty;
                }

                if (lOldTemplate.ToString() != Template)
                {
                    DLInvoiceHistory.InsertLog(lConn, Id, employee, Translate("Template"), lOldTemplate.ToString(), Template, ConnectedUser.Now, lLogMemberId);
                }

                object lOldCity = _row["city", DataRowVersion.Original];
                if (lOldCity == DBNull.Value)
                {
                    lOldCity = string.Empty;
                }

                if (lOldCity.ToString() != City)
                {
                    DLInvoiceHistory.InsertLog(lConn, Id, employee, Translate("lblcity"), lOldCity.ToString(), City, ConnectedUser.Now, lLogMemberId);
                }

                object lOldStreet = _row["street", DataRowVersion.Original];
                if (lOldStreet == DBNull.Value)
                {
                    lOldStreet = string.Empty;
                }

                if (lOldStreet.ToString() != Street)
                {
                    DLInvoiceHistory.InsertLog(lConn, Id, employee, Translate("lblstreet"), lOldStreet.ToString(), Street, ConnectedUser.Now, lLogMemberId);
                }

                object lOldVatNbr = _row["vat_nbr", DataRowVersion.Original];
                if (lOldVatNbr == DBNull.Value)
                {
                    lOldVatNbr = string.Empty;
                }

                if (lOldVatNbr.ToString() != VatNumber)
                {
                    DLInvoiceHistory.InsertLog(lConn, Id, employee, Translate("LBLCOMPANYNUMBER"), lOldVatNbr.ToString(), VatNumber, ConnectedUser.Now, lLogMemberId);
                }

                // Dates are compared including their time parts and logged in the short date
                // format of the current culture.
                DateTime lOldValidFrom = Convert.ToDateTime(_row["valid_from", DataRowVersion.Original]);
                if (lOldValidFrom != ValidFrom)
                {
                    DLInvoiceHistory.InsertLog(lConn, Id, employee, Translate("lbldate"), lOldValidFrom.ToShortDateString(), ValidFrom.ToShortDateString(), ConnectedUser.Now, lLogMemberId);
                }

                DateTime lOldValidTo = Convert.ToDateTime(_row["valid_to", DataRowVersion.Original]);
                if (lOldValidTo != ValidTo)
                {
                    DLInvoiceHistory.InsertLog(lConn, Id, employee, Translate("lblValidUntilDate"), lOldValidTo.ToShortDateString(), ValidTo.ToShortDateString(), ConnectedUser.Now, lLogMemberId);
                }

                decimal lOldVat = ConnectedUser.RoundMoneyNoRule(Convert.ToDecimal(_row["vat", DataRowVersion.Original]));
                if (lOldVat != VatAmount)
                {
                    DLInvoiceHistory.InsertLog(lConn, Id, employee, Translate("lblvat"), lOldVat.ToString(), VatAmount.ToString(), ConnectedUser.Now, lLogMemberId);
                }

                decimal lOldRemainder = ConnectedUser.RoundMoneyNoRule(Convert.ToDecimal(_row["remainder", DataRowVersion.Original]));
                if (lOldRemainder != Remainder)
                {
                    DLInvoiceHistory.InsertLog(lConn, Id, employee, Translate("lblremainder"), lOldRemainder.ToString(), Remainder.ToString(), ConnectedUser.Now, lLogMemberId);
                }

                // Status ids of 0 or less are logged as empty text, and an id the status list does
                // not know also logs as empty through the null-conditional lookup.
                int lOldStatusId = (int)_row["status", DataRowVersion.Original];

                if (lOldStatusId != StatusId)
                {
                    string lOldStatus = string.Empty;
                    string lNewStatus = string.Empty;
                    if (lOldStatusId > 0)
                    {
                        lOldStatus = ConnectedUser.InvoiceStatusses.FindById(lOldStatusId)?.Description ?? "";
                    }

                    if (_row.status > 0)
                    {
                        lNewStatus = ConnectedUser.InvoiceStatusses.FindById(StatusId)?.Description ?? "";
                    }

                    DLInvoiceHistory.InsertLog(lConn, Id, employee, Translate("lblStatus"), lOldStatus, lNewStatus, ConnectedUser.Now, lLogMemberId);
                }

                // An original owner of 0 or less is logged as Multi-Club; the new owner's name
                // comes from lClub, looked up above.
                int lOwnOwnerId = (int)_row["owner_id", DataRowVersion.Original];
                if (lOwnOwnerId != OwnerId)
                {
                    string lOldOwner = "Multi-Club";
                    string lNewOwner = string.Empty;
                    if (lOwnOwnerId > 0)
                    {
                        lOldOwner = ConnectedUser.Clubs.FindByClubId(lOwnOwnerId)?.Description ?? "";
                    }

                    if (_row.owner_id > 0)
                    {
                        lNewOwner = lClub?.Description ?? "";
                    }

                    DLInvoiceHistory.InsertLog(lConn, Id, employee, Translate("lblClub"), lOldOwner, lNewOwner, ConnectedUser.Now, lLogMemberId);

                    // The invoicing company follows the club the invoice is booked to.
                    if (lClub != null)
                    {
                        // Unlike the fill above, a club change overwrites an explicit company id,
                        // and clears it when the new club has no company.
                        if (lClub.CompanyId.HasValue)
                        {
                            _row.company_id = lClub.CompanyId.Value;
                        }
                        else
                        {
                            _row.Setcompany_idNull();
                        }
                    }
                }
            }

            // Reading StructuredMsg derives a missing message from Id, and assigning it back
            // ensures the derived value is saved with the row.
            _row.structured_msg = StructuredMsg;

            using (var lTa = TableAdapters.InvoiceTableAdapter)
            {
                // One adapter call saves the whole row; the success message key depends on the
                // type, for example msginvoicesaved.
                lTa.Update(_row);
                return new ReturnModel(GetTypeMessageKey("saved"), ReturnCodes.Success);
            }
        }

        /// <summary>
        /// Recalculates the totals of this invoice: amount, vat amount and remainder.
        /// The amount and the vat amount are calculated by summing all the invoice lines.
        /// The remainder is the amount minus all the invoice payments.
        /// The calculated values are assigned, the invoice is not persisted; the caller decides on updating.
        /// </summary>
        public void RecalculateTotals()
        {
            // Reads through LinesAndPayments, so the first call after LoadComplete consumes the
            // preloaded set.
            DLPos lLinesAndPayments = LinesAndPayments;

            decimal lVatExclusive = 0;
            decimal lVat = 0;
            foreach (DLPos.STINVOICELINERow lRow in lLinesAndPayments.STINVOICELINE)
            {
                // Text lines without price or quantity add nothing to any total.
                if (lRow.Isunit_priceNull() || lRow.IsquantityNull())
                {
                    continue;
                }

                // Example: 10.00 x 2 with a 10% reduction is 20.00 - 2.00 = 18.00; at 21% VAT that
                // line adds 3.78.
                decimal lLineTotal = lRow.unit_price * lRow.quantity;
                int lReduction = lRow.Isreduction_percNull() ? 0 : lRow.reduction_perc;
                if (lReduction != 0)
                {
                    lLineTotal -= lLineTotal * lReduction / 100m;
                }

                lVatExclusive += lLineTotal;
                if (!lRow.IsvatNull())
                {
                    lVat += lLineTotal * lRow.vat / 100m;
                }
            }

            decimal lPayments = 0;
            foreach (DLPos.STINVOICEPAYMENTRow lRow in lLinesAndPayments.STINVOICEPAYMENT)
            {
                lPayments += lRow.amount;
            }

            // With that single line and 5.00 paid: Amount 21.78, VatAmount 3.78, Remainder 16.78.
            // Nothing is rounded or saved here; Update rounds when the caller saves.
            Amount = lVatExclusive + lVat;
            VatAmount = lVat;
            Remainder = Amount - lPayments;
        }

        /// <summary>
        /// Inserts a line
        /// </summary>
        /// <example>
        /// Dim lInvoice As New Invoice(TestHelper.User, 513)
        ///     lInvoice.InsertLine(4.40, 12, 2, "test product 2")
        /// </example>
        public void InsertLine(decimal? aUnitPrice, decimal? aVat, decimal? aQuantity, string aDescription, string aShortCode = "", int? reductionPerc = 0, string aGLAccount = "")
        {
            // Invoices generated for a bill refuse new lines.
            ThrowWhenFromBill();
            int lLineSeqNo = 0;
            // The next sequence number is the highest existing line_seq_no plus one, 1 for an
            // invoice without lines; gaps left by removed lines are not reused.
            var lTbl = LinesAndPayments.STINVOICELINE;
            foreach (DLPos.STINVOICELINERow lRow in lTbl.Rows)
            {
                if (lRow.line_seq_no > lLineSeqNo)
                {
                    lLineSeqNo = lRow.line_seq_no;
                }
            }
            lLineSeqNo++;

            // A missing price or quantity turns the line into a text line: every numeric field
            // becomes null, so RecalculateTotals and the PDF totals skip it.
            if (aUnitPrice == null || aQuantity == null)
            {
                aUnitPrice = null;
                aQuantity = null;
                aVat = null;
                reductionPerc = null;
            }
            else if (aVat == null)
            {
                // A priced line without VAT is stored at 0%.
                aVat = 0;
            }

            // Example: 4.40 x 2 = 8.80, a 10% reduction takes off 0.88, giving a stored line total
            // of 7.92; for a text line the product stays null.
            decimal? lTotal = aUnitPrice * aQuantity;
            if (reductionPerc != null && reductionPerc != 0 && lTotal != null)
            {
                decimal lReductionTotal = (decimal)(lTotal * reductionPerc / 100);
                lTotal = lTotal - lReductionTotal;
            }

            using (var lTa = TableAdapters.InvoiceLineTableAdapter)
            {
                lTa.Insert(Id, lLineSeqNo, null, aDescription, aQuantity, aUnitPrice, reductionPerc, aVat, lTotal, aShortCode, aGLAccount);
                // The line caches are cleared so Lines reloads from the database; Amount,
                // VatAmount and Remainder change only when RecalculateTotals runs.
                mListLines = null;
                mLines = null;
            }
        }

        public void InsertNote(string aDescription)
        {
            // Same bill lock and sequence numbering as InsertLine.
            ThrowWhenFromBill();
            int lLineSeqNo = 0;
            var lTbl = LinesAndPayments.STINVOICELINE;
            foreach (DLPos.STINVOICELINERow lRow in lTbl.Rows)
            {
                if (lRow.line_seq_no > lLineSeqNo)
                {
                    lLineSeqNo = lRow.line_seq_no;
                }
            }
            lLineSeqNo++;

            using (var lTa = TableAdapters.InvoiceLineTableAdapter)
            {
                // A text-only line: every numeric field is null and short code and account are
                // empty, so the totals skip it.
                lTa.Insert(Id, lLineSeqNo, null, aDescription, null, null, null, null, null, "", "");
            }
        }

        /// <summary>
        /// Returns the lines of this invoice
        /// </summary>
        /// <example>
        /// Dim lInvoice As New Invoice(TestHelper.User, 513)
        ///     Dim lTestSeq As Integer = 0
        ///     For Each lLine As InvoiceLine In lInvoice.Lines
        ///         lTestSeq = lTestSeq + 1
        ///         Assert.AreEqual(lTestSeq, lLine.SeqNo)
        ///     Next
        /// </example>
        public List<InvoiceLine> Lines
        {
            get
            {
                // Builds the wrappers once per instance, loading the table only when LoadComplete
                // did not provide it; InsertLine resets this cache.
                if (mListLines == null)
                {
                    EnsureLinesAndPaymentTables();
                    mListLines = LinesFromTable();
                }
                return mListLines;
            }
        }

        /// <summary>
        /// Returns the payments of this invoice
        /// </summary>
        public List<InvoicePayment> Payments
        {
            get
            {
                // Same lazy build as Lines; UpdatePaymentLine and DeletePaymentLine reset this
                // cache.
                if (_payments == null)
                {
                    EnsureLinesAndPaymentTables();
                    _payments = PaymentsFromTable();
                }

                return _payments;
            }
        }

        /// <summary>
        /// Gets or sets the id of the member to which the invoice belongs.
        /// Or -1 if the Invoice does not belong to a member.
        /// </summary>
        /// <example>
        /// Dim lInvoice As New Invoice(TestHelper.User, 513)
        ///     lInvoice.MemberId = 2
        ///</example>
        public int MemberId
        {
            // -1 stands for no member. The setter stores any value as a real member_id, including
            // -1, so ClearMemberId is the way to null it.
            get { return _row.Ismember_idNull() ? -1 : _row.member_id; }
            set { _row.member_id = value; }
        }

        /// <summary>
        /// Gets the sent messages that were sent with this invoice as attachment.
        /// </summary>
        public List<SentItem> SentMessages
        {
            get
            {
                // The first read after LoadComplete with sent items returns the preloaded list and
                // clears it; every later read queries the sent-items adapter for this invoice.
                if (mPreloadedSentItems != null)
                {
                    var lPreloaded = mPreloadedSentItems;
                    mPreloadedSentItems = null;
                    return lPreloaded;
                }

                var lTbl = new DLPlanner.STSENTITEMSDataTable();
                using (STSENTITEMSTableAdapter lTa = TableAdapters.SentItemsTableAdapter)
                {
                    lTa.FillByInvoiceId(lTbl, Id);
                    var lReturn = new List<SentItem>();
                    foreach (DLPlanner.STSENTITEMSRow lRow in lTbl.Rows)
                    {
                        lReturn.Add(new SentItem(ConnectedUser, lRow));
                    }
                    return lReturn;
                }
            }
        }

        /// <summary>
        /// Removes the member id from the invoice (if the member does not exist anymore for example).
        /// </summary>
        public void ClearMemberId()
        {
            // Only changes the row; Update must run to persist the change and to log the removed
            // member id.
            _row.Setmember_idNull();
        }

        /// <summary>
        /// Inserts the payment.
        /// One invoice can have multiple payments related.
        /// The structured message is used to connect a payment with an invoice automatically.
        /// </summary>
        /// <param name="aCreatedBy">A created by.</param>
        /// <param name="aAmount">A amount.</param>
        /// <param name="aPayId">The id of the banking transaction if the payment comes from the banking</param>
        /// <param name="aCreatedOn">Date when the payment was processed, not created_on date</param>
        /// <example>
        /// Dim lInvoice As New Invoice(TestHelper.User, 513)
        /// lInvoice.InsertPayment("Samstag", 40.0)
        /// </example>
        public void InsertPayment(string aCreatedBy, decimal aAmount, int aPayId = 0, DateTime? aCreatedOn = null)
        {
            // A missing processing date defaults to Now.
            if (aCreatedOn == null)
            {
                aCreatedOn = Now;
            }

            // The payment row stores aPayId, which is 0 when the payment does not come from a
            // banking transaction.
            if (aPayId == 0)
            {
                using (var lTa = TableAdapters.InvoicePaymentTableAdapter)
                {
                    lTa.Insert(Id, aCreatedOn.Value, aCreatedBy, aAmount, "", 0);
                }
            }
            else
            {
                using (var lTa = TableAdapters.InvoicePaymentTableAdapter)
                {
                    lTa.Insert(Id, aCreatedOn.Value, aCreatedBy, aAmount, "", aPayId);
                }
            }

            // Saves the row through Update with aCreatedBy as the employee in the history log;
            // this method does not change Remainder itself.
            Update(aCreatedBy);

            // The paid event is judged on the remainder minus this payment: remainder 40.00 with
            // payment 40.00 gives 0 and publishes, with payment 30.00 it gives 10.00 and does not.
            PublishPaidEvent(Remainder - aAmount);
        }

        // Fires the automation event once the invoice has been paid completely.
        private void PublishPaidEvent(decimal aRemainderAfter)
        {
            // Only invoices with a member are announced, and only when at most one cent is left
            // open.
            if (!HasMemberId || aRemainderAfter > 0.01m)
            {
                return;
            }

            // The payload is a small JSON object holding the invoice id, for example
            // {"invoiceId":513}.
            AutomationEventHub.Publish(ConnectedUser, OwnerId, AutomationTriggerType.InvoicePaid, MemberId, "{\"invoiceId\":" + Id + "}");
        }

        /// <summary>
        /// Inserts the payment.
        /// One invoice can have multiple payments related.
        /// The structured message is used to connect a payment with an invoice automatically. 
        /// </summary>
        /// <param name="aCreatedBy">Created by</param>
        /// <param name="aAmount">Amount paid</param>
        /// <param name="aNote">Context of the pay </param>
        /// <param name="aPayId">The id of the banking transaction if the payment comes from the banking</param>
        /// <param name="aCreatedOn">Date when the payment was processed, not created_on date</param>
        /// <example>
        /// Dim lInvoice As New Invoice(TestHelper.User, 513)
        /// lInvoice.InsertPayment("Samstag", 40.0)
        /// </example>
        public void InsertPayment(string aCreatedBy, decimal aAmount, string aNote, int aPayId = 0, DateTime? aCreatedOn = null)
        {
            // Same flow as the overload without a note; aNote is stored on the payment row.
            if (aCreatedOn == null)
            {
                aCreatedOn = Now;
            }

            if (aPayId == 0)
            {
                using (var lTa = TableAdapters.InvoicePaymentTableAdapter)
                {
                    lTa.Insert(Id, aCreatedOn.Value, aCreatedBy, aAmount, aNote, 0);
                }
            }
            else
            {
                using (var lTa = TableAdapters.InvoicePaymentTableAdapter)
                {
                    lTa.Insert(Id, aCreatedOn.Value, aCreatedBy, aAmount, aNote, aPayId);
                }
            }

            Update(aCreatedBy);

            PublishPaidEvent(Remainder - aAmount);
        }

        /// <summary>
        /// Inserts the payment setting the remainder on 0 (paid). 
        /// </summary>
        /// <param name="aCreatedBy">Created by.</param>
        /// <param name="aPayId">The id of the banking transaction if the payment comes from the banking</param>
        /// <example>
        /// Dim lInvoice As New Invoice(TestHelper.User, 513)
        /// lInvoice.InsertPayment("Samstag", 40.0)
        /// If lInvoice.Remainder = 0 Then 
        ///     Console.Writeline("Invoice fully paid")
        /// End If
        /// </example>
        public void SetPaid(string aCreatedBy, int aPayId = 0)
        {
            // Books the whole current Remainder as one payment, then sets Remainder to 0 and
            // saves; with a remainder of 0 a payment of 0 is still inserted.
            if (aPayId == 0)
            {
                using (var lTa = TableAdapters.InvoicePaymentTableAdapter)
                {
                    lTa.Insert(Id, Now, aCreatedBy, Remainder, "", 0);
                }
            }
            else
            {
                using (var lTa = TableAdapters.InvoicePaymentTableAdapter)
                {
                    lTa.Insert(Id, Now, aCreatedBy, Remainder, "", aPayId);
                }
            }
            Remainder = 0;
            Update(aCreatedBy);

            // Passes 0 directly, so the paid event fires whenever the invoice has a member.
            PublishPaidEvent(0);
        }

        /// <summary>
        /// Deletes this invoice
        /// </summary>
        /// <example>
        /// Dim lInvoice As New Invoice(TestHelper.User, 513)
        /// lInvoice.Delete()
        /// </example>
        public bool Delete(string aEmployee = "")
        {
            // Lines go first, then the header; afterwards a history entry is written and the
            // invoice references in purchases, reservations, subscriptions, sales orders, bill
            // items and bills are cleared, each on its own connection.
            using (var lTa1 = TableAdapters.InvoiceLineTableAdapter)
            {
                lTa1.DeleteById(Id);
                using (var lTa = TableAdapters.InvoiceTableAdapter)
                {
                    lTa.DeleteInvoice(Id);

                    using (SqlConnection lConn = ConnectedUser.GetConnection())
                    {
                        // Logged with the invoice id as old value and MemberId, which is -1 when
                        // there was no member.
                        DLInvoiceHistory.InsertLog(lConn, Id, aEmployee, Translate("lblDeleted"), Id.ToString(), string.Empty, Now, MemberId);
                    }

                    using (SqlConnection lConn = ConnectedUser.GetConnection())
                    {
                        DLMemberPurchases.ClearInvoice(lConn, Id);
                    }

                    using (SqlConnection lConn = ConnectedUser.GetConnection())
                    {
                        DLMemberReservations.ClearInvoice(lConn, Id);
                    }

                    using (SqlConnection lConn = ConnectedUser.GetConnection())
                    {
                        DLMemberSubscriptions.ClearInvoice(lConn, Id);
                    }

                    using (SqlConnection lConn = ConnectedUser.GetConnection())
                    {
                        DLSalesOrders.ClearInvoice(lConn, Id);
                    }

                    using (SqlConnection lConn = ConnectedUser.GetConnection())
                    {
                        DLBillItems.ClearInvoice(lConn, Id);
                    }

                    using (SqlConnection lConn = ConnectedUser.GetConnection())
                    {
                        DLBills.ClearInvoiceNo(lConn, Id);
                    }

                    // Returns true whenever no step throws; failures surface as exceptions, never
                    // as false.
                    return true;
                }
            }

        }

        /// <summary>
        /// Deletes this invoice
        /// </summary>
        /// <param name="employee"></param>
        /// <returns></returns>
        /// <example>
        /// Dim lInvoice As New Invoice(TestHelper.User, 513)
        /// lInvoice.Delete(lEmployee)
        /// </example>
        public ReturnModel Delete(Employee employee)
        {
            // Checks the employee's delete permission first; without AllowInvoiceDelete nothing is
            // deleted and the shared no-access model is returned.
            if (!employee.AllowInvoiceDelete)
            {
                return ReturnModelNoAccessEmployee;
            }

            Delete(employee.FullName);
            return new ReturnModel(GetTypeMessageKey("deleted"), ReturnCodes.Success);
        }

        /// <summary>
        /// Gets the the message based on the type of the invoice for translation purposes.
        /// For example: msginvoicesaved / msgquotationsaved
        /// </summary>
        /// <param name="aAction"></param>
        /// <returns></returns>
        public string GetTypeMessageKey(string aAction)
        {
            string lMessage;
            // The prefix follows the type and the action is appended: Quote with "deleted" gives
            // msgquotationdeleted, while Proforma, SelfBilling and Other fall to msgdocument.
            switch (InvoiceType)
            {
                case InvoiceType.Invoice:
                    lMessage = "msginvoice";
                    break;
                case InvoiceType.CreditNote:
                    lMessage = "msgcreditnote";
                    break;
                case InvoiceType.Quote:
                    lMessage = "msgquotation";
                    break;
                default:
                    lMessage = "msgdocument";
                    break;
            }
            lMessage = lMessage + aAction;
            return lMessage;
        }

        /// <summary>
        /// Sets the field 'interfaced' to 1
        /// </summary>
        /// <example>
        /// Dim lInvoice As New Invoice(TestHelper.User, 513)
        ///     lInvoice.SetInterfaced()
        /// </example>
        public void SetInterfaced()
        {
            // The row gets the flag and time so later reads agree, while
            // DLInvoices.UpdateTransferred writes them to the database; the row is not saved
            // through the adapter.
            _row.interfaced = true;
            _row.interfaced_on = Now;

            using (SqlConnection lConn = ConnectedUser.GetConnection())
            {
                DLInvoices.UpdateTransferred(lConn, true, Now, Id);
            }
        }

        public bool Interfaced
        {
            get { return _row.interfaced; }
            // The setter only changes the row; SetInterfaced also stamps the time and writes to
            // the database.
            set { _row.interfaced = value; }
        }

        public DateTime? InterfacedOn
        {
            get { return _row.Isinterfaced_onNull() ? (DateTime?)null : _row.interfaced_on; }
        }

        /// <summary>
        /// True when this invoice is a credit invoice: derived from its template or its invoice type.
        /// </summary>
        public bool IsCreditNote
        {
            // Either a credit-note template or the CreditNote type is enough, so an invoice-typed
            // document with such a template is written as a credit note in the UBL and in
            // CreateModel.
            get { return TemplateReadsAsCreditNote(Template) || InvoiceType == InvoiceType.CreditNote; }
        }

        /// <summary>
        /// Does this template describe a credit note? The templates are localised, so the recognition is
        /// language-free: template names containing "NOT" (Creditnota, Kredietnota) or "REDIT" (Credit note).
        /// </summary>
        public static bool TemplateReadsAsCreditNote(string aTemplate)
        {
            // Example: "Kredietnota" upper-cases to KREDIETNOTA and contains NOT, "Credit note"
            // contains REDIT, and "Factuur" contains neither; any template name containing either
            // sequence matches.
            return !string.IsNullOrEmpty(aTemplate) && (aTemplate.ToUpper().Contains("NOT") || aTemplate.ToUpper().Contains("REDIT"));
        }

        /// <summary>
        /// True when a credit note template is attached to a document that is not a credit note.
        /// </summary>
        public bool IsTemplateContradictingType
        {
            // Makes IsPeppolValid fail, and is the condition AlignTemplateWithType acts on.
            get { return Template.Length > 0 && TemplateReadsAsCreditNote(Template) && InvoiceType != InvoiceType.CreditNote; }
        }

        /// <summary>
        /// Replaces a contradicting credit note template by the default template of the relation,
        /// or by no template when that default reads as a credit note as well.
        /// </summary>
        public void AlignTemplateWithType()
        {
            if (!IsTemplateContradictingType)
            {
                return;
            }

            // Falls back to the relation's default template, or to no template when there is no
            // relation or when that default would contradict the type again.
            var lDefault = Relation?.DefaultTemplate ?? "";
            Template = TemplateReadsAsCreditNote(lDefault) ? "" : lDefault;
        }

        /// <summary>
        /// Creates an invoice file description for Codabox API
        /// </summary>
        public InvoiceFileDescription CreateModel()
        {
            // Owner fallback: the relation's owner first, then the member's owner; only the member
            // path saves the row through Update.
            if (OwnerId == 0 && Relation != null)
            {
                OwnerId = Relation.OwnerId;
            }

            if (OwnerId == 0 && MemberId >= 0 && Member != null)
            {
                OwnerId = Member.OwnerId;
                Update("");
            }

            var lClub = ConnectedUser.Clubs.FindByClubId(OwnerId);
            if (lClub == null)
            {
                throw new BLException(ReturnCodes.OwnerMandatory);
            }

            // Supplier VAT from the club company number: 9 characters get BE0 in front, 10
            // characters get BE, any other length is used as it is.
            string lVatNumber = lClub.CompanyNumber;

            if (lVatNumber.Length == 9)
            {
                lVatNumber = "BE0" + lClub.CompanyNumber;
            }
            else if (lVatNumber.Length == 10)
            {
                lVatNumber = "BE" + lClub.CompanyNumber;
            }

            // Sign factor: a credit note stored with a negative Amount is reported with positive
            // amounts, while invoices and positive credit notes keep their sign.
            int lMultiplier = 1;

            InvoiceFileDescription lPathObject = new InvoiceFileDescription()
            {
                pdf_filename = Id.ToString() + ".pdf",
                supplier_vat = lVatNumber,
                supplier_name = lClub.CompanyName,
                customer_name = Customer,
                invoice_number = Id.ToString(),
                invoice_date = ValidFrom.ToString("yyyy-MM-dd"),
                invoice_due_date = ValidTo.ToString("yyyy-MM-dd"),
                customer_address = Street,
                customer_country = CountryCode,
                customer_postal_code = Zip,
                customer_city = City,
                customer_vat = VatNumber,
                bank_account_bic = lClub.BICSepa,
                bank_account_number = lClub.IBANSepa,
                invoice_folder = Relation?.Description,
                supplier_postal_code = lClub.Zip,
                supplier_address = lClub.Address,
                supplier_country = lClub.CountryCode,
                supplier_city = lClub.City,
                invoice_reference_customer = RefYours,
                invoice_reference_supplier = RefOurs,
                payment_reference = StructuredMsg,
            };

            if (StatusId > 0)
            {
                lPathObject.status = ConnectedUser.InvoiceStatusses.FindById(StatusId)?.Description;
            }

            if (IsCreditNote)
            {
                lPathObject.invoice_type = "credit-note";
                if (Amount < 0)
                {
                    lMultiplier = -1;
                }
            }
            else
            {
                lPathObject.invoice_type = "invoice";
            }

            lPathObject.invoice_currency = "EUR";
            // Formatted with the current culture, then commas become dots, so 1234.5 is sent as
            // 1234.50 even under a comma-decimal culture; "0.00" adds no group separators.
            lPathObject.invoice_amount_vat_excluded = (lMultiplier * (Amount - VatAmount)).ToString("0.00").Replace(",",".");
            lPathObject.invoice_amount_vat = (lMultiplier * VatAmount).ToString("0.00").Replace(",", ".");
            lPathObject.invoice_amount = (lMultiplier * (Amount)).ToString("0.00").Replace(",", ".");
            lPathObject.supplier_country = lClub.CountryCode;
            lPathObject.customer_country = CountryCode;

            List<decimal> lVats = new List<decimal>();
            List<Drabezo.TorveNo.BusinessLayer.Codabox.InvoiceLine> lLines = new List<Drabezo.TorveNo.BusinessLayer.Codabox.InvoiceLine>();

            foreach (InvoiceLine lInvLine in Lines)
            {
                // Lines without a description that are empty rows or have no positive quantity are
                // left out.
                if (lInvLine.Description.Length == 0 && (lInvLine.IsEmptyRow || lInvLine.Quantity <= 0))
                {
                    continue;
                }

                Drabezo.TorveNo.BusinessLayer.Codabox.InvoiceLine lLine = new Drabezo.TorveNo.BusinessLayer.Codabox.InvoiceLine()
                {
                    code = lInvLine.Id.ToString(),
                    description = lInvLine.Description,
                    gl_account = "700000"
                };

                // Empty rows are sent as zero lines in category 00 so that their description still
                // appears.
                if (lInvLine.IsEmptyRow)
                {
                    lLine.quantity = 0.ToString();
                    lLine.unit_price = "0.00";
                    lLine.amount_vat_excluded = "0.00";
                    lLine.amount_vat = "0.00";
                    lLine.tax_category = "00";
                }
                else
                {
                    lLine.quantity = (lMultiplier * lInvLine.Quantity).ToString();
                    lLine.unit_price = (lMultiplier * lInvLine.UnitPriceExVat).ToString("0.00").Replace(",", ".");
                    lLine.amount_vat_excluded = (lMultiplier * lInvLine.TotalExVat).ToString("0.00").Replace(",", ".");
                    // The line's amount_vat field carries the VAT percentage, formatted like an
                    // amount.
                    lLine.amount_vat = (lInvLine.VatPerc).ToString("0.00").Replace(",", ".");
                    // Rates 0, 6, 12 and 21 map to categories 00, 01, 02 and 03; any other rate
                    // leaves tax_category unset.
                    if (lInvLine.VatPerc == 0)
                    {
                        lLine.tax_category = "00";
                    }
                    else if (lInvLine.VatPerc == 6)
                    {
                        lLine.tax_category = "01";
                    }
                    else if (lInvLine.VatPerc == 12)
                    {
                        lLine.tax_category = "02";
                    }
                    else if (lInvLine.VatPerc == 21)
                    {
                        lLine.tax_category = "03";
                    }
                }

                lLines.Add(lLine);
                // Each distinct rate of a non-empty line is collected once, in the order the lines
                // appear, for the tax summary.
                if (!lInvLine.IsEmptyRow && !lVats.Contains(lInvLine.VatPerc))
                {
                    lVats.Add(lInvLine.VatPerc);
                }
            }

            lPathObject.lines = lLines;
            List<InvoiceTaxLine> lTaxLines = new List<InvoiceTaxLine>();
            foreach (decimal lVat in lVats)
            {
                Drabezo.TorveNo.BusinessLayer.Codabox.InvoiceTaxLine lTaxLine = new Drabezo.TorveNo.BusinessLayer.Codabox.InvoiceTaxLine()
                {
                    amount_vat = lVat.ToString("0.00").Replace(",", ".")
                };
                if (lVat == 0)
                {
                    lTaxLine.tax_category = "00";
                }
                else if (lVat == 6)
                {
                    lTaxLine.tax_category = "01";
                }
                else if (lVat == 12)
                {
                    lTaxLine.tax_category = "02";
                }
                else if (lVat == 21)
                {
                    lTaxLine.tax_category = "03";
                }

                // Each tax line sums the signed ex-VAT totals of the non-empty lines at its rate;
                // as on the lines, amount_vat holds the rate itself.
                decimal lTaxLineExclVat = 0;
                foreach (InvoiceLine lInvLine in Lines)
                {
                    if (!lInvLine.IsEmptyRow && lInvLine.VatPerc == lVat)
                    {
                        lTaxLineExclVat += (lMultiplier * lInvLine.TotalExVat);
                    }
                }

                lTaxLine.amount_vat_excluded = lTaxLineExclVat.ToString("0.00").Replace(",", ".");
                lTaxLines.Add(lTaxLine);
            }
            lPathObject.taxes = lTaxLines;

            return lPathObject;
        }

        /// <summary>
        /// Sets the invoice_date based on the validFrom if valid from is on another year than the invoice created on
        /// it is not possible to assign a created on so we adjust the invoice date
        /// </summary>
        /// <param name="aValidFrom"></param>
        /// <returns></returns>
        public int? CheckValidFrom(DateTime aValidFrom)
        {
            using (SqlConnection lConn = ConnectedUser.GetConnection())
            {
                // Returns whatever DLInvoices.SelectValidFrom gives for this relation, invoice and
                // date, cast to a nullable int.
                return (int?)DLInvoices.SelectValidFrom(lConn, RelationId, Id, aValidFrom);
            }
        }

        /// <summary>
        /// Generates the UBL file.
        /// </summary>
        /// <param name="aClub">The club.</param>
        /// <param name="aPdfString">The pdf string.</param>
        /// <exception cref="Exception"></exception>
        public string GenerateUBLInvoice(Club aClub, string aPDFString, bool aAddDocumentType = false, string peppolSchemeId = "") {
            // Without a company profile there is no seller data, so generation stops with an
            // exception naming the invoice and its company id.
            if (CompanyProfile == null)
                throw new Exception(string.Format("Company profile is missing for invoice {0} (company_id {1})", Id, CompanyId));

            int lMultiplier = 1;
            // Distinct VAT rates of the lines written to the UBL, in first-seen order; each
            // becomes one TaxSubtotal.
            List<decimal> lVats = new List<decimal>();
            // Omitted lines neither need a VAT rate of their own nor a rate in the tax breakdown.
            foreach (InvoiceLine lInvLine in Lines)
            {
                if (lInvLine.IsOmittedFromUbl)
                {
                    continue;
                }

                if (!lVats.Contains(lInvLine.VatPerc))
                {
                    lVats.Add(lInvLine.VatPerc);
                }
            }

            // Country info for both parties supplies scheme ids, each with a fixed default; the
            // customer ICD code can stay null, and then the schemeID attributes that use it are
            // left out.
            var lSupplierCountry = Countries.GetCountryInfo(CompanyProfile.CountryCode);
            var lCustomerCountry = Countries.GetCountryInfo(PeppolCountryCode);

            XmlWriter lWriter;
            string SupplierSchemeId = lSupplierCountry?.SchemeId ?? "9925";
            string SupplierICDCode = lSupplierCountry?.IcdCode ?? "0208";
            string CustomerSchemeId = lCustomerCountry?.SchemeId ?? "0088";
            string CustomerICDCode = lCustomerCountry?.IcdCode;


            // Filled from the member's stored Peppol id below; when set, it replaces the scheme
            // and value of the customer's EndpointID.
            string overrideSchemeId = string.Empty;
            string overrideSchemeValue = string.Empty;

            // Writes the club side as a UBL Party from the company profile: EndpointID and
            // PartyTaxScheme get the country-prefixed company number, PartyIdentification and
            // PartyLegalEntity the plain number. It writes through lWriter, so it may only run
            // after XmlWriter.Create below.
            void WriteClubParty()
            {
                lWriter.WriteStartElement("cac", "Party", null);
                lWriter.WriteStartElement("cbc", "EndpointID", null);
                lWriter.WriteAttributeString("schemeID", SupplierSchemeId);
                lWriter.WriteValue(GetFormattedCompanyNumber(CompanyProfile.CountryCode, CompanyProfile.CompanyNumber));
                lWriter.WriteEndElement(); // endpointid
                lWriter.WriteStartElement("cac", "PartyIdentification", null);
                lWriter.WriteStartElement("cbc", "ID", null);
                lWriter.WriteAttributeString("schemeID", SupplierICDCode);

                // A leading zero is written in front of the company profile number when aClub's
                // company number has 9 characters.
                if (aClub.CompanyNumber.Length == 9)
                {
                    lWriter.WriteValue("0" + CompanyProfile.CompanyNumber);
                }
                else
                {
                    lWriter.WriteValue(CompanyProfile.CompanyNumber ?? "");
                }

                lWriter.WriteEndElement(); // ID
                lWriter.WriteEndElement(); // PartyIdentification
                lWriter.WriteStartElement("cac", "PartyName", null);
                lWriter.WriteStartElement("cbc", "Name", null);
                lWriter.WriteValue(CompanyProfile.Description);
                lWriter.WriteEndElement(); // Name
                lWriter.WriteEndElement(); // PartyName
                lWriter.WriteStartElement("cac", "PostalAddress", null);
                lWriter.WriteStartElement("cbc", "StreetName", null);
                lWriter.WriteValue(CompanyProfile.AddressWithStreetNumber);
                lWriter.WriteEndElement();
                lWriter.WriteStartElement("cbc", "CityName", null);

                lWriter.WriteValue(CompanyProfile.City);
                lWriter.WriteEndElement();
                lWriter.WriteStartElement("cbc", "PostalZone", null);
                lWriter.WriteValue(CompanyProfile.Zip);
                lWriter.WriteEndElement();
                lWriter.WriteStartElement("cac", "Country", null);
                lWriter.WriteStartElement("cbc", "IdentificationCode", null);

                lWriter.WriteValue(CompanyProfile.CountryCode);
                lWriter.WriteEndElement(); // cbc:IdentificationCode -- Country Code 
                lWriter.WriteEndElement(); // cac:Country
                lWriter.WriteEndElement(); // cac:PostalAddress
                lWriter.WriteStartElement("cac", "PartyTaxScheme", null);
                lWriter.WriteStartElement("cbc", "CompanyID", null);
                lWriter.WriteValue(GetFormattedCompanyNumber(CompanyProfile.CountryCode, CompanyProfile.CompanyNumber));
                lWriter.WriteEndElement();
                lWriter.WriteStartElement("cac", "TaxScheme", null);
                lWriter.WriteStartElement("cbc", "ID", null);
                lWriter.WriteValue("VAT");
                lWriter.WriteEndElement(); //cbc:id
                lWriter.WriteEndElement(); //cac:TaxScheme
                lWriter.WriteEndElement(); //cac:PartyTaxScheme
                lWriter.WriteStartElement("cac", "PartyLegalEntity", null);
                lWriter.WriteStartElement("cbc", "RegistrationName", null);
                lWriter.WriteValue(CompanyProfile.Description ?? "");
                lWriter.WriteEndElement(); //cbc:RegistrationName
                lWriter.WriteStartElement("cbc", "CompanyID", null);
                lWriter.WriteAttributeString("schemeID", SupplierICDCode);

                if (aClub.CompanyNumber.Length == 9)
                {
                    lWriter.WriteValue("0" + CompanyProfile.CompanyNumber);
                }
                else
                {
                    lWriter.WriteValue(CompanyProfile.CompanyNumber ?? "");
                }

                lWriter.WriteEndElement(); //cbc:CompanyID
                lWriter.WriteEndElement();//cac:PartyLegalEntity
                lWriter.WriteEndElement();
            }

            // Writes the invoice's own customer data as a UBL Party, used as buyer or, for self
            // billing, as seller. A numeric VAT part longer than 3 characters identifies the party
            // by VAT; otherwise the EndpointID carries the short numeric part and
            // PartyIdentification the member id.
            void WriteMemberParty()
            {
                lWriter.WriteStartElement("cac", "Party", null);
                if (VatNumberNumeric.Length > 3)
                {
                    lWriter.WriteStartElement("cbc", "EndpointID", null);
                    // Endpoint priority: a stored Peppol id that survived the scheme check, then
                    // the scheme the recipient was resolved under, then the customer country's
                    // default scheme.
                    if (!string.IsNullOrWhiteSpace(overrideSchemeId))
                    {
                        lWriter.WriteAttributeString("schemeID", overrideSchemeId);
                        lWriter.WriteValue(overrideSchemeValue);
                    }
                    else if (peppolSchemeId.Length > 0)
                    {
                        lWriter.WriteAttributeString("schemeID", peppolSchemeId);
                        // Under 9925 the value is the country-prefixed VAT number such as
                        // BE0123456789; other schemes get the numeric part, with a leading zero
                        // added when it has 9 characters.
                        lWriter.WriteValue(peppolSchemeId == "9925" ? VatNumberWithCountry : (VatNumberNumeric.Length == 9 ? "0" + VatNumberNumeric : VatNumberNumeric));
                    }
                    else
                    {
                        lWriter.WriteAttributeString("schemeID", CustomerSchemeId);
                        lWriter.WriteValue(VatNumberNumeric.Length == 9 ? "0" + VatNumberNumeric : VatNumberNumeric);
                    }

                    lWriter.WriteEndElement(); // endpoint-id
                    lWriter.WriteStartElement("cac", "PartyIdentification", null);
                    lWriter.WriteStartElement("cbc", "ID", null);
                    if (!string.IsNullOrWhiteSpace(CustomerICDCode))
                    {
                        lWriter.WriteAttributeString("schemeID", CustomerICDCode);
                    }

                    if (VatNumberNumeric.Length == 9)
                    {
                        lWriter.WriteValue("0" + VatNumberNumeric);
                    }
                    else
                    {
                        lWriter.WriteValue(VatNumberNumeric ?? "");
                    }
                    lWriter.WriteEndElement(); // ID
                    lWriter.WriteEndElement(); // PartyIdentification
                }
                else
                {
                    lWriter.WriteStartElement("cbc", "EndpointID", null);

                    lWriter.WriteAttributeString("schemeID", CustomerSchemeId);
                    lWriter.WriteValue(VatNumberNumeric ?? "");

                    lWriter.WriteEndElement(); // endpoint-id
                    lWriter.WriteStartElement("cac", "PartyIdentification", null);
                    lWriter.WriteStartElement("cbc", "ID", null);
                    if (!string.IsNullOrWhiteSpace(CustomerICDCode))
                    {
                        lWriter.WriteAttributeString("schemeID", CustomerICDCode);
                    }
                    // With no usable VAT number the member id stands in as the party
                    // identification.
                    lWriter.WriteValue($"{MemberId}");

                    lWriter.WriteEndElement(); // ID
                    lWriter.WriteEndElement(); // PartyIdentification
                }


                lWriter.WriteStartElement("cac", "PartyName", null);
                lWriter.WriteStartElement("cbc", "Name", null);
                lWriter.WriteValue(Customer);
                lWriter.WriteEndElement(); //cbc:name
                lWriter.WriteEndElement(); // cac:PartyName
                lWriter.WriteStartElement("cac", "PostalAddress", null);
                lWriter.WriteStartElement("cbc", "StreetName", null);
                lWriter.WriteValue(Street);

                lWriter.WriteEndElement();	// cbc:StreetName  
                lWriter.WriteStartElement("cbc", "CityName", null);
                lWriter.WriteValue(City);
                lWriter.WriteEndElement();	// cbc:CityName    
                lWriter.WriteStartElement("cbc", "PostalZone", null);
                lWriter.WriteValue(Zip);
                lWriter.WriteEndElement(); // cbc:PostalZone
                lWriter.WriteStartElement("cac", "Country", null);
                lWriter.WriteStartElement("cbc", "IdentificationCode", null);
                lWriter.WriteValue(PeppolCountryCode);
                lWriter.WriteEndElement(); // cbc:IdentificationCode -- Country Code 
                lWriter.WriteEndElement(); // cac:Country
                lWriter.WriteEndElement(); // cac:PostalAddress
                lWriter.WriteStartElement("cac", "PartyTaxScheme", null);
                // CompanyID with the prefixed VAT number is only written when there is a usable
                // VAT number; TaxScheme is always written.
                if (VatNumberNumeric.Length > 3)
                {
                    lWriter.WriteStartElement("cbc", "CompanyID", null);

                    lWriter.WriteValue(VatNumberWithCountry);

                    lWriter.WriteEndElement(); // cbc:CompanyID 
                }
                lWriter.WriteStartElement("cac", "TaxScheme", null);
                lWriter.WriteStartElement("cbc", "ID", null);
                lWriter.WriteValue("VAT");
                lWriter.WriteEndElement(); //cbc:id
                lWriter.WriteEndElement(); //cac:TaxScheme
                lWriter.WriteEndElement(); //cac:PartyTaxScheme
                lWriter.WriteStartElement("cac", "PartyLegalEntity", null);
                lWriter.WriteStartElement("cbc", "RegistrationName", null);
                lWriter.WriteValue(Customer ?? "");
                lWriter.WriteEndElement(); //cbc:registration

                if (VatNumberNumeric.Length > 3)
                {
                    lWriter.WriteStartElement("cbc", "CompanyID", null);

                    if (!string.IsNullOrWhiteSpace(CustomerICDCode))
                    {
                        lWriter.WriteAttributeString("schemeID", CustomerICDCode);
                    }
                    if (VatNumberNumeric.Length == 9)
                    {
                        lWriter.WriteValue("0" + VatNumberNumeric);
                    }
                    else
                    {
                        lWriter.WriteValue(VatNumberNumeric ?? "");
                    }

                    lWriter.WriteEndElement(); //cbc:registration
                }

                lWriter.WriteEndElement(); //cac:PartyLegalEntity
                lWriter.WriteEndElement(); // Member
            }

            // Reading Member here may load it from the database, or null a member id that no
            // longer exists.
            if (Member != null && Member.Id != 0)
            {
                string lStoredPeppolId = StoredPeppolIdForInvoice;
                // A stored id such as 0208:0123456789 splits at the first colon into scheme and
                // participant id.
                if (!string.IsNullOrWhiteSpace(lStoredPeppolId) && lStoredPeppolId.Contains(":"))
                {
                    string[] lParts = lStoredPeppolId.Split(new[] { ':' }, 2);
                    overrideSchemeId = lParts[0].Trim(); // scheme, e.g. "0208"
                    overrideSchemeValue = lParts[1].Trim(); // participant id
                }
            }

            // Example: stored 9925:BE0123456789 while the recipient was resolved under 0208; the
            // override is dropped and WriteMemberParty writes the endpoint from peppolSchemeId
            // instead.
            if (peppolSchemeId.Length > 0 && overrideSchemeId.Length > 0 && overrideSchemeId != peppolSchemeId)
            {
                // the far end is registered under a different scheme than the one the stored id carries
                overrideSchemeId = string.Empty;
                overrideSchemeValue = string.Empty;
            }

            // The string writer is disposed in finally; the XmlWriter is closed before the text is
            // read so that all buffered output is flushed.
            StringWriterWithEncoding lStringWriter = new StringWriterWithEncoding();
            try
            {
                XmlWriterSettings lSettings = new XmlWriterSettings()
                {
                    Encoding = Encoding.UTF8,
                    Indent = true
                };

                lWriter = XmlWriter.Create(lStringWriter, lSettings);
                lWriter.WriteStartDocument();

                // Credit notes get the CreditNote root element and namespace, and a negative
                // credit note amount flips every amount below through lMultiplier.
                if (IsCreditNote)
                {
                    lWriter.WriteStartElement("", "CreditNote", "urn:oasis:names:specification:ubl:schema:xsd:CreditNote-2");
                    if (Amount < 0)
                    {
                        lMultiplier = -1;
                    }
                }
                else
                {
                    lWriter.WriteStartElement("", "Invoice", "urn:oasis:names:specification:ubl:schema:xsd:Invoice-2");
                }

                lWriter.WriteAttributeString("xmlns", "cac", null, "urn:oasis:names:specification:ubl:schema:xsd:CommonAggregateComponents-2");
                lWriter.WriteAttributeString("xmlns", "cbc", null, "urn:oasis:names:specification:ubl:schema:xsd:CommonBasicComponents-2");
                lWriter.WriteStartElement("cbc", "UBLVersionID", null);
                lWriter.WriteValue("2.1");
                lWriter.WriteEndElement();
                lWriter.WriteStartElement("cbc", "CustomizationID", null);
                // Self billing documents use the self billing customization and profile, all others the billing ones.
                lWriter.WriteValue(InvoiceType == InvoiceType.SelfBilling
                    ? "urn:cen.eu:en16931:2017#compliant#urn:fdc:peppol.eu:2017:poacc:selfbilling:3.0"
                    : "urn:cen.eu:en16931:2017#compliant#urn:fdc:peppol.eu:2017:poacc:billing:3.0");
                lWriter.WriteEndElement();
                lWriter.WriteStartElement("cbc", "ProfileID", null);
                lWriter.WriteValue(InvoiceType == InvoiceType.SelfBilling
                    ? "urn:fdc:peppol.eu:2017:poacc:selfbilling:01:1.0"
                    : "urn:fdc:peppol.eu:2017:poacc:billing:01:1.0");
                lWriter.WriteEndElement();

                lWriter.WriteStartElement("cbc", "ID", null);
                lWriter.WriteValue(Id.ToString());
                lWriter.WriteEndElement();
                lWriter.WriteStartElement("cbc", "IssueDate", null);
                lWriter.WriteValue(ValidFrom.ToString("yyyy-MM-dd"));
                lWriter.WriteEndElement();
                // DueDate and InvoiceTypeCode are written only for documents that are not credit
                // notes; credit notes get CreditNoteTypeCode after TaxPointDate instead.
                if (!IsCreditNote)
                {
                    lWriter.WriteStartElement("cbc", "DueDate", null);
                    lWriter.WriteValue(ValidTo.ToString("yyyy-MM-dd"));
                    lWriter.WriteEndElement();
                    lWriter.WriteStartElement("cbc", "InvoiceTypeCode", null);
                    // 389 = self billed invoice, 380 = commercial invoice.
                    if (InvoiceType == InvoiceType.SelfBilling)
                    {
                        lWriter.WriteValue("389");
                    }
                    else
                    {
                        lWriter.WriteValue("380");
                    }
                    lWriter.WriteEndElement();
                }

                // The invoice note is written only for documents that are not credit notes, and
                // only when it is not blank.
                if (!IsCreditNote && !string.IsNullOrWhiteSpace(Note))
                {
                    lWriter.WriteStartElement("cbc", "Note", null);
                    lWriter.WriteValue(Note);
                    lWriter.WriteEndElement();
                }
                lWriter.WriteStartElement("cbc", "TaxPointDate", null);
                lWriter.WriteValue(ValidFrom.ToString("yyyy-MM-dd"));
                lWriter.WriteEndElement();

                if (IsCreditNote)
                {
                    lWriter.WriteStartElement("cbc", "CreditNoteTypeCode", null);
                    lWriter.WriteValue(381);
                    lWriter.WriteEndElement();
                }

                lWriter.WriteStartElement("cbc", "DocumentCurrencyCode", null);
                lWriter.WriteValue("EUR");
                lWriter.WriteEndElement();
                lWriter.WriteStartElement("cbc", "BuyerReference", null);
                // BuyerReference is always written: the customer reference, else our reference,
                // else the member's full name, else the invoice id.
                if (RefYours.Length > 0)
                {
                    lWriter.WriteValue(RefYours);
                }
                else if (RefOurs.Length > 0)
                {
                    lWriter.WriteValue(RefOurs);
                }
                else if (HasMemberId)
                {
                    lWriter.WriteValue(Member.FullName);
                }
                else
                {
                    lWriter.WriteValue(Id.ToString());
                }
                lWriter.WriteEndElement();
                // The PDF travels inside the UBL as an attachment named after the invoice id;
                // aPDFString must already be base64, as Send2Peppol prepares it.
                lWriter.WriteStartElement("cac", "AdditionalDocumentReference", "urn:oasis:names:specification:ubl:schema:xsd:CommonAggregateComponents-2");
                lWriter.WriteStartElement("cbc", "ID", "urn:oasis:names:specification:ubl:schema:xsd:CommonBasicComponents-2");
                lWriter.WriteString("INV_PDF");
                lWriter.WriteEndElement();
                // DocumentType is optional and follows IsCreditNote.
                if (aAddDocumentType)
                {
                    lWriter.WriteStartElement("cbc", "DocumentType", null);
                    if (IsCreditNote)
                    {
                        lWriter.WriteValue("CreditNote");
                    }
                    else
                    {
                        lWriter.WriteValue("CommercialInvoice");
                    }
                    lWriter.WriteEndElement();
                }
                lWriter.WriteStartElement("cac", "Attachment", "urn:oasis:names:specification:ubl:schema:xsd:CommonAggregateComponents-2");
                lWriter.WriteStartElement("cbc", "EmbeddedDocumentBinaryObject", "urn:oasis:names:specification:ubl:schema:xsd:CommonBasicComponents-2");
                lWriter.WriteAttributeString("mimeCode", "application/pdf");
                lWriter.WriteAttributeString("filename", $"{Id}.pdf");

                lWriter.WriteValue(aPDFString);

                lWriter.WriteEndElement();
                lWriter.WriteEndElement();
                lWriter.WriteEndElement();

                // Self billing: the member is the supplier of the document and the club the customer, so the roles flip.
                bool lSelfBilling = InvoiceType == InvoiceType.SelfBilling;

                // Self billing swaps the two party writers, so the invoice's customer becomes the
                // seller and the club the buyer.
                lWriter.WriteStartElement("cac", "AccountingSupplierParty", null);
                if (lSelfBilling)
                {
                    WriteMemberParty(); //BG-4 Seller Information
                }
                else
                {
                    WriteClubParty();
                }
                lWriter.WriteEndElement(); //cac:AccountingSupplierParty

                lWriter.WriteStartElement("cac", "AccountingCustomerParty", null);
                if (lSelfBilling)
                {
                    WriteClubParty();
                }
                else
                {
                    WriteMemberParty(); //BG-7 Buyer Information
                }
                lWriter.WriteEndElement(); //cac:AccountingCustomerParty

                lWriter.WriteStartElement("cac", "PaymentMeans", null);
                lWriter.WriteStartElement("cbc", "PaymentMeansCode", null);
                lWriter.WriteValue("30"); //	https://docs.peppol.eu/poacc/upgrade-3/codelist/UNCL4461/
                lWriter.WriteEndElement();
                lWriter.WriteStartElement("cbc", "PaymentID", null);
                // The structured message is the payment reference the payer is expected to quote.
                lWriter.WriteValue(StructuredMsg);
                lWriter.WriteEndElement();

                // Self billing is paid out to the member, who is the supplier of the document, on their own account.
                string lPaymentIban = CompanyProfile.IBAN;
                string lPaymentName = CompanyProfile.Description;
                // Self-billing payouts go to the member's IBAN under the customer name, but only
                // when the member has an IBAN; otherwise the company account is used.
                if (lSelfBilling && Member != null && !string.IsNullOrWhiteSpace(Member.IBAN))
                {
                    lPaymentIban = Member.IBAN;
                    lPaymentName = Customer;
                }

                lWriter.WriteStartElement("cac", "PayeeFinancialAccount", null);
                lWriter.WriteStartElement("cbc", "ID", null);
                lWriter.WriteValue(lPaymentIban);
                lWriter.WriteEndElement();
                lWriter.WriteStartElement("cbc", "Name", null);
                lWriter.WriteValue(lPaymentName);
                lWriter.WriteEndElement();
                lWriter.WriteEndElement();
                lWriter.WriteEndElement();

                // Totals are the sum of the rounded line amounts, so they equal the sum of the amounts in the document.
                decimal lTaxTotal = 0;
                decimal lTotalExclVat = 0;
                // Example: a line total of 10.005 at 21% rounds to 10.01, and its tax 2.1021
                // rounds to 2.10; the totals add up these rounded values.
                foreach (InvoiceLine lInvLine in Lines)
                {
                    if (lInvLine.IsOmittedFromUbl)
                    {
                        continue;
                    }

                    decimal lLineAmount = Math.Round(lInvLine.TotalExVat, 2, MidpointRounding.AwayFromZero);
                    lTaxTotal += Math.Round(lLineAmount * lInvLine.VatPerc / 100, 2, MidpointRounding.AwayFromZero);
                    lTotalExclVat += lLineAmount;
                }

                lWriter.WriteStartElement("cac", "TaxTotal", null);
                lWriter.WriteStartElement("cbc", "TaxAmount", null);
                lWriter.WriteAttributeString("currencyID", "EUR");
                lWriter.WriteValue((lMultiplier * lTaxTotal).ToString("0.00").Replace(",", "."));
                lWriter.WriteEndElement();

                // Reverse charge is decided once for the whole document and affects only 0% groups
                // and lines, through UblTaxCategory.
                bool lReverseCharge = IsReverseCharge;

                // One TaxSubtotal per distinct rate, recomputed with the same per-line rounding so
                // the subtotals add up to the TaxTotal written above.
                foreach (var lVat in lVats)
                {
                    string lVatTaxCategory = UblTaxCategory(lVat, lReverseCharge);
                    decimal lCategoryExclVat = 0;
                    decimal lCategoryTax = 0;
                    foreach (InvoiceLine lInvLine in Lines)
                    {
                        if (lInvLine.IsOmittedFromUbl || lInvLine.VatPerc != lVat)
                        {
                            continue;
                        }

                        decimal lLineAmount = Math.Round(lInvLine.TotalExVat, 2, MidpointRounding.AwayFromZero);
                        lCategoryExclVat += lLineAmount;
                        lCategoryTax += Math.Round(lLineAmount * lInvLine.VatPerc / 100, 2, MidpointRounding.AwayFromZero);
                    }
                    lWriter.WriteStartElement("cac", "TaxSubtotal", null);
                    lWriter.WriteStartElement("cbc", "TaxableAmount", null);
                    lWriter.WriteAttributeString("currencyID", "EUR");
                    lWriter.WriteValue((lMultiplier * lCategoryExclVat).ToString("0.00").Replace(",", "."));	
                    lWriter.WriteEndElement();
                    lWriter.WriteStartElement("cbc", "TaxAmount", null);
                    lWriter.WriteAttributeString("currencyID", "EUR");
                    lWriter.WriteValue((lMultiplier * lCategoryTax).ToString("0.00").Replace(",", "."));	
                    lWriter.WriteEndElement();
                    lWriter.WriteStartElement("cac", "TaxCategory", null);
                    lWriter.WriteStartElement("cbc", "ID", null);
                    lWriter.WriteValue(lVatTaxCategory);
                    lWriter.WriteEndElement(); // cbc:Id (TaxCategory) : A coded rate depending on the value of the tax. Example : 'S' = normal rate.

                    lWriter.WriteStartElement("cbc", "Percent", null);
                    lWriter.WriteValue(lVat.ToString("0.00").Replace(",", "."));
                    lWriter.WriteEndElement(); // cbc:Percent (TaxCategory) : The VAT rate (%).
                    // Only reverse-charge groups carry the exemption code and reason.
                    if (lVatTaxCategory == "AE")
                    {
                        // BR-AE-10: the VATEX reason must be given for reverse charged lines.
                        lWriter.WriteStartElement("cbc", "TaxExemptionReasonCode", null);
                        lWriter.WriteValue("VATEX-EU-AE");
                        lWriter.WriteEndElement(); // cbc:TaxExemptionReasonCode
                        lWriter.WriteStartElement("cbc", "TaxExemptionReason", null);
                        lWriter.WriteValue("Reverse charge");
                        lWriter.WriteEndElement(); // cbc:TaxExemptionReason
                    }

                    lWriter.WriteStartElement("cac", "TaxScheme", null);
                    lWriter.WriteStartElement("cbc", "ID", null);
                    lWriter.WriteValue("VAT");
                    lWriter.WriteEndElement(); //cbc
                    lWriter.WriteEndElement(); //cac
                    lWriter.WriteEndElement(); //cac
                    lWriter.WriteEndElement(); //cac : TaxCategory : One Occurrence
                }
                lWriter.WriteEndElement(); // end of tax total
                // The payable amount comes from Remainder rather than from the line totals, so
                // payments already booked appear as a prepaid amount.
                WriteLegalMonetaryTotal(lWriter, lTotalExclVat, lTaxTotal, Remainder, lMultiplier);

                // Line ids run 1, 2, 3 over the lines actually written, not over the stored
                // sequence numbers.
                int lInvoiceCounter = 1;
                foreach (var line in Lines)
                {
                    if (line.IsOmittedFromUbl)
                    {
                        continue;
                    }

                    if (IsCreditNote)
                    {
                        lWriter.WriteStartElement("cac", "CreditNoteLine", null);
                    }
                    else
                    {
                        lWriter.WriteStartElement("cac", "InvoiceLine", null);
                    }
                    lWriter.WriteStartElement("cbc", "ID", null);
                    lWriter.WriteValue(lInvoiceCounter.ToString());
                    lWriter.WriteEndElement(); //cbc:ID (InvoiceLine)	
                    lInvoiceCounter++;

                    // A negative price is made positive by moving the sign to the quantity: price
                    // -5.00 with quantity 1 is written as price 5.00 with quantity -1.
                    decimal lAmount = lMultiplier * line.UnitPriceExVatWithReduction;
                    decimal lQuantity = line.Quantity;
                    if (lAmount < 0)
                    {
                        lAmount = -lAmount;
                        lQuantity = -lQuantity;
                    }

                    if (IsCreditNote)
                    {
                        lWriter.WriteStartElement("cbc", "CreditedQuantity", null);
                    }
                    else
                    {
                        lWriter.WriteStartElement("cbc", "InvoicedQuantity", null);
                    }
                    lWriter.WriteAttributeString("unitCode", "C62"); // https://docs.peppol.eu/poacc/upgrade-3/codelist/UNECERec20/
                    lWriter.WriteValue(lQuantity.ToString("0.00").Replace(",", "."));
                    lWriter.WriteEndElement(); //InvoicedQuantity
                    lWriter.WriteStartElement("cbc", "LineExtensionAmount", null);
                    lWriter.WriteAttributeString("currencyID", "EUR");
                    // Line amount is sign factor times quantity times reduced unit price, so the
                    // example above gives -5.00.
                    lWriter.WriteValue((lMultiplier * line.Quantity * line.UnitPriceExVatWithReduction).ToString("0.00").Replace(",", "."));
                    lWriter.WriteEndElement();	// cbc:LineExtensionAmount (Line) 
                    lWriter.WriteStartElement("cac", "Item", null);
                    string lExtraDescription = ExtraDescriptionOf(line);
                    lWriter.WriteStartElement("cbc", "Description", null);
                    // Description prefers the extra description, while Name always holds the line
                    // description.
                    lWriter.WriteValue(lExtraDescription.Length > 0 ? lExtraDescription : line.Description);
                    lWriter.WriteEndElement(); //cbc
                    lWriter.WriteStartElement("cbc", "Name", null);
                    lWriter.WriteValue(line.Description);
                    lWriter.WriteEndElement(); //cbc
                    lWriter.WriteStartElement("cac", "SellersItemIdentification", null);
                    lWriter.WriteStartElement("cbc", "ID", null);
                    // The seller's item id is the short code, or the description when there is no
                    // short code.
                    if (!string.IsNullOrWhiteSpace(line.ShortCode))
                    {
                        lWriter.WriteValue(line.ShortCode);
                    }
                    else
                    {
                        lWriter.WriteValue(line.Description);
                    }

                    lWriter.WriteEndElement(); //cbc
                    lWriter.WriteEndElement(); //cac

                    string lLineTaxCategory = UblTaxCategory(line.VatPerc, lReverseCharge);
                    lWriter.WriteStartElement("cac", "ClassifiedTaxCategory", null);
                    lWriter.WriteStartElement("cbc", "ID", null);
                    lWriter.WriteValue(lLineTaxCategory);
                    lWriter.WriteEndElement(); //cbc

                    lWriter.WriteStartElement("cbc", "Percent", null);
                    lWriter.WriteValue(line.VatPerc.ToString("0.00").Replace(",", "."));
                    lWriter.WriteEndElement();	//cbc:Percent

                    lWriter.WriteStartElement("cac", "TaxScheme", null);
                    lWriter.WriteStartElement("cbc", "ID", null);
                    lWriter.WriteValue("VAT");
                    lWriter.WriteEndElement(); //cbc
                    lWriter.WriteEndElement(); //cac:TaxScheme
                    lWriter.WriteEndElement(); //cac ClassifiedTaxCategory
                    lWriter.WriteEndElement(); //cac Item

                    lWriter.WriteStartElement("cac", "Price", null);
                    lWriter.WriteStartElement("cbc", "PriceAmount", null);
                    lWriter.WriteAttributeString("currencyID", "EUR");
                    // The price keeps ten decimals, so reduced unit prices are written without
                    // being cut to cents.
                    lWriter.WriteValue(lAmount.ToString("0.0000000000").Replace(",", "."));
                    lWriter.WriteEndElement(); //cbc
                    lWriter.WriteEndElement(); //cac

                    if (IsCreditNote)
                    {
                        lWriter.WriteEndElement(); //CreditNoteLine
                    }
                    else
                    {
                        lWriter.WriteEndElement(); //InvoiceLine
                    }

                }
                lWriter.WriteEndElement(); // end of invoice / credit note
                lWriter.Close();
                return lStringWriter.ToString();
            }
            finally
            {
                if (lStringWriter != null)
                {
                    ((IDisposable)lStringWriter).Dispose();
                }
            }
        }

        private void WriteLegalMonetaryTotal(XmlWriter lWriter, decimal totalExclVat, decimal totalVat, decimal remainder, int reverseSign)
        {
            // Example: 100.00 ex VAT, 21.00 VAT and a remainder of 71.00 give a tax-inclusive
            // 121.00, payable 71.00 and prepaid 50.00.
            decimal lTaxInclusive = Math.Round(totalExclVat + totalVat, 2, MidpointRounding.AwayFromZero);
            decimal lPayable = Math.Round(remainder, 2, MidpointRounding.AwayFromZero);
            decimal lPrepaid = Math.Round(lTaxInclusive - lPayable, 2, MidpointRounding.AwayFromZero);
            decimal lResultingTaxInclusive = lTaxInclusive - lPrepaid;
            // Rounding is the gap between the payable amount and what is left of the inclusive
            // total after the prepaid part; in the example it is 0.
            decimal lRounding = Math.Round(lPayable - lResultingTaxInclusive, 2, MidpointRounding.AwayFromZero);

            lWriter.WriteStartElement("cac", "LegalMonetaryTotal", null);

            lWriter.WriteStartElement("cbc", "LineExtensionAmount", null);
            lWriter.WriteAttributeString("currencyID", "EUR");
            lWriter.WriteValue((reverseSign * totalExclVat).ToString("0.00").Replace(",", "."));
            lWriter.WriteEndElement();

            lWriter.WriteStartElement("cbc", "TaxExclusiveAmount", null);
            lWriter.WriteAttributeString("currencyID", "EUR");
            lWriter.WriteValue((reverseSign * totalExclVat).ToString("0.00").Replace(",", "."));
            lWriter.WriteEndElement();

            lWriter.WriteStartElement("cbc", "TaxInclusiveAmount", null);
            lWriter.WriteAttributeString("currencyID", "EUR");
            lWriter.WriteValue((reverseSign * lTaxInclusive).ToString("0.00").Replace(",", "."));
            lWriter.WriteEndElement();

            // PayableRoundingAmount and PrepaidAmount are only written when non-zero, and every
            // amount gets the sign factor.
            if (lRounding != 0)
            {
                lWriter.WriteStartElement("cbc", "PayableRoundingAmount", null);
                lWriter.WriteAttributeString("currencyID", "EUR");
                lWriter.WriteValue((reverseSign * lRounding).ToString("0.00").Replace(",", "."));
                lWriter.WriteEndElement();
            }

            if (lPrepaid != 0)
            {
                lWriter.WriteStartElement("cbc", "PrepaidAmount", null);
                lWriter.WriteAttributeString("currencyID", "EUR");
                lWriter.WriteValue((reverseSign * lPrepaid).ToString("0.00").Replace(",", "."));
                lWriter.WriteEndElement();
            }

            lWriter.WriteStartElement("cbc", "PayableAmount", null);
            lWriter.WriteAttributeString("currencyID", "EUR");
            lWriter.WriteValue((reverseSign * lPayable).ToString("0.00").Replace(",", "."));
            lWriter.WriteEndElement();

            lWriter.WriteEndElement();
        }

        // Puts the country prefix in front of a company number; a Belgian 9 digit number gets its leading zero back.
        public static string GetFormattedCompanyNumber(string countryPrefix, string companyNumber)
        {
            // An empty number returns only the prefix. "BE" with 123456789 gives BE0123456789,
            // "NL" with 123 gives NL123, and a 10 digit Belgian number is only prefixed.
            if (string.IsNullOrWhiteSpace(companyNumber))
            {
                return countryPrefix;
            }

            companyNumber = companyNumber.Trim();
            if (countryPrefix == "BE" && companyNumber.Length == 9)
            {
                return "BE0" + companyNumber;
            }

            return countryPrefix + companyNumber;
        }

        public string GenerateUBLInvoice(string aPDFString, bool aAddDocumentType, string peppolSchemeId = "")
        {
            // Invoices without a club are refused before Club is resolved; otherwise the UBL is
            // built for that club.
            if (OwnerId == 0)
            {
                throw new BLException(ReturnCodes.ClubNotSelected);
            }

            return GenerateUBLInvoice(Club, aPDFString, aAddDocumentType, peppolSchemeId);
        }

        public byte[] GetReportPDF(string requestedBy)
        {
            ReportParameters lParams;
            // The built-in PDF is used when no template is set or the use_builtin_invoice_pdf
            // parameter is "1"; otherwise the report service renders the template.
            if (Template.Length == 0 || GetParameterValue("use_builtin_invoice_pdf") == "1")
            {
                return GenerateStandardDocumentPDF();
            }

            byte[] lPDFStream = null;

            try
            {
                lParams = new ReportParameters
                {
                    Parameters = new List<ReportParameter> { new ReportParameter("InvoiceId", Id.ToString()) },
                    FullName = requestedBy
                };

                // Runs the async report call on the thread pool and blocks for its result; a
                // failure arrives wrapped in an AggregateException and is caught below.
                ReportResponse lDocumentResponse = Task.Run(() => GetInvoiceReport(lParams)).Result;
                if (lDocumentResponse != null && lDocumentResponse.StatusCode == ReturnCodes.Success)
                {
                    // A success without bytes is logged and treated as a failure; every failure
                    // path returns null instead of throwing.
                    if (lDocumentResponse.FileBytes != null)
                    {
                        lPDFStream = lDocumentResponse.FileBytes;
                    }
                    else
                    {
                        InsertLoggingError(lDocumentResponse.Message, "GetReportPDF");
                        return null;
                    }
                }
                else
                {
                    InsertLoggingError("Something went wrong " + lDocumentResponse?.Message, "GetReportPDF");
                    return null;
                }
            }
            catch (Exception lException)
            {
                InsertLoggingError(lException, "GetReportPDF", "");
                return null;
            }

            return lPDFStream;
        }

        /// <summary>
        /// Gets the country code first capital letter.
        /// </summary>
        public string CountryCodeFirstCharacter
        {
            get
            {
                // A blank country prints as B; otherwise the first letter is upper-cased, as used
                // before the zip code in the PDF.
                if (string.IsNullOrWhiteSpace(CountryCode))
                {
                    return "B";
                }

                return CountryCode.Substring(0, 1).ToUpper();
            }
        }

        /// <summary>
        /// Translate the items by member or by employee.
        /// </summary>
        /// <param name="aId"></param>
        /// <returns></returns>
        public string TranslateInternal(string aId)
        {
            // The member's language wins when the invoice has a member, otherwise the connected
            // user's resources are used; reading Member may query the database.
            if (Member == null)
            {
                return ConnectedUser.LanguageResources.Translate(aId);
            }

            return Member.Translate(aId);
        }

        /// <summary>
        /// Gets the invoice type.
        /// </summary>
        public string TypeName
        {
            get
            {
                // Invoice and any type not listed get the invoice label.
                switch (InvoiceType)
                {
                    case InvoiceType.CreditNote:
                        return TranslateInternal("LBLCREDITNOTE");
                    case InvoiceType.Quote:
                        return TranslateInternal("LBLQUOTE");
                    case InvoiceType.Proforma:
                        return TranslateInternal("lblProformaInvoice");
                    case InvoiceType.SelfBilling:
                        return TranslateInternal("lblselfbillinginvoice");
                    case InvoiceType.Other:
                        return TranslateInternal("lblothers");
                    default:
                        return TranslateInternal("LBLINVOICE");
                }
            }
        }

        /// <summary>
        /// Reminder status of the invoice
        /// </summary>
        public InvoiceReminderStatus ReminderStatus
        {
            get
            {
                // Reads and writes reminder_status directly in the database, bypassing _row and
                // Update; a missing row or a null value reads as Default.
                using (SqlConnection lConn = ConnectedUser.GetConnection())
                using (SqlCommand lCmd = new SqlCommand("SELECT reminder_status FROM Pos.STINVOICE WHERE invoice_id = @id", lConn))
                {
                    lCmd.Parameters.AddWithValue("@id", Id);
                    object lRes = lCmd.ExecuteScalar();
                    return lRes == null || lRes == DBNull.Value ? InvoiceReminderStatus.Default : (InvoiceReminderStatus)Convert.ToInt32(lRes);
                }
            }
            set
            {
                using (SqlConnection lConn = ConnectedUser.GetConnection())
                using (SqlCommand lCmd = new SqlCommand("UPDATE Pos.STINVOICE SET reminder_status = @status WHERE invoice_id = @id", lConn))
                {
                    lCmd.Parameters.AddWithValue("@id", Id);
                    lCmd.Parameters.AddWithValue("@status", (int)value);
                    lCmd.ExecuteNonQuery();
                }
            }
        }

        /// <summary>
        /// Gets the number of reminders sent and the date of the most recent one
        /// </summary>
        public int GetRemindersSent(out DateTime? aLastSentOn)
        {
            // Same layout as the reminder read in LoadComplete, shifted by one column: count at 0,
            // reminder dates at 1 to 3, newest non-null date wins; no row gives 0 and no date.
            aLastSentOn = null;
            using (SqlConnection lConn = ConnectedUser.GetConnection())
            using (SqlCommand lCmd = new SqlCommand(@"SELECT ISNULL(reminder_level,0), reminder1_sent_on, reminder2_sent_on, reminder3_sent_on
                  FROM Pos.STINVOICE WHERE invoice_id = @id", lConn))
            {
                lCmd.Parameters.AddWithValue("@id", Id);
                using (SqlDataReader lReader = lCmd.ExecuteReader())
                {
                    if (!lReader.Read())
                    {
                        return 0;
                    }
                    for (int i = 3; i >= 1; i--)
                    {
                        if (!lReader.IsDBNull(i))
                        {
                            aLastSentOn = lReader.GetDateTime(i);
                            break;
                        }
                    }
                    return lReader.GetInt32(0);
                }
            }
        }

        public InvoiceReminderStatus GetReminderState(out int aSent, out DateTime? aLastSentOn)
        {
            aSent = 0;
            aLastSentOn = null;

            // The value preloaded by LoadComplete is returned once and cleared, so a second call
            // reads the database.
            if (mPreloadedReminder.HasValue)
            {
                var lPreloaded = mPreloadedReminder.Value;
                mPreloadedReminder = null;

                aSent = lPreloaded.Sent;
                aLastSentOn = lPreloaded.LastSentOn;
                return lPreloaded.Status;
            }

            using (SqlConnection lConn = ConnectedUser.GetConnection())
            using (SqlCommand lCmd = new SqlCommand(@"SELECT reminder_status, ISNULL(reminder_level,0), reminder1_sent_on, reminder2_sent_on, reminder3_sent_on
                  FROM Pos.STINVOICE WHERE invoice_id = @id", lConn))
            {
                lCmd.Parameters.AddWithValue("@id", Id);
                using (SqlDataReader lReader = lCmd.ExecuteReader())
                {
                    if (!lReader.Read())
                    {
                        return InvoiceReminderStatus.Default;
                    }

                    // Same backward scan as LoadComplete: columns 4 down to 2, and the first
                    // non-null one is the latest reminder.
                    for (int i = 4; i >= 2; i--)
                    {
                        if (!lReader.IsDBNull(i))
                        {
                            aLastSentOn = lReader.GetDateTime(i);
                            break;
                        }
                    }
                    aSent = lReader.GetInt32(1);
                    return lReader.IsDBNull(0) ? InvoiceReminderStatus.Default : (InvoiceReminderStatus)Convert.ToInt32(lReader.GetValue(0));
                }
            }
        }

        /// <summary>
        /// Creates the standard GARVOBEX document PDF using the attached relation
        /// </summary>
        public byte[] GenerateStandardDocumentPDF()
        {
            // Without a club there is no sender data for the header, so rendering stops with an
            // exception.
            Club lClub = Club;
            if (lClub == null)
            {
                throw new Exception($"Club {OwnerId} not found for invoice {Id}");
            }

            // The invoice's own company profile wins and the club's profile is the fallback;
            // having neither throws with a translated message naming the club.
            CompanyProfile lCompanyProfile = CompanyProfile ?? lClub.CompanyProfile;
            if (lCompanyProfile == null)
            {
                throw new Exception(ConnectedUser.LanguageResources.Translate("msgCompanyProfileMissing") + " (" + lClub.Description + ")");
            }
            InvoiceRelation lRelation = Relation;

            iTextSharp.text.Image lLogoImageSrc = null;
            float lHeaderH = 63f;
            // Relation logo first, club image second; without either the header keeps its 63 point
            // minimum height.
            System.Drawing.Image lLogo = lRelation?.Logo ?? lClub.Image;
            if (lLogo != null)
            {
                lLogoImageSrc = iTextSharp.text.Image.GetInstance(ClubUtilities.ImageToBytes(lLogo, System.Drawing.Imaging.ImageFormat.Png));
                // Read under a lock: other threads may have this image in a GDI+ operation (QrCode).
                int lLogoHeight;
                lock (lLogo)
                {
                    lLogoHeight = lLogo.Height;
                }
                // Stretch the header to fit the logo: images stay proportionally scaled within the
                // fixed bounding box, so a larger header is what makes a bigger logo actually larger.
                lHeaderH = Math.Max(63f, Math.Min(100f, lLogoHeight));
                // Example: a logo 150 pixels tall clamps the header to 100, the image is fitted
                // into 200 by 88 points, and the header height becomes the fitted height plus 12.
                lLogoImageSrc.ScaleToFit(200f, lHeaderH - 12f);
                lHeaderH = lLogoImageSrc.PlainHeight + 12f;
            }

            using (MemoryStream stream = new MemoryStream())
            {
            iTextSharp.text.Document document = new iTextSharp.text.Document(PageSize.A4);
            // Bottom margin is sized to the actual footer content (address + optional logo) so the
            // body text can never reach the strip; the table itself is expandable for the rest.
            float lBottomMargin = PdfFooterEventInvoice.CalculateRequiredBottomMargin(this, 36f, PageSize.A4.Width - 36f);
            // The top margin sits 28 points inside the header band, because the header itself is
            // drawn on the canvas and not in the document flow.
            document.SetMargins(36f, 36f, lHeaderH - 28f, lBottomMargin);
            PdfWriter writer = PdfWriter.GetInstance(document, stream);
            // Keep the MemoryStream caller-owned: a closing PdfWriter would otherwise dispose it.
            writer.CloseStream = false;
            try
            {
                // The footer page event is built from the footer logo bytes; if that constructor
                // throws, the bytes are converted to an image and the image overload is used
                // instead.
                writer.PageEvent = new PdfFooterEventInvoice(Convert.FromBase64String(InvoiceFooterLogo), this);
            }
            catch (System.Exception) { System.Drawing.Image lInvoiceFooterLogo = ClubUtilities.ByteArrayToImage(Convert.FromBase64String(InvoiceFooterLogo)); writer.PageEvent = new PdfFooterEventInvoice(lInvoiceFooterLogo, this); }
            document.Open();
            BaseFont baseFont = BaseFont.CreateFont(BaseFont.HELVETICA, BaseFont.CP1252, BaseFont.NOT_EMBEDDED);
            Font fSmall = new Font(baseFont, 8, Font.NORMAL);
            Font fBold = new Font(baseFont, 8, Font.BOLD, FromHex("#000000"));
            Font lFontValue = new Font(baseFont, 9, Font.NORMAL, FromHex("#686868"));
            Font lFontDescription = new Font(baseFont, 9, Font.NORMAL);
            PdfPTable itemsTable;
            PdfPTable totalsTable;

            // Local helpers close over baseFont, itemsTable and totalsTable; itemsTable and
            // totalsTable must be assigned before the helpers that add to them run.
            PdfPCell DetailCell(string label, string value)
            {
                PdfPCell cell = new PdfPCell { Border = 0, Padding = 0f };
                cell.AddElement(new Paragraph(label, new Font(baseFont, 7, Font.NORMAL, BaseColor.Gray)) { Alignment = Element.ALIGN_LEFT });
                cell.AddElement(new Paragraph(value, new Font(baseFont, 9, Font.NORMAL, BaseColor.Black)) { Alignment = Element.ALIGN_LEFT });

                return cell;
            }

            void AddItemsHeaderCell(string text, int align)
            {
                PdfPCell lC = new PdfPCell(new Phrase(text, new Font(baseFont, 8, Font.NORMAL, FromHex("#999999"))))
                {
                    Border = Rectangle.NO_BORDER,
                    HorizontalAlignment = align,
                    Padding = 0f
                };
                itemsTable.AddCell(lC);
            }

            void AddTotalsRow(string label, string value, bool bold = false)
            {
                PdfPCell labelCell = new PdfPCell(new Phrase(label, fSmall))
                {
                    Border = Rectangle.BOTTOM_BORDER,
                    BorderWidthBottom = 0.5f,
                    BorderColorBottom = FromHex("#EBEBEB"),
                    HorizontalAlignment = Element.ALIGN_LEFT,
                    Padding = 4f
                };

                PdfPCell valueCell = new PdfPCell(new Phrase(value, bold ? fBold : fSmall))
                {
                    Border = Rectangle.BOTTOM_BORDER,
                    BorderWidthBottom = 0.5f,
                    BorderColorBottom = FromHex("#EBEBEB"),
                    HorizontalAlignment = Element.ALIGN_RIGHT,
                    Padding = 4f
                };

                totalsTable.AddCell(labelCell);
                totalsTable.AddCell(valueCell);
            }

            float pageWidth = document.PageSize.Width;
            float pageHeight = document.PageSize.Height;
            float headerY = pageHeight;

            PdfContentByte canvas = writer.DirectContent;
            BaseColor headerBg = FromHex("#F5F7FA");
            // Header band: a light rectangle across the full page width at the top, drawn once on
            // the direct content of the first page.
            canvas.SetColorFill(headerBg);
            canvas.Rectangle(0, pageHeight - lHeaderH, pageWidth, lHeaderH);
            canvas.Fill();

            // Header: logo on the left, document details on the right
            PdfPTable lTblHeader = new PdfPTable(new float[] { 40f, 60f }) { WidthPercentage = 100 };
            lTblHeader.DefaultCell.Border = PdfPCell.NO_BORDER;
            lTblHeader.DefaultCell.Padding = 0;

            PdfPTable lTblTopLogo = new PdfPTable(1) { WidthPercentage = 100 };
            lTblTopLogo.DefaultCell.Border = PdfPCell.NO_BORDER;
            lTblTopLogo.DefaultCell.Padding = 0;

            if (lLogoImageSrc != null)
            {
                // Logo left aligned and vertically centered in its cell.
                lTblTopLogo.AddCell(new PdfPCell(lLogoImageSrc) { Border = 0, PaddingTop = 3, PaddingLeft = 30, PaddingBottom = 5, HorizontalAlignment = Element.ALIGN_LEFT, VerticalAlignment = Element.ALIGN_MIDDLE });
            }
            else
            {
                // blank cell
                lTblTopLogo.AddCell(new PdfPCell() { Border = 0, Padding = 0 });
            }

            lTblHeader.AddCell(lTblTopLogo);

            // Each cell holds its label above its value so labels and values align per column
            PdfPTable lTblDetails = new PdfPTable(4) { WidthPercentage = 100 };
            lTblDetails.DefaultCell.Border = PdfPCell.NO_BORDER;
            lTblDetails.DefaultCell.Padding = 0;
            // Credit notes show only number and date, so two blank cells pad the first columns and
            // the column widths change.
            if (InvoiceType == InvoiceType.CreditNote)
            {
                lTblDetails.SetWidths(new float[] { 20f, 20f, 35f, 25f });
                lTblDetails.AddCell(DetailCell("", ""));
                lTblDetails.AddCell(DetailCell("", ""));
            }
            else
            {
                lTblDetails.SetWidths(new float[] { 25f, 38f, 25f, 25f });
            }

            // Row 1 labels
            string lLblInvNr = string.Empty;
            string lLblValidFrom = TranslateInternal("lblDate");

            if (InvoiceType == InvoiceType.CreditNote)
            {
                lLblInvNr = TranslateInternal("LBLCREDITNOTE");
            }
            else if (InvoiceType == InvoiceType.Invoice)
            {
                lLblInvNr = TranslateInternal("LBLINVOICE");
                lLblValidFrom = TranslateInternal("lblInvoiceDate");
            }
            else if (InvoiceType == InvoiceType.Quote)
            {
                lLblInvNr = TranslateInternal("LBLQUOTE");
            }
            else if (InvoiceType == InvoiceType.Proforma)
            {
                lLblInvNr = TranslateInternal("lblProformaInvoice");
            }
            else if (InvoiceType == InvoiceType.SelfBilling)
            {
                lLblInvNr = TranslateInternal("lblselfbillinginvoice");
                lLblValidFrom = TranslateInternal("lblInvoiceDate");
            }
            lTblDetails.AddCell(DetailCell(lLblInvNr.ToUpper(), Id.ToString()));
            if (InvoiceType != InvoiceType.CreditNote)
            {
                // A 12 character structured message prints as +++123/4567/89012 +++ for
                // 123456789012; any other length prints unchanged.
                string lDetStr = StructuredMsg.Length == 12 ? "+++" + StructuredMsg.Substring(0, 3) + "/" + StructuredMsg.Substring(3, 4) + "/" + StructuredMsg.Substring(7, 5) + " +++" : StructuredMsg;
                lTblDetails.AddCell(DetailCell(TranslateInternal("LBLREF"), lDetStr));
            }
            lTblDetails.AddCell(DetailCell(lLblValidFrom, ValidFrom.ToString("dd/MM/yyyy")));
            if (InvoiceType != InvoiceType.CreditNote)
            {
                lTblDetails.AddCell(DetailCell(TranslateInternal("lblValidUntilDate"), ValidTo.ToString("dd/MM/yyyy")));
            }
            lTblHeader.AddCell(new PdfPCell(lTblDetails) { Border = 0, Padding = 10, HorizontalAlignment = Element.ALIGN_RIGHT });

            lTblHeader.TotalWidth = pageWidth;
            // The header table is written at absolute coordinates, 5 points below the top of the
            // page.
            lTblHeader.WriteSelectedRows(0, -1, 0, headerY - 5, canvas);

            // Push the body content below the header
            document.Add(new Paragraph("\n") { SpacingAfter = 5.5f });



            PdfPTable lTblSenderReceiver = new PdfPTable(3) { WidthPercentage = 100, SpacingBefore = 0, SpacingAfter = 0 };
            lTblSenderReceiver.SetWidths(new float[] { 49f, 2, 49f });
            // Column 1: Sender details
            PdfPTable lTblSenderDetails = new PdfPTable(1) { WidthPercentage = 100 };
            lTblSenderDetails.DefaultCell.Border = PdfPCell.NO_BORDER;
            lTblSenderDetails.AddCell(new Phrase(" ", new Font(baseFont, 5, Font.NORMAL, BaseColor.Gray)));
            lTblSenderDetails.AddCell(new Phrase(TranslateInternal("LBLFROM"), new Font(baseFont, 9, Font.NORMAL, FromHex("#999999"))));
            lTblSenderDetails.AddCell(new Phrase(" ", new Font(baseFont, 5, Font.NORMAL, FromHex("#999999"))));
            lTblSenderDetails.AddCell(new Phrase(lClub.CompanyName, new Font(baseFont, 14, Font.BOLD, FromHex("#000000"))));
            lTblSenderDetails.AddCell(new Phrase("IBAN: " + lClub.IBANSepa, new Font(baseFont, 9, Font.NORMAL, FromHex("#686868"))));
            lTblSenderDetails.AddCell(new Phrase(" ", new Font(baseFont, 5, Font.NORMAL, FromHex("#999999"))));
            lTblSenderDetails.AddCell(new Phrase(lCompanyProfile.AddressWithStreetNumber, new Font(baseFont, 9, Font.NORMAL, FromHex("#999999"))));
            // Address line: country initial, a dash, the zip without L-, B- or NL- prefixes, then
            // the city.
            lTblSenderDetails.AddCell(new Phrase(lCompanyProfile.CountryCodeFirstCharacter + "-" + lCompanyProfile.Zip?.Replace("L-", "").Replace("B-", "").Replace("NL-", "") + " " + lCompanyProfile.City, new Font(baseFont, 9, Font.NORMAL, FromHex("#999999"))));
            lTblSenderDetails.AddCell(new Phrase(GetFormattedCompanyNumber(lCompanyProfile.CountryCode, lCompanyProfile.CompanyNumber) ?? "", new Font(baseFont, 9, Font.NORMAL, FromHex("#999999"))));
            // NL: Chamber of Commerce number
            if (lCompanyProfile.CountryCode == "NL" && lCompanyProfile.EnterpriseNumber.Length > 0)
            {
                lTblSenderDetails.AddCell(new Phrase("K.v.K.: " + lCompanyProfile.EnterpriseNumber, new Font(baseFont, 9, Font.NORMAL, FromHex("#999999"))));
            }
            if (RefOurs.Length > 0)
            {
                lTblSenderDetails.AddCell(new Phrase(TranslateInternal("lblRefOurs") + ":" + RefOurs, new Font(baseFont, 9, Font.NORMAL, FromHex("#999999"))));
            }
            lTblSenderDetails.AddCell(new Phrase(" ", new Font(baseFont, 5, Font.NORMAL, FromHex("#999999"))));
            lTblSenderReceiver.AddCell(new PdfPCell(lTblSenderDetails) { Border = 0, Padding = 0, PaddingLeft = 0, PaddingBottom = 0 });

            // Vertical divider between sender and receiver
            PdfPCell lCellVerticalDivider = new PdfPCell() { Border = Rectangle.LEFT_BORDER, BorderWidthLeft = 1, Rowspan = 1, BorderColorLeft = FromHex("#EBEBEB"), Padding = 0 };
            lTblSenderReceiver.AddCell(lCellVerticalDivider);

            // Column 2: Receiver details
            PdfPTable lTblReceiverDetails = new PdfPTable(1) { WidthPercentage = 100 };
            lTblReceiverDetails.DefaultCell.Border = PdfPCell.NO_BORDER;
            lTblReceiverDetails.AddCell(new Phrase(" ", new Font(baseFont, 5, Font.NORMAL, BaseColor.Gray)));
            lTblReceiverDetails.AddCell(new Phrase(TranslateInternal("lbladdressed"), new Font(baseFont, 9, Font.NORMAL, FromHex("#999999"))));
            lTblReceiverDetails.AddCell(new Phrase(" ", new Font(baseFont, 5, Font.NORMAL, FromHex("#999999"))));
            lTblReceiverDetails.AddCell(new Phrase(Customer, new Font(baseFont, 14, Font.BOLD, FromHex("#000000"))));
            // The customer id line is printed only for invoices with a member.
            if (MemberId >= 0)
            {
                lTblReceiverDetails.AddCell(new Phrase($"{TranslateInternal("lblcustomerid")}: {MemberId}", new Font(baseFont, 9, Font.NORMAL, FromHex("#686868"))));
                lTblReceiverDetails.AddCell(new Phrase(" ", new Font(baseFont, 5, Font.NORMAL, BaseColor.Gray)));
            }
            lTblReceiverDetails.AddCell(new Phrase(Street, new Font(baseFont, 9, Font.NORMAL, FromHex("#999999"))));
            lTblReceiverDetails.AddCell(new Phrase(CountryCodeFirstCharacter + "-" + Zip.Replace("L-", "").Replace("B-", "").Replace("NL-", "") + " " + City, new Font(baseFont, 9, Font.NORMAL, FromHex("#999999"))));
            lTblReceiverDetails.AddCell(new Phrase(VatNumber, new Font(baseFont, 9, Font.NORMAL, FromHex("#999999"))));
            if (RefYours.Length > 0)
            {
                lTblReceiverDetails.AddCell(new Phrase(Translate("lblRefYours") + ":" + RefYours, new Font(baseFont, 9, Font.NORMAL, FromHex("#999999"))));
            }
            lTblReceiverDetails.AddCell(new Phrase(" ", new Font(baseFont, 5, Font.NORMAL, FromHex("#999999"))));
            lTblSenderReceiver.AddCell(new PdfPCell(lTblReceiverDetails) { Border = 0, Padding = 0, PaddingLeft = 27, PaddingBottom = 0 });

            PdfPTable lTopLine = new PdfPTable(1) { WidthPercentage = 100 };
            lTopLine.DefaultCell.Border = PdfPCell.NO_BORDER;

            PdfContentByte lCanvas = writer.DirectContent;
            lCanvas.SetLineWidth(1);
            lCanvas.SetColorStroke(FromHex("#EBEBEB"));
            // A thin line is drawn exactly at the lower edge of the header band.
            float lLineHeight = document.PageSize.Height - lHeaderH;
            lCanvas.MoveTo(0, lLineHeight);
            lCanvas.LineTo(document.PageSize.Width, lLineHeight);
            lCanvas.Stroke();

            PdfPCell lCellTopLine = new PdfPCell(lTblSenderReceiver) { Border = 0, Padding = 4, PaddingLeft = 0, PaddingBottom = 0 };

            lTopLine.AddCell(lCellTopLine);
            document.Add(lTopLine);

            // Thin bottom divider before items table
            PdfPTable lTblBorderSeperator = new PdfPTable(1) { TotalWidth = document.PageSize.Width, LockedWidth = true, SpacingAfter = 6f };
            PdfPCell lCellItemsDivider = new PdfPCell() { Border = PdfPCell.BOTTOM_BORDER, BorderWidthBottom = 1, BorderColorBottom = FromHex("#EBEBEB"), Padding = 0, FixedHeight = 1f };
            lTblBorderSeperator.AddCell(lCellItemsDivider);
            document.Add(lTblBorderSeperator);

            // Start invoice items table
            document.Add(new Paragraph("\n"));
            // The code and discount columns are added only when at least one line uses them, so
            // the items table has between 5 and 7 columns.
            bool hasShortcode = Lines.Any(x => !string.IsNullOrWhiteSpace(x.ShortCode));
            bool hasReduction = Lines.Any(x => x.ReductionPerc != 0);
            if (hasShortcode)
            {
                if (hasReduction)
                {
                    itemsTable = new PdfPTable(new float[] { 1.1f, 4.0f, 0.8f, 1.4f, 0.8f, 0.8f, 1.3f });
                }
                else
                {
                    itemsTable = new PdfPTable(new float[] { 1.1f, 4.0f, 0.8f, 1.4f, 0.8f, 1.3f });
                }
            }
            else if (hasReduction)
            {
                itemsTable = new PdfPTable(new float[] { 4.0f, 0.8f, 1.4f, 0.8f, 0.8f, 1.3f });
            }
            else
            {
                itemsTable = new PdfPTable(new float[] { 4.0f, 0.8f, 1.4f, 0.8f, 1.3f });
            }
            itemsTable.WidthPercentage = 100;
            itemsTable.SpacingBefore = 6;
            itemsTable.SpacingAfter = 6;
            itemsTable.DefaultCell.Padding = 6;
            itemsTable.DefaultCell.PaddingRight = 0;
            
            BaseColor lBottomColor = FromHex("#EBEBEB");
            if (hasShortcode)
            {
                AddItemsHeaderCell(TranslateInternal("lblcode"), Element.ALIGN_LEFT);
            }
            AddItemsHeaderCell(TranslateInternal("LBLDESCRIPTION"), Element.ALIGN_LEFT);
            AddItemsHeaderCell(TranslateInternal("LBLQUANTITY"), Element.ALIGN_RIGHT);
            AddItemsHeaderCell(TranslateInternal("lblUnitPrice"), Element.ALIGN_RIGHT);

            // Only when the hide setting is off: show VAT column.
            if (GetParameterValue("hide_vat_column_pdf_invoice") != "1")
            {
                AddItemsHeaderCell(TranslateInternal("LBLVAT") + " %", Element.ALIGN_RIGHT);
            }
            else
            {
                AddItemsHeaderCell("", Element.ALIGN_RIGHT);
            }
            if (hasReduction)
            {
                AddItemsHeaderCell(TranslateInternal("lblDiscount") + " %", Element.ALIGN_RIGHT);
            }
            AddItemsHeaderCell(TranslateInternal("lblLineTotal"), Element.ALIGN_RIGHT);

            foreach (InvoiceLine lLine in Lines)
            {
                if (hasShortcode)
                {
                    itemsTable.AddCell(new PdfPCell(new Phrase(lLine.ShortCode != null ? lLine.ShortCode : " ", lFontValue))
                    {
                        Border = PdfPCell.BOTTOM_BORDER,
                        BorderWidthBottom = 1,
                        BorderColorBottom = lBottomColor,
                        Padding = 6,
                        PaddingLeft = 0,
                        HorizontalAlignment = Element.ALIGN_LEFT
                    });
                }

                // Regular lines fill every column; empty rows put their description in one cell
                // spanning six columns.
                if (!lLine.IsEmptyRow)
                {
                    // Extra description is shown under the line description, smaller and in gray
                    Phrase lDescPhrase = new Phrase(lLine.Description != null ? lLine.Description : " ", lFontDescription);
                    string lExtraDescription = ExtraDescriptionOf(lLine);
                    if (lExtraDescription.Length > 0)
                    {
                        // The extra description is printed one point smaller than the description
                        // font, never below 6 points, in gray.
                        lDescPhrase.Add(new Chunk("\n" + lExtraDescription, new Font(lFontDescription.BaseFont, Math.Max(6, lFontDescription.Size - 1f), Font.NORMAL, FromHex("#777777"))));
                    }
                    PdfPCell lC = new PdfPCell(lDescPhrase)
                    {
                        Border = PdfPCell.BOTTOM_BORDER,
                        BorderWidthBottom = 1,
                        BorderColorBottom = lBottomColor,
                        Padding = 6,
                        PaddingLeft = 0,
                        HorizontalAlignment = Element.ALIGN_LEFT
                    };
                    itemsTable.AddCell(lC);
                    string lQuantity = !lLine.IsEmptyRow ? lLine.Quantity.ToString() : " ";
                    itemsTable.AddCell(new PdfPCell(new Phrase(lQuantity, lFontValue))
                    {
                        Border = PdfPCell.BOTTOM_BORDER,
                        BorderWidthBottom = 1,
                        BorderColorBottom = lBottomColor,
                        Padding = 6,
                        PaddingRight = 0,
                        HorizontalAlignment = Element.ALIGN_RIGHT
                    });
                    // Unit price and line total go through RoundMoney; the VAT column prints the
                    // rate cast to an int, so 5.5 prints as 5.
                    string lUnitPrice = !lLine.IsEmptyRow ? ConnectedUser.RoundMoney(lLine.UnitPriceExVat).ToString() : " ";
                    itemsTable.AddCell(new PdfPCell(new Phrase(lUnitPrice, lFontValue))
                    {
                        Border = PdfPCell.BOTTOM_BORDER,
                        BorderWidthBottom = 1,
                        BorderColorBottom = lBottomColor,
                        Padding = 6,
                        PaddingRight = 0,
                        HorizontalAlignment = Element.ALIGN_RIGHT
                    });

                    // The VAT value is only shown when the hide setting is off
                    if (GetParameterValue("hide_vat_column_pdf_invoice") != "1")
                    {
                        string lVatText = !lLine.IsEmptyRow ? ((int)lLine.VatPerc).ToString() : " ";
                        itemsTable.AddCell(new PdfPCell(new Phrase(lVatText, lFontValue))
                        {
                            Border = PdfPCell.BOTTOM_BORDER,
                            BorderWidthBottom = 1,
                            BorderColorBottom = lBottomColor,
                            Padding = 6,
                            PaddingRight = 0,
                            HorizontalAlignment = Element.ALIGN_RIGHT
                        });
                    }
                    else
                    {
                        // Keep a placeholder cell for layout but hide values
                        itemsTable.AddCell(new PdfPCell(new Phrase("", lFontValue))
                        {
                            Border = PdfPCell.BOTTOM_BORDER,
                            BorderWidthBottom = 1,
                            BorderColorBottom = lBottomColor,
                            Padding = 6,
                            PaddingRight = 0,
                            HorizontalAlignment = Element.ALIGN_RIGHT
                        });
                    }
                    if (hasReduction)
                    {
                        string lReduction = !lLine.IsEmptyRow ? ConnectedUser.RoundMoney(lLine.ReductionPerc).ToString() : " ";
                        itemsTable.AddCell(new PdfPCell(new Phrase(lReduction, lFontValue))
                        {
                            Border = PdfPCell.BOTTOM_BORDER,
                            BorderWidthBottom = 0.5f,
                            BorderColorBottom = lBottomColor,
                            Padding = 6,
                            PaddingRight = 0,
                            HorizontalAlignment = Element.ALIGN_RIGHT
                        });
                    }
                    string lLineTotal = !lLine.IsEmptyRow ? ConnectedUser.RoundMoney(lLine.UnitPriceExVatWithReduction * lLine.Quantity).ToString() : " ";
                    itemsTable.AddCell(new PdfPCell(new Phrase(lLineTotal, lFontValue))
                    {
                        Border = PdfPCell.BOTTOM_BORDER,
                        BorderWidthBottom = 0.5f,
                        BorderColorBottom = lBottomColor,
                        Padding = 6,
                        PaddingRight = 0,
                        HorizontalAlignment = Element.ALIGN_RIGHT
                    });
                }
                else
                {
                    string lDescValue = lLine.Description;
                    if (string.IsNullOrEmpty(lDescValue)) lDescValue = " ";
                    PdfPCell lC = new PdfPCell(new Phrase(lDescValue, lFontDescription))
                    {
                        Border = PdfPCell.BOTTOM_BORDER,
                        BorderWidthBottom = 1,
                        BorderColorBottom = lBottomColor,
                        Padding = 6,
                        PaddingLeft = 0,
                        Colspan = 6,
                        HorizontalAlignment = Element.ALIGN_LEFT
                    };
                    itemsTable.AddCell(lC);
                }
            }

            // Bottom border for items
            PdfPCell lCellBorderItems = new PdfPCell(new Phrase(" ", fSmall)) { Colspan = 7, Border = 0, Padding = 6 };
            itemsTable.AddCell(lCellBorderItems);
            document.Add(itemsTable);

            decimal lBaseTotal = 0; decimal lVat = 0; decimal lPayment = 0;
            // Per-VAT-rate totals for the breakdown above Total when more than one rate is used.
            SortedDictionary<decimal, decimal[]> lVatBreakdown = new SortedDictionary<decimal, decimal[]>();
            // Totals are recomputed from the raw rows rather than taken from Amount and VatAmount,
            // and line_total is written into those rows as the loop runs; rows missing quantity,
            // price or VAT get line_total and vat set to null.
            DLPos lTables =  LinesAndPayments;
            foreach (DLPos.STINVOICELINERow lRow in lTables.STINVOICELINE)
            {
                if (lRow.RowState == DataRowState.Deleted)
                {
                    continue;
                }

                // The non-short-circuit & evaluates all three null checks; only rows with
                // quantity, price and VAT count.
                if (!lRow.IsquantityNull() & !lRow.Isunit_priceNull() & !lRow.IsvatNull())
                {
                    var lReduction = !lRow.Isreduction_percNull() ? (decimal)lRow.reduction_perc : 0;
                    lRow.line_total = lRow.unit_price * lRow.quantity;
                    if (lReduction != 0)
                    {
                        lRow.line_total = lRow.line_total - ((lRow.line_total * lReduction) / 100);
                    }
                    // Example: 10.00 x 2 less 10% is 18.00; at 21% the inclusive total grows by
                    // 21.78 and lVat by 3.78, and the breakdown row for 21 adds 18.00 and 3.78.
                    lBaseTotal = lBaseTotal + lRow.line_total + ((lRow.line_total * lRow.vat) / 100);
                    lVat = lVat + ((lRow.line_total * lRow.vat) / 100);
                    if (!lVatBreakdown.TryGetValue(lRow.vat, out decimal[] lVatRow))
                    {
                        lVatRow = new decimal[2];
                        lVatBreakdown.Add(lRow.vat, lVatRow);
                    }
                    lVatRow[0] += lRow.line_total;
                    lVatRow[1] += lRow.line_total * lRow.vat / 100;
                }
                else
                {
                    lRow.Setline_totalNull();
                    lRow.SetvatNull();
                }
            }

            foreach (DLPos.STINVOICEPAYMENTRow lRow in lTables.STINVOICEPAYMENT)
            {
                if ((lRow.RowState == DataRowState.Deleted) | (lRow.RowState == DataRowState.Detached))
                {
                    continue;
                }
                lPayment = lPayment + lRow.amount;
            }

            // The ex-VAT total is derived as the inclusive total minus VAT.
            string lCurrencyTotalExclVat = ConnectedUser.RoundMoneyCurrency(lBaseTotal - lVat);
            string lCurrencyTax = ConnectedUser.RoundMoneyCurrency(lVat);
            string lCurrencyTotalInclVat = ConnectedUser.RoundMoneyCurrency(lBaseTotal);
            // The printed remainder is the computed total minus all payment rows, not the stored
            // Remainder field.
            string lCurrencyRemainder = ConnectedUser.RoundMoneyCurrency(lBaseTotal - lPayment);

            // Totals block as a right-aligned table (keeps minimal, consistent styling)
            totalsTable = new PdfPTable(new float[] { 3.0f, 5.0f })
            {
                WidthPercentage = 40,
                SpacingBefore = 6,
                HorizontalAlignment = Element.ALIGN_RIGHT
            };
            totalsTable.DefaultCell.Border = Rectangle.NO_BORDER;

            if (GetParameterValue("hide_vat_column_pdf_invoice") != "1")
            {
                AddTotalsRow(TranslateInternal("lblVATBasePrice"), lCurrencyTotalExclVat);
                AddTotalsRow(TranslateInternal("LBLVAT"), lCurrencyTax);
            }
            AddTotalsRow(TranslateInternal("lblTotal"), lCurrencyTotalInclVat, true);
            // Quotes get no remainder row.
            if (InvoiceType != InvoiceType.Quote)
            {
                AddTotalsRow(TranslateInternal("lblRemainder"), lCurrencyRemainder);
            }

            // VAT breakdown above Total, only when more than one VAT rate is used on the invoice
            if (GetParameterValue("hide_vat_column_pdf_invoice") != "1" && lVatBreakdown.Count > 1)
            {
                PdfPTable lVatTable = new PdfPTable(new float[] { 2.0f, 3.0f, 3.0f })
                {
                    WidthPercentage = 40,
                    SpacingBefore = 6,
                    HorizontalAlignment = Element.ALIGN_RIGHT
                };
                void AddVatCell(string text, Font font, bool header)
                {
                    lVatTable.AddCell(new PdfPCell(new Phrase(text, font))
                    {
                        Border = header ? Rectangle.NO_BORDER : Rectangle.BOTTOM_BORDER,
                        BorderWidthBottom = 0.5f,
                        BorderColorBottom = FromHex("#EBEBEB"),
                        HorizontalAlignment = Element.ALIGN_RIGHT,
                        Padding = 4
                    });
                }
                lVatTable.DefaultCell.Border = Rectangle.NO_BORDER;
                Font lGray = new Font(baseFont, 8, Font.NORMAL, FromHex("#999999"));
                AddVatCell(TranslateInternal("LBLVAT") + " %", lGray, true);
                AddVatCell(TranslateInternal("lblVATBasePrice"), lGray, true);
                AddVatCell(TranslateInternal("LBLVAT"), lGray, true);
                foreach (var lKvp in lVatBreakdown)
                {
                    AddVatCell(lKvp.Key.ToString("0.##") + " %", fSmall, false);
                    AddVatCell(ConnectedUser.RoundMoneyCurrency(lKvp.Value[0]), fSmall, false);
                    AddVatCell(ConnectedUser.RoundMoneyCurrency(lKvp.Value[1]), fSmall, false);
                }
                document.Add(lVatTable);
            }

            document.Add(totalsTable);

            // Reverse charge mention under the totals, only when no VAT was charged to a customer
            // with a VAT number in another european country.
            if (lVat == 0 && IsReverseCharge)
            {
                string lReverseChargeText = TranslateInternal("msgReverseChargePdf");
                // A blank translation falls back to a fixed reverse-charge mention.
                if (string.IsNullOrWhiteSpace(lReverseChargeText))
                {
                    lReverseChargeText = "Btw verlegd - art. 196 Richtlijn 2006/112/EG";
                }

                document.Add(new Paragraph(lReverseChargeText, new Font(baseFont, 9, Font.BOLD, FromHex("#333333"))) { Alignment = Element.ALIGN_RIGHT, SpacingBefore = 6 });
            }

            // Payment details and optional Structured Communication box
            PdfPTable payTable = new PdfPTable(2) { WidthPercentage = 100, SpacingBefore = 20 };
            payTable.SetWidths(new float[] { 36f, 64f });

            // Show relation note above payment details (when available)
            if (!string.IsNullOrWhiteSpace(lRelation?.Note))
            {
                try
                {
                    Font lNoteFont = new Font(baseFont, 8, Font.NORMAL, FromHex("#686868"));
                    Paragraph lNoteParagraph = new Paragraph(lRelation.Note, lNoteFont) { SpacingBefore = 20, SpacingAfter = 6, Alignment = Element.ALIGN_LEFT };
                    document.Add(lNoteParagraph);
                }
                catch { /* ignore rendering errors for note */ }
            }

            // Set bottom aligned for QR cell to align with payment table text
            PdfPCell lCellQrCode = new PdfPCell()
            {
                Border = 0,
                Padding = 0,
                VerticalAlignment = Element.ALIGN_BOTTOM,
                HorizontalAlignment = Element.ALIGN_LEFT
            };
            string lQrText = GetQrText();
            // A payment QR code is added only for documents that are not quotes or credit notes,
            // with QR text present and the code not hidden by parameter; any failure while
            // building it leaves the cell empty.
            if (InvoiceType != InvoiceType.Quote && InvoiceType != InvoiceType.CreditNote && !string.IsNullOrWhiteSpace(lQrText) && GetParameterValue("hide_qr_code_pdf_invoice") != "1")
            {
                try
                {
                    Image lQr = Image.GetInstance(new QRCoder.PngByteQRCode(new QRCoder.QRCodeGenerator().CreateQrCode(lQrText, QRCoder.QRCodeGenerator.ECCLevel.L)).GetGraphic(4));
                    lQr.ScaleAbsolute(95f, 95f);
                    PdfPTable lQrCol = new PdfPTable(1);
                    lQrCol.TotalWidth = 95f;
                    lQrCol.LockedWidth = true;
                    lQrCol.HorizontalAlignment = Element.ALIGN_LEFT;
                    PdfPCell lCellQr = new PdfPCell(lQr)
                    {
                        Border = 0,
                        HorizontalAlignment = Element.ALIGN_LEFT,
                        PaddingBottom = 0,
                        PaddingLeft = -10
                    };
                    lQrCol.AddCell(lCellQr);
                    string lLblScan = TranslateInternal("lblScanBankingApp");
                    if (!string.IsNullOrWhiteSpace(lLblScan))
                    {
                        PdfPCell lCellLblScan = new PdfPCell(new Phrase(lLblScan, new Font(baseFont, 8, Font.NORMAL, BaseColor.Gray)))
                        {
                            Border = 0,
                            HorizontalAlignment = Element.ALIGN_LEFT,
                            PaddingTop = 0,
                            PaddingLeft = 2
                        };
                        lQrCol.AddCell(lCellLblScan);
                    }
                    lCellQrCode.AddElement(lQrCol);
                }
                catch { }
            }
            payTable.AddCell(lCellQrCode);

            PdfPCell lCellPaymentsOuter = new PdfPCell() { Border = 0, Padding = 6, PaddingBottom = 0 };

            // The payments card lists method, time and amount per payment; an unknown pay method
            // prints as empty.
            if (Payments != null && Payments.Count > 0)
            {
                // Lighter card with smaller header text
                BaseColor lHeaderBg = FromHex("#F5F7FA");
                PdfPTable trans = new PdfPTable(3) { WidthPercentage = 100, HorizontalAlignment = Element.ALIGN_RIGHT };
                trans.SetWidths(new float[] { 40, 30, 30 });
                Font h1 = new Font(baseFont, 9, Font.NORMAL, BaseColor.Gray);
                Font h2 = new Font(baseFont, 8, Font.NORMAL, BaseColor.DarkGray);
                trans.AddCell(new PdfPCell(new Phrase(TranslateInternal("LBLPAYWAY"), h1)) { Border = 0, BackgroundColor = lHeaderBg, Padding = 5 });
                trans.AddCell(new PdfPCell(new Phrase(TranslateInternal("LBLDATE"), h1)) { Border = 0, BackgroundColor = lHeaderBg, Padding = 5 });
                trans.AddCell(new PdfPCell(new Phrase(TranslateInternal("LBLAMOUNT"), h1)) { Border = 0, BackgroundColor = lHeaderBg, Padding = 5, HorizontalAlignment = Element.ALIGN_RIGHT });
                foreach (Drabezo.TorveNo.BusinessLayer.InvoicePayment lInvoicePayment in Payments)
                {
                    string lPayWayDescription = ConnectedUser.PayMethods.FindById(lInvoicePayment.PayMethodId)?.Description ?? "";
                    string lDate_formatted = lInvoicePayment.CreatedOn.ToString("dd/MM/yyyy HH:mm");
                    trans.AddCell(new PdfPCell(new Phrase(lPayWayDescription, h2)) { Border = 0, BackgroundColor = lHeaderBg, Padding = 5 });
                    trans.AddCell(new PdfPCell(new Phrase(lDate_formatted, h2)) { Border = 0, BackgroundColor = lHeaderBg, Padding = 5 });
                    trans.AddCell(new PdfPCell(new Phrase(ConnectedUser.RoundMoneyCurrency(lInvoicePayment.Amount), h2)) { Border = 0, BackgroundColor = lHeaderBg, Padding = 5, HorizontalAlignment = Element.ALIGN_RIGHT });
                }
                lCellPaymentsOuter.AddElement(trans);
            }
            payTable.AddCell(lCellPaymentsOuter);
            document.Add(payTable);

            // Closing the document writes the PDF to the stream, which stays open because
            // CloseStream is false, so ToArray can read it.
            document.Close();
            writer.Close();
            return stream.ToArray();
            }
        }

        public static BaseColor FromHex(string hex)
        {
            // Parses RRGGBB with an optional leading #: #F5F7FA gives 245, 247, 250; a string with
            // fewer than six hex digits throws.
            if (hex.StartsWith("#")) hex = hex.Substring(1);
            int r = int.Parse(hex.Substring(0, 2), System.Globalization.NumberStyles.HexNumber);
            int g = int.Parse(hex.Substring(2, 2), System.Globalization.NumberStyles.HexNumber);
            int b = int.Parse(hex.Substring(4, 2), System.Globalization.NumberStyles.HexNumber);
            return new BaseColor(r, g, b);
        }

        /// <summary>
        /// Garvobex Status, used with status command
        /// This is not the status of the invoice 
        /// </summary>
        public string PeppolStatus
        {
            get
            { return _row.Ispeppol_statusNull() ? string.Empty : _row.peppol_status; }
            // Free-text status message, cut to 500 characters.
            set
            { _row.peppol_status = Truncate(value, 500); }
        }

        /// <summary>
        /// The status code of the garvobex api
        /// </summary>
        public string PeppolStatusCode
        {
            get
            { return _row.Ispeppol_status_codeNull() ? string.Empty : _row.peppol_status_code; }
            // Status code of the remote document, cut to 50 characters; IsSentToPeppol and
            // UpdatePeppolStatus test it case-insensitively.
            set
            { _row.peppol_status_code = Truncate(value, 50); }
        }

        /// <summary>
        /// The invoice id of the garvobex api
        /// </summary>
        public string PeppolId
        {
            // Remote document id; a non-empty value is what IsTypeChangedAfterPeppol treats as
            // sent.
            get
            { return _row.Ispeppol_idNull() ? string.Empty : _row.peppol_id; }
            set
            { _row.peppol_id = value; }
        }

        /// <summary>
        /// Has the invoice type been changed after being sent to Peppol?
        ///
        /// Preferred direct use: pass the new type as the document is being converted,
        /// e.g. <c>invoice.IsTypeChangedAfterPeppol(InvoiceType.CreditNote)</c>, before
        /// Update is called.
        ///
        /// If no type is given, the original/current comparison is used.
        /// </summary>
        /// <param name="aNewType">
        /// Optional proposed invoice type. If null, this is checked against
        /// the current and original type of the row.
        /// </param>
        public bool IsTypeChangedAfterPeppol(InvoiceType? aNewType = null)
        {
            // Without a Peppol id nothing was sent, so every type change is allowed.
            if (string.IsNullOrEmpty(PeppolId))
            {
                return false;
            }

            // With a proposed type the check compares it with the current type; otherwise it
            // compares the current and original versions of the row, which differ only on a
            // modified row.
            if (aNewType != null)
            {
                return aNewType != InvoiceType;
            }

            if (_row.RowState != DataRowState.Modified)
            {
                return false;
            }

            return _row.invoice_type != Convert.ToInt32(_row["invoice_type", DataRowVersion.Original]);
        }

        /// <summary>
        /// updates the peppol status of the invoice
        /// </summary>
        /// <param name="statuscode"></param>
        /// <param name="status"></param>
        /// <param name="id"></param>
        public void UpdatePeppolStatus(string statuscode, string status, string id = "")
        {
            DateTime? lPeppolSentOn = null;
            // The first sent status stamps PeppolSentOn; later calls pass null for the sent time.
            if (!PeppolSentOn.HasValue && statuscode == "sent")
            {
                lPeppolSentOn = Now;
                PeppolSentOn = lPeppolSentOn;
            }

            using (SqlConnection lConn = ConnectedUser.GetConnection())
            {
                DLInvoices.UpdatePeppolStatus(lConn, statuscode, status, id, lPeppolSentOn, Id);
            }
            PeppolStatus = status;
            PeppolStatusCode = statuscode;
            // Every call replaces PeppolId with id, so calls that pass the default empty id clear
            // it.
            PeppolId = id;

            // automatically switch to next step in the invoice statusses when peppol = sent
            if (PeppolStatusCode.ToLower() == "sent")
            {
                // Moves the invoice one step along its status chain and saves through Update; each
                // call with a sent status advances one more step.
                var lStatus = ConnectedUser.InvoiceStatusses.FindById(StatusId);
                if (StatusId > 0 && lStatus != null)
                {
                    if (lStatus.NextStatusId != null)
                    {
                        var lNewStatus = ConnectedUser.InvoiceStatusses.FindById((int)lStatus.NextStatusId);
                        if (lNewStatus != null)
                        {
                            StatusId = lNewStatus.Id;
                            Update();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// The id of the bill that this invoice was generated for, or null when the invoice is not related to a bill.
        /// </summary>
        public int? BillId
        {
            get
            {
                // The flag is set before the query, so the search runs once per instance; the
                // first bill found supplies the id.
                if (!mBillIdLoaded)
                {
                    mBillIdLoaded = true;
                    using (var lSearch = new DLBillSearch(ConnectedUser.ConnectionString))
                    {
                        var lTbl = new DLPos.STBILLDataTable();
                        lSearch.FillByParms("WHERE invoice_id = " + Id, lTbl);
                        if (lTbl.Rows.Count > 0)
                        {
                            mBillId = ((DLPos.STBILLRow)lTbl.Rows[0]).bill_id;
                        }
                    }
                }

                return mBillId;
            }
        }

        /// <summary>
        /// An invoice generated for a bill is regenerated when the bill changes, making all manual editing useless, so it is locked.
        /// </summary>
        public bool IsFromBill
        {
            // A bill reference is enough to lock lines against manual changes through
            // ThrowWhenFromBill.
            get { return BillId != null; }
        }

        private void ThrowWhenFromBill()
        {
            if (IsFromBill)
            {
                throw new BLException(ReturnCodes.InvoiceLockedByBill);
            }
        }

        public bool IsSentToPeppol
        {
            get
            {
                // Case-insensitive; created, sending, sent and accepted count as dispatched, while
                // an empty code, Error, not-registered or any other code does not.
                switch (PeppolStatusCode.ToLower())
                {
                    case "created":
                    case "sending":
                    case "sent":
                    case "accepted":
                        return true;

                    default:
                        return false;
                }
            }
        }

        private void ThrowWhenLinesLockedByPeppol(DLPos.STINVOICELINEDataTable aLines)
        {
            if (AreLinesChangedAfterPeppol(aLines))
            {
                throw new BLException(ReturnCodes.InvoiceLinesLockedByPeppol);
            }
        }

        public bool AreLinesChangedAfterPeppol(DLPos.STINVOICELINEDataTable aLines)
        {
            // A null table or an invoice not sent to Peppol never counts as a change.
            return aLines != null && IsSentToPeppol && AreLinesChangedAfterPeppol(DescribeLines(aLines));
        }

        public bool AreLinesChangedAfterPeppol(IEnumerable<InvoiceLineContent> aLines)
        {
            if (!IsSentToPeppol || aLines == null)
            {
                return false;
            }

            // Compares with the stored lines read through LinesAndPayments, position by position,
            // so reordering lines counts as a change as well.
            List<InvoiceLineContent> lExisting = DescribeLines(LinesAndPayments.STINVOICELINE);
            List<InvoiceLineContent> lProposed = aLines.ToList();
            if (lExisting.Count != lProposed.Count)
            {
                return true;
            }

            for (int i = 0; i < lExisting.Count; i++)
            {
                if (!lExisting[i].Equals(lProposed[i]))
                {
                    return true;
                }
            }

            return false;
        }

        private static List<InvoiceLineContent> DescribeLines(DLPos.STINVOICELINEDataTable aLines)
        {
            var lReturn = new List<InvoiceLineContent>();
            foreach (DLPos.STINVOICELINERow lRow in aLines.Rows)
            {
                // Deleted and detached rows are left out, and null fields map to null or empty
                // text, so stored and proposed lines compare on equal terms.
                if (lRow.RowState == DataRowState.Deleted || lRow.RowState == DataRowState.Detached)
                {
                    continue;
                }

                lReturn.Add(new InvoiceLineContent(
                    lRow.IsdescriptionNull() ? "" : lRow.description,
                    lRow.IsquantityNull() ? (decimal?)null : lRow.quantity,
                    lRow.Isunit_priceNull() ? (decimal?)null : lRow.unit_price,
                    lRow.Isreduction_percNull() ? (int?)null : lRow.reduction_perc,
                    lRow.IsvatNull() ? (decimal?)null : lRow.vat,
                    lRow.IsNull("SHORTCODE") ? "" : lRow.SHORTCODE));
            }
            return lReturn;
        }


        /// <summary>
        /// Content of one invoice line for Peppol immutability comparison
        /// </summary>
        public readonly struct InvoiceLineContent : IEquatable<InvoiceLineContent>
        {
            public InvoiceLineContent(string aDescription, decimal? aQuantity, decimal? aUnitPrice, int? aReduction, decimal? aVat, string aShortCode)
            {
                // Null texts become empty strings, so a null and an empty description compare
                // equal.
                Description = aDescription ?? "";
                Quantity = aQuantity;
                UnitPrice = aUnitPrice;
                Reduction = aReduction;
                Vat = aVat;
                ShortCode = aShortCode ?? "";
            }

            public string Description { get; }
            public decimal? Quantity { get; }
            public decimal? UnitPrice { get; }
            public int? Reduction { get; }
            public decimal? Vat { get; }
            public string ShortCode { get; }

            public bool Equals(InvoiceLineContent aOther)
            {
                // Field-by-field value equality; decimal equality ignores scale, so 2 and 2.00
                // match.
                return Description == aOther.Description
                    && Quantity == aOther.Quantity
                    && UnitPrice == aOther.UnitPrice
                    && Reduction == aOther.Reduction
                    && Vat == aOther.Vat
                    && ShortCode == aOther.ShortCode;
            }

            public override bool Equals(object aObj)
            {
                return aObj is InvoiceLineContent lOther && Equals(lOther);
            }

            public override int GetHashCode()
            {
                // The hash is built from the same six fields as Equals through a value tuple, so
                // equal values hash alike.
                return (Description, Quantity, UnitPrice, Reduction, Vat, ShortCode).GetHashCode();
            }
        }

        public bool IsReadOnlyByPeppolOrStatus
        {
            get
            {
                // Sent to Peppol locks the invoice at once.
                if (IsSentToPeppol)
                {
                    return true;
                }

                if (StatusId > 0 && ConnectedUser.InvoiceStatusses.Contains(StatusId))
                {
                    int lReadOnlyDays = ConnectedUser.InvoiceStatusses.FindById(StatusId).ReadOnlyDays;
                    // A status with ReadOnlyDays of 0 or more locks the invoice once ValidFrom
                    // plus those days lies before today: dated ten days ago with 7 days gives
                    // true, with 14 gives false; -1 never locks.
                    if (lReadOnlyDays > -1)
                    {
                        return ValidFrom.AddDays(lReadOnlyDays) < Now.Date;
                    }
                }

                return false;
            }
        }

        /// <summary>
        /// Is this invoice read-only due to Peppol sending, its status or its bill?
        /// </summary>
        public bool IsReadOnly
        {
            get
            {
                // Also locked when the invoice was generated for a bill.
                return IsReadOnlyByPeppolOrStatus || IsFromBill;
            }
        }

        /// <summary>
        /// Checks whether the given club and customer are valid for Peppol.
        /// </summary>
        public ReturnModel IsPeppolValid
        {
            get
            {
                // Checks run in order and the first failure sets code and message; when every
                // check passes the model is returned as constructed. The Peppol registration of
                // the customer is not checked here.
                ReturnModel lCheck = new ReturnModel();

                if (OwnerId == 0 || ConnectedUser.Clubs.FindByClubId(OwnerId) == null)
                {
                    lCheck.ReturnCode = ReturnCodes.Error;
                    lCheck.Message = Translate("msgPleaseSelectClub");
                }
                else if (CompanyProfile == null)
                {
                    lCheck.ReturnCode = ReturnCodes.Error;
                    lCheck.Message = "No company profile link to the club";
                }
                else if (string.IsNullOrEmpty(CompanyProfile.PeppolId))
                {
                    // An invoice that cannot be sent must say so upfront instead of failing at send time.
                    lCheck.ReturnCode = ReturnCodes.Error;
                    lCheck.Message = "Company profile not registered in Peppol";
                }
                else if (VatNumber.Length == 0)
                {
                    lCheck.ReturnCode = ReturnCodes.Error;
                    lCheck.Message = Translate("msgInvoiceV2PeppolNeedsVat");
                }
                else if (Customer.Length == 0)
                {
                    lCheck.ReturnCode = ReturnCodes.Error;
                    lCheck.Message = Translate("msgNameRequired");
                }
                else if (Street.Length == 0 || City.Length == 0 || Zip.Length == 0)
                {
                    lCheck.ReturnCode = ReturnCodes.Error;
                    lCheck.Message = Translate("msgInvalidAddress");
                }
                else if (Lines.Count == 0)
                {
                    lCheck.ReturnCode = ReturnCodes.Error;
                    lCheck.Message = Translate("msgInvoiceV2AddLine");
                }
                else if (InvoiceType != InvoiceType.Invoice && InvoiceType != InvoiceType.CreditNote && InvoiceType != InvoiceType.SelfBilling)
                {
                    lCheck.ReturnCode = ReturnCodes.Error;
                    lCheck.Message = "This type of document cannot be sent via Peppol";
                }
                else if (IsTemplateContradictingType)
                {
                    lCheck.ReturnCode = ReturnCodes.Error;
                    lCheck.Message = Translate("msgInvoiceTemplateTypeMismatch");
                }

                return lCheck;
            }
        }

        /// <summary>
        /// Stored Peppol id of the attached member in "scheme:id" form.
        ///
        /// A VAT based id (scheme 9925 or 0208) is only used when it still belongs to the VAT number of the invoice
        /// (or when the invoice has no VAT number); other schemes are used as they are.
        /// </summary>
        private string StoredPeppolIdForInvoice
        {
            get
            {
                // Without a member there is no stored id to use.
                if (Member == null || Member.Id == 0)
                {
                    return string.Empty;
                }

                var lStored = (Member.CompanyAccount.PeppolId ?? string.Empty).Trim();
                int lColon = lStored.IndexOf(':');
                if (lColon < 0)
                {
                    return string.Empty;
                }

                var lScheme = lStored.Substring(0, lColon).Trim();
                // Ids under schemes other than 9925 and 0208 are used as they are; ids under those
                // two must still match the invoice's VAT number.
                if (lScheme != "9925" && lScheme != "0208")
                {
                    // peppol-native id: valid regardless of our VAT administration
                    return lStored;
                }

                // An invoice without a VAT number keeps the stored id.
                var lVatValue = VatNumberNumeric.TrimStart('0');
                if (lVatValue.Length == 0)
                {
                    return lStored;
                }

                // the id must still belong to this VAT number
                var lIdValue = ClubUtilities.GetNumericPart(lStored.Substring(lColon + 1)).TrimStart('0');
                // Example: stored 0208:0123456789 and an invoice numeric VAT part of 123456789
                // both trim to 123456789 and match; a different number returns empty, so the
                // lookup resolves afresh.
                return lIdValue == lVatValue ? lStored : string.Empty;
            }
        }

        /// <summary>
        /// Resolves the Peppol id of a member and stores the resolved one on the member.
        /// </summary>
        public static async System.Threading.Tasks.Task<string> LookupAndStorePeppolId(ConnectedUser aConnectedUser, Member aMember, string aUpdatedBy)
        {
            // A detached row with invoice id 0 and the member's VAT number, country and id lets
            // the invoice resolution run without a real invoice; the member is preset so Member
            // does not reload it.
            DLPos.STINVOICERow lRow = new DLPos.STINVOICEDataTable().NewSTINVOICERow();
            lRow.invoice_id = 0;
            lRow.vat_nbr = aMember.CompanyVAT;
            lRow.country_code = aMember.CountryCode;
            lRow.member_id = aMember.MemberId;

            Invoice lInvoice = new Invoice(aConnectedUser, lRow) { mMember = aMember };
            string lPeppolId = await lInvoice.ResolveCustomerPeppolId();
            // Only a resolved id is stored; null leaves the member's stored id as it was.
            if (!string.IsNullOrEmpty(lPeppolId))
            {
                aMember.UpdatePeppolId(lPeppolId, aUpdatedBy);
            }

            return lPeppolId;
        }

        /// <summary>
        /// Resolves the Peppol id of the customer: first the member's stored id (retried a few times), then the
        /// VAT based id and finally the ICD code based id, each skipped when it equals the stored id.
        /// Returns null when the customer is not registered in Peppol.
        /// </summary>
        private async System.Threading.Tasks.Task<string> ResolveCustomerPeppolId()
        {
            // One HTTP client with the JSON and auth headers is shared by every lookup of this
            // call.
            string lUrl = ConnectedUser.GetGenapiUrl();
            Dictionary<string, string> lHeaders = new Dictionary<string, string>();
            HttpClientHelper lClient = new HttpClientHelper(new HttpClient(), lUrl);
            lHeaders.Add("x_auth_token", "<genapi-auth-token>");
            lClient.AddApplicationJsonHeader();
            lClient.AddHeader(lHeaders);

            string lStored = StoredPeppolIdForInvoice;
            // The stored id wins when the search still finds it within the retry attempts.
            if (lStored.Length > 0 && await IsStoredPeppolIdStillRegistered(lClient, "/api/ibanity/GarvobexCustomerSearches", lStored))
            {
                return lStored;
            }

            // Schemes and ICD codes come from the customer's country.
            PeppolCountryInfo lCustomerSchemeInfo = Countries.GetCountryInfo(PeppolCountryCode);

            // VAT number based id: scheme 9925 by default, value prefixed with the country code
            string lVatScheme = lCustomerSchemeInfo?.SchemeId ?? "9925";
            // VAT-based candidate: for a Belgian customer whose country info is missing it is
            // 9925:BE0123456789.
            string lVatRef = lVatScheme + ":" + VatNumberWithCountry;
            // A candidate equal to the stored id was already tried, so it is skipped instead of
            // asked again.
            if (!IsSamePeppolId(lVatRef, lStored) && await IsRegisteredInPeppol(lClient, "/api/ibanity/GarvobexCustomerSearches", lVatRef))
            {
                return ReplacingStoredPeppolId(lStored, lVatRef);
            }

            // ICD code becomes the scheme id (0208 by default), value is the plain number
            string lIcdScheme = lCustomerSchemeInfo?.IcdCode ?? "0208";
            // The same number in plain form under the ICD scheme, for example 0208:0123456789.
            string lIcdRef = lIcdScheme + ":" + VatNumberNumeric;
            if (!IsSamePeppolId(lIcdRef, lStored) && await IsRegisteredInPeppol(lClient, "/api/ibanity/GarvobexCustomerSearches", lIcdRef))
            {
                return ReplacingStoredPeppolId(lStored, lIcdRef);
            }

            // Null means no candidate was found; failed lookups do not get here because
            // IsRegisteredInPeppol throws.
            return null;
        }

        // The Peppol search is eventually consistent: a recent registration needs a couple of seconds to show
        private static async System.Threading.Tasks.Task<bool> IsStoredPeppolIdStillRegistered(HttpClientHelper aClient, string aUrl, string aStored)
        {
            // Up to three tries with a 2000 ms pause before the second and third; a not-found
            // answer is retried, while a PeppolLookupException ends the loop and propagates.
            int lAttempt = 0;
            while (lAttempt < StoredPeppolIdAttempts)
            {
                if (lAttempt > 0)
                {
                    await System.Threading.Tasks.Task.Delay(StoredPeppolIdRetryDelayMs);
                }

                if (await IsRegisteredInPeppol(aClient, aUrl, aStored))
                {
                    return true;
                }

                lAttempt++;
            }

            return false;
        }

        private static bool IsSamePeppolId(string aA, string aB)
        {
            // Trimmed, case-insensitive comparison: "9925:be0123" equals "9925:BE0123 ", and two
            // nulls are equal.
            return string.Equals(aA?.Trim(), aB?.Trim(), System.StringComparison.OrdinalIgnoreCase);
        }

        private string ReplacingStoredPeppolId(string aStored, string aResolved)
        {
            // A warning is logged only when a stored id existed and has been superseded; the
            // resolved id is returned unchanged.
            if (aStored.Length > 0)
            {
                InsertLoggingWarning(
                    $"Stored Peppol id {aStored} of member {Member?.Id} not found in Peppol, resolved to {aResolved} (InvoiceId: {Id})",
                    "ReplacingStoredPeppolId");
            }

            return aResolved;
        }

        /// <summary>
        /// Whether a peppol id resolves via the Garvobex search.
        /// Returns false when it is not found; any failed lookup throws a PeppolLookupException.
        /// </summary>
        private static async System.Threading.Tasks.Task<bool> IsRegisteredInPeppol(HttpClientHelper aClient, string aUrl, string aCustomerReference)
        {
            // Three outcomes: true on an application-level success, false only on HTTP 404, and
            // PeppolLookupException on transport errors, other HTTP failures or a body without
            // success status.
            PeppolCustomerSearch lCustomerSearchRequest = new PeppolCustomerSearch
            {
                CustomerReference = aCustomerReference
            };

            HttpResponseMessage lHttpCustomerSearchResponse;
            try
            {
                lHttpCustomerSearchResponse = await aClient.Post(lCustomerSearchRequest, aUrl);
            }
            catch (Exception ex)
            {
                throw new PeppolLookupException("Peppol registration lookup failed for " + aCustomerReference, ex);
            }

            if (lHttpCustomerSearchResponse.StatusCode == System.Net.HttpStatusCode.NotFound)
            {
                return false;
            }

            if (!lHttpCustomerSearchResponse.IsSuccessStatusCode)
            {
                throw new PeppolLookupException($"Peppol registration lookup failed for {aCustomerReference} (HTTP {(int)lHttpCustomerSearchResponse.StatusCode})");
            }

            HttpAPIResponseDT lResponseDT = JsonConvert.DeserializeObject<HttpAPIResponseDT>(await lHttpCustomerSearchResponse.Content.ReadAsStringAsync());
            if (lResponseDT?.StatusCode == AppStatusCode.Success)
            {
                return true;
            }

            throw new PeppolLookupException($"Peppol registration lookup failed for {aCustomerReference}: {lResponseDT?.ResponseMessage}");
        }

        /// <summary>
        /// A Peppol registration could not be established because the lookup failed, which is different from
        /// the customer really being absent from the Peppol directory.
        /// </summary>
        private sealed class PeppolLookupException : Exception
        {
            /// <summary>
            /// Nested and private, so only this class throws it; Send2Peppol and
            /// CheckPeppolRegistration catch it to tell a failed check apart from a customer that
            /// is not registered.
            /// </summary>
            public PeppolLookupException(string message, Exception inner = null) : base(message, inner)
            {
            }
        }

        /// <summary>
        /// Sends the invoice to the Peppol
        /// </summary>
        /// <returns>Status of the PDF</returns>
        public async System.Threading.Tasks.Task<ReturnModel> Send2Peppol(byte[] pdf = null)
        {
            // Fast local check
            ReturnModel lCheck = IsPeppolValid;
            // The local validation stops the send before any network call.
            if (lCheck.ReturnCode != ReturnCodes.Success)
            {
                return lCheck;
            }

            // A missing company profile or supplier id is recorded in the Peppol status before
            // returning.
            if (CompanyProfile == null)
            {
                UpdatePeppolStatus("", "No garvobex company id found for this club", "");
                return new ReturnModel() { ReturnCode = ReturnCodes.Error, Message = "No garvobex company id found for this club" };
            }

            if (string.IsNullOrEmpty(CompanyProfile.PeppolId))
            {
                UpdatePeppolStatus("", "No garvobex supplier id found for this club", "");
                return new ReturnModel() { ReturnCode = ReturnCodes.Error, Message = "No garvobex supplier id found for this club" };
            }

            // Only invoices, credit notes and self-billing documents can be sent.
            if (InvoiceType != InvoiceType.Invoice && InvoiceType != InvoiceType.CreditNote && InvoiceType != InvoiceType.SelfBilling)
            {
                return new ReturnModel() { ReturnCode = ReturnCodes.Error, Message = "This type of document cannot be sent via Peppol" };
            }

            string lUrl = ConnectedUser.GetGenapiUrl();
            Dictionary<string, string> lHeaders = new Dictionary<string, string>();
            HttpClientHelper lClient = new HttpClientHelper(new HttpClient(), lUrl);
            lHeaders.Add("x_auth_token", "<genapi-auth-token>");
            lClient.AddApplicationJsonHeader();
            lClient.AddHeader(lHeaders);

            string lResolvedPeppolId;
            try
            {
                // A failed lookup is stored as Error with a generic message and logged as a
                // warning, and no document is sent.
                lResolvedPeppolId = await ResolveCustomerPeppolId();
            }
            catch (PeppolLookupException lEx)
            {
                UpdatePeppolStatus("Error", "Could not check the Peppol registration of the customer", "");
                InsertLoggingWarning($"{lEx.Message} (InvoiceId: {Id}) {lEx.InnerException?.Message}", "Send2Peppol");
                return new ReturnModel("Could not check the Peppol registration of the customer", ReturnCodes.Error);
            }

            // A customer not found under any candidate id gets the not-registered status and
            // message.
            if (string.IsNullOrEmpty(lResolvedPeppolId))
            {
                UpdatePeppolStatus("not-registered", PeppolNotRegisteredMessage, "");
                return new ReturnModel(PeppolNotRegisteredMessage, ReturnCodes.Error);
            }

            // The scheme is the part before the first colon and must be exactly four characters,
            // such as 0208.
            string[] lResolvedParts = lResolvedPeppolId.Split(':');
            string lCustomerSchemeId = lResolvedParts[0];
            if (lCustomerSchemeId.Length != 4)
            {
                UpdatePeppolStatus("", $"customerSchemeId: {lCustomerSchemeId} invalid", "");
                return new ReturnModel() { ReturnCode = ReturnCodes.Error, Message = $"customerSchemeId: {lCustomerSchemeId} invalid" };
            }

            string lSupplierId = CompanyProfile.PeppolId;

            try
            {
                var lUrlPath = "/api/ibanity/GarvobexSendDocument";
                Drabezo.TorveNo.BusinessLayer.Integrations.Peppol.PeppolInvoiceRequest lInvoiceRequest = new Drabezo.TorveNo.BusinessLayer.Integrations.Peppol.PeppolInvoiceRequest();
                // Guid.Parse throws on a malformed supplier id; the outer catch turns that into an
                // Error status.
                lInvoiceRequest.Id = Guid.Parse(lSupplierId);
                lInvoiceRequest.InvoiceId = Id.ToString();
                lInvoiceRequest.InvoiceType = (int)InvoiceType;

                if (pdf == null)
                {
                    // Without a supplied PDF the report is rendered now; a null result returns an
                    // error without changing the Peppol status.
                    pdf = GetReportPDF("GarvobexSendDocument");
                }
                if (pdf == null)
                {
                    return new ReturnModel() { ReturnCode = ReturnCodes.Error, Message = "Could not generate PDF" };
                }

                // The UBL declares the customer under the scheme of the resolved Peppol id.
                string lRecipientSchemeId = lCustomerSchemeId;

                string lPdfString = Convert.ToBase64String(pdf);
                // The customer EndpointID in the UBL uses the scheme the recipient was found
                // under.
                string lUBLString = GenerateUBLInvoice(lPdfString, false, lRecipientSchemeId);

                lInvoiceRequest.UBLData = lUBLString;

                HttpResponseMessage lHttpSendDocumentResponse = await lClient.Post(lInvoiceRequest, lUrlPath);

                if (lHttpSendDocumentResponse.IsSuccessStatusCode)
                {
                    HttpAPIResponseDT lResponseDT = JsonConvert.DeserializeObject<HttpAPIResponseDT>(await lHttpSendDocumentResponse.Content.ReadAsStringAsync());

                    // On application success the response message is the remote document id; it is
                    // stored as PeppolId together with the created status.
                    if (lResponseDT.StatusCode == AppStatusCode.Success)
                    {
                        PeppolId = (string)lResponseDT.ResponseMessage;
                        UpdatePeppolStatus("created", "verification in process", PeppolId);

                        // Store the resolved Peppol id on the customer (member) record
                        if (!string.IsNullOrEmpty(lResolvedPeppolId) && Member != null && Member.Id != 0)
                        {
                            // The resolved id is saved on the member so the next send tries it
                            // first.
                            Member.UpdatePeppolId(lResolvedPeppolId, "Peppol");
                        }

                        return new ReturnModel(lResponseDT.ResponseMessage.ToString(), ReturnCodes.Success);
                    }
                    else
                    {
                        // Application errors store the returned message; HTTP failures and
                        // exceptions store a generic message.
                        UpdatePeppolStatus("Error", lResponseDT.ResponseMessage.ToString(), "");
                        return new ReturnModel(lResponseDT.ResponseMessage.ToString(), ReturnCodes.Error);

                    }
                }
                else
                {
                    UpdatePeppolStatus("Error", "Something went wrong while sending the invoice to Peppol", "");
                    return new ReturnModel() { ReturnCode = ReturnCodes.Error, Message = "Something went wrong while sending the invoice to Peppol" };

                }

            }
            catch (Exception lException)
            {
                UpdatePeppolStatus("Error", "Something went wrong while sending the invoice to Peppol", "");
                return new ReturnModel() { ReturnCode = ReturnCodes.Error, Message = "Something went wrong while sending the invoice to Peppol", Exception = lException };
            }
        }

        /// <summary>
        /// Gets the Peppol status from garvobex
        /// </summary>
        /// <returns></returns>
        public async System.Threading.Tasks.Task<ReturnModel> UpdatePeppolStatus()
        {
            var returnmodel = new ReturnModel();
            // Polling needs a company profile with a supplier id and a remote document id; each
            // missing piece returns its own error.
            if (CompanyProfile == null)
            {
                return new ReturnModel() { ReturnCode = ReturnCodes.Error, Message = "No company profile linked" };
            }

            string lSupplierId = CompanyProfile.PeppolId;
            if (string.IsNullOrEmpty(lSupplierId))
            {
                return new ReturnModel() { ReturnCode = ReturnCodes.Error, Message = "No garvobex supplier id found for this club" };
            }

            if (string.IsNullOrEmpty(PeppolId))
            {
                return new ReturnModel() { ReturnCode = ReturnCodes.Error, Message = "No peppol invoice id found" };
            }

            string lUrl = ConnectedUser.GetGenapiUrl();
            string lUrlPath = "/api/ibanity/GarvobexCheckDocument";
            Drabezo.TorveNo.BusinessLayer.Integrations.Peppol.PeppolSupplierRequest lCheckDocumentRequest = new Drabezo.TorveNo.BusinessLayer.Integrations.Peppol.PeppolSupplierRequest()
            {
                Id = new Guid(lSupplierId),
                InvoiceId = PeppolId,
                InvoiceType = (int)InvoiceType
            };

            Dictionary<string, string> lHeaders = new Dictionary<string, string>();
            HttpClientHelper lClient = new HttpClientHelper(new HttpClient(), lUrl);
            lHeaders.Add("x_auth_token", "<genapi-auth-token>");
            lClient.AddApplicationJsonHeader();
            lClient.AddHeader(lHeaders);

            HttpResponseMessage lHttpCheckDocumentResponse = await lClient.Post(lCheckDocumentRequest, lUrlPath);

            // A parsed response overwrites status, message and PeppolId through the synchronous
            // overload, which can also advance the invoice status; an empty body changes nothing.
            if (lHttpCheckDocumentResponse.IsSuccessStatusCode)
            {
                PeppolInvoice lPeppolInvoice = JsonConvert.DeserializeObject<PeppolInvoice>(await lHttpCheckDocumentResponse.Content.ReadAsStringAsync());

                if (lPeppolInvoice != null)
                {
                    // Errors are written with ToString, and "No errors" when there are none.
                    UpdatePeppolStatus(lPeppolInvoice.Status, lPeppolInvoice.Errors?.ToString() ?? "No errors", lPeppolInvoice.Id.ToString());
                }

            }
            else
            {
                // A missing remote document is logged as a warning and other failures as errors;
                // neither changes the stored status.
                if (lHttpCheckDocumentResponse.StatusCode == System.Net.HttpStatusCode.NotFound)
                {
                    InsertLoggingWarning($"Peppol document not found (InvoiceId: {Id}, PeppolId: {PeppolId})",
                        "UpdatePeppolStatus");
                    return new ReturnModel("Document not found", ReturnCodes.Error);
                }
                else
                {
                    InsertLoggingError(lHttpCheckDocumentResponse.ToString(), "UpdatePeppolStatus");
                    return new ReturnModel("General error", ReturnCodes.Error);
                }
            }

            return returnmodel;
        }

        /// <summary>
        /// Does this check result mean the customer is absent from the Peppol directory (rather than the check itself failing)?
        /// </summary>
        public static bool IsPeppolNotRegistered(ReturnModel aCheck)
        {
            // Recognises the not-registered case by its exact message text, which is why that text
            // is a public constant.
            return aCheck?.Message == PeppolNotRegisteredMessage;
        }

        /// <summary>
        /// Check if customer is registered in Peppol via the same lookup as new Peppol documents:
        /// member stored id first, then VAT based id, then ICD code id
        /// </summary>
        /// <returns></returns>
        public async System.Threading.Tasks.Task<ReturnModel> CheckPeppolRegistration()
        {
            try
            {
                // An unknown country stops the check and is stored as an Error status.
                if (Countries.GetCountryInfo(PeppolCountryCode) == null)
                {
                    UpdatePeppolStatus("Error", "Country " + PeppolCountryCode + " not found in Peppol", "");
                    return new ReturnModel("Country " + PeppolCountryCode + " not found in Peppol", ReturnCodes.Error);
                }

                // Same resolution as Send2Peppol; on success the resolved id is returned as the
                // message and is not stored here.
                string lResolvedPeppolId = await ResolveCustomerPeppolId();
                if (!string.IsNullOrEmpty(lResolvedPeppolId))
                {
                    return new ReturnModel(lResolvedPeppolId, ReturnCodes.Success);
                }

                UpdatePeppolStatus("not-registered", PeppolNotRegisteredMessage, "");
                return new ReturnModel(PeppolNotRegisteredMessage, ReturnCodes.Error);
            }
            catch (PeppolLookupException lEx)
            {
                InsertLoggingWarning($"{lEx.Message} (InvoiceId: {Id}) {lEx.InnerException?.Message}", "CheckPeppolRegistration");
                return new ReturnModel("Could not check the Peppol registration of the customer", ReturnCodes.Error);
            }
            catch (Exception lException)
            {
                // Any other exception returns its message without logging or a status change.
                return new ReturnModel() { ReturnCode = ReturnCodes.Error, Message = lException.Message };
            }
        }

        public async Task<ReportResponse> GetInvoiceReport(ReportParameters lParams)
        {
            // Adds club, language and a report token to lParams, then fetches the rendered PDF
            // with a GET; every failure is logged and returned in the response instead of thrown.
            var lReportResponse = new ReportResponse();
            try
            {
                // Inject id of the company
                lParams.ClubId = Club.Id;
                // Always try to inject culture from member:
                if (Member != null)
                {
                    // The member's language first; the connected user's culture only when it is
                    // still empty.
                    lParams.LanguageId = Member.LanguageId;
                }

                // As fallback, inject the culture from the connecteduser
                if (string.IsNullOrEmpty(lParams.LanguageId))
                {
                    lParams.LanguageId = ConnectedUser.CultureId;
                }

                // The token registered here carries lParams; its number is sent as x-request-id.
                Token lToken = ConnectedUser.TokenFactory.AddReport(-1, lParams.FullName, lParams);

                string lUrlPath = "/api/report/GetInvoiceReport";
                Dictionary<string, string> lHeaders = new Dictionary<string, string>();

                HttpClientHelper client = new HttpClientHelper(new HttpClient(), ConnectedUser.GetGenapiUrl());
                client.AddApplicationJsonHeader();
                lHeaders.Add("x-request-id", lToken.TokenNo.ToString());
                // x-encrypted-token carries the database name as base64 of its UTF-8 bytes.
                string lEncryptedToken = Convert.ToBase64String(Encoding.UTF8.GetBytes(ConnectedUser.DatabaseName));
                lHeaders.Add("x-encrypted-token", lEncryptedToken);
                string lSecure = ConnectedUser.SecureContextHeaderValue;
                if (lSecure != null)
                {
                    lHeaders.Add("x-secure-context", lSecure);
                }
                lHeaders.Add("x_auth_token", "<genapi-auth-token>");
                client.AddHeader(lHeaders);
                HttpResponseMessage httpResponse = await client.Get(lUrlPath);

                try
                {
                    if (httpResponse.IsSuccessStatusCode)
                    {
                        try
                        {
                            var lDocumentContent = await httpResponse.Content.ReadAsByteArrayAsync();
                            // The default file name comes from today's date; a Content-Disposition
                            // header replaces it with the server's name, quotes stripped.
                            var lFileName = DateTime.Today.ToString("ddMMyyyyhhmmss") + ".pdf";
                            if (httpResponse.Content.Headers.ContentDisposition != null)
                            {
                                lFileName = httpResponse.Content.Headers.ContentDisposition.FileName?.Trim('"');
                            }

                            lReportResponse.FileBytes = lDocumentContent;
                            lReportResponse.FileName = lFileName;
                            lReportResponse.StatusCode = ReturnCodes.Success;
                            return lReportResponse;

                        }
                        catch (Exception lException)
                        {
                            InsertLoggingError(lException, "GetInvoiceReport", "");
                            lReportResponse.StatusCode = ReturnCodes.Error;
                            lReportResponse.Message = "Something went wrong: " + lException.Message;
                        }


                    }
                    else
                    {
                        var lErrorResponseString = await httpResponse.Content.ReadAsStringAsync();
                        InsertLoggingError("Something went wrong: httpResponse.Result " + lErrorResponseString, "GetInvoiceReport");
                        lReportResponse.StatusCode = ReturnCodes.Error;
                        lReportResponse.Message = "Something went wrong: httpResponse.Result " + lErrorResponseString;
                    }
                }
                catch (Exception lException)
                {
                    InsertLoggingError(lException, "GetInvoiceReport", "");
                    lReportResponse.StatusCode = ReturnCodes.Error;
                    lReportResponse.Message = "Error: " + lException.Message;
                }
            }
            catch (Exception lException)
            {
                InsertLoggingError(lException, "GetInvoiceReport", "");
                lReportResponse.StatusCode = ReturnCodes.Error;
                lReportResponse.Message = "Error: " + lException.Message;
            }


            return lReportResponse;
        }

        /// <summary>
        /// Deletes all the invoice lines associated with this invoice.
        /// </summary>
        /// <example>
        /// Dim lInvoice As New Invoice(TestHelper.User, Id)
        /// lInvoice.DeleteLines()
        /// </example>
        public void DeleteLines(int aId)
        {
            // Bill-locked invoices refuse; otherwise every stored line of this invoice is deleted
            // by Id.
            ThrowWhenFromBill();
            using (var lTa = TableAdapters.InvoiceLineTableAdapter)
            {
                lTa.DeleteById(Id);
            }
        }

        /// <summary>
        /// Updates the payment line.
        /// </summary>
        /// <param name="aPaymentId">A payment id.</param>
        /// <param name="aPayMethodId">A pay method id.</param>
        /// <param name="aAmount">Amount paid</param>
        /// <param name="aNote">Context of the payment</param>
        public void UpdatePaymentLine(int aPaymentId, int? aPayMethodId, decimal aAmount, string aNote)
        {
            // A null pay method is stored as 0.
            int lPayMethod = 0;
            if (aPayMethodId != null)
            {
                lPayMethod = (int)aPayMethodId;
            }

            using (SqlConnection lConn = ConnectedUser.GetConnection())
            {
                DLInvoicePayments.UpdatePayment(lConn, aAmount, aNote, lPayMethod, aPaymentId);
            }

            // Drops the cached payments so the next Payments read loads the change.
            _payments = null;
            _data_payments = null;
        }

        /// <summary>
        /// Deletes the payment line.
        /// </summary>
        /// <param name="aPaymentId">A payment id.</param>
        public void DeletePaymentLine(int aPaymentId)
        {
            using (var lTa = TableAdapters.InvoicePaymentTableAdapter)
            {
                // Deletes by payment id only; totals and Remainder are not recalculated, and the
                // payment caches are reset.
                lTa.Delete(aPaymentId);
                _payments = null;
                _data_payments = null;
            }
        }

        #endregion
    }
}
