namespace TorveNo
{
    /// <summary>The colour state of a check-in result on screen.</summary>
    public enum CheckInVisualState
    {
        Ready,
        Ok,
        Warning,
        Refused,
        Special,
        Neutral
    }
}
