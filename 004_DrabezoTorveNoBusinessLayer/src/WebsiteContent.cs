/*
 * Keeps the club website's text, links, images and JSON as per-language block rows under sections
 * under pages, where every edit goes into a draft and a publish run copies drafts over live
 * values. SaveBlockDraft and SetSectionVisibleDraft each run inside one transaction that locks the
 * rows it reads, decides between drafting, discarding and doing nothing, then writes. Clean checks
 * content by block type before anything is stored. Publish then moves block, section and page
 * drafts in one SQL batch, and GetPublishStamp reads back the id of that run's summary row. Every
 * change writes a change-log row through Log.
 */
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.Data.SqlClient;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using SkiaSharp;

namespace Drabezo.TorveNo.BusinessLayer
{
    /// <summary>
    /// Reading and writing the content of the club's own website: pages > sections > blocks,
    /// one row per block per language. Every change lands on the block as a DRAFT
    /// (draft_content); visitors keep seeing 'content' until Publish copies draft over live.
    /// Images are uploaded through the club's own blob space (BlobStorageService), under the
    /// folder 'web_layout/cms/images'.
    /// </summary>
    public class WebsiteContent : BusinessObject
    {
        /// <summary>
        /// Upper bound, in characters, checked by Clean on the raw content before any trimming or
        /// sanitising, for every block type.
        /// </summary>
        public const int MaxContentLength = 100000;
        /// <summary>
        /// Folder inside the club's blob container that UploadImageAsync writes every converted
        /// picture to.
        /// </summary>
        public const string ImageFolder = "web_layout/cms/images";
        /// <summary>
        /// Pictures wider than this are scaled down to it with the height kept in proportion;
        /// narrower ones keep their size.
        /// </summary>
        public const int MaxImageWidth = 1920;

        /// <summary>
        /// Every method here gets its database connections, and UploadImageAsync and IsOwnImage
        /// their blob service, from this user.
        /// </summary>
        public WebsiteContent(ConnectedUser aConnectedUser)
        {
            this.ConnectedUser = aConnectedUser;
        }

