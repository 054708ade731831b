/*
 * Holds one point-of-sale row for a search grid and copies values between it and the typed data
 * row in Source. ReadFromSource fills the properties while Loading is set, then clears Changed, so
 * a freshly loaded row starts clean. After that, setting any property that goes through Edit marks
 * the row dirty. WriteToSource pushes those editable fields back into Source, skipping absent
 * columns and cells that already hold an equal value. The display-only and lookup properties are
 * never written back.
 */
using System;
using System.Data;
using Drabezo.TorveNo.DataLayer;
using static Drabezo.TorveNo.DataLayer.DLMember;

namespace TorveNo;

public class PosSearchRow : ObservableObject
{
    private bool _revenue;
    private decimal _amount;
    private string _itemName;
    private DateTime? _createdOn;
    private decimal? _quantity;
    private decimal? _amount1;
    private decimal? _vat;
    private decimal? _amount2;
    private decimal? _vat2;
    private int? _payId;
    private int _revenueId;
    private string _extraInfo;
    private string _note;
    private int _ownerId;
    private string _payName;
    private string _revenueGroup;
    private string _clubName;

    internal STMEMBERPOSRow Source { get; set; }                 // STMEMBER_POS row
    public bool Changed { get; set; }                            // dirty flag
    internal bool Loading { get; set; }                          // suppresses marking dirty while loading

    public decimal? Amount3 { get; set; }

    /// <summary>
    /// Changed becomes true only when Set reports a new value and no load is in progress. Assigning
    /// the same value again leaves the dirty flag alone.
    /// </summary>
    private void Edit<TValue>(ref TValue aField, TValue aValue, [System.Runtime.CompilerServices.CallerMemberName] string aName = null)
    {
        if (Set(ref aField, aValue, aName) && !Loading) Changed = true;
    }

    public bool Revenue { get => _revenue; set => Edit(ref _revenue, value); }
    public decimal Amount { get => _amount; set => Edit(ref _amount, value); }
    public string ItemName { get => _itemName; set => Edit(ref _itemName, value); }
    public DateTime? CreatedOn { get => _createdOn; set => Edit(ref _createdOn, value); }
    public DateTime? OrderedOn { get; set; }
    public decimal? Quantity { get => _quantity; set => Edit(ref _quantity, value); }
    public decimal? Amount1 { get => _amount1; set => Edit(ref _amount1, value); }
    public decimal? Vat { get => _vat; set => Edit(ref _vat, value); }
    public decimal? Amount2 { get => _amount2; set => Edit(ref _amount2, value); }
    public decimal? Vat2 { get => _vat2; set => Edit(ref _vat2, value); }
    public int? PayId { get => _payId; set => Edit(ref _payId, value); }
    public int RevenueId { get => _revenueId; set => Edit(ref _revenueId, value); }
    public string ExtraInfo { get => _extraInfo; set => Edit(ref _extraInfo, value); }
    public string Note { get => _note; set => Edit(ref _note, value); }
    public int OwnerId { get => _ownerId; set => Edit(ref _ownerId, value); }
    /// <summary>
    /// These three setters call Set directly, so changing them raises notifications but never marks
    /// the row dirty.
    /// </summary>
    public string PayName { get => _payName; set => Set(ref _payName, value); }
    public string RevenueGroup { get => _revenueGroup; set => Set(ref _revenueGroup, value); }
    public string ClubName { get => _clubName; set => Set(ref _clubName, value); }

    public int SequenceId { get; set; }
    public int? CreditSequenceNo { get; set; }
    public int? MemberId { get; set; }
    public string FullName { get; set; }
    public string CreatedBy { get; set; }
    public int? PosPointId { get; set; }
    public string PosPoint { get; set; }
    public int? SubPaySequence { get; set; }
    public int? InvoiceId { get; set; }
    public int? CouponId { get; set; }
    public int? BillId { get; set; }

    internal void WriteToSource()
    {   //do not write transient/display (Amount3, PayName, RevenueGroup, ClubName)
        STMEMBERPOSRow row = Source;
        // Without a bound source row there is nothing to write to, so the call does nothing.
        if (row == null) return;
        Put(row, "revenue", _revenue, false);
        Put(row, "amount", _amount, false);
        Put(row, "item_name", _itemName, true);
        Put(row, "created_on", _createdOn, false);
        // Quantity is stored as an int, rounded away from zero: 2.5 becomes 3, -2.5 becomes -3,
        // 2.4 becomes 2. Because the column is passed as non-nullable, a null quantity leaves the
        // cell untouched.
        Put(row, "quantity", _quantity.HasValue ? (int)Math.Round(_quantity.Value, MidpointRounding.AwayFromZero) : (object)null, false);
        Put(row, "amount1", _amount1, true);
        Put(row, "vat", _vat, true);
        Put(row, "amount2", _amount2, true);
        Put(row, "vat2", _vat2, true);
        Put(row, "pay_id", _payId, true);
        Put(row, "revenue_id", _revenueId, false);
        Put(row, "extra_info", _extraInfo, true);
        Put(row, "note", _note, true);
        Put(row, "owner_id", _ownerId, false);

        static void Put(DataRow aRow, string aColumn, object aValue, bool aNullable)
        {   //Skip columns that don't exist
            if (!aRow.Table.Columns.Contains(aColumn)) return;
            //Skip if the cell is already the equivalent value (numeric types may differ, e.g. decimal vs int)
            object current = aRow[aColumn];
            // Null only clears the cell when the column is flagged nullable and not already
            // DBNull. For non-nullable columns such as created_on, a null leaves the existing
            // value in place.
            if (aValue == null) { if (aNullable && current != DBNull.Value) aRow[aColumn] = DBNull.Value; return; }
            // An empty string is not written over a DBNull cell, so blank text never turns a null
            // cell into "".
            if (aValue is string s && s.Length == 0 && current == DBNull.Value) return;
            // The new value is converted to the cell's current type before comparing. For example,
            // amount 5.00m against an int cell holding 5 converts to 5 and is skipped.
            if (current != DBNull.Value && Equals(Convert.ChangeType(aValue, current.GetType()), current)) return;
            aRow[aColumn] = aValue;
        }
    }

    internal void ReadFromSource()
    {
        STMEMBERPOSRow row = Source;
        if (row == null) return;
        // Loading stops the setters below from marking the row dirty, and the finally block resets
        // it even if a read throws.
        Loading = true;
        try
        {
            Revenue = SearchRowValues.B(row, "revenue");
            Amount = SearchRowValues.M(row, "amount");
            ItemName = SearchRowValues.S(row, "item_name");
            CreatedOn = SearchRowValues.D(row, "created_on");
            Quantity = SearchRowValues.MN(row, "quantity");
            Amount1 = SearchRowValues.MN(row, "amount1");
            Vat = SearchRowValues.MN(row, "vat");
            Amount2 = SearchRowValues.MN(row, "amount2");
            Vat2 = SearchRowValues.MN(row, "vat2");
            Amount3 = SearchRowValues.MN(row, "amount3");
            PayId = SearchRowValues.I(row, "pay_id");
            // A null revenue_id or owner_id becomes 0, because those properties are not nullable.
            RevenueId = SearchRowValues.I(row, "revenue_id") ?? 0;
            ExtraInfo = SearchRowValues.S(row, "extra_info");
            Note = SearchRowValues.S(row, "note");
            OwnerId = SearchRowValues.I(row, "owner_id") ?? 0;
        }
        finally { Loading = false; }
        // Changed is cleared only after every field loaded; if a read throws, the flag keeps its
        // previous value.
        Changed = false;
    }
}
