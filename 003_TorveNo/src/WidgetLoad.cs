namespace TorveNo
{
    // How heavy a start screen widget's query is.
    public enum WidgetLoad { Light, Summary, Heavy }
}
