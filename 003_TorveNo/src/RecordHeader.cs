/*
 * Builds a WPF header for one record entirely in code: a status pill, a name row with chips, a
 * second line of title and meta text, an optional photo on the left, and an action strip with
 * navigation, quick actions, an unsaved marker, a save button and an actions menu. Every
 * dependency property is registered through Reg, which attaches one shared change callback that
 * calls Refresh. Refresh recomputes all child texts, visibilities and enabled states from the
 * current property values. Inner button clicks are re-raised as bubbling routed events from the
 * header itself. Arrange moves the action strip below the identity block when the width falls
 * under NarrowWidth.
 */
using System;
using System.Windows;
using System.Windows.Automation;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;
using MahApps.Metro.IconPacks;

namespace TorveNo
{
    public class RecordHeader : ContentControl
    {
        /// <summary>
        /// Reference-type properties default to null and value-type ones pass an explicit default.
        /// StatusTextBrush starts as white, MenuIcon as the ellipsis icon, navigation arrows as
        /// enabled, and navigation, save and dirty state as off.
        /// </summary>
        public static readonly DependencyProperty StatusTextProperty = Reg("StatusText", typeof(string));
        public static readonly DependencyProperty StatusBrushProperty = Reg("StatusBrush", typeof(Brush));
        public static readonly DependencyProperty StatusTextBrushProperty = Reg("StatusTextBrush", typeof(Brush), Brushes.White);
        public static readonly DependencyProperty StatusScoreProperty = Reg("StatusScore", typeof(string));
        public static readonly DependencyProperty StatusClickableProperty = Reg("StatusClickable", typeof(bool), false);
        public static readonly DependencyProperty StatusToolTipProperty = Reg("StatusToolTip", typeof(string));
        public static readonly DependencyProperty TitleTextProperty = Reg("TitleText", typeof(string));
        public static readonly DependencyProperty NameTextProperty = Reg("NameText", typeof(string));
        public static readonly DependencyProperty ChipsProperty = Reg("Chips", typeof(object));
        public static readonly DependencyProperty MetaTextProperty = Reg("MetaText", typeof(string));
        public static readonly DependencyProperty MetaContentProperty = Reg("MetaContent", typeof(object));
        public static readonly DependencyProperty PhotoProperty = Reg("Photo", typeof(object));
        public static readonly DependencyProperty MenuIconProperty = Reg("MenuIcon", typeof(PackIconLucideKind), PackIconLucideKind.Ellipsis);
        public static readonly DependencyProperty MenuToolTipProperty = Reg("MenuToolTip", typeof(string));
        public static readonly DependencyProperty QuickActionsProperty = Reg("QuickActions", typeof(object));
        public static readonly DependencyProperty ShowNavigationProperty = Reg("ShowNavigation", typeof(bool), false);
        public static readonly DependencyProperty ShowPositionProperty = Reg("ShowPosition", typeof(bool), true);
        public static readonly DependencyProperty PositionTextProperty = Reg("PositionText", typeof(string));
        public static readonly DependencyProperty CanPreviousProperty = Reg("CanPrevious", typeof(bool), true);
        public static readonly DependencyProperty CanNextProperty = Reg("CanNext", typeof(bool), true);
        public static readonly DependencyProperty ShowSaveProperty = Reg("ShowSave", typeof(bool), false);
        public static readonly DependencyProperty CanSaveProperty = Reg("CanSave", typeof(bool), false);
        public static readonly DependencyProperty IsDirtyProperty = Reg("IsDirty", typeof(bool), false);

        /// <summary>
        /// Each event bubbles and is raised with the header as its source, so a handler on any
        /// ancestor sees the header in e.Source rather than the inner button.
        /// </summary>
        public static readonly RoutedEvent MenuClickEvent = Evt("MenuClick");
        public static readonly RoutedEvent StatusClickEvent = Evt("StatusClick");
        public static readonly RoutedEvent FirstClickEvent = Evt("FirstClick");
        public static readonly RoutedEvent PreviousClickEvent = Evt("PreviousClick");
        public static readonly RoutedEvent NextClickEvent = Evt("NextClick");
        public static readonly RoutedEvent LastClickEvent = Evt("LastClick");
        public static readonly RoutedEvent SaveClickEvent = Evt("SaveClick");

