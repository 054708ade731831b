/*
 * Wraps one STSETSTATUS data row and exposes its set id, status id and two optional reduction
 * values as properties that read from and write to that row directly. It is built either by
 * loading the row by set id through the table adapter or from a row the caller already holds.
 * Setters only change the row in memory; nothing here saves it.
 */
using System.Web;
using System.Resources;
using Drabezo.TorveNo.DataLayer;
using Microsoft.Data.SqlClient;
using Drabezo.TorveNo.BusinessLayer.Automation;

namespace Drabezo.TorveNo.BusinessLayer.Planner
{
	public class ActivityStatus : BusinessObject
	{

		#region Property declarations

		// The following fields form a public property
		#region Id (of type string)
		
		private readonly DLPlanner.STSETSTATUSRow mRow ;

		public string Id
		{
			get { return mRow.set_id; }
			set { mRow.set_id = value; }
		}

		#endregion Id (of type string)

		// The following fields form a public property
		#region StatusId (of type int)
		
		public int StatusId
		{
			get { return mRow.STATUS_id; }
			set { mRow.STATUS_id = value; }
		}

		#endregion StatusId (of type int)

		#endregion Property declarations

        /// <summary>
        /// Needs exactly one matching row; zero or several rows throw BLException with
        /// StatusNotFound.
        /// </summary>
        public ActivityStatus(ConnectedUser aConnectedUser, string aSetId)
        {
            this.ConnectedUser = aConnectedUser;
			using(DLPlannerTableAdapters.STSETSTATUSTableAdapter vAdapter = this.TableAdapters.SetStatusTableAdapter)
			{
				DLPlanner.STSETSTATUSDataTable vDataTable = vAdapter.GetDataById(aSetId);
				if(vDataTable.Rows.Count != 1)
				{
					throw new BLException(ReturnCodes.StatusNotFound);
				}
				mRow = (DLPlanner.STSETSTATUSRow)vDataTable.Rows[0];
			}
        }

        /// <summary>
        /// Keeps the caller's row reference, so setters change that same row.
        /// </summary>
        public ActivityStatus(ConnectedUser aConnectedUser, DLPlanner.STSETSTATUSRow aRow)
        {
            this.ConnectedUser = aConnectedUser;
            mRow = aRow;
        }

		public decimal? ReductionAmount
		{
			get
			{
				// The typed column getter throws on DBNull, so the null check must come first.
				if (mRow.Isreduction_amountNull())
				{
					return null;
				}
				else
				{
					return mRow.reduction_amount;
				}
			}
			set
			{
				// A null value is stored as DBNull through Setreduction_amountNull, not as zero.
				if (value.HasValue)
				{
					mRow.reduction_amount = value.Value;
				}
				else
				{
					mRow.Setreduction_amountNull();
				}
			}
		}

		public decimal? ReductionPercentage
		{
			get
			{
				if (mRow.Isreduction_percNull())
				{
					return null;
				}
				else
				{
					return mRow.reduction_perc;
				}
			}
			set
			{
				if (value.HasValue)
				{
					mRow.reduction_perc = value.Value;
				}
				else
				{
					mRow.Setreduction_percNull();
				}
			}
		}
	}
}
