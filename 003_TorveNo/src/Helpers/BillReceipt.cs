using System.Collections.Generic;
using System.Linq;
using Drabezo.TorveNo.BusinessLayer;

namespace TorveNo.Helpers
{
    /// <summary>The receipt of a stored bill, to print again or to send as a PDF: its sale lines, payments and VAT.</summary>
    internal static class BillReceipt
    {
        public static ReceiptModel For(ConnectedUser aUser, int aBillId, string aPrinter, string aSubTitle = "")
        {
            var lBill = new Bill(aUser, aBillId);
            ReceiptModel lReceipt = ReceiptBuilder.New(aPrinter, T.Or("lblTicket", "Kasticket"), aSubTitle);
            lReceipt.BillId = aBillId;
            lReceipt.When = lBill.CreatedOn;
            if (lBill.MemberId > 0)
            {
                lReceipt.CustomerId = lBill.MemberId;
                lReceipt.CustomerName = lBill.MemberName;
            }
            var lVat = new Dictionary<decimal, decimal>();
            foreach (MemberPayment lLine in lBill.SaleLines)
            {
                lReceipt.Lines.Add(new ReceiptLineModel { Quantity = lLine.Quantity, Name = lLine.Description, Total = lLine.TotalAmount, VatPercent = lLine.Vat1 });
                ReceiptBuilder.AddVat(lVat, lLine.Vat1, lLine.TotalAmount);
            }
            lReceipt.TotalQuantity = lReceipt.Lines.Sum(l => l.Quantity);
            lReceipt.TotalAmount = lReceipt.Lines.Sum(l => l.Total);
            foreach (BillItem lPay in lBill.BillItems)
                lReceipt.Payments.Add(new ReceiptPayModel { Name = aUser.PayMethods.FindById(lPay.PayMethodId)?.Description ?? string.Empty, Amount = lPay.Amount });
            foreach (KeyValuePair<decimal, decimal> lRate in lVat.OrderBy(v => v.Key))
                lReceipt.Vat.Add(new ReceiptVatModel { Percent = lRate.Key, Amount = lRate.Value });
            return lReceipt;
        }

        public static byte[] Pdf(ConnectedUser aUser, int aBillId) => ReceiptPrinter.RenderPdf(For(aUser, aBillId, string.Empty));
    }
}