        /// <summary>
        /// Sets or clears the draft of one block in one language. The block must already
        /// exist in at least one language: the keys (page, section, block) make no sense
        /// otherwise; a language the block does not have yet is added as a draft. A content
        /// equal to what is live discards the draft instead of drafting it, and a content
        /// equal to the draft already waiting changes nothing - not even the changelog.
        /// </summary>
        public WebsiteDraftResult SaveBlockDraft(int aOwnerId, string aSlug, string aSectionKey, string aBlockKey, string aLanguage,
                                                 string aContent, string aBy, string aSource)
        {
            // " nl " becomes "NL"; null or blank becomes null, which the test below refuses.
            string lLang = NormaliseLanguage(aLanguage);
            // Only the length is checked, so any two characters pass; the row lookup further down
            // compares languages case-insensitively.
            if (lLang == null || lLang.Length != 2)
            {
                throw new WebsiteContentException("Give the language as a two-letter code: NL, FR, EN or DE.");
            }

            // Disposing an uncommitted transaction rolls it back, so any exception before Commit,
            // including a refusal from Clean, leaves nothing written and no log row.
            using (SqlConnection lTransactionConnection = this.ConnectedUser.GetConnection())
            using (SqlTransaction lTransaction = lTransactionConnection.BeginTransaction())
            {
                // All languages of the block, locked for the whole read-decide-write below.
                List<BlockRow> lRows = new List<BlockRow>();
                // Reads every language row of the block at once; UPDLOCK with HOLDLOCK keeps two
                // concurrent saves on the same block from both deciding on the same old state,
                // since the second waits until the first commits.
                using (SqlCommand lKeys = new SqlCommand(@"
SELECT p.page_id, s.section_id, b.block_id, b.lang_id, b.block_type, b.seq_no, b.content, b.draft_content, CASE WHEN b.draft_changed_on IS NULL THEN 0 ELSE 1 END
FROM Website.STCMSPAGE p
JOIN Website.STCMSSECTION s ON s.page_id = p.page_id AND s.archived = 0
JOIN Website.STCMSBLOCK b WITH (UPDLOCK, HOLDLOCK) ON b.section_id = s.section_id AND b.archived = 0
WHERE p.owner_id = @owner AND p.archived = 0 AND p.slug = @slug AND s.section_key = @section AND b.block_key = @block",
                          lTransactionConnection, lTransaction))
                {
                    // Slug, section and block keys are trimmed, so keys with surrounding spaces
                    // still match.
                    lKeys.Parameters.AddWithValue("@owner", aOwnerId);
                    lKeys.Parameters.AddWithValue("@slug", (aSlug ?? string.Empty).Trim());
                    lKeys.Parameters.AddWithValue("@section", (aSectionKey ?? string.Empty).Trim());
                    lKeys.Parameters.AddWithValue("@block", (aBlockKey ?? string.Empty).Trim());
                    using (SqlDataReader lReader = lKeys.ExecuteReader())
                    {
                        while (lReader.Read())
                        {
                            lRows.Add(new BlockRow()
                            {
                                PageId = lReader.GetInt32(0),
                                SectionId = lReader.GetInt32(1),
                                BlockId = lReader.GetInt32(2),
                                LanguageId = lReader.GetString(3),
                                BlockType = lReader.GetString(4),
                                SeqNo = lReader.GetInt32(5),
                                Content = lReader.IsDBNull(6) ? null : lReader.GetString(6),
                                Draft = lReader.IsDBNull(7) ? null : lReader.GetString(7),
                                HasDraft = lReader.GetInt32(8) == 1
                            });
                        }
                    }
                }
                // No row in any language means the keys are wrong; a new language can only be
                // added to a block that already has a row.
                if (lRows.Count == 0)
                {
                    throw new WebsiteContentException("Block '" + aBlockKey + "' does not exist in section '" + aSectionKey + "' of page '" + aSlug + "'. Take the keys from list_pages.");
                }

                // The first row lends the section id, block type and sequence number to a language
                // row created below, so all languages of a block share them.
                BlockRow lFirst = lRows[0];
                // Null when the block has no row in this language yet; that case goes to the
                // insert branch.
                BlockRow lRow = lRows.FirstOrDefault(r => string.Equals(r.LanguageId, lLang, StringComparison.OrdinalIgnoreCase));
                bool lExists = lRow != null;
                // Stays null for a new language, which Clean treats as having no live picture to
                // keep.
                string lLiveContent = lExists ? lRow.Content : null;

                // Clean and validate immediately, whether or not it must be stored as a
                // draft: a bad block must be refused even when nothing else changed.
                string lCleaned = Clean(aOwnerId, lFirst.BlockType, aContent, lLiveContent);
                // One timestamp is used for both the stored row and its change-log entry.
                DateTime lNow = this.Now;
                // Status is filled in by whichever branch below runs; PublishedContent is null for
                // a new language.
                WebsiteDraftResult lResult = new WebsiteDraftResult() { BlockType = lFirst.BlockType, LanguageId = lLang, Content = lCleaned, PublishedContent = lLiveContent };

                // Four outcomes follow: insert a new language row, withdraw a draft or do nothing
                // when the content equals live, do nothing when it equals the waiting draft,
                // otherwise store the draft.
                if (!lExists)
                {
                    // A language the block does not have yet, first typed now. Nothing else
                    // to discard or compare: there is no row to touch.
                    using (SqlCommand lInsert = new SqlCommand(@"
INSERT INTO Website.STCMSBLOCK (section_id, block_key, lang_id, block_type, seq_no, content, draft_content, draft_changed_on, draft_changed_by, created_on, created_by)
VALUES (@section, @block, @lang, @type, @seq, NULL, @draft, @now, @by, @now, @by);
SELECT CAST(SCOPE_IDENTITY() AS int);",
                              lTransactionConnection, lTransaction))
                    {
                        // The new row's live content is NULL, so visitors see nothing in this
                        // language until a publish copies the draft over.
                        lInsert.Parameters.AddWithValue("@section", lFirst.SectionId);
                        lInsert.Parameters.AddWithValue("@block", (aBlockKey ?? string.Empty).Trim());
                        lInsert.Parameters.AddWithValue("@lang", lLang);
                        lInsert.Parameters.AddWithValue("@type", lFirst.BlockType);
                        // The new language sorts in the same position as the block's other
                        // languages.
                        lInsert.Parameters.AddWithValue("@seq", lFirst.SeqNo);
                        lInsert.Parameters.AddWithValue("@draft", lCleaned);
                        lInsert.Parameters.AddWithValue("@now", lNow);
                        lInsert.Parameters.AddWithValue("@by", Cut(aBy, 100));
                        // SCOPE_IDENTITY returns the id generated by this insert, which the
                        // change-log row then points at.
                        int lNewBlock = (int)lInsert.ExecuteScalar();
                        // Logged as 'add_language' with no old value, because the language had no
                        // previous content.
                        Log(lTransactionConnection, lTransaction, aOwnerId, lFirst.PageId, lFirst.SectionId, lNewBlock, lLang, "add_language", null, lCleaned, lNow, aBy, aSource);
                        lResult.Status = WebsiteDraftStatus.Drafted;
                    }
                }
                else if (string.Equals(lCleaned, lRow.Content ?? string.Empty, StringComparison.Ordinal))
                {
                    // The editor is back where the block already is: a draft that still
                    // stood is withdrawn, nothing otherwise.
                    if (lRow.HasDraft)
                    {
                        // Clears draft_content together with draft_changed_on, because publishing
                        // and HasDraft both key on draft_changed_on.
                        ClearDraft(lTransactionConnection, lTransaction, lRow.BlockId);
                        // Old value is the withdrawn draft and new value is the live content the
                        // block falls back to.
                        Log(lTransactionConnection, lTransaction, aOwnerId, lRow.PageId, lRow.SectionId, lRow.BlockId, lLang, "discard", lRow.Draft, lRow.Content, lNow, aBy, aSource);
                        lResult.Status = WebsiteDraftStatus.Discarded;
                    }
                    else
                    {
                        // Content equal to live with no draft standing writes nothing; the commit
                        // below then only releases the locks.
                        lResult.Status = WebsiteDraftStatus.Unchanged;
                    }
                }
                else if (lRow.HasDraft && string.Equals(lCleaned, lRow.Draft ?? string.Empty, StringComparison.Ordinal))
                {
                    // The same text already waits: saving it again must not restamp the draft.
                    lResult.Status = WebsiteDraftStatus.Unchanged;
                }
                else
                {
                    // Overwrites any earlier draft and restamps its time and author; the live
                    // content column is left untouched.
                    using (SqlCommand lStore = new SqlCommand("UPDATE Website.STCMSBLOCK SET draft_content = @draft, draft_changed_on = @now, draft_changed_by = @by WHERE block_id = @id",
                          lTransactionConnection, lTransaction))
                    {
                        lStore.Parameters.AddWithValue("@draft", lCleaned);
                        lStore.Parameters.AddWithValue("@now", lNow);
                        lStore.Parameters.AddWithValue("@by", Cut(aBy, 100));
                        lStore.Parameters.AddWithValue("@id", lRow.BlockId);
                        lStore.ExecuteNonQuery();
                    }
                    // The old value is what the editor was looking at: the previous draft if one
                    // stood, otherwise the live content.
                    Log(lTransactionConnection, lTransaction, aOwnerId, lRow.PageId, lRow.SectionId, lRow.BlockId, lLang, "draft", lRow.HasDraft ? lRow.Draft : lRow.Content, lCleaned, lNow, aBy, aSource);
                    lResult.Status = WebsiteDraftStatus.Drafted;
                }

                // Reached on every path, including the Unchanged ones, so the locks taken by the
                // first query are released here.
                lTransaction.Commit();
                return lResult;
            }
        }

