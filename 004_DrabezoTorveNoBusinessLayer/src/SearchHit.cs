namespace Drabezo.TorveNo.BusinessLayer
{
    // The normalized output shape of the per-category searchers.
    // A hit carries the record id, a human title + subtitle, and optional Meta (e.g. the relation id
    // for an invoice) so the global search can build the right link.
    public class SearchHit
    {
        /// <summary>
        /// Kept as a string and concatenated directly into navigation links.
        /// </summary>
        public string Id { get; set; } = "";
        public string Title { get; set; } = "";
        public string Subtitle { get; set; } = "";
        /// <summary>
        /// Empty by default; the invoice link appends it as the relation id.
        /// </summary>
        public string Meta { get; set; } = "";
    }
}
