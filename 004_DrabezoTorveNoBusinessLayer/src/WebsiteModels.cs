using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

namespace Drabezo.TorveNo.BusinessLayer
{
    /// <summary>
    /// Raised when a website content request cannot be fulfilled with a user-facing reason.
    /// </summary>
    public class WebsiteContentException : Exception
    {
        public WebsiteContentException(string aMessage) : base(aMessage) { }
    }

    /// <summary>
    /// Result of storing a draft block.
    /// </summary>
    public class WebsiteDraftResult
    {
        public WebsiteDraftStatus Status { get; set; }
        public string BlockType { get; set; }
        public string LanguageId { get; set; }
        public string Content { get; set; }
        public string PublishedContent { get; set; }
    }

    /// <summary>
    /// Result of atomically publishing the current draft set.
    /// </summary>
    public class WebsitePublishResult
    {
        public int Blocks { get; set; }
        public int Sections { get; set; }
        public int Pages { get; set; }
        /// <summary>
        /// Nullable, so a publish can report no stamp.
        /// </summary>
        public int? PublishStamp { get; set; }
    }

    /// <summary>
    /// An uploaded image and the URL under which it can be served.
    /// </summary>
    public class WebsiteImage
    {
        public string Url { get; set; }
        public int Width { get; set; }
        public int Height { get; set; }
    }

    /// <summary>
    /// A page with its published sections and blocks. Drafts are represented on each block.
    /// </summary>
    public class WebsitePage
    {
        public int PageId { get; set; }
        public string Slug { get; set; }
        public string Name { get; set; }
        public int SeqNo { get; set; }
        public bool Visible { get; set; }

        /// <summary>
        /// Pending visibility for the whole page.
        /// </summary>
        public bool? DraftVisible { get; set; }
        public DateTime? LastModifiedOn { get; set; }
        public string LastModifiedBy { get; set; }
        /// <summary>
        /// Sections is get-only and always initialised, so callers add to it and never find it
        /// null.
        /// </summary>
        public List<WebsiteSection> Sections { get; } = new List<WebsiteSection>();

        /// <summary>
        /// True when the page's visibility or any of its sections is waiting for publication.
        /// </summary>
        public bool HasPendingChanges
        {
            get
            {
                if (HasPendingVisibility)
                {
                    return true;
                }
                // A page also counts as pending when only one of its sections or blocks has a
                // draft.
                return Sections.Any(s => s.HasPendingChanges);
            }
        }

        /// <summary>
        /// True when the visibility change itself has not been published yet.
        /// </summary>
        public bool HasPendingVisibility => DraftVisible != null && DraftVisible != Visible;
    }

    /// <summary>
    /// A section with its published blocks. Drafts are represented on each block.
    /// </summary>
    public class WebsiteSection
    {
        public int SectionId { get; set; }
        public string Key { get; set; }
        public string Name { get; set; }
        public int SeqNo { get; set; }
        public bool Visible { get; set; }

        /// <summary>
        /// Pending visibility for the whole section.
        /// </summary>
        public bool? DraftVisible { get; set; }
        public DateTime? LastModifiedOn { get; set; }
        public string LastModifiedBy { get; set; }
        public List<WebsiteBlock> Blocks { get; } = new List<WebsiteBlock>();

        /// <summary>
        /// True when the section's visibility or any of its blocks is waiting for publication.
        /// </summary>
        public bool HasPendingChanges
        {
            get
            {
                if (HasPendingVisibility)
                {
                    return true;
                }
                // Any non-null draft counts as pending, even an empty one or one equal to Content.
                return Blocks.Any(b => b.DraftContent != null);
            }
        }

        /// <summary>
        /// True when the visibility change itself has not been published yet.
        /// </summary>
        public bool HasPendingVisibility => DraftVisible != null && DraftVisible != Visible;
    }

