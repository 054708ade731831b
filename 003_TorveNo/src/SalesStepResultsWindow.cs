/*
 * Shows the result rows of one sales step in an editable grid and writes them back on Save. The
 * constructor loads the step's results, then builds the toolbar and columns and binds the grid to
 * the results' data view. If loading fails, it warns and closes the window as soon as it is shown.
 * Add, Remove and the pop-up editor each commit any open cell edit first and work on that same
 * view. A local edit flag, together with the results' own change state, decides whether Save is
 * enabled.
 */
using System;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Drabezo.TorveNo.BusinessLayer;
using Drabezo.TorveNo.BusinessLayer.Sales;
using Drabezo.TorveNo.DataLayer;

namespace TorveNo
{
  /// <summary>
  /// Stapresultaten van één stap: resultaat, volgende stap, oproep, verplaats, inschrijving,
  /// bereikt, afspraak, opgedaagd, actief en pop-up.
  /// </summary>
  internal sealed class SalesStepResultsWindow : Window
  {
    private readonly ConnectedUser _user;
    private readonly Step _step;
    private readonly StepResults _results;
    private readonly DataGrid _grid = SalesConfigGrid.NewGrid();
    private readonly Button _save = SalesConfigGrid.SaveButton();
    private DataView? _view;
    private DataGridColumn? _description, _sequence;
    /// <summary>
    /// Set by any cell edit, typed character, checkbox click or pop-up edit, and never reset. It
    /// keeps Save enabled even when the results report no change.
    /// </summary>
    private bool _edited;

    /// <summary>
    /// Becomes true only after Update succeeds in Save, just before the window closes.
    /// </summary>
    public bool Saved { get; private set; }

    public SalesStepResultsWindow( Window? aOwner, ConnectedUser aUser, Step aStep )
    {
      _user = aUser; _step = aStep;
      Width = 1280; Height = 560; MinWidth = 900; MinHeight = 420;
      SalesConfigGrid.Chrome( this, aOwner, "Settings/preferences.ico" );
      // Reading Results can throw. On failure the close is deferred to Loaded, and _results, the
      // view and the content are left unset.
      try { _results = aStep.Results; }
      catch( Exception e )
      {
        DebugLog.Warn( "stapresultaten: laden: " + e, "Sales" );
        MessageDialog.Warn( aOwner, e.Message );
        Loaded += ( s, e2 ) => Close();
        return;
      }
      Title = SalesConfigGrid.TitleOf( _results, T.Or( "lblresults", "Resultaten" ) );
      Content = Build();
      _view = _results.GetData( false ).DefaultView;
      _grid.ItemsSource = _view;
      SetButtons();
      // Escape closes without saving. Marking the key handled stops the grid from also reacting to
      // it.
      PreviewKeyDown += ( s, e ) => { if( e.Key == System.Windows.Input.Key.Escape ) { e.Handled = true; Close(); } };
    }

    private UIElement Build()
    {
      var panel = new DockPanel { Margin = new Thickness( 12 ), Children = { SalesConfigGrid.ScreenTitle( Title ) } };
      var bar = new StackPanel { Orientation = Orientation.Horizontal, Margin = new Thickness( 0, 0, 0, 10 ) };
      DockPanel.SetDock( bar, Dock.Top );
      _save.Click += ( s, e ) => Save(); bar.Children.Add( _save );
      var add = SalesConfigGrid.AddButton(); add.Click += ( s, e ) => Add(); bar.Children.Add( add );
      var rm = SalesConfigGrid.RemoveButton(); rm.Click += ( s, e ) => Remove(); bar.Children.Add( rm );
      panel.Children.Add( bar );
      panel.Children.Add( SalesConfigGrid.Subtitle( _results ) );
      AddColumns();
      SalesConfigGrid.GreyWhenOff( _grid, "active", Brushes.LightGray );
      _grid.CellEditEnding += ( s, e ) => MarkEdited();
      // Every typed character marks the grid edited, including characters that the sequence filter
      // then rejects.
      _grid.PreviewTextInput += Grid_PreviewTextInput;
      SalesConfigGrid.OneClickChecks( _grid, MarkEdited );
      panel.Children.Add( SalesConfigGrid.Card( _grid ) );
      return panel;
    }

