/*
 * Draws one member ID card per call onto a Graphics surface, taking layout, fonts and colours from
 * club parameters or from an optional value source that takes precedence. The constructor reads
 * the card size, the spacing between cards, the barcode font and the two text fonts once. Draw
 * then reads per-card positions, where card 2 and higher use parameter names with the card number
 * appended. It paints the background, club lines, member name and address, photo, barcode or QR
 * code, member number and a frame, and records each element's rectangle in Bounds. It then
 * advances TopPosition so that successive calls stack cards downward, and Dispose releases the two
 * fonts the constructor created.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.IO;
using Drabezo.TorveNo.BusinessLayer;
using Font = System.Drawing.Font;

namespace TorveNo
{
    /// <summary>
    /// Tekenroutine voor één lidkaart, met de kaartachtergrond, een barcode of QR-code,
    /// het lidadres en de per-kaart-parameters (suffix 2, 3, ...). De coördinaten en
    /// lettertypes komen uit de kaartparameters.
    /// </summary>
    internal sealed class MemberCardDrawer : IDisposable
    {
        /// <summary>
        /// Source of parameter values when no value source is given or the source returns null; a
        /// null user makes Param return empty strings.
        /// </summary>
        private readonly ConnectedUser _user;
        /// <summary>
        /// Optional lookup that Param consults first; a non-null result, even an empty string, wins
        /// over the user's club parameter.
        /// </summary>
        private readonly Func<string, string> _values;

        /// <summary>
        /// Card width and height in pixels from idcard_width and idcard_height; both stay 0 unless
        /// they parse, and a card rectangle with background and frame is drawn only when both are
        /// positive.
        /// </summary>
        private readonly int _cardWidth;
        private readonly int _cardHeight;
        /// <summary>
        /// Font family name for the barcode; the exact value QRCODE switches DrawBarcode to a QR
        /// image instead.
        /// </summary>
        private readonly string _barcodeFont;
        private readonly Font _fontMember;
        private readonly Font _fontClub;

        /// <summary>
        /// Verticale offset van de volgende kaart, schuift op na elke getekende kaart.
        /// </summary>
        public int TopPosition
        {
            get;
            set;
        }

        /// <summary>
        /// De vakken van de getekende elementen, per element.
        /// </summary>
        public Dictionary<MemberCardElement, RectangleF> Bounds
        {
            get;
        } = new();

        /// <summary>
        /// Gap added below each card when TopPosition advances; it is 10 unless idcard_margin_cards
        /// parses.
        /// </summary>
        private readonly int _vertical = 10;

        public MemberCardDrawer(ConnectedUser aUser)
            : this(aUser, null)
        {
        }

        public MemberCardDrawer(ConnectedUser aUser, Func<string, string>? aValues)
        {
            _user = aUser;
            _values = aValues;

            // Each setting keeps its default when the parameter is missing or not numeric.
            if (Num("idcard_margin_cards", out int lMargin)) { _vertical = lMargin; }
            if (Num("idcard_width", out int lW)) { _cardWidth = lW; }
            if (Num("idcard_height", out int lH)) { _cardHeight = lH; }

            _barcodeFont = Param("barcode_font");

            string lMemberFont = Param("idcard_font_member");
            // An empty setting falls back to Segoe UI 12 here, and to Segoe UI 18 bold for the
            // club font below.
            _fontMember = lMemberFont.Length > 0
                ? SettingsFont.ToFont(lMemberFont)
                : new Font("Segoe UI", 12, FontStyle.Regular);

            string lClubFont = Param("idcard_font_club");
            _fontClub = lClubFont.Length > 0
                ? SettingsFont.ToFont(lClubFont)
                : new Font("Segoe UI", 18, FontStyle.Bold);
        }

        /// <summary>
        /// Only the two fonts are owned across calls; brushes and barcode fonts are created and
        /// disposed inside each Draw.
        /// </summary>
        public void Dispose()
        {
            _fontMember.Dispose();
            _fontClub.Dispose();
        }

        // een kaartparameter; een doorgegeven waardebron gaat voor
        private string Param(string aName)
        {
            string? lSource = _values?.Invoke(aName);
            if (lSource != null) { return lSource; }
            // An exception from the lookup, a null user or a null result gives an empty string, so
            // callers can test Length or equality without null checks.
            try { return _user?.GetParameterValue(aName, _user.CurrentClub?.Id ?? 0) ?? string.Empty; }
            catch { return string.Empty; }
        }

        // een numerieke kaartparameter; afgerond naar een geheel getal
        private bool Num(string aName, out int aValue)
        {
            aValue = 0;
            // Parsing uses the current culture, so whether a decimal comma or point is accepted
            // depends on the machine locale.
            if (!double.TryParse(Param(aName), NumberStyles.Any, CultureInfo.CurrentCulture, out double lN))
            {
                return false;
            }
            try
            {
                // Convert.ToInt32 rounds halves to the even neighbour, e.g. 12.5 gives 12 and 13.5
                // gives 14; values outside the int range throw and report false.
                aValue = Convert.ToInt32(lN);
                return true;
            }
            catch (OverflowException)
            {
                return false;
            }
        }

        // een kleurnaam of een andere kleurnotatie naar een Color
        private static Color ToColor(string aName)
        {
            // Known colour names such as Red return at once, as does an empty or whitespace name;
            // any other text goes to SettingsFont.ToColor, and the FromName result is kept if that
            // gives an empty Color.
            Color lColor = Color.FromName(aName ?? string.Empty);
            if (lColor.IsKnownColor || string.IsNullOrWhiteSpace(aName))
            {
                return lColor;
            }
            Color lHex = SettingsFont.ToColor(aName);
            return lHex.IsEmpty ? lColor : lHex;
        }

        /// <summary>
        /// Tekent één kaart binnen de marges; TopPosition schuift daarna op met de
        /// kaarthoogte en de tussenruimte.
        /// </summary>
        public void Draw(Graphics g, Rectangle aMarginBounds, int aCard, MemberCardInfo aInfo)
        {
            // A null info is replaced by a new MemberCardInfo so every element is still drawn and
            // measured.
            aInfo = aInfo ?? new MemberCardInfo();

            float lLeft = aMarginBounds.Left;
            // Top and left default to the printable margins; idcard_margin_top and
            // idcard_margin_left replace them, and the top stays offset by TopPosition.
            float lTop = TopPosition + aMarginBounds.Top;
            // Default layout in pixels relative to the card's top-left corner, used when the
            // per-card parameter is absent.
            int lPicX = 0, lPicY = 0, lPicW = 100, lPicH = 133;
            int lMemX = 5, lMemY = 0;
            int lClubX = 150, lClubY = 0;
            int lBarX = 0, lBarY = 180;
            int lIdX = 220, lIdY = 200;
            int lBarW = 180;

            if (Num("idcard_margin_top", out int lNum)) { lTop = TopPosition + lNum; }
            if (Num("idcard_margin_left", out lNum)) { lLeft = lNum; }

            // Card 1 or lower reads the plain parameter names, while card 3 reads names such as
            // idcard_barcode_x3.
            string lSx = aCard <= 1 ? string.Empty : aCard.ToString(CultureInfo.InvariantCulture);

            if (Num("idcard_barcode_x" + lSx, out lNum)) { lBarX = lNum; }
            if (Num("idcard_barcode_y" + lSx, out lNum)) { lBarY = lNum; }
            if (Num("idcard_picture_x" + lSx, out lNum)) { lPicX = lNum; }
            if (Num("idcard_picture_y" + lSx, out lNum)) { lPicY = lNum; }
            if (Num("idcard_picture_width" + lSx, out lNum)) { lPicW = lNum; }
            if (Num("idcard_picture_height" + lSx, out lNum)) { lPicH = lNum; }
            if (Num("idcard_member_x" + lSx, out lNum)) { lMemX = lNum; }
            if (Num("idcard_member_y" + lSx, out lNum)) { lMemY = lNum; }
            if (Num("idcard_club_x" + lSx, out lNum)) { lClubX = lNum; }
            if (Num("idcard_club_y" + lSx, out lNum)) { lClubY = lNum; }
            if (Num("idcard_id_x" + lSx, out lNum)) { lIdX = lNum; }
            if (Num("idcard_id_y" + lSx, out lNum)) { lIdY = lNum; }
            if (Num("idcard_barcode_width" + lSx, out lNum)) { lBarW = lNum; }

            // Only the exact value 1 shows the address.
            bool lShowAddress = Param("idcard_show_address" + lSx) == "1";

            // The colour parameters carry no card suffix, so every card on a sheet shares them.
            using var lClubBrush = new SolidBrush(ToColor(Param("idcard_color_club")));
            using var lMemberBrush = new SolidBrush(ToColor(Param("idcard_color_member")));

            // de kaartrand, alleen als de kaartgrootte ingesteld is
            Rectangle lCardRect = Rectangle.Empty;
            if (_cardWidth > 0 && _cardHeight > 0)
            {
                lCardRect = new Rectangle(
                    (int)Math.Round(lLeft), (int)Math.Round(lTop), _cardWidth, _cardHeight);
            }

            if (lCardRect != Rectangle.Empty)
            {
                DrawBackground(g, lCardRect, Param("idcard_background" + lSx));
            }

            Bounds.Clear();

            // de clubnaam en de clubinformatie, aangevuld met de lidgegevens
            string[] lClubLines = { "club_name", "club_info1", "club_info2", "club_info3" };
            float lClubWidth = 0;
            for (int lLine = 0; lLine < lClubLines.Length; lLine++)
            {
                // Each club line is read with the card suffix and, when a member is given, filled
                // with member data through SafeReplace.
                string lText = Param(lClubLines[lLine] + lSx);
                if (aInfo.Member != null)
                {
                    lText = SafeReplace(aInfo.Member, lText);
                }
                // Lines are stacked by font height even when they are empty, so the club bounds
                // always span four lines.
                g.DrawString(lText, _fontClub, lClubBrush, lLeft + lClubX,
                    lTop + lLine * _fontClub.Height + lClubY);
                lClubWidth = Math.Max(lClubWidth, Measure(g, lText, _fontClub));
            }
            Bounds[MemberCardElement.Club] = new RectangleF(
                lLeft + lClubX, lTop + lClubY, lClubWidth, lClubLines.Length * _fontClub.Height);

            // naam en, naar instelling, het adres
            float lY = lTop + lMemY;
            g.DrawString(aInfo.Name ?? string.Empty, _fontMember, lMemberBrush, lLeft + lMemX, lY);
            float lMemWidth = Measure(g, aInfo.Name, _fontMember);
            if (lShowAddress)
            {
                string lTown = (aInfo.Zip ?? string.Empty) + " " + (aInfo.City ?? string.Empty);
                lY += _fontMember.Height;
                g.DrawString(aInfo.Street ?? string.Empty, _fontMember, lMemberBrush, lLeft + lMemX, lY);
                lY += _fontMember.Height;
                g.DrawString(lTown, _fontMember, lMemberBrush, lLeft + lMemX, lY);
                lMemWidth = Math.Max(lMemWidth, Math.Max(Measure(g, aInfo.Street, _fontMember), Measure(g, lTown, _fontMember)));
            }
            // The height runs from the first line to the bottom of the last drawn line: one font
            // height without the address and three with it, e.g. 60 px for a 20 px font.
            Bounds[MemberCardElement.Member] = new RectangleF(
                lLeft + lMemX, lTop + lMemY, lMemWidth, lY + _fontMember.Height - (lTop + lMemY));

            // The photo and barcode helpers draw their element and return its rectangle.
            Bounds[MemberCardElement.Photo] =
                DrawPicture(g, aInfo.Picture, lLeft, lTop, lPicX, lPicY, lPicW, lPicH);
            Bounds[MemberCardElement.Barcode] = DrawBarcode(g, aInfo.Barcode ?? string.Empty,
                lLeft, lTop, lBarX, lBarY, lBarW);

            // het lidnummer
            string lIdText = aInfo.Id.ToString(CultureInfo.CurrentCulture);
            g.DrawString(lIdText, _fontClub, lMemberBrush, lLeft + lIdX, lTop + lIdY);
            Bounds[MemberCardElement.Id] = new RectangleF(
                lLeft + lIdX, lTop + lIdY, Measure(g, lIdText, _fontClub), _fontClub.Height);

            if (lCardRect != Rectangle.Empty)
            {
                g.DrawRectangle(Pens.Black, lCardRect);
            }

            // Without a card size the height is 0 and only the spacing is added; a 300 px card
            // with spacing 10 moves the next card 310 px down.
            TopPosition += lCardRect.Height + _vertical;
        }

        // een fout bij het invullen van de clubinformatie laat de regel ongewijzigd
        private static string SafeReplace(Member aMember, string aLine)
        {
            try
            {
                return aMember.ReplaceWithMemberInfo(aLine, null, null);
            }
            catch (Exception e)
            {
                DebugLog.Warn("lidkaart: clubinfo invullen: " + e.Message, "MemberCards");
                return aLine;
            }
        }

        // de achtergrond, Content() met de leidende schuine streep eruit; geen bestand
        // of een mislukte laadactie tekent de kaart zonder achtergrond
        private static void DrawBackground(Graphics g, Rectangle aRect, string aSetting)
        {
            if (string.IsNullOrWhiteSpace(aSetting))
            {
                return;
            }
            try
            {
                string lPath = ClientFolders.Content(aSetting.TrimStart('\\', '/'));
                if (!File.Exists(lPath))
                {
                    lPath = aSetting;
                }
                if (!File.Exists(lPath))
                {
                    return;
                }
                // The image is drawn while its stream is still open, because an image loaded from
                // a stream needs the stream for its lifetime.
                using var lStream = new FileStream(lPath, FileMode.Open, FileAccess.Read);
                using var lImage = Image.FromStream(lStream);
                g.DrawImage(lImage, aRect);
            }
            catch (Exception e)
            {
                DebugLog.Warn("lidkaart: achtergrond '" + aSetting + "': " + e.Message, "MemberCards");
            }
        }

        /// <summary>
        /// Draws the photo from its top-left corner and keeps the image's aspect ratio. A frame
        /// narrower than it is tall fixes the width and derives the height; otherwise the height is
        /// fixed and the width is derived. It returns the drawn rectangle, or the configured frame
        /// when there is no usable picture or drawing fails.
        /// </summary>
        private static RectangleF DrawPicture(Graphics g, Image? aPicture, float lLeft, float lTop,
            int lPicX, int lPicY, int lPicWidth, int lPicHeight)
        {
            // The frame is placed at the picture coordinates relative to the card's left and top.
            RectangleF lBounds = new RectangleF(lLeft + lPicX, lTop + lPicY, lPicWidth, lPicHeight);

            if (aPicture == null || aPicture.Width <= 0 || aPicture.Height <= 0)
            {
                return lBounds;
            }

            try
            {
                if (lPicWidth < lPicHeight)
                {
                    var lSource = new Rectangle(0, 0, aPicture.Width, aPicture.Height);
                    // Scales the image height by the ratio frame width to image width; for a
                    // 100 px wide frame and a 200x300 image this gives 150 px.
                    int lHeight = (int)Math.Round(aPicture.Height * ((double)lPicWidth / aPicture.Width));
                    var lDest = new Rectangle((int)Math.Round(lLeft + lPicX), (int)Math.Round(lTop + lPicY), lPicWidth, lHeight);
                    g.DrawImage(aPicture, lDest, lSource, GraphicsUnit.Pixel);
                    return lDest;
                }

                // For a 133 px high frame and a 400x300 image the width becomes 177 px.
                int lCropWidth = (int)Math.Round(lPicHeight * ((double)aPicture.Width / aPicture.Height));
                g.DrawImage(aPicture, lLeft + lPicX, lTop + lPicY, lCropWidth, lPicHeight);
                return new RectangleF(lLeft + lPicX, lTop + lPicY, lCropWidth, lPicHeight);
            }
            catch (Exception e)
            {
                DebugLog.Warn("lidkaart: foto: " + e.Message, "MemberCards");
            }
            return lBounds;
        }

        /// <summary>
        /// Returns the text width, or 0 for null or empty text or when measuring fails, so bounds
        /// can be computed for missing data.
        /// </summary>
        private static float Measure(Graphics g, string? aText, Font aFont)
        {
            if (string.IsNullOrEmpty(aText))
            {
                return 0;
            }
            try
            {
                return g.MeasureString(aText, aFont).Width;
            }
            catch
            {
                return 0;
            }
        }

        /// <summary>
        /// Tekent de barcode en geeft het vak terug. Bij het barcodefont QRCODE wordt een
        /// QR-code getekend met de breedte als zijde (een QR is vierkant).
        /// </summary>
        private RectangleF DrawBarcode(Graphics g, string aBarcode, float lLeft, float lTop,
            int lBarX, int lBarY, int lBarW)
        {
            // The QR square is returned even when no QR image could be made.
            if (_barcodeFont == "QRCODE")
            {
                var lQrRect = new Rectangle(
                    (int)Math.Round(lLeft + lBarX), (int)Math.Round(lTop + lBarY), lBarW, lBarW);
                using (Image? lQr = ClubUtilities.GetQrImage(aBarcode))
                {
                    if (lQr != null)
                    {
                        g.DrawImage(lQr, lQrRect);
                    }
                }
                return lQrRect;
            }

            Font lBarFont;
            try
            {
                // idcard_barcode_size is read without a card suffix; a missing, zero or negative
                // size uses 48, and an unusable font name falls back to Segoe UI 48.
                float lSize = Num("idcard_barcode_size", out int lSz) && lSz > 0 ? lSz : 48f;
                lBarFont = new Font(_barcodeFont, lSize);
            }
            catch (Exception e)
            {
                DebugLog.Warn("lidkaart: barcodefont '" + _barcodeFont + "': " + e.Message, "MemberCards");
                lBarFont = new Font("Segoe UI", 48);
            }

            using (lBarFont)
            {
                // White strip 55 px high behind the barcode; the returned bounds use the same
                // height.
                g.FillRectangle(Brushes.White, lLeft + lBarX, lTop + lBarY, lBarW, 55);

                // barcode inkaderen
                if (!aBarcode.StartsWith("*", StringComparison.Ordinal))
                {
                    // A value that does not start with an asterisk is wrapped, e.g. 1234 becomes
                    // *1234* and an empty barcode becomes **.
                    aBarcode = "*" + aBarcode + "*";
                }

                // A missing or non-numeric height leaves lBarH at 0.
                Num("idcard_barcode_height", out int lBarH);
                if (_cardWidth >= lBarW)
                {
                    g.FillRectangle(Brushes.White,
                        new Rectangle(0, (int)Math.Round(lTop + lBarY), _cardWidth, Math.Max(0, lBarH)));
                }

                // With a positive height the text is clipped to a box 300 px wide and that high;
                // otherwise it is drawn unbounded from the same point.
                if (lBarH > 0)
                {
                    g.DrawString(aBarcode, lBarFont, Brushes.Black,
                        new RectangleF((int)Math.Round(lLeft + lBarX + 5), (int)Math.Round(lTop + lBarY + 2), 300, lBarH));
                }
                else
                {
                    g.DrawString(aBarcode, lBarFont, Brushes.Black, lLeft + lBarX + 5, lTop + lBarY + 2);
                }
            }

            return new RectangleF(lLeft + lBarX, lTop + lBarY, lBarW, 55);
        }
    }
}
