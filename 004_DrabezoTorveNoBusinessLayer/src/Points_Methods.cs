/*
 * Wraps typed data tables of member point-of-sale lines and member points in business objects, and
 * defines plain models for undo, counterbook bills and requests, and member messages and journeys.
 * MemberPayments either loads POS rows by member and date range when it is constructed, or loads
 * them lazily by pay sequence. It wraps each row as a MemberPayment and saves edits through a
 * table adapter, discarding edits to rows that already carry an invoice. MemberPoints holds one
 * member's points table and keeps its Items list matched to the table's non-deleted rows through
 * ReList. Changes reach the database only when Update is called.
 */
using Drabezo.TorveNo.DataLayer;
using Drabezo.TorveNo.DataLayer.DLMemberTableAdapters;
using System;
using System.Collections.Generic;
using System.Linq;
using static Drabezo.TorveNo.DataLayer.DLMember;

namespace Drabezo.TorveNo.BusinessLayer
{
  public class UndoTransactionModel
  {
    public int PosSequenceId { get; set; }
    public int MemberId { get; set; }
    public string MemberName { get; set; }
    public string ItemText { get; set; }
    public decimal Amount { get; set; }
    public int CreditSequenceNo { get; set; }
    public bool IsSubscription { get; set; }
  }

  public class MemberPayments : BusinessObject
  {
    private Drabezo.TorveNo.DataLayer.DLMember.STMEMBERPOSDataTable mData;
    private List<MemberPayment> mItems;
    /// <summary>
    /// Stays 0 unless the pay-sequence constructor sets it; only Data reads it, and only when no
    /// member id was given.
    /// </summary>
    private readonly int mPaySequenceNo;
    /// <summary>
    /// -1 means no member: Data then loads by pay sequence on first read, while the date-range
    /// constructor sets a real id and fills mData at once.
    /// </summary>
    private readonly int mMemberId = -1;

    public MemberPayments(ConnectedUser aConnectedUser)
    {
      ConnectedUser = aConnectedUser;
    }

    public MemberPayments(ConnectedUser aConnectedUser, int aPaySequenceId)
    {
      ConnectedUser = aConnectedUser;
      mPaySequenceNo = aPaySequenceId;
    }

    public MemberPayments(ConnectedUser aConnectedUser, int aMemberId, DateTime aFrom, DateTime aTo)
    {
      ConnectedUser = aConnectedUser;
      mMemberId = aMemberId;

      // Loaded eagerly here, so Data never queries again for this instance.
      using (var a = TableAdapters.MemberPosTableAdapter)
        mData = a.GetDataByMemberId(mMemberId, aFrom, aTo);
    }

    public STMEMBERPOSDataTable Data
    {
      get
      {
        // Only in the no-member case is anything loaded here; an adapter is opened on each read,
        // but the query runs only while mData is still null.
        if (mMemberId == -1)
          using (var a = TableAdapters.MemberPosTableAdapter)
            if (mData == null)
              mData = a.GetDataBySubPaySequence(mPaySequenceNo, true, false);
        return mData;
      }
    }

    public List<MemberPayment> Items
    {
      get
      {
        // Built once from Data and cached, so rows added to the table later do not appear in
        // Items.
        if (mItems == null)
        {
          mItems = new List<MemberPayment>();
          foreach (var aRow in Data)
          {
            var aPayment = new MemberPayment(this.ConnectedUser, aRow);
            mItems.Add(aPayment);
          }
        }
        return mItems;
      }
    }

    /// <summary>
    /// Returns the distinct invoice ids of modified rows that belong to an invoice (invoice_id &gt;
    /// 0) and rolls those rows back, so invoiced lines are never written. Example: two edited rows
    /// on invoice 7 and one on invoice 9 give [7, 9].
    /// </summary>
    public List<int> SaveChanges()
    {
      var aClosedBillIdsChanged = new List<int>();

      // If Data was never read on a pay-sequence instance, nothing is loaded and an empty list is
      // returned without touching the database.
      if (mData == null) return aClosedBillIdsChanged;

      // ToList fixes the selection before RejectChanges alters row states inside the loop.
      foreach (var r in mData.Where(r => r.RowState == System.Data.DataRowState.Modified && !r.Isinvoice_idNull() && r.invoice_id > 0).ToList())
      {
        if (!aClosedBillIdsChanged.Contains(r.invoice_id))
          aClosedBillIdsChanged.Add(r.invoice_id);

        r.RejectChanges();
      }

      // After the rejections no changes may remain, so the database round trip is skipped.
      if (mData.GetChanges() == null) return aClosedBillIdsChanged;
      var a = TableAdapters.MemberPosTableAdapter;
      // The adapter is disposed in finally whether Update succeeds or throws; on a throw the
      // exception propagates instead of the list.
      try { a.Update(mData); return aClosedBillIdsChanged; } finally { a?.Dispose(); }
    }
  }

