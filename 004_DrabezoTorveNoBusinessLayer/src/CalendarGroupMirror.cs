/*
 * Exposes the STCALENDARGROUPMIRROR rows as business objects. Each CalendarGroupMirror reads and
 * writes the columns of one typed row. Its setters change only that row in memory, and nothing
 * reaches the database until Update is called. CalendarGroupMirrors loads the table, keeps the
 * rows that belong to one host type and calendar group, and answers lookups by source type and
 * source calendar id over those rows.
 */
using System;
using System.Data;
using System.Data.Common;
using System.Linq;
using static Drabezo.TorveNo.DataLayer.DLPlanner;
using Drabezo.TorveNo.DataLayer.DLPlannerTableAdapters;

namespace Drabezo.TorveNo.BusinessLayer
{
  /// <summary>
  /// One guest-class ("gastenles") link: the host calendar group of aHostType shows the reservations of the source
  /// calendar aSourceCalId.
  /// </summary>
  public class CalendarGroupMirror : BaseEntity, IEntity
  {
      /// <summary>This entity has no description of its own.</summary>
      public override string Description { get => string.Empty; set { } }

    private readonly STCALENDARGROUPMIRRORRow _row;

    public CalendarGroupMirror(ConnectedUser aConnectedUser, STCALENDARGROUPMIRRORRow aRow)
    {
      ConnectedUser = aConnectedUser;
      _row = aRow;
    }

    public int Id => _row.mirror_id;

    public MirrorHostType HostType
    {
      // The int is cast with no range check, so a stored value that no enum member defines is
      // passed through as that number.
      get => (MirrorHostType)_row.host_type;
      set => _row.host_type = (int)value;
    }

    public int HostId
    {
      get => _row.cal_group_id;
      set => _row.cal_group_id = value;
    }

    public MirrorSourceType SourceType
    {
      get => (MirrorSourceType)_row.source_type;
      set => _row.source_type = (int)value;
    }

    public int SourceCalendarId
    {
      get => _row.source_cal_id;
      set => _row.source_cal_id = value;
    }

    public DateTime CreatedOn => _row.created_on;

    public bool IsPlanner => SourceType == MirrorSourceType.Planner;

    public bool IsSales => SourceType == MirrorSourceType.Sales;

    #region BaseEntity

    public override bool IsInUse()
    {
      // STCALENDARGROUPMIRROR has no in-use indicator
      return false;
    }

    public override ReturnModel Update(string aEmployee = "")
    {
      // Update writes back only this row's pending changes and returns a new ReturnModel without
      // checking the outcome.
      using (STCALENDARGROUPMIRRORTableAdapter lTableAdapter = TableAdapters.CalendarGroupMirrorTableAdapter)
        lTableAdapter.Update(_row);
      return new ReturnModel();
    }

    public override bool Delete(string aEmployee = "")
    {
      // Only the key is sent, so the row object itself is not marked deleted, and a
      // CalendarGroupMirrors list that still holds it keeps returning it.
      using (STCALENDARGROUPMIRRORTableAdapter lTableAdapter = TableAdapters.CalendarGroupMirrorTableAdapter)
        lTableAdapter.Delete(_row.mirror_id);
      return true;
    }

    #endregion
  }

  public class CalendarGroupMirrors : BaseEnumerable<CalendarGroupMirror>
  {
    private readonly STCALENDARGROUPMIRRORDataTable _data;

    /// <summary>
    /// Loads the guest-class links of one host (STCALENDARGROUPMIRROR)
    /// </summary>
    public CalendarGroupMirrors(ConnectedUser aConnectedUser, MirrorHostType aHostType, int aHostId)
      : base(aConnectedUser)
    {
      using (STCALENDARGROUPMIRRORTableAdapter lTableAdapter = TableAdapters.CalendarGroupMirrorTableAdapter)
      {
        // Every row of the table is loaded and then filtered in memory below; on an empty table
        // Items stays empty.
        _data = lTableAdapter.GetData();
        lock (Lock)
        {
          foreach (STCALENDARGROUPMIRRORRow lRow in _data)
          {
            // host_type is stored as an int, so the enum is cast to int before comparing.
            if (lRow.host_type == (int)aHostType && lRow.cal_group_id == aHostId)
              Items.Add(new CalendarGroupMirror(aConnectedUser, lRow));
          }
        }
      }
    }

    /// <summary>
    /// Ids come in loading order, and a calendar linked twice appears twice.
    /// </summary>
    public System.Collections.Generic.List<int> PlannerCalendarIds => Items.Where(m => m.IsPlanner).Select(m => m.SourceCalendarId).ToList();

    public System.Collections.Generic.List<int> SalesCalendarIds => Items.Where(m => m.IsSales).Select(m => m.SourceCalendarId).ToList();

    public bool Contains(MirrorSourceType aSourceType, int aSourceCalId)
    {
      return Items.Any(m => m.SourceType == aSourceType && m.SourceCalendarId == aSourceCalId);
    }

    public CalendarGroupMirror Find(MirrorSourceType aSourceType, int aSourceCalId)
    {
      // Returns null when no link matches; if several match, the first one loaded wins.
      return Items.FirstOrDefault(m => m.SourceType == aSourceType && m.SourceCalendarId == aSourceCalId);
    }
  }
}
