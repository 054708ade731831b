/*
 * Wraps each point-of-sale station row in a PosPoint, whose properties read and write the row's
 * display, printing and auto start/close settings directly, and keeps all such rows in one
 * PosPoints table. Changes stay in the row until Update on a point or on the collection saves them
 * through the table adapter, which is then followed by change-log entries. Auto close and start
 * times are stored as "hours:minutes" text, with a second value used on Saturdays and Sundays, and
 * are matched against ConnectedUser.Now to the minute. After each load and save, the collection
 * rebuilds its list under Lock and skips rows marked deleted.
 */
using System;
using System.Collections.Generic;
using System.Data;
using static Drabezo.TorveNo.DataLayer.DLPos;
using Drabezo.TorveNo.DataLayer.DLPosTableAdapters;

namespace Drabezo.TorveNo.BusinessLayer
{
    public class PosPoint : BusinessObject, IEntity
    {
        /// <summary>
        /// Every property reads and writes this row, so nothing reaches the database until Update
        /// runs.
        /// </summary>
        private readonly STPOSPOINTRow mRow;
        public int Id => mRow.post_point_id;
        /// <summary>
        /// Starts at yesterday's date, so AutoStarted reads false until it is set to true.
        /// </summary>
        private DateTime mAutoStarted = DateTime.Today.AddDays(-1);

        public PosPoint(ConnectedUser aConnectedUser, int aId)
        {
            ConnectedUser = aConnectedUser;

            using (var ta = TableAdapters.PosPointTableAdapter)
            {
                var data = ta.GetDataById(aId);
                // An unknown id raises BLException with PosPointNotFound instead of giving an
                // empty object.
                if (data.Rows.Count == 0) throw new BLException(ReturnCodes.PosPointNotFound);
                mRow = (STPOSPOINTRow)data.Rows[0];
            }
        }

        /// <summary>
        /// Keeps a reference to the caller's row, so edits made through this object land in the
        /// table that owns the row.
        /// </summary>
        public PosPoint(ConnectedUser aConnectedUser, STPOSPOINTRow aRow)
        {
            ConnectedUser = aConnectedUser;
            mRow = aRow;
        }

        public Balance.BalanceType BalanceType
        {
            get => (Balance.BalanceType)mRow.balance_type;
            set => mRow.balance_type = (int)value;
        }

        public string Description
        {
            get => mRow.pos_point_name;
            // The value goes through Truncate with a limit of 50 before it is stored.
            set => mRow.pos_point_name = Truncate(value, 50);
        }

        public bool ShowTables
        {
            get => mRow.show_tables;
            set => mRow.show_tables = value;
        }

        public bool ShowStock
        {
            get => mRow.show_stock;
            set => mRow.show_stock = value;
        }

        public bool ShowSubscriptions
        {
            get => mRow.show_subscriptions;
            set => mRow.show_subscriptions = value;
        }

        public bool ShowOrders
        {
            get => mRow.show_orders;
            set => mRow.show_orders = value;
        }

        public int DefaultEmployeeId
        {
            get => mRow.default_emp_id;
            set => mRow.default_emp_id = value;
        }

        public int LayoutId
        {
            get => mRow.layout_id;
            set => mRow.layout_id = value;
        }

        public PosLayout Layout => GetPosLayout();

        public PosLayout GetPosLayout()
        {
            // Gives null when ConnectedUser.PosLayouts is null. FindById decides what an unknown
            // LayoutId gives.
            return ConnectedUser.PosLayouts?.FindById(LayoutId);
        }

        public bool PrintTicket
        {
            get => mRow.print_ticket;
            set => mRow.print_ticket = value;
        }

        public string TicketPrinter
        {
            // A null column reads as an empty string. The setter stores the value as given.
            get => mRow.Isticket_printerNull() ? string.Empty : mRow.ticket_printer;
            set => mRow.ticket_printer = value;
        }

        public bool Maximize
        {
            get => mRow.maximize;
            set => mRow.maximize = value;
        }

        public bool ShowBorder
        {
            get => mRow.show_border;
            set => mRow.show_border = value;
        }

        public bool HideTaskbar
        {
            get => mRow.hide_taskbar;
            set => mRow.hide_taskbar = value;
        }

        public ReceptionType ReceptionType
        {
            // A null column maps to NoReception. Any other stored number is cast straight to the
            // enum.
            get => mRow.Isreception_typeNull() ? ReceptionType.NoReception : (ReceptionType)mRow.reception_type;
            set => mRow.reception_type = (int)value;
        }

