namespace TorveNo
{
    /// <summary>A shortcut on the start screen: its caption and the key of the screen it opens.</summary>
    public class HomeLinkRow
    {
        public string Caption { get; set; }
        public string LinkKey { get; set; }
    }
}
