using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Data;
using Drabezo.TorveNo.BusinessLayer;

namespace TorveNo
{
    /// <summary>
    /// Alleen-lezen weergave van een websitegesprek.
    /// </summary>
    public partial class ChatViewerWindow : Window
    {
        public ChatViewerWindow(List<LeadBotChatMessage> aMessages)
        {
            InitializeComponent();

            var items = ChatBubble.From(aMessages);
            lstMessages.ItemsSource = items;
            // An empty list shows the empty state over the scroll area instead of a blank window.
            lblEmpty.Visibility = items.Count == 0 ? Visibility.Visible : Visibility.Collapsed;

            // Naar onderaan scrollen, zodat de laatste berichten meteen zichtbaar zijn.
            ContentRendered += (s, e) => scroll.ScrollToEnd();

            // Sluiten met Escape.
            KeyDown += (s, e) => { if (e.Key == System.Windows.Input.Key.Escape) Close(); };
        }

        /// <summary>
        /// Een bel is maximaal 72% van de beschikbare breedte (minstens 140),
        /// zodat beide kanten van het gesprek herkenbaar blijven.
        /// </summary>
        public static readonly IValueConverter BubbleWidth = new BubbleWidthConverter();

        private sealed class BubbleWidthConverter : IValueConverter
        {
            public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
            {
                // A non-double or missing width is treated as 0.
                double viewport = value is double ? (double)value : 0;

                // Zolang de ScrollViewer nog geen breedte heeft, geen beperking.
                return viewport > 0 ? Math.Max(140, viewport * 0.72) : double.PositiveInfinity;
            }

            public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
            {
                // One-way converter; returning DoNothing leaves the source unchanged instead of
                // throwing.
                return Binding.DoNothing;
            }
        }
    }
}
