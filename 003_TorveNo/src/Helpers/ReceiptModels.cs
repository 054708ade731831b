using System;
using System.Collections.Generic;

namespace TorveNo.Helpers
{
    /// <summary>A line of a receipt.</summary>
    internal class ReceiptLineModel
    {
        public int Quantity;
        public string Name;
        public decimal Total;
        public decimal VatPercent;
        public decimal ReductionPercent;
        public string Note;
    }

    /// <summary>The VAT included at one rate.</summary>
    internal class ReceiptVatModel
    {
        public decimal Percent;
        public decimal Amount;
    }

    /// <summary>A payment, or an extra amount such as an open balance, with its name.</summary>
    internal class ReceiptPayModel
    {
        public string Name;
        public decimal Amount;
        /// <summary>Visible by default; false shows the name without its amount.</summary>
        public bool AmountVisible = true;
    }

    /// <summary>A QR code on a receipt.</summary>
    internal class ReceiptQrModel
    {
        /// <summary>The QR image as PNG bytes.</summary>
        public byte[] Image;
        /// <summary>Valid until, as HH:mm.</summary>
        public string ValidUntil;
        public string Caption;
        /// <summary>The article the code was sold for.</summary>
        public string Article;
    }

    /// <summary>
    /// A receipt as ReceiptPrinter draws it. Strings, arrays and lists start empty rather than
    /// null, so the printing code uses them without checks.
    /// </summary>
    internal class ReceiptModel
    {
        public string PrinterName;
        public int Copies = 1;
        public string Currency = "";
        public string Title = "";
        public string SubTitle = "";
        public string[] HeaderLines = Array.Empty<string>();
        public string[] FooterLines = Array.Empty<string>();
        public DateTime When;
        public bool IsKitchen;
        public int CustomerId;
        public string CustomerName = "";
        public bool ShowCredit;
        public decimal CustomerCredit;
        public List<ReceiptLineModel> Lines = new List<ReceiptLineModel>();
        public int TotalQuantity;
        public decimal TotalAmount;
        public int BillId;
        public string PayMethodName = "";
        public List<ReceiptPayModel> Payments = new List<ReceiptPayModel>();
        public List<ReceiptPayModel> Extras = new List<ReceiptPayModel>();
        public List<ReceiptVatModel> Vat = new List<ReceiptVatModel>();
        public string EmployeeFirstName = "";
        public List<ReceiptQrModel> QrCodes = new List<ReceiptQrModel>();
        public bool QrOnly;
        public string LogoPath;
        public byte[] LogoImage;
        public bool LogoOnTop;
        public int LogoWidthPct;
    }
}
