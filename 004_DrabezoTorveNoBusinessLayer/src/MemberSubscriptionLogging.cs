using System;
using static Drabezo.TorveNo.DataLayer.DLMember;

namespace Drabezo.TorveNo.BusinessLayer;

/// <summary>
/// Wraps a single row of the member subscription change history (per-field before/after values).
/// Exposes the row via convenience properties and supports deletion through <see cref="IChangeLogging"/>.
/// </summary>
public class MemberSubscriptionLogging : BusinessObject, IChangeLogging
{
	private readonly STMEMBERPAYHISTORYRow _row;

	public int Id => _row.history_sequence_no;
	public int MemberId => _row.member_id;
	public int OwnerId => _row.owner_id;

	/// <summary>Construct from a data row.</summary>
	public MemberSubscriptionLogging(ConnectedUser aConnectedUser, STMEMBERPAYHISTORYRow aRow)
	{
		ConnectedUser = aConnectedUser;
		_row = aRow;
	}

	/// <summary>
	/// Null columns read as empty strings so views never see DBNull.
	/// </summary>
	public string ValueType => !_row.Isvalue_typeNull() ? _row.value_type : string.Empty;
	public string NewValue => !_row.Isnew_valueNull() ? _row.new_value : string.Empty;
	public string OldValue => !_row.Isold_valueNull() ? _row.old_value : string.Empty;

	public string CreatedBy
	{
		get => _row.emp_name;
		set => _row.emp_name = value;
	}

	public DateTime CreatedOn
	{
		get => _row.logged_on;
		set => _row.logged_on = value;
	}

	/// <summary>Mark the underlying row as deleted; always returns false.</summary>
	public bool Delete()
	{
		_row.Delete();
		// Callers get false even though the row is marked.
		return false;
	}
}
