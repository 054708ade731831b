/*
 * Builds SEPA direct-debit collections for one club: it loads open subscription payment lines,
 * decides for each one whether it can be collected and from which account, writes a direct-debit
 * initiation XML document, and can mark the collected lines as paid. There are two flows. Preview
 * and then Execute work on every open line up to a period end. PreviewSelection, then
 * CreateSelectionBatch, WriteSelectionBatch and optionally SettleSelectionBatch work on chosen pay
 * sequences. Both previews reset a shared member cache (PreloadMembers, then GetMember) and
 * produce the lines and amendment mandates that the writing and settling steps use. The writing
 * and settling steps must therefore get a preview first.
 */
using Drabezo.TorveNo.DataLayer;
using Drabezo.TorveNo.DataLayer.DLMemberTableAdapters;
using Microsoft.Data.SqlClient;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml;

namespace Drabezo.TorveNo.BusinessLayer.General.MonthlyClosing
{
    /// <summary>
    /// The instance keeps the member rows and cache of the most recent preview; each Preview or
    /// PreviewSelection call replaces them, while lines already built keep their own
    /// CachedMemberSepa reference.
    /// </summary>
    public class SepaCollectionService : BusinessObject
    {
        /// <summary>
        /// PreviewSelection asks for this many pay sequences per query; for example, 1,234
        /// sequences become three queries at offsets 0, 500 and 1000, taking 500, 500 and 234.
        /// </summary>
        private const int SelectionPageSize = 500;

        /// <summary>
        /// This holds GetMember's answer per member id, including null for a member found nowhere,
        /// so a missing member is looked up only once per preview.
        /// </summary>
        private readonly Dictionary<Int32, CachedMemberSepa> mMemberCache = new Dictionary<Int32, CachedMemberSepa>();
        /// <summary>
        /// These are the member rows bulk-loaded by PreloadMembers. GetMember searches them by
        /// primary key before it falls back to a single-member query.
        /// </summary>
        private DLMember.STMEMBERDataTable mMembers = new DLMember.STMEMBERDataTable();

        /// <summary>
        /// Every lookup, connection, factory and translation in this class goes through the
        /// ConnectedUser set here.
        /// </summary>
        public SepaCollectionService(ConnectedUser aConnectedUser)
        {
            ConnectedUser = aConnectedUser;
        }

        /// <summary>
        /// Berekent wat geïnd zou worden zonder iets weg te schrijven.
        /// </summary>
        public SepaCollectionPreview Preview(SepaCollectionRequest aRequest)
        {
            // The preview copies the owner, period end and collection date from the request, so
            // the preview and the later result describe the same run.
            SepaCollectionPreview vResult = new SepaCollectionPreview()
                                            {
                                                OwnerId        = aRequest.OwnerId,
                                                PeriodEnd      = aRequest.PeriodEnd,
                                                CollectionDate = aRequest.CollectionDate,
                                            };

            // LoadOpenRows returns the rows sorted by member_id. PreloadMembers must run before
            // the loop, so that BuildLine and GetMemberName find members in the bulk table instead
            // of querying once per member.
            DLMember.STMEMBERPAYDataTable vRows = LoadOpenRows(aRequest.OwnerId, aRequest.PeriodEnd);
            PreloadMembers(vRows);

            // This is the first day of the period-end month; a period end on the 20th of a month
            // gives the 1st of that month. Any collected line that starts before that day counts
            // as arrears.
            DateTime vPeriodMonth = new DateTime(aRequest.PeriodEnd.Year, aRequest.PeriodEnd.Month, 1);
            Int32    vProcessed   = 0;

            foreach (DLMember.STMEMBERPAYRow vRow in vRows)
            {
                // Progress is reported before each row is handled, as a 1-based count over all
                // loaded rows, skipped ones included.
                aRequest.OnProgress?.Invoke(++vProcessed, vRows.Rows.Count);
                // Rows gets every loaded row, whether it is collected or skipped.
                vResult.Rows.Add(vRow);

                string            vSkipReason;
                // BuildLine returns null and fills vSkipReason when the row cannot go into the
                // file; its checks run in a fixed order and the first one that fails gives the
                // reason.
                SepaCollectionLine vLine = BuildLine(vRow, aRequest, out vSkipReason);
                if (vLine == null)
                {
                    // LoadOpenRows keeps only remainders of at least 0.01, so every row here has a
                    // non-zero rounded amount and BuildLine's "Saldo is 0" reason does not occur
                    // in this flow.
                    vResult.Skipped.Add(new SepaCollectionSkippedLine()
                                        {
                                            MemberId    = vRow.member_id,
                                            MemberName  = GetMemberName(vRow.member_id),
                                            PaySequence = vRow.pay_sequence,
                                            Amount      = Math.Round(vRow.remainder, 2),
                                            Reason      = vSkipReason,
                                        });
                    continue;
                }

                vResult.Lines.Add(vLine);

                // Only the date part of sub_begin is compared. A line that begins on the first of
                // the period month is not arrears.
                if (vRow.sub_begin.Date < vPeriodMonth)
                {
                    vResult.ArrearsCount++;
                    // ArrearsAmount adds the rounded line amounts, the same amounts that go into
                    // the file.
                    vResult.ArrearsAmount += vLine.Amount;
                }
            }

            // This keeps the mandate ids of amendment-flagged lines, once each even when a member
            // has several lines. Execute counts them and the settling step uses them to decide
            // whose amendment flag to reset.
            vResult.AmendmentMandates = vResult.Lines.Where(l => l.Amendment).Select(l => l.MandateId).Distinct().ToList();

            return vResult;
        }

