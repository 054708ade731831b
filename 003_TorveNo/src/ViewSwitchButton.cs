/*
 * Shows the selected view's icon beside a drop-down arrow. Each click builds a fresh context menu
 * below the button from Views, falling back to the three default views when Views is null. The
 * menu marks the current view as checked and bold. Choosing a different item sets Selected, which
 * swaps the button icon, and then raises ViewChosen; choosing the current one does nothing.
 * Setting Selected directly only changes the icon and never raises ViewChosen.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Automation;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Effects;
using System.Windows.Shapes;

namespace TorveNo;

/// <summary>
/// One button that shows the icon of the current view and, clicked, opens a
/// menu of the available views; choosing another one raises
/// <see cref="ViewChosen"/>.
/// </summary>
public sealed class ViewSwitchButton : Button
{
    private readonly Image _icon = new Image { Width = 20, Height = 20 };
    public IList<ViewSwitchKind> Views { get; set; } = DefaultViews;
    public ViewSwitchButton()
    {
        RenderOptions.SetBitmapScalingMode(_icon, BitmapScalingMode.HighQuality);
        Path arrow = new Path
        {
            Data = Geometry.Parse("M0,0 L4,4 L8,0"),
            Stroke = new SolidColorBrush(Color.FromRgb(107, 114, 128)), StrokeThickness = 1.5,
            Margin = new Thickness(8, 0, 0, 0), VerticalAlignment = VerticalAlignment.Center
        };
        StackPanel content = new StackPanel { Orientation = Orientation.Horizontal };
        content.Children.Add(_icon);
        content.Children.Add(arrow);
        Content = content;
        Width = 60;
        Padding = new Thickness(0);
        SetResourceReference(StyleProperty, "ExeFlatButton");
        string tip = T.Or("lblView", "Weergave");
        ToolTip = tip;
        AutomationProperties.SetName(this, tip);
        // Starts on Day so the button has an icon before any view is chosen; this does not raise
        // ViewChosen.
        Selected = ViewSwitchKind.Day;
    }
    private ViewSwitchKind? _selected;
    public ViewSwitchKind? Selected
    {
        get { return _selected; }
        set
        {
            _selected = value;
            // A null value keeps the previous icon, but _selected still becomes null, so no menu
            // item is then marked as current.
            if (value.HasValue) { _icon.Source = IconOf(value.Value); }
        }
    }
    public event Action<ViewSwitchKind> ViewChosen;
    protected override void OnClick()
    {
        base.OnClick();
        // The menu is rebuilt on every click, so any change to Views or Selected since the last
        // click shows up.
        ContextMenu menu = new ContextMenu { PlacementTarget = this, Placement = System.Windows.Controls.Primitives.PlacementMode.Bottom };
        foreach (ViewSwitchKind view in Views ?? DefaultViews) { menu.Items.Add(Item(view)); }
        menu.IsOpen = true;
    }
    private MenuItem Item(ViewSwitchKind aView)
    {
        bool current = _selected == aView;
        MenuItem item = new MenuItem { Header = TextOf(aView) };
        item.Icon = new Image { Source = IconOf(aView), Width = 16, Height = 16 };
        item.IsChecked = current;
        item.FontWeight = current ? FontWeights.Bold : FontWeights.Normal;
        item.Click += (s, e) =>
        {
            // Checked again at click time, because Selected may have changed after the menu was
            // built.
            if (_selected == aView) { return; }
            Selected = aView;
            ViewChosen?.Invoke(aView);
        };
        return item;
    }
    /// <summary>
    /// Any value other than Week, Month or Planner, Day included, gets the day-view text; IconOf
    /// picks its icons the same way.
    /// </summary>
    private static string TextOf(ViewSwitchKind aView)
    {
        switch (aView)
        {
            case ViewSwitchKind.Week: return T.Or("lblWeekView", "Weekoverzicht");
            case ViewSwitchKind.Month: return T.Or("lblMonthView", "Maandoverzicht");
            case ViewSwitchKind.Planner: return T.Or("lblPlanner", "Planner");
            default: return T.Or("lblDayView", "Dagoverzicht");
        }
    }
    public static ImageSource IconOf(ViewSwitchKind aView)
    {
        switch (aView)
        {
            case ViewSwitchKind.Week: return AppIcons.Source("Planner/calendar_selection_week.png", null);
            case ViewSwitchKind.Month: return AppIcons.Source("Planner/calendar_selection_month.png", null);
            case ViewSwitchKind.Planner: return AppIcons.Source("Planner/calendar_resource_view.png", null);
            default: return AppIcons.Source("Planner/calendar_selection_day.png", null);
        }
    }
    /// <summary>
    /// Planner is not among the defaults; it appears in the menu only when Views lists it.
    /// </summary>
    private static readonly ViewSwitchKind[] DefaultViews =
    {
        ViewSwitchKind.Day, ViewSwitchKind.Week, ViewSwitchKind.Month
    };
}
