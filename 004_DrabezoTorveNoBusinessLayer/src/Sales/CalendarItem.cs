/*
 * Wraps one sales calendar item row for reading, editing, saving and deleting, keeping it in step
 * with the Outlook leads calendar sync. Nullable columns map to 0 or an empty string on read, and
 * text is truncated on write. Update inserts or updates the row and then pushes the item to the
 * sync. Delete removes it from the sync before deleting the row.
 */
using System;
using Microsoft.Data.SqlClient;
using static Drabezo.TorveNo.DataLayer.DLSales;
using Drabezo.TorveNo.DataLayer.DLSalesTableAdapters;

namespace Drabezo.TorveNo.BusinessLayer.Sales
{
   public class CalendarItem : BusinessObject
   {
      #region members

      private readonly STCALENDARITEMRow mData;
      private Drabezo.TorveNo.BusinessLayer.Integrations.Outlook.LeadsCalendarSync mLeadsCalendarSync;
      /// <summary>
      /// Created on first use and kept for the life of this item.
      /// </summary>
      private Drabezo.TorveNo.BusinessLayer.Integrations.Outlook.LeadsCalendarSync LeadsCalendarSync => mLeadsCalendarSync ?? (mLeadsCalendarSync = new Drabezo.TorveNo.BusinessLayer.Integrations.Outlook.LeadsCalendarSync(ConnectedUser));
      #endregion members

      #region construcors

      public Int32 Id => mData.cal_item_id;

      public Boolean HasSaleId => !mData.Issale_idNull();

      public Boolean HasMemberId => !mData.Ismember_idNull();

      public TimeSpan Duration => StopTime.Subtract(StartTime);

      /// <summary>
      /// With id 0 this builds a detached row for calendar 0 and makes no database call. Otherwise
      /// it loads the item and throws BLException CalenderItemNotFound when it does not exist.
      /// </summary>
      public CalendarItem(ConnectedUser aConnectedUser, Int32 aCalId = 0)
      {
         ConnectedUser = aConnectedUser;
         if (aCalId == 0)
         {
            STCALENDARITEMDataTable t = new STCALENDARITEMDataTable();
            mData = t.NewSTCALENDARITEMRow();
            mData.sale_cal_id = 0;
            return;
         }

         using (STCALENDARITEMTableAdapter a = TableAdapters.SaleCalendarItemTableAdapter)
         {
            STCALENDARITEMDataTable tCalendarItems = a.GetDataByCalItemId(aCalId);
            if (tCalendarItems.Rows.Count == 0)
               throw new BLException(ReturnCodes.CalenderItemNotFound);

            mData = (STCALENDARITEMRow)tCalendarItems.Rows[0];
         }
      }

      public CalendarItem(ConnectedUser aConnectedUser, STCALENDARITEMRow aCalendaritemRow)
      {
         ConnectedUser = aConnectedUser;
         mData = aCalendaritemRow;
      }

      #endregion construcors

      #region properties

      public Int32? SaleId
      {
         // A null sale reads as 0, not null. Setting null clears the column, and HasSaleId tells
         // the two cases apart.
         get => mData.Issale_idNull() ? 0 : mData.sale_id;
         set
         {
            if (value.HasValue)
               mData.sale_id = value.Value;
            else
               mData.Setsale_idNull();
         }
      }

      public Int32 CalendarId { get => mData.sale_cal_id; set => mData.sale_cal_id = value; }

      /// <summary>
      /// Looked up in ConnectedUser.SalesCalendars on every read, and null when no calendar with
      /// this id is listed there.
      /// </summary>
      public Calendar Calendar => ConnectedUser.SalesCalendars.FindById(CalendarId);

      public Int32 EmployeeId { get => mData.emp_id; set => mData.emp_id = value; }

      /// <summary>
      /// Text is passed through Truncate with limit 50, and Note below with limit 2048.
      /// </summary>
      public String Description { get => mData.IsdescriptionNull() ? string.Empty : mData.description; set => mData.description = Truncate(value, 50); }

      public String Note { get => mData.IsnoteNull() ? string.Empty : mData.note; set => mData.note = Truncate(value, 2048); }

      /// <summary>
      /// Reads 0 for a null member, like SaleId, and setting null clears the column.
      /// </summary>
      public Int32? MemberId { get => mData.Ismember_idNull() ? 0 : mData.member_id; set
         {
            if (value.HasValue)
               mData.member_id = value.Value;
            else
               mData.Setmember_idNull();
         }
      }

      public String FullName { get => mData.IsnameNull() ? String.Empty : mData.name; set => mData.name = value; }

      #endregion properties

      #region Implementation

      /// <summary>
      /// Stamps LastModifiedBy and last_modified_on first, so both the update and the insert carry
      /// them. An id above 0 saves the row through the adapter. Otherwise the values are inserted
      /// with Now as created and modified time. The new id is then read back by SelectLastCalId for
      /// this calendar. Both paths end by pushing the item to LeadsCalendarSync.
      /// </summary>
      public void Update(String aEmployee)
      {
         LastModifiedBy = aEmployee;
         mData.last_modified_on = Now;
         if (mData.cal_item_id > 0)
         {
            using (STCALENDARITEMTableAdapter a = TableAdapters.SaleCalendarItemTableAdapter)
            {
               a.Update(mData);
            }
         }
         else
         {
            using (STCALENDARITEMTableAdapter a = TableAdapters.SaleCalendarItemTableAdapter)
            {
               // The null checks keep an unset sale or member as NULL in the new row, since their
               // getters would give 0.
               a.Insert(CalendarId, StartTime, StopTime, Description, Note, Now, CreatedBy, EmployeeId,
                  HasSaleId ? SaleId : null, HasMemberId ? MemberId : null, 0, ColorId, Now, LastModifiedBy, false, null, FullName);
               mData.cal_item_id = a.SelectLastCalId(CalendarId).Value; // Never allow NULL
            }
         }

         LeadsCalendarSync.PushCalendarItem(this);
      }

      public DateTime StartTime { get => mData.start_date; set => mData.start_date = value; }

      public DateTime StopTime { get => mData.stop_date; set => mData.stop_date = value; }

      public String CreatedBy { get => mData.created_by; set => mData.created_by = Truncate(value, 100); }

      public String LastModifiedBy { get => mData.last_modified_by; set => mData.last_modified_by = value; }

      public Int32 ColorId
      {
         // A null color and a color of 0 both read as 0, and setting 0 stores null.
         get => mData.IscolorNull() || mData.color == 0 ? 0 : mData.color;
         set
         {
            if (value == 0)
            {
               mData.SetcolorNull();
            }
            else
            {
               mData.color = value;
            }
         }
      }

      public void Delete()
      {
         // Remove from the synchronised Outlook calendar
         LeadsCalendarSync.RemoveCalendarItem(Id, Calendar?.OwnerId ?? 0);

         using (STCALENDARITEMTableAdapter t = TableAdapters.SaleCalendarItemTableAdapter)
         {
            // Runs after the sync removal, which gets the owner id of the item's calendar, or 0
            // when no calendar is found.
            t.Delete(Id);
         }
      }

      #endregion Implementation
   }
}
