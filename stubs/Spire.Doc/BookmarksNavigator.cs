// Stand-in for Spire.Doc.Documents: BookmarksNavigator, which moves to a bookmark of a .docx document, clears the
// text between its start and end and puts new text in its place.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace Spire.Doc.Documents
{
    public class BookmarksNavigator
    {
        private static readonly XNamespace W = Document.W;
        private static readonly XNamespace Xml = XNamespace.Xml;

        private readonly Document mDocument;
        private XElement mStart;
        private XElement mEnd;
        private XElement mKeptFormat;

        public BookmarksNavigator(Document aDocument)
        {
            mDocument = aDocument;
        }

        public void MoveToBookmark(string aName)
        {
            mStart = mDocument.Body.Descendants(W + "bookmarkStart").FirstOrDefault(b => (string)b.Attribute(W + "name") == aName)
                ?? throw new InvalidOperationException("No bookmark named '" + aName + "'.");
            string lId = (string)mStart.Attribute(W + "id");
            mEnd = mDocument.Body.Descendants(W + "bookmarkEnd").FirstOrDefault(b => (string)b.Attribute(W + "id") == lId);
            mKeptFormat = null;
        }

        /// <summary>
        /// Removes the text runs between the bookmark's start and end; with isKeepingTextFormat the first run's
        /// formatting is kept for the text inserted next.
        /// </summary>
        public void DeleteBookmarkContent(bool isKeepingTextFormat)
        {
            RequireBookmark();
            List<XElement> lRuns = mEnd == null
                ? new List<XElement>()
                : mDocument.Body.Descendants(W + "r").Where(r => r.IsAfter(mStart) && r.IsBefore(mEnd)).ToList();
            XElement lFormat = lRuns.Select(r => r.Element(W + "rPr")).FirstOrDefault(p => p != null);
            mKeptFormat = isKeepingTextFormat && lFormat != null ? new XElement(lFormat) : null;
            foreach (XElement lRun in lRuns)
            {
                lRun.Remove();
            }
        }

        /// <summary>
        /// Puts the text at the bookmark's start; line breaks in the text become line breaks in the document.
        /// </summary>
        public void InsertText(string aText)
        {
            RequireBookmark();
            XElement lRun = new XElement(W + "r");
            if (mKeptFormat != null)
            {
                lRun.Add(new XElement(mKeptFormat));
            }

            string[] lLines = (aText ?? string.Empty).Replace("\r\n", "\n").Split('\n');
            for (int i = 0; i < lLines.Length; i++)
            {
                if (i > 0)
                {
                    lRun.Add(new XElement(W + "br"));
                }

                lRun.Add(new XElement(W + "t", new XAttribute(Xml + "space", "preserve"), lLines[i]));
            }

            if (mStart.Parent != null && mStart.Parent.Name == W + "p")
            {
                mStart.AddAfterSelf(lRun);
                return;
            }

            // A bookmark that starts outside a paragraph (before a table row or paragraph) takes the text into the
            // first paragraph that follows it.
            XElement lParagraph = mStart.ElementsAfterSelf().DescendantsAndSelf(W + "p").FirstOrDefault();
            if (lParagraph == null)
            {
                mStart.AddAfterSelf(lParagraph = new XElement(W + "p"));
            }

            XElement lProperties = lParagraph.Element(W + "pPr");
            if (lProperties != null)
            {
                lProperties.AddAfterSelf(lRun);
            }
            else
            {
                lParagraph.AddFirst(lRun);
            }
        }

        private void RequireBookmark()
        {
            if (mStart == null)
            {
                throw new InvalidOperationException("Move to a bookmark first.");
            }
        }
    }
}