        /// <summary>
        /// Sets or clears the draft of a section's visibility; publishing copies it over
        /// the live one. A value equal to the live one discards whatever draft stood.
        /// </summary>
        public WebsiteDraftStatus SetSectionVisibleDraft(int aOwnerId, string aSlug, string aSectionKey, bool aVisible, string aBy, string aSource)
        {
            // Same pattern as SaveBlockDraft: lock the section row, decide, write, log, commit; an
            // early return or exception rolls back on disposal.
            using (SqlConnection lTransactionConnection = this.ConnectedUser.GetConnection())
            using (SqlTransaction lTransaction = lTransactionConnection.BeginTransaction())
            {
                int lPageId;
                int lSectionId;
                bool lLivesVisible;
                bool? lExistingDraft;
                // Only the first matching row is read; no row throws before anything is written.
                using (SqlCommand lLookup = new SqlCommand(@"
SELECT p.page_id, s.section_id, s.visible, s.draft_visible
FROM Website.STCMSPAGE p
JOIN Website.STCMSSECTION s WITH (UPDLOCK, HOLDLOCK) ON s.page_id = p.page_id AND s.archived = 0
WHERE p.owner_id = @owner AND p.archived = 0 AND p.slug = @slug AND s.section_key = @section",
                      lTransactionConnection, lTransaction))
                {
                    lLookup.Parameters.AddWithValue("@owner", aOwnerId);
                    lLookup.Parameters.AddWithValue("@slug", (aSlug ?? string.Empty).Trim());
                    lLookup.Parameters.AddWithValue("@section", (aSectionKey ?? string.Empty).Trim());
                    using (SqlDataReader lReader = lLookup.ExecuteReader())
                    {
                        if (!lReader.Read())
                        {
                            throw new WebsiteContentException("Section '" + aSectionKey + "' does not exist on page '" + aSlug + "'. Take the keys from list_pages.");
                        }
                        lPageId = lReader.GetInt32(0);
                        lSectionId = lReader.GetInt32(1);
                        lLivesVisible = lReader.GetBoolean(2);
                        lExistingDraft = lReader.IsDBNull(3) ? (bool?)null : lReader.GetBoolean(3);
                    }
                }
                // A draft is only kept when it differs from live. Example: live visible, request
                // hidden gives false; request visible gives null.
                bool? lNewDraft = aVisible == lLivesVisible ? (bool?)null : aVisible;
                // Nullable comparison: null equals null, so asking again for the live value with
                // no draft standing returns Unchanged without writing or logging.
                if (lNewDraft == lExistingDraft)
                {
                    return WebsiteDraftStatus.Unchanged;
                }
                DateTime lNow = this.Now;
                using (SqlCommand lStore = new SqlCommand("UPDATE Website.STCMSSECTION SET draft_visible = @draft, last_modified_on = @now, last_modified_by = @by WHERE section_id = @id",
                      lTransactionConnection, lTransaction))
                {
                    // Null clears the draft column; false or true stores the pending visibility.
                    lStore.Parameters.AddWithValue("@draft", lNewDraft ?? (object)DBNull.Value);
                    lStore.Parameters.AddWithValue("@now", lNow);
                    lStore.Parameters.AddWithValue("@by", Cut(aBy, 100));
                    lStore.Parameters.AddWithValue("@id", lSectionId);
                    lStore.ExecuteNonQuery();
                }
                // Old value is the draft that stood, or the live value without one. Example: live
                // visible, draft hidden, request visible logs 'discard_visible' from hidden to
                // visible.
                Log(lTransactionConnection, lTransaction, aOwnerId, lPageId, lSectionId, null, null, lNewDraft == null ? "discard_visible" : "draft_visible",
                    VisibleText(lExistingDraft ?? lLivesVisible), VisibleText(aVisible), lNow, aBy, aSource);
                lTransaction.Commit();
                // Null here means the request matched live, so any draft that stood was just
                // cleared.
                return lNewDraft == null ? WebsiteDraftStatus.Discarded : WebsiteDraftStatus.Drafted;
            }
        }

