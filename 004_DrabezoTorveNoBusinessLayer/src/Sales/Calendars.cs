/*
 * Loads every sales calendar row once and exposes them as Calendar objects ordered by description.
 * Items is filled under the base lock, and FindById searches it under the same lock.
 */
using System.Data;
using System.Linq;
using static Drabezo.TorveNo.DataLayer.DLSales;
using Drabezo.TorveNo.DataLayer.DLSalesTableAdapters;

namespace Drabezo.TorveNo.BusinessLayer.Sales
{
   public class Calendars : BaseEnumerable<Calendar>
   {
      #region members

      private readonly STCALENDARDataTable _data;
      #endregion

      public STCALENDARDataTable GetData()
      {
         return _data;
      }

      public Calendars(ConnectedUser aConnectedUser)
         : base(aConnectedUser)
      {
         using (STCALENDARTableAdapter a = TableAdapters.SaleCalendarTableAdapter)
         {
            // All calendars are loaded, not only those of one owner.
            _data = a.GetData();
            ResetList();
         }
      }

      /// <summary>
      /// Resets the list of Calendars by adding all rows from the table.
      /// </summary>
      private void ResetList()
      {
         lock (Lock)
         {
            Items.Clear();
            // ReSharper disable once LoopCanBeConvertedToQuery
            // ReSharper disable once PossibleNullReferenceException
            foreach (STCALENDARRow r in _data.Select("", "description"))
            {
               if (r.RowState == DataRowState.Deleted)
                  continue;

               Items.Add(new Calendar(ConnectedUser, r));
            }
         }
      }

      public Calendar FindById(int aid)
      {
         lock (Lock)
         {
            // Returns null when no loaded calendar has this id.
            return Items.FirstOrDefault(s => s.Id == aid);
         }
      }
   }
}
