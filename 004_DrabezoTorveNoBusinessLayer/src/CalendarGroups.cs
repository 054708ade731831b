using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using static Drabezo.TorveNo.DataLayer.DLPlanner;
using Drabezo.TorveNo.DataLayer.DLPlannerTableAdapters;

namespace Drabezo.TorveNo.BusinessLayer
{
  /// <devdoc>
  ///    <para>Represents the planning database CalendarGroup table.</para>
  /// </devdoc>
  public class CalendarGroups : BusinessObject, IScreenInfo
  {
    private readonly STCALENDARGROUPDataTable mData;

    private List<CalendarGroup> mList;

    /// <devdoc>
    ///    <para>Gets the data source for the calendar group object.</para>
    /// </devdoc>
    public List<CalendarGroup> CalendarGroupList
    {
      get { return mList; }
    }

    public string ScreenTitle(string aLanguageId = null)
    {
      return (aLanguageId is null ? Translate("NODECALENDARS") : Translate("NODECALENDARS", aLanguageId))
        ?.Replace("&", string.Empty) ?? string.Empty;
    }

    public string ScreenSubtitle(string aLanguageId = null)
    {
      return (aLanguageId is null ? Translate("lblAddEditCalendars") : Translate("lblAddEditCalendars", aLanguageId))
        ?.Replace("&", string.Empty) ?? string.Empty;
    }

    /// <devdoc>
    ///    <para>Initializes a new instance of the <see cref='Drabezo.TorveNo.BusinessLayer.CalendarGroups'/>
    ///       class.</para>
    /// </devdoc>
    public CalendarGroups(ConnectedUser aConnectedUser, Member aMember = null, int aOwnerId = -1, int aSessionOwnerId = -1)
    {
      ConnectedUser = aConnectedUser;
      mData = new STCALENDARGROUPDataTable();

      if (aOwnerId == -1 && aMember != null)
      {
        // New trainer booking frontend: this now always comes in as NEW member, so new STCALENDARGROUPROWs must be created,
        // based on just 1 set of rows
        int lOwnerId = 0;
        // With multi_club_web other than "0", lOwnerId stays 0 and is passed as such to
        // FillByMemberId.
        if (GetParameterValue("multi_club_web", 0) == "0")
        {
          if (aSessionOwnerId > 0)
          {
            lOwnerId = aSessionOwnerId;
          }
          else
          {
            lOwnerId = aMember.OwnerId;
          }
        }

        // checks on max reservations and such need member_id, so this one isn't in a standalone Member object
        int lMemberId = aMember.MemberId;
        // Both conditions are needed: the parameter turns it on, and the member must have a
        // parent. Limits are then checked against the parent's reservations.
        if (aMember.HasParentMemberId && GetParameterValue("member_use_parent", 0) == "1")
          lMemberId = aMember.ParentMemberId.Value;

        using (STCALENDARGROUPTableAdapter lTableAdapter = TableAdapters.CalendarGroupTableAdapter)
        {
          // Now.Date drops the time, so the data is selected per day.
          lTableAdapter.FillByMemberId(mData, lOwnerId, lMemberId, Now.Date);
        }
      }
      else
      {
        if (aOwnerId == -1)
        {
          using (STCALENDARGROUPTableAdapter lTableAdapter = TableAdapters.CalendarGroupTableAdapter)
          {
            // An aOwnerId of -1 without a member loads with owner 0.
            lTableAdapter.FillById(mData, 0);
          }
        }
        else
        {
          using (STCALENDARGROUPTableAdapter lTableAdapter = TableAdapters.CalendarGroupTableAdapter)
          {
            lTableAdapter.FillById(mData, aOwnerId);
          }
        }
      }

      // 404 Check for deleted calendar_group
      if (mData.FindBycal_group_id(0) != null)
      {
        mData.FindBycal_group_id(0).Delete();
        mData.AcceptChanges();
      }

      ResetList();
    }

    public CalendarGroups(ConnectedUser aConnectedUser)
    {
      ConnectedUser = aConnectedUser;

      using (STCALENDARGROUPTableAdapter lTableAdapter = TableAdapters.CalendarGroupTableAdapter)
      {
        mData = lTableAdapter.GetData();
        ResetList();
      }
    }