        /// <summary>
        /// Copies every draft - of a block in any language, of a section's visibility, of a
        /// page's - over the live content, for one page or for the whole website when
        /// aSlug is empty. Returns what it moved and the change-log id stamping it.
        /// </summary>
        public WebsitePublishResult Publish(int aOwnerId, string aSlug, string aBy, string aSource)
        {
            // Everything is copied in one transaction, or nothing at all. The change log gets
            // one 'publish_block' row per block (old and new content), one 'publish_visible'
            // row per section or page whose visibility changes, and one 'publish' row for the
            // whole run; a failed copy leaves both the rows and the log untouched.
            const string sql = @"
SET XACT_ABORT ON;
BEGIN TRAN;
DECLARE @blocks int, @sections int, @pages int, @log int = NULL;

INSERT INTO Website.STCMSCHANGELOG (owner_id, page_id, section_id, block_id, lang_id, action, old_value, new_value, changed_on, changed_by, source)
SELECT p.owner_id, p.page_id, s.section_id, b.block_id, b.lang_id, 'publish_block', b.content, b.draft_content, @now, @by, @source
FROM Website.STCMSBLOCK b WITH (UPDLOCK, HOLDLOCK)
JOIN Website.STCMSSECTION s ON s.section_id = b.section_id AND s.archived = 0
JOIN Website.STCMSPAGE p ON p.page_id = s.page_id
WHERE p.owner_id = @owner AND p.archived = 0 AND (@slug IS NULL OR p.slug = @slug) AND b.archived = 0 AND b.draft_changed_on IS NOT NULL;

UPDATE b SET content = b.draft_content, published_on = @now, published_by = @by, draft_content = NULL, draft_changed_on = NULL, draft_changed_by = NULL
FROM Website.STCMSBLOCK b
JOIN Website.STCMSSECTION s ON s.section_id = b.section_id AND s.archived = 0
JOIN Website.STCMSPAGE p ON p.page_id = s.page_id
WHERE p.owner_id = @owner AND p.archived = 0 AND (@slug IS NULL OR p.slug = @slug) AND b.archived = 0 AND b.draft_changed_on IS NOT NULL;
SET @blocks = @@ROWCOUNT;

INSERT INTO Website.STCMSCHANGELOG (owner_id, page_id, section_id, block_id, lang_id, action, old_value, new_value, changed_on, changed_by, source)
SELECT p.owner_id, p.page_id, s.section_id, NULL, NULL, 'publish_visible',
       CASE s.visible WHEN 1 THEN 'visible' ELSE 'hidden' END, CASE s.draft_visible WHEN 1 THEN 'visible' ELSE 'hidden' END, @now, @by, @source
FROM Website.STCMSSECTION s WITH (UPDLOCK, HOLDLOCK)
JOIN Website.STCMSPAGE p ON p.page_id = s.page_id
WHERE p.owner_id = @owner AND p.archived = 0 AND (@slug IS NULL OR p.slug = @slug) AND s.archived = 0 AND s.draft_visible IS NOT NULL;

UPDATE s SET visible = s.draft_visible, draft_visible = NULL, last_modified_on = @now, last_modified_by = @by
FROM Website.STCMSSECTION s
JOIN Website.STCMSPAGE p ON p.page_id = s.page_id
WHERE p.owner_id = @owner AND p.archived = 0 AND (@slug IS NULL OR p.slug = @slug) AND s.archived = 0 AND s.draft_visible IS NOT NULL;
SET @sections = @@ROWCOUNT;

INSERT INTO Website.STCMSCHANGELOG (owner_id, page_id, section_id, block_id, lang_id, action, old_value, new_value, changed_on, changed_by, source)
SELECT p.owner_id, p.page_id, NULL, NULL, NULL, 'publish_visible',
       CASE p.visible WHEN 1 THEN 'visible' ELSE 'hidden' END, CASE p.draft_visible WHEN 1 THEN 'visible' ELSE 'hidden' END, @now, @by, @source
FROM Website.STCMSPAGE p WITH (UPDLOCK, HOLDLOCK)
WHERE p.owner_id = @owner AND p.archived = 0 AND (@slug IS NULL OR p.slug = @slug) AND p.draft_visible IS NOT NULL;

UPDATE p SET visible = p.draft_visible, draft_visible = NULL, last_modified_on = @now, last_modified_by = @by
FROM Website.STCMSPAGE p
WHERE p.owner_id = @owner AND p.archived = 0 AND (@slug IS NULL OR p.slug = @slug) AND p.draft_visible IS NOT NULL;
SET @pages = @@ROWCOUNT;

IF @blocks + @sections + @pages > 0
BEGIN
    INSERT INTO Website.STCMSCHANGELOG (owner_id, page_id, section_id, block_id, lang_id, action, old_value, new_value, changed_on, changed_by, source)
    VALUES (@owner, (SELECT page_id FROM Website.STCMSPAGE WHERE owner_id = @owner AND slug = @slug), NULL, NULL, NULL, 'publish', NULL,
            CONCAT(@blocks, ' blocks, ', @sections, ' sections, ', @pages, ' pages'), @now, @by, @source);
    SET @log = CAST(SCOPE_IDENTITY() AS int);
END

COMMIT;
SELECT @blocks, @sections, @pages, @log;";

            // The batch starts and commits its own transaction, so no SqlTransaction is opened on
            // this connection.
            using (SqlConnection lConnection = this.ConnectedUser.GetConnection())
            using (SqlCommand lCommand = new SqlCommand(sql, lConnection) { CommandTimeout = 120 })
            {
                lCommand.Parameters.AddWithValue("@owner", aOwnerId);
                // A blank or null slug becomes SQL NULL, which makes every '@slug IS NULL OR'
                // filter cover all pages of the club.
                lCommand.Parameters.AddWithValue("@slug", string.IsNullOrWhiteSpace(aSlug) ? (object)DBNull.Value : aSlug.Trim());
                // Every log row and published_on stamp of the run share this single time.
                lCommand.Parameters.AddWithValue("@now", this.Now);
                lCommand.Parameters.AddWithValue("@by", Cut(aBy, 100));
                lCommand.Parameters.AddWithValue("@source", Cut(aSource, 100));
                using (SqlDataReader lReader = lCommand.ExecuteReader())
                {
                    // The INSERT and UPDATE statements return no result sets, so the first result
                    // is the final SELECT with its four values.
                    lReader.Read();
                    // Each log insert runs before its UPDATE with the same filter, so old and new
                    // values are read before the draft is copied and cleared. PublishStamp is NULL
                    // when no block, section or page moved, because the summary row is only
                    // written then. For a whole-site run the summary's page_id subquery compares
                    // slug with NULL and matches nothing, so page_id is NULL.
                    return new WebsitePublishResult()
                    {
                        Blocks = lReader.GetInt32(0),
                        Sections = lReader.GetInt32(1),
                        Pages = lReader.GetInt32(2),
                        PublishStamp = lReader.IsDBNull(3) ? (int?)null : lReader.GetInt32(3)
                    };
                }
            }
        }

