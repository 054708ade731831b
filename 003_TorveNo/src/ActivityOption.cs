/*
 * Holds an id with its text; ToString returns the text for display.
 */
namespace TorveNo
{
    internal sealed class ActivityOption
    {
        public int Id { get; set; }
        public string Text { get; set; } = string.Empty;
        public override string ToString() => Text;
    }
}
