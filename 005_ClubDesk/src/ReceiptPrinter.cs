using System;
using System.Collections.Generic;
using Drabezo.TorveNo.BusinessLayer;
using Drabezo.TorveNo.Logon;

namespace Club_Desk
{
    /// <summary>Een bonregel.</summary>
    internal class ReceiptLineModel
    {
        public int Quantity;
        public string Name;
        public decimal Total;
        public decimal VatPercent;
        public decimal ReductionPercent;
        public string Note;
    }

    /// <summary>Een BTW-regel van de bon.</summary>
    internal class ReceiptVatModel
    {
        public decimal Percent;
        public decimal Amount;
        public decimal AmountExVat;
        public decimal AmountTotal;

        /// <summary>Of er een bedrag ex- of incl-BTW is ingevuld.</summary>
        public bool HasDetail => AmountExVat != 0 || AmountTotal != 0;
    }

    /// <summary>Een betalingswijze op de bon — met een bedrag per wijze.</summary>
    internal class ReceiptPayModel
    {
        public string Name;
        public decimal Amount;
        /// <summary>
        /// Visible by default; set false to show the method name without its amount.
        /// </summary>
        public bool AmountVisible = true;
    }

    /// <summary>Een QR-code op de bon.</summary>
    internal class ReceiptQrModel
    {
        /// <summary>De QR-PNG uit <c>GetQrImageRaw</c>.</summary>
        public byte[] Image;

        /// <summary>"Geldig tot" — formaat <c>HH:mm</c>.</summary>
        public string ValidUntil;

        /// <summary>Het bijschrift onder de QR-code.</summary>
        public string Caption;

        /// <summary>De omschrijving van het artikel van deze QR-code.</summary>
        public string Article;
    }

    /// <summary>
    /// De volledig uitgewerkte kopij van een bon.
    /// </summary>
    internal class ReceiptModel
    {
        /// <summary>Op welke printer er gedrukt wordt.</summary>
        public string PrinterName;

        /// <summary>Aantal afdrukken van deze bon.</summary>
        public int Copies = 1;

        /// <summary>
        /// Strings and arrays start empty rather than null, so printing code can use them without
        /// null checks.
        /// </summary>
        public string Currency = "";
        public string SubTitle = "";
        public string Title = "";
        public string[] HeaderLines = Array.Empty<string>();
        public DateTime When;
        public bool IsKitchen;
        public int CustomerId;
        public string[] FooterLines = Array.Empty<string>();
        public string CustomerName = "";
        public bool ShowCredit;
        public decimal CustomerCredit;
        public List<string> Lockers = new List<string>();
        public List<ReceiptLineModel> Lines = new List<ReceiptLineModel>();
        public int TotalQuantity;
        public decimal TotalAmount;
        public string CreditLabel = "";
        public int BillId;
        public string PayMethodName = "";
        public List<ReceiptPayModel> Payments = new List<ReceiptPayModel>();
        public List<ReceiptVatModel> Vat = new List<ReceiptVatModel>();
        public string EmployeeFirstName = "";
        public string[] FunctionFooterLines = Array.Empty<string>();
        public List<ReceiptQrModel> QrCodes = new List<ReceiptQrModel>();
        public byte[] AccessQr;
        public bool QrOnly;
        public string LogoPath;
        public byte[] LogoImage;
        public bool LogoOnTop;
        /// <summary>
        /// Logo position and size default to 5,5 with 200 by 80.
        /// </summary>
        public int LogoX = 5;
        public int LogoY = 5;
        public int LogoW = 200;
        public int LogoH = 80;
        public int LogoWidthPct;
    }

    /// <summary>
    /// De soorten kassabon.
    /// </summary>
    internal enum CashSlipKind
    {
        CashIn,         // geld in de lade
        CashOut,        // geld uit de lade
        StartBalance,
        EndBalance,
    }

    /// <summary>Eén regel van de verdeling op de bon — munt of biljet met het ingegeven aantal.</summary>
    internal class CashSlipCountLine
    {
        public string Label;
        public int Count;
        public decimal Amount;
    }

    /// <summary>
    /// Een kassabon: inschrijven, uitschrijven of de start- of eindbalans.
    /// </summary>
    internal class CashSlipModel
    {
        public CashSlipKind Kind;

        /// <summary>De kassabon-printer.</summary>
        public string PrinterName;

        public string Currency = "";
        public string Title = "";
        public string[] HeaderLines = Array.Empty<string>();
        public string PosPointName = "";
        public string EmployeeName = "";
        public DateTime When;
        public decimal Amount;
        public string Note = "";
        public List<CashSlipCountLine> Counts = new List<CashSlipCountLine>();

        /// <summary>
        /// De verwachte cash — enkel op de eindbalans.
        /// </summary>
        public decimal? ExpectedCash;

        /// <summary>
        /// Only the two balance kinds count as a balance; cash in and out do not.
        /// </summary>
        public bool IsBalance => Kind == CashSlipKind.StartBalance || Kind == CashSlipKind.EndBalance;
        /// <summary>
        /// With no expected cash, Difference equals Amount, e.g. 150 counted against 140 expected
        /// gives 10.
        /// </summary>
        public decimal Difference => Amount - (ExpectedCash ?? 0);
    }
}
