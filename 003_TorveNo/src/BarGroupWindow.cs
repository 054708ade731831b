/*
 * A settings window for the groups shown as colored buttons at the top of the till: each row of a
 * grid edits a group's name, color and picture, and a last column shows how the button will look.
 * The grid is bound to the default view of a DataTable from PosGroups, and every edit (typing,
 * palette choice, picture pick, crop or removal) ends in SetButtons, which asks ConfigChanges
 * whether the table really changed and enables Save to match. Picture buttons inside the cells do
 * not get their own handlers: one routed Click handler on the grid reads each button's Tag and
 * calls SetPicture or AdjustPicture. Save commits pending cell edits, calls PosGroups.Update and
 * closes, and Window_Closing offers to save when unsaved changes remain. The file also holds a
 * small bindable row class with three notifying properties.
 */
using System;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;
using Drabezo.TorveNo.BusinessLayer;
using Drabezo.TorveNo.DataLayer;
using Drabezo.Utilities.General;
using MahApps.Metro.IconPacks;

namespace TorveNo
{
    /// <summary>"Instellingen &gt; Kassa &gt; Artikelgroepen": de kleurvlakken bovenaan de
    /// kassa. Naam, kleur en afbeelding bewerken, toevoegen en verwijderen - een
    /// bargroep die nog artikels heeft, gaat niet weg.</summary>
    internal sealed class BarGroupWindow : ConfigWindow
    {
        /// <summary>
        /// Background for the preview tile when the color value is missing or 0. It is frozen, so
        /// the one static instance can be shared by every cell.
        /// </summary>
        private static readonly System.Windows.Media.Brush NoColorTile = Frozen(System.Windows.Media.Color.FromRgb(228, 231, 235));
        /// <summary>
        /// Text brush for the preview when there is no color or the color is light; see
        /// TileTextBrush.
        /// </summary>
        private static readonly System.Windows.Media.Brush DarkText = Frozen(System.Windows.Media.Color.FromRgb(31, 41, 51));
        /// <summary>
        /// Row height for every grid row; it leaves room for the 48-high picture tile and the
        /// 50-high preview tile.
        /// </summary>
        private const double RowImageHeight = 60;

        private readonly ConnectedUser _user;
        private readonly PosGroups _groups;
        private DataGrid _grid = null!;
        private Button _save = null!;
        private Button _remove = null!;
        private DataTable _table = null!;
        private DataGridTextColumn _name = null!;
        /// <summary>
        /// Cached result of the last SetButtons call; Window_Closing reads it to decide whether to
        /// ask about saving.
        /// </summary>
        private bool _edited;
        /// <summary>
        /// Set by Save just before it calls Close, so Window_Closing lets the window go without
        /// asking again.
        /// </summary>
        private bool _saving;

        /// <summary>True nadat een wijziging is opgeslagen.</summary>
        public bool Saved { get; private set; }

        /// <summary>
        /// BuildUi must run before Bind, because Bind sets the grid's ItemsSource and SetButtons
        /// writes to _save. The SaveRequested handler checks _save.IsEnabled, so the save shortcut
        /// does nothing while there are no real changes.
        /// </summary>
        public BarGroupWindow(System.Windows.Window aOwner, ConnectedUser aUser)
        {
            _user = aUser;
            PosStockUi.Setup(this, aOwner, 820, 600, 640, 380, "pack://application:,,,/Resources/Settings/preferences.ico");
            ConfigCode.UseConfigLook(this);
            _groups = new PosGroups(aUser);
            Title = PosStockUi.ScreenTitle(_groups, T.Or("lblBarGroup", "Artikelgroepen"));
            BuildUi();
            Bind();
            SaveRequested += () => { if (_save.IsEnabled) Save(); };
            AddRequested += Add;
            Closing += Window_Closing;
        }

        // ---------------------------------------------------------------- opbouw

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            if (GetTemplateChild("body") is Border lBody)
                lBody.SetResourceReference(Border.BackgroundProperty, "CardGridHeader");
        }