        /// <summary>
        /// These wrappers only forward to GetValue and SetValue. Bindings, styles and XAML set the
        /// values directly and skip them, so reaction logic must live in the Reg callback, never
        /// here.
        /// </summary>
        public string StatusText { get { return (string)this.GetValue(StatusTextProperty); } set { this.SetValue(StatusTextProperty, value); } }
        public Brush StatusBrush { get { return (Brush)this.GetValue(StatusBrushProperty); } set { this.SetValue(StatusBrushProperty, value); } }
        public Brush StatusTextBrush { get { return (Brush)this.GetValue(StatusTextBrushProperty); } set { this.SetValue(StatusTextBrushProperty, value); } }
        public string StatusScore { get { return (string)this.GetValue(StatusScoreProperty); } set { this.SetValue(StatusScoreProperty, value); } }
        public bool StatusClickable { get { return (bool)this.GetValue(StatusClickableProperty); } set { this.SetValue(StatusClickableProperty, value); } }
        public string StatusToolTip { get { return (string)this.GetValue(StatusToolTipProperty); } set { this.SetValue(StatusToolTipProperty, value); } }
        public string TitleText { get { return (string)this.GetValue(TitleTextProperty); } set { this.SetValue(TitleTextProperty, value); } }
        public string NameText { get { return (string)this.GetValue(NameTextProperty); } set { this.SetValue(NameTextProperty, value); } }
        public object Chips { get { return this.GetValue(ChipsProperty); } set { this.SetValue(ChipsProperty, value); } }
        public string MetaText { get { return (string)this.GetValue(MetaTextProperty); } set { this.SetValue(MetaTextProperty, value); } }
        public object MetaContent { get { return this.GetValue(MetaContentProperty); } set { this.SetValue(MetaContentProperty, value); } }
        public object Photo { get { return this.GetValue(PhotoProperty); } set { this.SetValue(PhotoProperty, value); } }
        public PackIconLucideKind MenuIcon { get { return (PackIconLucideKind)this.GetValue(MenuIconProperty); } set { this.SetValue(MenuIconProperty, value); } }
        public string MenuToolTip { get { return (string)this.GetValue(MenuToolTipProperty); } set { this.SetValue(MenuToolTipProperty, value); } }
        public object QuickActions { get { return this.GetValue(QuickActionsProperty); } set { this.SetValue(QuickActionsProperty, value); } }
        public bool ShowNavigation { get { return (bool)this.GetValue(ShowNavigationProperty); } set { this.SetValue(ShowNavigationProperty, value); } }
        public bool ShowPosition { get { return (bool)this.GetValue(ShowPositionProperty); } set { this.SetValue(ShowPositionProperty, value); } }
        public string PositionText { get { return (string)this.GetValue(PositionTextProperty); } set { this.SetValue(PositionTextProperty, value); } }
        public bool CanPrevious { get { return (bool)this.GetValue(CanPreviousProperty); } set { this.SetValue(CanPreviousProperty, value); } }
        public bool CanNext { get { return (bool)this.GetValue(CanNextProperty); } set { this.SetValue(CanNextProperty, value); } }
        public bool ShowSave { get { return (bool)this.GetValue(ShowSaveProperty); } set { this.SetValue(ShowSaveProperty, value); } }
        public bool CanSave { get { return (bool)this.GetValue(CanSaveProperty); } set { this.SetValue(CanSaveProperty, value); } }
        public bool IsDirty { get { return (bool)this.GetValue(IsDirtyProperty); } set { this.SetValue(IsDirtyProperty, value); } }

        /// <summary>
        /// The accessors store handlers on the routed event, so handlers added here and ones
        /// attached in XAML share one mechanism.
        /// </summary>
        public event RoutedEventHandler StatusClick { add { this.AddHandler(StatusClickEvent, value); } remove { this.RemoveHandler(StatusClickEvent, value); } }
        public event RoutedEventHandler MenuClick { add { this.AddHandler(MenuClickEvent, value); } remove { this.RemoveHandler(MenuClickEvent, value); } }
        public event RoutedEventHandler FirstClick { add { this.AddHandler(FirstClickEvent, value); } remove { this.RemoveHandler(FirstClickEvent, value); } }
        public event RoutedEventHandler PreviousClick { add { this.AddHandler(PreviousClickEvent, value); } remove { this.RemoveHandler(PreviousClickEvent, value); } }
        public event RoutedEventHandler NextClick { add { this.AddHandler(NextClickEvent, value); } remove { this.RemoveHandler(NextClickEvent, value); } }
        public event RoutedEventHandler LastClick { add { this.AddHandler(LastClickEvent, value); } remove { this.RemoveHandler(LastClickEvent, value); } }
        public event RoutedEventHandler SaveClick { add { this.AddHandler(SaveClickEvent, value); } remove { this.RemoveHandler(SaveClickEvent, value); } }

