/*
 * Holds one reservation or appointment entry for a lead, with its time range, employee, booking
 * status and state flags. String properties start as empty strings rather than null, so readers
 * need no null checks.
 */
using System;

namespace Drabezo.TorveNo.BusinessLayer.Sales
{
	public class LeadReservationItem
	{
		public bool IsAppointment { get; set; }
		public int SetSequenceNo { get; set; }
		public string EmployeeName { get; set; } = "";
		public int CalendarItemId { get; set; }
		public DateTime StartTime { get; set; }
		public DateTime StopTime { get; set; }
		public string Result { get; set; } = "";
		public string Description { get; set; } = "";
		public string BookingStatus { get; set; } = "";
		/// <summary>
		/// Nullable, so it can be left unset when no booking time is known.
		/// </summary>
		public DateTime? BookedOn { get; set; }
		public bool Cancelled { get; set; }
		public bool Present { get; set; }
		public bool Upcoming { get; set; }
		public bool IsWaitingList { get; set; }

		public LeadReservationItem()
		{
		}
	}
}