        private void BuildUi()
        {
            ContentScrolls = false;
            _grid = PosStockUi.Grid();

            var lBar = new StackPanel { Orientation = Orientation.Horizontal };
            _save = ConfigCode.Primary("btnSaveAndClose", "Opslaan en sluiten");
            _save.Click += (s, e) => Save();
            lBar.Children.Add(_save);
            lBar.Children.Add(ConfigCode.Sep());
            var lAdd = ConfigCode.Add();
            lAdd.Click += (s, e) => Add();
            lBar.Children.Add(lAdd);
            _remove = ConfigCode.Delete();
            // Stays disabled until the grid's selection is a data row (see the SelectionChanged
            // handler in BuildGrid).
            _remove.IsEnabled = false;
            _remove.Click += (s, e) => Remove();
            lBar.Children.Add(_remove);
            CommandBar = lBar;

            BuildGrid();

            // DockPanel fills its last child by default, so the subtitle sits on top, the hint at
            // the bottom and the grid card takes the rest.
            var lHost = new DockPanel();
            var lSubtitle = ConfigCode.Subtitle(_groups);
            lSubtitle.Margin = new Thickness(2, 0, 2, 10);
            DockPanel.SetDock(lSubtitle, Dock.Top);
            lHost.Children.Add(lSubtitle);
            var lHint = ConfigCode.Note(T.Or("lblBarGroupHint", "Kleur = palet · afbeelding = klik · KNOP = voorbeeld aan de kassa. Een groep met artikels kan niet weg."));
            lHint.Margin = new Thickness(2, 10, 2, 0);
            lHint.TextWrapping = TextWrapping.Wrap;
            DockPanel.SetDock(lHint, Dock.Bottom);
            lHost.Children.Add(lHint);
            lHost.Children.Add(ConfigCode.GridCard(_grid));
            Content = lHost;
        }

        /// <summary>Naam, palet, afbeelding en - als laatste kolom - een live kassa-
        /// exemplaar: kleur, foto en naam in het vakje dat de klant zo aantikt.</summary>
        private void BuildGrid()
        {
            _grid.RowHeight = RowImageHeight;
            // PreviewTextInput fires before the typed character reaches the cell, so the check is
            // deferred to the dispatcher and runs after the text and its binding have been
            // applied.
            _grid.PreviewTextInput += (s, e) => SetButtonsLater();
            _grid.CellEditEnding += (s, e) =>
            {
                // A cancelled edit restores the old value, so only committed edits trigger a new
                // check.
                if (e.EditAction == DataGridEditAction.Commit) SetButtonsLater();
            };
            _grid.SelectionChanged += (s, e) => _remove.IsEnabled = _grid.SelectedItem is DataRowView;
            // One handler on the grid catches Click events bubbling up from every button in any
            // cell; Grid_PictureClick picks out the ones it knows by their Tag.
            _grid.AddHandler(System.Windows.Controls.Primitives.ButtonBase.ClickEvent,
                (RoutedEventHandler)Grid_PictureClick);

            var lNameEdit = new Style(typeof(TextBox));
            // Limits typing in the editing TextBox to 50 characters; values already in the table
            // are not trimmed.
            lNameEdit.Setters.Add(new Setter(TextBox.MaxLengthProperty, 50));
            var lNameText = new Style(typeof(TextBlock));
            lNameText.Setters.Add(new Setter(FrameworkElement.VerticalAlignmentProperty, VerticalAlignment.Center));
            _name = new DataGridTextColumn
            {
                Header = T.Or("lblbarGroup", "Groep"),
                Binding = new Binding("[group_name]") { UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged },
                Width = new DataGridLength(1, DataGridLengthUnitType.Star),
                MinWidth = 180,
                ElementStyle = lNameText,
                EditingElementStyle = lNameEdit,
            };
            _grid.Columns.Add(_name);
            _grid.Columns.Add(PosStockUi.ColorColumn(T.Or("LBLFORECOLOR", "Kleur"), "color", 80,
                (lRow, lColor) =>
                {
                    // BeginEdit/EndEdit commits the color into the row at once. Items.Refresh then
                    // rebuilds the cells, so the preview tile runs its converters again with the
                    // new color.
                    lRow.BeginEdit();
                    lRow["color"] = lColor;
                    lRow.EndEdit();
                    _grid.Items.Refresh();   // de kassa-knoppen kleuren mee
                    MarkEdited();
                }));
            _grid.Columns.Add(PictureColumn(T.Or("LBLPICTURE", "Afbeelding"), "picture", 110));
            _grid.Columns.Add(ButtonPreviewColumn());
        }