        /// <summary>
        /// Schrijft het SEPA-bestand en punt desgevraagd de lijnen af.
        /// </summary>
        public SepaCollectionResult Execute(SepaCollectionRequest aRequest, SepaCollectionPreview aPreview = null)
        {
            SepaCollectionResult vResult  = new SepaCollectionResult();
            // A preview passed in by the caller is written as it stands, without reloading, so
            // changes made after that preview are not seen. Without one, a fresh Preview is run
            // with the same request.
            SepaCollectionPreview vPreview = aPreview ?? Preview(aRequest);

            // All checks below run before the batch is created, so a failed check throws without
            // writing anything to the database.
            Club vClub = ConnectedUser.Clubs.FindByClubId(aRequest.OwnerId);
            if (vClub == null)
            {
                throw new MonthlyClosingException(String.Format("Club {0} bestaat niet in deze database.", aRequest.OwnerId));
            }

            // The name is checked after sanitising; a name such as "///" becomes empty and is
            // rejected here.
            String vBatchName = SanitiseBatchName(aRequest.BatchName);
            if (vBatchName.Length == 0)
            {
                throw new MonthlyClosingException("De batchnaam is leeg.");
            }

            // The null test comes first so that the length check never runs on null; any creditor
            // id shorter than 10 characters is rejected.
            if (vClub.CreditorId == null || vClub.CreditorId.Length < 10)
            {
                throw new MonthlyClosingException("Club " + vClub.NameStripped + " heeft geen geldig schuldeisersnummer (creditor id).");
            }
            // The club's collection IBAN must pass CheckAccountNbr and its BIC must be at least 8
            // characters long.
            if (!ClubUtilities.CheckAccountNbr(vClub.IBANSepa) || vClub.BICSepa.Length < 8)
            {
                throw new MonthlyClosingException("Club " + vClub.NameStripped + " heeft geen geldig SEPA-rekeningnummer of BIC.");
            }

            // An empty preview stops the run before a batch exists; skipped lines alone do not
            // make a batch.
            if (vPreview.Lines.Count == 0)
            {
                throw new MonthlyClosingException("Club " + vClub.NameStripped + ": er is niets te innen voor deze periode.");
            }

            // From here on the batch is stored. The total comes from the preview and is saved
            // before the file is built.
            BankBatch vBankBatch = ConnectedUser.BankBatchFactory.Add(vBatchName, vClub, aRequest.Employee, BankBatch.BankBatchType.SEPA_XML_OUT);
            vBankBatch.ExecutedOn = aRequest.CollectionDate;
            vBankBatch.TotalAmount = vPreview.TotalAmount;
            vBankBatch.Update();

            // The result repeats the batch and preview figures, so the caller can report them
            // without rereading the batch.
            vResult.BatchId = vBankBatch.Id;
            vResult.BatchName = vBatchName;
            vResult.CollectionDate = aRequest.CollectionDate;
            vResult.TotalAmount = vPreview.TotalAmount;
            vResult.TransactionCount = vPreview.Lines.Count;
            vResult.AmendmentCount = vPreview.AmendmentMandates.Count;
            vResult.Skipped = vPreview.Skipped;

            // WriteDocument also inserts one SEPA line per transaction into the batch. That is why
            // the batch recounts its transactions only after the document is written.
            vResult.FileContent = WriteDocument(vBankBatch, vClub, vPreview, aRequest);
            // The stored file text is made from the same bytes that are returned in the result and
            // written to disk.
            vBankBatch.UpdateFileContent(Encoding.Default.GetString(vResult.FileContent));
            vBankBatch.ReCountTransations();

            // The file is written to disk only when a target path is given, and only then is
            // FilePath set on the result.
            if (!string.IsNullOrEmpty(aRequest.TargetFilePath))
            {
                File.WriteAllBytes(aRequest.TargetFilePath, vResult.FileContent);
                vResult.FilePath = aRequest.TargetFilePath;
            }

            // Without settling, the batch is marked UNPAID and no payment line is touched, so the
            // collected lines keep their open remainders.
            if (!aRequest.SettleLines)
            {
                vBankBatch.SetStatus("UNPAID");
                return vResult;
            }

            // The batch is PAYING while lines are settled and PAID only after SettleLines returns;
            // an exception in between leaves it PAYING.
            vBankBatch.SetStatus("PAYING");
            SettleLines(vBankBatch, vClub, vPreview, aRequest, vResult);
            vBankBatch.SetStatus("PAID");

            return vResult;
        }

        /// <summary>
        /// Alle nog niet-geïnde lijnen van de club die ten laatste op het einde van de periode beginnen.
        /// Er wordt niet op abonnement gefilterd: bij een domiciliëring
        /// bekijken we alle abonnementen van elk lid.
        /// </summary>
        private DLMember.STMEMBERPAYDataTable LoadOpenRows(Int32 aOwnerId, DateTime aPeriodEnd)
        {
            DLMember.STMEMBERPAYDataTable vResult = new DLMember.STMEMBERPAYDataTable();

            // The connection is disposed when the method leaves the using block, including through
            // the return inside it.
            using (SqlConnection vConn = ConnectedUser.GetConnection())
            {
                DLMemberPays vMemberPaysTableAdapter = new DLMemberPays(vConn);
                // The period end's date is bound to @sub_end, which the filter below compares
                // against the date part of sub_begin.
                vMemberPaysTableAdapter.AddSubEndDateParameters(aPeriodEnd.Date);
                // The filter keeps rows of the owner that begin on or before the period end and
                // still have at least 0.01 open. The owner id is an Int32 and is formatted into
                // the text as a number.
                vMemberPaysTableAdapter.Fill(String.Format(" AND Member.STMEMBERPAY.owner_id = {0} ", aOwnerId) +
                                             " AND convert(date, Member.STMEMBERPAY.sub_begin) <= @sub_end " +
                                             " AND Member.STMEMBERPAY.remainder >= 0.01 " +
                                             " ORDER BY Member.STMEMBERPAY.member_id ",
                                             vResult);
                return vResult;
            }
        }

        /// <summary>
        /// Laadt alle betrokken leden in één keer: één grote query in plaats van
        /// meerdere duizenden kleine round trips naar de server.
        /// </summary>
        private void PreloadMembers(DLMember.STMEMBERPAYDataTable aRows)
        {
            // The cache and bulk table are cleared first, so members from an earlier preview never
            // answer for this one.
            mMemberCache.Clear();
            mMembers = new DLMember.STMEMBERDataTable();

            // Each member is loaded once, however many open lines it has.
            List<Int32> vMemberIds = aRows.Cast<DLMember.STMEMBERPAYRow>()
                                          .Select(r => r.member_id)
                                          .Distinct()
                                          .ToList();
            // With no rows there is nothing to load, and this also avoids building an empty "IN
            // ()" list.
            if (vMemberIds.Count == 0)
            {
                return;
            }

            // The ids are integers joined with commas; members 12, 15 and 40 give " WHERE
            // MEMBER_ID in (12,15,40) ".
            String vWhere = " WHERE MEMBER_ID in (" + String.Join(",", vMemberIds) + ") ";
            DLMemberSearch vMemberSearchAdapter = new DLMemberSearch(ConnectedUser.ConnectionString);
            // The column list names the SEPA, company, address and mandate-status fields that
            // CachedMemberSepa reads.
            vMemberSearchAdapter.FillByParms(vWhere, ref mMembers, 0,
                                             "FIN_ACCOUNT_NBR,FIN_COMPANY,SEPA_AMENDMENT,SEPA_MANDATE_ID,SEPA_SIGNATURE," +
                                             "STREET,CITY,ZIP,COUNTRY_CODE,SEPA_MANDATE_STATUS,COMPANY_INFO ",
                                             0, 1);
        }

