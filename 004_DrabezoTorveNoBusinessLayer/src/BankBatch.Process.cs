using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml.Linq;
using Microsoft.Data.SqlClient;
using Newtonsoft.Json.Linq;

namespace Drabezo.TorveNo.BusinessLayer
{
    /// <summary>
    /// Processing of a batch: an incoming statement (CODA, Ponto, camt/pain XML or a SEPA reject
    /// list) is read into batch lines and each line is settled; an outgoing SEPA batch is marked paid.
    /// </summary>
    public partial class BankBatch
    {
        /// <summary>One movement read from the batch file.</summary>
        private class Movement
        {
            public decimal Amount;
            public string Communication = string.Empty;
            public bool Structured;
            public string EndToEndId = string.Empty;
            public string ReasonCode = string.Empty;
            public string CounterpartName = string.Empty;
            public string Iban = string.Empty;
            public string Bic = string.Empty;
            public string TransactionCode = string.Empty;
            public DateTime? Date;
        }

        /// <summary>
        /// Adds one line to the batch and counts it in the batch's total and number of lines.
        /// </summary>
        public void AddLine(int aLineNbr, string aDescription1, string aDescription2, decimal aAmount, int aMemberId, string aIban, string aBic,
            int aPaySequence, BankBatchLineType aType, bool aProcessed, int aOwnerId)
        {
            InsertLine(aLineNbr, aDescription1, aDescription2, aAmount, aMemberId, aIban, aBic, aPaySequence, (int)aType, aProcessed, aOwnerId,
                string.Empty, string.Empty, Now);
            TotalAmount += aAmount;
            CountTransactions += 1;
            Update();
        }