        /// <summary>De afbeeldingscel: de foto zelf in een afgerond vakje, klik wisselt hem;
        /// zonder foto een foto-icoon in het zelfde vak. Met een wisknop als er een foto is.</summary>
        internal static DataGridTemplateColumn PictureColumn(string aHeader, string aField, double aWidth)
        {
            // All children share one Grid cell and overlap: the 48-wide pick button on the left,
            // the badge, and the remove button in the top-right corner. This method is internal
            // static and takes the field name as a parameter, so it can build the same cell for
            // any byte[] picture column.
            var lTile = new System.Windows.FrameworkElementFactory(typeof(Grid));
            lTile.SetValue(FrameworkElement.WidthProperty, 54.0);
            lTile.SetValue(FrameworkElement.HeightProperty, 48.0);
            lTile.SetValue(FrameworkElement.HorizontalAlignmentProperty, HorizontalAlignment.Left);
            lTile.SetValue(FrameworkElement.VerticalAlignmentProperty, VerticalAlignment.Center);

            // het hele vak is één klikbare knop met de foto of het icoon als inhoud
            var lPick = new System.Windows.FrameworkElementFactory(typeof(Button));
            // The Tag is how Grid_PictureClick recognizes this button: "pick" leads to SetPicture
            // with aRemove false.
            lPick.SetValue(FrameworkElement.TagProperty, "pick");
            lPick.SetValue(FrameworkElement.CursorProperty, System.Windows.Input.Cursors.Hand);
            // Not focusable, so clicking the tile does not move keyboard focus away from the grid.
            lPick.SetValue(UIElement.FocusableProperty, false);
            lPick.SetValue(FrameworkElement.ToolTipProperty, aHeader);
            lPick.SetValue(FrameworkElement.WidthProperty, 48.0);
            lPick.SetValue(FrameworkElement.HorizontalAlignmentProperty, HorizontalAlignment.Left);
            var lPickFrame = new ControlTemplate(typeof(Button));
            var lFrame = new System.Windows.FrameworkElementFactory(typeof(Border));
            lFrame.SetValue(Border.CornerRadiusProperty, new CornerRadius(8));
            lFrame.SetValue(Border.BorderThicknessProperty, new Thickness(1));
            lFrame.SetResourceReference(Border.BorderBrushProperty, "CardToolBorder");
            lFrame.SetResourceReference(Border.BackgroundProperty, "ExeMutedSurface");
            lFrame.SetValue(RoundedClip.RadiusProperty, 8.0);  // foto aan de ronding
            var lPictureHost = new System.Windows.FrameworkElementFactory(typeof(Grid));
            var lGlyph = new System.Windows.FrameworkElementFactory(typeof(PackIconLucide));
            lGlyph.SetValue(PackIconLucide.KindProperty, PackIconLucideKind.Image);
            lGlyph.SetValue(FrameworkElement.WidthProperty, 16.0);
            lGlyph.SetValue(FrameworkElement.HeightProperty, 16.0);
            lGlyph.SetValue(FrameworkElement.HorizontalAlignmentProperty, HorizontalAlignment.Center);
            lGlyph.SetValue(FrameworkElement.VerticalAlignmentProperty, VerticalAlignment.Center);
            lGlyph.SetResourceReference(Control.ForegroundProperty, "CardGridMuted");
            // With parameter "empty" the converter inverts, so the glyph shows only when the row
            // has no picture bytes.
            lGlyph.SetBinding(UIElement.VisibilityProperty,
                new Binding("[" + aField + "]") { Converter = new PictureVisibility(), ConverterParameter = "empty" });
            lPictureHost.AppendChild(lGlyph);
            var lImage = new System.Windows.FrameworkElementFactory(typeof(System.Windows.Controls.Image));
            lImage.SetValue(System.Windows.Controls.Image.StretchProperty, System.Windows.Media.Stretch.UniformToFill);
            // Added after the glyph in the same Grid, so a loaded picture is drawn over the glyph.
            lImage.SetBinding(System.Windows.Controls.Image.SourceProperty,
                new Binding("[" + aField + "]") { Converter = new PosStockBytesToImage() });
            lPictureHost.AppendChild(lImage);
            lFrame.AppendChild(lPictureHost);
            lPickFrame.VisualTree = lFrame;
            lPick.SetValue(Control.TemplateProperty, lPickFrame);
            lTile.AppendChild(lPick);

            // The badge is tagged "adjust" and left clickable; the window's Grid_PictureClick acts on the tag.
            var lBadge = RecordPhoto.CellBadge(new Binding("[" + aField + "]"), delegate { }, 18);
            lBadge.SetValue(FrameworkElement.TagProperty, "adjust");
            lBadge.SetValue(FrameworkElement.MarginProperty, new Thickness(0, 0, 9, 3));
            lTile.AppendChild(lBadge);

            // wisknop (rond icoon) als er een foto is
            var lRemove = new System.Windows.FrameworkElementFactory(typeof(Button));
            // Tag "remove" makes Grid_PictureClick call SetPicture with aRemove true.
            lRemove.SetValue(FrameworkElement.TagProperty, "remove");
            lRemove.SetValue(FrameworkElement.CursorProperty, System.Windows.Input.Cursors.Hand);
            lRemove.SetValue(UIElement.FocusableProperty, false);
            lRemove.SetValue(FrameworkElement.ToolTipProperty, T.Or("BTNREMOVEPICTURE", "Afbeelding verwijderen"));
            lRemove.SetValue(FrameworkElement.HorizontalAlignmentProperty, HorizontalAlignment.Right);
            lRemove.SetValue(FrameworkElement.VerticalAlignmentProperty, VerticalAlignment.Top);
            // Without a parameter the converter shows the button only when the row has picture
            // bytes.
            lRemove.SetBinding(UIElement.VisibilityProperty,
                new Binding("[" + aField + "]") { Converter = new PictureVisibility() });
            var lRemoveFrame = new ControlTemplate(typeof(Button));
            var lRemoveCircle = new System.Windows.FrameworkElementFactory(typeof(Border));
            lRemoveCircle.SetValue(FrameworkElement.WidthProperty, 20.0);
            lRemoveCircle.SetValue(FrameworkElement.HeightProperty, 20.0);
            lRemoveCircle.SetValue(Border.CornerRadiusProperty, new CornerRadius(10));
            lRemoveCircle.SetValue(Border.BorderThicknessProperty, new Thickness(1));
            lRemoveCircle.SetResourceReference(Border.BorderBrushProperty, "CardToolBorder");
            lRemoveCircle.SetResourceReference(Border.BackgroundProperty, "CardGridRow");
            var lRemoveIcon = new System.Windows.FrameworkElementFactory(typeof(PackIconLucide));
            lRemoveIcon.SetValue(PackIconLucide.KindProperty, PackIconLucideKind.X);
            lRemoveIcon.SetValue(FrameworkElement.WidthProperty, 11.0);
            lRemoveIcon.SetValue(FrameworkElement.HeightProperty, 11.0);
            lRemoveIcon.SetValue(FrameworkElement.HorizontalAlignmentProperty, HorizontalAlignment.Center);
            lRemoveIcon.SetValue(FrameworkElement.VerticalAlignmentProperty, VerticalAlignment.Center);
            lRemoveIcon.SetResourceReference(Control.ForegroundProperty, "CardGridHeaderText");
            lRemoveCircle.AppendChild(lRemoveIcon);
            lRemoveFrame.VisualTree = lRemoveCircle;
            lRemove.SetValue(Control.TemplateProperty, lRemoveFrame);
            lTile.AppendChild(lRemove);

            // The double width converts to a fixed pixel DataGridLength.
            return new DataGridTemplateColumn
            {
                Header = aHeader,
                CellTemplate = new DataTemplate { VisualTree = lTile },
                Width = aWidth,
            };
        }

