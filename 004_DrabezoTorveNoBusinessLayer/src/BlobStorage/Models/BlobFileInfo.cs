/*
 * Plain property holders for blob storage: BlobFileInfo describes one file and FileCountAndSize
 * holds counts and sizes per file category. Neither type computes or checks anything, so the
 * values are only as consistent as whatever sets them.
 */
using System;

namespace Drabezo.TorveNo.BusinessLayer.BlobStorage.Models
{
    public class BlobFileInfo
    {
        public string FileUrl { get; set; }
        public string FileType { get; set; }
        public string FolderName { get; set; }
        public DateTime Date { get; set; }
        public string FileSize { get; set; }
        public string FileName { get; set; }

        /// <summary>
        /// Bytes is a numeric size next to the string FileSize, and nothing in this class keeps the
        /// two in step.
        /// </summary>
        public long Bytes { get; set; }
    }

    public class FileCountAndSize
    {
        public int ImageCount { get; set; }
        public int VideoCount { get; set; }
        public int DocumentCount { get; set; }
        public int OtherCount { get; set; }
        public int AllFileCount { get; set; }
        /// <summary>
        /// Each category pairs a long size with a string All…Size property, and this type never
        /// derives one from the other.
        /// </summary>
        public long ImageSize { get; set; }
        public string AllImageSize { get; set; }
        public long VideoSize { get; set; }
        public string AllVideoSize { get; set; }
        public long DocumentSize { get; set; }
        public string AllDocumentSize { get; set; }
        public long OtherSize { get; set; }
        public string AllOtherSize { get; set; }
        public string AllFileSize { get; set; }
    }
}
