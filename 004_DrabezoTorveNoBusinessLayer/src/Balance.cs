/*
 * Wraps one row of the balance table as a business object whose properties read and write that
 * row's columns directly. A balance is either built around a row that a caller already holds,
 * which lets edits show up in that table's change tracking, or loaded by id with its own query.
 * Nullable columns are exposed as nullable .NET types through the row's null-test and null-set
 * methods. Setters change only the row in memory and write nothing to the database themselves.
 */
using System;

using Drabezo.TorveNo.DataLayer;

namespace Drabezo.TorveNo.BusinessLayer
{
	public class Balance : BusinessObject
	{
		/// <summary>
		/// The row behind every property. When it comes from a shared table, such as the one in
		/// Balances, edits made here are seen by that table.
		/// </summary>
		private readonly DLPos.STBALANCERow mRow;
		public enum BalanceType
		{
			NoAction = 0,
			Warning = 1,
			Mandatory = 2
		}

		public int Id
		{
			get
			{
				return this.mRow.balance_id;
			}
		}

		public Balance(TorveNo.BusinessLayer.ConnectedUser aConnectedUser, DLPos.STBALANCERow aRow)
		{
			this.ConnectedUser = aConnectedUser;
			this.mRow = aRow;
		}

		public Balance(TorveNo.BusinessLayer.ConnectedUser aConnectedUser, int aBalanceId)
		{
			this.ConnectedUser = aConnectedUser;
			using (DLPosTableAdapters.STBALANCETableAdapter tTA = this.TableAdapters.BalanceTableAdapter)
			{
				DLPos.STBALANCEDataTable tData = tTA.GetDataById(aBalanceId);
				if (tData.Rows.Count == 0)
				{
					// An id with no row fails with BalanceNotFound. If the query returned several
					// rows, the first one would be used.
					throw new BLException(ReturnCodes.BalanceNotFound);
				}
				this.mRow = (DLPos.STBALANCERow)tData.Rows[0];
			}
		}

		public int PosPointId
		{
			get
			{
				return this.mRow.pos_point_id;
			}
			set
			{
				this.mRow.pos_point_id = value;
			}
		}


		public int OwnerId
		{
			get
			{
				return this.mRow.owner_id;
			}
			set
			{
				this.mRow.owner_id = value;
			}
		}

		public string StartCreatedBy
		{
			get
			{
				return this.mRow.start_created_by;
			}
			set
			{
				this.mRow.start_created_by = value;
			}
		}

		public string EndCreatedBy
		{
			get
			{
				return this.mRow.end_created_by;
			}
			set
			{
				this.mRow.end_created_by = value;
			}
		}

		public DateTime StartDate
		{
			get
			{
				return this.mRow.start_date;
			}
			set
			{
				this.mRow.start_date = value;
			}
		}

		/// <summary>
		/// A DBNull end date comes back as null, so a balance that has not been closed reads as
		/// null. Setting null writes DBNull back to the column.
		/// </summary>
		public DateTime? EndDate
		{
			get
			{
				if (!this.mRow.Isend_dateNull())
				{
					return new DateTime?(this.mRow.end_date);
				}
				return null;
			}
			set
			{
				if (value != null)
				{
					this.mRow.end_date = value.Value;
					return;
				}
				this.mRow.Setend_dateNull();
			}
		}

		/// <summary>
		/// Maps the amount column both ways: DBNull reads as null, and assigning null stores DBNull
		/// rather than 0.
		/// </summary>
		public decimal? StartAmount
		{
			get
			{
				if (this.mRow.Isstart_amountNull())
				{
					return null;
				}
				return this.mRow.start_amount;
			}
			set
			{
				if (value == null)
				{
					this.mRow.Setstart_amountNull();
					return;
				}
				this.mRow.start_amount = value.Value;
			}
		}

		public decimal? EndAmount
		{
			get
			{
				if (this.mRow.Isend_amountNull())
				{
					return null;
				}
				return this.mRow.end_amount;
			}
			set
			{
				if (value == null)
				{
					this.mRow.Setend_amountNull();
					return;
				}
				this.mRow.end_amount = value.Value;
			}
		}
	}
}