        /// <summary>
        /// Returns the inner Actions button instance, which is readonly and stays the same for the
        /// control's lifetime.
        /// </summary>
        public FrameworkElement MenuButton { get { return _menu; } }

        /// <summary>
        /// Width threshold in device-independent pixels: a width of 859 gives the stacked layout,
        /// while 860 and above keep the side-by-side layout.
        /// </summary>
        public const double NarrowWidth = 860;

        /// <summary>
        /// Status pill. A corner radius of 11 on a minimum height of 22 gives fully rounded ends,
        /// and Refresh fills its background from StatusBrush.
        /// </summary>
        private readonly Border _status = new Border
        {
            CornerRadius = new CornerRadius(11),
            MinHeight = 22,
            Padding = new Thickness(8, 0, 8, 0),
            Margin = new Thickness(0, 2, 12, 2),
            VerticalAlignment = VerticalAlignment.Center
        };
        private readonly TextBlock _statusText = new TextBlock
        {
            FontSize = 11,
            FontWeight = FontWeights.SemiBold,
            VerticalAlignment = VerticalAlignment.Center
        };
        private readonly TextBlock _statusScore = new TextBlock
        {
            FontSize = 11,
            FontWeight = FontWeights.SemiBold,
            Opacity = 0.8,
            VerticalAlignment = VerticalAlignment.Center,
            Margin = new Thickness(5, 0, 0, 0)
        };
        /// <summary>
        /// The chevron starts transparent and only its opacity changes on hover. Refresh collapses
        /// it entirely when the status isn't clickable, so it takes no space then.
        /// </summary>
        private readonly PackIconLucide _statusChevron = new PackIconLucide
        {
            Kind = PackIconLucideKind.ChevronRight,
            Width = 11,
            Height = 11,
            VerticalAlignment = VerticalAlignment.Center,
            Margin = new Thickness(4, 0, -2, 0),
            Opacity = 0
        };
        /// <summary>
        /// A long name is cut with an ellipsis instead of widening the row.
        /// </summary>
        private readonly TextBlock _name = new TextBlock
        {
            FontSize = 17,
            FontWeight = FontWeights.SemiBold,
            VerticalAlignment = VerticalAlignment.Center,
            TextTrimming = TextTrimming.CharacterEllipsis,
            Margin = new Thickness(0, 0, 12, 0)
        };
        private readonly ContentControl _chips = new ContentControl
        {
            Focusable = false,
            IsTabStop = false,
            VerticalAlignment = VerticalAlignment.Center
        };
        private readonly TextBlock _title = new TextBlock
        {
            FontSize = 12.5,
            VerticalAlignment = VerticalAlignment.Center
        };
        private readonly TextBlock _meta = new TextBlock
        {
            FontSize = 12.5,
            VerticalAlignment = VerticalAlignment.Center
        };
        /// <summary>
        /// Separator that Refresh shows only when both a title and meta text are visible beside it.
        /// </summary>
        private readonly TextBlock _metaDot = new TextBlock
        {
            FontSize = 12.5,
            Text = " · ",
            VerticalAlignment = VerticalAlignment.Center
        };
        private readonly ContentControl _metaContent = new ContentControl
        {
            Focusable = false,
            IsTabStop = false,
            VerticalAlignment = VerticalAlignment.Center,
            Margin = new Thickness(8, 0, 0, 0)
        };
        /// <summary>
        /// Second line under the name row: title, separator, meta text and extra meta content, in
        /// that order.
        /// </summary>
        private readonly StackPanel _line2 = new StackPanel
        {
            Orientation = Orientation.Horizontal,
            Margin = new Thickness(0, 4, 0, 0)
        };
        private readonly ContentControl _photo = new ContentControl
        {
            Focusable = false,
            IsTabStop = false,
            VerticalAlignment = VerticalAlignment.Top,
            Margin = new Thickness(0, 0, 16, 0)
        };
        private readonly Button _menu = new Button();
        private readonly Button _save = new Button();
        /// <summary>
        /// Unsaved-changes marker, filled in the constructor with a dot and a label.
        /// </summary>
        private readonly StackPanel _dirty = new StackPanel
        {
            Orientation = Orientation.Horizontal,
            VerticalAlignment = VerticalAlignment.Center,
            Margin = new Thickness(0, 0, 10, 0)
        };
        private readonly ContentControl _quick = new ContentControl
        {
            Focusable = false,
            IsTabStop = false,
            VerticalAlignment = VerticalAlignment.Center,
            Margin = new Thickness(0, 0, 8, 0)
        };
        private readonly StackPanel _nav = new StackPanel
        {
            Orientation = Orientation.Horizontal,
            VerticalAlignment = VerticalAlignment.Center,
            Margin = new Thickness(0, 0, 8, 0)
        };
        private readonly TextBlock _position = new TextBlock
        {
            FontSize = 12,
            VerticalAlignment = VerticalAlignment.Center,
            MinWidth = 36,
            TextAlignment = TextAlignment.Center,
            Margin = new Thickness(4, 0, 4, 0)
        };
        private readonly StackPanel _actions = new StackPanel
        {
            Orientation = Orientation.Horizontal,
            VerticalAlignment = VerticalAlignment.Top
        };
        /// <summary>
        /// A two-by-two grid. The identity block always sits at row 0, column 0, and Arrange
        /// decides where the action strip goes.
        /// </summary>
        private readonly Grid _root = new Grid();
        /// <summary>
        /// Assigned only in the constructor through NavButton, and read by Refresh to set their
        /// enabled state.
        /// </summary>
        private readonly Button _first;
        private readonly Button _previous;
        private readonly Button _next;
        private readonly Button _last;
        /// <summary>
        /// Null until the first Arrange call, so that call always applies a layout even though no
        /// earlier mode exists to compare with.
        /// </summary>
        private bool? _narrow;

