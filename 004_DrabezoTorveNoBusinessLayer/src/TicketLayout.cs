using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;
using System.Linq;

namespace Drabezo.TorveNo.BusinessLayer
{
    /// <summary>
    /// Inrichting van een ticket (titel, koptekst en logo), per club opgeslagen als parameters.
    /// </summary>
    public sealed class TicketLayout
    {
        public const string HeaderAuto = "";      //eigen koptekst indien aanwezig, anders de gegevens van de club
        public const string HeaderClub = "club";  //altijd de naam+gegevens van de club
        public const string HeaderOwn = "own";    //altijd de tekst die bij de club staat bij Ticket-header
        public const string HeaderNone = "none";  //geen header

        public const string LogoAuto = "";         //het logobestand, zonder eigen positie of breedte
        public const string LogoFile = "file";     //uitsluitend bestand 'logo_ticket.bmp'
        public const string LogoClub = "club";     //uitsluitend het logo dat bij de club is opgeslagen
        public const string LogoPrinter = "printer"; //het logo gaat naar de printerheader
        public const string LogoNone = "none";     //geen logo

        private const string PShowTitle = "ticket_show_title";
        private const string PHeaderMode = "ticket_header_mode";
        private const string PLogoSource = "ticket_logo_source";
        private const string PLogoPosition = "ticket_logo_position";
        private const string PLogoWidth = "ticket_logo_width";

        public bool ShowTitle { get; set; } = true;
        public string HeaderMode { get; set; } = HeaderAuto;
        public string LogoSource { get; set; } = LogoAuto;
        public bool LogoOnTop { get; set; } = true;
        /// <summary>0 = automatisch (oud gedrag: vierkante ~56pt-doos); anders de breedte in % van de breedte waarbinnen geprint mag worden.</summary>
        public int LogoWidthPct { get; set; } = 0;

        /// <summary>Laadt de inrichting van de actieve club (geen opgeslagen keuze → gelijk aan het oude gedrag).</summary>
        public static TicketLayout Load(ConnectedUser aUser)
        {
            TicketLayout lLayout = new TicketLayout();
            // Without a user the defaults match the behaviour before these settings existed.
            if(aUser == null)
                return lLayout;
            int lClub = ClubId(aUser);
            // Only an explicit "0" hides the title; an empty or missing parameter keeps it shown.
            lLayout.ShowTitle = Param(aUser, PShowTitle, lClub) != "0";
            // Known maps an unknown or differently cased value to the canonical constant, and
            // anything unrecognised to the first entry (Auto).
            lLayout.HeaderMode = Known(Param(aUser, PHeaderMode, lClub), HeaderAuto, HeaderClub, HeaderOwn, HeaderNone);
            lLayout.LogoSource = Known(Param(aUser, PLogoSource, lClub), LogoAuto, LogoFile, LogoClub, LogoPrinter, LogoNone);
            // Only "beside" moves the logo next to the text; empty or any other value means on
            // top.
            lLayout.LogoOnTop = Param(aUser, PLogoPosition, lClub) != "beside";
            int lWidth;
            // A stored width that is not a number falls back to 0 (automatic); numbers are clamped
            // to 0..100, so "150" becomes 100 and "-5" becomes 0.
            lLayout.LogoWidthPct = int.TryParse(Param(aUser, PLogoWidth, lClub), out lWidth) ? Math.Max(0, Math.Min(100, lWidth)) : 0;
            return lLayout;
        }

        /// <summary>Bewaart de inrichting bij de club.</summary>
        public void Save(ConnectedUser aUser)
        {
            // Save does not check for a null user; with no current club the settings go to club id
            // 0.
            int lClub = ClubId(aUser);
            aUser.Parameters.Save(PShowTitle, ShowTitle ? "1" : "0", lClub, "");
            aUser.Parameters.Save(PHeaderMode, HeaderMode ?? string.Empty, lClub, "");
            aUser.Parameters.Save(PLogoSource, LogoSource ?? string.Empty, lClub, "");
            aUser.Parameters.Save(PLogoPosition, LogoOnTop ? "top" : "beside", lClub, "");
            // 0 is stored as an empty string so that Load reads it back as automatic.
            aUser.Parameters.Save(PLogoWidth, LogoWidthPct > 0 ? LogoWidthPct.ToString() : string.Empty, lClub, "");
        }

