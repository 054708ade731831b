/*
 * Creates one or more single-use vouchers for a chosen article with a chosen validity term,
 * quantity and memo. It then prints a QR ticket for each voucher and keeps their numbers in
 * CreatedNumbers. The fields hold the form state, and UpdateCreate decides from them whether the
 * create button is enabled. Create_Click makes the vouchers one at a time through the session's
 * VoucherFactory. If some were made before an error, it still prints tickets for those. It reports
 * the outcome through the owner's toast when the owner is a MainWindow.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Drabezo.TorveNo.BusinessLayer;

namespace Club_Desk
{
    /// <summary>
    /// Vouchers aanmaken: artikel, geldigheidstermijn, aantal en memo. Maakt de
    /// vouchers aan, print een QR-ticket per voucher en geeft de nummers terug.
    /// </summary>
    public partial class VoucherWindow : Window
    {
        /// <summary>
        /// Session; when null, the dialog cannot create anything and Create_Click simply closes.
        /// </summary>
        private readonly ConnectedUser? _cu;
        private PosItem? _item;
        private string _itemName = string.Empty;
        private int _qty = 1;
        /// <summary>
        /// Validity term in months; starts at 12 and may be replaced by the club parameter in the
        /// constructor.
        /// </summary>
        private int _months = 12;
        private string _note = string.Empty;
        /// <summary>
        /// Preset terms; the active term is merged into them when the chips are built.
        /// </summary>
        private static readonly int[] StandardMonths = { 3, 6, 12, 24 };

        public VoucherWindow(ConnectedUser? cu)
        {
            InitializeComponent();
            _cu = cu;
            // een clubstandaard voor de geldigheidstermijn vervangt de 12 maanden
            if (cu != null
                && int.TryParse(cu.GetParameterValue("voucher_months", 0), out int dm)
                && dm > 0)
            {
                // Only a positive integer parameter is used; missing, unparsable or non-positive
                // values keep 12.
                _months = dm;
            }
            // Must run after _months is final, because the chip matching _months is the one marked
            // as selected.
            BuildMonthChips();
            UpdateCreate();
        }

        /// <summary>Vouchernummers die bij Voucher aanmaken zijn aangemaakt.</summary>
        public List<long> CreatedNumbers { get; } = new List<long>();

        /// <summary>De standaardtermijnen, met eventuele clubdefault ertussen op volgorde.</summary>
        private void BuildMonthChips()
        {
            // Union drops a duplicate, so a default of 12 gives four chips. A default of 9 gives
            // 3, 6, 9, 12, 24, sorted into five columns.
            var months = StandardMonths.Union(new[] { _months }).OrderBy(v => v).ToList();
            gridMonths.Columns = months.Count;
            for (int i = 0; i < months.Count; i++)
            {
                var m = months[i];
                var chip = new Button
                {
                    Style = (Style)FindResource("ValueChip"),
                    Content = m + " mnd",
                    Tag = m == _months ? "True" : null,
                    Margin = new Thickness(i == 0 ? 0 : 3, 0, i == months.Count - 1 ? 0 : 3, 0)
                };
                chip.Click += (_, _) =>
                {
                    // Each chip captures its own m, so clicking it sets the term and moves the
                    // selection marker to it alone.
                    _months = m;
                    foreach (Button b in gridMonths.Children)
                    {
                        b.Tag = ReferenceEquals(b, chip) ? "True" : null;
                    }
                };
                gridMonths.Children.Add(chip);
            }
        }

        private void Article_Click(object sender, RoutedEventArgs e)
        {
            DebugLog.Method();
            ArticlePickerWindow? win = null;
            // The picker is declared first so the callback can close it; the callback keeps the
            // article and its name and ignores the price.
            win = new ArticlePickerWindow(_cu, onPick: (row, price) =>
            {
                _item = row.Item;
                _itemName = row.Name;
                lblArticle.Text = row.Name;
                lblArticle.SetResourceReference(TextBlock.ForegroundProperty, "Text");
                win!.Close();
                UpdateCreate();
            }) { Owner = this };
            win.ShowDialog();
        }

        private void Minus_Click(object sender, RoutedEventArgs e)
        {
            SetQty(_qty - 1);
        }

        private void Plus_Click(object sender, RoutedEventArgs e)
        {
            SetQty(_qty + 1);
        }

        private void Qty_Click(object sender, RoutedEventArgs e)
        {
            var pad = new NumPadWindow("Voucher · aantal", NumPadMode.Quantity, _qty) { Owner = this };
            if (pad.ShowDialog() != true)
            {
                return;
            }
            // The cast drops any fraction, e.g. 2.7 becomes 2, before SetQty clamps it.
            SetQty((int)pad.Value);
        }

        private void SetQty(int qty)
        {
            // Clamps to 1..200, e.g. 0 becomes 1 and 250 becomes 200; minus is disabled at the
            // lower bound.
            _qty = qty < 1 ? 1 : (qty > 200 ? 200 : qty);
            lblQty.Text = _qty.ToString();
            btnMinus.IsEnabled = _qty > 1;
            UpdateCreate();
        }

        private void Memo_Click(object sender, RoutedEventArgs e)
        {
            var d = new TextInputWindow("Voucher · memo", _note) { Owner = this };
            if (d.ShowDialog() != true)
            {
                return;
            }
            // Cancelling keeps the previous memo; a confirmed empty value replaces it.
            _note = d.Value;
            lblMemo.Text = _note;
            lblMemo.SetResourceReference(TextBlock.ForegroundProperty, "Text");
        }

        private void UpdateCreate()
        {
            btnCreate.IsEnabled = _item != null || (_cu == null && _itemName.Length > 0);
        }

        private void Fail(string message)
        {
            lblError.Text = message;
            lblError.Visibility = Visibility.Visible;
        }

        private void Create_Click(object sender, RoutedEventArgs e)
        {
            DebugLog.Method("item " + (_item?.Id ?? 0) + " · " + _qty + "x · " + _months + " mnd");
            // Hides any error from an earlier attempt before validating again.
            lblError.Visibility = Visibility.Collapsed;
            if (_cu == null)
            {
                // zonder sessie: niets aan te maken
                DialogResult = true;
                return;
            }
            if (_item == null)
            {
                Fail("Kies eerst een artikel");
                return;
            }
            var emp = _cu.CurrentEmployee;
            if (emp == null)
            {
                Fail("Meld je eerst aan als medewerker");
                return;
            }
            // Every voucher in the batch shares the same term starting today; AddMonths clamps to
            // month end, e.g. 31 January plus one month ends on the last day of February.
            var validFrom = DateTime.Today;
            var validTo = validFrom.AddMonths(_months);
            var clubId = _cu.CurrentClub?.Id ?? 0;
            // sequentieel aanmaken: bij een fout krijgen de al aangemaakte vouchers
            // toch een ticket
            for (int i = 0; i < _qty; i++)
            {
                try
                {
                    // Every voucher is single-use and valid on all weekdays; the employee's full
                    // name is passed with the memo, and the club id or 0 is passed as owner.
                    CreatedNumbers.Add(_cu.VoucherFactory.AddNew(
                        emp.FullName, _note, validFrom, validTo, _item.Id,
                        aSingleUse: true, aMonday: true, aTuesday: true, aWednesday: true, aThursday: true,
                        aFriday: true, aSaturday: true, aSunday: true, aOwnerId: clubId));
                }
                catch (BLException)
                {
                    // A business-layer error is reported as no free voucher number left this
                    // month. If nothing was made yet the dialog stays open with the message;
                    // otherwise the loop stops and the ones already made are still printed.
                    Fail("Er is geen vrij vouchernummer meer beschikbaar voor deze maand");
                    if (CreatedNumbers.Count == 0)
                    {
                        return;
                    }
                    break;
                }
                catch (Exception ex)
                {
                    // Any other error is handled the same way, but shows the exception message
                    // instead.
                    Fail("Voucher aanmaken mislukt: " + ex.Message);
                    if (CreatedNumbers.Count == 0)
                    {
                        return;
                    }
                    break;
                }
            }
            // één ticket per voucher met zijn eigen QR
            var ok = PrintVouchers(CreatedNumbers, validTo);
            // Example: three created and two printed gives "3 vouchers aangemaakt · 2 geprint";
            // all printed appends " en geprint", none printed gives the no-printer note.
            var msg = (CreatedNumbers.Count == 1
                ? "Voucher " + FormatNumber(CreatedNumbers[0]) + " aangemaakt"
                : CreatedNumbers.Count + " vouchers aangemaakt")
                + (ok == CreatedNumbers.Count ? " en geprint" : (ok > 0 ? " · " + ok + " geprint" : " · niet geprint (geen ticketprinter)"));
            (Owner as MainWindow)?.Toast(msg);
            DialogResult = true;
        }

        /// <summary>
        /// Print een QR-ticket per voucher met de clubtekstregels bovenaan.
        /// Geeft het aantal gelukte tickets terug.
        /// </summary>
        private int PrintVouchers(List<long> numbers, DateTime validTo)
        {
            // An empty printer name is used when the app or its settings are unavailable.
            var printer = (Application.Current as App)?.ClientSettings?.BarTicketPrinter ?? string.Empty;
            var tickets = new List<ReceiptQrModel>();
            foreach (var nbr in numbers)
            {
                // de QR-code bevat het vouchernummer
                byte[]? qr = null;
                try
                {
                    // A QR failure leaves qr null and that voucher silently gets no ticket, so the
                    // ticket count can be lower than the number of vouchers.
                    qr = ClubUtilities.GetQrImageRaw(nbr.ToString());
                }
                catch
                {
                }
                if (qr != null)
                {
                    tickets.Add(new ReceiptQrModel
                    {
                        Image = qr,
                        Article = _itemName,
                        Caption = FormatNumber(nbr) + " · geldig tot " + validTo.ToString("dd/MM/yyyy"),
                    });
                }
            }
            // The club text lines returned here go above the tickets.
            var header = SellViewModel.TicketHeaderLines(_cu);
            try
            {
                // Its return value is reported as the number of printed tickets; a print exception
                // is logged and counted as zero printed, without undoing the vouchers.
                return ReceiptPrinter.PrintQrTickets(printer, tickets, header);
            }
            catch (Exception ex)
            {
                DebugLog.Warn("vouchers printen mislukt: " + ex.Message, "Voucher");
                return 0;
            }
        }

        /// <summary>13-cijferig vouchernummer → groepen van 3-3-6-1 cijfers, gescheiden door streepjes.</summary>
        internal static string FormatNumber(long nbr)
        {
            // Example: 1234567890123 becomes 123-456-789012-3; any other length is returned
            // unchanged.
            var s = nbr.ToString();
            return s.Length == 13
                ? s.Substring(0, 3) + "-" + s.Substring(3, 3) + "-" + s.Substring(6, 6) + "-" + s.Substring(12, 1)
                : s;
        }

        private void Cancel_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
        }
    }
}
