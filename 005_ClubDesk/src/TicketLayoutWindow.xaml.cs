/*
 * A WPF dialog for choosing how a ticket looks: whether the title shows, which header (club, own
 * text or none) is used, and which logo is shown, where and how wide. The constructor builds the
 * width buttons and fills the controls from the stored layout while `_loading` mutes the change
 * handlers, then draws a first preview. Each later change calls Refresh, which rebuilds a
 * TicketLayout from the controls through Current and renders a sample receipt. Current blanks any
 * part that still equals the recommended default recorded by Load, so that part stays unset when
 * saved. Save stores the layout, and test print runs on a worker thread.
 */
using Drabezo.TorveNo.BusinessLayer;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;

namespace Club_Desk
{
    /// <summary>
    /// Uitbater-kant ticket: of de tickettitel, de ticketkop en het logo op het ticket
    /// verschijnen, en hoe (TicketLayout).
    /// </summary>
    public partial class TicketLayoutWindow : Window
    {
        /// <summary>
        /// Width choices in percent; each becomes a radio button whose Tag holds the int, which
        /// Width_Checked and SelectWidth read back. A stored width outside this list leaves no
        /// button checked, but `_widthPct` still keeps it.
        /// </summary>
        private static readonly int[] Widths = { 20, 30, 40, 50, 75, 100 };

        private readonly ConnectedUser _cu;
        private readonly int _posPointId;
        private readonly bool _hasLogoFile;
        private bool _hasClubLogo;
        /// <summary>
        /// True until the constructor has loaded the stored layout, so the many IsChecked
        /// assignments in Load do not each trigger a Refresh before the default fields are set.
        /// </summary>
        private bool _loading = true;
        private int _widthPct = 50;

        // Wat de aanbevolen standaardkeuzes zouden zijn bij de huidige gegevens: kiest de
        // uitbater zo, dan blijft de keuze 'niet gelegd' bewaard (zie TicketLayout).
        private string _autoAs;
        /// <summary>
        /// These stay null when the stored layout holds an explicit choice, and Current then never
        /// blanks that choice.
        /// </summary>
        private string _autoText;
        private string _autoLogoAs;
        private bool _autoLogoTop;
        private int _autoLogoWidth;

        public TicketLayoutWindow(ConnectedUser cu, int posPointId)
        {
            InitializeComponent();
            _cu = cu;
            _posPointId = posPointId;
            DebugLog.Method($"pp {posPointId}");
            lblClub.Text = cu?.CurrentClub?.Description ?? string.Empty;
            // A non-null path means an operator logo file exists; without one, the file option is
            // hidden and Load never selects it.
            _hasLogoFile = TicketLayout.LogoFilePath(cu) != null;
            // Any exception while reading HasImage counts as no club logo.
            try { _hasClubLogo = cu?.CurrentClub?.HasImage == true; } catch { _hasClubLogo = false; }
            rbLogoFile.Visibility = _hasLogoFile ? Visibility.Visible : Visibility.Collapsed;

            foreach (var pct in Widths)
            {
                var rb = new RadioButton
                {
                    GroupName = "width",
                    Style = (Style)FindResource("Choice"),
                    Content = pct + "%",
                    Tag = pct,
                };
                rb.Checked += Width_Checked;
                pnlWidths.Children.Add(rb);
            }

            // Load runs while `_loading` is still true; only then are handlers allowed to refresh.
            Load(TicketLayout.Load(cu));
            _loading = false;
            Refresh();
        }

