using Drabezo.TorveNo.DataLayer;

namespace Drabezo.TorveNo.BusinessLayer
{
	/// <summary>
	/// Read-only view over the change history of one suspension; rows are loaded once at
	/// construction and reloaded only through Delete.
	/// </summary>
	public class MemberSuspensionLoggings : BaseEnumerable<ChangeLogging>
	{
		private readonly DLMember.STMEMBERSUSPENDHISTORYDataTable _data = new DLMember.STMEMBERSUSPENDHISTORYDataTable();

		public int SuspensionId { get; }

		public DLMember.STMEMBERSUSPENDHISTORYDataTable GetData()
		{
			return _data;
		}

		/// <summary>
		/// Creates a new collection with the history of a Suspension
		/// </summary>
		/// <param name="aSuspensionId">Identifier of a Suspension</param>
		public MemberSuspensionLoggings(ConnectedUser aConnectedUser, int aSuspensionId)
      :
        base(aConnectedUser)
		{
			SuspensionId = aSuspensionId;

			using (DLMemberTableAdapters.STMEMBERSUSPENDHISTORYTableAdapter dlAdapter = TableAdapters.MemberSUSPENDhistoryTableAdapter)
			{
				dlAdapter.FillBySuspendSequence(_data, SuspensionId);
				Refresh();
			}
		}

		/// <summary>
		/// Deletes Suspension history
		/// </summary>
		/// <param name="aHistoryId">Identifier of a Suspensionhistory</param>
		/// <returns>
		///   <c>true</c> if the specified aHistoryId exists; otherwise, <c>false</c>.
		/// </returns>
		public bool Delete(int aHistoryId)
		{
			System.Data.DataRow lEmHistoryRow = BusinessObject.FindHistoryRow(_data, "history_sequence", aHistoryId);
			if (lEmHistoryRow == null)
			{
				return false;
			}

			// Marks the row as deleted rather than removing it, so the adapter's Update can issue
			// the DELETE for it.
			lEmHistoryRow.Delete();

			using (DLMemberTableAdapters.STMEMBERSUSPENDHISTORYTableAdapter dlAdapter = TableAdapters.MemberSUSPENDhistoryTableAdapter)
			{
				dlAdapter.Update(_data);
				Refresh();
				return true;
			}
		}

		/// <summary>
		/// Refreshes this Suspension with the latest values from the database.
		/// </summary>
		public void Refresh()
		{
			lock (Lock)
			{
				Items.Clear();

				foreach (System.Data.DataRow row in _data.Rows)
				{
					// Deleted rows stay in the table until the changes are accepted, so they are
					// skipped to keep the list in step with the database.
					if (row.RowState != System.Data.DataRowState.Deleted)
					{
						Items.Add(new ChangeLogging(ConnectedUser, row));
					}
				}
			}
		}
	}
}
