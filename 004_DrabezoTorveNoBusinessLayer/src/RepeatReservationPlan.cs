/*
 * Data holders for problems found with repeated reservations: each issue ties a reservation,
 * calendar item, start time and member to a problem kind, and the report collects these issues.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Drabezo.TorveNo.BusinessLayer
{
	public sealed class RepeatReservationIssue
	{
		public int ReservationId { get; set; }

		public int CalendarItemId { get; set; }

		public DateTime Start { get; set; }

		public int MemberId { get; set; }

		public RepeatReservationProblem Problem { get; set; }

		public string Description { get; set; } = String.Empty;

		public string MemberName { get; set; } = String.Empty;
	}

	public sealed class RepeatReservationReport
	{
		/// <summary>
		/// The list is rebuilt on each read and has one entry per issue, so a reservation with
		/// several issues appears more than once.
		/// </summary>
		public List<int> ReservationIds => Issues.Select(i => i.ReservationId).ToList();

		public HashSet<int> EmptyAfterUndo { get; } = new HashSet<int>();

		public List<RepeatReservationIssue> Issues { get; } = new List<RepeatReservationIssue>();

		public bool HasIssues => Issues.Count > 0;
	}
}
