/*
 * Builds an A4 reservation printout and shows it in a print preview. Callers use the public static
 * helpers to put together a ReservationPrintDocument of sections and rows, then hand it to
 * Preview, which binds a private instance to a PrintDocument. The first PrintPage call runs
 * Paginate, which splits every section into chunks of rows per page. Each page then draws the
 * header, the summary and note on the first page only, its chunks, and a footer with the page
 * count. The instance fields _pages and _page carry that state between PrintPage calls, and
 * BeginPrint clears them so every new preview or print run starts over.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Printing;
using System.IO;
using System.Linq;
using Drabezo.TorveNo.BusinessLayer;
using Drabezo.Utilities.General;
using PreviewDialog = System.Windows.Forms.PrintPreviewDialog;
using DrawRect = System.Drawing.RectangleF;

namespace TorveNo
{
    /// <summary>Drukt de reservaties van agendaposten af op A4: een kop met logo, een optionele samenvatting en notitie, per post een balk met de uren en de bezetting, daaronder de reservaties (lidnr., naam, opmerking, aanwezigheid) en een voettekst.</summary>
    internal sealed class ReservationPrint
    {
        /// <summary>
        /// Shows the preview modally and reports any failure to the user rather than throwing.
        /// </summary>
        public static void Preview(System.Windows.Window aOwner, ConnectedUser aUser, ReservationPrintDocument aDoc)
        {
            // Stops with a warning when no printer is installed, before any print objects are
            // created.
            if (PrinterSettings.InstalledPrinters.Count == 0)
            {
                MessageDialog.Warn(aOwner, T.Or("msgNoPrinters", "Er is geen printer geïnstalleerd."));
                return;
            }
            try
            {
                ReservationPrint lPrint = new ReservationPrint(aUser, aDoc);
                using PrintDocument lPD = new PrintDocument();
                // Falls back to the title when DocumentName is null or empty.
                lPD.DocumentName = string.IsNullOrEmpty(aDoc.DocumentName) ? aDoc.Title : aDoc.DocumentName;
                using PreviewDialog lDlg = new PreviewDialog { ShowIcon = false, Document = lPD, Width = 1000, Height = 900, UseAntiAlias = true };
                // Margins are given in hundredths of an inch, so 55 is roughly 14 mm.
                lPD.DefaultPageSettings.Margins = new Margins(55, 55, 50, 45);
                try
                {
                    // Uses A4 only if the printer lists it; otherwise the printer's default paper
                    // stays in place.
                    PaperSize lA4 = lPD.PrinterSettings.PaperSizes.Cast<PaperSize>().FirstOrDefault(aPaper => aPaper.Kind == PaperKind.A4);
                    // Any failure while reading the paper sizes is swallowed, so the preview still
                    // opens with the default paper.
                    if (lA4 != null) { lPD.DefaultPageSettings.PaperSize = lA4; }
                }
                catch { }
                // Resetting here makes a second run, such as printing from the preview window,
                // paginate again and start at page 0 instead of past the last page.
                lPD.BeginPrint += (_, _) => { lPrint._pages = null; lPrint._page = 0; };
                lPD.PrintPage += lPrint.PrintPage;
                // Blocks until the dialog closes; the using declarations then dispose the dialog
                // and the document.
                lDlg.ShowDialog();
            }
            catch (Exception lEx)
            {
                // Logs the full exception but shows the user only its message.
                DebugLog.Warn("reservaties afdrukken: " + lEx, "Print");
                MessageDialog.Warn(aOwner, lEx.Message);
            }
        }

        #region Bouwstenen voor aanroepers

        /// <summary>“19:30 – 20:50”.</summary>
        public static string Hours(DateTime aStart, DateTime aStop)
        {
            // Uses 24-hour "HH:mm" on both ends, joined by an en dash with spaces.
            return aStart.ToString("HH:mm") + " – " + aStop.ToString("HH:mm");
        }

        /// <summary>Voegt tekstdelen samen met een scheidingsteken, zonder lege delen.</summary>
        public static string Join(params string[] aParts)
        {
            // Drops null, empty and whitespace parts, so Join("a", null, " ", "b") gives "a  ·  b"
            // and Join() gives an empty string.
            return string.Join("  ·  ", aParts.Where(aPart => !string.IsNullOrWhiteSpace(aPart)));
        }

        /// <summary>De kleur van een blok voor op papier: de bezet-kleur, anders de achtergrond. Geen blok, een doorzichtige of (bijna) witte kleur geeft <see cref="DefaultAccent"/>.</summary>
        public static Color AccentOf(PlannerBlock aBlock)
        {
            // A missing block gets the neutral grey accent.
            if (aBlock == null) { return DefaultAccent; }
            // The busy colour wins when it is set; otherwise the block's background is used.
            System.Windows.Media.Color lColor = aBlock.Busy ?? aBlock.Back;
            // A fully transparent colour, or one with every channel above 235, would barely show
            // on paper, so it is replaced; for example (240,240,240) becomes DefaultAccent.
            if (lColor.A == 0 || (lColor.R > 235 && lColor.G > 235 && lColor.B > 235)) { return DefaultAccent; }
            // Alpha is dropped, so a half-transparent (128,200,100,50) prints as opaque
            // (200,100,50).
            return Color.FromArgb(lColor.R, lColor.G, lColor.B);
        }

        /// <summary>De kolommen voor reservaties: lidnummer, naam en opmerking.</summary>
        public static List<ReservationPrintColumn> BookingColumns()
        {
            // The weights add up to 1.0, but ColumnXs divides by their sum, so only their ratios
            // matter.
            List<ReservationPrintColumn> lColumns = new List<ReservationPrintColumn>();
            lColumns.Add(new ReservationPrintColumn { Header = T.Or("lblPrintMemberNo", "Lidnr."), Weight = 0.12f, Muted = true });
            lColumns.Add(new ReservationPrintColumn { Header = T.Or("lblPrintName", "Naam"), Weight = 0.48f });
            lColumns.Add(new ReservationPrintColumn { Header = T.Or("lblPrintAnswer", "Opmerking"), Weight = 0.40f, Muted = true });
            return lColumns;
        }

        /// <summary>Een reservatierij in <see cref="BookingColumns"/>; een proefinschrijving krijgt "L-" voor haar nummer, en een aantal plaatsen verschillend van 1 komt achter de naam.</summary>
        public static ReservationPrintRow BookingRow(int aMemberId, int aSaleId, string aName, int aQuantity, bool aPresent, string aAnswer)
        {
            // The suffix is built with leading spaces and is trimmed only when drawn in DrawRow.
            string lSuffix = string.Empty;
            if (aSaleId > 0)
            {
                // A positive sale id marks the row as a free-trial registration.
                lSuffix = lSuffix + "  " + T.Get("lblFreeTrialRegistration");
            }
            // Any quantity other than 1 is shown, including 0; with 3 places the suffix ends in
            // the pluralised label followed by " 3".
            if (aQuantity != 1)
            {
                lSuffix = lSuffix + "  " + Drabezo.TorveNo.BusinessLayer.ClubUtilities.ResolvePlural(T.Get("lblPlaces"), aQuantity) + " " + aQuantity;
            }
            ReservationPrintRow lRow = new ReservationPrintRow();
            // The first cell is "L-" plus the sale id for a sale, otherwise the member id when it
            // is positive, else empty; an empty name prints as "-".
            lRow.Cells = new string[] { aSaleId > 0 ? "L-" + aSaleId : aMemberId > 0 ? aMemberId.ToString() : string.Empty, string.IsNullOrEmpty(aName) ? "-" : aName, aAnswer ?? string.Empty };
            // Stores an empty suffix when the suffix holds nothing but spaces, so DrawRow draws no
            // suffix.
            lRow.Suffix = lSuffix.Trim().Length > 0 ? lSuffix : string.Empty;
            lRow.Present = aPresent;
            return lRow;
        }

        /// <summary>Een activiteitpost met zijn reservaties: uren, titel, details (medewerker, zaal, wachtlijst, geannuleerd) en de bezetting.</summary>
        public static ReservationPrintSection ActivitySection(CalendarItem aItem, string aEmployee, string aRoom, int aWaiting, Color aAccent, List<ReservationPrintRow> aRows, int aBooked)
        {
            // A positive MaxReservations means the item has a capacity, which changes both the
            // count text and its label.
            bool lHasCapacity = aItem.MaxReservations > 0;
            ReservationPrintSection lSection = new ReservationPrintSection();
            lSection.Start = aItem.StartTime;
            lSection.Stop = aItem.StopTime;
            lSection.Title = aItem.Description ?? string.Empty;
            // Each optional part is passed as null when absent, so Join leaves it out together
            // with its separator.
            lSection.Details = Join(string.IsNullOrWhiteSpace(aEmployee) ? null : T.Get("lblEmployee") + ": " + aEmployee.Trim(), aRoom, aWaiting > 0 ? T.Or("lblPrintWaitingList", "wachtlijst") + ": " + aWaiting : null, aItem.Cancelled ? T.Or("lblPrintCancelled", "geannuleerd") : null);
            lSection.Accent = aAccent;
            // With capacity this reads like "5 / 12"; without capacity it is just "5".
            lSection.Count = lHasCapacity ? aBooked + " / " + aItem.MaxReservations : aBooked.ToString();
            // The label is pluralised on the capacity when there is one, otherwise on the number
            // booked.
            lSection.CountLabel = Drabezo.TorveNo.BusinessLayer.ClubUtilities.ResolvePlural(lHasCapacity ? T.Or("lblPrintPlacesBooked", "plaatsen geboekt") : T.Or("lblPrintBooked", "geboekt"), lHasCapacity ? aItem.MaxReservations : aBooked);
            lSection.Rows = aRows;
            return lSection;
        }

        /// <summary>Een afdruk voor één activiteitpost.</summary>
        public static ReservationPrintDocument ActivityDocument(CalendarItem aItem, string aCalendar, ReservationPrintSection aSection)
        {
            // Builds a document with a single section whose title is the item description.
            ReservationPrintDocument lDoc = new ReservationPrintDocument();
            lDoc.Title = aItem.Description ?? string.Empty;
            // The subtitle joins the long date, the hour range and the calendar name, and skips an
            // empty calendar name.
            lDoc.Subtitle = Join(aItem.StartTime.ToString("dddd d MMMM yyyy"), Hours(aItem.StartTime, aItem.StopTime), aCalendar);
            lDoc.DocumentName = T.Get("lblReservationsFor", aItem.Description, aItem.StartTime.ToShortDateString() + " " + aItem.StartTime.ToShortTimeString(), "");
            lDoc.Note = aItem.Note;
            lDoc.Columns = BookingColumns();
            // Column 1 is the name column, so the row suffix is drawn next to the name.
            lDoc.MainColumn = 1;
            lDoc.Sections = new List<ReservationPrintSection> { aSection };
            return lDoc;
        }
        #endregion

        #region Paginering

        /// <summary>
        /// Used by the logo and the footer; it may be null, and every use goes through
        /// null-conditional access.
        /// </summary>
        private readonly ConnectedUser _user;
        private readonly ReservationPrintDocument _doc;
        /// <summary>
        /// Captured once, so every page shows the same print time.
        /// </summary>
        private readonly DateTime _printedOn;
        /// <summary>
        /// Null until the first PrintPage call; one list of chunks per page.
        /// </summary>
        private List<List<Chunk>> _pages;
        /// <summary>
        /// Zero-based index of the page PrintPage draws next; DrawFooter reads it before it is
        /// increased.
        /// </summary>
        private int _page;

        private ReservationPrint(ConnectedUser aUser, ReservationPrintDocument aDoc)
        {
            _user = aUser;
            _doc = aDoc;
            // Falls back to the local clock when the user is null or when reading its time throws.
            try { _printedOn = aUser?.Now ?? DateTime.Now; }
            catch { _printedOn = DateTime.Now; }
        }

        #endregion

        #region Afdrukken
        /// <summary>Wat er op één pagina komt: een bereik rijen (<see cref="From"/> tot <see cref="To"/>) van één groep (<see cref="Section"/>).</summary>
        private sealed class Chunk
        {
            /// <summary>
            /// Index into _doc.Sections.
            /// </summary>
            public int Section;
            /// <summary>
            /// First row of the chunk, inclusive; To is exclusive, and both are 0 for a section
            /// without rows.
            /// </summary>
            public int From;
            public int To;
            public bool Continued;       // vervolg van een groep van een vorige pagina
        }
        #endregion

        #region Tekenen
        /// <summary>
        /// Colours and fonts are static, shared by all instances and never disposed.
        /// </summary>
        private static readonly Color Ink = Color.FromArgb(31, 41, 55);
        private static readonly Color Muted = Color.FromArgb(107, 114, 128);
        private static readonly Color Rule = Color.FromArgb(215, 220, 226);
        private static readonly Color Hairline = Color.FromArgb(232, 235, 239);
        private static readonly Color CardBack = Color.FromArgb(243, 245, 248);
        private static readonly Color Tick = Color.FromArgb(22, 128, 60);
        internal static readonly Color DefaultAccent = Color.FromArgb(154, 165, 177);

        private static readonly Font FTitle = new Font("Segoe UI Semibold", 17F, FontStyle.Regular, GraphicsUnit.Point);
        private static readonly Font FSub = new Font("Segoe UI", 9.5F, FontStyle.Regular, GraphicsUnit.Point);
        private static readonly Font FStat = new Font("Segoe UI Semibold", 11F, FontStyle.Regular, GraphicsUnit.Point);
        private static readonly Font FCard = new Font("Segoe UI Semibold", 10.5F, FontStyle.Regular, GraphicsUnit.Point);
        private static readonly Font FCardSub = new Font("Segoe UI", 8.5F, FontStyle.Regular, GraphicsUnit.Point);
        private static readonly Font FHead = new Font("Segoe UI Semibold", 8F, FontStyle.Regular, GraphicsUnit.Point);
        private static readonly Font FRow = new Font("Segoe UI", 9.5F, FontStyle.Regular, GraphicsUnit.Point);
        private static readonly Font FRowItalic = new Font("Segoe UI", 9.5F, FontStyle.Italic, GraphicsUnit.Point);
        private static readonly Font FSmall = new Font("Segoe UI", 8F, FontStyle.Regular, GraphicsUnit.Point);

        /// <summary>
        /// Heights in the page units of MarginBounds; several of these constants are also reused as
        /// plain offsets and widths in the drawing methods, so changing one moves unrelated
        /// elements.
        /// </summary>
        private const float HeaderH = 72f, SummaryH = 30f, NoteLineH = 16f;
        private const float BarH = 44f, BarGap = 6f, TableHeadH = 20f, RowH = 22f, SectionGap = 18f, CardOnlyGap = 10f, FooterH = 28f;
        /// <summary>
        /// NoW is the width of the row-number column; PresentW is the width of the attendance strip
        /// at the right.
        /// </summary>
        private const float NoW = 26f, PresentW = 76f;

        /// <summary>De extra hoogte die de samenvatting en de notitie op de eerste pagina innemen.</summary>
        private float FirstPageExtra
        {
            get
            {
                // Must match what DrawSummary and DrawNote add to y: SummaryH, plus 16 per note
                // line, plus 14 padding and a 12 gap; 3 note lines and a summary give 48+26+30 =
                // 104.
                return (_doc.Stats.Count > 0 ? SummaryH : 0f) + (_doc.NoteLines.Count > 0 ? _doc.NoteLines.Count * NoteLineH + 14 + 12 : 0f);
            }
        }

        /// <summary>
        /// A section with rows gets 18 below it; a bar-only section gets 10.
        /// </summary>
        private static float Gap(ReservationPrintSection aSection)
        {
            return aSection.Rows != null ? SectionGap : CardOnlyGap;
        }

        /// <summary>
        /// Splits the sections into per-page chunk lists; the variable lFirst tracks the space
        /// still free on the current page, not only on the first page.
        /// </summary>
        private List<List<Chunk>> Paginate(float aHeight)
        {
            List<List<Chunk>> lPages = new List<List<Chunk>>();
            List<Chunk> lPage = new List<Chunk>();
            // The first page loses the header and the summary and note area; later pages lose only
            // the header.
            float lFirst = aHeight - HeaderH - FirstPageExtra;
            float lWhole = aHeight - HeaderH;
            for (int lIndex = 0; lIndex < _doc.Sections.Count; lIndex++)
            {
                ReservationPrintSection lSection = _doc.Sections[lIndex];
                // The bar counts only for sections marked Card, and it gets the 6-unit gap only
                // when a table follows it.
                float lBar = lSection.Card ? BarH + (lSection.Rows != null ? BarGap : 0) : 0;
                if (lSection.Rows == null)
                {
                    // A bar-only section is never split; it moves to a new page when it does not
                    // fit, unless the current page is still empty.
                    if (lBar > lFirst && lPage.Count > 0)
                    {
                        lPages.Add(lPage);
                        lPage = new List<Chunk>();
                        lFirst = lWhole;
                    }
                    lPage.Add(new Chunk { Section = lIndex });
                    lFirst -= lBar + Gap(lSection);
                    continue;
                }
                // A section with no rows still goes through the loop once and reserves one row for
                // the "no reservations" line.
                int lRows = lSection.Rows.Count;
                int lFrom = 0;
                bool lContinued = false;
                do
                {
                    // minstens twee rijen (of wat er rest) onder de balk, anders naar een nieuwe pagina
                    int lKeep = Math.Max(1, Math.Min(2, lRows - lFrom));
                    // Each chunk repeats the bar and the table header, so they are counted again
                    // on every page the section spans.
                    if (lBar + TableHeadH + lKeep * RowH > lFirst && lPage.Count > 0)
                    {
                        lPages.Add(lPage);
                        lPage = new List<Chunk>();
                        lFirst = lWhole;
                    }
                    lFirst -= lBar + TableHeadH;
                    // At least one row is placed, so the loop always advances even when the free
                    // space is smaller than a row.
                    int lFit = Math.Max(1, (int)Math.Floor(lFirst / RowH));
                    // Example: 928 free, a 50-row card section uses 50+20, leaving 858;
                    // floor(858/22) = 39, so rows 0 to 38 fit and the remaining 11 go to a new
                    // page marked Continued.
                    int lTo = lRows == 0 ? 0 : Math.Min(lRows, lFrom + lFit);
                    lPage.Add(new Chunk { Section = lIndex, From = lFrom, To = lTo, Continued = lContinued });
                    // Subtracts at least one row height, matching the "no reservations" line that
                    // DrawChunk draws for an empty section.
                    lFirst -= Math.Max(1, lTo - lFrom) * RowH + Gap(lSection);
                    lFrom = lTo;
                    lContinued = true;
                } while (lFrom < lRows);
            }
            // The last page is always added, so a document without sections still prints one page
            // with header and footer.
            lPages.Add(lPage);
            return lPages;
        }

        /// <summary>
        /// Draws the page at _page and tells the print system whether another page follows.
        /// </summary>
        private void PrintPage(object sender, PrintPageEventArgs ev)
        {
            Graphics g = ev.Graphics;
            g.SmoothingMode = SmoothingMode.AntiAlias;
            g.InterpolationMode = InterpolationMode.HighQualityBicubic;
            g.TextRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAliasGridFit;
            DrawRect m = ev.MarginBounds;
            // Paginates lazily because MarginBounds is known only here; the footer height is kept
            // free at the bottom.
            if (_pages == null) { _pages = Paginate(m.Height - FooterH); }
            DrawHeader(g, m);
            float lY = m.Top + HeaderH;
            // The summary and note appear only on the first page, which is why Paginate subtracts
            // FirstPageExtra there alone.
            if (_page == 0)
            {
                if (_doc.Stats.Count > 0) { lY = DrawSummary(g, m, lY); }
                if (_doc.NoteLines.Count > 0) { lY = DrawNote(g, m, lY); }
            }
            foreach (Chunk lChunk in _pages[_page])
            {
                lY = DrawChunk(g, m, lY, lChunk);
            }
            DrawFooter(g, m);
            _page++;
            // Compared after the increment, so the last page in _pages ends the run.
            ev.HasMorePages = _page < _pages.Count;
        }

        /// <summary>Titel en ondertitel links, het logo rechts, met een lijn eronder.</summary>
        private void DrawHeader(Graphics g, DrawRect m)
        {
            // The logo gets a 160 by 46 box at the top right, and its drawn width narrows the
            // title area.
            float lImageW = DrawLogo(g, new DrawRect(m.Right - 160f, m.Top, 160f, 46f));
            // Leaves a 16-unit gap between the text and the logo only when a logo was drawn.
            float lAtLeft = m.Width - lImageW - (lImageW > 0 ? NoteLineH : 0);
            using (SolidBrush lDark = new SolidBrush(Ink))
            using (SolidBrush lGray = new SolidBrush(Muted))
            using (StringFormat lFormat = new StringFormat(StringFormatFlags.NoWrap) { Trimming = StringTrimming.EllipsisCharacter })
            {
                // The small negative offsets line the large title font up optically with the left
                // margin; overly long text is cut with an ellipsis.
                g.DrawString(_doc.Title ?? string.Empty, FTitle, lDark, new DrawRect(m.Left - 2, m.Top - 4, lAtLeft, 34), lFormat);
                g.DrawString(_doc.Subtitle ?? string.Empty, FSub, lGray, new DrawRect(m.Left, m.Top + SummaryH, lAtLeft, TableHeadH), lFormat);
            }
            using (Pen lPen = new Pen(Rule, 1f))
            {
                // The rule sits 56 below the top, inside the 72-unit header band.
                g.DrawLine(lPen, m.Left, m.Top + 56, m.Right, m.Top + 56);
            }
        }

        /// <summary>Het logo rechts in <paramref name="aBox"/>, in verhouding en verticaal gecentreerd: logo.bmp uit de klantmap, anders de afbeelding van de club. Geeft de getekende breedte, of 0 zonder logo.</summary>
        private float DrawLogo(Graphics g, DrawRect aBox)
        {
            // Any failure while loading or drawing the logo returns 0, so the header then uses the
            // full width.
            try
            {
                Image lImage = null;
                bool lOwned = false;
                string lPath = ClientFolders.Content(new[] { "logo.bmp" });
                // The logo file takes precedence over the club image.
                if (File.Exists(lPath))
                {
                    lImage = Image.FromFile(lPath);
                    // Only an image loaded here is disposed; the club's image is left to its
                    // owner.
                    lOwned = true;
                }
                else if (_user?.CurrentClub?.HasImage == true)
                {
                    lImage = _user.CurrentClub.Image;
                }
                if (lImage == null || lImage.Width <= 0 || lImage.Height <= 0)
                {
                    if (lOwned) { lImage?.Dispose(); }
                    return 0;
                }
                try
                {
                    // Fits the image inside the box while keeping its proportions: a 400 by 100
                    // image gets scale min(0.4, 0.46) = 0.4, so it is drawn 160 by 40,
                    // right-aligned and 3 below the box top.
                    float lScale = Math.Min(aBox.Width / lImage.Width, aBox.Height / lImage.Height);
                    float lWidth = lImage.Width * lScale;
                    float lHeight = lImage.Height * lScale;
                    g.DrawImage(lImage, aBox.Right - lWidth, aBox.Top + (aBox.Height - lHeight) / 2, lWidth, lHeight);
                    return lWidth;
                }
                finally
                {
                    // Disposing also releases the file that Image.FromFile keeps open.
                    if (lOwned) { lImage.Dispose(); }
                }
            }
            catch
            {
                return 0;
            }
        }

        private float DrawSummary(Graphics g, DrawRect m, float y)
        {
            float lX = m.Left;
            using (SolidBrush lDark = new SolidBrush(Ink))
            using (SolidBrush lGray = new SolidBrush(Muted))
            {
                // Each statistic is drawn as a bold number followed by a word pluralised on that
                // number.
                foreach (Tuple<int, string> lStat in _doc.Stats)
                {
                    string lNumber = lStat.Item1.ToString();
                    g.DrawString(lNumber, FStat, lDark, lX - 2, y - 1);
                    // The measured width is tightened by 2 so the word sits close to the number.
                    lX += g.MeasureString(lNumber, FStat).Width - 2;
                    string lWord = Drabezo.TorveNo.BusinessLayer.ClubUtilities.ResolvePlural(lStat.Item2, lStat.Item1);
                    g.DrawString(lWord, FSub, lGray, lX, y + 2);
                    // RowH serves here as the spacing between one statistic and the next.
                    lX += g.MeasureString(lWord, FSub).Width + RowH;
                }
            }
            // Always advances by SummaryH, however many statistics there are, to match
            // FirstPageExtra.
            return y + SummaryH;
        }

        private float DrawNote(Graphics g, DrawRect m, float y)
        {
            // 7 padding above and below the text, 16 per line.
            float lHeight = _doc.NoteLines.Count * NoteLineH + 14;
            using (SolidBrush lFill = new SolidBrush(CardBack))
            using (GraphicsPath lPath = Rounded(new DrawRect(m.Left, y, m.Width, lHeight), 6))
            {
                g.FillPath(lFill, lPath);
            }
            using (SolidBrush lInk = new SolidBrush(Ink))
            using (StringFormat lFormat = new StringFormat(StringFormatFlags.NoWrap) { Trimming = StringTrimming.EllipsisCharacter })
            {
                float lLineY = y + 7;
                foreach (string lLine in _doc.NoteLines)
                {
                    // Lines are not wrapped; text too long for the card is cut with an ellipsis.
                    g.DrawString(lLine, FSub, lInk, new DrawRect(m.Left + 12, lLineY, m.Width - 24, NoteLineH), lFormat);
                    lLineY += NoteLineH;
                }
            }
            // Adds a 12 gap below the card, matching FirstPageExtra.
            return y + lHeight + 12;
        }

        /// <summary>Een deel van een groep: de balk (indien gewenst), de kolomkoppen en de rijen, of "Geen reservaties".</summary>
        private float DrawChunk(Graphics g, DrawRect m, float y, Chunk aChunk)
        {
            // The steps here must add the same heights that Paginate subtracted, or rows would run
            // into the footer.
            ReservationPrintSection lSection = _doc.Sections[aChunk.Section];
            if (lSection.Card)
            {
                y = DrawCard(g, m, y, lSection, aChunk.Continued);
            }
            // A bar-only section ends here with the short gap.
            if (lSection.Rows == null)
            {
                return y + Gap(lSection);
            }
            if (lSection.Card)
            {
                y += BarGap;
            }
            y = DrawTableHead(g, m, y);
            if (lSection.Rows.Count == 0)
            {
                using (SolidBrush lGray = new SolidBrush(Muted))
                {
                    // The message is indented past the row-number column, the same as the first
                    // data column.
                    g.DrawString(T.Or("lblPrintNoReservations", "Geen reservaties"), FRowItalic, lGray, m.Left + NoW + CardOnlyGap, y + 3);
                }
                // One row height plus the section gap, as Paginate reserved for an empty section.
                return y + RowH + SectionGap;
            }
            for (int lRow = aChunk.From; lRow < aChunk.To; lRow++)
            {
                // Row numbers come from the row index, so a continued chunk keeps counting from
                // the previous page; the last row of the chunk gets no hairline below it.
                DrawRow(g, m, y, lRow, lSection.Rows[lRow], lRow == aChunk.To - 1);
                y += RowH;
            }
            return y + SectionGap;
        }

        /// <summary>De balk boven een groep: een gekleurde rand links, uren en titel, de details eronder en de bezetting rechts.</summary>
        private float DrawCard(Graphics g, DrawRect m, float y, ReservationPrintSection aSection, bool aContinued)
        {
            // Draws a card 44 high across the full margin width and returns y below it.
            DrawRect lBar = new DrawRect(m.Left, y, m.Width, BarH);
            using (GraphicsPath lPath = Rounded(lBar, 6))
            {
                Region lClip;
                using (SolidBrush lFill = new SolidBrush(CardBack))
                {
                    g.FillPath(lFill, lPath);
                }
                // Clipping to the rounded path makes the 5-wide accent strip follow the left
                // corners; the earlier clip is restored afterwards.
                lClip = g.Clip;
                g.SetClip(lPath, CombineMode.Intersect);
                using (SolidBrush lAccent = new SolidBrush(aSection.Accent))
                {
                    g.FillRectangle(lAccent, lBar.Left, lBar.Top, 5, lBar.Height);
                }
                g.Clip = lClip;
            }
            using (SolidBrush lDark = new SolidBrush(Ink))
            using (SolidBrush lGray = new SolidBrush(Muted))
            using (StringFormat lNoWrap = new StringFormat(StringFormatFlags.NoWrap) { Alignment = StringAlignment.Far })
            using (StringFormat lCut = new StringFormat(StringFormatFlags.NoWrap) { Trimming = StringTrimming.EllipsisCharacter })
            {
                float lCountW = 0;
                if (!string.IsNullOrEmpty(aSection.Count))
                {
                    // The count column is as wide as the wider of the count and its label, plus 8,
                    // and sits 12 from the right edge.
                    lCountW = Math.Max(g.MeasureString(aSection.Count, FCard).Width, g.MeasureString(aSection.CountLabel ?? string.Empty, FCardSub).Width) + 8;
                    g.DrawString(aSection.Count, FCard, lDark, new DrawRect(m.Right - 12 - lCountW, y + 5, lCountW, TableHeadH), lNoWrap);
                    g.DrawString(aSection.CountLabel ?? string.Empty, FCardSub, lGray, new DrawRect(m.Right - 12 - lCountW, y + 24, lCountW, NoteLineH), lNoWrap);
                }
                // With details the hour line moves up to leave room for the details line at y+24.
                float lHourY = string.IsNullOrEmpty(aSection.Details) ? y + 12 : y + 5; // zonder details staat de regel verticaal in het midden
                string lTimes = Hours(aSection.Start, aSection.Stop);
                float lAtTimes = m.Left + NoteLineH;
                g.DrawString(lTimes, FCard, lDark, lAtTimes, lHourY);
                lAtTimes += g.MeasureString(lTimes, FCard).Width + CardOnlyGap;
                // A chunk continued from an earlier page marks its title as a continuation.
                string lTitle = aSection.Title + (aContinued ? " (" + T.Or("lblPrintContinued", "vervolg") + ")" : string.Empty);
                float lTitleRight = m.Right - 24 - lCountW;
                // The title stops 24 before the count column and keeps a minimum width of 10.
                g.DrawString(lTitle, FCard, lDark, new DrawRect(lAtTimes, lHourY, Math.Max(CardOnlyGap, lTitleRight - lAtTimes), TableHeadH), lCut);
                g.DrawString(aSection.Details ?? string.Empty, FCardSub, lGray, new DrawRect(m.Left + NoteLineH, y + 24, Math.Max(CardOnlyGap, lTitleRight - m.Left - NoteLineH), NoteLineH), lCut);
            }
            return y + BarH;
        }

        /// <summary>De linkerrand van elke kolom en de rechterrand van de laatste, verdeeld naar de gewichten.</summary>
        private float[] ColumnXs(DrawRect m)
        {
            List<ReservationPrintColumn> lColumns = _doc.Columns;
            // Columns start past the row-number column and end before the attendance strip when it
            // is shown.
            float lLeft = m.Left + NoW + CardOnlyGap + 2, lReadEnd = _doc.PresentColumn ? m.Right - PresentW : m.Right;
            // The 0.01 floor avoids dividing by zero when all weights are 0.
            float lShare = Math.Max(0.01f, lColumns.Sum(aColumn => aColumn.Weight));
            float[] lXs = new float[lColumns.Count + 1];
            lXs[0] = lLeft;
            for (int lColumnIndex = 0; lColumnIndex < lColumns.Count; lColumnIndex++)
            {
                // Example: with the default margins on A4 the columns span 93 to 696, i.e. 603
                // wide, so weights 0.12/0.48/0.40 give widths of about 72, 289 and 241.
                lXs[lColumnIndex + 1] = lXs[lColumnIndex] + (lReadEnd - lLeft) * lColumns[lColumnIndex].Weight / lShare;
            }
            return lXs;
        }

        private float DrawTableHead(Graphics g, DrawRect m, float y)
        {
            float[] lXs = ColumnXs(m);
            using (SolidBrush lGray = new SolidBrush(Muted))
            using (StringFormat lNoWrap = new StringFormat(StringFormatFlags.NoWrap) { Alignment = StringAlignment.Far })
            using (StringFormat lCenter = new StringFormat(StringFormatFlags.NoWrap) { Alignment = StringAlignment.Center })
            using (StringFormat lCut = new StringFormat(StringFormatFlags.NoWrap) { Trimming = StringTrimming.EllipsisCharacter })
            {
                // The "#" header is right-aligned to match the row numbers below it.
                g.DrawString("#", FHead, lGray, new DrawRect(m.Left, y + 2, NoW, NoteLineH), lNoWrap);
                for (int lColumnIndex = 0; lColumnIndex < _doc.Columns.Count; lColumnIndex++)
                {
                    // Each header is cut 6 short of the next column's left edge.
                    g.DrawString(_doc.Columns[lColumnIndex].Header, FHead, lGray, new DrawRect(lXs[lColumnIndex], y + 2, lXs[lColumnIndex + 1] - lXs[lColumnIndex] - 6, NoteLineH), lCut);
                }
                if (_doc.PresentColumn)
                {
                    g.DrawString(T.Or("lblPrintPresent", "Aanwezig"), FHead, lGray, new DrawRect(m.Right - PresentW, y + 2, PresentW, NoteLineH), lCenter);
                }
            }
            using (Pen lPen = new Pen(Rule, 1f))
            {
                // The rule sits on the last unit of the header band.
                g.DrawLine(lPen, m.Left, y + TableHeadH - 1, m.Right, y + TableHeadH - 1);
            }
            return y + TableHeadH;
        }

        /// <summary>Een reservatierij: volgnummer, de cellen, het achtervoegsel naast de hoofdkolom en eventueel het aanwezigheidsvakje.</summary>
        private float DrawRow(Graphics g, DrawRect m, float y, int aIndex, ReservationPrintRow aRow, bool aLast)
        {
            float[] lXs = ColumnXs(m);
            using (SolidBrush lDark = new SolidBrush(Ink))
            using (SolidBrush lGray = new SolidBrush(Muted))
            using (StringFormat lNoWrap = new StringFormat(StringFormatFlags.NoWrap) { Alignment = StringAlignment.Far })
            using (StringFormat lCut = new StringFormat(StringFormatFlags.NoWrap) { Trimming = StringTrimming.EllipsisCharacter })
            {
                float lTextY = y + 3;
                g.DrawString((aIndex + 1).ToString(), FRow, lGray, new DrawRect(m.Left, lTextY, NoW, 18), lNoWrap);
                for (int lColumnIndex = 0; lColumnIndex < _doc.Columns.Count; lColumnIndex++)
                {
                    // Missing or null cells print as empty, so a row may have fewer cells than
                    // there are columns.
                    string lText = lColumnIndex < aRow.Cells.Length ? aRow.Cells[lColumnIndex] ?? string.Empty : string.Empty;
                    float lWidth = lXs[lColumnIndex + 1] - lXs[lColumnIndex] - CardOnlyGap;
                    g.DrawString(lText, FRow, _doc.Columns[lColumnIndex].Muted ? lGray : lDark, new DrawRect(lXs[lColumnIndex], lTextY, lWidth, 18), lCut);
                    if (lColumnIndex == _doc.MainColumn && !string.IsNullOrEmpty(aRow.Suffix))
                    {
                        // The suffix starts right after the measured text plus 6, capped at the
                        // column width.
                        float lNameWidth = Math.Min(lWidth, g.MeasureString(lText, FRow).Width + 6);
                        // The suffix is drawn only when more than 20 units of the column remain
                        // after the name.
                        if (lNameWidth < lWidth - TableHeadH)
                        {
                            g.DrawString(aRow.Suffix.Trim(), FSmall, lGray, new DrawRect(lXs[lColumnIndex] + lNameWidth, lTextY + 2, lWidth - lNameWidth, NoteLineH), lCut);
                        }
                    }
                }
            }
            if (_doc.PresentColumn)
            {
                // An 11 by 11 box centred in the attendance strip and vertically centred in the
                // 22-high row.
                DrawPresentBox(g, new DrawRect(m.Right - PresentW / 2 - 5.5f, y + 5.5f, 11, 11), aRow.Present);
            }
            if (!aLast)
            {
                using (Pen lPen = new Pen(Hairline, 0.8f))
                {
                    g.DrawLine(lPen, m.Left, y + RowH, m.Right, y + RowH);
                }
            }
            return y + RowH;
        }

        /// <summary>Het aanwezigheidsvakje: een lege rand, of groen gevuld met een wit vinkje.</summary>
        private static void DrawPresentBox(Graphics g, DrawRect aBox, bool aPresent)
        {
            using (GraphicsPath lPath = Rounded(aBox, 2.5f))
            {
                if (!aPresent)
                {
                    using (Pen lPen = new Pen(DefaultAccent, 1f))
                    {
                        g.DrawPath(lPen, lPath);
                        // An absent row gets only the outline; returning inside the using blocks
                        // still disposes the pen and the path.
                        return;
                    }
                }
                using (SolidBrush lFill = new SolidBrush(Tick))
                {
                    g.FillPath(lFill, lPath);
                }
            }
            using (Pen lPen = new Pen(Color.White, 1.6f) { StartCap = LineCap.Round, EndCap = LineCap.Round, LineJoin = LineJoin.Round })
            {
                // A three-point check mark placed for the 11 by 11 box used by DrawRow; other box
                // sizes would misplace it.
                g.DrawLines(lPen, new[] { new PointF(aBox.Left + 2.6f, aBox.Top + 5.8f), new PointF(aBox.Left + 4.6f, aBox.Top + 8f), new PointF(aBox.Left + 8.6f, aBox.Top + 3.2f) });
            }
        }

        /// <summary>De voettekst: club, wie en wanneer afgedrukt links, het paginanummer rechts.</summary>
        private void DrawFooter(Graphics g, DrawRect m)
        {
            // The footer rule sits 10 below the top of the band reserved by FooterH.
            float lY = m.Bottom - FooterH + 10;
            using (Pen lRule = new Pen(Rule, 1f))
            {
                g.DrawLine(lRule, m.Left, lY, m.Right, lY);
            }
            string lUser = _user?.CurrentEmployee?.FullName;
            // Join drops an empty club name; without an employee name the text reads only
            // "printed" followed by the fixed-format time.
            string lLeft = Join(_user?.CurrentClub?.Description, (string.IsNullOrWhiteSpace(lUser) ? T.Or("lblPrintPrinted", "afgedrukt") : T.Or("lblPrintedBy", "afgedrukt door") + " " + lUser) + " " + T.Or("lblPrintedOn", "op") + " " + _printedOn.ToString("dd-MM-yyyy HH:mm"));
            // _page has not been increased yet, so it is shown plus 1; the total is the page count
            // from Paginate.
            string lRight = string.Format(T.Or("lblPrintPageOf", "Pagina {0} van {1}"), _page + 1, _pages.Count);
            using (SolidBrush lGray = new SolidBrush(Muted))
            using (StringFormat lNoWrap = new StringFormat(StringFormatFlags.NoWrap) { Alignment = StringAlignment.Far })
            using (StringFormat lCut = new StringFormat(StringFormatFlags.NoWrap) { Trimming = StringTrimming.EllipsisCharacter })
            {
                // The left text is cut with an ellipsis to leave 110 for the page number on the
                // right.
                g.DrawString(lLeft, FSmall, lGray, new DrawRect(m.Left, lY + 5, m.Width - 110, NoteLineH), lCut);
                g.DrawString(lRight, FSmall, lGray, new DrawRect(m.Right - 110, lY + 5, 110, NoteLineH), lNoWrap);
            }
        }

        /// <summary>
        /// Adds the four corner arcs clockwise from the top left; the radius should not exceed half
        /// the rectangle's sides, and the caller disposes the returned path.
        /// </summary>
        private static GraphicsPath Rounded(DrawRect r, float aRadius)
        {
            float lDiameter = aRadius * 2;
            GraphicsPath lPath = new GraphicsPath();
            lPath.AddArc(r.Left, r.Top, lDiameter, lDiameter, 180, 90);
            lPath.AddArc(r.Right - lDiameter, r.Top, lDiameter, lDiameter, 270, 90);
            lPath.AddArc(r.Right - lDiameter, r.Bottom - lDiameter, lDiameter, lDiameter, 0, 90);
            lPath.AddArc(r.Left, r.Bottom - lDiameter, lDiameter, lDiameter, 90, 90);
            lPath.CloseFigure();
            return lPath;
        }
        #endregion
    }
}
