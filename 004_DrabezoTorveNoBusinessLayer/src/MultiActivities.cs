using static Drabezo.TorveNo.DataLayer.DLPlanner;
using Drabezo.TorveNo.DataLayer.DLPlannerTableAdapters;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Drabezo.TorveNo.BusinessLayer
{
	/// <summary>
	/// Collection of MultiActivity objects (booking of multiple courts for a simple activity).
	/// </summary>
	public class MultiActivities : BusinessObject, IEnumerable, IEnumerator
	{
		STMULTISETDataTable mData;
		List<MultiActivity> mList;

		int iIndex = 0;
		int iCount = 0;

		/// <summary>
		/// Constructor of MultiActivities
		/// </summary>
		/// <param name="aConnectedUser"></param>
		public MultiActivities(ConnectedUser aConnectedUser)
		{
			ConnectedUser = aConnectedUser;
			this.Refresh();
		}

		/// <summary>
		/// Reloads the MultiActivities from database.
		/// </summary>
		public void Refresh()
		{
			mData = new STMULTISETDataTable();
			ConnectedUser.TableAdapters.MultiSetTableAdapter.Fill(mData);

			// iCount is the last valid index, not the row count: 5 rows give 4, an empty table
			// gives -1 and MoveNext returns false at once.
			iCount = mData.Rows.Count - 1;
			// Starts before the first element; Current is only valid after MoveNext has returned
			// true.
			iIndex = -1;

			// The list is rebuilt from the new table so list indexes match the enumerator range.
			ResetList();
		}

		/// <summary>
		/// Returns MultiActivities from database table (STMULTISET).
		/// </summary>
		/// <returns></returns>
		public STMULTISETDataTable GetData()
		{
			return mData;
		}

		/// <summary>
		/// Returns list of MultiActivity objects.
		/// </summary>
		public List<MultiActivity> MultiActivityList
		{
			get
			{
				return mList;
			}
		}

		internal void ResetList()
		{
			mList = new List<MultiActivity>();
			foreach (STMULTISETRow row in GetData())
			{
				mList.Add(new MultiActivity(ConnectedUser, row));
			}
		}
		
		/// <summary>
		/// Returns if an MultiActivity with a given Id exists (true) or not (false).
		/// </summary>
		/// <param name="aId"></param>
		/// <returns></returns>
		public bool Contains(int aId)
		{
			// Looks up the table by primary key, while FindById searches the object list.
			return mData.FindBymulti_set_id(aId) != null;
		}

		/// <summary>
		/// Returns MultiActivity object of given Id, null if not found.
		/// </summary>
		/// <param name="aId"></param>
		/// <returns>Specified MultiActivity, null if not found</returns>
		public MultiActivity FindById(int aId)
		{
			foreach (MultiActivity ma in mList)
			{
				if (ma.Id == aId) return ma;
			}
			return null;
		}

		/// <summary>
		/// Returns list of MultiActivity objects which belong to the same MultiActivityGroup.
		/// </summary>
		/// <param name="aGroupId">Group Id of MultiActivityGroup</param>
		/// <returns>List of MultiActivity objects</returns>
		public List<MultiActivity> FindByGroupId(int aGroupId)
		{
			List<MultiActivity> lList = new List<MultiActivity>();
			foreach (MultiActivity ma in mList)
			{
				// Returns an empty list, never null, when no activity has the group id.
				if (ma.GroupId == aGroupId)
				{
					lList.Add(ma);
				}
			}
			return lList;
		}

		/// <summary>
		/// Returns number of existing MultiActivity objects.
		/// </summary>
		public int Count
		{
			get { return mData.Rows.Count; }
		}

		/// <summary>
		/// Returns this
		/// </summary>
		/// <returns></returns>
		public IEnumerator GetEnumerator()
		{
			// The collection is its own enumerator, so every foreach restarts the same index;
			// nested or concurrent loops over one instance interfere.
			iIndex = -1;
			return this;
		}

		/// <summary>
		/// Returns Current element of Enumerator.
		/// </summary>
		public Object Current
		{
			get { return mList[iIndex]; }
		}

		/// <summary>
		/// Sets current item to the next element of Enumerator.
		/// </summary>
		/// <returns></returns>
		public bool MoveNext()
		{
			bool bReturn = false;
			// Stops at iCount, taken at Refresh; items added to mList afterwards are not
			// enumerated.
			if (iIndex < iCount)
			{
				iIndex++;
				bReturn = true;
			}
			else
				bReturn = false;
			return bReturn;
		}

		/// <summary>
		/// Resets Enumerator Index.
		/// </summary>
		public void Reset()
		{
			iIndex = -1;
		}
	}
}
