/*
 * Presents one fetched change-log row as a read-only entry: who changed what, the old and new
 * text, when, and its sequence and owner numbers. Each property reads the wrapped row on every
 * access, and a column missing from the table or holding NULL reads as empty, zero or
 * DateTime.MinValue rather than throwing.
 */
using System;
using System.Data;
using Drabezo.TorveNo.DataLayer;

namespace Drabezo.TorveNo.BusinessLayer
{
    public class ChangeLogging : BusinessObject, IChangeLogging
    {
        private readonly DataRow _row;

        public ChangeLogging(ConnectedUser aConnectedUser, DataRow aRow)
        {
            // ConnectedUser is set on the base class here, since the base helpers read everything
            // through it.
            ConnectedUser = aConnectedUser;
            _row = aRow;
        }

        private string Text(string aColumn)
        {
            if (!_row.Table.Columns.Contains(aColumn) || _row[aColumn] == DBNull.Value)
            {
                return string.Empty;
            }
            return Convert.ToString(_row[aColumn]);
        }

        public string CreatedBy
        {
            get { return Text("emp_name"); }
        }

        public string ValueType
        {
            get { return Text("value_type"); }
        }

        public string OldValue
        {
            get { return Text("old_value"); }
        }

        public string NewValue
        {
            get { return Text("new_value"); }
        }

        public DateTime CreatedOn
        {
            get
            {
                if (!_row.Table.Columns.Contains("logged_on") || _row["logged_on"] == DBNull.Value)
                {
                    return DateTime.MinValue;
                }
                return Convert.ToDateTime(_row["logged_on"]);
            }
        }

        public int Id
        {
            get { return Number("history_sequence_no"); }
        }

        public int OwnerId
        {
            get { return Number("owner_id"); }
        }

        private int Number(string aColumn)
        {
            // A value that is present but not numeric still makes Convert.ToInt32 throw.
            if (!_row.Table.Columns.Contains(aColumn) || _row[aColumn] == DBNull.Value)
            {
                return 0;
            }
            return Convert.ToInt32(_row[aColumn]);
        }
    }
}
