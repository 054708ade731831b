/*
 * Tag data with optional expiry and creator details; ByAutomation is true whenever CreatedBy has
 * no value.
 */
using System;

namespace Drabezo.TorveNo.BusinessLayer
{
	public class MemberTag
	{
		public string Tag { get; set; }

		public DateTime? ExpiresOn { get; set; }

		public DateTime CreatedOn { get; set; }

		public int? CreatedBy { get; set; }

		public string CreatedByName { get; set; }

		public bool ByAutomation => !CreatedBy.HasValue;
	}
}
