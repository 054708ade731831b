/*
 * Builds member cards from club parameters and shows them in a WPF preview dialog or sends them to
 * a printer. MemberCardInfo gathers the member data, either from an on-screen view model or from a
 * Member object. MemberCardPrint reads card names, size and margins from the active club's
 * parameters and leaves the drawing to MemberCardDrawer, both for a PrintDocument page and for an
 * in-memory bitmap. Preview renders a frozen BitmapSource and opens MemberCardPreviewWindow, whose
 * print button closes the window and calls Print again with the same captured data. Printing uses
 * the configured card printer when it is installed, and otherwise a Windows Forms print dialog
 * owned by the WPF window.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Drawing.Printing;
using System.Drawing.Text;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Automation;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Media.Imaging;
using Drabezo.TorveNo.BusinessLayer;
using Drabezo.TorveNo.Logon;
using Brushes = System.Windows.Media.Brushes;
using Color = System.Drawing.Color;
using Control = System.Windows.Controls.Control;
using HorizontalAlignment = System.Windows.HorizontalAlignment;
using Image = System.Drawing.Image;
using KeyEventArgs = System.Windows.Input.KeyEventArgs;
using Size = System.Windows.Size;

namespace TorveNo
{
    /// <summary>Voorbeeld van een lidkaart: de afgebeelde kaart, met een afdrukknop als er afgedrukt kan worden.</summary>
    internal sealed class MemberCardPreviewWindow : ConfigWindow
    {
        /// <summary>
        /// Print callback supplied by the caller; when it is null the window shows only the close
        /// button.
        /// </summary>
        private readonly Action _print;

        private MemberCardPreviewWindow(Window aOwner, string aTitle, BitmapSource aCard, Action aPrint)
        {
            _print = aPrint;
            Owner = aOwner;
            Title = aTitle;
            WindowStartupLocation = aOwner != null ? WindowStartupLocation.CenterOwner : WindowStartupLocation.CenterScreen;
            SizeToContent = SizeToContent.WidthAndHeight;
            ResizeMode = ResizeMode.NoResize;
            // A missing or failing icon resource is swallowed so the preview still opens.
            try { Icon = AppIcons.Source("MemberSettings/user_info_32.png"); } catch { }

            StackPanel lBar = new StackPanel { Orientation = Orientation.Horizontal };
            if (_print != null)
            {
                Button lPrint = new Button { Content = new TextBlock { Text = T.Or("btnPrint", "Afdrukken") } };
                lPrint.SetResourceReference(StyleProperty, "ConfigPrimary");
                AutomationProperties.SetAutomationId(lPrint, "btnPrint");
                lPrint.Click += Print_Click;
                lBar.Children.Add(lPrint);
            }
            // IsCancel makes this the dialog's cancel button, so Escape triggers it as well as the
            // PreviewKeyDown handler below.
            Button lClose = new Button { Content = new TextBlock { Text = T.Or("btnClose", "Sluiten") }, IsCancel = true };
            lClose.SetResourceReference(StyleProperty, "ConfigButton");
            AutomationProperties.SetAutomationId(lClose, "btnClose");
            lClose.Click += (s, e) => Close();
            lBar.Children.Add(lClose);
            CommandBar = lBar;

            // Shown at 96% of the bitmap's pixel size; with default settings the bitmap is 465×340
            // pixels and is displayed as 446.4×326.4 units.
            System.Windows.Controls.Image lImage = new System.Windows.Controls.Image
            {
                Source = aCard,
                Width = aCard.PixelWidth * 0.96,
                Height = aCard.PixelHeight * 0.96,
                Stretch = System.Windows.Media.Stretch.Fill,
                SnapsToDevicePixels = true,
            };
            // High-quality scaling because the bitmap is drawn slightly smaller than its pixel
            // size.
            System.Windows.Media.RenderOptions.SetBitmapScalingMode(lImage, System.Windows.Media.BitmapScalingMode.HighQuality);
            Border lBorder = new Border
            {
                Background = Brushes.White,
                BorderThickness = new Thickness(1),
                CornerRadius = new CornerRadius(4),
                HorizontalAlignment = HorizontalAlignment.Left,
                Child = lImage,
            };
            lBorder.SetResourceReference(Border.BorderBrushProperty, "CardGridBorder");
            // Caps the preview to the work area less a reserve, with a floor of 360×200; for a
            // work area 1920 wide, MaxWidth becomes 1780.
            Content = new Border
            {
                MaxWidth = Math.Max(360, SystemParameters.WorkArea.Width - 140),
                MaxHeight = Math.Max(200, SystemParameters.WorkArea.Height - 200),
                Child = lBorder,
            };
            // Handling Escape in the preview phase closes the window before any child control can
            // consume the key.
            PreviewKeyDown += (s, e) => { if (e.Key == Key.Escape) { e.Handled = true; Close(); } };
        }

        /// <summary>
        /// The window closes first, so the print dialog or an error message from the callback
        /// appears after the preview is gone.
        /// </summary>
        private void Print_Click(object sender, RoutedEventArgs e) { Close(); _print?.Invoke(); }

        public static void ShowCard(Window aOwner, string aTitle, BitmapSource aCard, Action aPrint)
        {
            // A null bitmap means no window is shown at all.
            if (aCard == null) return;
            // ShowDialog blocks until the window closes, so a print started from the button also
            // runs inside this call.
            new MemberCardPreviewWindow(aOwner, aTitle, aCard, aPrint).ShowDialog();
        }
    }

    /// <summary>Lidkaart van een lid — gebaseerd op de Lidkaart-tegels in Clubinstellingen: afbeelding, marge en kaartformaat.
    /// Wordt afgedrukt op de ingestelde kaartprinter of op een printer uit de afdrukdialoog.</summary>
    internal static class MemberCardPrint
    {
        /// <summary>De lidkaarttegels die ingevuld zijn: kaart 1 altijd, kaart 2 en 3 als ze een naam hebben.</summary>
        public static IEnumerable<int> Cards(ConnectedUser aUser)
        {
            // Card 1 is always listed, even without a name; Caption then supplies a fallback
            // title.
            yield return 1;
            if (CardName(aUser, 2).Length > 0) yield return 2;
            if (CardName(aUser, 3).Length > 0) yield return 3;
        }

        /// <summary>De naam van het kaartmodel (idcard_&lt;n&gt;) — dit is ook de documentnaam bij het afdrukken.</summary>
        public static string CardName(ConnectedUser aUser, int aCard) { return Param(aUser, "idcard_" + aCard.ToString()); }

        /// <summary>Gebruikte tekst: de naam van de kaart, met terugval op "Lidkaart &lt;n&gt;" als ze geen naam heeft.</summary>
        public static string Caption(ConnectedUser aUser, int aCard)
        {
            string lName = CardName(aUser, aCard);
            // For example, card 2 with no configured name is captioned as the translated card
            // label followed by " 2".
            return lName.Length > 0 ? lName : T.Or("lblMemberCard", "Lidkaart") + " " + aCard.ToString();
        }

        /// <summary>Of er lidkaarten ingesteld zijn: hoogte niet 0 en minstens één kaart met een naam.</summary>
        public static bool IsAvailable(ConnectedUser aUser)
        {
            // The height is compared as text, so a missing or empty value passes; concatenating
            // the three names makes any one non-empty name enough.
            return Param(aUser, "idcard_height") != "0" && (CardName(aUser, 1) + CardName(aUser, 2) + CardName(aUser, 3)).Length > 0;
        }

        /// <summary>De menu-items per kaart: eerst afdrukken, dan voorbeeld.</summary>
        public static void FillMenu(ItemCollection aItems, Window aOwner, ConnectedUser aUser, Func<MemberCardInfo> aInfo)
        {
            // Materialized once because the list is walked twice and each enumeration of Cards
            // reads parameters again.
            List<int> lCards = Cards(aUser).ToList();
            foreach (int lCard in lCards)
            {
                int lC = lCard;
                MenuItem lItem = new MenuItem { Header = Caption(aUser, lC) };
                // aInfo is invoked only when the item is clicked, so the card uses the member data
                // current at that moment.
                lItem.Click += (s, e) => Print(aOwner, aUser, lC, aInfo);
                aItems.Add(lItem);
            }
            // Separates the print items above from the preview items below.
            aItems.Add(new Separator());
            string lPreview = T.Or("BtnPreview", "Voorbeeld");
            foreach (int lCard in lCards)
            {
                int lC = lCard;
                MenuItem lItem = new MenuItem { Header = lPreview + " " + Caption(aUser, lC) };
                lItem.Click += (s, e) => Preview(aOwner, aUser, lC, aInfo);
                aItems.Add(lItem);
            }
        }

        /// <summary>
        /// Each PrintPage event creates its own drawer and draws into the page's margin bounds;
        /// HasMorePages is never set, so every job is one page.
        /// </summary>
        private static PrintDocument Document(ConnectedUser aUser, int aCard, MemberCardInfo aInfo)
        {
            PrintDocument lDoc = new PrintDocument { DocumentName = CardName(aUser, aCard) };
            lDoc.PrintPage += (s, e) =>
            {
                using (MemberCardDrawer lDrawer = new MemberCardDrawer(aUser))
                {
                    lDrawer.Draw(e.Graphics, e.MarginBounds, aCard, aInfo);
                }
            };
            return lDoc;
        }

        /// <summary>
        /// Null when the running application is not App; callers then treat the card printer name
        /// as empty.
        /// </summary>
        private static ClientSettings Settings { get { return (System.Windows.Application.Current as App)?.ClientSettings; } }

        /// <summary>Is aName een geïnstalleerde printer? Een lege naam of een fout geeft false.</summary>
        private static bool ExistsPrinter(string aName)
        {
            if (string.IsNullOrWhiteSpace(aName)) return false;
            // Case-insensitive match against the installed printer names; any error while
            // enumerating counts as not installed.
            try { return PrinterSettings.InstalledPrinters.Cast<string>().Any(p => string.Equals(p, aName, StringComparison.OrdinalIgnoreCase)); }
            catch { return false; }
        }

        public static void Print(Window aOwner, ConnectedUser aUser, int aCard, Func<MemberCardInfo> aInfo)
        {
            if (!ActivityPrint.HasPrinters(aOwner)) return;
            try
            {
                // Building the info inside the try means failures in aInfo are logged and shown
                // like print errors; a null result prints nothing.
                MemberCardInfo lInfo = aInfo == null ? null : aInfo();
                if (lInfo == null) return;
                using (PrintDocument lDoc = Document(aUser, aCard, lInfo))
                {
                    string lName = Settings?.IDCardPrinter ?? string.Empty;
                    // A configured and installed card printer is used directly, without any
                    // dialog.
                    if (ExistsPrinter(lName))
                    {
                        lDoc.PrinterSettings.PrinterName = lName;
                        lDoc.Print();
                        return;
                    }
                    // Otherwise the user picks a printer; DialogOwner makes the WPF window the
                    // dialog's owner, and Cancel ends without printing.
                    using (System.Windows.Forms.PrintDialog lDialog = new System.Windows.Forms.PrintDialog { UseEXDialog = true })
                    {
                        if (lDialog.ShowDialog(new DialogOwner(aOwner)) != System.Windows.Forms.DialogResult.OK) return;
                        // The chosen settings replace the document's settings as a whole before
                        // printing.
                        lDoc.PrinterSettings = lDialog.PrinterSettings;
                        lDoc.Print();
                    }
                }
            }
            catch (Exception ex)
            {
                // The full exception goes to the log, while the user sees only its message.
                DebugLog.Warn("lidkaart afdrukken: " + ex, "MemberCards");
                MessageDialog.Warn(aOwner, ex.Message);
            }
        }

        /// <summary>Het kaartontwerp zoals het op de printer komt, als voorbeeld met een afdrukknop.</summary>
        public static void Preview(Window aOwner, ConnectedUser aUser, int aCard, Func<MemberCardInfo> aInfo)
        {
            // Declared outside the lambda so the print callback captures the data that was
            // rendered.
            MemberCardInfo lInfo;
            try
            {
                lInfo = aInfo == null ? null : aInfo();
                if (lInfo == null) return;
                BitmapSource lCard = Render(aUser, aCard, lInfo);
                string lTitle = T.Or("BtnPreview", "Voorbeeld") + " " + Caption(aUser, aCard);
                // The callback passes the already built lInfo instead of calling aInfo again, so
                // printing from the preview prints exactly what was shown.
                MemberCardPreviewWindow.ShowCard(aOwner, lTitle, lCard, () => Print(aOwner, aUser, aCard, () => lInfo));
            }
            catch (Exception ex)
            {
                DebugLog.Warn("lidkaart voorbeeld: " + ex, "MemberCards");
                MessageDialog.Warn(aOwner, ex.Message);
            }
        }

        /// <summary>Kaartvoorbeeld met voorbeeldgegevens, zonder afdrukknop.</summary>
        public static void PreviewSample(Window aOwner, ConnectedUser aUser, int aCard, string aTitle, Func<string, string> aValues = null)
        {
            try
            {
                // aCardOnly is false, so the full bitmap with margins is shown and the element
                // bounds are discarded.
                BitmapSource lCard = RenderSample(aUser, aCard, aValues, false, out _);
                // An empty title falls back to the card caption; the null callback leaves out the
                // print button.
                MemberCardPreviewWindow.ShowCard(aOwner, string.IsNullOrEmpty(aTitle) ? Caption(aUser, aCard) : aTitle, lCard, null);
            }
            catch (Exception ex)
            {
                DebugLog.Warn("lidkaart voorbeeld: " + ex, "MemberCards");
                MessageDialog.Warn(aOwner, ex.Message);
            }
        }

        /// <summary>Kaart op kaartformaat met voorbeeldinhoud; aValues laat ontwerplijnen per tegel testen.</summary>
        public static BitmapSource RenderSample(ConnectedUser aUser, int aCard, Func<string, string> aValues, bool aCardOnly, out Dictionary<MemberCardElement, Rect> aBounds)
        {
            // Declared outside the try so the finally can dispose the picture; RenderCore has
            // already encoded the bitmap to PNG by then.
            Image lPicture = null;
            try
            {
                lPicture = SamplePicture();
                // Fixed sample data, with 999 as both id and barcode, lets a design be checked
                // without a real member.
                MemberCardInfo lInfo = new MemberCardInfo
                {
                    Id = 999,
                    Name = "John Cleese",
                    Street = "Straat/Rue",
                    City = "Bruxelles",
                    Zip = "1000",
                    Barcode = "999",
                    Picture = lPicture,
                };
                return RenderCore(aUser, aCard, lInfo, aValues, aCardOnly, out aBounds);
            }
            finally { lPicture?.Dispose(); }
        }

        /// <summary>Voorbeeldfoto uit de resources.</summary>
        private static Image SamplePicture()
        {
            try
            {
                // A missing resource gives a card without a photo.
                System.Windows.Resources.StreamResourceInfo lInfo = AppIcons.ResourceStream("Reports/employee.png", 64);
                if (lInfo == null) return null;
                using (Stream lStream = lInfo.Stream)
                using (Image lSource = Image.FromStream(lStream))
                {
                    // Copying into a new Bitmap keeps the picture usable after the stream and the
                    // source image are disposed, since an image loaded from a stream depends on
                    // that stream.
                    return new Bitmap(lSource);
                }
            }
            catch { return null; }
        }

        /// <summary>Kaarten met barcode aPrefix+volgnummer op de ingestelde kaartprinter. Zonder kaartprinter komt er een melding.</summary>
        public static void PrintRange(Window aOwner, ConnectedUser aUser, string aPrefix, int aFrom, int aTo)
        {
            string lName = Settings?.IDCardPrinter ?? string.Empty;
            // Without an installed card printer nothing is printed and no print dialog is offered.
            if (!ExistsPrinter(lName))
            {
                MessageDialog.Warn(aOwner, T.Or("lblIdCardPrinter", "Kaartprinter"), T.Or("msgNoIdCardPrinter", "Er is op deze pc geen kaartprinter ingesteld (Clubinstellingen → Hardware)."));
                return;
            }
            try
            {
                // One job per number, both ends inclusive; prefix "A" with 5 to 7 prints A5, A6
                // and A7, and aFrom greater than aTo prints nothing. An exception stops the
                // remaining cards, while earlier ones are already sent.
                for (int lNumber = aFrom; lNumber <= aTo; lNumber++)
                {
                    // Only the barcode is filled in; the name and address keep their empty-string
                    // defaults and there is no photo.
                    MemberCardInfo lInfo = new MemberCardInfo { Id = 0, Barcode = (aPrefix ?? string.Empty) + lNumber.ToString() };
                    using (PrintDocument lDoc = Document(aUser, 1, lInfo))
                    {
                        lDoc.DocumentName = CardName(aUser, 1);
                        lDoc.PrinterSettings.PrinterName = lName;
                        lDoc.Print();
                    }
                }
            }
            catch (Exception ex)
            {
                DebugLog.Warn("lidkaarten afdrukken: " + ex, "MemberCards");
                MessageDialog.Warn(aOwner, ex.Message);
            }
        }

        /// <summary>Kaart op aPrinter (of op de standaardprinter als die leeg is), zonder afdrukdialoog.</summary>
        public static bool PrintTo(ConnectedUser aUser, int aCard, MemberCardInfo aInfo, string aPrinter)
        {
            // Null info returns false without creating a document.
            if (aInfo == null) return false;
            try
            {
                using (PrintDocument lDoc = Document(aUser, aCard, aInfo))
                {
                    // A blank name leaves the document on the default printer.
                    if (!string.IsNullOrWhiteSpace(aPrinter)) lDoc.PrinterSettings.PrinterName = aPrinter;
                    // StandardPrintController prints without the progress window that the default
                    // controller shows.
                    lDoc.PrintController = new StandardPrintController();
                    lDoc.Print();
                }
                return true;
            }
            catch (Exception ex)
            {
                // Only the message is logged; the caller learns of the failure through the false
                // result.
                DebugLog.Warn("lidkaart op ticketprinter: " + ex.Message, "MemberCards");
                return false;
            }
        }

        /// <summary>Het volledige kaartontwerp (kaartgrootte + marge) als WPF-beeld.</summary>
        public static BitmapSource Render(ConnectedUser aUser, int aCard, MemberCardInfo aInfo)
        {
            return RenderCore(aUser, aCard, aInfo, null, false, out _);
        }

        /// <summary>Kaart in het bitmapformaat en met de plaatsingscoördinaten van MemberCardDrawer. aValues laat nog niet opgeslagen instellingen als testwaarden bekijken.</summary>
        private static BitmapSource RenderCore(ConnectedUser aUser, int aCard, MemberCardInfo aInfo, Func<string, string> aValues, bool aCardOnly, out Dictionary<MemberCardElement, Rect> aBounds)
        {
            // Values go through Number, so test values from aValues override stored parameters;
            // margins default to 100, and width and height to 0.
            int lMarginLeft = Number(aUser, aValues, "idcard_margin_left", 100);
            int lMarginTop = Number(aUser, aValues, "idcard_margin_top", 100);
            int lWidth = Number(aUser, aValues, "idcard_width", 0);
            int lHeight = Number(aUser, aValues, "idcard_height", 0);
            // The design area never falls below 340×215, even when width or height is zero or
            // negative.
            int lDesignWidth = Math.Max(lWidth, 340);
            int lDesignHeight = Math.Max(lHeight, 215);
            // Bitmap size is the margin (negative clamped to 0) plus the design size plus 25,
            // capped at 4000; margin 100 with width 0 gives 100+340+25 = 465, and margin 3700 with
            // width 500 gives 4225, capped to 4000.
            int lCardWidth = Math.Min(Math.Max(lMarginLeft, 0) + lDesignWidth + 25, 4000);
            int lCardHeight = Math.Min(Math.Max(lMarginTop, 0) + lDesignHeight + 25, 4000);
            aBounds = new Dictionary<MemberCardElement, Rect>();
            using (Bitmap lBitmap = new Bitmap(lCardWidth, lCardHeight))
            {
                // At 100 dpi one pixel equals one hundredth of an inch, the unit of PrintDocument
                // page coordinates.
                lBitmap.SetResolution(100, 100);
                using (Graphics lGraphics = Graphics.FromImage(lBitmap))
                using (MemberCardDrawer lDrawer = new MemberCardDrawer(aUser, aValues))
                {
                    lGraphics.Clear(Color.White);
                    lGraphics.TextRenderingHint = TextRenderingHint.AntiAliasGridFit;
                    lGraphics.SmoothingMode = SmoothingMode.HighQuality;
                    lGraphics.InterpolationMode = InterpolationMode.HighQualityBicubic;
                    // The drawer receives a fixed target rectangle that does not depend on the
                    // card settings.
                    lDrawer.Draw(lGraphics, new Rectangle(100, 100, 650, 900), aCard, aInfo);
                    // When only the card is returned, bounds are shifted by the clamped margins so
                    // they are relative to the cropped image.
                    PointF lOrigin = aCardOnly ? new PointF(Math.Max(lMarginLeft, 0), Math.Max(lMarginTop, 0)) : PointF.Empty;
                    foreach (KeyValuePair<MemberCardElement, RectangleF> lBound in lDrawer.Bounds)
                    {
                        // Negative sizes are clamped to 0; an element at X=150 with a left margin
                        // of 100 ends up at X=50 in card-only mode.
                        aBounds[lBound.Key] = new Rect(lBound.Value.X - lOrigin.X, lBound.Value.Y - lOrigin.Y, Math.Max(0, lBound.Value.Width), Math.Max(0, lBound.Value.Height));
                    }
                }
                Bitmap lFinal = lBitmap;
                if (aCardOnly)
                {
                    // Crop rectangle starts at the clamped margins and is the configured size
                    // (340×215 when not positive) plus one pixel, clipped to the bitmap; default
                    // settings give 341×216 at 100,100 inside 465×340.
                    Rectangle lCropBounds = Rectangle.Intersect(new Rectangle(Math.Max(lMarginLeft, 0), Math.Max(lMarginTop, 0), (lWidth > 0 ? lWidth : 340) + 1, (lHeight > 0 ? lHeight : 215) + 1), new Rectangle(0, 0, lCardWidth, lCardHeight));
                    // An empty intersection leaves the full bitmap as the result.
                    if (lCropBounds.Width > 0 && lCropBounds.Height > 0) lFinal = lBitmap.Clone(lCropBounds, lBitmap.PixelFormat);
                }
                using (MemoryStream lStream = new MemoryStream())
                {
                    lFinal.Save(lStream, ImageFormat.Png);
                    // Only a cloned crop is disposed here; the original bitmap belongs to the
                    // using block.
                    if (!ReferenceEquals(lFinal, lBitmap)) lFinal.Dispose();
                    lStream.Position = 0;
                    BitmapImage lResult2 = new BitmapImage();
                    lResult2.BeginInit();
                    // OnLoad reads the whole stream during EndInit, so the stream can be disposed
                    // afterwards; Freeze makes the image immutable and usable across threads.
                    lResult2.CacheOption = BitmapCacheOption.OnLoad;
                    lResult2.StreamSource = lStream;
                    lResult2.EndInit();
                    lResult2.Freeze();
                    return lResult2;
                }
            }
        }

        private static int Number(ConnectedUser aUser, Func<string, string> aValues, string aName, int aDefault)
        {
            // A non-null value from aValues wins, even an empty one; null falls back to the stored
            // parameter.
            string lValue = aValues == null ? null : aValues(aName);
            if (lValue == null) lValue = Param(aUser, aName);
            // Parsed with the current culture, so in a Dutch culture "12,5" becomes 12.5, which
            // Convert.ToInt32 rounds to even, giving 12; text that does not parse gives the
            // default.
            if (!double.TryParse(lValue, NumberStyles.Any, CultureInfo.CurrentCulture, out double lResult)) return aDefault;
            // Values outside the int range give the default instead of an exception.
            try { return Convert.ToInt32(lResult); }
            catch (OverflowException) { return aDefault; }
        }

        /// <summary>idcard_&lt;n&gt;/idcard_margin_*/idcard_width/idcard_height van de actieve vestiging.</summary>
        private static string Param(ConnectedUser aUser, string aName)
        {
            // Reads the parameter for the current club, using id 0 without a club; a null user, a
            // null value or any exception gives an empty string.
            try { return aUser?.GetParameterValue(aName, aUser.CurrentClub?.Id ?? 0) ?? string.Empty; }
            catch { return string.Empty; }
        }

        /// <summary>
        /// Exposes a WPF window's handle to Windows Forms, so the print dialog can take that window
        /// as its owner.
        /// </summary>
        private sealed class DialogOwner : System.Windows.Forms.IWin32Window
        {
            public DialogOwner(Window aWindow)
            {
                // A null window or a failure to get the handle gives IntPtr.Zero.
                try { Handle = aWindow == null ? IntPtr.Zero : new WindowInteropHelper(aWindow).Handle; }
                catch { Handle = IntPtr.Zero; }
            }
            public IntPtr Handle { get; }
        }
    }

    /// <summary>Wat de lidkaart toont — afgeleid van het geopende lid op het scherm of van een lid zelf.</summary>
    internal sealed class MemberCardInfo
    {
        /// <summary>
        /// Member id; ForScreen never yields a negative one, PrintRange uses 0 and the samples use
        /// 999.
        /// </summary>
        public int Id;
        public string Name = string.Empty;
        public string Street = string.Empty;
        public string City = string.Empty;
        public string Zip = string.Empty;
        /// <summary>De barcode van de kaart.</summary>
        public string Barcode = string.Empty;
        /// <summary>
        /// Photo drawn on the card; null when there is none or loading it failed.
        /// </summary>
        public Image Picture;
        /// <summary>Het lid zelf, of null als het niet meegegeven is.</summary>
        public Drabezo.TorveNo.BusinessLayer.Member Member;

        /// <summary>
        /// Returns null without a view model, without a current member or when MemberId is
        /// negative; missing names become empty, so the name is at least a single space.
        /// </summary>
        public static MemberCardInfo ForScreen(MemberViewModel aVm)
        {
            Drabezo.TorveNo.BusinessLayer.Member lMember = aVm?.CurrentMember;
            if (lMember == null || aVm.MemberId < 0) return null;
            return new MemberCardInfo
            {
                Id = aVm.MemberId,
                Name = (aVm.FirstName ?? string.Empty) + " " + (aVm.LastName ?? string.Empty),
                Street = aVm.Street ?? string.Empty,
                City = aVm.City ?? string.Empty,
                Zip = aVm.Zip ?? string.Empty,
                Barcode = aVm.Barcode ?? string.Empty,
                Picture = SafePicture(lMember),
                Member = lMember,
            };
        }

        /// <summary>Kaartgegevens van een lid zonder scherm errond.</summary>
        public static MemberCardInfo For(Drabezo.TorveNo.BusinessLayer.Member aMember, string aBarcode, bool aWithMemberInfo)
        {
            if (aMember == null) return null;
            // An explicit barcode overrides the member's own barcode; the Member reference is kept
            // only when aWithMemberInfo is true.
            return new MemberCardInfo
            {
                Id = aMember.MemberId,
                Name = aMember.Firstname + " " + aMember.Name,
                Street = aMember.AddressLine,
                City = aMember.City,
                Zip = aMember.Zip,
                Barcode = aBarcode ?? aMember.Barcode ?? string.Empty,
                Picture = SafePicture(aMember),
                Member = aWithMemberInfo ? aMember : null,
            };
        }

        /// <summary>Foto van een lid — lukt dat niet, dan gewoon zonder foto.</summary>
        private static Image SafePicture(Drabezo.TorveNo.BusinessLayer.Member aMember)
        {
            // Any exception from loading the photo is logged with the member id and yields a card
            // without a photo.
            try { return aMember.Image; }
            catch (Exception ex)
            {
                DebugLog.Warn("lidkaart: foto van lid " + aMember.MemberId + ": " + ex.Message, "MemberCards");
                return null;
            }
        }
    }
}
