using Drabezo.TorveNo.DataLayer;
using System;

namespace Drabezo.TorveNo.BusinessLayer
{
	/// <summary>
	/// One relationship link to another member as shown on a member profile.
	/// </summary>
	public class MemberRelation
	{
		public int MemberId { get; set; }
		public string Name { get; set; } = string.Empty;
		public MemberRelationType Type { get; set; }
		public bool Billing { get; set; }
		public bool IsParentLink { get; set; }
		/// <summary>
		/// Typed, IsParentLink and Billing are independent flags; nothing in this class enforces
		/// any combination of them.
		/// </summary>
		public bool Typed { get; set; }
		public int Age { get; set; }
	}
}
