/*
 * Holds one reservation search result as settable properties, with one derived flag. The nullable
 * members can be left unset when a value is absent.
 */
using System;
using System.Windows.Media;
using Drabezo.TorveNo.BusinessLayer;

namespace TorveNo
{
	public class ReservationSearchRow
	{
		public int Id { get; set; }
		public int LogType { get; set; }
		public int CalId { get; set; }
		public ImageSource LogIcon { get; set; }
		/// <summary>
		/// Computed from LogType with no setter: it is true only when LogType equals 9.
		/// </summary>
		public bool IsWaitingList { get { return LogType == 9; } }
		public int? OrderId { get; set; }
		public int? MemberId { get; set; }
		public string Name { get; set; }
		public int? Quantity { get; set; }
		public bool Cancelled { get; set; }
		public bool Present { get; set; }
		public string Description { get; set; }
		public string Room { get; set; }
		public string Employee { get; set; }
		public DateTime? Start { get; set; }
		public DateTime? Stop { get; set; }
		public DateTime? BookedOn { get; set; }
		public DateTime? CancelledOn { get; set; }
		public int? CancelReason { get; set; }
		public decimal? Cost { get; set; }
		public string PriceCategory { get; set; }
		public decimal? AmountCharged { get; set; }
		public decimal? AmountRefunded { get; set; }
		public bool Refunded { get; set; }
		public decimal? Points { get; set; }
		public bool TicketPrinted { get; set; }
		public string BookingStatus { get; set; }
		public string CreatedBy { get; set; }
		public bool Confirmation { get; set; }
		public bool ReminderSent { get; set; }
		public string Calendar { get; set; }
		public string PopupAnswer { get; set; }
		public int? InvoiceId { get; set; }
		public string Note { get; set; }
	}
}
