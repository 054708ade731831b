/*
 * Wraps the status rows of one set in a typed DataTable and keeps the base collection's Items in
 * step with the table's current rows. AddNew and Delete only change the in-memory table, and
 * Update writes those edits with the table adapter, reloads, and logs per-status changes against
 * the activity that owns the set. DeleteAll deletes in the database at once and keeps the prior
 * states, so the next Update logs against them. ActivitySubs loads the sub rows of a set once and
 * hands out that table.
 */
using System.Linq;
using Drabezo.TorveNo.BusinessLayer.Planner;
using Drabezo.TorveNo.DataLayer;
using static Drabezo.TorveNo.DataLayer.DLPlanner;
using Drabezo.TorveNo.DataLayer.DLPlannerTableAdapters;

namespace Drabezo.TorveNo.BusinessLayer
{
  public class ActivityStatuses : BaseEnumerable<ActivityStatus>
  {
    private STSETSTATUSDataTable _table;
    private readonly string _setId;
    /// <summary>
    /// Set only by DeleteAll, then used and cleared by the next Update, because after Clear the
    /// table no longer holds original versions to compare against.
    /// </summary>
    private System.Collections.Generic.List<BusinessObject.ChildState> _beforeReset;

    public ActivityStatuses(ConnectedUser connectedUser, string setId) : base(connectedUser)
    {
      _setId = setId;
      Refresh();
    }
    /// <summary>
    /// Replaces the whole table, so unsaved edits are dropped and wrappers handed out earlier keep
    /// pointing at rows of the old table.
    /// </summary>
    public void Refresh()
    {
      _table = new STSETSTATUSDataTable();
      using (var lTa = TableAdapters.SetStatusTableAdapter)
      {
        lTa.FillById(_table, _setId);
        ResetList();
      }
    }
    public ActivityStatus FindById(int statusId)
    {
      var lRow = _table.FindByset_idSTATUS_id(_setId, statusId);
      return lRow == null ? null : new ActivityStatus(ConnectedUser, lRow);
    }
    public ActivityStatus AddNew()
    {
      var lRow = _table.NewSTSETSTATUSRow();
      lRow.set_id = _setId;
      // The key is set id plus status id, so a second AddNew before this row's status id is
      // changed collides with it on Rows.Add.
      lRow.STATUS_id = 0;
      _table.Rows.Add(lRow);
      var lStatus = new ActivityStatus(ConnectedUser, lRow);
      Items.Add(lStatus);
      return lStatus;
    }
    public bool Delete(int statusId)
    {
      var lRow = _table.FindByset_idSTATUS_id(_setId, statusId);
      if (lRow == null)
      {
        return false;
      }
      // Only marks the row deleted, so Update still sends the delete, while ResetList leaves it
      // out because it reads current rows only.
      lRow.Delete();
      ResetList();
      return true;
    }
    public bool DeleteAll()
    {
      /* States captured from the table, before it is cleared. */
      _beforeReset = StatusStates(System.Data.DataRowVersion.Current);
      using (var lConnection = ConnectedUser.GetConnection())
      {
        DLActivityStatuses.DeleteBySetId(lConnection, _setId);
      }
      // Clear removes rows without marking them deleted, so the following Update sends no second
      // delete for them.
      _table.Clear();
      ResetList();
      return true;
    }
    public void Update()
    {
      // For example, after DeleteAll of statuses 1 and 2 and an AddNew of 3, before holds 1 and 2
      // and after holds only 3.
      var lBefore = _beforeReset ?? StatusStates(System.Data.DataRowVersion.Original);
      _beforeReset = null;
      var lAfter = StatusStates(System.Data.DataRowVersion.Current);
      using (var lTa = TableAdapters.SetStatusTableAdapter)
      {
        lTa.Update(_table);
        Refresh();
        var lActivity = ConnectedUser.Activities.FindBySetId(_setId);
        // A missing activity makes this lifted comparison false, so nothing is logged.
        if (lActivity?.Id > 0)
        {
          BusinessObject.LogChildChanges("status", lBefore, lAfter,
            (t, o, n) => WriteChangeLog("ACTIVITY", lActivity.Id, null, t, o, n, lActivity.OwnerId));
        }
      }
    }

    private System.Collections.Generic.List<BusinessObject.ChildState> StatusStates(
      System.Data.DataRowVersion aVersion)
    {
      // Rows are matched by STATUS_id, named through StatusName, and compared on the two reduction
      // columns.
      return BusinessObject.ChildStates(_table, aVersion, new[] {"STATUS_id"},
        (r, v) => StatusName(BusinessObject.Cell(r, "STATUS_id", v)),
        new[] {"reduction_perc", "reduction_amount"});
    }

    private void ResetList()
    {
      lock (Lock)
      {
        Items.Clear();
        foreach (var lRow in _table.Select("", "", System.Data.DataViewRowState.CurrentRows).Cast<STSETSTATUSRow>())
        {
          Items.Add(new ActivityStatus(ConnectedUser, lRow));
        }
      }
    }
  }

  public class ActivitySubs : BusinessObject
  {
    private readonly STSETSUBDataTable mData;

    public STSETSUBDataTable GetData()
    {
      return mData;
    }

    public ActivitySubs(ConnectedUser aConnectedUser, string aSetId)
    {
      ConnectedUser = aConnectedUser;
      using (var lSqlTableAdapter = TableAdapters.SetsubTableAdapter)
      {
        mData = lSqlTableAdapter.GetDataById(aSetId);
      }
    }
  }
}