        public AutoCloseTask AutoCloseTask
        {
            get
            {
                // Stored numbers map as 1 shutdown, 2 restart, 3 none and 4 logoff. Any other
                // value, including the 0 that AddNew writes, maps to CloseApplication.
                switch (mRow.auto_close_task)
                {
                    case 1: return AutoCloseTask.ShutdownPC;
                    case 2: return AutoCloseTask.RestartPC;
                    case 3: return AutoCloseTask.None;
                    case 4: return AutoCloseTask.Logoff;
                    default: return AutoCloseTask.CloseApplication;
                }
            }
            set => mRow.auto_close_task = (int)value;
        }

        public bool AutoCloseApplicationEnabled
        {
            get
            {
                if (mRow.Isauto_close_appNull()) return false;
                // Needs a close time that contains a colon and a non-negative task code. A null
                // close time reads as disabled, and the weekend time plays no part here.
                return mRow.auto_close_app.Contains(":") & mRow.auto_close_task >= 0;
            }
        }

        public DateTime AutoCloseApplicationTime
        {
            get
            {
                if (AutoCloseApplicationEnabled)
                {
                    DateTime myControlTime = System.DateTime.Today;
                    // The hour is the text before the first colon and the minutes are all the text
                    // after it. For example, "22:30" gives 22 and 30, so the result is today at
                    // 22:30.
                    var hours = Convert.ToInt32(mRow.auto_close_app.Substring(0, mRow.auto_close_app.IndexOf(":")));
                    var minutes = Convert.ToInt32(mRow.auto_close_app.Substring(mRow.auto_close_app.IndexOf(":") + 1));
                    myControlTime = myControlTime.AddHours(hours);
                    myControlTime = myControlTime.AddMinutes(minutes);
                    return myControlTime;
                }
                // When disabled, the result is DateTime.MinValue.
                return default;
            }
        }

        public string AutocloseApplicationString
        {
            get => mRow.auto_close_app;
            set => mRow.auto_close_app = value;
        }

        public string AutocloseApplicationWeekEndString
        {
            get => mRow.auto_close_app_2;
            set => mRow.auto_close_app_2 = value;
        }

        /// <summary>
        /// Enabled is judged from the weekday value; a missing weekend value falls back to the
        /// weekday time.
        /// </summary>
        public DateTime AutoCloseApplicationTimeWeekEnd
        {
            get
            {
                if (AutoCloseApplicationEnabled)
                {
                    if (mRow.Isauto_close_app_2Null()) return AutoCloseApplicationTime;
                    DateTime myControlTime = System.DateTime.Today;
                    // Parsed the same way as AutoCloseApplicationTime, but from the weekend text.
                    var hours = Convert.ToInt32(mRow.auto_close_app_2.Substring(0, mRow.auto_close_app_2.IndexOf(":")));
                    var minutes = Convert.ToInt32(mRow.auto_close_app_2.Substring(mRow.auto_close_app_2.IndexOf(":") + 1));
                    myControlTime = myControlTime.AddHours(hours);
                    myControlTime = myControlTime.AddMinutes(minutes);
                    return myControlTime;
                }
                return default;
            }
        }

        
        public bool AutoCloseApplicationNow
        {
            get
            {
                // Both a start MAC address and a weekday close time must be set before any close
                // is reported.
                if (mRow.Isauto_start_macNull()) return false;
                if (mRow.Isauto_close_appNull()) return false;
                // A stored "22:00" becomes "22:0"; the time still compares equal, but this rewrites
                // the row, so a later Update saves the shortened text.
                if (mRow.auto_close_app.EndsWith(":00"))
                {
                    mRow.auto_close_app = mRow.auto_close_app.Replace(":00", ":0");
                }

                // On Saturday and Sunday the weekend time is used when it is set.
                if (ConnectedUser.Now.DayOfWeek == DayOfWeek.Saturday | ConnectedUser.Now.DayOfWeek == DayOfWeek.Sunday)
                {
                    if (mRow.Isauto_close_app_2Null())
                    {
                        // Times are compared by their parsed hours and minutes, so padded and
                        // unpadded text match alike.
                        return IsNowTime(mRow.auto_close_app);
                    }
                    if (mRow.auto_close_app_2.EndsWith(":00"))
                    {
                        mRow.auto_close_app_2 = mRow.auto_close_app_2.Replace(":00", ":0");
                    }
                    
                    return IsNowTime(mRow.auto_close_app_2);
                }
                // Weekdays always use the weekday time. The result is true for the whole matching
                // minute, so a caller that polls more than once in that minute sees true each
                // time.
                return IsNowTime(mRow.auto_close_app);
            }
        }

