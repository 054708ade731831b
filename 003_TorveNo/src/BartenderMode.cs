namespace TorveNo
{
    /// <summary>Where the bar button leads: hidden, the separate Club Desk program (setting 1) or the bar inside this program (setting 2).</summary>
    public enum BartenderMode
    {
        Hidden,
        ClubDesk,
        Internal
    }
}