        private void Load(TicketLayout t)
        {
            tglTitle.IsChecked = t.ShowTitle;

            string saved = TicketLayout.OwnHeaderText(_cu);
            string mode = t.HeaderMode;
            // An empty HeaderMode means nothing was chosen yet: own text wins if the saved text is
            // non-blank, otherwise club. For example, saved text of only spaces trims to length 0
            // and gives club.
            if (mode == "")
            {
                mode = saved.Trim().Length > 0 ? TicketLayout.HeaderOwn : TicketLayout.HeaderClub;
            }
            txtOwn.Text = saved.Trim();
            // Only an unset mode records the derived mode and trimmed text as the default that
            // Current compares against.
            if (t.HeaderMode == "")
            {
                _autoAs = mode;
                _autoText = txtOwn.Text;
            }
            rbHeaderClub.IsChecked = mode == TicketLayout.HeaderClub;
            rbHeaderOwn.IsChecked = mode == TicketLayout.HeaderOwn;
            rbHeaderNone.IsChecked = mode == TicketLayout.HeaderNone;

            string src = t.LogoSource;
            bool auto = src == "";
            // With no stored logo choice, the default is the operator file when one exists,
            // otherwise no logo.
            if (auto) src = _hasLogoFile ? TicketLayout.LogoFile : TicketLayout.LogoNone;
            // A stored file choice whose file is gone falls back to none, because the file button
            // is hidden.
            if (src == TicketLayout.LogoFile && !_hasLogoFile) src = TicketLayout.LogoNone;
            rbLogoNone.IsChecked = src == TicketLayout.LogoNone;
            rbLogoClub.IsChecked = src == TicketLayout.LogoClub;
            rbLogoPrinter.IsChecked = src == TicketLayout.LogoPrinter;
            rbLogoFile.IsChecked = src == TicketLayout.LogoFile;

            bool top = t.LogoOnTop;
            if (auto && _hasLogoFile) top = false; // een breed uitbaterslogo naast de tekst: beter idee dan bovenaan
            rbPosTop.IsChecked = top;
            rbPosBeside.IsChecked = !top;

            // For example, an unset choice with a logo file gives 20; a stored width of 0 gives
            // 50; a stored 75 stays 75.
            _widthPct = auto && _hasLogoFile ? 20 : (t.LogoWidthPct > 0 ? t.LogoWidthPct : 50);
            SelectWidth(_widthPct);

            if (auto)
            {
                _autoLogoAs = src;
                _autoLogoTop = top;
                _autoLogoWidth = _widthPct;
            }
        }

        /// <summary>
        /// Reads the controls in a fixed priority: the header falls back to club and the logo to
        /// none when no matching button is checked. The width comes from `_widthPct`, not from the
        /// buttons.
        /// </summary>
        private TicketLayout Current()
        {
            var t = new TicketLayout
            {
                ShowTitle = tglTitle.IsChecked == true,
                HeaderMode = rbHeaderOwn.IsChecked == true ? TicketLayout.HeaderOwn
                    : (rbHeaderNone.IsChecked == true ? TicketLayout.HeaderNone : TicketLayout.HeaderClub),
                LogoSource = rbLogoClub.IsChecked == true ? TicketLayout.LogoClub
                    : (rbLogoPrinter.IsChecked == true ? TicketLayout.LogoPrinter
                        : (rbLogoFile.IsChecked == true ? TicketLayout.LogoFile : TicketLayout.LogoNone)),
                LogoOnTop = rbPosTop.IsChecked == true,
                LogoWidthPct = _widthPct,
            };

            // Staat alles op de aanbevolen standaard: geen keuze in de database leggen (zie
            // TicketLayout).
            if (_autoAs != null && t.HeaderMode == _autoAs && (txtOwn.Text ?? string.Empty) == _autoText)
            {
                // For example, with default own and text "Bar", leaving own and "Bar" untouched
                // stores an empty mode; editing the text to "Bar 2" stores own.
                t.HeaderMode = "";
            }
            // The logo part is blanked only when source, position and width all still match the
            // defaults.
            if (_autoLogoAs != null && t.LogoSource == _autoLogoAs && t.LogoOnTop == _autoLogoTop
                && t.LogoWidthPct == _autoLogoWidth)
            {
                t.LogoSource = "";
            }
            return t;
        }

        private void SelectWidth(int pct)
        {
            foreach (var child in pnlWidths.Children)
            {
                // Every child was built in the constructor with an int Tag, so the cast holds.
                if (child is RadioButton rb) rb.IsChecked = (int)rb.Tag == pct;
            }
        }

