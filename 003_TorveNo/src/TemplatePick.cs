using System;
using System.Windows.Data;

namespace TorveNo {
  /// <summary>
  /// One template slot: a parameter -> a chosen template id.
  /// </summary>
  /// <remarks>
  /// Notifies because CanPreview has to follow the selection.
  /// </remarks>
  public sealed class TemplatePick : ObservableObject {

    private int _selectedId;

    /// <summary>The parameter this slot stands for - the configuration key.</summary>
    public string Parameter { get; set; }

    /// <summary>What the user sees.</summary>
    public string Caption { get; set; }

    /// <summary>
    /// Extra information about the slot, also searched by Matches.
    /// </summary>
    public string Hint { get; set; }

    /// <summary>
    /// The slot's own list of options.
    /// </summary>
    public ListCollectionView Items { get; set; }

    /// <summary>
    /// The section this slot sits in; refreshed whenever the selection changes.
    /// </summary>
    public TemplateSection Section { get; set; }

    /// <summary>
    /// Setting the same id again does nothing, so an unchanged pick keeps its KeptValue.
    /// </summary>
    public int SelectedId {
      get { return _selectedId; }
      set {
        // The kept value is cleared before any notification, so listeners already see it gone.
        if (Set(ref _selectedId, value)) {
          KeptValue = null; // a kept value disappears the moment the person chooses
          OnPropertyChanged("CanPreview");
          // Counter and HasUnset are computed in the section and cannot notify by themselves.
          if (Section != null) Section.Refresh();
        }
      }
    }

    /// <summary>A stored value that is kept as it is.</summary>
    public string KeptValue { get; set; }

    /// <summary>
    /// Only a positive id counts as a choice; zero means no template is selected.
    /// </summary>
    public bool CanPreview { get { return _selectedId > 0; } }

    /// <summary>Contains search over caption and hint.</summary>
    public bool Matches(string aText) {
      // A null or empty search shows every slot. A null caption or hint is searched as empty text.
      if (string.IsNullOrEmpty(aText)) return true;
      return (Caption ?? string.Empty).IndexOf(aText, StringComparison.CurrentCultureIgnoreCase) >= 0
          || (Hint ?? string.Empty).IndexOf(aText, StringComparison.CurrentCultureIgnoreCase) >= 0;
    }
  }
}
