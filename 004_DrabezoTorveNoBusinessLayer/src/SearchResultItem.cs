namespace Drabezo.TorveNo.BusinessLayer
{
    // One normalized search hit: where to navigate, what the user sees, and the category it
    // belongs to so a single search box can still group results under headers.
    public class SearchResultItem
    {
        /// <summary>
        /// Matches the category Key that produced the item, so the UI can group items under the
        /// counts.
        /// </summary>
        public string Type { get; set; } = "";      // members | leads | checkins | payments | orders | employees | ...
        public string Title { get; set; } = "";
        public string Subtitle { get; set; } = "";
        public string Icon { get; set; } = "";
        public string Controller { get; set; } = "";
        public string Action { get; set; } = "";
    }
}
