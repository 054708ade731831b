using System.Data.Common;
using static Drabezo.TorveNo.DataLayer.DLPlanner;
using Drabezo.TorveNo.DataLayer.DLPlannerTableAdapters;

namespace Drabezo.TorveNo.BusinessLayer
{
  public class CalendarGroupSet : BaseEntity
  {
      /// <summary>This entity has no description of its own.</summary>
      public override string Description { get => string.Empty; set { } }

      /// <summary>Deletes this row.</summary>
      public override bool Delete(string aEmployee = "")
      {
          mRow.Delete();
          using (var lAdapter = TableAdapters.CalendarGroupSetTableAdapter)
              lAdapter.Update(mRow);
          IsDeleted = true;
          return true;
      }

    private STCALENDARGROUPSETRow mRow;

    public CalendarGroupSet(ConnectedUser aConnectedUser, STCALENDARGROUPSETRow aRow)
    {
      ConnectedUser = aConnectedUser;
      mRow = aRow;
    }

    #region BaseEntity

    public override bool IsInUse()
    {
      // NA, no delete functionality
      return false;
    }

    #endregion

    /// <summary>
    /// Required for binding to form checkbox
    /// </summary>
    public string SetId
    {
      get { return mRow.set_id; }
      set { mRow.set_id = value; }
    }

    /// <summary>
    /// Required for width of grid table when 0 rows
    /// </summary>
    public Activity Activity
    {
      // Looks up the activity each time from ConnectedUser.Activities by the current SetId. This
      // returns null if no activity has that id.
      get { return ConnectedUser.Activities.FindById(SetId); }
    }

    public override ReturnModel Update(string aEmployee = "")
    {
      using (STCALENDARGROUPSETTableAdapter mTableAdapter = TableAdapters.CalendarGroupSetTableAdapter)
      {
        // Writes only this row, using the row state it has at that moment.
        mTableAdapter.Update(mRow);
        return new ReturnModel();
      }
    }
  }
}