  #region MemberPoints

  /// <summary>
  /// Wraps one points row; setters write straight to the row, and Update or Delete persist only
  /// that row.
  /// </summary>
  public class MemberPoint : BusinessObject, IEntity
  {
    private readonly STMEMBERPOINTSRow _row;

    public int Id { get { return _row.points_sequence_id; } }

    /// <summary>The note is the description of a points line.</summary>
    public string Description { get => Note; set => Note = value; }

    public ReturnModel Update(string aEmployee = "")
    {
      using (var lAdapter = TableAdapters.MemberPointsTableAdapter)
        lAdapter.Update(_row);
      return new ReturnModel();
    }

    /// <summary>
    /// Marks the row deleted, then pushes it through the adapter; it always returns true, so any
    /// failure surfaces as an exception.
    /// </summary>
    public bool Delete(string aEmployee = "")
    {
      _row.Delete();
      using (var lAdapter = TableAdapters.MemberPointsTableAdapter)
        lAdapter.Update(_row);
      return true;
    }

    public MemberPoint(ConnectedUser aConnectedUser, STMEMBERPOINTSRow aRow)
    {
      ConnectedUser = aConnectedUser;
      _row = aRow;
    }

    public int MemberId { get => _row.member_id; set => _row.member_id = value; }
    /// <summary>
    /// Null is replaced by an empty string before Truncate, with a limit of 50 here and 250 for
    /// Note.
    /// </summary>
    public string CreatedBy { get => _row.Iscreated_byNull() ? string.Empty : _row.created_by; set => _row.created_by = Truncate(value ?? string.Empty, 50); }
    public string Note { get => _row.IsnoteNull() ? string.Empty : _row.note; set => _row.note = Truncate(value ?? string.Empty, 250); }

    /// <summary>
    /// A null created_on reads as new DateTime(), that is DateTime.MinValue.
    /// </summary>
    public DateTime CreatedOn { get => _row.Iscreated_onNull() ? new DateTime() : _row.created_on; set => _row.created_on = value; }

    public int BeforePoints { get => _row.before_points; set => _row.before_points = value; }
    public int AfterPoints { get => _row.after_points; set => _row.after_points = value; }
    public int ChangePoints { get => _row.change_points; set => _row.change_points = value; }
    public PointsType PointsType
    {
      get => (PointsType)_row.points_type;
      set => _row.points_type = (int)value;
    }
    public string PointsTypeDescription(string aLanguageId)
    {
      // Zero is treated as manual; any value matching none of the checked members falls through to
      // lblUnknown.
      if (PointsType == 0) return Translate("lblmanual", aLanguageId);
      if (PointsType == PointsType.PointsViaCheckin) return Translate("lblcheckin", aLanguageId);
      if (PointsType == PointsType.PointsViaPOSItem) return Translate("lblBarModule", aLanguageId);
      if (PointsType == PointsType.PointsViaReservation) return Translate("lblreservations", aLanguageId);
      if (PointsType == PointsType.PointsViaSubscription) return Translate("lblsubscription", aLanguageId);
      return Translate("lblUnknown", aLanguageId);
    }
  }

  /// <summary>
  /// Items mirrors the non-deleted rows of _data, and every rebuild or addition to it happens under
  /// Lock.
  /// </summary>
  public class MemberPoints : BaseEnumerable<MemberPoint>
  {
    private STMEMBERPOINTSDataTable _data;

    private readonly int _memberId;

    /// <summary>
    /// Assigning a new table replaces _data and rebuilds Items from it.
    /// </summary>
    public STMEMBERPOINTSDataTable GetData { get => _data; set { _data = value; ReList(); } }

    public bool Contains(int id)
    {
      return _data.FindBypoints_sequence_id(id) != null;
    }

    /// <summary>
    /// True only when a table is loaded and GetChanges, which returns null when nothing changed,
    /// yields at least one row.
    /// </summary>
    public bool IsChanged => _data?.GetChanges() != null && _data.GetChanges().Rows.Count > 0;

    public MemberPoints(ConnectedUser connectedUser, int memberId) : base(connectedUser)
    {
      _memberId = memberId;
      // Construction queries the database immediately.
      Refresh();
    }

    public MemberPoints(ConnectedUser connectedUser, int memberId, STMEMBERPOINTSDataTable data) : base(connectedUser)
    {
      _memberId = memberId;
      _data = data;
      ReList();
    }

