/*
 * Creates, checks and loads sales calendars for a connected user through the calendar table
 * adapter. Each result is wrapped as a Calendar sharing the factory's user. Lookups by id differ
 * on a miss: ExistsId returns false, GetCalendarById returns null, while Add reloads through the
 * Calendar constructor, which throws.
 */
using Microsoft.Data.SqlClient;
using System;
using System.Collections.Generic;
using Drabezo.TorveNo.DataLayer;
using static Drabezo.TorveNo.DataLayer.DLSales;
using Drabezo.TorveNo.DataLayer.DLSalesTableAdapters;

namespace Drabezo.TorveNo.BusinessLayer.Sales
{
   public class CalendarFactory : BusinessObject
   {
      #region construcors

      public CalendarFactory(ConnectedUser aConnectedUser)
      {
         ConnectedUser = aConnectedUser;
      }
      #endregion construcors

      /// <summary>
      /// Looks up a calendar id through GetDataBy and reports whether any row came back.
      /// </summary>
      public Boolean ExistsId(Int32 aSaleId)
      {
         using (STCALENDARTableAdapter a = TableAdapters.SaleCalendarTableAdapter)
         {
            STCALENDARDataTable t = a.GetDataBy(aSaleId);
            if (t.Rows.Count == 0)
               return false;
         }
         return true;
      }

      public Calendar Add(String aDescription, Int32 aOwnerId)
      {
         using (STCALENDARTableAdapter t = TableAdapters.SaleCalendarTableAdapter)
         {
            // A new calendar gets view 0, no linked group, a window from 09:00 to 22:00 and
            // timespan 2048.
            // The insert returns the new calendar's id.
            Int32? empId = t.Insert(aDescription, 0, aOwnerId, null, 9, 0, 22, 0, 2048);
            // The new calendar is reloaded from the database by its id. If the insert returns
            // null, reading Value throws.
            return new Calendar(ConnectedUser, empId.Value);
         }
      }

      /// <summary>
      /// Wraps each calendar row of the owner without a further query per row. An owner with none
      /// gets an empty list.
      /// </summary>
      public List<Calendar> GetCalendars(Int32 aOwnerId)
      {
         using (STCALENDARTableAdapter t = TableAdapters.SaleCalendarTableAdapter)
         {
            STCALENDARDataTable tCals = t.GetDataByOwnerId(aOwnerId);
            List<Calendar> l = new List<Calendar>();
            foreach (STCALENDARRow r in tCals)
            {
               l.Add(new Calendar(ConnectedUser, r));
            }
            return l;
         }
      }

      /// <summary>
      /// Returns null when no calendar has this id.
      /// </summary>
      public Calendar GetCalendarById(Int32 aCalId)
      {
         STCALENDARDataTable table = new STCALENDARDataTable();
         using (STCALENDARTableAdapter adapter = TableAdapters.SaleCalendarTableAdapter)
         {
            adapter.FillBy(table, aCalId);
            Calendar r = null;
            if (table.Rows.Count > 0)
            {
               r = new Calendar(ConnectedUser, (STCALENDARRow)table.Rows[0]);
            }

            return r;
         }
      }
   }
}
