using System.Collections.Generic;

namespace TorveNo
{
    /// <summary>
    /// One line of the 'needs attention' widget: what, how many, the dot colour key, the screen it opens and the
    /// preset that screen gets (with the pay sequences for the subscriptions preset).
    /// </summary>
    public class HomeAttentionRow
    {
        public string Text { get; set; }
        public int Count { get; set; }
        public string DotKey { get; set; }
        public string LinkKey { get; set; }
        public AttentionPreset Preset { get; set; }
        public List<int> PaySequences { get; set; }
    }
}
