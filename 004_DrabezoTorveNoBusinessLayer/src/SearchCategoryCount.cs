/*
 * A per-category hit count for the search result, with the displayed label, its translation key
 * and icon.
 */
namespace Drabezo.TorveNo.BusinessLayer
{
    public class SearchCategoryCount
    {
        public string Key { get; set; } = "";        // members | checkins | orders | payments | employees | ...
        public string Label { get; set; } = "";
        public string LabelKey { get; set; } = "";
        public string Icon { get; set; } = "";
        public int Count { get; set; }
    }
}
