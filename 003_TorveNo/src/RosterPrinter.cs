/*
 * Prints a table on A4 with System.Drawing.Printing, either to a printer chosen in the Windows
 * print dialog or to a PDF file through "Microsoft Print to PDF", which is opened afterwards.
 * Fonts, brushes and the pen are created once and shared by the PrintPage handler. That handler
 * lays out each page: the title with right-hand notes, the subtitle, a shaded header row, then as
 * many rows as fit. A captured row counter carries over between pages, and BeginPrint resets it.
 * The method returns true once the document has been printed, and false on cancel, when no printer
 * is available, or on an error.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Printing;
using System.Linq;
using System.Windows;

namespace TorveNo;

/// <summary>
/// Drukt een tabel (uurrooster) op A4 af via System.Drawing.Printing.
/// Als PDF gaat het via "Microsoft Print to PDF" naar een bestand,
/// dat daarna geopend wordt.
/// </summary>
internal static class RosterPrinter
{
    /// <summary>
    /// aWidths are relative column proportions. A row that is a single "#" string prints as a group
    /// heading, and a trailing "!" element marks a bold totals row. aRight holds optional lines
    /// right-aligned at the top, and aFooter is "left|right".
    /// </summary>
    public static bool PrintTable(Window aOwner, Drabezo.TorveNo.BusinessLayer.ConnectedUser aUser,
        string aTitle, string aSubtitle, string[] aHeads, float[] aWidths,
        List<string[]> aLines, string aFooter, bool aLandscape, bool aPdf, string[]? aRight = null)
    {
        string? lFile = null;
        if (aPdf)
        {
            // Requires an exact printer name match.
            bool lHasPdf = System.Drawing.Printing.PrinterSettings.InstalledPrinters
                .Cast<string>().Any(p => p == "Microsoft Print to PDF");
            if (!lHasPdf)
            {
                MessageDialog.Warn(aOwner,
                    T.Or("msgnopdfprinter", "De printer \"Microsoft Print to PDF\" is niet geïnstalleerd op deze pc."));
                return false;
            }
            // The suggested file name is the title plus ".pdf".
            var lDialog = new Microsoft.Win32.SaveFileDialog
            {
                FileName = aTitle + ".pdf",
                DefaultExt = ".pdf",
                Filter = "PDF (*.pdf)|*.pdf",
            };
            // Canceling the save dialog ends the call before anything is built.
            if (lDialog.ShowDialog(aOwner) != true)
                return false;
            lFile = lDialog.FileName;
        }
        else if (!AppPrint.HasPrinters(aOwner))
        {
            return false;
        }

        // These objects live until the method returns; Print runs the PrintPage handler
        // synchronously before then.
        using var fTitle = new Font("Segoe UI", 15, System.Drawing.FontStyle.Bold);
        using var fSub = new Font("Segoe UI", 9.5f);
        using var fHead = new Font("Segoe UI", 8.5f, System.Drawing.FontStyle.Bold);
        using var fCell = new Font("Segoe UI", 8.5f);
        using var fBold = new Font("Segoe UI", 8.5f, System.Drawing.FontStyle.Bold);
        using var fItalic = new Font("Segoe UI", 8.5f, System.Drawing.FontStyle.Italic);
        using var fSmall = new Font("Segoe UI", 8f);
        using var lGrey = new SolidBrush(Color.FromArgb(82, 96, 109));
        using var lHeadBack = new SolidBrush(Color.FromArgb(238, 241, 244));
        using var lLine = new Pen(Color.FromArgb(154, 165, 177), 0.6f);

        try
        {
            using var lDoc = new PrintDocument { DocumentName = aTitle };
            lDoc.DefaultPageSettings.Landscape = aLandscape;
            // Margins are in hundredths of an inch, so each side is 0.4 inch.
            lDoc.DefaultPageSettings.Margins = new Margins(40, 40, 40, 40);
            try
            {
                // A4 is chosen only if the printer lists it; any error leaves the size to the
                // printer.
                var lA4 = lDoc.PrinterSettings.PaperSizes.Cast<PaperSize>()
                    .FirstOrDefault(s => s.Kind == PaperKind.A4);
                if (lA4 != null)
                    lDoc.DefaultPageSettings.PaperSize = lA4;
            }
            catch
            {
                // de printer bepaalt zelf het formaat
            }
            if (lFile != null)
            {
                // The file name is set here, so the PDF printer writes straight to the chosen
                // path.
                lDoc.PrinterSettings.PrinterName = "Microsoft Print to PDF";
                lDoc.PrinterSettings.PrintToFile = true;
                lDoc.PrinterSettings.PrintFileName = lFile;
            }

            // Index of the next row still to print, shared across the PrintPage calls.
            int lNext = 0;
            lDoc.BeginPrint += (_, _) => lNext = 0;
            lDoc.PrintPage += (_, ev) =>
            {
                var lGraphics = ev.Graphics!;
                var lBounds = ev.MarginBounds;

                // titel + subkopje
                float lTop = lBounds.Top;
                lGraphics.DrawString(aTitle, fTitle, Brushes.Black, lBounds.Left, lTop);
                if (aRight != null)
                {
                    // The notes stack downward from 2 units below the top, each aligned to the
                    // right margin, beside the title.
                    float lRightTop = lTop + 2;
                    foreach (var lText in aRight.Where(x => !string.IsNullOrEmpty(x)))
                    {
                        var lSize = lGraphics.MeasureString(lText, fSmall);
                        lGraphics.DrawString(lText, fSmall, lGrey,
                            lBounds.Right - lSize.Width, lRightTop);
                        lRightTop += lSize.Height;
                    }
                }
                // The subtitle goes under the title, followed by a 12-unit gap before the table.
                lTop += fTitle.GetHeight(lGraphics) + 2;
                lGraphics.DrawString(aSubtitle ?? string.Empty, fSub, lGrey, lBounds.Left, lTop);
                lTop += fSub.GetHeight(lGraphics) + 12;

                // kolommen volgens de verhoudingen
                float lTotal = aWidths.Sum();
                var lCols = new float[aWidths.Length + 1];
                lCols[0] = lBounds.Left;
                for (int i = 0; i < aWidths.Length; i++)
                    lCols[i + 1] = lCols[i] + lBounds.Width * aWidths[i] / lTotal;

                float lPadH = 5;
                // Header height is the font height plus 5 units of padding above and below.
                float lHeadH = fHead.GetHeight(lGraphics) + lPadH * 2;
                lGraphics.FillRectangle(lHeadBack, lBounds.Left, lTop, lBounds.Width, lHeadH);
                // Header text stays on one line with an ellipsis, inset 4 units on each side.
                for (int i = 0; i < aHeads.Length && i < aWidths.Length; i++)
                    lGraphics.DrawString(aHeads[i], fHead, Brushes.Black,
                        new RectangleF(lCols[i] + 4, lTop + lPadH, lCols[i + 1] - lCols[i] - 8, lHeadH),
                        new StringFormat { Trimming = StringTrimming.EllipsisCharacter, FormatFlags = StringFormatFlags.NoWrap });
                lGraphics.DrawRectangle(lLine, lBounds.Left, lTop, lBounds.Width, lHeadH);
                // Kept for the vertical lines and for the first-row check below.
                float lTableTop = lTop;
                lTop += lHeadH;

                // Leaves room for the footer in the small font, plus 10 units.
                float lBottom = lBounds.Bottom - fSmall.GetHeight(lGraphics) - 10;
                while (lNext < aLines.Count)
                {
                    var lLineData = aLines[lNext];
                    // Group rows have exactly one element starting with "#". Totals rows have more
                    // elements than there are headers, with "!" last.
                    bool lGroup = lLineData.Length == 1 && lLineData[0].StartsWith("#");
                    bool lTotals = lLineData.Length > aHeads.Length
                        && lLineData[lLineData.Length - 1] == "!";

                    float lRowH;
                    if (lGroup)
                    {
                        lRowH = fBold.GetHeight(lGraphics) + lPadH * 2;
                    }
                    else
                    {
                        lRowH = fCell.GetHeight(lGraphics) + lPadH * 2;
                        // The row height comes from the tallest wrapped cell. Markers are removed
                        // before measuring, and the width is at least 10.
                        for (int i = 0; i < aHeads.Length && i < lLineData.Length; i++)
                        {
                            string lT = (lLineData[i] ?? string.Empty)
                                .Replace("~", string.Empty);
                            var lSize = lGraphics.MeasureString(lT, fCell,
                                (int)Math.Max(10, lCols[i + 1] - lCols[i] - 8));
                            lRowH = Math.Max(lRowH, lSize.Height + lPadH * 2);
                        }
                    }
                    // past de rij niet meer, dan naar de volgende pagina (minstens één rij per pagina)
                    if (lTop + lRowH > lBottom && lTop > lTableTop + lHeadH)
                        break;

                    if (lGroup)
                    {
                        // The "#" is dropped and the label is drawn in bold from the first column,
                        // with no clipping rectangle.
                        lGraphics.DrawString(lLineData[0].Substring(1), fBold, Brushes.Black,
                            lCols[0] + 4, lTop + lPadH);
                    }
                    else
                    {
                        for (int i = 0; i < aHeads.Length && i < lLineData.Length; i++)
                        {
                            string lT = lLineData[i] ?? string.Empty;
                            // Bold is used for totals rows, the first column and the last column.
                            var lFont = lTotals || i == 0 || i == aHeads.Length - 1 ? fBold : fCell;
                            // A leading "~" turns the whole cell italic. A "~" after a newline is
                            // only removed, so a mixed cell keeps its normal font.
                            if (lT.StartsWith("~"))
                            {
                                lFont = fItalic;
                                lT = lT.Replace("~", string.Empty);
                            }
                            else if (lT.Contains("\n~"))
                            {
                                lT = lT.Replace("~", string.Empty);
                            }
                            var lFormat = new StringFormat
                            {
                                Trimming = StringTrimming.EllipsisWord,
                            };
                            // The last column is right-aligned when there are more than two
                            // columns.
                            if (i == aHeads.Length - 1 && aHeads.Length > 2)
                                lFormat.Alignment = StringAlignment.Far;
                            lGraphics.DrawString(lT, lFont, Brushes.Black,
                                new RectangleF(lCols[i] + 4, lTop + lPadH,
                                    lCols[i + 1] - lCols[i] - 8, lRowH - 6),
                                lFormat);
                        }
                    }
                    // A horizontal rule under each row.
                    lGraphics.DrawLine(lLine, lBounds.Left, lTop + lRowH,
                        lBounds.Right, lTop + lRowH);
                    lTop += lRowH;
                    lNext++;
                }
                // verticale lijnen per kolom
                for (int i = 0; i <= aWidths.Length; i++)
                    lGraphics.DrawLine(lLine, lCols[i], lTableTop, lCols[i], lTop);

                // The footer prints only on the final page, right under the last row.
                ev.HasMorePages = lNext < aLines.Count;
                if (!ev.HasMorePages && !string.IsNullOrEmpty(aFooter))
                {
                    // Part 0 is drawn left in grey; part 1, if present, is right-aligned in bold.
                    var lParts = aFooter.Split('|');
                    lGraphics.DrawString(lParts[0], fSmall, lGrey, lBounds.Left, lTop + 8);
                    if (lParts.Length > 1)
                    {
                        var lSize = lGraphics.MeasureString(lParts[1], fBold);
                        lGraphics.DrawString(lParts[1], fBold, Brushes.Black,
                            lBounds.Right - lSize.Width, lTop + 8);
                    }
                }
            };

            // The print dialog appears only for paper printing; canceling it returns false.
            if (lFile == null)
            {
                using var lDialog = new System.Windows.Forms.PrintDialog
                {
                    UseEXDialog = true,
                    Document = lDoc,
                };
                if (lDialog.ShowDialog() != System.Windows.Forms.DialogResult.OK)
                    return false;
            }
            lDoc.Print();

            if (lFile != null)
            {
                try
                {
                    // Opens the PDF with its default application; a failure here is ignored, since
                    // the file is already saved.
                    System.Diagnostics.Process.Start(
                        new System.Diagnostics.ProcessStartInfo(lFile) { UseShellExecute = true });
                }
                catch
                {
                    // openen mislukt; het bestand is wel bewaard
                }
            }
            return true;
        }
        catch (Exception lEx)
        {
            // Any error during setup or printing is logged, shown to the user, and reported as
            // false.
            DebugLog.Warn($"rooster: afdrukken: {lEx}", "Roster");
            MessageDialog.Warn(aOwner, lEx.Message);
            return false;
        }
    }
}