        /// <summary>
        /// A read-only tile bound to the same row's color, picture and group_name, so edits to any
        /// of them show here after the binding updates or Items.Refresh runs.
        /// </summary>
        private static DataGridTemplateColumn ButtonPreviewColumn()
        {
            var lTile = new System.Windows.FrameworkElementFactory(typeof(Border));
            lTile.SetValue(FrameworkElement.WidthProperty, 104.0);
            lTile.SetValue(FrameworkElement.HeightProperty, 50.0);
            lTile.SetValue(FrameworkElement.HorizontalAlignmentProperty, HorizontalAlignment.Left);
            lTile.SetValue(FrameworkElement.VerticalAlignmentProperty, VerticalAlignment.Center);
            lTile.SetValue(Border.CornerRadiusProperty, new CornerRadius(8));
            lTile.SetValue(Border.PaddingProperty, new Thickness(6, 4, 6, 4));
            // TileBrush turns the stored int color into a brush, or into NoColorTile when there is
            // no color.
            lTile.SetBinding(Border.BackgroundProperty,
                new Binding("[color]") { Converter = new TileBrush() });

            var lStack = new System.Windows.FrameworkElementFactory(typeof(StackPanel));
            lStack.SetValue(FrameworkElement.VerticalAlignmentProperty, VerticalAlignment.Center);
            var lImage = new System.Windows.FrameworkElementFactory(typeof(System.Windows.Controls.Image));
            lImage.SetValue(System.Windows.Controls.Image.StretchProperty, System.Windows.Media.Stretch.Uniform);
            lImage.SetValue(FrameworkElement.HeightProperty, 18.0);
            lImage.SetValue(FrameworkElement.MarginProperty, new Thickness(0, 0, 0, 2));
            lImage.SetBinding(System.Windows.Controls.Image.SourceProperty,
                new Binding("[picture]") { Converter = new PosStockBytesToImage() });
            // The image collapses when there is no picture, so the name alone is centered in the
            // tile.
            lImage.SetBinding(UIElement.VisibilityProperty,
                new Binding("[picture]") { Converter = new PictureVisibility() });
            lStack.AppendChild(lImage);
            var lText = new System.Windows.FrameworkElementFactory(typeof(TextBlock));
            lText.SetBinding(System.Windows.Controls.TextBlock.TextProperty, new Binding("[group_name]"));
            lText.SetValue(System.Windows.Controls.TextBlock.FontSizeProperty, 11.5);
            lText.SetValue(System.Windows.Controls.TextBlock.FontWeightProperty, System.Windows.FontWeights.SemiBold);
            lText.SetValue(System.Windows.Controls.TextBlock.TextAlignmentProperty, TextAlignment.Center);
            // Long names are cut with an ellipsis to fit the 104-wide tile minus 12 of horizontal
            // padding.
            lText.SetValue(System.Windows.Controls.TextBlock.TextTrimmingProperty, TextTrimming.CharacterEllipsis);
            // The text color depends on how light the tile color is, so the name stays readable on
            // the tile.
            lText.SetBinding(System.Windows.Controls.TextBlock.ForegroundProperty,
                new Binding("[color]") { Converter = new TileTextBrush() });
            lStack.AppendChild(lText);
            lTile.AppendChild(lStack);

            return new DataGridTemplateColumn
            {
                Header = T.Or("lblBarButton", "Knop"),
                CellTemplate = new DataTemplate { VisualTree = lTile },
                Width = 130.0,
                IsReadOnly = true,
            };
        }

