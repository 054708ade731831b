using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Club_Desk
{
    /// <summary>
    /// Touch keyboard (azerty) that types into the attached text box that last had focus, or else
    /// into the focused text box. The keys take no focus, so the caret stays where it was.
    /// </summary>
    public partial class OnScreenKeyboard : UserControl
    {
        private const string Backspace = "⌫";
        private const string ToSymbols = "?123*";
        private const string ToLetters = "ABC";

        private static readonly string[][] Letters =
        {
            new[] { "1", "2", "3", "4", "5", "6", "7", "8", "9", "0" },
            new[] { "A", "Z", "E", "R", "T", "Y", "U", "I", "O", "P" },
            new[] { "Q", "S", "D", "F", "G", "H", "J", "K", "L", "M" },
            new[] { ToSymbols, "W", "X", "C", "V", "B", "N", Backspace }
        };

        private static readonly string[][] Symbols =
        {
            new[] { "1", "2", "3", "4", "5", "6", "7", "8", "9", "0" },
            new[] { "@", ".", "-", "_", "/", "+", "(", ")", "&", "%" },
            new[] { "*", "'", "\"", ":", ";", "!", "?", "#", "=", "€" },
            new[] { ToLetters, ",", "<", ">", "|", "~", "£", Backspace }
        };

        private bool _symbols;
        private TextBox _active;

        /// <summary>The hide key was pressed.</summary>
        public event Action HideRequested;

        public OnScreenKeyboard()
        {
            InitializeComponent();
            BuildRows();
        }

        /// <summary>Types into these text boxes; the first is the target until another one gets focus.</summary>
        public void AttachTo(params TextBox[] boxes)
        {
            if (boxes == null) return;
            foreach (TextBox tb in boxes)
            {
                if (tb == null) continue;
                if (_active == null) _active = tb;
                tb.GotKeyboardFocus += (s, e) => _active = (TextBox)s;
            }
        }

        private void BuildRows()
        {
            rows.Children.Clear();
            foreach (string[] row in _symbols ? Symbols : Letters)
            {
                var grid = new Grid();
                for (int i = 0; i < row.Length; i++)
                {
                    bool wide = row[i] == ToSymbols || row[i] == ToLetters || row[i] == Backspace;
                    grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(wide ? 1.5 : 1, GridUnitType.Star) });
                    string key = row[i];
                    var b = new Button { Content = key, MinHeight = 44, Margin = new Thickness(2), Focusable = false };
                    b.Click += (s, e) => Press(key);
                    Grid.SetColumn(b, i);
                    grid.Children.Add(b);
                }
                rows.Children.Add(grid);
            }
        }

        private void Press(string key)
        {
            if (key == ToSymbols || key == ToLetters) { _symbols = !_symbols; BuildRows(); return; }
            if (key == Backspace) { DoBackspace(); return; }
            Type(key.ToLowerInvariant() == key ? key : (Keyboard.IsKeyToggled(Key.CapsLock) ? key : key.ToLowerInvariant()));
        }

        private TextBox Target()
        {
            return Keyboard.FocusedElement as TextBox ?? _active;
        }

        private void Type(string s)
        {
            TextBox tb = Target();
            if (tb == null || tb.IsReadOnly || !tb.IsEnabled) return;
            int pos = tb.SelectionStart;
            string text = (tb.Text ?? string.Empty).Remove(pos, tb.SelectionLength);
            if (tb.MaxLength > 0 && text.Length + s.Length > tb.MaxLength) return;
            tb.Text = text.Insert(pos, s);
            tb.CaretIndex = pos + s.Length;
        }

        private void DoBackspace()
        {
            TextBox tb = Target();
            if (tb == null || tb.IsReadOnly || !tb.IsEnabled) return;
            int pos = tb.SelectionStart;
            string text = tb.Text ?? string.Empty;
            if (tb.SelectionLength > 0)
            {
                tb.Text = text.Remove(pos, tb.SelectionLength);
                tb.CaretIndex = pos;
            }
            else if (pos > 0)
            {
                tb.Text = text.Remove(pos - 1, 1);
                tb.CaretIndex = pos - 1;
            }
        }

        private void Space_Click(object sender, RoutedEventArgs e) => Type(" ");

        private void Hide_Click(object sender, RoutedEventArgs e) => HideRequested?.Invoke();
    }
}
