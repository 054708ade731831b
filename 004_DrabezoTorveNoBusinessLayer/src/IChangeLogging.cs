using System;

namespace Drabezo.TorveNo.BusinessLayer
{
	/// <summary>
	/// An entity that records a before/after value on insert and on every change.
	/// </summary>
	public interface IChangeLogging
	{
		/// <summary>
		/// All members are read-only; implementers supply the values for each recorded change.
		/// </summary>
		string CreatedBy { get; }
		string ValueType { get; }
		string OldValue { get; }
		string NewValue { get; }
		DateTime CreatedOn { get; }

	}
}
