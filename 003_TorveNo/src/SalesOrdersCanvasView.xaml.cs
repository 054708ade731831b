/*
 * Hosts sales order pages as tabs in a canvas control and adds keyboard and middle-click tab
 * handling. AddOrder is the single entry point. It checks the employee's permission, selects a tab
 * that already holds the order, and otherwise builds a SalesOrderView that is loaded, copied or
 * new. It then wires the view's events so that new and copy requests come back into AddOrder and
 * Written is passed on. On the first Loaded, a blank order is opened if nothing is open.
 */
using Drabezo.TorveNo.BusinessLayer;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace TorveNo
{
  public partial class SalesOrdersCanvasView : UserControl
  {
    private readonly ConnectedUser _user;
    /// <summary>
    /// Loaded can fire again when the control is put back into the tree, so this flag limits the
    /// start-up logic to the first time.
    /// </summary>
    private bool _firstShown;

    public event Action Written;

    public SalesOrdersCanvasView(ConnectedUser aUser)
    {
      InitializeComponent();
      _user = aUser;
      canvas.CanCreate = aUser.CurrentEmployee?.AllowPosSalesOrders ?? false;
      canvas.NewRequested += () => AddOrder();
      canvas.SearchRequested += text =>
      {
        // Search text is used only when it parses as a positive order id; anything else is
        // ignored.
        if (int.TryParse(text, out int lOrderId) && lOrderId > 0) AddOrder(lOrderId);
      };
      Loaded += (s, e) =>
      {
        if (_firstShown) return;
        _firstShown = true;
        // Start with a new order when nothing is open and creating is allowed.
        if (!canvas.HasTabs && canvas.CanCreate) AddOrder();
      };
    }

    public bool HasTabs => canvas.HasTabs;

    public static Action<int, List<int>, bool> OpenInShell;

    public void AddOrder(int aOrderId = 0, List<int> aList = null, bool aCopy = false)
    {
      // The permission is checked on every call, including calls that come from the page events
      // wired below.
      if (!(_user.CurrentEmployee?.AllowPosSalesOrders ?? false))
      {
        MessageDialog.Warn(Window.GetWindow(this), T.Get("msgEmployeeNoAccess"));
        return;
      }
      // An order that is already open gets its page selected.
      if (aOrderId > 0 && !aCopy)
      {
        // Copies skip this lookup, so copying an open order always creates a new page.
        var lExisting = canvas.Find(aOrderId);
        if (lExisting != null)
        {
          if (aList != null) ((SalesOrderView)lExisting.Record).Vm.SetNavigationList(aList);
          canvas.Select(lExisting);
          return;
        }
      }
      var lRecord = new SalesOrderView(_user);
      if (aOrderId > 0)
      {
        // If the order cannot be loaded, no page is opened.
        if (!lRecord.Vm.Load(aOrderId)) return;
        if (aCopy) lRecord.Vm.MakeCopy();
        else lRecord.Vm.SetNavigationList(aList);
      }
      else
        lRecord.Vm.New();
      lRecord.Prepare();
      lRecord.Written += () => Written?.Invoke();
      lRecord.NewOrder += () => AddOrder();
      lRecord.CopyOrder += id => AddOrder(id, null, true);
      // The tab is found by its record, because the page itself does not know which tab holds it.
      lRecord.Deleted += () =>
      {
        var lTab = canvas.Tabs.FirstOrDefault(t => t.Record == lRecord);
        if (lTab != null) canvas.Close(lTab);
      };
      canvas.Open(lRecord);
    }

    // Ctrl+Tab, Ctrl+PageUp/PageDown, Ctrl+W/F4 and Ctrl+1..9 switch and close pages.
    private void Canvas_PreviewKeyDown(object sender, KeyEventArgs e)
    {
      var lModifiers = Keyboard.Modifiers;
      // Control is required and Alt excludes the key, so Ctrl+Alt combinations pass through
      // untouched.
      if ((lModifiers & ModifierKeys.Control) == 0 || (lModifiers & ModifierKeys.Alt) != 0)
        return;
      if (canvas.Tabs.Count == 0) return;
      bool lBack = (lModifiers & ModifierKeys.Shift) != 0;
      // WPF reports some combinations as Key.System and puts the real key in SystemKey.
      var lKey = e.Key == Key.System ? e.SystemKey : e.Key;
      switch (lKey)
      {
        case Key.Tab:
          Step(lBack ? -1 : 1);
          e.Handled = true;
          break;
        case Key.Next:
          Step(1);
          e.Handled = true;
          break;
        case Key.Prior:
          Step(-1);
          e.Handled = true;
          break;
        case Key.W:
        case Key.F4:
          if (canvas.SelectedTab != null) canvas.Close(canvas.SelectedTab);
          e.Handled = true;
          break;
        default:
          // Ctrl+1 .. 8: page number; Ctrl+9: last.
          int lNumber = lKey >= Key.D1 && lKey <= Key.D9 ? (int)lKey - (int)Key.D0
            : lKey >= Key.NumPad1 && lKey <= Key.NumPad9 ? (int)lKey - (int)Key.NumPad0
            : 0;
          if (lNumber > 0)
          {
            int lIndex = lNumber == 9 ? canvas.Tabs.Count - 1 : Math.Min(lNumber - 1, canvas.Tabs.Count - 1);
            canvas.Select(canvas.Tabs[lIndex]);
            e.Handled = true;
          }
          break;
      }
    }

    private void Step(int aDirection)
    {
      int lIndex = canvas.SelectedTab == null ? -1 : canvas.Tabs.IndexOf(canvas.SelectedTab);
      // With no selection, the first tab is chosen. Otherwise the step wraps at both ends, so
      // going back from index 0 lands on the last tab.
      int lTarget = lIndex < 0 ? 0 : lIndex + aDirection;
      if (lTarget < 0) lTarget = canvas.Tabs.Count - 1;
      else if (lTarget >= canvas.Tabs.Count) lTarget = 0;
      canvas.Select(canvas.Tabs[lTarget]);
    }

    // Middle-click closes the page.
    private void Canvas_PreviewMouseDown(object sender, MouseButtonEventArgs e)
    {
      if (e.ChangedButton != MouseButton.Middle) return;
      // The walk climbs from the clicked element up to this view, using visual parents for visuals
      // and logical parents for other elements such as text runs.
      for (DependencyObject lWalk = e.OriginalSource as DependencyObject;
        lWalk != null && lWalk != this;
        lWalk = lWalk is Visual || lWalk is System.Windows.Media.Media3D.Visual3D
          ? VisualTreeHelper.GetParent(lWalk)
          : LogicalTreeHelper.GetParent(lWalk))
      {
        // A tab header is recognised as a RadioButton whose DataContext is a RecordTabItem.
        if (lWalk is RadioButton lRadio && lRadio.DataContext is RecordTabItem lTab)
        {
          canvas.Close(lTab);
          e.Handled = true;
          break;
        }
      }
    }
  }
}
