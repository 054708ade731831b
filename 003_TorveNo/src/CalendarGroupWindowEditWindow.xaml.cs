/*
 * Holds the row and choice models that a calendar-group window edit form binds to. Plain
 * auto-properties carry data that is set once when the rows are built. Include, DaysUpfront,
 * MaxAmount, ForEach and Unit go through ObservableObject.Set, so edits raise change
 * notifications. Set reports whether the value changed, and MaxAmount uses that to run its
 * clean-up only on a real change.
 */
using System;
using System.Data.SqlClient;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using Drabezo.TorveNo.BusinessLayer;
using Drabezo.TorveNo.DataLayer;

namespace TorveNo;

public sealed class CalendarGroupWindowChoice
{
    public int Id { get; set; }
    public string Text { get; set; }

    /// <summary>
    /// Lets a list or combo box that shows the object directly display Text.
    /// </summary>
    public override string ToString() => Text;
}

public sealed class CalendarGroupWindowLinkRow : ObservableObject
{
    private bool _include;

    public int Id { get; set; }
    public string Code { get; set; }
    public string Name { get; set; }
    public bool Active { get; set; } = true;
    /// <summary>
    /// Derived from Active, which is a plain auto-property, so bindings see only the Active value
    /// that was set before binding.
    /// </summary>
    public bool Inactive => !Active;
    public bool Include { get => _include; set => Set(ref _include, value); }
}

public sealed class CalendarGroupWindowSubRow : ObservableObject
{
    private bool _include;
    private string _days = string.Empty;
    private string _max = string.Empty;
    private string _forEach = string.Empty;
    private int? _unit;

    public int SubId { get; set; }
    public string Name { get; set; }
    public bool Active { get; set; } = true;
    public bool Inactive => !Active;

    public bool Include
    {
        get => _include;
        set => Set(ref _include, value);
    }

    public string DaysUpfront
    {
        get => _days;
        // Null becomes an empty string, so the bound text is never null.
        set => Set(ref _days, value ?? string.Empty);
    }

    public string MaxAmount
    {
        get => _max;
        set
        {
            // When the trimmed text is not a whole number, such as empty or "5x", the dependent
            // ForEach and Unit are cleared. " 12" parses and keeps them.
            if (!Set(ref _max, value ?? string.Empty)) return;
            if (!int.TryParse(_max.Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out int lP))
            {
                ForEach = string.Empty;
                Unit = null;
            }
        }
    }

    public string ForEach
    {
        get => _forEach;
        set => Set(ref _forEach, value ?? string.Empty);
    }

    public int? Unit
    {
        get => _unit;
        set => Set(ref _unit, value);
    }

    public int? CancelUntilMin { get; set; }
}

public sealed class CalendarGroupWindowOptionRow : ObservableObject
{
    private bool _include;
    private string _days = string.Empty;

    public int OptionId { get; set; }
    public string Name { get; set; }

    public bool Include
    {
        get => _include;
        set => Set(ref _include, value);
    }

    public string DaysUpfront
    {
        get => _days;
        set => Set(ref _days, value ?? string.Empty);
    }
}