        /// <summary>
        /// Freezing makes the brush read-only, so one static instance can be used by all cells and
        /// converters.
        /// </summary>
        private static System.Windows.Media.Brush Frozen(System.Windows.Media.Color aColor)
        {
            var lBrush = new SolidColorBrush(aColor);
            lBrush.Freeze();
            return lBrush;
        }

        // ---------------------------------------------------------------- inladen + opslaan

        private void Bind()
        {
            // All grid edits go into this table's rows through its default view; Save only calls
            // _groups.Update and does not pass the table.
            _table = _groups.GetData(false);
            _grid.ItemsSource = _table.DefaultView;
            SetButtons();
        }

        private void SetButtons()
        {
            bool lEdited;
            // If the change check throws, the table counts as unchanged, so Save stays disabled
            // and the window keeps working.
            try { lEdited = ConfigChanges.HasRealChanges(_table); }
            catch { lEdited = false; }
            _edited = lEdited;
            _save.IsEnabled = lEdited;
            RecordState = lEdited ? ConfigRecordState.Dirty : ConfigRecordState.None;
        }

        /// <summary>
        /// Background priority runs after pending input and binding updates, so the change check
        /// sees the latest value.
        /// </summary>
        private void SetButtonsLater()
            => Dispatcher.BeginInvoke(new Action(SetButtons), System.Windows.Threading.DispatcherPriority.Background);