    /// <devdoc>
    ///    <para>Gets the data source for the CalendarGroup object.</para>
    /// </devdoc>
    public STCALENDARGROUPDataTable GetData(bool aWithBlank = false)
    {
      //Add empty member when needed for dropdown filters
      if (aWithBlank)
      {
        // The blank row goes into a copy, so mData and mList never contain cal_group_id 0.
        STCALENDARGROUPDataTable lData = (STCALENDARGROUPDataTable)mData.Copy();
        STCALENDARGROUPRow lRow = lData.NewSTCALENDARGROUPRow();
        lRow.cal_group_id = 0;
        // Default Set columns for Mobile.cs
        lRow.calendar_view = 1;
        lRow.days_upfront = 1;
        lRow.max_reservations = 1;
        lRow.show_max_available = true;
        lRow.start_hour = 0;
        lRow.start_minute = 0;
        lRow.stop_hour = 0;
        lRow.stop_minute = 0;
        lRow.timespan = 0;
        lRow.visible_customer = true;
        lRow.visible_mobile = true;
        lRow.visible_web = true;
        lRow.weeks_in_month = 1;

        //Default Sets columns for Web.cs
        lRow.cal_group_description = string.Empty;
        lRow.click_once_occupied = false;
        lRow.show_note_above_desc = false;
        lRow.show_member_above_desc = false;
        lRow.substract_visit = false;
        lRow.substract_visit_immediate = false;
        lRow.print_ticket = false;
        lRow.cancel_until_min = 0;
        lRow.show_footer = false;
        lRow.print_web = false;
        lRow.max_places = 0;
        lRow.max_places_time_quantity = 0;
        lRow.max_places_time_unit = 0;
        lRow.auto_shift_waitinglist = false;
        lRow.waiting_list_member_enabled = Convert.ToInt32(false);
        lRow.min_age = 0;
        lRow.owner_id = 0;

        lRow.racketsport_mode = false;
        lRow.emp_mandatory = false;
        lRow.web_show_count = false;
        lRow.web_show_employee = false;
        lRow.web_show_other_reservations = false;
        lRow.web_show_room = false;
        lRow.web_calendar_view = 0; // 0 = Week
        lRow.reservation_mode = 0;  // 0 = Standard
        lRow.reservation_until_min = 0;
        lRow.points = true;
        lRow.sub_active_mand_reservation = 0;  // 1 = Automatische vervangingen
        lRow.emp_view = false;
        lRow.booking_wizard = false;
        lRow.show_emp_schedule = false;
        lRow.mirror_sales = false;


        // Inserted at index 0 so the blank entry comes first in a dropdown.
        lData.Rows.InsertAt(lRow, 0);
        return lData;
      }
      return mData;
    }

    //Gets the calendar groups of one owner; owner 0 returns all of them
    public List<CalendarGroup> get_CalendarGroupList(int aOwnerId)
    {
      if (aOwnerId == 0) return mList;

      List<CalendarGroup> lReturnList = new List<CalendarGroup>();

      // Builds new CalendarGroup objects each call. For owner 0, mList is returned as is.
      foreach (STCALENDARGROUPRow row in GetData())
      {
        if (row.RowState == DataRowState.Deleted) continue;
        if (row.owner_id == aOwnerId)
        {
          lReturnList.Add(new CalendarGroup(ConnectedUser, row));
        }
      }

      return lReturnList;
    }

    /// <summary>
    /// Refresh list
    /// </summary>
    internal void ResetList()
    {
      mList = new List<CalendarGroup>();
      // Called without a blank, so the list mirrors mData exactly.
      foreach (STCALENDARGROUPRow listRow in GetData())
      {
        if (listRow.RowState == DataRowState.Deleted) continue;
        mList.Add(new CalendarGroup(ConnectedUser, listRow));
      }
    }

    /// <summary>
    /// Returns a value indicating whether the Calendar Group exits in the Calendar Group list.
    /// </summary>
    /// <param name="aId">The Calendar Group ID.</param>
    /// <returns>True if the Calendar Group exists and is valid for the current owner; False if the Calendar Group
    /// does not exist or is not valid for the owner.</returns>
    public bool Contains(int aId)
    {
      // Checks mData, not mList. After ResetList the two hold the same groups.
      foreach (STCALENDARGROUPRow lRow in mData.Rows)
      {
        if (lRow.RowState == DataRowState.Deleted) continue;
        if (lRow.cal_group_id == aId) return true;
      }

      return false;
    }

    /// <devdoc>
    ///    Finds a specific calendar given the calendar id
    /// </devdoc>
    public CalendarGroup FindById(int aId)
    {
      foreach (CalendarGroup lCalendarGroup in mList)
      {
        if (lCalendarGroup.Id == aId)
        {
          lCalendarGroup.ConnectedUser = ConnectedUser;  // we're in a Member context => child objects need Member context
          return lCalendarGroup;
        }
      }
      return null;
    }

    public bool Delete(int aId)
    {
      // Throws if the id is not loaded. The delete is only marked, and is written by Update.
      mData.FindBycal_group_id(aId).Delete();
      ResetList();
      return true;
    }

    public void Update()
    {
      using (STCALENDARGROUPTableAdapter lTableAdapter = TableAdapters.CalendarGroupTableAdapter)
      {
        // Writes every pending add, change and delete in mData in one call.
        lTableAdapter.Update(mData);
      }
    }
  }
}