        /// <summary>Newest 'publish' change-log id for the club, 0 when nothing was ever published.</summary>
        public int GetPublishStamp(int aOwnerId)
        {
            // ISNULL turns the empty MAX into 0 for a club without any 'publish' row.
            using (SqlConnection lConnection = this.ConnectedUser.GetConnection())
            using (SqlCommand lCommand = new SqlCommand("SELECT ISNULL(MAX(log_id), 0) FROM Website.STCMSCHANGELOG WHERE owner_id = @owner AND action = 'publish'", lConnection))
            {
                lCommand.Parameters.AddWithValue("@owner", aOwnerId);
                // The value grows with every publish that moved something, since that row is
                // written with a new identity.
                return Convert.ToInt32(lCommand.ExecuteScalar());
            }
        }

        /// <summary>
        /// Resizes an uploaded image to at most 1920 px wide, converts it to WebP and hands
        /// it to the club's own blob space; the returned link is what goes into an image
        /// block's content. A smaller picture keeps its size - nothing is enlarged.
        /// </summary>
        public async Task<WebsiteImage> UploadImageAsync(int aOwnerId, byte[] aBytes, string aName, string aBy, string aSource)
        {
            // Null and zero-length input are refused before SkiaSharp sees the bytes.
            if (aBytes == null || aBytes.Length == 0)
            {
                throw new WebsiteContentException("The image is empty.");
            }
            // The size is read from the header first, so a huge picture is refused before its pixels are allocated.
            SKImageInfo lBounds = SKBitmap.DecodeBounds(aBytes);
            // Width times height in long arithmetic, so a header with large dimensions cannot
            // overflow int. Example: 8000 x 6000 is 48,000,000 and is refused.
            if ((long)lBounds.Width * (long)lBounds.Height > 40000000)
            {
                throw new WebsiteContentException("The image is too large (more than 40 megapixels).");
            }
            // Decode returns null for bytes it cannot read as an image, which the next test turns
            // into a readable message.
            using (SKBitmap lOriginal = SKBitmap.Decode(aBytes))
            {
                if (lOriginal == null)
                {
                    throw new WebsiteContentException("This is not an image TorveNo can read. Use a JPEG, PNG or WebP picture.");
                }
                // Pictures above 40 megapixels are refused.
                if ((long)lOriginal.Width * (long)lOriginal.Height > 40000000)
                {
                    throw new WebsiteContentException("The image is too large (more than 40 megapixels).");
                }
                // Example: a 4000 x 3000 picture gives width 1920 and height Round(3000 x 0.48) =
                // 1440; an 800 x 600 picture keeps 800 x 600.
                int lWidth = Math.Min(MaxImageWidth, lOriginal.Width);
                int lHeight = (int)Math.Round(lOriginal.Height * ((double)lWidth / lOriginal.Width));
                // A picture already within the width is copied unscaled; a wider one is resampled
                // with the Mitchell cubic filter before encoding.
                using (SKBitmap lResized = lWidth == lOriginal.Width ? lOriginal.Copy() : lOriginal.Resize(new SKImageInfo(lWidth, lHeight), new SKSamplingOptions(SKCubicResampler.Mitchell)))
                using (SKImage lImage = SKImage.FromBitmap(lResized))
                using (SKData lWebp = lImage.Encode(SKEncodedImageFormat.Webp, 82))
                {
                    // Keeps only letters and digits of the name without its extension, at most 40
                    // of them: "My photo-1.png" gives "Myphoto1".
                    string lBase = new string((Path.GetFileNameWithoutExtension(aName ?? string.Empty) ?? string.Empty).Where(char.IsLetterOrDigit).Take(40).ToArray());
                    if (lBase.Length == 0)
                    {
                        lBase = "image";
                    }
                    // Suffix is the UTC time to the millisecond, so two uploads with the same name
                    // normally get different files.
                    string lFileName = string.Format("{0}_{1:yyyyMMddHHmmssfff}.webp", lBase, DateTime.UtcNow);
                    // Blob name, content type and WebP bytes go to the club's own blob service,
                    // which returns the URL stored in the block.
                    string lUrl = await this.ConnectedUser.GetBlobStorageService(aOwnerId).UploadFileAsync(WebsiteContent.ImageFolder, lFileName, "image/webp", lWebp.ToArray(), false);
                    // The upload made no change to the live website: nothing is published.
                    using (SqlConnection lConnection = this.ConnectedUser.GetConnection())
                    {
                        // Logged without a transaction because there is nothing to roll back
                        // together with it; the URL is the new value.
                        Log(lConnection, null, aOwnerId, null, null, null, null, "upload_image", null, lUrl, this.Now, aBy, aSource);
                    }
                    return new WebsiteImage() { Url = lUrl, Width = lWidth, Height = lHeight };
                }
            }
        }

