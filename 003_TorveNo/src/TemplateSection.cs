using System.Collections.Generic;
using System.Linq;

namespace TorveNo {

  /// <summary>
  /// One labelled folder of slots in ConfigureForms.
  /// </summary>
  public sealed class TemplateSection : ObservableObject {

    private bool _isHit;
    private bool _isVisible = true;

    public string Title { get; set; }

    /// <summary>Whether this folder is shown.</summary>
    public bool IsVisible { get { return _isVisible; } set { Set(ref _isVisible, value); } }

    /// <summary>The slots themselves.</summary>
    public List<TemplatePick> Picks { get; } = new List<TemplatePick>();

    /// <summary>"2 / 5" - how many of the slots have a choice.</summary>
    public string Counter {
      // Recomputed on every read; Refresh has to be called for the view to see a change.
      get { return Picks.Count(p => p.SelectedId > 0) + " / " + Picks.Count; }
    }

    /// <summary>Any row without a choice - the folder still needs attention.</summary>
    public bool HasUnset {
      // Only an id of exactly zero counts as unset here.
      get { return Picks.Any(p => p.SelectedId == 0); }
    }

    /// <summary>
    /// Any of this folder's own rows matched the search.
    /// </summary>
    public bool IsHit {
      get { return _isHit; }
      set { Set(ref _isHit, value); }
    }

    /// <summary>
    /// Called by each pick whenever its selection changes. Only the derived properties are raised,
    /// because Title and Picks do not depend on selections.
    /// </summary>
    public void Refresh() {
      OnPropertyChanged("Counter");
      OnPropertyChanged("HasUnset");
    }
  }
}
