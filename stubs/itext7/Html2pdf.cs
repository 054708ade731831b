// Stand-in for iText pdfHTML (iText.Html2pdf.*, iText.StyledXmlParser.Node), written from
// TorveNo's calls: the HTML is parsed and laid out by iTextSharp.LGPLv2.Core's HTML worker.
using System.Collections.Generic;
using System.IO;
using iText.Html2pdf.Attach;
using iText.Layout;
using iText.Layout.Element;
using iText.StyledXmlParser.Node;
using ST = iTextSharp.text;
using SP = iTextSharp.text.pdf;

namespace iText.StyledXmlParser.Node
{
    public interface IElementNode
    {
        string Name();
    }
}

namespace iText.Html2pdf.Attach
{
    public class ProcessorContext
    {
        internal ProcessorContext(ConverterProperties aProperties) { Properties = aProperties; }

        internal ConverterProperties Properties { get; }
    }

    public interface ITagWorker
    {
        IPropertyContainer GetElementResult();
    }

    public interface ITagWorkerFactory
    {
        ITagWorker GetTagWorker(IElementNode aTag, ProcessorContext aContext);
    }
}

namespace iText.Html2pdf.Attach.Impl
{
    public class DefaultTagWorkerFactory : ITagWorkerFactory
    {
        public ITagWorker GetTagWorker(IElementNode aTag, ProcessorContext aContext)
        {
            return GetCustomTagWorker(aTag, aContext) ?? new Tags.HtmlTagWorker(aTag, aContext);
        }

        public virtual ITagWorker GetCustomTagWorker(IElementNode aTag, ProcessorContext aContext)
        {
            return null;
        }
    }
}

namespace iText.Html2pdf.Attach.Impl.Tags
{
    /// <summary>
    /// The worker of the html element; its result holds the properties of the whole document.
    /// </summary>
    public class HtmlTagWorker : ITagWorker
    {
        private readonly DocumentProperties mResult = new DocumentProperties();

        public HtmlTagWorker(IElementNode aElement, ProcessorContext aContext) { }

        public IPropertyContainer GetElementResult() => mResult;

        private sealed class DocumentProperties : IPropertyContainer
        {
            private readonly Dictionary<int, object> mProperties = new Dictionary<int, object>();

            public void SetProperty(int aProperty, object aValue) => mProperties[aProperty] = aValue;
        }
    }
}

namespace iText.Html2pdf
{
    public class ConverterProperties
    {
        internal ITagWorkerFactory TagWorkerFactory { get; private set; }

        public ConverterProperties SetTagWorkerFactory(ITagWorkerFactory aFactory)
        {
            TagWorkerFactory = aFactory;
            return this;
        }
    }

    public static class HtmlConverter
    {
        private sealed class Node : IElementNode
        {
            private readonly string mName;
            public Node(string aName) { mName = aName; }
            public string Name() => mName;
        }

        private static List<ST.IElement> Parse(string aHtml)
        {
            using (var lReader = new StringReader(aHtml ?? string.Empty))
            {
                return new List<ST.IElement>(ST.html.simpleparser.HtmlWorker.ParseToList(lReader, new ST.html.simpleparser.StyleSheet()));
            }
        }

        /// <summary>
        /// The HTML laid out on A4 pages, written to the stream (which stays open).
        /// </summary>
        public static void ConvertToPdf(string aHtml, Stream aOutput, ConverterProperties aProperties = null)
        {
            aProperties?.TagWorkerFactory?.GetTagWorker(new Node("html"), new Attach.ProcessorContext(aProperties));
            var lDocument = new ST.Document(ST.PageSize.A4, 28, 28, 28, 28);
            SP.PdfWriter lWriter = SP.PdfWriter.GetInstance(lDocument, aOutput);
            lWriter.CloseStream = false;
            lDocument.Open();
            List<ST.IElement> lElements = Parse(aHtml);
            if (lElements.Count == 0) lDocument.Add(new ST.Chunk(" "));
            foreach (ST.IElement lElement in lElements) lDocument.Add(lElement);
            lDocument.Close();
        }

        /// <summary>
        /// The HTML as elements to add to a layout document.
        /// </summary>
        public static IList<IElement> ConvertToElements(string aHtml)
        {
            var lResult = new List<IElement>();
            foreach (ST.IElement lElement in Parse(aHtml)) lResult.Add(new HtmlBlock(lElement));
            return lResult;
        }
    }
}
