/*
 * Builds in code a window that lists the user's clubs, each with a switch that links a payment
 * method to that club. Load gathers the owner ids already linked to the method and the user's club
 * rows. ShowRows then turns them into PayMethodClubRow items whose Include is bound two ways to a
 * switch. Toggling a switch outside of loading marks the window edited and dirty, and Save
 * replaces all links of the method with the checked clubs and closes. Closing an edited, unsaved
 * window asks whether to save first.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Threading;
using Drabezo.TorveNo.BusinessLayer;
using Drabezo.TorveNo.DataLayer;

namespace TorveNo
{
    // Club-koppeling per betaalwijze: één rij per club.
    // Aanvinken = koppelen, uitvinken = ontkoppelen.
    public sealed class PayMethodClubRow : ObservableObject
    {
        private bool _include;
        public int OwnerId { get; set; }
        public string Name { get; set; }
        /// <summary>
        /// The row's switch binds to this value two ways in ShowRows, and Save reads it to decide
        /// which owner ids to link.
        /// </summary>
        public bool Include
        {
            get { return _include; }
            set { Set(ref _include, value); }
        }
    }

    /// <summary>Clubs (owners) per betaalwijze koppelen/ontkoppelen — solo venster.</summary>
    internal sealed class PayMethodClubsWindow : ConfigWindow
    {
        private readonly PayMethod _pay;
        private Button _save;
        private StackPanel _rowsPanel;
        private List<PayMethodClubRow> _rows = new List<PayMethodClubRow>();
        /// <summary>
        /// _loading mutes MarkEdited while ShowRows builds the switches, _edited records a user
        /// change, and _saving lets the window close without the save prompt after a successful
        /// Save.
        /// </summary>
        private bool _loading;
        private bool _edited;
        private bool _saving;

        public PayMethodClubsWindow(Window aOwner, ConnectedUser aUser, int aPayId)
        {
            _pay = new PayMethod(aUser, aPayId);
            Owner = aOwner;
            if (aOwner == null) WindowStartupLocation = WindowStartupLocation.CenterScreen;
            // A failing icon lookup is swallowed, and the window keeps its default icon.
            try { Icon = AppIcons.Source("PosConfig/money.png", null); }
            catch { }

            // With no description, the title is just the clubs label; otherwise it is the
            // description and the lowercased label joined by a middle dot.
            Title = string.IsNullOrWhiteSpace(_pay.Description)
                        ? T.Or("lblClubs", "Clubs")
                        : _pay.Description + " · " + T.Or("lblclubs", "clubs").ToLower();

            BuildUi();
            Load(aUser);

            // SaveRequested saves only while the save button is enabled, which MarkEdited ensures
            // after an edit.
            SaveRequested += () => { if (_save.IsEnabled) Save(); };
            Closing += Window_Closing;
            PreviewKeyDown += (s, e) =>
            {
                // Escape goes through Close and therefore through Window_Closing, which may still
                // ask to save.
                if (e.Key == System.Windows.Input.Key.Escape) { e.Handled = true; Close(); }
            };
        }

        /// <summary>Achtergrond van de body = CardGridHeader.</summary>
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            var body = GetTemplateChild("body") as Border;
            // If the template has no body part, the background is left alone.
            if (body != null) body.SetResourceReference(Border.BackgroundProperty, "CardGridHeader");
        }

        private void BuildUi()
        {
            Width = 600; Height = 500;
            MinWidth = 480; MinHeight = 340;
            ResizeMode = ResizeMode.CanResize;
            ContentScrolls = false;

            var cmd = new StackPanel { Orientation = Orientation.Horizontal };
            _save = ConfigCode.Primary("btnSaveAndClose", "Opslaan en sluiten");
            _save.Click += (s, e) => Save();
            cmd.Children.Add(_save);
            var cancel = ConfigCode.TextButton(T.Or("btnNeoCancel", "Annuleren"));
            cancel.Click += (s, e) => Close();
            cmd.Children.Add(cancel);
            CommandBar = cmd;

            var content = new DockPanel();

            /* Uitleg: zonder vinkjes mag de betaalwijze in alle clubs. */
            var hint = new Border
            {
                CornerRadius = new CornerRadius(8),
                Padding = new Thickness(12, 9, 12, 9),
                Margin = new Thickness(0, 12, 0, 0)
            };
            hint.SetResourceReference(Border.BackgroundProperty, "ChipBlueBg");
            var hintRow = new DockPanel();
            var hintIcon = new MahApps.Metro.IconPacks.PackIconLucide
            {
                Kind = MahApps.Metro.IconPacks.PackIconLucideKind.Info,
                Width = 14, Height = 14,
                Margin = new Thickness(0, 1, 8, 0),
                VerticalAlignment = VerticalAlignment.Top
            };
            hintIcon.SetResourceReference(Control.ForegroundProperty, "ChipBlueText");
            hintRow.Children.Add(hintIcon);
            var hintText = new TextBlock
            {
                Text = T.Or("lblPayNoClubsIsAllClubs", "Niets aangevinkt = beschikbaar in alle clubs."),
                FontSize = 12.5,
                TextWrapping = TextWrapping.Wrap
            };
            hintText.SetResourceReference(TextBlock.ForegroundProperty, "ChipBlueText");
            hintRow.Children.Add(hintText);
            hint.Child = hintRow;
            // The hint is docked at the bottom before the card is added, so the card, as the last
            // child, fills the space above it.
            DockPanel.SetDock(hint, Dock.Bottom);
            content.Children.Add(hint);

            var card = new Border
            {
                BorderThickness = new Thickness(1),
                CornerRadius = new CornerRadius(10)
            };
            card.SetResourceReference(Border.BackgroundProperty, "CardGridRow");
            card.SetResourceReference(Border.BorderBrushProperty, "CardGridBorder");
            RoundedClip.SetRadius(card, 10);

            var list = new DockPanel();
            var head = new Border();
            head.SetResourceReference(FrameworkElement.StyleProperty, "SettingsTableHead");
            head.Child = RowGrid(HeadText(T.Or("tabaccess", "Toegang")), HeadText(T.Or("lblclubname", "Club")));
            // The header is docked on top and the ScrollViewer fills the rest, so the header stays
            // in place while the rows scroll.
            DockPanel.SetDock(head, Dock.Top);
            list.Children.Add(head);

            _rowsPanel = new StackPanel();
            list.Children.Add(new ScrollViewer { Content = _rowsPanel, VerticalScrollBarVisibility = ScrollBarVisibility.Auto, Focusable = false });

            card.Child = list;
            content.Children.Add(card);
            Content = content;
        }

        private static TextBlock HeadText(string aText)
        {
            var t = new TextBlock { Text = aText.ToUpper() };
            t.SetResourceReference(FrameworkElement.StyleProperty, "SettingsTableHeadText");
            return t;
        }

        private static Grid RowGrid(UIElement aFirst, UIElement aSecond)
        {
            // The fixed 80-pixel first column holds the switch or its header, and the star column
            // holds the name, so the header and the rows line up.
            var g = new Grid
            {
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = new GridLength(80) },
                    new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) }
                },
                Children = { aFirst }
            };
            Grid.SetColumn(aSecond, 1);
            g.Children.Add(aSecond);
            return g;
        }

        private void Load(ConnectedUser aUser)
        {
            // Each of the two reads below has its own catch: a failure is logged and whatever was
            // gathered is still shown, so a failed link read leaves every switch off.
            var linked = new HashSet<int>();
            try
            {
                foreach (DLGeneral.STPAYOWNERRow r in _pay.Clubs.Rows)
                    if (r.RowState != DataRowState.Deleted) linked.Add(r.owner_id);
            }
            catch (Exception ex) { DebugLog.Warn("betaalwijze clubs: " + ex.Message, "Pos"); }

            var list = new List<PayMethodClubRow>();
            try
            {
                foreach (DataRow row in aUser.Clubs.GetData(false).Rows)
                {
                    // Deleted rows and rows without an owner are skipped, and a club whose owner
                    // id is in the linked set starts with its switch on.
                    if (row.RowState == DataRowState.Deleted || row["owner"] == DBNull.Value) continue;
                    int ownerId = Convert.ToInt32(row["owner"]);
                    list.Add(new PayMethodClubRow
                    {
                        OwnerId = ownerId,
                        Name = Convert.ToString(row["name"]),
                        Include = linked.Contains(ownerId)
                    });
                }
            }
            catch (Exception ex) { DebugLog.Warn("betaalwijze clubs: " + ex.Message, "Pos"); }

            ShowRows(list);
        }

        private void ShowRows(List<PayMethodClubRow> aRows)
        {
            _loading = true;
            _rows = aRows;
            // The rows are rebuilt from scratch, so calling this again replaces the previous list
            // and its switches.
            _rowsPanel.Children.Clear();
            bool first = true;
            foreach (var row in _rows)
            {
                var toggle = new CheckBox { ToolTip = row.Name };
                toggle.SetResourceReference(FrameworkElement.StyleProperty, "ConfigSwitch");
                toggle.SetBinding(ToggleButton.IsCheckedProperty,
                                  new System.Windows.Data.Binding("Include") { Source = row, Mode = System.Windows.Data.BindingMode.TwoWay });
                // Both Checked and Unchecked mark the window edited, but MarkEdited ignores them
                // while _loading is set.
                toggle.Checked += (s, e) => MarkEdited();
                toggle.Unchecked += (s, e) => MarkEdited();

                var name = new TextBlock { Text = row.Name };
                name.SetResourceReference(FrameworkElement.StyleProperty, "SettingsCellText");

                var r1 = new Border { Child = RowGrid(toggle, name) };
                r1.SetResourceReference(FrameworkElement.StyleProperty, "SettingsTableRow");
                // The first row drops the row style's border thickness.
                if (first) r1.BorderThickness = new Thickness(0);
                first = false;
                _rowsPanel.Children.Add(r1);
            }
            _loading = false;
        }

        private void MarkEdited()
        {
            if (_loading) return;
            _edited = true;
            _save.IsEnabled = true;
            RecordState = ConfigRecordState.Dirty;
        }

        private void Save()
        {
            try
            {
                // Save replaces the links rather than comparing them: every link is removed, then
                // each included owner id is added again, so with nothing checked no link remains.
                _pay.RemoveAllClubs();
                foreach (var row in _rows.Where(x => x.Include))
                    _pay.AddClub(row.OwnerId);
            }
            catch (Exception ex)
            {
                DebugLog.Warn("betaalwijze clubs: opslaan: " + ex, "Pos");
                MessageDialog.Warn(this, ex.Message, null);
                return;  // onopgeslagen: venster open laten
            }
            // _saving makes Window_Closing let the following Close through without asking.
            _saving = true;
            Close();
        }

        private void Window_Closing(object sender, CancelEventArgs e)
        {
            // There is nothing to ask when no switch was changed or when the close comes from a
            // successful Save.
            if (_saving || !_edited) return;
            var choice = MessageDialog.AskChoice(this,
                T.Or("msgSaveChanges", "Wijzigingen opslaan?"),
                null,
                T.Or("btnSave", "Opslaan"),
                T.Or("btnDontSave", "Niet opslaan"));
            // A null choice means the dialog was dismissed, and the window stays open.
            if (choice == null) { e.Cancel = true; return; }
            if (choice == true)
            {
                // Opslaan sluit het venster zelf; bij een fout blijft het open.
                e.Cancel = true;
                // WPF does not allow Close while the window is already closing, so Save is posted
                // to run after this handler returns. Choosing not to save lets the close proceed
                // and drops the edits.
                Dispatcher.BeginInvoke(new Action(Save), DispatcherPriority.Input);
            }
        }
    }
}