        /// <summary>
        /// GetMember answers from the cache first, then from the bulk-loaded table, then with a
        /// single-member query, and caches whatever it ends up with, even null.
        /// </summary>
        private CachedMemberSepa GetMember(Int32 aMemberId)
        {
            if (mMemberCache.TryGetValue(aMemberId, out CachedMemberSepa vCached))
            {
                return vCached;
            }

            DLMember.STMEMBERRow vRow = mMembers.FindBymember_id(aMemberId);
            if (vRow == null)
            {
                DLMember.STMEMBERDataTable vExtraRows = new DLMember.STMEMBERDataTable();
                // The fallback covers a member that is not in the bulk table, for example one
                // asked for outside the preloaded rows.
                TableAdapters.MemberTableAdapter.FillByMemberId(vExtraRows, aMemberId);
                if (vExtraRows.Rows.Count > 0)
                {
                    vRow = (DLMember.STMEMBERRow)vExtraRows.Rows[0];
                }
            }

            // A null is cached too, so later lines of an unknown member get "Lid niet gevonden"
            // without another query.
            vCached = vRow == null ? null : new CachedMemberSepa(vRow);
            mMemberCache[aMemberId] = vCached;
            return vCached;
        }

        /// <summary>
        /// This is used for skipped lines; an unknown member 123 is shown as "#123".
        /// </summary>
        private String GetMemberName(Int32 aMemberId)
        {
            CachedMemberSepa vCached = GetMember(aMemberId);
            return vCached?.FullName ?? String.Format("#{0}", aMemberId);
        }

        /// <summary>
        /// Een incasso-lijn voor één af te punten abonnementslijn.
        /// Geeft null terug als deze lijn niet ingevuld kan worden in het SEPA-bestand.
        /// </summary>
        private SepaCollectionLine BuildLine(DLMember.STMEMBERPAYRow aRow, SepaCollectionRequest aRequest, out String aSkipReason)
        {
            aSkipReason = String.Empty;

            // The amount is rounded to cents before the test, so a remainder of 0.004 becomes 0.00
            // and is skipped.
            Decimal   vAmount = Math.Round(aRow.remainder, 2);
            if (vAmount < 0.01m)
            {
                aSkipReason = "Saldo is 0";
                return null;
            }

            CachedMemberSepa vMember = GetMember(aRow.member_id);
            if (vMember == null)
            {
                aSkipReason = "Lid niet gevonden";
                return null;
            }

            // The subscription may be null. The account choice then depends only on whether the
            // private IBAN is valid.
            Subscription vSubscription = ConnectedUser.Subscriptions.FindSubscriptionById(aRow.sub_id);
            String       vIBAN         = vMember.IBAN;
            String       vBIC          = vMember.BIC;
            String       vMandateId    = vMember.SepaMandateId;
            // Today's date is only a placeholder. A line without a signature date is rejected
            // further down, so this default never reaches the file.
            DateTime     vSignature    = vMember.HasSepaSignatureDate ? vMember.SepaSignatureDate : DateTime.Today;
            Boolean      vHasSignature = vMember.HasSepaSignatureDate;
            Boolean      vAmendment    = vMember.SepaAmendment;

            /* Het bedrijfsaccount neemt de inning over als het abonnement daarom vraagt en het
               bedrijfsaccount goed is, of als de privé-rekening niet goed is. */
            if ((vSubscription != null && vSubscription.UseCompanySepa && vMember.CompanyIBANOK) || !vMember.IBANOK)
            {
                // The company account replaces the private one when the subscription asks for it
                // and the company IBAN is good, or whenever the private IBAN is bad. If both IBANs
                // are bad, the switch still happens and the IBAN check below skips the line.
                vIBAN         = vMember.COMPANYIBAN;
                vBIC          = vMember.COMPANYBIC;
                vMandateId    = vMember.COMPANYMANDATEID;
                vHasSignature = vMember.COMPANYSIGNATURE.HasValue;
                vAmendment    = vMember.COMPANYSMNDA;
                if (vHasSignature)
                {
                    vSignature = vMember.COMPANYSIGNATURE.Value;
                }
            }

            // The IBAN check runs on whichever account was chosen above, private or company.
            if (!ClubUtilities.CheckAccountNbr(vIBAN))
            {
                aSkipReason = "Geen geldig rekeningnummer" + PayMethodNote(aRow);
                return null;
            }

            // OwnCompanyReason gets the club, member id, VAT number and chosen IBAN. Any non-empty
            // text it returns keeps the line out of the file and becomes part of the skip reason.
            String vOwnCompany = MonthlyClosingContext.OwnCompanyReason(ConnectedUser.Clubs.FindByClubId(aRequest.OwnerId),
                                                                        vMember.MemberId, vMember.VatNumber, vIBAN);
            if (vOwnCompany.Length > 0)
            {
                aSkipReason = "Niet geïnd: " + vOwnCompany + " (testfiche?)";
                return null;
            }

            // The mandate and signature are those of the chosen account. A company line needs the
            // company mandate id and company signature date even if the private ones are filled
            // in.
            if (String.IsNullOrEmpty(vMandateId))
            {
                aSkipReason = "Geen mandaatnummer" + PayMethodNote(aRow);
                return null;
            }
            if (!vHasSignature)
            {
                aSkipReason = "Geen handtekeningdatum op het mandaat" + PayMethodNote(aRow);
                return null;
            }

            // The comment is built here from the request's options; WriteSelectionBatch rebuilds
            // it with SelectionComment before writing.
            return new SepaCollectionLine()
                   {
                       Row        = aRow,
                       Member     = vMember,
                       Amount     = vAmount,
                       Iban       = vIBAN,
                       Bic        = vBIC,
                       MandateId  = vMandateId,
                       Signature  = vSignature,
                       Amendment  = vAmendment,
                       Comment    = BuildComment(aRow, vMember, vSubscription, aRequest),
                   };
        }