        /// <summary>
        /// Despite the name, it does not force a dirty state; it checks the table again right away,
        /// and Save is enabled only if real changes are found.
        /// </summary>
        private void MarkEdited() => SetButtons();

        private void CommitEdits()
        {
            // Committing the cell first pushes the editor's text into the row. Committing the row
            // then ends the DataRowView edit, so the DataRow holds the value before it is saved,
            // refreshed or checked.
            _grid.CommitEdit(DataGridEditingUnit.Cell, true);
            _grid.CommitEdit(DataGridEditingUnit.Row, true);
        }

        // ---------------------------------------------------------------- afbeeldingen

        private void Grid_PictureClick(object sender, RoutedEventArgs e)
        {
            // Clicks from buttons outside a data row, or with an unknown Tag, pass through without
            // being handled.
            if (e.OriginalSource is not Button lButton || lButton.DataContext is not DataRowView lRow) return;
            if (lButton.Tag is not string lAction || (lAction != "pick" && lAction != "remove" && lAction != "adjust")) return;
            // Marked handled so the click does not bubble further up the tree.
            e.Handled = true;
            if (lAction == "adjust") { AdjustPicture(lRow); return; }
            SetPicture(lRow, lAction == "remove");
        }

        private void SetPicture(DataRowView aRow, bool aRemove)
        {
            // Pending edits must be committed first: WPF does not allow Items.Refresh while a row
            // is still being edited, and the typed text would be lost.
            CommitEdits();
            if (aRow.Row is not DLPos.STPOSGROUPRow lRow) return;
            // Setting Icon on this wrapper around the typed row is how the picture changes; the
            // grid is refreshed afterwards to show it.
            var lGroup = new PosGroup(_user, lRow);
            if (aRemove)
            {
                lGroup.Icon = null;
            }
            else
            {
                // vierkant, net als de kassa-knop
                string? lPath = PosStockUi.PickPicture(this, 1);
                // A null path means the picker was cancelled, so nothing changes.
                if (lPath == null) return;
                Mouse.OverrideCursor = Cursors.Wait;
                try
                {
                    // The loaded image is disposed when this block ends, right after it is
                    // assigned to Icon.
                    using var lImage = PosStockUi.LoadImage(lPath);
                    lGroup.Icon = lImage;
                }
                catch (Exception ex)
                {
                    // The cursor is reset before the warning is shown, so the wait cursor does not
                    // stay over the message; the finally block resets it again without effect.
                    Mouse.OverrideCursor = null;
                    DebugLog.Warn("bargroep: foto: " + ex.Message, "PosStock");
                    MessageDialog.Warn(this, ex.Message);
                    return;
                }
                finally { Mouse.OverrideCursor = null; }
            }
            _grid.Items.Refresh();
            MarkEdited();
        }