        public RecordHeader()
        {
            // The header itself takes no keyboard focus, so tabbing goes straight to its inner
            // buttons.
            this.Focusable = false;
            this.IsTabStop = false;

            StackPanel statusInner = new StackPanel { Orientation = Orientation.Horizontal, VerticalAlignment = VerticalAlignment.Center };
            statusInner.Children.Add(_statusText);
            statusInner.Children.Add(_statusScore);
            statusInner.Children.Add(_statusChevron);
            _status.Child = statusInner;
            // Hovering reveals the chevron only for a clickable status. Leaving always hides it,
            // which is harmless when it was never shown.
            _status.MouseEnter += delegate { if (StatusClickable) _statusChevron.Opacity = 1; };
            _status.MouseLeave += delegate { _statusChevron.Opacity = 0; };
            // A left-button release on a clickable pill marks the mouse event handled, so it stops
            // bubbling as a mouse event. The header then raises StatusClick instead. A release on
            // a non-clickable pill passes through untouched.
            _status.MouseLeftButtonUp += delegate(object s, MouseButtonEventArgs e)
            {
                if (StatusClickable)
                {
                    e.Handled = true;
                    this.RaiseEvent(new RoutedEventArgs(StatusClickEvent, this));
                }
            };

            // A resource reference is looked up dynamically, so the colour follows theme resources
            // replaced at runtime.
            _name.SetResourceReference(TextBlock.ForegroundProperty, "Text");
            // A WrapPanel lets the chips drop to a new line when status, name and chips don't fit
            // side by side.
            WrapPanel nameRow = new WrapPanel { Orientation = Orientation.Horizontal, VerticalAlignment = VerticalAlignment.Center };
            nameRow.Children.Add(_status);
            nameRow.Children.Add(_name);
            nameRow.Children.Add(_chips);

            _title.SetResourceReference(TextBlock.ForegroundProperty, "Text3");
            _meta.SetResourceReference(TextBlock.ForegroundProperty, "Text3");
            _metaDot.SetResourceReference(TextBlock.ForegroundProperty, "Text3");
            _line2.Children.Add(_title);
            _line2.Children.Add(_metaDot);
            _line2.Children.Add(_meta);
            _line2.Children.Add(_metaContent);

            StackPanel info = new StackPanel { VerticalAlignment = VerticalAlignment.Center };
            info.Children.Add(nameRow);
            info.Children.Add(_line2);

            DockPanel identity = new DockPanel();
            // The photo docks left and the info stack, added last, fills the remaining width.
            DockPanel.SetDock(_photo, Dock.Left);
            identity.Children.Add(_photo);
            identity.Children.Add(info);

            // Each call passes an icon, a key and fallback string for the tooltip via T.Or, and
            // the routed event that the button's click raises.
            _first = NavButton(PackIconLucideKind.ChevronsLeft, "lblFirst", "Eerste", FirstClickEvent);
            _previous = NavButton(PackIconLucideKind.ChevronLeft, "BtnPrevious", "Vorige", PreviousClickEvent);
            _next = NavButton(PackIconLucideKind.ChevronRight, "BtnNext", "Volgende", NextClickEvent);
            _last = NavButton(PackIconLucideKind.ChevronsRight, "lblLast", "Laatste", LastClickEvent);
            _position.SetResourceReference(TextBlock.ForegroundProperty, "Text3");

            // Left to right: first, previous, position text, next, last.
            StackPanel navInner = new StackPanel { Orientation = Orientation.Horizontal };
            navInner.Children.Add(_first);
            navInner.Children.Add(_previous);
            navInner.Children.Add(_position);
            navInner.Children.Add(_next);
            navInner.Children.Add(_last);
            Border navGroup = new Border { Child = navInner };
            // Padding is set after the style reference because a local value overrides any Padding
            // setter in the ToolGroup style.
            navGroup.SetResourceReference(FrameworkElement.StyleProperty, "ToolGroup");
            navGroup.Padding = new Thickness(0);
            ToolGroupSegments.SetDense(navGroup, true);
            _nav.Children.Add(navGroup);

            Ellipse dirtyDot = new Ellipse
            {
                Width = 8,
                Height = 8,
                Margin = new Thickness(0, 0, 6, 0),
                VerticalAlignment = VerticalAlignment.Center
            };
            dirtyDot.SetResourceReference(Shape.FillProperty, "Warn");
            // The label text is resolved once here, not on each Refresh.
            TextBlock dirtyText = new TextBlock { Text = T.Or("lblnotsaved", "Niet opgeslagen"), FontSize = 12, VerticalAlignment = VerticalAlignment.Center };
            dirtyText.SetResourceReference(TextBlock.ForegroundProperty, "Text2");
            _dirty.Children.Add(dirtyDot);
            _dirty.Children.Add(dirtyText);

            StackPanel saveContent = new StackPanel { Orientation = Orientation.Horizontal };
            saveContent.Children.Add(new PackIconLucide { Kind = PackIconLucideKind.Save });
            saveContent.Children.Add(new TextBlock { Text = T.Or("btnSave", "Opslaan") });
            _save.Content = saveContent;
            _save.SetResourceReference(FrameworkElement.StyleProperty, "CardPrimaryButton");
            _save.Margin = new Thickness(0, 0, 8, 0);
            // WPF suppresses tooltips on disabled elements by default. This lets the "no changes
            // to save" tooltip from Refresh appear while the button is disabled.
            ToolTipService.SetShowOnDisabled(_save, true);
            // The button's content is a panel with an icon, so an explicit automation name gives
            // assistive tools a plain label.
            AutomationProperties.SetName(_save, T.Or("btnSave", "Opslaan"));
            _save.Click += delegate { this.RaiseEvent(new RoutedEventArgs(SaveClickEvent, this)); };

            StackPanel menuContent = new StackPanel { Orientation = Orientation.Horizontal };
            menuContent.Children.Add(new TextBlock { Text = T.Or("lblactions", "Acties") });
            menuContent.Children.Add(new PackIconLucide { Kind = PackIconLucideKind.ChevronDown, Width = 13, Height = 13, Margin = new Thickness(6, 0, 0, 0) });
            _menu.Content = menuContent;
            _menu.SetResourceReference(FrameworkElement.StyleProperty, "CardToolButton");
            // As with the navigation group, the local margin is set after the style so it wins
            // over the style.
            _menu.Margin = new Thickness(0);
            _menu.Click += delegate { this.RaiseEvent(new RoutedEventArgs(MenuClickEvent, this)); };

            // Left to right in the action strip: navigation, quick actions, unsaved marker, save,
            // menu.
            _actions.Children.Add(_nav);
            _actions.Children.Add(_quick);
            _actions.Children.Add(_dirty);
            _actions.Children.Add(_save);
            _actions.Children.Add(_menu);

            // Column 0 takes all spare width and column 1 sizes to the action strip. Row 1 stays
            // empty in the wide layout and holds the actions in the narrow one.
            _root.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
            _root.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            _root.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            _root.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            _root.Children.Add(identity);
            _root.Children.Add(_actions);

            // A one-pixel bottom border separates the header from the content below it.
            Border block = new Border { Child = _root, Padding = new Thickness(16, 16, 16, 16), BorderThickness = new Thickness(0, 0, 0, 1) };
            block.SetResourceReference(Border.BorderBrushProperty, "ExeCardBorder");
            block.SetResourceReference(Border.BackgroundProperty, "RecordHeadBg");
            Content = block;

            // Runs on every size change. Arrange returns early unless the width crosses
            // NarrowWidth.
            SizeChanged += delegate(object s, SizeChangedEventArgs e) { Arrange(e.NewSize.Width); };
            // Infinity is never below the threshold, so the control starts in the wide layout
            // until its first SizeChanged.
            Arrange(double.PositiveInfinity);
            // Change callbacks fire only when a value changes, so defaults are never pushed to the
            // children without this first Refresh. It has to come after the navigation buttons
            // exist, because Refresh reads them.
            Refresh();
        }

