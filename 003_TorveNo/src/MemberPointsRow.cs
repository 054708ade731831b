/*
 * Holds one points change for the points grid, with label, chip colour, signed amounts and tooltip
 * derived from the plain properties on each read.
 */
using System;
using System.Windows;
using Drabezo.TorveNo.BusinessLayer;
using Drabezo.TorveNo.DataLayer;

namespace TorveNo
{
	/// <summary>
	/// Een rij in de punten-grid.
	/// </summary>
	internal sealed class MemberPointsRow
	{
		public int Id { get; set; }
		public PointsType Type { get; set; }
		public string TypeText { get; set; } = string.Empty;
		public int Before { get; set; }
		public int Change { get; set; }
		public int After { get; set; }
		public DateTime? CreatedOn { get; set; }
		public string CreatedBy { get; set; } = string.Empty;
		public string Note { get; set; } = string.Empty;

		public bool IsNegative => Change < 0;

		/// <summary>
		/// An empty TypeText falls back to the translated "Overig".
		/// </summary>
		public string TypeLabel =>
			!string.IsNullOrEmpty(TypeText) ? TypeText : T.Or("lblOther", "Overig");

		/// <summary>
		/// Birthday points show Blue, subscription points Green, manual points Purple, and any
		/// other type Grey.
		/// </summary>
		public string ChipKind
		{
			get
			{
				switch (Type)
				{
					case PointsType.PointsViaBirthday: return "Blue";
					case PointsType.PointsViaSubscription: return "Green";
					case PointsType.PointsManualyAdded: return "Purple";
					default: return "Grey";
				}
			}
		}

		/// <summary>
		/// Example: Change -25 gives "−" plus Number(25), using a minus sign rather than a hyphen;
		/// a change of 0 gets "+".
		/// </summary>
		public string ChangeText => (Change < 0 ? "−" : "+") + MemberPointsViewModel.Number(Math.Abs(Change));
		public string BeforeText => MemberPointsViewModel.Number(Before);
		public string AfterText => MemberPointsViewModel.Number(After);

		public bool NoEmployee => string.IsNullOrWhiteSpace(CreatedBy);
		public string EmployeeText => NoEmployee ? "-" : CreatedBy;
		/// <summary>
		/// Opmerking als tooltip; null wanneer leeg zodat er geen lege tooltip verschijnt.
		/// </summary>
		public string NoteTip => string.IsNullOrWhiteSpace(Note) ? null : Note;
	}
}
