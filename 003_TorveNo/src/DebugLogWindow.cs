using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace TorveNo
{
    /// <summary>The live debug log: the lines the debug console hands on, newest at the bottom, the last 5000 kept.</summary>
    internal sealed partial class DebugLogWindow
    {
        private const int MaxLines = 5000;
        private readonly ObservableCollection<DebugLogLine> _lines = new ObservableCollection<DebugLogLine>();

        public DebugLogWindow()
        {
            InitializeComponent();
            grid.ItemsSource = _lines;
        }

        public void Append(List<DebugLogLine> aLines)
        {
            if (aLines == null || aLines.Count == 0) return;
            foreach (DebugLogLine lLine in aLines) _lines.Add(lLine);
            while (_lines.Count > MaxLines) _lines.RemoveAt(0);
            grid.ScrollIntoView(_lines[_lines.Count - 1]);
        }
    }
}
