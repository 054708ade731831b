using System.Collections.Generic;
using Drabezo.TorveNo.BusinessLayer;

namespace Club_Desk
{
    /// <summary>What the article window hands to the sale screen to create or change a POS article.</summary>
    public class NewArticleData
    {
        public string Name { get; set; }
        public decimal Price { get; set; }
        public decimal Vat { get; set; }
        public int RevenueId { get; set; }
        /// <summary>New picture; null keeps the current one.</summary>
        public System.Drawing.Image Image { get; set; }
        /// <summary>Stock on hand; null when stock is not kept.</summary>
        public int? StockValue { get; set; }
        public int MinStock { get; set; }
        public string Printer { get; set; }
        public bool ShowPrice { get; set; }
        public bool AskPrice { get; set; }
        public bool Timer { get; set; }
        public bool WebVisible { get; set; }
        public string WebTitle { get; set; }
        public string WebNote { get; set; }
        public string InvoiceCode { get; set; }
        public string InvoiceLines { get; set; }
        public string Shortcut { get; set; }
        public bool PrintQr { get; set; }
        public string QrAccess { get; set; }
        public List<PosItemStatus> Statuses { get; set; }
    }
}
