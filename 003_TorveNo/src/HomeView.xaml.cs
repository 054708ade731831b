/*
 * Code-behind for the home view, a scrollable list of widgets whose content is loaded only once a
 * widget scrolls into view. Clicks on links, attention rows, tasks and registrations are turned
 * into the view's events or model calls, and are mostly ignored while the layout is being edited.
 * Editing covers buttons for size, removal and moving, a widget catalogue, and drag-and-drop
 * reordering. During a drag the order changes live; if the drag ends with no accepted drop, the
 * order snapshot taken at its start is put back. The static converter classes supply visibility
 * and bool logic to the view's templates.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace TorveNo;

public partial class HomeView
{
    /// <summary>
    /// Raised for the host to handle; each is invoked with ?. so an event with no subscriber does
    /// nothing.
    /// </summary>
    public event Action<string>?           LinkRequested;
    public event Action<HomeAttentionRow>? AttentionRequested;
    public event Action?                   NewMemberRequested;
    public event Action?                   CheckInRequested;
    public event Action?                   BarRequested;
    public event Action?                   SearchRequested;
    public event Action?                   TaskToggled;

    public HomeViewModel Vm { get; }

    public HomeView(HomeViewModel aVm)
    {
        InitializeComponent();
        Vm = aVm;
        DataContext = aVm;
        // Deferred to Loaded priority so the item containers for the new layout exist before their
        // bounds are checked.
        aVm.LayoutChanged += () => Dispatcher.BeginInvoke(new Action(LoadVisibleWidgets),
            System.Windows.Threading.DispatcherPriority.Loaded);
        aVm.SaveFailed += m => MessageDialog.Warn(Window.GetWindow(this),
            T.Or("msgSaveFailed", "Opslaan mislukt"), m);
        // A size change can bring more widgets into the viewport without any scrolling.
        widgetList.SizeChanged += (_, _) => LoadVisibleWidgets();
    }

    #region Lazy inhoud

    private void Scroller_ScrollChanged(object sender, System.Windows.Controls.ScrollChangedEventArgs e)
        => LoadVisibleWidgets();

    private void LoadVisibleWidgets()
    {
        // A hidden view or a viewport of zero height has nothing in view, so no widget is loaded.
        if (!IsVisible || scroller.ViewportHeight <= 0)
            return;

        var lViewport = new Rect(0, 0, scroller.ViewportWidth, scroller.ViewportHeight);

        // Loops over a copy, so changes LoadInView makes to Vm.Widgets don't affect this loop.
        foreach (var lWidget in Vm.Widgets.ToList())
        {
            // Only widgets still in the Waiting state are loaded, and previews are never loaded.
            if (lWidget.State != WidgetState.Waiting || lWidget.IsPreview)
                continue;

            // No container means the item isn't generated yet (virtualised or collapsed); it is
            // checked again on a later scroll or layout change.
            if (widgetList.ItemContainerGenerator.ContainerFromItem(lWidget) is not FrameworkElement lContainer
                || !lContainer.IsVisible)
                continue;

            Rect lBounds;
            try
            {
                // Converts the container's bounds into the scroller's coordinates so they can be
                // compared with the viewport rectangle, which starts at 0,0.
                lBounds = lContainer.TransformToAncestor(scroller)
                                    .TransformBounds(new Rect(0, 0, lContainer.ActualWidth, lContainer.ActualHeight));
            }
            catch (InvalidOperationException)
            {
                // Visual tree nog onbekend (net na ItemsSource-wissel).
                continue;
            }

            // Any overlap counts, so a widget with just one visible pixel row is loaded.
            if (lBounds.IntersectsWith(lViewport))
                Vm.LoadInView(lWidget);
        }
    }

    #endregion

    #region Verlaten

    /// <summary>
    /// Vraagt om opslaan als er in edit wijzigingen zijn. false = annuleren.
    /// </summary>
    public bool CanLeave()
    {
        // Outside edit mode there is nothing to lose.
        if (!Vm.IsEditing)
            return true;
        if (!Vm.IsDirty)
        {
            Vm.CancelEdit();
            return true;
        }

        // AskChoice gives three outcomes: true means save, false means discard, anything else
        // means cancel and stay.
        switch (MessageDialog.AskChoice(Window.GetWindow(this),
                    T.Or("msgSaveChanges", "Wijzigingen opslaan?"), null,
                    T.Or("btnSave", "Opslaan"), T.Or("lblDontSave", "Niet opslaan")))
        {
            case true:
                // Leaving is allowed only if the save succeeds.
                return Vm.SaveEdit();
            case false:
                Vm.CancelEdit();
                return true;
            default:
                return false;
        }
    }

    private void Home_PreviewKeyDown(object sender, KeyEventArgs e)
    {
        // Escape is left alone during a drag so that it cancels the drag rather than the whole
        // edit.
        if (e.Key == Key.Escape && Vm.IsEditing && !Vm.IsDragging)
        {
            Vm.CancelEdit();
            e.Handled = true;
        }
    }

    #endregion

    #region Widget-clicks

    private void Link_Click(object sender, RoutedEventArgs e)
    {
        if (Vm.IsEditing)
            return;
        // The target key is carried in the element's Tag; an empty or missing key raises nothing.
        var lKey = (sender as FrameworkElement)?.Tag as string;
        if (!string.IsNullOrEmpty(lKey))
            LinkRequested?.Invoke(lKey);
    }

    private void Attention_Click(object sender, RoutedEventArgs e)
    {
        if (Vm.IsEditing)
            return;
        if ((sender as FrameworkElement)?.DataContext is not HomeAttentionRow lRow
            || string.IsNullOrEmpty(lRow.LinkKey))
            return;

        // A row without a preset is just a link; a row with a preset is passed as a whole so the
        // host can apply it.
        if (lRow.Preset == AttentionPreset.None)
            LinkRequested?.Invoke(lRow.LinkKey);
        else
            AttentionRequested?.Invoke(lRow);
    }

    private void NewMember_Click(object sender, RoutedEventArgs e) => NewMemberRequested?.Invoke();
    private void CheckIn_Click(object sender, RoutedEventArgs e)   => CheckInRequested?.Invoke();
    private void Bar_Click(object sender, RoutedEventArgs e)       => BarRequested?.Invoke();

    private void Tick_Click(object sender, RoutedEventArgs e)
    {
        if ((sender as FrameworkElement)?.DataContext is not HomeTaskRow lRow)
            return;

        // Finds the tasks widget that owns the clicked row; TaskToggled fires only when Toggle
        // reports a change.
        var lWidget = Vm.Widgets.OfType<TasksWidget>().FirstOrDefault(w => w.Rows.Contains(lRow));
        if (lWidget != null && lWidget.Toggle(lRow))
            TaskToggled?.Invoke();
    }

    private void Registration_Click(object sender, RoutedEventArgs e)
    {
        if (Vm.IsEditing)
            return;
        if ((sender as FrameworkElement)?.DataContext is not RecentRegistrationRow lRow)
            return;

        // A member id takes precedence over an employee id; a row with neither does nothing.
        if (lRow.MemberId is { } lMemberId)
            ShellLinks.OpenMember(lMemberId);
        else if (lRow.EmployeeId is { } lEmployeeId)
            ShellLinks.OpenEmployee(lEmployeeId);
    }

    private void WelcomeOk_Click(object sender, RoutedEventArgs e)     => Vm.DismissWelcome();
    private void WelcomeSearch_Click(object sender, RoutedEventArgs e) => SearchRequested?.Invoke();
    private void PromoClose_Click(object sender, RoutedEventArgs e)    => Vm.HidePromo();

    #endregion

    #region Bewerken — knoppen en catalogus

    /// <summary>
    /// Edit buttons sit inside the widget template, so their DataContext is the widget; any other
    /// context gives null.
    /// </summary>
    private static StartWidget? WidgetOf(object aSender)
        => (aSender as FrameworkElement)?.DataContext as StartWidget;

    /// <summary>Ververs-knop van het widget zelf.</summary>
    private void Reload_Click(object sender, RoutedEventArgs e) => Vm.Reload(WidgetOf(sender));

    private void Customize_Click(object sender, RoutedEventArgs e)
    {
        Vm.BeginEdit();
        // Clearing the text also fires WidgetSearch_TextChanged, so the catalogue opens
        // unfiltered.
        txtWidgetSearch.Text = string.Empty;
        scroller.ScrollToTop();
    }

    private async void SaveEdit_Click(object sender, RoutedEventArgs e)
    {
        // Geen dubbele klik terwijl het opslaan nog loopt.
        btnSaveLayout.IsEnabled = false;
        try
        {
            await Vm.SaveEditAsync();
        }
        finally
        {
            // Re-enabled in finally, so the button comes back even when the save throws.
            btnSaveLayout.IsEnabled = true;
        }
    }
    private void CancelEdit_Click(object sender, RoutedEventArgs e)    => Vm.CancelEdit();
    private void RestoreDefaults_Click(object sender, RoutedEventArgs e) => Vm.RestoreDefaults();
    private void RemoveWidget_Click(object sender, RoutedEventArgs e)    => Vm.Remove(WidgetOf(sender));

    private void Size_Click(object sender, RoutedEventArgs e)
    {
        // CommandParameter holds a WidgetSize name, as in the XAML ("S", "M", "L");
        // other text is ignored.
        if (sender is Button lButton && lButton.CommandParameter is string lName
            && Enum.TryParse(lName, out WidgetSize lSize))
            Vm.SetSize(WidgetOf(sender), lSize);
    }

    private void AddWidget_Click(object sender, RoutedEventArgs e)
    {
        if ((sender as FrameworkElement)?.DataContext is StartCatalogItem lItem)
            Vm.Add(lItem.Def);
    }

    private void WidgetSearch_TextChanged(object sender, System.Windows.Controls.TextChangedEventArgs e)
        => Vm.FilterCatalog(txtWidgetSearch.Text);

    #endregion

    #region Slepen

    private Point _dragStart;
    private StartWidget? _dragCandidate;

    /// <summary>Vensterkopie die met de muis mee-zweeft tijdens het slepen.</summary>
    private DragGhost? _ghost;

    private void Grip_MouseDown(object sender, MouseButtonEventArgs e)
    {
        // Only marks a possible drag; the drag itself starts in Grip_MouseMove.
        _dragStart = e.GetPosition(this);
        _dragCandidate = WidgetOf(sender);
    }

    private void Grip_MouseMove(object sender, MouseEventArgs e)
    {
        if (e.LeftButton != MouseButtonState.Pressed || _dragCandidate == null || !Vm.IsEditing)
            return;

        var lPos = e.GetPosition(this);
        // The drag starts only once the pointer has moved at least the system drag distance along
        // one axis; smaller moves count as a click.
        if (Math.Abs(lPos.X - _dragStart.X) < SystemParameters.MinimumHorizontalDragDistance
            && Math.Abs(lPos.Y - _dragStart.Y) < SystemParameters.MinimumVerticalDragDistance)
            return;

        var lWidget = _dragCandidate;
        // Cleared so one press starts at most one drag.
        _dragCandidate = null;

        // Vergelijkingsmaatstaf: volgorde + afbrekingen.
        var lBefore = Vm.Widgets.ToList();
        // NewRow flags are saved next to the order because dragging changes both.
        var lNewRowBefore = lBefore.Select(w => w.NewRow).ToList();

        // The ghost is built from the enclosing widget block; if none is found the drag runs
        // without a ghost.
        _ghost = ChromeOf(sender as DependencyObject) is { } lChrome
            ? DragGhost.Show(this, lChrome, lPos, 0.75)
            : null;

        _lastSwap = null;
        lWidget.IsDragged = true;
        Vm.IsDragging = true;
        var lEffect = DragDropEffects.None;
        try
        {
            // DoDragDrop blocks until the drop or the cancel, and all reordering happens in the
            // DragOver handlers meanwhile.
            lEffect = DragDrop.DoDragDrop(sender as DependencyObject ?? this,
                new DataObject(DragFormat, lWidget), DragDropEffects.Move);
        }
        finally
        {
            _ghost?.Remove();
            _ghost = null;
            lWidget.IsDragged = false;
            Vm.IsDragging = false;
            // None means the drag was cancelled or dropped outside the grid (Home_Drop refuses
            // there), so the live reordering is undone.
            if (lEffect == DragDropEffects.None)
                Vm.RestoreOrder(lBefore, lNewRowBefore);
        }
    }

    /// <summary>Het widget-blok rond een element.</summary>
    private static FrameworkElement? ChromeOf(DependencyObject? aFrom)
    {
        // Walks up the visual tree to the first element whose Tag is a StartWidget, the same Tag
        // that Widget_DragOver reads as its target.
        for (var lCurrent = aFrom; lCurrent != null;
             lCurrent = VisualTreeHelper.GetParent(lCurrent))
        {
            if (lCurrent is FrameworkElement lElement && lElement.Tag is StartWidget)
                return lElement;
        }
        return null;
    }

    private StartWidget? _lastSwap;
    private const string DragFormat = "TorveNo.StartWidget";

    private static StartWidget? Dragged(DragEventArgs e)
        => e.Data.GetDataPresent(DragFormat) ? e.Data.GetData(DragFormat) as StartWidget : null;

    private void Home_DragOver(object sender, DragEventArgs e)
    {
        // Moving is only offered while the pointer is inside the widget list's bounds.
        e.Effects = Dragged(e) != null && InGrid(e) ? DragDropEffects.Move : DragDropEffects.None;
        e.Handled = true;
    }

    private void Home_Drop(object sender, DragEventArgs e)
    {
        e.Effects = Dragged(e) != null && InGrid(e) ? DragDropEffects.Move : DragDropEffects.None;
        e.Handled = true;
    }

    /// <summary>
    /// Boven het veld zelf — de vensterkopie beweegt mee zodra je boven het
    /// veld komt, niet pas over een widget.
    /// </summary>
    private void Home_PreviewDragOver(object sender, DragEventArgs e)
        => _ghost?.MoveTo(e.GetPosition(this));

    private bool InGrid(DragEventArgs e)
    {
        var lPos = e.GetPosition(widgetList);
        // Bounds are inclusive on all four edges, measured in widgetList's own coordinates.
        return lPos.X >= 0 && lPos.Y >= 0
            && lPos.X <= widgetList.ActualWidth && lPos.Y <= widgetList.ActualHeight;
    }

    private void Widget_DragOver(object sender, DragEventArgs e)
    {
        var lDragged = Dragged(e);
        e.Effects = lDragged != null ? DragDropEffects.Move : DragDropEffects.None;
        e.Handled = true;
        if (lDragged is not { } lSource
            || (sender as FrameworkElement)?.Tag is not StartWidget lTarget)
            return;

        // Hovering back over the dragged widget clears the guard, so the previous target can be
        // swapped again.
        if (lTarget == lSource)
        {
            _lastSwap = null;
            return;
        }

        // Eén wissel per aanraking.
        if (lTarget == _lastSwap)
            return;

        // Keeps row breaks in place: if the source began a row, the widget after it takes over the
        // break, unless that widget is the target. Example: order A, B(NewRow), C, D, with B
        // dragged onto D. C gets NewRow, B takes D's false, D is set false, and B moves to index
        // 3.
        var lSourceIndex = Vm.Widgets.IndexOf(lSource);
        if (lSource.NewRow && lSourceIndex >= 0
            && lSourceIndex + 1 < Vm.Widgets.Count && Vm.Widgets[lSourceIndex + 1] != lTarget)
            Vm.Widgets[lSourceIndex + 1].NewRow = true;

        lSource.NewRow = lTarget.NewRow;
        lTarget.NewRow = false;
        Vm.Move(lSource, Vm.Widgets.IndexOf(lTarget));
        // Recorded so further DragOver events over the same target don't swap back and forth while
        // the pointer stays on it.
        _lastSwap = lTarget;
    }

    private void Widget_Drop(object sender, DragEventArgs e)
    {
        var lDragged = Dragged(e);
        e.Effects = lDragged != null ? DragDropEffects.Move : DragDropEffects.None;
        e.Handled = true;
    }

    /// <summary>Pijlknop: één plek eerder of later.</summary>
    private void MoveEarlier_Click(object sender, RoutedEventArgs e) => Vm.MoveBy(WidgetOf(sender), -1);
    private void MoveLater_Click(object sender, RoutedEventArgs e)   => Vm.MoveBy(WidgetOf(sender), 1);

    private void DropEnd_DragOver(object sender, DragEventArgs e)
    {
        var lDragged = Dragged(e);
        e.Effects = lDragged != null ? DragDropEffects.Move : DragDropEffects.None;
        e.Handled = true;
        if (lDragged == null)
            return;

        // Al achteraan en al op een eigen regel: niets veranderen.
        if (Vm.Widgets.LastOrDefault() == lDragged && lDragged.NewRow)
            return;

        var lSourceIndex = Vm.Widgets.IndexOf(lDragged);
        // As in Widget_DragOver, the next widget inherits the source's row break before the source
        // is moved.
        if (lDragged.NewRow && lSourceIndex >= 0 && lSourceIndex + 1 < Vm.Widgets.Count)
            Vm.Widgets[lSourceIndex + 1].NewRow = true;
        lDragged.NewRow = true;
        Vm.Move(lDragged, -1);
        _lastSwap = null;
    }

    private void DropEnd_Drop(object sender, DragEventArgs e)
    {
        if (Dragged(e) is { } lDragged)
            Vm.Move(lDragged, -1);
        e.Handled = true;
    }

    #endregion
}

/// <summary>
/// Converters voor de start-DataTemplates. Naast de bestaande
/// <see cref="SidebarConverters"/>.
/// </summary>
public static class HomeConverters
{
    /// <summary>
    /// 3 waarden → zichtbaar als de eerste twee true zijn en de derde false.
    /// </summary>
    public static readonly System.Windows.Data.IMultiValueConverter LinkVisible =
        new Multi(v => v.Length == 3 && v[0] is bool h && h && v[1] is bool c && c && v[2] is bool e && !e);

    /// <summary>
    /// Turns a predicate over the bound values into Visible or Collapsed.
    /// </summary>
    private sealed class Multi : System.Windows.Data.IMultiValueConverter
    {
        private readonly System.Func<object[], bool> _f;
        public Multi(System.Func<object[], bool> f) => _f = f;

        public object Convert(object[] values, Type targetType, object? parameter, System.Globalization.CultureInfo culture)
            => _f(values) ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed;

        public object[] ConvertBack(object value, Type[] targetTypes, object? parameter, System.Globalization.CultureInfo culture)
            => throw new NotSupportedException();
    }

    /// <summary>Alle waarden bool true → zichtbaar.</summary>
    public static readonly System.Windows.Data.IMultiValueConverter AllTrue =
        new Multi(v => v.All(x => x is bool b && b));

    /// <summary>Complement van een bool.</summary>
    public static readonly System.Windows.Data.IValueConverter Not = new NotConverter();

    private sealed class NotConverter : System.Windows.Data.IValueConverter
    {
        /// <summary>
        /// Anything that isn't bool true, null included, converts to true.
        /// </summary>
        public object Convert(object value, Type targetType, object? parameter, System.Globalization.CultureInfo culture)
            => !(value is bool b && b);

        /// <summary>
        /// Negates in the same way, so two-way bindings also write back the complement.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object? parameter, System.Globalization.CultureInfo culture)
            => !(value is bool b && b);
    }
}