        /// <summary>True if aUrl is a picture this club uploaded: on its own container, over https.</summary>
        public bool IsOwnImage(int aOwnerId, string aUrl)
        {
            // Anything that is not an absolute https URL is refused before the container is looked
            // up.
            Uri lUri;
            if (string.IsNullOrWhiteSpace(aUrl) || !Uri.TryCreate(aUrl.Trim(), UriKind.Absolute, out lUri) || lUri.Scheme != Uri.UriSchemeHttps)
            {
                return false;
            }
            // The trailing slash stops a container whose name merely begins with the same text
            // from matching.
            string lPrefix = this.ConnectedUser.GetBlobStorageService(aOwnerId).ContainerUrl + "/";
            // The prefix is compared case-insensitively against the parsed absolute URI, and any
            // ".." left in the path is refused.
            return lUri.AbsoluteUri.StartsWith(lPrefix, StringComparison.OrdinalIgnoreCase) && !lUri.AbsolutePath.Contains("..");
        }

        /// <summary>
        /// Checks a block's content against what its type may hold. aPublished is the live
        /// content of the block in this language, null when the language is new. Returns
        /// the content as it is stored: for html the sanitised version, for link and image
        /// the trimmed content, for every other type the content untouched.
        /// </summary>
        private string Clean(int aOwnerId, string aType, string aContent, string aPublished)
        {
            // Null content is treated as an empty string, so every type accepts clearing a block.
            string lContent = aContent ?? string.Empty;
            if (lContent.Length > WebsiteContent.MaxContentLength)
            {
                throw new WebsiteContentException("The content is longer than " + WebsiteContent.MaxContentLength.ToString() + " characters.");
            }
            // A null type is handled as "text" and falls through to the default case; type names
            // are matched case-insensitively.
            switch ((aType ?? "text").ToLowerInvariant())
            {
                case "html":
                    // What WebsiteHtml.Sanitize returns is what gets stored and compared with the
                    // live and draft content by SaveBlockDraft.
                    return WebsiteHtml.Sanitize(lContent);
                case "link":
                    lContent = lContent.Trim();
                    // Empty is allowed so a link can be cleared; anything else has to pass
                    // WebsiteHtml.IsSafeLink.
                    if (lContent.Length > 0 && !WebsiteHtml.IsSafeLink(lContent))
                    {
                        throw new WebsiteContentException("A link must start with https://, http://, mailto:, tel:, / or #.");
                    }
                    return lContent;
                case "image":
                    // A block may always keep the picture it already shows live.
                    lContent = lContent.Trim();
                    // Example: a block live with a picture outside the club's container may be
                    // saved again unchanged, but a different foreign URL is refused.
                    if (lContent.Length > 0 && !string.Equals(lContent, aPublished, StringComparison.Ordinal) && !IsOwnImage(aOwnerId, lContent))
                    {
                        throw new WebsiteContentException("An image block only takes an image uploaded with upload_image (the url it returned).");
                    }
                    return lContent;
                case "json":
                    try
                    {
                        // The parsed token is thrown away; only the parse result decides, and the
                        // original text is returned unchanged.
                        JToken.Parse(lContent);
                    }
                    catch (JsonException lException)
                    {
                        throw new WebsiteContentException("This block holds JSON and the content is not valid JSON: " + lException.Message);
                    }
                    // Valid JSON is stored exactly as given, untrimmed and unformatted.
                    return lContent;
                default:
                    return lContent;
            }
        }

