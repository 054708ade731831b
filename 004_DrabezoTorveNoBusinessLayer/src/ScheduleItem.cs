/*
 * Wraps one STSCHEDULE row as a schedule entry with start, stop, note, type, owner and bookable
 * flag, and writes it back through the employee schedule table adapter. An item can be built from
 * an already loaded row, loaded by id, or built from plain values with no row at all. Delete,
 * DeleteFromHereOn, Update and Add each open a new adapter and issue one command. Repeat inserts
 * copies of the item at later dates until an end date and returns a translated count message.
 */
using System;
using Drabezo.TorveNo.DataLayer.DLEmployeeTableAdapters;

namespace Drabezo.TorveNo.BusinessLayer;

public class ScheduleItem : BusinessObject {
    private int mId;
    private readonly Drabezo.TorveNo.DataLayer.DLEmployee.STSCHEDULEDataTable mData;
    private readonly Drabezo.TorveNo.DataLayer.DLEmployee.STSCHEDULERow mRow;
    private int mEmployeeId;
    private string mMemo;


    private ScheduleTypes.Type mType;
    private string mCreatedBy;

    private int mOwnerId;

    public TimeSpan Duration {
        get { return mEndTime.Subtract(mStartTime); }
    }

    public DataLayer.DLEmployee.STSCHEDULERow Data {
        get { return mRow; }
    }

    public DataLayer.DLEmployee.STSCHEDULEDataTable List {
        get { return mData; }
    }

    /// <summary>
    /// Copies every column from the given row into the fields, turning a null description or
    /// cal_note into an empty string; the List property stays null for items built this way.
    /// </summary>
    public ScheduleItem(ConnectedUser aConnectedUser, DataLayer.DLEmployee.STSCHEDULERow lRow) {
        ConnectedUser = aConnectedUser;
        mRow = lRow;
        mId = mRow.schedule_id;
        mStartTime = mRow.start_date;
        mEndTime = mRow.stop_date;
        mDescription = mRow.IsdescriptionNull() ? "" : mRow.description;
        mEmployeeId = mRow.emp_id;
        mType = (ScheduleTypes.Type)mRow.schedule_type;
        mCreatedBy = mRow.created_by;
        mMemo = mRow.Iscal_noteNull() ? "" : mRow.cal_note;
        mOwnerId = mRow.owner_id;
        mBookable = mRow.bookable;
    }

    /// <summary>
    /// Loads the single row with this id into a new table kept in List; any count other than one,
    /// including zero, throws BLException with EmployeeScheduleItemNotFound.
    /// </summary>
    public ScheduleItem(ConnectedUser aConnectedUser, int aScheduleId) {
        ConnectedUser = aConnectedUser;
        mId = aScheduleId;
        DataLayer.DLEmployee.STSCHEDULEDataTable lData = new DataLayer.DLEmployee.STSCHEDULEDataTable();
        mData = lData;
        using (STSCHEDULETableAdapter lTableAdapter = TableAdapters.EmployeeScheduleTableAdapter) {
            lTableAdapter.FillById(lData, mId);
            if (lData.Rows.Count != 1) {
                throw new BLException(ReturnCodes.EmployeeScheduleItemNotFound);
            }

            mRow = (DataLayer.DLEmployee.STSCHEDULERow)lData.Rows[0];
            mStartTime = mRow.start_date;
            mEndTime = mRow.stop_date;
            mDescription = mRow.IsdescriptionNull() ? "" : mRow.description;
            mEmployeeId = mRow.emp_id;
            mType = (ScheduleTypes.Type)mRow.schedule_type;
            mCreatedBy = mRow.created_by;
            mMemo = mRow.Iscal_noteNull() ? "" : mRow.cal_note;
            mOwnerId = mRow.owner_id;
            mBookable = mRow.bookable;
        }
    }

    /// <summary>
    /// Builds an item in memory only; nothing is stored until Add is called, and Data and List stay
    /// null.
    /// </summary>
    public ScheduleItem(ConnectedUser aConnectedUser, int aId, DateTime startTime, DateTime endTime, string aDescription ,int aEmployeeId, string aMemo, string aCreatedBy, ScheduleTypes.Type aType, int aOwnerId=0, bool aBookable = true) {
        mBookable = aBookable;
        ConnectedUser = aConnectedUser;
        mId = aId;
        mStartTime = startTime;
        mEndTime = endTime;
        mDescription = aDescription;
        mMemo = aMemo;
        mEmployeeId = aEmployeeId;
        mCreatedBy = aCreatedBy;
        mType = aType;
        mOwnerId = aOwnerId;
    }
    
    /// <summary>
    /// These defaults only hold for the value-based constructor when it leaves a field unset; both
    /// row-based constructors overwrite them from the row.
    /// </summary>
    private DateTime mStartTime = DateTime.MinValue;
    private DateTime mEndTime = DateTime.MinValue;
    private string mDescription = string.Empty;
    private bool mBookable = true;

   
    public DateTime StartTime {
        get { return mStartTime; }
        set { mStartTime = value; }
    }
    public DateTime StopTime {
        get { return mEndTime; }
        set { mEndTime = value; }
    }
    public string Description {
        get { return mDescription; }
        set { mDescription = value; }
    }
    public int Id {
        get { return mId; }
        set { mId = value; }
    }
    public string Note {
        get { return mMemo; }
        set { mMemo = value; }
    }
    public string CreatedBy {
        get { return mCreatedBy; }
        set {mCreatedBy = value;}
    }
    public int EmployeeId {
        get { return mEmployeeId; }
        set {mEmployeeId = value;}
    }

    public int OwnerId {
        get { return mOwnerId; }
        set {mOwnerId = value;}
    }
    
