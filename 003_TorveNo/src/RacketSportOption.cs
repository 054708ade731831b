namespace TorveNo;

/// <summary>One entry of the racket panel's sport picker.</summary>
internal sealed class RacketSportOption
{
    public int Id { get; set; }
    public string Text { get; set; } = "";
    /// <summary>
    /// The picker displays ToString, so Text is what the user sees for this Id.
    /// </summary>
    public override string ToString() => Text;
}
