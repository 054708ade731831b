/*
 * Loads the access-group table into memory, wraps each live row as an AccessGroup under a lock,
 * and writes changes back only when Update is called. When fewer than two rows come back, Refresh
 * wipes the table and recreates a fixed set of default groups. ResetAccessGroups ends by calling
 * Refresh, so Items reflects the recreated rows. Delete refuses any group still assigned to an
 * employee. The club-access rules are reached through a lazily built AccessGroupClubAccesses that
 * holds every club-access row.
 */
using System;
using System.Data;
using System.Linq;
using Drabezo.TorveNo.DataLayer;
using static Drabezo.TorveNo.DataLayer.DLEmployee;
using Drabezo.TorveNo.DataLayer.DLEmployeeTableAdapters;

namespace Drabezo.TorveNo.BusinessLayer
{
   public class AccessGroups : BaseEntities<AccessGroup>
   {
      private STACCESSDataTable _data;
      private AccessGroupClubAccesses _accessGroupClubAccesses;

      protected override string TitleKey => "lblAuthorisationGroups";
      protected override string SubtitleKey => "msgEmployeesDescription";

      public AccessGroups(ConnectedUser aConnectedUser) : base(aConnectedUser)
      {
         Refresh();
      }

      public override void Refresh()
      {
         using (STACCESSTableAdapter ta = TableAdapters.EmployeeAccessTableAdapter)
         {
            _data = ta.GetData();
            // With zero or one row, the groups are recreated. The Refresh nested in
            // ResetAccessGroups reloads _data, and the ResetList below then rebuilds Items from
            // that reloaded table.
            if (_data.Count < 2)
            {
               ResetAccessGroups();
            }
            ResetList();
         }
      }

      private void ResetList()
      {
         lock (Lock)
         {
            Items.Clear();
            foreach (STACCESSRow row in _data.Rows)
            {
               if (row.RowState != DataRowState.Deleted)
               {
                  Items.Add(new AccessGroup(ConnectedUser, row));
               }
            }
         }
      }

      public override DataTable GetData(bool aWithBlank = false)
      {
         if (aWithBlank)
         {
            // As in AccessGroupClubAccesses, the placeholder row with id 0 and empty texts exists
            // only in a copy.
            STACCESSDataTable newData = (STACCESSDataTable)_data.Copy();
            STACCESSRow newRow = newData.NewSTACCESSRow();
            newRow.access_id = 0;
            newRow.access_level = string.Empty;
            newRow.description = string.Empty;
            newData.Rows.InsertAt(newRow, 0);

            return newData;
         }

         return _data;
      }

      public override AccessGroup FindById(int aId)
      {
         lock (Lock)
         {
            return Items.FirstOrDefault(x => x.Id == aId);
         }
      }

      public override bool Contains(int aId)
      {
         lock (Lock)
         {
            return Items.Any(x => x.Id == aId);
         }
      }

      public override AccessGroup AddNew()
      {
         var newRow = _data.NewSTACCESSRow();
         newRow.description = string.Empty;
         newRow.access_level = string.Empty;
         _data.Rows.Add(newRow);
         ResetList();

         return new AccessGroup(ConnectedUser, newRow);
      }

      public override bool Delete(int aId)
      {
         int numberOfUsed;
         using (var con = ConnectedUser.GetConnection())
         {
            // Counts the employees that use this group through a fresh connection. Any count above
            // zero blocks the delete before the row is touched.
            numberOfUsed = DLEmployees.CountAccessId(con, aId).Value;
         }

         if (numberOfUsed > 0)
         {
            return false;
         }

         STACCESSRow row = _data.FindByaccess_id(aId);
         if (row == null)
         {
            return false;
         }

         // The row is only marked deleted here, and it stays in the database until Update.
         // ResetList already drops it from Items.
         row.Delete();
         ResetList();

         return true;
      }

      public override void Update()
      {
         using (var ta = TableAdapters.EmployeeAccessTableAdapter)
         {
            // Sends every pending insert, change and deletion in _data. No reload follows, so
            // Items keeps the wrappers built before the save.
            ta.Update(_data);
         }
      }

      public void ResetAccessGroups()
      {
         // Employees are detached first, so no employee row is left pointing at a group that the
         // next statement removes.
         ConnectedUser.ExecuteSQL("UPDATE employee.STEMP set access_id = NULL", true);
         ConnectedUser.ExecuteSQL("DELETE from employee.staccess", true);
         // With RESEED, a table that has never held a row takes the seed itself as its next
         // identity, and any other table takes seed plus one. Both branches therefore give the
         // first insert below id 1, and the IF on last_value makes that choice inside the
         // database.
         if (_data.Count == 0)
         {
            ConnectedUser.ExecuteSQL("IF (SELECT last_value FROM sys.identity_columns WHERE object_id = OBJECT_ID('employee.staccess')) IS NULL DBCC CHECKIDENT('employee.staccess', RESEED,1) ELSE DBCC CHECKIDENT('employee.staccess', RESEED,0)", true);
         }
         else
         {
            ConnectedUser.ExecuteSQL("DBCC CHECKIDENT('employee.staccess', RESEED,0)", true);
         }

         using (var ta = TableAdapters.EmployeeAccessTableAdapter)
         {
            // The inserts run in this fixed order because the ids follow it. The third and fifth
            // names depend on the user's culture, while their access strings stay the same.
            ta.Insert("Administrator", "011111111111111111111111111111111111111111111111111111111111111111111111111111111111111111111",
               null); // id= 1
            ta.Insert("Manager", "01111111111111101111111111111111111111111111111111111111111111111111111111111111111111111111",
               null); // id= 2
            if (ConnectedUser.CultureId == "NL")
            {
               ta.Insert("Medewerker", "01111011111110000000001111001100110001100011110111110111111111111111111111111111111111111111",
                  null); // id= 3
            }
            else if (ConnectedUser.CultureId == "FR")
            {
               ta.Insert("Employé", "01111011111110000000001111001100110001100011110111110111111111111111111111111111111111111111",
                  null); // id= 3
            }
            else
            {
               ta.Insert("Employee", "01111011111110000000001111001100110001100011110111110111111111111111111111111111111111111111",
                  null); // id= 3
            }
            ta.Insert("Coach", "00000000000000000000001111001101110001000011000010000000000111111111111111111111111111111111",
               null); // id= 4
            if (ConnectedUser.CultureId == "NL")
            {
               ta.Insert("Geen toegang", "00000000000000000000000000000000000000000000000000000000000000000000000000000000000000000000000000000",
                  null);  // id= 5
            }
            else if (ConnectedUser.CultureId == "FR")
            {
               ta.Insert("Pas d'accès", "00000000000000000000000000000000000000000000000000000000000000000000000000000000000000000000000000000",
                  null);  // id= 5
            }
            else
            {
               ta.Insert("No access", "00000000000000000000000000000000000000000000000000000000000000000000000000000000000000000000000000000",
                  null);  // id= 5
            }
            Refresh();
         }

      }

      public AccessGroupClubAccesses AccessGroupClubAccesses
      {
         // Built on first read with no access id, so it holds every club-access row. The setter
         // can replace it.
         get
         {
            if (_accessGroupClubAccesses == null)
            {
               _accessGroupClubAccesses = new AccessGroupClubAccesses(ConnectedUser);
            }
            return _accessGroupClubAccesses;
         }
         set => _accessGroupClubAccesses = value;
      }

   }
}
