/*
 * Creates, edits, copies and books invoice drafts, which are rows of Pos.STINVOICE and its line,
 * payment and history tables kept under negative invoice ids. Save is the single write path for a
 * draft. It checks the owner, picks a dossier that carries the document type, fills missing dates
 * and fixes credit note signs, then writes the header, the lines, the totals and a log row in one
 * transaction. Duplicate, CreateCreditNote and ApplyAdvances each Load a document into a model,
 * change it and hand it back to Save. Finalize validates a draft, then AssignNumber moves the
 * header and every row that refers to its id over to a positive dossier number in one transaction.
 * Crediting, linking and sending come after that booking, so their failures only turn into
 * warnings or logged errors and the booking stays. All methods share the ConnectedUser's cached
 * clubs, relations and statuses and the mStore helper.
 */
using Drabezo.TorveNo.BusinessLayer.General.Mail;
using Microsoft.Data.SqlClient;
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Threading.Tasks;

namespace Drabezo.TorveNo.BusinessLayer
{
    /// <summary>
    /// All writing of the new invoices. A draft lives in the table of sent invoices, under a negative id in Pos.STINVOICE.
    /// Everything starts and ends here: the lines, the header, the status, the log, the number on Send.
    /// </summary>
    public class InvoiceDrafts : BusinessObject
    {
        /// <summary>
        /// Store helper built for the same user in the constructor; used for plain reads (Fill),
        /// single statements (Execute), default work statuses and open advances.
        /// </summary>
        private readonly InvoiceV2Store mStore;

        /// <summary>
        /// Needs a ConnectedUser: its connection string, caches and translations are used by every
        /// method, so the store is built from the same instance.
        /// </summary>
        public InvoiceDrafts(ConnectedUser aConnectedUser)
        {
            ConnectedUser = aConnectedUser;
            mStore = new InvoiceV2Store(aConnectedUser);
        }

        /// <summary>The dossier a document of that type defaults to.</summary>
        public int DefaultRelationId(InvoiceType aType, int aOwnerId, Employee aEmployee)
        {
            // Holds the monitor on the relation collection for the whole pick, so filtering and
            // choosing run as one step against other code that locks the same object.
            lock (ConnectedUser.InvoiceRelations)
            {
                // Only dossiers that the employee can reach for this owner are candidates; the
                // ToList keeps later FirstOrDefault calls from enumerating the source again.
                var lAccessible = ConnectedUser.InvoiceRelations.Items
                    .Where(r => r.HasClubAccess(aOwnerId, aEmployee))
                    .ToList();

                InvoiceRelation lChosen;
                // Each type looks for the first dossier flagged for it; any other value, Invoice
                // included, looks for an invoice dossier.
                switch (aType)
                {
                    case InvoiceType.CreditNote:
                        lChosen = lAccessible.FirstOrDefault(r => r.CreditNoteType);
                        break;
                    case InvoiceType.Quote:
                        lChosen = lAccessible.FirstOrDefault(r => r.QuoteType);
                        break;
                    case InvoiceType.Proforma:
                        lChosen = lAccessible.FirstOrDefault(r => r.ProformaType);
                        break;
                    case InvoiceType.Other:
                        lChosen = lAccessible.FirstOrDefault(r => r.OthersType);
                        break;
                    case InvoiceType.SelfBilling:
                        lChosen = lAccessible.FirstOrDefault(r => r.SelfBillingType);
                        break;
                    default:
                        lChosen = lAccessible.FirstOrDefault(r => r.InvoiceType);
                        break;
                }

                // Falls back in two steps. Example: a Quote with no quote dossier takes the first
                // accessible invoice dossier, and if there is none either, the first accessible
                // dossier of any kind.
                var lChosenResolved = lChosen ?? lAccessible.FirstOrDefault(r => r.InvoiceType);
                var lResult = lChosenResolved ?? lAccessible.FirstOrDefault();
                // 0 means no accessible dossier at all; Save turns that into an error.
                return lResult == null ? 0 : lResult.Id;
            }
        }

        /// <summary>
        /// The numbering dossiers of the clubs you can send invoices for, with what they number.
        /// </summary>
        public List<InvoiceV2Dossier> Dossiers(IEnumerable<int> aOwnerIds, Employee aEmployee)
        {
            // Materialized once because it is scanned again for every relation in the Where below.
            var lOwners = aOwnerIds.ToList();
            var lResult = new List<InvoiceV2Dossier>();
            // A relation is listed once when at least one of the given owners reaches it, even if
            // several do.
            foreach (var lRelation in ConnectedUser.InvoiceRelations.Items.Where(
                r => lOwners.Any(o => r.HasClubAccess(o, aEmployee))))
            {
                // DocTypesOf never returns an empty list for a real relation, so each dossier
                // shows at least the invoice type.
                var lDossier = new InvoiceV2Dossier { Id = lRelation.Id, Name = lRelation.Description, Active = lRelation.Active,
                    DocTypes = DocTypesOf(lRelation) };
                // Any failure reading the next number is swallowed and shown as 0, so one broken
                // dossier does not hide the others.
                try { lDossier.Next = new InvoiceFactory(ConnectedUser, lRelation.Id).GetNextId(); } catch { lDossier.Next = 0; }
                lResult.Add(lDossier);
            }

            return lResult;
        }

        /// <summary>What a numbering dossier can carry, in document codes of the new invoices. No flags: an invoice.</summary>
        public static List<int> DocTypesOf(InvoiceRelation aRelation)
        {
            var lResult = new List<int>();
            // A null relation yields an empty list, unlike a relation without flags; Save then
            // finds no match for the type and picks the default dossier.
            if (aRelation == null) return lResult;
            //a dossier can carry more than one type
            if (aRelation.InvoiceType) lResult.Add((int)InvoiceType.Invoice);
            if (aRelation.CreditNoteType) lResult.Add((int)InvoiceType.CreditNote);
            if (aRelation.QuoteType) lResult.Add((int)InvoiceType.Quote);
            if (aRelation.ProformaType) lResult.Add((int)InvoiceType.Proforma);
            if (aRelation.OthersType) lResult.Add((int)InvoiceType.Other);
            if (aRelation.SelfBillingType) lResult.Add((int)InvoiceType.SelfBilling);
            // A dossier with none of the six flags is treated as an invoice dossier. Example: all
            // flags false gives a single entry, Invoice.
            if (lResult.Count == 0) lResult.Add((int)InvoiceType.Invoice);
            return lResult;
        }

        /// <summary>The dossier of a correction: a credit note lands in the dossier the credited invoice lived in, when that dossier numbers credit notes.</summary>
        public int CreditNoteRelationId(int aInvoiceRelationId, int aOwnerId, Employee aEmployee)
        {
            // Keeps the credited invoice's dossier only when it exists, numbers credit notes, is
            // active and is reachable for this owner; in any other case the default credit note
            // dossier is used.
            var lSource = ConnectedUser.InvoiceRelations.FindById(aInvoiceRelationId);
            // DefaultRelationId does not look at the Active flag, so the fallback may return an
            // inactive dossier.
            return lSource != null && lSource.CreditNoteType && lSource.Active
                && lSource.HasClubAccess(aOwnerId, aEmployee)
                ? lSource.Id
                : DefaultRelationId(InvoiceType.CreditNote, aOwnerId, aEmployee);
        }

