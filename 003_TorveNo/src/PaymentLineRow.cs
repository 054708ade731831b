/*
 * Holds one display row for a member's open payment line: preformatted texts, the numeric
 * remainder and a selection flag. Setting Selected writes through to the underlying
 * MemberOpenLine.
 */
using Drabezo.TorveNo.BusinessLayer;

namespace TorveNo;

internal sealed class PaymentLineRow
{
    private bool _selected;

    public MemberOpenLine Line        { get; set; }
    public string Description         { get; set; }
    public string BeginText           { get; set; }
    public string EndText             { get; set; }
    public string OptionsText         { get; set; }
    public string ProRataText        { get; set; }
    public string DiscountText        { get; set; }
    public string AmountText          { get; set; }
    public string RemainderText       { get; set; }
    public decimal Remainder          { get; set; }
    public bool HasProRata            { get; set; }

    public bool Selected
    {
        get => _selected;
        set { _selected = value; if (Line != null) Line.Selected = value; }   // terug naar BL-model (één waarheid)
    }

    /// <summary>
    /// Sets only the local flag and does not touch Line.Selected.
    /// </summary>
    public void Init(bool aSelected)
    {
        _selected = aSelected;
    }
}