        /// <summary>De vaste foto opnieuw uitsnijden, vierkant zoals bij het kiezen.</summary>
        private void AdjustPicture(DataRowView aRow)
        {
            CommitEdits();
            if (aRow.Row is not DLPos.STPOSGROUPRow lRow) return;
            // A missing (DBNull) or empty picture leaves nothing to crop.
            if (aRow["picture"] is not byte[] lBytes || lBytes.Length == 0) return;
            System.Drawing.Image? lCropped;
            try
            {
                using var lStream = new System.IO.MemoryStream(lBytes);
                using var lFull = System.Drawing.Image.FromStream(lStream);
                // The image is decoded from the row's stored bytes and cropped with an aspect
                // ratio of 1.
                lCropped = RecordPhotoWindow.CropImage(this, lFull, 1);  // vierkant, als de knop
            }
            catch (Exception ex)
            {
                DebugLog.Warn("bargroep: foto aanpassen: " + ex.Message, "PosStock");
                MessageDialog.Warn(this, ex.Message);
                return;
            }
            // A null result ends without changing the row.
            if (lCropped == null) return;
            // The cropped image is disposed right after it is assigned to the group's Icon.
            using (lCropped) new PosGroup(_user, lRow).Icon = lCropped;
            _grid.Items.Refresh();
            MarkEdited();
        }

        private void Save()
        {
            CommitEdits();
            // If Update throws, the window stays open with all edits still in the table, so the
            // user can try again.
            try { _groups.Update(); }
            catch (Exception ex)
            {
                DebugLog.Warn("bargroepen: opslaan: " + ex, "PosStock");
                MessageDialog.Warn(this, ex.Message);
                return;
            }
            Saved = true;
            // Must be set before Close, because Close runs Window_Closing, which would otherwise
            // ask about saving.
            _saving = true;
            RecordState = ConfigRecordState.None;
            Close();
        }

        private void Add()
        {
            try
            {
                CommitEdits();
                // The last row of the default view is then taken to be the new group.
                _groups.AddNew();
                var lNew = _table.DefaultView.Cast<DataRowView>().LastOrDefault();
                if (lNew != null)
                {
                    _grid.SelectedItem = lNew;
                    _grid.ScrollIntoView(lNew);
                    // The current cell is put on the name column. BeginEdit is deferred to
                    // Background priority so the grid has created the new row's container before
                    // editing starts.
                    _grid.CurrentCell = new DataGridCellInfo(lNew, _name);
                    _grid.Focus();
                    Dispatcher.BeginInvoke(new Action(() => _grid.BeginEdit()),
                        System.Windows.Threading.DispatcherPriority.Background);
                }
                MarkEdited();
            }
            catch (Exception ex)
            {
                DebugLog.Warn("bargroepen: toevoegen: " + ex, "PosStock");
                MessageDialog.Warn(this, ex.Message);
            }
        }

        private void Remove()
        {
            try
            {
                CommitEdits();
                if (_grid.SelectedItem is not DataRowView lRow) return;
                // The id is converted with the invariant culture. A DBNull id becomes "" and fails
                // TryParse, so the method returns without deleting anything.
                if (!int.TryParse(Convert.ToString(lRow["group_id"],
                    System.Globalization.CultureInfo.InvariantCulture), out int lId)) return;
                // Delete returns false when the group cannot be removed; the user then gets the
                // in-use warning instead.
                if (_groups.Delete(lId))
                {
                    // After a deletion the selection moves to the last remaining row, which keeps
                    // the remove button enabled while rows remain.
                    var lLast = _table.DefaultView.Cast<DataRowView>().LastOrDefault();
                    if (lLast != null)
                    {
                        _grid.SelectedItem = lLast;
                        _grid.ScrollIntoView(lLast);
                    }
                    MarkEdited();
                }
                else
                    MessageDialog.Warn(this, T.Get("mskSubInUseCannotDelete"));
            }
            catch (Exception ex)
            {
                DebugLog.Warn("bargroepen: verwijderen: " + ex, "PosStock");
                MessageDialog.Warn(this, ex.Message);
            }
        }

        private void Window_Closing(object? sender, System.ComponentModel.CancelEventArgs e)
        {
            // A close started by Save after a successful Update skips the check.
            if (_saving) return;
            CommitEdits();
            // Committing may add an edit that was still open in a cell, so the change state is
            // checked again before deciding.
            SetButtons();
            if (!_edited) return;
            bool? lAnswer = MessageDialog.AskChoice(this, T.Or("msgSaveChanges", "Wijzigingen opslaan?"), null,
                T.Or("btnSave", "Opslaan"), T.Or("btnDontSave", "Niet opslaan"));
            // A null answer means the dialog was dismissed, so the window stays open.
            if (!lAnswer.HasValue) { e.Cancel = true; return; }
            if (lAnswer.Value)
            {
                // Close cannot be called while the window is closing, so this close is cancelled
                // and Save runs later from the dispatcher. Save then closes the window with
                // _saving set. If Update fails, the window simply stays open.
                e.Cancel = true;
                Dispatcher.BeginInvoke(new Action(Save), System.Windows.Threading.DispatcherPriority.Input);
            }
        }

