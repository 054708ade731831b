/*
 * Shows the debug log as a live list, one coloured paragraph per entry. The constructor first
 * replays DebugLog.Snapshot as a backlog. It then subscribes OnEntry to DebugLog.EntryAdded, so
 * later entries are appended as they arrive, and removes that subscription when the window closes.
 * Entries raised off the UI thread are queued onto the dispatcher, and the document keeps at most
 * 4000 paragraphs. Clear empties both the view and the log, while Copy puts the log's own
 * formatted snapshot on the clipboard.
 */
using System;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using Drabezo.TorveNo.Logon;

namespace Club_Desk
{
    /// <summary>
    /// Debugvenster: toont live de regels van DebugLog, voorafgegaan door wat
    /// al gelogd was voordat het venster openging.
    /// </summary>
    public partial class DebugWindow : Window
    {
        /// <summary>
        /// Holds the delegate that was subscribed, so the same instance is the one removed from
        /// EntryAdded on Closed.
        /// </summary>
        readonly Action<DebugEntry> _handler;

        public DebugWindow()
        {
            InitializeComponent();
            // Shows the mode's numeric value followed by its enum name.
            lblMode.Text = "mode " + (int)ModeValue() + " · " + ModeValue();

            // Backlog: alles dat al gelogd is, zodat het venster ook toont wat
            // voordat het openging gebeurde.
            foreach(var e in DebugLog.Snapshot()) Append(e);
            ScrollToEnd();

            _handler = OnEntry;
            DebugLog.EntryAdded += _handler;
            // The event is static, so without this a closed window would stay reachable and keep
            // receiving entries.
            Closed += (s, ev) => DebugLog.EntryAdded -= _handler;
        }

        static DebugModeType ModeValue()
        {
            // Falls back to the enum's default value when the application is not App, when there
            // are no settings, or when reading them throws.
            try { return (Application.Current as App)?.ClientSettings?.ClubDeskDebugMode ?? default(DebugModeType); }
            catch { return default(DebugModeType); }
        }

        void OnEntry(DebugEntry e)
        {
            // EntryAdded may fire on any thread, but paragraphs can only be built on the window's
            // dispatcher thread. Off-thread calls are therefore queued without waiting.
            if(!Dispatcher.CheckAccess())
            {
                Dispatcher.BeginInvoke(new Action(() => { Append(e); ScrollToEnd(); }));
                return;
            }
            Append(e);
            ScrollToEnd();
        }

        void Append(DebugEntry e)
        {
            var line = new Paragraph { Margin = new Thickness(0), LineHeight = 15 };
            line.Inlines.Add(new Run(e.Time.ToString("HH:mm:ss.fff") + "  ") { Foreground = Res("Text3") });
            line.Inlines.Add(new Run("[" + e.Module + "] ") { Foreground = Res("Text3") });
            line.Inlines.Add(new Run(e.Text) { Foreground = LevelBrush(e.Level) });
            doc.Blocks.Add(line);

            // Drops the oldest paragraphs beyond 4000. For example, appending entry 4001 removes
            // the first one, so the view keeps the newest 4000.
            while(doc.Blocks.Count > 4000 && doc.Blocks.FirstBlock != null)
                doc.Blocks.Remove(doc.Blocks.FirstBlock);
        }

        Brush LevelBrush(DebugLevel level)
        {
            switch(level)
            {
                case DebugLevel.Error:  return Res("Bad");
                case DebugLevel.Warn:   return Res("Warn");
                case DebugLevel.Ui:     return Res("Accent");
                case DebugLevel.Method: return Res("Text3");
                default:                return Res("Text2");
            }
        }

        /// <summary>
        /// A missing key, or a resource that is not a Brush, yields gray instead of null.
        /// </summary>
        Brush Res(string key) => TryFindResource(key) as Brush ?? Brushes.Gray;

        void ScrollToEnd()
        {
            // Only scrolls while the auto-scroll box is ticked, so a user reading earlier lines is
            // not pulled away.
            if(chkAutoScroll.IsChecked == true) txtLog.ScrollToEnd();
        }

        void Clear_Click(object sender, RoutedEventArgs e)
        {
            doc.Blocks.Clear();
            // Also empties the log, so a newly opened window's backlog starts empty.
            DebugLog.Clear();
        }

        void Copy_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                var sb = new StringBuilder();
                // Copies from the log's snapshot rather than the displayed paragraphs, with each
                // line formatted by DebugLog.Format.
                foreach(var item in DebugLog.Snapshot()) sb.AppendLine(DebugLog.Format(item));
                Clipboard.SetText(sb.ToString());
            }
            catch { } // klembord kan bezet zijn; dit is alleen debug
        }

        // Vastpinnen via Window.Topmost; het pictogram kleurt mee.
        void Pin_Click(object sender, RoutedEventArgs e)
        {
            Topmost = !Topmost;
            // A resource reference makes the icon follow theme changes. It uses Accent while
            // pinned and Text3 otherwise.
            icoPin.SetResourceReference(TextBlock.ForegroundProperty, Topmost ? "Accent" : "Text3");
        }

        void Close_Click(object sender, RoutedEventArgs e) => DebugLog.TurnOff();
    }
}
