/*
 * Shows the bar locations as a WPF DataGrid bound to the DataTable that a PosRooms instance loads.
 * Name, size, club and background are edited straight in that table, and nothing reaches the
 * database until Save calls PosRooms.Update and closes the window. After every edit, SetButtons
 * asks ConfigChanges.HasRealChanges whether the table really differs, and that answer drives the
 * save button, the record state and the close prompt. Background pictures are set through a
 * PosRoom wrapper around the typed row, after resizing. The PosRooms instance is registered on the
 * connected user while the window is open and cleared again when it closes.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;
using Drabezo.TorveNo.BusinessLayer;
using Drabezo.TorveNo.DataLayer;
using Image = System.Drawing.Image;
using Size = System.Drawing.Size;

namespace TorveNo {

    /// <summary>
    /// De barlocaties: een grid met omschrijving, maat (breedte/hoogte in px),
    /// club en achtergrond, met opslaan, toevoegen en verwijderen.
    /// De eerste locatie kan niet verwijderd worden.
    /// </summary>
    internal sealed class BarRoomWindow : ConfigWindow {
        /// <summary>
        /// Applied as the fixed row height of every grid row in BuildGrid, so all rows get the same
        /// height whatever the picture column holds.
        /// </summary>
        private const double RowImageHeight = 60.0;

        /// <summary>
        /// Used for the picture work and the club list, and cleared of its PosRooms registration in
        /// the Closed handler.
        /// </summary>
        private ConnectedUser _user;
        private PosRooms _rooms;
        private DataGrid _grid;
        private Button _save;
        private Button _remove;
        /// <summary>
        /// The table that PosRooms.GetData returns; its DefaultView is the grid's ItemsSource, so
        /// grid edits land directly in these rows.
        /// </summary>
        private DataTable _table;
        /// <summary>
        /// Kept so Add can put the current cell on the name column of a new row.
        /// </summary>
        private DataGridTextColumn _name;
        /// <summary>
        /// The two size columns are kept so IsSizeColumn can recognise them by reference.
        /// </summary>
        private DataGridTemplateColumn _width;
        private DataGridTemplateColumn _height;
        /// <summary>
        /// Copy of the last SetButtons result; Window_Closing reads it to decide whether to ask
        /// about saving.
        /// </summary>
        private bool _edited;
        /// <summary>
        /// Set by Save just before it calls Close, so Window_Closing does not prompt a second time.
        /// </summary>
        private bool _saving;

        /// <summary>
        /// Of er sinds het openen effectief opgeslagen werd. Annuleren, sluiten
        /// of negeren laat dit op <c>false</c>.
        /// </summary>
        public bool Saved { get; private set; }

        /// <summary>
        /// The order matters: _rooms must exist before BuildUi, because the subtitle is built from
        /// it, and Bind needs the grid that BuildUi creates.
        /// </summary>
        public BarRoomWindow(Window aOwner, ConnectedUser aUser) {
            _user = aUser;
            PosStockUi.Setup(this, aOwner, 820, 520, 640, 380,
                "pack://application:,,,/Resources/Settings/preferences.ico");
            ConfigCode.UseConfigLook(this);
            _rooms = new PosRooms(aUser);
            // Registers the room list on the user for as long as the window is open; the Closed
            // handler sets it back to null.
            aUser.PosRooms = _rooms;
            string title = PosStockUi.ScreenTitle(_rooms, T.Or("lblLocation", "Locaties"));
            // Adds a "Bar " prefix unless the title already starts with "Bar" in any case:
            // "Locaties" becomes "Bar Locaties", while "Barlocaties" stays as it is.
            Title = title.StartsWith("Bar", StringComparison.OrdinalIgnoreCase) ? title : "Bar " + title;
            BuildUi();
            Bind();

            // The save request is ignored while the save button is disabled, that is when
            // SetButtons found no real changes.
            SaveRequested += delegate { if (_save.IsEnabled) Save(); };
            AddRequested += Add;
            Closing += Window_Closing;
            // Any exception from clearing the registration is swallowed, so closing always
            // completes.
            Closed += delegate { try { _user.PosRooms = null; } catch { } };
        }

        public override void OnApplyTemplate() {
            base.OnApplyTemplate();
            // The template part may be missing, so the background resource is only set when a
            // Border named "body" is found.
            Border body = this.GetTemplateChild("body") as Border;
            if (body != null)
                body.SetResourceReference(Border.BackgroundProperty, "CardGridHeader");
        }

        private void BuildUi() {
            // The grid is placed in a card that fills the DockPanel, with no outer scrolling of
            // the content.
            ContentScrolls = false;
            _grid = PosStockUi.Grid();
            StackPanel bar = new StackPanel { Orientation = Orientation.Horizontal };
            _save = ConfigCode.Primary("btnSaveAndClose", "Opslaan en sluiten");
            _save.Click += delegate { Save(); };
            bar.Children.Add(_save);
            bar.Children.Add(ConfigCode.Sep());
            Button add = ConfigCode.Add(null, true);
            add.Click += delegate { Add(); };
            bar.Children.Add(add);
            _remove = ConfigCode.Delete();
            // Stays disabled until the grid's SelectionChanged handler sees a selected
            // DataRowView.
            _remove.IsEnabled = false;
            _remove.Click += delegate { Remove(); };
            bar.Children.Add(_remove);
            CommandBar = bar;

            BuildGrid();
            DockPanel outer = new DockPanel();
            TextBlock sub = ConfigCode.Subtitle(_rooms);
            sub.Margin = new Thickness(2,0,2,10);
            DockPanel.SetDock(sub,Dock.Top);
            outer.Children.Add(sub);
            TextBlock note = ConfigCode.Note(T.Or("lblBarRoomHint", "Maat in px. De eerste locatie kan niet weg. Tafels teken je in het tafelplan."));
            note.Margin = new Thickness(2,10,2,0);
            note.TextWrapping = TextWrapping.Wrap;
            DockPanel.SetDock(note,Dock.Bottom);
            outer.Children.Add(note);
            // Added last, so with DockPanel's default last-child fill the grid card takes all
            // space between the subtitle and the note.
            outer.Children.Add(ConfigCode.GridCard(_grid));
            Content = outer;
        }

        private void BuildGrid() {
            _grid.RowHeight = RowImageHeight;
            _grid.PreviewTextInput += Grid_PreviewTextInput; // maat-kolommen: enkel cijfers
            _grid.CellEditEnding += Grid_CellEditEnding;
            // Only a real DataRowView enables delete; a selection of anything else, or no
            // selection, disables it.
            _grid.SelectionChanged += delegate { _remove.IsEnabled = _grid.SelectedItem is DataRowView; };
            // Catches clicks from any button inside the grid, including those in the picture
            // column; Grid_PictureClick filters them by their Tag.
            _grid.AddHandler(ButtonBase.ClickEvent, new RoutedEventHandler(Grid_PictureClick));

            Style wrap = new Style(typeof(TextBlock));
            wrap.Setters.Add(new Setter(FrameworkElement.VerticalAlignmentProperty, VerticalAlignment.Center));
            _name = new DataGridTextColumn {
                Header = T.Or("lbldescription", "Omschrijving"),
                Binding = new Binding("[room_name]") { UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged },
                Width = new DataGridLength(1, DataGridLengthUnitType.Star),
                MinWidth = 220,
                ElementStyle = wrap
            };
            _grid.Columns.Add(_name);
            _width = SizeColumn(T.Or("lblwidth", "Breedte"), "width");
            _grid.Columns.Add(_width);
            // The height column is bound to the "length" field, while the width column uses
            // "width".
            _height = SizeColumn(T.Or("lblheight", "Hoogte"), "length");
            _grid.Columns.Add(_height);
            // De club-kolom: enkel bij meer dan één club.
            if (!IsSingleClub()) _grid.Columns.Add(ClubColumn());
            // The picture column comes from BarGroupWindow, bound to the "background" field and
            // 130 wide.
            _grid.Columns.Add(BarGroupWindow.PictureColumn(
                T.Or("LBLBACKGROUND", "Achtergrond"), "background", 130.0));
        }

        /// <summary>Een tenant met één club: dan valt de club-kolom in het grid weg.</summary>
        private bool IsSingleClub() {
            // If the club check throws, the window acts as if there is a single club and leaves
            // the club column out.
            try { return _user.IsSingleClub; } catch { return true; }
        }

        /// <summary>Rij 0 = alle clubs (owner_id = 0), verdere rijen = de clubs.</summary>
        private DataGridComboBoxColumn ClubColumn() {
            // Key 0 always comes first, so rooms whose owner_id is 0 show "all clubs".
            List<KeyValuePair<int, string>> clubs = new List<KeyValuePair<int, string>> {
                new KeyValuePair<int, string>(0, T.Or("lblAllClubs", "Alle clubs"))
            };
            try {
                foreach (System.Data.DataRow cl in _user.Clubs.GetData(false).Rows) {
                    int owner = Convert.ToInt32(cl["owner"], System.Globalization.CultureInfo.InvariantCulture);
                    // Only owners above 0 are added, so a club row with owner 0 or less can never
                    // give a second key 0.
                    if (owner > 0) clubs.Add(new KeyValuePair<int, string>(owner, Convert.ToString(cl["name"], System.Globalization.CultureInfo.CurrentCulture)));
                }
            } catch (Exception ex) { DebugLog.Warn("barlocaties: clubs: " + ex.Message, "PosStock"); }
            Style edit = new Style(typeof(ComboBox));
            edit.Setters.Add(new Setter(FrameworkElement.VerticalAlignmentProperty, VerticalAlignment.Center));
            return new DataGridComboBoxColumn {
                Header = T.Or("lblclubname", "Club"),
                ItemsSource = clubs,
                SelectedValuePath = "Key",
                DisplayMemberPath = "Value",
                SelectedValueBinding = new Binding("[owner_id]") { UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged },
                SortMemberPath = "owner_id",
                Width = 170,
                ElementStyle = edit,
                EditingElementStyle = edit
            };
        }

        /// <summary>
        /// De maat-kolom (Breedte/Hoogte): links het getal, rechts de eenheid px;
        /// bewerken gebeurt in een tekstvak.
        /// </summary>
        private static DataGridTemplateColumn SizeColumn(string aHeader, string aField) {
            FrameworkElementFactory panel = new FrameworkElementFactory(typeof(DockPanel));
            panel.SetValue(FrameworkElement.VerticalAlignmentProperty, VerticalAlignment.Center);
            FrameworkElementFactory unit = new FrameworkElementFactory(typeof(TextBlock));
            unit.SetValue(TextBlock.TextProperty, "px");
            unit.SetValue(TextBlock.FontSizeProperty, 11.5);
            unit.SetValue(FrameworkElement.MarginProperty, new Thickness(5, 0, 0, 0));
            unit.SetValue(FrameworkElement.VerticalAlignmentProperty, VerticalAlignment.Center);
            unit.SetResourceReference(TextBlock.ForegroundProperty, "CardGridMuted");
            // Docked right before the number is added, so the number takes the rest of the cell
            // and is right-aligned against "px".
            unit.SetValue(DockPanel.DockProperty, Dock.Right);
            panel.AppendChild(unit);
            FrameworkElementFactory value = new FrameworkElementFactory(typeof(TextBlock));
            // One-way because the display cell only shows the value; changes go through the
            // editing TextBox.
            value.SetBinding(TextBlock.TextProperty, new Binding("[" + aField + "]") { Mode = BindingMode.OneWay });
            value.SetValue(TextBlock.TextAlignmentProperty, TextAlignment.Right);
            value.SetValue(FrameworkElement.VerticalAlignmentProperty, VerticalAlignment.Center);
            panel.AppendChild(value);

            FrameworkElementFactory editTemplate = new FrameworkElementFactory(typeof(TextBox));
            editTemplate.SetBinding(TextBox.TextProperty, new Binding("[" + aField + "]") { UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged });
            // Together with the digits-only input filter, this limits a size to at most 9999.
            editTemplate.SetValue(TextBox.MaxLengthProperty, 4);
            editTemplate.SetValue(TextBox.TextAlignmentProperty, TextAlignment.Right);
            editTemplate.SetValue(FrameworkElement.VerticalAlignmentProperty, VerticalAlignment.Center);
            // On load, the edit box takes focus and selects its text, so the first digit typed
            // replaces the old value.
            editTemplate.AddHandler(FrameworkElement.LoadedEvent, new RoutedEventHandler(delegate(object sender, RoutedEventArgs e) {
                    TextBox box = sender as TextBox;
                    if (box != null) { box.Focus(); box.SelectAll(); }
                }));
            return new DataGridTemplateColumn {
                Header = aHeader,
                CellTemplate = new DataTemplate { VisualTree = panel },
                CellEditingTemplate = new DataTemplate { VisualTree = editTemplate },
                Width = 96
            };
        }

        private void Bind() {
            // The initial SetButtons call sets the save button and record state from the freshly
            // loaded table.
            _table = _rooms.GetData(false);
            _grid.ItemsSource = _table.DefaultView;
            SetButtons();
        }

        // ------------------------------------------------------------------
        // Cel-bewerken (inline)
        // ------------------------------------------------------------------

        private bool IsSizeColumn(DataGridColumn c) { return c != null && (Object.ReferenceEquals(c, _width) || Object.ReferenceEquals(c, _height)); }

        /// <summary>Maat-kolommen: enkel cijfers.</summary>
        private void Grid_PreviewTextInput(object sender, TextCompositionEventArgs e) {
            // Marking the input handled drops a typed character that fails the digit check, but
            // only while the current column is width or height.
            if (IsSizeColumn(_grid.CurrentColumn) && !PosStockUi.IsDigits(e.Text, false)) { e.Handled = true; return; }
            // Deferred to Background priority, so the change check runs after the input has
            // reached the row.
            SetButtonsLater(); // commit Text volgt pas ná dit event
        }

        /// <summary>
        /// Ná het bewerken: een maat moet een geldig getal zijn.
        /// </summary>
        private void Grid_CellEditEnding(object sender, DataGridCellEditEndingEventArgs e) {
            // Only a commit is checked; a cancelled edit leaves the old value and needs no change
            // check.
            if (e.EditAction != DataGridEditAction.Commit) return; // ESC → annuleren
            // When the editing element is not a TextBox itself, its visual tree is searched for
            // one.
            TextBox box = e.EditingElement as TextBox ?? FindTextBox(e.EditingElement);
            if (IsSizeColumn(e.Column) && box != null) {
                int? dummy;
                // The value is rejected both when parsing fails and when parsing succeeds without
                // a value.
                if (!PosStockUi.TryNumber(box.Text, out dummy) || !dummy.HasValue) {
                    MessageDialog.Warn(this, T.Or("msgNotNumeric", "Geen geldig getal."));
                    // Cancelling the commit keeps the cell in edit mode, so the user must correct
                    // the size or press Escape.
                    e.Cancel = true;
                    return;
                }
            }
            SetButtonsLater();
        }

        /// <summary>
        /// A depth-first search that returns the first TextBox found, or null when the tree has
        /// none.
        /// </summary>
        private static TextBox FindTextBox(DependencyObject aRoot) {
            if (aRoot == null) return null;
            TextBox box = aRoot as TextBox;
            if (box != null) return box;
            for (int i = 0; i < VisualTreeHelper.GetChildrenCount(aRoot); i++) {
                TextBox found = FindTextBox(VisualTreeHelper.GetChild(aRoot, i));
                if (found != null) return found;
            }
            return null;
        }

        /// <summary>Enkel echte wijzigingen zetten de knoppen aan.</summary>
        private void SetButtons() {
            // If the change check throws, the table counts as unchanged, so saving stays disabled
            // and closing does not prompt.
            bool changed; try { changed = ConfigChanges.HasRealChanges(_table); } catch { changed = false; }
            _edited = changed;
            _save.IsEnabled = changed;
            RecordState = changed ? ConfigRecordState.Dirty : ConfigRecordState.None;
        }

        private void SetButtonsLater() {
            Dispatcher.BeginInvoke(new Action(SetButtons), DispatcherPriority.Background);
        }

        /// <summary>Na een wijziging de knoppen bijwerken.</summary>
        private void MarkEdited() { SetButtons(); }

        /// <summary>
        /// The cell is committed first so its value reaches the row view, then the row commit ends
        /// the row edit in the table.
        /// </summary>
        private void CommitEdits() {
            _grid.CommitEdit(DataGridEditingUnit.Cell, true);
            _grid.CommitEdit(DataGridEditingUnit.Row, true);
        }

        // ------------------------------------------------------------------
        // Achtergrond-foto
        // ------------------------------------------------------------------

        private void Grid_PictureClick(object sender, RoutedEventArgs e) {
            Button button = e.OriginalSource as Button;
            DataRowView row = button != null ? button.DataContext as DataRowView : null;
            if (row == null) return;
            string action = button.Tag as string;
            // Buttons with another tag are left alone and their click keeps bubbling.
            if (action != "pick" && action != "remove" && action != "adjust") return;
            // A handled click stops here, so outer handlers do not also react to the picture
            // buttons.
            e.Handled = true;
            if (action == "adjust") { AdjustBackground(row); return; }
            SetBackground(row, action == "remove");
        }

        private void SetBackground(DataRowView aRow, bool aRemove) {
            CommitEdits(); // een openstaand maat-bewerken mee opslaan
            DLPos.STPOSROOMRow row = aRow.Row as DLPos.STPOSROOMRow;
            if (row == null) return;
            // The PosRoom wrapper writes the picture into the grid row itself, which the change
            // check then picks up.
            PosRoom room = new PosRoom(_user, row);
            if (aRemove) {
                room.BackgroundImage = null;
            } else {
                string path = PosStockUi.PickPicture(this, null);
                // A cancelled file choice returns before anything changes, so the record state
                // stays as it was.
                if (path == null) return;
                Mouse.OverrideCursor = Cursors.Wait;
                try {
                    // The loaded picture is scaled to fit inside ImageMaxSize by ImageMaxSize, and
                    // both images are disposed once the property has been set.
                    using (Image raw = PosStockUi.LoadImage(path)) using (Image thumb = ClubUtilities.ResizeImage(raw, new Size(PosRoom.ImageMaxSize, PosRoom.ImageMaxSize))) room.BackgroundImage = thumb;
                } catch (Exception ex) {
                    Mouse.OverrideCursor = null;
                    DebugLog.Warn("barlocatie: achtergrond: " + ex.Message, "PosStock");
                    MessageDialog.Warn(this, ex.Message);
                    return;
                } finally {
                    Mouse.OverrideCursor = null;
                }
            }
            // Refreshing the items makes the picture column show the new or removed picture.
            _grid.Items.Refresh(); // de foto achter de rij; nog NIET in de database tot Opslaan
            MarkEdited();
        }

        /// <summary>
        /// Achtergrond bijstellen: het opgeslagen beeld opnieuw uitsnijden
        /// (RecordPhotoWindow.CropImage), dan verkleinen; pas bij Opslaan
        /// wordt het weggeschreven.
        /// </summary>
        private void AdjustBackground(DataRowView aRow) {
            CommitEdits(); // een openstaand maat-bewerken mee opslaan
            DLPos.STPOSROOMRow row = aRow.Row as DLPos.STPOSROOMRow;
            if (row == null) return;
            // Adjusting needs a stored picture; a row with no or empty background data is left
            // unchanged.
            byte[] blob = aRow["background"] as byte[];
            if (blob == null || blob.Length == 0) return;
            Image source;
            try {
                // The stored bytes are decoded and passed to the crop dialog, which returns the
                // cropped image or null.
                using (MemoryStream memory = new MemoryStream(blob)) using (Image raw = Image.FromStream(memory)) source = RecordPhotoWindow.CropImage(this, raw, null);
            } catch (Exception ex) {
                DebugLog.Warn("barlocatie: achtergrond aanpassen: " + ex.Message, "PosStock");
                MessageDialog.Warn(this, ex.Message);
                return;
            }
            if (source == null) return; // geannuleerd
            // The cropped image is scaled the same way as a newly chosen picture, and both images
            // are disposed afterwards.
            using (source)
            using (Image thumb = ClubUtilities.ResizeImage(source, new Size(PosRoom.ImageMaxSize, PosRoom.ImageMaxSize)))
                new PosRoom(_user, row).BackgroundImage = thumb;
            _grid.Items.Refresh();
            MarkEdited();
        }

        // ------------------------------------------------------------------
        // Commandbar
        // ------------------------------------------------------------------

        private void Save() {
            // Open edits are committed first, so a value still being typed is saved as well.
            CommitEdits();
            try {
                // If the update fails, the error is shown and the window stays open with all edits
                // kept.
                _rooms.Update();
            } catch (Exception ex) {
                DebugLog.Warn("barlocaties: opslaan: " + ex, "PosStock");
                MessageDialog.Warn(this, ex.Message);
                return;
            }
            // Saved, _saving and the record state are set before Close, so Window_Closing returns
            // at once and does not prompt.
            Saved = true;
            _saving = true; // Closing niet opnieuw laten vragen
            RecordState = ConfigRecordState.None;
            Close();
        }

        /// <summary>Een nieuwe locatie toevoegen en meteen de omschrijving bewerken.</summary>
        private void Add() {
            try {
                CommitEdits();
                // The new row is taken to be the last row of the default view.
                _rooms.AddNew();
                DataRowView view = _table.DefaultView.Cast<DataRowView>().LastOrDefault();
                if (view != null) {
                    _grid.SelectedItem = view;
                    _grid.ScrollIntoView(view);
                    _grid.CurrentCell = new DataGridCellInfo(view, _name);
                    _grid.Focus();
                    // BeginEdit is deferred to Background priority, so it runs after the grid has
                    // handled the new selection, current cell and focus.
                    Dispatcher.BeginInvoke(new Action(delegate { _grid.BeginEdit(); }), DispatcherPriority.Background);
                }
                MarkEdited();
            } catch (Exception ex) {
                DebugLog.Warn("barlocaties: toevoegen: " + ex, "PosStock");
                MessageDialog.Warn(this, ex.Message);
            }
        }

        private void Remove() {
            try {
                CommitEdits();
                DataRowView view = _grid.SelectedItem as DataRowView;
                if (view == null) return;
                int id;
                // A room_id that is not an integer ends the removal without a message.
                if (!int.TryParse(Convert.ToString(view["room_id"], System.Globalization.CultureInfo.InvariantCulture), out id)) return;
                // Delete returns false for a room it refuses to remove, and the warning explains
                // that this is the first location.
                if (_rooms.Delete(id)) {
                    DataRowView last = _table.DefaultView.Cast<DataRowView>().LastOrDefault();
                    // After a removal the last remaining row is selected, so the delete button
                    // stays usable.
                    if (last != null) { _grid.SelectedItem = last; _grid.ScrollIntoView(last); }
                    MarkEdited();
                } else {
                    MessageDialog.Warn(this, T.Or("msgFirstBarRoomCannotDelete", "De eerste locatie kan niet verwijderd worden: nieuwe tafels komen daar standaard in."));
                }
            } catch (Exception ex) {
                DebugLog.Warn("barlocaties: verwijderen: " + ex, "PosStock");
                MessageDialog.Warn(this, ex.Message);
            }
        }

        // ------------------------------------------------------------------
        // Sluiten
        // ------------------------------------------------------------------

        private void Window_Closing(object sender, CancelEventArgs e) {
            if (_saving) return; // Opslaan sluit zelf – niet opnieuw vragen.
            // Commit and recount first, so an edit box that is still open counts as a change.
            CommitEdits(); // een openstaand bewerkvak meetellen
            SetButtons();
            // With no real changes the window closes without asking.
            if (!_edited) return;
            bool? answer = MessageDialog.AskChoice(this, T.Or("msgSaveChanges", "Wijzigingen opslaan?"), null,
                T.Or("btnSave", "Opslaan"),
                T.Or("btnDontSave", "Niet opslaan"));
            // A null answer is taken as cancel and keeps the window open with its edits.
            if (answer == null) { e.Cancel = true; return; } // annuleren
            if (answer.Value) {
                // Save is posted instead of called, because WPF does not allow Close while Closing
                // is still running; a successful Save then sets _saving and closes again.
                e.Cancel = true; // eerst opslaan; Save sluit daarna zelf het venster
                // A "don't save" answer leaves e.Cancel false, so the window closes, discards the
                // edits and leaves Saved false.
                Dispatcher.BeginInvoke(new Action(Save), DispatcherPriority.Input);
            }
        }
    }
}
