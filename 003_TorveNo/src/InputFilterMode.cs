namespace TorveNo
{
    /// <summary>What a text box accepts besides digits: anything, digits only, a time (9:30, 9.30) or an amount.</summary>
    public enum InputFilterMode
    {
        None,
        Digits,
        Time,
        Amount
    }
}
