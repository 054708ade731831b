/*
 * Manages the stored reports in a WPF window. It loads them into a grouped, filtered list, edits
 * each report's name, folder, active flag and access, and adds, replaces, exports, runs and
 * removes report files. Each report is wrapped in a ReportItem that holds a working copy. Edits
 * only mark it dirty, and removals move it to a pending list; Save writes field changes, then
 * access changes, then deletions, and afterwards clears the flags. Access is loaded the first time
 * a report is shown in the detail panel, from group and employee picks built once at load. Adding,
 * importing and replacing a file write to the store at once, unlike the other edits.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Threading;
using Drabezo.TorveNo.BusinessLayer;
using Microsoft.Win32;

namespace TorveNo
{
  /// <summary>
  /// Verwerken van de rapporten: toevoegen, verwijderen, hernoemen, mappen, toegangsrechten en uitvoeren.
  /// </summary>
  public partial class ReportsWindow : ConfigWindow
  {
    /// <summary>
    /// The signed-in user, used to build report collections and for the name, time and refresh
    /// calls on saving.
    /// </summary>
    private readonly ConnectedUser _user;
    /// <summary>
    /// Reports still in the list, including those added in this session. _deleted holds removed
    /// reports until Save deletes them, and a report sits in at most one of the two lists.
    /// </summary>
    private readonly List<ReportItem> _items = new List<ReportItem>();
    private readonly List<ReportItem> _deleted = new List<ReportItem>();
    /// <summary>
    /// Master lists of groups and employees. LoadAccess copies them into each ReportItem's own Pick
    /// lists, so every report keeps its own check states.
    /// </summary>
    private readonly List<Pick> _groupPicks = new List<Pick>();
    private readonly List<Pick> _employeePicks = new List<Pick>();
    /// <summary>
    /// Names of the folder groups the user collapsed, compared case-insensitively. The names are
    /// FolderHeader values, so the entries survive a refresh of the view.
    /// </summary>
    private readonly HashSet<string> _closedFolders = new HashSet<string>(StringComparer.CurrentCultureIgnoreCase);

    /// <summary>
    /// View over _items, created once in LoadReports. It is null until then, which is why the
    /// search handler tests it.
    /// </summary>
    private ListCollectionView _view;
    private ICollectionView _employeeView;
    private Reports _reports;
    /// <summary>
    /// True while ShowCurrent fills the detail panel, so item change events and radio-button
    /// Checked events raised by that filling are ignored.
    /// </summary>
    private bool _syncing;
    /// <summary>
    /// Set by a Folder change and consumed by Folder_Commit, so regrouping waits until the folder
    /// edit is committed.
    /// </summary>
    private bool _regroup;
    /// <summary>
    /// Set by a successful Save, so Window_Closing no longer asks about unsaved changes.
    /// </summary>
    private bool _saved;

    /// <summary>Er werden wijzigingen bewaard; het hoofdvenster herlaadt dan.</summary>
    public bool Changed { get; private set; }

    /// <summary>Het label van "Inactief" (label + kleur).</summary>
    public string InactiveText { get; } = T.Or("lblInactive", "Inactief").ToLower(CultureInfo.CurrentCulture);

    /// <summary>
    /// The static ReportItem texts are set before any item exists, because FolderHeader and
    /// LastOpenedText read them. The loading work runs in Loaded under a wait cursor, which the
    /// finally clears even when a step throws.
    /// </summary>
    public ReportsWindow(Window aOwner, ConnectedUser aUser)
    {
      _user = aUser;
      ReportItem.NoFolderText = T.Or("lblNoFolder", "Geen map");
      ReportItem.NeverOpenedText = T.Or("lblNsetNever", "Nooit");
      InitializeComponent();
      Owner = aOwner;
      WindowStartupLocation = aOwner != null ? WindowStartupLocation.CenterOwner : WindowStartupLocation.CenterScreen;
      // A failure to load the icon is ignored; the window opens without it.
      try { Icon = AppIcons.Source("Reports/custom_reports_32.png"); } catch { }
      lblAdd.Text = T.Or("BTNADD", "Toevoegen") + " (.rpt)";
      // Escape goes through Close, so Window_Closing still asks about unsaved changes.
      PreviewKeyDown += (s, e) => { if (e.Key == Key.Escape) { e.Handled = true; Close(); } };
      // Saves only while the Save button is enabled, that is while HasChanges holds, and closes
      // only when Save succeeds.
      SaveRequested += () => { if (btnSave.IsEnabled && Save()) Close(); };
      AddRequested += AddReports;
      Closing += Window_Closing;
      Loaded += (s, e) =>
      {
        Mouse.OverrideCursor = Cursors.Wait;
        try
        {
          // The import offer runs before LoadReports, so reports it inserts appear in the list.
          OfferReportsFolder();
          LoadPicks();
          LoadReports();
        }
        finally
        {
          Mouse.OverrideCursor = null;
        }
      };
    }

    // ---------------------------------------------------------------- //
    //  Data
    // ---------------------------------------------------------------- //

    private string Employee => _user.CurrentEmployee?.FullName ?? string.Empty;

    /// <summary>
    /// Null when nothing is selected, including when the filter leaves the list empty.
    /// </summary>
    private ReportItem Current => lstReports.SelectedItem as ReportItem;

    /// <summary>De werknemers en de groepen waarover een rapport zichtbaar mag zijn.</summary>
    private void LoadPicks()
    {
      // Counts active employees per group id; employees with a GroupId of 0 or less are not
      // counted. The counts feed the Extra text of the group picks.
      var lActivePerGroup = new Dictionary<int, int>();
      // Employees and groups each have their own try, so a failure in one still loads the other; a
      // failure mid-loop keeps the picks added so far.
      try
      {
        foreach (Employee iEmployee in _user.Employees)
        {
          _employeePicks.Add(new Pick { Id = iEmployee.EmployeeId, Name = iEmployee.FullName, Extra = "#" + iEmployee.EmployeeId });
          if (iEmployee.Active && iEmployee.GroupId > 0)
          {
            lActivePerGroup.TryGetValue(iEmployee.GroupId, out int lCount);
            lActivePerGroup[iEmployee.GroupId] = lCount + 1;
          }
        }
      }
      catch (Exception ex)
      {
        DebugLog.Warn("rapporten: medewerkers: " + ex.Message, "Reports");
      }
      try
      {
        foreach (EmployeeGroup iGroup in _user.EmployeeGroups)
        {
          int lCount = lActivePerGroup.TryGetValue(iGroup.Id, out int n) ? n : 0;
          // A count of exactly 1 uses a fixed text. Any other count, 0 included, goes through
          // ResolvePlural and is formatted into {0}.
          _groupPicks.Add(new Pick { Id = iGroup.Id, Name = iGroup.Description, Extra = lCount == 1 ? T.Or("lblOneEmployee", "1 medewerker") : string.Format(ClubUtilities.ResolvePlural(T.Or("lblTasksNEmployees", "{0} medewerkers"), lCount), lCount) });
        }
      }
      catch (Exception ex)
      {
        DebugLog.Warn("rapporten: groepen: " + ex.Message, "Reports");
      }
      // Only the employee picks are sorted by name; the groups keep the order in which the user
      // returned them.
      _employeePicks.Sort((a, b) => string.Compare(a.Name, b.Name, StringComparison.CurrentCultureIgnoreCase));
    }

    private void LoadReports()
    {
      ReportType lFilter = ReportType.Report;
      _reports = new Reports(_user, ref lFilter);
      // Last-opened data keyed by report id. A report missing from it gets null and shows the
      // never-opened text.
      var lLastOpened = _reports.GetLastOpened();
      foreach (Report iReport in _reports)
        _items.Add(Track(new ReportItem(iReport, _reports.HasLimitedAccess(iReport.Id),
          lLastOpened.TryGetValue(iReport.Id, out var lOpened) ? lOpened : ((DateTime, string)?)null)));
      _view = new ListCollectionView(_items);
      _view.GroupDescriptions.Add(new PropertyGroupDescription("FolderHeader"));
      // Groups sort by FolderSort, so folders come alphabetically and the no-folder group last.
      // For example, folder "Leden" gives "0LEDEN" and a blank folder gives "1", and '0' sorts
      // before '1'. Within a group, items sort by Name.
      _view.SortDescriptions.Add(new SortDescription("FolderSort", ListSortDirection.Ascending));
      _view.SortDescriptions.Add(new SortDescription("Name", ListSortDirection.Ascending));
      // A report stays visible when the search text occurs in its name or in its folder.
      _view.Filter = o => o is ReportItem lItem && (Matches(lItem.Name) || Matches(lItem.Folder));
      lstReports.ItemsSource = _view;
      FillFolders();
      SelectFirst();
      UpdateState();
    }

    /// <summary>Melden van een wijziging; een mapnaam die wegvalt wordt in zijn eigen laadbeurt hersorteerd.</summary>
    private ReportItem Track(ReportItem aItem)
    {
      // Edits made while _syncing are ignored. A Folder change only flags the regroup and does not
      // refresh the view, so the row doesn't jump groups while the user is typing. IsChecked
      // updates only the selection buttons. Any other change, including the Limited and summary
      // notifications from AccessChanged, recomputes the save state.
      aItem.PropertyChanged += (s, e) =>
      {
        if (_syncing) return;
        if (e.PropertyName == "Folder") _regroup = true;
        if (e.PropertyName == "IsChecked") UpdateSelectionButtons(); else UpdateState();
      };
      return aItem;
    }

    /// <summary>Het filter van het zoekvak.</summary>
    private bool Matches(string aText)
    {
      // A blank search box matches everything, null text included. Otherwise the trimmed search
      // text is a case-insensitive substring: " led " matches "Ledenlijst".
      return string.IsNullOrWhiteSpace(txtSearch.Text)
        || (aText ?? string.Empty).IndexOf(txtSearch.Text.Trim(), StringComparison.CurrentCultureIgnoreCase) >= 0;
    }

    private void FillFolders()
    {
      // The typed folder text is kept and put back, because replacing ItemsSource can change the
      // combo's text.
      string lCurrent = cmbFolder.Text;
      // Suggestions are the distinct, trimmed, non-empty folders, ignoring case. "Leden", "leden "
      // and "" yield one entry, spelled as it was first met.
      cmbFolder.ItemsSource = _items.Select(r => (r.Folder ?? string.Empty).Trim()).Where(f => f.Length > 0)
        .Distinct(StringComparer.CurrentCultureIgnoreCase).OrderBy(f => f, StringComparer.CurrentCultureIgnoreCase).ToList();
      cmbFolder.Text = lCurrent;
    }

    /// <summary>Kies het eerste rapport, zeker na het filteren.</summary>
    private void SelectFirst()
    {
      // Selects the first row only when nothing is selected. When the list is empty the selection
      // cannot change, so ShowCurrent is called directly to hide the detail panel.
      if (Current == null && !lstReports.Items.IsEmpty) lstReports.SelectedIndex = 0;
      if (lstReports.Items.IsEmpty) ShowCurrent();
    }

    /// <summary>Is er iets veranderd? Een toevoeging staat er al in.</summary>
    private bool HasChanges => _deleted.Count > 0 || _items.Any(r => r.Dirty || r.AccessDirty);

    private void UpdateState()
    {
      btnSave.IsEnabled = HasChanges;
      // RecordState mirrors HasChanges, so the window's dirty marking matches the Save button.
      RecordState = HasChanges ? ConfigRecordState.Dirty : ConfigRecordState.None;
      UpdateSelectionButtons();
    }

    private void UpdateSelectionButtons()
    {
      // Counts checked reports over all of _items, including rows hidden by the search filter.
      // Remove and export act on those hidden rows too.
      int lSelected = _items.Count(r => r.IsChecked);
      lblRemove.Text = T.Or("btndelete", "Verwijderen") + (lSelected > 0 ? " (" + lSelected + ")" : string.Empty);
      lblExportCount.Text = T.Or("lblExport", "Exporteren") + (lSelected > 0 ? " (" + lSelected + ")" : string.Empty);
      btnRemove.IsEnabled = lSelected > 0;
      btnExport.IsEnabled = lSelected > 0;
      int lCount = _items.Count;
      // With 3 reports and 2 checked, the text is "3" plus the plural report word, then " · " and
      // the selected text formatted with 2.
      string lText = lCount + " " + (lCount == 1 ? T.Or("lblReportSingular", "rapport")
          : T.Or("lblReportPlural", "rapporten")).ToLower(CultureInfo.CurrentCulture);
      if (lSelected > 0)
        lText += " · " + string.Format(ClubUtilities.ResolvePlural(T.Or("lblselecteditems", "{0} geselecteerd"), lSelected), lSelected);
      lblCount.Text = lText;
    }

    // ---------------------------------------------------------------- //
    //  Mappen: de koptekst is de groep
    // ---------------------------------------------------------------- //

    private void Search_TextChanged(object sender, TextChangedEventArgs e)
    {
      // A refresh can filter out the selected row; SelectFirst then picks the first visible one.
      _view?.Refresh();
      SelectFirst();
    }

    private void Reports_SelectionChanged(object sender, SelectionChangedEventArgs e) => ShowCurrent();

    private void FolderToggle_Loaded(object sender, RoutedEventArgs e)
    {
      // Group containers can be created again after a refresh, so each toggle restores its open
      // state from _closedFolders when it loads. The group name is the FolderHeader string.
      if (sender is System.Windows.Controls.Primitives.ToggleButton lButton && lButton.DataContext is CollectionViewGroup lGroup)
        lButton.IsChecked = !_closedFolders.Contains(Convert.ToString(lGroup.Name, CultureInfo.CurrentCulture));
    }

    private void FolderToggle_Click(object sender, RoutedEventArgs e)
    {
      if (sender is System.Windows.Controls.Primitives.ToggleButton lButton && lButton.DataContext is CollectionViewGroup lGroup)
      {
        string lName = Convert.ToString(lGroup.Name, CultureInfo.CurrentCulture);
        // Checked means open, so the folder leaves the closed set; unchecked adds it.
        if (lButton.IsChecked == true) _closedFolders.Remove(lName); else _closedFolders.Add(lName);
      }
    }

    /// <summary>De groepering komt uit de mapnaam; wordt hij hernoemd dan hoort een rapport in een andere map.</summary>
    private void Folder_Commit(object sender, EventArgs e)
    {
      // Does nothing unless a Folder change happened since the last commit. The flag is cleared at
      // once, so later commits don't regroup again.
      if (!_regroup) return;
      _regroup = false;
      // Runs at Background priority, after the current binding update and event finish.
      // RaiseFolder makes the view read the new FolderHeader and FolderSort, Refresh regroups, and
      // the selection is restored if the row still passes the filter.
      Dispatcher.BeginInvoke(DispatcherPriority.Background, new Action(() =>
      {
        ReportItem lKeep = Current;
        foreach (ReportItem iItem in _items) iItem.RaiseFolder();
        _view.Refresh();
        FillFolders();
        if (lKeep != null && _view.Contains(lKeep)) lstReports.SelectedItem = lKeep;
      }));
    }

    // ---------------------------------------------------------------- //
    //  Het detailpaneel
    // ---------------------------------------------------------------- //

    private void ShowCurrent()
    {
      ReportItem lItem = Current;
      detail.Visibility = lItem != null ? Visibility.Visible : Visibility.Collapsed;
      lblEmpty.Visibility = lItem != null ? Visibility.Collapsed : Visibility.Visible;
      if (lItem == null)
      {
        detail.DataContext = null;
        return;
      }

      // Access is loaded once per item. If loading throws, a warning is logged and AccessLoaded
      // stays false, so Limited keeps its stored value and a later selection tries again.
      if (!lItem.AccessLoaded)
        try { lItem.LoadAccess(_groupPicks, _employeePicks); }
        catch (Exception ex) { DebugLog.Warn("rapporten: toegang " + lItem.Report.Id + ": " + ex.Message, "Reports"); }

      // The radio buttons' Checked events call AccessChoice_Checked. Without _syncing, filling
      // them would write Everybody back and mark the access dirty.
      _syncing = true;
      try
      {
        detail.DataContext = lItem;
        rbEveryone.IsChecked = lItem.Everybody;
        rbChosen.IsChecked = !lItem.Everybody;
        pickPanel.Visibility = lItem.Everybody ? Visibility.Collapsed : Visibility.Visible;
        lstGroups.ItemsSource = lItem.Groups;
        // Each item gets a new view over its own employee picks. The filter matches the name
        // ignoring case, or the Extra text "#" plus id: "#12" matches employees 12, 120 and 1234.
        _employeeView = new ListCollectionView(lItem.Employees);
        _employeeView.Filter = o => o is Pick lPick && (string.IsNullOrWhiteSpace(txtEmployeeSearch.Text)
          || (lPick.Name ?? string.Empty).IndexOf(txtEmployeeSearch.Text.Trim(), StringComparison.CurrentCultureIgnoreCase) >= 0
          || lPick.Extra.IndexOf(txtEmployeeSearch.Text.Trim(), StringComparison.OrdinalIgnoreCase) >= 0);
        lstEmployees.ItemsSource = _employeeView;
      }
      finally
      {
        _syncing = false;
      }
    }

    private void EmployeeSearch_TextChanged(object sender, TextChangedEventArgs e) => _employeeView?.Refresh();

    /// <summary>Toegang: iedereen, of gekozen groepen/medewerkers.</summary>
    private void AccessChoice_Checked(object sender, RoutedEventArgs e)
    {
      ReportItem lItem = Current;
      // Both radio buttons share this handler; rbEveryone alone decides. Everybody marks
      // AccessDirty only when its value actually changes.
      if (lItem == null || _syncing) return;
      lItem.Everybody = rbEveryone.IsChecked == true;
      pickPanel.Visibility = lItem.Everybody ? Visibility.Collapsed : Visibility.Visible;
    }

    private void Run_Click(object sender, RoutedEventArgs e)
    {
      ReportItem lItem = Current;
      if (lItem != null)
        ReportRunner.Show(this, _user, lItem.Report, () => lItem.SetOpened(_user.Now, _user.CurrentEmployee?.FullName));
    }

    private void ReplaceFile_Click(object sender, RoutedEventArgs e)
    {
      ReportItem lItem = Current;
      if (lItem == null) return;
      var lDialog = new OpenFileDialog { Filter = "Reports (*.rpt)|*.rpt" };
      if (lDialog.ShowDialog(this) != true) return;
      Mouse.OverrideCursor = Cursors.Wait;
      try
      {
        // The new file is written to the store at once under the same report id, outside Save.
        // Changed is set so the owner reloads, even though HasChanges does not include this.
        lItem.Report.UpdateReportFile(File.ReadAllBytes(lDialog.FileName), Path.GetFileNameWithoutExtension(lDialog.FileName), lItem.Report.Id);
        lItem.Report.ReportObject = null;
        Changed = true;
      }
      catch (Exception ex)
      {
        MessageDialog.Warn(this, ex.Message);
      }
      finally
      {
        Mouse.OverrideCursor = null;
      }
    }

    /// <summary>Het zichtbare rapport uitschrijven naar een .rpt-bestand.</summary>
    private void ExportCurrent_Click(object sender, RoutedEventArgs e)
    {
      if (Current != null) Export(new[] { Current });
    }

    /// <summary>De aangevinkte rapporten uitschrijven, net als de meeste andere lijsten.</summary>
    private void ExportChecked_Click(object sender, RoutedEventArgs e)
    {
      // Includes checked rows hidden by the search filter.
      Export(_items.Where(r => r.IsChecked).ToList());
    }

    /// <summary>Rapporten uitschrijven naar .rpt-bestanden; later weer te importeren.</summary>
    private void Export(IEnumerable<ReportItem> aReports)
    {
      // One save dialog per report. Cancelling skips only that report, and a write error warns and
      // goes on with the next. The suggested file name uses the working name, which may hold
      // unsaved edits.
      foreach (ReportItem iItem in aReports)
      {
        var lDialog = new SaveFileDialog { Filter = "Reports (*.rpt)|*.rpt", FileName = iItem.Name + ".rpt" };
        if (lDialog.ShowDialog(this) != true) continue;
        try
        {
          File.WriteAllBytes(lDialog.FileName, iItem.Report.ReportObject);
        }
        catch (Exception ex)
        {
          MessageDialog.Warn(this, ex.Message);
        }
      }
    }

    private void Add_Click(object sender, RoutedEventArgs e) => AddReports();

    /// <summary>Toevoegen schrijft de gekozen rapporten meteen weg en toont de nieuwe in de lijst.</summary>
    private void AddReports()
    {
      var lDialog = new OpenFileDialog { Filter = "Reports (*.rpt)|*.rpt", Multiselect = true };
      if (lDialog.ShowDialog(this) != true) return;
      Mouse.OverrideCursor = Cursors.Wait;
      ReportItem lFirstAdd = null;
      try
      {
        foreach (string iFile in lDialog.FileNames)
        {
          // Each file is stored at once, named after its file name without extension and with an
          // empty folder. If one file throws, the loop stops; earlier files stay stored, and the
          // reload below is skipped.
          _reports.Add(Path.GetFileNameWithoutExtension(iFile), string.Empty, ReportType.Report, File.ReadAllBytes(iFile), Path.GetFileName(iFile), Employee);
        }

        _user.RefreshMyTorveNo("REPORT");
        Changed = true;
        ReportType lFilter = ReportType.Report;
        // Reloads the collection and wraps only ids found in neither _items nor _deleted. Pending
        // deletions therefore don't come back. The new rows carry no last-opened data, so they
        // show the never-opened text.
        _reports = new Reports(_user, ref lFilter);
        var lKnown = new HashSet<int>(_items.Select(r => r.Report.Id).Concat(_deleted.Select(r => r.Report.Id)));
        foreach (Report iReport in _reports)
        {
          if (!lKnown.Contains(iReport.Id))
          {
            // lFirstAdd ends up holding the last new report in enumeration order; that row is the
            // one selected below.
            lFirstAdd = Track(new ReportItem(iReport, false));
            _items.Add(lFirstAdd);
          }
        }
      }
      catch (Exception ex)
      {
        MessageDialog.Warn(this, ex.Message);
      }
      finally
      {
        Mouse.OverrideCursor = null;
      }
      // Runs even after a failure, so rows added before the exception still appear.
      _view.Refresh();
      FillFolders();
      if (lFirstAdd != null && _view.Contains(lFirstAdd)) lstReports.SelectedItem = lFirstAdd;
      UpdateState();
    }

    /// <summary>Verwijderen gebeurt pas echt bij het bewaren.</summary>
    private void Remove_Click(object sender, RoutedEventArgs e)
    {
      List<ReportItem> lChecked = _items.Where(r => r.IsChecked).ToList();
      if (lChecked.Count == 0) return;
      // The confirmation lists at most five names. With seven checked rows it shows five names
      // followed by ", …".
      string lNames = string.Join(", ", lChecked.Take(5).Select(r => r.Name)) + (lChecked.Count > 5 ? ", …" : string.Empty);
      if (!MessageDialog.AskDefaultNo(this, T.Or("msgAskItemDelete", "Ben je zeker dat je dit item wil verwijderen?"), lNames))
        return;
      foreach (ReportItem iItem in lChecked)
      {
        // Unchecked before moving, so the selection count drops. The Report stays in _deleted
        // until Save deletes it; closing without saving drops the removal.
        iItem.IsChecked = false;
        _items.Remove(iItem);
        _deleted.Add(iItem);
      }
      _view.Refresh();
      FillFolders();
      SelectFirst();
      UpdateState();
    }

    // ---------------------------------------------------------------- //
    //  Bewaren
    // ---------------------------------------------------------------- //

    private void Save_Click(object sender, RoutedEventArgs e)
    {
      if (Save()) Close();
    }

    private void Cancel_Click(object sender, RoutedEventArgs e) => Close();

    private bool Save()
    {
      // Pushes the focused text box into its binding, so an edit still being typed counts as a
      // change.
      if (Keyboard.FocusedElement is TextBox lFocused)
        lFocused.GetBindingExpression(TextBox.TextProperty)?.UpdateSource();
      // A name is required. The search is cleared so the nameless row is visible, and it is
      // selected for the warning.
      ReportItem lNameless = _items.FirstOrDefault(r => string.IsNullOrWhiteSpace(r.Name));
      if (lNameless != null)
      {
        txtSearch.Text = string.Empty;
        lstReports.SelectedItem = lNameless;
        MessageDialog.Warn(this, T.Or("lblmandatoryfield", "Verplicht veld") + ": " + T.Or("LBLNAME", "Naam"));
        txtName.Focus();
        return false;
      }
      Mouse.OverrideCursor = Cursors.Wait;
      try
      {
        // Writes only rows whose name, folder or active flag changed, with the name and folder
        // trimmed.
        foreach (ReportItem iItem in _items.Where(x => x.Dirty))
        {
          iItem.Report.Active = iItem.Active;
          iItem.Report.Description = iItem.Name.Trim();
          iItem.Report.Folder = (iItem.Folder ?? string.Empty).Trim();
          iItem.Report.Update(Employee);
        }
        // Access is written only when it was loaded. Everybody clears all restrictions with two
        // nulls; otherwise the ids of the checked employees and groups are written.
        foreach (ReportItem iItem in _items.Where(x => x.AccessDirty && x.AccessLoaded))
        {
          if (iItem.Everybody)
            iItem.Report.SetAccess(null, null);
          else
            iItem.Report.SetAccess(iItem.Employees.Where(p => p.IsChecked).Select(p => p.Id), iItem.Groups.Where(p => p.IsChecked).Select(p => p.Id));
        }
        foreach (ReportItem iItem in _deleted) iItem.Report.Delete(Employee);
        // Flags are cleared only after every write succeeded. An exception leaves them and
        // _deleted as they were, so a later Save writes all those items again.
        foreach (ReportItem iItem in _items) iItem.Accept();
        _deleted.Clear();
        _user.RefreshMyTorveNo("REPORT");
        Changed = true;
        _saved = true;
        UpdateState();
        return true;
      }
      catch (Exception ex)
      {
        DebugLog.Warn("rapporten: opslaan: " + ex, "Reports");
        MessageDialog.Warn(this, ex.Message);
        return false;
      }
      finally
      {
        Mouse.OverrideCursor = null;
      }
    }

    private void Window_Closing(object sender, CancelEventArgs e)
    {
      if (Keyboard.FocusedElement is TextBox lFocused)
        lFocused.GetBindingExpression(TextBox.TextProperty)?.UpdateSource();
      // Asks only when nothing was saved yet and changes exist. Answering no closes and discards
      // the changes, and a failed Save cancels the close.
      if (!_saved && HasChanges && MessageDialog.Ask(this, T.Or("msgSaveChanges", "Wijzigingen opslaan?")) && !Save())
      {
        e.Cancel = true;
        return;
      }

      // De rapporten zijn pas niet meer gebruikt eens het scherm weg is.
      _user.Reports = null;
    }

    /// <summary>Bij de eerste keer rapporten beheren rapporten voorstellen uit de ruwe mappen.</summary>
    private void OfferReportsFolder()
    {
      // Import only happens when the store holds no reports and this data folder exists.
      string lFolder = ClientFolders.Data("reports");
      ReportType lFilter = ReportType.Report;
      try
      {
        Reports lExisting = new Reports(_user, ref lFilter);
        if (lExisting.Count > 0 || !Directory.Exists(lFolder)) return;
        if (!MessageDialog.Ask(this, "Automatically insert all existing reports from " + lFolder + " ?")) return;
        Mouse.OverrideCursor = Cursors.Wait;
        // Each subfolder's name becomes the folder of its reports. Files in a folder named exactly
        // "Invoices" are added as Invoice with their names untranslated. A folder named "LEDEN" in
        // any case gets the LBLMEMBERS label instead. An exception stops the import, and files
        // added before it stay stored.
        foreach (string iSub in Directory.GetDirectories(lFolder))
        {
          string lName = Path.GetFileName(iSub);
          foreach (string iFile in Directory.GetFiles(iSub, "*.rpt"))
          {
            string lReportName = Path.GetFileNameWithoutExtension(iFile);
            if (lName == "Invoices")
              lExisting.Add(lReportName, string.Empty, ReportType.Invoice, File.ReadAllBytes(iFile), Path.GetFileName(iFile), Employee);
            else
              lExisting.Add(TranslateReportName(lReportName), lName.ToUpper() == "LEDEN" ? T.Get("LBLMEMBERS") : lName, ReportType.Report, File.ReadAllBytes(iFile), Path.GetFileName(iFile), Employee);
          }
        }
        // .rpt files directly in the data folder are added without a folder.
        foreach (string iFile in Directory.GetFiles(lFolder, "*.rpt"))
        {
          lExisting.Add(TranslateReportName(Path.GetFileNameWithoutExtension(iFile)), string.Empty, ReportType.Report, File.ReadAllBytes(iFile), Path.GetFileName(iFile), Employee);
        }
        _user.RefreshMyTorveNo("REPORT");
        Changed = true;
      }
      catch (Exception ex)
      {
        MessageDialog.Warn(this, ex.Message);
      }
      finally
      {
        Mouse.OverrideCursor = null;
      }
    }

    /// <summary>De oude bestandsnamen van de rapporten, vertaald naar de taal van de gebruiker.</summary>
    private static string TranslateReportName(string aName)
    {
      // The lookup key is lower-cased with spaces removed, so "Aantal Bezoeken" and
      // "aantalbezoeken" both give the lblturns text.
      switch (aName.ToLower().Replace(" ", string.Empty))
      {
        case "krediet": return T.Get("lblcredit");
        case "regioverdeling": return T.Get("lblregiondevision");
        case "verdeling": return T.Get("lbldevision");
        case "bezoekenaantal":
        case "aantalbezoeken": return T.Get("lblturns");
        case "bezoekenuuroverzicht": return T.Get("lblhourviewcheckin");
        case "activememberslist": return T.Get("lblactivemembers");
        case "verkoopabonnementen": return T.Get("lblsalesub");
        case "checknames": return T.Get("lblcheckdblnames");
        case "abonnementsverdeling": return T.Get("lbldevision") + " " + T.Get("nodesubs");
        case "abonnementsverdelinglist": return T.Get("lbldevision") + " " + T.Get("nodesubs") + " [" + T.Get("lbllist") + "]";
        case "barverkoop": return T.Get("lbldaystate");
        case "overzicht": return T.Get("lblAllEmpView");
        case "activemembers": return T.Get("lblActiveMembers");
        default:
          // Unknown names get case-sensitive substring replacements, applied in this order. For
          // example, "LedenList" becomes the lblMembers text followed by the lbllist text.
          return aName
            .Replace("Dagstaat", T.Get("lblDaystate"))
            .Replace("Omzetgroep", T.Get("lblRevenueGroup"))
            .Replace("Detail", T.Get("lbldetails"))
            .Replace("Filter", T.Get("lblfilter"))
            .Replace("Balans", T.Get("lblbalance"))
            .Replace("List", T.Get("lbllist"))
            .Replace("Verkoop", T.Get("NODESALES"))
            .Replace("Personeel", T.Get("BTNEMPLOYEES"))
            .Replace("Leden", T.Get("lblMembers"))
            .Replace("VAT", T.Get("lblVAT"));
      }
    }

    // ---------------------------------------------------------------- //
    //  Werknemer of groep
    // ---------------------------------------------------------------- //

    /// <summary>Een werknemer of groep met een vakje waarmee het rapport zichtbaar gemaakt wordt.</summary>
    public sealed class Pick : ObservableObject
    {
      /// <summary>
      /// Backs IsChecked. Only IsChecked raises a change, which LoadAccess relies on to mark the
      /// owning report's access as dirty.
      /// </summary>
      private bool _isChecked;

      public int Id { get; set; }
      public string Name { get; set; }
      /// <summary>Het nummer van een werknemer, het aantal actieve medewerkers in een groep.</summary>
      public string Extra { get; set; }
      public bool IsChecked
      {
        get { return _isChecked; }
        set { Set(ref _isChecked, value, nameof(IsChecked)); }
      }
    }

    /// <summary>Eén rapport, met de werkkopie van zijn naam en map die pas bij het bewaren wegkomt.</summary>
    public sealed class ReportItem : ObservableObject
    {
      /// <summary>
      /// The restriction flag read from the store, used by Limited until the access is loaded.
      /// </summary>
      private readonly bool _storedLimited;
      private string _name;
      private string _folder;
      private bool _active;
      private DateTime? _lastOpenedOn;
      private string _lastOpenedBy;
      private bool _isChecked;

      /// <summary>De groepen en de individuen waaraan de toegang beperkt werd.</summary>
      public List<Pick> Groups { get; } = new List<Pick>();
      public List<Pick> Employees { get; } = new List<Pick>();

      /// <summary>De teksten voor een rapport dat nooit geopend werd en voor een rapport zonder map.</summary>
      internal static string NeverOpenedText = "Nooit";
      internal static string NoFolderText = "Geen map";

      /// <summary>
      /// Copies the description, folder (null becomes empty) and active flag as the working copy.
      /// Dirty and AccessDirty start false.
      /// </summary>
      public ReportItem(Report aReport, bool aLimited, (DateTime On, string By)? aLastOpened = null)
      {
        Report = aReport;
        _name = aReport.Description;
        _folder = aReport.Folder ?? string.Empty;
        _active = aReport.Active;
        _storedLimited = aLimited;
        _lastOpenedOn = aLastOpened?.On;
        _lastOpenedBy = aLastOpened?.By ?? string.Empty;
      }

      public Report Report { get; }
      /// <summary>Naam, map of actief gewijzigd: alleen dan wordt het rapport bewaard.</summary>
      public bool Dirty { get; private set; }
      /// <summary>De toegang werd aangepast; zonder wordt die niet apart opgeslagen.</summary>
      public bool AccessDirty { get; set; }

      public string Name
      {
        get { return _name; }
        set
        {
          // Dirty is set on any difference and stays true even if the value is changed back; only
          // Accept clears it.
          if (value != _name) Dirty = true;
          Set(ref _name, value, nameof(Name));
        }
      }

      public string Folder
      {
        get { return _folder; }
        set
        {
          // Null is stored as empty, so switching between null and "" is not a change.
          if ((value ?? string.Empty) != _folder) Dirty = true;
          Set(ref _folder, value ?? string.Empty, nameof(Folder));
        }
      }

      public bool Active
      {
        get { return _active; }
        set
        {
          if (value != _active) Dirty = true;
          Set(ref _active, value, nameof(Active));
        }
      }

      /// <summary>Wanneer het rapport voor het laatst geopend werd; "Nooit" is netter dan een lege plek.</summary>
      public string LastOpenedText => _lastOpenedOn?.ToString("dd/MM/yyyy HH:mm", CultureInfo.InvariantCulture) ?? NeverOpenedText;
      /// <summary>Wie het rapport het laatst opende.</summary>
      public string LastOpenedBy => _lastOpenedBy;
      /// <summary>
      /// Lets the list hide the by-name part when no name is known.
      /// </summary>
      public bool HasLastOpenedBy => !string.IsNullOrWhiteSpace(_lastOpenedBy);

      /// <summary>Na een run: net geopend, dat toont de lijst zonder nog eens de databank te bevragen.</summary>
      public void SetOpened(DateTime aOn, string aBy)
      {
        // Raises the three derived names, since only the backing fields change.
        _lastOpenedOn = aOn;
        _lastOpenedBy = aBy ?? string.Empty;
        OnPropertyChanged(nameof(LastOpenedText));
        OnPropertyChanged(nameof(LastOpenedBy));
        OnPropertyChanged(nameof(HasLastOpenedBy));
      }

      /// <summary>Aangevinkt, voor het verwijderen en exporteren.</summary>
      public bool IsChecked
      {
        get { return _isChecked; }
        set { Set(ref _isChecked, value, nameof(IsChecked)); }
      }

      /// <summary>De mapnaam, op hoofdletters voor de groep.</summary>
      public string FolderHeader => (string.IsNullOrWhiteSpace(_folder) ? NoFolderText : _folder.Trim()).ToUpper(CultureInfo.CurrentCulture);
      /// <summary>De volgorde van de groepen: eerst de mappen, dan wat geen map heeft.</summary>
      public string FolderSort => string.IsNullOrWhiteSpace(_folder) ? "1" : "0" + _folder.Trim().ToUpper(CultureInfo.CurrentCulture);

      /// <summary>De toegang eenmaal geladen; de eerste keer dat dit rapport gekozen wordt.</summary>
      public bool AccessLoaded { get; private set; }

      /// <summary>
      /// True until LoadAccess sets it from the stored access; it is written directly there, so
      /// loading does not mark the access dirty.
      /// </summary>
      private bool _everybody = true;
      /// <summary>Zichtbaar voor iedereen, of enkel voor gekozen groepen en werknemers.</summary>
      public bool Everybody
      {
        get { return _everybody; }
        set
        {
          // Set reports whether the value changed; only a real change marks the access dirty and
          // refreshes the derived texts.
          if (Set(ref _everybody, value, nameof(Everybody)))
          {
            AccessDirty = true;
            AccessChanged();
          }
        }
      }

      /// <summary>Beperkingen aan de toegang; het rode vlagje op de lijst.</summary>
      public bool Limited
      {
        get
        {
          // Before loading, the stored flag. After loading, a report limited to no checked group
          // or employee counts as not limited.
          if (!AccessLoaded) return _storedLimited;
          if (_everybody) return false; return Groups.Any(p => p.IsChecked) || Employees.Any(p => p.IsChecked);
        }
      }

      public string GroupsChosenText => ChosenText(Groups.Count(p => p.IsChecked));
      public string EmployeesChosenText => ChosenText(Employees.Count(p => p.IsChecked));
      private static string ChosenText(int aCount) => string.Format(ClubUtilities.ResolvePlural(T.Or("lblNeoChosenCount", "{0} gekozen"), aCount), aCount);

      /// <summary>De toegang op het knopje na de naam.</summary>
      public string AccessSummary
      {
        get
        {
          // With 1 group and 3 employees checked, the result is "1" plus the lower-cased group
          // word, " · ", and the employees text formatted with 3.
          int lGroups = Groups.Count(p => p.IsChecked), lEmployees = Employees.Count(p => p.IsChecked);
          string lGroupsText = lGroups + " " + (lGroups == 1 ? T.Or("lblGroup", "Groep").ToLower(CultureInfo.CurrentCulture) : T.Or("lblGroupsLower", "groepen"));
          string lEmployeesText = lEmployees == 1 ? T.Or("lblOneEmployee", "1 medewerker")
            : string.Format(ClubUtilities.ResolvePlural(T.Or("lblTasksNEmployees", "{0} medewerkers"), lEmployees), lEmployees);
          return lGroupsText + " · " + lEmployeesText;
        }
      }

      /// <summary>De toegang van het rapport inladen, met een vakje per groep en werknemer.</summary>
      public void LoadAccess(IEnumerable<Pick> aGroups, IEnumerable<Pick> aEmployees)
      {
        // GetAccess returns employee ids then group ids. Every master pick is copied with its
        // check state, so stored ids that match no pick get no box.
        var (lEmployees, lGroups) = Report.GetAccess();
        foreach (Pick iGroup in aGroups)
          Groups.Add(new Pick { Id = iGroup.Id, Name = iGroup.Name, Extra = iGroup.Extra, IsChecked = lGroups.Contains(iGroup.Id) });
        foreach (Pick iEmployee in aEmployees)
          Employees.Add(new Pick { Id = iEmployee.Id, Name = iEmployee.Name, Extra = iEmployee.Extra, IsChecked = lEmployees.Contains(iEmployee.Id) });
        _everybody = lEmployees.Count == 0 && lGroups.Count == 0;
        AccessLoaded = true;
        // Een vinkje dat aangeklikt wordt telt als een verandering.
        foreach (Pick iPick in Groups.Concat(Employees))
          iPick.PropertyChanged += (s, e) => { AccessDirty = true; AccessChanged(); };
        // Notifies the derived properties once after loading; Track then refreshes the save state.
        AccessChanged();
      }

      private void AccessChanged()
      {
        // Track hears these notifications and calls UpdateState, so pick changes enable Save.
        OnPropertyChanged(nameof(Limited));
        OnPropertyChanged(nameof(GroupsChosenText));
        OnPropertyChanged(nameof(EmployeesChosenText));
        OnPropertyChanged(nameof(AccessSummary));
      }

      /// <summary>Na het bewaren: de rij is weer onaangeraakt, net als zijn toegang.</summary>
      public void Accept()
      {
        // Called only after a successful Save.
        Dirty = false;
        AccessDirty = false;
      }

      /// <summary>De mapkop en de sortering kennen de map, die bij het bewaren wegkomt.</summary>
      public void RaiseFolder()
      {
        // The Folder setter does not raise these two, so a row's group changes only when
        // Folder_Commit calls this.
        OnPropertyChanged(nameof(FolderHeader));
        OnPropertyChanged(nameof(FolderSort));
      }
    }
  }
}
