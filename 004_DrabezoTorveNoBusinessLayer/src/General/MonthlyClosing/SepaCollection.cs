using Drabezo.TorveNo.BusinessLayer.General;
using Drabezo.TorveNo.DataLayer;
using static Drabezo.TorveNo.DataLayer.DLMember;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Drabezo.TorveNo.BusinessLayer.General.MonthlyClosing
{
    /// <summary>
    /// Everything needed to build one periodic SEPA direct debit collection batch.
    /// </summary>
    public class SepaCollectionRequest
    {
        public int OwnerId { get; set; }
        /// <summary>Last day of the billing period being collected.</summary>
        public DateTime PeriodEnd { get; set; }
        /// <summary>
        /// Evaluated per instance, so the default is the date the request object was created.
        /// </summary>
        public DateTime PosDate { get; set; } = DateTime.Today;
        public DateTime CollectionDate { get; set; }
        public string BatchName { get; set; } = string.Empty;
        /// <summary>
        /// Full path of the SEPA XML file to write.
        /// </summary>
        public string TargetFilePath { get; set; } = string.Empty;
        /// <summary>Settle the direct debit lines.</summary>
        public bool SettleLines { get; set; } = true;
        public string Employee { get; set; } = string.Empty;
        public int PosPointId { get; set; } = 1;

        /// <summary>
        /// Prefix for the SEPA note.
        /// </summary>
        public string ReferencePrefix { get; set; } = string.Empty;
        /// <summary>Optional free text appended to the note.</summary>
        public string CommentSuffix { get; set; } = string.Empty;
        public bool IncludeMemberName { get; set; }
        public bool IncludeClubName { get; set; }
        public bool IncludePeriod { get; set; }
        /// <summary>Club name in ANSI form.</summary>
        public string ClubNameANSI { get; set; } = string.Empty;

        /// <summary>Progress callback: (current, total).</summary>
        public Action<int, int> OnProgress { get; set; }

        /// <summary>
        /// Copies the note formatting settings from the database parameters.
        /// </summary>
        public SepaCollectionRequest ApplyParameters(ConnectedUser aConnectedUser, string aClubNameANSI)
        {
            this.ClubNameANSI = aClubNameANSI;
            // The parameter is read with a false flag and must not be null, or ToUpper throws.
            this.ReferencePrefix = aConnectedUser.Parameters.GetParameterValue("data_export_ref_prefix", 0, false).ToUpper();
            // Flags for member name, club name and payment period in the SEPA note, followed by free text
            string lCodaFields = aConnectedUser.Parameters.GetParameterValue("data_export_coda_fields", 0, false);
            // The first three characters are 0/1 flags; anything after them is the free comment.
            // Exactly three characters leaves all flags false, and shorter values leave the
            // defaults.
            if (lCodaFields.Length > 2)
            {
                this.IncludeMemberName = lCodaFields.Substring(0, 1) == "1";
                this.IncludeClubName = lCodaFields.Substring(1, 1) == "1";
                this.IncludePeriod = lCodaFields.Substring(2, 1) == "1";
                // Substring(3) on a string longer than three yields the remaining text, e.g. "101
                // Thanks" gives " Thanks" with its leading space kept.
                this.CommentSuffix = lCodaFields.Substring(3);
            }
            // Returns the same instance so it can be chained after construction.
            return this;
        }
    }

    /// <summary>
    /// One direct debit line that will end up in the collection file.
    /// </summary>
    public class SepaCollectionLine
    {
        public STMEMBERPAYRow Row { get; set; }
        public CachedMemberSepa Member { get; set; }
        public decimal Amount { get; set; }
        public string Iban { get; set; }
        public string Bic { get; set; }
        public string MandateId { get; set; }
        public DateTime Signature { get; set; }
        /// <summary>True if the mandate is an amendment.</summary>
        public bool Amendment { get; set; }
        public string Comment { get; set; }
    }

    public class SepaCollectionSkippedLine
    {
        public int MemberId { get; set; }
        public string MemberName { get; set; }
        public int PaySequence { get; set; }
        public decimal Amount { get; set; }
        public string Reason { get; set; }
    }

    /// <summary>
    /// Read-only overview of the lines a collection run would include.
    /// </summary>
    public class SepaCollectionPreview
    {
        public int OwnerId { get; set; }
        public DateTime PeriodEnd { get; set; }
        public DateTime CollectionDate { get; set; }
        public List<SepaCollectionLine> Lines { get; } = new List<SepaCollectionLine>();
        public List<SepaCollectionSkippedLine> Skipped { get; } = new List<SepaCollectionSkippedLine>();
        public List<string> AmendmentMandates { get; set; } = new List<string>();
        public int ArrearsCount { get; set; }
        public decimal ArrearsAmount { get; set; }
        public List<STMEMBERPAYRow> Rows { get; } = new List<STMEMBERPAYRow>();
        /// <summary>
        /// Computed on each access from Lines, so it always reflects lines added after
        /// construction; an empty preview totals 0.
        /// </summary>
        public decimal TotalAmount { get { return this.Lines.Sum(l => l.Amount); } }
        /// <summary>
        /// Skipped lines are reported separately and are never part of TotalAmount.
        /// </summary>
        public decimal SkippedAmount { get { return this.Skipped.Sum(l => l.Amount); } }
    }

    /// <summary>
    /// Output of one direct debit collection run.
    /// </summary>
    public class SepaCollectionResult
    {
        public int BatchId { get; set; }
        public string BatchName { get; set; }
        public DateTime CollectionDate { get; set; }
        public int TransactionCount { get; set; }
        public int SettledCount { get; set; }
        public int AmendmentCount { get; set; }
        public decimal TotalAmount { get; set; }
        /// <summary>Content of the SEPA XML file.</summary>
        public byte[] FileContent { get; set; }
        /// <summary>Path of the written file.</summary>
        public string FilePath { get; set; }
        /// <summary>
        /// Settable unlike Preview.Skipped, so a run can hand over the preview's skipped list
        /// directly.
        /// </summary>
        public List<SepaCollectionSkippedLine> Skipped { get; set; } = new List<SepaCollectionSkippedLine>();
        public List<string> Warnings { get; } = new List<string>();
    }
}