    /// <summary>
    /// A content block for one language. Content and draft contain server-sanitized HTML.
    /// </summary>
    public class WebsiteBlock
    {
        public int BlockId { get; set; }
        public string Key { get; set; }
        public string LanguageId { get; set; }
        public string BlockType { get; set; }
        public int SeqNo { get; set; }
        public string Content { get; set; }
        /// <summary>
        /// Null means no draft is waiting; an empty string is still a draft.
        /// </summary>
        public string DraftContent { get; set; }
        public DateTime? PublishedOn { get; set; }
        public string PublishedBy { get; set; }
        public DateTime? DraftChangedOn { get; set; }
        public string DraftChangedBy { get; set; }
    }

    /// <summary>
    /// Restrictive whitelist for the simple website blocks. The API is intentionally not a general
    /// CMS; scripts, event handlers and dynamic formatting attributes are removed.
    /// </summary>
    public static class WebsiteHtml
    {
        private static readonly HashSet<string> AllowedTags = new HashSet<string>(StringComparer.OrdinalIgnoreCase)
        {
            "p", "br", "b", "strong", "i", "em", "u", "s", "small", "span",
            "h2", "h3", "h4", "ul", "ol", "li", "a", "blockquote"
        };
        private static readonly HashSet<string> AllowedStyleProperties = new HashSet<string>(StringComparer.OrdinalIgnoreCase)
        {
            "text-decoration", "font-weight", "font-style", "color", "text-align"
        };
        private static readonly Regex TagPattern = new Regex("<\\s*(/?)\\s*([a-zA-Z][a-zA-Z0-9]*)([^>]*)>", RegexOptions.Compiled);
        private static readonly Regex HrefPattern = new Regex("href\\s*=\\s*(\"([^\"]*)\"|'([^']*)')", RegexOptions.IgnoreCase | RegexOptions.Compiled);
        private static readonly Regex StylePattern = new Regex("style\\s*=\\s*(\"([^\"]*)\"|'([^']*)')", RegexOptions.IgnoreCase | RegexOptions.Compiled);
        private static readonly Regex CodePattern = new Regex("<\\s*(script|style|iframe|object|embed|svg|math|template)\\b.*?<\\s*/\\s*\\1\\s*>", RegexOptions.Compiled | RegexOptions.IgnoreCase | RegexOptions.Singleline);
        private static readonly Regex CommentPattern = new Regex("<!--.*?-->", RegexOptions.Compiled | RegexOptions.Singleline);

        public static string Sanitize(string aHtml)
        {
            if (string.IsNullOrWhiteSpace(aHtml))
            {
                return string.Empty;
            }
            // Remove dangerous subtrees before tag filtering. Safe formatting tags are then
            // rebuilt from the whitelist; all text nodes are encoded exactly once.
            string lInput = CodePattern.Replace(CommentPattern.Replace(aHtml, string.Empty), string.Empty);
            StringBuilder lResult = new StringBuilder(lInput.Length);
            int lPos = 0;
            foreach (Match lMatch in TagPattern.Matches(lInput))
            {
                // The text between the last tag and this one is always encoded, even when the tag
                // itself is then dropped, so removed tags keep their inner text.
                lResult.Append(EncodeText(lInput.Substring(lPos, lMatch.Index - lPos)));
                lPos = lMatch.Index + lMatch.Length;
                // Matching is case-insensitive, but the tag is rebuilt in lower case so the output
                // is consistent.
                string lTag = lMatch.Groups[2].Value.ToLowerInvariant();
                if (!AllowedTags.Contains(lTag))
                {
                    continue;
                }
                // Closing tags are rebuilt without attributes. An unmatched or extra closing tag
                // is still written, because nesting is not tracked.
                if (lMatch.Groups[1].Value == "/")
                {
                    // A closing br is dropped, because br is always emitted as self-closing.
                    if (lTag != "br")
                    {
                        lResult.Append("</").Append(lTag).Append('>');
                    }
                    continue;
                }
                // Only attributes that Attributes rebuilds are emitted; everything else in the raw
                // tag, including event handlers, is discarded.
                lResult.Append('<').Append(lTag).Append(Attributes(lTag, lMatch.Groups[3].Value));
                lResult.Append(lTag == "br" ? " />" : ">");
            }
            lResult.Append(EncodeText(lInput.Substring(lPos)));
            return lResult.ToString();
        }