        /// <summary>
        /// Verduidelijking bij een niet-incasseerbare lijn: waarom is deze lijn niet via
        /// domiciliëring (maar via iets anders) betaald?
        /// </summary>
        private String PayMethodNote(DLMember.STMEMBERPAYRow aRow)
        {
            // A pay_id of zero or less means the line has no pay method, and so does an id the
            // collection does not know.
            PayMethod vPayMethod = aRow.pay_id > 0 ? ConnectedUser.PayMethods.FindById(aRow.pay_id) : null;
            if (vPayMethod == null)
            {
                return " (geen betaalwijze ingesteld)";
            }
            // The test is case-insensitive because the description is upper-cased; a method named
            // "Sepa domiciliëring" counts as direct debit and gets the third note.
            if (!vPayMethod.Description.ToUpper().Contains("SEPA"))
            {
                return " — betaalt via " + vPayMethod.Description + ", dus normaal";
            }
            return " — betaalwijze is domiciliëring, dus dit moet nagekeken worden";
        }

        /// <summary>
        /// With prefix "ABO", pay sequence 4711 and member 88, the text starts "ABO 4711 - "
        /// followed by the translated member-id label, " 88 " and the subscription's SEPA
        /// description. Without a subscription, nothing is appended after that last space.
        /// </summary>
        private String BuildComment(DLMember.STMEMBERPAYRow aRow, CachedMemberSepa aMember, Subscription aSubscription, SepaCollectionRequest aRequest)
        {
            StringBuilder vComment = new StringBuilder();

            vComment.Append(aRequest.ReferencePrefix);
            vComment.Append(" ");
            vComment.Append(aRow.pay_sequence);
            vComment.Append(" - ");
            vComment.Append(Translate("lblmemberid"));
            vComment.Append(" ");
            vComment.Append(aMember.MemberId);
            vComment.Append(" ");
            vComment.Append(aSubscription?.SepaDescription);

            // The optional parts follow in a fixed order: member name, club name, period and then
            // the suffix, each preceded by a space.
            if (aRequest.IncludeMemberName)
            {
                vComment.Append(" " + aMember.FullNameANSI);
            }
            if (aRequest.IncludeClubName)
            {
                vComment.Append(" " + aRequest.ClubNameANSI);
            }
            if (aRequest.IncludePeriod)
            {
                // The period is written as dd-MM-yy. The translated "to" part and the end date are
                // added only when sub_end is not null.
                vComment.Append(" " + aRow.sub_begin.ToString("dd-MM-yy"));
                if (!aRow.Issub_endNull())
                {
                    vComment.Append(" " + Translate("LBLTO") + " " + aRow.sub_end.ToString("dd-MM-yy"));
                }
            }
            if (!String.IsNullOrEmpty(aRequest.CommentSuffix))
            {
                vComment.Append(" " + aRequest.CommentSuffix);
            }

            return vComment.ToString();
        }

        /// <summary>
        /// Schrijft het complete SEPA-document.
        /// </summary>
        private Byte[] WriteDocument(BankBatch aBatch, Club aClub, SepaCollectionPreview aPreview, SepaCollectionRequest aRequest)
        {
            /* Geen BOM: schoon UTF-8. */
            UTF8Encoding vUtf8 = new UTF8Encoding(encoderShouldEmitUTF8Identifier: false);

            // The XML is built in memory, so the same bytes can be returned, written to disk and
            // stored on the batch.
            using (MemoryStream vStream = new MemoryStream())
            using (XmlTextWriter vXML = new XmlTextWriter(vStream, vUtf8))
            {
                // WriteStartDocument writes the XML declaration with the writer's UTF-8 encoding;
                // the indentation set next applies to the elements that follow.
                vXML.WriteStartDocument();
                vXML.Formatting = Formatting.Indented;
                vXML.Indentation = 2;

                // The nesting is Document, then CstmrDrctDbtInitn holding the group header and one
                // PmtInf block. The two WriteEndElement calls close them in reverse order.
                vXML.WriteStartElement("Document");
                aBatch.SepaWriteDocumentAttributes(vXML);
                vXML.WriteStartElement("CstmrDrctDbtInitn");
                // The group header gets the same line count that PmtInf later writes as NbOfTxs.
                aBatch.SepaWriteGroupHeader(vXML, aPreview.Lines.Count);
                WritePaymentInformation(vXML, aBatch, aClub, aPreview, aRequest);
                vXML.WriteEndElement();
                vXML.WriteEndElement();

                vXML.WriteEndDocument();
                // Flush pushes the writer's buffered output into the stream before ToArray;
                // without it the returned bytes could be cut short.
                vXML.Flush();
                return vStream.ToArray();
            }
        }