    public ScheduleTypes.Type Type {
        get { return mType; }
        set {mType = value;}
    }

    public bool Bookable
    {
        get { return mBookable; }
        set { mBookable = value; }
    }
   
    public void Delete() {
        using (STSCHEDULETableAdapter lTableAdapter = TableAdapters.EmployeeScheduleTableAdapter)
        {
            lTableAdapter.DeleteItem(mId);
        }
    }

    /// <summary>
    /// Passes this item's employee id and StartTime to the adapter's DeleteByEmpIdFromDate, so the
    /// command is keyed on the employee and date rather than on this item's id.
    /// </summary>
    public void DeleteFromHereOn()
    {
        using (STSCHEDULETableAdapter lTableAdapter = TableAdapters.EmployeeScheduleTableAdapter)
        {
            lTableAdapter.DeleteByEmpIdFromDate(EmployeeId, StartTime);
        }
    }
    
    /// <summary>
    /// Writes the current property values back to the row with id mId; OwnerId is not among the
    /// values passed.
    /// </summary>
    public void Update() {
        using (STSCHEDULETableAdapter lTableAdapter = TableAdapters.EmployeeScheduleTableAdapter)
        {
            lTableAdapter.UpdateItem(
                StartTime,
                StopTime,
                Description,
                Note,
                CreatedBy,
                EmployeeId,
                (int)mType,
                Bookable,
                mId
            );
        }
    }

    /// <summary>
    /// Inserts a new row with an empty description and the current OwnerId; mId is left as it was,
    /// so Id does not reflect the new row afterwards.
    /// </summary>
    public void Add() {
        using (STSCHEDULETableAdapter lTableAdapter = TableAdapters.EmployeeScheduleTableAdapter)
        {
            lTableAdapter.InsertItem(StartTime, StopTime, "", Note, CreatedBy, EmployeeId, (int)mType, OwnerId, Bookable);
        }
    }

    /// <summary>
    /// Stops with NoAccessEmployee before any insert when the employee does not allow updates;
    /// otherwise aType selects the step: DAY, WEEKDAY, nWEEK, MONTH or YEAR.
    /// </summary>
    public ReturnModel Repeat(string aType, DateTime aEndDate,Employee aEmployee )
    {
        if (!aEmployee.AllowEmployeeUpdate)
        {
            return new ReturnModel(Translate("msgEmployeeNoAccess"), ReturnCodes.NoAccessEmployee);
        }

        string lDescription = Description;
        DateTime lStartDate;
        DateTime lEndDate;
        int i = 0;
        string lReturnMessage = string.Empty;
        lStartDate = StartTime;
        lEndDate = StopTime;
        // The date is always advanced before the insert check, so the item itself is never
        // duplicated; only later occurrences are inserted.
        while (lStartDate <= aEndDate.Date.AddDays(1))  
        {
            if (aType == "DAY")
            {
                lStartDate = lStartDate.AddDays(1);
                lEndDate = lEndDate.AddDays(1);
            }
            else if (aType=="WEEKDAY")
            {
                lStartDate = lStartDate.AddDays(1);
                lEndDate = lEndDate.AddDays(1);
                // Skips weekends: from a Friday, one day lands on Saturday and two more give
                // Monday; from a Saturday, one day lands on Sunday and one more gives Monday.
                if (lStartDate.DayOfWeek == DayOfWeek.Saturday)
                {
                    lStartDate = lStartDate.AddDays(2);
                    lEndDate = lEndDate.AddDays(2);
                } else if (lStartDate.DayOfWeek == DayOfWeek.Sunday)
                {
                    lStartDate = lStartDate.AddDays(1);
                    lEndDate = lEndDate.AddDays(1);
                }
            }
            else if (aType.EndsWith("WEEK"))
            {
                int lWeeks = 1;
                // "2WEEK" strips to "2" and steps 14 days; when the prefix does not pass IsNum,
                // the step stays at one week.
                if (IsNum(aType.Replace("WEEK", "")))
                {
                    lWeeks = Convert.ToInt32(aType.Replace("WEEK", ""));
                }
                
                lStartDate = lStartDate.AddDays(lWeeks* 7);
                lEndDate = lEndDate.AddDays(lWeeks*7);
            }
            else if (aType == "MONTH")
            {
                lStartDate = lStartDate.AddMonths(1);
                lEndDate = lEndDate.AddMonths(1);
            }
            else if (aType == "YEAR")
            {
                lStartDate = lStartDate.AddYears(1);
                lEndDate = lEndDate.AddYears(1);
            }

            // The bound is midnight after the end date, so any occurrence starting on the end date
            // counts; with an end date of 10 March 15:00, an occurrence on 10 March 09:00 is
            // inserted but one on 11 March is not.
            if (lStartDate < aEndDate.Date.AddDays(1))
            {
                // Caps the count of inserts at just over 10000.
                if (i > 10000)
                {
                    break;
                }
                
                i++;

                using (DataLayer.DLEmployeeTableAdapters.STSCHEDULETableAdapter lTableAdapter = TableAdapters.EmployeeScheduleTableAdapter)
                {
                    // New rows record the given employee's FullName as creator rather than this
                    // item's CreatedBy.
                    lTableAdapter.InsertItem(lStartDate, lEndDate, "", Note, aEmployee.FullName, EmployeeId, (int)mType, OwnerId, Bookable);
                }
            }
        }

        // Reports the insert count and description, such as "3 x Morning", through the "msgadded"
        // translation in the user's culture.
        lReturnMessage = Translate("msgadded", ConnectedUser.CultureId, string.Format("{0} x {1}", i, lDescription),"","","") + Environment.NewLine + lReturnMessage;
        return new ReturnModel(lReturnMessage.Trim(), ReturnCodes.Success);
    }
}
