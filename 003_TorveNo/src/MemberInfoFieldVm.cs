using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows;
using Drabezo.TorveNo.BusinessLayer;

namespace TorveNo {

  //One editable field of the member block: layout, mandatory/read-only flags and the value.
  public class MemberInfoFieldVm : ObservableObject {

    public event Action Changed;
    public int Number { get; set; }
    public string Caption { get; set; }

    private const string MaskText = "••••••••";

    //True for a text field that names a password. It is matched on the caption.
    public bool IsSecret {
      get {
        string lCaption = (Caption ?? string.Empty).ToLowerInvariant();
        // Matched on lower case caption words in several languages; a caption without one of them
        // shows in plain text.
        return IsText && (lCaption.Contains("password") || lCaption.Contains("wachtwoord") || lCaption.Contains("paswoord") || lCaption.Contains("mot de passe") || lCaption.Contains("passwort"));
      }
    }

    private bool _revealed;
    //View state only: never part of the value, gone with the object.
    public bool IsRevealed {
      get { return _revealed; }
      set { if (Set(ref _revealed, value)) { OnPropertyChanged("ShowMasked"); OnPropertyChanged("ShowPlainText"); OnPropertyChanged("DisplayValue"); } }
    }

    //The upper case caption of a DB User/DB Password field when connected to the BVBA database;
    //empty for any other field or database.
    public string ToolKind {
      get {
        string lCaption = (Caption ?? string.Empty).ToUpper();
        if (lCaption != "DB USER" && lCaption != "DB PASSWORD") return string.Empty;
        string lDatabase = null;
        try { lDatabase = (Application.Current as App)?.ConnectedUser?.DatabaseName; } catch { }
        // Only the BVBA database offers the tool; a failing lookup leaves the database null and so
        // no tool.
        if (!string.Equals(lDatabase, "BVBA", StringComparison.OrdinalIgnoreCase)) return string.Empty;
        return lCaption;
      }
    }

    public bool HasTool { get { return ToolKind.Length > 0; } }

    public bool ShowMasked { get { return IsSecret && !_revealed; } }

    public bool ShowPlainText { get { return !IsSecret || _revealed; } }

    public string DisplayValue {
      get {
        // An empty secret shows "-" rather than the mask, so the mask never hints at a value that
        // isn't there.
        if (IsSecret && !_revealed) return _value.Length > 0 ? MaskText : "-";
        if (IsCheck) return IsChecked ? T.Or("lblyes", "Ja") : T.Or("lblno", "Nee");
        if (_value.Trim().Length == 0) return "-";
        if (IsLink) return Regex.Replace(_value, "^https?://", string.Empty, RegexOptions.IgnoreCase).TrimEnd('/');
        return _value;
      }
    }
    public MemberFieldLayout Layout { get; set; }
    public bool Mandatory { get; set; }
    public bool ReadOnly { get; set; }

    private string _value = "";
    /// <summary>
    /// Null is stored as empty. Any non-empty value clears the red mandatory mark; the dependent
    /// views are refreshed and Changed fires only on a real change.
    /// </summary>
    public string Value { get { return _value; } set { if (!Set(ref _value, value ?? "")) return; if (_value.Length > 0) Red = false; OnPropertyChanged("IsChecked"); OnPropertyChanged("DateValue"); OnPropertyChanged("IsLink"); OnPropertyChanged("DisplayValue"); Changed?.Invoke(); } }
    private bool _red;
    //Textbox width. NaN means automatic width.
    public double FieldWidth { get; set; } = double.NaN;
    private bool _pinned;
    public bool IsPinned { get { return _pinned; } set { Set(ref _pinned, value); } }
    public bool Red { get { return _red; } set { Set(ref _red, value); } }

    public bool IsText { get { return !IsCombo && !IsList && !IsCheck && !IsDate && !IsMulti; } }
    public bool IsCombo { get { return Layout == MemberFieldLayout.Combobox; } }
    public bool IsList { get { return Layout == MemberFieldLayout.List; } }
    public bool IsCheck { get { return Layout == MemberFieldLayout.CheckBox; } }
    public bool IsDate { get { return Layout == MemberFieldLayout.Datebox; } }
    public bool IsMulti { get { return Layout == MemberFieldLayout.MultiSelect; } }
    //A web reference shows compactly, as a link.
    public bool IsLink { get { return IsText && (_value.StartsWith("http://", StringComparison.OrdinalIgnoreCase) || _value.StartsWith("https://", StringComparison.OrdinalIgnoreCase)); } }
    public List<string> Options { get; set; } = new List<string>();

    //A combo or list value is kept in any casing of the option it matches, so a value loaded from the
    //database displays and persists in the option's own casing.
    public string MatchOption(string aValue) {
      aValue = aValue ?? string.Empty;
      // Exact matches, empty values and non-option fields pass through unchanged; no match keeps
      // the given value.
      if (!(IsList || IsCombo) || aValue.Length == 0 || Options.Contains(aValue)) return aValue;
      string lTrim = aValue.Trim();
      return Options.FirstOrDefault(o => o.Length > 0 && string.Equals(o.Trim(), lTrim, StringComparison.CurrentCultureIgnoreCase)) ?? aValue;
    }

    //A checkbox stores 1/0.
    public bool IsChecked { get { return _value == "1"; } set { Value = value ? "1" : "0"; } }

    //A date field. The value order is day/month/year.
    public DateTime? DateValue {
      get {
        DateTime lDate;
        // Only the exact dd/MM/yyyy form parses; anything else, including empty, gives null.
        return DateTime.TryParseExact(_value, "dd/MM/yyyy", null, DateTimeStyles.None, out lDate) ? lDate : (DateTime?)null;
      }
      // Formatted under the current culture, so the date separator follows that culture while
      // parsing expects '/'.
      set { Value = value == null ? string.Empty : value.Value.ToString("dd/MM/yyyy"); }
    }

    //A multi select (N) field keeps its comma separated options as a check list.
    public List<string> Chosen { get { return _value.Split(',').Select(s => s.Trim()).Where(s => s.Length > 0).ToList(); } }

    public void Toggle(string aOption) {
      List<string> lChosen = Chosen;
      if (lChosen.Contains(aOption)) lChosen.Remove(aOption); else lChosen.Add(aOption);
      //The offered options keep the list's order, custom values follow.
      Value = string.Join(",", Options.Where(lChosen.Contains).Concat(lChosen.Where(x => !Options.Contains(x))));
    }

  }
}
