/*
 * A record workspace control that keeps a list of open record tabs, a search box with a suggestion
 * popup and a new button, and fits its top strip to three width classes. Open creates a tab and
 * wires its Selected event so that SelectedTab follows it and every other tab is deselected. Close
 * lets the record refuse, then removes the tab and selects a neighbour. Changes to Tabs, the tab
 * area size and the panel's hidden count all lead to UpdateTabRoom, which caps the tab list width.
 * Typed text either becomes suggestions through Suggest or, on Enter, is raised as
 * SearchRequested.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media.Animation;
using MahApps.Metro.IconPacks;

namespace TorveNo
{
  // Voorstel in de zoekszoekbox, bijvoorbeeld de kandidaten op relaties
  public sealed class RecordSuggestion
  {
    /// <summary>
    /// Key is the value passed to SuggestionPicked when this suggestion is chosen with Enter or a
    /// click.
    /// </summary>
    public object Key     { get; set; }
    public string Text    { get; set; }
    public string Detail  { get; set; }
  }

  public partial class RecordCanvas : System.Windows.Controls.UserControl
  {
    /// <summary>
    /// Thresholds for ApplyWidth: at or above WideWidth the class is 2, at or above NarrowWidth it
    /// is 1, and below that it is 0.
    /// </summary>
    public const double WideWidth   = 1100;
    public const double NarrowWidth = 860;

    public static readonly DependencyProperty NewTextProperty       = DependencyProperty.Register( nameof( NewText ), typeof(string), typeof(RecordCanvas) );
    public static readonly DependencyProperty NewMenuProperty       = DependencyProperty.Register( nameof( NewMenu ), typeof(System.Windows.Controls.ContextMenu), typeof(RecordCanvas) );
    public static readonly DependencyProperty CanCreateProperty     = DependencyProperty.Register( nameof( CanCreate ), typeof(bool), typeof(RecordCanvas), new PropertyMetadata( true ) );
    public static readonly DependencyProperty SearchHintProperty    = DependencyProperty.Register( nameof( SearchHint ), typeof(string), typeof(RecordCanvas) );
    public static readonly DependencyProperty SearchDigitsOnlyProperty = DependencyProperty.Register( nameof( SearchDigitsOnly ), typeof(bool), typeof(RecordCanvas), new PropertyMetadata( true ) );
    public static readonly DependencyProperty EmptyTextProperty     = DependencyProperty.Register( nameof( EmptyText ), typeof(string), typeof(RecordCanvas) );
    public static readonly DependencyProperty EmptyIconProperty     = DependencyProperty.Register( nameof( EmptyIcon ), typeof(PackIconLucideKind), typeof(RecordCanvas), new PropertyMetadata( PackIconLucideKind.Users ) );
    public static readonly DependencyProperty SelectedTabProperty   = DependencyProperty.Register( nameof( SelectedTab ), typeof(RecordTabItem), typeof(RecordCanvas) );
    public static readonly DependencyProperty HasTabsProperty       = DependencyProperty.Register( nameof( HasTabs ), typeof(bool), typeof(RecordCanvas) );
    public static readonly DependencyProperty JoinsRecordProperty   = DependencyProperty.Register( nameof( JoinsRecord ), typeof(bool), typeof(RecordCanvas) );
    public static readonly DependencyProperty OverflowTitleProperty = DependencyProperty.Register( nameof( OverflowTitle ), typeof(string), typeof(RecordCanvas), new PropertyMetadata( T.Or( "lblopentabs", "Open tabbladen" ) ) );

    // Tekst van de knop met in beeld het pluspictogram
    public string NewText
    {
      get => (string)GetValue( NewTextProperty );
      set => SetValue( NewTextProperty, value );
    }

    public System.Windows.Controls.ContextMenu NewMenu
    {
      get => (System.Windows.Controls.ContextMenu)GetValue( NewMenuProperty );
      set => SetValue( NewMenuProperty, value );
    }

    // Of '+' in beeld verschijnt
    public bool CanCreate
    {
      get => (bool)GetValue( CanCreateProperty );
      set => SetValue( CanCreateProperty, value );
    }

    // Eveneens aanduiding in het zoekszoekbox bij lege invoer
    public string SearchHint
    {
      get => (string)GetValue( SearchHintProperty );
      set => SetValue( SearchHintProperty, value );
    }

    public bool SearchDigitsOnly
    {
      get => (bool)GetValue( SearchDigitsOnlyProperty );
      set => SetValue( SearchDigitsOnlyProperty, value );
    }

    public string EmptyText
    {
      get => (string)GetValue( EmptyTextProperty );
      set => SetValue( EmptyTextProperty, value );
    }

    public PackIconLucideKind EmptyIcon
    {
      get => (PackIconLucideKind)GetValue( EmptyIconProperty );
      set => SetValue( EmptyIconProperty, value );
    }

    public ObservableCollection<RecordTabItem> Tabs { get; } = new ObservableCollection<RecordTabItem>();

    public RecordTabItem SelectedTab
    {
      get => (RecordTabItem)GetValue( SelectedTabProperty );
      private set => SetValue( SelectedTabProperty, value );
    }

    public bool HasTabs
    {
      get => (bool)GetValue( HasTabsProperty );
      private set => SetValue( HasTabsProperty, value );
    }

    public bool JoinsRecord
    {
      get => (bool)GetValue( JoinsRecordProperty );
      set => SetValue( JoinsRecordProperty, value );
    }

    public string OverflowTitle
    {
      get => (string)GetValue( OverflowTitleProperty );
      set => SetValue( OverflowTitleProperty, value );
    }

    /// <summary>
    /// NewRequested is raised only when NewMenu is null; SearchRequested carries the trimmed,
    /// non-empty text entered with Enter.
    /// </summary>
    public event Action       NewRequested;
    public event Action<string>  SearchRequested;

    // Kandidaten as gegevens in het zoekszoekbox worden ingevoerd
    public Func<string, IList<RecordSuggestion>> Suggest { get; set; }

    /// <summary>
    /// Raised with RecordSuggestion.Key after Pick has closed the popup and cleared the search box.
    /// </summary>
    public event Action<object> SuggestionPicked;

    // Breedteklasse 0 = smal, 1 = middelsmal, 2 = ruim
    private int _widthClass = -1;

    /// <summary>
    /// _widthClass starts at -1, which matches no real class, so the first SizeChanged always
    /// applies a layout.
    /// </summary>
    public RecordCanvas()
    {
      InitializeComponent();
      // Each instance gets its own tag string, so no two canvases share a tabList.Tag value.
      tabList.Tag = "recordTabs" + Guid.NewGuid().ToString( "N" );
      // Every add or remove refreshes HasTabs before the tab room, because UpdateTabRoom reserves
      // 40 units only while HasTabs is true.
      Tabs.CollectionChanged += ( s, e ) =>
      {
        HasTabs = Tabs.Count > 0;
        UpdateTabRoom();
      };

      // Sneltoetsen werken onafgezien waar het toetsenbord zich bevindt
      PreviewKeyDown += Canvas_PreviewKeyDown;
      SizeChanged    += ( s, e ) => ApplyWidth( e.NewSize.Width );
    }

    private void ApplyWidth( double aWidth )
    {
      // Example: a width of 900 gives 1, 1100 gives 2 and 859 gives 0.
      int lClass = aWidth >= WideWidth ? 2 : aWidth >= NarrowWidth ? 1 : 0;
      // Resizes within the same class change nothing, so margins and visibilities are only
      // rewritten when the class changes.
      if ( lClass == _widthClass ) return;
      _widthClass = lClass;

      double lInset = lClass == 0 ? 12 : 16;
      layoutRoot.Margin = new Thickness( lInset, 0, lInset, 0 );
      lblNew.Visibility = lClass == 0 ? Visibility.Collapsed : Visibility.Visible;
      // Leaving the narrow class drops the expanded search state, since wider classes always show
      // the search pill.
      if ( lClass != 0 ) _searchOpen = false;
      ApplySearchMode();
    }

    private bool _searchOpen;

    private void ApplySearchMode()
    {
      // Without a SearchHint the search controls keep whatever visibility and width they already
      // have.
      if ( SearchHint == null ) return;

      bool lNarrow = _widthClass == 0;
      btnSearchIcon.Visibility  = lNarrow && !_searchOpen ? Visibility.Visible : Visibility.Collapsed;
      btnSearchClose.Visibility = lNarrow && _searchOpen ? Visibility.Visible : Visibility.Collapsed;
      searchPill.Visibility     = !lNarrow || _searchOpen ? Visibility.Visible : Visibility.Collapsed;
      tabArea.Visibility        = lNarrow && _searchOpen ? Visibility.Collapsed : Visibility.Visible;
      btnNew.Visibility         = tabArea.Visibility;
      // Example: narrow with search open on a 400-wide strip gives 350; on a 180-wide strip the
      // minimum of 170 applies.
      searchPill.Width          = lNarrow && _searchOpen
                                ? Math.Max( 170, topStrip.ActualWidth - 50 )
                                : _widthClass == 2 ? 260 : 170;
      // Focus is queued at input priority so it runs after the visibility changes above, not while
      // txtSearch may still be collapsed.
      if ( lNarrow && _searchOpen ) Dispatcher.BeginInvoke( new System.Action( () => txtSearch.Focus() ), System.Windows.Threading.DispatcherPriority.Input );
    }

    private void SearchIcon_Click( object sender, RoutedEventArgs e )
    {
      _searchOpen = true;
      ApplySearchMode();
    }

    private void SearchClose_Click( object sender, RoutedEventArgs e )
    {
      CloseNarrowSearch();
    }

    private void CloseNarrowSearch()
    {
      // Does nothing when the narrow search is not expanded, so Pick and Enter can call it in any
      // width class.
      if ( !_searchOpen ) return;
      _searchOpen = false;
      suggestPopup.IsOpen = false;
      ApplySearchMode();
    }

    private void Canvas_PreviewKeyDown( object sender, KeyEventArgs e )
    {
      if ( Tabs.Count == 0 ) return;
      ModifierKeys lMods = Keyboard.Modifiers;
      // Shortcuts need Ctrl and no Alt; Shift only reverses the direction of Ctrl+Tab.
      if ( ( lMods & ModifierKeys.Control ) == 0 || ( lMods & ModifierKeys.Alt ) != 0 ) return;

      bool    lShift = ( lMods & ModifierKeys.Shift ) != 0;
      // When the key arrives as Key.System, the actual key is in SystemKey.
      Key     lKey   = e.Key == Key.System ? e.SystemKey : e.Key;
      // -1 when nothing is selected; Step then goes to the first tab whatever the direction.
      int     lIndex = SelectedTab == null ? -1 : Tabs.IndexOf( SelectedTab );

      switch ( lKey )
      {
        case Key.Tab:
          Step( lIndex, lShift ? -1 : 1 );
          e.Handled = true;
          break;
        case Key.Next:
          Step( lIndex, 1 );
          e.Handled = true;
          break;
        case Key.Prior:
          Step( lIndex, -1 );
          e.Handled = true;
          break;
        case Key.W:
        case Key.F4:
          if ( SelectedTab != null ) Close( SelectedTab );
          e.Handled = true;
          break;
        default:
          // Ctrl+1 to Ctrl+8 choose that position, clamped to the last tab, and Ctrl+9 always
          // chooses the last. Example: with 3 tabs Ctrl+5 gives Math.Min(4, 2) = 2, the third tab.
          int lNumber = lKey >= Key.D1 && lKey <= Key.D9 ? lKey - Key.D1 + 1
                      : lKey >= Key.NumPad1 && lKey <= Key.NumPad9 ? lKey - Key.NumPad1 + 1 : 0;
          if ( lNumber > 0 )
          {
            Select( Tabs[ lNumber == 9 ? Tabs.Count - 1 : Math.Min( lNumber - 1, Tabs.Count - 1 ) ] );
            e.Handled = true;
          }
          break;
      }
    }

    private void Step( int aIndex, int aDirection )
    {
      // Wraps in both directions. Example: with 3 tabs, index 2 forward gives 3, which wraps to 0;
      // index 0 backward gives -1, which wraps to 2.
      int lNext = aIndex < 0 ? 0 : aIndex + aDirection;
      if ( lNext < 0 ) lNext = Tabs.Count - 1;
      else if ( lNext >= Tabs.Count ) lNext = 0;
      Select( Tabs[ lNext ] );
    }

    private void Tab_MouseDown( object sender, MouseButtonEventArgs e )
    {
      // Only the middle button closes a tab; other buttons, or a sender without a RecordTabItem,
      // pass through unhandled.
      if ( e.ChangedButton != MouseButton.Middle
        || !( ( sender as FrameworkElement )?.DataContext is RecordTabItem lTab ) ) return;
      e.Handled = true;
      Close( lTab );
    }

    private OverflowTabPanel _tabPanel;

    private void TabPanel_Loaded( object sender, RoutedEventArgs e )
    {
      // Loaded can fire more than once, so the handler is removed from the previous panel before
      // subscribing, to avoid repeated UpdateOverflow calls.
      if ( _tabPanel != null ) _tabPanel.HiddenChanged -= UpdateOverflow;
      _tabPanel = sender as OverflowTabPanel;
      if ( _tabPanel != null ) _tabPanel.HiddenChanged += UpdateOverflow;
      UpdateOverflow();
    }

    private void TabArea_SizeChanged( object sender, SizeChangedEventArgs e )
    {
      UpdateTabRoom();
    }

    private void UpdateTabRoom()
    {
      // Example: a 600-wide area with tabs, hidden tabs and a 48-wide overflow button (room 52)
      // and JoinsRecord gives 600 - 40 - 52 - 6 - 2 = 500.
      double lTabs     = HasTabs ? 40 : 0;
      double lOverflow = _tabPanel?.HiddenCount > 0 ? Math.Max( 52, btnTabList.ActualWidth + 4 ) : 0;
      double lJoin     = JoinsRecord ? 6 : 0;
      double lMax      = Math.Max( 0, tabArea.ActualWidth - lTabs - lOverflow - lJoin - 2 );
      // MaxWidth is only assigned while it is still infinite or when it moves by more than half a
      // unit, so sub-pixel changes don't set it again.
      if ( double.IsInfinity( tabList.MaxWidth ) || Math.Abs( tabList.MaxWidth - lMax ) > 0.5 )
        tabList.MaxWidth = lMax;
    }

    private void UpdateOverflow()
    {
      // With no panel stored yet the count is 0, which hides the overflow button.
      int lCount = _tabPanel?.HiddenCount ?? 0;
      btnTabList.Visibility = lCount > 0 ? Visibility.Visible : Visibility.Collapsed;
      lblHiddenCount.Text   = lCount.ToString();
      UpdateTabRoom();
    }

    private void TabList_Click( object sender, RoutedEventArgs e )
    {
      // The menu is rebuilt on each click from the panel's current hidden items; nothing opens
      // when none are hidden.
      var lHidden = _tabPanel?.HiddenItems.OfType<RecordTabItem>().ToList() ?? new List<RecordTabItem>();
      if ( lHidden.Count == 0 ) return;

      var lMenu = new System.Windows.Controls.ContextMenu { PlacementTarget = btnTabList, Placement = System.Windows.Controls.Primitives.PlacementMode.Bottom };
      // The first entry is a disabled title, not a tab.
      lMenu.Items.Add( new System.Windows.Controls.MenuItem { Header = OverflowTitle, IsEnabled = false, FontWeight = FontWeights.SemiBold } );

      foreach ( RecordTabItem lTab in lHidden )
      {
        RecordTabItem lCaptured = lTab;
        var lClose = new System.Windows.Controls.Button
        {
          Content = new MahApps.Metro.IconPacks.PackIconLucide { Kind = MahApps.Metro.IconPacks.PackIconLucideKind.X, Width = 12, Height = 12 },
          Margin  = new Thickness( 16, 0, -8, 0 ),
          ToolTip = T.Or( "BTNCLOSE", "Sluiten" )
        };
        lClose.SetResourceReference( FrameworkElement.StyleProperty, "ExeFieldIconButton" );
        var lHeader = new System.Windows.Controls.DockPanel { LastChildFill = true };
        System.Windows.Controls.DockPanel.SetDock( lClose, System.Windows.Controls.Dock.Right );
        lHeader.Children.Add( lClose );
        lHeader.Children.Add( new System.Windows.Controls.TextBlock { Text = lCaptured.Caption, VerticalAlignment = VerticalAlignment.Center, TextTrimming = TextTrimming.CharacterEllipsis, MaxWidth = 260 } );

        var lItem = new System.Windows.Controls.MenuItem { Header = lHeader, Icon = new System.Windows.Shapes.Ellipse { Width = 8, Height = 8, Fill = lCaptured.Dot } };
        // The close button marks its click handled and shuts the menu before closing the tab; the
        // record may still refuse, leaving the tab open.
        lClose.Click += ( s, a ) =>
        {
          a.Handled = true;
          lMenu.IsOpen = false;
          Close( lCaptured );
        };
        // Clicking the entry anywhere else selects that tab.
        lItem.Click += ( s, a ) => Select( lCaptured );
        lMenu.Items.Add( lItem );
      }

      lMenu.IsOpen = true;
    }

    private void ScrollIntoView( RecordTabItem aTab )
    {
      // Only requests a new measure pass of the tab panel, and does nothing before TabPanel_Loaded
      // has stored one.
      _tabPanel?.InvalidateMeasure();
    }

    // ---------------- public api ---------------------
    public RecordTabItem Find( object aKey )
    {
      // object.Equals compares boxed keys by value, and a null key matches tabs whose key is null;
      // the first match in tab order is returned.
      return Tabs.FirstOrDefault( t => Equals( t.Record.RecordKey, aKey ) );
    }

    public IEnumerable<IRecordTab> Records => Tabs.Select( t => t.Record );

    public void Open( IRecordTab aRecord )
    {
      // A new tab is added even when a tab with the same key is open; such duplicates are only
      // closed when the record later raises TabChanged.
      var lTab = new RecordTabItem( aRecord );
      // The Selected event fires when a tab's IsSelected turns true; clearing the others keeps at
      // most one tab selected.
      lTab.Selected += ( t ) =>
      {
        SelectedTab = t;
        foreach ( var x in Tabs )
          if ( x != t ) x.IsSelected = false;
      };

      aRecord.TabChanged += () => CloseDuplicates( lTab );
      Tabs.Add( lTab );
      Select( lTab );
    }

    // Sluit alle overige tabs van hetzelfde record met dezelfde sleutel
    private void CloseDuplicates( RecordTabItem aTab )
    {
      // The record may raise TabChanged after its tab has already been closed.
      if ( !Tabs.Contains( aTab ) ) return;
      object lKey = aTab.Record.RecordKey;
      // A null key, a boxed int 0 or an empty string counts as no key, so no other tab is closed.
      if ( lKey == null || Equals( lKey, 0 ) || Equals( lKey, string.Empty ) ) return;
      // A snapshot is needed because Close removes from Tabs; a duplicate whose record refuses to
      // close stays open.
      foreach ( RecordTabItem lOther in Tabs.Where( t => t != aTab && Equals( t.Record.RecordKey, lKey ) ).ToList() )
        Close( lOther );
    }

    public void Select( RecordTabItem aTab )
    {
      // The Selected handler only runs when IsSelected actually changes, so SelectedTab is also
      // set here directly for a tab that is already selected.
      aTab.IsSelected = true;
      SelectedTab      = aTab;
      ScrollIntoView( aTab );
    }

    // False wanneer het record weigert te sluiten (bijvoorbeeld bij wijzigingen)
    public bool Close( RecordTabItem aTab )
    {
      // A refusing record leaves Tabs and the selection untouched.
      if ( !aTab.Record.CanClose() ) return false;

      aTab.Record.TabChanged -= aTab.Sync;
      int lIndex = Tabs.IndexOf( aTab );
      // Removal raises CollectionChanged, which refreshes HasTabs and the tab room.
      Tabs.Remove( aTab );
      if ( SelectedTab == aTab )
      {
        SelectedTab = null;
        // Selects the tab that moved into the closed position, or the new last tab. Example: with
        // 4 tabs, closing index 3 gives Math.Min(3, 2) = 2.
        if ( Tabs.Count > 0 ) Select( Tabs[ Math.Min( lIndex, Tabs.Count - 1 ) ] );
      }
      return true;
    }

    // False wanneer een record weigerde te sluiten (de overblijvende tabs blijven staan)
    public bool CloseAll()
    {
      // Runs on a copy; All stops at the first refusal, so tabs before it are already closed and
      // tabs after it are not tried.
      return Tabs.ToList().All( Close );
    }

    private void New_Click( object sender, RoutedEventArgs e )
    {
      if ( NewMenu != null )
      {
        // The menu is anchored below the clicked button each time it opens.
        NewMenu.PlacementTarget = sender as System.Windows.UIElement;
        NewMenu.Placement       = System.Windows.Controls.Primitives.PlacementMode.Bottom;
        NewMenu.IsOpen          = true;
      }
      else NewRequested?.Invoke();
    }

    private void CloseTab_Click( object sender, RoutedEventArgs e )
    {
      if ( ( sender as FrameworkElement )?.DataContext is RecordTabItem lTab )
        Close( lTab );
    }

    private void Tab_RightClick( object sender, MouseButtonEventArgs e )
    {
      if ( !( ( sender as FrameworkElement )?.DataContext is RecordTabItem lTab ) ) return;

      var lMenu = new System.Windows.Controls.ContextMenu();
      var lCloseAll = new System.Windows.Controls.MenuItem
      {
        Header = T.Get( "lblCloseAllTabs" ),
        Icon   = AppIcons.Element( "X", 15 )
      };
      lCloseAll.Click += ( s, a ) => CloseAll();

      var lOther = new System.Windows.Controls.MenuItem
      {
        Header    = T.Get( "lblCloseOtherTabs" ),
        IsEnabled = Tabs.Count > 1,
        Icon      = AppIcons.Element( "SquareX", 15 )
      };
      lOther.Click += ( s, a ) =>
      {
        // Results of Close are ignored, so a tab that refuses is skipped and the remaining tabs
        // are still closed.
        foreach ( RecordTabItem lRecord in Tabs.Where( x => x != lTab ).ToList() )
          Close( lRecord );
      };

      lMenu.Items.Add( lCloseAll );
      lMenu.Items.Add( lOther );
      lMenu.IsOpen = true;
      e.Handled    = true;
    }

    private void Search_PreviewTextInput( object sender, TextCompositionEventArgs e )
    {
      // When digits-only is set, a whole input chunk is rejected if any of its characters is not a
      // digit.
      e.Handled = SearchDigitsOnly && !e.Text.All( char.IsDigit );
    }

    private void Search_TextChanged( object sender, System.Windows.Controls.TextChangedEventArgs e )
    {
      // The hint shows only for truly empty text; whitespace hides it.
      lblSearchHint.Visibility = txtSearch.Text.Length == 0 ? Visibility.Visible : Visibility.Collapsed;
      UpdateSuggestions();
    }

    private void UpdateSuggestions()
    {
      string lText = txtSearch.Text.Trim();
      IList<RecordSuggestion> lResult = null;
      // Needs at least 2 trimmed characters that are not all digits, so numeric input gets no
      // suggestions. An exception from Suggest is logged and treated as no result.
      if ( Suggest != null && lText.Length >= 2 && !lText.All( char.IsDigit ) )
        try { lResult = Suggest( lText ); } catch ( System.Exception ex ) { DebugLog.Warn( $"suggesties: {ex.Message}", nameof( RecordCanvas ) ); }

      if ( lResult == null || lResult.Count == 0 ) { suggestPopup.IsOpen = false; return; }
      suggestList.ItemsSource = lResult;
      // The first suggestion is preselected, so Enter picks it at once.
      suggestList.SelectedIndex = 0;
      suggestPopup.IsOpen     = true;
    }

    private void Search_PreviewKeyDown( object sender, KeyEventArgs e )
    {
      // Only acts while the popup is open; otherwise Enter reaches Search_KeyDown as a plain
      // search.
      if ( !suggestPopup.IsOpen ) return;
      int lCount = suggestList.Items.Count;
      switch ( e.Key )
      {
        // Clamped at both ends. Example: with 5 items, Down at index 4 stays at 4 and Up at index
        // 0 stays at 0.
        case Key.Down:   suggestList.SelectedIndex = Math.Min( lCount - 1, suggestList.SelectedIndex + 1 ); break;
        case Key.Up:     suggestList.SelectedIndex = Math.Max( 0, suggestList.SelectedIndex - 1 ); break;
        case Key.Escape: suggestPopup.IsOpen = false; break;
        case Key.Return:
          // Marking Enter handled keeps Search_KeyDown from also searching for the typed text;
          // with no selection Enter falls through unhandled.
          if ( suggestList.SelectedItem is RecordSuggestion lChoice ) { Pick( lChoice ); e.Handled = true; }
          return;
        // Other keys stay unhandled so typing continues normally.
        default: return;
      }
      if ( suggestList.SelectedItem != null ) suggestList.ScrollIntoView( suggestList.SelectedItem );
      e.Handled = true;
    }

    private void Suggest_Click( object sender, MouseButtonEventArgs e )
    {
      // OriginalSource is the element clicked inside a list item, whose DataContext is the
      // suggestion.
      if ( ( e.OriginalSource as FrameworkElement )?.DataContext is RecordSuggestion lSuggestion )
        Pick( lSuggestion );
    }

    private void Pick( RecordSuggestion aSuggestion )
    {
      suggestPopup.IsOpen = false;
      // Clearing raises TextChanged, and with empty text UpdateSuggestions keeps the popup closed.
      txtSearch.Clear();
      CloseNarrowSearch();
      SuggestionPicked?.Invoke( aSuggestion.Key );
    }

    private void Search_KeyDown( object sender, KeyEventArgs e )
    {
      if ( e.Key != Key.Return ) return;
      suggestPopup.IsOpen = false;
      string lText = txtSearch.Text.Trim();
      txtSearch.Clear();
      e.Handled = true;
      CloseNarrowSearch();
      // Empty or whitespace-only input only clears the box and raises nothing.
      if ( lText.Length > 0 ) SearchRequested?.Invoke( lText );
    }
  }
}
