// Stand-in for Spire.Doc: a .docx document (its word/document.xml read with LINQ to XML), its bookmarks, and saving
// it back as .docx or as a PDF of its paragraphs and table rows (text, bold/italic, size, alignment) through
// iTextSharp.LGPLv2.Core. Pictures, headers and footers are left out of the PDF.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;
using System.Xml.Linq;
using P = iTextSharp.text;
using S = iTextSharp.text.pdf;

namespace Spire.Doc
{
    public enum FileFormat
    {
        Doc,
        Docx,
        PDF
    }

    public class Bookmark
    {
        internal Bookmark(string aName)
        {
            Name = aName;
        }

        public string Name { get; }
    }

    public class BookmarkCollection : IEnumerable<Bookmark>
    {
        private readonly Document mDocument;

        internal BookmarkCollection(Document aDocument)
        {
            mDocument = aDocument;
        }

        public int Count => Snapshot().Count;

        // A snapshot, so bookmarks can be filled while they are walked.
        private List<Bookmark> Snapshot()
        {
            return mDocument.Body.Descendants(Document.W + "bookmarkStart")
                .Select(b => new Bookmark((string)b.Attribute(Document.W + "name")))
                .Where(b => b.Name != null)
                .ToList();
        }

        public IEnumerator<Bookmark> GetEnumerator() => Snapshot().GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public class Document : IDisposable
    {
        internal static readonly XNamespace W = "http://schemas.openxmlformats.org/wordprocessingml/2006/main";
        private const string MainPart = "word/document.xml";

        private byte[] mPackage;
        private XDocument mXml;

        public Document(string aFileName, FileFormat aFormat)
        {
            if (aFormat != FileFormat.Docx)
            {
                throw new NotSupportedException("Only .docx documents can be opened.");
            }

            mPackage = File.ReadAllBytes(aFileName);
            using (ZipArchive lZip = new ZipArchive(new MemoryStream(mPackage), ZipArchiveMode.Read))
            {
                ZipArchiveEntry lEntry = lZip.GetEntry(MainPart) ?? throw new InvalidDataException("Not a Word document: " + aFileName);
                using (Stream lStream = lEntry.Open())
                {
                    mXml = XDocument.Load(lStream, LoadOptions.PreserveWhitespace);
                }
            }

            Bookmarks = new BookmarkCollection(this);
        }

        public BookmarkCollection Bookmarks { get; }

        internal XElement Body => (mXml ?? throw new ObjectDisposedException(nameof(Document))).Root.Element(W + "body");

        public void SaveToFile(string aFileName, FileFormat aFormat)
        {
            switch (aFormat)
            {
                case FileFormat.Docx:
                    SaveDocx(aFileName);
                    break;
                case FileFormat.PDF:
                    SavePdf(aFileName);
                    break;
                default:
                    throw new NotSupportedException("Saving as " + aFormat + " is not supported.");
            }
        }

        private void SaveDocx(string aFileName)
        {
            using (MemoryStream lOutput = new MemoryStream())
            {
                lOutput.Write(mPackage, 0, mPackage.Length);
                using (ZipArchive lZip = new ZipArchive(lOutput, ZipArchiveMode.Update, true))
                {
                    lZip.GetEntry(MainPart).Delete();
                    using (Stream lStream = lZip.CreateEntry(MainPart).Open())
                    {
                        mXml.Save(lStream, SaveOptions.DisableFormatting);
                    }
                }

                File.WriteAllBytes(aFileName, lOutput.ToArray());
            }
        }

        private void SavePdf(string aFileName)
        {
            using (FileStream lOutput = new FileStream(aFileName, FileMode.Create, FileAccess.Write))
            {
                P.Document lPdf = new P.Document(P.PageSize.A4, 56, 56, 56, 56);
                S.PdfWriter.GetInstance(lPdf, lOutput);
                lPdf.Open();
                bool lAny = false;
                foreach (XElement lBlock in Body.Elements())
                {
                    if (lBlock.Name == W + "p")
                    {
                        lPdf.Add(ToParagraph(lBlock));
                        lAny = true;
                    }
                    else if (lBlock.Name == W + "tbl")
                    {
                        foreach (XElement lRow in lBlock.Descendants(W + "tr"))
                        {
                            P.Paragraph lLine = new P.Paragraph();
                            foreach (XElement lCell in lRow.Elements(W + "tc"))
                            {
                                foreach (XElement lCellParagraph in lCell.Elements(W + "p"))
                                {
                                    foreach (P.Chunk lChunk in ToParagraph(lCellParagraph).Chunks)
                                    {
                                        lLine.Add(lChunk);
                                    }
                                }

                                lLine.Add(new P.Chunk("    "));
                            }

                            lPdf.Add(lLine);
                            lAny = true;
                        }
                    }
                }

                if (!lAny)
                {
                    lPdf.Add(new P.Paragraph(" "));
                }

                lPdf.Close();
            }
        }

        private static P.Paragraph ToParagraph(XElement aParagraph)
        {
            P.Paragraph lParagraph = new P.Paragraph();
            string lAlign = (string)aParagraph.Element(W + "pPr")?.Element(W + "jc")?.Attribute(W + "val");
            lParagraph.Alignment = lAlign == "center" ? P.Element.ALIGN_CENTER
                : lAlign == "right" || lAlign == "end" ? P.Element.ALIGN_RIGHT
                : lAlign == "both" ? P.Element.ALIGN_JUSTIFIED
                : P.Element.ALIGN_LEFT;
            foreach (XElement lRun in aParagraph.Descendants(W + "r"))
            {
                StringBuilder lText = new StringBuilder();
                foreach (XElement lPart in lRun.Elements())
                {
                    if (lPart.Name == W + "t")
                    {
                        lText.Append(lPart.Value);
                    }
                    else if (lPart.Name == W + "tab")
                    {
                        lText.Append("    ");
                    }
                    else if (lPart.Name == W + "br" || lPart.Name == W + "cr")
                    {
                        lText.Append('\n');
                    }
                }

                if (lText.Length > 0)
                {
                    lParagraph.Add(new P.Chunk(lText.ToString(), FontOf(lRun.Element(W + "rPr"))));
                }
            }

            if (lParagraph.Chunks.Count == 0)
            {
                lParagraph.Add(new P.Chunk(" ", FontOf(null)));
            }

            return lParagraph;
        }

        private static P.Font FontOf(XElement aRunProperties)
        {
            float lSize = 11;
            string lHalfPoints = (string)aRunProperties?.Element(W + "sz")?.Attribute(W + "val");
            if (lHalfPoints != null && int.TryParse(lHalfPoints, out int lValue))
            {
                lSize = lValue / 2f;
            }

            int lStyle = P.Font.NORMAL;
            if (IsOn(aRunProperties?.Element(W + "b")))
            {
                lStyle |= P.Font.BOLD;
            }

            if (IsOn(aRunProperties?.Element(W + "i")))
            {
                lStyle |= P.Font.ITALIC;
            }

            if (aRunProperties?.Element(W + "u") != null && (string)aRunProperties.Element(W + "u").Attribute(W + "val") != "none")
            {
                lStyle |= P.Font.UNDERLINE;
            }

            return new P.Font(P.Font.HELVETICA, lSize, lStyle);
        }

        private static bool IsOn(XElement aToggle)
        {
            if (aToggle == null)
            {
                return false;
            }

            string lValue = (string)aToggle.Attribute(W + "val");
            return lValue == null || (lValue != "0" && lValue != "false" && lValue != "off");
        }

        public void Close()
        {
            mXml = null;
            mPackage = null;
        }

        public void Dispose()
        {
            Close();
        }
    }
}
