/*
 * Keeps the day rows of one scheme in a typed table and mirrors the rows that are not deleted as
 * SchemeDay items in the base list. ResetList rebuilds that list after every change. Add and
 * Delete write to the database at once and then resync. Update renumbers the rows and sends all
 * pending changes, and DeleteAll removes every day of the scheme through the data layer. Lookups
 * read the item list while holding the base Lock.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using static Drabezo.TorveNo.DataLayer.DLFitness;
using Drabezo.TorveNo.DataLayer.DLFitnessTableAdapters;
using Drabezo.TorveNo.DataLayer;
using Microsoft.Data.SqlClient;

namespace Drabezo.TorveNo.BusinessLayer
{
    public class SchemeDays : BaseEnumerable<SchemeDay>
    {
        private readonly STSCHEMEDAYDataTable _data;
        private readonly int _schemeId;

        public int SchemeId
        {
            get { return _schemeId; }
        }

        /// <summary>
        /// Returns the table this collection works on; edits made to its rows are sent by Update.
        /// </summary>
        public STSCHEMEDAYDataTable GetData()
        {
            return _data;
        }

        public SchemeDays(ConnectedUser aConnectedUser, int aSchemeId)
            : base(aConnectedUser)
        {
            _schemeId = aSchemeId;
            _data = new STSCHEMEDAYDataTable();
            using (var ta = TableAdapters.SchemeDayTableAdapter)
            {
                ta.FillBySchemeId(_data, _schemeId);
                ResetList();
            }
        }

        /// <summary>
        /// Uses the supplied table as it is, without loading from the database.
        /// </summary>
        public SchemeDays(ConnectedUser aConnectedUser, int aSchemeId, STSCHEMEDAYDataTable aData)
            : base(aConnectedUser)
        {
            _schemeId = aSchemeId;
            _data = aData;
            ResetList();
        }

        /// <summary>
        /// Each item wraps a row of _data, so edits made through an item change the table that
        /// Update writes.
        /// </summary>
        private void ResetList()
        {
            lock (Lock)
            {
                Items.Clear();
                foreach (STSCHEMEDAYRow row in _data.Rows)
                {
                    if (row.RowState != System.Data.DataRowState.Deleted)
                    {
                        Items.Add(new SchemeDay(ConnectedUser, row));
                    }
                }
            }
        }

        /// <summary>
        /// Replaces any day with that number by a delete followed by an insert, then reloads every
        /// day of the scheme into _data and rebuilds the items.
        /// </summary>
        public void Add(int programSequenceNo, string programName)
        {
            using (var aSchemeDaysTa = TableAdapters.SchemeDayTableAdapter)
            {
                aSchemeDaysTa.Delete(_schemeId, programSequenceNo);
                // An empty or null name is stored as a single space.
                aSchemeDaysTa.Insert(_schemeId, programSequenceNo, String.IsNullOrEmpty(programName) ? " " : programName);
                aSchemeDaysTa.FillBySchemeId(_data, _schemeId);//important to get optimistic concurrency working well
                ResetList();
            }
        }

        /// <summary>
        /// Closes gaps in numbering by sort order; for example, 1, 3 and 4 become 1, 2 and 3. A
        /// number that is not above its position is left unchanged.
        /// </summary>
        public void Update()
        {
            int posInGrid = 1;
            foreach (var aRow in _data.Where(x => x.RowState != System.Data.DataRowState.Deleted).OrderBy(x => x.program_sequence_no))
            {
                if (aRow.program_sequence_no > posInGrid)
                {
                    //fix juist te updaten posities
                    aRow.program_sequence_no = posInGrid;
                }
                posInGrid++;
            }

            using (var aTa = TableAdapters.SchemeDayTableAdapter)
            {
                aTa.Update(_data);
                ResetList();
            }
        }

        /// <summary>
        /// Does nothing when no loaded day has that number. Otherwise it deletes the day in the
        /// database and then removes the matching rows from the table.
        /// </summary>
        public void Delete(int programId)
        {
            //verwijder
            if (!Contains(programId))
            {
                return;
            }
            using (var aSchemeDaysTa = TableAdapters.SchemeDayTableAdapter)
            {
                aSchemeDaysTa.Delete(_schemeId, programId);
                // remove the deleted program from the in-memory data
                foreach (var aRow in _data.Where(x => x.RowState != System.Data.DataRowState.Deleted).OrderBy(x => x.program_sequence_no).ToList())
                {
                    if (aRow.program_sequence_no == programId)
                    {
                        _data.Rows.Remove(aRow);
                    }
                }
                // Accepts changes on the whole table, so any other pending edits are marked as
                // saved as well.
                _data.AcceptChanges();
                ResetList();
            }
        }

        /// <summary>
        /// Deletes the scheme's days in the database, then empties the table and the item list.
        /// </summary>
        public void DeleteAll()
        {
            using (var aConnection = ConnectedUser.GetConnection())
            {
                DLSchemeDays.DeleteBySchemeId(aConnection, _schemeId);
            }

            _data.Clear();
            _data.AcceptChanges();
            ResetList();
        }

        public bool Contains(int programId)
        {
            lock (Lock)
            {
                // Checks the loaded items only, not the database.
                return Items.Any(x => x.SchemeId == _schemeId && x.ProgramSequenceNo == programId);
            }
        }

        public SchemeDay GetSchemeDayByProgramAndSchemeId(int programId)
        {
            lock (Lock)
            {
                // Returns null when no loaded day has that program number.
                return Items.FirstOrDefault(x => x.SchemeId == _schemeId && x.ProgramSequenceNo == programId);
            }
        }

    }
}