        /// <summary>
        /// At a width of 700 the actions move to row 1, column 0, left aligned, with a 12-pixel top
        /// gap. At 1000 they move to row 0, column 1, right aligned, with a 16-pixel left gap.
        /// Repeated calls in the same mode do nothing.
        /// </summary>
        private void Arrange(double aWidth)
        {
            bool narrow = aWidth < NarrowWidth;
            if (_narrow == narrow) return;
            _narrow = narrow;

            Grid.SetRow(_actions, narrow ? 1 : 0);
            Grid.SetColumn(_actions, narrow ? 0 : 1);
            _actions.Margin = narrow ? new Thickness(0, 12, 0, 0) : new Thickness(16, 0, 0, 0);
            _actions.HorizontalAlignment = narrow ? HorizontalAlignment.Left : HorizontalAlignment.Right;
        }

        /// <summary>
        /// The click handler captures aEvent, so each button raises its own routed event from the
        /// header. All four share the RecordNavArrowBtn style.
        /// </summary>
        private Button NavButton(PackIconLucideKind aKind, string aKey, string aFallback, RoutedEvent aEvent)
        {
            Button b = new Button
            {
                Content = new PackIconLucide { Kind = aKind, Width = 17, Height = 17 },
                ToolTip = T.Or(aKey, aFallback)
            };
            b.SetResourceReference(FrameworkElement.StyleProperty, "RecordNavArrowBtn");
            b.Click += delegate { this.RaiseEvent(new RoutedEventArgs(aEvent, this)); };
            return b;
        }