        /// <summary>
        /// All transactions go into a single PmtInf block. For each line, a batch line is stored
        /// and an XML transaction is written.
        /// </summary>
        private void WritePaymentInformation(XmlTextWriter aXML, BankBatch aBatch, Club aClub, SepaCollectionPreview aPreview, SepaCollectionRequest aRequest)
        {
            aXML.WriteStartElement("PmtInf");

            aXML.WriteStartElement("PmtInfId");
            // If the club has its own PmtInfId prefix, that prefix is used; otherwise the batch
            // name, cut to 25 characters, is used. The batch id follows as six digits and the
            // result passes through MakeSepaText with a limit of 35. For batch 42 with a long
            // name, that is 25 characters, a space and "000042", which makes 32.
            aXML.WriteString(ClubUtilities.MakeSepaText(aClub.SepaPmtInfoId.Length > 0
                                                            ? aClub.SepaPmtInfoId + " " + aBatch.Id.ToString("000000")
                                                            : BusinessObject.Truncate(aBatch.Name, 25) + " " + aBatch.Id.ToString("000000"), 35));
            aXML.WriteEndElement();

            // The direct-debit method is DD with batch booking. NbOfTxs is the number of lines,
            // which the loop below writes one by one.
            WriteElement(aXML, "PmtMtd", "DD");
            WriteElement(aXML, "BtchBookg", "true");
            WriteElement(aXML, "NbOfTxs", aPreview.Lines.Count.ToString());

            aXML.WriteStartElement("PmtTpInf");
            // Every transaction in the file uses the SEPA service level, the CORE scheme and the
            // sequence type RCUR.
            WriteNestedElement(aXML, "SvcLvl", "Cd", "SEPA");
            WriteNestedElement(aXML, "LclInstrm", "Cd", "CORE");
            WriteElement(aXML, "SeqTp", "RCUR");
            aXML.WriteEndElement();

            // The requested collection date is written in ISO yyyy-MM-dd form.
            WriteElement(aXML, "ReqdColltnDt", aRequest.CollectionDate.ToString("yyyy-MM-dd"));

            WriteNestedElement(aXML, "Cdtr", "Nm", aClub.SepaNameANSI);

            aXML.WriteStartElement("CdtrAcct");
            // Spaces are removed from the club IBAN here and from the BIC below; formatted values
            // such as "BE12 3456 ..." are written without them.
            WriteNestedElement(aXML, "Id", "IBAN", aClub.IBANSepa.Replace(" ", ""));
            aXML.WriteEndElement();

            aXML.WriteStartElement("CdtrAgt");
            // The name of the BIC element comes from SepaBicElementName for this club, not from a
            // fixed string.
            WriteNestedElement(aXML, "FinInstnId", BankBatch.SepaBicElementName(ConnectedUser, aClub.Id), aClub.BICSepa.Replace(" ", ""));
            aXML.WriteEndElement();

            // The ultimate creditor is written only when the parameter has text, passed through
            // MakeSepaText with a limit of 70.
            String vUltimateCreditor = GetParameterValue("sepa_ultimate_creditor");
            if (vUltimateCreditor.Length > 0)
            {
                WriteNestedElement(aXML, "UltmtCdtr", "Nm", ClubUtilities.MakeSepaText(vUltimateCreditor, 70));
            }

            // The charge bearer is SLEV for the whole block.
            WriteElement(aXML, "ChrgBr", "SLEV");

            // Four elements are opened for the creditor scheme id, and the four WriteEndElement
            // calls below close them in reverse order around Id and SchmeNm.
            aXML.WriteStartElement("CdtrSchmeId");
            aXML.WriteStartElement("Id");
            aXML.WriteStartElement("PrvtId");
            aXML.WriteStartElement("Othr");
            WriteElement(aXML, "Id", aClub.CreditorId);
            WriteNestedElement(aXML, "SchmeNm", "Prtry", "SEPA");
            aXML.WriteEndElement();
            aXML.WriteEndElement();
            aXML.WriteEndElement();
            aXML.WriteEndElement();

            // Batch line numbers start at 1 and follow the order of the preview lines.
            Int32 vLineNbr = 1;
            foreach (SepaCollectionLine vLine in aPreview.Lines)
            {
                // The MemberSubscription is built from the row as loaded at preview time, not
                // reread.
                MemberSubscription vMemberSubscription = new MemberSubscription(ConnectedUser, vLine.Row);
                // Each line is stored on the batch before its XML transaction is written, so the
                // batch lines and the file list the same lines with the same comment, mandate and
                // account.
                aBatch.InsertSepaLine(vLineNbr,
                                      vLine.Comment,
                                      vLine.Amendment,
                                      vLine.MandateId,
                                      vLine.Iban,
                                      vLine.Bic,
                                      vMemberSubscription);

                aBatch.SepaWriteTransaction(aXML,
                                            vLine.Row.pay_sequence,
                                            vLine.Member.FullNameANSI,
                                            vLine.Member.SepaAddress,
                                            vLine.Amount,
                                            vLine.MandateId,
                                            vLine.Signature,
                                            vLine.Amendment,
                                            vLine.Iban,
                                            vLine.Bic,
                                            vLine.Comment);

                vLineNbr++;
                // vLineNbr has already been increased, so the first transaction reports 2 and the
                // last reports Lines.Count + 1.
                aRequest.OnProgress?.Invoke(vLineNbr, aPreview.Lines.Count);
            }

            aXML.WriteEndElement();
        }

        /// <summary>
        /// WriteString escapes the text, so characters such as &amp; in names are written as XML
        /// entities.
        /// </summary>
        private static void WriteElement(XmlTextWriter aXML, String aName, String aValue)
        {
            aXML.WriteStartElement(aName);
            aXML.WriteString(aValue);
            aXML.WriteEndElement();
        }

        /// <summary>
        /// A call such as ("Cdtr", "Nm", "X") writes
        /// &lt;Cdtr&gt;&lt;Nm&gt;X&lt;/Nm&gt;&lt;/Cdtr&gt;.
        /// </summary>
        private static void WriteNestedElement(XmlTextWriter aXML, String aOuter, String aInner, String aValue)
        {
            aXML.WriteStartElement(aOuter);
            WriteElement(aXML, aInner, aValue);
            aXML.WriteEndElement();
        }

        /// <summary>
        /// Punt de lijnen af en ruimt de wijzigingsdossiers op.
        /// </summary>
        private void SettleLines(BankBatch aBatch, Club aClub, SepaCollectionPreview aPreview, SepaCollectionRequest aRequest, SepaCollectionResult aResult)
        {
            // One bill for the whole batch total, with a single item, is made before any line is
            // settled. Every settled line refers to it through vBill.Id, including when some lines
            // are later skipped.
            Bill vBill = ConnectedUser.BillFactory.AddNewBill(aBatch.TotalAmount, 0, aRequest.PosPointId, aClub.Id, aRequest.Employee);
            vBill.InsertItem(aBatch.TotalAmount, aRequest.Employee, 0, DateTime.Today, null, "", aClub.Id, null);

            // These are the amendment mandate ids from the preview, which decide below whether a
            // member's amendment flag is reset.
            List<String> vAmendmentMandates = aPreview.AmendmentMandates;
            Int32        vSettled           = 0;

            foreach (SepaCollectionLine vLine in aPreview.Lines)
            {
                Int32 vPaySeqId = vLine.Row.pay_sequence;

                DLMember.STMEMBERPAYDataTable vPayTable = new DLMember.STMEMBERPAYDataTable();
                // Each line is reread by pay_sequence. Anything other than exactly one row becomes
                // a warning, and that line is neither paid nor counted in SettledCount.
                TableAdapters.MemberPayTableAdapter.FillByPaySequence(vPayTable, vPaySeqId);
                if (vPayTable.Rows.Count != 1)
                {
                    aResult.Warnings.Add(String.Format("Lijn {0} niet meer gevonden bij het afpunten.", vPaySeqId));
                    continue;
                }

                DLMember.STMEMBERPAYRow vPayRow = (DLMember.STMEMBERPAYRow)vPayTable.Rows[0];

                // The same moment is used for SetPayed and as the basis of the posting time below.
                DateTime vNow = DateTime.Now;

                TableAdapters.MemberPayTableAdapter.SetPayed(vNow, aBatch.Name, vPaySeqId);

                CachedMemberSepa       vMember             = vLine.Member;
                MemberSubscription vMemberSubscription = new MemberSubscription(ConnectedUser, vPayRow);

                // The amendment flag is reset before the subscription is marked paid, using the
                // subscription of the reread row.
                ClearAmendment(vMemberSubscription, vMember, vAmendmentMandates, aRequest.Employee);

                PayMethod vPayMethod = vMemberSubscription.PayMethodId > 0
                                           ? ConnectedUser.PayMethods.FindById(vMemberSubscription.PayMethodId)
                                           : null;

                // When PosDate is another day, the posting time is PosDate's date with the current
                // hour and minute, so a PosDate of yesterday at 14:37:50 gives yesterday at 14:37.
                // On the same day it is now, seconds included.
                DateTime vPayedDateTime = aRequest.PosDate.Date != DateTime.Today
                                              ? aRequest.PosDate.Date.AddHours(vNow.Hour).AddMinutes(vNow.Minute)
                                              : vNow;

                vMemberSubscription.SetPaid(aPayMethod: vPayMethod,
                                            aClubId: vMember.OwnerId,
                                            aEmployee: aRequest.Employee,
                                            aPOSDate: vPayedDateTime,
                                            aNote: aBatch.Name,
                                            aBatchId: aBatch.Id,
                                            aHistoryType: Translate("BTNSETPAYED"),
                                            aBillId: vBill.Id);

                // Only a mandate status of 0 or 1, or status 3 with code MS02 or MS03, is set to
                // 2; every other status is left as it is. The Member object is disposed right
                // after the update.
                if (vMember.SepaMandateStatusId == 0 ||
                    vMember.SepaMandateStatusId == 1 ||
                    (vMember.SepaMandateStatusId == 3 && (vMember.SepaMandateCode == "MS02" || vMember.SepaMandateCode == "MS03")))
                {
                    using (Member vMemberObject = new Member(ConnectedUser, vMember.MemberId))
                    {
                        vMemberObject.UpdateSepaMandateStatus(2, "");
                    }
                }

                // The count and the progress cover only lines that were actually settled.
                vSettled++;
                aRequest.OnProgress?.Invoke(vSettled, aPreview.Lines.Count);
            }

            aResult.SettledCount = vSettled;
        }

