/*
 * Holds one line of the order search result as settable properties for binding, and both origin
 * and status carry a text plus background and foreground brushes.
 */
using System;
using System.Windows.Media;

namespace TorveNo
{
    public class OrderSearchRow
    {
        public int Id { get; set; }
        public string? OriginText { get; set; }
        public Brush? OriginBack { get; set; }
        public Brush? OriginFore { get; set; }
        /// <summary>
        /// Nullable, and OrderSearchView treats null or non-positive values as having no member
        /// link.
        /// </summary>
        public int? MemberId { get; set; }
        public string? Customer { get; set; }
        public string? StatusText { get; set; }
        public Brush? StatusBack { get; set; }
        public Brush? StatusFore { get; set; }
        public string? ClubName { get; set; }
        public decimal Total { get; set; }
        public DateTime? CreatedOn { get; set; }
        public string? CreatedBy { get; set; }
        public string? Memo { get; set; }
    }
}