        /// <summary>De te tekenen titel: lege string als 'Titel tonen' uit staat.</summary>
        public string Title(string aTitle)
        {
            return ShowTitle ? (aTitle ?? string.Empty) : string.Empty;
        }

        /// <summary>
        /// De eigen koptekst van de club; zonder tekst wordt teruggevallen op de parameter 'ticket_header'.
        /// </summary>
        public static string OwnHeaderText(ConnectedUser aUser)
        {
            string lText = SafeClub(aUser)?.TicketHeader ?? string.Empty;
            if(string.IsNullOrWhiteSpace(lText))
                lText = Param(aUser, "ticket_header", 0);
            return string.IsNullOrWhiteSpace(lText) ? string.Empty : lText;
        }

        /// <summary>De te tekenen koptekst volgens de actieve inrichting.</summary>
        public static string[] HeaderLines(ConnectedUser aUser)
        {
            return HeaderLines(aUser, Load(aUser).HeaderMode, null);
        }

        /// <summary>Koptekstregels voor een gekozen weergave <paramref name="aMode"/>; <paramref name="aOwnText"/> optioneel overschrijft de eigen tekst.</summary>
        public static string[] HeaderLines(ConnectedUser aUser, string aMode, string aOwnText = null)
        {
            Club lClub = SafeClub(aUser);
            if(lClub == null || aMode == HeaderNone)
                return Array.Empty<string>();
            // Blank lines are dropped and the rest trimmed, so a stored header of only whitespace
            // counts as no own text.
            string[] lOwn = SplitLines(aOwnText ?? TicketLayout.OwnHeaderText(aUser)).Where(x => !string.IsNullOrWhiteSpace(x)).Select(x => x.Trim()).ToArray();
            if(aMode == HeaderOwn)
                return lOwn;
            List<string> lClubLines = new List<string>();
            // In Auto mode a non-empty own header replaces the composed club details; Club mode
            // always composes them.
            if(aMode == HeaderAuto && lOwn.Length > 0)  //niet zelf samenstellen → de opgeslagen header is leidend
                lClubLines.AddRange(lOwn);
            else
            {
                try //naam/gegevens van de club
                {
                    if(!string.IsNullOrWhiteSpace(lClub.Description)) lClubLines.Add(lClub.Description.Trim());
                    string lCity = ((lClub.Zip ?? string.Empty).Trim() + " " + (lClub.City ?? string.Empty).Trim()).Trim();
                    // The comma appears only when both street and city parts exist, e.g. "Main 1"
                    // + "1000 Town" gives "Main 1, 1000 Town", while only a city gives "1000
                    // Town".
                    string lAddress = ((lClub.Address ?? string.Empty).Trim() + (lCity.Length > 0 ? (string.IsNullOrWhiteSpace(lClub.Address) ? "" : ", ") + lCity : "")).Trim();
                    if(lAddress.Length > 0) lClubLines.Add(lAddress);
                    if(!string.IsNullOrWhiteSpace(lClub.CompanyNumber)) lClubLines.Add(VatLabel(aUser) + " " + lClub.CompanyNumber.Trim());
                }
                catch
                {
                }
            }
            // Phone and website are added in every mode except None and Own, but skipped when an
            // earlier line already contains them, ignoring case.
            try //telefoon/website als extra regel (geen dubbele informatie)
            {
                string lPhone = (lClub.TelephoneNumber ?? string.Empty).Trim();
                if(lPhone.Length > 0 && !lClubLines.Any(l => l.IndexOf(lPhone, StringComparison.OrdinalIgnoreCase) >= 0)) lClubLines.Add(lPhone);
                string lWeb = (lClub.Website ?? string.Empty).Trim();
                if(lWeb.Length > 0 && !lClubLines.Any(l => l.IndexOf(lWeb, StringComparison.OrdinalIgnoreCase) >= 0)) lClubLines.Add(lWeb);
            }
            catch
            {
            }
            return lClubLines.ToArray();
        }

