/*
 * Two value types for a member's message history: a list row with date, subject, address, type
 * text and number and a message id, and a detail view that adds the content.
 */
using System;

namespace Drabezo.TorveNo.BusinessLayer.API.Models
{
    public struct CommunicationListItemModel
    {
        public DateTime ItemDate { get; set; }
        public string Subject { get; set; }
        public string Address { get; set; }
        public string ItemType { get; set; }
        public int ItemTypeNumber { get; set; }
        public int MessageId { get; set; }
    }

    public struct CommunicationItemModel
    {
        public DateTime ItemDate { get; set; }
        public string Subject { get; set; }
        public string Content { get; set; }
        public string Address { get; set; }
    }
}
