/*
 * A debug log window. AddLog turns each message into a timestamped, coloured paragraph and appends
 * it on the UI thread through the dispatcher, so it can be called from any thread. When this
 * window loses focus, it hands activation back to the app's main window. Its buttons clear the
 * log, toggle always-on-top and close the window.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;

namespace ClubTablet.Views
{
    /// <summary>
    /// Interaction logic for DebugFormWindow.xaml
    /// </summary>
    public partial class DebugFormWindow : Window
    {
        /// <summary>
        /// Mirrors Topmost so the toggle button knows which style to apply.
        /// </summary>
        private bool IsTop = false;
        public DebugFormWindow()
        {
            InitializeComponent();
            // Any time this window is deactivated, the main window is activated again, so focus
            // returns to the app.
            this.Deactivated += (s, e) =>
            {
                if (((App)System.Windows.Application.Current).CurrentMainWindow != null)
                    ((App)System.Windows.Application.Current).CurrentMainWindow.Activate();
            };
        }

        public void AddLog(string aText, string moduleName = "")
        {
            // Messages with no colour given are shown in gray.
            AddLog(aText, System.Drawing.Color.Gray, moduleName);
        }

        public void AddLog(string aText, System.Drawing.Color aColor, string moduleName = "")
        {
            try
            {
                // Day-month-year with milliseconds, e.g. "[05-03-2024 14:07:09:123]".
                string timestamp = DateTime.Now.ToString("dd-MM-yyyy HH:mm:ss:fff");
                string line = $"[{timestamp}] [{moduleName}] {aText.Trim()}";

                // Invoke blocks the caller until the paragraph has been added.
                txtLogging.Dispatcher.Invoke(() =>
                {
                    var paragraph = new Paragraph
                    {
                        LineHeight = 16,
                        FontSize = 16,
                        Margin = new System.Windows.Thickness(0)
                    };

                    // The timestamp is always white, while the module and text use aColor.
                    paragraph.Inlines.Add(new Run($"[{timestamp}] ") { Foreground = System.Windows.Media.Brushes.White });

                    // An empty or null module name leaves out its bracket, e.g. AddLog(" ready ")
                    // gives "[timestamp] [ready] ".
                    if (!string.IsNullOrEmpty(moduleName))
                    {
                        paragraph.Inlines.Add(new Run($"[{moduleName}] ") { Foreground = ConvertColor(aColor) });
                    }

                    paragraph.Inlines.Add(new Run($"[{aText.Trim()}] ") { Foreground = ConvertColor(aColor) });

                    txtLogging.Document.Blocks.Add(paragraph);
                    txtLogging.ScrollToEnd();
                });
            }
            catch
            {
            }
        }

        public static SolidColorBrush ConvertColor(System.Drawing.Color color)
        {
            // Copies the alpha, red, green and blue channels one for one into a WPF colour.
            return new SolidColorBrush(System.Windows.Media.Color.FromArgb(color.A, color.R, color.G, color.B));
        }

        private void btnClear_Click(object sender, RoutedEventArgs e)
        {
            txtLogging.Document.Blocks.Clear();
        }

        private void btnOnTop_Click(object sender, RoutedEventArgs e)
        {
            IsTop = !IsTop;
            this.Topmost = IsTop;
            if (IsTop)
            {
                // A blue background marks the window as pinned on top.
                btnOnTop.Background = new SolidColorBrush((System.Windows.Media.Color)ColorConverter.ConvertFromString("#006CBE"));
                btnOnTop.Foreground = System.Windows.Media.Brushes.White;
            }
            else
            {
                btnOnTop.Background = System.Windows.Media.Brushes.Transparent;
                btnOnTop.Foreground = System.Windows.Media.Brushes.White;
            }
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
    }
}