        private void Width_Checked(object sender, RoutedEventArgs e)
        {
            // The width is stored before Setting_Changed so that Refresh reads the new value; only
            // Checked is handled, because the button group's other button unchecks on its own.
            if (sender is RadioButton rb && rb.Tag is int pct) _widthPct = pct;
            Setting_Changed(sender, e);
        }

        private void Setting_Changed(object sender, RoutedEventArgs e)
        {
            if (_loading) return;
            Refresh();
        }

        private void OwnText_Changed(object sender, TextChangedEventArgs e)
        {
            if (_loading) return;
            Refresh();
        }

        /// <summary>
        /// Shows the own-text panel only for own header and the logo options only for club or file
        /// logo. It shows hints for printer logo and for a club without an image, and clears any
        /// earlier status such as a test print result.
        /// </summary>
        private void Refresh()
        {
            var t = Current();
            pnlOwnText.Visibility = rbHeaderOwn.IsChecked == true ? Visibility.Visible : Visibility.Collapsed;
            bool logoOn = rbLogoClub.IsChecked == true || rbLogoFile.IsChecked == true;
            pnlLogoOptions.Visibility = logoOn ? Visibility.Visible : Visibility.Collapsed;
            lblLogoPrinterHint.Visibility = t.LogoSource == TicketLayout.LogoPrinter
                ? Visibility.Visible : Visibility.Collapsed;
            lblNoClubLogo.Visibility = t.LogoSource == TicketLayout.LogoClub && !_hasClubLogo
                ? Visibility.Visible : Visibility.Collapsed;
            lblStatus.Text = string.Empty;

            try
            {
                // An empty printer name is passed because the preview is only drawn, not printed.
                // If rendering fails, the error is only logged and the previous image stays.
                using var bmp = ReceiptPrinter.RenderPreview(SampleReceipt(t, string.Empty));
                imgPreview.Source = ToImageSource(bmp);
            }
            catch (Exception ex)
            {
                DebugLog.Warn("voorbeeld niet getekend: " + ex.Message, "TicketLayout");
            }
        }

        /// <summary>Het voorbeeldticket (voorbeeld én testprint) met de gekozen lay-out.</summary>
        private ReceiptModel SampleReceipt(TicketLayout t, string printer)
        {
            string own = txtOwn.Text ?? string.Empty;
            string[] header;
            // Own header lines come straight from the text box: blank lines are dropped and the
            // rest are trimmed. Other modes are built by TicketLayout.HeaderLines.
            if (t.HeaderMode == TicketLayout.HeaderOwn)
            {
                var list = new List<string>();
                foreach (string line in SellViewModel.SplitLines(own))
                {
                    if (!string.IsNullOrWhiteSpace(line)) list.Add(line.Trim());
                }
                header = list.ToArray();
            }
            else
            {
                header = TicketLayout.HeaderLines(_cu, t.HeaderMode, own);
            }

            string pos = string.Empty;
            // If the point of sale cannot be found, the title becomes just "Ticket " followed by
            // an empty description.
            try { pos = _cu?.PosPoints?.FindById(_posPointId)?.Description ?? string.Empty; }
            catch { }

            // Fixed sample amounts: 2 items totalling 5.80 with 21% VAT, split as 4.79 excluding
            // VAT plus 1.01 VAT (4.79 × 1.21 ≈ 5.80).
            var model = new ReceiptModel
            {
                PrinterName = printer,
                Currency = _cu?.Currency ?? "EUR",
                When = DateTime.Now,
                Title = t.ShowTitle ? "Ticket " + pos : string.Empty,
                HeaderLines = header,
                FooterLines = SellViewModel.TicketFooterLines(_cu),
                EmployeeFirstName = _cu?.CurrentEmployee?.FirstName ?? string.Empty,
                PayMethodName = "Cash",
                TotalAmount = 5.80m,
                TotalQuantity = 2,
            };
            model.Lines.Add(new ReceiptLineModel
            { Quantity = 2, Name = T.Get("lblTicketSampleArticle"), Total = 5.80m, VatPercent = 21 });
            model.Vat.Add(new ReceiptVatModel { Percent = 21, Amount = 1.01m, AmountExVat = 4.79m, AmountTotal = 5.80m });
            // The logo is applied last, from the same layout as the header and title.
            SellViewModel.ApplyLogo(model, _cu, t);
            return model;
        }

