/*
 * Manages point-of-sale articles in a single window: a filtered, searchable list on the left and
 * an editor for one article on the right, with tab pages, a picture and badges. Init fills the
 * pickers. ResetGroups builds the group names and looks. ResetItems filters the articles, and
 * ApplySearch turns them into _visible and the bound list rows. Every move to another article goes
 * through SelectArticle, which calls CheckChanged and then LoadArticle, and Save writes every
 * field back before rebuilding the lists. Three flags are shared throughout: _loading stops
 * programmatic fills from counting as edits, _syncingPickers stops selection handlers from
 * reacting to the code's own changes, and _changed records unsaved edits.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Printing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using ClosedXML.Excel;
using Drabezo.TorveNo.BusinessLayer;
using Microsoft.Win32;
using Brush = System.Windows.Media.Brush;
using Color = System.Windows.Media.Color;
using Image = System.Drawing.Image;
using Point = System.Windows.Point;

namespace TorveNo
{
    /// <summary>
    ///     Beheer van de kassa-artikelen: een lijst met artikelen, de gegevens in tabbladen, en het beeld met badges.
    /// </summary>
    public partial class PosArticleWindow : ConfigWindow
    {
        /// <summary>
        /// Session the window reads everything through: the data collections, parameters, money
        /// rounding and decimals. The constructor throws when it is null, so every later use can
        /// assume it is set.
        /// </summary>
        private readonly ConnectedUser _user;
        /// <summary>
        /// Article id passed to the constructor; a value above zero makes Init open that article,
        /// otherwise Init starts a new one.
        /// </summary>
        private readonly int _selectItem;
        /// <summary>
        /// The article being edited. It is a fresh PosItem after Add or Copy, LoadArticle fills the
        /// controls from it, and Save writes the controls back into it.
        /// </summary>
        private PosItem _posItem;

        /// <summary>
        /// Mirrors chkOnlyActive; while true, ResetItems keeps only active articles in the list.
        /// </summary>
        private bool _onlyActive = true;
        /// <summary>
        /// Articles left after the group and club filters, and the active filter when it is on, but
        /// before the search text is applied.
        /// </summary>
        private List<PosItem> _articles = new List<PosItem>();
        /// <summary>
        /// _articles narrowed by the search text. Its order matches _listItems one to one, so
        /// _articleIndex indexes both lists.
        /// </summary>
        private List<PosItem> _visible = new List<PosItem>();
        /// <summary>
        /// Position of _posItem in _visible, or -1 when there is no article, when the article is
        /// new, or when it is filtered out of the list.
        /// </summary>
        private int _articleIndex = -1;
        /// <summary>
        /// Raw search text as typed; ApplySearch trims it before matching.
        /// </summary>
        private string _search = string.Empty;

        /// <summary>
        /// True when there are unsaved edits. SetChanged sets it; LoadArticle, Save, AddNew and
        /// CheckChanged clear it. Navigation methods test it right after calling CheckChanged to
        /// decide whether to stay on the current article.
        /// </summary>
        private bool _changed;

        // voorraad zoals getoond bij het inladen van het artikel
        private int _stockShownFor;
        /// <summary>
        /// Stock text as shown when the article was loaded. Save compares it with the box, together
        /// with _stockShownFor, to tell whether the user edited the stock.
        /// </summary>
        private string _stockShown;
        /// <summary>
        /// True while code is filling controls. Change handlers still refresh the display but do
        /// not mark the article as changed.
        /// </summary>
        private bool _loading;

        // kan drie waarden hebben:
        // 0: uitrekken over het hele vlak
        // 1: zoomen (de afbeelding wordt geschaald met behoud van de hoogte/breedte-verhouding)
        // 2: midden (afbeelding in het midden, zonder schaling)
        private int _pictureMode;

        /// <summary>
        /// Group filter of the list; 0 means all groups.
        /// </summary>
        private int _groupId;
        /// <summary>
        /// Groups with a non-empty description. They feed the group filter and supply the group
        /// name shown under each list entry.
        /// </summary>
        private readonly List<PosArticlePick> _groups = new List<PosArticlePick>();
        /// <summary>
        /// Colour and icon per group id, stored only for groups that have at least one of them.
        /// GroupLook falls back to grey with no icon for any other id.
        /// </summary>
        private readonly Dictionary<int, (Brush Color, ImageSource Icon)> _groupLook = new Dictionary<int, (Brush Color, ImageSource Icon)>();
        /// <summary>
        /// Formatted total price including VAT, kept so the header and the price overlay show the
        /// same text that SyncLook produced.
        /// </summary>
        private string _totalText = string.Empty;

        // de tegoedbon-optie alleen als "enable_vouchers" aanstaat
        private bool _vouchersEnabled;

        /// <summary>
        /// Current picture of the edited article as a System.Drawing image, or null. Save writes it
        /// to the item as it stands.
        /// </summary>
        private Image _picture;
        /// <summary>
        /// The code clears and refills these collections but never replaces them, so the bindings
        /// set once in the constructor stay valid.
        /// </summary>
        private readonly ObservableCollection<PosArticleListItem> _listItems = new ObservableCollection<PosArticleListItem>();
        private readonly ObservableCollection<PosArticleInfoRow> _infos = new ObservableCollection<PosArticleInfoRow>();
        private readonly ObservableCollection<PosArticleSubItemRow> _subItems = new ObservableCollection<PosArticleSubItemRow>();
        private readonly ObservableCollection<PosArticleStatusRow> _statuses = new ObservableCollection<PosArticleStatusRow>();
        /// <summary>
        /// Choices for the sub-item row pickers. It holds every article that passes the group and
        /// club filters, whether active or not, plus any id already used by a row.
        /// </summary>
        private readonly ObservableCollection<PosArticlePick> _subItemChoices = new ObservableCollection<PosArticlePick>();
        private readonly List<PosArticlePick> _statusChoices = new List<PosArticlePick>();
        private readonly ObservableCollection<string> _vat1 = new ObservableCollection<string>();
        private readonly ObservableCollection<string> _vat2 = new ObservableCollection<string>();
        private readonly ObservableCollection<string> _printers = new ObservableCollection<string>();

        /// <summary>
        /// Index 0 is the empty entry, meaning no shortcut. LoadArticle selects the index of the
        /// stored key; an unknown key gives -1, which is clamped to 0.
        /// </summary>
        private static readonly string[] Shortcuts = { string.Empty, "F1", "F2", "F3", "F4", "F5", "F6", "F7", "F8", "F9", "F10" };

        public ObservableCollection<PosArticlePick> SubItemChoices => _subItemChoices;
        public List<PosArticlePick> StatusChoices => _statusChoices;

        /// <summary>
        /// Set to true after any successful save or delete and never reset, so after the window
        /// closes the owner can tell whether articles were changed. It is separate from the private
        /// _changed flag, which tracks unsaved edits.
        /// </summary>
        public bool Changed { get; private set; }

        /// <summary>
        /// InitializeComponent runs before _user is assigned, so handlers raised while the XAML
        /// loads see a null _user; that is why many handlers return early on null. A failure in
        /// Init is logged and shown, and the window still opens.
        /// </summary>
        public PosArticleWindow(Window aOwner, ConnectedUser aUser, int aPosItemId = 0)
        {
        InitializeComponent();
            _user = aUser ?? throw new ArgumentNullException(nameof(aUser));
            if (aOwner != null)
                Owner = aOwner;
            else
                WindowStartupLocation = WindowStartupLocation.CenterScreen;

            // bij een klein scherm (of wat er naast staat): de balk met 'Opslaan' mag niet buiten
            // beeld verdwijnen.
            var work = SystemParameters.WorkArea;
            // Keeps the window inside the work area with a 40-pixel margin, but never below its
            // minimum size; a 1000-high window on a 900-high work area becomes 860.
            if (Height > work.Height - 40)
                Height = Math.Max(MinHeight, work.Height - 40);
            if (Width > work.Width - 40)
                Width = Math.Max(MinWidth, work.Width - 40);
            _selectItem = aPosItemId;

            lstArticles.ItemsSource = _listItems;
            lstInfos.ItemsSource = _infos;
            lstSubItems.ItemsSource = _subItems;
            lstStatuses.ItemsSource = _statuses;
            cmbVat1.ItemsSource = _vat1;
            cmbVat2.ItemsSource = _vat2;
            cmbTicketPrinter.ItemsSource = _printers;

            // The wait cursor is cleared in finally, so it is reset even when Init throws.
            Mouse.OverrideCursor = Cursors.Wait;
            try
            {
                Init();
            }
            catch (Exception exception)
            {
                DebugLog.Warn("PosArticleWindow init: " + exception, "Pos");
                MessageDialog.Warn(aOwner, exception.Message);
            }
            finally
            {
                Mouse.OverrideCursor = null;
            }

            // These are attached after Init, so the programmatic fill cannot trigger key handling
            // or close prompts. The base window's save and add requests only act when the matching
            // button is enabled, so a shortcut cannot save a nameless article.
            PreviewKeyDown += Window_PreviewKeyDown;
            Closing += Window_Closing;
            SaveRequested += () => { if (btnSave.IsEnabled) Save_Click(btnSave, null); };
            AddRequested += () => { if (btnAdd.IsEnabled) Add_Click(btnAdd, null); };
            PreviousRequested += () => Step(-1);
            NextRequested += () => Step(1);
            // Focus goes to the name field once layout is done; calling Focus earlier may not take
            // effect.
            Loaded += (s, e) => txtDescription.Focus();
        }

        /// <summary>
        /// 0 when no club is selected. ResetItems then hides every article owned by a club and
        /// shows only shared ones.
        /// </summary>
        private int ClubId => _user.CurrentClub?.Id ?? 0;

        private string EmployeeName => _user.CurrentEmployee?.FullName ?? string.Empty;

        /// <summary>
        /// Any missing value or exception gives an empty string, so callers can test Length or
        /// compare with "1" without null checks.
        /// </summary>
        private string Param(string aName)
        {
            try { return _user.GetParameterValue(aName, ClubId) ?? string.Empty; }
            catch { return string.Empty; }
        }

        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // While Alt is held, WPF reports Key.System and puts the real key in SystemKey, so
            // both are read to detect Alt+Up and Alt+Down.
            var key = e.Key == Key.System ? e.SystemKey : e.Key;
            // Escape closes the window; Window_Closing then gets the chance to offer saving.
            if (key == Key.Escape)
            {
                e.Handled = true;
                Close();
                return;
            }

            // Alt+Up / Alt+Down gaat naar het vorige/volgende artikel.
            if (Keyboard.Modifiers != ModifierKeys.Alt) return;
            if (key != Key.Up && key != Key.Down) return;

            // geen Alt+pijl tijdens het typen in een keuzelijst
            if (Keyboard.FocusedElement is DependencyObject focused)
            {
                // Inside a combo box, Alt+arrow stays with the combo box so it can open its
                // drop-down.
                if (focused is ComboBox || focused is ComboBoxItem || FindParent<ComboBox>(focused) != null)
                    return;
            }

            e.Handled = true;
            (Keyboard.FocusedElement as TextBox)?.GetBindingExpression(TextBox.TextProperty)?.UpdateSource();
            Step(key == Key.Up ? -1 : 1);
        }

        /// <summary>
        /// Walks upward until it finds an element of type T. Visual and 3D elements are followed
        /// through the visual tree, and other elements such as content elements through the logical
        /// tree. Returns null when the root is reached without a match.
        /// </summary>
        private static T FindParent<T>(DependencyObject d) where T : DependencyObject
        {
            while (d != null && !(d is T))
                d = d is Visual || d is System.Windows.Media.Media3D.Visual3D
                    ? VisualTreeHelper.GetParent(d)
                    : LogicalTreeHelper.GetParent(d);
            return d as T;
        }

        /// <summary>
        /// Everything up to the choice of start article runs with _loading set, so the fills do not
        /// count as edits. If the requested article is hidden by the only-active filter, the filter
        /// is switched off and the list rebuilt before it is selected.
        /// </summary>
        private void Init()
        {
            _loading = true;
            try
            {
                SetPicture(null);
                SetPictureMode(0);

                // het tabblad Webshop alleen met een webshop-koppeling
                tabWebshop.Visibility = Param("webshop_api_key").Length > 0 ? Visibility.Visible : Visibility.Collapsed;

                _vouchersEnabled = Param("enable_vouchers") == "1";
                rowVoucher.Visibility = _vouchersEnabled ? Visibility.Visible : Visibility.Collapsed;

                chkOnlyActive.IsChecked = _onlyActive;

                // Waarop is het artikel te zien
                var lAccessPicks = new List<PosArticlePick> { new PosArticlePick { Id = 0, Name = T.Get("lbleverywhereaccess") } };
                foreach (var lDisplay in _user.ClientDisplays)
                    lAccessPicks.Add(new PosArticlePick { Id = lDisplay.Id, Name = lDisplay.Description });
                cmbQrAccess.ItemsSource = lAccessPicks;

                // BTW-percentages uit de parameter
                foreach (var lVat in Param("vat_options").Split(';'))
                {
                    _vat1.Add(lVat);
                    _vat2.Add(lVat);
                }

                // omzetgroepen
                var lRevenuePicks = new List<PosArticlePick>();
                // Rows marked as deleted are skipped, because reading fields from a deleted
                // DataRow throws.
                foreach (DataRow lRow in _user.RevenueGroups.GetData(false).Rows)
                    if (lRow.RowState != DataRowState.Deleted)
                        lRevenuePicks.Add(new PosArticlePick { Id = Convert.ToInt32(lRow["revenue_id"]), Name = Convert.ToString(lRow["description"]) });
                cmbRevenue.ItemsSource = lRevenuePicks;

                // statussen
                foreach (DataRow lRow in _user.Statusses.GetData(true).Rows)
                {
                    if (lRow.RowState == DataRowState.Deleted) continue;
                    _statusChoices.Add(new PosArticlePick { Id = Convert.ToInt32(lRow["status_id"]), Name = Convert.ToString(lRow["status_name"]) });
                }

                // clubs
                var lClubPicks = new List<PosArticlePick> { new PosArticlePick { Id = 0, Name = "Multi-Club" } };
                foreach (Club lClub in _user.Clubs)
                {
                    if (!lClub.Active) continue;
                    if ((_user.CurrentEmployee?.HasClubAccess(lClub.Id)) ?? true)
                        lClubPicks.Add(new PosArticlePick { Id = lClub.Id, Name = lClub.Description });
                }
                cmbClub.ItemsSource = lClubPicks;

                var lGroupPicks = new List<PosArticlePick>();
                foreach (DataRow lRow in _user.PosGroups.GetData(false).Rows)
                    if (lRow.RowState != DataRowState.Deleted)
                        lGroupPicks.Add(new PosArticlePick { Id = Convert.ToInt32(lRow["group_id"]), Name = Convert.ToString(lRow["group_name"]) });
                cmbItemGroup.ItemsSource = lGroupPicks;

                ShowItemType(PosItemType.None);

                cmbShortcut.ItemsSource = Shortcuts;
                txtGate.Text = "1";
                // The empty entry at the top means no ticket printer.
                _printers.Add(string.Empty);
                try
                {
                    // If the installed printers cannot be listed, the failure is logged and the
                    // list keeps only the empty entry.
                    foreach (string lPrinter in PrinterSettings.InstalledPrinters)
                        _printers.Add(lPrinter);
                }
                catch (Exception exception)
                {
                    DebugLog.Warn("printers: " + exception.Message, "Pos");
                }

                // tooltip van de toevoegende en verwijderende kant, uit de taalbestanden
                btnAddPicture.ToolTip = ToolTipOf("BtnAddPicture");
                btnRemovePicture.ToolTip = ToolTipOf("BtnRemovePicture");

                // de tekst onder de kaarten komt uit de infos, de subartikelen en de statussen
                string lExtraInfoNote = null, lSubItemsNote = null, lStatusNote = null;
                try
                {
                    lExtraInfoNote = new PosItemInfos(_user, 0).ScreenSubtitle();
                    lSubItemsNote = new PosItemSubItems(_user, 0).ScreenSubtitle();
                    lStatusNote = _user.PosItemStatuses.ScreenSubtitle();
                }
                catch (Exception exception)
                {
                    DebugLog.Warn("screen subtitles: " + exception.Message, "Pos");
                }
                cardInfos.Note = NoteOr(lExtraInfoNote, "lblExtraInfoHelp", "Betaalde extra's: de kassa laat er bij verkoop één of meer kiezen; het bedrag komt bij de prijs.");
                cardSubItems.Note = NoteOr(lSubItemsNote, "lblSubItemsHelp", "Bij verkoop kies je een subartikel; dat vervangt dit artikel. Elk artikel maar één keer.");
                cardStatuses.Note = NoteOr(lStatusNote, "lblStatusDiscountHelp", "Korting voor leden met deze status, automatisch aan de kassa. Een vast bedrag geldt per stuk.");

                // ResetGroups runs before ResetItems because ApplySearch uses _groups and
                // _groupLook for the group name and thumbnail of each list entry.
                ResetGroups();
                ResetItems();

                // Handlers are attached only after the controls are filled, so Init's own fills
                // never reach Field_Changed.
                WireChanges();
            }
            finally
            {
                _loading = false;
            }

            // Looks the requested id up in the full article collection, so it is found even when
            // the current filters hide it.
            var lStart = _selectItem > 0 ? _user.PosItems.FindById(_selectItem) : null;
            if (lStart != null)
            {
                // _syncingPickers makes OnlyActive_Toggled ignore this programmatic uncheck;
                // otherwise that handler would run CheckChanged and rebuild the list a second
                // time.
                if (!_articles.Any(p => p.Id == lStart.Id) && _onlyActive)
                {
                    _onlyActive = false;
                    _syncingPickers = true;
                    try { chkOnlyActive.IsChecked = false; }
                    finally { _syncingPickers = false; }
                    ResetItems();
                }
                SelectArticle(lStart);
            }
            else
            {
                // With no valid start id the window opens on an empty new article.
                AddNew(false);
            }
            // Whatever the start path left behind, the window starts with no pending edits.
            _changed = false;

            SyncTabFlags();
        }

        /// <summary>
        ///     De tekst onder een kaart uit het programma; anders de vertaling of de standaardtekst.
        /// </summary>
        private static string NoteOr(string aText, string aKey, string aFallback)
        {
            // Text from the business layer wins when it is not blank; otherwise the key is looked
            // up with the built-in text as fallback.
            if (!string.IsNullOrWhiteSpace(aText)) return aText;
            return T.Or(aKey, aFallback);
        }

        private string ToolTipOf(string aName)
        {
            try
            {
                // An empty translation is turned into null so the button gets no tooltip, and any
                // failure gives null as well.
                var lText = _user.LanguageResources.TranslateToolTip(aName, T.LanguageId);
                return string.IsNullOrEmpty(lText) ? null : lText;
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Text, check box, radio button and combo box changes all go to Field_Changed. Radio
        /// buttons report only Checked, which is raised on the option that becomes selected.
        /// </summary>
        private void WireChanges()
        {
            foreach (var lTextBox in new[] { txtDescription, txtWebNote, txtWebTitle, txtInvoiceLines, txtPopupDefault, txtCost1, txtCost2, txtPurchasePrice, txtBarcode, txtStock, txtMinStock, txtGate, txtInvoiceCode })
                lTextBox.TextChanged += Field_Changed;

            foreach (var lCheckBox in new[] { chkActive, chkPopup, chkTimer, chkShowPrice, chkRevenue, chkCoupon, chkVoucher, chkAskPrice, chkStock, chkWebVisible, chkQRCode })
            {
                lCheckBox.Checked += Field_Changed;
                lCheckBox.Unchecked += Field_Changed;
            }

            foreach (var lRadio in new[] { segTypeNone, segTypeAccess, segWebNormal, segWebDisabled, segWebSoldOut })
                lRadio.Checked += Field_Changed;

            foreach (var lCombo in new[] { cmbShortcut, cmbVat1, cmbVat2, cmbRevenue, cmbTicketPrinter, cmbItemGroup, cmbClub, cmbQrAccess })
                lCombo.SelectionChanged += Field_Changed;
        }

        /// <summary>
        /// Each tab radio's Tag names the page to show; every other page is collapsed. Pages are
        /// checked for null because this can run while the XAML is still loading, before later
        /// elements exist.
        /// </summary>
        private void Tab_Checked(object sender, RoutedEventArgs e)
        {
            if (_user == null) return;
            if (!(sender is RadioButton lTab)) return;

            foreach (var lPage in new[] { pageMain, pageStock, pageInfos, pageSubItems, pageStatuses, pageWebshop, pageInvoice })
                if (lPage != null) lPage.Visibility = lPage.Name == (string)lTab.Tag ? Visibility.Visible : Visibility.Collapsed;
        }

        /// <summary>
        ///     Blauwe stip naast een tabblad-naam, alleen zichtbaar als dat onderdeel actief is.
        ///     Na elke keer inladen van een artikel te bellen: bij het openen van het venster
        ///     staat dat tabblad al, dus de gebeurtenis gaat mis.
        /// </summary>
        private void SyncTabFlags()
        {
            // Blue dots next to the tab names follow the stock, webshop and invoice check boxes.
            dotStock.Visibility = chkStock.IsChecked == true ? Visibility.Visible : Visibility.Collapsed;
            dotWebshop.Visibility = chkWebVisible.IsChecked == true ? Visibility.Visible : Visibility.Collapsed;
            dotInvoice.Visibility = chkInvoice.IsChecked == true ? Visibility.Visible : Visibility.Collapsed;

            SetOnOff(chipStockState, txtStockState, chkStock.IsChecked == true);
            SetOnOff(chipWebState, txtWebState, chkWebVisible.IsChecked == true);
            SetOnOff(chipInvoiceState, txtInvoiceState, chkInvoice.IsChecked == true);

            SyncBelowMinimum();
            SyncHeader();
        }

        private void SetOnOff(Border aChip, TextBlock aText, bool aOn)
        {
            // A resource reference rather than a fixed style, so the chip follows later changes to
            // the ChipGreen and ChipGrey resources.
            aChip.SetResourceReference(StyleProperty, aOn ? "ChipGreen" : "ChipGrey");
            aText.Text = aOn ? T.Or("lblOnLower", "aan") : T.Or("lblOffLower", "uit");
        }

        /// <summary>
        /// The look is refreshed on every change, including while loading, so prices and header
        /// match the newly filled fields. Only changes made outside loading mark the article as
        /// changed.
        /// </summary>
        private void Field_Changed(object sender, RoutedEventArgs e)
        {
            if (_user == null) return;
            if (!_loading) SetChanged();
            SyncLook();
        }

        /// <summary>
        ///     Markeert een wijziging; opslaan kan alleen met een naam.
        /// </summary>
        private void SetChanged()
        {
            _changed = true;
            btnSave.IsEnabled = !string.IsNullOrEmpty(txtDescription.Text);
            if (RecordState != ConfigRecordState.New)
                RecordState = ConfigRecordState.Dirty;
            SyncOverlay();
        }

        /// <summary>
        ///     Prijzen, marge, kop en beeld bijwerken.
        /// </summary>
        private void SyncLook()
        {
            decimal lCostIncVat = 0;
            if (TryNum(txtCost1.Text, out var lCost1))
                lCostIncVat = lCost1;
            if (TryNum(txtCost2.Text, out var lCost2))
                lCostIncVat += lCost2;
            var lCostExVat = TotalCostExVat;

            _totalText = Money(lCostIncVat);
            runTotal.Text = _totalText;
            txtExVat.Text = Money(lCostExVat) + " " + T.Or("lblexclshort", "excl.");

            txtHeadPrice.Text = _totalText;
            txtHeadExVat.Text = Money(lCostExVat) + " " + T.Or("lblExclVat", "excl. btw");

            // marge = verkoopprijs − inkoopprijs, allebei excl. btw (als die is ingevuld)
            if (TryNum(txtPurchasePrice.Text, out var lPurchase) && txtPurchasePrice.Text.Trim().Length > 0)
                txtMargin.Text = T.Or("lblMarginPerPiece", "marge {0} per stuk (excl.)").Replace("{0}", Money(lCostExVat - lPurchase));
            else
                txtMargin.Text = string.Empty;

            SyncBelowMinimum();
            SyncHeader();
            SyncOverlay();
        }

        /// <summary>
        /// Rounds through the session, then formats with the N specifier using the session's number
        /// of decimals, with a negative count clamped to 0. With 2 decimals in an English culture,
        /// 1234.5 reads "€ 1,234.50".
        /// </summary>
        private string Money(decimal aValue)
        {
            var lRounded = _user.RoundMoney(aValue);
            return "€ " + lRounded.ToString("N" + Math.Max(0, _user.NumberOfDecimals), CultureInfo.CurrentCulture);
        }

        /// <summary>
        /// Shown only when stock tracking is on and both numbers parse, and only for a strict
        /// shortfall: stock 3 with minimum 5 shows the chip, stock 5 with minimum 5 does not.
        /// </summary>
        private void SyncBelowMinimum()
        {
            var lBelow = chkStock.IsChecked == true
                         && TryNum(txtStock.Text, out var lStock)
                         && TryNum(txtMinStock.Text, out var lMin)
                         && lStock < lMin;
            chipBelowMin.Visibility = lBelow ? Visibility.Visible : Visibility.Collapsed;
        }

        /// <summary>
        ///     De kop bovenaan: naam, actief, webshop, en de regel eronder.
        /// </summary>
        private void SyncHeader()
        {
            // Called from handlers that may run before the constructor has set _user.
            if (_user == null) return;
            var lName = txtDescription.Text.Trim();
            txtHeadName.Text = lName.Length > 0 ? lName : T.Or("lblNewArticle", "Nieuw artikel");

            var lActive = chkActive.IsChecked == true;
            chipActive.Visibility = lActive ? Visibility.Visible : Visibility.Collapsed;
            chipInactive.Visibility = lActive ? Visibility.Collapsed : Visibility.Visible;
            chipWebshop.Visibility = chkWebVisible.IsChecked == true && tabWebshop.Visibility == Visibility.Visible
                                         ? Visibility.Visible : Visibility.Collapsed;

            var lSubLine = new List<string>();
            if (cmbItemGroup.SelectedItem is PosArticlePick lArticleGroup) lSubLine.Add(lArticleGroup.Name);
            if (cmbRevenue.SelectedItem is PosArticlePick lRevenue) lSubLine.Add(T.Or("lblRevenueGroupLower", "omzetgroep") + " " + lRevenue.Name);
            // Only a saved article has a meaningful id to show.
            if (_posItem != null && !_posItem.IsNew) lSubLine.Add("id " + _posItem.Id);
            txtHeadSub.Text = string.Join(" · ", lSubLine);

            // een eigen foto gaat voor de kleur en het icoon; anders het kleur + icoon van de groep
            imgHead.Source = _picture != null ? imgPicture.Source : GroupLook(PickId(cmbItemGroup)).Icon;
            headThumb.Background = _picture != null ? (Brush)FindResource("ExeMutedSurface") : GroupLook(PickId(cmbItemGroup)).Color;
            // The placeholder appears only when there is no image and the group has no stored
            // look, so a group with a colour but no icon shows its colour instead.
            headNoPicture.Visibility = imgHead.Source == null && !_groupLook.ContainsKey(PickId(cmbItemGroup))
                                   ? Visibility.Visible : Visibility.Collapsed;
        }

        /// <summary>
        /// The VAT rates are first rounded to whole percentages with banker's rounding, so 20.5
        /// becomes 20 and 21.5 becomes 22. A line with price 0 is skipped entirely; 5.00 at 6 %
        /// gives 5 − 5·6/106 ≈ 4.717 excl.
        /// </summary>
        private decimal TotalCostExVat
        {
            get
            {
                decimal lCost1 = 0, lCost2 = 0;
                decimal lVatPerc1 = 0, lVatPerc2 = 0, lCost = 0;

                if (TryNum(txtCost1.Text, out decimal lValue))
                    lCost1 = lValue;
                if (TryNum(txtCost2.Text, out lValue))
                    lCost2 = lValue;
                if (TryNum(Vat1Text, out lValue))
                    lVatPerc1 = Math.Round(lValue, MidpointRounding.ToEven);
                if (TryNum(Vat2Text, out lValue))
                    lVatPerc2 = Math.Round(lValue, MidpointRounding.ToEven);

                if (lCost1 != 0)
                    lCost = lCost1 - lCost1 * lVatPerc1 / (lVatPerc1 + 100);
                if (lCost2 != 0)
                    lCost = lCost + (lCost2 - lCost2 * lVatPerc2 / (lVatPerc2 + 100));
                return lCost;
            }
        }

        /// <summary>
        /// Empty when nothing is selected in the VAT combo.
        /// </summary>
        private string Vat1Text => cmbVat1.SelectedItem as string ?? string.Empty;
        private string Vat2Text => cmbVat2.SelectedItem as string ?? string.Empty;

        /// <summary>
        /// Asks only when there are edits, the name is not empty and an article exists; with an
        /// empty name pending edits are dropped without a prompt. A failed save returns early and
        /// leaves _changed set, and every caller treats that as a reason to stay on the current
        /// article.
        /// </summary>
        private void CheckChanged()
        {
            // de lopende invoer eerst vastleggen
            CommitEdits();
            if (_changed && !string.IsNullOrEmpty(txtDescription.Text) && _posItem != null)
            {
                if (MessageDialog.Ask(this, T.Get("msgSaveChanges")) && !TrySave(true))
                    return;
            }
            // _changed is cleared after a "no", so one navigation never asks twice; a failed
            // save keeps it set.
            _changed = false;
        }

        /// <summary>
        ///     Bij het sluiten eventueel nog de wijzigingen opslaan.
        /// </summary>
        private void Window_Closing(object sender, CancelEventArgs e)
        {
            // If the save failed, _changed is still set and the close is cancelled.
            CheckChanged();
            e.Cancel = _changed;
        }

        /// <summary>De eerste letter van een lege naam wordt een hoofdletter.</summary>
        private void Description_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            // Only the first character typed into an empty name box is considered, for example "a"
            // becomes "A". When upper-casing changes nothing the input passes through normally.
            if (txtDescription.Text.Length != 0 || string.IsNullOrEmpty(e.Text)) return;
            var lText = e.Text.ToUpper();
            if (lText == e.Text) return;

            // The typed input is swallowed and replaced with its upper-case form, and the caret is
            // moved past it, because the text was set directly rather than typed.
            e.Handled = true;
            txtDescription.Text = lText;
            txtDescription.CaretIndex = lText.Length;
        }

        /// <summary>
        /// Digits always pass. The comma, dot and minus sign pass only when the session uses
        /// decimals, so with 0 decimals a minus sign is blocked as well.
        /// </summary>
        private void Money_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            var lDecimals = _user != null && _user.NumberOfDecimals > 0;
            e.Handled = !e.Text.All(ch => char.IsDigit(ch) || (lDecimals && (ch == ',' || ch == '.' || ch == '-')));
        }

        private void Integer_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            // Whole numbers, negative values allowed.
            e.Handled = !e.Text.All(ch => char.IsDigit(ch) || ch == '-');
        }

        private void Digits_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            // Digits only, no sign.
            e.Handled = !e.Text.All(char.IsDigit);
        }

        private void Active_Toggled(object sender, RoutedEventArgs e)
        {
            if (_user == null) return;
            SyncOverlay();
        }

        private void Overlay_Toggled(object sender, RoutedEventArgs e)
        {
            if (_user == null) return;
            SyncOverlay();
        }

        /// <summary>
        /// Switching the popup off clears its default text and disables the box.
        /// </summary>
        private void Popup_Toggled(object sender, RoutedEventArgs e)
        {
            if (_user == null) return;
            if (chkPopup.IsChecked != true) txtPopupDefault.Clear();
            txtPopupDefault.IsEnabled = chkPopup.IsChecked == true;
            if (!_loading) SetChanged();
        }

        /// <summary>
        /// Switching off selects the empty printer. The check box state itself is not saved:
        /// LoadArticle sets it from whether the saved printer name is non-empty.
        /// </summary>
        private void PrintTicket_Toggled(object sender, RoutedEventArgs e)
        {
            if (_user == null) return;
            if (chkPrintTicket.IsChecked != true) cmbTicketPrinter.SelectedItem = string.Empty;
        }

        /// <summary>
        /// The invoice code doubles as the on/off state: LoadArticle sets the check box from
        /// whether Shortcode is non-empty, so switching off clears the code.
        /// </summary>
        private void Invoice_Toggled(object sender, RoutedEventArgs e)
        {
            if (_user == null) return;
            if (chkInvoice.IsChecked != true) txtInvoiceCode.Text = string.Empty;
            txtInvoiceCode.IsEnabled = chkInvoice.IsChecked == true;
            SyncTabFlags();
        }

        private void Stock_Toggled(object sender, RoutedEventArgs e)
        {
            if (_user == null) return;
            SyncTabFlags();
        }

        private void TabFlag_Toggled(object sender, RoutedEventArgs e)
        {
            if (_user == null) return;
            SyncTabFlags();
        }

        /// <summary>
        /// A QR code needs an item type, so turning it on while the type is None selects Access.
        /// </summary>
        private void QRCode_Toggled(object sender, RoutedEventArgs e)
        {
            if (_user == null) return;
            if (chkQRCode.IsChecked == true && SelectedItemType == PosItemType.None)
                ShowItemType(PosItemType.Access);
        }

        /// <summary>
        /// None when neither the Access nor the Horeca segment is checked.
        /// </summary>
        private PosItemType SelectedItemType
        {
            get
            {
                if (segTypeAccess.IsChecked == true) return PosItemType.Access;
                if (segTypeHoreca.IsChecked == true) return PosItemType.Horeca;
                return PosItemType.None;
            }
        }

        /// <summary>
        /// Checking one segment is enough to select it; any value other than Access or Horeca
        /// selects None.
        /// </summary>
        private void ShowItemType(PosItemType aType)
        {
            if (aType == PosItemType.Access) { segTypeAccess.IsChecked = true; return; }
            if (aType == PosItemType.Horeca) { segTypeHoreca.IsChecked = true; return; }
            segTypeNone.IsChecked = true;
        }

        /// <summary>
        /// 0 is normal, 1 disabled, 2 sold out. Save casts this index straight to
        /// WebshopStatusType, and LoadArticle maps any stored value outside 0 to 2 back to 0.
        /// </summary>
        private int WebshopStatusIndex
        {
            get
            {
                if (segWebSoldOut.IsChecked == true) return 2;
                return segWebDisabled.IsChecked == true ? 1 : 0;
            }
        }

        private void ShowWebshopStatus(int aIndex)
        {
            if (aIndex == 2) { segWebSoldOut.IsChecked = true; return; }
            if (aIndex == 1) { segWebDisabled.IsChecked = true; return; }
            segWebNormal.IsChecked = true;
        }

        /// <summary>
        /// Rebuilds the group names and looks from the session's groups, then refreshes the group
        /// filter. A group without a description gets no name entry but can still have a look.
        /// </summary>
        private void ResetGroups()
        {
            _groups.Clear();
            _groupLook.Clear();
            foreach (PosGroup lGroup in _user.PosGroups)
            {
                if (!string.IsNullOrEmpty(lGroup.Description))
                    _groups.Add(new PosArticlePick { Id = lGroup.Id, Name = lGroup.Description });

                try
                {
                    Brush lColor = null;
                    if (lGroup.HasColor)
                    {
                        var lRgb = System.Drawing.Color.FromArgb(lGroup.Color);
                        // An alpha of 0 is treated as fully opaque, so a stored value such as
                        // 0x00FF0000 still paints as solid red instead of disappearing.
                        var lBrush = new SolidColorBrush(Color.FromArgb(lRgb.A == 0 ? (byte)255 : lRgb.A, lRgb.R, lRgb.G, lRgb.B));
                        // A frozen brush cannot change afterwards and can be shared by every list
                        // entry of the group.
                        lBrush.Freeze();
                        lColor = lBrush;
                    }

                    ImageSource lIcon = null;
                    // The thumbnail is a separate bitmap, so the group's image can be disposed as
                    // soon as it is made.
                    using (var lImage = lGroup.Icon)
                        if (lImage != null) lIcon = Thumbnail(lImage, 64);

                    // Stored only when the group has a colour or an icon; a group with only an
                    // icon gets the grey surface as its background.
                    if (lColor != null || lIcon != null)
                        _groupLook[lGroup.Id] = (lColor ?? GreyThumb, lIcon);
                }
                catch (Exception exception)
                {
                    // A group whose colour or icon fails is logged and skipped; the other groups
                    // still get their look.
                    DebugLog.Warn("group look " + lGroup.Id + ": " + exception.Message, "Pos");
                }
            }
            SyncPickers();
        }

        private Brush GreyThumb => (Brush)FindResource("ExeMutedSurface");

        private (Brush Color, ImageSource Icon) GroupLook(int aGroupId) =>
            _groupLook.TryGetValue(aGroupId, out var lLook) ? lLook : (GreyThumb, null);

        /// <summary>
        ///     Artikelen ophalen voor de lijst, gefilterd op groep, club en (eventueel) actief.
        /// </summary>
        private void ResetItems()
        {
            var lItems = new List<PosItem>();
            foreach (PosItem lItem in _user.PosItems)
            {
                if (_groupId > 0 && !lItem._row.Isgroup_idNull() && lItem.GroupId != _groupId && lItem.Id > 0)
                    continue;
                if (lItem.OwnerId > 0 && lItem.OwnerId != ClubId) continue;
                lItems.Add(lItem);
            }
            // The active filter applies only to the visible list; the sub-item choices below are
            // built from lItems, which includes inactive articles.
            _articles = _onlyActive ? lItems.Where(p => p.Active).ToList() : lItems;

            // een subartikel moet gekozen kunnen zijn, ook als het ander artikel inactief is
            var lOtherItems = _subItems.Select(r => new { Row = r, ItemId = r.ItemId }).ToList();
            var lPreviousLoading = _loading;
            _loading = true;
            try
            {
                _subItemChoices.Clear();
                foreach (PosItem lItem in lItems)
                    _subItemChoices.Add(new PosArticlePick { Id = lItem.Id, Name = lItem.Description, Active = lItem.Active });

                // Ids used by rows but outside the current filters are added back, so every row's
                // picker can still show its own article.
                foreach (var lPick in lOtherItems)
                    EnsureSubItemChoice(lPick.ItemId);

                foreach (var lPick in lOtherItems)
                {
                    var lSelected = lPick.Row.ItemId;
                    if (lSelected != lPick.ItemId)
                        lPick.Row.ItemId = lPick.ItemId;
                }
            }
            finally
            {
                _loading = lPreviousLoading;
            }

            ApplySearch();
        }

        /// <summary>
        ///     Zoeken op een deel van de naam, zonder op hoofd- of kleine letters te letten.
        /// </summary>
        private void ApplySearch()
        {
            // Matches any part of the name, ignoring case, and a missing name counts as empty.
            var lSearch = _search.Trim();
            _visible = lSearch.Length == 0
                ? _articles.ToList()
                : _articles.Where(p => (p.Description ?? string.Empty).IndexOf(lSearch, StringComparison.CurrentCultureIgnoreCase) >= 0).ToList();

            var lGroupNames = _groups.ToDictionary(g => g.Id, g => g.Name);
            var lInactive = T.Or("lblInactiveLower", "inactief");

            // Clearing the bound list drops its selection; the guard keeps
            // Articles_SelectionChanged from treating that as a user choice.
            _syncingPickers = true;
            try
            {
                _listItems.Clear();
                foreach (PosItem lItem in _visible)
                {
                    lGroupNames.TryGetValue(lItem.GroupId, out var lGroupName);
                    var lSubLine = lGroupName ?? string.Empty;
                    // Builds the second line of a list entry, for example "Drinks · inactive", or
                    // just the inactive word when the article has no group.
                    if (!lItem.Active)
                        lSubLine = lSubLine.Length > 0 ? lSubLine + " · " + lInactive : lInactive;
                    // Every entry starts with its group look; LoadThumbnails later replaces the
                    // picture for articles that have their own image.
                    var lLook = GroupLook(lItem.GroupId);

                    _listItems.Add(new PosArticleListItem(lItem)
                    {
                        Name = lItem.Description,
                        SubLine = lSubLine,
                        PriceText = Money(lItem.TotalCost),
                        Active = lItem.Active,
                        ThumbBrush = lLook.Color,
                        Thumb = lLook.Icon
                    });
                }
            }
            finally
            {
                _syncingPickers = false;
            }

            // -1 when the current article is new or is no longer visible after filtering.
            _articleIndex = _posItem == null ? -1 : _visible.FindIndex(p => p.Id == _posItem.Id);
            SyncPickers();
            LoadThumbnails();
        }

        // Verkleinde beeldjes per vier tegelijk, op achtergrondprioriteit; een nieuwe ronde stopt de vorige.
        private int _thumbRun;

        private void LoadThumbnails()
        {
            _thumbRun++;
            var lRun = _thumbRun;
            // Only articles that report an image are queued; the others keep their group look.
            var lTodo = new Queue<PosArticleListItem>(_listItems.Where(i => i.Item.HasImage));

            void Next()
            {
                // Stops when a newer call has begun or the queue is empty. Ten queued images take
                // three rounds of 4, 4 and 2, and a final call finds the queue empty and ends the
                // chain.
                if (lRun != _thumbRun || lTodo.Count == 0) return;
                for (var lCount = 0; lCount < 4 && lTodo.Count > 0; lCount++)
                {
                    var lList = lTodo.Dequeue();
                    try
                    {
                        var lImage = lList.Item.Image;
                        if (lImage != null)
                            lList.Thumb = Thumbnail(lImage, 64);
                    }
                    catch (Exception exception)
                    {
                        DebugLog.Warn("thumbnail " + lList.Id + ": " + exception.Message, "Pos");
                    }
                }
                // Each round schedules the next at Background priority, so input and rendering run
                // between rounds of four.
                Dispatcher.BeginInvoke(DispatcherPriority.Background, (Action)Next);
            }

            Dispatcher.BeginInvoke(DispatcherPriority.Background, (Action)Next);
        }

        /// <summary>Een verkleind beeldje voor de lijst (nooit het volle beeld).</summary>
        private static ImageSource Thumbnail(Image aImage, int aSize)
        {
            // Scales so the shorter side becomes aSize but never enlarges: 640×480 at 64 gives a
            // factor of 64/480 and a size of 85×64, while 50×40 keeps its size. The result is at
            // least 1 pixel each way.
            if (aImage == null || aImage.Width <= 0 || aImage.Height <= 0) return null;
            var lScale = Math.Min(1.0, (double)aSize / Math.Min(aImage.Width, aImage.Height));
            var lWidth = Math.Max(1, (int)Math.Round(aImage.Width * lScale));
            var lHeight = Math.Max(1, (int)Math.Round(aImage.Height * lScale));
            // The resized bitmap is disposed once ToSource has encoded it to PNG.
            using (var lSmall = new Bitmap(aImage, lWidth, lHeight))
                return ToSource(lSmall);
        }

        /// <summary>
        ///     Zolang de code zelf een keuze zet, reageren de keuzelijsten niet.
        /// </summary>
        private bool _syncingPickers;

        private void EnsureSubItemChoice(int? aId)
        {
            // Does nothing for a null id or one already offered. An id that no longer exists is
            // shown as "#" plus the id and counts as inactive.
            if (!aId.HasValue || _subItemChoices.Any(c => c.Id == aId.Value)) return;
            var lItem = _user.PosItems.FindById(aId.Value);
            _subItemChoices.Add(new PosArticlePick
            {
                Id = aId.Value,
                Name = lItem?.Description ?? ("#" + aId.Value),
                Active = lItem?.Active == true
            });
        }

        /// <summary>
        /// The filter list is replaced only when its length differs, so rebuilding does not reset
        /// the combo each time. The group is then reselected by id, which clears the selection if
        /// _groupId is no longer in the list.
        /// </summary>
        private void SyncPickers()
        {
            _syncingPickers = true;
            try
            {
                var lFilter = new List<PosArticlePick> { new PosArticlePick { Id = 0, Name = T.Or("lblAllGroups", "Alle groepen") } };
                lFilter.AddRange(_groups);
                if (!(cmbGroupFilter.ItemsSource is List<PosArticlePick> lCurrent) || lCurrent.Count != lFilter.Count)
                    cmbGroupFilter.ItemsSource = lFilter;
                cmbGroupFilter.SelectedItem = ((List<PosArticlePick>)cmbGroupFilter.ItemsSource).FirstOrDefault(g => g.Id == _groupId);

                // de lijst volgt het gekozen artikel
                var lItem = _articleIndex >= 0 && _articleIndex < _listItems.Count ? _listItems[_articleIndex] : null;
                lstArticles.SelectedItem = lItem;
                if (lItem != null) lstArticles.ScrollIntoView(lItem);
            }
            finally
            {
                _syncingPickers = false;
            }

            lblListHead.Text = T.Or("lblarticles", "Artikels").ToUpper() + " (" + _visible.Count + ")";
            lblNoArticles.Visibility = _visible.Count == 0 ? Visibility.Visible : Visibility.Collapsed;
        }

        private void GroupFilter_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Programmatic selections and calls made before the constructor has set _user are
            // ignored.
            if (_syncingPickers || _user == null) return;
            if (!(cmbGroupFilter.SelectedItem is PosArticlePick lGroup)) return;
            SelectGroup(lGroup.Id);
        }

        private void SelectGroup(int aId)
        {
            // If the user keeps unsaved edits, the old group stays in effect and SyncPickers puts
            // the filter combo back on it.
            if (aId == _groupId) return;
            CheckChanged();
            if (_changed) { SyncPickers(); return; }
            _groupId = aId;
            ResetItems();
        }

        private void OnlyActive_Toggled(object sender, RoutedEventArgs e)
        {
            // Reacts only to real changes; when unsaved edits remain after CheckChanged, the box
            // is set back under the guard so this handler does not run again.
            if (_user == null || _syncingPickers) return;
            var lOnly = chkOnlyActive.IsChecked == true;
            if (lOnly == _onlyActive) return;
            CheckChanged();
            if (_changed)
            {
                _syncingPickers = true;
                try { chkOnlyActive.IsChecked = _onlyActive; }
                finally { _syncingPickers = false; }
                return;
            }
            _onlyActive = lOnly;
            ResetItems();
        }

        /// <summary>
        ///     Zoeken bij elke wijziging van de zoektekst.
        /// </summary>
        private void Search_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (_user == null) return;
            // A null text is treated as empty, so ApplySearch shows everything.
            _search = txtSearch.Text ?? string.Empty;
            ApplySearch();
        }

        /// <summary>
        ///     De lijst wordt niet meteen gewisseld: anders zet WPF de keuze terug en verliest het wisselen van het artikel.
        /// </summary>
        private void Articles_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Clicking the already loaded saved article does nothing. A new, unsaved article has
            // no list entry, so any click loads the clicked article. Loading waits until Input
            // priority.
            if (_syncingPickers || _user == null) return;
            if (!(lstArticles.SelectedItem is PosArticleListItem lList)) return;
            if (_posItem != null && !_posItem.IsNew && lList.Id == _posItem.Id) return;
            Dispatcher.BeginInvoke(DispatcherPriority.Input, (Action)(() => SelectArticle(lList.Item)));
        }

        private void Step(int aDelta)
        {
            if (_visible.Count == 0) return;
            // Without a current index, +1 goes to the first article and -1 to nothing. From index
            // 3 of 4 articles, +1 reaches 4, which is out of range, so nothing happens.
            var lIndex = _articleIndex < 0 ? (aDelta > 0 ? 0 : -1) : _articleIndex + aDelta;
            if (lIndex >= 0 && lIndex < _visible.Count)
                SelectArticle(_visible[lIndex]);
        }

        /// <summary>
        ///     Eerst eventueel de wijzigingen opslaan, dan het artikel inladen.
        /// </summary>
        private void SelectArticle(PosItem aTarget)
        {
            if (aTarget == null) return;
            var lId = aTarget.Id;
            // The id is read before CheckChanged because a save inside it rebuilds _visible. If
            // edits remain, the current article stays and the list selection is put back on it.
            CheckChanged();
            if (_changed) { SyncPickers(); return; }

            var lIndex = _visible.FindIndex(p => p.Id == lId);
            // Prefers the freshly listed object, then a lookup by id, and finally the object
            // passed in; the index stays -1 when the article is hidden by the filters.
            var lItem = lIndex >= 0 ? _visible[lIndex] : (_user.PosItems.FindById(lId) ?? aTarget);
            _articleIndex = lIndex;

            Mouse.OverrideCursor = Cursors.Wait;
            try
            {
                LoadArticle(lItem);
            }
            catch (Exception exception)
            {
                DebugLog.Warn("load article " + lId + ": " + exception, "Pos");
                MessageDialog.Warn(this, exception.Message);
            }
            finally
            {
                Mouse.OverrideCursor = null;
            }
        }

        /// <summary>
        /// Every control is filled while _loading is set, so the handlers refresh the display
        /// without marking changes. After _loading is cleared the record state, buttons and
        /// _changed show a clean, saved article.
        /// </summary>
        private void LoadArticle(PosItem aItem)
        {
            _loading = true;
            try
            {
                _posItem = aItem;
                SyncHistoryButton();

                chkActive.IsChecked = _posItem.Active;
                chkWebVisible.IsChecked = _posItem.WebVisible;
                txtDescription.Text = _posItem.Description;
                txtWebTitle.Text = _posItem.WebTitle;
                txtWebNote.Text = _posItem.WebNote;
                txtInvoiceLines.Text = _posItem.InvoiceDescription;

                // Shows the rounded amounts formatted with the current culture's number format.
                txtCost1.Text = _user.RoundMoney(_posItem.Cost1).ToString();
                txtCost2.Text = _user.RoundMoney(_posItem.Cost2).ToString();
                txtPurchasePrice.Text = _posItem.HasPurchasePrice ? _user.RoundMoney(_posItem.PurchasePrice).ToString() : string.Empty;
                txtBarcode.Text = _posItem.Barcode;

                // Missing rates are added to the list so a stored rate that is not in vat_options
                // still shows.
                SelectVat(cmbVat1, _vat1, VatText(_posItem.Vat1), aAddIfMissing: true);
                SelectVat(cmbVat2, _vat2, VatText(_posItem.Vat2), aAddIfMissing: true);

                // If reading the picture fails, the article loads without one and the error is
                // logged.
                Image lPicture = null;
                try
                {
                    lPicture = _posItem.Image;
                }
                catch (Exception exception)
                {
                    DebugLog.Warn("picture of article " + _posItem.Id + ": " + exception.Message, "Pos");
                }
                SetPicture(lPicture);

                chkPopup.IsChecked = _posItem.Popup;
                txtPopupDefault.Text = _posItem.PopupDefault;
                txtPopupDefault.IsEnabled = _posItem.Popup;
                chkTimer.IsChecked = _posItem.Timer;
                chkRevenue.IsChecked = _posItem.Revenue;
                chkCoupon.IsChecked = _posItem.IsCoupon;
                chkVoucher.IsChecked = _posItem.Voucher;
                chkQRCode.IsChecked = _posItem.PrintQRCode;
                ShowItemType(_posItem.ItemTypeOrDerived);

                txtMinStock.Text = _posItem.MinimumStock.ToString();
                // With stock tracking on, the stock is read fresh for the current club, and a null
                // result shows as 0. The id and text are kept so Save can tell whether the user
                // edited the stock.
                if (_posItem.StockMode == PosItem.StockModeType.StockEnabled)
                {
                    // de getoonde voorraad onthouden
                    chkStock.IsChecked = true;
                    var lStock = _posItem.RefreshStock(ClubId);
                    txtStock.Text = (lStock ?? 0).ToString();
                    _stockShownFor = _posItem.Id;
                    _stockShown = txtStock.Text;
                    txtMinStock.Text = _posItem.MinimumStock.ToString();
                }
                else
                {
                    txtStock.Text = "0";
                    chkStock.IsChecked = false;
                }

                txtGate.Text = _posItem.TimerGateNumber.ToString();
                chkShowPrice.IsChecked = _posItem.ShowPrice;
                chkAskPrice.IsChecked = _posItem.AskPrice;

                SelectPick(cmbRevenue, _posItem.RevenueId, clearWhenNotFound: true);
                SelectPick(cmbItemGroup, _posItem.GroupId, clearWhenNotFound: true);
                // SetPicture has already applied the previous mode to the new picture, so the
                // stored mode is selected here and applied again right after.
                switch (_posItem.PictureSizeMode)
                {
                    case PosItem.SizeMode.Stretch: SetPictureMode(0); break;
                    case PosItem.SizeMode.Zoom: SetPictureMode(1); break;
                    case PosItem.SizeMode.Center: SetPictureMode(2); break;
                }
                ApplyPictureMode();
                // Multi-Club is selected first, and SelectPick does not clear when nothing
                // matches, so an owner of 0 or an unknown club shows Multi-Club.
                cmbClub.SelectedIndex = 0;
                SelectPick(cmbClub, _posItem.OwnerId, clearWhenNotFound: false);
                // QRCodeAccess holds a client display id as a string. Without a match, including
                // 0, the everywhere entry stays selected.
                cmbQrAccess.SelectedIndex = 0;
                foreach (PosArticlePick lPick in cmbQrAccess.Items)
                {
                    if (lPick.Id > 0 && _posItem.QRCodeAccess == lPick.Id.ToString())
                    {
                        cmbQrAccess.SelectedItem = lPick;
                        break;
                    }
                }
                var lWebshopStatus = (int)_posItem.WebshopStatus;
                // Values outside 0 to 2 show as normal.
                ShowWebshopStatus(lWebshopStatus >= 0 && lWebshopStatus <= 2 ? lWebshopStatus : 0);
                SelectPrinter(_posItem.Printer);
                // An unknown or missing shortcut selects index 0, the empty entry.
                cmbShortcut.SelectedIndex = Math.Max(0, Array.IndexOf(Shortcuts, _posItem.Shortcut ?? string.Empty));
                txtInvoiceCode.Text = _posItem.Shortcode;
                chkPrintTicket.IsChecked = (_posItem.Printer.Length > 0);
                chkInvoice.IsChecked = (_posItem.Shortcode.Length > 0);
                txtInvoiceCode.IsEnabled = chkInvoice.IsChecked == true;

                // Filled after all fields are set, because SetCounts and SyncOverlay read the row
                // counts for the captions and the badge.
                FillGrids();
                SetImageSize();
                SyncPickers();
                SyncLook();
                SyncTabFlags();

                RecordState = ConfigRecordState.None;
            }
            finally
            {
                _loading = false;
            }

            btnRemove.IsEnabled = true;
            btnCopy.IsEnabled = true;
            btnAdd.IsEnabled = true;
            _changed = false;
            btnSave.IsEnabled = false;
        }

        /// <summary>
        /// Removes a ".00" or ",00" part so 21.00 shows as "21" and matches a plain option; 6.50
        /// keeps its decimals. Null gives an empty string.
        /// </summary>
        private static string VatText(decimal? aVat) => (aVat?.ToString() ?? string.Empty).Replace(".00", string.Empty).Replace(",00", string.Empty);

        /// <summary>
        ///     Het BTW-percentage van het artikel kiezen; ontbreekt het in de lijst, dan wordt het
        ///     toegevoegd of blijft de keuze leeg.
        /// </summary>
        private static void SelectVat(ComboBox aCombo, ObservableCollection<string> aList, string aValue, bool aAddIfMissing)
        {
            // Null is treated as empty. Without aAddIfMissing an unknown rate clears the selection
            // rather than picking something else.
            if (aValue == null) aValue = string.Empty;
            if (!aList.Contains(aValue))
            {
                if (!aAddIfMissing)
                {
                    aCombo.SelectedItem = null;
                    return;
                }
                aList.Add(aValue);
            }
            aCombo.SelectedItem = aValue;
        }

        private static void SelectPick(ComboBox aCombo, int aId, bool clearWhenNotFound = true)
        {
            // An id of 0 or less never matches. With clearWhenNotFound false, an unmatched id
            // leaves the current selection in place.
            var lPick = aId > 0 ? aCombo.Items.OfType<PosArticlePick>().FirstOrDefault(p => p.Id == aId) : null;
            if (lPick != null) aCombo.SelectedItem = lPick;
            else if (clearWhenNotFound) aCombo.SelectedItem = null;
        }

        /// <summary>
        /// 0 when nothing is selected; Save stores that 0 for the revenue group, item group, club
        /// and QR access.
        /// </summary>
        private static int PickId(ComboBox aCombo) => (aCombo.SelectedItem as PosArticlePick)?.Id ?? 0;

        private void SelectPrinter(string aPrinter)
        {
            if (aPrinter == null) aPrinter = string.Empty;
            // A saved printer that is not installed is added to the list, so its name survives the
            // next save.
            if (!_printers.Contains(aPrinter)) _printers.Add(aPrinter);
            cmbTicketPrinter.SelectedItem = aPrinter;
        }

        /// <summary>
        ///     De historie-knop alleen met een opgeslagen artikel.
        /// </summary>
        private void SyncHistoryButton()
        {
            // geschiedenis en vertaling van de factuurregels
            var lSaved = _posItem != null && !_posItem.IsNew;
            // History and translations refer to a stored article, so both stay disabled for a new
            // one.
            btnHistory.IsEnabled = lSaved;
            lnkTranslations.IsEnabled = lSaved;
        }

        private void FillGrids()
        {
            // Amounts are shown with two decimals. A status row is an amount when its amount is
            // set and non-zero, otherwise a percentage, so an amount of 0 with 10 % shows as a
            // percentage row reading 10.00.
            ClearGrids();

            foreach (PosItemInfo lInfo in _posItem.Infos.Infos)
                AddRow(_infos, new PosArticleInfoRow { Text = lInfo.InfoText, Amount = lInfo.ExtraAmount.ToString("N2") });

            foreach (PosItem lSubItem in _posItem.SubItems.SubItems)
            {
                // The sub-item's article is added to the choices first, so the row can show it
                // even when it is filtered out or inactive.
                EnsureSubItemChoice(lSubItem.Id);
                AddRow(_subItems, new PosArticleSubItemRow
                {
                    ItemId = lSubItem.Id,
                    AltCost = lSubItem.HasAltCost ? lSubItem.AltCost.ToString("N2") : null
                });
            }

            foreach (PosItemStatus lStatus in _user.PosItemStatuses.ForItem(_posItem.Id))
            {
                var lIsAmount = lStatus.ReductionAmount != null && lStatus.ReductionAmount != 0;
                AddRow(_statuses, new PosArticleStatusRow
                {
                    StatusId = lStatus.StatusId,
                    IsAmount = lIsAmount,
                    Value = lIsAmount ? lStatus.ReductionAmount.Value.ToString("N2") : (lStatus.ReductionPerc?.ToString("N2"))
                });
            }
            // Loaded data can already hold the same sub-item twice, so the flags are set right
            // away.
            MarkDuplicates();
            SetCounts();
        }

        private void ClearGrids()
        {
            // Pushes pending cell text into its row before the rows are detached and removed.
            CommitEdits();
            // Handlers are detached so removed rows no longer reach Row_PropertyChanged.
            foreach (PosArticleInfoRow lRow in _infos) lRow.PropertyChanged -= Row_PropertyChanged;
            foreach (PosArticleSubItemRow lRow in _subItems) lRow.PropertyChanged -= Row_PropertyChanged;
            foreach (PosArticleStatusRow lRow in _statuses) lRow.PropertyChanged -= Row_PropertyChanged;
            _infos.Clear();
            _subItems.Clear();
            _statuses.Clear();
            SetCounts();
        }

        /// <summary>
        /// Every row added through here is watched for edits; RemoveListRow and ClearGrids detach
        /// the handler again.
        /// </summary>
        private void AddRow<TRow>(ObservableCollection<TRow> aRows, TRow aRow) where TRow : ObservableObject
        {
            aRow.PropertyChanged += Row_PropertyChanged;
            aRows.Add(aRow);
        }

        private void Row_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // onze eigen vlag, niet een gebruikersinvoer
            if (e.PropertyName == nameof(PosArticleSubItemRow.Duplicate)) return;

            // Duplicates are rechecked even while loading; only marking the article as changed
            // waits until loading ends.
            if (sender is PosArticleSubItemRow && e.PropertyName == nameof(PosArticleSubItemRow.ItemId))
                MarkDuplicates();

            if (_loading) return;
            SetChanged();
        }

        /// <summary>
        ///     Een subartikel mag maar één keer in de lijst staan.
        /// </summary>
        private bool MarkDuplicates()
        {
            // Compares each row with all others. Rows without an id never count: for ids 7, 7, 9
            // and empty, the two 7s are flagged and the result is true.
            var lAny = false;
            foreach (PosArticleSubItemRow lRow in _subItems)
            {
                var lDuplicate = lRow.ItemId.HasValue && _subItems.Count(r => r.ItemId == lRow.ItemId) > 1;
                lRow.Duplicate = lDuplicate;
                lAny |= lDuplicate;
            }
            return lAny;
        }

        /// <summary>
        ///     WPF werkt de bron pas bij het verlaten van het veld bij; dit legt de lopende invoer
        ///     eerst vast.
        /// </summary>
        private static void CommitEdits()
        {
            (Keyboard.FocusedElement as TextBox)?.GetBindingExpression(TextBox.TextProperty)?.UpdateSource();
        }

        private void SetCounts()
        {
            // Captions show the row counts, for example three statuses show the label followed by
            // "(3)"; the cards carry the same titles.
            capInfos.Text = T.Get("lblExtraInfo") + " (" + _infos.Count + ")";
            capSubItems.Text = T.Get("lblSubitems") + " (" + _subItems.Count + ")";
            capStatuses.Text = T.Get("lblStatuses") + " (" + _statuses.Count + ")";
            cardInfos.Title = capInfos.Text;
            cardSubItems.Title = capSubItems.Text;
            cardStatuses.Title = capStatuses.Text;
            // The stock caption adds the article's stock only when it is not 0.
            capStock.Text = _posItem != null && _posItem.Stock != 0 ? T.Get("lblStock") + " (" + _posItem.Stock + ")" : T.Get("lblStock");

            lblNoInfos.Visibility = _infos.Count == 0 ? Visibility.Visible : Visibility.Collapsed;
            lblNoSubItems.Visibility = _subItems.Count == 0 ? Visibility.Visible : Visibility.Collapsed;
            lblNoStatuses.Visibility = _statuses.Count == 0 ? Visibility.Visible : Visibility.Collapsed;
            // The badge depends on the row counts, so it is refreshed along with them.
            SyncOverlay();
        }

        /// <summary>
        ///     Regels toevoegen aan en verwijderen uit de lijsten.
        /// </summary>
        private void AddInfo_Click(object sender, RoutedEventArgs e) => AddListRow(lstInfos, _infos, new PosArticleInfoRow());
        private void AddSubItem_Click(object sender, RoutedEventArgs e) => AddListRow(lstSubItems, _subItems, new PosArticleSubItemRow());
        private void AddStatus_Click(object sender, RoutedEventArgs e) => AddListRow(lstStatuses, _statuses, new PosArticleStatusRow());

        private void RemoveInfo_Click(object sender, RoutedEventArgs e) => RemoveListRow(sender, _infos);
        private void RemoveSubItem_Click(object sender, RoutedEventArgs e) => RemoveListRow(sender, _subItems);
        private void RemoveStatus_Click(object sender, RoutedEventArgs e) => RemoveListRow(sender, _statuses);

        private void AddListRow<TRow>(ItemsControl aList, ObservableCollection<TRow> aRows, TRow aRow) where TRow : ObservableObject
        {
            // Commits pending text before the new row changes the list.
            CommitEdits();
            AddRow(aRows, aRow);
            SetCounts();
            SetChanged();
            // Deferred to Loaded priority so the row's container exists; if it is not generated,
            // nothing is scrolled or focused.
            Dispatcher.BeginInvoke(DispatcherPriority.Loaded, (Action)(() =>
            {
                if (!(aList.ItemContainerGenerator.ContainerFromItem(aRow) is FrameworkElement lContainer)) return;
                lContainer.BringIntoView();
                FirstField(lContainer)?.Focus();
            }));
        }

        /// <summary>
        /// Depth-first search of the visual tree that returns the first TextBox or ComboBox found,
        /// or null.
        /// </summary>
        private static Control FirstField(DependencyObject aRoot)
        {
            for (var lIndex = 0; lIndex < VisualTreeHelper.GetChildrenCount(aRoot); lIndex++)
            {
                var lChild = VisualTreeHelper.GetChild(aRoot, lIndex);
                if (lChild is TextBox || lChild is ComboBox) return (Control)lChild;
                var lNested = FirstField(lChild);
                if (lNested != null) return lNested;
            }
            return null;
        }

        private void RemoveListRow<TRow>(object aSender, ObservableCollection<TRow> aRows) where TRow : ObservableObject
        {
            CommitEdits();
            // The row comes from the clicked button's DataContext; anything else is ignored.
            if (!((aSender as FrameworkElement)?.DataContext is TRow lRow)) return;
            lRow.PropertyChanged -= Row_PropertyChanged;
            aRows.Remove(lRow);
            // Removing one of a duplicate pair must clear the flag on the other row.
            MarkDuplicates();
            SetCounts();
            SetChanged();
        }

        /// <summary>
        ///     Zet het beeld en de knoppen en badges die ervan afhangen.
        /// </summary>
        private void SetPicture(Image aImage)
        {
            // Without a picture, Stretch is reset to Uniform; with one, the current mode is
            // applied.
            _picture = aImage;
            if (aImage == null)
            {
                imgPicture.Source = null;
                imgPicture.Stretch = Stretch.Uniform;
            }
            else
            {
                imgPicture.Source = ToSource(aImage);
                ApplyPictureMode();
            }

            pnlNoPicture.Visibility = aImage == null ? Visibility.Visible : Visibility.Collapsed;
            pnlPictureMode.Visibility = aImage != null ? Visibility.Visible : Visibility.Collapsed;
            btnRemovePicture.IsEnabled = aImage != null;
            btnAdjustPicture.IsEnabled = aImage != null;
            // The hover badge on the picture tile appears only while there is a picture.
            RecordPhoto.SetHoverBadge(tileFrame, aImage != null);
            SyncOverlay();
            SyncHeader();
        }

        private void SetPictureMode(int aMode)
        {
            // Only records the mode and checks its segment; checking the segment raises
            // PictureMode_Checked.
            _pictureMode = aMode;
            (aMode == 2 ? segModeCenter : aMode == 1 ? segModeZoom : segModeStretch).IsChecked = true;
        }

        /// <summary>
        ///     Inzoomen kan alleen op een geladen beeld; <see cref="SetPictureMode" /> wijzigt alleen de keuze,
        ///     <see cref="SetPicture" /> past de weergave toe nadat het beeld er is.
        /// </summary>
        private void ApplyPictureMode()
        {
            // Without a picture there is nothing to stretch; SetPicture applies the mode once an
            // image arrives.
            if (_picture == null)
                return;
            // Mode 1 keeps the aspect ratio, mode 2 shows the image at its natural size, and any
            // other value stretches it to fill the frame.
            switch (_pictureMode)
            {
                case 1:
                    imgPicture.Stretch = Stretch.Uniform;
                    break;
                case 2:
                    imgPicture.Stretch = Stretch.None;
                    break;
                default:
                    imgPicture.Stretch = Stretch.Fill;
                    break;
            }
        }

        private void PictureMode_Checked(object sender, RoutedEventArgs e)
        {
            // The mode is taken from the clicked segment. An unchanged mode is ignored outside
            // loading; while the XAML loads, _user is null and the mode is only recorded.
            var lMode = sender == segModeZoom ? 1 : sender == segModeCenter ? 2 : 0;
            if (lMode == _pictureMode && _user != null && !_loading) return;
            _pictureMode = lMode;
            if (_user == null) return;
            if (!_loading) SetChanged();
            ApplyPictureMode();
        }

        /// <summary>
        ///     Badge en prijskaartje op het beeld.
        /// </summary>
        private void SyncOverlay()
        {
            // Called from handlers that may run before the constructor has set _user.
            if (_user == null) return;

            var lInactive = chkActive.IsChecked != true;
            cnvInactive.Visibility = lInactive ? Visibility.Visible : Visibility.Collapsed;

            // inactief gaat voor subartikelen, subartikelen gaan voor extra's
            ImageSource lBadge = null;
            if (lInactive)
                lBadge = Badge("PosArticles/NotAvailable.png", Color.FromRgb(200, 30, 30));
            else if (_subItems.Count > 0)
                lBadge = Badge("PosArticles/star.png", Color.FromRgb(245, 166, 35));
            else if (_infos.Count > 0)
                lBadge = Badge("PosArticles/Burn.png", Color.FromRgb(232, 89, 12));
            imgBadge.Source = lBadge;
            imgBadge.Visibility = lBadge != null ? Visibility.Visible : Visibility.Collapsed;

            // The price shown on the picture comes from _totalText, so SyncLook must run first for
            // it to be current.
            txtPriceOverlay.Text = _totalText;
            pricePill.Visibility = chkShowPrice.IsChecked == true ? Visibility.Visible : Visibility.Collapsed;
        }

        private void SetImageSize()
        {
            // The size shown is that of a JPEG encoding made in memory, not of the source file:
            // 123456 bytes read "123.46 kB". If encoding fails, the size and its separator are
            // blanked.
            runSizeSep.Text = " · ";
            if (_picture == null)
            {
                txtSize.Text = string.Empty;
                runSizeSep.Text = string.Empty;
                return;
            }
            try
            {
                using (var lBitmap = new Bitmap(_picture))
                using (var lStream = new MemoryStream())
                {
                    lBitmap.Save(lStream, ImageFormat.Jpeg);
                    txtSize.Text = Math.Round(lStream.Length / 1000.0, 2) + " kB";
                }
            }
            catch (Exception exception)
            {
                DebugLog.Warn("picture size: " + exception.Message, "Pos");
                txtSize.Text = string.Empty;
                runSizeSep.Text = string.Empty;
            }
        }

        /// <summary>
        ///     Een beeld uit een bestand kiezen en bijsnijden. Het bestand wordt in zijn geheel ingelezen,
        ///     zodat het daarna niet vergrendeld blijft.
        /// </summary>
        private void AddPicture_Click(object sender, RoutedEventArgs e)
        {
            var lDialog = new OpenFileDialog { Filter = "Images|*.jpg;*.jpeg;*.png;*.bmp;*.gif;*.tif;*.tiff;*.webp;*.heic;*.heif;*.avif|*.*|*.*", FilterIndex = 1 };
            if (lDialog.ShowDialog(this) != true) return;

            // Returns null when the crop is cancelled, and the current picture then stays.
            var lCropped = RecordPhotoWindow.CropFile(this, lDialog.FileName, 1d);
            if (lCropped == null) return;

            Mouse.OverrideCursor = Cursors.Wait;
            try
            {
                SetPicture(LoadImage(lCropped));
            }
            catch (Exception exception)
            {
                // On failure the picture stays as it was and the article is not marked as changed.
                Mouse.OverrideCursor = null;
                MessageDialog.Warn(this, exception.Message);
                return;
            }
            finally
            {
                Mouse.OverrideCursor = null;
            }
            SetImageSize();
            SetChanged();
        }

        /// <summary>
        /// Reads the whole file first so the file is not held open. GDI+ keeps its stream in use
        /// for the image's lifetime, so a detached Bitmap copy is returned and the stream can be
        /// disposed.
        /// </summary>
        private static Image LoadImage(string aFile)
        {
            var lBytes = File.ReadAllBytes(aFile);
            try
            {
                using (var lStream = new MemoryStream(lBytes))
                using (var lSource = Image.FromStream(lStream))
                    return new Bitmap(lSource);
            }
            catch (Exception exception) when (exception is ArgumentException || exception is OutOfMemoryException ||
                                              exception is System.Runtime.InteropServices.ExternalException)
            {
                // Formats GDI+ rejects are decoded with WPF's decoders instead, re-encoded as PNG,
                // and loaded back through GDI+ so callers always get a System.Drawing bitmap.
                using (var lStream = new MemoryStream(lBytes))
                {
                    var lFrame = System.Windows.Media.Imaging.BitmapFrame.Create(lStream,
                        System.Windows.Media.Imaging.BitmapCreateOptions.None,
                        System.Windows.Media.Imaging.BitmapCacheOption.OnLoad);
                    var lEncoder = new System.Windows.Media.Imaging.PngBitmapEncoder();
                    lEncoder.Frames.Add(lFrame);
                    using (var lOut = new MemoryStream())
                    {
                        lEncoder.Save(lOut);
                        lOut.Position = 0;
                        using (var lImage = Image.FromStream(lOut))
                            return new Bitmap(lImage);
                    }
                }
            }
        }

        private void RemovePicture_Click(object sender, RoutedEventArgs e)
        {
            SetPicture(null);
            SetImageSize();
            SetChanged();
        }

        /// <summary>Klik op het beeld opent het foto-venster: met een beeld aanpassen, zonder een beeld er een toevoegen.</summary>
        private void Tile_Click(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // With a picture the tile opens the adjust step; without one it opens the file
            // chooser.
            if (_picture != null) AdjustPicture_Click(sender, e);
            else AddPicture_Click(sender, e);
        }

        private void AdjustPicture_Click(object sender, RoutedEventArgs e)
        {
            // A null result means the adjustment was cancelled, and the picture stays as it was.
            var lImage = RecordPhotoWindow.CropImage(this, _picture, 1d);
            if (lImage == null) return;
            SetPicture(lImage);
            SetImageSize();
            SetChanged();
        }

        private void TakePicture_Click(object sender, RoutedEventArgs e)
        {
            var lShot = TakePictureWindow.Take(this);
            if (lShot == null) return;
            // The shutter sound plays only after a shot was actually taken.
            TakePictureWindow.PlayShutter();

            // A cropped result that is not a Bitmap is treated as cancelled.
            var lCrop = RecordPhotoWindow.CropPicture(this, lShot, 1d) as Bitmap;
            if (lCrop == null) return;

            SetPicture(lCrop);
            SetChanged();
            SetImageSize();
        }

        private static ImageSource ToSource(Image aImage)
        {
            // Encodes to PNG in memory and loads it with OnLoad caching, so the stream can be
            // disposed. The frozen result can be shared; on failure the error is logged and null
            // returned.
            if (aImage == null) return null;
            try
            {
                using (var lStream = new MemoryStream())
                {
                    using (var lBitmap = new Bitmap(aImage))
                        lBitmap.Save(lStream, ImageFormat.Png);
                    lStream.Position = 0;
                    var lSource = new BitmapImage();
                    lSource.BeginInit();
                    lSource.CacheOption = BitmapCacheOption.OnLoad;
                    lSource.StreamSource = lStream;
                    lSource.EndInit();
                    lSource.Freeze();
                    return lSource;
                }
            }
            catch (Exception exception)
            {
                DebugLog.Warn("picture: " + exception.Message, "Pos");
                return null;
            }
        }

        /// <summary>
        /// Static cache keyed by path only, shared by all windows, so the first colour requested
        /// for a path is the one kept. A failed load is cached as null and not retried.
        /// </summary>
        private static readonly Dictionary<string, ImageSource> _badges = new Dictionary<string, ImageSource>();

        private static ImageSource Badge(string aPath, Color aColor)
        {
            if (_badges.TryGetValue(aPath, out var lCached)) return lCached;
            try
            {
                var lBrush = new SolidColorBrush(aColor);
                lBrush.Freeze();
                // The inclusive-to-exclusive step takes the VAT share out of an inclusive price,
                // as c − c·v/(v+100). A price of 12.10 at 21 % gives 12.10·21/121 = 2.10 VAT, so
                // 10.00 excl. Only priced lines count; a line with a zero rate adds its full
                // price.
                lCached = AppIcons.Source(aPath, lBrush);
                if (lCached != null && lCached.CanFreeze) lCached.Freeze();
            }
            catch
            {
                lCached = null;
            }
            _badges[aPath] = lCached;
            return lCached;
        }

        private void Save_Click(object sender, RoutedEventArgs e)
        {
            // An empty name cannot be saved; the button is turned off instead.
            if (string.IsNullOrEmpty(txtDescription.Text))
            {
                btnSave.IsEnabled = false;
                return;
            }
            TrySave(false);
        }

        private bool TrySave(bool aFromChanging)
        {
            // Any exception from Save is logged and shown, and false is returned, so CheckChanged
            // keeps the edits pending.
            Mouse.OverrideCursor = Cursors.Wait;
            try
            {
                return Save(aFromChanging);
            }
            catch (Exception exception)
            {
                Mouse.OverrideCursor = null;
                DebugLog.Warn("save article: " + exception, "Pos");
                MessageDialog.Warn(this, exception.Message);
                return false;
            }
            finally
            {
                Mouse.OverrideCursor = null;
            }
        }

        private bool Save(bool aFromChanging)
        {
            // Commits pending text and trims the name before any check.
            CommitEdits();
            txtDescription.Text = txtDescription.Text.Trim();

            // een nieuw artikel moet een unieke naam hebben
            if (_posItem.IsNew)
            {
                // A new article's name must differ, ignoring case, from every existing article's
                // name. Saved articles are not checked.
                foreach (PosItem lOther in _user.PosItems)
                {
                    if (string.Equals(txtDescription.Text.ToUpper(), (lOther.Description ?? string.Empty).ToUpper(), StringComparison.Ordinal))
                    {
                        Mouse.OverrideCursor = null;
                        MessageDialog.Warn(this, T.Get("msgUniqueKey"));
                        return false;
                    }
                }
            }

            // een subartikel maar één keer
            if (MarkDuplicates())
            {
                // Switches to the sub-items tab so the flagged rows are in view.
                tabSubItems.IsChecked = true;
                Mouse.OverrideCursor = null;
                MessageDialog.Warn(this, T.Get("msgUniqueKey"));
                return false;
            }

            // eigenschappen
            _posItem.Description = txtDescription.Text;
            _posItem.WebNote = txtWebNote.Text;
            _posItem.WebTitle = txtWebTitle.Text;
            _posItem.InvoiceDescription = txtInvoiceLines.Text;
            _posItem.Cost1 = TryNum(txtCost1.Text, out var lCost) ? lCost : 0;
            _posItem.Cost2 = TryNum(txtCost2.Text, out var lCost2) ? lCost2 : 0;
            _posItem.PurchasePrice = TryNum(txtPurchasePrice.Text, out var lPurchase) ? lPurchase : 0;
            // An unreadable VAT selection is replaced by the option "0", added if missing, so the
            // screen shows what is saved below.
            if (!TryNum(Vat1Text, out _)) SelectVat(cmbVat1, _vat1, "0", aAddIfMissing: true);
            if (!TryNum(Vat2Text, out _)) SelectVat(cmbVat2, _vat2, "0", aAddIfMissing: true);
            _posItem.Popup = false;
            _posItem.Active = chkActive.IsChecked == true;
            _posItem.WebVisible = chkWebVisible.IsChecked == true;
            _posItem.Popup = chkPopup.IsChecked == true;
            _posItem.PopupDefault = txtPopupDefault.Text;
            _posItem.RevenueId = PickId(cmbRevenue);
            _posItem.Revenue = chkRevenue.IsChecked == true;
            _posItem.PrintQRCode = chkQRCode.IsChecked == true;
            _posItem.ItemType = SelectedItemType;
            _posItem.Timer = chkTimer.IsChecked == true;
            // Unreadable text gives 0, and larger numbers are capped, so "40" is saved as gate 32.
            _posItem.TimerGateNumber = IntOf(txtGate.Text, 0, 32);
            _posItem.Vat1 = TryNum(Vat1Text, out var lVat1) ? lVat1 : 0;
            _posItem.Vat2 = TryNum(Vat2Text, out var lVat2) ? lVat2 : 0;
            var lMinStock = IntOf(txtMinStock.Text, -999999999, 999999999);
            _posItem.MinimumStock = lMinStock;
            _posItem.Image = _picture;
            _posItem.Barcode = txtBarcode.Text;
            _posItem.IsCoupon = chkCoupon.IsChecked == true;
            // The voucher flag is written only when vouchers are enabled; otherwise the article
            // keeps its stored value.
            if (_vouchersEnabled)
                _posItem.Voucher = chkVoucher.IsChecked == true;

            // Stays null when stock tracking is off.
            int? lStock = null;
            if (chkStock.IsChecked == true)
            {
                lStock = IntOf(txtStock.Text, -99999999, 9999999);
                // voorraad niet gewijzigd sinds het inladen: de actuele waarde opnieuw ophalen
                if (!_posItem.IsNew && _stockShownFor == _posItem.Id && txtStock.Text == _stockShown && _posItem.StockMode == PosItem.StockModeType.StockEnabled)
                {
                    var lRefreshed = _posItem.RefreshStock(ClubId);
                    if (lRefreshed != null) lStock = lRefreshed.Value;
                }
                _posItem.StockMode = PosItem.StockModeType.StockEnabled;
            }
            else
            {
                _posItem.StockMode = PosItem.StockModeType.StockDisabled;
            }

            _posItem.Printer = cmbTicketPrinter.SelectedItem as string ?? string.Empty;

            var lShortcut = cmbShortcut.SelectedItem as string ?? string.Empty;
            // Only a changed, non-empty key is checked. If another article held it, that article
            // loses it and the user is told which one it was.
            if (lShortcut.Length > 0 && lShortcut != _posItem.Shortcut)
            {
                // De toets was mogelijk van een ander artikel: daar losmaken en melden wie hem had.
                var lRelease = _user.PosItems.ReleaseShortcut(lShortcut, _posItem.OwnerId, _posItem.Id);
                if (lRelease != null)
                {
                    Mouse.OverrideCursor = null;
                    MessageDialog.Warn(this, T.Get("msgShortcutTakenOver", lShortcut, lRelease.Description, ""));
                    Mouse.OverrideCursor = Cursors.Wait;
                }
            }
            _posItem.Shortcut = lShortcut;
            _posItem.Shortcode = txtInvoiceCode.Text;
            _posItem.GroupId = PickId(cmbItemGroup);
            _posItem.ShowPrice = chkShowPrice.IsChecked == true;
            _posItem.AskPrice = chkAskPrice.IsChecked == true;
            _posItem.WebshopStatus = (PosItem.WebshopStatusType)WebshopStatusIndex;
            _posItem.OwnerId = PickId(cmbClub);
            _posItem.QRCodeAccess = PickId(cmbQrAccess).ToString();
            switch (_pictureMode)
            {
                case 0: _posItem.PictureSizeMode = PosItem.SizeMode.Stretch; break;
                case 1: _posItem.PictureSizeMode = PosItem.SizeMode.Zoom; break;
                case 2: _posItem.PictureSizeMode = PosItem.SizeMode.Center; break;
            }

            // Update runs before the stock, infos, sub-items and statuses, which all use the
            // article's id.
            _posItem.Update(string.Empty);
            SyncHistoryButton();

            // voorraad met historiek bijwerken
            _posItem.UpdateStockWithHistory(EmployeeName, lStock, ClubId, lMinStock);

            // The position is the row's place in the list; a row with null text is skipped but
            // still uses up its position, and an unreadable amount counts as 0.
            var lInfos = new List<(int Position, string Text, decimal ExtraAmount)>();
            for (var lPosition = 0; lPosition < _infos.Count; lPosition++)
            {
                PosArticleInfoRow lRow = _infos[lPosition];
                var lAmount = TryNum(lRow.Amount, out var part) ? part : 0;
                if (lRow.Text != null) lInfos.Add((lPosition, lRow.Text, lAmount));
            }
            _posItem.SetInfos(lInfos);

            var lSubItems = new List<(int Position, int ItemId, decimal? AltCost)>();
            for (var lPosition = 0; lPosition < _subItems.Count; lPosition++)
            {
                PosArticleSubItemRow lRow = _subItems[lPosition];
                if (!lRow.ItemId.HasValue) continue;
                if (lRow.ItemId.Value == _posItem.Id) continue; // een artikel met zichzelf als subartikel is onzin

                // An unreadable alternative price is saved as no price, not as 0.
                var lAltCost = TryNum(lRow.AltCost, out var lAlt) ? (decimal?)lAlt : null;
                lSubItems.Add((lPosition, lRow.ItemId.Value, lAltCost));
            }
            _posItem.SetSubItems(lSubItems);

            var lStatuses = new List<PosItemStatus>();
            foreach (PosArticleStatusRow lRow in _statuses)
            {
                if (!lRow.StatusId.HasValue) continue; // geen status gekozen
                // The value goes to the amount or the percentage field according to the row's
                // mode, and the other field stays null.
                var lValue = TryNum(lRow.Value, out var lPart) ? (decimal?)lPart : null;
                lStatuses.Add(new PosItemStatus
                {
                    ItemId = _posItem.Id,
                    StatusId = lRow.StatusId.Value,
                    ReductionPerc = lRow.IsAmount ? null : lValue,
                    ReductionAmount = lRow.IsAmount ? lValue : null,
                });
            }
            _user.PosItemStatuses.SaveForItem(_posItem.Id, lStatuses);

            _changed = false;

            // Lists and rows are rebuilt from the saved data while _loading is set, so the refill
            // does not mark the article as changed.
            _loading = true;
            try
            {
                ClearGrids();
                ResetItems();
                FillGrids();
            }
            finally
            {
                _loading = false;
            }
            _articleIndex = _visible.FindIndex(p => p.Id == _posItem.Id);
            SyncPickers();

            RecordState = ConfigRecordState.None;
            SetCounts();
            SyncHeader();
            btnRemove.IsEnabled = true;
            btnCopy.IsEnabled = true;
            _changed = false;
            btnSave.IsEnabled = false;
            btnAdd.IsEnabled = true;
            // Tells the owner, after the window closes, that articles were saved.
            Changed = true;

            _user.RefreshMyTorveNo("POSITEM");
            return true;
        }

        private void Add_Click(object sender, RoutedEventArgs e) => AddNew(false);

        private void Copy_Click(object sender, RoutedEventArgs e)
        {
            // A copy is made only from a saved article.
            if (_posItem == null || _posItem.IsNew) return;
            AddNew(true);
        }

        /// <summary>Een nieuw artikel, of een kopie van het huidige.</summary>
        private void AddNew(bool aCopyMode = false)
        {
            // Unsaved edits that remain keep the current article in place.
            CheckChanged();
            if (_changed) return;
            _posItem = new PosItem(_user);
            SyncHistoryButton();

            // Copy mode keeps every field and row of the current article but attaches them to a
            // new PosItem, so the next save inserts it and checks the name. "Cola" becomes "Cola -
            // COPY", the stock text is reset to 0, and Save is enabled right away.
            if (aCopyMode)
            {
                tabMain.IsChecked = true;
                txtDescription.Text += " - COPY";
                txtDescription.Focus();
                txtDescription.CaretIndex = txtDescription.Text.Length;
                txtStock.Text = "0";
                btnRemove.IsEnabled = false;
                btnCopy.IsEnabled = false;
                btnSave.IsEnabled = true;
                _articleIndex = -1;
                SyncPickers();
                SyncHeader();
                RecordState = ConfigRecordState.New;
                return;
            }

            // Defaults are set while _loading is set, so they do not count as edits. The default
            // VAT rate is selected only if it is among the options; otherwise the VAT combo stays
            // empty.
            _loading = true;
            try
            {
                SetPictureMode(0);
                txtDescription.Clear();
                txtBarcode.Clear();
                SelectVat(cmbVat1, _vat1, Param("vat_default_positem"), aAddIfMissing: false);
                SelectVat(cmbVat2, _vat2, "0", aAddIfMissing: false);
                txtCost1.Text = "0";
                txtCost2.Text = "0";
                txtPurchasePrice.Clear();
                chkRevenue.IsChecked = true;
                chkCoupon.IsChecked = false;
                chkVoucher.IsChecked = false;
                chkQRCode.IsChecked = false;
                ShowItemType(PosItemType.None);
                txtPopupDefault.Clear();
                chkPopup.IsChecked = false;
                txtPopupDefault.IsEnabled = false;
                chkTimer.IsChecked = false;
                SetPicture(null);
                txtMinStock.Text = "0";
                txtStock.Text = "0";
                chkActive.IsChecked = true;
                chkWebVisible.IsChecked = false;
                chkShowPrice.IsChecked = false;
                SelectPrinter(string.Empty);
                chkAskPrice.IsChecked = false;
                chkPrintTicket.IsChecked = false;
                chkInvoice.IsChecked = false;
                txtInvoiceCode.IsEnabled = false;
                cmbShortcut.SelectedIndex = 0;
                // A new article starts in the group currently filtered on.
                if (_groupId > 0) SelectPick(cmbItemGroup, _groupId);
                txtWebNote.Clear();
                txtWebTitle.Clear();
                txtInvoiceCode.Clear();
                txtInvoiceLines.Clear();
                ShowWebshopStatus(0);
                cmbClub.SelectedIndex = 0;
                cmbQrAccess.SelectedIndex = 0;
                SetImageSize();
                ClearGrids();
                chkStock.IsChecked = false;
                _articleIndex = -1;
                SyncPickers();
                RecordState = ConfigRecordState.New;
                tabMain.IsChecked = true;
                SyncLook();
                SyncTabFlags();
            }
            finally
            {
                _loading = false;
            }

            txtDescription.Focus();
            // Save stays disabled until a change is made and the name is not empty; see
            // SetChanged.
            btnAdd.IsEnabled = false;
            btnSave.IsEnabled = false;
            btnRemove.IsEnabled = false;
            btnCopy.IsEnabled = false;
            _changed = false;
        }

        private void Remove_Click(object sender, RoutedEventArgs e)
        {
            if (_posItem == null || _posItem.IsNew) return;
            if (!MessageDialog.Ask(this, T.Get("lblremove") + " " + _posItem.Description)) return;

            Mouse.OverrideCursor = Cursors.Wait;
            try
            {
                // On success the list is rebuilt and _changed cleared, so AddNew opens a blank
                // article without asking to save.
                if (_posItem.Delete(string.Empty))
                {
                    Changed = true;
                    ResetItems();
                    _changed = false;
                    AddNew(false);
                }
            }
            catch (Exception exception)
            {
                Mouse.OverrideCursor = null;
                DebugLog.Warn("remove article: " + exception, "Pos");
                MessageDialog.Warn(this, exception.Message);
            }
            finally
            {
                Mouse.OverrideCursor = null;
            }
        }

        private void History_Click(object sender, RoutedEventArgs e)
        {
            if (_posItem == null || _posItem.IsNew) return;
            // History is requested with the same entity key, POSITEM, that Save passes when
            // refreshing.
            HistoryWindow.Entity(this, _user, "POSITEM", _posItem.Id, _posItem.Description);
        }

        private void TranslateInvoiceLines_Click(object sender, RoutedEventArgs e)
        {
            if (_posItem == null || _posItem.IsNew) return;
            TranslationWindow.ShowFor(this, _user, _posItem, TranslationType.PosItemInvoiceDescription);
        }

        /// <summary>
        ///     Meldt dat een onderdeel nog niet beschikbaar is.
        /// </summary>
        private void NotAvailable(string aKey, string aFallback)
        {
            // The message is the looked-up label followed by the not-available text.
            MessageDialog.Info(this, T.Or(aKey, aFallback) + ": " + T.Get("msgNotAvailableYet"));
        }

        private void Export_Click(object sender, RoutedEventArgs e)
        {
            var lClient = (Application.Current as App)?.ClientSettings;
            try
            {
                // A folder given as a bare drive such as "D:" gets a backslash, because
                // Path.Combine would otherwise build a path relative to that drive's current
                // directory. A missing folder falls back to Documents.
                var lFolder = lClient?.SaveAsFolder ?? string.Empty;
                if (lFolder.EndsWith(":")) lFolder += "\\";
                var lBase = !string.IsNullOrEmpty(lFolder) && Directory.Exists(lFolder)
                    ? lFolder
                    : Environment.GetFolderPath(Environment.SpecialFolder.Personal);
                var lFile = Path.Combine(lBase, T.Get("lblarticles"));
                if (!lFile.EndsWith(".xlsx")) lFile += ".xlsx";

                var lSafe = lFile;
                // If the file exists, trailing digits of its name are read as a counter and
                // increased. "Articles.xlsx" becomes "Articles1.xlsx", and "Articles3.xlsx"
                // becomes "Articles4.xlsx".
                if (File.Exists(lFile))
                {
                    // bestaat het bestand al, dan een volgnummer achter de naam
                    var lDigits = string.Empty;
                    var lNumber = 1;
                    var lStem = Path.GetFileNameWithoutExtension(lFile);
                    for (var i = 1; i <= lStem.Length; i++)
                    {
                        if (!double.TryParse(lStem.Substring(lStem.Length - i), out _)) break;
                        lDigits = lStem.Substring(lStem.Length - i);
                        lNumber = (int)double.Parse(lDigits) + 1;
                    }
                    lSafe = lFile.Replace(lDigits + ".xlsx", lNumber + ".xlsx");
                    while (File.Exists(lSafe))
                    {
                        lNumber++;
                        lSafe = lFile.Replace(lDigits + ".xlsx", lNumber.ToString()) + ".xlsx";
                    }
                }

                var lDialog = new SaveFileDialog
                {
                    DefaultExt = ".xlsx",
                    Filter = "Excel " + T.Get("lblFiles") + " (*.xlsx)|*.xlsx",
                    InitialDirectory = Path.GetDirectoryName(lSafe),
                    FileName = Path.GetFileName(lSafe)
                };
                if (lDialog.ShowDialog(this) != true) return;

                Mouse.OverrideCursor = Cursors.Wait;
                // Exports the whole article table, not just the filtered list.
                var lData = _user.PosItems.GetData(false);

                using (var lBook = new XLWorkbook())
                {
                    var lSheet = lBook.Worksheets.Add(SheetName(T.Get("lblarticles")));

                    var lColumn = 1;
                    foreach (DataColumn lColumnInfo in lData.Columns)
                    {
                        // The header row uses the table's column order, with known columns given
                        // translated titles.
                        var lHeader = lSheet.Cell(1, lColumn++);
                        lHeader.Value = ColumnTitle(lColumnInfo.ColumnName);
                        lHeader.Style.Font.Bold = true;
                        lHeader.Style.Font.FontSize = 11;
                    }

                    var lRow = 1;
                    foreach (DataRow lItem in lData.Rows)
                    {
                        if (lItem.RowState == DataRowState.Deleted) continue;
                        lRow++;
                        lColumn = 1;

                        foreach (DataColumn lColumnInfo in lData.Columns)
                        {
                            var lCell = lSheet.Cell(lRow, lColumn++);
                            var lValue = lItem[lColumnInfo];
                            // Null becomes an empty cell, and byte arrays such as images are
                            // skipped. Decimals and doubles are written as numbers, ints as ints,
                            // dates as dd/MM/yyyy HH:mm text, and anything else as its string.
                            if (lValue == DBNull.Value) lCell.Value = string.Empty;
                            else if (lValue is byte[]) continue; // afbeelding niet naar Excel
                            else if (lValue is decimal || lValue is double) lCell.Value = Convert.ToDouble(lValue);
                            else if (lValue is int) { int i = (int)lValue; lCell.Value = i; }
                            else if (lValue is DateTime lDate) lCell.Value = lDate.ToString("dd/MM/yyyy HH:mm");
                            else lCell.Value = lValue.ToString();
                        }
                    }

                    lSheet.Columns().AdjustToContents();
                    lBook.SaveAs(lDialog.FileName);
                }

                // The chosen folder is remembered for the next export.
                if (lClient != null) lClient.SaveAsFolder = Path.GetDirectoryName(lDialog.FileName);
            }
            catch (Exception exception)
            {
                Mouse.OverrideCursor = null;
                DebugLog.Warn("export articles: " + exception, "Pos");
                MessageDialog.Warn(this, exception.Message);
            }
            finally
            {
                Mouse.OverrideCursor = null;
            }
        }

        /// <summary>Vertaalde kolomtitels voor de bekende kolommen; de rest houdt de kolomnaam.</summary>
        private static string ColumnTitle(string aColumn)
        {
            // Column names are matched without regard to case; any other column keeps its own
            // name.
            switch (aColumn.ToUpper())
            {
                case "POS_NAME": return T.Get("lblarticle");
                case "COST": return T.Get("lblcost");
                case "VAT": return T.Get("lblVAT");
                case "BARCODE": return T.Get("lblBarcode");
                case "STOCK": return T.Get("lblstock");
                case "ITEM_ID": return T.Get("lblsequenceno");
                default: return aColumn;
            }
        }

        /// <summary>Tabbladnaam van hoogstens 31 tekens, zonder de verboden tekens.</summary>
        private static string SheetName(string aName)
        {
            // Excel does not allow sheet names longer than 31 characters or containing : \ / ? * [
            // ], so those characters become spaces and the name is cut to 31. A blank name becomes
            // "Export".
            var lName = string.IsNullOrWhiteSpace(aName) ? "Export" : aName;
            const string lReserved = ":\\/?*[]";
            foreach (var lChar in lReserved) lName = lName.Replace(lChar, ' ');
            return lName.Length <= 31 ? lName : lName.Substring(0, 31);
        }

        private static bool TryNum(string aText, out decimal aValue)
        {
            // Every number typed on this screen is parsed through this one call.
            return DecimalInput.TryParse(aText, out aValue);
        }

        private static int IntOf(string aText, int aMin, int aMax)
        {
            // Unreadable text gives 0 clamped into the range, so a range of 5 to 10 returns 5.
            // Otherwise the value is rounded with banker's rounding and clamped: "7.6" gives 8,
            // "2.5" gives 2.
            if (!TryNum(aText, out var lValue)) return Math.Max(aMin, Math.Min(aMax, 0));
            lValue = Math.Round(lValue);
            if (lValue < aMin) return aMin;
            if (lValue > aMax) return aMax;
            return (int)lValue;
        }
    }
}
