/*
 * Lets the user maintain fit-test types: each type's description, note, online flags, tracked
 * measurements and its numbered custom number and text fields. All edits go straight into the
 * DataTable that TestTypes.GetData returns, while a list on the left and a detail card on the
 * right show that table. Each edit goes through SetValue, which marks the window dirty and
 * refreshes the list entry; slot edits also go through SlotChanged, which redraws the header
 * counts and a one-row diploma preview. Nothing is stored until Save, which calls
 * TestTypes.Update, writes the separate "fittest_label" parameter and closes the window. Closing
 * with unsaved edits asks first, and the answer can cancel the close or save.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Collections.ObjectModel;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using Drabezo.TorveNo.BusinessLayer;

namespace TorveNo
{
    /// <summary>
    /// Onderhoud van de testtypes: de labels en velden van de fittest.
    /// Per testtype: omschrijving, de meetwaarden die bijgehouden worden, twee online vlaggen, een
    /// opmerking en de 'eigen velden' (getallen en teksten) met hun label. Het voorbeeld onderaan toont
    /// wat het diploma straks draagt.
    ///
    /// Leeg een veld en bewaar: het veld valt helemaal weg (het diploma toont geen lege kop).
    /// </summary>
    internal partial class TestTypeWindow : ConfigWindow
    {
        /// <summary>Aantal eigen getal- en teksttitels.</summary>
        private const int NumberSlots = 20;
        /// <summary>
        /// Text slots are numbered 1 to 5 and use the columns info_N_caption and info_N_width;
        /// number slots are numbered 1 to 20 and use num_N_caption.
        /// </summary>
        private const int TextSlots = 5;

        /// <summary>
        /// Het label dat in het menu onder 'Fittest' hoort; het label is een aparte instelling
        /// (parameter). Leeg = het standaardmenu-label.
        /// </summary>
        public string FitTestLabel { get; private set; } = string.Empty;
        /// <summary>
        /// Becomes true only after TestTypes.Update succeeds in Save, so the caller can tell a
        /// saved close from a cancelled one.
        /// </summary>
        public bool Saved { get; private set; }

        /// <summary>De testtypes in de lijst.</summary>
        private readonly ObservableCollection<TypeRow> _rows = new ObservableCollection<TypeRow>();
        /// <summary>De eigen velden van het getoonde testtype.</summary>
        private readonly ObservableCollection<SlotItem> _numbers = new ObservableCollection<SlotItem>();
        /// <summary>
        /// Both lists hold only the slots of the shown type whose caption is filled, plus any slot
        /// just added with an empty caption, and they are kept sorted by slot index.
        /// </summary>
        private readonly ObservableCollection<SlotItem> _texts = new ObservableCollection<SlotItem>();

        private readonly ConnectedUser _user;
        private readonly TestTypes _testTypes;
        private readonly DataTable _table;
        /// <summary>
        /// The table row shown in the detail card, or null when the table has no types left; most
        /// helpers read and write through it.
        /// </summary>
        private DataRow _row;
        /// <summary>
        /// _loading stops control events from writing back while controls are filled from data,
        /// _edited records unsaved changes, _syncList stops the selection handler while the list is
        /// rebuilt, and _saving lets Save close without being asked again.
        /// </summary>
        private bool _loading, _edited, _syncList, _saving;

        /// <summary>Aantal fittesten per testtype-id, eenmaal opgehaald.</summary>
        private readonly Dictionary<int, int> _inUse = new Dictionary<int, int>();

        /// <summary>
        /// The table is loaded before any control is filled, and the first type in the list is
        /// shown, or an empty, disabled card when there are none.
        /// </summary>
        public TestTypeWindow(Window aOwner, ConnectedUser aUser)
        {
            InitializeComponent();
            _user = aUser;
            Owner = aOwner;
            WindowStartupLocation = aOwner != null
                ? WindowStartupLocation.CenterOwner
                : WindowStartupLocation.CenterScreen;
            _testTypes = new TestTypes(aUser);
            // This table is the only copy that is edited; rows are changed in place and written
            // back by _testTypes.Update in Save.
            _table = _testTypes.GetData(false);

            // Titel en ondertitel uit het businessobject.
            try
            {
                // Title precedence: the default title, then a non-blank screen title, then a
                // non-blank "fittest_label" parameter, which wins last.
                string lScreenTitle = _testTypes.ScreenTitle();
                if (!string.IsNullOrWhiteSpace(lScreenTitle))
                    Title = lScreenTitle;
            }
            catch { /* De standaardtitel werkt net zo goed. */ }
            // Een eigen label (parameter 'fittest_label') gaat voor op de titel.
            string lLabel = Param("fittest_label");
            if (!string.IsNullOrWhiteSpace(lLabel))
                Title = lLabel;
            try
            {
                // A blank or missing subtitle collapses the subtitle text, so it takes no space.
                string lSubtitle = _testTypes.ScreenSubtitle();
                txtSubtitle.Text = lSubtitle ?? string.Empty;
                txtSubtitle.Visibility = string.IsNullOrWhiteSpace(lSubtitle)
                    ? Visibility.Collapsed
                    : Visibility.Visible;
            }
            catch { /* Dan is er gewoon geen ondertitel. */ }

            // Setting txtLabel while _loading is true keeps Label_TextChanged from marking the
            // freshly opened window as edited.
            _loading = true;
            txtLabel.Text = lLabel;
            _loading = false;

            lstTypes.ItemsSource = _rows;
            lstNumbers.ItemsSource = _numbers;
            lstTexts.ItemsSource = _texts;

            // FillTypes(null) selects nothing, so the first row is shown by a direct ShowType call
            // and not through the selection handler.
            FillTypes(null);
            TypeRow lFirst = _rows.FirstOrDefault();
            if (lFirst != null)
                ShowType(lFirst.Row);
            else
                ShowNone();

            // Op een schermpje niet groter dan het venster zelf; de detailkant scrolt dan.
            Width = Math.Min(Width, SystemParameters.WorkArea.Width);
            // Caps the window at the work area, so a window set larger than the screen is shrunk
            // to fit it.
            Height = Math.Min(Height, SystemParameters.WorkArea.Height);

            // De uitleg bij het label: altijd als tooltip, als tekst alleen op een breed venster.
            txtLabel.ToolTip = lblLabelHelp.Text;
            // The help text beside the label box appears only when the window is at least 1150
            // pixels wide; below that it is only available as the tooltip.
            SizeChanged += (s, e) => { lblLabelHelp.Visibility = e.NewSize.Width >= 1150
                ? Visibility.Visible
                : Visibility.Collapsed; };

            // Escape sluit — maar na een bevestiging bij niet-bewaarde wijzigingen.
            PreviewKeyDown += (s, e) =>
            {
                // Escape only calls Close; the unsaved-changes question comes from Window_Closing.
                if (e.Key == Key.Escape)
                {
                    e.Handled = true;
                    Close();
                }
            };
            Closing += Window_Closing;

            // The keyboard save only works once something has been edited, because MarkEdited is
            // what enables btnSave.
            SaveRequested += () => { if (btnSave.IsEnabled) Save(); };
            AddRequested += Add;
            PreviousRequested += () => Step(-1);
            NextRequested += () => Step(1);
        }

        /// <summary>
        /// Falls back to club id 0 when no club is selected; Param and the label update in Save
        /// pass this value on.
        /// </summary>
        private int ClubId => _user.CurrentClub?.Id ?? 0;

        private string Employee => _user.CurrentEmployee?.FullName ?? string.Empty;

        /// <summary>
        /// Waarde van een parameter voor de huidige club; leeg als ze ontbreekt of niet te lezen is.
        /// </summary>
        private string Param(string aName)
        {
            try
            {
                // A null parameter value and any exception both become an empty string, so callers
                // only need to test the length.
                return _user.GetParameterValue(aName, ClubId) ?? string.Empty;
            }
            catch
            {
                return string.Empty;
            }
        }

        // --- Sjabloon en sluiten --------------------------------------------------------------------

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            // The "body" part is looked up in the applied template; when it is absent the
            // background is simply left as it is.
            Border lBody = GetTemplateChild("body") as Border;
            if (lBody != null)
                lBody.SetResourceReference(Border.BackgroundProperty, "CardGridHeader");
        }

        private void Window_Closing(object sender, CancelEventArgs e)
        {
            // No question when nothing was edited or when Save itself is closing the window.
            if (_saving || !_edited) return;
            bool? lChoice = MessageDialog.AskChoice(this,
                T.Or("msgSaveChanges", "Wijzigingen opslaan?"),
                null,
                T.Or("btnSave", "Opslaan"),
                T.Or("btnDontSave", "Niet opslaan"));
            // A null choice means the dialog was dismissed without choosing, so the window stays
            // open with its edits.
            if (lChoice == null)
            {
                e.Cancel = true;
                return;
            }
            if (lChoice == true)
            {
                // The close is cancelled and Save is queued to run after this handler returns; on
                // success Save sets _saving and closes again, and on failure the window stays
                // open. "Don't save" falls through and the window closes without writing.
                e.Cancel = true;
                // Pas na het afhandelen van Closing opslaan; Save sluit daarna zelf het venster.
                Dispatcher.BeginInvoke(new Action(Save), System.Windows.Threading.DispatcherPriority.Input);
            }
        }

        private void Cancel_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private void Save_Click(object sender, RoutedEventArgs e)
        {
            Save();
        }

        private void MarkEdited()
        {
            // Ignores changes made while controls are filled from data, so showing a type never
            // enables Save.
            if (_loading) return;
            _edited = true;
            btnSave.IsEnabled = true;
            RecordState = ConfigRecordState.Dirty;
        }

        // --- Lijst ----------------------------------------------------------------------------------

        /// <summary>Vult de lijst opnieuw en selecteert eventueel het gegeven testtype.</summary>
        private void FillTypes(DataRow aSelected)
        {
            // Clearing and refilling _rows changes the selection; while _syncList is true,
            // Types_SelectionChanged does nothing, so the detail card is not reloaded halfway
            // through.
            _syncList = true;
            try
            {
                _rows.Clear();
                foreach (DataRow lRow in _table.Rows)
                {
                    // Deleted rows stay in the table until Update, so they are skipped here to
                    // keep them out of the list.
                    if (lRow.RowState == DataRowState.Deleted || lRow.RowState == DataRowState.Detached) continue;
                    _rows.Add(new TypeRow(lRow));
                }
                // Matches by DataRow reference; a null or unknown aSelected leaves the list with
                // no selection.
                lstTypes.SelectedItem = _rows.FirstOrDefault(t => t.Row == aSelected);
                if (lstTypes.SelectedItem != null)
                    lstTypes.ScrollIntoView(lstTypes.SelectedItem);
                // Kop met het aantal testtypes.
                lblTypesHead.Text = T.Or("lblTestType", "Testtypes").ToUpper()
                    + string.Format(" ({0})", _rows.Count);
            }
            finally { _syncList = false; }
        }

        private void Types_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (_syncList) return;
            TypeRow lSelected = lstTypes.SelectedItem as TypeRow;
            // Reselecting the type that is already shown does not reload it, so edits in progress
            // on the card are kept.
            if (lSelected == null || lSelected.Row == _row) return;
            ShowType(lSelected.Row);
        }

        /// <summary>Spring het geselecteerde testtype <paramref name="aDelta"/> stappen verder (Page Up/Down).</summary>
        private void Step(int aDelta)
        {
            // Looks up the shown type's position by row reference. When the shown type is not in
            // the list, the index is -1 and the step always goes to the first item, whatever the
            // delta.
            int lIndex = _rows.ToList().FindIndex(r => r.Row == _row);
            // Example: with 5 types and the third shown (index 2), a delta of +1 targets index 3,
            // while a delta of -1 from index 0 targets -1 and nothing happens.
            int lTarget = lIndex < 0 ? 0 : lIndex + aDelta;
            if (lTarget < 0 || lTarget >= _rows.Count) return;
            lstTypes.SelectedItem = _rows[lTarget];
        }

        /// <summary>Het lijstitem van het getoonde testtype — voor 'ververs mij even'.</summary>
        private TypeRow CurrentListRow
        {
            // Null when no type is shown; SetValue uses it so that a description edit updates the
            // list text at once.
            get { return _rows.FirstOrDefault(r => r.Row == _row); }
        }

        // --- Detail ---------------------------------------------------------------------------------

        private void ShowNone()
        {
            // Clearing _row first makes Text and Flag return empty values, and it also stops
            // ShowSlotState and BuildPreview from reading a stale row.
            _row = null;
            _loading = true;
            try
            {
                txtDescription.Text = string.Empty;
                txtNote.Text = string.Empty;
                _numbers.Clear();
                _texts.Clear();
            }
            finally { _loading = false; }
            // With no type to edit, the card and the remove button are disabled; the preview then
            // shows only the date column.
            card.IsEnabled = false;
            btnRemove.IsEnabled = false;
            ShowSlotState();
            BuildPreview();
        }

        private void ShowType(DataRow aRow)
        {
            // _row must be set before the Text and Flag calls below, because they read from it.
            _row = aRow;
            card.IsEnabled = true;
            btnRemove.IsEnabled = true;
            _loading = true;
            try
            {
                txtDescription.Text = Text("description");
                txtNote.Text = Text("note");
                chkOnlineVisible.IsChecked = Flag("online_visible");
                chkOnlineEdit.IsChecked = Flag("online_edit");
                // Each measurement checkbox names its column in Tag; a checkbox without a string
                // Tag reads as false.
                foreach (CheckBox lCheck in gridMeasurements.Children.OfType<CheckBox>())
                    lCheck.IsChecked = Flag(lCheck.Tag as string);

                _numbers.Clear();
                for (int i = 1; i <= NumberSlots; i++)
                {
                    // Only slots with a non-blank caption are listed; empty slots stay hidden
                    // until 'add field' picks one.
                    if (Text(SlotItem.CaptionColumn(false, i)).Trim().Length > 0)
                        _numbers.Add(new SlotItem(this, aRow, i, false));
                }
                _texts.Clear();
                for (int i = 1; i <= TextSlots; i++)
                {
                    if (Text(SlotItem.CaptionColumn(true, i)).Trim().Length > 0)
                        _texts.Add(new SlotItem(this, aRow, i, true));
                }
            }
            finally { _loading = false; }
            // The note hint is set here by hand, because Note_TextChanged still ran under _loading
            // while the note text was being filled.
            lblNoteHint.Visibility = txtNote.Text.Length == 0 ? Visibility.Visible : Visibility.Collapsed;
            ShowSlotState();
            BuildPreview();
            detailScroll.ScrollToTop();
        }

        /// <summary>Kolomwaarde als tekst ("" bij null).</summary>
        private string Text(string aColumn)
        {
            // A missing row, DBNull or any non-string value all read as an empty string.
            return _row != null ? _row[aColumn] as string ?? string.Empty : string.Empty;
        }

        /// <summary>Kolomwaarde als vlag (False bij null of "DBNull").</summary>
        private bool Flag(string aColumn)
        {
            // The is-bool test turns DBNull and null into false and avoids an invalid cast.
            return _row != null && _row[aColumn] is bool && (bool)_row[aColumn];
        }

        /// <summary>Schrijft een waarde in de kolom, markeert dan — en houdt de lijst bij de omschrijving.</summary>
        private void SetValue(DataRow aRow, string aColumn, object aValue)
        {
            // Equals compares the boxed values, so writing the same value again marks nothing;
            // DBNull is not equal to "", so the first empty string written over a null column does
            // count as an edit.
            if (_loading || aRow == null || Equals(aRow[aColumn], aValue)) return;
            aRow[aColumn] = aValue;
            MarkEdited();
            // Only the shown row has a list entry to refresh, and Refresh re-raises its Name and
            // Summary.
            if (aRow == _row)
                CurrentListRow?.Refresh();
        }

        /// <summary>Koppen, het aantal gevulde plekken per soort en de knoppen 'Veld toevoegen'.</summary>
        private void ShowSlotState()
        {
            // Counts straight from the row columns, not from the _numbers or _texts lists, so a
            // freshly added slot with an empty caption is not counted yet.
            int lFilled = _row == null
                ? 0
                : Enumerable.Range(1, NumberSlots)
                    .Count(i => Text(SlotItem.CaptionColumn(false, i)).Trim().Length > 0);
            int lFilledTexts = _row == null
                ? 0
                : Enumerable.Range(1, TextSlots)
                    .Count(i => Text(SlotItem.CaptionColumn(true, i)).Trim().Length > 0);
            lblNumbersCount.Text = string.Format("{0} / {1}", lFilled, NumberSlots);
            lblTextsCount.Text = string.Format("{0} / {1}", lFilledTexts, TextSlots);
            // An add link stays enabled while at least one slot of its kind is both empty in the
            // row and not already in the list.
            lnkAddNumber.IsEnabled = _row != null && FirstEmpty(false) > 0;
            lnkAddText.IsEnabled = _row != null && FirstEmpty(true) > 0;
        }

        /// <summary>Het eerste vrije plekje van een soort (0 als alle plekken gebruikt zijn).</summary>
        private int FirstEmpty(bool aText)
        {
            // A slot index is free only when its caption column is blank and no listed item uses
            // it. The second test keeps a just-added, still empty slot from being handed out
            // twice; for example, after adding slot 4 with no caption, the next add gets slot 5.
            var lSlots = aText ? _texts : _numbers;
            int lCount = aText ? TextSlots : NumberSlots;
            for (int i = 1; i <= lCount; i++)
            {
                if (Text(SlotItem.CaptionColumn(aText, i)).Trim().Length == 0 &&
                    lSlots.All(s => s.Index != i))
                    return i;
            }
            return 0;
        }

        /// <summary>Ná wijzigen van de diploma-inhoud: knoppen bijwerken en het voorbeeld hertekenen.</summary>
        private void SlotChanged()
        {
            // Runs after any caption change, so the counts, the add links and the preview always
            // follow the row's current captions.
            ShowSlotState();
            BuildPreview();
        }

        // --- Detailvelden ---------------------------------------------------------------------------

        private void Label_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Eigen instelling, geen testtype: de tabel is er niet door gewijzigd.
            MarkEdited();
        }

        private void Description_TextChanged(object sender, TextChangedEventArgs e)
        {
            // A null Text is written as an empty string, so the description column never becomes
            // null through this box.
            SetValue(_row, "description", txtDescription.Text ?? string.Empty);
        }

        private void Note_TextChanged(object sender, TextChangedEventArgs e)
        {
            // The hint is shown whenever the note is empty, including while the note is being
            // filled from data.
            lblNoteHint.Visibility = string.IsNullOrEmpty(txtNote.Text) ? Visibility.Visible : Visibility.Collapsed;
            SetValue(_row, "note", txtNote.Text ?? string.Empty);
        }

        private void Flag_Click(object sender, RoutedEventArgs e)
        {
            CheckBox lChanged = sender as CheckBox;
            string lColumn = lChanged?.Tag as string;
            if (lChanged == null || lColumn == null) return;
            // The checkbox's Tag names the column; an indeterminate state is stored as false. The
            // preview is rebuilt here because a measurement flag adds or removes a preview column.
            SetValue(_row, lColumn, lChanged.IsChecked == true);
            BuildPreview();
        }

        /// <summary>Twee kolommen onder de kolombreedte, vier op een brede kaart.</summary>
        private void Measurements_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // One column per 150 pixels, kept between 2 and 4. For example, 500 pixels gives 3,
            // 250 pixels gives 1 and is raised to 2, and 900 pixels gives 6 and is lowered to 4.
            int lColumns = Math.Max(2, Math.Min(4, (int)(e.NewSize.Width / 150)));
            if (gridMeasurements.Columns != lColumns)
                gridMeasurements.Columns = lColumns;
        }

        /// <summary>Alleen cijfers in het breedte-vak.</summary>
        private void Digits_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            // Rejects typed input that contains anything other than digits.
            e.Handled = !e.Text.All(char.IsDigit);
        }

        // --- Eigen velden ---------------------------------------------------------------------------

        private void AddNumber_Click(object sender, RoutedEventArgs e)
        {
            AddSlot(false);
        }

        private void AddText_Click(object sender, RoutedEventArgs e)
        {
            AddSlot(true);
        }

        /// <summary>
        /// Voegt het eerste vrije plekje van <paramref name="aText"/> toe — op zijn eigen plek in de
        /// lijst — en zet de cursor in het label.
        /// </summary>
        private void AddSlot(bool aText)
        {
            // Does nothing without a shown type or when every slot of this kind is already used.
            if (_row == null) return;
            int lIndex = FirstEmpty(aText);
            if (lIndex <= 0) return;
            var lSlots = aText ? _texts : _numbers;
            SlotItem lSlot = new SlotItem(this, _row, lIndex, aText);
            // Keeps the list sorted by index. For example, with slots 1, 2 and 5 listed and a new
            // index 3, TakeWhile counts 2, so the new slot is inserted at position 2, between
            // slots 2 and 5.
            int lPos = lSlots.TakeWhile(s => s.Index < lIndex).Count();
            lSlots.Insert(lPos, lSlot);
            ShowSlotState();

            var lItems = aText ? lstTexts : lstNumbers;
            // The item container only exists after layout, so the focus call is deferred to Loaded
            // priority; when no container is found, nothing is focused.
            Dispatcher.BeginInvoke(new Action(() =>
            {
                var lContainer = lItems.ItemContainerGenerator.ContainerFromItem(lSlot) as FrameworkElement;
                TextBox lCaption = lContainer != null ? FindCaption(lContainer) : null;
                lCaption?.Focus();
            }), System.Windows.Threading.DispatcherPriority.Loaded);
        }

        /// <summary>Het label-vak van zo'n rijtje.</summary>
        private static TextBox FindCaption(DependencyObject aRoot)
        {
            for (int i = 0; i < VisualTreeHelper.GetChildrenCount(aRoot); i++)
            {
                DependencyObject lChild = VisualTreeHelper.GetChild(aRoot, i);
                TextBox lBox = lChild as TextBox;
                // Searches depth first through the visual tree and returns the first TextBox whose
                // Tag equals "caption", or null when there is none.
                if (lBox != null && Equals(lBox.Tag, "caption"))
                    return lBox;
                TextBox lFound = FindCaption(lChild);
                if (lFound != null) return lFound;
            }
            return null;
        }

        private void ClearSlot_Click(object sender, RoutedEventArgs e)
        {
            // The clicked button's DataContext is the slot of its row; any other sender, or no
            // shown type, is ignored.
            SlotItem lSlot = (sender as FrameworkElement)?.DataContext as SlotItem;
            if (lSlot == null || _row == null) return;
            // De waarden op de fittests staan er nog; het plekje leeg maken laat de kop in het diploma weg.
            if (lSlot.Caption.Trim().Length > 0 && CountInUse(_row) > 0
                && !MessageDialog.Ask(this,
                    T.Or("msgFitFieldClearInUse",
                        "Bestaande waarden in dit veld worden niet meer getoond. Veld leegmaken?")))
                return;
            // Writing the empty caption goes through SetValue and SlotChanged, so the row is
            // marked edited before the item leaves the list.
            lSlot.Caption = string.Empty;
            ((lSlot.IsText ? _texts : _numbers) as Collection<SlotItem>)?.Remove(lSlot);
            // Runs again after the removal, because FirstEmpty also looks at the list and can only
            // offer this index again once the item is gone.
            SlotChanged();
        }

        /// <summary>Aantal fittesten waarin een testtype (nog) gebruikt wordt (na opslaan).</summary>
        private int CountInUse(DataRow aRow)
        {
            // New rows have no original version, so they return 0 at once; the id is read from the
            // original version so that the saved id is looked up.
            if (aRow.RowState == DataRowState.Added
                || !(aRow["test_type_id", DataRowVersion.Original] is int lId))
                return 0;
            // The count is fetched once per id per window and then served from _inUse.
            if (_inUse.TryGetValue(lId, out int lCount))
                return lCount;
            try
            {
                lCount = _testTypes.FindById(lId)?.CountInUse() ?? 0;
            }
            catch (Exception lEx)
            {
                // Bij een fout 0 teruggeven, zonder het aantal te onthouden.
                DebugLog.Warn("testtypes: in gebruik: " + lEx.Message, "TestType");
                // A failed lookup is not cached, so a later call tries again.
                return 0;
            }
            _inUse[lId] = lCount;
            return lCount;
        }

        // --- Voorbeeld ------------------------------------------------------------------------------

        /// <summary>De vaste metingen: kolom, tekstsleutel (null = vaste tekst), standaardlabel en voorbeeldwaarde.</summary>
        private static readonly (string Column, string CaptionKey, string Fallback, string Sample)[] Measurements =
        {
            ("weight", "lblweight", "Gewicht", "78,4"),
            ("bmi", null, "BMI", "24,1"),
            ("fat", "lblpercfat", "% Vet", "19,2"),
            ("vo2max", "lblvo2max", "VO2max", "42,5"),
            ("visceral_fat", "lblvisceralfat", "Visceraal vet", "7"),
            ("fluid", "lblBodyFluid", "Vocht", "55,3"),
            ("muscle", "lblmuclemass", "Spiermassa", "34,0"),
            ("metabolic_age", "lblMetabolicAge", "Metabole leeftijd", "36")
        };

        /// <summary>
        /// Het diploma: een-rijs uitslag, de getoonde kopjes met hun waarden van <i>dit</i> type —
        /// regel voor regel zoals ze genoemd worden.
        /// </summary>
        private void BuildPreview()
        {
            // The preview is rebuilt from scratch each time: it always has two rows (headings and
            // values) and one column per cell.
            gridPreview.Children.Clear();
            gridPreview.ColumnDefinitions.Clear();
            gridPreview.RowDefinitions.Clear();
            gridPreview.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            gridPreview.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

            // The date cell is always first, so the grid always has at least one column, even
            // without a shown type.
            var lCells = new List<(string Label, string Value)>
            {
                (T.Or("lbldate", "Datum"), DateTime.Today.ToString("dd/MM/yyyy", CultureInfo.InvariantCulture))
            };
            if (_row != null)
            {
                // Measurements appear in the fixed order of the Measurements table, then the
                // number fields by index, then the text fields. A null CaptionKey uses the
                // fallback text as it is.
                foreach (var lM in Measurements)
                    if (Flag(lM.Column))
                        lCells.Add((lM.CaptionKey == null ? lM.Fallback : T.Or(lM.CaptionKey, lM.Fallback), lM.Sample));
                for (int i = 1; i <= NumberSlots; i++)
                {
                    string lCaption = Text(SlotItem.CaptionColumn(false, i)).Trim();
                    // The sample value is 10 + 7 × index, so number slot 3 shows 31 and slot 20
                    // shows 150.
                    if (lCaption.Length > 0)
                        lCells.Add((lCaption, (10 + i * 7).ToString(CultureInfo.InvariantCulture)));
                }
                for (int i = 1; i <= TextSlots; i++)
                {
                    string lCaption = Text(SlotItem.CaptionColumn(true, i)).Trim();
                    if (lCaption.Length > 0)
                        lCells.Add((lCaption, T.Or("lblSampleText", "Voorbeeld")));
                }
            }

            // Een rij met kopjes in tabelstijl, daaronder de waarden.
            Border lHeadClip = new Border { Padding = new Thickness(0) };
            lHeadClip.SetResourceReference(FrameworkElement.StyleProperty, "SettingsTableHead");
            // One background border spans all the heading cells of row 0, so the header reads as
            // one band.
            Grid.SetColumnSpan(lHeadClip, lCells.Count);
            gridPreview.Children.Add(lHeadClip);
            for (int i = 0; i < lCells.Count; i++)
            {
                // Each column shares the width equally but never drops below 110 pixels; long
                // headings are cut with an ellipsis, and their full text is in the tooltip.
                gridPreview.ColumnDefinitions.Add(new ColumnDefinition
                {
                    Width = new GridLength(1, GridUnitType.Star),
                    MinWidth = 110
                });
                TextBlock lHead = new TextBlock
                {
                    Text = lCells[i].Label,
                    Margin = new Thickness(12, 9, 8, 9),
                    TextTrimming = TextTrimming.CharacterEllipsis,
                    ToolTip = lCells[i].Label
                };
                lHead.SetResourceReference(FrameworkElement.StyleProperty, "SettingsTableHeadText");
                lHead.TextWrapping = TextWrapping.NoWrap;
                Grid.SetColumn(lHead, i);
                gridPreview.Children.Add(lHead);

                TextBlock lVal = new TextBlock
                {
                    Text = lCells[i].Value,
                    Margin = new Thickness(12, 9, 8, 9),
                    TextTrimming = TextTrimming.CharacterEllipsis
                };
                lVal.SetResourceReference(FrameworkElement.StyleProperty, "SettingsCellText");
                lVal.TextWrapping = TextWrapping.NoWrap;
                Grid.SetColumn(lVal, i);
                Grid.SetRow(lVal, 1);
                gridPreview.Children.Add(lVal);
            }
        }

        // --- Opslaan --------------------------------------------------------------------------------

        private void Save()
        {
            // The wait cursor is always cleared in the finally block, including on failure.
            Mouse.OverrideCursor = Cursors.Wait;
            try
            {
                _testTypes.Update();
            }
            catch (Exception lEx)
            {
                DebugLog.Warn("testtypes: opslaan: " + lEx, "TestType");
                MessageDialog.Warn(this, lEx.Message);
                // After a failed Update, the window stays open with all edits still in the table,
                // so the user can try again.
                return;
            }
            finally { Mouse.OverrideCursor = null; }
            _user.TestTypes = null;

            // Het menulabel is een aparte instelling, geen tabelveld.
            string lLabel = (txtLabel.Text ?? string.Empty).Trim();
            // The label parameter is only written when there is a new value or an existing stored
            // one, so an empty label never creates the parameter.
            if (lLabel.Length > 0 || Param("fittest_label").Length > 0)
            {
                try
                {
                    // When the parameter is missing it is inserted, otherwise it is updated with
                    // the employee's name and the current club.
                    if (!_user.Parameters.HasParameter("fittest_label", 0, false))
                        _user.Parameters.Insert("fittest_label", lLabel, 0, "", "", true);
                    else
                        _user.Parameters.Update(lLabel, "fittest_label", Employee, ClubId);
                    // FitTestLabel is only set once the parameter write has succeeded; a failure
                    // is reported, but the save still completes and the window closes.
                    FitTestLabel = lLabel;
                }
                catch (Exception lEx)
                {
                    // De testtypes zelf zijn bewaard; alleen het label niet — dat wordt gemeld.
                    DebugLog.Warn("testtypes: fittest_label: " + lEx, "TestType");
                    MessageDialog.Warn(this, lEx.Message);
                }
            }
            // Het menu leest de testtypes en het label opnieuw in.
            _user.RefreshMyTorveNo("TESTTYPE");

            // _saving must be set before Close, so that Window_Closing lets the close through
            // without asking about unsaved changes.
            Saved = true;
            _saving = true;
            Close();
        }

        // --- Toevoegen / verwijderen ----------------------------------------------------------------

        private void Add_Click(object sender, RoutedEventArgs e)
        {
            Add();
        }

        private void Add()
        {
            try
            {
                // The last row in the table with Added state is then taken to be the new type.
                _testTypes.AddNew();
                DataRow lNew = _table.Rows.Cast<DataRow>()
                    .LastOrDefault(r => r.RowState == DataRowState.Added);
                MarkEdited();
                FillTypes(lNew);
                // FillTypes selects the new row under _syncList, so ShowType is called here to
                // load the card.
                if (lNew != null) ShowType(lNew);
                // Focusing the description waits until layout at Loaded priority, when the card
                // has been re-enabled and laid out.
                Dispatcher.BeginInvoke(new Action(() => txtDescription.Focus()),
                    System.Windows.Threading.DispatcherPriority.Loaded);
            }
            catch (Exception lEx)
            {
                DebugLog.Warn("testtypes: toevoegen: " + lEx, "TestType");
                MessageDialog.Warn(this, lEx.Message);
            }
        }

        private void Remove_Click(object sender, RoutedEventArgs e)
        {
            if (_row == null) return;
            try
            {
                // Asks only when saved fit tests use this type, and the default answer is No; a
                // type added in this session is removed without asking.
                int lUsed = CountInUse(_row);
                if (lUsed > 0
                    && !MessageDialog.AskDefaultNo(this,
                        ClubUtilities.ResolvePlural(
                            T.Or("msgFitTypeInUseDelete",
                                "Dit testtype wordt gebruikt in {0} testen; die worden mee verwijderd bij opslaan. Verwijderen?"),
                            lUsed).Replace("{0}", lUsed.ToString(CultureInfo.CurrentCulture))))
                    return;
                // The position is taken before the delete, so the next selection can stay near the
                // same place in the list.
                int lIndex = _rows.ToList().FindIndex(r => r.Row == _row);
                // Stops without any change when the row has no integer id or when Delete reports
                // failure.
                if (!(_row["test_type_id"] is int lId) || !_testTypes.Delete(lId))
                    return;

                MarkEdited();
                // Clearing _row first makes sure the next ShowType always loads, even when the
                // same row reference would otherwise be skipped.
                _row = null;
                FillTypes(null);
                if (_rows.Count == 0)
                    ShowNone();
                else
                {
                    // Picks the row that moves into the deleted one's position, or the last one.
                    // For example, deleting index 2 of 3 leaves 2 rows, and Min(2, 1) selects
                    // index 1.
                    TypeRow lNext = _rows[Math.Max(0, Math.Min(lIndex, _rows.Count - 1))];
                    // The list is filled a second time only to select and scroll to the chosen
                    // row.
                    FillTypes(lNext.Row);
                    ShowType(lNext.Row);
                }
            }
            catch (Exception lEx)
            {
                DebugLog.Warn("testtypes: verwijderen: " + lEx, "TestType");
                MessageDialog.Warn(this, lEx.Message);
            }
        }

        // --- Een testtype in de lijst ---------------------------------------------------------------

        /// <summary>Een testtype zoals het op de linkerkant van het formulier wordt gelezen.</summary>
        private sealed class TypeRow : INotifyPropertyChanged
        {
            public TypeRow(DataRow aRow)
            {
                Row = aRow;
            }

            public DataRow Row { get; }

            public string Name
            {
                get
                {
                    // A blank description shows the "new test type" text, so new rows are still
                    // readable in the list.
                    string lName = (Row["description"] as string ?? string.Empty).Trim();
                    return lName.Length > 0 ? lName : T.Or("lblNewTestType", "Nieuw testtype");
                }
            }

            /// <summary>"x metingen · y eigen velden" — de inhoud van dit testtype.</summary>
            public string Summary
            {
                get
                {
                    // A measurement counts when its column holds true; number and text fields
                    // count when their caption is non-blank.
                    int lMeasurements = Measurements.Count(Measured);
                    int lFields = Enumerable.Range(1, NumberSlots)
                            .Count(i => Filled(TestTypeWindow.SlotItem.CaptionColumn(false, i)))
                        + Enumerable.Range(1, TextSlots)
                            .Count(i => Filled(TestTypeWindow.SlotItem.CaptionColumn(true, i)));
                    // Exactly 1 uses the singular text; any other count, 0 included, goes through
                    // ResolvePlural before {0} is replaced. For example, 3 measurements and 0
                    // fields give "3 metingen · 0 eigen velden".
                    string lMeasure = lMeasurements == 1
                        ? T.Or("lblOneMeasurement", "1 meting")
                        : ClubUtilities.ResolvePlural(T.Or("lblMeasurementsN", "{0} metingen"), lMeasurements)
                            .Replace("{0}", lMeasurements.ToString(CultureInfo.InvariantCulture));
                    string lField = lFields == 1
                        ? T.Or("lblOneOwnField", "1 eigen veld")
                        : ClubUtilities.ResolvePlural(T.Or("lblOwnFieldsN", "{0} eigen velden"), lFields)
                            .Replace("{0}", lFields.ToString(CultureInfo.InvariantCulture));
                    return lMeasure + " · " + lField;
                }
            }

            private bool Filled(string aColumn)
            {
                return (Row[aColumn] as string ?? string.Empty).Trim().Length > 0;
            }

            /// <summary>Of deze meting bij dit testtype aan staat.</summary>
            private bool Measured((string Column, string CaptionKey, string Fallback, string Sample) aMeasurement)
            {
                // DBNull or any non-bool value counts as off.
                return Row[aMeasurement.Column] is bool lOn && lOn;
            }

            public void Refresh()
            {
                // Both properties are re-raised because a single edit can change either the name
                // or the summary.
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(Name)));
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(Summary)));
            }

            public event PropertyChangedEventHandler PropertyChanged;
        }

        // --- Een eigen veld op dit testtype ---------------------------------------------------------

        /// <summary>Eén eigen getal- of teksttitel, met links het label en rechts (tekst) de breedte.</summary>
        private sealed class SlotItem : INotifyPropertyChanged
        {
            private readonly TestTypeWindow _owner;
            private readonly DataRow _row;

            public SlotItem(TestTypeWindow aOwner, DataRow aRow, int aIndex, bool aText)
            {
                _owner = aOwner;
                _row = aRow;
                Index = aIndex;
                IsText = aText;
            }

            public static string CaptionColumn(bool aText, int aIndex)
            {
                // Builds the caption column name: (false, 3) gives "num_3_caption" and (true, 2)
                // gives "info_2_caption".
                return (aText ? "info_" : "num_") + aIndex.ToString(CultureInfo.InvariantCulture) + "_caption";
            }

            public int Index { get; }
            public bool IsText { get; }

            /// <summary>'Getal 3' / 'Tekst 2' in de taal van de gebruiker.</summary>
            public string Label
            {
                get
                {
                    // The localised kind plus the slot number, so text slot 2 reads as "Tekst 2"
                    // by default.
                    return (IsText ? T.Or("LBLTEXT", "Tekst") : T.Or("lblNumberValueCaption", "Getal"))
                        + " " + Index.ToString(CultureInfo.InvariantCulture);
                }
            }

            public string Caption
            {
                get { return (_row[CaptionColumn(IsText, Index)] as string ?? string.Empty).Trim(); }
                set
                {
                    // Every caption write goes through the window: SetValue marks the window
                    // edited and refreshes the list entry, and SlotChanged updates the counts and
                    // the preview, even when the value did not change.
                    _owner.SetValue(_row, CaptionColumn(IsText, Index), value ?? string.Empty);
                    _owner.SlotChanged();
                    PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(Caption)));
                }
            }

            /// <summary>De breedte van een tekstveld; leeg bij een kleine of geen breedte.</summary>
            public string WidthText
            {
                get
                {
                    if (!IsText) return string.Empty;
                    // A non-integer or DBNull width is read as 0.
                    int lWidth = _row["info_" + Index.ToString(CultureInfo.InvariantCulture) + "_width"] is int
                        ? (int)_row["info_" + Index.ToString(CultureInfo.InvariantCulture) + "_width"]
                        : 0;
                    // A stored width of 20 or less shows as an empty box; only larger widths are
                    // shown.
                    return lWidth > TestTypeWindow.NumberSlots ? lWidth.ToString(CultureInfo.InvariantCulture) : string.Empty;
                }
                set
                {
                    if (!IsText) return;
                    string lColumn = "info_" + Index.ToString(CultureInfo.InvariantCulture) + "_width";
                    int lCurrent = _row[lColumn] is int ? (int)_row[lColumn] : 0;
                    int lWidth;
                    // An empty entry keeps a current width of 20 or less and otherwise stores 0;
                    // text that does not parse as an integer is ignored, and the stored width is
                    // left unchanged.
                    if (string.IsNullOrWhiteSpace(value))
                        lWidth = lCurrent <= TestTypeWindow.NumberSlots ? lCurrent : 0;
                    else if (!int.TryParse(value.Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out lWidth))
                        return;
                    _owner.SetValue(_row, lColumn, lWidth);
                }
            }

            public event PropertyChangedEventHandler PropertyChanged;
        }
    }
}
