/*
 * Provides a search screen for bank batches. CodaSearchRow holds one batch's values read from a
 * data row, and derives a label and an icon from its type code. CodaSearchViewModel builds a query
 * from the creation period, the type choice and the club, runs it through the user's bank batch
 * factory, and maps each result row using club names fetched beforehand. The actions on selected
 * rows (process, mark paid, undo, delete) go through RunBulkAsync and reload each batch by its Id,
 * while upload and Codabox import create new batches and SEPA export writes one file per batch.
 * Results are reported through the Info, Warn and Ask callbacks, and a null callback is skipped.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using Drabezo.TorveNo.BusinessLayer;

namespace TorveNo
{
    /// <summary>
    /// Zoeken CODA: bankbatches zoeken, inlezen, verwerken, als betaald
    /// markeren, SEPA XML exporteren, ongedaan maken en verwijderen.
    /// </summary>
    public class CodaSearchRow
    {
        /// <summary>
        /// The batch_id. KeyOf uses it to identify rows, and every action uses it to reload the
        /// BankBatch.
        /// </summary>
        public int Id { get; set; }
        /// <summary>
        /// Raw batch_type code, cast to BankBatchType by TypeText and TypeIcon. ToRow sets it to -1
        /// when the column yields no value.
        /// </summary>
        public int Type { get; set; }
        public string Name { get; set; }
        public int Count { get; set; }
        /// <summary>
        /// Summed by Totals for the whole list and for the selection.
        /// </summary>
        public decimal Total { get; set; }
        public string AccountNumber { get; set; }
        public string BankCode { get; set; }
        public string CompanyNumber { get; set; }
        /// <summary>
        /// Sort key for the list. Sorting orders a null date before any real date.
        /// </summary>
        public DateTime? CreatedOn { get; set; }
        public DateTime? ExecutedOn { get; set; }
        public string CreatedBy { get; set; }
        public string Status { get; set; }
        public DateTime? LastStatusChange { get; set; }
        public string Club { get; set; }

        /// <summary>Enkel uitgaande batches kunnen als betaald gemarkeerd worden.</summary>
        public bool IsExport { get { return Type == (int)BankBatch.BankBatchType.BankBatchOut; } }

        /// <summary>
        /// Any code not handled below, such as -1, gives an empty label.
        /// </summary>
        public string TypeText
        {
            get
            {
                switch ((BankBatch.BankBatchType)Type)
                {
                    case BankBatch.BankBatchType.BankBatchOut:
                        return "SEPA XML OUT";
                    case BankBatch.BankBatchType.BankBatchIn:
                        return "CODA IN";
                    case BankBatch.BankBatchType.BankBatchSepaIn:
                        return "SEPA XML IN";
                    case BankBatch.BankBatchType.Payjob:
                        return "PAYJOB";
                    case BankBatch.BankBatchType.BankBatchPonto:
                        return "PONTO IN";
                    default:
                        return string.Empty;
                }
            }
        }

        /// <summary>
        /// Outgoing batches get the right arrow and payjobs get the globe. Every other code,
        /// including CODA IN and unknown values, falls through to the left arrow.
        /// </summary>
        public System.Windows.Media.ImageSource TypeIcon
        {
            get
            {
                switch ((BankBatch.BankBatchType)Type)
                {
                    case BankBatch.BankBatchType.BankBatchOut:
                        return AppIcons.Source("ArrowRight");
                    case BankBatch.BankBatchType.BankBatchSepaIn:
                        return AppIcons.Source("ArrowLeft");
                    case BankBatch.BankBatchType.Payjob:
                        return AppIcons.Source("Globe");
                    case BankBatch.BankBatchType.BankBatchPonto:
                        return AppIcons.Source("ArrowLeft");
                    default:
                        return AppIcons.Source("ArrowLeft");
                }
            }
        }
    }

    public class CodaSearchViewModel : SearchViewModelBase<CodaSearchRow>
    {
        /// <summary>
        /// Creation period filter. ClearFilters sets it to the last month up to today.
        /// </summary>
        public PeriodSelection Created { get; } = new PeriodSelection(SearchPeriod.Custom);
        /// <summary>
        /// The first entry has a null Id, which means no type filter. PrepareQuery passes -1 for
        /// it.
        /// </summary>
        public List<SearchChoice> TypeChoices { get; }

        private SearchChoice _type;
        public SearchChoice Type { get { return _type; } set { Set(ref _type, value); } }

        public CodaSearchViewModel(ConnectedUser aUser)
            : base(aUser)
        {
            // The list is filled before ClearFilters runs, because ClearFilters selects
            // TypeChoices[0] and would fail on a null list.
            TypeChoices = new List<SearchChoice>
            {
                new SearchChoice { Id = null, Text = string.Empty },
                new SearchChoice { Id = (int)BankBatch.BankBatchType.BankBatchIn, Text = T.Or("lblImportCoda", "Import") },
                new SearchChoice { Id = (int)BankBatch.BankBatchType.BankBatchOut, Text = T.Or("lblExportCoda", "Export") },
            };
            ClearFilters();
        }

        public override string Title { get { return T.Or("lblSearchBankbatch", "Zoeken CODA"); } }
        public override string ExportName { get { return T.Or("lblBankBatch", "Batch"); } }
        /// <summary>
        /// False when there is no employee or when AllowCoda is not true.
        /// </summary>
        public override bool CanSearch { get { return Emp?.AllowCoda == true; } }
        protected override bool ExcelAllowed { get { return Emp?.AllowExportMember == true; } }
        protected override string CountKey { get { return "lblBatchesFound"; } }

        public bool CanCoda { get { return Emp?.AllowCoda == true; } }

        /// <summary>Codabox-import kan als er een interface of een bedrijfssleutel ingesteld is.</summary>
        public bool CanImportCodabox
        {
            get
            {
                if (!CanCoda) return false;
                // True when the user has a Codabox interface, or when interface_codabox is not
                // "-1" and a company key is set. Any exception while reading these settings yields
                // false.
                try { return User.CodaboxInterfaces.Count > 0 || (Param("interface_codabox") != "-1" && Param("codabox_company_key").Length > 0); }
                catch { return false; }
            }
        }

        public bool CanMarkPaid { get { return Emp?.AllowMemberSubPay == true; } }
        /// <summary>
        /// Needs both the export permission and CODA access.
        /// </summary>
        public bool CanExportSepa { get { return Emp?.AllowExportMember == true && CanCoda; } }
        /// <summary>
        /// Depends on HasRows, so OnCountChanged raises its change notification.
        /// </summary>
        public bool CanPrint { get { return CanCoda && HasRows; } }

        public override void ClearFilters()
        {
            Created.Reset();
            // AddMonths clamps to the month's last day. For example, on 31 March this gives 28
            // February, or 29 February in a leap year.
            Created.From = DateTime.Today.AddMonths(-1);
            Created.To = DateTime.Today;
            Type = TypeChoices[0];
        }

        protected override Func<IEnumerable<CodaSearchRow>> PrepareQuery()
        {
            // The filter values are copied into locals, so the returned function uses them as they
            // were when the query was prepared.
            var (lFrom, lTo) = Created.Range();
            // Gives -1 when no choice is selected or the choice has no Id.
            var lType = _type?.Id is int i ? i : -1;
            var lClub = ClubId;
            var lUser = User;
            // Club names are read once per query, not once per row.
            var lClubs = ClubNames();
            // The rows are materialised with ToList inside the function, so the database result is
            // fully converted when the function runs.
            return () => lUser.BankBatchFactory.Search(lFrom, lTo, lClub, lType).Rows.Cast<System.Data.DataRow>().Select(r => ToRow(r, lClubs)).ToList();
        }

        private Dictionary<int, string> ClubNames()
        {
            var lClubs = new Dictionary<int, string>();
            // An exception while enumerating clubs is ignored. The names collected up to that
            // point are kept, and rows whose club is missing get an empty name.
            try { foreach (Club c in User.Clubs) lClubs[c.Id] = c.Description; }
            catch { }
            return lClubs;
        }

        protected override object KeyOf(CodaSearchRow r) { return r.Id; }

        protected override IEnumerable<CodaSearchRow> Sort(IEnumerable<CodaSearchRow> aRows) { return aRows.OrderBy(r => r.CreatedOn); }

        protected override void OnCountChanged(IList<CodaSearchRow> aSelected)
        {
            OnPropertyChanged(nameof(CanPrint));
        }

        protected override string Totals(IList<CodaSearchRow> aSelected)
        {
            // With no rows there is no totals text at all.
            if (Rows.Count == 0) return string.Empty;
            // Sums over all Rows. For example, totals 100 and 250.5 with only the second one
            // selected show 350.5 as the total and 250.5 as the selected total.
            var lText = "   ·   " + T.Or("lblTotal", "Totaal") + " " + Money(Rows.Sum(r => r.Total));
            if (aSelected.Count > 0) lText += "   ·   " + T.Or("lblTotalSelected", "Totaal geselecteerd") + " " + Money(aSelected.Sum(r => r.Total));
            return lText;
        }

        private static CodaSearchRow ToRow(System.Data.DataRow r, Dictionary<int, string> aClubs)
        {
            // A missing owner_id looks up club 0. When that lookup finds no name, the Club column
            // stays empty.
            var lClubId = SearchRowValues.I(r, "owner_id") ?? 0;
            return new CodaSearchRow
            {
                Id = SearchRowValues.I(r, "batch_id") ?? 0,
                Type = SearchRowValues.I(r, "batch_type") ?? -1,
                Name = SearchRowValues.S(r, "batch_name"),
                Count = SearchRowValues.I(r, "tx_count") ?? 0,
                Total = SearchRowValues.M(r, "total_amount"),
                AccountNumber = SearchRowValues.S(r, "incasso_nbr"),
                BankCode = SearchRowValues.S(r, "fin_code"),
                CompanyNumber = SearchRowValues.S(r, "vat_nbr"),
                CreatedOn = SearchRowValues.D(r, "created_on"),
                ExecutedOn = SearchRowValues.D(r, "executed_on"),
                CreatedBy = SearchRowValues.S(r, "created_by"),
                Status = SearchRowValues.S(r, "status"),
                LastStatusChange = SearchRowValues.D(r, "last_status_change"),
                Club = aClubs.TryGetValue(lClubId, out string lName) ? lName : string.Empty,
            };
        }

        /// <summary>CODA inlezen uit bestanden.</summary>
        public void UploadCoda(IEnumerable<string> aFiles)
        {
            // Messages from each file are gathered and shown together in one Info call at the end.
            var lMessages = new List<string>();
            foreach (string lFile in aFiles)
            {
                string lName = Path.GetFileName(lFile);
                try
                {
                    string text = File.ReadAllText(lFile);
                    // A file is accepted if it begins with an XML prolog after leading whitespace,
                    // contains both column markers in any letter case, or starts with the
                    // character "0" with no trimming.
                    bool lIsXml = text.TrimStart().StartsWith("<?xml");
                    bool lCoda = text.ToUpper().Contains("END TO END ID;") && text.ToUpper().Contains("REASONCODE;");
                    bool lEnd = text.StartsWith("0");
                    if (!lIsXml && !lCoda && !lEnd)
                    {
                        lMessages.Add(lName + ": " + T.Get("msgInvalidCodaFile"));
                        continue;
                    }
                    // Duplicates are checked by file name alone, without the folder. A file with
                    // the same name from another folder is therefore refused.
                    if (User.BankBatchFactory.ExistsFileName(lName))
                    {
                        lMessages.Add(lName + ": File already imported");
                        continue;
                    }
                    // Each uploaded file becomes a BankBatchIn batch owned by the current club,
                    // even XML content. The creator is the employee's name, or an empty string.
                    BankBatch lBatch = User.BankBatchFactory.Add(lName, User.CurrentClub, Emp?.FullName ?? string.Empty, BankBatch.BankBatchType.BankBatchIn);
                    // The content must be stored on the batch before Process runs on it.
                    lBatch.UpdateFileContent(text);
                    BankBatchProcessedModel lRes = lBatch.Process("Import CODA");
                    lMessages.Add(lName + ": " + lRes.ReturnMessage);
                }
                catch (Exception lEx) { lMessages.Add(lName + ": " + lEx.Message); }
            }
            if (lMessages.Count > 0) Info?.Invoke(string.Join(Environment.NewLine, lMessages));
        }

        /// <summary>Importeren uit Codabox.</summary>
        public void ImportCodabox()
        {
            var lMessages = new List<string>();
            List<BankBatch> lBatches;
            // If the factory throws, a single warning is shown and nothing else is reported.
            try { lBatches = new Drabezo.TorveNo.BusinessLayer.Codabox.CodaboxFactory(User).ImportFeeds(ClubId, lMessages); }
            catch (Exception lEx) { Warn?.Invoke("Codabox: " + lEx.Message); return; }
            string lText = T.Or("lblImportCodabox", "Importeren uit Codabox") + ": " + lBatches.Count;
            // Any message returned by the import turns the whole report into a warning, even when
            // batches were imported.
            if (lMessages.Count > 0) Warn?.Invoke(lText + Environment.NewLine + string.Join(Environment.NewLine, lMessages));
            else Info?.Invoke(lText);
        }

        /// <summary>Verwerken van de geselecteerde batches.</summary>
        public async System.Threading.Tasks.Task Process(IList<CodaSearchRow> aRows)
        {
            // ToList copies the selection, so later changes to the caller's list do not affect the
            // run.
            await RunBulkAsync(T.Or("lblProcessBatch", "Batch verwerken"), aRows.ToList(), r =>
            {
                try
                {
                    var lBatch = new BankBatch(User, r.Id);
                    // Only incoming CODA and Ponto batches are processed. The row is then updated
                    // from the batch so the grid shows the new count, status and total without a
                    // new search.
                    if (lBatch.BatchType == BankBatch.BankBatchType.BankBatchIn || lBatch.BatchType == BankBatch.BankBatchType.BankBatchPonto)
                    {
                        BankBatchProcessedModel lRes = lBatch.Process(Emp?.FullName ?? string.Empty);
                        if (lRes.Processed) Info?.Invoke(lRes.ReturnMessage); else Warn?.Invoke(lRes.ReturnMessage);
                        r.Count = lBatch.CountTransactions;
                        r.CompanyNumber = lBatch.CompanyNumber;
                        r.Status = lBatch.Status;
                        r.Total = lBatch.TotalAmount;
                    }
                    else if (lBatch.BatchType == BankBatch.BankBatchType.BankBatchSepaIn)
                    {
                        Club lClub = User.CurrentClub;
                        // The club needs a valid IBAN, a BIC of at least 8 characters and a
                        // creditor id of at least 10 characters. Otherwise it warns and returns
                        // false for this row.
                        if (!ClubUtilities.CheckAccountNbr(lClub.IBANSepa, false) || lClub.BICSepa.Length < 8 || lClub.CreditorId.Length < 10)
                        { Warn?.Invoke(T.Get("msgInvalidAccountNbr")); return false; }
                        Warn?.Invoke("XML IN not supported yet");
                    }
                }
                catch (Exception lEx) { Warn?.Invoke(r.Id + ": " + lEx.Message); }
                return true;
            });
        }

        /// <summary>Als betaald markeren voor de geselecteerde uitgaande batches.</summary>
        public async System.Threading.Tasks.Task MarkPaid(IList<CodaSearchRow> aRows)
        {
            // Nothing runs unless the user confirms. A null Ask counts as no.
            if (Ask?.Invoke(T.Get("msgMarkAllPaysPayed")) != true) return;
            var lMessages = new List<string>();
            bool lFailed = false;
            // Only outgoing batches are passed on. Other selected rows are skipped without a
            // message.
            await RunBulkAsync(T.Or("lblMarkAsPaid", "Markeer als betaald"), aRows.Where(r => r.IsExport).ToList(), r =>
            {
                try
                {
                    BankBatch lBatch = new BankBatch(User, r.Id);
                    // Uses the batch's execution date when one is set, and today otherwise.
                    DateTime lDate = lBatch.ExecutedOn > DateTime.MinValue ? lBatch.ExecutedOn : DateTime.Today;
                    ReturnModel lRes = lBatch.SetPaid(lDate, Emp?.FullName ?? string.Empty);
                    lMessages.Add(lRes.Message);
                    // A Warning return code or an exception makes the combined report a warning
                    // instead of info.
                    if (lRes.ReturnCode == ReturnCodes.Warning) lFailed = true;
                }
                catch (Exception lEx) { lMessages.Add(r.Id + ": " + lEx.Message); lFailed = true; }
                return true;
            });
            if (lMessages.Count > 0)
            {
                string lText = string.Join(Environment.NewLine, lMessages);
                if (lFailed) Warn?.Invoke(lText);
                else Info?.Invoke(lText);
            }
        }

        /// <summary>Exporteer geselecteerde batches naar XML.</summary>
        public void ExportSepa(IList<CodaSearchRow> aRows, string aFolder, Func<BankBatch, DateTime?> aAskDate)
        {
            var lMessages = new List<string>();
            foreach (CodaSearchRow r in aRows)
            {
                try
                {
                    var lBatch = new BankBatch(User, r.Id);
                    // The name is built from the batch name and Id. For example, batch "March"
                    // with Id 42 gives March-42.xml in aFolder.
                    string lFile = Path.Combine(aFolder, string.Format("{0}-{1}.xml", lBatch.Name, lBatch.Id));
                    if (lBatch.BatchType == BankBatch.BankBatchType.BankBatchOut)
                    {
                        // The date is asked for each outgoing batch. A null answer returns at
                        // once, so no further batches are written and no summary is shown.
                        DateTime? lDate = aAskDate(lBatch);
                        if (!lDate.HasValue) return;
                        SepaReExportModel lExp = lBatch.SepaReExport(lDate.Value);
                        if (!lExp.Success) { Warn?.Invoke(lExp.Message); return; }
                        // Written as UTF-8 without a byte order mark.
                        File.WriteAllText(lFile, lExp.Content, new System.Text.UTF8Encoding(false));
                        lMessages.Add(lBatch.Name + ":" + Environment.NewLine + lExp.Message);
                    }
                    else File.WriteAllText(lFile, lBatch.FileContent);
                }
                catch (Exception lEx) { Warn?.Invoke(r.Id + ": " + lEx.Message); return; }
            }
            if (lMessages.Count > 0) Info?.Invoke(string.Join(Environment.NewLine + Environment.NewLine, lMessages));
        }

        public async System.Threading.Tasks.Task Undo(IList<CodaSearchRow> aRows)
        {
            // Requires confirmation. A null Ask counts as no.
            if (Ask?.Invoke(T.Get("msgUndoBatch")) != true) return;
            await RunBulkAsync(T.Or("btnundo", "Ongedaan maken"), aRows.ToList(), r =>
            {
                try
                {
                    var lBatch = new BankBatch(User, r.Id);
                    // The status is copied back to the row so the grid reflects the undo.
                    ReturnModel lRes = lBatch.Undo(Emp);
                    r.Status = lBatch.Status;
                    Info?.Invoke(lRes.Message);
                }
                catch (Exception lEx) { Warn?.Invoke(r.Id + ": " + lEx.Message); }
                return true;
            });
        }

        public async System.Threading.Tasks.Task Delete(IList<CodaSearchRow> aRows)
        {
            // An empty selection warns before any confirmation is asked.
            if (aRows.Count == 0) { Warn?.Invoke(T.Get("msgNoRowsSelected")); return; }
            if (Ask?.Invoke(T.Get("msgAskDelRecords")) != true) return;
            await RunBulkAsync(T.Or("msgDeleteSelected", "Verwijderen"), aRows.ToList(), r =>
            {
                // The row leaves Rows only after the factory delete succeeds. A failure keeps the
                // row and reports its Id.
                try { User.BankBatchFactory.Delete(r.Id); Rows.Remove(r); }
                catch (Exception lEx) { Warn?.Invoke(r.Id + ": " + lEx.Message); }
                return true;
            });
            // Refreshes the count with an empty selection, since the deleted rows may have been
            // selected.
            UpdateCount(new List<CodaSearchRow>());
        }
    }
}
