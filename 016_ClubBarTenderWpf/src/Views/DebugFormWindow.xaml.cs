using Drabezo.TorveNo.Logon;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using SysDraw = System.Drawing;
using SysMedia = System.Windows.Media;

namespace Club_BarTender_Wpf.Views
{
    public partial class DebugFormWindow : Window
    {
        /// <summary>
        /// Gets or sets a value indicating whether this instance is top.
        /// </summary>
        bool IsTop = false;

        /// <summary>
        /// Initializes a new instance of the <see cref="DebugFormWindow"/> class.
        /// </summary>
        public DebugFormWindow()
        {
            //initializing
            InitializeComponent();

            // Subscribe to the Deactivated event
            Deactivated += (s, e) =>
            {
                //****************************************
                //let us activate the main window
                //so that it can maintain their zindex 
                //above from other windows
                //****************************************
                if (((App)Application.Current).CurrentMainWindow != null)
                    ((App)Application.Current).CurrentMainWindow.Activate();
            };
        }

        public void AddLog(string aText, string moduleName = "")
        {
            // Gray is the default colour when no colour is given.
            AddLog(aText, SysDraw.Color.Gray, moduleName);
        }

        public void AddLog(string aText, SysDraw.Color aColor, string moduleName = "")
        {
            string timestamp = String.Empty;
            try
            {
                // Example timestamp: 05-03-2024 14:07:09:123, with milliseconds after a colon.
                timestamp = DateTime.Now.ToString("dd-MM-yyyy HH:mm:ss:fff");

                // thread safe
                txtLogging.Dispatcher.Invoke(() =>
                {
                    // Create a new paragraph
                    var paragraph = new Paragraph
                    {
                        LineHeight = 16,
                        FontSize = 16,
                        Margin = new Thickness(0)  // Remove unwanted line breaks
                    };

                    // Add static written color text
                    var writtenInformation = new Run($"[{timestamp}] ") { Foreground = Brushes.White };
                    paragraph.Inlines.Add(writtenInformation);

                    // The module tag is left out when the module name is null or empty, and it
                    // takes the same colour as the message.
                    if (!string.IsNullOrEmpty(moduleName))
                    {
                        var moduleInformation = new Run($"[{moduleName}] ") { Foreground = ConvertColor(aColor) };
                        paragraph.Inlines.Add(moduleInformation);
                    }

                    // aText is trimmed before display, so a null aText throws here; the empty
                    // catch below then swallows it and the line is dropped.
                    var addedInformation = new Run($"[{aText.Trim()}] ") { Foreground = ConvertColor(aColor) };
                    paragraph.Inlines.Add(addedInformation);

                    // Add the paragraph to the document
                    txtLogging.Document.Blocks.Add(paragraph);

                    // Auto-scroll to the end
                    txtLogging.ScrollToEnd();
                });
            }
            catch { }
        }

        /// <summary>
        /// Converts the color.
        /// </summary>
        /// <param name="color">The color.</param>
        /// <returns></returns>
        public static SolidColorBrush ConvertColor(SysDraw.Color color)
        {
            // Copies alpha and all three channels, so a transparent System.Drawing colour produces
            // invisible text.
            return new System.Windows.Media.SolidColorBrush(System.Windows.Media.Color.FromArgb(color.A, color.R, color.G, color.B));
        }

        private void btnClear_Click(object sender, RoutedEventArgs e)
        {
            txtLogging.Document.Blocks.Clear();
        }

        private void btnOnTop_Click(object sender, RoutedEventArgs e)
        {
            //toggle
            IsTop = !IsTop;
            this.Topmost = IsTop;
            // Highlighted while pinned on top; the foreground is white in both states.
            if (IsTop)
            {
                btnOnTop.Background = new SolidColorBrush((SysMedia.Color)ColorConverter.ConvertFromString("#006CBE"));
                btnOnTop.Foreground = Brushes.White;
            }
            else
            {
                btnOnTop.Background = Brushes.Transparent;
                btnOnTop.Foreground = Brushes.White;
            }
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            ((App)Application.Current).ClubLogon.ClientSettings.DebugMode = DebugModeType.Off;
            Close();
        }
    }
}