        /// <summary>
        /// Wis het wijzigingsdossier van het mandaat van dit lid, enkel en alleen als dat
        /// mandaat hier gebruikt is.
        /// </summary>
        private void ClearAmendment(MemberSubscription aMemberSubscription, CachedMemberSepa aMember, List<String> aAmendmentMandates, String aEmployee)
        {
            // The account choice here uses the same rule as BuildLine, but reads the subscription
            // from the reread row. The flag that is reset therefore belongs to the account that
            // rule points at now.
            if ((aMemberSubscription.Subscription != null && aMemberSubscription.Subscription.UseCompanySepa && aMember.CompanyIBANOK) || !aMember.IBANOK) // Welke bankrekening is gebruikt (CompanyIBAN of IBAN)
            {
                // A company flag is reset only when the company mandate id was among the amendment
                // mandates of this run. The company account is then rewritten with the same
                // mandate, IBAN, BIC and signature and the flag set to false.
                if (!aAmendmentMandates.Contains(aMember.COMPANYMANDATEID))
                {
                    return;
                }

                MemberCompanyAccountModel vMemberCompanyAccount = aMemberSubscription.Member.CompanyAccount;
                aMemberSubscription.Member.UpdateSepaCompany(vMemberCompanyAccount.MandateId,
                                                             vMemberCompanyAccount.Iban,
                                                             vMemberCompanyAccount.Bic,
                                                             false,
                                                             vMemberCompanyAccount.Signature.Value,
                                                             aEmployee);
            }
            else
            {
                // The private path works the same way: if the member's mandate id was not used as
                // an amendment in this run, nothing is changed.
                if (!aAmendmentMandates.Contains(aMember.SepaMandateId))
                {
                    return;
                }

                // The private amendment flag is set to false, and a history entry records the
                // change from "1" to "0" for that member and owner.
                TableAdapters.MemberTableAdapter.UpdateSepaAmentment(false, aMember.MemberId);
                TableAdapters.MemberHistoryTableAdapter.InsertLog(aMember.MemberId, aEmployee, "EXPORT SEPA: SMNDA", "1", "0", aMember.OwnerId, DateTime.Now);
            }
        }

        /// <summary>
        /// Zorgt dat de batchnaam geldig is.
        /// </summary>
        public static String SanitiseBatchName(String aName)
        {
            // Null or empty gives an empty name, which Execute rejects as an empty batch name.
            if (String.IsNullOrEmpty(aName))
            {
                return String.Empty;
            }

            // Only the accented letters listed here are replaced; any other character, accented or
            // not, is kept unless it is in the removal set below.
            Dictionary<Char, Char> vCharsToReplace = new Dictionary<Char, Char>
                                                     {
                                                         { 'é', 'e' }, { 'è', 'e' }, { 'ë', 'e' }, { 'ê', 'e' },
                                                         { 'á', 'a' }, { 'à', 'a' }, { 'ä', 'a' },
                                                         { 'ï', 'i' }, { 'î', 'i' }, { 'Ï', 'I' },
                                                         { 'ö', 'o' }, { 'ô', 'o' }, { 'õ', 'o' }, { 'Ö', 'O' },
                                                         { 'ù', 'u' }, { 'ü', 'u' }, { 'Ü', 'U' },
                                                         { 'ç', 'c' }, { 'ñ', 'n' },
                                                     };

            StringBuilder vResult = new StringBuilder(aName.Length);

            foreach (Char vChar in aName)
            {
                // These characters are dropped outright rather than replaced.
                if ("/:;><&*°_".IndexOf(vChar) >= 0)
                {
                    continue;
                }

                vResult.Append(vCharsToReplace.TryGetValue(vChar, out Char vReplacement) ? vReplacement : vChar);
            }

            // Only the ends are trimmed. " Inning_été / 2 " loses '_' and '/' and maps each é to
            // e, giving "Inningete  2" with the inner double space kept.
            return vResult.ToString().Trim();
        }

