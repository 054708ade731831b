/*
 * Shows orders as cards in board columns and lets the user drag a card from one column to another,
 * open an order by double-click, and refresh with F5 or a button. A mouse down on a card stores
 * the card and pointer positions. Once the pointer passes the system drag distance, MouseMove
 * hands the card to DoDragDrop inside a DataObject and shows a bitmap copy of the card in a popup
 * that follows the pointer. Column DragOver asks the view model's CanMove and highlights only the
 * column under the pointer. Drop queues the view model's Move and then a refresh. The board width
 * is recomputed whenever the viewport size, the column set or a column's IsEmpty flag changes.
 */
using Drabezo.TorveNo.BusinessLayer;
using Drabezo.TorveNo.Logon;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace TorveNo
{
  public partial class OrdersDashboardView : UserControl
  {
    private readonly ConnectedUser _user;
    private readonly ClientSettings _settings;
    private readonly OrdersDashboardViewModel _vm;

    /// <summary>
    /// A non-null value here is what lets Card_MouseMove start a drag. It is cleared on mouse up,
    /// on double-click, on mouse down on an external link, and as soon as a drag begins.
    /// </summary>
    private OrdersDashboardCard _downCard;
    private Point _downPoint;
    private Point _grab;   // waar in de kaart er werd gevat
    private bool _dragged;

    public OrdersDashboardView(ConnectedUser aUser, ClientSettings aSettings)
    {
      InitializeComponent();
      _user = aUser;
      _settings = aSettings;
      _vm = new OrdersDashboardViewModel(aUser, aSettings);
      DataContext = _vm;
      dragGhost.PlacementTarget = this;
      boardScroll.SizeChanged += (s, e) => FitBoard();
      // CollectionChanged only reports columns added later, so those get their IsEmpty
      // subscription here, while the loop below covers the columns that already exist.
      _vm.Columns.CollectionChanged += (s, e) =>
      {
        if (e.NewItems != null)
          foreach (OrdersDashboardColumn lColumn in e.NewItems)
            lColumn.PropertyChanged += (o, a) =>
            { if (a.PropertyName == nameof(OrdersDashboardColumn.IsEmpty)) FitBoard(); };
        FitBoard();
      };
      foreach (var lColumn in _vm.Columns)
        lColumn.PropertyChanged += (o, a) =>
        { if (a.PropertyName == nameof(OrdersDashboardColumn.IsEmpty)) FitBoard(); };
      PreviewKeyDown += async (s, e) =>
      {
        // F5 is skipped while the view model reports IsBusy, and the key stays unhandled in that
        // case.
        if (e.Key == Key.F5 && !_vm.IsBusy)
        {
          e.Handled = true;
          await _vm.RefreshAsync();
        }
      };
    }

    public Task RefreshAsync() => _vm.RefreshAsync();

    private void FitBoard()
    {
      // The board takes the larger of the panel's minimum width and the viewport width, so it
      // fills the viewport and only scrolls when the columns need more room. For example, with an
      // 800 wide viewport and a 1200 minimum, the width is 1200 and the height loses one
      // horizontal scrollbar height; the 0.5 margin absorbs rounding.
      var lWidth = KanbanPanel.MinWidthFor(_vm.Columns.Select(c => c.IsEmpty));
      board.Width = Math.Max(lWidth, boardScroll.ActualWidth);
      board.Height = Math.Max(0,
        boardScroll.ActualHeight - (board.Width > boardScroll.ActualWidth + 0.5
          ? SystemParameters.HorizontalScrollBarHeight : 0));
      // The panel is measured again so that the new empty flags take effect even when the board
      // size has not changed.
      var lPanel = VisualTreeHelper.GetChildrenCount(board) > 0 ? FindPanel(board) : null;
      lPanel?.InvalidateMeasure();
    }

    /// <summary>
    /// Depth-first search of the visual tree that returns the first KanbanPanel it finds, or null.
    /// </summary>
    private static KanbanPanel FindPanel(DependencyObject d)
    {
      if (d is KanbanPanel lPanel) return lPanel;
      for (int i = 0; i < VisualTreeHelper.GetChildrenCount(d); i++)
      {
        var lFound = FindPanel(VisualTreeHelper.GetChild(d, i));
        if (lFound != null) return lFound;
      }
      return null;
    }

    private async void Refresh_Click(object sender, RoutedEventArgs e)
    {
      await _vm.RefreshAsync();
    }

    private async void Settings_Click(object sender, RoutedEventArgs e)
    {
      OrdersDashboardSettingsWindow.Edit(Window.GetWindow(this), _user, _settings);
      // Columns are rebuilt and reloaded after the settings window returns, so the edited settings
      // show up on the board.
      _vm.BuildColumns();
      await _vm.RefreshAsync();
    }

    private void Card_MouseDown(object sender, MouseButtonEventArgs e)
    {
      if (e.ClickCount == 2
        && (sender as FrameworkElement)?.DataContext is OrdersDashboardCard lOpenCard)
      {
        // Double-click does not start dragging.
        _downCard = null;
        e.Handled = true;
        OpenInWindow(lOpenCard);
      }
      else
      {
        _downCard = (sender as FrameworkElement)?.DataContext as OrdersDashboardCard;
        // _downPoint is in this view's coordinates and is used for the drag distance test. _grab
        // is in the card's own coordinates, so the ghost keeps the same offset under the pointer.
        _downPoint = e.GetPosition(this);
        _grab = e.GetPosition(sender as IInputElement);
        _dragged = false;
      }
    }

    private void Card_MouseMove(object sender, MouseEventArgs e)
    {
      if (_downCard == null || e.LeftButton != MouseButtonState.Pressed
          || !(sender is FrameworkElement lCardView)) return;
      var lAt = e.GetPosition(this);
      // A drag starts only when the movement reaches the system threshold on at least one axis;
      // smaller movements still count as a click.
      if (Math.Abs(lAt.X - _downPoint.X) < SystemParameters.MinimumHorizontalDragDistance
          && Math.Abs(lAt.Y - _downPoint.Y) < SystemParameters.MinimumVerticalDragDistance) return;

      var lCard = _downCard;
      // Clearing _downCard before DoDragDrop keeps later mouse moves from starting a second drag.
      _downCard = null;
      _dragged = true;
      ShowGhost(lCardView, lAt);
      try
      {
        // DoDragDrop returns only once the drop completes or is cancelled, so the finally block
        // hides the ghost and clears the highlights in both cases.
        DragDrop.DoDragDrop(lCardView,
          new DataObject(typeof(OrdersDashboardCard), lCard), DragDropEffects.Move);
      }
      finally
      {
        dragGhost.IsOpen = false;
        ghostImage.Background = null;
        ClearDropTargets();
      }
    }

    private void Card_MouseUp(object sender, MouseButtonEventArgs e)
    {
      _downCard = null;
      _dragged = false;
    }

    private void External_MouseDown(object sender, MouseButtonEventArgs e)
    {
      // Keeps the card from starting a drag.
      _downCard = null;
    }

    private void External_Click(object sender, MouseButtonEventArgs e)
    {
      e.Handled = true;
      if ((sender as FrameworkElement)?.DataContext is OrdersDashboardCard lCard)
        OpenInWindow(lCard);
    }

    private async void OpenInWindow(OrdersDashboardCard aCard)
    {
      // The window gets the ids of the card's column as its navigation list so it can page through
      // them. If the column has no ids, a one-item list with this order is used instead.
      var aList = aCard.Column?.OrderIds;
      if (aList == null || aList.Count == 0) aList = new List<int> { aCard.OrderId };
      SalesOrderWindow.Open(Window.GetWindow(this), _user, aCard.OrderId, aList, false);
      await _vm.RefreshAsync();
    }

    private void ShowGhost(FrameworkElement aCard, Point aAt)
    {
      try
      {
        var lWidth = aCard.ActualWidth;
        var lHeight = aCard.ActualHeight;
        var lDpi = VisualTreeHelper.GetDpi(aCard);
        // The bitmap is sized in device pixels. For example, a 200 by 100 card at 150 percent
        // scaling gives 300 by 150 pixels at 144 dpi. Math.Max keeps a zero-sized card from
        // producing an empty bitmap.
        var lBitmap = new System.Windows.Media.Imaging.RenderTargetBitmap(
          Math.Max(1, (int)Math.Ceiling(lWidth * lDpi.DpiScaleX)),
          Math.Max(1, (int)Math.Ceiling(lHeight * lDpi.DpiScaleY)),
          lDpi.PixelsPerInchX, lDpi.PixelsPerInchY,
          System.Windows.Media.PixelFormats.Pbgra32);
        var lVisual = new DrawingVisual();
        using (var lContext = lVisual.RenderOpen())
          lContext.DrawRectangle(new VisualBrush(aCard), null,
            new Rect(0, 0, lWidth, lHeight));
        lBitmap.Render(lVisual);
        ghostImage.Width = lWidth;
        ghostImage.Height = lHeight;
        ghostImage.Background = new ImageBrush(lBitmap);
        MoveGhost(aAt);
        dragGhost.IsOpen = true;
      }
      catch (Exception lException)
      {
        // If the ghost cannot be built, a warning is logged and the drag goes on without it.
        DebugLog.Warn("orderdashboard: ghost: " + lException.Message, "Pos");
      }
    }

    private void MoveGhost(Point aAt)
    {
      // The grab point stays under the pointer, shifted by 8. For example, with the pointer at
      // (300, 200) and the grab at (40, 10), the offsets are (252, 182).
      dragGhost.HorizontalOffset = aAt.X - _grab.X - 8;
      dragGhost.VerticalOffset = aAt.Y - _grab.Y - 8;
    }

    private void Root_PreviewDragOver(object sender, DragEventArgs e)
    {
      // The tunnelling preview event runs before any handler can mark the event handled, so the
      // ghost follows the pointer over the columns as well.
      if (dragGhost.IsOpen) MoveGhost(e.GetPosition(this));
    }

    private void Root_DragOver(object sender, DragEventArgs e)
    {
      // A drop outside a column is not allowed.
      e.Effects = DragDropEffects.None;
      ClearDropTargets();
      e.Handled = true;
    }

    private static OrdersDashboardCard DraggedCard(DragEventArgs e)
    {
      // Returns null when the dragged data is not a dashboard card, for example a drag coming from
      // another application.
      return e.Data?.GetDataPresent(typeof(OrdersDashboardCard)) == true
        ? e.Data.GetData(typeof(OrdersDashboardCard)) as OrdersDashboardCard : null;
    }

    private void Column_DragOver(object sender, DragEventArgs e)
    {
      var lColumn = (sender as FrameworkElement)?.DataContext as OrdersDashboardColumn;
      var lCard = DraggedCard(e);
      bool lCanMove = _vm.CanMove(lCard, lColumn);
      e.Effects = lCanMove ? DragDropEffects.Move : DragDropEffects.None;
      // Only the column under the pointer is highlighted, and only when the move is allowed.
      foreach (var lOther in _vm.Columns)
        lOther.IsDropTarget = lCanMove && lOther == lColumn;
      e.Handled = true;
    }

    private void Column_DragLeave(object sender, DragEventArgs e)
    {
      if ((sender as FrameworkElement)?.DataContext is OrdersDashboardColumn lColumn)
        lColumn.IsDropTarget = false;
    }

    private void Column_Drop(object sender, DragEventArgs e)
    {
      e.Handled = true;
      ClearDropTargets();
      var lCard = DraggedCard(e);
      var lColumn = (sender as FrameworkElement)?.DataContext as OrdersDashboardColumn;
      // CanMove is checked again at drop time, with the card and column actually involved in the
      // drop.
      if (!_vm.CanMove(lCard, lColumn)) return;
      // The move runs after DoDragDrop has returned.
      Dispatcher.BeginInvoke(new Action(async () =>
      {
        var lOwner = Window.GetWindow(this);
        try
        {
          // The first callback asks for confirmation and sets the wait cursor only when the user
          // agrees. The info and warning callbacks reset the cursor before showing their message.
          _vm.Move(lCard, lColumn,
            text => { var lOk = MessageDialog.Ask(lOwner, text); if (lOk) Mouse.OverrideCursor = Cursors.Wait; return lOk; },
            text => { Mouse.OverrideCursor = null; MessageDialog.Info(lOwner, text); },
            text => { Mouse.OverrideCursor = null; MessageDialog.Warn(lOwner, text); });
        }
        finally { Mouse.OverrideCursor = null; }
        await _vm.RefreshAsync();
      }), System.Windows.Threading.DispatcherPriority.Background);
    }

    private void ClearDropTargets()
    {
      foreach (var lColumn in _vm.Columns)
        lColumn.IsDropTarget = false;
    }
  }
}
