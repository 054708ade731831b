/*
 * Data for one printed line: article text, quantity, total, reduction, two amounts with two VAT
 * values, and a QR-code flag with its item. Article defaults to empty rather than null.
 */
namespace Club_BarTender_Wpf.Models
{
    public class PrintLine
    {
        public string Article { get; set; } = "";
        public decimal Total { get; set; }
        public decimal Reduction { get; set; }
        public int Quantity { get; set; }
        public decimal Amount1 { get; set; }
        public decimal Amount2 { get; set; }
        public decimal VAT1 { get; set; }
        public decimal VAT2 { get; set; }
        public bool QRCode { get; set; }

        public Drabezo.TorveNo.BusinessLayer.PosItem QRCodePosItem {get;set;}
    }
}
