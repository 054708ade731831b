namespace TorveNo
{
    // The kinds of roster entries.
    public enum RosterKind { Shift, Memo, Leave, Sick, OrphanBreak }
}
