/*
 * View models for the sales kanban: one card per lead, columns that hold cards, and employee
 * entries. Each column keeps every card in All and copies those that pass the text and source
 * filter into the observable Cards collection, which the view shows. Because IsEmpty follows
 * Cards, a column whose cards are all filtered out reports itself empty.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Media;
using Drabezo.TorveNo.BusinessLayer;

namespace TorveNo;

// ------------- ViewModels ------------------------------------------------

public class LeadChipVm
{
    public string Text { get; set; }
    public string Kind { get; set; }
}

/// <summary>Basis-VM voor een kaart in een kanban.</summary>
public class LeadCardVm
{
    public int    SaleId    { get; set; }
    public string Name      { get; set; }
    public string Subtitle  { get; set; }
    public bool   HasSubtitle => !string.IsNullOrEmpty(Subtitle);
    public List<LeadChipVm> Chips { get; } = new List<LeadChipVm>();
    public bool   HasChips => Chips.Count > 0;
    public string Source  { get; set; }     // bron, voor filteren

    public string Email     { get; set; }
    public string Mobile    { get; set; }
    public string Telephone { get; set; }
    // alles wat de zoekbalk kent, ook als Subtitle iets anders toont


    /// <summary>Initialen van de naam.</summary>
    public string Initials
    {
        get
        {
            // Examples: "jan" gives "JA", "Anna de Vries" gives "AV", and a blank name gives "?".
            if (string.IsNullOrWhiteSpace(Name)) return "?";

            var d = Name.Trim().Split(new[]{' '}, System.StringSplitOptions.RemoveEmptyEntries);
            return d.Length == 1
                ? d[0].Substring(0, System.Math.Min(2, d[0].Length)).ToUpperInvariant()
                : $"{d[0][0]}{d[d.Length - 1][0]}".ToUpperInvariant();
        }
    }


    /// <summary>Komt de tekst voor in deze kaart?</summary>
    public bool Matches(string aText)
    {
        // Empty text matches every card; aText must not be null, and ApplyFilter always passes a
        // trimmed, non-null string.
        if (aText.Length == 0) return true;

        // The whole text is searched as one substring, not word by word.
        var lDigits = new string(aText.Where(char.IsDigit).ToArray());

        bool In(string s) => (s ?? string.Empty).IndexOf(aText, System.StringComparison.OrdinalIgnoreCase) >= 0;
        bool InPhone(string s)
        {
            // Phone numbers are also compared on digits only, once the text holds at least three
            // digits: "475 12" becomes "47512", which is found in "0475/12.34.56".
            if (lDigits.Length < 3) return false;
            return new string((s ?? string.Empty).Where(char.IsDigit).ToArray()).Contains(lDigits);
        }

        return In(Name) || In(Subtitle) || In(Email) || In(Mobile) || In(Telephone) || InPhone(Mobile) || InPhone(Telephone);
    }
}

/// <summary>
/// Een kolom van een kanban; filtert zijn kaarten op tekst en bron.
/// </summary>
public class LeadColumnVm : ObservableObject, IKanbanColumn
{
    public string Title               { get; set; }
    public Brush  Accent              { get; set; }
    public string EmptyTitle          { get; set; }
    public string EmptyIcon           { get; set; }
    private string _emptySubtitle;
    public  string EmptySubtitle
    {
        get => _emptySubtitle;
        // HasEmptySubtitle is derived, so its change is raised only when Set reports that the
        // subtitle changed.
        set { if (Set(ref _emptySubtitle, value)) OnPropertyChanged(nameof(HasEmptySubtitle)); }
    }
    public  bool   HasEmptySubtitle => !string.IsNullOrEmpty(EmptySubtitle);
    public int    SearchStatus { get; set; }

    public string CountKind { get; set; } = "grey";

    public ObservableCollection<LeadCardVm> Cards { get; } = new ObservableCollection<LeadCardVm>();

    private bool _visible = true;
    public  bool Visible
    {
        get => _visible;
        set => Set(ref _visible, value);
    }
    public int Count   => Cards.Count;
    /// <summary>
    /// Count and IsEmpty reflect the filtered Cards, not All.
    /// </summary>
    public bool IsEmpty => Cards.Count == 0;

    /// <summary>Alle kaarten van de kolom, ongefilterd.</summary>
    public System.Collections.Generic.List<LeadCardVm> All { get; private set; } = new System.Collections.Generic.List<LeadCardVm>();

    /// <summary>
    /// Nieuwe kaarten geven en meteen opnieuw filteren.
    /// </summary>
    public void SetAll(System.Collections.Generic.List<LeadCardVm> aCards, string aFilter, string aSource)
    {
        // A null list is replaced by an empty one, so ApplyFilter can always iterate All.
        All = aCards ?? new System.Collections.Generic.List<LeadCardVm>();
        ApplyFilter(aFilter, aSource);
    }

    public void ApplyFilter(string aFilter, string aSource)
    {
        var lText = (aFilter ?? string.Empty).Trim();

        // Cards is rebuilt from scratch on each call, so its order follows All.
        Cards.Clear();
        foreach (var lCard in All)
        {
            if (!lCard.Matches(lText)) continue;
            // A null aSource turns the source filter off; otherwise the card's source must equal
            // it, ignoring case, with a missing source counting as "".
            if (aSource != null && !string.Equals(lCard.Source ?? string.Empty, aSource, System.StringComparison.OrdinalIgnoreCase)) continue;

            Cards.Add(lCard);
        }

        // Count and IsEmpty are computed properties, so their change is raised by hand after the
        // rebuild.
        OnPropertyChanged(nameof(Count));
        OnPropertyChanged(nameof(IsEmpty));
    }

    /// <summary>
    /// De SaleIds van alle kaarten, ook die welke het filter niet toont.
    /// </summary>
    public System.Collections.Generic.List<int> SaleIds => All.Select(c => c.SaleId).ToList();
}

public class LeadEmployeeVm
{
    public Employee Employee { get; set; }
    public string Name { get; set; }
    public System.Windows.Media.ImageSource Photo { get; set; }
}
