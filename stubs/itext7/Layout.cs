// Stand-in for iText 7 layout (iText.Layout.*), written from TorveNo's calls: the elements are
// collected and handed on to iTextSharp.LGPLv2.Core, which lays them out and writes the PDF.
using System;
using System.Collections.Generic;
using iText.IO.Image;
using iText.Kernel.Colors;
using iText.Kernel.Font;
using iText.Kernel.Geom;
using iText.Kernel.Pdf;
using iText.Layout.Borders;
using iText.Layout.Element;
using iText.Layout.Properties;
using ST = iTextSharp.text;
using SP = iTextSharp.text.pdf;

namespace iText.Layout.Properties
{
    public enum TextAlignment { LEFT, CENTER, RIGHT, JUSTIFIED }

    public enum HorizontalAlignment { LEFT, CENTER, RIGHT }

    public enum AreaBreakType { NEXT_AREA, NEXT_PAGE, LAST_PAGE }

    public static class Property
    {
        public const int COLLAPSING_MARGINS = 8;
    }
}

namespace iText.Layout.Borders
{
    public class Border
    {
        internal readonly int Sides;

        private Border(int aSides) { Sides = aSides; }

        public static readonly Border NO_BORDER = null;
    }
}

namespace iText.Layout
{
    public interface IPropertyContainer
    {
        void SetProperty(int aProperty, object aValue);
    }

    /// <summary>
    /// The page layout of a PdfDocument: elements are written through iTextSharp as they are added.
    /// </summary>
    public class Document : IDisposable
    {
        private readonly PdfDocument mPdf;
        private readonly ST.Document mDocument;
        private SP.PdfWriter mWriter;

        public Document(PdfDocument aPdf, PageSize aPageSize)
        {
            mPdf = aPdf;
            mDocument = new ST.Document(aPageSize.Inner);
            aPdf.Layout = this;
        }

        internal int PageCount => mWriter == null ? 0 : mWriter.PageNumber;

        public void SetMargins(float aTop, float aRight, float aBottom, float aLeft)
        {
            mDocument.SetMargins(aLeft, aRight, aTop, aBottom);
        }

        private ST.Document Open()
        {
            if (mWriter == null)
            {
                mWriter = SP.PdfWriter.GetInstance(mDocument, mPdf.Writer.Output);
                mWriter.CloseStream = false;
                mDocument.Open();
            }
            return mDocument;
        }

        public Document Add(IBlockElement aElement)
        {
            Open().Add(aElement.ToElement());
            return this;
        }

        public Document Add(Image aImage)
        {
            Open().Add(aImage.ToElement());
            return this;
        }

        public Document Add(AreaBreak aBreak)
        {
            Open().NewPage();
            return this;
        }

        public void Close()
        {
            if (mDocument.IsOpen()) { mDocument.Close(); }
            else if (mWriter == null) { Open(); mDocument.Add(new ST.Chunk(" ")); mDocument.Close(); }
        }

        public void Dispose() => Close();
    }
}

namespace iText.Layout.Element
{
    public interface IElement : IPropertyContainer
    {
    }

    public interface IBlockElement : IElement
    {
        ST.IElement ToElement();
    }

    /// <summary>
    /// The common settings of the elements; properties without an equivalent are kept only.
    /// </summary>
    public abstract class BlockElement<T> : IBlockElement where T : BlockElement<T>
    {
        protected readonly Dictionary<int, object> Properties = new Dictionary<int, object>();
        protected TextAlignment? Alignment;
        protected HorizontalAlignment? HAlignment;
        protected float MarginTop, MarginRight, MarginBottom, MarginLeft;

        public void SetProperty(int aProperty, object aValue) => Properties[aProperty] = aValue;

        public T SetTextAlignment(TextAlignment aAlignment) { Alignment = aAlignment; return (T)this; }

        public T SetHorizontalAlignment(HorizontalAlignment aAlignment) { HAlignment = aAlignment; return (T)this; }

        public T SetMarginTop(float aValue) { MarginTop = aValue; return (T)this; }

        public T SetMarginRight(float aValue) { MarginRight = aValue; return (T)this; }

        public T SetMarginBottom(float aValue) { MarginBottom = aValue; return (T)this; }

        public T SetMarginLeft(float aValue) { MarginLeft = aValue; return (T)this; }

        protected static int ToAlign(TextAlignment? aText, HorizontalAlignment? aHorizontal)
        {
            if (aText == TextAlignment.CENTER || aHorizontal == HorizontalAlignment.CENTER) return ST.Element.ALIGN_CENTER;
            if (aText == TextAlignment.RIGHT || aHorizontal == HorizontalAlignment.RIGHT) return ST.Element.ALIGN_RIGHT;
            if (aText == TextAlignment.JUSTIFIED) return ST.Element.ALIGN_JUSTIFIED;
            return ST.Element.ALIGN_LEFT;
        }

