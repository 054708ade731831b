/*
 * Hosts a tabbed canvas of employee records and connects its new, search and suggestion events to
 * the code that opens employee views. Search and suggestions both draw on one name-matching
 * routine over the connected user's employee list. A purely numeric entry is treated as an
 * employee id. AddEmployee reuses a tab that is already open for the id, and otherwise creates and
 * loads an EmployeeView. Each view's events are routed back here, so closing a deleted record and
 * opening a new one both go through this control.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using Drabezo.TorveNo.BusinessLayer;
using Drabezo.TorveNo.Logon;

namespace TorveNo
{
  public partial class EmployeesCanvasView : UserControl
  {
    readonly ConnectedUser mUser;
    readonly ClientSettings mSettings;
    /// <summary>
    /// Set on the first Loaded event, so the default tab is opened once and not on every later
    /// reload of the control.
    /// </summary>
    bool mFirstShown;
    public event Action<string> NotAvailable;

    public EmployeesCanvasView(ConnectedUser aUser, ClientSettings aSettings)
    {
      InitializeComponent();
      mUser = aUser;
      mSettings = aSettings;
      // Only users whose current employee allows employee updates may create new records; a
      // missing current employee counts as not allowed.
      canvas.CanCreate = aUser.CurrentEmployee?.AllowEmployeeUpdate == true;
      canvas.NewRequested += () => AddEmployee(0);
      canvas.SearchRequested += Search;
      canvas.Suggest = Suggest;
      canvas.SuggestionPicked += key =>
      { if (key is int lId && lId > 0) AddEmployee(lId); };
      Loaded += (s, e) =>
      {
        if (mFirstShown) return;
        mFirstShown = true;
        // With no tabs open, a blank new record is shown when creating is allowed, and otherwise
        // the employee with id 1 is loaded.
        if (!canvas.HasTabs) AddEmployee(!canvas.CanCreate ? 1 : 0);
      };
    }
    public bool HasTabs { get { return canvas.HasTabs; } }

    private void Search(string aText)
    {
      string lText = (aText ?? string.Empty).Trim();
      int lId;
      // Input such as "42" opens employee 42 directly without any name search; zero or negative
      // numbers fall through to the name search.
      if (int.TryParse(lText, out lId) && lId > 0)
      {
        AddEmployee(lId);
        return;
      }
      if (lText.Length == 0) return;
      var lMatches = Matches(lText);
      var lExact = lMatches.FirstOrDefault(m => string.Equals(m.Item2.Trim(), lText, StringComparison.CurrentCultureIgnoreCase));
      // When there is no exact match, the default tuple's Item1 is 0, so the first partial match
      // is used instead.
      int lFirst = lExact.Item1 > 0 ? lExact.Item1 : lMatches.FirstOrDefault().Item1;
      if (lFirst > 0) AddEmployee(lFirst);
      else MessageDialog.Warn(Window.GetWindow(this), T.Get("msgEmployeeNotFound", lText));
    }
    private IList<RecordSuggestion> Suggest(string aText)
    {
      return Matches(aText).Take(15)
        .Select(m => new RecordSuggestion { Key = m.Item1, Text = m.Item2, Detail = "#" + m.Item1.ToString() }).ToList();
    }
    /// <summary>
    /// Compares ignoring case and non-spacing marks, so accented names still match plain text;
    /// names that start with the text sort first and the rest follow alphabetically, e.g. "an"
    /// lists "Anna" before "Johan".
    /// </summary>
    private List<(int, string)> Matches(string aText)
    {
      var lCompare = System.Globalization.CultureInfo.CurrentCulture.CompareInfo;
      try
      {
        return mUser.Employees.Cast<Employee>()
          .Where(e => e.Id > 0 && !string.IsNullOrWhiteSpace(e.FullName))
          .Select(e => (e.Id, e.FullName, idx: lCompare.IndexOf(e.FullName, aText, System.Globalization.CompareOptions.IgnoreCase | System.Globalization.CompareOptions.IgnoreNonSpace)))
          .Where(e => e.idx >= 0).OrderBy(e => e.idx != 0 ? 1 : 0).ThenBy(e => e.FullName, StringComparer.CurrentCultureIgnoreCase)
          .Select(e => (e.Id, e.FullName)).ToList();
      }
      catch (Exception lEx) { DebugLog.Warn("personeel zoeken op naam: " + lEx.Message, "Employees"); return new List<(int, string)>(); }
    }
    public void AddEmployee(int aEmployeeId = 0, List<int> aList = null)
    {
      // Finding an existing tab selects it instead of opening a duplicate view.
      var lExisting = canvas.Find(aEmployeeId);
      if (lExisting != null)
      {
        if (aEmployeeId > 0 && aList != null) ((EmployeeView)lExisting.Record).Vm.SetNavigationList(aList);
        canvas.Select(lExisting);
        return;
      }
      var lView = new EmployeeView(mUser, mSettings);
      if (aEmployeeId > 0)
      {
        // If loading fails, no tab is opened.
        if (!lView.Vm.Load(aEmployeeId)) return;
        lView.Vm.SetNavigationList(aList);
      }
      else lView.Vm.New();
      lView.NotAvailable += text => NotAvailable?.Invoke(text);
      lView.NewRequested += () => AddEmployee(0);
      // The id is read when the record is deleted, not captured when the view opens, so a record
      // that was new and has since been saved is still found and closed.
      lView.Deleted += () => { var lItemForRemoval = canvas.Find(lView.Vm.EmployeeId); if (lItemForRemoval != null) canvas.Close(lItemForRemoval); };
      canvas.Open(lView);
    }
  }
}