    private void AddColumns()
    {
      _grid.Columns.Add( SalesConfigGrid.TextColumn( T.Or( "lblid", "ID" ), "result_id", 60, true, 0, true, null ) );
      // Kept in a field so Grid_PreviewTextInput can recognise this column by reference.
      _sequence = SalesConfigGrid.TextColumn( T.Or( "lblsequenceNo", "Volg Nr." ), "reporting_seq_no", 75, false, 9, true, null );
      _grid.Columns.Add( _sequence );
      // Kept in a field so Add can open the new row for editing in this column.
      _description = SalesConfigGrid.FillColumn( T.Or( "lbldescription", "Omschrijving" ), "description", 180, 100 );
      _grid.Columns.Add( _description );
      var font = SalesConfigGrid.ComboFont();
      DataView? steps = null;
      // A lookup failure is only logged. The combo then gets a null items source and offers no
      // choices.
      try { steps = _user.Steps.GetData().DefaultView; }
      catch( Exception e ) { DebugLog.Warn( "stapresultaten: stappen: " + e.Message, "Sales" ); }
      // Stores the step_id of the chosen step in next_step_id, while showing that step's
      // description.
      _grid.Columns.Add( new DataGridComboBoxColumn { Header = T.Or( "lblstepnext", "Volgende Stap" ),
        ItemsSource = steps, SelectedValuePath = "step_id", DisplayMemberPath = "description",
        SelectedValueBinding = new System.Windows.Data.Binding( "next_step_id" ), Width = 200,
        ElementStyle = font, EditingElementStyle = font } );
      DataView? types = null;
      try { types = _user.SaleResultTypes.GetData( false ).DefaultView; }
      catch( Exception e ) { DebugLog.Warn( "stapresultaten: types: " + e.Message, "Sales" ); }
      _grid.Columns.Add( new DataGridComboBoxColumn { Header = T.Or( "lbltype", "Type" ),
        ItemsSource = types, SelectedValuePath = "result_type", DisplayMemberPath = "description",
        SelectedValueBinding = new System.Windows.Data.Binding( "result_type" ), Width = 200,
        ElementStyle = font, EditingElementStyle = font } );
      _grid.Columns.Add( SalesConfigGrid.PillColumn( T.Or( "lblpopup", "Pop-up" ), new System.Windows.Data.Binding( "popup_text" ) { Converter = SalesConfigGrid.HasText }, EditPopup ) );
      _grid.Columns.Add( SalesConfigGrid.CheckColumn( "Call", "is_call", 80 ) );
      _grid.Columns.Add( SalesConfigGrid.CheckColumn( T.Or( "lblmove", "Verplaats" ), "is_move", 80 ) );
      _grid.Columns.Add( SalesConfigGrid.CheckColumn( T.Or( "lblInscription", "Inschrijving" ), "is_signup", 80 ) );
      _grid.Columns.Add( SalesConfigGrid.CheckColumn( T.Or( "lblReached", "Bereikt" ), "is_reached", 80 ) );
      _grid.Columns.Add( SalesConfigGrid.CheckColumn( T.Or( "lblappointment", "Afspraak" ), "is_appointment", 80 ) );
      _grid.Columns.Add( SalesConfigGrid.CheckColumn( T.Or( "lblshowup", "Opgedaagd" ), "is_show_up", 80 ) );
      _grid.Columns.Add( SalesConfigGrid.CheckColumn( T.Or( "chkActive", "Actief" ), "active", 80 ) );
    }

    private void SetButtons()
    {
      bool changed;
      // IsChanged is read defensively; if it throws, the results count as unchanged.
      try { changed = _results.IsChanged; } catch { changed = false; }
      _save.IsEnabled = _edited || changed;
    }

    private void MarkEdited()
    {
      _edited = true;
      _save.IsEnabled = true;
    }

    // Volgnr.: alleen cijfers toegelaten in de kolom.
    private void Grid_PreviewTextInput( object sender, System.Windows.Input.TextCompositionEventArgs e )
    {
      MarkEdited();
      // Only the sequence column filters input. Text that IsDigits rejects is swallowed before it
      // reaches the cell, so typing "7" goes through and "a" does not.
      if( ReferenceEquals( _grid.CurrentColumn, _sequence ) && !SalesConfigGrid.IsDigits( e.Text ) ) e.Handled = true;
    }

    private void Save()
    {
      // Commits any open cell edit so its value is in the data before Update runs.
      SalesConfigGrid.CommitEdits( _grid );
      try
      {
        _results.Update();
        // Reached only after a successful update.
        _user.Steps = null;
      }
      catch( Exception e )
      {
        DebugLog.Warn( "stapresultaten: opslaan: " + e, "Sales" );
        // On failure the window stays open and the edits stay in the grid.
        MessageDialog.Warn( this, e.Message );
        return;
      }
      Saved = true;
      Close();
    }

    private void Add()
    {
      try
      {
        SalesConfigGrid.CommitEdits( _grid );
        // Passing the step's Id ties the new row to this step. The row is then selected and opened
        // in the description column.
        var row = _results.AddNew( _step.Id );
        SalesConfigGrid.SelectAndEdit( _grid, _view!, row, _description );
        SetButtons();
      }
      catch( Exception e )
      {
        DebugLog.Warn( "stapresultaten: toevoegen: " + e, "Sales" );
        MessageDialog.Warn( this, e.Message );
      }
    }

    private void Remove()
    {
      try
      {
        SalesConfigGrid.CommitEdits( _grid );
        int id = SalesConfigGrid.IdOf( _grid.SelectedItem as DataRowView, "result_id" );
        // IdOf returning 0 is treated as no usable selection.
        if( id == 0 ) { MessageDialog.Info( this, T.Or( "msgSelectRow", "Gelieve een rij te selecteren" ) ); return; }
        // The Save state is refreshed only when Delete reports true.
        if( _results.Delete( id ) ) SetButtons();
      }
      catch( Exception e )
      {
        DebugLog.Warn( "stapresultaten: verwijderen: " + e, "Sales" );
        MessageDialog.Warn( this, e.Message );
      }
    }

    private void EditPopup( DataRowView aRow )
    {
      SalesConfigGrid.CommitEdits( _grid );
      string text = aRow["popup_text"] as string ?? string.Empty;
      StepResult? live = null; int id = SalesConfigGrid.IdOf( aRow, "result_id" );
      // The live result is looked up only for rows already stored, meaning a nonzero id and not in
      // the Added state. A lookup failure leaves it null.
      try { if( id != 0 && aRow.Row.RowState != DataRowState.Added ) live = _results.FindById( id ); } catch { }
      var win = new SalesCallScriptWindow( this, _user, text, T.Or( "lblpopup", "Pop-up" ), live, "POPUPTEXT" );
      win.ShowDialog();
      if( win.Saved )
      {
        // The returned text is written inside an edit so the row applies it, and Refresh then
        // redraws the pill column.
        aRow.BeginEdit();
        aRow["popup_text"] = win.ScriptText;
        aRow.EndEdit();
        SalesConfigGrid.Refresh( _grid );
      }
      // Runs even when the dialog was closed without saving, so Save becomes enabled either way.
      MarkEdited();
    }
  }
}
