namespace TorveNo
{
    /// <summary>
    /// One choice in a lead's combo boxes (gender, language, club, employee, source, reason): its id and the text shown.
    /// </summary>
    public class LeadOption
    {
        public object Id { get; set; }
        public string Text { get; set; }

        public override string ToString() => Text ?? string.Empty;
    }
}