        /// <summary>
        /// De automatische incasso voor een selectie abonnementslijnen.
        /// </summary>
        public SepaCollectionPreview PreviewSelection(IEnumerable<Int32> aPaySequences, SepaCollectionRequest aRequest)
        {
            SepaCollectionPreview vResult = new SepaCollectionPreview()
                                            {
                                                OwnerId        = aRequest.OwnerId,
                                                PeriodEnd      = aRequest.PeriodEnd,
                                                CollectionDate = aRequest.CollectionDate,
                                            };

            // A null selection is treated as empty, and duplicate pay sequences are removed before
            // paging.
            List<Int32>                    vPaySequences = (aPaySequences ?? Enumerable.Empty<Int32>()).Distinct().ToList();
            DLMember.STMEMBERPAYDataTable vRows          = new DLMember.STMEMBERPAYDataTable();
            for (Int32 vOffset = 0; vOffset < vPaySequences.Count; vOffset += SelectionPageSize)
            {
                foreach (DataRow vRow in ConnectedUser.SubscriptionFactory.GetMemberSubscriptionsBySequences(vPaySequences.Skip(vOffset).Take(SelectionPageSize)).Rows)
                {
                    // ImportRow copies each returned row into the typed table, so all pages end up
                    // in one table for the preload and the sort.
                    vRows.ImportRow(vRow);
                }
            }

            // Members are loaded in bulk before BuildLine runs, as in Preview.
            PreloadMembers(vRows);

            // Rows are handled by member and then by pay sequence, whatever order the caller gave.
            List<DLMember.STMEMBERPAYRow> vOrderedRows = vRows.Cast<DLMember.STMEMBERPAYRow>()
                                                              .OrderBy(r => r.member_id)
                                                              .ThenBy(r => r.pay_sequence)
                                                              .ToList();

            Int32 vProcessed = 0;
            foreach (DLMember.STMEMBERPAYRow vRow in vOrderedRows)
            {
                // Every fetched row goes into Rows, including rows that end up neither collected
                // nor skipped.
                vResult.Rows.Add(vRow);

                SepaCollectionLine vLine = BuildLine(vRow, aRequest, out String vSkipReason);
                if (vLine == null)
                {
                    // Rows with a rounded amount below 0.01 are dropped without a skip entry; only
                    // those with something to collect are reported as skipped.
                    Decimal vAmount = Math.Round(vRow.remainder, 2);
                    if (vAmount >= 0.01m)
                    {
                        // The reason is the translated text from SelectionSkipReason when it gives
                        // one. Otherwise BuildLine's own reason is used, for example for an
                        // unknown member or the own-company check.
                        vResult.Skipped.Add(new SepaCollectionSkippedLine()
                                            {
                                                MemberId    = vRow.member_id,
                                                MemberName  = GetMemberName(vRow.member_id),
                                                PaySequence = vRow.pay_sequence,
                                                Amount      = vAmount,
                                                Reason      = SelectionSkipReason(vRow) ?? vSkipReason,
                                            });
                    }
                }
                else
                {
                    vResult.Lines.Add(vLine);
                }

                // Unlike Preview, progress is reported after each row has been handled.
                aRequest.OnProgress?.Invoke(++vProcessed, vOrderedRows.Count);
            }

            // The amendment mandates are gathered the same way as in Preview.
            vResult.AmendmentMandates = vResult.Lines.Where(l => l.Amendment).Select(l => l.MandateId).Distinct().ToList();

            return vResult;
        }

        /// <summary>
        /// De mededeling van een lijn; exact de tekst die in het bestand komt.
        /// </summary>
        public String SelectionComment(SepaCollectionLine aLine, SepaCollectionRequest aRequest)
        {
            // A missing line, row or member gives an empty comment instead of an exception.
            if (aLine?.Row == null || aLine.Member == null)
            {
                return String.Empty;
            }

            // The subscription is looked up again and BuildComment uses the given request's
            // options, so the text matches what WriteSelectionBatch puts in the file.
            return BuildComment(aLine.Row, aLine.Member, ConnectedUser.Subscriptions.FindSubscriptionById(aLine.Row.sub_id), aRequest);
        }

        /// <summary>
        /// This only creates and saves the batch with the sanitised name, collection date and
        /// preview total; writing and settling follow in separate calls.
        /// </summary>
        public BankBatch CreateSelectionBatch(Club aClub, SepaCollectionRequest aRequest, SepaCollectionPreview aPreview)
        {
            BankBatch vBankBatch = ConnectedUser.BankBatchFactory.Add(SanitiseBatchName(aRequest.BatchName), aClub, aRequest.Employee, BankBatch.BankBatchType.SEPA_XML_OUT);
            vBankBatch.ExecutedOn = aRequest.CollectionDate;
            vBankBatch.TotalAmount = aPreview.TotalAmount;
            vBankBatch.Update();
            return vBankBatch;
        }

        public SepaCollectionResult WriteSelectionBatch(BankBatch aBatch, Club aClub, SepaCollectionRequest aRequest, SepaCollectionPreview aPreview)
        {
            // Each comment is rebuilt before writing, so the file and the stored batch lines use
            // the current request's options.
            foreach (SepaCollectionLine vLine in aPreview.Lines)
            {
                vLine.Comment = SelectionComment(vLine, aRequest);
            }

            // The result takes its batch id and name from the batch that was passed in, and its
            // figures from the preview.
            SepaCollectionResult vResult = new SepaCollectionResult()
                                           {
                                               BatchId           = aBatch.Id,
                                               BatchName         = aBatch.Name,
                                               CollectionDate    = aRequest.CollectionDate,
                                               TotalAmount       = aPreview.TotalAmount,
                                               TransactionCount  = aPreview.Lines.Count,
                                               AmendmentCount    = aPreview.AmendmentMandates.Count,
                                               Skipped           = aPreview.Skipped,
                                           };

            // As in Execute, writing the document also inserts the batch lines.
            vResult.FileContent = WriteDocument(aBatch, aClub, aPreview, aRequest);

            if (!string.IsNullOrEmpty(aRequest.TargetFilePath))
            {
                File.WriteAllBytes(aRequest.TargetFilePath, vResult.FileContent);
                vResult.FilePath = aRequest.TargetFilePath;
            }

            // The file text is stored on the batch after the optional disk write, and the
            // transactions are then recounted.
            aBatch.UpdateFileContent(Encoding.Default.GetString(vResult.FileContent));
            aBatch.ReCountTransations();

            return vResult;
        }

