namespace TorveNo
{
    /// <summary>How the screen behind an attention row opens: plainly, on the failed/expiring pay sequences, or on open balances.</summary>
    public enum AttentionPreset
    {
        None,
        PaySequences,
        OpenBalances
    }
}