        /// <summary>
        /// Recomputes every child from all properties on each call, whichever property changed.
        /// That makes it safe to call repeatedly, and the result depends only on current values,
        /// not on call order.
        /// </summary>
        private void Refresh()
        {
            // A null status text counts as empty. The pill collapses when StatusText is empty even
            // if StatusScore has a value, since the score lives inside the pill.
            _statusText.Text = StatusText ?? "";
            _statusText.Foreground = StatusTextBrush ?? Brushes.White;
            _status.Background = StatusBrush;
            _status.Visibility = string.IsNullOrEmpty(StatusText) ? Visibility.Collapsed : Visibility.Visible;
            _statusScore.Text = StatusScore ?? "";
            // The score and the chevron copy the text foreground, so all three pill parts use one
            // colour.
            _statusScore.Foreground = _statusText.Foreground;
            _statusScore.Visibility = string.IsNullOrEmpty(StatusScore) ? Visibility.Collapsed : Visibility.Visible;
            _statusChevron.Foreground = _statusText.Foreground;
            _statusChevron.Visibility = StatusClickable ? Visibility.Visible : Visibility.Collapsed;
            _status.Cursor = StatusClickable ? Cursors.Hand : null;
            // The tooltip appears only on a clickable pill with non-empty tooltip text. Otherwise
            // it is cleared.
            _status.ToolTip = StatusClickable && !string.IsNullOrEmpty(StatusToolTip) ? StatusToolTip : null;

            // With NameText empty, a TitleText such as "Order | 1042" splits at index 5 into title
            // "Order" and name "1042". A separator at index 0 is not split because sep must be
            // positive, and a set NameText leaves the title whole.
            string title = TitleText ?? "";
            string name = NameText;
            int sep = title.IndexOf(" | ");
            if (string.IsNullOrEmpty(name) && sep > 0)
            {
                name = title.Substring(sep + 3);
                title = title.Substring(0, sep);
            }
            // Whitespace-only names count as missing. Then the title moves into the large name
            // slot and the second-line title is blanked. For example, TitleText "Order" alone
            // shows as the name, with no title line.
            bool hasName = !string.IsNullOrWhiteSpace(name);
            _name.Text = hasName ? name : title;
            _title.Text = hasName ? title : "";
            bool showTitle = hasName && !string.IsNullOrEmpty(title);
            _title.Visibility = showTitle ? Visibility.Visible : Visibility.Collapsed;
            _chips.Content = Chips;
            _chips.Visibility = Chips == null ? Visibility.Collapsed : Visibility.Visible;
            _meta.Text = MetaText ?? "";
            bool showMeta = !string.IsNullOrEmpty(MetaText);
            _meta.Visibility = showMeta ? Visibility.Visible : Visibility.Collapsed;
            // Shown only when both neighbours are visible, so the line never starts or ends with a
            // separator.
            _metaDot.Visibility = showTitle && showMeta ? Visibility.Visible : Visibility.Collapsed;
            _metaContent.Content = MetaContent;
            _metaContent.Visibility = MetaContent == null ? Visibility.Collapsed : Visibility.Visible;
            // The 8-pixel left gap applies only when a title or meta text precedes the extra
            // content. Alone, it starts flush left.
            _metaContent.Margin = new Thickness(showTitle || showMeta ? 8 : 0, 0, 0, 0);
            // The whole second line collapses when it has nothing to show, which also removes its
            // 4-pixel top margin.
            _line2.Visibility = showTitle || showMeta || MetaContent != null ? Visibility.Visible : Visibility.Collapsed;

            _photo.Content = Photo;
            _photo.Visibility = Photo == null ? Visibility.Collapsed : Visibility.Visible;
            _menu.ToolTip = MenuToolTip;
            AutomationProperties.SetName(_menu, T.Or("lblactions", "Acties"));

            _quick.Content = QuickActions;
            _quick.Visibility = QuickActions == null ? Visibility.Collapsed : Visibility.Visible;

            _nav.Visibility = ShowNavigation ? Visibility.Visible : Visibility.Collapsed;
            _position.Text = PositionText ?? "";
            // The position text needs both ShowPosition and non-empty text. It also sits inside
            // _nav, so ShowNavigation false hides it regardless.
            _position.Visibility = ShowPosition && !string.IsNullOrEmpty(PositionText) ? Visibility.Visible : Visibility.Collapsed;
            // First and previous share CanPrevious, and next and last share CanNext, so each pair
            // is always enabled together.
            _first.IsEnabled = _previous.IsEnabled = CanPrevious;
            _next.IsEnabled = _last.IsEnabled = CanNext;

            _save.Visibility = ShowSave ? Visibility.Visible : Visibility.Collapsed;
            _save.IsEnabled = CanSave;
            // The tooltip is cleared when saving is allowed and explains the disabled state
            // otherwise.
            _save.ToolTip = CanSave ? null : T.Or("lblnochangestosave", "Geen wijzigingen om op te slaan");
            // The unsaved marker needs ShowSave, IsDirty and CanSave all true. Dirty state alone
            // shows nothing while saving is disabled or hidden.
            _dirty.Visibility = ShowSave && IsDirty && CanSave ? Visibility.Visible : Visibility.Collapsed;
        }

        /// <summary>
        /// Every property gets the same callback that casts the owner and calls Refresh. Value-type
        /// properties must pass a default of their own type, because the null default only suits
        /// reference types. Each bool and enum registration above passes one.
        /// </summary>
        private static DependencyProperty Reg(string aName, Type aType, object aDefault = null)
        {
            return DependencyProperty.Register(
                aName,
                aType,
                typeof(RecordHeader),
                new PropertyMetadata(aDefault, (d, e) => ((RecordHeader)d).Refresh()));
        }

        /// <summary>
        /// Registers a bubbling event with the plain RoutedEventHandler signature, owned by the
        /// header type.
        /// </summary>
        private static RoutedEvent Evt(string aName)
        {
            return EventManager.RegisterRoutedEvent(aName, RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(RecordHeader));
        }
    }
}
