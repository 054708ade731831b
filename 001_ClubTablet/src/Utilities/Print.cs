/*
 * Loads a PDF file with Spire.Pdf and sends it to print. Any failure while loading or printing is
 * caught and silently ignored.
 */
using System.Drawing.Printing;
using System.Runtime.InteropServices.ComTypes;
using Spire.Pdf;

namespace ClubTablet.Utilities
{
    public static class Print
    {
        public static void PrintToPdf(string pdf)
        {
            try
            {
                using (PdfDocument doc = new PdfDocument())
                {
                    doc.LoadFromFile(pdf);
                    doc.Print();
                }
            }
            catch
            {
            }
        }
    }
}