        /// <summary>
        /// Converts a GDI bitmap to a WPF image through PNG in memory. OnLoad reads the stream
        /// fully in EndInit, so it can be disposed on return, and Freeze lets the image cross
        /// threads.
        /// </summary>
        private static BitmapImage ToImageSource(Bitmap bmp)
        {
            using var ms = new MemoryStream();
            bmp.Save(ms, System.Drawing.Imaging.ImageFormat.Png);
            ms.Position = 0;
            var src = new BitmapImage();
            src.BeginInit();
            src.CacheOption = BitmapCacheOption.OnLoad;
            src.StreamSource = ms;
            src.EndInit();
            src.Freeze();
            return src;
        }

        private void TestPrint_Click(object sender, RoutedEventArgs e)
        {
            // Without a bar ticket printer in the client settings, a message is shown and nothing
            // is printed.
            string printer = (Application.Current as App)?.ClientSettings?.BarTicketPrinter ?? string.Empty;
            DebugLog.Method($"printer '{printer}'");
            if (printer.Length == 0)
            {
                lblStatus.Text = T.Get("msgNoPrinterSet");
                return;
            }
            // The model is built on the UI thread because it reads controls; the worker thread
            // only receives the finished model.
            var model = SampleReceipt(Current(), printer);

            // The button stays disabled until the print finishes, which blocks overlapping test
            // prints.
            btnTest.IsEnabled = false;
            lblStatus.Text = string.Empty;
            _ = Task.Run(() =>
            {
                bool ok;
                string err;
                try { ok = ReceiptPrinter.Print(model, out err); }
                catch (Exception ex) { ok = false; err = ex.Message; }
                // Controls may only be touched on the UI thread, hence Dispatcher.Invoke for the
                // result.
                Dispatcher.Invoke(() =>
                {
                    btnTest.IsEnabled = true;
                    lblStatus.Text = ok ? T.Get("msgTicketTestPrinted", printer, "", "") : (err ?? string.Empty);
                });
            });
        }

        private void Save_Click(object sender, RoutedEventArgs e)
        {
            var t = Current();
            DebugLog.Method($"titel {t.ShowTitle} · kop {t.HeaderMode} · logo {t.LogoSource} {(t.LogoOnTop ? "top" : "beside")} {t.LogoWidthPct}%");
            try
            {
                // The layout is saved first, so if the club header update below fails, the layout
                // is already stored while the dialog stays open with the error.
                t.Save(_cu);
                if (t.HeaderMode == TicketLayout.HeaderOwn)
                {
                    // De eigen tekst ook als ticketkop van de club zelf bewaren.
                    string normalized = string.Join(Environment.NewLine,
                        SellViewModel.SplitLines(txtOwn.Text ?? string.Empty)).Trim();
                    // The club header is rewritten only when the text, with its lines rejoined by
                    // NewLine and trimmed, differs from the trimmed current club header.
                    if (normalized != (_cu.CurrentClub.TicketHeader ?? string.Empty).Trim())
                    {
                        _cu.CurrentClub.UpdateTicketHeader(normalized);
                    }
                }
                // Closes the dialog only after everything is saved; on an exception the message is
                // shown and the window stays open.
                DialogResult = true;
            }
            catch (Exception ex)
            {
                DebugLog.Error("ticketlay-out niet bewaard: " + ex.Message, "TicketLayout");
                lblStatus.Text = ex.Message;
            }
        }

        /// <summary>
        /// Closes without saving; controls already changed are discarded.
        /// </summary>
        private void Cancel_Click(object sender, RoutedEventArgs e) => DialogResult = false;
    }
}
