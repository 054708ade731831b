using System.Collections.Generic;

namespace TorveNo
{
    /// <summary>
    /// The employee's order of the cards on the member record, in two columns; stored as JSON in
    /// the employee setting MemberCardLayout. The keys are the Tags of the cards in MemberView.xaml.
    /// </summary>
    public class MemberCardLayout
    {
        public List<string> Left { get; set; } = new List<string>();
        public List<string> Right { get; set; } = new List<string>();

        /// <summary>A new default layout: personal data, details and note left; billing and extra fields right.</summary>
        public static MemberCardLayout Default => new MemberCardLayout
        {
            Left = new List<string> { "personal", "details", "note" },
            Right = new List<string> { "billing", "extra" }
        };
    }
}