        // ---------------------------------------------------------------- converters

        /// <summary>Zichtbaar als er een foto is; met parameter "empty" net omgekeerd.</summary>
        private sealed class PictureVisibility : System.Windows.Data.IValueConverter
        {
            /// <summary>
            /// A null value, DBNull or an empty byte array all count as no picture.
            /// </summary>
            public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
            {
                bool lHas = value is byte[] lBytes && lBytes.Length != 0;
                if (parameter as string == "empty") lHas = !lHas;  // het "geen foto"-icoon
                return lHas ? Visibility.Visible : Visibility.Collapsed;
            }
            /// <summary>
            /// The bindings only read, so nothing is written back.
            /// </summary>
            public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
                => System.Windows.Data.Binding.DoNothing;
        }

        /// <summary>Achtergrond van de kassa-knop: een leeg palet is een lichte tegel (anders
        /// onzichtbaar in het grid).</summary>
        private sealed class TileBrush : System.Windows.Data.IValueConverter
        {
            /// <summary>
            /// A stored 0, or any value that is not an int (such as DBNull), gets NoColorTile. Any
            /// other int goes through ColorPalette.ToBrush.
            /// </summary>
            public object? Convert(object? value, Type targetType, object? parameter, System.Globalization.CultureInfo culture)
                => value is int lArgb && lArgb != 0 ? ColorPalette.ToBrush(lArgb) : NoColorTile;
            public object? ConvertBack(object? value, Type targetType, object? parameter, System.Globalization.CultureInfo culture)
                => System.Windows.Data.Binding.DoNothing;
        }

        /// <summary>
        /// Picks dark or white text for the preview tile depending on how light the tile color is.
        /// </summary>
        private sealed class TileTextBrush : System.Windows.Data.IValueConverter
        {
            public object? Convert(object? value, Type targetType, object? parameter, System.Globalization.CultureInfo culture)
            {
                if (value is not int lArgb || lArgb == 0) return DarkText;
                var lColor = System.Drawing.Color.FromArgb(lArgb);
                // Luma uses the Rec. 601 weights, scaled to 0 to 1; alpha is ignored. For example,
                // white (255,255,255) gives 1.0, above 0.62, so the text is DarkText. Green
                // (0,128,0) gives 0.587*128/255 ≈ 0.29, so the text is white.
                double lLuma = (0.299 * lColor.R + 0.587 * lColor.G + 0.114 * lColor.B) / 255;
                return lLuma > 0.62 ? DarkText : System.Windows.Media.Brushes.White;
            }
            public object? ConvertBack(object? value, Type targetType, object? parameter, System.Globalization.CultureInfo culture)
                => System.Windows.Data.Binding.DoNothing;
        }
    }

    /// <summary>Bindbare rij voor een popup-rooster van een activiteitenprogramma.</summary>
    public sealed class ActivityProgramPopupRow : ObservableObject
    {
        private int _popupId;
        /// <summary>
        /// Set receives the property name so the base class can raise change notification for it.
        /// </summary>
        public int PopupId { get => _popupId; set => Set(ref _popupId, value, "PopupId"); }
        private string _seqNo = "0";
        /// <summary>
        /// A null value is stored as an empty string; the starting value is "0".
        /// </summary>
        public string SeqNo { get => _seqNo; set => Set(ref _seqNo, value ?? string.Empty, "SeqNo"); }
        private string _maxAvailable = string.Empty;
        /// <summary>
        /// A null value is stored as an empty string, as with SeqNo.
        /// </summary>
        public string MaxAvailable { get => _maxAvailable; set => Set(ref _maxAvailable, value ?? string.Empty, "MaxAvailable"); }
    }
}
