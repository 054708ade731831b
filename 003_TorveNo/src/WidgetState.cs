namespace TorveNo
{
    // Where a start screen widget is in loading its data.
    public enum WidgetState { Waiting, NeedsShow, Loading, Loaded, Error }
}