        private void InsertLine(int aLineNbr, string aDescription1, string aDescription2, decimal aAmount, int aMemberId, string aIban, string aBic,
            int aPaySequence, int aType, bool aProcessed, int aOwnerId, string aCounterpartName, string aTransactionCode, DateTime aCreatedAt)
        {
            using (SqlConnection lConnection = ConnectedUser.GetConnection())
            using (SqlCommand lCommand = new SqlCommand(@"INSERT INTO Member.STBANKBATCHLINE
    (batch_id, line_seq_no, description_1, description_2, bank_bic, counterpart_name, created_at, iban, line_total, line_type, member_id, owner_id, pay_sequence_no, processed, transaction_code)
VALUES (@batch_id, @line_seq_no, @description_1, @description_2, @bank_bic, @counterpart_name, @created_at, @iban, @line_total, @line_type, @member_id, @owner_id, @pay_sequence_no, @processed, @transaction_code)", lConnection))
            {
                lCommand.Parameters.AddWithValue("@batch_id", Id);
                lCommand.Parameters.AddWithValue("@line_seq_no", aLineNbr);
                lCommand.Parameters.AddWithValue("@description_1", (object)aDescription1 ?? DBNull.Value);
                lCommand.Parameters.AddWithValue("@description_2", (object)aDescription2 ?? DBNull.Value);
                lCommand.Parameters.AddWithValue("@bank_bic", aBic ?? string.Empty);
                lCommand.Parameters.AddWithValue("@counterpart_name", aCounterpartName ?? string.Empty);
                lCommand.Parameters.AddWithValue("@created_at", aCreatedAt);
                lCommand.Parameters.AddWithValue("@iban", aIban ?? string.Empty);
                lCommand.Parameters.AddWithValue("@line_total", aAmount);
                lCommand.Parameters.AddWithValue("@line_type", aType);
                lCommand.Parameters.AddWithValue("@member_id", aMemberId);
                lCommand.Parameters.AddWithValue("@owner_id", aOwnerId);
                lCommand.Parameters.AddWithValue("@pay_sequence_no", aPaySequence);
                lCommand.Parameters.AddWithValue("@processed", aProcessed);
                lCommand.Parameters.AddWithValue("@transaction_code", aTransactionCode ?? string.Empty);
                lCommand.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Marks every payment of an outgoing SEPA batch paid on the given date, with the batch as
        /// note, and sets the batch to PAID. Lines already settled are left alone, so a rerun only
        /// finishes what an interrupted one left.
        /// </summary>
        public ReturnModel SetPaid(DateTime aDate, string aEmployee)
        {
            SetStatus(BatchStatus.PAYING.ToString());
            int lPaid = 0;
            var lErrors = new List<string>();
            foreach (BankBatchLine lLine in new BankBatchLines(ConnectedUser, Id).ToList())
            {
                if (lLine.HasProcessed || lLine.PaySequenceNo <= 0)
                    continue;
                try
                {
                    var lSubscription = new MemberSubscription(ConnectedUser, lLine.PaySequenceNo);
                    if (lSubscription.Remainder > 0)
                    {
                        PayMethod lPayMethod = lSubscription.PayMethodId > 0 ? ConnectedUser.PayMethods.FindById(lSubscription.PayMethodId) : null;
                        using (var lAdapter = TableAdapters.MemberPayTableAdapter)
                            lAdapter.SetPayed(Now, Name, lLine.PaySequenceNo);
                        lSubscription.SetPaid(lPayMethod, lSubscription.OwnerId, aEmployee, aDate, Name, Id, Translate("BTNSETPAYED"));
                        lPaid++;
                    }
                    lLine.HasProcessed = true;
                    lLine.Update();
                }
                catch (Exception ex)
                {
                    lErrors.Add(string.Format("{0} ({1}): {2}", lLine.FullName, lLine.PaySequenceNo, ex.Message));
                }
            }
            if (lErrors.Count > 0)
            {
                // The batch stays PAYING, so a next run finishes the lines that failed.
                return new ReturnModel(string.Format("Batch {0}: {1} payments set paid, {2} failed{3}{4}", Name, lPaid, lErrors.Count,
                    Environment.NewLine, string.Join(Environment.NewLine, lErrors)), ReturnCodes.Warning);
            }
            SetStatus(BatchStatus.PAID.ToString());
            return new ReturnModel(string.Format("Batch {0}: {1} payments set paid", Name, lPaid), ReturnCodes.Success);
        }

        /// <summary>
        /// Reads the batch's file into lines (once) and settles each line not yet processed: a
        /// credit pays the invoice or subscription its communication names, a returned direct
        /// debit makes the collected subscription unpaid again.
        /// </summary>
        public BankBatchProcessedModel Process(string aEmployee)
        {
            var lResult = new BankBatchProcessedModel();
            var lLines = new BankBatchLines(ConnectedUser, Id);
            if (lLines.Count == 0)
            {
                List<Movement> lMovements;
                try
                {
                    lMovements = ReadMovements(FileContent);
                }
                catch (Exception ex)
                {
                    lResult.ReturnMessage = "The file of batch " + Name + " could not be read: " + ex.Message;
                    lResult.Empty = true;
                    return lResult;
                }
                int lNbr = 0;
                foreach (Movement lMovement in lMovements)
                {
                    lNbr++;
                    InsertLine(lNbr, lMovement.Communication, lMovement.EndToEndId + (lMovement.ReasonCode.Length > 0 ? " " + lMovement.ReasonCode : string.Empty),
                        lMovement.Amount, 0, lMovement.Iban, lMovement.Bic, 0, (int)BankBatchLineType.PAYMENT, false, OwnerId,
                        lMovement.CounterpartName, lMovement.TransactionCode, lMovement.Date ?? Now);
                }
                TotalAmount = lMovements.Sum(m => m.Amount);
                Update();
                lLines = new BankBatchLines(ConnectedUser, Id);
            }
            ConnectedUser.BankBatchFactory.GetLines(this);

            int lOpen = 0;
            foreach (BankBatchLine lLine in lLines.ToList())
            {
                if (lLine.HasProcessed)
                    continue;
                lOpen++;
                try
                {
                    string lLog = lLine.LineTotal >= 0 ? SettleCredit(lLine, aEmployee, lResult) : SettleReturn(lLine, aEmployee, lResult);
                    lResult.Logging.Add(string.Format("{0}\t{1}\t{2}\t{3}", lLine.LineSequenceNo, lLine.FullName,
                        ConnectedUser.RoundMoneyNoRuleCurrency(lLine.LineTotal), lLog));
                }
                catch (Exception ex)
                {
                    lResult.Logging.Add(string.Format("{0}\t{1}\tError: {2}", lLine.LineSequenceNo, lLine.FullName, ex.Message));
                }
            }
            lResult.Empty = lOpen == 0;
            lResult.Processed = true;
            SetStatus(BatchStatus.PAID.ToString());
            lResult.ReturnMessage = string.Format("{0}: {1} lines, {2} paid, {3} unpaid, {4} not matched", Name, lOpen,
                lResult.PaidLines.Count, lResult.UnpaidLines.Count, lOpen - lResult.PaidLines.Count - lResult.UnpaidLines.Count);
            return lResult;
        }

        /// <summary>
        /// A received amount: the structured communication names an invoice, or a subscription by
        /// its pay sequence; a free communication may hold a subscription's reference.
        /// </summary>
        private string SettleCredit(BankBatchLine aLine, string aEmployee, BankBatchProcessedModel aResult)
        {
            string lDigits = new string(aLine.Description1.Where(char.IsDigit).ToArray());
            MemberSubscription lSubscription = null;
            if (lDigits.Length == 12 && ClubUtilities.CalculatedStructuredMsg(long.Parse(lDigits.Substring(0, 10))).Replace("+", "").Replace("/", "") == lDigits)
            {
                object lInvoiceId;
                using (SqlConnection lConnection = ConnectedUser.GetConnection())
                using (SqlCommand lCommand = new SqlCommand("SELECT invoice_id FROM Pos.STINVOICE WHERE structured_msg = @structured_msg", lConnection))
                {
                    lCommand.Parameters.AddWithValue("@structured_msg", ClubUtilities.CalculatedStructuredMsg(long.Parse(lDigits.Substring(0, 10))));
                    lInvoiceId = lCommand.ExecuteScalar();
                }
                if (lInvoiceId != null && lInvoiceId != DBNull.Value)
                {
                    var lInvoice = new Invoice(ConnectedUser, Convert.ToInt32(lInvoiceId));
                    if (lInvoice.Remainder <= 0)
                        return "invoice " + lInvoice.Id + " already paid";
                    lInvoice.SetPaid(aEmployee);
                    MarkLine(aLine, 0, 0);
                    aResult.PaidLines.Add(NewPaidLine(aLine, 0, "invoice " + lInvoice.Id));
                    return "invoice " + lInvoice.Id + " paid";
                }
                lSubscription = FindSubscription(() => new MemberSubscription(ConnectedUser, (int)long.Parse(lDigits.Substring(0, 10))));
            }
            else if (aLine.Description1.Trim().Length > 0)
            {
                lSubscription = FindSubscription(() => new MemberSubscription(ConnectedUser, aLine.Description1.Trim()));
            }
            if (lSubscription == null)
                return "not matched";
            if (lSubscription.Remainder <= 0)
                return "subscription " + lSubscription.Id + " already paid";
            PayMethod lPayMethod = lSubscription.PayMethodId > 0 ? ConnectedUser.PayMethods.FindById(lSubscription.PayMethodId) : null;
            lSubscription.SetPaid(lPayMethod, lSubscription.OwnerId, aEmployee, aLine.CreatedAt ?? Now, Name, Id, Translate("BTNSETPAYED"));
            MarkLine(aLine, lSubscription.MemberId, lSubscription.Id);
            aResult.PaidLines.Add(NewPaidLine(aLine, lSubscription.MemberId, lSubscription.FullName));
            return "subscription " + lSubscription.Id + " paid";
        }

        /// <summary>
        /// A returned direct debit: its end-to-end id ("batch-line" or the line number) points at
        /// the line of the outgoing batch, whose subscription becomes unpaid again and whose
        /// member's mandate gets the reason code.
        /// </summary>
        private string SettleReturn(BankBatchLine aLine, string aEmployee, BankBatchProcessedModel aResult)
        {
            string[] lParts = aLine.Description2.Split(' ');
            string lEndToEndId = lParts[0];
            string lReason = lParts.Length > 1 ? lParts[1] : string.Empty;
            if (lEndToEndId.Length == 0)
                return "not matched";
            object lPaySequence;
            using (SqlConnection lConnection = ConnectedUser.GetConnection())
            using (SqlCommand lCommand = new SqlCommand(@"SELECT TOP 1 l.pay_sequence_no FROM Member.STBANKBATCHLINE l
JOIN Member.STBANKBATCH b ON b.batch_id = l.batch_id
WHERE l.line_type = 4 AND l.line_seq_no = @line_seq_no AND (@batch_id = 0 AND ABS(l.line_total) = ABS(@amount) OR l.batch_id = @batch_id)
ORDER BY b.created_on DESC", lConnection))
            {
                int lBatchId = 0, lLineNbr;
                string[] lIds = lEndToEndId.Split('-');
                if (lIds.Length == 2 && int.TryParse(lIds[0], out lBatchId) && int.TryParse(lIds[1], out lLineNbr)) { }
                else if (!int.TryParse(lEndToEndId, out lLineNbr))
                    return "not matched";
                lCommand.Parameters.AddWithValue("@line_seq_no", lLineNbr);
                lCommand.Parameters.AddWithValue("@batch_id", lBatchId);
                lCommand.Parameters.AddWithValue("@amount", aLine.LineTotal);
                lPaySequence = lCommand.ExecuteScalar();
            }
            if (lPaySequence == null || lPaySequence == DBNull.Value)
                return "not matched";
            MemberSubscription lSubscription = FindSubscription(() => new MemberSubscription(ConnectedUser, Convert.ToInt32(lPaySequence)));
            if (lSubscription == null)
                return "not matched";
            string lReasonText = lReason.Length > 0 ? lReason + " " + GetUnpaidSepaDescription(lReason) : string.Empty;
            PayMethod lPayMethod = lSubscription.PayMethodId > 0 ? ConnectedUser.PayMethods.FindById(lSubscription.PayMethodId) : null;
            lSubscription.SetUnPaid(lPayMethod, lSubscription.OwnerId, aEmployee, (Name + " " + lReasonText).Trim(), Id, Translate("btnSetUnPayed"));
            if (lReason.Length > 0)
            {
                using (Member lMember = new Member(ConnectedUser, lSubscription.MemberId))
                    lMember.UpdateSepaMandateStatus(3, lReason);
            }
            MarkLine(aLine, lSubscription.MemberId, lSubscription.Id);
            aResult.UnpaidLines.Add(new UnpaidLine(lSubscription.Id, aLine.LineSequenceNo, lReasonText, -aLine.LineTotal, OwnerId, lEndToEndId,
                aLine.CounterpartName, aLine.TransactionCode, aLine.CreatedAt, aLine.IBAN));
            return "subscription " + lSubscription.Id + " unpaid " + lReasonText;
        }

        private static MemberSubscription FindSubscription(Func<MemberSubscription> aLoad)
        {
            try
            {
                return aLoad();
            }
            catch (BLException)
            {
                return null;
            }
        }

        private void MarkLine(BankBatchLine aLine, int aMemberId, int aPaySequence)
        {
            aLine.MemberId = aMemberId;
            aLine.PaySequenceNo = aPaySequence;
            aLine.HasProcessed = true;
            aLine.Update();
        }

        private PaidLine NewPaidLine(BankBatchLine aLine, int aMemberId, string aReason)
        {
            return new PaidLine(aLine.PaySequenceNo, aMemberId, aReason, aLine.LineTotal, aLine.IBAN, aLine.BIC ?? string.Empty, aLine.LineType, OwnerId,
                aLine.Description2, aLine.CounterpartName, aLine.TransactionCode, aLine.CreatedAt);
        }

        /// <summary>The movements of a file: Ponto JSON, XML (camt or pain.002), a reject list or CODA.</summary>
        private static List<Movement> ReadMovements(string aContent)
        {
            string lText = (aContent ?? string.Empty).TrimStart('\uFEFF', ' ', '\r', '\n', '\t');
            if (lText.StartsWith("["))
                return ReadPonto(lText);
            if (lText.StartsWith("<"))
                return ReadXml(lText);
            if (lText.ToUpperInvariant().Contains("END TO END ID;"))
                return ReadRejectList(lText);
            return ReadCoda(lText);
        }

        private static List<Movement> ReadPonto(string aText)
        {
            var lResult = new List<Movement>();
            foreach (JObject lItem in JArray.Parse(aText).OfType<JObject>())
            {
                Func<string, string> lValue = n => (string)lItem.GetValue(n, StringComparison.OrdinalIgnoreCase) ?? string.Empty;
                DateTime lDate;
                lResult.Add(new Movement
                {
                    Amount = (decimal?)lItem.GetValue("Amount", StringComparison.OrdinalIgnoreCase) ?? 0m,
                    Communication = lValue("RemittanceInformation"),
                    Structured = lValue("RemittanceInformationType") == "structured",
                    CounterpartName = lValue("CounterpartName"),
                    Iban = lValue("CounterpartReference"),
                    TransactionCode = lValue("Id"),
                    Date = DateTime.TryParse(lValue("ValueDate"), CultureInfo.InvariantCulture, DateTimeStyles.None, out lDate) ? lDate : (DateTime?)null
                });
            }
            return lResult;
        }

        private static List<Movement> ReadXml(string aText)
        {
            var lResult = new List<Movement>();
            XDocument lDocument = XDocument.Parse(aText);
            Func<XElement, string, XElement> lFirst = (e, n) => e?.Descendants().FirstOrDefault(d => d.Name.LocalName == n);
            Func<XElement, string, string> lValue = (e, n) => lFirst(e, n)?.Value.Trim() ?? string.Empty;
            // pain.002: the status report of a direct debit file, one TxInfAndSts per rejected payment.
            foreach (XElement lTx in lDocument.Descendants().Where(e => e.Name.LocalName == "TxInfAndSts"))
            {
                decimal lAmount;
                decimal.TryParse(lValue(lTx, "InstdAmt"), NumberStyles.Number, CultureInfo.InvariantCulture, out lAmount);
                lResult.Add(new Movement
                {
                    Amount = -lAmount,
                    EndToEndId = lValue(lTx, "OrgnlEndToEndId"),
                    ReasonCode = lValue(lFirst(lTx, "StsRsnInf"), "Cd"),
                    CounterpartName = lValue(lFirst(lTx, "Dbtr"), "Nm"),
                    Iban = lValue(lFirst(lTx, "DbtrAcct"), "IBAN")
                });
            }
            // camt.053/054: the statement entries, one TxDtls per movement.
            foreach (XElement lEntry in lDocument.Descendants().Where(e => e.Name.LocalName == "Ntry"))
            {
                bool lDebit = lValue(lEntry, "CdtDbtInd") == "DBIT";
                DateTime lDate;
                bool lHasDate = DateTime.TryParse(lValue(lFirst(lEntry, "ValDt"), "Dt"), CultureInfo.InvariantCulture, DateTimeStyles.None, out lDate);
                foreach (XElement lTx in lEntry.Descendants().Where(e => e.Name.LocalName == "TxDtls"))
                {
                    decimal lAmount;
                    decimal.TryParse(lValue(lTx, "Amt").Length > 0 ? lValue(lTx, "Amt") : lValue(lEntry, "Amt"), NumberStyles.Number, CultureInfo.InvariantCulture, out lAmount);
                    string lStructured = lValue(lFirst(lTx, "CdtrRefInf"), "Ref");
                    XElement lParty = lFirst(lTx, lDebit ? "Cdtr" : "Dbtr");
                    lResult.Add(new Movement
                    {
                        Amount = lDebit ? -lAmount : lAmount,
                        Communication = lStructured.Length > 0 ? lStructured : lValue(lTx, "Ustrd"),
                        Structured = lStructured.Length > 0,
                        EndToEndId = lValue(lFirst(lTx, "Refs"), "EndToEndId"),
                        ReasonCode = lValue(lFirst(lTx, "RtrInf"), "Cd"),
                        CounterpartName = lValue(lParty, "Nm"),
                        Iban = lValue(lFirst(lTx, lDebit ? "CdtrAcct" : "DbtrAcct"), "IBAN"),
                        Bic = lValue(lFirst(lTx, lDebit ? "CdtrAgt" : "DbtrAgt"), "BIC"),
                        Date = lHasDate ? lDate : (DateTime?)null
                    });
                }
            }
            return lResult;
        }

        /// <summary>A bank's list of rejected collections: ';'-separated, with a header row.</summary>
        private static List<Movement> ReadRejectList(string aText)
        {
            var lResult = new List<Movement>();
            string[] lRows = aText.Split(new[] { "\r\n", "\n" }, StringSplitOptions.RemoveEmptyEntries);
            string[] lHeader = lRows[0].ToUpperInvariant().Split(';').Select(h => h.Trim()).ToArray();
            int lEndToEnd = Array.IndexOf(lHeader, "END TO END ID");
            int lReason = Array.IndexOf(lHeader, "REASONCODE");
            int lAmount = Array.FindIndex(lHeader, h => h.Contains("AMOUNT"));
            int lName = Array.FindIndex(lHeader, h => h.Contains("NAME"));
            int lIban = Array.FindIndex(lHeader, h => h.Contains("IBAN"));
            foreach (string lRow in lRows.Skip(1))
            {
                string[] lCells = lRow.Split(';');
                Func<int, string> lCell = i => i >= 0 && i < lCells.Length ? lCells[i].Trim() : string.Empty;
                decimal lValue;
                decimal.TryParse(lCell(lAmount).Replace(',', '.'), NumberStyles.Number, CultureInfo.InvariantCulture, out lValue);
                lResult.Add(new Movement
                {
                    Amount = -Math.Abs(lValue),
                    EndToEndId = lCell(lEndToEnd),
                    ReasonCode = lCell(lReason),
                    CounterpartName = lCell(lName),
                    Iban = lCell(lIban)
                });
            }
            return lResult;
        }

        /// <summary>
        /// A Belgian CODA statement: each movement is a 2.1 record (amount, date, transaction code,
        /// communication), followed by 2.2 (customer reference, BIC, return reason) and 2.3
        /// (counterparty account and name).
        /// </summary>
        private static List<Movement> ReadCoda(string aText)
        {
            var lResult = new List<Movement>();
            Movement lCurrent = null;
            Func<string, int, int, string> lField = (r, from, length) => r.Length >= from ? r.Substring(from - 1, Math.Min(length, r.Length - from + 1)) : string.Empty;
            foreach (string lRecord in aText.Split(new[] { "\r\n", "\n" }, StringSplitOptions.RemoveEmptyEntries))
            {
                if (lRecord.StartsWith("21"))
                {
                    // Detail lines (detail number > 0) repeat a globalised movement; only the
                    // movement itself counts.
                    if (lField(lRecord, 7, 4) != "0000")
                    {
                        lCurrent = null;
                        continue;
                    }
                    decimal lAmount = decimal.Parse(lField(lRecord, 33, 15), CultureInfo.InvariantCulture) / 1000m;
                    DateTime lDate;
                    bool lStructured = lField(lRecord, 62, 1) == "1";
                    string lCommunication = lField(lRecord, 63, 53);
                    lCurrent = new Movement
                    {
                        Amount = lField(lRecord, 32, 1) == "1" ? -lAmount : lAmount,
                        Structured = lStructured,
                        Communication = lStructured && lCommunication.StartsWith("101") ? lCommunication.Substring(3, 12) : lCommunication.Trim(),
                        TransactionCode = lField(lRecord, 54, 8),
                        Date = DateTime.TryParseExact(lField(lRecord, 48, 6), "ddMMyy", CultureInfo.InvariantCulture, DateTimeStyles.None, out lDate) ? lDate : (DateTime?)null
                    };
                    lResult.Add(lCurrent);
                }
                else if (lCurrent != null && lRecord.StartsWith("22"))
                {
                    if (!lCurrent.Structured)
                        lCurrent.Communication = (lCurrent.Communication + " " + lField(lRecord, 11, 53).Trim()).Trim();
                    lCurrent.EndToEndId = lField(lRecord, 64, 35).Trim();
                    lCurrent.Bic = lField(lRecord, 99, 11).Trim();
                    lCurrent.ReasonCode = lField(lRecord, 114, 4).Trim();
                }
                else if (lCurrent != null && lRecord.StartsWith("23"))
                {
                    lCurrent.Iban = lField(lRecord, 11, 34).Trim();
                    lCurrent.CounterpartName = lField(lRecord, 48, 35).Trim();
                    if (!lCurrent.Structured)
                        lCurrent.Communication = (lCurrent.Communication + " " + lField(lRecord, 83, 43).Trim()).Trim();
                }
            }
            return lResult;
        }
    }
}
