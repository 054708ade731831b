/*
 * A plain data holder that pairs an id and a draft reference with a number and a timestamp.
 */
using System;

namespace Drabezo.TorveNo.BusinessLayer
{
    public class InvoiceDraftSaved
    {
        public int Id { get; set; }
        public int DraftRef { get; set; }
        public string Number { get; set; } = string.Empty;
        public DateTime SavedOn { get; set; }
    }
}