    public void Refresh()
    {
      using (var a = TableAdapters.MemberPointsTableAdapter)
      {
        _data = a.GetDataByMemberId(_memberId);
        ReList();
      }
    }

    /// <summary>
    /// Persists every pending insert, edit and delete in _data, including those made by AddNew and
    /// Delete.
    /// </summary>
    public void Update()
    {
      using (var a = TableAdapters.MemberPointsTableAdapter)
      {
        a.Update(_data);
      }
    }

    /// <summary>
    /// Only created_by, created_on (from ConnectedUser.Now) and member_id are set; other columns
    /// keep the table defaults. The wrapper is appended to Items directly, so the returned object
    /// is the one held in Items.
    /// </summary>
    public MemberPoint AddNew(string createdBy)
    {
      var r = _data.NewSTMEMBERPOINTSRow();
      r.created_by = createdBy;
      r.created_on = ConnectedUser.Now;
      r.member_id = _memberId;
      _data.Rows.Add(r);
      var row = new MemberPoint(ConnectedUser, r);

      lock (Lock)
      {
        Items.Add(row);
      }

      return row;
    }

    public MemberPoint FindById(int id)
    {
      lock (Lock)
      {
        return Items.FirstOrDefault(x => x.Id == id);
      }
    }

    /// <summary>
    /// Returns false when the id is not in the table; otherwise it marks the row deleted, which is
    /// stored only on Update, and rebuilds Items without it.
    /// </summary>
    public bool Delete(int id)
    {
      var r = _data.FindBypoints_sequence_id(id);
      if (r == null) return false;
      r.Delete();
      ReList();
      return true;
    }

    private void ReList()
    {
      lock (Lock)
      {
        Items.Clear();

        // With no table, Items is left empty.
        if (_data == null) return;

        // Deleted rows are skipped because reading their columns throws
        // DeletedRowInaccessibleException.
        foreach (STMEMBERPOINTSRow r in _data.Rows) if (r.RowState != System.Data.DataRowState.Deleted) Items.Add(new MemberPoint(ConnectedUser, r));
      }
    }
  }
  #endregion

  #region Counterbook

  public class CounterbookLineModel
  {
    public int PosSequenceId { get; set; }
    public int MemberId { get; set; }
    public int BillId { get; set; }
    public int ItemId { get; set; }
    public string ItemName { get; set; }
    public int Quantity { get; set; }
    public decimal Amount { get; set; }
    public int PayId { get; set; }
    public int CouponId { get; set; }
    public int CreditSequenceNo { get; set; }
    public int PosPointId { get; set; }
    public decimal Vat { get; set; }
    public int RevenueId { get; set; }
    public bool Revenue { get; set; }
    public DateTime CreatedOn { get; set; }
    public string CreatedBy { get; set; }
    public bool IsSubscription { get; set; }
    public bool IsReservation { get; set; }
    public int ReservationId { get; set; }
    public bool IsExternal { get; set; }
    public bool IsCounterbook { get; set; }
    public int CounterbookedQuantity { get; set; }
    public decimal CounterbookedAmount { get; set; }

    /// <summary>
    /// A split record carries an amount with zero quantity.
    /// </summary>
    public bool IsSplitRecord => Quantity == 0 && Amount != decimal.Zero;
    /// <summary>
    /// Clamped at zero, so a line counterbooked beyond its quantity reports 0 rather than a
    /// negative count.
    /// </summary>
    public int RemainingQuantity => Math.Max(0, Quantity - CounterbookedQuantity);
    public decimal RemainingAmount => Amount - CounterbookedAmount;
    /// <summary>
    /// Example: Quantity 4 and Amount 10 give 2.50; with zero quantity the whole amount is the
    /// unit.
    /// </summary>
    public decimal UnitAmount => Quantity == 0 ? Amount : Amount / Quantity;
    /// <summary>
    /// Either a credit sequence number or a negative pay id counts as paid with credit.
    /// </summary>
    public bool PaidWithCredit => CreditSequenceNo > 0 || PayId < 0;
    /// <summary>
    /// Excludes counterbook, subscription, reservation and external lines and negative quantities.
    /// Split records qualify only while nothing is counterbooked; others need a positive quantity
    /// with some remaining, e.g. Quantity 3 with 1 counterbooked leaves 2 and qualifies.
    /// </summary>
    public bool CanCounterbook => !IsCounterbook && !IsSubscription && !IsReservation && !IsExternal && Quantity >= 0
      && (IsSplitRecord ? CounterbookedAmount == decimal.Zero : Quantity > 0 && RemainingQuantity > 0);

