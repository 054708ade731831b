/*
 * GeneralLogging wraps one STLOGGING row and maps null columns to empty strings or default values.
 * GeneralLoggings loads, in a single query, the rows logged within a date window and builds a
 * wrapper per row, optionally filtered by message text. Refresh reapplies a filter to the rows
 * already loaded without querying again, and DeleteAll truncates the whole logging table on the
 * server.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using static Drabezo.TorveNo.DataLayer.DLGeneral;
using Drabezo.TorveNo.DataLayer.DLGeneralTableAdapters;

namespace Drabezo.TorveNo.BusinessLayer
{
    public class GeneralLogging : BusinessObject
    {
        private readonly STLOGGINGRow _row;

        //-----------------------
        public int SequenceNo => _row.seq_no;

        //-----------------------
        public GeneralLogging(ConnectedUser aConnectedUser, STLOGGINGRow aRow)
        {
            ConnectedUser = aConnectedUser;
            _row = aRow;
        }

        //-----------------------
        public GeneralLogType LogType
        {
            get
            {
                // A null log_type gives default(GeneralLogType), which is 0 and matches none of
                // the named values.
                if (_row.Islog_typeNull())
                    return default(GeneralLogType);
                return (GeneralLogType)_row.log_type;
            }
            set => _row.log_type = (int)value;
        }
        
        //-----------------------
        public string LogMessage
        {
            get
            {
                if (!_row.Islog_messageNull())
                    return _row.log_message;
                return string.Empty;
            }
            set
            {
                // Null stores a database null, and the getter then returns an empty string, so
                // null and empty read alike.
                if (value == null)
                    _row.Setlog_messageNull();
                else
                    _row.log_message = value;
            }
        }


        //-----------------------
        public DateTime loggedOn
        {
            get
            {
                return _row.logged_on;
            }
            set
            {
                _row.logged_on = value;
            }
        }

        //-------------------
        public string Host
        {
            get
            {
                if (!_row.IshostNull())
                    return _row.host;
                return string.Empty;
            }
        }

        //-------------------
        public string Source
        {
            get
            {
                if (!_row.IssourceNull())
                    return _row.source;
                return string.Empty;
            }
        }

        //-------------------
        public string OSUserId
        {
            get
            {
                if (!_row.Isos_user_idNull())
                    return _row.os_user_id;
                return string.Empty;
            }
            set
            {
                if (value == null)
                    _row.Setos_user_idNull();
                else
                    _row.os_user_id = value;
            }
        }


        //------------------------
        public bool Delete()
        {
            // Only marks the row deleted; nothing here writes the delete to the database, and the
            // result is always false.
            _row.Delete();
            return false;
        }

        //##########################
        public enum GeneralLogType
        {
            errors = 1,
            warning = 2,
            info = 3,
        }
    }
    public class GeneralLoggings : BaseEnumerable<GeneralLogging>
    {
        private readonly STLOGGINGDataTable _data;
        private readonly int _days;

        public STLOGGINGDataTable GetData()
        {
            return _data;
        }

        //-----------------------
        public GeneralLoggings(ConnectedUser connectedUser, DateTime dateFrom, int days = 1, string filterText = "")
            : base(connectedUser)
        {
            ConnectedUser = connectedUser;
            _days = days;
            using (STLOGGINGTableAdapter lTA = new STLOGGINGTableAdapter(ConnectedUser.ConnectionString))
            {
                // The window runs from dateFrom for _days days; for example, days = 1 from
                // midnight covers that day. Whether the end bound is included is decided by the
                // adapter query.
                _data = lTA.GetDataByLoggedOn(dateFrom, dateFrom.AddDays(_days));
                Refresh(filterText);
            }
        }

        //---------------------
        public void Refresh(string filterText = "")
        {
            lock (Lock)
            {
                Items.Clear();
                if (_data == null)
                    return;

                IEnumerable<STLOGGINGRow> rows;

                // A whitespace-only filter counts as no filter. Otherwise matching is a
                // case-insensitive substring search on the message, and rows with a null message
                // are left out.
                if (!string.IsNullOrWhiteSpace(filterText))
                {
                    rows = _data.Rows.Cast<STLOGGINGRow>()
                        .Where(r => !r.Islog_messageNull()
                                    && r.log_message.IndexOf(filterText, StringComparison.OrdinalIgnoreCase) >= 0);
                }
                else
                {
                    rows = _data.Rows.Cast<STLOGGINGRow>();
                }

                foreach (STLOGGINGRow r in rows)
                {
                    Items.Add(new GeneralLogging(ConnectedUser, r));
                }
            }
        }

        //-----------------------    
        public bool DeleteAll()
        {
            // Truncates the whole server table, not just the loaded window; _data keeps its rows
            // and only Items is cleared, so a later Refresh brings the wrappers back.
            ConnectedUser.ExecuteSQL("TRUNCATE TABLE GENERAL.STLOGGING", true);

            lock (Lock)
            {
                Items.Clear();
            }

            return true;

        }
    }
}
