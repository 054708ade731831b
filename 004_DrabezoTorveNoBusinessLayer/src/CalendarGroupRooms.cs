/*
 * Keeps the rooms linked to one calendar group and their visible flags. The constructor copies the
 * matching rows of the shared ConnectedUser.CalendarGroupRooms table into a private table, so
 * edits here do not disturb that table's change tracking. ReList turns the rows into Room objects
 * taken from ConnectedUser.Rooms. SetVisible changes both copies but saves only the private table.
 * Refresh reloads the private table from the database.
 */
using System.Data;
using System.Data.Common;
using static Drabezo.TorveNo.DataLayer.DLPlanner;
using Drabezo.TorveNo.DataLayer.DLPlannerTableAdapters;

namespace Drabezo.TorveNo.BusinessLayer
{
  public class CalendarGroupRooms : BaseEnumerable<Room>
  {
    private readonly int _calendarGroupId;
    private STCALENDARGROUPROOMDataTable _data;

    /// <summary>
    /// Required to update the checkboxes
    /// </summary>
    public int CalendarGroupId
    {
      get { return _calendarGroupId; }
    }

    /// <summary>
    /// Required to keep width active when 0 lines
    /// </summary>
    public STCALENDARGROUPROOMDataTable GetData()
    {
      return _data;
    }

    /// <summary>
    /// Required to bind checkbox
    /// </summary>
    public bool GetVisible(int roomId)
    {
      // A room with no link row for this group reads as not visible.
      return _data.FindByroom_idcal_group_id(roomId, _calendarGroupId)?.visible ?? false;
    }

    public CalendarGroupRooms(ConnectedUser aConnectedUser, int aCalendarGroupId)
      : base(aConnectedUser)
    {
      _calendarGroupId = aCalendarGroupId;
      _data = new STCALENDARGROUPROOMDataTable();

      // This code doesn't give immediately an applyUpdates, hence we use a clone

      foreach (STCALENDARGROUPROOMRow originalRow in ConnectedUser.CalendarGroupRooms)
      {
        if (originalRow.cal_group_id == _calendarGroupId)
        {
          var lClonedRow = _data.NewSTCALENDARGROUPROOMRow();
          // Copying ItemArray gives an independent row with the same values, including the key
          // columns used by FindByroom_idcal_group_id.
          lClonedRow.ItemArray = originalRow.ItemArray;
          _data.AddSTCALENDARGROUPROOMRow(lClonedRow);
        }
      }

      // The cloned rows are added as new rows. Accepting changes marks them Unchanged, so the
      // adapter Update in SetVisible does not try to insert every one of them again.
      _data.AcceptChanges();
      ReList();
    }

    public void Refresh()
    {
      using (STCALENDARGROUPROOMTableAdapter lTableAdapter = TableAdapters.CalendarGroupRoomTableAdapter)
      {
        // Refresh replaces only the private table; the shared ConnectedUser copy is left as it
        // was.
        _data = lTableAdapter.GetDataByCalGroupId(_calendarGroupId);
        ReList();
      }
    }

    private void ReList()
    {
      lock (Lock)
      {
        Items.Clear();
        foreach (STCALENDARGROUPROOMRow lRow in _data.Rows)
        {
          if (lRow.RowState != DataRowState.Deleted)
          {
            // A link row whose room is not in ConnectedUser.Rooms is skipped, so Items can hold
            // fewer entries than the table has rows.
            var lRoom = ConnectedUser.Rooms.FindById(lRow.room_id);
            if (lRoom != null)
            {
              Items.Add(lRoom);
            }
          }
        }
      }
    }

    public bool Contains(int roomId)
    {
      lock (Lock)
      {
        foreach (Room lRoom in Items)
        {
          if (lRoom.Id == roomId) return true;
        }
        return false;
      }
    }

    public void SetVisible(int roomId, bool value)
    {
      STCALENDARGROUPROOMRow lRow = _data.FindByroom_idcal_group_id(roomId, _calendarGroupId);
      // A room that is not linked to this group is ignored, and nothing is saved.
      if (lRow == null) return;

      lRow.visible = value;

      // Also update on ConnectedUser
      STCALENDARGROUPROOMRow lConnectedUserRow = ConnectedUser.CalendarGroupRooms.FindByroom_idcal_group_id(roomId, _calendarGroupId);
      if (lConnectedUserRow != null)
      {
        // The shared row is changed only in memory; it stays modified there because only _data is
        // passed to the adapter.
        lConnectedUserRow.visible = value;
      }

      using (STCALENDARGROUPROOMTableAdapter lTableAdapter = TableAdapters.CalendarGroupRoomTableAdapter)
      {
        // Only rows changed since the last AcceptChanges or load are sent, which normally means
        // just the visible flag set above.
        lTableAdapter.Update(_data);
      }
    }
  }
}
