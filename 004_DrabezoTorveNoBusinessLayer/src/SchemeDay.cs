/*
 * Wraps one scheme day row, holding a scheme id, a program sequence number and a description, and
 * writes that row back through the day table adapter on Update.
 */
using static Drabezo.TorveNo.DataLayer.DLFitness;
using Drabezo.TorveNo.DataLayer.DLFitnessTableAdapters;

namespace Drabezo.TorveNo.BusinessLayer
{
	public class SchemeDay : BusinessObject
	{
	    private readonly STSCHEMEDAYRow mRow;

        /// <summary>
        /// aId is passed to FillBySchemeId, so it is used as a scheme id. The constructor throws
        /// SchemeDayNotFound unless that scheme has exactly one day row.
        /// </summary>
        public SchemeDay(ConnectedUser aConnectedUser, int aId)
		{
			ConnectedUser = aConnectedUser;
            STSCHEMEDAYDataTable tabel = new STSCHEMEDAYDataTable();
            using (var ta = TableAdapters.SchemeDayTableAdapter)
            {
                ta.FillBySchemeId(tabel, aId);
                if (tabel.Rows.Count != 1)
                {
                    throw new BLException(ReturnCodes.SchemeDayNotFound);
                }
                mRow= tabel[0];
            }
		}

        public SchemeDay(ConnectedUser aConnectedUser, STSCHEMEDAYRow aRow)
        {
            ConnectedUser = aConnectedUser;
            mRow = aRow;
        }

		public int SchemeId
		{
            get { return mRow.scheme_id; }
            set { mRow.scheme_id = value; }
		} 

        public int ProgramSequenceNo
		{
            get { return mRow.program_sequence_no; }
            set { mRow.program_sequence_no = value; }
		}

        public string Description
        {
            get { return mRow.description; }
            // Passed through Truncate with a limit of 100.
            set { mRow.description = Truncate(value, 100); }
        }

        public void Update()
        {
            using (var aDaysTa = TableAdapters.SchemeDayTableAdapter)
            {
                // Writes only this row's pending changes; the other day rows in the same table are
                // not touched.
                aDaysTa.Update(mRow);
            }
        }
	}
}
