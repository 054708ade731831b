using System.Data;
using System.Data.Common;
using System.Linq;
using static Drabezo.TorveNo.DataLayer.DLPlanner;
using Drabezo.TorveNo.DataLayer.DLPlannerTableAdapters;

namespace Drabezo.TorveNo.BusinessLayer
{
  /// <summary>
  /// This is no normal calendar group link, it's an Access link which determines the reservation options a member can do
  /// </summary>
  public class CalendarGroupOption : BaseEntity
  {
      /// <summary>This entity has no description of its own.</summary>
      public override string Description { get => string.Empty; set { } }

      /// <summary>Deletes this row.</summary>
      public override bool Delete(string aEmployee = "")
      {
          _row.Delete();
          using (var lAdapter = TableAdapters.CalendarGroupOptionAccessTableAdapter)
              lAdapter.Update(_row);
          IsDeleted = true;
          return true;
      }

    private readonly STCALENDARGROUPOPTIONACCESSRow _row;

    public CalendarGroupOption(ConnectedUser aConnectedUser, STCALENDARGROUPOPTIONACCESSRow aRow)
    {
      ConnectedUser = aConnectedUser;
      _row = aRow;
    }

    #region BaseEntity

    public override bool IsInUse()
    {
      // NA, no delete functionality
      return false;
    }

    #endregion

    /// <summary>
    /// Required for DataBinding
    /// </summary>
    public int OptionId
    {
      // This setter changes the key column of the row. The change only reaches the database when
      // Update is called.
      get { return _row.option_id; }
      set { _row.option_id = value; }
    }

    /// <summary>
    /// Required for DataBinding
    /// </summary>
    public int CalendarGroupId
    {
      get { return _row.cal_group_id; }
      set { _row.cal_group_id = value; }
    }

    /// <summary>
    /// Required for DataBinding
    /// </summary>
    public int? DaysUpfront
    {
      get
      {
        // A null days_upfront is returned as null instead of throwing from the typed row accessor.
        if (_row.Isdays_upfrontNull()) return null;
        return _row.days_upfront;
      }
      set
      {
        if (value is null)
        {
          // Assigning null marks the column DBNull, so it is written back as NULL on Update.
          _row.Setdays_upfrontNull();
        }
        else
        {
          _row.days_upfront = (int)value;
        }
      }
    }

    public override ReturnModel Update(string aEmployee = "")
    {
      using (STCALENDARGROUPOPTIONACCESSTableAdapter mTableAdapter = TableAdapters.CalendarGroupOptionAccessTableAdapter)
      {
        mTableAdapter.Update(_row);
        return new ReturnModel();
      }
    }
  }

  public class CalendarGroupOptions : BaseEnumerable<CalendarGroupOption>
  {
    private readonly STCALENDARGROUPOPTIONACCESSDataTable _data;

    protected override string TitleKey => "lbloption";
    protected override string SubtitleKey => "lblOptionsInfo";

    public CalendarGroupOptions(ConnectedUser aConnectedUser, int aCalGroupId)
      : base(aConnectedUser)
    {
      using (STCALENDARGROUPOPTIONACCESSTableAdapter lTableAdapter = TableAdapters.CalendarGroupOptionAccessTableAdapter)
      {
        _data = lTableAdapter.GetDataByCalGroupId(aCalGroupId);
        lock (Lock)
        {
          foreach (STCALENDARGROUPOPTIONACCESSRow lRow in _data)
          {
            Items.Add(new CalendarGroupOption(aConnectedUser, lRow));
          }
        }
      }
    }

    /// <summary>
    /// Required to keep width active when 0 lines
    /// </summary>
    public STCALENDARGROUPOPTIONACCESSDataTable GetData()
    {
      return _data;
    }

    /// <summary>
    /// If there are any options in here, it's considered that there is limited access
    /// </summary>
    public bool HasLimitedAccess()
    {
      // An empty option table means no restriction at all, not no access.
      return _data.Rows.Count > 0;
    }

    public bool HasAccess(int aOptionId)
    {
      // A calendar group without any option rows grants every option.
      if (!HasLimitedAccess()) return true;

      // aOptionId is an int, so the filter expression is always a plain number comparison.
      return _data.Select($"option_id = {aOptionId}").Length > 0;
    }
  }
}
