/*
 * Two modal windows act on a list of invoice ids. The SEPA window sums the open balances in the
 * background once it is loaded. It enables Start only for a positive total. On Start it checks the
 * batch name and the club's bank data, adds a bank batch record, asks for a file path, writes the
 * XML and stores its content on the batch. The update window applies a reminder mode, a status, or
 * both to the selected invoices, with reminders first; a refused reminder step stops the whole
 * run. Both windows have private constructors and are opened through their static Open methods,
 * which reject an empty selection.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;
using Drabezo.TorveNo.BusinessLayer;
using Drabezo.TorveNo.Logon;

namespace TorveNo
{
    /// <summary>
    /// Creates a SEPA debit batch for a set of invoices.
    ///
    /// Opened with an explicit id list
    /// (<see cref="Open(Window, ConnectedUser, IEnumerable{int})"/>).
    /// The window first counts every open balance (an invoice loads articles
    /// and payments, so this runs in the background) and shows the total;
    /// Start generates the batch from it.
    /// </summary>
    sealed class SepaInvoiceWindow : ConfigWindow
    {
        /// <summary>
        /// The signed-in user supplies the club, today's date, the batch factory and the invoices;
        /// only the three-argument constructor assigns it.
        /// </summary>
        readonly ConnectedUser _user;
        /// <summary>
        /// Client settings of the running App, or null when the current application is not an App;
        /// the save dialog reads and stores the SEPA folder through it.
        /// </summary>
        readonly ClientSettings _settings;
        readonly List<int> _invoiceIds;
        readonly System.Windows.Controls.Button _go;
        /// <summary>
        /// Set when the window closes, so the background count stops touching its controls.
        /// </summary>
        bool _closed;

        readonly System.Windows.Controls.TextBlock _selection = SepaUi.Muted();
        readonly System.Windows.Controls.TextBlock _amount = SepaUi.BigAmount();
        readonly System.Windows.Controls.TextBlock _amountSub = SepaUi.Muted();
        readonly System.Windows.Controls.TextBox _batchName = SepaUi.Text();
        readonly System.Windows.Controls.TextBox _batchNo = SepaUi.ReadOnlyText();
        readonly System.Windows.Controls.TextBox _clubName = SepaUi.ReadOnlyText();
        readonly System.Windows.Controls.TextBox _creditorId = SepaUi.ReadOnlyText();
        readonly System.Windows.Controls.TextBox _iban = SepaUi.ReadOnlyText();
        readonly System.Windows.Controls.DatePicker _dateRcur = SepaUi.Date();
        readonly System.Windows.Controls.DatePicker _datePos = SepaUi.Date();

        /// <summary>
        /// Builds only the controls and the layout; the chained constructor calls this one first
        /// and then fills in the user-specific values.
        /// </summary>
        private SepaInvoiceWindow()
        {
            Title = T.Or("lblsepa", "SEPA");
            try { Icon = AppIcons.Source("Search/sepa.png", null); } catch { }
            Width = 640;
            MinWidth = 560;
            SizeToContent = SizeToContent.Height;
            ResizeMode = ResizeMode.NoResize;

            ContentScrolls = false;
            _go = SepaUi.PrimaryButton(T.Or("btnGo", "Starten"));
            // Start stays disabled until CountAsync finds a positive open total.
            _go.IsEnabled = false;
            _go.Click += (s, e) => Export();
            var cancel = SepaUi.TextButton(T.Or("btnCancel", "Annuleren"));
            cancel.Click += (s, e) => Close();
            CommandBar = SepaUi.Bar(_selection, _go, cancel);

            var stack = new System.Windows.Controls.StackPanel();
            stack.Children.Add(SepaUi.TotalCard(_amount, _amountSub, null));
            stack.Children.Add(SepaUi.Card(
                T.Or("lblBatch", "Batch"),
                SepaUi.Columns(new GridLength[] { new GridLength(1, GridUnitType.Star), new GridLength(150) }
                    , new UIElement[]
                    {
                        SepaUi.Field(T.Or("lblFilename", "Naam"), _batchName)
                        , SepaUi.Field(T.Or("lblbatchnbr", "Batchnr"), SepaUi.Locked(_batchNo, T.Or("lblSepaAfterStart", "(na Starten)")))
                    }
                )));
            var dateStack = new System.Windows.Controls.StackPanel();
            dateStack.Children.Add(SepaUi.Columns(new GridLength[] { new GridLength(1, GridUnitType.Star), new GridLength(1, GridUnitType.Star) }
                , new UIElement[]
                {
                    SepaUi.Field(T.Or("lblprocessDate", "Uitvoeringsdatum"), _dateRcur)
                    , SepaUi.Field(T.Or("lblSepaPosDate", "Boekdatum kassa (POS)"), _datePos)
                }
            ));
            var dateHint = SepaUi.Muted(T.Or("lblSepaDatesHelp",
                "De bank int op de uitvoeringsdatum (nooit vóór vandaag); de kassadatum volgt mee."));
            dateHint.Margin = new Thickness(0, 6, 0, 0);
            dateStack.Children.Add(dateHint);
            stack.Children.Add(SepaUi.Card(T.Or("lblDates", "Datums"), dateStack));
            // The club / creditor / IBAN card of the SEPA configuration.
            var creditorCard = SepaUi.CreditorCard(_clubName, _creditorId, _iban, true);
            creditorCard.Margin = new Thickness(0);
            stack.Children.Add(creditorCard);
            Content = stack;
            // Shows zero counts until the owner constructor and CountAsync set the real ones.
            SetSelection(0);
            SetCounts(0, 0);
        }

        private SepaInvoiceWindow(Window aOwner, ConnectedUser aUser, List<int> aInvoiceIds) : this()
        {
            _user = aUser;
            _settings = (System.Windows.Application.Current as App)?.ClientSettings;
            _invoiceIds = aInvoiceIds;
            Owner = aOwner;
            // Without an owner there is nothing to center on, so the window centers on the screen.
            if (aOwner == null)
            {
                WindowStartupLocation = WindowStartupLocation.CenterScreen;
            }
            SetSelection(aInvoiceIds.Count);
            Club lClub = aUser.CurrentClub;
            string lName = lClub?.NameANSI ?? string.Empty;
            // The club name is cut to 23 characters before the six-digit date is appended, so a
            // 30-character name gives a 29-character default; removing underscores can shorten it
            // further.
            if (lName.Length > 23)
            {
                lName = lName.Substring(0, 23);
            }
            _batchName.Text = (lName + aUser.Today.ToString("ddMMyy")).Replace("_", "");
            // Export sets Tag to true when the name turns out empty; any edit resets it to false.
            _batchName.TextChanged += (s, _) => { _batchName.Tag = false; };
            _clubName.Text = lClub?.SepaNameANSI ?? string.Empty;
            _creditorId.Text = lClub?.CreditorId ?? string.Empty;
            _iban.Text = lClub?.IBANSepa ?? string.Empty;
            // If the default collection date cannot be computed, today is used instead.
            try { _dateRcur.SelectedDate = BankBatch.GetDefaultCollectionDate(aUser); }
            catch { _dateRcur.SelectedDate = aUser.Today; }
            _datePos.SelectedDate = aUser.Today;
            // Keeps the execution date from falling before today and makes the POS booking date
            // follow it. Resetting the date fires this handler again, and that second run only
            // copies the corrected date.
            _dateRcur.SelectedDateChanged += (s, _) =>
            {
                if (_dateRcur.SelectedDate.HasValue && _dateRcur.SelectedDate.Value < _user.Today)
                {
                    _dateRcur.SelectedDate = _user.Today;
                }
                _datePos.SelectedDate = _dateRcur.SelectedDate;
            };

            // Counting starts once the window is loaded, so the window appears first and its
            // totals fill in as the invoices come in.
            Loaded += async (s, _) => await CountAsync();
            Closed += (s, _) => { _closed = true; };
            // Escape closes the window; marking the key handled keeps it from reaching the focused
            // control.
            PreviewKeyDown += (s, e) =>
            {
                if (e.Key == Key.Escape)
                {
                    e.Handled = true;
                    Close();
                }
            };
        }

        private void SetSelection(int aCount)
        {
            _selection.Text = T.Or("lblInvoices", "Facturen") + " · "
                + ClubUtilities.ResolvePlural(SepaUi.Fmt("lblSepaSelected", "{0} geselecteerd", aCount), aCount);
        }

        private void SetCounts(int aCount, decimal aTotal)
        {
            _amount.Text = SepaUi.Money(_user, aTotal);
            _amountSub.Text = ClubUtilities.ResolvePlural(
                SepaUi.Fmt("lblSepaInvoicesOpen", "{0} facturen met een open saldo", aCount), aCount);
        }

        /// <summary>Sums every invoice's open balance off the UI thread. An
        /// invoice loads its articles and payments on construction, so a large
        /// selection would otherwise freeze the window.</summary>
        private async System.Threading.Tasks.Task CountAsync()
        {
            int lCount = 0;
            decimal lTotal = 0;
            Mouse.OverrideCursor = Cursors.Wait;
            try
            {
                // Each invoice is built on a thread-pool thread and awaited before the next one
                // starts. Only one loads at a time, and the totals update on the UI thread after
                // each.
                foreach (int lId in _invoiceIds)
                {
                    decimal lOpen;
                    try
                    {
                        lOpen = await System.Threading.Tasks.Task.Run(
                            delegate { return new Invoice(_user, lId).Remainder; });
                    }
                    catch (Exception ex)
                    {
                        DebugLog.Warn("sepa facturen: " + lId + ": " + ex.Message, nameof(Invoice));
                        continue;
                    }
                    // The window may have closed during the await; returning here leaves the
                    // controls alone, and the finally block still clears the wait cursor.
                    if (_closed)
                    {
                        return;
                    }
                    // Only balances above one cent count. A remainder of 0.01, or a negative one
                    // such as a credit note's, is left out, while 0.02 adds to both the count and
                    // the total.
                    if (lOpen > 0.01m)
                    {
                        lTotal += lOpen;
                        lCount++;
                        SetCounts(lCount, lTotal);
                    }
                }
            }
            finally
            {
                Mouse.OverrideCursor = null;
            }
            // This final update also covers a selection with no open balance, which shows zeros
            // and leaves Start disabled.
            SetCounts(lCount, lTotal);
            _go.IsEnabled = lTotal > 0;
        }

        private void Export()
        {
            // Start is disabled while exporting. The validation, batch-creation and dialog-cancel
            // returns re-enable it.
            _go.IsEnabled = false;
            // The cleaned name is written back into the box, so the user sees the text that is
            // used for both the batch and the file name.
            _batchName.Text = CleanName(_batchName.Text ?? string.Empty);
            string lFileName = _batchName.Text;
            // A name that is empty after cleaning, such as one made only of slashes and colons,
            // marks the field through Tag, takes focus and stops the export.
            if (lFileName.Length == 0)
            {
                _batchName.Tag = true;
                _batchName.Focus();
                _go.IsEnabled = true;
                return;
            }
            Club lClub = _user.CurrentClub;
            // The club must exist, its SEPA IBAN must pass the account check, its BIC must have at
            // least 8 characters and its creditor id at least 10. A null club stops the test
            // before the other checks run.
            if (lClub == null
                || !ClubUtilities.CheckAccountNbr(lClub.IBANSepa, true)
                || lClub.BICSepa.Length < 8
                || lClub.CreditorId.Length < 10)
            {
                MessageDialog.Warn(this, T.Get("msgInvalidAccountNbr"));
                _go.IsEnabled = true;
                return;
            }
            BankBatch lBatch;
            try
            {
                // The batch record is created and saved before the file dialog opens, so its id is
                // known for the proposed file name and for the batch number box.
                lBatch = _user.BankBatchFactory.Add(lFileName, lClub,
                    _user.CurrentEmployee?.FullName ?? string.Empty,
                    BankBatch.BankBatchType.SEPADirectDebit);
                // An empty execution date falls back to today.
                lBatch.ExecutedOn = _dateRcur.SelectedDate ?? _user.Today;
                lBatch.TotalAmount = 0;
                lBatch.Update();
            }
            catch (Exception ex)
            {
                MessageDialog.Warn(this, ex.Message);
                _go.IsEnabled = true;
                return;
            }
            _batchNo.Text = lBatch.Id.ToString();

            // The proposal combines the batch name and the batch id, so the name Club with batch
            // id 57 suggests Club-57.xml.
            var lDialog = new Microsoft.Win32.SaveFileDialog
            {
                FileName = lFileName + "-" + lBatch.Id + ".xml",
                Filter = "SEPA " + T.Get("lblFiles") + "|*.xml"
            };
            try
            {
                // Directory.Exists returns false for a null or missing folder, and the dialog then
                // keeps its own start folder.
                if (System.IO.Directory.Exists(_settings?.SepaSaveAsFolder))
                {
                    lDialog.InitialDirectory = _settings.SepaSaveAsFolder;
                }
            }
            catch { }
            // ShowDialog returns a nullable bool; anything other than true, including a closed
            // dialog, counts as a cancel.
            if (lDialog.ShowDialog(this) != true)
            {
                _go.IsEnabled = true;
                return;
            }

            Mouse.OverrideCursor = Cursors.Wait;
            try
            {
                byte[] lBytes;
                // The XML is built in memory first, so the file is written only after the whole
                // document exists; UTF8Encoding(false) writes no byte-order mark.
                using (var lMemory = new System.IO.MemoryStream())
                {
                    using (var lXml = new System.Xml.XmlTextWriter(lMemory, new System.Text.UTF8Encoding(false)))
                    {
                        lXml.WriteStartDocument();
                        lXml.Formatting = System.Xml.Formatting.Indented;
                        lXml.Indentation = 2;
                        lXml.WriteStartElement("Document");
                        // The batch writes the attributes of the root element itself.
                        lBatch.SepaWriteDocumentAttributes(lXml);
                        lXml.WriteStartElement("CstmrDrctDbtInitn");
                        lXml.WriteEndElement();
                        lXml.WriteEndElement();
                        lXml.WriteEndDocument();
                        lXml.Flush();
                    }
                    lBytes = lMemory.ToArray();
                }
                // The file is written before its folder is remembered and its content is stored on
                // the batch, so a failed write leaves both of those untouched.
                System.IO.File.WriteAllBytes(lDialog.FileName, lBytes);
                try
                {
                    if (_settings != null)
                    {
                        // The chosen folder becomes the starting folder of the next save dialog.
                        _settings.SepaSaveAsFolder = System.IO.Path.GetDirectoryName(lDialog.FileName);
                    }
                }
                catch { }
                lBatch.UpdateFileContent(System.Text.Encoding.Default.GetString(lBytes));
                lBatch.ReCountTransations();
            }
            catch (Exception ex)
            {
                Mouse.OverrideCursor = null;
                MessageDialog.Warn(this, ex.Message);
                return;
            }
            finally
            {
                Mouse.OverrideCursor = null;
            }
            // The success message shows the batch name, not the file path.
            MessageDialog.Info(this, lFileName + Environment.NewLine + T.Get("BTNREADY"));
        }

        /// <summary>
        /// Removes the listed separator characters and maps the listed accented letters to plain
        /// ones, so "Café/Noël" becomes "CafeNoel". Letters that are not listed, such as an
        /// uppercase É, pass through unchanged.
        /// </summary>
        private static string CleanName(string aName)
        {
            return aName.Replace("/", "").Replace(":", "").Replace(";", "")
                .Replace(">", "").Replace("<", "").Replace("&", "")
                .Replace("é", "e").Replace("è", "e").Replace("á", "a").Replace("à", "a")
                .Replace("ë", "e").Replace("ê", "e").Replace("ù", "u").Replace("ï", "i")
                .Replace("ç", "c").Replace("ö", "o").Replace("ä", "a").Replace("ü", "u")
                .Replace("ô", "o").Replace("î", "i").Replace("ñ", "n").Replace("Ü", "U")
                .Replace("Ö", "O").Replace("Ï", "I").Replace("õ", "o").Replace("*", "")
                .Replace("i̎", "i").Replace("°", "");
        }

        /// <summary>Opens the batch window for the given invoice ids. Keeps the
        /// id list so the batch covers all of it.</summary>
        public static void Open(Window aOwner, ConnectedUser aUser, IEnumerable<int> aInvoiceIds)
        {
            // A null sequence becomes an empty list, so both a null and an empty selection show
            // the no-rows warning and open nothing.
            List<int> lIds = aInvoiceIds?.ToList() ?? new List<int>();
            if (lIds.Count == 0)
            {
                MessageDialog.Warn(aOwner, T.Get("msgNoRowsSelected"));
                return;
            }
            // The window is modal, so Open returns only after it closes.
            new SepaInvoiceWindow(aOwner, aUser, lIds).ShowDialog();
        }
    }

    /// <summary>
    /// Sets status and/or reminder state for all selected invoices. Reminder
    /// suppression can be "this invoice" or "this customer, for all their
    /// present and future invoices".
    /// </summary>
    sealed class InvoiceUpdateWindow : ConfigWindow
    {
        /// <summary>
        /// These values are also the Ids of the reminder choices, and ApplyReminders compares the
        /// selected Id against them.
        /// </summary>
        const int ReminderAuto = 0;
        const int ReminderOffInvoice = 1;
        const int ReminderOffCustomer = 2;

        readonly ConnectedUser _user;
        readonly List<int> _ids;
        /// <summary>
        /// True once reminders or statuses have been written; Open returns it to the caller.
        /// </summary>
        public bool Saved { get; private set; }

        /// <summary>
        /// The status switch starts on and the reminder switch starts off.
        /// </summary>
        readonly CheckBox _chkStatus = InvoiceCreateUi.Switch(true);
        readonly ComboBox _cmbStatus = InvoiceCreateUi.ConfigComboBox(240);
        readonly CheckBox _chkReminders = InvoiceCreateUi.Switch(false);
        readonly ComboBox _cmbReminders = InvoiceCreateUi.ConfigComboBox(240);

        private InvoiceUpdateWindow(Window aOwner, ConnectedUser aUser, List<int> aInvoiceIds)
        {
            _user = aUser;
            _ids = aInvoiceIds;
            InvoiceCreateUi.InitConfig(this, aOwner,
                T.Or("lblinvoices", "Facturen") + " · " + T.Or("lblbulkoperations", "Bulkbewerkingen").ToLowerInvariant(),
                "Sidebar/memberedit.png");
            var lStart = InvoiceCreateUi.PrimaryButton(T.Or("LBLSTART", "Starten"));
            lStart.Click += (s, e) => Start();
            var lCancel = InvoiceCreateUi.TextButton(T.Or("btncancel", "Annuleren"));
            lCancel.Click += (s, e) => Close();
            CommandBar = InvoiceCreateUi.CommandBar(new UIElement[] { lStart, lCancel });

            // If loading the statuses fails, the combo stays empty and nothing is selected, and
            // Start then writes no status.
            try
            {
                foreach (InvoiceStatus lStatus in aUser.InvoiceStatusses)
                {
                    _cmbStatus.Items.Add(new InvoiceOption { Id = lStatus.Id, Text = lStatus.Description, Dot = DotBrush(lStatus.Color) });
                }
            }
            catch (Exception ex)
            {
                DebugLog.Warn("facturen bulk: statussen: " + ex.Message, nameof(Invoice));
            }
            _cmbStatus.ItemTemplate = DotTemplate();
            if (_cmbStatus.Items.Count > 0)
            {
                _cmbStatus.SelectedIndex = 0;
            }

            _cmbReminders.Items.Add(new InvoiceOption { Id = ReminderAuto, Text = T.Or("lblreminderauto", "Automatisch") });
            _cmbReminders.Items.Add(new InvoiceOption { Id = ReminderOffInvoice, Text = T.Or("lblreminderoffinvoice", "Uit voor deze factuur") });
            _cmbReminders.Items.Add(new InvoiceOption { Id = ReminderOffCustomer, Text = T.Or("lblreminderoffcustomer", "Uit voor deze klant") });
            // "Off for this invoice" is preselected.
            _cmbReminders.SelectedIndex = 1;

            Content = BuildContent();
            PreviewKeyDown += (s, e) =>
            {
                if (e.Key == Key.Escape)
                {
                    e.Handled = true;
                    Close();
                }
            };
        }

        private UIElement BuildContent()
        {
            var lStack = new System.Windows.Controls.StackPanel { Width = 470 };

            var lSummary = new System.Windows.Controls.StackPanel
            {
                Orientation = System.Windows.Controls.Orientation.Horizontal,
                Margin = new Thickness(0, 0, 0, 14)
            };
            // The chip counts distinct ids, because Open removes duplicates.
            lSummary.Children.Add(InvoiceCreateUi.Chip(
                string.Format(ClubUtilities.ResolvePlural(
                    T.Or("lblninvoicesselected", "{0} facturen geselecteerd"), _ids.Count), _ids.Count),
                "ChipBlue"));
            var lNote = InvoiceCreateUi.Note(T.Or("lblcreditnotesincluded", "creditnota's inbegrepen"), 12);
            lNote.Margin = new Thickness(10, 0, 0, 0);
            lNote.VerticalAlignment = VerticalAlignment.Center;
            lSummary.Children.Add(lNote);
            lStack.Children.Add(lSummary);

            var lGrid = new System.Windows.Controls.StackPanel();
            lGrid.Children.Add(SwitchRow(_chkStatus, T.Or("lblstatus", "Status"), _cmbStatus, false));
            lGrid.Children.Add(SwitchRow(_chkReminders, T.Or("lblreminders", "Rappels"), _cmbReminders, true));
            lStack.Children.Add(InvoiceCreateUi.Panel(lGrid));

            var lHint = InvoiceCreateUi.Note(T.Or("lblBulkRemindersHint",
                "Rappels: Automatisch · Uit voor deze factuur · Uit voor deze klant. \"Uit voor deze klant\" geldt ook voor latere facturen van die klanten; Starten noemt eerst het aantal klanten."),
                12);
            lHint.Margin = new Thickness(0, 10, 0, 0);
            lStack.Children.Add(lHint);
            return lStack;
        }

        private static UIElement SwitchRow(CheckBox aSwitch, string aCaption, ComboBox aField, bool aLine)
        {
            // A fixed 190-unit first column lines up the captions of all rows; the value column
            // takes only the width it needs.
            var lRow = new Grid { MinHeight = 50 };
            lRow.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(190) });
            lRow.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            var lSwitchPanel = new System.Windows.Controls.StackPanel
            {
                Orientation = System.Windows.Controls.Orientation.Horizontal,
                VerticalAlignment = VerticalAlignment.Center
            };
            lSwitchPanel.Children.Add(aSwitch);
            var lCaption = new TextBlock
            {
                Text = aCaption,
                FontSize = 12.5,
                FontWeight = FontWeights.SemiBold,
                Margin = new Thickness(10, 0, 0, 0),
                VerticalAlignment = VerticalAlignment.Center
            };
            lSwitchPanel.Children.Add(lCaption);
            lRow.Children.Add(lSwitchPanel);
            aField.VerticalAlignment = VerticalAlignment.Center;
            Grid.SetColumn(aField, 1);
            lRow.Children.Add(aField);
            var lBorder = new Border { Child = lRow };
            // Only the rows after the first get a top separator, taken from the CardGridBorder
            // resource so it follows the theme.
            if (aLine)
            {
                lBorder.BorderThickness = new Thickness(0, 1, 0, 0);
                lBorder.SetResourceReference(Border.BorderBrushProperty, "CardGridBorder");
            }

            // Dim the row's value while its switch is off.
            aSwitch.Checked += (s, e) => Apply();
            aSwitch.Unchecked += (s, e) => Apply();

            void Apply()
            {
                bool lOn = aSwitch.IsChecked == true;
                aField.IsEnabled = lOn;
                lCaption.Opacity = lOn ? 1 : 0.55;
                aField.Opacity = lOn ? 1 : 0.55;
            }
            // Runs once right away so the initial switch state is shown before any toggle.
            Apply();
            return lBorder;
        }

        private static Brush DotBrush(int aColor)
        {
            // Colour 0 gets a fixed fallback colour. Any other int is read as 0xRRGGBB, so
            // 0x336699 gives red 0x33, green 0x66 and blue 0x99, and bits above 23 are ignored.
            var lBrush = new SolidColorBrush(aColor == 0
                ? Color.FromRgb(0x9c, 0xa3, 0xaf)
                : Color.FromRgb((byte)((aColor >> 16) & 0xff), (byte)((aColor >> 8) & 0xff), (byte)(aColor & 0xff)));
            // Freezing makes the brush read-only, which lets WPF share it without tracking
            // changes.
            lBrush.Freeze();
            return lBrush;
        }

        private static System.Windows.DataTemplate DotTemplate()
        {
            // Builds the template in code: an 8x8 dot filled from each item's Dot property,
            // followed by its Text, both through bindings.
            var lPanel = new FrameworkElementFactory(typeof(System.Windows.Controls.StackPanel));
            lPanel.SetValue(System.Windows.Controls.StackPanel.OrientationProperty,
                System.Windows.Controls.Orientation.Horizontal);
            var lDot = new FrameworkElementFactory(typeof(Ellipse));
            lDot.SetValue(WidthProperty, 8.0);
            lDot.SetValue(HeightProperty, 8.0);
            lDot.SetValue(MarginProperty, new Thickness(0, 0, 8, 0));
            lDot.SetValue(VerticalAlignmentProperty, VerticalAlignment.Center);
            lDot.SetBinding(Shape.FillProperty, new Binding("Dot"));
            lPanel.AppendChild(lDot);
            var lText = new FrameworkElementFactory(typeof(TextBlock));
            lText.SetBinding(TextBlock.TextProperty, new Binding("Text"));
            lPanel.AppendChild(lText);
            return new System.Windows.DataTemplate { VisualTree = lPanel };
        }

        /// <summary>
        /// The employee name passed to Invoice.Update; it is empty when no employee is signed in.
        /// </summary>
        private string Emp { get { return _user.CurrentEmployee?.FullName ?? string.Empty; } }

        private void Start()
        {
            bool lDoStatus = _chkStatus.IsChecked == true;
            bool lDoReminders = _chkReminders.IsChecked == true;
            // With both switches off there is nothing to do, and the window stays open.
            if (!lDoStatus && !lDoReminders)
            {
                MessageDialog.Warn(this, T.Or("msgnothingselectedtoupdate", "Vink aan wat je wil aanpassen voor de geselecteerde facturen."));
                return;
            }

            Mouse.OverrideCursor = Cursors.Wait;
            try
            {
                // Reminders are handled before statuses. When ApplyReminders returns false, no
                // status is written and the window stays open; the finally block still clears the
                // cursor.
                if (lDoReminders && !ApplyReminders())
                {
                    return; // no member found or the user cancelled the confirmation
                }
                if (lDoStatus)
                {
                    // Without a selected status, no status is changed, yet Saved is still set.
                    var lOption = _cmbStatus.SelectedItem as InvoiceOption;
                    if (lOption != null)
                    {
                        foreach (int lId in _ids)
                        {
                            // Each invoice is loaded, given the status and updated on its own,
                            // under the current employee's name.
                            var lInvoice = new Invoice(_user, lId);
                            lInvoice.StatusId = (int)lOption.Id;
                            lInvoice.Update(Emp);
                        }
                    }
                }
                Saved = true;
            }
            catch (Exception ex)
            {
                Mouse.OverrideCursor = null;
                MessageDialog.Warn(this, ex.Message);
                return;
            }
            finally
            {
                Mouse.OverrideCursor = null;
            }
            Close();
        }

        /// <summary>Applies the reminder mode. Returns false if no invoice has a
        /// member or the user cancelled the "also for the member" confirmation.</summary>
        private bool ApplyReminders()
        {
            // A missing selection falls back to "off for this invoice".
            int lMode = (int?)((_cmbReminders.SelectedItem as InvoiceOption)?.Id) ?? ReminderOffInvoice;
            if (lMode == ReminderOffCustomer)
            {
                // The dictionary keyed by member id holds each member once: five invoices of two
                // customers give two entries, and invoices without a member are ignored.
                var lMembers = new Dictionary<int, Member>();
                foreach (int lId in _ids)
                {
                    Member lMember = new Invoice(_user, lId).Member;
                    if (lMember != null && !lMembers.ContainsKey(lMember.Id))
                    {
                        lMembers.Add(lMember.Id, lMember);
                    }
                }
                if (lMembers.Count == 0)
                {
                    // Start set the wait cursor, so it is cleared before any dialog and set again
                    // only when the work continues.
                    Mouse.OverrideCursor = null;
                    MessageDialog.Warn(this, T.Or("msgnomemberoninvoice", "Geen van de geselecteerde facturen is aan een klantenfiche gekoppeld."));
                    return false;
                }
                Mouse.OverrideCursor = null;
                // The question shows the number of distinct members.
                if (!MessageDialog.Ask(this, string.Format(ClubUtilities.ResolvePlural(
                        T.Or("msgreminderoffcustomerbulk", "Dit schakelt de rappels uit voor ALLE facturen van {0} klant(en), ook toekomstige. Doorgaan?"), lMembers.Count), lMembers.Count)))
                {
                    return false;
                }
                Mouse.OverrideCursor = Cursors.Wait;
                foreach (Member lMember in lMembers.Values)
                {
                    // Only the member records change in this mode; the invoices' own reminder
                    // status is left as it is.
                    lMember.ReminderStatus = MemberReminderStatus.NoReminders;
                }
                Saved = true;
                return true;
            }

            // Auto resets each invoice to Default, and "off for this invoice" sets Stopped.
            InvoiceReminderStatus lStatus = lMode == ReminderOffInvoice
                ? InvoiceReminderStatus.Stopped
                : InvoiceReminderStatus.Default;
            foreach (int lId in _ids)
            {
                new Invoice(_user, lId).ReminderStatus = lStatus;
            }
            Saved = true;
            return true;
        }

        public static bool Open(Window aOwner, ConnectedUser aUser, IEnumerable<int> aInvoiceIds)
        {
            // Duplicate ids are removed before the window opens, so each invoice is updated once.
            List<int> lIds = aInvoiceIds?.Distinct().ToList() ?? new List<int>();
            if (lIds.Count == 0)
            {
                MessageDialog.Warn(aOwner, T.Get("msgNoRowsSelected"));
                return false;
            }
            var lWindow = new InvoiceUpdateWindow(aOwner, aUser, lIds);
            lWindow.ShowDialog();
            // Saved stays true if reminders were written before a later status error.
            return lWindow.Saved;
        }
    }
}
