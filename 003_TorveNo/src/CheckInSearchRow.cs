using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Threading;
using Drabezo.TorveNo.BusinessLayer;

namespace TorveNo
{
    /// <summary>One row of the check-in search results, with its status colours.</summary>
    public class CheckInSearchRow
    {
        public int Id { get; set; }
        /// <summary>
        /// A null value means the visit has no member.
        /// </summary>
        public int? MemberId { get; set; }
        /// <summary>Visit moment.</summary>
        public DateTime? VisitDate { get; set; }
        /// <summary>Departure/check-out moment.</summary>
        public DateTime? CheckOut { get; set; }
        public string Name { get; set; }
        /// <summary>The line BELOW the name = the booking message.</summary>
        public string Message { get; set; }
        /// <summary>The booked subscription/product.</summary>
        public string Subscription { get; set; }
        public string Location { get; set; }
        /// <summary>Location section / club name.</summary>
        public string ClubName { get; set; }
        public string BookingStatus { get; set; }
        /// <summary>The client the check-in was created with.</summary>
        public string CreatedBy { get; set; }
        /// <summary>Status colours — null = let the theme defaults apply.</summary>
        public Brush? Back { get; set; }
        /// <summary>
        /// A null value keeps the theme's default foreground.
        /// </summary>
        public Brush? Fore { get; set; }
        /// <summary>
        /// Only Back is tested, so a row with a Fore but no Back counts as uncoloured.
        /// </summary>
        public bool HasColour => Back != null;
        /// <summary>Check-in result of the visit.</summary>
        public CheckInResultType Status { get; set; }
        /// <summary>Member avatar (null = no picture).</summary>
        public ImageSource? Picture { get; set; }
    }
}
