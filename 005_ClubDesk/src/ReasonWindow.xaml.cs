/*
 * Dialog that collects a reason, either by clicking one of the supplied fixed reasons or by typing
 * free text. Each path stores the text in Reason and closes with DialogResult true. An empty typed
 * reason is rejected and the dialog stays open.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Club_Desk
{
    // Reden-popup: vaste redenen of vrij typen.
    public partial class ReasonWindow : Window
    {
        public string Reason { get; private set; } = string.Empty;

        public ReasonWindow()
        {
            InitializeComponent();
            // Focus is moved to the text box once the window has loaded, so the user can start
            // typing immediately.
            Loaded += (s, e) => txtReason.Focus();
        }

        public ReasonWindow(string aTitle, string aSubtitle, string[] aReasons) : this()
        {
            if (!string.IsNullOrEmpty(aTitle)) lblTitle.Text = aTitle;
            if (!string.IsNullOrEmpty(aSubtitle)) lblSub.Text = aSubtitle;
            // With no reasons given, the buttons already in pnlReasons are kept as they are.
            if (aReasons == null || aReasons.Length == 0) return;
            pnlReasons.Children.Clear();
            foreach (var reden in aReasons)
            {
                var tb = new TextBlock { Text = reden, FontWeight = FontWeights.SemiBold, FontSize = 13.5 };
                tb.SetResourceReference(TextBlock.ForegroundProperty, "Text");
                // The reason text is stored in Tag so that Fixed_Click can read it back without
                // unpacking the styled TextBlock.
                var btn = new Button { Tag = reden, Content = tb, Style = (Style)FindResource("ReasonBtn") };
                btn.Click += Fixed_Click;
                pnlReasons.Children.Add(btn);
            }
        }

        private void Fixed_Click(object sender, RoutedEventArgs e)
        {
            // A sender without a string Tag yields an empty reason, but the dialog still closes as
            // accepted.
            Reason = (sender as FrameworkElement)?.Tag as string ?? string.Empty;
            DialogResult = true;
        }

        private void Other_Click(object sender, RoutedEventArgs e)
        {
            // Whitespace-only input trims to "", so "   " is rejected: the box is tinted, regains
            // focus and the dialog stays open.
            var txt = (txtReason.Text ?? string.Empty).Trim();
            if (txt.Length == 0)
            {
                txtReason.Background = new System.Windows.Media.SolidColorBrush(
                    System.Windows.Media.Color.FromArgb(64, 248, 113, 113));
                txtReason.Focus();
                return;
            }
            Reason = txt;
            DialogResult = true;
        }

        private void Reason_KeyDown(object sender, KeyEventArgs e)
        {
            // Enter in the text box behaves exactly like the Other button.
            if (e.Key == Key.Return) Other_Click(sender, e);
        }
    }
}
