using System.Collections.Generic;

namespace Drabezo.TorveNo.BusinessLayer.ClassLanguages
{
    /// <summary>A coach's public profile: whether the languages are shown, the languages, and the free text per language.</summary>
    public class CoachProfile
    {
        public int EmployeeId { get; set; }
        public bool ShowLanguages { get; set; }
        public List<string> Languages { get; set; }
        public Dictionary<string, string> Bio { get; set; }
    }
}
