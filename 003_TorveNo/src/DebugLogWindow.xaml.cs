/*
 * Holds one immutable debug log entry for the log window; the constructor turns a null level,
 * module or text into an empty string, so readers never see null.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Drabezo.TorveNo.BusinessLayer;

namespace TorveNo;

internal sealed class DebugLogLine
{
    public DebugLogLine(DateTime aTime, string aLevel, string aModule, string aText)
    {
        Time = aTime;
        Level = aLevel ?? string.Empty;
        Module = aModule ?? string.Empty;
        Text = aText ?? string.Empty;
    }

    public DateTime Time { get; }
    public string Level { get; }
    public string Module { get; }
    public string Text { get; }
}
