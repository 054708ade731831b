using System;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Threading;
using MahApps.Metro.IconPacks;

namespace TorveNo;

/// <summary>
/// Spinning refresh icon, attached to any icon element.
///
/// Two modes, one rotation. <b>While</b> keeps it turning for as long as the
/// property is set, e.g. while data is loading. <b>OnClick</b> gives the icon
/// a single turn each time the button carrying it is clicked.
/// </summary>
public static class RefreshSpin
{
    private static readonly Duration Turn = new Duration(TimeSpan.FromMilliseconds(900));
    public static readonly DependencyProperty WhileProperty = DependencyProperty.RegisterAttached(
        "While", typeof(bool), typeof(RefreshSpin),
        new PropertyMetadata(false, OnWhileChanged));
    public static readonly DependencyProperty OnClickProperty = DependencyProperty.RegisterAttached(
        "OnClick", typeof(bool), typeof(RefreshSpin),
        new PropertyMetadata(false, OnOnClickChanged));
    private static readonly DependencyProperty StateProperty = DependencyProperty.RegisterAttached(
        "State", typeof(SpinState), typeof(RefreshSpin));

    public static bool GetWhile(DependencyObject d) { return (bool)d.GetValue(WhileProperty); }
    public static void SetWhile(DependencyObject d, bool value) { d.SetValue(WhileProperty, value); }

    public static bool GetOnClick(DependencyObject d) { return (bool)d.GetValue(OnClickProperty); }
    public static void SetOnClick(DependencyObject d, bool value) { d.SetValue(OnClickProperty, value); }

    /// <summary>The icon a button shows — or null (label-only) — with
    /// the one-shot turn hooked on.</summary>
    public static UIElement OnButton(ButtonBase aButton)
    {
        // A null button or content gives null, and nothing is hooked.
        UIElement icon = IconIn(aButton?.Content);
        if (icon != null) { SetOnClick(icon, true); }
        return icon;
    }

    private static UIElement IconIn(object aContent)
    {
        // Direct icon types are checked first. Panels are then searched depth-first in child
        // order, so the first icon found wins.
        if (aContent is PackIconControlBase pack) { return pack; }
        if (aContent is System.Windows.Controls.Image image) { return image; }
        if (aContent is System.Windows.Shapes.Shape shape) { return shape; }
        if (aContent is Panel panel)
        {
            foreach (object child in panel.Children)
            {
                UIElement icon = IconIn(child);
                if (icon != null) { return icon; }
            }
            return null;
        }
        if (aContent is Decorator decorator) { return IconIn(decorator.Child); }
        if (aContent is ContentControl content) { return IconIn(content.Content); }
        return null;
    }

    /// <summary>
    /// Spins <paramref name="aIcon"/> while <paramref name="aWork"/> runs and
    /// stops it the moment the work is done, also when it fails.
    /// </summary>
    public static async Task Around(UIElement aIcon, Func<Task> aWork)
    {
        if (aIcon != null) { SetWhile(aIcon, true); }
        try { await aWork(); }
        finally { if (aIcon != null) { SetWhile(aIcon, false); } }
    }

    // ---------------------------------------------------------- both modes

    private sealed class SpinState
    {
        public RotateTransform Rotate;
        public bool Running;
        public bool Stopping;
        public bool Hooked;
        public DispatcherTimer ClickTurn;
    }

    private static SpinState StateOf(UIElement e)
    {
        SpinState s = e.GetValue(StateProperty) as SpinState;
        if (s != null) { return s; }
        s = new SpinState();
        s.Rotate = new RotateTransform();
        // The centre origin makes the icon turn around its middle. This replaces any
        // RenderTransform the element already had.
        e.RenderTransformOrigin = new Point(0.5, 0.5);
        e.RenderTransform = s.Rotate;
        e.SetValue(StateProperty, s);
        return s;
    }

    // ----------------------------------------------------- While (reactive)

    private static void OnWhileChanged(DependencyObject aD, DependencyPropertyChangedEventArgs aE)
    {
        if (!(aD is UIElement el)) { return; }
        if ((bool)aE.NewValue) { Start(el); }
        // Off never cuts a running click turn short; that turn stops itself.
        else if (StateOf(el).ClickTurn == null) { Stop(el); }
    }

    // ------------------------------------------------ OnClick (one turn)

