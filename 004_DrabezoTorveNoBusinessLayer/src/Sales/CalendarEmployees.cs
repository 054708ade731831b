/*
 * Holds the employees linked to one sales calendar and their per-calendar visible flags. The link
 * rows are loaded into mSet, and each is matched to an Employee from ConnectedUser.Employees to
 * fill the enumerable Items. Refresh reloads both, and set_Visible writes the changed table back
 * at once.
 */
using System;
using System.Data;
using static Drabezo.TorveNo.DataLayer.DLSales;
using Drabezo.TorveNo.DataLayer.DLSalesTableAdapters;

namespace Drabezo.TorveNo.BusinessLayer.Sales
{
   public class CalendarEmployees : BaseEnumerable<Employee>
   {
      /// <summary>
      /// The calendar id used both to load links and as the first key part in
      /// FindBysale_cal_idemp_id.
      /// </summary>
      internal Int32 mCALENDARId;
      private STCALENDAREMPLOYEEDataTable mSet;

      public STCALENDAREMPLOYEEDataTable GetData()
      {
         return mSet;
      }

      /// <summary>
      /// Returns false when the employee has no link row for this calendar.
      /// </summary>
      public Boolean get_Visible(Int32 aEmployeeId)
      {
         return mSet.FindBysale_cal_idemp_id(mCALENDARId, aEmployeeId)?.visible ?? false;

      }

      public CalendarEmployees(ConnectedUser aConnectedUser, Int32 aSaleCalendarId) : base(aConnectedUser)
      {
         mCALENDARId = aSaleCalendarId;
         Refresh();
      }

      public void Refresh()
      {
         using (STCALENDAREMPLOYEETableAdapter t = TableAdapters.SaleCalendarEmployeeTableAdapter)
         {
            mSet = t.GetDataBySaleCalId(mCALENDARId);
            // Items is rebuilt from the freshly loaded table, so it never holds employees from an
            // earlier load.
            ResetList();
         }
      }

      private void ResetList()
      {
         lock (Lock)
         {
            Items.Clear();
            // ReSharper disable once LoopCanBeConvertedToQuery
            // ReSharper disable once PossibleNullReferenceException
            foreach (STCALENDAREMPLOYEERow r in mSet.Rows)
            {
               if (r.RowState == DataRowState.Deleted)
                  continue;

               // A link whose employee is not in ConnectedUser.Employees is left out of Items, but
               // its row stays in mSet.
               Employee e = ConnectedUser.Employees.FindById(r.emp_id);
               //ReSharper disable once InvertIf
               if (e != null)
                  Items.Add(e);
            }
         }
      }

      /// <summary>
      /// Checks link rows, not Items, so it can return true for an employee missing from the
      /// enumerable list.
      /// </summary>
      public Boolean Contains(Int32 aEmployeeId)
      {
         foreach (STCALENDAREMPLOYEERow r in mSet.Rows)
         {
            if (r.emp_id == aEmployeeId)
               return true;
         }
         return false;
      }

      public void set_Visible(Int32 aEmployeeId, Boolean value)
      {
         // An employee without a link row is ignored, and nothing is saved.
         STCALENDAREMPLOYEERow r = mSet.FindBysale_cal_idemp_id(mCALENDARId, aEmployeeId);
         if (r == null)
            return;

         r.visible = value;
         using (STCALENDAREMPLOYEETableAdapter t = TableAdapters.SaleCalendarEmployeeTableAdapter)
         {
            // Saves every pending change in mSet, not only this row.
            t.Update(mSet);
         }
      }

      
   }
}
