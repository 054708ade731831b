/*
 * Wraps an inner element as a control with Glyph, Caption and Compact dependency properties and
 * its own bubbling Click routed event. Inner_Click turns a click the control handles into that
 * Click, raised with this control as its source.
 */
using System.Windows;
using System.Windows.Controls;

namespace Club_Desk
{
    public partial class SellSecondaryButton : UserControl
    {
        /// <summary>
        /// The defaults of "" and false mean an unset Glyph or Caption reads as an empty string
        /// rather than null.
        /// </summary>
        public static readonly DependencyProperty GlyphProperty  = DependencyProperty.Register(nameof(Glyph),  typeof(string), typeof(SellSecondaryButton), new PropertyMetadata(""));
        public static readonly DependencyProperty CaptionProperty = DependencyProperty.Register(nameof(Caption), typeof(string), typeof(SellSecondaryButton), new PropertyMetadata(""));
        public static readonly DependencyProperty CompactProperty = DependencyProperty.Register(nameof(Compact), typeof(bool), typeof(SellSecondaryButton), new PropertyMetadata(false));

        /// <summary>
        /// Bindings and styles set these values through SetValue directly, so logic added to these
        /// setters would not run for them.
        /// </summary>
        public string Glyph   { get => (string)GetValue(GlyphProperty);   set => SetValue(GlyphProperty, value); }
        public string Caption { get => (string)GetValue(CaptionProperty); set => SetValue(CaptionProperty, value); }
        public bool Compact   { get => (bool)GetValue(CompactProperty);   set => SetValue(CompactProperty, value); }

        public static readonly RoutedEvent ClickEvent =
            EventManager.RegisterRoutedEvent(nameof(Click), RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(SellSecondaryButton));
        public event RoutedEventHandler Click { add => AddHandler(ClickEvent, value); remove => RemoveHandler(ClickEvent, value); }

        public SellSecondaryButton() { InitializeComponent(); }
        /// <summary>
        /// A new event is raised and e is left unhandled, so the inner element's own click event
        /// keeps bubbling as well.
        /// </summary>
        private void Inner_Click(object sender, RoutedEventArgs e) => RaiseEvent(new RoutedEventArgs(ClickEvent, this));
    }
}
