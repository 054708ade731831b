/*
 * Edits the popup values of one activity set, each with a sort order and an optional maximum, and
 * writes the list back when saved. The constructor loads the club's value choices into _values,
 * builds the command bar and table, then reads the stored rows into _rows. Every later row edit
 * reaches SetDirty through the handler AddRow attaches, and the enabled state of the save button
 * is the dirty flag that the closing prompt reads. RebuildRows recreates all row visuals from
 * _rows after each structural change, and _rowElements lets the selection highlight follow
 * _current. Save checks the rows, deletes stored values no longer listed, then adds or updates the
 * rest before a single Update call.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using MahApps.Metro.IconPacks;
using Drabezo.TorveNo.BusinessLayer;

namespace TorveNo
{
    /// <summary>
    /// Popup waarden voor deze activiteit (ActivityPopupValue). Leeg "max.
    /// aantal" = geen limiet en wordt als NULL bewaard.
    /// </summary>
    internal sealed class ActivityProgramPopupValuesWindow : ConfigWindow
    {
        private readonly ConnectedUser _user;
        /// <summary>
        /// Empty string when no activity is given; every load and save uses this set id as its key.
        /// </summary>
        private readonly string _setId;
        /// <summary>
        /// Holds one Border per row and is emptied and refilled as a whole by RebuildRows.
        /// </summary>
        private readonly StackPanel _list = new StackPanel();
        /// <summary>
        /// Shown only while _rows is empty; Build fills in its text.
        /// </summary>
        private readonly TextBlock _empty = ConfigCode.Note(null);
        private readonly ScrollViewer _scroll = new ScrollViewer
        {
            VerticalScrollBarVisibility = ScrollBarVisibility.Auto,
            HorizontalScrollBarVisibility = ScrollBarVisibility.Disabled,
            Focusable = false
        };
        /// <summary>
        /// Its IsEnabled doubles as the dirty flag: SetDirty switches it, and both the save
        /// shortcut and Window_Closing test it.
        /// </summary>
        private readonly Button _save = ConfigCode.Primary("btnSaveAndClose", "Opslaan en sluiten");
        private readonly ObservableCollection<ActivityProgramPopupRow> _rows = new ObservableCollection<ActivityProgramPopupRow>();
        /// <summary>
        /// Choices shared by every row combo; besides the club values it may hold "#id"
        /// placeholders for stored ids the club list lacks, so such a combo still shows a
        /// selection.
        /// </summary>
        private readonly List<ActivityProgramOption> _values = new List<ActivityProgramOption>();
        /// <summary>
        /// Lets SetCurrent find the visual of a row to move the highlight; refilled in step with
        /// _list.
        /// </summary>
        private readonly Dictionary<ActivityProgramPopupRow, Border> _rowElements = new Dictionary<ActivityProgramPopupRow, Border>();
        /// <summary>
        /// The row Remove acts on; it becomes current when the row gets keyboard focus or a left
        /// click.
        /// </summary>
        private ActivityProgramPopupRow _current;
        /// <summary>
        /// Set by Cancel and by a successful SaveAndClose so that Window_Closing closes without
        /// asking.
        /// </summary>
        private bool _closingDecided;

        /// <summary>
        /// Becomes true after any successful Save, whether from the button, the shortcut or the
        /// closing prompt; the caller can read it once the dialog ends.
        /// </summary>
        public bool Saved { get; private set; }

        public ActivityProgramPopupValuesWindow(Window aOwner, ConnectedUser aUser, Activity aActivity)
        {
            _user = aUser;
            _setId = aActivity?.SetId ?? string.Empty;
            Owner = aOwner;
            string lTitle = T.Or("lblpopupvalues", "Popupwaarden");
            // With a description the title is the description, a dot separator and the label in
            // lower case; without one it is just the label.
            Title = string.IsNullOrWhiteSpace(aActivity != null ? aActivity.Description : null)
                ? lTitle
                : aActivity.Description + " · " + lTitle.ToLower(System.Globalization.CultureInfo.CurrentCulture);
            Width = 920;
            Height = 520;
            MinWidth = 620;
            MinHeight = 380;
            WindowStartupLocation = aOwner != null ? WindowStartupLocation.CenterOwner
                                                    : WindowStartupLocation.CenterScreen;
            ShowInTaskbar = false;
            try
            {
                // A failure to load the icon is ignored and the window opens without it.
                Icon = AppIcons.Source("Settings/checklist32.png");
            }
            catch
            {
            }

            // De tabel scrolt mee, de knoppen blijven in de vaste balk (zie ContentScrolls).
            ContentScrolls = false;

            // FillValues runs before Load so that Load adds "#id" placeholders only for stored ids
            // the club list lacks, instead of duplicating listed ones.
            FillValues();
            CommandBar = BuildCommandBar();
            Content = Build();
            Load();

            // The shortcut saves only when there are changes, the same condition that enables the
            // save button.
            SaveRequested += () =>
            {
                if (_save.IsEnabled) SaveAndClose();
            };
            AddRequested += Add;
            PreviewKeyDown += (s, e) =>
            {
                // Escape on an open combo item is left to close the dropdown; otherwise the window
                // closes through Window_Closing, which may ask to save.
                if (e.Key == System.Windows.Input.Key.Escape && !(e.OriginalSource is ComboBoxItem))
                {
                    e.Handled = true;
                    Close();
                }
            };
            Closing += Window_Closing;
        }

        // ------------------------------------------------------------------
        // UI
        // ------------------------------------------------------------------
        private UIElement BuildCommandBar()
        {
            StackPanel lPanel = new StackPanel { Orientation = Orientation.Horizontal };
            _save.Click += (s, e) => SaveAndClose();
            lPanel.Children.Add(_save);
            Button lCancel = ConfigCode.TextButton(T.Or("btnCancel", "Annuleren"));
            // Marks the close as decided, so Window_Closing drops the changes without a prompt.
            lCancel.Click += (s, e) => { _closingDecided = true; Close(); };
            lPanel.Children.Add(lCancel);
            lPanel.Children.Add(ConfigCode.Sep());
            Button lAdd = ConfigCode.Add();
            lAdd.Click += (s, e) => Add();
            lPanel.Children.Add(lAdd);
            Button lDelete = ConfigCode.Delete();
            lDelete.Click += (s, e) => Remove();
            lPanel.Children.Add(lDelete);
            lPanel.Children.Add(ConfigCode.Sep());

            // De lijst met waarden (PopupValue) wordt in een eigen venster beheerd.
            Button lManage = new Button();
            lManage.SetResourceReference(StyleProperty, "ConfigButton");
            StackPanel lManageContent = new StackPanel { Orientation = Orientation.Horizontal };
            lManageContent.Children.Add(new PackIconLucide
            {
                Kind = PackIconLucideKind.ListChecks,
                Width = 14,
                Height = 14,
                Margin = new Thickness(0, 0, 6, 0),
                VerticalAlignment = VerticalAlignment.Center
            });
            lManageContent.Children.Add(new TextBlock
            {
                Text = T.Or("lblManageValues", "Waarden beheren"),
                VerticalAlignment = VerticalAlignment.Center
            });
            lManage.Content = lManageContent;
            lManage.Click += (s, e) => MaintainValues();
            lPanel.Children.Add(lManage);
            return lPanel;
        }

        /// <summary>
        /// Places a subtitle on top, a hint at the bottom and the table filling the rest; the table
        /// head uses the same RowGrid as the rows, so the columns line up.
        /// </summary>
        private UIElement Build()
        {
            DockPanel lRoot = new DockPanel();
            IScreenInfo lInfo = null;
            try
            {
                // A failure here only loses the subtitle text; it is logged and a null info is
                // passed to the subtitle.
                lInfo = new ActivityPopupValues(_user, _setId);
            }
            catch (Exception lEx)
            {
                DebugLog.Warn("activiteit: popup waarden uitleg: " + lEx.Message, "Activity");
            }
            TextBlock lSubtitle = ConfigCode.Subtitle(lInfo);
            lSubtitle.Margin = new Thickness(2, 0, 2, 10);
            DockPanel.SetDock(lSubtitle, Dock.Top);
            lRoot.Children.Add(lSubtitle);

            TextBlock lFooter = ConfigCode.Note(T.Or("msgPopupValuesAddHint",
                "+ Toevoegen voegt alle clubwaarden toe die nog ontbreken. Leeg max. = geen limiet."));
            lFooter.Margin = new Thickness(2, 10, 2, 0);
            DockPanel.SetDock(lFooter, Dock.Bottom);
            lRoot.Children.Add(lFooter);

            Border lTable = new Border();
            lTable.SetResourceReference(StyleProperty, "ExeCardGridCard");
            DockPanel lTableContent = new DockPanel();
            Border lHeader = new Border
            {
                Child = RowGrid(Head(T.Or("lblvalue", "Waarde")),
                                Head(T.Or("LBLORDER", "Volgorde"), true),
                                Head(T.Or("LBLMAXAMOUNT", "Max. aantal"), true))
            };
            lHeader.SetResourceReference(StyleProperty, "SettingsTableHead");
            DockPanel.SetDock(lHeader, Dock.Top);
            lTableContent.Children.Add(lHeader);
            _empty.Text = T.Or("lblNoPopupValuesYet", "Nog geen waarden. Klik op Toevoegen om de waarden van de club toe te voegen.");
            _empty.Margin = new Thickness(16, 14, 16, 14);
            StackPanel lRows = new StackPanel();
            lRows.Children.Add(_list);
            lRows.Children.Add(_empty);
            // The rows and the empty note share one scrolled panel under the fixed head, so the
            // head stays in view while scrolling.
            _scroll.Content = lRows;
            lTableContent.Children.Add(_scroll);
            lTable.Child = lTableContent;
            lRoot.Children.Add(lTable);
            return lRoot;
        }

        /// <summary>
        /// Head texts are upper-cased in the current culture; the two number columns are
        /// right-aligned.
        /// </summary>
        private static TextBlock Head(string aText, bool aRight = false)
        {
            TextBlock lHead = new TextBlock
            {
                Text = aText.ToUpper(System.Globalization.CultureInfo.CurrentCulture),
                HorizontalAlignment = aRight ? HorizontalAlignment.Right : HorizontalAlignment.Left
            };
            lHead.SetResourceReference(StyleProperty, "SettingsTableHeadText");
            return lHead;
        }

        /// <summary>
        /// Five columns: the value stretches, and two 12-pixel gaps set off a 90-pixel order column
        /// and a 110-pixel maximum column, so head and rows align.
        /// </summary>
        private static Grid RowGrid(UIElement aValue, UIElement aSeq, UIElement aMax)
        {
            Grid lGrid = new Grid
            {
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) },
                    new ColumnDefinition { Width = new GridLength(12) },
                    new ColumnDefinition { Width = new GridLength(90) },
                    new ColumnDefinition { Width = new GridLength(12) },
                    new ColumnDefinition { Width = new GridLength(110) }
                },
                Children = { aValue }
            };
            Grid.SetColumn(aSeq, 2);
            lGrid.Children.Add(aSeq);
            Grid.SetColumn(aMax, 4);
            lGrid.Children.Add(aMax);
            return lGrid;
        }

        /// <summary>
        /// Binds the combo's selected value to PopupId through the option Id, and both text boxes
        /// to the row's string fields; focus or a click makes the row current, so Remove knows what
        /// to delete.
        /// </summary>
        private Border BuildRow(ActivityProgramPopupRow aRow)
        {
            ComboBox lValue = new ComboBox
            {
                ItemsSource = _values,
                DisplayMemberPath = nameof(ActivityProgramOption.Text),
                SelectedValuePath = nameof(ActivityProgramOption.Id)
            };
            lValue.SetResourceReference(StyleProperty, "ConfigCombo");
            lValue.SetBinding(Selector.SelectedValueProperty,
                new System.Windows.Data.Binding(nameof(ActivityProgramPopupRow.PopupId))
                {
                    Source = aRow,
                    Mode = System.Windows.Data.BindingMode.TwoWay
                });
            TextBox lSeq = NumberBox(aRow, nameof(ActivityProgramPopupRow.SeqNo),
                T.Or("LBLORDER", "Volgorde"));
            TextBox lMax = NumberBox(aRow, nameof(ActivityProgramPopupRow.MaxAvailable),
                T.Or("LBLMAXAMOUNT", "Max. aantal"));
            Border lRow = new Border
            {
                Child = RowGrid(lValue, lSeq, lMax),
                Padding = new Thickness(16, 7, 16, 7),
                BorderThickness = new Thickness(0, 1, 0, 0)
            };
            lRow.SetResourceReference(Border.BorderBrushProperty, "CardGridRowLine");
            lRow.PreviewGotKeyboardFocus += (s, e) => SetCurrent(aRow);
            lRow.PreviewMouseLeftButtonDown += (s, e) => SetCurrent(aRow);
            return lRow;
        }

        private TextBox NumberBox(ActivityProgramPopupRow aRow, string aPath, string aToolTip)
        {
            // At most four digits, which matches the 0 to 9999 range that Save clamps to.
            TextBox lBox = new TextBox { MaxLength = 4, ToolTip = aToolTip };
            lBox.SetResourceReference(StyleProperty, "ConfigNumber");
            // Updating on each keystroke raises the row's PropertyChanged at once, which enables
            // the save button through the handler AddRow attached.
            lBox.SetBinding(TextBox.TextProperty, new System.Windows.Data.Binding(aPath)
            {
                Source = aRow,
                Mode = System.Windows.Data.BindingMode.TwoWay,
                UpdateSourceTrigger = System.Windows.Data.UpdateSourceTrigger.PropertyChanged
            });
            // Rejects typed text that holds any non-digit, so no sign, separator or letter can be
            // typed.
            lBox.PreviewTextInput += (o, e) => e.Handled = !e.Text.All(char.IsDigit);
            return lBox;
        }

        /// <summary>
        /// Returns at once for the row that is already current; otherwise clears the old highlight
        /// and sets it on the new row's visual. A null row only clears the highlight.
        /// </summary>
        private void SetCurrent(ActivityProgramPopupRow aRow)
        {
            if (ReferenceEquals(_current, aRow))
            {
                return;
            }

            if (_current != null && _rowElements.TryGetValue(_current, out Border lOld))
            {
                // ClearValue drops the local background, so the row falls back to its styled look.
                lOld.ClearValue(Border.BackgroundProperty);
            }
            _current = aRow;
            if (aRow != null && _rowElements.TryGetValue(aRow, out Border lNew))
            {
                lNew.SetResourceReference(Border.BackgroundProperty, "CardGridSelect");
            }
        }

        private void RebuildRows()
        {
            ActivityProgramPopupRow lCurrent = _current;
            // Cleared first so that the SetCurrent call below does not stop at the same-reference
            // check, and so it puts the highlight on the newly built visual.
            _current = null;
            _list.Children.Clear();
            _rowElements.Clear();
            foreach (ActivityProgramPopupRow lRow in _rows)
            {
                Border lBorder = BuildRow(lRow);
                _rowElements[lRow] = lBorder;
                _list.Children.Add(lBorder);
            }
            _empty.Visibility = _rows.Count == 0 ? Visibility.Visible : Visibility.Collapsed;
            // The former current row is kept only if it is still in the list; after Remove it is
            // not.
            if (lCurrent != null && _rows.Contains(lCurrent))
            {
                SetCurrent(lCurrent);
            }
        }

        /// <summary>
        /// Keeps RecordState in step with the save button, so both report the same dirty state.
        /// </summary>
        private void SetDirty(bool aDirty)
        {
            _save.IsEnabled = aDirty;
            RecordState = aDirty ? ConfigRecordState.Dirty : ConfigRecordState.Saved;
        }

        // ------------------------------------------------------------------
        // Waarden (PopupValue)
        // ------------------------------------------------------------------
        private void FillValues()
        {
            try
            {
                // Each club value becomes an option; on an error a warning is logged and the
                // options read so far stay.
                foreach (PopupValue lValue in _user.PopupValues)
                {
                    _values.Add(new ActivityProgramOption { Id = lValue.Id, Text = lValue.Description });
                }
            }
            catch (Exception lEx)
            {
                DebugLog.Warn("activiteit: popup waarden: " + lEx.Message, "Activity");
            }
        }

        /// <summary>
        /// Waarden beheren in het eigen beheervenster. Daarna de keuzelijsten vernieuwen —
        /// er kan er een bij gekomen of weggevallen zijn; PopupId die er niet meer in zit
        /// blijft tonen ("#nummer").
        /// </summary>
        private void MaintainValues()
        {
            PopupValuesMaintainWindow lWindow = new PopupValuesMaintainWindow(this, _user);
            lWindow.ShowDialog();
            _values.Clear();
            FillValues();
            foreach (ActivityProgramPopupRow lRow in _rows)
            {
                if (!_values.Any(v => v.Id == lRow.PopupId))
                {
                    _values.Add(new ActivityProgramOption { Id = lRow.PopupId, Text = "#" + lRow.PopupId });
                }
            }
            // The combos share the plain _values list, which raises no change notifications, so
            // the rows are rebuilt to give each combo the refreshed items.
            RebuildRows();
        }

        private void Load()
        {
            _rows.Clear();
            try
            {
                // Each stored value becomes a row with its order as text; a stored maximum of null
                // shows as blank and 5 shows as "5".
                foreach (ActivityPopupValue lValue in new ActivityPopupValues(_user, _setId))
                {
                    if (!_values.Any(v => v.Id == lValue.PopupId))
                    {
                        _values.Add(new ActivityProgramOption { Id = lValue.PopupId, Text = "#" + lValue.PopupId });
                    }
                    // The properties are set in the initializer before AddRow attaches its
                    // handler, so loading does not mark the window dirty.
                    AddRow(new ActivityProgramPopupRow
                    {
                        PopupId = lValue.PopupId,
                        SeqNo = lValue.SeqNo.ToString(System.Globalization.CultureInfo.CurrentCulture),
                        MaxAvailable = lValue.MaxAvailable.HasValue
                            ? lValue.MaxAvailable.Value.ToString(System.Globalization.CultureInfo.CurrentCulture)
                            : string.Empty
                    });
                }
            }
            catch (Exception lEx)
            {
                DebugLog.Warn("activiteit: popup waarden laden: " + lEx.Message, "Activity");
                // On a read error the rows read so far stay and the window still opens.
                MessageDialog.Warn(this, lEx.Message);
            }
            RebuildRows();
            // Loading always ends clean, whatever the placeholder and row steps above did.
            SetDirty(false);
        }

        /// <summary>
        /// Any later property change on the row enables saving; only rows added through here are
        /// wired this way.
        /// </summary>
        private void AddRow(ActivityProgramPopupRow aRow)
        {
            aRow.PropertyChanged += new PropertyChangedEventHandler((s, e) => SetDirty(true));
            _rows.Add(aRow);
        }

        /// <summary>
        /// Voegt alle waarden toe die nog ontbreken en selecteert de laatst toegevoegde.
        /// </summary>
        private void Add()
        {
            ActivityProgramPopupRow lAdded = null;
            foreach (ActivityProgramOption lValue in _values)
            {
                if (!_rows.Any(r => r.PopupId == lValue.Id))
                {
                    // New rows start with order "0"; the loop runs over every option, so lAdded
                    // ends as the last missing one. For example, options 1, 2 and 3 with only
                    // value 2 present add rows 1 and 3 and select 3.
                    lAdded = new ActivityProgramPopupRow { PopupId = lValue.Id, SeqNo = "0" };
                    AddRow(lAdded);
                }
            }
            // With nothing missing the list stays as it is and the window is not marked dirty.
            if (lAdded == null)
            {
                return;
            }
            RebuildRows();
            SetDirty(true);
            SetCurrent(lAdded);
            // Scrolls the ScrollViewer so the newly selected row is visible.
            if (_rowElements.TryGetValue(lAdded, out Border lBorder))
            {
                lBorder.BringIntoView();
            }
        }

        private void Remove()
        {
            if (_current != null && _rows.Contains(_current))
            {
                int lIndex = _rows.IndexOf(_current);
                _rows.Remove(_current);
                _current = null;
                RebuildRows();
                if (_rows.Count > 0)
                {
                    // Selects the row that moved into the removed position, or the new last row;
                    // removing index 2 of three rows selects index Min(2, 1) = 1.
                    SetCurrent(_rows[Math.Min(lIndex, _rows.Count - 1)]);
                }
                SetDirty(true);
                return;
            }
            // Without a current row nothing is removed and a hint is shown.
            MessageDialog.Info(this, T.Or("msgSelectRow", "Selecteer eerst een rij."));
        }

        // ------------------------------------------------------------------
        // Opslaan
        // ------------------------------------------------------------------
        private void Window_Closing(object sender, CancelEventArgs e)
        {
            // Closes without asking when Cancel or SaveAndClose already decided, or when nothing
            // changed.
            if (_closingDecided || !_save.IsEnabled)
            {
                return;
            }
            bool? lAnswer = MessageDialog.AskChoice(this,
                T.Or("msgSaveChanges", "Wijzigingen opslaan?"),
                null,
                T.Or("btnSave", "Opslaan"),
                T.Or("btnDontSave", "Niet opslaan"));
            // Null means the prompt was dismissed, so the window stays open.
            if (lAnswer == null)
            {
                e.Cancel = true;
                return;
            }
            // Yes saves, and the window stays open when the save fails; No closes and drops the
            // changes.
            if (lAnswer == true && !Save())
            {
                e.Cancel = true;
            }
        }

        private void SaveAndClose()
        {
            if (!Save())
            {
                return;
            }
            // Set only after success, so a failed save leaves the window open and a later close
            // still prompts.
            _closingDecided = true;
            Close();
        }

        private bool Save()
        {
            // A PopupId of zero or below marks a row without a chosen value.
            if (_rows.Any(r => r.PopupId <= 0))
            {
                MessageDialog.Warn(this, T.Or("msgNotAllFieldsFilledIn", "Niet alle velden zijn ingevuld."));
                return false;
            }
            // Two rows with the same value are refused; below, each row is matched to stored data
            // by set id and value id.
            if (_rows.GroupBy(r => r.PopupId).Any(g => g.Count() > 1))
            {
                MessageDialog.Warn(this, T.Or("msgUniqueKey", "Deze waarde bestaat al."));
                return false;
            }

            System.Windows.Input.Mouse.OverrideCursor = System.Windows.Input.Cursors.Wait;
            try
            {
                ActivityPopupValues lValues = new ActivityPopupValues(_user, _setId);
                // Loops over a ToList copy while deleting; each stored value that has no row is
                // removed.
                foreach (ActivityPopupValue lExisting in lValues.ToList())
                {
                    if (!_rows.Any(r => r.PopupId == lExisting.PopupId))
                    {
                        lValues.Delete(_setId, lExisting.PopupId);
                    }
                }
                foreach (ActivityProgramPopupRow lRow in _rows)
                {
                    // Order text that does not parse becomes 0; the value is clamped to 0..9999,
                    // so "12" gives 12.
                    int lSeq = ActivityProgramViewModel.ParseInt(lRow.SeqNo, 0, 9999);
                    // A maximum that parses is rounded and clamped to 0..9999; empty or unparsable
                    // text becomes null, meaning no limit. For example "" gives null and "25"
                    // gives 25.
                    int? lMax = ActivityProgramViewModel.TryNumber(lRow.MaxAvailable, out decimal lMaxValue)
                        ? (int?)Math.Max(0, Math.Min(9999, Math.Round(lMaxValue)))
                        : null;
                    ActivityPopupValue lValue = lValues.FindById(_setId, lRow.PopupId);
                    if (lValue == null)
                    {
                        lValues.AddNew(_setId, lRow.PopupId, lSeq, lMax);
                    }
                    else
                    {
                        // Fields are assigned only when they differ, so unchanged rows are left
                        // alone.
                        if (lValue.SeqNo != lSeq)
                        {
                            lValue.SeqNo = lSeq;
                        }
                        if (lValue.MaxAvailable != lMax)
                        {
                            lValue.MaxAvailable = lMax;
                        }
                    }
                }
                // A single Update call writes the deletions, additions and edits made above.
                lValues.Update();
                _user.RefreshMyTorveNo("ACTIVITY");
                Saved = true;
            }
            catch (Exception lEx)
            {
                // The cursor is reset here as well, before the message box, so the warning is not
                // shown under the wait cursor.
                System.Windows.Input.Mouse.OverrideCursor = null;
                DebugLog.Warn("activiteit: popup waarden opslaan: " + lEx, "Activity");
                MessageDialog.Warn(this, lEx.Message);
                return false;
            }
            finally
            {
                System.Windows.Input.Mouse.OverrideCursor = null;
            }
            // Success disables the save button, so a following close does not prompt.
            SetDirty(false);
            return true;
        }
    }
}
