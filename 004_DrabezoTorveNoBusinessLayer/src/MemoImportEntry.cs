/*
 * Holds one imported memo: an optional date, a pinned flag, an author, text and a hash, with all
 * strings defaulting to empty.
 */
using System;

namespace Drabezo.TorveNo.BusinessLayer
{
    public class MemoImportEntry
    {
        public DateTime? Date { get; set; }

        public bool Pinned { get; set; }

        public string Author { get; set; } = string.Empty;

        public string Text { get; set; } = string.Empty;

        public string Hash { get; set; } = string.Empty;
    }
}
