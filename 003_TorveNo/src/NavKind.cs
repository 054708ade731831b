namespace TorveNo
{
    // What a navigation node does when chosen.
    public enum NavKind { Screen, Command, Action, Parent }
}
