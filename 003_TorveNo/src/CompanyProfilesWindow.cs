/*
 * Shows the connected user's company profiles in a read-only, single-selection grid, with a
 * command bar for selecting, adding and editing profiles. The constructor builds the command bar
 * and the content before it calls RefreshData, because RefreshData fills _grid and sets the
 * enabled state of _select and _edit. Add and Edit each open a CompanyProfileWindow as a modal
 * dialog. Each sets Changed when that dialog reports Saved, and each then reloads the grid with a
 * chosen row selected again. Select stores a freshly looked-up profile in Selected and closes the
 * window, so the caller reads Selected and Changed after ShowDialog returns.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using Drabezo.TorveNo.BusinessLayer;

namespace TorveNo
{
  // Bedrijfsprofielen-scherm: noot boven, raster met dubbelklik = bewerken, knoppen in de
  // instelbalk. Gegevens via ConnectedUser.CompanyProfiles.
  internal sealed class CompanyProfilesWindow : ConfigWindow
  {
    private readonly ConnectedUser _user;
    /// <summary>
    /// Id of the profile to select on first load. It is zero when neither the caller nor the
    /// current club supplies one. SelectedId also falls back to it when no row is selected.
    /// </summary>
    private readonly int _currentId;

    /// <summary>Het via Selecteer gekozen profiel, null wanneer niets gekozen werd.</summary>
    public CompanyProfile Selected { get; private set; }

    /// <summary>True wanneer er — via Nieuw of Bewerken — iets toegevoegd of aangepast werd. Het
    /// huidige profiel kan dan veranderd zijn, ook bij later annuleren.</summary>
    public bool Changed { get; private set; }

    private readonly DataGrid _grid = new DataGrid();
    private readonly Button _select = new Button();
    private readonly Button _edit = new Button();

    public CompanyProfilesWindow( Window aOwner, ConnectedUser aUser, int aCurrentId = 0 )
    {
      _user = aUser;
      // A positive id passed in wins. Otherwise the current club's profile id is read through
      // Safe, so a null club, a null profile or a thrown exception all give 0.
      _currentId = aCurrentId > 0 ? aCurrentId : Safe( () => aUser.CurrentClub?.CompanyProfile?.Id ) ?? 0;
      Owner = aOwner;
      Title = T.Or( "lblCompanyProfiles", "Bedrijfsprofielen" );
      try
      {
        // A title from the profile collection replaces the translated default only when it is not
        // blank. A failure keeps the default.
        string lTitle = _user.CompanyProfiles.ScreenTitle();
        if ( !string.IsNullOrWhiteSpace( lTitle ) ) Title = lTitle;
      }
      catch { }
      Width = 760;
      Height = 480;
      MinWidth = 620;
      MinHeight = 380;
      WindowStartupLocation = aOwner != null ? WindowStartupLocation.CenterOwner : WindowStartupLocation.CenterScreen;
      ShowInTaskbar = false;
      try { Icon = AppIcons.Source( "Menu/warehouses.png" ); } catch { }
      ContentScrolls = false;
      CommandBar = BuildCommandBar();
      Content = Build();
      // Must come after BuildCommandBar and Build, since it uses _grid, _select and _edit.
      RefreshData( _currentId );
      // Acts only while the Select button is enabled, so the request follows the same rule: a
      // selected row with Id of zero or more.
      SaveRequested += () => { if ( _select.IsEnabled ) Select(); };
      AddRequested += Add;
      // Escape closes without setting Selected, so the caller sees null.
      PreviewKeyDown += ( s, e ) =>
      {
        if ( e.Key == Key.Escape )
        {
          e.Handled = true;
          Close();
        }
      };
    }

    /// <summary>
    /// Runs the getter and turns any exception into null, so the constructor's ?? 0 covers both a
    /// missing value and a failure.
    /// </summary>
    private static T? Safe<T>( Func<T?> aGet ) where T : struct { try { return aGet(); } catch { return null; } }

    // Eigen instelbalk: Selecteer (primair) · scheiding · Nieuw · Bewerken. Selecteer activeert het
    // gekozen profiel.
    private UIElement BuildCommandBar()
    {
      StackPanel lBar = new StackPanel { Orientation = Orientation.Horizontal };
      _select.SetResourceReference( Control.StyleProperty, "ConfigPrimary" );
      StackPanel lSelectContent = new StackPanel { Orientation = Orientation.Horizontal };
      lSelectContent.Children.Add( new MahApps.Metro.IconPacks.PackIconLucide { Kind = MahApps.Metro.IconPacks.PackIconLucideKind.Check, Width = 14, Height = 14, Margin = new Thickness( 0, 0, 6, 0 ), VerticalAlignment = VerticalAlignment.Center } );
      lSelectContent.Children.Add( new TextBlock { Text = T.Or( "btnSelect", "Selecteer" ), VerticalAlignment = VerticalAlignment.Center } );
      _select.Content = lSelectContent;
      _select.ToolTip = "Ctrl+S";
      // Both buttons start disabled. SelectionChanged and RefreshData enable them only for a
      // selected profile whose Id is zero or more.
      _select.IsEnabled = false;
      _select.Click += ( s, e ) => Select();
      lBar.Children.Add( _select );
      lBar.Children.Add( ConfigCode.Sep() );
      Button lAdd = ConfigCode.Add( T.Or( "lblNewProfile", "Nieuw profiel" ), true );
      lAdd.Click += ( s, e ) => Add();
      lBar.Children.Add( lAdd );
      _edit.SetResourceReference( Control.StyleProperty, "ConfigButton" );
      _edit.Content = T.Or( "lbledit", "Bewerken" ) + " ›";
      _edit.IsEnabled = false;
      // Uses the same Id guard as the double-click handler, so rows with a negative Id never reach
      // Edit.
      _edit.Click += ( s, e ) => { if ( _grid.SelectedItem is CompanyProfile lP && lP.Id >= 0 ) Edit( lP ); };
      lBar.Children.Add( _edit );
      return lBar;
    }

    private UIElement Build()
    {
      DockPanel lRoot = new DockPanel();
      // Noot boven.
      TextBlock lNote = ConfigCode.Note( null );
      lNote.Margin = new Thickness( 2, 0, 2, 10 );
      DockPanel.SetDock( lNote, Dock.Top );
      string lSubtitle = null;
      try { lSubtitle = _user.CompanyProfiles.ScreenSubtitle(); } catch { }
      // A non-blank subtitle from the profile collection replaces the translated note. A failure
      // or a blank value keeps the default.
      lNote.Text = string.IsNullOrWhiteSpace( lSubtitle ) ? T.Or( "lblCompanyProfilesNote", "De juridische entiteiten achter de clubs." ) : lSubtitle;
      lRoot.Children.Add( lNote );
      TextBlock lHint = ConfigCode.Note( T.Or( "lblDoubleClickToEdit", "Dubbelklik = bewerken." ) );
      lHint.Margin = new Thickness( 2, 10, 2, 0 );
      DockPanel.SetDock( lHint, Dock.Bottom );
      lRoot.Children.Add( lHint );

      _grid.AutoGenerateColumns = false;
      _grid.CanUserAddRows = false;
      _grid.CanUserDeleteRows = false;
      _grid.IsReadOnly = true;
      _grid.SelectionMode = DataGridSelectionMode.Single;
      _grid.RowHeight = 40;
      // One assignment sets both buttons. Clearing the selection, or selecting a row with a
      // negative Id, disables both.
      _grid.SelectionChanged += ( s, e ) => _select.IsEnabled = _edit.IsEnabled = _grid.SelectedItem is CompanyProfile lSel && lSel.Id >= 0;
      _grid.MouseDoubleClick += ( s, e ) =>
      {
        var lDep = e.OriginalSource as System.Windows.DependencyObject;
        // Walks from the clicked element up to its row. A double-click on the header or on empty
        // space finds no DataGridRow and opens nothing.
        if ( System.Windows.Controls.ItemsControl.ContainerFromElement( _grid, lDep ) is DataGridRow lRow && lRow.Item is CompanyProfile lP && lP.Id >= 0 )
        {
          Edit( lP );
        }
      };
      // Sober tekst-weergave; de naam vet.
      Style lStrong = new Style( typeof( TextBlock ) );
      lStrong.Setters.Add( new Setter( TextBlock.FontWeightProperty, FontWeights.SemiBold ) );
      lStrong.Setters.Add( new Setter( FrameworkElement.VerticalAlignmentProperty, VerticalAlignment.Center ) );
      lStrong.Setters.Add( new Setter( TextBlock.TextTrimmingProperty, TextTrimming.CharacterEllipsis ) );
      Style lMuted = new Style( typeof( TextBlock ) );
        lMuted.Setters.Add( new Setter( FrameworkElement.VerticalAlignmentProperty, VerticalAlignment.Center ) );
      _grid.Columns.Add( new DataGridTextColumn { Header = T.Or( "lblcompanyname", "Bedrijfsnaam" ).ToUpper(), Binding = new System.Windows.Data.Binding( "Description" ), Width = new DataGridLength( 1, DataGridLengthUnitType.Star ), MinWidth = 200, ElementStyle = lStrong } );
      _grid.Columns.Add( new DataGridTextColumn { Header = T.Or( "LBLCOMPANYNUMBER", "Ondernemingsnr." ).ToUpper(), Binding = new System.Windows.Data.Binding( "CompanyNumber" ), Width = 180, ElementStyle = lMuted } );
      _grid.Columns.Add( PeppolColumn() );
      // Kaartstijl voor het raster; de kaart omhult het raster.
      ConfigCode.GridCard( _grid );
      _grid.RowStyle = AccentRowStyle();
      // After GridCard, _grid.Parent is the card around the grid. The card, not the grid, is added
      // as the last child, so it fills the space between the two notes.
      lRoot.Children.Add( (UIElement)_grid.Parent );
      return lRoot;
    }

    // Rijkaart met accent aan de rand
    private Style AccentRowStyle()
    {
      // Builds on the ExeCardGridRow style when that resource is found, and has no base style when
      // it is not.
      Style lStyle = new Style( typeof( DataGridRow ), TryFindResource( "ExeCardGridRow" ) as Style );
      // The 3-pixel left border is always present but transparent. Selection only changes its
      // brush, so rows do not shift when they are selected.
      lStyle.Setters.Add( new Setter( Control.BorderThicknessProperty, new Thickness( 3, 0, 0, 0 ) ) );
      lStyle.Setters.Add( new Setter( Control.BorderBrushProperty, Brushes.Transparent ) );
      Trigger lSelected = new Trigger { Property = DataGridRow.IsSelectedProperty, Value = true };
      lSelected.Setters.Add( new Setter( Control.BorderBrushProperty, new DynamicResourceExtension( "CardPrimary" ) ) );
      lStyle.Triggers.Add( lSelected );
      return lStyle;
    }

    private static DataGridTemplateColumn PeppolColumn()
    {
      // Statuschip: een groene Peppol-chip waar PeppolId gevuld is, anders een streepje.
      FrameworkElementFactory lGrid = new FrameworkElementFactory( typeof( Grid ) );
      lGrid.SetValue( FrameworkElement.VerticalAlignmentProperty, VerticalAlignment.Center );
      FrameworkElementFactory lDash = new FrameworkElementFactory( typeof( TextBlock ), "dash" );
      lDash.SetResourceReference( FrameworkElement.StyleProperty, "SettingsDash" );
      lDash.SetValue( UIElement.VisibilityProperty, Visibility.Collapsed );
      lGrid.AppendChild( lDash );
      FrameworkElementFactory lChip = new FrameworkElementFactory( typeof( Border ), "chip" );
      lChip.SetResourceReference( FrameworkElement.StyleProperty, "ChipGreen" );
      FrameworkElementFactory lLabel = new FrameworkElementFactory( typeof( TextBlock ) );
      lLabel.SetValue( TextBlock.TextProperty, "✓ Peppol" );
      lChip.AppendChild( lLabel );
      lGrid.AppendChild( lChip );
      DataTemplate lCell = new DataTemplate { VisualTree = lGrid };
      DataTrigger lEmpty = new DataTrigger { Binding = new System.Windows.Data.Binding( "PeppolId" ), Value = "" };
      lEmpty.Setters.Add( new Setter( UIElement.VisibilityProperty, Visibility.Visible, "dash" ) );
      lEmpty.Setters.Add( new Setter( UIElement.VisibilityProperty, Visibility.Collapsed, "chip" ) );
      lCell.Triggers.Add( lEmpty );
      DataTrigger lNull = new DataTrigger { Binding = new System.Windows.Data.Binding( "PeppolId" ), Value = null };
      lNull.Setters.Add( new Setter( UIElement.VisibilityProperty, Visibility.Visible, "dash" ) );
      lNull.Setters.Add( new Setter( UIElement.VisibilityProperty, Visibility.Collapsed, "chip" ) );
      lCell.Triggers.Add( lNull );
      return new DataGridTemplateColumn { Header = "PEPPOL", CellTemplate = lCell, Width = 120, CanUserSort = false };
    }

    private void RefreshData( int aSelectId )
    {
      List<CompanyProfile> lRows;
      // Reloads the collection before copying it into a list. On failure it logs and shows an
      // empty grid instead of throwing out of the constructor or a dialog handler.
      try { CompanyProfiles lData = _user.CompanyProfiles; lData.Refresh(); lRows = lData.Cast<CompanyProfile>().ToList(); }
      catch ( Exception lEx ) { DebugLog.Warn( "bedrijfsprofielen: lijst: " + lEx.Message, "Settings" ); lRows = new List<CompanyProfile>(); }
      _grid.ItemsSource = lRows;
      // Selects the row again by id. If no row has that id, for example it was deleted or the id
      // is 0, nothing is selected.
      CompanyProfile lSelect = lRows.FirstOrDefault( p => p.Id == aSelectId );
      if ( lSelect != null )
      {
        _grid.SelectedItem = lSelect;
        _grid.ScrollIntoView( lSelect );
      }
      // Recomputed here instead of relying on SelectionChanged, so the buttons match whatever
      // selection remains after ItemsSource was replaced.
      _select.IsEnabled = _edit.IsEnabled = _grid.SelectedItem is CompanyProfile lSel && lSel.Id >= 0;
    }

    // Nieuw profiel via AddNew; het invulvenster toont dan de lege velden.
    private void Add()
    {
      try
      {
        CompanyProfile lNew = _user.CompanyProfiles.AddNew();
        CompanyProfileWindow lWin = new CompanyProfileWindow( this, _user, lNew );
        lWin.ShowDialog();
        if ( lWin.Saved ) { Changed = true; }
        // Selects the new profile only when it was saved and not deleted. Otherwise it keeps the
        // row that was highlighted before the dialog. SelectedId is read before RefreshData
        // replaces the list, and falls back to _currentId.
        RefreshData( lWin.Saved && !lWin.Deleted ? lNew.Id : SelectedId );
      }
      catch ( Exception lEx )
      {
        DebugLog.Warn( "bedrijfsprofiel toevoegen: " + lEx, "Settings" );
        MessageDialog.Warn( this, lEx.Message );
      }
    }

    private void Edit( CompanyProfile aRow )
    {
      try
      {
        // Het verse object opnieuw ophalen; valt terug op de rij uit het raster.
        CompanyProfile lFresh = _user.CompanyProfiles.FindByCompanyId( aRow.Id ) ?? aRow;
        CompanyProfileWindow lWin = new CompanyProfileWindow( this, _user, lFresh );
        lWin.ShowDialog();
        if ( lWin.Saved ) { Changed = true; }
        // Selects the edited row again by its id. If the dialog deleted it, no row matches and
        // both buttons are disabled.
        RefreshData( aRow.Id );
      }
      catch ( Exception lEx )
      {
        DebugLog.Warn( "bedrijfsprofiel bewerken: " + lEx, "Settings" );
        MessageDialog.Warn( this, lEx.Message );
      }
    }

    /// <summary>
    /// Id of the highlighted row, or _currentId when none is highlighted.
    /// </summary>
    private int SelectedId => ( _grid.SelectedItem as CompanyProfile )?.Id ?? _currentId;

    // Geeft het gekozen profiel door via Selected en sluit het scherm.
    private void Select()
    {
      CompanyProfile lRow = _grid.SelectedItem as CompanyProfile;
      if ( lRow == null ) return;
      if ( lRow.Id < 0 ) return;
      // Via FindByCompanyId ophalen; valt terug op de rij uit het raster.
      Selected = _user.CompanyProfiles.FindByCompanyId( lRow.Id ) ?? lRow;
      // Selected is set before Close, so it is already filled when the caller's ShowDialog
      // returns.
      Close();
    }
  }
}