        /// <summary>
        /// Saves the draft. Id 0 creates one with a new negative id. Sent invoices are never overwritten.
        /// Header and lines go in one transaction, the total is recalculated and the log gets a line when the draft is new.
        /// </summary>
        public InvoiceDraftSaved Save(InvoiceDraftModel aModel, Employee aEmployee)
        {
            // The owner must be a club known to the user; the club is also needed later for its
            // company id.
            if (aModel == null) throw new ArgumentNullException(nameof(aModel));
            var lClub = ConnectedUser.Clubs.FindByClubId(aModel.OwnerId);
            if (aModel.OwnerId <= 0 || lClub == null)
            {
                throw new BLException(ReturnCodes.OwnerMandatory);
            }

            // The cast is unchecked: a number outside the enum reaches the default branch of
            // DefaultRelationId and is looked up as an invoice dossier.
            var lType = (InvoiceType)aModel.DocType;
            // The chosen dossier is replaced when it is missing, unknown or does not carry this
            // document type. Example: a credit note saved with an invoice-only dossier is moved to
            // the default credit note dossier.
            if (aModel.RelationId <= 0 || !ConnectedUser.InvoiceRelations.Contains(aModel.RelationId)
                || !DocTypesOf(ConnectedUser.InvoiceRelations.FindById(aModel.RelationId)).Contains(aModel.DocType))
            {
                aModel.RelationId = DefaultRelationId(lType, aModel.OwnerId, aEmployee);
            }

            // Reached when DefaultRelationId found nothing accessible and returned 0.
            if (aModel.RelationId <= 0)
            {
                throw new BLException(ReturnCodes.Error, "No invoice dossier for this document type");
            }

            // A missing date becomes today's date without the time part.
            if (aModel.Date == default) aModel.Date = Now.Date;
            // A missing due date gets the owner's default term; a due date before the document
            // date is pulled up to that date, so the due date is never earlier.
            if (aModel.DueDate == default || aModel.DueDate < aModel.Date)
            {
                aModel.DueDate = aModel.DueDate == default ? InvoiceV2.DefaultDueDate(ConnectedUser, aModel.OwnerId, aModel.Date) : aModel.Date;
            }

            // Credit note prices are stored as negative whatever sign was entered. A new credit
            // note of an invoice takes every line with the opposite sign, so a negative line of the
            // invoice (such as a settled advance) turns positive and keeps that sign afterwards.
            if (lType == InvoiceType.CreditNote)
            {
                // True only while a credit note is being created from an invoice (new id and a
                // credited invoice), as CreateCreditNote does.
                var lFromInvoice = aModel.Id == 0 && aModel.CreditForInvoiceId != null;
                // A null line list is read as empty; ReplaceLines does the same later.
                foreach (var lLine in aModel.Lines ?? new List<InvoiceV2Line>())
                {
                    // Three cases. New from an invoice: the sign flips, 121 becomes -121 and an
                    // advance line of -50 becomes 50. Later saves of that note keep advance lines
                    // as they are, so 50 stays 50. Every other line is forced negative: 80 or -80
                    // both become -80.
                    if (lLine.PriceIncl.HasValue) lLine.PriceIncl = lFromInvoice ? -lLine.PriceIncl.Value
                        : aModel.CreditForInvoiceId != null && lLine.AdvanceInvoiceId != null ? lLine.PriceIncl.Value
                        : -Math.Abs(lLine.PriceIncl.Value);
                }
            }

            // One connection and one transaction for header, lines, totals and log, so a failure
            // in any step leaves the draft as it was.
            using (var lConnection = new SqlConnection(ConnectedUser.ConnectionString))
            {
                lConnection.Open();
                using (var lTransaction = lConnection.BeginTransaction())
                {
                    try
                    {
                        // Id 0 means a new draft. Any other id must be a draft id; sent documents
                        // are refused below.
                        var lId = aModel.Id;
                        var lNew = lId == 0;

                        int lDraftRef;
                        // A new header returns both its negative id and its per-owner draft
                        // reference; an update only reads the reference back.
                        if (lId == 0)
                        {
                            (lId, lDraftRef) = InsertHeader(lConnection, lTransaction, aModel, lClub, aEmployee);
                        }
                        else
                        {
                            // Checked inside the transaction, before anything is written;
                            // UpdateHeader also limits its WHERE clause to negative ids.
                            if (!InvoiceV2.IsDraftId(lId))
                            {
                                throw new BLException(ReturnCodes.InvoiceLinesLockedByPeppol,
                                    "A sent document is locked: make a credit note");
                            }

                            // Throws InvoiceNotFound when no row has this draft id, which rolls
                            // back the transaction.
                            lDraftRef = UpdateHeader(lConnection, lTransaction, aModel, lClub);
                        }

                        // Lines are written before Recalculate because the totals are summed from
                        // the stored lines.
                        ReplaceLines(lConnection, lTransaction, lId, aModel.Lines);
                        // Uses the same transaction, so it sees the lines just written.
                        Recalculate(lConnection, lTransaction, lId);

                        // Only a new draft gets a log row; edits write none.
                        if (lNew)
                        {
                            Log(lConnection, lTransaction, lId, aEmployee?.FullName ?? aModel.CreatedBy,
                                Tx("lblInvoiceV2DraftCreated", "Concept aangemaakt"), "", InvoiceV2.DraftNumber(lDraftRef), aModel.MemberId ?? 0);
                        }

                        // The model's Id is not updated; callers use the returned Id and number.
                        lTransaction.Commit();
                        return new InvoiceDraftSaved { Id = lId, DraftRef = lDraftRef, Number = InvoiceV2.DraftNumber(lDraftRef), SavedOn = Now };
                    }
                    catch
                    {
                        // Any exception undoes header, lines and log together, then goes up
                        // unchanged.
                        lTransaction.Rollback();
                        throw;
                    }
                }
            }
        }

