/*
 * Mirrors the caption, dot brush and initials of an IRecordTab into change-notifying properties.
 * Sync copies them once in the constructor and again each time the record raises TabChanged.
 * Setting IsSelected to true when it was false raises the internal Selected event, which
 * RecordCanvas uses to keep one tab selected.
 */
using System.Windows;
using System.Windows.Media;

namespace TorveNo
{
  // ViewModel van één tab: draagt caption/kleurpuntje van een IRecordTab en
  // houdt dit synchroon via TabChanged. De View is het record zelf.
  public class RecordTabItem : ObservableObject
  {
    private string  _caption;
    private Brush   _dot;
    private string  _initials;
    private bool    _selected;

    internal event System.Action<RecordTabItem> Selected;

    public RecordTabItem(IRecordTab aRecord)
    {
      Record = aRecord;
      Sync();
      aRecord.TabChanged += Sync;
    }

    public IRecordTab Record  { get; }

    public FrameworkElement View => Record as FrameworkElement;

    public string Caption
    {
      get => _caption;
      private set => Set(ref _caption, value, nameof( Caption ) );
    }

    public Brush Dot
    {
      get => _dot;
      private set => Set(ref _dot, value, nameof( Dot ) );
    }

    // Beginletters binnen de cirkel, indien aanwezig
    public string Initials
    {
      get => _initials;
      // HasInitials is computed from _initials, so its change is announced only when Set reports
      // that Initials itself changed.
      private set { if ( Set( ref _initials, value, nameof( Initials ) ) ) OnPropertyChanged( nameof( HasInitials ) ); }
    }

    public bool HasInitials => !string.IsNullOrEmpty( _initials );

    public bool IsSelected
    {
      get => _selected;
      // Selected is raised only on a change to true; deselecting, or setting true again, raises
      // nothing.
      set { if ( Set( ref _selected, value, nameof( IsSelected ) ) && value ) Selected?.Invoke( this ); }
    }

    public void Sync()
    {
      Caption  = Record.TabCaption;
      Dot      = Record.TabDot;
      Initials = Record.TabInitials;
    }
  }
}
