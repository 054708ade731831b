/*
 * Edits the lists of article ids and activity ids that a ClubAction applies to. The constructor
 * loads two DataViews used as pick lists, Init builds the controls, and LoadData copies the
 * action's current target ids into two in-memory lists. ShowRows rebuilds one combo row per list
 * entry for the checked tab, and each combo writes its selection back into its row object. Save
 * and the closing prompt both go through Persist, which rejects a list holding the same id twice
 * before writing both lists back to the action and setting Saved.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Drabezo.TorveNo.BusinessLayer;
using MahApps.Metro.IconPacks;

namespace TorveNo
{
    /// <summary>
    /// This is a mutable holder rather than a bare int, so a combo's handler can change ItemId in
    /// place; List.Remove matches these by reference, so two rows with the same id are still
    /// removed one at a time.
    /// </summary>
    internal sealed class SubscriptionActionTargetRow
    {
        public int ItemId { get; set; }
    }

    internal sealed class SubscriptionActionItemsWindow : ConfigWindow
    {
        /// <summary>
        /// The ClubAction is read once in LoadData and written only by Persist.
        /// </summary>
        private readonly ClubAction _action;
        /// <summary>
        /// This stays null if loading failed; Add then does nothing on the article tab, and NameOf
        /// falls back to printing the number.
        /// </summary>
        private readonly DataView _posItems;
        private readonly DataView _sets;

        /// <summary>
        /// These are edited copies; nothing reaches the action until Persist succeeds.
        /// </summary>
        private readonly List<SubscriptionActionTargetRow> _articles =
            new List<SubscriptionActionTargetRow>();

        private readonly List<SubscriptionActionTargetRow> _activities =
            new List<SubscriptionActionTargetRow>();

        /// <summary>
        /// This is true only after Persist has written both lists without an exception.
        /// </summary>
        public bool Saved { get; private set; }
        private RadioButton _articleTab;
        private RadioButton _activityTab;
        private SettingsCard _card;
        private StackPanel _rows;
        private TextBlock _empty;
        private Button _save;
        /// <summary>
        /// Any add, remove or real selection change sets this flag, and Window_Closing uses it to
        /// decide whether to ask about saving.
        /// </summary>
        private bool _changed;
        /// <summary>
        /// Once a save succeeds or the prompt has been answered, this flag lets Window_Closing pass
        /// without asking again.
        /// </summary>
        private bool _closeConfirmed;

        public SubscriptionActionItemsWindow(Window aOwner, ConnectedUser aUser, ClubAction aAction)
        {
            _action = aAction;
            Owner = aOwner;
            if (aOwner == null) WindowStartupLocation = WindowStartupLocation.CenterScreen;

            try
            {
                // The view uses no row filter and is sorted by pos_name, so that is the order in
                // which Add searches for a free article.
                _posItems = new DataView(aUser.PosItems.GetData(false), string.Empty, "pos_name",
                    DataViewRowState.CurrentRows);
            }
            catch (Exception lEx) { DebugLog.Warn("actiedoelen: artikels: " + lEx.Message, "Actions"); }
            // This view is created here, so the window disposes it; the null check covers a failed
            // load.
            Closed += delegate { _posItems?.Dispose(); };
            try { _sets = aUser.Activities.GetData(false).DefaultView; }
            catch (Exception lEx) { DebugLog.Warn("actiedoelen: activiteiten: " + lEx.Message, "Actions"); }

            // Init must run before LoadData, because ShowRows uses the tabs, card and row panel
            // that Init creates.
            Init(aAction.Description);
            LoadData();
        }

        /// <summary>
        /// A null IsChecked counts as false, which falls back to the article tab.
        /// </summary>
        private bool ActivityTabOpen => _activityTab.IsChecked.GetValueOrDefault();

        private List<SubscriptionActionTargetRow> CurrentRows =>
            ActivityTabOpen ? _activities : _articles;

        private DataView CurrentSource => ActivityTabOpen ? _sets : _posItems;

        private void Init(string aName)
        {
            // With an empty or blank description, the title uses the translated word for action
            // followed by the "applies to" text.
            Title = (string.IsNullOrWhiteSpace(aName) ? T.Or("lblAction", "Actie") : aName) + " · "
                    + T.Or("lblAppliesToLower", "geldt voor");
            // The size is clamped to the work area, so on a 600-pixel-wide work area the width
            // becomes 600 instead of 680.
            Width = Math.Min(680, SystemParameters.WorkArea.Width);
            Height = Math.Min(560, SystemParameters.WorkArea.Height);
            MinWidth = 520;
            MinHeight = 400;
            ContentScrolls = false;

            var lCmds = new StackPanel { Orientation = Orientation.Horizontal };
            _save = ConfigCode.Primary("btnSaveAndClose", "Opslaan en sluiten");
            _save.IsEnabled = true;
            _save.Click += delegate { Save(); };
            lCmds.Children.Add(_save);
            var lCancel = ConfigCode.TextButton(T.Or("btnCancel", "Annuleren"));
            lCancel.Click += delegate { Close(); };
            lCmds.Children.Add(lCancel);
            lCmds.Children.Add(ConfigCode.Sep());
            var lAdd = ConfigCode.Add(T.Or("BtnAdd", "Toevoegen"), true);
            lAdd.Click += delegate { Add(); };
            lCmds.Children.Add(lAdd);
            CommandBar = lCmds;

            // Both buttons share one GroupName, so checking one unchecks the other, and only the
            // newly checked one raises Checked.
            _articleTab = new RadioButton { GroupName = "actiontargets", Focusable = true };
            _activityTab = new RadioButton { GroupName = "actiontargets", Focusable = true };
            _articleTab.SetResourceReference(StyleProperty, "CompactSegment");
            _activityTab.SetResourceReference(StyleProperty, "CompactSegment");
            var lSegment = new StackPanel { Orientation = Orientation.Horizontal };
            lSegment.Children.Add(_articleTab);
            lSegment.Children.Add(_activityTab);
            var lSegmentHost = new System.Windows.Controls.Border { Child = lSegment };
            lSegmentHost.SetResourceReference(StyleProperty, "CompactSegments");
            RecordBar = lSegmentHost;

            var lBand = new DockPanel();
            var lHelp = new System.Windows.Controls.Border
            {
                CornerRadius = new CornerRadius(8),
                Padding = new Thickness(12, 9, 12, 9),
                Margin = new Thickness(16, 4, 16, 14)
            };
            lHelp.SetResourceReference(System.Windows.Controls.Border.BackgroundProperty, "ChipBlueBg");
            var lInfo = new PackIconLucide
            {
                Kind = PackIconLucideKind.Info, Width = 14, Height = 14,
                Margin = new Thickness(0, 1, 8, 0), VerticalAlignment = VerticalAlignment.Top
            };
            lInfo.SetResourceReference(Control.ForegroundProperty, "ChipBlueText");
            var lHelpText = new TextBlock
            {
                Text = T.Or("lblActionTargetsHelp",
                    "Leeg = de code geldt voor alles. Een artikel of activiteit staat er maar één keer in."),
                TextWrapping = TextWrapping.Wrap,
                FontSize = 12.5
            };
            lHelpText.SetResourceReference(TextBlock.ForegroundProperty, "ChipBlueText");
            var lHelpRow = new DockPanel();
            DockPanel.SetDock(lInfo, Dock.Left);
            lHelpRow.Children.Add(lInfo);
            lHelpRow.Children.Add(lHelpText);
            lHelp.Child = lHelpRow;

            _rows = new StackPanel { Margin = new Thickness(0, 4, 0, 8) };
            _empty = ConfigCode.Note(null);
            _empty.Margin = new Thickness(16, 12, 16, 14);
            var lContent = new StackPanel();
            lContent.Children.Add(_empty);
            lContent.Children.Add(_rows);
            lContent.Children.Add(lHelp);
            var lScroll = new ScrollViewer
            {
                VerticalScrollBarVisibility = ScrollBarVisibility.Auto,
                HorizontalScrollBarVisibility = ScrollBarVisibility.Disabled,
                Focusable = false, Content = lContent
            };
            _card = new SettingsCard { Content = lScroll, VerticalAlignment = VerticalAlignment.Top };
            lBand.Children.Add(_card);
            Content = lBand;

            // The article tab is checked before the Checked handlers are attached, so Init does
            // not call ShowRows; LoadData does that once the lists are filled.
            _articleTab.IsChecked = true;
            _articleTab.Checked += delegate { ShowRows(); };
            _activityTab.Checked += delegate { ShowRows(); };
            SaveRequested += Save;
            AddRequested += Add;
            Closing += Window_Closing;
            // Escape closes the window through the normal Closing prompt, except when focus is on
            // a ComboBoxItem, where Escape is left to the open dropdown.
            PreviewKeyDown += delegate (object s, KeyEventArgs e)
            {
                if (e.Key == Key.Escape && !(Keyboard.FocusedElement is ComboBoxItem))
                {
                    e.Handled = true;
                    Close();
                }
            };
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            // If the template has no "body" Border, the pattern match fails and the background is
            // left unchanged.
            if (GetTemplateChild("body") is System.Windows.Controls.Border lBody)
                lBody.SetResourceReference(System.Windows.Controls.Border.BackgroundProperty, "CardGridHeader");
        }

        private void LoadData()
        {
            try
            {
                // If an exception occurs partway through, the ids already added stay in the lists
                // and are shown.
                foreach (int lId in _action.GetTargetIds(ActionTargetType.Article))
                    _articles.Add(new SubscriptionActionTargetRow { ItemId = lId });
                foreach (int lId in _action.GetTargetIds(ActionTargetType.Activity))
                    _activities.Add(new SubscriptionActionTargetRow { ItemId = lId });
            }
            catch (Exception lEx)
            {
                DebugLog.Warn("actiedoelen: laden: " + lEx, "Actions");
                MessageDialog.Warn(this, lEx.Message);
            }
            // ShowRows runs outside the try block, so the window still renders after a load
            // failure.
            ShowRows();
        }

        private void SetCounts()
        {
            // The label shows the name and its count, for example "Artikels (3)".
            _articleTab.Content = $"{T.Or("lblArticles", "Artikels")} ({_articles.Count})";
            _activityTab.Content = $"{T.Or("LBLPLANNERPROGRAMS", "Activiteiten")} ({_activities.Count})";
        }

        private void ShowRows()
        {
            SetCounts();
            bool lActivity = ActivityTabOpen;
            _card.Title = lActivity ? T.Or("lblActivity", "Activiteit") : T.Or("lblarticle", "Artikel");
            // Every call discards all rows and recreates the combos, so no control state survives
            // a tab switch or an edit.
            _rows.Children.Clear();
            var lRows = CurrentRows;
            _empty.Text = lActivity
                ? T.Or("lblNoActivityTargets", "Geen activiteiten: de code geldt voor alle activiteiten.")
                : T.Or("lblNoArticleTargets", "Geen artikels: de code geldt voor alle artikels.");
            _empty.Visibility = lRows.Count == 0 ? Visibility.Visible : Visibility.Collapsed;

            var lSource = CurrentSource;
            // Activities are matched on program_id but displayed by set_id; articles are matched
            // on item_id and displayed by pos_name.
            string lValueField = lActivity ? "program_id" : "item_id";
            string lDisplayField = lActivity ? "set_id" : "pos_name";
            foreach (var lRow in lRows)
            {
                // If ItemId is not found in the source, the combo shows no selection and the row
                // keeps its id.
                var lCombo = new ComboBox
                {
                    ItemsSource = lSource,
                    SelectedValuePath = lValueField,
                    DisplayMemberPath = lDisplayField,
                    SelectedValue = lRow.ItemId
                };
                lCombo.SetResourceReference(FrameworkElement.StyleProperty, "ConfigCombo");
                // The handlers capture this per-row object, so each combo and delete button acts
                // on its own entry.
                var lTarget = lRow;
                // The handler is attached after SelectedValue is set, so the initial selection
                // does not count as a change.
                lCombo.SelectionChanged += delegate
                {
                    // A null or non-int value is ignored, and choosing the same id again does not
                    // mark the window as changed.
                    if (lCombo.SelectedValue is int lId && lId != lTarget.ItemId)
                    {
                        lTarget.ItemId = lId;
                        _changed = true;
                    }
                };
                var lDelete = ConfigCode.IconButton(PackIconLucideKind.Trash2,
                    T.Or("btndelete", "Verwijderen"), null);
                lDelete.Margin = new Thickness(8, 0, 0, 0);
                lDelete.Click += delegate { RemoveRow(lTarget); };
                var lLine = new DockPanel { Margin = new Thickness(16, 6, 12, 6) };
                DockPanel.SetDock(lDelete, Dock.Right);
                lLine.Children.Add(lDelete);
                lLine.Children.Add(lCombo);
                _rows.Children.Add(lLine);
            }
        }

        /// <summary>
        /// Picks the first source row, in view order, whose id is not yet in the current list. For
        /// example, with used ids {5} and view ids 5, 7, 9, it adds 7. It does nothing when the
        /// source is null or empty, or when every id is already used.
        /// </summary>
        private void Add()
        {
            var lSource = CurrentSource;
            string lValueField = ActivityTabOpen ? "program_id" : "item_id";
            if (lSource == null || lSource.Count == 0) return;
            var lUsed = new HashSet<int>(CurrentRows.Select(r => r.ItemId));
            int? lId = null;
            foreach (DataRowView lView in lSource)
                if (lView[lValueField] is int lCandidate && !lUsed.Contains(lCandidate))
                {
                    lId = lCandidate;
                    break;
                }
            if (!lId.HasValue) return;

            CurrentRows.Add(new SubscriptionActionTargetRow { ItemId = lId.Value });
            _changed = true;
            ShowRows();
            // The new entry was appended last and ShowRows keeps list order, so the last DockPanel
            // is the new row.
            if (_rows.Children.Count > 0
                && _rows.Children[_rows.Children.Count - 1] is DockPanel lLine)
            {
                lLine.BringIntoView();
                lLine.Children.OfType<ComboBox>().FirstOrDefault()?.Focus();
            }
        }

        /// <summary>
        /// Removal is by reference, so only this row goes, even if another row has the same id.
        /// </summary>
        private void RemoveRow(SubscriptionActionTargetRow aRow)
        {
            CurrentRows.Remove(aRow);
            _changed = true;
            ShowRows();
        }

        /// <summary>
        /// Searches the view linearly for the matching id; if the source is null or the id is not
        /// found, it returns the number itself, for example "42" for 42.
        /// </summary>
        private static string NameOf(DataView aSource, string aValue, string aDisplay, int aId)
        {
            if (aSource != null)
                foreach (DataRowView lView in aSource)
                    if (lView[aValue] is int lId && lId == aId)
                        return Convert.ToString(lView[aDisplay]);
            return aId.ToString();
        }

        private void Save()
        {
            // The window closes only after a successful Persist; _closeConfirmed is set first so
            // Window_Closing does not ask again.
            if (!Persist()) return;
            _closeConfirmed = true;
            Close();
        }

        private bool Persist()
        {
            // Each tuple pairs a list with whether it belongs to the activity tab. Articles are
            // checked first, so when both lists contain duplicates, only the article duplicate is
            // reported.
            foreach (var lGroup in new[] { (_articles, false), (_activities, true) })
            {
                // Duplicates can arise because a combo may be set to an id that another row
                // already uses.
                var lDuplicate = lGroup.Item1.GroupBy(r => r.ItemId).FirstOrDefault(g => g.Count() > 1);
                if (lDuplicate == null) continue;
                // Naar het tabblad zetten waarvan het is, zodat de gebruiker de dubbele ziet.
                (lGroup.Item2 ? _activityTab : _articleTab).IsChecked = true;
                string lName = lGroup.Item2
                    ? NameOf(_sets, "program_id", "set_id", lDuplicate.Key)
                    : NameOf(_posItems, "item_id", "pos_name", lDuplicate.Key);
                MessageDialog.Warn(this, string.Format(T.Or("msgTargetTwice",
                    "'{0}' staat er meer dan één keer in."), lName));
                return false;
            }
            try
            {
                // Articles are written before activities; an exception in either call is shown to
                // the user and keeps the window open.
                _action.SetTargetIds(ActionTargetType.Article, _articles.Select(r => r.ItemId));
                _action.SetTargetIds(ActionTargetType.Activity, _activities.Select(r => r.ItemId));
            }
            catch (Exception lEx)
            {
                DebugLog.Warn("actiedoelen: opslaan: " + lEx, "Actions");
                MessageDialog.Warn(this, lEx.Message);
                return false;
            }
            Saved = true;
            return true;
        }

        private void Window_Closing(object sender, CancelEventArgs e)
        {
            // Without changes, or after a confirmed save, the window closes without asking.
            if (_closeConfirmed || !_changed) return;
            bool? lResult = MessageDialog.AskChoice(this, T.Or("msgSaveChanges", "Wijzigingen opslaan?"), null,
                T.Or("btnSave", "Opslaan"), T.Or("btnDontSave", "Niet opslaan"));
            // A null answer means the dialog was dismissed, so closing is cancelled; true saves,
            // and a failed Persist also cancels; false discards the changes and closes.
            if (!lResult.HasValue || (lResult.GetValueOrDefault() && !Persist()))
            {
                e.Cancel = true;
                return;
            }
            _closeConfirmed = true;
        }
    }
}