    private static void OnOnClickChanged(DependencyObject aD, DependencyPropertyChangedEventArgs aE)
    {
        if (!(aD is FrameworkElement el) || !(bool)aE.NewValue) { return; }
        if (el.IsLoaded) { Hook(el); }
        else { el.Loaded += (_, __) => Hook(el); }
    }

    private static void Hook(FrameworkElement el)
    {
        SpinState s = StateOf(el);
        // Hooked makes sure the Click handler is added only once, even when Loaded fires again or
        // OnClick is set more than once.
        if (s.Hooked) { return; }
        // The button carrying the content — visual or logical tree.
        DependencyObject candidate = el;
        // The parent search uses the visual tree for visuals and the logical tree for other
        // elements, and ends at the first ButtonBase or at the root.
        while (candidate is ButtonBase == false && candidate != null)
        {
            candidate = candidate is Visual || candidate is System.Windows.Media.Media3D.Visual3D
                ? VisualTreeHelper.GetParent(candidate)
                : LogicalTreeHelper.GetParent(candidate);
        }
        // When no button is found, Hooked stays false, so a later Loaded can try again.
        if (!(candidate is ButtonBase button)) { return; }
        s.Hooked = true;
        button.Click += (_, __) => ClickTurn(el);
    }

    /// <summary>
    /// Starts the spin and stops it after one turn, unless <b>While</b> is set
    /// by then; a second click restarts the timer.
    /// </summary>
    private static void ClickTurn(UIElement el)
    {
        SpinState s = StateOf(el);
        // The spin starts right away, before the timer is made, so it needs no timer tick to
        // begin.
        Start(el);                                     // instant — never a frame late
        // The earlier timer is stopped first, so a second click restarts the full turn and an old
        // tick never stops the spin early.
        s.ClickTurn?.Stop();
        s.ClickTurn = new DispatcherTimer(DispatcherPriority.Normal, el.Dispatcher)
        {
            Interval = Turn.TimeSpan
        };
        s.ClickTurn.Tick += (_, __) =>
        {
            s.ClickTurn.Stop();
            s.ClickTurn = null;
            // Still loading: keep spinning until While is cleared.
            if (!GetWhile(el)) { Stop(el); }
        };
        s.ClickTurn.Start();
    }

    private static void Start(UIElement el)
    {
        SpinState s = StateOf(el);
        // A call while already spinning does nothing, but a call during the glide restarts the
        // endless loop from the current angle.
        if (s.Running && !s.Stopping) { return; }
        s.Running = true;
        s.Stopping = false;
        // Restarting from the current angle modulo 360 keeps the icon where it is instead of
        // jumping; with the angle at 450, the new loop runs from 90 to 450.
        double a = s.Rotate.Angle % 360.0;
        s.Rotate.BeginAnimation(RotateTransform.AngleProperty,
            new DoubleAnimation(a, a + 360.0, Turn) { RepeatBehavior = RepeatBehavior.Forever });
    }

    /// <summary>
    /// Glides to a full turn, and lets go only when the glide completes —
    /// detaching first would snap the icon back to zero.
    /// The duration shrinks with the distance left (a full turn takes Turn).
    /// </summary>
    private static void Stop(UIElement el)
    {
        SpinState s = StateOf(el);
        // Calling Stop when the icon is idle or already gliding does nothing, so the glide is
        // never restarted and the timing stays as computed.
        if (!s.Running || s.Stopping) { return; }
        s.Stopping = true;
        // The glide always ends at 360, which shows the same as 0, so setting the angle to 0
        // afterwards causes no visible jump. At 90 degrees the remaining 270 take 900 × 270 / 360
        // = 675 ms.
        double a = s.Rotate.Angle % 360.0;
        DoubleAnimation glide = new DoubleAnimation(
            a, 360.0, new Duration(TimeSpan.FromMilliseconds(
                Turn.TimeSpan.TotalMilliseconds * (360.0 - a) / 360.0)));
        glide.Completed += (_, __) =>
        {
            // Start clears Stopping and replaces the glide, so a completion that arrives after a
            // restart has to leave the new loop running.
            if (!s.Stopping) { return; }               // a start raced the glide
            // The animation is removed before the base value is set, because a held animation
            // value would hide the assignment of 0.
            s.Rotate.BeginAnimation(RotateTransform.AngleProperty, null);
            s.Rotate.Angle = 0;
            s.Running = s.Stopping = false;
        };
        s.Rotate.BeginAnimation(RotateTransform.AngleProperty, glide);
    }
}
