/*
 * Keeps a typed table of balance rows and mirrors its non-deleted rows into Items as Balance
 * objects that share those rows. AddNew, Delete and edits made through the Balance setters are
 * tracked by the table, IsChanged reports whether any are pending, and Update writes them to the
 * database. InsertStartAmount and UpdateEndAmount instead write straight through the table adapter
 * and clear ConnectedUser.Balance. GetBalance and GetForDay run their own queries and return
 * single results or lists.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Drabezo.TorveNo.DataLayer;
using System.Data;

namespace Drabezo.TorveNo.BusinessLayer
{
	public class Balances : BaseEnumerable<Balance>
	{
		/// <summary>
		/// The backing table that ResetList reads from. GetBalance replaces it with whatever its
		/// last query returned.
		/// </summary>
		private DLPos.STBALANCEDataTable _data;

		public DLPos.STBALANCEDataTable GetData
		{
			get { return _data; }
			set { _data = value; }
		}


		public Balances(ConnectedUser aConnectedUser)
			: base(aConnectedUser)
		{
			_data = new DLPos.STBALANCEDataTable();
			using (DLPosTableAdapters.STBALANCETableAdapter tTA = this.TableAdapters.BalanceTableAdapter)
			{
				tTA.Fill(_data);
				this.ResetList();
			}
		}


		public Balances(ConnectedUser aConnectedUser, DateTime aDay, int aPosPointId, int aOwnerId)
			: base(aConnectedUser)
		{
			_data = new DLPos.STBALANCEDataTable();
			using (DLPosTableAdapters.STBALANCETableAdapter tTA = this.TableAdapters.BalanceTableAdapter)
			{
				// Passes the midnight of aDay and the midnight of the next day. For example, 14:30
				// on a given day becomes the range from 00:00 on that day to 00:00 on the day
				// after.
				tTA.FillByStartDate(_data, aDay.Date, aDay.Date.AddDays(1), aPosPointId, aOwnerId);
				this.ResetList();
			}
		}


		public bool IsChanged
		{
			get
			{
				// GetChanges returns null when no row is added, modified or deleted, so both the
				// null check and the count are needed.
				DataTable tChanges = _data.GetChanges();
				return tChanges != null && tChanges.Rows.Count > 0;
			}
		}



		public Balance AddNew(int aPosPointId, int aOwnerId, DateTime aDay, string aEmployee)
		{
			// A new row starts with an amount of 0 and a date cut to midnight. A null employee is
			// stored as an empty string in both the start and end creator fields. The row exists
			// in the database only after Update.
			DLPos.STBALANCERow tRow = _data.NewSTBALANCERow();
			tRow.owner_id = aOwnerId;
			tRow.start_amount = 0;
			tRow.start_date = aDay.Date;
			tRow.pos_point_id = aPosPointId;
			tRow.start_created_by = (aEmployee ?? string.Empty);
			tRow.end_created_by = (aEmployee ?? string.Empty);
			_data.Rows.Add(tRow);
			ResetList();
			return new Balance(ConnectedUser, tRow);
		}

		//Hulp routines

		private void ResetList()
		{
			// Rebuilds Items under the shared lock. Deleted rows are skipped because reading their
			// current values throws.
			lock (Lock)
			{
				Items.Clear();
				foreach (DLPos.STBALANCERow tDlRow in _data.Rows)
				{
					if (tDlRow.RowState != DataRowState.Deleted)
					{
						Items.Add(new Balance(ConnectedUser, tDlRow));
					}
				}
			}
		}

		public void Update()
		{
			using (DLPosTableAdapters.STBALANCETableAdapter tTA = this.TableAdapters.BalanceTableAdapter)
			{
				tTA.Update(_data);
			}
		}

		public bool Delete(int aId)
		{
			// An unknown id changes nothing, yet the method still returns true. A found row is
			// only marked deleted until Update removes it.
			DataRow tDr = _data.FindBybalance_id(aId);
			if (tDr != null)
			{
				tDr.Delete();
			}
			ResetList();
			return true;
		}

		/// <summary>
		/// With a balance form, an open balance (no end date) returns (it, false), otherwise the
		/// last balance returns (it, true), otherwise (null, false). Without a form, only an open
		/// balance is looked up, and it returns (it, true). Items is not rebuilt here.
		/// </summary>
		public (Balance Balance, bool IsVersion) GetBalance(int aPosPointId, int aOwnerId, bool aHasBalanceForm)
		{
			_data = new DLPos.STBALANCEDataTable();
			using (DLPosTableAdapters.STBALANCETableAdapter tTA = this.TableAdapters.BalanceTableAdapter)
			{
				if (aHasBalanceForm)
				{
					_data = tTA.GetDataByNoEndDate(aPosPointId, aOwnerId);
					if (_data.Rows.Count > 0)
					{
						return (
							new Balance(ConnectedUser, (DLPos.STBALANCERow)_data.Rows[0]),
							false
						);
					}
					using (DLPosTableAdapters.STBALANCETableAdapter tTA2 = ConnectedUser.TableAdapters.BalanceTableAdapter)
					{
						_data = tTA2.GetDataByLastBalance(aPosPointId, aOwnerId);
						if (_data.Rows.Count > 0)
						{
							return (
								new Balance(ConnectedUser, (DLPos.STBALANCERow)_data.Rows[0]),
								true
							);
						}
					}
					return (null, false);
				}
				using (DLPosTableAdapters.STBALANCETableAdapter tTA2 = ConnectedUser.TableAdapters.BalanceTableAdapter)
				{
					_data = tTA2.GetDataByNoEndDate(aPosPointId, aOwnerId);
					if (_data.Rows.Count > 0)
					{
						return (
							new Balance(ConnectedUser, (DLPos.STBALANCERow)_data.Rows[0]),
							true
						);
					}
				}
			}
			return (null, false);
		}

		public List<Balance> GetForDay(int aPosPointId, int aOwnerId, DateTime aDay)
		{
			List<Balance> tRes = new List<Balance>();
			DLPos.STBALANCEDataTable tData = new DLPos.STBALANCEDataTable();
			using (DLPosTableAdapters.STBALANCETableAdapter tTA = this.TableAdapters.BalanceTableAdapter)
			{
				// Loads the whole table and then filters in memory by pos point, owner and
				// calendar day of the start date. The result is sorted by StartDate.
				tTA.Fill(tData);
				foreach (DLPos.STBALANCERow tDlRow in tData.Rows)
				{
					if (tDlRow.RowState != DataRowState.Deleted &&
						tDlRow.pos_point_id == aPosPointId &&
						tDlRow.owner_id == aOwnerId)
					{
						if (tDlRow.start_date.Date == aDay.Date)
						{
							tRes.Add(new Balance(ConnectedUser, tDlRow));
						}
					}
				}
				return tRes.OrderBy(x => x.StartDate).ToList();
			}
		}

		public void InsertStartAmount(int aPosPointId, int aOwnerId, decimal? aStartAmount, DateTime aStartDate, string aStartCreatedBy)
		{
			using (DLPosTableAdapters.STBALANCETableAdapter tTA = this.TableAdapters.BalanceTableAdapter)
			{
				tTA.InsertStartAmount(aPosPointId, aOwnerId, aStartAmount, aStartDate, aStartCreatedBy);
				// The cached ConnectedUser.Balance is cleared after the direct write. ResetList
				// rebuilds Items from _data as it is held in memory, because the table is not
				// refilled here.
				ConnectedUser.Balance = null;
				ResetList();
			}
		}

		public void UpdateEndAmount(decimal? aEndAmount, DateTime? aEndDate, string aEndCreatedBy, int aBalanceId)
		{
			using (DLPosTableAdapters.STBALANCETableAdapter tTA = this.TableAdapters.BalanceTableAdapter)
			{
				tTA.UpdateEndAmount(aEndAmount, aEndDate, aEndCreatedBy, aBalanceId);
				ConnectedUser.Balance = null;
				ResetList();
			}
		}
	}
}