        /// <summary>
        /// A new header in the draft table. The negative id comes from a locking query over every table that carries draft ids,
        /// so nothing of a deleted draft can be reused.
        /// </summary>
        private (int, int) InsertHeader(SqlConnection aConnection, SqlTransaction aTransaction, InvoiceDraftModel aModel, Club aClub, Employee aEmployee)
        {
            // DocType is compared as an int here, while Save works with the enum.
            var lType = aModel.DocType;

            //the status new drafts start in: the first active initial one, else the first there is
            var lStatus = ConnectedUser.InvoiceStatusses.Items.FirstOrDefault(s => s.IsInitial && s.Active)
                ?? ConnectedUser.InvoiceStatusses.Items.FirstOrDefault();
            // 0 is stored as status when the user has no statuses at all.
            var lNewStatus = lStatus == null ? 0 : lStatus.Id;

            // The dossier's default template, or empty when the dossier or its template is
            // missing.
            var lTemplate = ConnectedUser.InvoiceRelations.FindById(aModel.RelationId)?.DefaultTemplate ?? string.Empty;
            //a document that isn't a credit note doesn't get a template that reads as a credit note
            if (lType != (int)InvoiceType.CreditNote && Invoice.TemplateReadsAsCreditNote(lTemplate)) lTemplate = string.Empty;
            // The model's work status wins; otherwise the owner's default for the concept phase,
            // which may itself be null and then goes in as NULL.
            var lWorkStatus = aModel.WorkStatusId ?? mStore.DefaultWorkStatusId(aModel.OwnerId, InvoiceWorkPhase.Concept);
            // The id is one below the lowest draft id found in the draft table, the history and
            // the outbox, all starting from -1001. Example: lowest ids -1004, -1006 and none give
            // -1007; with no drafts anywhere the first id is -1001. UPDLOCK and HOLDLOCK on
            // Pos.STINVOICE hold the range until the transaction ends, so two saves do not get the
            // same id. draft_ref counts per owner: the highest reference of that owner plus one,
            // starting at 1.
            using (var lCommand = new SqlCommand(@"
            -- the next free draft id: below every draft id that was ever used, also by a deleted draft whose history
            -- rows stay behind (reusing its id would hand that history to the new draft)
            DECLARE @id int = (SELECT ISNULL(MIN(x.id), -1000) - 1 FROM (
                SELECT MIN(invoice_id) AS id FROM Pos.STINVOICE WITH (UPDLOCK, HOLDLOCK) WHERE invoice_id <= -1001
                UNION ALL SELECT MIN(INVOICE_id) FROM Pos.STINVOICEHISTORY WHERE INVOICE_id <= -1001
                UNION ALL SELECT MIN(invoice_id) FROM Planner.STOUTBOX WHERE invoice_id <= -1001) x);
            DECLARE @ref int = (SELECT ISNULL(MAX(draft_ref), 0) + 1 FROM Pos.STINVOICE WITH (UPDLOCK, HOLDLOCK) WHERE owner_id = @owner);
            INSERT INTO Pos.STINVOICE (invoice_id, customer, street, city, zip, vat_nbr, printed, note, created_on, paid_on, valid_from, valid_to,
                created_by, ref_ours, ref_yours, amount, remainder, status, relation_id, customer_name, member_id, vat, customer_email, template,
                country_code, interfaced, invoice_type, structured_msg, owner_id, company_id, reminder_level, reminder_status,
                draft_ref, work_status_id, credit_for_invoice_id)
            VALUES (@id, @customer, @street, @city, @zip, @vat_nbr, 0, @note, @now, @valid_from, @valid_from, @valid_to,
                @created_by, @ref_ours, @ref_yours, 0, 0, @status, @relation, @customer_name, @member, 0, @email, @template,
                @country, 0, @type, NULL, @owner, @company, 0, 0,
                @ref, @work_status, @credit_for);
            SELECT @id AS id, @ref AS draft_ref;", aConnection, aTransaction))
            {
                // Adds the header fields shared with UpdateHeader; the parameters below are used
                // only by the insert.
                AddHeaderParameters(lCommand, aModel);
                lCommand.Parameters.AddWithValue("@now", Now);
                // The model's CreatedBy wins; when it is blank the employee's name is used, and
                // empty when there is no employee; cut to 100 characters.
                lCommand.Parameters.AddWithValue("@created_by", (string.IsNullOrWhiteSpace(aModel.CreatedBy) ? (aEmployee?.FullName ?? string.Empty) : aModel.CreatedBy).Truncate(100));
                lCommand.Parameters.AddWithValue("@status", lNewStatus);
                lCommand.Parameters.AddWithValue("@template", lTemplate);
                lCommand.Parameters.AddWithValue("@type", aModel.DocType);
                lCommand.Parameters.AddWithValue("@owner", aModel.OwnerId);
                // A club without a company id stores NULL.
                lCommand.Parameters.AddWithValue("@company", aClub.CompanyId ?? (object)DBNull.Value);
                lCommand.Parameters.AddWithValue("@work_status", lWorkStatus ?? (object)DBNull.Value);
                lCommand.Parameters.AddWithValue("@credit_for", aModel.CreditForInvoiceId ?? (object)DBNull.Value);
                // The batch ends with a SELECT, so the reader's first result row carries the new
                // id and the reference.
                using (var lReader = lCommand.ExecuteReader())
                {
                    lReader.Read();
                    return (lReader.GetInt32(0), lReader.GetInt32(1));
                }
            }
        }

        /// <summary>
        /// Updates every editable header field of an existing draft and returns its per-owner draft
        /// reference. Status, template, totals and credited invoice are left as they are.
        /// </summary>
        private int UpdateHeader(SqlConnection aConnection, SqlTransaction aTransaction, InvoiceDraftModel aModel, Club aClub)
        {
            // The invoice_id < 0 condition stops the update from touching a sent invoice. A blank
            // CreatedBy keeps the stored name. The SELECT returns nothing when the id does not
            // exist.
            using (var lCommand = new SqlCommand(@"
            UPDATE Pos.STINVOICE SET customer = @customer, street = @street, city = @city, zip = @zip, vat_nbr = @vat_nbr, note = @note,
                valid_from = @valid_from, paid_on = @valid_from, valid_to = @valid_to, ref_ours = @ref_ours, ref_yours = @ref_yours,
                relation_id = @relation, customer_name = @customer_name, member_id = @member, customer_email = @email, country_code = @country,
                invoice_type = @type, owner_id = @owner, company_id = @company, work_status_id = @work_status,
                created_by = CASE WHEN @created_by = '' THEN created_by ELSE @created_by END
            WHERE invoice_id = @id AND invoice_id < 0;
            SELECT draft_ref FROM Pos.STINVOICE WHERE invoice_id = @id;", aConnection, aTransaction))
            {
                AddHeaderParameters(lCommand, aModel);
                // The model's id, known to be non-zero and a draft id by the checks in Save.
                lCommand.Parameters.AddWithValue("@id", aModel.Id);
                lCommand.Parameters.AddWithValue("@type", aModel.DocType);
                lCommand.Parameters.AddWithValue("@owner", aModel.OwnerId);
                lCommand.Parameters.AddWithValue("@company", aClub.CompanyId ?? (object)DBNull.Value);
                lCommand.Parameters.AddWithValue("@work_status", aModel.WorkStatusId ?? (object)DBNull.Value);
                // Null becomes an empty string, which the SQL above reads as keep the stored name.
                lCommand.Parameters.AddWithValue("@created_by", (aModel.CreatedBy ?? string.Empty).Truncate(100));
                // ExecuteScalar reads the SELECT after the UPDATE; no row gives null, a NULL
                // column gives DBNull.
                var lDraftRef = lCommand.ExecuteScalar();
                // Both cases mean the draft cannot be used, and the exception rolls back Save's
                // transaction.
                if (lDraftRef == null || lDraftRef is DBNull) throw new BLException(ReturnCodes.InvoiceNotFound);
                return Convert.ToInt32(lDraftRef);
            }
        }

        /// <summary>
        /// Header parameters that insert and update share. Null texts become empty strings and are
        /// cut to what each column takes, 50 characters for most, so a long value is shortened
        /// rather than refused.
        /// </summary>
        private void AddHeaderParameters(SqlCommand aCommand, InvoiceDraftModel aModel)
        {
            aCommand.Parameters.AddWithValue("@customer", (aModel.Customer ?? string.Empty).Truncate(50));
            aCommand.Parameters.AddWithValue("@street", (aModel.Street ?? string.Empty).Truncate(50));
            aCommand.Parameters.AddWithValue("@city", (aModel.City ?? string.Empty).Truncate(50));
            aCommand.Parameters.AddWithValue("@zip", (aModel.Zip ?? string.Empty).Truncate(50));
            // The VAT number is trimmed before it is cut to 20 characters.
            aCommand.Parameters.AddWithValue("@vat_nbr", (aModel.VatNumber ?? string.Empty).Trim().Truncate(20));
            aCommand.Parameters.AddWithValue("@note", (aModel.Note ?? string.Empty).Truncate(500));
            // Only the date part of the document and due dates is stored.
            aCommand.Parameters.AddWithValue("@valid_from", aModel.Date.Date);
            aCommand.Parameters.AddWithValue("@valid_to", aModel.DueDate.Date);
            aCommand.Parameters.AddWithValue("@ref_ours", (aModel.RefOurs ?? string.Empty).Truncate(50));
            aCommand.Parameters.AddWithValue("@ref_yours", (aModel.RefYours ?? string.Empty).Truncate(50));
            aCommand.Parameters.AddWithValue("@relation", aModel.RelationId);
            aCommand.Parameters.AddWithValue("@customer_name", (aModel.ContactName ?? string.Empty).Truncate(100));
            // A member id of 0, below 0 or null is stored as NULL.
            aCommand.Parameters.AddWithValue("@member", aModel.MemberId > 0 ? aModel.MemberId.Value : (object)DBNull.Value);
            aCommand.Parameters.AddWithValue("@email", (aModel.Email ?? string.Empty).Truncate(50));
            aCommand.Parameters.AddWithValue("@country", (aModel.CountryCode ?? string.Empty).Truncate(3));
        }

        /// <summary>The draft's lines are replaced: a line without text and without amounts is dropped.</summary>
        private static void ReplaceLines(SqlConnection aConnection, SqlTransaction aTransaction, int aId, List<InvoiceV2Line> aLines)
        {
            // Every existing line of the draft goes first; the loop writes the new list from
            // sequence 1.
            using (var lCommand = new SqlCommand("DELETE FROM Pos.STINVOICELINE WHERE invoice_id = @id", aConnection, aTransaction))
            {
                lCommand.Parameters.AddWithValue("@id", aId);
                lCommand.ExecuteNonQuery();
            }

            // Counts only the lines actually written, so sequence numbers stay 1, 2, 3 even when
            // empty lines are skipped.
            var lSeq = 0;
            foreach (var lLine in aLines ?? new List<InvoiceV2Line>())
            {
                // A line is dropped only when it has no quantity or no price, and also no name and
                // no extra description. A line with only a name is kept as a text line.
                var lEmpty = (lLine.Quantity == null || lLine.PriceIncl == null) && string.IsNullOrWhiteSpace(lLine.Name) && string.IsNullOrWhiteSpace(lLine.ExtraDescription);
                if (lEmpty) continue;

                //a textual note has no amounts: none of that on the line
                var lText = lLine.Quantity == null || lLine.PriceIncl == null;
                // A text line stores no VAT; a priced line with no VAT rate gets 0.
                var lVat = lText ? (decimal?)null : lLine.Vat ?? 0;
                // The unit price is stored excluding VAT. Example: 121 at 21% gives 121 × 100 /
                // 121 = 100.
                var lUnit = lText ? null : (decimal?)ExclFromIncl(lLine.PriceIncl.Value, lVat.Value);
                // The discount is clamped to 0..100: 150 becomes 100 and -5 becomes 0.
                var lDiscount = lText ? null : (int?)Math.Max(0, Math.Min(100, lLine.Discount ?? 0));
                // Line total excluding VAT on 10 decimals. Example: unit 100, quantity 3, discount
                // 10 gives 100 × 3 × 0.9 = 270.
                var lTotal = lText ? null : (decimal?)Math.Round(lUnit.Value * lLine.Quantity.Value * (1 - (decimal)lDiscount.Value / 100), 10);

                // advance_invoice_id marks a line that settles an advance; UndoAdvances removes
                // lines by that column.
                using (var lCommand = new SqlCommand(@"INSERT INTO Pos.STINVOICELINE (invoice_id, line_seq_no, description, quantity, unit_price, reduction_perc,
                    vat, line_total, SHORTCODE, gl_account, extra_description, advance_invoice_id)
                VALUES (@id, @seq, @name, @qty, @unit, @disc, @vat, @total, @code, @gl, @extra, @advance)", aConnection, aTransaction))
                {
                    lCommand.Parameters.AddWithValue("@id", aId);
                    // Pre-increment, so the first line gets 1.
                    lCommand.Parameters.AddWithValue("@seq", ++lSeq);
                    lCommand.Parameters.AddWithValue("@name", (lLine.Name ?? string.Empty).Trim());
                    //nullable decimal columns: NULL, not a default 0
                    lCommand.Parameters.Add(Dec("@qty", lLine.Quantity, 10, 2, lText));
                    // Precision and scale are set explicitly, (18,10) for prices and (10,2) for
                    // quantity, so the values are sent with that many decimals.
                    lCommand.Parameters.Add(Dec("@unit", lUnit, 18, 10, lText));
                    lCommand.Parameters.AddWithValue("@disc", lDiscount ?? (object)DBNull.Value);
                    lCommand.Parameters.Add(Dec("@vat", lVat, 5, 2, lText));
                    lCommand.Parameters.Add(Dec("@total", lTotal, 18, 10, lText));
                    lCommand.Parameters.AddWithValue("@code", (lLine.ShortCode ?? string.Empty).Truncate(20));
                    lCommand.Parameters.AddWithValue("@gl", (lLine.GlAccount ?? string.Empty).Truncate(20));
                    //an empty extension goes as NULL
                    lCommand.Parameters.AddWithValue("@extra", string.IsNullOrWhiteSpace(lLine.ExtraDescription) ? DBNull.Value : (object)lLine.ExtraDescription.Trim());
                    lCommand.Parameters.AddWithValue("@advance", lLine.AdvanceInvoiceId ?? (object)DBNull.Value);
                    lCommand.ExecuteNonQuery();
                }
            }
        }

        /// <summary>
        /// Builds a typed decimal parameter; a text line (aNull) or a missing value both go as
        /// NULL.
        /// </summary>
        private static SqlParameter Dec(string aName, decimal? aValue, byte aPrecision, byte aScale, bool aNull)
        {
            // SqlDbType.Decimal with the given precision and scale; the boxed value is only set
            // when there is a number.
            return new SqlParameter(aName, SqlDbType.Decimal) { Precision = aPrecision, Scale = aScale, Value = aNull || aValue == null ? (object)DBNull.Value : aValue.Value };
        }

        /// <summary>
        /// The unit price excluding vat from the price including vat, kept on 10 decimals.
        /// </summary>
        public static decimal ExclFromIncl(decimal aIncl, decimal aVat)
        {
            // Example at 21%: an incl price of 10 gives 10 × 100 / 121 = 8.2644628099 after
            // rounding to 10 decimals.
            return Math.Round(aIncl * 100 / (100 + aVat), 10, MidpointRounding.AwayFromZero);
        }

        /// <summary>
        /// The incl price from an excl price, rounded to 2 decimals, half away from zero. It is the
        /// reverse of ExclFromIncl: 8.2644628099 at 21% gives 9.99999999998, which rounds to 10.00.
        /// </summary>
        public static decimal InclFromExcl(decimal aExcl, decimal aVat)
        {
            // Because of the 2-decimal rounding, a price saved through ExclFromIncl comes back as
            // the same cent amount when ReadLine reads it.
            return Math.Round(aExcl * (100 + aVat) / 100, 2, MidpointRounding.AwayFromZero);
        }

        /// <summary>Total, vat share and remainder, in one statement.</summary>
        private void Recalculate(SqlConnection aConnection, SqlTransaction aTransaction, int aId)
        {
            // Text lines are left out through line_total IS NOT NULL. Gross adds VAT to each line
            // total, and both sums round to the user's number of decimals. Example: one line of
            // 270 at 21% gives amount 326.7 and VAT 56.7; with 100 already paid the remainder is
            // 226.7. With no lines both sums are 0.
            using (var lCommand = new SqlCommand(@"
            UPDATE i SET amount = t.gross, vat = t.vatsum, remainder = t.gross - ISNULL(p.paid, 0)
            FROM Pos.STINVOICE i
            CROSS APPLY (SELECT ROUND(ISNULL(SUM(l.line_total * (1 + ISNULL(l.vat, 0) / 100.0)), 0), @dec) AS gross,
                                ROUND(ISNULL(SUM(l.line_total * ISNULL(l.vat, 0) / 100.0), 0), @dec) AS vatsum
                         FROM Pos.STINVOICELINE l WHERE l.invoice_id = i.invoice_id AND l.line_total IS NOT NULL) t
            OUTER APPLY (SELECT SUM(amount) AS paid FROM Pos.STINVOICEPAYMENT WHERE invoice_id = i.invoice_id) p
            WHERE i.invoice_id = @id", aConnection, aTransaction))
            {
                lCommand.Parameters.AddWithValue("@id", aId);
                // The rounding precision used for amount and VAT comes from the user settings.
                lCommand.Parameters.AddWithValue("@dec", ConnectedUser.NumberOfDecimals);
                lCommand.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Standalone version for callers outside a transaction: its own connection and no
        /// transaction, so the update is committed at once.
        /// </summary>
        private void Recalculate(int aId)
        {
            using (var lConnection = new SqlConnection(ConnectedUser.ConnectionString))
            {
                lConnection.Open();
                Recalculate(lConnection, null, aId);
            }
        }

        /// <summary>Draft or sent invoice read into a draft model: header and lines. Null when the id isn't there.</summary>
        public InvoiceDraftModel Load(int aId)
        {
            // One round trip, two result sets: Tables[0] is the header, Tables[1] the lines in
            // sequence order.
            using (var lData = mStore.Fill(@"
            SELECT * FROM Pos.STINVOICE WHERE invoice_id = @id;
            SELECT * FROM Pos.STINVOICELINE WHERE invoice_id = @id ORDER BY line_seq_no;", ("@id", aId)))
            {
                // Any id works here, positive or negative, so sent invoices load too; Duplicate
                // and CreateCreditNote rely on that.
                if (lData.Tables[0].Rows.Count == 0) return null;

                var lRow = lData.Tables[0].Rows[0];
                var lModel = new InvoiceDraftModel
                {
                    Id = aId,
                    DocType = Convert.ToInt32(lRow["invoice_type"]),
                    RelationId = Convert.ToInt32(lRow["relation_id"]),
                    OwnerId = Convert.ToInt32(lRow["owner_id"]),
                    MemberId = InvoiceV2Store.Int(lRow, "member_id"),
                    Customer = InvoiceV2Store.Text(lRow, "customer"),
                    ContactName = InvoiceV2Store.Text(lRow, "customer_name"),
                    Street = InvoiceV2Store.Text(lRow, "street"),
                    Zip = InvoiceV2Store.Text(lRow, "zip"),
                    City = InvoiceV2Store.Text(lRow, "city"),
                    CountryCode = InvoiceV2Store.Text(lRow, "country_code"),
                    VatNumber = InvoiceV2Store.Text(lRow, "vat_nbr"),
                    Email = InvoiceV2Store.Text(lRow, "customer_email"),
                    Date = Convert.ToDateTime(lRow["valid_from"]),
                    DueDate = Convert.ToDateTime(lRow["valid_to"]),
                    RefYours = InvoiceV2Store.Text(lRow, "ref_yours"),
                    RefOurs = InvoiceV2Store.Text(lRow, "ref_ours"),
                    Note = InvoiceV2Store.Text(lRow, "note"),
                    CreatedBy = InvoiceV2Store.Text(lRow, "created_by"),
                    WorkStatusId = InvoiceV2Store.Int(lRow, "work_status_id"),
                    CreditForInvoiceId = InvoiceV2Store.Int(lRow, "credit_for_invoice_id"),
                };
                // Each row goes through ReadLine, so prices come back including VAT.
                foreach (DataRow lLine in lData.Tables[1].Rows)
                {
                    lModel.Lines.Add(ReadLine(lLine));
                }

                return lModel;
            }
        }

        /// <summary>
        /// Turns a stored line into an editable line: a missing unit price or quantity makes a text
        /// line with no amounts, and a priced line gets its incl price back from the stored excl
        /// price and VAT.
        /// </summary>
        internal static InvoiceV2Line ReadLine(DataRow aRow)
        {
            // Same rule as ReplaceLines, so text lines come back as text lines.
            var lIsText = aRow["unit_price"] is DBNull || aRow["quantity"] is DBNull;
            var lVat = InvoiceV2Store.Dec(aRow, "vat");
            return new InvoiceV2Line
            {
                Name = InvoiceV2Store.Text(aRow, "description"),
                ExtraDescription = aRow.Table.Columns.Contains("extra_description") ? InvoiceV2Store.Text(aRow, "extra_description") : string.Empty,
                Quantity = lIsText ? (decimal?)null : InvoiceV2Store.Dec(aRow, "quantity"),
                PriceIncl = lIsText ? (decimal?)null : InclFromExcl(InvoiceV2Store.Dec(aRow, "unit_price"), lVat),
                Vat = lIsText ? (decimal?)null : lVat,
                Discount = InvoiceV2Store.Int(aRow, "reduction_perc"),
                ShortCode = InvoiceV2Store.Text(aRow, "SHORTCODE"),
                GlAccount = InvoiceV2Store.Text(aRow, "gl_account"),
                AdvanceInvoiceId = aRow.Table.Columns.Contains("advance_invoice_id") ? InvoiceV2Store.Int(aRow, "advance_invoice_id") : null,
            };
        }

        /// <summary>
        /// Deletes a draft and releases what it was made from.
        /// Only drafts: a sent invoice is corrected with a credit note, never deleted.
        /// </summary>
        public void DeleteDraft(int aId, Employee aEmployee)
        {
            // Checked first, so a sent invoice is never passed to the delete.
            if (!InvoiceV2.IsDraftId(aId))
            {
                throw new BLException(ReturnCodes.Error, "Only drafts can be deleted");
            }

            // Deletes the draft first and then releases its sources.
            new Invoice(ConnectedUser, aId).Delete(aEmployee?.FullName ?? string.Empty);
            // Release runs only when the delete did not throw.
            new InvoiceV2Sources(ConnectedUser).Release(aId);
        }

    /// <summary>Takes a customer over as the other party's details on a draft.</summary>
    public static void ApplyCustomer(InvoiceDraftModel aModel, Member aMember)
    {
        // A non-empty company name makes the customer a company; the member's own name stays the
        // contact.
        var lCompany = aMember.CompanyName.Length > 0;
        aModel.MemberId = aMember.MemberId;
        aModel.Customer = lCompany ? aMember.CompanyName : aMember.FullName;
        aModel.ContactName = aMember.FullName;
        aModel.VatNumber = aMember.CompanyVAT;
        // The billing address is used only when it is valid; otherwise the member's main email is
        // taken unchecked.
        aModel.Email = ClubUtilities.IsValidEmail(aMember.BillingEmail) ? aMember.BillingEmail : aMember.EmailAddress;
        // Each address field falls back separately: a company with a street but no company zip
        // gets the company street and the private zip.
        aModel.Street = lCompany && aMember.CompanyAddress.Length > 0 ? aMember.CompanyAddress : aMember.AddressLine;
        aModel.Zip = lCompany && aMember.CompanyZip.Length > 0 ? aMember.CompanyZip : aMember.Zip;
        aModel.City = lCompany && aMember.CompanyCity.Length > 0 ? aMember.CompanyCity : aMember.City;
        aModel.CountryCode = aMember.CountryCode;
    }

        /// <summary>Saves a copy of the document as a new draft, optionally as another document type.</summary>
        public InvoiceDraftSaved Duplicate(int aId, Employee aEmployee, InvoiceType? aAsType = null)
        {
            // Load reads any id, so sent invoices can be copied as well as drafts.
            var lDraft = Load(aId) ?? throw new BLException(ReturnCodes.InvoiceNotFound);
            var lOriginalType = lDraft.DocType;
            // Id 0 makes Save create a new draft.
            lDraft.Id = 0;
            // A different type clears the dossier, so Save picks the default dossier for the new
            // type.
            if (aAsType.HasValue && (int)aAsType.Value != lDraft.DocType)
            {
                lDraft.DocType = (int)aAsType.Value;
                lDraft.RelationId = 0;
            }

            // The payment term is kept in days; a due date before the date gives 0. Example: a
            // 30-day term on the original gives a due date 30 days after today.
            var lTerm = Math.Max(0, (lDraft.DueDate - lDraft.Date).Days);
            lDraft.Date = Now.Date;
            lDraft.DueDate = Now.Date.AddDays(lTerm);
            // The copy starts without work status or credited invoice, so Save's new-from-invoice
            // sign flip does not run.
            lDraft.WorkStatusId = null;
            lDraft.CreditForInvoiceId = null;
            //settled advances are not copied
            lDraft.Lines = lDraft.Lines.Where(l => l.AdvanceInvoiceId == null).ToList();
            // A credit note copied as another type gets positive prices. Copied as a credit note,
            // Save forces every line negative anyway.
            if (lDraft.DocType != (int)InvoiceType.CreditNote && lOriginalType == (int)InvoiceType.CreditNote)
            {
                foreach (var lLine in lDraft.Lines.Where(l => l.PriceIncl.HasValue)) lLine.PriceIncl = Math.Abs(lLine.PriceIncl.Value);
            }
            // Goes through the full Save path, including a new id, log row and totals.
            return Save(lDraft, aEmployee);
        }

        /// <summary>
        /// The credit note of a sent invoice: same lines, opposite sign, dated today and due right away.
        /// </summary>
        public InvoiceDraftSaved CreateCreditNote(int aInvoiceId, Employee aEmployee)
        {
            // A draft has no number to credit; it is edited instead.
            if (InvoiceV2.IsDraftId(aInvoiceId))
            {
                throw new BLException(ReturnCodes.Error, "A draft is corrected by editing it");
            }

            // The credited document is read into a model that becomes the credit note.
            var lSource = Load(aInvoiceId) ?? throw new BLException(ReturnCodes.InvoiceNotFound);
            //only an invoice is credited: not a quote, not a credit note
            if (!InvoiceV2.IsReceivable(lSource.DocType))
            {
                throw new BLException(ReturnCodes.Error, Tx("msgInvoiceV2CreditOnlyInvoice", "Enkel een factuur kan gecrediteerd worden."));
            }

            // Id 0 together with CreditForInvoiceId below makes Save negate every line.
            lSource.Id = 0;
            lSource.DocType = (int)InvoiceType.CreditNote;
            // Kept in the credited invoice's dossier when that dossier can number credit notes.
            lSource.RelationId = CreditNoteRelationId(lSource.RelationId, lSource.OwnerId, aEmployee);
            lSource.Date = Now.Date;
            lSource.DueDate = Now.Date;
            lSource.WorkStatusId = null;
            // Later read by Finalize to settle the credited invoice's remainder.
            lSource.CreditForInvoiceId = aInvoiceId;
            lSource.Note = string.Empty;
            // Our reference names the credited invoice by number, cut to 50 characters.
            lSource.RefOurs = (Translate("lblcreditnote") + " " + Translate("lblinvoice").ToLowerInvariant() + " " + aInvoiceId).Truncate(50);
            return Save(lSource, aEmployee);
        }

        /// <summary>
        /// Books a draft: a number from the dossier, the chosen channel, the possible send, and the draft becomes an invoice.
        /// The send runs on the booked invoice. A failed send gives a warning in the result; a failed Peppol send sets the channel back to none.
        /// </summary>
        public async Task<InvoiceSendResult> Finalize(int aDraftId, string aChannel, Employee aEmployee, string aCc = "", int aPosPointId = 0)
        {
            // Booking works only on a draft id.
            if (!InvoiceV2.IsDraftId(aDraftId))
            {
                throw new BLException(ReturnCodes.Error, "Already sent");
            }

            // An unknown channel or "codabox" is booked as "none", so nothing is sent.
            if (!InvoiceChannel.IsValid(aChannel) || aChannel == "codabox") aChannel = "none";

            // The draft is re-read from the database, so validation checks what is stored, not
            // what a caller holds.
            var lDraft = Load(aDraftId) ?? throw new BLException(ReturnCodes.InvoiceNotFound);
            // A failed check returns a result without throwing; the draft keeps its negative id.
            var lProblem = Validate(lDraft, aChannel);
            if (lProblem.Length > 0)
            {
                return new InvoiceSendResult { Success = false, Message = lProblem, Id = aDraftId };
            }

            // The Peppol check runs on the draft before numbering, so a refused document does not
            // use up a number.
            if (aChannel == "peppol")
            {
                // IsPeppolValid is read from an Invoice built for the draft id.
                var lPeppol = new Invoice(ConnectedUser, aDraftId).IsPeppolValid;
                if (lPeppol.ReturnCode != ReturnCodes.OK)
                {
                    return new InvoiceSendResult { Success = false, Message = lPeppol.Message, Id = aDraftId };
                }
            }

            //the number and the move in one transaction
            var lNewId = AssignNumber(aDraftId, lDraft, aChannel, aEmployee);

            // After booking the new id is the invoice number.
            var lResult = new InvoiceSendResult { Success = true, Id = lNewId, Number = lNewId.ToString() };

            //a credit note settles the credited invoice's remainder: the payment is registered on both
            if (lDraft.CreditForInvoiceId != null)
            {
                // Runs after the commit of AssignNumber; its own errors are logged inside and do
                // not stop the booking.
                SettleCreditNote(lNewId, lDraft.CreditForInvoiceId.Value, aEmployee);
            }

            //links the booked document to its origin
            try
            {
                // A failed link is logged and the booking stands.
                new InvoiceV2Sources(ConnectedUser).Link(lNewId, aEmployee, aPosPointId);
            }
            catch (Exception ex)
            {
                // Logged with a label that names this step.
                ConnectedUser.InsertLoggingError(ex, "InvoiceDrafts.Finalize link");
            }

            // The send runs after booking, so any exception in it becomes a warning rather than a
            // failure.
            try
            {
                if (aChannel == "peppol")
                {
                    // LoadComplete reads the booked invoice under its new number before sending.
                    var lSent = await Invoice.LoadComplete(ConnectedUser, lNewId, false).Send2Peppol();
                    if (lSent.ReturnCode != ReturnCodes.OK)
                    {
                        lResult.Warning = lSent.Message;
                        // A refused Peppol send records channel "none" on the booked invoice; the
                        // warning carries the message.
                        mStore.Execute("UPDATE Pos.STINVOICE SET channel = 'none' WHERE invoice_id = @id", ("@id", lNewId));
                    }
                }
                else if (aChannel == "email")
                {
                    // Mails through the outbox; exceptions from it end up in the catch below.
                    SendByEmail(lNewId, aEmployee, aCc);
                }
            }
            catch (Exception ex)
            {
                // Success stays true: the invoice is booked and only the send failed.
                ConnectedUser.InsertLoggingError(ex, "InvoiceDrafts.Finalize send");
                lResult.Warning = ex.Message;
            }

            return lResult;
        }

        /// <summary>An overview message when the draft can't be sent, empty when it can.</summary>
        public string Validate(InvoiceDraftModel aDraft, string aChannel)
        {
            // The first failing check decides the message; a missing customer and having no priced
            // line share the same text.
            if (string.IsNullOrWhiteSpace(aDraft.Customer)) return Translate("msgInvalidInvoice");
            // At least one line with both quantity and price is required; text lines alone do not
            // make a valid invoice.
            if (!aDraft.Lines.Any(l => l.Quantity != null && l.PriceIncl != null)) return Translate("msgInvalidInvoice");
            // The email check applies only to the email channel.
            if (aChannel == "email" && !ClubUtilities.IsValidEmail(aDraft.Email)) return Translate("msgInvalidEmail");
            return string.Empty;
        }

        /// <summary>
        /// The next number from the dossier and the whole conversion in one go: the draft's id becomes the new one
        /// (every table that refers to it follows). A collision tries the next number, up to five rounds.
        /// </summary>
        private int AssignNumber(int aDraftId, InvoiceDraftModel aDraft, string aChannel, Employee aEmployee)
        {
            // Numbers come from the dossier of the draft.
            var lFactory = new InvoiceFactory(ConnectedUser, aDraft.RelationId);
            // Five rounds in all; a number that is 0 or less, or already taken, uses up a round
            // without trying a transaction.
            for (var lAttempt = 0; lAttempt < 5; lAttempt++)
            {
                var lId = lFactory.GetNextId();
                // ExistsId is checked before the transaction; a number taken after that check
                // shows up as a duplicate key error below.
                if (lId <= 0 || lFactory.ExistsId(lId)) continue;

                using (var lConnection = new SqlConnection(ConnectedUser.ConnectionString))
                {
                    lConnection.Open();
                    using (var lTransaction = lConnection.BeginTransaction())
                    {
                        try
                        {
                            //the table's columns, generated rather than handwritten: the draft's header moves to the new number
                            var lColumns = new List<string>();
                            var lReferences = new List<string>();
                            // The column list is read from the catalog at run time: every stored,
                            // non-identity column of the header except invoice_id, and every other
                            // table with a stored invoice_id column, quoted as
                            // schema.table|column.
                            using (var lList = new SqlCommand(@"
                    SELECT c.name FROM sys.columns c WHERE c.object_id = OBJECT_ID('Pos.STINVOICE') AND c.is_computed = 0 AND c.is_identity = 0 AND c.name <> 'invoice_id';
                    SELECT QUOTENAME(s.name) + '.' + QUOTENAME(t.name) + '|' + QUOTENAME(c.name) FROM sys.columns c
                    JOIN sys.tables t ON t.object_id = c.object_id JOIN sys.schemas s ON s.schema_id = t.schema_id
                    WHERE c.name = 'invoice_id' AND t.object_id <> OBJECT_ID('Pos.STINVOICE') AND c.is_computed = 0;", lConnection, lTransaction))
                            using (var lReader = lList.ExecuteReader())
                            {
                                while (lReader.Read()) lColumns.Add("[" + lReader.GetString(0) + "]");
                                // The second result set holds the tables that refer to the invoice
                                // id.
                                lReader.NextResult();
                                while (lReader.Read()) lReferences.Add(lReader.GetString(0));
                            }
                            // The names were wrapped in brackets above, so the same list serves
                            // both the INSERT and the SELECT.
                            var lColumnList = string.Join(", ", lColumns);
                            var lSql = new StringBuilder();
                            // Copies the draft header under the new number. The copy exists before
                            // the old row is deleted, so both are there while the referring rows
                            // are moved.
                            lSql.AppendLine("INSERT INTO Pos.STINVOICE (invoice_id, " + lColumnList + ") SELECT @new, " + lColumnList + " FROM Pos.STINVOICE WHERE invoice_id = @old;");
                            // One UPDATE per referring table moves its rows from the draft id to
                            // the new number.
                            foreach (var lReference in lReferences)
                            {
                                var lParts = lReference.Split('|');
                                lSql.AppendLine("UPDATE " + lParts[0] + " SET " + lParts[1] + " = @new WHERE " + lParts[1] + " = @old;");
                            }
                            // The draft row goes only after all references point to the copy.
                            lSql.AppendLine("DELETE FROM Pos.STINVOICE WHERE invoice_id = @old;");
                            // Sets the structured message of the new number, the send time and the
                            // channel. A work status of phase 0 is cleared, because SetWorkStatus
                            // only lets phase 0 on drafts.
                            lSql.AppendLine(@"UPDATE i SET structured_msg = @msg, sent_on = @now, channel = @channel,
                        work_status_id = CASE WHEN w.phase = 0 THEN NULL ELSE i.work_status_id END
                    FROM Pos.STINVOICE i LEFT JOIN Pos.STINVOICEWORKSTATUS w ON w.work_status_id = i.work_status_id
                    WHERE i.invoice_id = @new;");
                            using (var lCommand = new SqlCommand(lSql.ToString(), lConnection, lTransaction))
                            {
                                lCommand.Parameters.AddWithValue("@new", lId);
                                lCommand.Parameters.AddWithValue("@old", aDraftId);
                                // The structured message is computed from the new invoice number.
                                lCommand.Parameters.AddWithValue("@msg", ClubUtilities.CalculatedStructuredMsg(lId));
                                lCommand.Parameters.AddWithValue("@now", Now);
                                lCommand.Parameters.AddWithValue("@channel", aChannel);
                                lCommand.ExecuteNonQuery();
                            }

                            // Reads draft_ref from the new row, which the copy carried over; a
                            // missing value gives draft number 0.
                            var lNumber = InvoiceV2.DraftNumber(DraftRefOf(aDraftId, lConnection, lTransaction, lId));
                            // The log row keeps the old draft number as old value and the channel
                            // with the new number as new value.
                            Log(lConnection, lTransaction, lId, aEmployee?.FullName ?? string.Empty,
                                Translate("lblStatus"), lNumber, ChannelLabel(aChannel) + " " + lId, aDraft.MemberId ?? 0);
                            lTransaction.Commit();
                            return lId;
                        }
                        catch (SqlException ex) when (ex.Number == 2601 || ex.Number == 2627)
                        {
                            // Only a duplicate key error (2601 or 2627) is retried, after the
                            // rollback.
                            lTransaction.Rollback();
                            //number taken in the meantime: next round reads a fresh one
                        }
                        catch
                        {
                            // Any other error undoes the whole move and goes up, so the draft
                            // stays as it was.
                            lTransaction.Rollback();
                            throw;
                        }
                    }
                }
            }

            // Reached after five rounds without a successful move.
            throw new BLException(ReturnCodes.Error, "No free invoice number");
        }

        /// <summary>
        /// Reads the per-owner draft reference from the row with aNewId, inside the caller's
        /// transaction.
        /// </summary>
        private static int DraftRefOf(int aDraftId, SqlConnection aConnection, SqlTransaction aTransaction, int aNewId)
        {
            // ISNULL turns a stored NULL into 0.
            using (var lCommand = new SqlCommand("SELECT ISNULL(draft_ref, 0) FROM Pos.STINVOICE WHERE invoice_id = @id", aConnection, aTransaction))
            {
                lCommand.Parameters.AddWithValue("@id", aNewId);
                // A missing row gives null, which also becomes 0.
                return Convert.ToInt32(lCommand.ExecuteScalar() ?? 0);
            }
        }

        /// <summary>
        /// Label for the booking log row.
        /// </summary>
        private string ChannelLabel(string aChannel)
        {
            switch (aChannel)
            {
                case "peppol":
                    return "Peppol";
                case "email":
                    return Translate("lblemail");
                case "codabox":
                    return "CodaBox";
                default:
                    // The booked label falls back to a fixed text when the translation is empty or
                    // comes back as its key.
                    var lBooked = Translate("lblBooked");
                    return string.IsNullOrEmpty(lBooked) || lBooked == "lblBooked" ? "Geboekt" : lBooked;
            }
        }

        /// <summary>
        /// The credit note pays back its invoice: the smallest of the credited remainder and the note's amount is registered as a payment on both.
        /// </summary>
        private void SettleCreditNote(int aCreditNoteId, int aInvoiceId, Employee aEmployee)
        {
            // Any error is logged and swallowed, so Finalize goes on with linking and sending.
            try
            {
                var lInvoice = new Invoice(ConnectedUser, aInvoiceId);
                var lCreditNote = new Invoice(ConnectedUser, aCreditNoteId);
                // Capped by the invoice's remainder, never below 0, and by the note's size.
                // Example: remainder 300 and a note of -121 give 121; remainder 50 gives 50; a
                // fully paid invoice gives 0 and nothing is recorded.
                var lAmount = Math.Min(Math.Max(lInvoice.Remainder, 0), Math.Abs(lCreditNote.Amount));
                if (lAmount <= 0) return;
                var lBy = aEmployee?.FullName ?? string.Empty;
                // The invoice gets a positive payment, which lowers its remainder.
                RegisterPayment(aInvoiceId, lAmount, 0, Now, Translate("lblcreditnote") + " " + aCreditNoteId, lBy);
                // The note gets the same amount negative. Its remainder of -121 minus -121 becomes
                // 0.
                RegisterPayment(aCreditNoteId, -lAmount, 0, Now, Translate("lblinvoice") + " " + aInvoiceId, lBy);
            }
            catch (Exception ex)
            {
                ConnectedUser.InsertLoggingError(ex, "InvoiceDrafts.SettleCreditNote");
            }
        }

        /// <summary>Mails a booked invoice with its pdf through the outbox.</summary>
        private void SendByEmail(int aInvoiceId, Employee aEmployee, string aCc)
        {
            // Builds an Invoice for the booked id to read type, owner, amounts and email.
            var lInvoice = new Invoice(ConnectedUser, aInvoiceId);
            var lClub = ConnectedUser.Clubs.FindByClubId(lInvoice.OwnerId);
            var lKind = lInvoice.TypeName;
            var lSubject = lKind + " " + aInvoiceId + " - " + (lClub?.Description ?? string.Empty);
            // Default body: the intro, the remainder in the user's currency, the due date as
            // dd/MM/yyyy and the structured message between +++ marks. The literal [INVOICEPDF]
            // marker follows the text.
            var lBody = "<p>" + Tx("msgInvoiceV2MailIntro", "In bijlage vind je {0} {1}.", lKind.ToLowerInvariant(), aInvoiceId) + "</p>"
                + "<p>" + Tx("lblamount", "Bedrag") + ": " + ConnectedUser.RoundMoneyCurrency(lInvoice.Remainder) + "<br>"
                + Tx("lblValidUntilDate", "Vervaldatum") + ": " + lInvoice.ValidTo.ToString("dd/MM/yyyy") + "<br>"
                + Tx("lblStructuredMessage", "Gestructureerde mededeling") + ": +++" + FormatStructured(lInvoice.StructuredMsg) + "+++</p>[INVOICEPDF]";

            //a mail template, when there is one, replaces subject and body
            var lTemplate = ConnectedUser.InvoiceFactory.InvoiceMailFromTemplate(lInvoice);
            // A template replaces subject and body together, not one of them alone.
            if (lTemplate.HasValue)
            {
                (lSubject, lBody) = lTemplate.Value;
            }

            var lAttachments = new List<EmailAttachment>();
            // The attachment list starts empty and is passed by ref; the member id goes as 0 when
            // not positive, and the club's email goes as an empty string when the club is missing.
            ConnectedUser.OutboxFactory.Add(lSubject, lBody, lInvoice.Email, ref lAttachments, "InvoicingV2", true,
                lInvoice.MemberId > 0 ? lInvoice.MemberId : 0, lInvoice.OwnerId, aInvoiceId, lClub?.Email ?? string.Empty,
                aEmployee?.EmployeeId, null, null, null, aCc ?? string.Empty);
        }

        /// <summary>Resends a booked invoice by email and logs it.</summary>
        public void ResendByEmail(int aInvoiceId, Employee aEmployee, string aCc = "")
        {
            // Drafts have no number yet and are sent through Finalize.
            if (InvoiceV2.IsDraftId(aInvoiceId))
            {
                throw new BLException(ReturnCodes.Error, "A draft is sent with Finalize");
            }

            // The mail is queued before the log row; when queuing throws, nothing is logged.
            SendByEmail(aInvoiceId, aEmployee, aCc);
            // The log row is written without a transaction, so it is committed on its own.
            using (var lConnection = new SqlConnection(ConnectedUser.ConnectionString))
            {
                lConnection.Open();
                var lInvoice = new Invoice(ConnectedUser, aInvoiceId);
                // A member id below 0 is logged as 0.
                Log(lConnection, null, aInvoiceId, aEmployee?.FullName ?? string.Empty, Translate("lblemail"), string.Empty,
                    lInvoice.Email, Math.Max(lInvoice.MemberId, 0));
            }
        }

        /// <summary>12-digit structured message for display: 123/4567/89012.</summary>
        public static string FormatStructured(string aMsg)
        {
            // Every non-digit is dropped first, so "+++123/4567/89012+++" and "123456789012"
            // format the same.
            var lDigits = new string((aMsg ?? string.Empty).Where(char.IsDigit).ToArray());
            // Anything that is not exactly 12 digits comes back unchanged, and null comes back as
            // an empty string.
            return lDigits.Length == 12 ? lDigits.Substring(0, 3) + "/" + lDigits.Substring(3, 4) + "/" + lDigits.Substring(7, 5) : aMsg ?? string.Empty;
        }

        /// <summary>Translation with a fallback text when the key isn't in the language table yet.</summary>
        private string Tx(string aKey, string aFallback, params object[] aArgs)
        {
            // The translation lookup is treated as missing when it is empty or returns its own
            // key.
            var lValue = Translate(aKey);
            // Example: Tx("lblamount", "Bedrag") gives "Bedrag" when the language table has no
            // entry.
            if (string.IsNullOrEmpty(lValue) || lValue == aKey) lValue = aFallback;
            // string.Format runs only when arguments are given, so a fallback text with braces but
            // no arguments is returned as it is.
            return aArgs.Length == 0 ? lValue : string.Format(lValue, aArgs);
        }

        /// <summary>
        /// Records a payment on an invoice and lowers the remainder.
        /// </summary>
        public void RegisterPayment(int aInvoiceId, decimal aAmount, int aPayId, DateTime aPaidOn, string aNote, string aBy)
        {
            // A zero amount writes nothing.
            if (aAmount == 0) return;
            var lInvoice = new Invoice(ConnectedUser, aInvoiceId);
            lInvoice.InsertPayment(aBy, aAmount, aNote ?? string.Empty, aPayId, aPaidOn);
            // A negative amount raises the remainder; SettleCreditNote uses that to bring a credit
            // note's remainder to 0.
            lInvoice.Remainder -= aAmount;
            lInvoice.Update(aBy);
        }

        /// <summary>
        /// Settles the chosen open advances of the customer on the draft, up to what the draft still asks.
        /// Advances from invoice lines become negative lines at their vat rate; advance payments are copied to the draft as transferred payments.
        /// Returns what stays open of the chosen advances.
        /// </summary>
        public decimal ApplyAdvances(int aDraftId, List<string> aKeys, Employee aEmployee)
        {
            // A null key list means nothing was chosen.
            var lChosen = (aKeys ?? new List<string>());
            var lModel = Load(aDraftId) ?? throw new BLException(ReturnCodes.InvoiceNotFound);
            // The draft check runs after Load, so a missing id reports not found before a
            // non-draft id is refused.
            if (!InvoiceV2.IsDraftId(aDraftId) || lModel.MemberId == null)
            {
                throw new BLException(ReturnCodes.Error, "Advances are settled on a draft of a customer");
            }

            // A set of keys in the format of AdvanceKey.
            var lKeys = new HashSet<string>(lChosen);
            // Only advances not already applied to this draft and whose key was chosen.
            var lAdvances = mStore.GetOpenAdvances(lModel.MemberId.Value, aDraftId)
                .Where(a => !a.AppliedHere && lKeys.Contains(AdvanceKey(a))).ToList();
            // The draft's stored remainder before any settling.
            var lPayable = DraftPayable(aDraftId);
            decimal lHeld = 0;
            var lBy = aEmployee?.FullName ?? string.Empty;

            //advances from invoice lines: a negative line at the advance's vat rate
            foreach (var lAdvance in lAdvances.Where(a => a.Kind == "line"))
            {
                // Each advance takes what is still payable, never less than 0; the rest counts as
                // held. Example: payable 500 with a line advance of 300 and a payment of 400: the
                // line settles 300, payable drops to 200, the payment settles 200 and 200 stays
                // held, which is returned.
                var lSettled = Math.Min(lAdvance.Amount, Math.Max(lPayable, 0));
                // An advance that cannot be settled at all adds its full amount to what is held.
                lHeld += lAdvance.Amount - lSettled;
                if (lSettled <= 0) continue;
                // A negative line at the advance's VAT rate; AdvanceInvoiceId marks it for Save's
                // sign rule, for Duplicate and for UndoAdvances.
                lModel.Lines.Add(new InvoiceV2Line
                {
                    Name = Tx("lblInvoiceV2AdvanceLine", "Verrekening voorschot uit factuur {0}", lAdvance.SourceNumber),
                    Quantity = 1,
                    PriceIncl = -lSettled,
                    Vat = lAdvance.Vat,
                    Discount = 0,
                    ShortCode = lAdvance.ShortCode,
                    AdvanceInvoiceId = lAdvance.SourceInvoiceId,
                });
                lPayable -= lSettled;
            }

            // Saved when any line advance was chosen, even if none was settled; Save rewrites
            // every line and updates the totals.
            if (lAdvances.Any(a => a.Kind == "line")) Save(lModel, aEmployee);

            //advance payments: a copy of the payment on the draft, linked to the original
            foreach (var lAdvance in lAdvances.Where(a => a.Kind == "payment"))
            {
                // Payments follow the lines and use the payable left after the lines.
                var lSettled = Math.Min(lAdvance.Amount, Math.Max(lPayable, 0));
                lHeld += lAdvance.Amount - lSettled;
                if (lSettled <= 0) continue;
                // Copies the original payment's date and pay type and keeps its id in
                // transfer_payment_id, which UndoAdvances deletes by.
                mStore.Execute(@"INSERT INTO Pos.STINVOICEPAYMENT (invoice_id, created_on, created_by, amount, note, pay_id, transfer_payment_id)
                SELECT @draft, p.created_on, @by, @amount, @note, p.pay_id, p.payment_id FROM Pos.STINVOICEPAYMENT p WHERE p.payment_id = @pid",
                    ("@draft", aDraftId), ("@by", lBy), ("@amount", lSettled), ("@pid", lAdvance.PaymentId.Value),
                    ("@note", Tx("lblInvoiceV2Transferred", "Overgeboekt van pro forma {0}", lAdvance.SourceNumber)));
                lPayable -= lSettled;
            }

            // Updates the remainder with the transferred payments, which the Save above did not
            // see.
            Recalculate(aDraftId);
            // The part of the chosen advances that could not be settled on this draft.
            return lHeld;
        }

        /// <summary>Removes the settled advance lines and transferred payments from the draft.</summary>
        public void UndoAdvances(int aDraftId)
        {
            // Only drafts can have their advances undone.
            if (!InvoiceV2.IsDraftId(aDraftId))
            {
                throw new BLException(ReturnCodes.Error, "Only on a draft");
            }

            // Removes only the advance lines and transferred payments; other lines and payments
            // stay.
            mStore.Execute("DELETE FROM Pos.STINVOICELINE WHERE invoice_id = @id AND advance_invoice_id IS NOT NULL;\n" +
                "                         DELETE FROM Pos.STINVOICEPAYMENT WHERE invoice_id = @id AND transfer_payment_id IS NOT NULL;", ("@id", aDraftId));
            // The totals are summed again without the removed rows.
            Recalculate(aDraftId);
        }

        /// <summary>Key of an advance: invoice lines by source id and vat rate, payments by payment id.</summary>
        public static string AdvanceKey(InvoiceAdvance aAdvance)
        {
            // Examples: payment 42 gives "p42"; an invoice line advance from invoice 1005 at
            // 21.00% gives "l1005_21", at 6.5% gives "l1005_6.5". The invariant culture keeps a
            // dot as separator.
            return aAdvance.Kind == "payment" ? "p" + aAdvance.PaymentId : "l" + aAdvance.SourceInvoiceId + "_" + aAdvance.Vat.ToString("0.##", CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// The remainder of the draft as stored; 0 when the row is missing.
        /// </summary>
        private decimal DraftPayable(int aDraftId)
        {
            // Reads the stored value, so it reflects the last Recalculate.
            using (var lData = mStore.Fill("SELECT remainder FROM Pos.STINVOICE WHERE invoice_id = @id", ("@id", aDraftId)))
            {
                return lData.Tables[0].Rows.Count == 0 ? 0 : Convert.ToDecimal(lData.Tables[0].Rows[0]["remainder"]);
            }
        }

        /// <summary>
        /// Puts drafts (negative ids) and sent invoices (positive ids) in a work status of their phase and owner, or in none.
        /// Returns the number of documents changed.
        /// </summary>
        public int SetWorkStatus(IEnumerable<int> aIds, int? aWorkStatusId)
        {
            // Duplicate ids are dropped; a null or empty list changes nothing and returns 0.
            var lIds = aIds?.Distinct().ToList() ?? new List<int>();
            if (lIds.Count == 0) return 0;
            // The ids are ints and are joined into the IN list. A null status clears every listed
            // document. Otherwise only documents of the status's owner and phase change: phase 0
            // for drafts, phase 1 for sent invoices, and the others are skipped.
            using (var lData = mStore.Fill(@"
            UPDATE i SET work_status_id = @ws FROM Pos.STINVOICE i
            WHERE i.invoice_id IN (" + string.Join(",", lIds) + @")
              AND (@ws IS NULL OR EXISTS (SELECT 1 FROM Pos.STINVOICEWORKSTATUS w WHERE w.work_status_id = @ws
                   AND w.owner_id = i.owner_id AND ((w.phase = 0 AND i.invoice_id < 0) OR (w.phase = 1 AND i.invoice_id > 0))));
            SELECT @@ROWCOUNT AS n;", ("@ws", (object)aWorkStatusId ?? DBNull.Value)))
            {
                // @@ROWCOUNT reads the rows changed by the UPDATE just before it.
                return Convert.ToInt32(lData.Tables[0].Rows[0]["n"]);
            }
        }

        /// <summary>
        /// Writes one history row; takes the caller's connection and transaction so it commits or
        /// rolls back with the change it records.
        /// </summary>
        private static void Log(SqlConnection aConnection, SqlTransaction aTransaction, int aId, string aBy,
            string aType, string aOld, string aNew, int aMemberId)
        {
            // The timestamp comes from dbo.datenow() in the database, not from the application.
            using (var lCommand = new SqlCommand(@"INSERT INTO Pos.STINVOICEHISTORY (INVOICE_id, emp_name, value_type, old_value, new_value, logged_on, member_id)
            VALUES (@id, @by, @type, @old, @new, dbo.datenow(), @member)", aConnection, aTransaction))
            {
                lCommand.Parameters.AddWithValue("@id", aId);
                // Name, old and new values are cut to 100 characters, the value type to 20.
                lCommand.Parameters.AddWithValue("@by", (aBy ?? string.Empty).Truncate(100));
                lCommand.Parameters.AddWithValue("@type", (aType ?? string.Empty).Truncate(20));
                lCommand.Parameters.AddWithValue("@old", (aOld ?? string.Empty).Truncate(100));
                lCommand.Parameters.AddWithValue("@new", (aNew ?? string.Empty).Truncate(100));
                lCommand.Parameters.AddWithValue("@member", aMemberId);
                lCommand.ExecuteNonQuery();
            }
        }
    }
}
