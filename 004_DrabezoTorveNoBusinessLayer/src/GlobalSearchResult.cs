/*
 * Returned by the global search: merged items, per-category counts, the item total after capping,
 * and whether capping happened.
 */
using System.Collections.Generic;

namespace Drabezo.TorveNo.BusinessLayer
{
    public class GlobalSearchResult
    {
        public List<SearchResultItem> Items { get; set; } = new List<SearchResultItem>();
        public List<SearchCategoryCount> Categories { get; set; } = new List<SearchCategoryCount>();
        public int TotalMatches { get; set; }
        public int HiddenCount { get; set; }
        public bool Capped { get; set; }
    }
}
