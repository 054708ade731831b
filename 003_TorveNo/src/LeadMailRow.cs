/*
 * Holds one row of the lead's communication tab, copied from a communication item by
 * LeadViewModel.LoadTabsAsync. Fore is set to light grey for mailbox type 3, dark green for type
 * 2, else null for the default colour.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using Drabezo.TorveNo.BusinessLayer;
using Drabezo.TorveNo.BusinessLayer.Sales;

namespace TorveNo
{
    /// <summary>One recent exchange with the lead.</summary>
    public class LeadMailRow
    {
        public string Type { get; set; }
        public string Subject { get; set; }
        public string Address { get; set; }
        public DateTime Date { get; set; }
        public int MailBoxType { get; set; }
        public int MessageId { get; set; }
        public Brush Fore { get; set; }
    }
}
