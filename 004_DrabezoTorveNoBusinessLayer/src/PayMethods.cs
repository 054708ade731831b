/*
 * Holds the payment-method table in memory as a typed DataTable plus a sorted list of PayMethod
 * wrappers over its rows, and writes pending changes back through the table adapter. AddNew and
 * Delete change the table and the list together. Update saves the table, then the images of
 * changed items, then reloads both through Refresh. Ids 0 and -1 are not stored rows: FindById and
 * GetData build extra rows on the fly for a blank choice and a credit choice.
 */
using Drabezo.TorveNo.DataLayer;
using Drabezo.TorveNo.DataLayer.DLGeneralTableAdapters;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace Drabezo.TorveNo.BusinessLayer;

public class PayMethods : BaseEntities<PayMethod>
{
    /// <summary>
    /// Table the items in Items were built from; Refresh replaces it together with Items, and
    /// GetData can return it directly.
    /// </summary>
    private DLGeneral.STPAYDataTable _data;

    protected override string TitleKey => "LBLMAINTAINPAYMETHODS";


    protected override string SubtitleKey => "lblAddEditPaymentMethods";

    public PayMethods(ConnectedUser aConnectedUser) : base(aConnectedUser)
    {
        Refresh();
    }

    public PayMethods(ConnectedUser aConnectedUser, ref DLGeneral.STPAYDataTable data) : base(aConnectedUser)
    {
        _data = data;
        // Rows with a seq_nbr come first, because false sorts before true, in ascending seq_nbr;
        // the rest follow by pay_id, then description. Example: seq 2, seq 1, and unsequenced ids
        // 9 and 4 come out as seq 1, seq 2, id 4, id 9.
        Items = data.AsEnumerable()
            .OrderBy(r => r.Isseq_nbrNull())
            .ThenBy(r => !r.Isseq_nbrNull() ? r.seq_nbr : (int?)null)
            .ThenBy(r => r.pay_id)
            .ThenBy(r => r.description)
            .Select(r => new PayMethod(ConnectedUser, r)).ToList();
    }

    public override void Refresh()
    {
        DLGeneral.STPAYDataTable vTable = new DLGeneral.STPAYDataTable();
        using (STPAYTableAdapter vTa = TableAdapters.PayTableAdapter)
        {
            vTa.Fill(vTable);
            List<PayMethod> vItems = vTable.AsEnumerable()
                .OrderBy(r => r.Isseq_nbrNull())
                .ThenBy(r => !r.Isseq_nbrNull() ? r.seq_nbr : (int?)null)
                .ThenBy(r => r.pay_id)
                .ThenBy(r => r.description)
                .Select(r => new PayMethod(ConnectedUser, r)).ToList();
            // The table and list are built outside the lock and swapped as a pair, so code holding
            // Lock never sees one without the other.
            lock (Lock)
            {
                _data = vTable;
                Items = vItems;
            }
        }
    }

    /// <summary>
    /// Only flags, id, description and terminal type are set; seq_nbr stays unset, so such rows
    /// would sort after all sequenced ones.
    /// </summary>
    private static void InitDefaults(DLGeneral.STPAYRow r)
    {
        r.pay_id = 0;
        r.description = string.Empty;
        r.immediate = false;
        r.pos = false;
        r.split_months = false;
        r.check_remainder = false;
        r.open_drawer = false;
        r.print_ticket = false;
        r.always_revenue = false;
        r.check_remainder_future = false;
        r.show_membersub = false;
        r.send_terminal = false;
        r.show_note = false;
        r.is_coupon = false;
        r.terminal_type = 0;
        r.auto_payment = false;
        r.ask_received = false;
        r.is_revenue = false; 
    }

    public override PayMethod FindById(int aId)
    {
        // Ids 0 and -1 each return a new detached row, so the result is never in Items and never
        // part of what Update saves.
        if (aId == 0)
        {
            DLGeneral.STPAYRow vRow = new DLGeneral.STPAYDataTable().NewSTPAYRow();
            InitDefaults(vRow);
            return new PayMethod(ConnectedUser, vRow);
        }
         
        if (aId == -1)
        {
            DLGeneral.STPAYRow vRow = new DLGeneral.STPAYDataTable().NewSTPAYRow();
            InitDefaults(vRow);
            vRow.description = Translate("lblCredit");
            vRow.pay_id = -1;
            return new PayMethod(ConnectedUser, vRow);
        }
         
        lock (Lock)
            return Items?.FirstOrDefault(l => l.Id == aId);
    }

