/*
 * Edits the connected user's parameters in a grid. Bind copies the parameter DataTable into
 * ParameterRow objects and shows them through a collection view sorted and filtered by name; the
 * grid never writes to the table. On commit, edits to value, name and owner are reverted in the
 * editor and applied later on the dispatcher through the Parameters calls, which audit the change
 * and then update the row. Add and Remove reread the whole list, and every change marks the web
 * refresh button until RefreshWeb_Click refreshes the parameter caches.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Threading;
using Drabezo.TorveNo.BusinessLayer;

namespace ClubMaintenance
{
  public partial class ParametersView : UserControl, IMaintenanceScreen
  {
    private readonly ConnectedUser _user;
    private readonly MainWindow _main;
    /// <summary>
    /// A snapshot of the table. Rows change only in the handlers, after their Parameters call has
    /// returned.
    /// </summary>
    private List<ParameterRow> _rows = new List<ParameterRow>();
    private ICollectionView _view;
    private bool _adminMode;

    public ParametersView( ConnectedUser aUser, MainWindow aMain )
    {
      InitializeComponent();
      GridHelper.BindCount( grid, lblCount );
      _user = aUser;
      _main = aMain;
      Bind();
    }

    public void Activate()
    {
      // Queued at Input priority so focus is set after the work already pending on the dispatcher.
      Dispatcher.BeginInvoke( new Action( () => txtFilter.Focus() ), DispatcherPriority.Input );
    }

    public void SetAdminMode( bool aOn )
    {
      _adminMode = aOn;
      btnRemove.IsEnabled = aOn;
    }

    private void Bind()
    {
      _rows = Read( _user.Parameters.GetData );
      _view = CollectionViewSource.GetDefaultView( _rows );
      // Each Bind uses a new list, whose default view is new, so the sort and filter are set again
      // here.
      _view.SortDescriptions.Add( new SortDescription( "Name", ListSortDirection.Ascending ) );
      _view.Filter = Matches;
      grid.ItemsSource = _view;
      UpdateCount();
    }

    private static List<ParameterRow> Read( DataTable aTable )
    {
      List<ParameterRow> lResult = new List<ParameterRow>();

      // Reads under a lock on the table, so other code that locks the same table cannot change it
      // during the loop.
      lock( aTable )
      {
        foreach( DataRow lRow in aTable.Rows )
        {
          // Reading the current values of a Deleted row throws, so deleted rows are skipped along
          // with detached ones.
          if( lRow.RowState == DataRowState.Deleted || lRow.RowState == DataRowState.Detached )
            continue;

          lResult.Add( new ParameterRow
          {
            Name = Text( lRow, "name" ),
            Value = Text( lRow, "value" ),
            OwnerId = lRow.IsNull( "owner_id" ) ? 0 : Convert.ToInt32( lRow[ "owner_id" ] ),
            Logging = !lRow.IsNull( "logging" ) && Convert.ToBoolean( lRow[ "logging" ] ),
            LastModifiedOn = lRow.IsNull( "last_modified_on" ) ? (DateTime?) null : Convert.ToDateTime( lRow[ "last_modified_on" ] ),
            LastModifiedBy = Text( lRow, "last_modified_by" ),
            Comment = Text( lRow, "comment" )
          } );
        }
      }

      return lResult;
    }

    private static string Text( DataRow aRow, string aColumn )
    {
      // A missing column and a DB null both give an empty string rather than null.
      return ( aRow.Table.Columns.Contains( aColumn ) && !aRow.IsNull( aColumn ) ) ? Convert.ToString( aRow[ aColumn ] ) : string.Empty;
    }

    private void RefreshParameters()
    {
      Mouse.OverrideCursor = Cursors.Wait;
      try
      {
        _user.Parameters.Refresh();
        // Clears the sort on the current view before Bind builds a view over a new list and adds
        // the Name sort to it.
        _view.SortDescriptions.Clear();
        Bind();
      }
      finally
      {
        Mouse.OverrideCursor = null;
      }
    }

    private bool Matches( object aItem )
    {
      string lFilter = txtFilter.Text.Trim();
      if( lFilter.Length == 0 )
        return true;

      ParameterRow lRow = aItem as ParameterRow;
      // Case-insensitive substring match on Name only; for example, "mail" matches
      // "SmtpMailServer". A blank filter lets every row through.
      return lRow != null && ( lRow.Name ?? string.Empty ).IndexOf( lFilter, StringComparison.OrdinalIgnoreCase ) >= 0;
    }

    private void UpdateCount()
    {
      // Counts by enumerating the view, so only rows that pass the filter are counted.
      lblCount.Text = T.Get( "msgRecordsFound", _view == null ? 0 : _view.Cast<object>().Count() );
    }

    private void MarkWebDirty()
    {
      // The primary style and RefreshCw icon signal a pending web refresh; RefreshWeb_Click sets
      // them back.
      btnRefreshWeb.Style = (Style) FindResource( "CardPrimaryButton" );
      icoRefreshWeb.Kind = MahApps.Metro.IconPacks.PackIconLucideKind.RefreshCw;
    }

    private string EmployeeName
    {
      get { return _user.CurrentEmployee?.FullName ?? "Club Maintenance"; }
    }

    private void Refresh_Click( object sender, RoutedEventArgs e )
    {
      // Committing the open edit raises CellEditEnding, which queues its apply step at Background.
      // The refresh is queued after it at the same priority, so the edit is stored before the list
      // is reread.
      GridHelper.EndEdit( grid );
      Dispatcher.BeginInvoke( new Action( RefreshParameters ), DispatcherPriority.Background );
    }

    private void History_Click( object sender, RoutedEventArgs e )
    {
      new ParameterHistoryWindow( _user ) { Owner = Window.GetWindow( this ) }.Show();
    }

    private void Filter_TextChanged( object sender, TextChangedEventArgs e )
    {
      // A view cannot be refreshed while a grid item is being edited, so the edit is ended first.
      GridHelper.EndEdit( grid );
      if( _view != null )
        _view.Refresh();
      UpdateCount();
    }

    private void ClearFilter_Click( object sender, RoutedEventArgs e )
    {
      txtFilter.Clear();
      txtFilter.Focus();
    }

    private void Add_Click( object sender, RoutedEventArgs e )
    {
      GridHelper.EndEdit( grid );
      NewParameterWindow lWindow = new NewParameterWindow( _user ) { Owner = Window.GetWindow( this ) };
      if( lWindow.ShowDialog() == true )
      {
        RefreshParameters();
        MarkWebDirty();
      }
    }

    private void Remove_Click( object sender, RoutedEventArgs e )
    {
      if( !_adminMode )
        return;

      GridHelper.EndEdit( grid );

      // The selection is copied; the loop works on the copy, and the grid is rebound only
      // afterwards.
      List<ParameterRow> lSelected = grid.SelectedItems.OfType<ParameterRow>().ToList();
      if( lSelected.Count == 0 )
      {
        MessageDialog.Warn( Window.GetWindow( this ), T.Get( "msgWarning" ), T.Get( "msgNoRowsSelected" ) );
        return;
      }

      // The confirmation lists at most ten rows as name (owner). With 12 selected it shows ten
      // lines and then "…", while the title still says 12.
      string lNames = string.Join( Environment.NewLine, lSelected.Take( 10 ).Select( r => string.Format( "{0} ({1})", r.Name, r.OwnerId ) ) );
      if( lSelected.Count > 10 )
        lNames += Environment.NewLine + "…";

      if( !MessageDialog.AskDefaultNo( Window.GetWindow( this ), T.Get( "msgRemoveParameters", lSelected.Count ), lNames ) )
        return;

      try
      {
        // An exception stops the loop. Rows removed before it stay removed and audited, and the
        // refresh below shows what is left.
        foreach( ParameterRow lRow in lSelected )
        {
          _user.Parameters.Remove( lRow.Name, lRow.OwnerId );
          // Audited with the old name and value, and an empty new value.
          Audit.Log( _user, "auditParameterRemoved", Audit.Parameter( lRow.Name, lRow.Value ), string.Empty, lRow.OwnerId );
        }
      }
      catch( Exception lEx )
      {
        MessageDialog.Warn( Window.GetWindow( this ), T.Get( "msgWarning" ), lEx.Message );
      }

      RefreshParameters();
      MarkWebDirty();
    }

    private void RefreshWeb_Click( object sender, RoutedEventArgs e )
    {
      try
      {
        Mouse.OverrideCursor = Cursors.Wait;
        // The button returns to its normal look only if this refresh succeeds.
        _user.RefreshMyTorveNo( "PARAMETER" );
        Audit.Log( _user, "auditWebCaches", string.Empty, "PARAMETER", 0 );
        btnRefreshWeb.Style = (Style) FindResource( "CardIconToolButton" );
        icoRefreshWeb.Kind = MahApps.Metro.IconPacks.PackIconLucideKind.RefreshCcw;
        Mouse.OverrideCursor = null;
        _main.ShowNotice( T.Get( "msgWebCachesRefreshed" ), MahApps.Metro.IconPacks.PackIconLucideKind.RefreshCcw );
      }
      catch( Exception lEx )
      {
        Mouse.OverrideCursor = null;
        MessageDialog.Warn( Window.GetWindow( this ), T.Get( "msgWarning" ), lEx.Message );
      }
    }

    private void Grid_CellEditEnding( object sender, DataGridCellEditEndingEventArgs e )
    {
      // A cancelled edit needs nothing, since the row was never changed.
      if( e.EditAction != DataGridEditAction.Commit )
        return;

      ParameterRow lRow = e.Row.Item as ParameterRow;
      TextBox lEditor = e.EditingElement as TextBox;
      if( lRow == null || lEditor == null )
        return;

      string lTyped = lEditor.Text ?? string.Empty;
      Action lApply = null;

      if( e.Column == colValue )
      {
        // The editor gets the row's current value back, so the commit writes the unchanged value.
        // For example, Value 5 typed as 7 commits 5; ChangeValue then stores 7 and sets the row to
        // 7 only if that works.
        lEditor.Text = lRow.Value;
        lApply = () => ChangeValue( lRow, lTyped );
      }
      else if( e.Column == colName )
      {
        lEditor.Text = lRow.Name;
        lApply = () => Rename( lRow, lTyped );
      }
      else if( e.Column == colOwner )
      {
        lEditor.Text = lRow.OwnerId.ToString();
        lApply = () => ChangeOwner( lRow, lTyped );
      }

      // Applied later at Background priority, once the commit has finished, so dialogs open
      // outside the edit event. Any exception becomes a warning, and the row keeps its old value.
      if( lApply != null )
        Dispatcher.BeginInvoke( new Action( () =>
        {
          try
          {
            lApply();
          }
          catch( Exception lEx )
          {
            MessageDialog.Warn( Window.GetWindow( this ), T.Get( "msgWarning" ), lEx.Message );
          }
        } ), DispatcherPriority.Background );
    }

    private void ChangeValue( ParameterRow aRow, string aTyped )
    {
      string lNewValue = aTyped.Trim();
      // Trimmed text equal to the current value, with null counted as empty, is neither stored nor
      // audited.
      if( lNewValue == ( aRow.Value ?? string.Empty ) )
        return;

      _user.Parameters.Update( lNewValue, aRow.Name, "Club Maintenance", aRow.OwnerId );
      // Audited before the row is updated, so aRow.Value still holds the old value here.
      Audit.Log( _user, "auditParameterChanged", Audit.Parameter( aRow.Name, aRow.Value ), Audit.Parameter( aRow.Name, lNewValue ), aRow.OwnerId );

      aRow.Value = lNewValue;
      // The modification fields are set locally from _user.Now instead of rereading the table.
      aRow.LastModifiedOn = _user.Now;
      aRow.LastModifiedBy = EmployeeName;
      MarkWebDirty();
    }

    private void Rename( ParameterRow aRow, string aTyped )
    {
      string lOldName = aRow.Name ?? string.Empty;
      string lNewName = aTyped.Trim();
      // An empty or unchanged name is ignored; the editor already shows the old name.
      if( lNewName.Length == 0 || lNewName == lOldName )
        return;

      if( !MessageDialog.AskDefaultNo( Window.GetWindow( this ), T.Get( "msgRenameParameter", lOldName, lNewName ) ) )
        return;

      // A false result shows the parameter-exists message and leaves the row unchanged.
      if( _user.Parameters.Rename( lOldName, lNewName, aRow.OwnerId ) )
      {
        Audit.Log( _user, "auditParameterRenamed", lOldName, lNewName, aRow.OwnerId );
        aRow.Name = lNewName;
        MarkWebDirty();
      }
      else
      {
        MessageDialog.Warn( Window.GetWindow( this ), T.Get( "msgWarning" ), T.Get( "msgParameterExists" ) );
      }
    }

    private void ChangeOwner( ParameterRow aRow, string aTyped )
    {
      int lNewOwner;
      // A non-numeric or negative owner is dropped without a message; typing -1, for example,
      // leaves the owner as it was.
      if( !int.TryParse( aTyped.Trim(), out lNewOwner ) || lNewOwner < 0 )
        return;

      int lOldOwner = aRow.OwnerId;
      if( lNewOwner == lOldOwner )
        return;

      if( !MessageDialog.AskDefaultNo( Window.GetWindow( this ), T.Get( "msgChangeParameterClub", lOldOwner.ToString(), lNewOwner.ToString(), aRow.Name ) ) )
        return;

      // The move is refused if the name already exists under the new owner.
      if( _user.Parameters.HasParameter( aRow.Name, lNewOwner, true ) )
      {
        MessageDialog.Warn( Window.GetWindow( this ), T.Get( "msgWarning" ), T.Get( "msgParameterExists" ) );
        return;
      }

      // The parameter is moved only if it still exists under the old owner; otherwise nothing
      // changes and no message is shown.
      if( _user.Parameters.HasParameter( aRow.Name, lOldOwner, true ) )
      {
        _user.Parameters.UpdateOwnerId( aRow.Name, lOldOwner, lNewOwner );
        Audit.Log( _user, "auditParameterClub", string.Format( "{0} ({1})", aRow.Name, lOldOwner ), string.Format( "{0} ({1})", aRow.Name, lNewOwner ), lNewOwner );
        aRow.OwnerId = lNewOwner;
        MarkWebDirty();
      }
    }

    private void Logging_Click( object sender, RoutedEventArgs e )
    {
      CheckBox lBox = sender as CheckBox;
      ParameterRow lRow = lBox == null ? null : lBox.DataContext as ParameterRow;
      if( lRow == null )
        return;

      // The click has already toggled the box, so IsChecked holds the wanted value and
      // lRow.Logging the old one, for the audit.
      bool lNewValue = lBox.IsChecked == true;
      try
      {
        _user.Parameters.SetLogging( lNewValue, lRow.Name, lRow.OwnerId );
        Audit.Log( _user, "auditParameterLogging", lRow.Name + ": " + Audit.OnOff( lRow.Logging ), lRow.Name + ": " + Audit.OnOff( lNewValue ), lRow.OwnerId );
        lRow.Logging = lNewValue;
      }
      catch( Exception lEx )
      {
        // On failure the box is set back to the stored flag.
        lBox.IsChecked = lRow.Logging;
        MessageDialog.Warn( Window.GetWindow( this ), T.Get( "msgWarning" ), lEx.Message );
      }
    }
  }
}
