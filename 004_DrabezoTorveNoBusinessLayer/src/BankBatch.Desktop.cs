using System;
using System.Globalization;
using System.Text.RegularExpressions;

namespace Drabezo.TorveNo.BusinessLayer
{
    /// <summary>What the desktop's bank-batch search asks of a batch: its company number, a re-export and an undo.</summary>
    public partial class BankBatch
    {
        /// <summary>The company (VAT) number the batch was made for.</summary>
        public string CompanyNumber => _row.IsNull("vat_nbr") ? string.Empty : _row.vat_nbr;

        /// <summary>The collection date a re-export proposes: the first date a new direct debit can be collected.</summary>
        public DateTime GetDefaultReExportCollectionDate() => GetDefaultCollectionDate(ConnectedUser);

        /// <summary>
        /// The batch's SEPA file again, with the requested collection date and a new creation time; the lines stay as
        /// they were sent.
        /// </summary>
        public SepaReExportModel SepaReExport(DateTime aCollectionDate)
        {
            var lResult = new SepaReExportModel();
            string lContent = FileContent;
            if (string.IsNullOrEmpty(lContent) || lContent.IndexOf("<ReqdColltnDt>", StringComparison.Ordinal) < 0)
            {
                lResult.Message = string.Format("Batch {0} holds no SEPA collection file", Name);
                return lResult;
            }
            lContent = Regex.Replace(lContent, "<ReqdColltnDt>[^<]*</ReqdColltnDt>",
                "<ReqdColltnDt>" + aCollectionDate.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture) + "</ReqdColltnDt>");
            lContent = Regex.Replace(lContent, "<CreDtTm>[^<]*</CreDtTm>",
                "<CreDtTm>" + Now.ToString("yyyy-MM-ddTHH:mm:ss", CultureInfo.InvariantCulture) + "</CreDtTm>");
            lResult.Content = lContent;
            lResult.Message = string.Format("{0} transactions, {1} EUR, collection date {2:d}", CountTransactions,
                TotalAmount.ToString("0.00", CultureInfo.InvariantCulture), aCollectionDate);
            lResult.Success = true;
            return lResult;
        }

        /// <summary>
        /// Undoes a batch that has not been paid: it becomes REVERTED, so its lines no longer count as offered and can
        /// go into a new batch. A batch whose payments were (being) set paid is left as it is.
        /// </summary>
        public ReturnModel Undo(Employee aEmployee)
        {
            if (Status == BatchStatus.PAID.ToString() || Status == BatchStatus.PAYING.ToString())
                return new ReturnModel(string.Format("Batch {0} is {1} and cannot be undone", Name, Status), ReturnCodes.Warning);
            if (Status == "REVERTED")
                return new ReturnModel(string.Format("Batch {0} was already undone", Name), ReturnCodes.Success);
            SetStatus("REVERTED");
            ConnectedUser.InsertLoggingInformation(string.Format("Batch {0} ({1}) undone by {2}", Name, Id, aEmployee?.FullName ?? string.Empty), "BankBatch.Undo");
            return new ReturnModel(string.Format("Batch {0} undone", Name), ReturnCodes.Success);
        }
    }
}