        /// <summary>
        /// Clears all three draft columns together, so HasDraft and Publish, both reading
        /// draft_changed_on, stop seeing a draft.
        /// </summary>
        private static void ClearDraft(SqlConnection aConnection, SqlTransaction aTransaction, int aBlockId)
        {
            using (SqlCommand lCommand = new SqlCommand("UPDATE Website.STCMSBLOCK SET draft_content = NULL, draft_changed_on = NULL, draft_changed_by = NULL WHERE block_id = @id", aConnection, aTransaction))
            {
                lCommand.Parameters.AddWithValue("@id", aBlockId);
                lCommand.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Writes one change-log row; null ids and values become SQL NULL, and aTransaction may be
        /// null for a write outside any transaction.
        /// </summary>
        private static void Log(SqlConnection aConnection, SqlTransaction aTransaction, int aOwnerId, int? aPageId, int? aSectionId, int? aBlockId,
                                string aLang, string aAction, string aOldValue, string aNewValue, DateTime aNow, string aBy, string aSource)
        {
            using (SqlCommand lCommand = new SqlCommand(@"
INSERT INTO Website.STCMSCHANGELOG (owner_id, page_id, section_id, block_id, lang_id, action, old_value, new_value, changed_on, changed_by, source)
VALUES (@owner, @page, @section, @block, @lang, @action, @old, @new, @now, @by, @source)",
                aConnection, aTransaction))
            {
                lCommand.Parameters.AddWithValue("@owner", aOwnerId);
                lCommand.Parameters.AddWithValue("@page", (object)aPageId ?? DBNull.Value);
                lCommand.Parameters.AddWithValue("@section", (object)aSectionId ?? DBNull.Value);
                lCommand.Parameters.AddWithValue("@block", (object)aBlockId ?? DBNull.Value);
                lCommand.Parameters.AddWithValue("@lang", (object)aLang ?? DBNull.Value);
                lCommand.Parameters.AddWithValue("@action", aAction);
                lCommand.Parameters.AddWithValue("@old", (object)aOldValue ?? DBNull.Value);
                lCommand.Parameters.AddWithValue("@new", (object)aNewValue ?? DBNull.Value);
                lCommand.Parameters.AddWithValue("@now", aNow);
                lCommand.Parameters.AddWithValue("@by", Cut(aBy, 100));
                lCommand.Parameters.AddWithValue("@source", Cut(aSource, 100));
                lCommand.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Returns object so the result can go straight into a parameter: null or empty gives
        /// DBNull, and text longer than aLength is cut to its first aLength characters.
        /// </summary>
        private static object Cut(string aValue, int aLength)
        {
            if (string.IsNullOrEmpty(aValue))
            {
                return DBNull.Value;
            }
            return aValue.Length > aLength ? (object)aValue.Substring(0, aLength) : aValue;
        }

        /// <summary>
        /// Produces the same two words the Publish batch writes into its 'publish_visible' rows.
        /// </summary>
        private static string VisibleText(bool aVisible)
        {
            return aVisible ? "visible" : "hidden";
        }

        public bool IsInstalled()
        {
            // OBJECT_ID with type 'U' tests only whether the block table exists as a user table,
            // not the page, section or change-log tables.
            using (SqlConnection lConnection = this.ConnectedUser.GetConnection())
            using (SqlCommand lCommand = new SqlCommand("SELECT CASE WHEN OBJECT_ID('Website.STCMSBLOCK', 'U') IS NULL THEN 0 ELSE 1 END", lConnection))
            {
                return Convert.ToInt32(lCommand.ExecuteScalar()) == 1;
            }
        }

        /// <summary>
        /// Loads the content skeleton of one website: pages (with live and draft
        /// visibility), then the sections of those pages, then the block rows of those
        /// sections - one row per block per language, the draft beside the live content.
        /// aSlug narrows to one page; DraftVisible is null when no draft stands.
        /// </summary>
        public List<WebsitePage> GetPages(int aOwnerId, string aSlug = null, bool aWithContent = false)
        {
            // A non-positive owner id returns an empty list without opening a connection.
            List<WebsitePage> lPages = new List<WebsitePage>();
            if (aOwnerId <= 0)
            {
                return lPages;
            }
            // The same slug filter is appended to all three queries, so sections and blocks come
            // only from the selected page.
            string lWhere = string.IsNullOrWhiteSpace(aSlug) ? string.Empty : " AND p.slug = @slug";
            // The content columns are only read when asked for; otherwise they stay NULL.
            string lContent = aWithContent ? "b.content, b.draft_content" : "NULL, NULL";
            // Three result sets in one round trip, read in order below: pages, then sections, then
            // block rows; archived rows are left out at every level.
            string lSql = @"
SELECT p.page_id, p.slug, p.name, p.seq_no, p.visible, p.draft_visible, p.last_modified_on, p.last_modified_by
FROM Website.STCMSPAGE p
WHERE p.owner_id = @owner AND p.archived = 0" + lWhere + @"
ORDER BY p.seq_no, p.slug;

SELECT s.section_id, s.page_id, s.section_key, s.name, s.seq_no, s.visible, s.draft_visible, s.last_modified_on, s.last_modified_by
FROM Website.STCMSSECTION s
JOIN Website.STCMSPAGE p ON p.page_id = s.page_id
WHERE p.owner_id = @owner AND p.archived = 0 AND s.archived = 0" + lWhere + @"
ORDER BY s.seq_no, s.section_key;

SELECT b.block_id, b.section_id, b.block_key, b.lang_id, b.block_type, b.seq_no, " + lContent + @",
       b.published_on, b.published_by, b.draft_changed_on, b.draft_changed_by
FROM Website.STCMSBLOCK b
JOIN Website.STCMSSECTION s ON s.section_id = b.section_id
JOIN Website.STCMSPAGE p ON p.page_id = s.page_id
WHERE p.owner_id = @owner AND p.archived = 0 AND s.archived = 0 AND b.archived = 0" + lWhere + @"
ORDER BY b.seq_no, b.block_key, b.lang_id;";
            // Section lookup by id, used to attach block rows from the third result set.
            Dictionary<int, WebsiteSection> lSections = new Dictionary<int, WebsiteSection>();
            // Page lookup by id, used to attach sections from the second result set.
            Dictionary<int, WebsitePage> lById = new Dictionary<int, WebsitePage>();
            using (SqlConnection lConnection = this.ConnectedUser.GetConnection())
            using (SqlCommand lCommand = new SqlCommand(lSql, lConnection) { CommandTimeout = 60 })
            {
                lCommand.Parameters.AddWithValue("@owner", aOwnerId);
                // The parameter is added only when the filter text refers to it.
                if (lWhere.Length > 0)
                {
                    lCommand.Parameters.AddWithValue("@slug", aSlug.Trim());
                }
                using (SqlDataReader lReader = lCommand.ExecuteReader())
                {
                    // Pages arrive sorted by sequence number, then slug, and the list keeps that
                    // order.
                    while (lReader.Read())
                    {
                        WebsitePage lPage = new WebsitePage()
                        {
                            PageId = lReader.GetInt32(0),
                            Slug = lReader.GetString(1),
                            Name = lReader.GetString(2),
                            SeqNo = lReader.GetInt32(3),
                            Visible = lReader.GetBoolean(4),
                            DraftVisible = lReader.IsDBNull(5) ? (bool?)null : lReader.GetBoolean(5),
                            LastModifiedOn = lReader.IsDBNull(6) ? (DateTime?)null : lReader.GetDateTime(6),
                            LastModifiedBy = lReader.IsDBNull(7) ? null : lReader.GetString(7)
                        };
                        lPages.Add(lPage);
                        lById[lPage.PageId] = lPage;
                    }
                    // NextResult moves to the sections query; sections arrive sorted by sequence
                    // number, then key, and each page's list keeps that order.
                    lReader.NextResult();
                    while (lReader.Read())
                    {
                        WebsiteSection lSection = new WebsiteSection()
                        {
                            SectionId = lReader.GetInt32(0),
                            Key = lReader.GetString(2),
                            Name = lReader.GetString(3),
                            SeqNo = lReader.GetInt32(4),
                            Visible = lReader.GetBoolean(5),
                            DraftVisible = lReader.IsDBNull(6) ? (bool?)null : lReader.GetBoolean(6),
                            LastModifiedOn = lReader.IsDBNull(7) ? (DateTime?)null : lReader.GetDateTime(7),
                            LastModifiedBy = lReader.IsDBNull(8) ? null : lReader.GetString(8)
                        };
                        WebsitePage lPage;
                        // A section whose page is not in the first result set is dropped, and its
                        // blocks are then dropped too.
                        if (lById.TryGetValue(lReader.GetInt32(1), out lPage))
                        {
                            lPage.Sections.Add(lSection);
                            lSections[lSection.SectionId] = lSection;
                        }
                    }
                    // Block rows arrive with the languages of one block next to each other, after
                    // sorting by sequence number and key.
                    lReader.NextResult();
                    while (lReader.Read())
                    {
                        WebsiteBlock lBlock = new WebsiteBlock()
                        {
                            BlockId = lReader.GetInt32(0),
                            Key = lReader.GetString(2),
                            LanguageId = lReader.GetString(3),
                            BlockType = lReader.GetString(4),
                            SeqNo = lReader.GetInt32(5),
                            Content = lReader.IsDBNull(6) ? null : lReader.GetString(6),
                            DraftContent = lReader.IsDBNull(7) ? null : lReader.GetString(7),
                            PublishedOn = lReader.IsDBNull(8) ? (DateTime?)null : lReader.GetDateTime(8),
                            PublishedBy = lReader.IsDBNull(9) ? null : lReader.GetString(9),
                            DraftChangedOn = lReader.IsDBNull(10) ? (DateTime?)null : lReader.GetDateTime(10),
                            DraftChangedBy = lReader.IsDBNull(11) ? null : lReader.GetString(11)
                        };
                        WebsiteSection lSection;
                        // Rows are attached per language, so one block key appears once for each
                        // language it has.
                        if (lSections.TryGetValue(lReader.GetInt32(1), out lSection))
                        {
                            lSection.Blocks.Add(lBlock);
                        }
                    }
                    // Returned inside the using blocks; the reader and connection are still
                    // disposed on the way out.
                    return lPages;
                }
            }
        }

        /// <summary>Trims and upper-cases a language code; empty stays null.</summary>
        public static string NormaliseLanguage(string aLanguage)
        {
            // Example: " fr " gives "FR"; null, empty and whitespace give null.
            return string.IsNullOrWhiteSpace(aLanguage) ? null : aLanguage.Trim().ToUpperInvariant();
        }

        /// <summary>
        /// One language row of a block as SaveBlockDraft reads it under lock.
        /// </summary>
        private class BlockRow
        {
            public int PageId;
            public int SectionId;
            public int BlockId;
            public string LanguageId;
            public string BlockType;
            public int SeqNo;
            public string Content;
            public string Draft;
            /// <summary>
            /// Follows draft_changed_on, not Draft, so a stored draft counts as standing even when
            /// its text is empty.
            /// </summary>
            public bool HasDraft;
        }
    }
}
