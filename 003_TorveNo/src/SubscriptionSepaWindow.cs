/*
 * Turns a selection of subscription pay sequences into a SEPA direct-debit batch inside a modal
 * window. Open filters the ids and shows the window. On Loaded, CheckAsync runs the service's
 * PreviewSelection off the UI thread to fill the totals, the skipped list and the statement
 * sample. ExportAsync then checks the batch name and the club's creditor data, creates the batch,
 * asks for a target file and writes it in the background. It hands the counts to the nested
 * DoneWindow, whose answer decides between settling the batch and setting it to UNPAID. The _busy
 * flag blocks closing while a write or settlement runs, and _closed keeps late progress callbacks
 * away from a closed window.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using Microsoft.Win32;
using MahApps.Metro.IconPacks;
using Drabezo.TorveNo.Logon;
using Drabezo.TorveNo.BusinessLayer;
using Drabezo.TorveNo.BusinessLayer.General;
using Drabezo.TorveNo.BusinessLayer.General.MonthlyClosing;

namespace TorveNo
{
    /// <summary>SEPA direct debits for a selection of subscription payments: writes the bank batch's XML file and
    /// then either settles the payments or marks the batch as unpaid.</summary>
    internal sealed class SubscriptionSepaWindow : ConfigWindow
    {
        /// <summary>True when the XML file was written and the operator chose to mark the payments as paid.</summary>
        public bool Saved { get; private set; }

        /// <summary>
        /// Selection text in the command bar, filled by SetSelection with the number of distinct
        /// pay sequences.
        /// </summary>
        private readonly TextBlock _selection = SepaUi.Muted(null);

        /// <summary>
        /// Total card: ShowTotals writes the amount, the "payments of lines" caption and the ratio
        /// bar from the preview.
        /// </summary>
        private readonly TextBlock _amount = SepaUi.BigAmount();
        private readonly TextBlock _amountSub = SepaUi.Muted(null);
        private readonly SepaUi.RatioBar _ratio = new SepaUi.RatioBar();

        /// <summary>
        /// Editable batch name. Its Tag is set to true when the name is empty after sanitising, and
        /// any later edit resets it to false.
        /// </summary>
        private readonly TextBox _batchName = SepaUi.Text();
        /// <summary>
        /// Stays empty until ExportAsync has created the batch and shows its Id here.
        /// </summary>
        private readonly TextBox _batchNo = SepaUi.ReadOnlyText();
        private readonly TextBox _clubName = SepaUi.ReadOnlyText();
        private readonly TextBox _creditorId = SepaUi.ReadOnlyText();
        private readonly TextBox _iban = SepaUi.ReadOnlyText();
        /// <summary>
        /// The collection date cannot be set before today, and every change to it is copied into
        /// _datePos.
        /// </summary>
        private readonly DatePicker _dateRcur = SepaUi.Date();
        private readonly DatePicker _datePos = SepaUi.Date();

        /// <summary>The parts of the statement text; remembered in <c>data_export_coda_fields</c>.</summary>
        private readonly CheckBox _chkMemberName = MakeFlag(T.Or("lblNameMember", "Naam lid"));
        private readonly CheckBox _chkClubName = MakeFlag(T.Or("lblClubName2", "Clubnaam"));
        private readonly CheckBox _chkPeriod = MakeFlag(T.Or("lblPeriod", "Periode"));
        /// <summary>
        /// Turns the own text on; unchecking it also clears _prefix, so no hidden text is sent or
        /// saved.
        /// </summary>
        private readonly CheckBox _chkPrefix = new CheckBox();
        /// <summary>
        /// Own statement text, capped at 26 characters in the base constructor; _prefixCount shows
        /// how many are used.
        /// </summary>
        private readonly TextBox _prefix = SepaUi.Text();
        private readonly TextBlock _prefixCount = SepaUi.Muted(null);
        private readonly TextBlock _sample = new TextBlock
        {
            TextWrapping = TextWrapping.Wrap,
            FontSize = 12.5,
            Margin = new Thickness(0, 2, 0, 0)
        };

        /// <summary>
        /// Skipped card and bottom progress row; both start collapsed and are shown only while they
        /// have something to show.
        /// </summary>
        private readonly TextBlock _skipTitle = new TextBlock { FontSize = 13, FontWeight = FontWeights.SemiBold, Margin = new Thickness(0, 0, 0, 8) };
        private readonly StackPanel _skipList = new StackPanel();
        private readonly DockPanel _progressRow = new DockPanel { Margin = new Thickness(0, 12, 0, 0), Visibility = Visibility.Collapsed };
        private readonly ProgressBar _progress = new ProgressBar { Width = 260, Height = 8, VerticalAlignment = VerticalAlignment.Center, Minimum = 0, Maximum = 1 };
        private readonly TextBlock _progressText = new TextBlock { VerticalAlignment = VerticalAlignment.Center, Margin = new Thickness(10, 0, 0, 0) };

        private readonly Button _go;
        private readonly Button _cancel;
        /// <summary>
        /// Not readonly because SampleBox assigns it while the constructor builds the layout;
        /// ShowSample guards against null.
        /// </summary>
        private Border _sampleBox;
        private readonly Border _skipCard;

        /// <summary>
        /// The fields below are set only by the working constructor. The parameterless one leaves
        /// them null, so code it runs guards with ?. where it reads them.
        /// </summary>
        private readonly ConnectedUser _user;
        private readonly Club _club;
        private readonly ClientSettings _settings;
        private readonly List<int> _paySequences;
        private readonly SepaCollectionService _service;
        /// <summary>
        /// Null until CheckAsync succeeds. ExportAsync refuses to run without it, and ShowSkipped
        /// and RefreshSample treat null as "nothing to show".
        /// </summary>
        private SepaCollectionPreview _preview;
        /// <summary>
        /// True only while WriteSelectionBatch or SettleSelectionBatch runs in the background;
        /// Closing and Escape are refused while it is set.
        /// </summary>
        private bool _busy;
        /// <summary>The window is closed while a background step may still mark progress - <c>Close()</c> does not
        /// wait for a running task, so the callbacks have to check.</summary>
        private bool _closed;

        /// <summary>Builds the layout.</summary>
        private SubscriptionSepaWindow()
        {
            // Title and icon first; a missing icon only loses the taskbar glyph, so the exception
            // is swallowed.
            Title = T.Or("lblsepa", "SEPA");
            try
            {
                Icon = AppIcons.Source("Search/sepa.png", null);
            }
            catch
            {
                /* only the glyph of the task frame goes without it */
            }

            // Fixed width with the height following the content, so the window grows when the
            // skipped card or the sample appears.
            Width = 980;
            MinWidth = 760;
            SizeToContent = SizeToContent.Height;
            ResizeMode = ResizeMode.NoResize;
            ContentScrolls = false;

            // Go starts disabled and only ShowPreview enables it, when the preview total is above
            // zero.
            _go = SepaUi.PrimaryButton(T.Or("btnGo", "Starten"));
            _go.IsEnabled = false;
            _go.Click += async (object s, RoutedEventArgs e) => await ExportAsync();
            _cancel = SepaUi.TextButton(T.Or("btnCancel", "Annuleren"));
            _cancel.Click += (object s, RoutedEventArgs e) => Close();
            // The command bar carries the selection text, then Go and Cancel; Cancel still goes
            // through Closing, so it cannot close a busy window.
            CommandBar = SepaUi.Bar(_selection, _go, _cancel);

            StackPanel left = new StackPanel();
            left.Children.Add(SepaUi.Card(T.Or("lblBatch", "Batch"), BatchFields()));
            left.Children.Add(SepaUi.Card(T.Or("lblDates", "Datums"), DateFields()));
            left.Children.Add(SepaUi.Card(T.Or("lblAnnouncement", "Mededeling"), AnnouncementFields(), T.Or(
                "lblSepaAnnouncementNote",
                "Wat het lid op zijn rekeninguittreksel leest. Bewaard per club.")));

            StackPanel right = new StackPanel();
            right.Children.Add(SepaUi.TotalCard(_amount, _amountSub, _ratio));
            _skipCard = SepaUi.PlainCard(new StackPanel { Children = { _skipTitle, _skipList } });
            _skipCard.Visibility = Visibility.Collapsed;
            right.Children.Add(_skipCard);
            right.Children.Add(SepaUi.CreditorCard(_clubName, _creditorId, _iban, false));

            // Three columns: the form stretches, a 14-pixel gap, and a fixed 300-pixel side
            // column. The left panel stays in column 0 by default.
            Grid body = new Grid();
            body.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
            body.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(14) });
            body.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(300) });
            Grid.SetColumn(right, 2);
            body.Children.Add(left);
            body.Children.Add(right);

            TextBlock progressLabel = SepaUi.Muted(T.Or("lblprogress", "Vooruitgang"));
            progressLabel.Margin = new Thickness(0, 0, 10, 0);
            StackPanel progressBox = new StackPanel { Orientation = Orientation.Horizontal };
            progressBox.Children.Add(progressLabel);
            progressBox.Children.Add(_progress);
            progressBox.Children.Add(_progressText);
            _progressRow.Children.Add(progressBox);
            _progress.SetResourceReference(Control.ForegroundProperty, "CardPrimary");
            _progressText.SetResourceReference(TextBlock.ForegroundProperty, "CardGridMuted");

            // The progress row is added before the body and docked at the bottom, so the body as
            // the last child fills the remaining space.
            DockPanel content = new DockPanel();
            DockPanel.SetDock(_progressRow, Dock.Bottom);
            content.Children.Add(_progressRow);
            content.Children.Add(body);
            Content = content;

            // The counter starts at "0 / 26" explicitly, because TextChanged has not fired yet for
            // the empty box.
            _prefix.MaxLength = 26;
            _prefix.IsEnabled = false;
            _prefix.TextChanged += (object s, TextChangedEventArgs e) =>
                _prefixCount.Text = (_prefix.Text ?? string.Empty).Length + " / 26";
            _prefixCount.Text = "0 / 26";

            // Placeholder values for the layout; the working constructor repeats SetSelection with
            // the real count, and ShowPreview later replaces the totals.
            SetSelection(0);
            ShowTotals(0, 0m);
        }

        /// <summary>The working constructor - <see cref="Open"/>.</summary>
        private SubscriptionSepaWindow(Window aOwner, ConnectedUser aUser, List<int> aPaySequences) : this()
        {
            _user = aUser;
            _club = aUser.CurrentClub;
            // Null when the running application is not the App type; every later use reads it with
            // ?. or a null check.
            _settings = (Application.Current as App)?.ClientSettings;
            _paySequences = aPaySequences;
            _service = new SepaCollectionService(aUser);

            Owner = aOwner;
            if (aOwner == null)
                WindowStartupLocation = WindowStartupLocation.CenterScreen;

            // The count here is already deduplicated and filtered by Open, so it can be lower than
            // the rows the caller selected.
            SetSelection(aPaySequences.Count);

            // Default batch name: the ANSI club name cut to 23 characters, then today as six
            // ddMMyy digits, with underscores removed. For example, "AB_C" becomes "ABC" followed
            // by six digits, at most 29 characters in all.
            string lClubName = _club?.NameANSI ?? string.Empty;
            if (lClubName.Length > 23)
                lClubName = lClubName.Substring(0, 23);
            _batchName.Text = (lClubName + aUser.Today.ToString("ddMMyy")).Replace("_", "");
            // Any edit clears the empty-name marker that ExportAsync sets on Tag.
            _batchName.TextChanged += (object s, TextChangedEventArgs e) => _batchName.Tag = false;

            _clubName.Text = _club?.SepaNameANSI ?? string.Empty;
            _creditorId.Text = _club?.CreditorId ?? string.Empty;
            _iban.Text = _club?.IBANSepa ?? string.Empty;

            // Any failure getting the default collection date falls back to the user's today, not
            // the system clock.
            try
            {
                _dateRcur.SelectedDate = BankBatch.GetDefaultCollectionDate(aUser);
            }
            catch
            {
                _dateRcur.SelectedDate = aUser.Today;
            }
            // The POS date starts at today even when the collection date defaults later; it only
            // follows the collection date after the first change.
            _datePos.SelectedDate = aUser.Today;
            // The collection date never lies before today; the POS date follows it.
            _dateRcur.SelectedDateChanged += (object s, SelectionChangedEventArgs e) =>
            {
                // Resetting SelectedDate inside its own handler raises the event again, but the
                // second pass sees today, so it stops after one more round.
                if (_dateRcur.SelectedDate.HasValue && _dateRcur.SelectedDate.Value < _user.Today)
                    _dateRcur.SelectedDate = _user.Today;
                _datePos.SelectedDate = _dateRcur.SelectedDate;
            };

            // The parameter holds three '0'/'1' flags (member name, club name, period) followed by
            // the own text. For example, "101Dues" checks member name and period, leaves club name
            // off and restores "Dues". Values shorter than three characters keep all boxes
            // unchecked.
            string lFields = Param("data_export_coda_fields");
            if (lFields.Length > 2)
            {
                _chkMemberName.IsChecked = lFields.Substring(0, 1) == "1";
                _chkClubName.IsChecked = lFields.Substring(1, 1) == "1";
                _chkPeriod.IsChecked = lFields.Substring(2, 1) == "1";
                // Exactly three characters means no own text, so the switch stays off.
                if (lFields.Substring(3).Length > 0)
                {
                    // The Checked handler is attached only below, so enabling _prefix here has to
                    // be done by hand.
                    _chkPrefix.IsChecked = true;
                    _prefix.IsEnabled = true;
                    _prefix.Text = lFields.Substring(3);
                }
            }
            // Attached after the stored values are applied, so loading settings does not trigger
            // these handlers.
            _chkPrefix.Checked += (object s, RoutedEventArgs e) => _prefix.IsEnabled = true;
            _chkPrefix.Unchecked += (object s, RoutedEventArgs e) =>
            {
                _prefix.Text = string.Empty;
                _prefix.IsEnabled = false;
            };
            // Every toggle and own-text change rebuilds the sample; before the preview exists,
            // RefreshSample just hides it.
            foreach (CheckBox lBox in new CheckBox[] { _chkMemberName, _chkClubName, _chkPeriod, _chkPrefix })
            {
                lBox.Checked += (object s, RoutedEventArgs e) => RefreshSample();
                lBox.Unchecked += (object s, RoutedEventArgs e) => RefreshSample();
            }
            _prefix.TextChanged += (object s, TextChangedEventArgs e) => RefreshSample();

            // The preview starts once the window is on screen, so the progress row and wait cursor
            // are visible during it.
            Loaded += async (object s, RoutedEventArgs e) => await CheckAsync();
            // Covers the title-bar close and Cancel alike: no close while a background write or
            // settlement is running.
            Closing += (object s, System.ComponentModel.CancelEventArgs e) => { if (_busy) e.Cancel = true; };
            // Read by Progress and CheckAsync, whose background work can outlive the window.
            Closed += (object s, EventArgs e) => _closed = true;
            // Escape closes the window only when nothing is running; otherwise the key falls
            // through unhandled.
            PreviewKeyDown += (object s, System.Windows.Input.KeyEventArgs e) =>
            {
                if (e.Key == System.Windows.Input.Key.Escape && !_busy)
                {
                    e.Handled = true;
                    Close();
                }
            };
        }

        /// <summary>A switch for one part of the statement text.</summary>
        private static CheckBox MakeFlag(string aText)
        {
            // Each flag uses the "ConfigTile" style through a resource reference, so a theme
            // change restyles it.
            CheckBox lBox = new CheckBox
            {
                Content = aText,
                HorizontalAlignment = HorizontalAlignment.Left,
                Margin = new Thickness(0, 0, 8, 0)
            };
            lBox.SetResourceReference(FrameworkElement.StyleProperty, "ConfigTile");
            return lBox;
        }

        // ----- layout

        private UIElement BatchFields()
        {
            // Name field stretches; the batch number sits in a fixed 150-pixel locked field with a
            // note that it appears after starting.
            return SepaUi.Columns(new GridLength[] { new GridLength(1, GridUnitType.Star), new GridLength(150) }, new UIElement[]
            {
                SepaUi.Field(T.Or("lblFilename", "Naam"), _batchName),
                SepaUi.Field(T.Or("lblbatchnbr", "Batchnr"), SepaUi.Locked(_batchNo, T.Or("lblSepaAfterStart", "(na Starten)")))
            });
        }

        private UIElement DateFields()
        {
            // Both date pickers share one row in equal columns, with a note under them about the
            // collection date rule.
            StackPanel lPanel = new StackPanel();
            lPanel.Children.Add(SepaUi.Columns(new GridLength[] { new GridLength(1, GridUnitType.Star), new GridLength(1, GridUnitType.Star) }, new UIElement[]
            {
                SepaUi.Field(T.Or("lblprocessDate", "Uitvoeringsdatum"), _dateRcur),
                SepaUi.Field(T.Or("lblSepaPosDate", "Boekdatum kassa (POS)"), _datePos)
            }));
            TextBlock lNote = SepaUi.Muted(T.Or("lblSepaDatesHelp",
                "De bank int op de uitvoeringsdatum (nooit vóór vandaag); de kassadatum volgt mee."));
            lNote.Margin = new Thickness(0, 6, 0, 0);
            lPanel.Children.Add(lNote);
            return lPanel;
        }

        /// <summary>The switches and the free text of the statement; the sample shows what would be written.</summary>
        private UIElement AnnouncementFields()
        {
            StackPanel lPanel = new StackPanel();

            WrapPanel lOptions = new WrapPanel { Margin = new Thickness(0, 0, 0, 4) };
            lOptions.Children.Add(_chkMemberName);
            lOptions.Children.Add(_chkClubName);
            lOptions.Children.Add(_chkPeriod);
            lPanel.Children.Add(lOptions);

            _chkPrefix.Content = T.Or("lblSepaOwnText", "Eigen tekst");
            _chkPrefix.SetResourceReference(FrameworkElement.StyleProperty, "ConfigSwitch");
            _chkPrefix.FontWeight = FontWeights.SemiBold;
            _chkPrefix.Margin = new Thickness(0, 0, 14, 0);
            _prefixCount.Margin = new Thickness(10, 0, 0, 0);
            _prefixCount.VerticalAlignment = VerticalAlignment.Center;
            // DockPanel order matters: switch on the left, counter on the right, and the text box
            // added last so it fills the space between.
            DockPanel lCustom = new DockPanel { Margin = new Thickness(0, 4, 0, 0) };
            DockPanel.SetDock(_chkPrefix, Dock.Left);
            DockPanel.SetDock(_prefixCount, Dock.Right);
            lCustom.Children.Add(_chkPrefix);
            lCustom.Children.Add(_prefixCount);
            lCustom.Children.Add(_prefix);
            lPanel.Children.Add(lCustom);

            // The sample box goes under the options; it stays collapsed until RefreshSample writes
            // a text.
            lPanel.Children.Add(SampleBox());

            return lPanel;
        }

        /// <summary>A preview of the statement the members will get.</summary>
        private Border SampleBox()
        {
            StackPanel lCaption = new StackPanel { Orientation = Orientation.Horizontal };
            PackIconLucide lIcon = new PackIconLucide
            {
                Kind = PackIconLucideKind.Eye,
                Width = 14,
                Height = 14,
                VerticalAlignment = VerticalAlignment.Center,
                Margin = new Thickness(0, 0, 6, 0)
            };
            lIcon.SetResourceReference(Control.ForegroundProperty, "ChipBlueText");
            TextBlock lCaptionText = new TextBlock
            {
                Text = T.Or("lblexample", "Voorbeeld"),
                FontSize = 12.5,
                FontWeight = FontWeights.SemiBold,
                VerticalAlignment = VerticalAlignment.Center
            };
            lCaptionText.SetResourceReference(TextBlock.ForegroundProperty, "ChipBlueText");
            lCaption.Children.Add(lIcon);
            lCaption.Children.Add(lCaptionText);
            _sample.SetResourceReference(TextBlock.ForegroundProperty, "ChipBlueText");
            StackPanel lPanel = new StackPanel();
            lPanel.Children.Add(lCaption);
            lPanel.Children.Add(_sample);
            // Kept in a field so ShowSample can show or hide it as the sample text changes.
            _sampleBox = new Border
            {
                Visibility = Visibility.Collapsed,
                CornerRadius = new CornerRadius(8),
                Padding = new Thickness(12, 8, 12, 10),
                Margin = new Thickness(0, 14, 0, 0),
                Child = lPanel
            };
            _sampleBox.SetResourceReference(Border.BackgroundProperty, "ChipBlueBg");
            return _sampleBox;
        }

        // ----- values

        private int ClubId => _club?.Id ?? 0;

        /// <summary>
        /// Returns an empty string for a missing value or any exception, so callers can use Length,
        /// Substring and ToUpper without null checks.
        /// </summary>
        private string Param(string aName)
        {
            try { return _user.GetParameterValue(aName, ClubId) ?? string.Empty; } catch { return string.Empty; }
        }

        private string Emp => _user.CurrentEmployee?.FullName ?? string.Empty;

        /// <summary>
        /// ResolvePlural receives the count so it can choose the singular or plural form of the
        /// formatted text.
        /// </summary>
        private void SetSelection(int aLines)
        {
            _selection.Text = T.Or("lblSubscriptions", "Abonnementen") + " · " +
                              ClubUtilities.ResolvePlural(SepaUi.Fmt("lblSepaLinesSelected", "{0} lijnen geselecteerd", aLines), aLines);
        }

        /// <summary>
        /// The ratio is payments found over lines requested. For example, 8 payments from 10 lines
        /// gives 0.8. With no lines it is 0 instead of a division by zero.
        /// </summary>
        private void ShowTotals(int aCount, decimal aTotal)
        {
            int lWanted = _paySequences?.Count ?? 0;
            _amount.Text = SepaUi.Money(_user, aTotal);
            _amountSub.Text = ClubUtilities.ResolvePlural(
                SepaUi.Fmt("lblSepaPaymentsOfLines", "{0} betalingen · uit {1} lijnen", aCount, lWanted), aCount);
            _ratio.SetRatio(lWanted > 0 ? (double)aCount / lWanted : 0.0);
        }

        /// <summary>The payments left out, each member and reason once.</summary>
        private void ShowSkipped()
        {
            // Member and reason pairs are deduplicated with KeyValuePair's value equality, so
            // several lines of one member with the same reason show once.
            _skipList.Children.Clear();
            List<KeyValuePair<string, string>> lSkipped = (_preview?.Skipped ?? new List<SepaCollectionSkippedLine>())
                .Select(delegate (SepaCollectionSkippedLine x) { return new KeyValuePair<string, string>(x.MemberName ?? string.Empty, x.Reason ?? string.Empty); })
                .Distinct().ToList();

            // Before a preview exists the card stays hidden. Afterwards it is always shown, with a
            // "none skipped" note when the list is empty.
            _skipCard.Visibility = _preview == null ? Visibility.Collapsed : Visibility.Visible;
            _skipTitle.Text = T.Or("lblSepaSkipped", "Niet mee") + " (" + lSkipped.Count + ")";
            if (lSkipped.Count == 0)
            {
                _skipList.Children.Add(SepaUi.Muted(T.Or("lblSepaNoneSkipped", "Alle lijnen kunnen mee.")));
                return;
            }
            // At most five rows are shown. For example, 12 distinct pairs give 5 rows plus "+ 7
            // …", whose tooltip lists those 7, capped at 40 entries.
            foreach (KeyValuePair<string, string> lItem in lSkipped.Take(5))
            {
                DockPanel lRow = new DockPanel { Margin = new Thickness(0, 0, 0, 6) };
                Border lReason = SepaUi.ReasonChip(lItem.Value);
                lReason.Margin = new Thickness(8, 0, 0, 0);
                DockPanel.SetDock(lReason, Dock.Right);
                lRow.Children.Add(lReason);
                TextBlock lName = new TextBlock
                {
                    Text = lItem.Key,
                    FontSize = 12.5,
                    TextTrimming = TextTrimming.CharacterEllipsis,
                    VerticalAlignment = VerticalAlignment.Center,
                    ToolTip = lItem.Key
                };
                lName.SetResourceReference(TextBlock.ForegroundProperty, "CardGridText");
                lRow.Children.Add(lName);
                _skipList.Children.Add(lRow);
            }
            if (lSkipped.Count > 5)
            {
                TextBlock lMore = SepaUi.Muted("+ " + (lSkipped.Count - 5) + " …");
                lMore.ToolTip = string.Join(Environment.NewLine, lSkipped.Skip(5).Select(delegate (KeyValuePair<string, string> x) { return x.Key + ": " + x.Value; }).Take(40));
                _skipList.Children.Add(lMore);
            }
        }

        /// <summary>The form as a request.</summary>
        private SepaCollectionRequest Request()
        {
            // Built fresh from the current controls on each call, so the preview, sample and
            // export each see the form as it is at that moment. PosPointId falls back to 1 without
            // settings, and the reference prefix comes uppercased from its own parameter.
            return new SepaCollectionRequest
            {
                OwnerId = ClubId,
                PeriodEnd = _user.Today,
                CollectionDate = (_dateRcur.SelectedDate ?? _user.Today).Date,
                PosDate = (_datePos.SelectedDate ?? _user.Today).Date,
                BatchName = _batchName.Text ?? string.Empty,
                Employee = Emp,
                PosPointId = _settings?.PosPointId ?? 1,
                ReferencePrefix = Param("data_export_ref_prefix").ToUpper(),
                IncludeMemberName = _chkMemberName.IsChecked == true,
                IncludeClubName = _chkClubName.IsChecked == true,
                IncludePeriod = _chkPeriod.IsChecked == true,
                CommentSuffix = _prefix.Text ?? string.Empty,
                ClubNameANSI = _club?.NameANSI ?? string.Empty
            };
        }

        /// <summary>
        /// Resets the bar to zero both when showing and hiding, so a new run never starts from the
        /// previous value.
        /// </summary>
        private void ShowProgress(bool aVisible)
        {
            _progressRow.Visibility = aVisible ? Visibility.Visible : Visibility.Collapsed;
            _progress.Value = 0;
            _progressText.Text = "0%";
        }

        /// <summary>
        /// Called from the background task through OnProgress, so it marshals onto the dispatcher
        /// and drops updates once the window is closed.
        /// </summary>
        private void Progress(int aDone, int aTotal)
        {
            Dispatcher.BeginInvoke(new Action(delegate
            {
                if (_closed)
                    return;
                // Maximum stays at least 1 and Value is capped at the total. For example, 3 of 8
                // gives 37.5, rounded to 38%; a total of 0 shows an empty bar and 0%.
                _progress.Maximum = Math.Max(1, aTotal);
                _progress.Value = Math.Min(aDone, aTotal);
                _progressText.Text = ((aTotal > 0 ? (int)Math.Round(100.0 * Math.Min(aDone, aTotal) / aTotal) : 0)) + "%";
            }));
        }

        // ----- actions

        /// <summary>On opening: resolves the lines into a preview. Nothing is changed.</summary>
        private async Task CheckAsync()
        {
            // The request is read from the controls here on the UI thread, before the work moves
            // to a background task.
            SepaCollectionRequest lRequest = Request();
            lRequest.OnProgress = Progress;
            ShowProgress(true);
            Mouse.OverrideCursor = Cursors.Wait;
            try
            {
                // The sequence list is copied so the background task works on its own list.
                List<int> lSequences = _paySequences.ToList();
                _preview = await Task.Run(() => _service.PreviewSelection(lSequences, lRequest));
            }
            catch (Exception ex)
            {
                // On failure _preview stays null, so Go remains disabled and the window only
                // offers Cancel.
                DebugLog.Warn("sepa abonnementen: " + ex.Message, "Sepa");
                if (!_closed)
                    MessageDialog.Warn(this, ex.Message);
                return;
            }
            finally
            {
                Mouse.OverrideCursor = null;
                // _busy is not set during the preview, so the window can be closed mid-run; the
                // _closed checks keep it from touching a closed window.
                if (!_closed) ShowProgress(false);
            }
            if (_closed)
                return; // the window was closed while the preview was running
            ShowPreview();
        }

        private void ShowPreview()
        {
            // Go is enabled only for a positive total, so a selection with every line skipped
            // cannot be exported.
            ShowTotals(_preview.Lines.Count, _preview.TotalAmount);
            ShowSkipped();
            _go.IsEnabled = _preview.TotalAmount > 0;
            RefreshSample();
        }

        /// <summary>The statement text next to the toggles, for the first line of the preview.</summary>
        private void RefreshSample()
        {
            // The sample uses the first previewed line with the current toggles; without a preview
            // or on any error it is empty and hidden.
            SepaCollectionLine lLine = _preview?.Lines.FirstOrDefault();
            if (lLine == null)
            {
                _sample.Text = string.Empty;
                ShowSample();
                return;
            }
            try
            {
                _sample.Text = _service.SelectionComment(lLine, Request());
            }
            catch (Exception ex)
            {
                DebugLog.Warn("sepa abonnementen: voorbeeld: " + ex.Message, "Sepa");
                _sample.Text = string.Empty;
            }
            ShowSample();
        }

        private void ShowSample()
        {
            // Collapses the box whenever the text is empty, so an empty sample takes no space.
            if (_sampleBox != null)
                _sampleBox.Visibility = string.IsNullOrEmpty(_sample.Text) ? Visibility.Collapsed : Visibility.Visible;
        }

        /// <summary>The toggles and the own text are remembered for next time.</summary>
        private void SaveSettings()
        {
            // Writes the same layout the constructor reads back. For example, member name on, club
            // off, period on and own text " Dues " give "101Dues"; the text is trimmed only here.
            StringBuilder lResult = new StringBuilder();
            lResult.Append(_chkMemberName.IsChecked == true ? "1" : "0");
            lResult.Append(_chkClubName.IsChecked == true ? "1" : "0");
            lResult.Append(_chkPeriod.IsChecked == true ? "1" : "0");
            if (!string.IsNullOrWhiteSpace(_prefix.Text))
                lResult.Append(_prefix.Text.Trim());
            try
            {
                // A failed save is only logged; the export goes on with the toggles as they are on
                // screen.
                _user.Parameters.Save("data_export_coda_fields", lResult.ToString(), ClubId, "");
            }
            catch (Exception ex)
            {
                DebugLog.Warn("sepa abonnementen: data_export_coda_fields: " + ex.Message, "Sepa");
            }
        }

        private async Task ExportAsync()
        {
            // Go was disabled as soon as the click ran, and each early return below enables it
            // again.
            if (_busy || _preview == null)
                return;
            _go.IsEnabled = false;
            // The sanitised name is written back into the box, which fires TextChanged and resets
            // Tag to false. The marker below is therefore set after that assignment.
            _batchName.Text = SepaCollectionService.SanitiseBatchName(_batchName.Text ?? string.Empty);
            string lBatchName = _batchName.Text;
            // Saved before the checks, so the chosen toggles are kept even when the export stops
            // below.
            SaveSettings();

            if (lBatchName.Length == 0)
            {
                _batchName.Tag = true;
                _batchName.Focus();
                _go.IsEnabled = true;
                return;
            }
            // The club needs a creditor id of at least 10 characters, a valid SEPA IBAN and a BIC
            // of at least 8 characters before any batch is created.
            if (_club == null || (_club.CreditorId ?? string.Empty).Length < 10)
            {
                MessageDialog.Warn(this, T.Or("Invalid creditorId", "Invalid creditorId"));
                _go.IsEnabled = true;
                return;
            }
            if (!ClubUtilities.CheckAccountNbr(_club.IBANSepa, true) || (_club.BICSepa ?? string.Empty).Length < 8)
            {
                MessageDialog.Warn(this, T.Get("msgInvalidAccountNbr"));
                _go.IsEnabled = true;
                return;
            }

            // A new request carries the sanitised batch name; progress goes to the same Progress
            // callback as the preview.
            SepaCollectionRequest lRequest = Request();
            lRequest.OnProgress = Progress;
            BankBatch lBatch;
            try
            {
                // The batch is created on the UI thread before the file dialog, so its Id can
                // appear in the number field and in the suggested file name.
                lBatch = _service.CreateSelectionBatch(_club, lRequest, _preview);
            }
            catch (Exception ex)
            {
                MessageDialog.Warn(this, ex.Message);
                _go.IsEnabled = true;
                return;
            }
            _batchNo.Text = lBatch.Id.ToString();

            // The suggested file is the batch name, a dash and the batch Id. For example, batch
            // "ClubX" with Id 57 gives "ClubX-57.xml".
            SaveFileDialog lDlg = new SaveFileDialog
            {
                FileName = lBatchName + "-" + lBatch.Id + ".xml",
                Filter = "SEPA " + T.Get("lblFiles") + "|*.xml"
            };
            try
            {
                // The last used folder is offered only if it still exists; otherwise the dialog
                // opens in its default folder.
                string lDir = _settings?.SepaSaveAsFolder;
                if (Directory.Exists(lDir))
                    lDlg.InitialDirectory = lDir;
            }
            catch
            {
                /* no folder to start from - the OS default it is */
            }
            if (lDlg.ShowDialog(this) != true)
            {
                _go.IsEnabled = true;
                return;
            }
            lRequest.TargetFilePath = lDlg.FileName;

            // From here until the write ends, closing and Escape are refused.
            _busy = true;
            ShowProgress(true);
            Mouse.OverrideCursor = Cursors.Wait;
            SepaCollectionResult lResult;
            try
            {
                // The preview is copied to a local for the background lambda.
                SepaCollectionPreview lPreview = _preview;
                lResult = await Task.Run(() => _service.WriteSelectionBatch(lBatch, _club, lRequest, lPreview));
                try
                {
                    // The folder is remembered only after a successful write.
                    if (_settings != null)
                        _settings.SepaSaveAsFolder = Path.GetDirectoryName(lDlg.FileName);
                }
                catch
                {
                    /* the folder is not remembered */
                }
            }
            catch (Exception ex)
            {
                // The catch clears the busy state and hides progress itself before warning,
                // because finally runs only after the dialog is dismissed.
                _busy = false;
                Mouse.OverrideCursor = null;
                ShowProgress(false);
                DebugLog.Warn("sepa abonnementen: schrijven: " + ex.Message, "Sepa");
                MessageDialog.Warn(this, ex.Message);
                return;
            }
            finally
            {
                Mouse.OverrideCursor = null;
                _busy = false;
            }

            // Same deduplication as ShowSkipped but without the five-row limit, since the
            // DoneWindow list scrolls.
            List<KeyValuePair<string, string>> lSkipped = _preview.Skipped
                .Select(delegate (SepaCollectionSkippedLine x) { return new KeyValuePair<string, string>(x.MemberName ?? string.Empty, x.Reason ?? string.Empty); })
                .Distinct().ToList();
            if (!DoneWindow.Ask(this, Path.GetFileName(lDlg.FileName), lResult.TransactionCount, lResult.AmendmentCount,
                lSkipped, T.Get("msgMarkAllPaysPayed")))
            {
                // Answering no, or closing the question, sets the batch to UNPAID and closes with
                // Saved still false; a failed status change is only logged.
                try { lBatch.SetStatus("UNPAID"); }
                catch (Exception ex) { DebugLog.Warn("sepa abonnementen: UNPAID: " + ex.Message, "Sepa"); }
                ShowProgress(false);
                Close();
                return;
            }

            // Settling runs in the background with _busy set again. lSettled records whether it
            // finished, and only then is the ready message shown.
            bool lSettled = false;
            _busy = true;
            ShowProgress(true);
            Mouse.OverrideCursor = Cursors.Wait;
            try
            {
                SepaCollectionPreview lPreview = _preview;
                await Task.Run(delegate { _service.SettleSelectionBatch(lBatch, _club, lRequest, lPreview, lResult); });
                lSettled = true;
            }
            catch (Exception ex)
            {
                Mouse.OverrideCursor = null;
                DebugLog.Warn("sepa abonnementen: afpunten: " + ex.Message, "Sepa");
                MessageDialog.Warn(this, ex.Message);
            }
            finally
            {
                Mouse.OverrideCursor = null;
                _busy = false;
                ShowProgress(false);
            }
            // All warnings in the result are logged, but the dialog shows at most the first 20.
            if (lResult.Warnings.Count > 0)
            {
                foreach (string lWarning in lResult.Warnings)
                    DebugLog.Warn("sepa abonnementen: " + lWarning, "Sepa");
                MessageDialog.Warn(this, string.Join(Environment.NewLine, lResult.Warnings.Take(20)));
            }
            if (lSettled)
                MessageDialog.Info(this, lBatchName + Environment.NewLine + T.Get("BTNREADY"));

            // Saved becomes true once the mark-as-paid answer was yes, whether or not the
            // settlement itself succeeded.
            Saved = true;
            Close();
        }

        /// <summary>Checks the selection and shows the dialog. <paramref name="aPaySequences"/> are the selected
        /// pay sequences.</summary>
        public static bool Open(Window aOwner, ConnectedUser aUser, IEnumerable<int> aPaySequences)
        {
            // A null input counts as empty; ids of zero or below are dropped and duplicates
            // removed. For example, {3, 0, 3, -1, 7} becomes {3, 7}.
            List<int> lSequences = (aPaySequences ?? Enumerable.Empty<int>()).Where(i => i > 0).Distinct().ToList();
            if (lSequences.Count == 0)
            {
                MessageDialog.Warn(aOwner, T.Get("msgNoRowsSelected"));
                return false;
            }
            // For that one database name together with club 1, an extra reminder is shown; it only
            // informs and does not stop the window from opening.
            if (aUser.DatabaseName == "BVBA" && (aUser.CurrentClub?.Id ?? 0) == 1)
                MessageDialog.Info(aOwner, "Opgelet: Vergeet niet de SMS-lijst te importeren voor het sepa aangemaakt wordt.");

            // ShowDialog blocks until the window closes, so Saved is final when it is returned.
            SubscriptionSepaWindow lWindow = new SubscriptionSepaWindow(aOwner, aUser, lSequences);
            lWindow.ShowDialog();
            return lWindow.Saved;
        }

        /// <summary>The result of the written file and the mark-as-paid question.</summary>
        private sealed class DoneWindow : ConfigWindow
        {
            /// <summary>
            /// The mark and no buttons set DialogResult, which closes the dialog. Escape counts as
            /// no, and the title-bar close leaves it unset, which Ask also treats as no.
            /// </summary>
            private DoneWindow(Window aOwner, string aFile, int aRecurring, int aAmendment,
                IList<KeyValuePair<string, string>> aSkipped, string aQuestion)
            {
                Owner = aOwner;
                if (aOwner == null)
                    WindowStartupLocation = WindowStartupLocation.CenterScreen;
                Title = T.Or("lblSepaDone", "SEPA: klaar");
                try
                {
                    Icon = AppIcons.Source("Search/sepa.png", null);
                }
                catch
                {
                    /* only the glyph of the task frame goes without it */
                }
                Width = 520;
                SizeToContent = SizeToContent.Height;
                ResizeMode = ResizeMode.NoResize;
                ContentScrolls = false;

                Button lMark = SepaUi.PrimaryButton(T.Or("btnSepaMarkPaid", "Markeer als betaald"));
                lMark.Click += (object s, RoutedEventArgs e) => DialogResult = true;
                Button lNo = SepaUi.TextButton(T.Or("BTNNO", "Nee"));
                lNo.Click += (object s, RoutedEventArgs e) => DialogResult = false;
                CommandBar = SepaUi.Bar(null, lMark, lNo);

                StackPanel lPanel = new StackPanel();
                TextBlock lIntro = SepaUi.Muted(SepaUi.Fmt("lblSepaFileSaved", "{0} is opgeslagen.", aFile));
                lIntro.Margin = new Thickness(0, 0, 0, 12);
                lPanel.Children.Add(lIntro);
                // Two equal tiles show the recurring transaction count and the mandate amendment
                // count from the write result.
                Grid lTiles = SepaUi.Columns(new GridLength[] { new GridLength(1, GridUnitType.Star), new GridLength(1, GridUnitType.Star) }, new UIElement[]
                {
                    Tile("Recurring", aRecurring, T.Or("lblSepaTransactions", "transacties")),
                    Tile("Amendment", aAmendment, T.Or("lblSepaMandateChanges", "mandaatwijzigingen"))
                });
                lPanel.Children.Add(lTiles);

                // The skipped list appears only when something was left out, and scrolls beyond
                // 180 pixels.
                if (aSkipped.Count > 0)
                {
                    TextBlock lSkippedTitle = new TextBlock
                    {
                        Text = T.Or("lblSepaNotIncluded", "Niet opgenomen") + " (" + aSkipped.Count + ")",
                        FontSize = 13,
                        FontWeight = FontWeights.SemiBold,
                        Margin = new Thickness(0, 16, 0, 8)
                    };
                    lPanel.Children.Add(lSkippedTitle);
                    StackPanel lList = new StackPanel();
                    foreach (KeyValuePair<string, string> lItem in aSkipped)
                    {
                        TextBlock lRow = new TextBlock { FontSize = 12.5, TextWrapping = TextWrapping.Wrap, Margin = new Thickness(0, 0, 0, 3) };
                        lRow.Inlines.Add(new Run(lItem.Key + ": "));
                        Run lReason = new Run(lItem.Value);
                        lReason.SetResourceReference(TextElement.ForegroundProperty, "CardGridMuted");
                        lRow.Inlines.Add(lReason);
                        lList.Children.Add(lRow);
                    }
                    Border lListBox = new Border
                    {
                        CornerRadius = new CornerRadius(8),
                        BorderThickness = new Thickness(1),
                        Padding = new Thickness(12, 10, 12, 8),
                        Child = new ScrollViewer { MaxHeight = 180, VerticalScrollBarVisibility = ScrollBarVisibility.Auto, Content = lList }
                    };
                    lListBox.SetResourceReference(Border.BorderBrushProperty, "CardGridBorder");
                    lPanel.Children.Add(lListBox);
                }

                TextBlock lQuestion = new TextBlock { Text = aQuestion, TextWrapping = TextWrapping.Wrap, FontSize = 13 };
                lQuestion.SetResourceReference(TextBlock.ForegroundProperty, "ChipBlueText");
                Border lQuestionBox = new Border
                {
                    CornerRadius = new CornerRadius(8),
                    Padding = new Thickness(14, 10, 14, 12),
                    Margin = new Thickness(0, 16, 0, 0),
                    Child = lQuestion
                };
                lQuestionBox.SetResourceReference(Border.BackgroundProperty, "ChipBlueBg");
                lPanel.Children.Add(lQuestionBox);

                Content = lPanel;
                PreviewKeyDown += (object s, System.Windows.Input.KeyEventArgs e) =>
                {
                    if (e.Key == System.Windows.Input.Key.Escape)
                    {
                        e.Handled = true;
                        DialogResult = false;
                    }
                };
            }

            /// <summary>
            /// One count tile: caption on top, the number large in the middle, the unit below, with
            /// the card's own margin removed so the grid spacing applies.
            /// </summary>
            private static Border Tile(string aCaption, int aCount, string aUnit)
            {
                StackPanel lPanel = new StackPanel { Children = { SepaUi.Muted(aCaption) } };
                TextBlock lNumber = new TextBlock { Text = aCount.ToString(), FontSize = 20, FontWeight = FontWeights.SemiBold };
                lNumber.SetResourceReference(TextBlock.ForegroundProperty, "CardGridText");
                lPanel.Children.Add(lNumber);
                lPanel.Children.Add(SepaUi.Muted(aUnit));
                Border lBox = SepaUi.PlainCard(lPanel);
                lBox.Margin = new Thickness(0);
                return lBox;
            }

            /// <summary>Shows the result and asks whether the payments are to be marked as paid.</summary>
            public static bool Ask(Window aOwner, string aFile, int aRecurring, int aAmendment,
                IList<KeyValuePair<string, string>> aSkipped, string aQuestion)
            {
                // Only an explicit yes returns true; no, Escape or a closed window all return
                // false.
                DoneWindow lWindow = new DoneWindow(aOwner, aFile, aRecurring, aAmendment, aSkipped, aQuestion);
                return lWindow.ShowDialog() == true;
            }
        }
    }
}
