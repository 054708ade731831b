/*
 * Plain data holders for a planner view: a PlannerFeed gathers feed items, employee shifts and an
 * absences object, and each item carries its own list of members. Settable properties have
 * internal setters, so code outside this assembly can read these objects but only code inside it
 * can fill them in.
 */
using System;

namespace Drabezo.TorveNo.BusinessLayer
{
	public sealed class PlannerFeedMember
	{
		public string Name { get; internal set; }
		public bool Present { get; internal set; }
	}

	public sealed class PlannerFeedItem
	{
		public PlannerFeedKind Kind { get; internal set; }

		/// <summary>
		/// Typed as object, so it can hold anything; Item below exposes it only when it is a
		/// CalendarItem.
		/// </summary>
		public object Source { get; internal set; }

		/// <summary>
		/// The as-cast yields null when Source is null or holds another type, so callers must check
		/// Item before using it.
		/// </summary>
		public CalendarItem Item => Source as CalendarItem;

		public DateTime Start { get; internal set; }
		public DateTime End { get; internal set; }

		public int MaxItems { get; internal set; }

		public int Booked { get; internal set; }

		public int WaitingCount { get; internal set; }

		public bool Cancelled { get; internal set; }

		public bool Private { get; internal set; }

		public int Color { get; internal set; }

		public int RoomId { get; internal set; }

		/// <summary>
		/// Nullable here, unlike the plain int EmployeeId on PlannerFeedShift.
		/// </summary>
		public System.Nullable<int> EmployeeId { get; internal set; }

		public bool SourceEmployeeView { get; internal set; }

		public bool Overdue { get; internal set; }

		/// <summary>
		/// String properties start empty rather than null, so readers need no null check unless a
		/// setter assigns null.
		/// </summary>
		public string Description { get; internal set; } = string.Empty;
		public string Note { get; internal set; } = string.Empty;

		public string EmployeeName { get; internal set; } = string.Empty;
		public string RoomName { get; internal set; } = string.Empty;

		public string SourceGroupName { get; internal set; } = string.Empty;

		public string LeadName { get; internal set; } = string.Empty;

		/// <summary>
		/// The list can't be replaced, but any caller can add or remove entries.
		/// </summary>
		public System.Collections.Generic.List<PlannerFeedMember> Members { get; } = new System.Collections.Generic.List<PlannerFeedMember>();

		public string CreditsUsed { get; internal set; } = string.Empty;

		public System.Nullable<decimal> Cost { get; internal set; }

		public bool DoubleCoach { get; internal set; }

		public string SetId { get; internal set; } = string.Empty;
}

	public sealed class PlannerFeedShift
	{
		public int EmployeeId { get; internal set; }
		public DateTime Start { get; internal set; }
		public DateTime Stop { get; internal set; }
		public bool IsWorking { get; internal set; }
		public string Note { get; internal set; } = string.Empty;
	}

	public sealed class PlannerReservationLine
	{
		public int MemberId { get; internal set; }
		public int SaleId { get; internal set; }
		public int Quantity { get; internal set; }
		public bool Present { get; internal set; }
		public string Name { get; internal set; } = string.Empty;
		public string PopupAnswer { get; internal set; } = string.Empty;
	}

	public sealed class PlannerFeed
	{
		/// <summary>
		/// Both lists start empty and are never null.
		/// </summary>
		public System.Collections.Generic.List<PlannerFeedItem> Items { get; } = new System.Collections.Generic.List<PlannerFeedItem>();
		public System.Collections.Generic.List<PlannerFeedShift> Shifts { get; } = new System.Collections.Generic.List<PlannerFeedShift>();
		/// <summary>
		/// Has no initializer, so it stays null until set.
		/// </summary>
		public EmployeeAbsences Absences { get; internal set; }
	}
}