    /// Amount to refund for a quantity of this line (exact for split records and fully covered lines).
    public decimal AmountFor(int aQuantity)
    {
      // Split records return the whole remaining amount whatever quantity is asked.
      if (IsSplitRecord) return RemainingAmount;
      // Asking for the remaining quantity or more returns RemainingAmount exactly, with no
      // unit-price rounding. Example: Amount 10, Quantity 3, none counterbooked: AmountFor(1) is
      // 3.333..., AmountFor(3) is 10.
      return aQuantity >= RemainingQuantity ? RemainingAmount : UnitAmount * aQuantity;
    }
  }

  public class CounterbookPaymentModel
  {
    public int PayId { get; set; }
    public decimal Amount { get; set; }
    public int CouponId { get; set; }
  }

  /// A paid bar bill with its paid lines, payments and refund status.
  public class CounterbookBillModel
  {
    public int BillId { get; set; }
    public int SourcePosSequenceId { get; set; }
    public int MemberId { get; set; }
    public string MemberName { get; set; }
    public List<CounterbookLineModel> Lines { get; } = new List<CounterbookLineModel>();
    public List<CounterbookPaymentModel> Payments { get; } = new List<CounterbookPaymentModel>();

    /// <summary>
    /// Null when no line has SourcePosSequenceId.
    /// </summary>
    public CounterbookLineModel SourceLine => Lines.FirstOrDefault(l => l.PosSequenceId == SourcePosSequenceId);
    public IEnumerable<CounterbookLineModel> OpenLines => Lines.Where(l => l.CanCounterbook);
    /// <summary>
    /// Sums remaining amounts over counterbookable lines only.
    /// </summary>
    public decimal OpenAmount => OpenLines.Sum(l => l.RemainingAmount);
  }

  public class CounterbookRequest
  {
    public List<KeyValuePair<int, int>> Lines { get; } = new List<KeyValuePair<int, int>>();
    public int RefundPayId { get; set; }
    public bool RefundToCredit { get; set; }
    public int RefundCouponId { get; set; }
    public string Reason { get; set; }
    public string EmployeeName { get; set; }
    public int OwnerId { get; set; }
    public int PosPointId { get; set; }
  }

  public class CounterbookResult
  {
    public int BillId { get; set; }
    public int SourceBillId { get; set; }
    public int MemberId { get; set; }
    public string MemberName { get; set; }
    public List<CounterbookLineModel> Lines { get; set; } = new List<CounterbookLineModel>();
    public decimal Amount { get; set; }
    public int RefundPayId { get; set; }
    public bool RefundToCredit { get; set; }
    /// <summary>
    /// Example: a line with Quantity 2 named Cola and a zero-quantity line named Deposit give "2 x
    /// Cola, Deposit".
    /// </summary>
    public string ItemText => string.Join(", ", Lines.Select(l => (l.Quantity > 0 ? l.Quantity + " x " : string.Empty) + l.ItemName));
  }
  #endregion

  #region Member profile, messages & journeys

  public class MemberProfileMessage
  {
    public int Box { get; set; }
    public int Id { get; set; }
    public MemberMessageChannel Channel { get; set; }
    /// <summary>
    /// Box value 2 counts as inbound; any other value is not inbound.
    /// </summary>
    public bool Inbound => Box == 2;
    public DateTime Date { get; set; }
    public string Address { get; set; } = string.Empty;
    public string Subject { get; set; } = string.Empty;
    public string Preview { get; set; } = string.Empty;
    public bool Opened { get; set; }
    public bool Failed { get; set; }
    public string ErrorText { get; set; } = string.Empty;
    public string Sender { get; set; } = string.Empty;
    public string JourneyName { get; set; } = string.Empty;
  }

  public class MemberJourneyStep
  {
    public string NodeId { get; set; } = string.Empty;
    public string Type { get; set; } = string.Empty;
    public string Detail { get; set; } = string.Empty;
    public MemberJourneyStepState State { get; set; }
    public DateTime? On { get; set; }
  }

  public class MemberJourneyRun
  {
    public int RunId { get; set; }
    public int AutomationId { get; set; }
    public string Name { get; set; } = string.Empty;
    public bool AutomationDeleted { get; set; }
    public Automation.AutomationRunStatus Status { get; set; }
    public DateTime EnteredOn { get; set; }
    public DateTime? FinishedOn { get; set; }
    public DateTime? NextRunOn { get; set; }
    public DateTime? GoalReachedOn { get; set; }
    public string ExitReason { get; set; } = string.Empty;
    public int? TriggerParam { get; set; }
    public List<MemberJourneyStep> Steps { get; set; } = new List<MemberJourneyStep>();
  }
  #endregion
}
