using System;
using System.Windows.Media;

namespace TorveNo
{
    /// <summary>
    /// A record screen (member, lead, invoice, order) that can stand in a record tab: its key, the tab's caption,
    /// dot and initials, a change notice, and whether it may close.
    /// </summary>
    public interface IRecordTab
    {
        object RecordKey { get; }
        string TabCaption { get; }
        Brush TabDot { get; }
        string TabInitials { get; }
        event Action TabChanged;
        bool CanClose();
    }
}
