using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace TorveNo {
    /// <summary>
    /// Hinttekst in een leeg invoerveld zonder de tekst van het veld te wijzigen:
    /// als er niets in staat toont een VisualBrush als achtergrond de hint, en die
    /// verdwijnt zodra het veld de focus krijgt.
    /// </summary>
    internal static class Placeholder {
        /// <summary>
        /// The hint is painted as the box's background brush, so the text itself stays empty and
        /// reading Text never returns the hint.
        /// </summary>
        public static void Set(TextBox aBox, string aText) {
            Brush lNormal = null;
            Brush lHint = new VisualBrush {
                Stretch = Stretch.None, AlignmentX = AlignmentX.Left, AlignmentY = AlignmentY.Center,
                Visual = new TextBlock {
                    Text = aText, FontSize = 12.5,
                    Foreground = new SolidColorBrush(Color.FromRgb(0x9A, 0xA5, 0xB1)),
                    Margin = new Thickness(6, 0, 0, 0),
                },
            };
            void Update() {
                // The box's own background is captured once, on the first update, so later swaps
                // never mistake the hint brush for the normal one.
                if (lNormal == null) {
                    lNormal = aBox.Background;
                }
                // The hint shows only while the text is empty and the box lacks keyboard focus;
                // typing or focusing restores the normal background.
                aBox.Background = string.IsNullOrEmpty(aBox.Text) && !aBox.IsKeyboardFocused
                    ? lHint : lNormal;
            }
            // Loaded runs the first update, so an empty box shows its hint before any edit or
            // focus change.
            aBox.Loaded += (s, e) => Update();
            aBox.TextChanged += (s, e) => Update();
            aBox.GotKeyboardFocus += (s, e) => Update();
            aBox.LostKeyboardFocus += (s, e) => Update();
        }
    }
}
