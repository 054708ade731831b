using System;
using System.Text;

namespace Drabezo.TorveNo.BusinessLayer
{
    /// <summary>Bouwt een CSV-bestand veilig op (escaping van ; " en regeleinden)</summary>
    public class CsvBuilder
    {
        /// <summary>
        /// Separator placed between values and checked by Escape; a value containing it is quoted
        /// so the column count stays fixed.
        /// </summary>
        private readonly char mDelimiter;
        private readonly StringBuilder mSb = new StringBuilder();

        public CsvBuilder(char aDelimiter = ';')
        {
            mDelimiter = aDelimiter;
        }

        /// <summary>Voegt een rij toe. Elke waarde wordt omgezet naar string.</summary>
        public void AddRow(params object[] aValues)
        {
            for (int i = 0; i < aValues.Length; i++)
            {
                if (i > 0) mSb.Append(mDelimiter);
                // A null value becomes an empty field, so the row keeps its column positions.
                mSb.Append(Escape(aValues[i]?.ToString() ?? string.Empty));
            }
            // Rows always end in CRLF, the line ending CSV readers expect, even when a field holds
            // a bare LF inside quotes.
            mSb.Append("\r\n");
        }

        private string Escape(string aValue)
        {
            // Quoten als de waarde het delimiter, een aanhalingsteken of een regeleinde bevat
            if (aValue.IndexOf(mDelimiter) < 0 && aValue.IndexOf('"') < 0 && aValue.IndexOf('\r') < 0 && aValue.IndexOf('\n') < 0)
            {
                return aValue;
            }
            // Embedded quotes are doubled, as CSV requires: a value a"b becomes "a""b".
            return "\"" + aValue.Replace("\"", "\"\"") + "\"";
        }

        public override string ToString()
        {
            return mSb.ToString();
        }

        /// <summary>Geeft de inhoud als UTF-8 met BOM, zodat Excel de tekens goed leest</summary>
        public byte[] ToUtf8Bytes()
        {
            // UTF-8 byte order mark; without it Excel reads accented characters in the wrong code
            // page.
            byte[] aBom = new byte[] { 0xEF, 0xBB, 0xBF };
            byte[] aContent = Encoding.UTF8.GetBytes(mSb.ToString());
            byte[] aResult = new byte[aBom.Length + aContent.Length];
            aBom.CopyTo(aResult, 0);
            aContent.CopyTo(aResult, aBom.Length);
            return aResult;
        }
    }
}
