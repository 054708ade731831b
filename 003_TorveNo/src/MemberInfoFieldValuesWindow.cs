/*
 * Edits the list of values for one member info field in a grid, where each row has an active
 * switch and a description, and keeps every change in the data table until it is saved. The
 * constructor shows a DataView over the table from _values and wires up the command bar, the keys
 * and the grid events. Add, Remove and a click on the switch all change rows in that table and
 * then call MarkEdited, which turns on the save button and sets RecordState only when
 * ConfigChanges finds real changes. Save and the Closing handler both commit any open cell edit
 * before Write updates the values and refreshes the user's field data. _closingDecided stops
 * Closing from asking again after a successful Save.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;
using Drabezo.TorveNo.BusinessLayer;
using MahApps.Metro.IconPacks;

namespace TorveNo
{
  //<summary>Waarden van een veldwaarde-item, in een eigen venster: omschrijving wijzigen werkt hier mee.</summary>
  internal sealed class MemberInfoFieldValuesWindow : ConfigWindow
  {
    /// <summary>
    /// Used only by Write, which clears the user's field list and asks the user to refresh after an
    /// update.
    /// </summary>
    private readonly ConnectedUser _user;
    /// <summary>
    /// The values of the single field id given to the constructor; loading, adding, deleting and
    /// updating all go through this object.
    /// </summary>
    private readonly InfoFields _values;
    private readonly DataGrid _grid = CouponScreenParts.NewGrid();
    private readonly Button _save = ConfigCode.Primary("btnSaveAndClose", "Opslaan en sluiten");
    private readonly Button _remove = ConfigCode.Delete();
    /// <summary>
    /// Kept so the click handler can tell the switch column from the description column by
    /// reference.
    /// </summary>
    private DataGridTemplateColumn _active;
    private DataGridTextColumn _description;
    private DataView _view;
    /// <summary>
    /// Set only by Save after Write succeeds, so the Close it then calls skips the unsaved-changes
    /// check and prompt.
    /// </summary>
    private bool _closingDecided;

    /// <summary>
    /// Stays true once any Write has succeeded, even if the window is later closed with Cancel.
    /// </summary>
    public bool Saved { get; private set; }

    public MemberInfoFieldValuesWindow(Window aOwner, ConnectedUser aUser, int aFieldId, string aDescription)
    {
      _user = aUser;
      _values = aUser.InfoFields(aFieldId);

      Owner = aOwner;
      // A null description gives a title that starts with the separator.
      Title = (aDescription ?? string.Empty) + " · " + T.Or("lblvalues", "Waarden").ToLower();
      Width = 760.0;
      Height = 540.0;
      MinWidth = 600.0;
      MinHeight = 400.0;
      WindowStartupLocation = aOwner != null ? WindowStartupLocation.CenterOwner : WindowStartupLocation.CenterScreen;
      // If the icon fails to load, the error is swallowed and the window opens without one.
      try { Icon = AppIcons.Source("Settings/preferences.ico"); } catch { }

      ContentScrolls = false;
      CommandBar = BuildCommandBar();
      Content = BuildContent();

      _view = new DataView(_values.GetData());
      _grid.ItemsSource = _view;
      // Selecting the first row, when there is one, lets the remove button start out enabled.
      if (_grid.Items.Count > 0) _grid.SelectedIndex = 0;
      SetRemoveButton();

      Closing += Window_Closing;
      // A save request from the base window does nothing while the save button is disabled, that
      // is when no edit has been seen.
      SaveRequested += delegate() { if (_save.IsEnabled) Save(); };
      AddRequested += Add;
      PreviewKeyDown += delegate(object s, KeyEventArgs e)                                           //'Esc' sluit, niet tijdens celbewerking
      {
        if (e.Key != Key.Escape) return;
        // Focus sits inside the cell's editor, so the cell is found by walking up from it; while a
        // cell is editing, Esc is left to the DataGrid to cancel that edit.
        DataGridCell lCell = FindParentOf<DataGridCell>(Keyboard.FocusedElement as DependencyObject);
        if (lCell != null && lCell.IsEditing) return;
        e.Handled = true;
        // Close runs Window_Closing, which may still ask whether to save.
        Close();
      };
    }

    private UIElement BuildCommandBar()
    {
      StackPanel lBar = new StackPanel() { Orientation = Orientation.Horizontal };
      _save.Click += delegate(object s, RoutedEventArgs e) { Save(); };
      lBar.Children.Add(_save);
      Button lCancel = ConfigCode.TextButton(T.Or("btnNeoCancel", "Annuleren"));
      lCancel.ToolTip = "Esc";
      lCancel.Click += delegate(object s, RoutedEventArgs e) { Close(); };
      lBar.Children.Add(lCancel);
      lBar.Children.Add(ConfigCode.Sep());
      Button lNew = ConfigCode.Add(null, true);
      lNew.Click += delegate(object s, RoutedEventArgs e) { Add(); };
      lBar.Children.Add(lNew);
      _remove.Click += delegate(object s, RoutedEventArgs e) { Remove(); };
      lBar.Children.Add(_remove);

      return lBar;
    }

    private UIElement BuildContent()
    {
      DockPanel lRoot = new DockPanel();
      UIElement lHelp = HelpLine(T.Or("lblInfoFieldValuesHelp", "Niet actief = grijs: leden houden de waarde, ze wordt niet meer aangeboden. Elke waarde één keer."));
      DockPanel.SetDock(lHelp, Dock.Top);
      lRoot.Children.Add(lHelp);

      _grid.HeadersVisibility = DataGridHeadersVisibility.Column;
      // The 46 height leaves room for the rounded box, which has a 6 margin above and below.
      _grid.RowHeight = 46.0;
      _grid.ColumnHeaderStyle = HeaderStyle();

      // The "[active]" path binds through the DataRowView indexer to the active column.
      _active = SwitchColumn(T.Or("chkactive", "Actief").ToUpper(), "[active]", 90.0);
      _grid.Columns.Add(_active);

      Style lEditStyle = new Style(typeof(TextBox));
      // Typed descriptions are limited to 50 characters.
      lEditStyle.Setters.Add(new Setter(TextBox.MaxLengthProperty, 50));
      lEditStyle.Setters.Add(new Setter(Control.BorderThicknessProperty, new Thickness(0)));
      lEditStyle.Setters.Add(new Setter(Control.BackgroundProperty, Brushes.Transparent));
      lEditStyle.Setters.Add(new Setter(Control.PaddingProperty, new Thickness(0)));
      lEditStyle.Setters.Add(new Setter(Control.VerticalContentAlignmentProperty, VerticalAlignment.Center));
      lEditStyle.Setters.Add(new Setter(Control.ForegroundProperty, new DynamicResourceExtension("CardGridText")));
      lEditStyle.Setters.Add(new Setter(System.Windows.Controls.Primitives.TextBoxBase.CaretBrushProperty, new DynamicResourceExtension("CardGridText")));

      _description = new DataGridTextColumn()
      {
        Header = T.Or("lbldescription", "Omschrijving").ToUpper(),
        Binding = new Binding("[description]"),
        Width = new DataGridLength(1.0, DataGridLengthUnitType.Star),
        MinWidth = 200.0,
        EditingElementStyle = lEditStyle,
        CellStyle = FieldCellStyle()
      };
      _grid.Columns.Add(_description);
      //Niet actieve rijen in het grijs
      Style lRowStyle = new Style(typeof(DataGridRow), TryFindResource("ExeCardGridRow") as Style);
      DataTrigger lOff = new DataTrigger() { Binding = new Binding("[active]"), Value = false };
      lOff.Setters.Add(new Setter(Control.ForegroundProperty, new SolidColorBrush(Color.FromRgb(0x9A, 0xA5, 0xB1))));
      lRowStyle.Triggers.Add(lOff);
      _grid.RowStyle = lRowStyle;
      _grid.CellEditEnding += Grid_CellEditEnding;
      // Typed text only reaches the row when the cell is committed, so typing marks the window as
      // edited at once. The commit in CellEditEnding then rechecks the real changes.
      _grid.PreviewTextInput += delegate(object s, TextCompositionEventArgs e) { _save.IsEnabled = true; RecordState = ConfigRecordState.Dirty; };
      _grid.SelectionChanged += delegate(object s, SelectionChangedEventArgs e) { SetRemoveButton(); };
      // The switch is not hit-testable and its column is read-only, so toggling is done here in
      // the preview handler.
      _grid.PreviewMouseLeftButtonDown += Grid_PreviewMouseLeftButtonDown;

      Border lCard = new Border() { Child = _grid };
      lCard.SetResourceReference(FrameworkElement.StyleProperty, "ExeCardGridCard");
      lRoot.Children.Add(lCard);

      return lRoot;
    }

    //Een helptekst met dezelfde lijntrant als de andere vensters
    internal static UIElement HelpLine(string aText)
    {
      DockPanel lLine = new DockPanel() { Margin = new Thickness(2, 0, 2, 10) };
      PackIconLucide lIcon = new PackIconLucide() { Kind = PackIconLucideKind.CircleAlert, Width = 14.0, Height = 14.0, Margin = new Thickness(0, 1, 8, 0), VerticalAlignment = VerticalAlignment.Top };
      lIcon.SetResourceReference(Control.ForegroundProperty, "CardGridHeaderText");
      lLine.Children.Add(lIcon);
      TextBlock lText = new TextBlock() { Text = aText, FontSize = 12.0, TextWrapping = TextWrapping.Wrap };
      lText.SetResourceReference(TextBlock.ForegroundProperty, "CardGridHeaderText");
      lLine.Children.Add(lText);
      return lLine;
    }

    //Zelfde kopletter als de andere kaarten
    internal static Style HeaderStyle()
    {
      // Without a running Application the header has no base style and only sets size and weight.
      return new Style(typeof(System.Windows.Controls.Primitives.DataGridColumnHeader), Application.Current == null ? null : Application.Current.TryFindResource("ExeCardGridHeader") as Style)
      {
        Setters =
        {
          new Setter(Control.FontSizeProperty, 11.0),
          new Setter(Control.FontWeightProperty, FontWeights.Bold)
        }
      };
    }

    //Actief/niet actief als schakelaar: "Actief" staat in de kolomkop zelf
    private static DataGridTemplateColumn SwitchColumn(string aHeader, string aPath, double aWidth)
    {
      FrameworkElementFactory lBox = new FrameworkElementFactory(typeof(CheckBox));
      lBox.SetResourceReference(FrameworkElement.StyleProperty, "ConfigSwitch");
      // OneWay because the box only shows the value; Grid_PreviewMouseLeftButtonDown writes the
      // change to the row.
      lBox.SetBinding(System.Windows.Controls.Primitives.ToggleButton.IsCheckedProperty, new Binding(aPath) { Mode = BindingMode.OneWay });
      lBox.SetValue(UIElement.IsHitTestVisibleProperty, false);            //een klik in de cel schakelt de markering om
      lBox.SetValue(UIElement.FocusableProperty, false);
      lBox.SetValue(FrameworkElement.VerticalAlignmentProperty, VerticalAlignment.Center);

      // IsReadOnly keeps the DataGrid from starting an edit in this column.
      return new DataGridTemplateColumn()
      {
        Header = aHeader,
        Width = aWidth,
        IsReadOnly = true,
        CanUserSort = false,
        CellTemplate = new DataTemplate() { VisualTree = lBox }
      };
    }

    //Het vak: afgeronde omlijning rond de celinhoud
    private static Style FieldCellStyle()
    {
      // Named "box" so the trigger setters below can target it by TargetName.
      FrameworkElementFactory lBox = new FrameworkElementFactory(typeof(Border), "box");
      lBox.SetValue(Border.CornerRadiusProperty, new CornerRadius(6.0));
      lBox.SetValue(Border.BorderThicknessProperty, new Thickness(1.0));
      lBox.SetValue(Border.PaddingProperty, new Thickness(10.0, 0.0, 10.0, 0.0));
      lBox.SetValue(FrameworkElement.MarginProperty, new Thickness(0.0, 6.0, 12.0, 6.0));
      lBox.SetResourceReference(Border.BorderBrushProperty, "CardToolBorder");
      lBox.SetResourceReference(Border.BackgroundProperty, "CardGridRow");
      FrameworkElementFactory lContent = new FrameworkElementFactory(typeof(ContentPresenter));
      lContent.SetValue(FrameworkElement.VerticalAlignmentProperty, VerticalAlignment.Center);
      lBox.AppendChild(lContent);
      ControlTemplate lTemplate = new ControlTemplate(typeof(DataGridCell)) { VisualTree = lBox };

      //Niet actief: geen vak, puur tekst
      DataTrigger lOff = new DataTrigger() { Binding = new Binding("[active]"), Value = false };
      lOff.Setters.Add(new Setter(Border.BorderThicknessProperty, new Thickness(0.0), "box"));
      lOff.Setters.Add(new Setter(Border.BackgroundProperty, Brushes.Transparent, "box"));
      lTemplate.Triggers.Add(lOff);
      //Nieuwe, nog niet opgeslagen rij
      DataTrigger lNew = new DataTrigger() { Binding = new Binding("Row.RowState"), Value = DataRowState.Added };
      lNew.Setters.Add(new Setter(Border.BorderBrushProperty, new DynamicResourceExtension("CardPrimary"), "box"));
      lNew.Setters.Add(new Setter(Border.BorderThicknessProperty, new Thickness(1.5), "box"));
      lTemplate.Triggers.Add(lNew);
      //Celbewerking: focuskader
      Trigger lEdit = new Trigger() { Property = DataGridCell.IsEditingProperty, Value = true };
      lEdit.Setters.Add(new Setter(Border.BorderBrushProperty, new DynamicResourceExtension("ExeFieldFocus"), "box"));
      lEdit.Setters.Add(new Setter(Border.BorderThicknessProperty, new Thickness(1.5), "box"));
      lEdit.Setters.Add(new Setter(Border.BackgroundProperty, new DynamicResourceExtension("CardGridRow"), "box"));
      lTemplate.Triggers.Add(lEdit);

      return new Style(typeof(DataGridCell))
      {
        Setters =
        {
          new Setter(Control.TemplateProperty, lTemplate),
          new Setter(FrameworkElement.FocusVisualStyleProperty, null),
          new Setter(Control.BorderThicknessProperty, new Thickness(0.0)),
          new Setter(Control.FontSizeProperty, 13.0)
        }
      };
    }

    /// <summary>
    /// A check that throws counts as changed, so saving stays possible and closing still asks.
    /// </summary>
    private void MarkEdited()
    {
      bool lChanged;
      try { lChanged = ConfigChanges.HasRealChanges(_values.GetData()); }
      catch { lChanged = true; }
      _save.IsEnabled = lChanged;
      RecordState = lChanged ? ConfigRecordState.Dirty : ConfigRecordState.Saved;
    }

    private void MarkEditedLater()
    {
      // CellEditEnding fires before the value reaches the row, so the check waits at Background
      // priority until the commit has been applied.
      Dispatcher.BeginInvoke(new Action(MarkEdited), System.Windows.Threading.DispatcherPriority.Background);
    }

    private void SetRemoveButton()
    {
      _remove.IsEnabled = _grid.SelectedItem is DataRowView;
    }

    private void CommitEdits()
    {
      // The cell commit moves the editor text into the row view; the row commit ends that row's
      // edit so the DataTable row holds the value.
      _grid.CommitEdit(DataGridEditingUnit.Cell, true);
      _grid.CommitEdit(DataGridEditingUnit.Row, true);
    }

    private static T FindParentOf<T>(DependencyObject aChild) where T : DependencyObject
    {
      return CouponScreenParts.FindParent<T>(aChild);
    }

    private void Grid_CellEditEnding(object sender, DataGridCellEditEndingEventArgs e)
    {
      // Cancelled edits change nothing and are not checked.
      if (e.EditAction != DataGridEditAction.Commit) return;
      MarkEditedLater();
      //Dubbele omschrijving: een nette melding
      DataRowView lRowView = e.Row == null ? null : e.Row.Item as DataRowView;
      // A duplicate cancels the commit, so the cell stays in edit mode with the typed text.
      if (e.Column == _description && e.EditingElement is TextBox && lRowView != null && Exists((e.EditingElement as TextBox).Text ?? string.Empty, lRowView.Row))
      {
        e.Cancel = true;
        MessageDialog.Warn(this, T.Get("msgUniqueKey"));
      }
    }

    private bool Exists(string aText, DataRow aSelf)
    {
      DataTable lTable = _values.GetData();
      // With CaseSensitive false, "Rood" and "rood" count as the same description.
      StringComparison lCompare = lTable.CaseSensitive ? StringComparison.Ordinal : StringComparison.OrdinalIgnoreCase;
      // Deleted and detached rows are skipped, because reading the current value of a deleted row
      // throws.
      return lTable.Rows.Cast<DataRow>().Any(aRow => aRow != aSelf && aRow.RowState != DataRowState.Deleted && aRow.RowState != DataRowState.Detached && string.Equals(Convert.ToString(aRow["description"]), aText, lCompare));
    }

    private void Window_Closing(object sender, CancelEventArgs e)
    {
      // Committing first makes sure the last typed text is part of the change check.
      CommitEdits();
      if (!_closingDecided) MarkEdited();
      // After a decided close, or with no real changes, the window closes without asking.
      if (_closingDecided || !_save.IsEnabled) return;
      bool? lSave = MessageDialog.AskChoice(this, T.Or("msgSaveChanges", "Wijzigingen opslaan?"), null, T.Or("btnSave", "Opslaan"), T.Or("btnDontSave", "Niet opslaan"));
      // Choosing "Niet opslaan" closes without writing; choosing save closes only if Write
      // succeeds.
      if (!lSave.HasValue) e.Cancel = true;                   //Esc: niets gedaan
      else if (lSave.Value && !Write()) e.Cancel = true;
    }

    private void Save()
    {
      CommitEdits();
      // When the write fails, the window stays open with its edits.
      if (!Write()) return;
      _closingDecided = true;
      Close();
    }

    //Opslaan, dan de bijgehouden veldlijst van de gebruiker laten vernieuwen
    private bool Write()
    {
      try
      {
        // A duplicate description that gets past the cell check surfaces here as a
        // ConstraintException.
        _values.Update();
        _user.SetInfoFields(null);
        // A failing refresh is only logged, and the save still counts as done.
        try { _user.RefreshMyTorveNo("INFOFIELD"); }
        catch (Exception lMyCpEx) { DebugLog.Warn("veldwaarden: mycp: " + lMyCpEx.Message, "Member"); }
      }
      catch (ConstraintException)                             //dubbele omschrijving
      { MessageDialog.Warn(this, T.Get("msgUniqueKey")); return false; }
      catch (Exception lEx)
      { DebugLog.Warn("veldwaarden: opslaan: " + lEx, "Member"); MessageDialog.Warn(this, lEx.Message); return false; }
      Saved = true;
      return true;
    }

    private void Add()
    {
      try
      {
        CommitEdits();
        //Een bestaande lege rij eerst hergebruiken
        DataRowView lEmpty = _view.Cast<DataRowView>().FirstOrDefault(aRow => string.IsNullOrEmpty(Convert.ToString(aRow["description"])));
        // The newly added row is taken to be the last one in the view.
        if (lEmpty == null) { _values.AddNew(); lEmpty = _view.Cast<DataRowView>().LastOrDefault(); }
        if (lEmpty == null) return;
        _grid.SelectedItem = lEmpty;
        _grid.ScrollIntoView(lEmpty);
        //Meteen in de omschrijving: zonder eerst te klikken
        DataGridColumn lColumn = _description;
        _grid.CurrentCell = new DataGridCellInfo(lEmpty, lColumn);
        _grid.Focus();
        // BeginEdit waits until the grid has built the row and taken focus, otherwise there would
        // be no cell to edit yet.
        Dispatcher.BeginInvoke(new Action(delegate() { _grid.BeginEdit(); }), System.Windows.Threading.DispatcherPriority.Background);
        MarkEdited();
      }
      catch (ConstraintException) { MessageDialog.Warn(this, T.Get("msgUniqueKey")); }
      catch (Exception lEx) { DebugLog.Warn("veldwaarden: toevoegen: " + lEx, "Member"); MessageDialog.Warn(this, lEx.Message); }
    }

    private void Remove()
    {
      try
      {
        CommitEdits();
        DataRowView lRow = _grid.SelectedItem as DataRowView;
        // A missing selection or a non-integer id (such as DBNull) gets a hint instead of a
        // delete.
        if (lRow == null || !(lRow["info_field_id"] is int)) { MessageDialog.Info(this, T.Or("msgSelectRow", "Selecteer eerst een rij.")); return; }
        int lId = (int)lRow["info_field_id"];
        // An id of zero or less returns without asking or deleting.
        if (lId <= 0) return;
        if (!MessageDialog.Ask(this, T.Get("msgAskDelRecords"))) return;
        // The selection and the dirty state change only when the delete reports success.
        if (_values.DeleteByDescription(lId, Convert.ToString(lRow["description"])))
        {
          //De laatste rij selecteren
          CouponScreenParts.SelectRow(_grid, _view.Cast<DataRowView>().LastOrDefault());
          MarkEdited();
        }
        // The selection may have changed, so the button state is checked again.
        SetRemoveButton();
      }
      catch (Exception lEx) { DebugLog.Warn("veldwaarden: verwijderen: " + lEx, "Member"); MessageDialog.Warn(this, lEx.Message); }
    }

    private void Grid_PreviewMouseLeftButtonDown(object s, MouseButtonEventArgs e)
    {
      DataGridCell lCell = CouponScreenParts.FindParent<DataGridCell>(e.OriginalSource as DependencyObject);
      DataRowView lRow = lCell == null ? null : lCell.DataContext as DataRowView;
      // Only clicks inside a cell of the switch column with a row behind it are handled; every
      // other click goes on as usual.
      if (lCell == null || lCell.Column != _active || lRow == null) return;
      CommitEdits();
      lRow.BeginEdit();
      // A non-bool value such as DBNull counts as false, so the first click turns it on.
      lRow["active"] = !((lRow["active"] is bool ? (bool)lRow["active"] : false));
      lRow.EndEdit();
      _grid.SelectedItem = lRow;
      // Refresh redraws the rows so the switch and the grey row style show the new value.
      _grid.Items.Refresh();
      MarkEdited();
      // Marking the click handled keeps the DataGrid from also processing it.
      e.Handled = true;
    }
  }
}
