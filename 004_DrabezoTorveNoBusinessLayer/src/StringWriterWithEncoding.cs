using System.IO;
using System.Text;

namespace Drabezo.TorveNo.BusinessLayer
{
    /// <summary>
    /// A StringWriter that reports the encoding it is given (UTF-8 unless told otherwise), so an
    /// XmlWriter writing into it declares that encoding instead of UTF-16.
    /// </summary>
    public class StringWriterWithEncoding : StringWriter
    {
        private readonly Encoding mEncoding;

        public StringWriterWithEncoding() : this(Encoding.UTF8)
        {
        }

        public StringWriterWithEncoding(Encoding aEncoding)
        {
            mEncoding = aEncoding;
        }

        public override Encoding Encoding => mEncoding;
    }
}
