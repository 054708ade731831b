/*
 * Keeps an in-memory copy of the club-access table, holding either every row or only the rows for
 * one access id, and exposes it as a locked list of AccessGroupClubAccess wrappers. Refresh loads
 * the table and ResetList rebuilds the wrappers from it. AddNew and Delete edit that same table,
 * and Update writes it back and then reloads it.
 */
using System.Collections.Generic;
using System.Data;
using System.Linq;
using static Drabezo.TorveNo.DataLayer.DLEmployee;
using Drabezo.TorveNo.DataLayer.DLEmployeeTableAdapters;

namespace Drabezo.TorveNo.BusinessLayer
{
   public class AccessGroupClubAccesses : BaseEntities<AccessGroupClubAccess>
   {
      private STACCESSCLUBDataTable _data;
      private readonly int _accessId;

      public List<AccessGroupClubAccess> List
      {
         get
         {
            lock (Lock)
            {
               // Returns a copy taken under the lock, so callers can iterate over it while another
               // thread rebuilds Items.
               return Items.ToList();
            }
         }
      }

      public AccessGroupClubAccesses(ConnectedUser aConnectedUser) : base(aConnectedUser)
      {
         Refresh();
      }

      public AccessGroupClubAccesses(ConnectedUser aConnectedUser, int aAccessId) : base(aConnectedUser)
      {
         // An id of zero or less leaves _accessId at zero, so Refresh loads every row, as the
         // unfiltered constructor does.
         if (aAccessId > 0)
         {
            _accessId = aAccessId;
         }
         Refresh();
      }

      public override void Refresh()
      {
         using (STACCESSCLUBTableAdapter ta = TableAdapters.EmployeeAccessClubTableAdapter)
         {
            if (_accessId > 0)
            {
               _data = ta.GetDataByAccessId(_accessId);
            }
            else
            {
               _data = ta.GetData();
            }
            ResetList();
         }
      }

      private void ResetList()
      {
         lock (Lock)
         {
            Items.Clear();
            foreach (STACCESSCLUBRow row in _data.Rows)
            {
               // Rows deleted locally stay in the table until Update sends them, so they are
               // skipped here.
               if (row.RowState != DataRowState.Deleted)
               {
                  Items.Add(new AccessGroupClubAccess(ConnectedUser, row));
               }
            }
         }
      }

      public override DataTable GetData(bool aWithBlank = false)
      {
         if (aWithBlank)
         {
            // The blank row goes only into a copy, so it never reaches _data or Update.
            STACCESSCLUBDataTable newData = (STACCESSCLUBDataTable)_data.Copy();
            STACCESSCLUBRow newRow = newData.NewSTACCESSCLUBRow();
            newRow.day_of_week = 0;
            newRow.owner_id = 0;
            newData.Rows.InsertAt(newRow, 0);

            return newData;
         }

         return _data;
      }

      public override AccessGroupClubAccess FindById(int aId)
      {
         lock (Lock)
         {
            return Items.FirstOrDefault(x => x.Id == aId);
         }
      }

      public override bool Delete(int aId)
      {
         STACCESSCLUBRow row = _data.FindByaccessclub_id(aId);
         if (row == null)
         {
            return false;
         }

         // Unlike AccessGroups.Delete, this saves at once: Update sends the deletion and reloads.
         row.Delete();
         Update();

         return true;
      }

      public override void Update()
      {
         using (var ta = TableAdapters.EmployeeAccessClubTableAdapter)
         {
            ta.Update(_data);
            Refresh();
         }
      }

      public override AccessGroupClubAccess AddNew()
      {
         var newRow = _data.NewSTACCESSCLUBRow();
         newRow.day_of_week = 0;
         newRow.owner_id = 0;
         newRow.access_id = 0;
         // The row exists only locally until Update runs, and the returned wrapper is a separate
         // object from the one ResetList just put in Items.
         _data.Rows.Add(newRow);
         ResetList();

         return new AccessGroupClubAccess(ConnectedUser, newRow);
      }

      public override bool Contains(int aId)
      {
         lock (Lock)
         {
            return Items.Any(x => x.Id == aId);
         }
      }
   }
}