        public bool AutoStartApplicationNow
        {
            get
            {
                // Once AutoStarted is true today, no further start is reported until the date
                // changes.
                if (AutoStarted) return false;
                if (mRow.Isauto_start_macNull()) return false;
                if (mRow.Isauto_start_appNull()) return false;
                // The ":00" rewrite also changes the stored start time, as it does the close time.
                if (mRow.auto_start_app.EndsWith(":00"))
                {
                    mRow.auto_start_app = mRow.auto_start_app.Replace(":00", ":0");
                }

                if (ConnectedUser.Now.DayOfWeek == DayOfWeek.Saturday | ConnectedUser.Now.DayOfWeek == DayOfWeek.Sunday)
                {
                    if (mRow.Isauto_start_app_2Null())
                    {
                        return IsNowTime(mRow.auto_start_app);
                    }
                    if (mRow.auto_start_app_2.EndsWith(":00"))
                    {
                        mRow.auto_start_app_2 = mRow.auto_start_app_2.Replace(":00", ":0");
                    }

                    return IsNowTime(mRow.auto_start_app_2);
                }
                return IsNowTime(mRow.auto_start_app);
            }
        }

        public bool AutoStarted
        {
            // Only the date is compared, so a true value lapses at midnight without any reset.
            get => mAutoStarted.Date == System.DateTime.Today;
            set
            {
                if (value)
                {
                    mAutoStarted = System.DateTime.Today;
                }
                else
                {
                    // Setting false moves the stamp back to yesterday, which is the same state as
                    // a new object.
                    mAutoStarted = System.DateTime.Today.AddDays(-1);
                }

            }

        }

        public string AutoStartMacAddress
        {
            get => mRow.Isauto_start_macNull() ? string.Empty : mRow.auto_start_mac;
        }

        private bool IsNowTime(string aTime)
        {
            // For example, "7:05" splits into "7" and "05", both parse, and the result is true
            // when Now is 07:05. Text with no colon, more than one colon or non-numeric parts
            // gives false instead of throwing.
            var parts = aTime.Split(':');
            return parts.Length == 2
                && int.TryParse(parts[0], out var hours)
                && int.TryParse(parts[1], out var minutes)
                && ConnectedUser.Now.Hour == hours
                && ConnectedUser.Now.Minute == minutes;
        }

        /// <summary>
        /// Builds a new log view on every read, keyed by "POSPOINT" and this point's id.
        /// </summary>
        public ChangeLoggings Loggings => new ChangeLoggings(ConnectedUser, "POSPOINT", Id);
        
        public ReturnModel Update(string aEmployee = "")
        {
            // The state and the change list are both taken before ta.Update, because saving
            // accepts the row's changes and resets its state to Unchanged.
            var isNew = mRow.RowState == DataRowState.Added || mRow.RowState == DataRowState.Detached;
            var changes = CollectRowChanges(mRow);
            using (var ta = TableAdapters.PosPointTableAdapter)
            {
                ta.Update(mRow);
                if (isNew)
                {
                    // A new point is logged as an add, with an empty old value and the description
                    // as the new value.
                    WriteChangeLog("POSPOINT", Id, aEmployee, Translate("BtnAdd"), string.Empty, Description);
                }
                else
                {
                    WriteChangeLog("POSPOINT", Id, aEmployee, changes);
                }
                return new ReturnModel();
            }
        }

        public bool Delete(string aEmployee = "")
        {
            using (var ta = TableAdapters.PosPointTableAdapter)
            {
                // Deletes by id directly in the database and leaves the row in any loaded
                // collection. The log records the description as the old value.
                ta.Delete(Id);
                WriteChangeLog("POSPOINT", Id, aEmployee, Translate("btnRemove"), Description, string.Empty);
                return true;
            }
        }
    }

    public class PosPoints : BaseEntities<PosPoint>
    {
        /// <summary>
        /// Holds all rows of the collection, and every PosPoint in Items wraps one of them.
        /// </summary>
        private STPOSPOINTDataTable _data;

        protected override string TitleKey => "lblPosPoints";
        protected override string SubtitleKey => "lblAddEditPosPoints";