        /// <summary>
        /// The settling steps match SettleLines, but the batch status changes happen inside this
        /// method. The bill date and the payment times come from Now instead of DateTime.Today and
        /// DateTime.Now.
        /// </summary>
        public void SettleSelectionBatch(BankBatch aBatch, Club aClub, SepaCollectionRequest aRequest, SepaCollectionPreview aPreview, SepaCollectionResult aResult)
        {
            aBatch.SetStatus("PAYING");

            Bill vBill = ConnectedUser.BillFactory.AddNewBill(aBatch.TotalAmount, 0, aRequest.PosPointId, aClub.Id, aRequest.Employee);
            vBill.InsertItem(aBatch.TotalAmount, aRequest.Employee, 0, Now.Date, null, "", aClub.Id, null);

            List<String> vAmendmentMandates = aPreview.AmendmentMandates;
            Int32        vSettled           = 0;

            foreach (SepaCollectionLine vLine in aPreview.Lines)
            {
                Int32 vPaySeqId = vLine.Row.pay_sequence;

                DLMember.STMEMBERPAYDataTable vPayTable = new DLMember.STMEMBERPAYDataTable();
                // Each adapter use is wrapped in its own using block.
                using (STMEMBERPAYTableAdapter vAdapter = TableAdapters.MemberPayTableAdapter)
                {
                    vAdapter.FillByPaySequence(vPayTable, vPaySeqId);
                }
                // A line that cannot be found again exactly once is reported as a warning and
                // skipped, like in SettleLines.
                if (vPayTable.Rows.Count != 1)
                {
                    aResult.Warnings.Add(String.Format("Lijn {0} niet meer gevonden bij het afpunten.", vPaySeqId));
                    continue;
                }

                DLMember.STMEMBERPAYRow vPayRow = (DLMember.STMEMBERPAYRow)vPayTable.Rows[0];

                // This one moment is used for SetPayed, the posting time and the amendment history
                // entry.
                DateTime vNow = Now;

                using (STMEMBERPAYTableAdapter vAdapter = TableAdapters.MemberPayTableAdapter)
                {
                    vAdapter.SetPayed(vNow, aBatch.Name, vPaySeqId);
                }

                CachedMemberSepa       vMember             = vLine.Member;
                MemberSubscription vMemberSubscription = new MemberSubscription(ConnectedUser, vPayRow);

                ClearSelectionAmendment(vMemberSubscription, vMember, vAmendmentMandates, aRequest.Employee, vNow);

                PayMethod vPayMethod = vMemberSubscription.PayMethodId > 0
                                           ? ConnectedUser.PayMethods.FindById(vMemberSubscription.PayMethodId)
                                           : null;

                // The day is compared with vNow's date, so the posting time uses the same clock as
                // the rest of this line.
                DateTime vPayedDateTime = aRequest.PosDate.Date != vNow.Date
                                              ? aRequest.PosDate.Date.AddHours(vNow.Hour).AddMinutes(vNow.Minute)
                                              : vNow;

                vMemberSubscription.SetPaid(aPayMethod: vPayMethod,
                                            aClubId: vMember.OwnerId,
                                            aEmployee: aRequest.Employee,
                                            aPOSDate: vPayedDateTime,
                                            aNote: aBatch.Name,
                                            aBatchId: aBatch.Id,
                                            aHistoryType: Translate("BTNSETPAYED"),
                                            aBillId: vBill.Id);

                // The mandate status rule is the same as in SettleLines: 0, 1, or 3 with MS02 or
                // MS03 becomes 2.
                if (vMember.SepaMandateStatusId == 0 ||
                    vMember.SepaMandateStatusId == 1 ||
                    (vMember.SepaMandateStatusId == 3 && (vMember.SepaMandateCode == "MS02" || vMember.SepaMandateCode == "MS03")))
                {
                    using (Member vMemberObject = new Member(ConnectedUser, vMember.MemberId))
                    {
                        vMemberObject.UpdateSepaMandateStatus(2, "");
                    }
                }

                vSettled++;
                aRequest.OnProgress?.Invoke(vSettled, aPreview.Lines.Count);
            }

            aResult.SettledCount = vSettled;

            // PAID is set only when every line has been handled without an exception; otherwise
            // the batch stays PAYING.
            aBatch.SetStatus("PAID");
        }

        /// <summary>
        /// This resets the flag like ClearAmendment, but the private-account history entry gets the
        /// same timestamp as the payment.
        /// </summary>
        private void ClearSelectionAmendment(MemberSubscription aMemberSubscription, CachedMemberSepa aMember, List<String> aAmendmentMandates, String aEmployee, DateTime aNow)
        {
            Subscription vSubscription = aMemberSubscription.Subscription;
            if ((vSubscription != null && vSubscription.UseCompanySepa && aMember.CompanyIBANOK) || !aMember.IBANOK)
            {
                if (!aAmendmentMandates.Contains(aMember.COMPANYMANDATEID))
                {
                    return;
                }

                MemberCompanyAccountModel vMemberCompanyAccount = aMemberSubscription.Member.CompanyAccount;
                aMemberSubscription.Member.UpdateSepaCompany(vMemberCompanyAccount.MandateId,
                                                             vMemberCompanyAccount.Iban,
                                                             vMemberCompanyAccount.Bic,
                                                             false,
                                                             vMemberCompanyAccount.Signature.Value,
                                                             aEmployee);
            }
            else
            {
                if (!aAmendmentMandates.Contains(aMember.SepaMandateId))
                {
                    return;
                }

                using (STMEMBERTableAdapter vAdapter = TableAdapters.MemberTableAdapter)
                {
                    vAdapter.UpdateSepaAmentment(false, aMember.MemberId);
                }
                using (STMEMBERHISTORYTableAdapter vAdapter = TableAdapters.MemberHistoryTableAdapter)
                {
                    vAdapter.InsertLog(aMember.MemberId, aEmployee, "EXPORT SEPA: SMNDA", "1", "0", aMember.OwnerId, aNow);
                }
            }
        }

        /// <summary>
        /// The account choice from BuildLine is repeated here. The chosen IBAN, mandate id and
        /// signature presence are passed to GetSepaSkipReason.
        /// </summary>
        private String SelectionSkipReason(DLMember.STMEMBERPAYRow aRow)
        {
            CachedMemberSepa vMember = GetMember(aRow.member_id);
            // Null sends the caller back to BuildLine's reason, and the same happens below when
            // there is no skip reason or the translation is empty.
            if (vMember == null)
            {
                return null;
            }

            Subscription vSubscription = ConnectedUser.Subscriptions.FindSubscriptionById(aRow.sub_id);
            String       vIBAN         = vMember.IBAN;
            String       vMandateId    = vMember.SepaMandateId;
            Boolean      vHasSignature = vMember.HasSepaSignatureDate;

            if ((vSubscription != null && vSubscription.UseCompanySepa && vMember.CompanyIBANOK) || !vMember.IBANOK)
            {
                vIBAN         = vMember.COMPANYIBAN;
                vMandateId    = vMember.COMPANYMANDATEID;
                vHasSignature = vMember.COMPANYSIGNATURE.HasValue;
            }

            BankBatch.SepaSkipReason vSkipReason = BankBatch.GetSepaSkipReason(vIBAN, vMandateId, vHasSignature);
            if (vSkipReason == null)
            {
                return null;
            }

            // The skip reason supplies the resource id and up to three arguments for the
            // translated text.
            String vTranslated = Translate(vSkipReason.ResourceId, "", vSkipReason.Arg1, vSkipReason.Arg2, vSkipReason.Arg3);

            return String.IsNullOrEmpty(vTranslated) ? null : vTranslated;
        }
    }
}
