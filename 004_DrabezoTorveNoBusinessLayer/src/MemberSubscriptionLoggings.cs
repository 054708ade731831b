using Drabezo.TorveNo.DataLayer;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using static Drabezo.TorveNo.DataLayer.DLMember;

namespace Drabezo.TorveNo.BusinessLayer;

/// <summary>
/// Aggregates <see cref="MemberSubscriptionLogging"/> instances from the change history DataTable of one subscription line.
/// Provides Reload/Delete actions against the underlying ADO.NET adapter so the views can refresh after changes.
/// </summary>
public class MemberSubscriptionLoggings : BaseEnumerable<MemberSubscriptionLogging>
{
	private readonly STMEMBERPAYHISTORYDataTable _loggings;

	public STMEMBERPAYHISTORYDataTable GetData() => _loggings;
	/// <summary>
	/// Copies under the lock so callers can enumerate while Refresh rebuilds the items.
	/// </summary>
	public List<MemberSubscriptionLogging> GetList { get { lock (Lock) { return Items.ToList(); } } }
	public int PaySequenceNo { get; }

	/// <summary>Construct filtered to one subscription row.</summary>
	public MemberSubscriptionLoggings(ConnectedUser aConnectedUser, int aId) : base(aConnectedUser)
	{
		PaySequenceNo = aId;
		_loggings = new STMEMBERPAYHISTORYDataTable();
		// Fills immediately, so the list reflects the database as soon as it is constructed.
		Reload();
	}

	/// <summary>Re-fill from the database and rebuild the in-memory items list.</summary>
	public void Reload()
	{
		using var lAdapter = TableAdapters.MemberPayhistoryTableAdapter;
		// Fill is filtered by PaySequenceNo, so the table only ever holds this one line's history.
		lAdapter.Fill(_loggings, PaySequenceNo);
		Refresh();
	}

	/// <summary>Delete one log row by its id, then reload.</summary>
	public void Delete(int aHistoryId)
	{
		// The connection is disposed before Reload, so the delete runs in its own connection and
		// the refill sees it.
		using (var lConnection = ConnectedUser.GetConnection())
			DLMemberSubscriptionHistory.DeleteById(lConnection, aHistoryId);
		Reload();
	}

	/// <summary>Re-build the in-memory list from the data table, ignoring deleted rows.</summary>
	public void Refresh()
	{
		lock (Lock)
		{
			Items.Clear();
			foreach (STMEMBERPAYHISTORYRow lRow in _loggings.Rows)
			{
				// Rows marked by MemberSubscriptionLogging.Delete stay in the table until
				// refilled; skipping them keeps them out of the list.
				if (lRow.RowState == DataRowState.Deleted) continue;
				Items.Add(new MemberSubscriptionLogging(ConnectedUser, lRow));
			}
		}
	}
}