        private static string EncodeText(string aText)
        {
            // Decoding before encoding keeps text that already holds entities from being encoded
            // twice: "&amp;lt;" decodes to "&lt;" and is written back as "&amp;lt;", and a plain
            // "a &amp; b" comes out unchanged. Quotes are not encoded, which is fine because text
            // here only ever lands between tags.
            return System.Net.WebUtility.HtmlDecode(aText)
                .Replace("&", "&amp;").Replace("<", "&lt;").Replace(">", "&gt;");
        }

        public static bool IsSafeLink(string aUrl)
        {
            if (string.IsNullOrWhiteSpace(aUrl))
            {
                return false;
            }
            string lUrl = aUrl.Trim();
            // Only absolute http(s), mailto, tel, root-relative paths and fragments are accepted,
            // so schemes such as javascript: or data: are rejected. "//host" is refused because
            // browsers treat it as a link to another host.
            return lUrl.StartsWith("https://", StringComparison.OrdinalIgnoreCase)
                || lUrl.StartsWith("http://", StringComparison.OrdinalIgnoreCase)
                || lUrl.StartsWith("mailto:", StringComparison.OrdinalIgnoreCase)
                || lUrl.StartsWith("tel:", StringComparison.OrdinalIgnoreCase)
                || (lUrl.StartsWith("/") && !lUrl.StartsWith("//"))
                || lUrl.StartsWith("#");
        }

        private static string Attributes(string aTag, string aRaw)
        {
            StringBuilder lAttrs = new StringBuilder();
            if (aTag == "a")
            {
                Match lHref = HrefPattern.Match(aRaw);
                // Group 2 holds a double-quoted value and group 3 a single-quoted one. An unquoted
                // href does not match, so the link is emitted without an href.
                string lValue = lHref.Success ? (lHref.Groups[2].Success ? lHref.Groups[2].Value : lHref.Groups[3].Value).Trim() : string.Empty;
                if (IsSafeLink(lValue))
                {
                    lAttrs.Append(" href=\"").Append(System.Net.WebUtility.HtmlEncode(lValue)).Append('"');
                    if (lValue.StartsWith("http", StringComparison.OrdinalIgnoreCase))
                    {
                        lAttrs.Append(" target=\"_blank\" rel=\"noopener nofollow\"");
                    }
                }
            }
            // A style attribute is filtered on every allowed tag, links included. Only the first
            // style attribute is read.
            Match lStyle = StylePattern.Match(aRaw);
            if (lStyle.Success)
            {
                string lValue = lStyle.Groups[2].Success ? lStyle.Groups[2].Value : lStyle.Groups[3].Value;
                List<string> lDeclarations = new List<string>();
                foreach (string lItem in lValue.Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries))
                {
                    int lPos = lItem.IndexOf(':');
                    // A declaration with no colon, or one that starts with a colon, has no
                    // property name and is dropped.
                    if (lPos > 0)
                    {
                        string lProp = lItem.Substring(0, lPos).Trim();
                        string lResult = lItem.Substring(lPos + 1).Trim();
                        // Very small, non-positional set of CSS allowed in the writer's inline style.
                        if (AllowedStyleProperties.Contains(lProp)
                            && lResult.Length <= 40
                            && lResult.IndexOf("url(", StringComparison.OrdinalIgnoreCase) < 0
                            && lResult.IndexOf("expression", StringComparison.OrdinalIgnoreCase) < 0)
                        {
                            lDeclarations.Add(lProp.ToLowerInvariant() + ":" + lResult);
                        }
                    }
                }
                if (lDeclarations.Count > 0)
                {
                    // The joined declarations are HTML-encoded so a quote inside a value cannot
                    // close the attribute. If no declaration survives, no style attribute is
                    // written.
                    lAttrs.Append(" style=\"").Append(System.Net.WebUtility.HtmlEncode(string.Join(";", lDeclarations))).Append('"');
                }
            }
            return lAttrs.ToString();
        }
    }
}