    public override DataTable GetData(bool aWithBlank)
    {
        if (aWithBlank)
        {
            // The blank row goes into a copy at position 0, so _data is not changed; without the
            // flag the live table itself is returned.
            DLGeneral.STPAYDataTable vTable = (DLGeneral.STPAYDataTable)_data.Copy();
            DLGeneral.STPAYRow vRow = vTable.NewSTPAYRow();
            InitDefaults(vRow);
            vTable.Rows.InsertAt(vRow, 0);
            return vTable;
        }
        
        return _data;
    }

    public DataTable GetData(bool aWithBlank, bool aWithCredit)
    {
        if (aWithBlank)
        {
            DLGeneral.STPAYDataTable vTable = (DLGeneral.STPAYDataTable)_data.Copy();
            DLGeneral.STPAYRow vRow = vTable.NewSTPAYRow();
            InitDefaults(vRow);
            vTable.Rows.InsertAt(vRow, 0);
            // With both flags the blank row is first and the credit row is appended last; with
            // credit alone the credit row goes first.
            if (aWithCredit)
            {
                vRow = vTable.NewSTPAYRow();
                InitDefaults(vRow);
                vRow.description = Translate("lblCredit");
                vRow.pay_id = -1;
                vTable.Rows.Add(vRow);
                return vTable;
            }
             
            return vTable;
        }
        
        if (aWithCredit)
        {
            DLGeneral.STPAYDataTable vTable = (DLGeneral.STPAYDataTable)_data.Copy();
            DLGeneral.STPAYRow vRow = vTable.NewSTPAYRow();
            InitDefaults(vRow);
            vRow.description = Translate("lblCredit");
            vRow.pay_id = -1;
            vTable.Rows.InsertAt(vRow, 0);
            return vTable;
        }
         
        return _data;
    }

    public override bool Delete(int id)
    {
        DLGeneral.STPAYRow vRow = _data.FindBypay_id(id);
        if (vRow == null)
            return false;
         
         
        // Rows added since the last save skip the in-use check; it is only made for other rows.
        if (vRow.RowState != DataRowState.Added)
        {
            if (FindById(id)?.IsInUse() == true)
                return false;
        }
         
        lock (Lock)
        {
            PayMethod vMethod = Items.FirstOrDefault(i => i.Id == id);
            if (vMethod != null)
                Items.Remove(vMethod);
        }
         
        // An Added row is removed from the table at once; any other row is only marked Deleted,
        // and Update then sends the delete.
        vRow.Delete();
        return true;
    }

    public override void Update()
    {
        using (STPAYTableAdapter vTa = TableAdapters.PayTableAdapter)
        {
            vTa.Update(_data);
            foreach (PayMethod vMethod in this)
            {
                if (vMethod.ImageChanged)
                    vMethod.UpdateImage();
            }

            Refresh();
        }
    }

    public override PayMethod AddNew()
    {
        DLGeneral.STPAYRow vRow = _data.NewSTPAYRow();
        InitDefaults(vRow);
        int vNextId = 0;
        // The next id is the highest pay_id among rows not marked Deleted, plus one: ids 1, 3 and
        // 7 give 8, an empty table gives 1. The RowState test comes first because reading a field
        // of a deleted row throws.
        foreach (DLGeneral.STPAYRow vExisting in _data.Rows.Cast<DLGeneral.STPAYRow>())
        {
            if (vExisting.RowState != DataRowState.Deleted && vExisting.pay_id > vNextId)
                vNextId = vExisting.pay_id;
        }

        vRow.pay_id = vNextId + 1;
        _data.Rows.Add(vRow);
        PayMethod vItem = new PayMethod(ConnectedUser, vRow);
        lock (Lock)
            Items.Add(vItem);
        return vItem;
    }

    public PayMethod GetPayMethodCoupon()
    {
        // Returns the first coupon method in list order; only when there is none is one created,
        // marked as coupon and revenue, and passed to its own Update.
        foreach (PayMethod p in this)
        {
            if (p.IsCoupon)
                return p;
        }
         

        // Not found!
        PayMethod vMethod = AddNew();
        vMethod.Description = Translate("lblCoupon");
        vMethod.IsCoupon = true;
        vMethod.IsRevenue = true;
        vMethod.Update("");
        return vMethod;
    }

    public string SafeDescription(int aId)
    {
        // Unknown ids give an empty string; 0 gives the blank row's empty description and -1 the
        // translated credit label.
        PayMethod vPayMethod = FindById(aId);
        return vPayMethod == null ? string.Empty : vPayMethod.Description;
    }
}