        public abstract ST.IElement ToElement();
    }

    public class Paragraph : BlockElement<Paragraph>
    {
        private readonly string mText;
        private float mFontSize = 12f;
        private Color mColor;
        private PdfFont mFont;

        public Paragraph(string aText) { mText = aText ?? string.Empty; }

        public Paragraph SetFontSize(float aSize) { mFontSize = aSize; return this; }

        public Paragraph SetFontColor(Color aColor) { mColor = aColor; return this; }

        public Paragraph SetFont(PdfFont aFont) { mFont = aFont; return this; }

        public override ST.IElement ToElement()
        {
            SP.BaseFont lBase = mFont?.Inner ?? SP.BaseFont.CreateFont(SP.BaseFont.HELVETICA, SP.BaseFont.CP1252, SP.BaseFont.NOT_EMBEDDED);
            var lFont = new ST.Font(lBase, mFontSize, ST.Font.NORMAL, mColor?.Inner ?? ST.BaseColor.Black);
            return new ST.Paragraph(mText, lFont)
            {
                Alignment = ToAlign(Alignment, HAlignment),
                IndentationLeft = MarginLeft,
                IndentationRight = MarginRight,
                SpacingBefore = Math.Max(0, MarginTop),
                SpacingAfter = Math.Max(0, MarginBottom)
            };
        }
    }

    public class Image : BlockElement<Image>
    {
        private readonly ImageData mData;
        private float? mFitWidth, mFitHeight, mWidth;

        public Image(ImageData aData) { mData = aData; }

        public void ScaleToFit(float aWidth, float aHeight) { mFitWidth = aWidth; mFitHeight = aHeight; }

        public Image SetWidth(float aWidth) { mWidth = aWidth; return this; }

        public override ST.IElement ToElement()
        {
            ST.Image lImage = ST.Image.GetInstance(mData.Bytes);
            if (mFitWidth.HasValue) lImage.ScaleToFit(mFitWidth.Value, mFitHeight.Value);
            if (mWidth.HasValue) lImage.ScaleAbsolute(mWidth.Value, lImage.Height * mWidth.Value / lImage.Width);
            lImage.Alignment = ToAlign(Alignment, HAlignment);
            return lImage;
        }
    }

    public class Cell : BlockElement<Cell>
    {
        private readonly int mRowspan, mColspan;
        private readonly List<IBlockElement> mContent = new List<IBlockElement>();
        private bool mNoBorder;
        private float? mPadding;

        public Cell(int aRowspan, int aColspan) { mRowspan = aRowspan; mColspan = aColspan; }

        public Cell Add(IBlockElement aElement) { mContent.Add(aElement); return this; }

        public Cell Add(Image aImage) { mContent.Add(aImage); return this; }

        public Cell SetBorder(Border aBorder) { mNoBorder = aBorder == null; return this; }

        public Cell SetPadding(float aPadding) { mPadding = aPadding; return this; }

        public override ST.IElement ToElement() => ToCell();

        internal SP.PdfPCell ToCell()
        {
            var lCell = new SP.PdfPCell { Colspan = mColspan, Rowspan = mRowspan, HorizontalAlignment = ToAlign(Alignment, HAlignment) };
            if (mNoBorder) lCell.Border = ST.Rectangle.NO_BORDER;
            if (mPadding.HasValue) lCell.Padding = mPadding.Value;
            foreach (IBlockElement lElement in mContent) lCell.AddElement(lElement.ToElement());
            return lCell;
        }
    }

    public class Table : BlockElement<Table>
    {
        private readonly int mColumns;
        private readonly List<Cell> mCells = new List<Cell>();
        private bool mFullWidth;

        public Table(int aColumns) { mColumns = aColumns; }

        public Table UseAllAvailableWidth() { mFullWidth = true; return this; }

        public Table AddCell(Cell aCell) { mCells.Add(aCell); return this; }

        public override ST.IElement ToElement()
        {
            var lTable = new SP.PdfPTable(mColumns) { WidthPercentage = mFullWidth ? 100f : 80f };
            foreach (Cell lCell in mCells) lTable.AddCell(lCell.ToCell());
            lTable.CompleteRow();
            return lTable;
        }
    }

    public class AreaBreak : IElement
    {
        public AreaBreak(AreaBreakType aType) { Type = aType; }

        public AreaBreakType Type { get; }

        public void SetProperty(int aProperty, object aValue) { }
    }

    /// <summary>
    /// An element made by the HTML converter; iTextSharp's own element is handed on as it is.
    /// </summary>
    public class HtmlBlock : IBlockElement
    {
        private readonly ST.IElement mElement;

        internal HtmlBlock(ST.IElement aElement) { mElement = aElement; }

        public void SetProperty(int aProperty, object aValue) { }

        public ST.IElement ToElement() => mElement;
    }
}
