/*
 * Shows a user's tasks in a data grid and lets them be added, edited, ticked off and deleted,
 * switching between an own list and an optional club list through two radio tabs. The view model
 * holds all data and changes. Nearly every action first commits any pending cell and row edit, so
 * the view model sees typed text before adding, saving, toggling, deleting or switching lists.
 * Closing with unsaved changes asks whether to save; choosing save cancels that close and runs the
 * save path, which closes again with Saved set.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using Drabezo.TorveNo.BusinessLayer;

namespace TorveNo;

/// <summary>
/// Taken: toevoegen, wijzigen, verwijderen, afvinken.
/// </summary>
public partial class EmployeeTasksWindow : ConfigWindow
{
    private readonly EmployeeTasksViewModel _vm;
    /// <summary>
    /// Set when the user chose not to save, so a later Closing event closes without asking again.
    /// </summary>
    private bool _closingDecided;

    /// <summary>
    /// True only after a successful save; Window_Closing then skips its question.
    /// </summary>
    public bool Saved { get; private set; }

    /// <summary>Na een statuswissel wordt er nog even gewacht met het herordenen, zodat je eerst kunt bevestigen.</summary>
    private readonly System.Windows.Threading.DispatcherTimer _reorder =
        new() { Interval = TimeSpan.FromMilliseconds(900) };

    public EmployeeTasksWindow(Window aOwner, ConnectedUser aUser)
    {
        InitializeComponent();
        Owner = aOwner;

        _vm = new EmployeeTasksViewModel(aUser);
        Mouse.OverrideCursor = Cursors.Wait;
        try
        {
            // A load failure is logged and shown, but the window still opens with whatever the
            // view model holds.
            _vm.Load();
        }
        catch (Exception exc)
        {
            DebugLog.Warn("taken: laden: " + exc, "Tasks");
            // The cursor is reset before the message appears; finally resets it again on every
            // path.
            Mouse.OverrideCursor = null;
            MessageDialog.Warn(aOwner, exc.Message);
        }
        finally
        {
            Mouse.OverrideCursor = null;
        }

        DataContext = _vm;
        if (!string.IsNullOrEmpty(_vm.Title)) Title = _vm.Title;

        // The club tab is chosen only when the current list is the very same object as the club
        // list; checking a tab runs Tab_Checked.
        if (_vm.Current != null && ReferenceEquals(_vm.Current, _vm.ClubList)) tabClub.IsChecked = true;
        else tabOwn.IsChecked = true;

        _reorder.Tick += (_, _) =>
        {
            // Stopping first makes each start of the timer produce exactly one reorder.
            _reorder.Stop();
            CommitEdits();
            _vm.RefreshViews();
        };
        // The save and add requests run the same handlers as the buttons; those handlers never
        // read the event arguments.
        SaveRequested += () => Save_Click(this, null!);
        AddRequested += () => Add_Click(this, null!);

        PreviewKeyDown += (_, e) =>
        {
            // While a cell in the grid is being edited, Escape is left to the grid to cancel the
            // edit instead of closing the window.
            if (e.Key == Key.Escape && !(grid.IsKeyboardFocusWithin && IsEditing()))
            {
                e.Handled = true;
                Close();
            }
        };
        Loaded += (_, _) => SelectFirstRow();
        Closing += Window_Closing;
        Closed += (_, _) => _reorder.Stop();
    }

    private void Window_Closing(object? sender, System.ComponentModel.CancelEventArgs e)
    {
        if (_closingDecided || Saved || !_vm.CanEdit) return;
        CommitEdits();
        if (!_vm.HasChanges) return;

        // A null answer means the dialog was dismissed, so the window stays open; false closes
        // without saving; true saves.
        bool? lAnswer = MessageDialog.AskChoice(this, T.Or("msgSaveChanges", "Wijzigingen opslaan?"), null,
            T.Or("btnSave", "Opslaan"), T.Or("btnDontSave", "Niet opslaan"));
        if (lAnswer == null)
        {
            e.Cancel = true;
            return;
        }
        if (lAnswer == false)
        {
            _closingDecided = true;
            return;
        }
        e.Cancel = true;
        // The close is cancelled and the save is queued, so Save_Click's own Close runs only after
        // this Closing event has finished.
        Dispatcher.BeginInvoke(new Action(() => Save_Click(this, null!)));
    }

    private void Tab_Checked(object sender, RoutedEventArgs e)
    {
        // Checked can fire during InitializeComponent, before _vm is assigned.
        if (!IsInitialized || _vm == null || sender is not RadioButton lRadio) return;
        CommitEdits();
        // A tab tagged "club" falls back to the own list when there is no club list.
        _vm.Current = (string?)lRadio.Tag == "club" && _vm.ClubList != null ? _vm.ClubList : _vm.OwnList;
        colDue.Visibility = _vm.Current?.ShowDueDate == true ? Visibility.Visible : Visibility.Collapsed;
        SelectFirstRow();
    }

    private void Save_Click(object sender, RoutedEventArgs e)
    {
        if (!_vm.CanEdit) return;
        CommitEdits();
        // Text still in the quick-add box is added as a task before saving, so it is not lost.
        QuickAdd();
        Mouse.OverrideCursor = Cursors.Wait;
        try
        {
            _vm.Save();
        }
        catch (Exception exc)
        {
            Mouse.OverrideCursor = null;
            DebugLog.Warn("taken: opslaan: " + exc, "Tasks");
            MessageDialog.Warn(this, exc.Message);
            // On failure the window stays open and Saved stays false.
            return;
        }
        finally
        {
            Mouse.OverrideCursor = null;
        }
        Saved = true;
        Close();
    }

    private void Cancel_Click(object sender, RoutedEventArgs e) => Close();

    private void Add_Click(object sender, RoutedEventArgs e)
    {
        if (_vm.Current?.CanChange != true) return;
        try
        {
            CommitEdits();
            // A null argument adds an empty task; a null result means nothing was added.
            EmployeeTasksRow? lRow = _vm.Add(null);
            if (lRow == null) return;
            grid.SelectedItem = lRow;
            grid.ScrollIntoView(lRow);
            grid.CurrentCell = new DataGridCellInfo(lRow, colSubject);
            grid.Focus();
            // BeginEdit is queued at Background priority so the grid has realised and focused the
            // new row's subject cell first.
            Dispatcher.BeginInvoke(new Action(() => grid.BeginEdit()), System.Windows.Threading.DispatcherPriority.Background);
        }
        catch (Exception exc)
        {
            DebugLog.Warn("taken: toevoegen: " + exc, "Tasks");
            MessageDialog.Warn(this, exc.Message);
        }
    }

    private void QuickAdd_KeyDown(object sender, KeyEventArgs e)
    {
        // Enter voegt de taak toe en wist het veld: direct de volgende typen.
        if (e.Key != Key.Return) return;
        e.Handled = true;
        EmployeeTasksRow? lRow = QuickAdd();
        if (lRow == null) return;
        grid.SelectedItem = lRow;
        grid.ScrollIntoView(lRow);
    }

    private EmployeeTasksRow? QuickAdd()
    {
        string lText = txtQuickAdd.Text?.Trim() ?? string.Empty;
        if (_vm.Current?.CanChange != true || lText.Length == 0) return null;
        try
        {
            CommitEdits();
            EmployeeTasksRow? lRow = _vm.Add(lText);
            // The box is cleared only after Add succeeds; if Add throws, the typed text stays.
            txtQuickAdd.Clear();
            return lRow;
        }
        catch (Exception exc)
        {
            DebugLog.Warn("taken: snel toevoegen: " + exc, "Tasks");
            MessageDialog.Warn(this, exc.Message);
            return null;
        }
    }

    private void Status_Click(object sender, RoutedEventArgs e)
    {
        if (!_vm.CanEdit || (sender as FrameworkElement)?.DataContext is not EmployeeTasksRow lRow) return;
        CommitEdits();
        grid.SelectedItem = lRow;
        try
        {
            _vm.ToggleStatus(lRow);
        }
        catch (Exception exc)
        {
            DebugLog.Warn("taken: klaar: " + exc, "Tasks");
            MessageDialog.Warn(this, exc.Message);
            return;
        }
        // Niet meteen herordenen: het item blijft eerst op z'n plaats.
        _reorder.Stop();
        // Stop followed by Start restarts the 900 ms wait, so several quick toggles cause a single
        // reorder 900 ms after the last click.
        _reorder.Start();
    }

    private void Delete_Click(object sender, RoutedEventArgs e)
    {
        if ((sender as FrameworkElement)?.DataContext is EmployeeTasksRow lRow) Delete(lRow);
    }

    private void Delete(EmployeeTasksRow? aRow)
    {
        if (aRow == null || !aRow.CanDelete) return;
        CommitEdits();
        grid.SelectedItem = aRow;
        // Nothing is removed unless the user explicitly confirms.
        if (MessageDialog.Ask(this, T.Or("msgAskDelRecords", "Wil je de geselecteerde records verwijderen?")) != true) return;
        try
        {
            _vm.Remove(aRow);
            // After removal the selection returns to the first row, or to none if the list is now
            // empty.
            SelectFirstRow();
        }
        catch (Exception exc)
        {
            DebugLog.Warn("taken: verwijderen: " + exc, "Tasks");
            MessageDialog.Warn(this, exc.Message);
        }
    }

    private void Grid_PreviewKeyDown(object sender, KeyEventArgs e)
    {
        // The Delete key removes the selected row only when no cell editor has focus, so Delete
        // inside a text box still deletes text.
        if (e.Key == Key.Delete && !IsEditing() && grid.SelectedItem is EmployeeTasksRow lRow)
        {
            e.Handled = true;
            Delete(lRow);
        }
    }

    private void MemberLink_MouseLeftButtonDown(object? sender, MouseButtonEventArgs e)
    {
        EmployeeTasksRow? lRow = (sender as FrameworkContentElement)?.DataContext as EmployeeTasksRow;
        if (lRow == null) return;
        // Only a positive member id opens a member, and only when the view model allows it.
        if (!lRow.MemberId.HasValue || lRow.MemberId.Value <= 0 || !_vm.AllowMember) return;
        e.Handled = true;
        // The member window opener is used when it is set; otherwise OpenMember is called. Both
        // receive the id and the list from MemberIdsOf.
        if (ShellLinks.OpenMemberWindow != null) ShellLinks.OpenMemberWindow(lRow.MemberId.Value, _vm.MemberIdsOf(lRow));
        else ShellLinks.OpenMember(lRow.MemberId.Value, _vm.MemberIdsOf(lRow));
    }

    /// <summary>Bij het bewerken alvast de tekst selecteren.</summary>
    private void EditBox_Loaded(object sender, RoutedEventArgs e)
    {
        if (sender is TextBox lBox)
        {
            lBox.Focus();
            lBox.SelectAll();
        }
    }

    private void Grid_PreviewTextInput(object sender, TextCompositionEventArgs e)
    {
        // In the member column any input containing a non-digit is swallowed; "12" passes, "1a"
        // does not.
        if (grid.CurrentColumn == colMember && !e.Text.All(char.IsDigit)) e.Handled = true;
    }

    private bool IsEditing()
    {
        if (grid.CurrentCell.Column == null) return false;
        if (Keyboard.FocusedElement is not DependencyObject lFocus) return false;
        // Counts as editing only when focus is a TextBox, a DatePicker or something inside a
        // DatePicker, and that element lies in this grid.
        return lFocus is TextBox || lFocus is DatePicker || FindParent<DatePicker>(lFocus) != null
            ? FindParent<DataGrid>(lFocus) == grid
            : false;
    }

    private void CommitEdits()
    {
        // The cell is committed before the row, so the row commit includes the cell's new value.
        grid.CommitEdit(DataGridEditingUnit.Cell, true);
        grid.CommitEdit(DataGridEditingUnit.Row, true);
    }

    private void SelectFirstRow()
    {
        object? lItem = grid.Items.Count > 0 ? grid.Items[0] : null;
        grid.SelectedItem = lItem;
        if (lItem != null) grid.ScrollIntoView(lItem);
    }

    private static TParent? FindParent<TParent>(DependencyObject aChild) where TParent : DependencyObject
    {
        // The walk starts at the element itself, follows visual parents for visual elements and
        // logical parents for content elements such as text runs, and returns null when no
        // ancestor matches.
        for (DependencyObject? lParent = aChild; lParent != null;
            lParent = lParent is Visual || lParent is System.Windows.Media.Media3D.Visual3D ? VisualTreeHelper.GetParent(lParent) : LogicalTreeHelper.GetParent(lParent))
        {
            if (lParent is TParent typed) return typed;
        }
        return null;
    }
}
