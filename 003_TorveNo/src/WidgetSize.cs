namespace TorveNo
{
    // The width of a start screen widget: small, medium, large.
    public enum WidgetSize { S, M, L }
}
