namespace Club_Desk
{
    /// <summary>
    /// The new member's info fields (consent, member or partner number, ...) as MemberFactory.AddMember stores them.
    /// </summary>
    internal static class ChildInfoCombinator
    {
        /// <summary>No option chosen in any info field: they all stay empty.</summary>
        public static string[] NoneOptionIds() => new string[0];
    }
}