        public PosPoints(ConnectedUser aConnectedUser) : base(aConnectedUser)
        {
            Refresh();
        }

        /// <summary>
        /// Shares the caller's table, so rows added or deleted here also appear in that table.
        /// </summary>
        public PosPoints(ConnectedUser aConnectedUser, ref STPOSPOINTDataTable data) : base(aConnectedUser)
        {
            _data = data;
            BuildItems();
        }

        private void BuildItems()
        {
            lock (Lock)
            {
                Items.Clear();
                foreach (STPOSPOINTRow row in _data.Rows)
                {
                    // Deleted rows stay in the table until they are saved, so they are skipped to
                    // keep removed points out of Items.
                    if (row.RowState != DataRowState.Deleted)
                    {
                        Items.Add(new PosPoint(ConnectedUser, row));
                    }
                }
            }
        }

        public override void Refresh()
        {
            using (var ta = TableAdapters.PosPointTableAdapter)
            {
                // Replaces the whole table, so any adds or deletes that were not saved are
                // dropped.
                _data = ta.GetData();
                BuildItems();
            }
        }

        public override DataTable GetData(bool aWithBlank = false)
        {
            // Returns the live table whatever aWithBlank is, including rows marked deleted.
            return _data;
        }

        public override PosPoint AddNew()
        {
            // Fills in defaults for a new row. Only show_orders starts true, and auto_close_task 0
            // later reads back as CloseApplication.
            var newRow = _data.NewSTPOSPOINTRow();

            newRow.pos_point_name = string.Empty;
            newRow.layout_id = 0;
            newRow.hide_taskbar = false;
            newRow.print_ticket = false;
            newRow.show_border = false;
            newRow.show_stock = false;
            newRow.show_subscriptions = false;
            newRow.show_orders = true;
            newRow.show_tables = false;
            newRow.maximize = false;
            newRow.ip_address = string.Empty;
            newRow.auto_close_task = 0;
            newRow.default_emp_id = 0;
            newRow.balance_type = 0;
            // The row joins the table as Added and is inserted only on the next Update.
            _data.Rows.Add(newRow);

            var newRec = new PosPoint(ConnectedUser, newRow);
            lock (Lock)
            {
                Items.Add(newRec);
            }

            return newRec;
        }

        public override bool Delete(int aId)
        {
            var row = _data.FindBypost_point_id(aId);
            // An id that is not in the table gives false and leaves Items untouched.
            if (row == null) return false;
            lock (Lock)
            {
                Items.RemoveAll(x => x.Id == aId);
            }
            // Marks the row deleted, so the next Update sends the delete. DataRow.Delete removes
            // an Added row that was never saved outright.
            row.Delete();
            return true;
        }

        public override void Update()
        {
            // Rows are sorted by state before saving, because ta.Update accepts every change,
            // after which the states and original values are gone.
            var added = new List<STPOSPOINTRow>();
            var modified = new List<(int, List<(string, string, string)>)>();
            var deleted = new List<(int, string)>();

            foreach (STPOSPOINTRow row in _data.Rows)
            {
                switch (row.RowState)
                {
                    case DataRowState.Added:
                        added.Add(row);
                        break;

                    case DataRowState.Modified:
                        modified.Add((row.post_point_id, CollectRowChanges(row)));
                        break;

                    case DataRowState.Deleted:
                        // A deleted row's current values can't be read, so the id and name come
                        // from the Original version.
                        deleted.Add(((int)row["post_point_id", DataRowVersion.Original],
                            Convert.ToString(row["pos_point_name", DataRowVersion.Original])));
                        break;
                }
            }

            using (var ta = TableAdapters.PosPointTableAdapter)
            {
                ta.Update(_data);
                foreach (var x in added)
                {
                    // The ids of added rows are read after the save. The employee is passed as
                    // null for every entry.
                    WriteChangeLog("POSPOINT", x.post_point_id, null, Translate("BtnAdd"), string.Empty, x.pos_point_name);
                }
                foreach (var (id, changes) in modified)
                {
                    WriteChangeLog("POSPOINT", id, null, changes);
                }
                foreach (var (id, deletedName) in deleted)
                {
                    WriteChangeLog("POSPOINT", id, null, Translate("btnRemove"), deletedName, string.Empty);
                }
                // Rebuilds Items so each PosPoint wraps a row of the table that was just saved.
                BuildItems();
            }
        }
    }

}