        /// <summary>Splitst de header op in regels.</summary>
        public static string[] SplitLines(string aText)
        {
            return string.IsNullOrEmpty(aText) ? Array.Empty<string>() : aText.Split(new[] { "\r\n", "\r", "\n" }, StringSplitOptions.None);
        }

        /// <summary>
        /// Het ticketlogo op de server. Per club mag de beheerder een eigen bestand <c>logo_ticket_{id}.bmp</c>
        /// in de contentmap zetten; is dat er niet, dan wordt het gedeelde <c>logo_ticket.bmp</c> gebruikt.
        /// Geeft <see langword="null"/> als er geen bestand is.
        /// </summary>
        public static string LogoFilePath(ConnectedUser aUser)
        {
            try
            {
                int lClubId = ClubId(aUser);
                // The club-specific file is tried only for a real club id; id 0 goes straight to
                // the shared file.
                string lPath = lClubId > 0 ? ClientFolders.Content("logo_ticket_" + lClubId.ToString() + ".bmp") : null;
                if(lPath == null || !System.IO.File.Exists(lPath))
                    lPath = ClientFolders.Content("logo_ticket.bmp");
                return System.IO.File.Exists(lPath) ? lPath : null;
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Het te printen logo volgens de gekozen bron (<see cref="LogoSource"/>): bestand, club, de printerheader of geen.
        /// Geeft het bestandspad, of de afbeelding uit de clubgegevens (of beide null = geen logo op het ticket).
        /// </summary>
        public void ResolveLogo(ConnectedUser aUser, out string aPath, out byte[] aImage, out bool aOnTop, out int aWidthPct)
        {
            aPath = null;
            aImage = null;
            bool lAuto = LogoSource == LogoAuto;
            // Automatic mode always puts the logo beside the text at the old fixed size, whatever
            // LogoOnTop and LogoWidthPct hold.
            aOnTop = !lAuto && LogoOnTop;
            // A chosen source without a width defaults to 50% of the printable width.
            aWidthPct = lAuto ? 0 : (LogoWidthPct > 0 ? LogoWidthPct : 50);
            try
            {
                // The printer source leaves both outputs null here because the printer header
                // prints the logo itself.
                if(LogoSource == LogoNone || LogoSource == LogoPrinter)
                    return;
                if(LogoSource == LogoClub)
                {
                    byte[] lImage = SafeClub(aUser)?.ImageRaw;
                    if(lImage != null && lImage.Length > 0)
                        aImage = lImage;
                    return;
                }
                // Both LogoFile and Auto end up here and use the per-club or shared bitmap.
                aPath = LogoFilePath(aUser); //LogoFile (en de 'automatisch' fallback)
            }
            catch
            {
                aPath = null;
                aImage = null;
            }
        }

        private static string VatLabel(ConnectedUser aUser)
        {
            try
            {
                string lLabel = aUser.LanguageResources.Translate("lblVatNumber");
                // A translation equal to its key or still holding a "{" placeholder counts as
                // untranslated, and "BTW" is used instead.
                if(!string.IsNullOrWhiteSpace(lLabel) && !lLabel.Equals("lblVatNumber", StringComparison.OrdinalIgnoreCase) && lLabel.IndexOf('{') < 0)
                    return lLabel;
            }
            catch
            {
            }
            return "BTW";
        }

        private static Club SafeClub(ConnectedUser aUser)
        {
            try { return aUser?.CurrentClub; } catch { return null; }
        }

        private static int ClubId(ConnectedUser aUser)
        {
            return SafeClub(aUser)?.Id ?? 0;
        }

        private static string Param(ConnectedUser aUser, string aName, int aClubId)
        {
            try { return (aUser?.GetParameterValue(aName, aClubId) ?? string.Empty).Trim(); }
            catch { return string.Empty; }
        }

        private static string Known(string aValue, params string[] aAllowed)
        {
            foreach(string lAllowed in aAllowed)
                if(string.Equals(lAllowed, aValue, StringComparison.OrdinalIgnoreCase))
                    return lAllowed;
            // aAllowed must not be empty; the first entry is the fallback.
            return aAllowed[0];
        }
    }

    /// <summary>
    /// Tekent de koptekst van een ticket: een logo bovenaan in het midden, of naast de tekstregels
    /// (titel, subtitel, clubnaam en de overige regels), waarbij logo en tekst samen gecentreerd worden.
    /// </summary>
    public static class TicketHeaderRenderer
    {
        public static Bitmap LoadLogo(string aPath, byte[] aImage)
        {
            try
            {
                if(aPath != null)
                    using(Image lSource = Image.FromFile(aPath))
                        return TrimBorder(lSource);
                if(aImage != null && aImage.Length > 0)
                    using(MemoryStream lStream = new MemoryStream(aImage))
                    using(Image lSource = Image.FromStream(lStream))
                        return TrimBorder(lSource);
            }
            catch //geen (bruikbaar) logo → tekst blijft over
            {
            }
            return null;
        }

        /// <summary>
        /// De uiteindelijke logo-afmetingen: een gekozen breedtepercentage wordt berekend tegen de
        /// afdrukbreedte en begrensd op een maximumhoogte. De standaardbreedte
        /// is het oude ~56 pt-vierkant.
        /// </summary>
        public static SizeF LogoSize(Image aLogo, bool aOnTop, int aWidthPct, float aPrintableWidth)
        {
            // Ratio is height/width; a zero-width image is treated as square.
            float lRatio = aLogo.Width > 0 ? (float)aLogo.Height / aLogo.Width : 1f;
            float lWidth, lMaximumHeight;
            if(aWidthPct > 0)
            {
                // The percentage is kept between 10 and 100, and beside the text it is capped at
                // 50.
                int lPct = Math.Max(10, Math.Min(100, aWidthPct));
                if(!aOnTop) lPct = Math.Min(lPct, 50); //naast de tekst is de helft genoeg en laat het logo ruimte
                lWidth = aPrintableWidth * lPct / 100f;
                lMaximumHeight = 220f;
            }
            else
            {
                // Automatic mode keeps a 56 pt box, so any logo fits into 56x56 while keeping its
                // aspect ratio.
                lWidth = 56f;
                lMaximumHeight = 56f;
            }
            float lHeight = lWidth * lRatio;
            // Capping the height rescales the width, e.g. at 200 pt width and ratio 2 the height
            // is 220 and the width 110.
            if(lHeight > lMaximumHeight)
            {
                lHeight = lMaximumHeight;
                lWidth = lHeight / lRatio;
            }
            return new SizeF(lWidth, lHeight);
        }

        /// <summary>Het logodeel van de koptekst (0 als er geen logo is) — gebruikt door de kolombreedte-berekening.</summary>
        public static int LogoHeight(Image aLogo, bool aOnTop, int aWidthPct, float aPrintableWidth)
        {
            // 14 pt of space is added below the logo; this must stay in step with the gap Draw
            // leaves.
            return aLogo == null ? 0 : (int)Math.Ceiling(LogoSize(aLogo, aOnTop, aWidthPct, aPrintableWidth).Height) + 14; //~4 mm adem onder het logo
        }

        /// <summary>
        /// Tekent de koptekst en geeft de Y-coördinaat terug waar de inhoudskolom moet beginnen.
        /// <paramref name="aLogoOnTop"/> = logo bovenaan in het midden (na het logo volgen de regels), anders naast de tekst.
        /// </summary>
        public static float Draw(Graphics g, float aLeft, float aRight, float aTop, string aTitle, string aSubTitle, string[] aHeaderLines, Image aLogo, bool aLogoOnTop, int aLogoWidthPct, Brush aBrush, System.Drawing.Font aTitleFont, System.Drawing.Font aClubFont, System.Drawing.Font aSmallFont)
        {
            float lCenter = (aLeft + aRight) / 2f;
            float lPrintableWidth = aRight - aLeft;
            float lTop = aTop;

            //de eerste niet-lege regel is de clubnaam, de rest volgt kleiner eronder
            string lClubName = string.Empty;
            List<string> lClubLines = new List<string>();
            foreach(string lLine in aHeaderLines ?? Array.Empty<string>())
                if(!string.IsNullOrWhiteSpace(lLine))
                {
                    if(lClubName.Length == 0)
                        lClubName = lLine.Trim();
                    else
                        lClubLines.Add(lLine.Trim());
                }
            bool lHasText = !string.IsNullOrEmpty(aTitle) || !string.IsNullOrEmpty(aSubTitle) || lClubName.Length > 0 || lClubLines.Count > 0;

            InterpolationMode lOldInterpolation = g.InterpolationMode;
            g.InterpolationMode = InterpolationMode.HighQualityBicubic; //zacht verkleinen i.p.v. harde rasterdruppen
            try
            {
                //logo bovenaan = in het midden, met de breedte afgezet tegen de volle printbreedte
                Image lSideLogo = aLogo;
                if(aLogo != null && aLogoOnTop)
                {
                    SizeF lSize = LogoSize(aLogo, true, aLogoWidthPct, lPrintableWidth);
                    g.DrawImage(aLogo, new RectangleF(lCenter - lSize.Width / 2f, lTop, lSize.Width, lSize.Height));
                    // With no text below the logo the full 14 pt gap is used, matching LogoHeight.
                    lTop += lSize.Height + (lHasText ? 12f : 14f);
                    lSideLogo = null; //al getekend
                }
                // Nothing more to lay out when only a top logo was drawn.
                if(!lHasText && lSideLogo == null)
                    return lTop; //alleen een logo bovenaan

                //de tekstbreedte mét het opzij gezette logo, zodat beide naast elkaar passen
                SizeF lLogoSize = lSideLogo != null ? LogoSize(lSideLogo, false, aLogoWidthPct, lPrintableWidth) : System.Drawing.SizeF.Empty;
                float lTextWidth = g.MeasureString(aTitle ?? "", aTitleFont).Width;
                if(!string.IsNullOrEmpty(aSubTitle))
                    lTextWidth = Math.Max(lTextWidth, g.MeasureString(aSubTitle, aClubFont).Width);
                if(lClubName.Length > 0)
                    lTextWidth = Math.Max(lTextWidth, g.MeasureString(lClubName, aClubFont).Width);
                foreach(string lLine in lClubLines)
                    lTextWidth = Math.Max(lTextWidth, g.MeasureString(lLine, aSmallFont).Width);
                if(lSideLogo != null && lLogoSize.Width + 12f + lTextWidth > lPrintableWidth)
                {
                    //te breed naast de tekst → op de beschikbare breedte schalen
                    float lWidth = Math.Max(40f, lPrintableWidth - 12f - lTextWidth);
                    if(lWidth < lLogoSize.Width)
                        lLogoSize = new SizeF(lWidth, lLogoSize.Height * lWidth / lLogoSize.Width);
                }
                float lLogoWidth = lLogoSize.Width;
                float lBlockWidth = lLogoWidth + (lLogoWidth > 0 ? 12f : 0f) + lTextWidth;
                // The logo-plus-text block is centred but never starts left of aLeft.
                float lLogoLeft = Math.Max(aLeft, lCenter - lBlockWidth / 2f);
                float lTextLeft = lLogoLeft + lLogoWidth + (lLogoWidth > 0 ? 12f : 0f);

                if(lSideLogo != null)
                    g.DrawImage(lSideLogo, new RectangleF(lLogoLeft, lTop, lLogoSize.Width, lLogoSize.Height));

                float lY = lTop;
                if(!string.IsNullOrEmpty(aTitle))
                {
                    g.DrawString(aTitle, aTitleFont, aBrush, lTextLeft, lY);
                    lY += 24f;
                }
                if(!string.IsNullOrEmpty(aSubTitle))
                {
                    g.DrawString(aSubTitle, aClubFont, aBrush, lTextLeft, lY);
                    lY += 20f;
                }
                if(lClubName.Length > 0)
                {
                    g.DrawString(lClubName, aClubFont, aBrush, lTextLeft, lY);
                    lY += 20f;
                }
                foreach(string lLine in lClubLines)
                {
                    g.DrawString(lLine, aSmallFont, aBrush, lTextLeft, lY);
                    lY += 17f;
                }
                // The column starts below whichever is lower, the text or the side logo, plus 14
                // pt.
                return (float)Math.Max(lY, lSideLogo != null ? lTop + lLogoSize.Height : lY) + 14f;
            }
            finally
            {
                // The caller's interpolation mode is restored even if drawing throws.
                g.InterpolationMode = lOldInterpolation;
            }
        }

        /// <summary>
        /// Snijdt de (bijna) witte of doorzichtige rand van een logo-bitmap af, zodat die niet verkleind mee
        /// afgeprint wordt. Geeft de kopie ongewijzigd terug als er geen lege rand is.
        /// </summary>
        private static Bitmap TrimBorder(Image aSource)
        {
            // Redrawing into a 32bpp ARGB copy gives the pixel loop a fixed 4-byte BGRA layout and
            // detaches the result from the source image that the caller disposes.
            Bitmap lBitmap = new Bitmap(aSource.Width, aSource.Height, System.Drawing.Imaging.PixelFormat.Format32bppArgb);
            using(Graphics g = Graphics.FromImage(lBitmap))
                g.DrawImage(aSource, 0, 0, aSource.Width, aSource.Height);

            int lWidth = lBitmap.Width, lHeight = lBitmap.Height;
            int lMinX = lWidth, lMinY = lHeight, lMaxX = -1, lMaxY = -1;
            System.Drawing.Imaging.BitmapData lData = lBitmap.LockBits(new Rectangle(0, 0, lWidth, lHeight), System.Drawing.Imaging.ImageLockMode.ReadOnly, System.Drawing.Imaging.PixelFormat.Format32bppArgb);
            try
            {
                byte[] lBytes = new byte[lData.Stride * lHeight];
                System.Runtime.InteropServices.Marshal.Copy(lData.Scan0, lBytes, 0, lBytes.Length);
                for(int lY = 0; lY < lHeight; lY++)
                    for(int lX = 0; lX < lWidth; lX++)
                    {
                        int lIndex = lY * lData.Stride + lX * 4; //BGRA
                        byte lAlpha = lBytes[lIndex + 3];
                        // A pixel counts as content when it is more than faintly opaque (alpha >
                        // 40) and at least one colour channel is below 235, so near-white and
                        // near-transparent pixels form the border.
                        if(lAlpha > 40 && (lBytes[lIndex] < 235 || lBytes[lIndex + 1] < 235 || lBytes[lIndex + 2] < 235))
                        {
                            if(lX < lMinX) lMinX = lX;
                            if(lX > lMaxX) lMaxX = lX;
                            if(lY < lMinY) lMinY = lY;
                            if(lY > lMaxY) lMaxY = lY;
                        }
                    }
            }
            finally
            {
                lBitmap.UnlockBits(lData);
            }

            // An image with no content pixel is returned uncropped rather than as an empty
            // rectangle.
            if(lMaxX < 0)
                return lBitmap; //niets anders dan wit → geen trim
            Rectangle lCrop = new Rectangle(lMinX, lMinY, lMaxX - lMinX + 1, lMaxY - lMinY + 1);
            if(lCrop.Width == lWidth && lCrop.Height == lHeight)
                return lBitmap; //geen (bijna) witte rand → ongewijzigd
            Bitmap lCropped = lBitmap.Clone(lCrop, lBitmap.PixelFormat);
            lBitmap.Dispose();
            return lCropped;
        }
    }
}
