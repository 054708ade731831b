/*
 * Shows a WPF dialog for editing the popup value table in a DataGrid. Each row has an active
 * switch, a description, information text, a memo and a small square picture. The constructor
 * builds the command bar and grid, then loads a DataView over the table and keeps one
 * ClientDisplayContentPicture per DataRow in _pictures, because pictures are held outside the
 * table. Edits go straight into the DataTable, and after each one SetButtons recomputes the dirty
 * state from real table changes plus changed pictures. Save writes the rows through
 * _values.Update, then writes the changed pictures, which need the row id, then drops and
 * refreshes the user's popup cache.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;
using Drabezo.TorveNo.BusinessLayer;
using static Drabezo.TorveNo.DataLayer.DLPlanner;
using Style = System.Windows.Style;

namespace TorveNo;

/// <summary>
/// Beheer van de popupwaarden: per waarde actief, omschrijving, informatie,
/// memo en een foto.
/// </summary>
internal sealed class PopupValuesMaintainWindow : ConfigWindow
{
    /// <summary>
    /// Width and height of the square picture cell in device-independent pixels; the grid row
    /// height of 56 leaves a margin around it.
    /// </summary>
    private const double RowPictureSize = 44;

    private readonly ConnectedUser _user;
    /// <summary>
    /// Holds the popup value table; every load, add, delete and Update of rows goes through it.
    /// </summary>
    private readonly PopupValues _values;
    private readonly DataGrid _grid = CouponScreenParts.NewGrid();
    /// <summary>
    /// Its IsEnabled also serves as the dirty flag: SetDirty sets it, and the save request handler
    /// and Window_Closing read it to decide whether there is anything to save.
    /// </summary>
    private readonly Button _save = ConfigCode.Primary("btnSaveAndClose", "Opslaan en sluiten");
    // Foto per rij (de nieuwe in aanpassing, ook voor rijen zonder foto).
    private readonly Dictionary<DataRow, ClientDisplayContentPicture> _pictures =
        new Dictionary<DataRow, ClientDisplayContentPicture>();

    /// <summary>
    /// Kept so the mouse handlers can recognise clicks in this column by comparing references with
    /// the clicked cell's column.
    /// </summary>
    private DataGridTemplateColumn _activeColumn;
    private DataGridTemplateColumn _pictureColumn;
    /// <summary>
    /// The grid's ItemsSource; each DataRowView's Row is the key into _pictures.
    /// </summary>
    private DataView _view;
    /// <summary>
    /// Set when Cancel was pressed or a save succeeded, so Window_Closing closes without asking
    /// about changes.
    /// </summary>
    private bool _closingDecided;

    /// <summary>
    /// True once any Save has succeeded, so the caller can tell the stored data changed.
    /// </summary>
    public bool Saved { get; private set; }

    /// <summary>
    /// Order matters: the command bar and content must exist before LoadData, because LoadData
    /// binds the grid and calls SetButtons, which enables or disables _save.
    /// </summary>
    public PopupValuesMaintainWindow(Window aOwner, ConnectedUser aUser)
    {
        _user = aUser;
        _values = new PopupValues(aUser);

        // De titel komt uit de tabel, als die er een heeft.
        string lTitle = T.Or("lblpopupvalues", "Popupwaarden");
        // If reading the table title fails, the fallback title is kept and the window still opens.
        try
        {
            string lTabTitle = _values.ScreenTitle();
            if (!string.IsNullOrWhiteSpace(lTabTitle)) lTitle = lTabTitle;
        }
        catch
        {
            /* */
        }
        Owner = aOwner;
        Title = lTitle;
        Width = 920;
        Height = 560;
        MinWidth = 700;
        MinHeight = 400;
        // Centred on the owner when one is given, otherwise on the screen.
        WindowStartupLocation = aOwner != null ? WindowStartupLocation.CenterOwner : WindowStartupLocation.CenterScreen;
        ShowInTaskbar = false;
        try
        {
            Icon = AppIcons.Source("Settings/checklist32.png");
        }
        catch
        {
            /* */
        }

        // Omschrijving en informatie vullen hun beschikbare plaats.
        ContentScrolls = false;
        CommandBar = BuildCommandBar();
        Content = Build();
        LoadData();

        // A save request does nothing while _save is disabled, that is while nothing is dirty.
        SaveRequested += () =>
        {
            if (_save.IsEnabled) SaveAndClose();
        };
        AddRequested += Add;
        PreviewKeyDown += (s, e) =>
        {
            // Escape is left to the control while a TextBox has focus or a combo box item raised
            // it, so it can cancel an edit or close a list. Otherwise it closes the window, which
            // still passes through Window_Closing and its save question.
            if (e.Key == Key.Escape && !(Keyboard.FocusedElement is TextBox) && !(e.OriginalSource is ComboBoxItem))
            {
                // Esc buiten een tekstvak sluit het venster.
                e.Handled = true;
                Close();
            }
        };
        Closing += Window_Closing;
        // The window owns the picture objects, so each one is disposed once the window is gone.
        Closed += (s, e) =>
        {
            foreach (ClientDisplayContentPicture lPicture in _pictures.Values) lPicture.Dispose();
            _pictures.Clear();
        };
    }

    private UIElement BuildCommandBar()
    {
        var panel = new StackPanel { Orientation = Orientation.Horizontal };

        _save.Click += (s, e) => SaveAndClose();
        panel.Children.Add(_save);

        Button cancel = ConfigCode.TextButton(T.Or("btnCancel", "Annuleren"));
        cancel.Click += (s, e) =>
        {
            // Marking the close as decided makes Window_Closing discard pending changes without
            // asking.
            _closingDecided = true;
            Close();
        };
        panel.Children.Add(cancel);
        panel.Children.Add(ConfigCode.Sep());

        Button add = ConfigCode.Add();
        add.Click += (s, e) => Add();
        panel.Children.Add(add);

        Button delete = ConfigCode.Delete();
        delete.Click += (s, e) => Remove();
        panel.Children.Add(delete);

        panel.Children.Add(ConfigCode.Sep());
        Button translate = ConfigCode.IconButton(MahApps.Metro.IconPacks.PackIconLucideKind.Languages,
            T.Or("lbltranslations", "Vertalingen"));
        translate.Click += (s, e) => Translate();
        panel.Children.Add(translate);

        return panel;
    }

    private UIElement Build()
    {
        var dock = new DockPanel();

        // Het scherm in één regel: de kop en de aantallen voor.
        TextBlock subtitle = ConfigCode.Subtitle(_values);
        subtitle.Margin = new Thickness(2, 0, 2, 10);
        DockPanel.SetDock(subtitle, Dock.Top);
        dock.Children.Add(subtitle);

        // Het instelscherm zelf: actief en Memo in de Win10-stijl,
        // zachte regels, gekozen rij donker.
        _grid.RowHeight = 56;
        // CellEditEnding fires before the edited value reaches the row, and PreviewTextInput fires
        // before the text changes. The dirty check is therefore queued at Background priority so
        // it runs after the edit has landed.
        _grid.CellEditEnding += (s, e) => SetButtonsLater();
        _grid.PreviewTextInput += (s, e) => SetButtonsLater();
        _grid.PreviewMouseLeftButtonUp += Grid_PreviewMouseLeftButtonUp;
        _grid.PreviewMouseLeftButtonDown += Grid_PreviewMouseLeftButtonDown;
        // Niet-actieve rijen iets lichter.
        Style lRowStyle = PosConfigUi.ConfigRowStyle(_grid);
        // Rows whose active value is false get a grey foreground.
        var lUnusedTrigger = new DataTrigger { Binding = new Binding("[active]"), Value = false };
        lUnusedTrigger.Setters.Add(new Setter(ForegroundProperty, new SolidColorBrush(Color.FromRgb(154, 165, 177))));
        lRowStyle.Triggers.Add(lUnusedTrigger);
        _grid.RowStyle = lRowStyle;
        AddColumns();

        dock.Children.Add(ConfigCode.GridCard(_grid));

        return dock;
    }

    private void AddColumns()
    {
        // Column order matters: Add starts editing at index 1 and expects the description column
        // there.
        _activeColumn = ActiveColumn();
        _grid.Columns.Add(_activeColumn);

        // A width of 0 would mean Auto, but the description is then switched to star width so it
        // fills the remaining space; its text is capped at 500 characters and the information text
        // at 250.
        DataGridTextColumn description = TextColumn(T.Or("lbldescription", "Omschrijving"), "description", 0, 500);
        description.Width = new DataGridLength(1, DataGridLengthUnitType.Star);
        description.MinWidth = 180;
        _grid.Columns.Add(description);
        _grid.Columns.Add(TextColumn(T.Or("msgInformation", "Informatie"), "sub_description", 220, 250));

        _grid.Columns.Add(NoteColumn());
        _pictureColumn = PictureColumn();
        _grid.Columns.Add(_pictureColumn);
    }

    // Een Win10-schakelaar in plaats van het afvinkvakje.
    private static DataGridTemplateColumn ActiveColumn()
    {
        // The switch only displays the value: it can't be hit or focused and its binding is
        // one-way. Grid_PreviewMouseLeftButtonDown toggles the row instead.
        var box = new FrameworkElementFactory(typeof(CheckBox), "active");
        box.SetResourceReference(StyleProperty, "ConfigSwitch");
        box.SetValue(IsHitTestVisibleProperty, false);
        box.SetValue(FocusableProperty, false);
        box.SetValue(HorizontalAlignmentProperty, HorizontalAlignment.Center);
        box.SetBinding(CheckBox.IsCheckedProperty, new Binding("[active]") { Mode = BindingMode.OneWay });

        return new DataGridTemplateColumn
        {
            Header = T.Or("chkActive", "Actief"),
            CellTemplate = new DataTemplate { VisualTree = box },
            Width = 70,
            IsReadOnly = true,
            SortMemberPath = "active",
        };
    }

    /// <summary>
    /// A width of 0 or less gives an Auto column. aMaxLength limits typing in the editing TextBox.
    /// The PropertyChanged trigger pushes each keystroke into the row while the cell is being
    /// edited.
    /// </summary>
    private static DataGridTextColumn TextColumn(string aHeader, string aField, double aWidth, int aMaxLength)
    {
        var elementStyle = new Style(typeof(TextBlock));
        elementStyle.Setters.Add(new Setter(TextBlock.TextWrappingProperty, TextWrapping.Wrap));
        elementStyle.Setters.Add(new Setter(TextBlock.TextTrimmingProperty, TextTrimming.CharacterEllipsis));
        elementStyle.Setters.Add(new Setter(VerticalAlignmentProperty, VerticalAlignment.Center));

        var editingStyle = new Style(typeof(TextBox));
        editingStyle.Setters.Add(new Setter(TextBox.MaxLengthProperty, aMaxLength));

        return new DataGridTextColumn
        {
            Header = aHeader,
            Binding = new Binding($"[{aField}]") { UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged },
            Width = aWidth > 0 ? new DataGridLength(aWidth) : DataGridLength.Auto,
            ElementStyle = elementStyle,
            EditingElementStyle = editingStyle,
        };
    }

    private DataGridTemplateColumn NoteColumn()
    {
        var button = new FrameworkElementFactory(typeof(Button), "note");
        // Every row shows the same label; only the Tag, bound through PopupValuesHasNote to the
        // note field, varies per row.
        button.SetValue(ContentProperty, T.Or("lblNote", "Memo").ToLower(System.Globalization.CultureInfo.CurrentCulture));
        button.SetValue(VerticalAlignmentProperty, VerticalAlignment.Center);
        button.SetResourceReference(StyleProperty, "ConfigPill");
        button.SetBinding(TagProperty, new Binding("[note]") { Converter = new PopupValuesHasNote() });

        button.AddHandler(Button.ClickEvent, new RoutedEventHandler((s, e) =>
        {
            // The template sets the button's DataContext to its row's DataRowView, which is how
            // the click finds the row to edit.
            if ((s as FrameworkElement)?.DataContext is DataRowView lRow) EditNote(lRow);
        }));

        return new DataGridTemplateColumn
        {
            Header = T.Or("LBLNOTE", "Memo"),
            CellTemplate = new DataTemplate { VisualTree = button },
            Width = 100,
            IsReadOnly = true,
            CanUserSort = false,
        };
    }

    // De foto van een rij als vierkantje, met een knop om de foto te
    // verwijderen en een knop om ze bij te snijden.
    private DataGridTemplateColumn PictureColumn()
    {
        // One converter is shared by the image and the remove button, both bound to the whole row.
        // It is given _pictures so it can map the bound row to its picture. The "visibility"
        // parameter asks for a Visibility instead of an image source.
        var converter = new ClientDisplayContentPictureConverter(_pictures);

        var cell = new FrameworkElementFactory(typeof(Grid), "picturecell");
        cell.SetValue(WidthProperty, RowPictureSize);
        cell.SetValue(HeightProperty, RowPictureSize);
        cell.SetValue(HorizontalAlignmentProperty, HorizontalAlignment.Left);
        cell.SetValue(CursorProperty, Cursors.Hand);
        cell.SetValue(ToolTipProperty, T.Or("lblChoose", "Kiezen"));

        // Afgeronde hoeken bij elk beeld.
        var frame = new FrameworkElementFactory(typeof(Border), "frame");
        frame.SetValue(Border.CornerRadiusProperty, new CornerRadius(8));
        frame.SetValue(Border.BorderThicknessProperty, new Thickness(1));
        frame.SetResourceReference(Border.BackgroundProperty, "ExeMutedSurface");
        frame.SetResourceReference(Border.BorderBrushProperty, "CardToolBorder");
        // Clips the image to the same 8-pixel corner radius as the border, so the picture doesn't
        // poke out past the rounded corners.
        frame.SetValue(RoundedClip.RadiusProperty, 8.0);

        var image = new FrameworkElementFactory(typeof(Image), "picture");
        image.SetValue(Image.StretchProperty, Stretch.UniformToFill);
        image.SetValue(RenderOptions.BitmapScalingModeProperty, BitmapScalingMode.HighQuality);
        image.SetBinding(Image.SourceProperty, new Binding(".") { Converter = converter });
        frame.AppendChild(image);
        cell.AppendChild(frame);

        // Foto verwijderen: het rondje met het kruisje.
        var remove = new FrameworkElementFactory(typeof(Button), "removepicture");
        remove.SetResourceReference(StyleProperty, "ConfigIconButton");
        remove.SetValue(WidthProperty, 18.0);
        remove.SetValue(HeightProperty, 18.0);
        remove.SetValue(MinWidthProperty, 0.0);
        remove.SetValue(PaddingProperty, new Thickness(0));
        // The negative top and right margins push the 18-pixel button partly past the cell's
        // top-right corner.
        remove.SetValue(MarginProperty, new Thickness(0, -6, -6, 0));
        remove.SetValue(HorizontalAlignmentProperty, HorizontalAlignment.Right);
        remove.SetValue(VerticalAlignmentProperty, VerticalAlignment.Top);
        remove.SetValue(ToolTipProperty, T.Or("BtnRemovePicture", "Foto verwijderen"));
        remove.SetBinding(VisibilityProperty,
            new Binding(".") { Converter = converter, ConverterParameter = "visibility" });
        var removeIcon = new FrameworkElementFactory(typeof(MahApps.Metro.IconPacks.PackIconLucide));
        removeIcon.SetValue(MahApps.Metro.IconPacks.PackIconLucide.KindProperty,
            MahApps.Metro.IconPacks.PackIconLucideKind.X);
        removeIcon.SetValue(WidthProperty, 10.0);
        removeIcon.SetValue(HeightProperty, 10.0);
        remove.AppendChild(removeIcon);
        remove.AddHandler(Button.ClickEvent, new RoutedEventHandler((s, e) =>
        {
            // Marked handled so the click stops here; the grid's mouse-up handler also ignores
            // presses inside a Button, so no picture dialog opens.
            e.Handled = true;
            if ((s as FrameworkElement)?.DataContext is DataRowView lRow) RemovePicture(lRow);
        }));
        cell.AppendChild(remove);

        // De knop om de foto op maat te knippen.
        cell.AppendChild(RecordPhoto.CellBadge(new Binding(".") { Converter = new ClientDisplayContentPictureConverter(_pictures), ConverterParameter = "visibility" }, (s, e) =>
        {
            if ((s as FrameworkElement)?.DataContext is DataRowView lRow) AdjustPicture(lRow);
        }, 18));

        return new DataGridTemplateColumn
        {
            Header = T.Or("lblpicture", "Foto"),
            Width = 80,
            IsReadOnly = true,
            CanUserSort = false,
            CellTemplate = new DataTemplate { VisualTree = cell },
        };
    }

    private void LoadData()
    {
        // Builds a 64×64 thumbnail for each row up front. Each row gets an entry, even one without
        // an image or whose image fails to load; a failure is only logged.
        _view = new DataView(_values.GetData(false));

        foreach (DataRowView lRow in _view)
        {
            var lPicture = new ClientDisplayContentPicture();
            try
            {
                // The PopupValue wrapper is disposed after reading its image; the row stays in the
                // table.
                using var lItem = new PopupValue(_user, (STPOPUPVALUERow)lRow.Row);
                if (lItem.Image is { } lImage)
                    using (System.Drawing.Image lThumb = ClubUtilities.ResizeImage(lImage, new System.Drawing.Size(64, 64)))
                        lPicture.Thumb = PosConfigUi.ToSource(lThumb);
            }
            catch (Exception lEx)
            {
                DebugLog.Warn("popup waarden: foto: " + lEx.Message, "Activity");
            }
            // Keyed by DataRow rather than by id, so rows that have no id yet can hold a picture
            // too.
            _pictures[lRow.Row] = lPicture;
        }

        // Bound only after _pictures is filled, so the converter finds each row's picture on the
        // first render.
        _grid.ItemsSource = _view;
        SetButtons();
    }

    private void SetButtons()
    {
        // Niet op de foto's letten: daarvan staat de hash in de kolom zelf
        // en de foto's lopen via _pictures — die telt hieronder apart mee.
        bool lDirty;
        try
        {
            // The picture_hash column is excluded from the table comparison; picture edits are
            // counted through each picture's Changed flag instead. If the comparison throws, the
            // table counts as clean, but a changed picture still marks the window dirty.
            lDirty = ConfigChanges.HasRealChanges(_values.GetData(false), "picture_hash");
        }
        catch
        {
            lDirty = false;
        }
        SetDirty(lDirty || _pictures.Values.Any(p => p.Changed));
    }

    private void MarkEdited()
    {
        SetButtons();
    }

    private void SetButtonsLater()
    {
        // Runs after pending input and binding updates have been processed, so the check sees the
        // value just typed.
        Dispatcher.BeginInvoke(new Action(SetButtons), System.Windows.Threading.DispatcherPriority.Background);
    }

    private void SetDirty(bool aDirty)
    {
        _save.IsEnabled = aDirty;
        // RecordState follows the same flag as _save.
        RecordState = aDirty ? ConfigRecordState.Dirty : ConfigRecordState.None;
    }

    private void CommitEdits()
    {
        // The cell is committed first so the TextBox value reaches the row, then the row, which
        // ends the row edit. Together they make sure the DataRow holds the typed text before it is
        // compared or saved.
        _grid.CommitEdit(DataGridEditingUnit.Cell, true);
        _grid.CommitEdit(DataGridEditingUnit.Row, true);
    }

    // ── opslaan ──
    private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
    {
        // Edits are committed first, so text still open in a cell counts as a change. The dirty
        // state is only recomputed when the close was not already decided.
        CommitEdits();
        if (!_closingDecided)
            SetButtons();
        if (_closingDecided || !_save.IsEnabled)
        {
            return;
        }

        bool? lResult = MessageDialog.AskChoice(this, T.Or("msgSaveChanges", "Wijzigingen opslaan?"), null,
            T.Or("btnSave", "Opslaan"), T.Or("btnDontSave", "Niet opslaan"));
        // A null answer cancels the close. True saves, and the window stays open if that save
        // fails. False closes without saving.
        if (lResult == null)
        {
            e.Cancel = true;
        }
        else if (lResult == true && !Save())
        {
            e.Cancel = true;
        }
    }

    private void SaveAndClose()
    {
        // When saving fails, the window stays open and _closingDecided stays false.
        if (!Save()) return;
        _closingDecided = true;
        Close();
    }

    /// <returns>False als het opslaan mislukt is (het venster blijft open).</returns>
    private bool Save()
    {
        // Open cell edits are committed before anything is written.
        CommitEdits();
        Mouse.OverrideCursor = Cursors.Wait;
        try
        {
            // Changed pictures are collected before Update, while the row states still reflect the
            // edits. Pictures of deleted or detached rows are dropped.
            List<KeyValuePair<DataRow, ClientDisplayContentPicture>> lChangedPictures = _pictures
                .Where(p => p.Value.Changed && p.Key.RowState != DataRowState.Deleted
                            && p.Key.RowState != DataRowState.Detached)
                .ToList();

            _values.Update();

            // De foto's pas na het wegschrijven van de rijen: ze hebben de id nodig.
            foreach (KeyValuePair<DataRow, ClientDisplayContentPicture> lPicture in lChangedPictures)
            {
                // The id is read only after the rows were written. A row that became detached, or
                // whose id is not a positive int, gets no picture written.
                int lId = lPicture.Key.RowState != DataRowState.Detached && lPicture.Key["popup_id"] is int lOldId
                    ? lOldId
                    : 0;
                if (lId <= 0) continue;
                using var lItem = new PopupValue(_user, (STPOPUPVALUERow)lPicture.Key);
                lItem.Image = lPicture.Value.NewImage;
                lItem.UpdateImage();
            }
            // De cache van de popupwaarden opnieuw inlezen.
            _user.PopupValues = null;
            try
            {
                _user.RefreshMyTorveNo("POPUPVALUES");
            }
            catch (Exception lCacheEx)
            {
                DebugLog.Warn("popup waarden: mycp: " + lCacheEx.Message, "Activity");
            }

            Saved = true;
            SetDirty(false);
            return true;
        }
        catch (Exception lEx)
        {
            // The wait cursor is removed before the warning appears, so the dialog isn't shown
            // under it; the finally block clears it again either way.
            Mouse.OverrideCursor = null;
            DebugLog.Warn("popup waarden: opslaan: " + lEx, "Activity");
            MessageDialog.Warn(this, lEx.Message);
            return false;
        }
        finally
        {
            Mouse.OverrideCursor = null;
        }
    }

    private void Add()
    {
        try
        {
            CommitEdits();
            // The added row is taken as the last row of the table, not of the view. With the view
            // sorted by description, for example, the new blank row may show at the top, yet it is
            // still the table's last row.
            _values.AddNew();
            // De nieuwe rij is de laatste van de tabel, niet van de (gesorteerde) weergave.
            DataRowCollection lRows = _view.Table.Rows;
            DataRow lNewRow = lRows.Count > 0 ? lRows[lRows.Count - 1] : null;
            if (_view.Cast<DataRowView>().FirstOrDefault(r => r.Row == lNewRow) is { } lNew)
            {
                // Makes sure the new row has a picture entry, so clicking its picture cell finds
                // one.
                if (!_pictures.ContainsKey(lNew.Row)) _pictures[lNew.Row] = new ClientDisplayContentPicture();
                DataGridColumn lEdit = _grid.Columns.Count > 1 ? _grid.Columns[1] : null; // omschrijving
                CouponScreenParts.SelectRow(_grid, lNew);
                if (lEdit != null)
                {
                    // Puts the cursor in the description cell and opens it for typing straight
                    // away.
                    _grid.CurrentCell = new DataGridCellInfo(lNew, lEdit);
                    _grid.BeginEdit();
                }
            }
            MarkEdited();
        }
        catch (Exception lEx)
        {
            DebugLog.Warn("popup waarden: toevoegen: " + lEx, "Activity");
            MessageDialog.Warn(this, lEx.Message);
        }
    }

    private void Remove()
    {
        try
        {
            CommitEdits();
            // Only a selected row with an integer popup_id can be deleted; otherwise the user is
            // asked to select a row.
            if (!(_grid.SelectedItem is DataRowView lRow) ||
                !(lRow["popup_id"] is int lPopupValueId))
            {
                MessageDialog.Info(this, T.Or("msgSelectRow", "Selecteer eerst een rij."));
                return;
            }
            // A false result shows the in-use message and leaves the row in place. After a
            // deletion, the last row of the view is selected, or nothing when the view is empty.
            if (_values.Delete(lPopupValueId))
            {
                CouponScreenParts.SelectRow(_grid, _view.Cast<DataRowView>().LastOrDefault());
                MarkEdited();
            }
            else
            {
                MessageDialog.Warn(this, T.Get("mskSubInUseCannotDelete"));
            }
        }
        catch (Exception lEx)
        {
            DebugLog.Warn("popup waarden: verwijderen: " + lEx, "Activity");
            MessageDialog.Warn(this, lEx.Message);
        }
    }

    // De omschrijving van een rij vertalen. Een nieuwe, nog niet opgeslagen
    // rij is pas na opslaan te vertalen.
    private void Translate()
    {
        CommitEdits();
        if (!(_grid.SelectedItem is DataRowView lRow) ||
                !(lRow["popup_id"] is int lPopupValueId))
        {
            MessageDialog.Info(this, T.Or("msgSelectRow", "Selecteer eerst een rij."));
            return;
        }
        // Translations are stored against the saved popup_id. A row still in the Added state, or
        // with an id of 0 or less, must be saved first.
        if (lRow.Row.RowState == DataRowState.Added || lPopupValueId <= 0)
        {
            MessageDialog.Info(this, T.Or("msgSaveFirst", "Sla eerst op."));
            return;
        }

        TranslationWindow.ShowFor(this, _user, lPopupValueId,
            TranslationType.PopupValueDescription, lRow["description"] as string ?? string.Empty);
    }

    private void EditNote(DataRowView aRow)
    {
        CommitEdits();
        // A null or DBNull note counts as empty text. When the dialog returns the same text,
        // nothing is written and the dirty state stays as it was.
        string lOld = aRow["note"] as string ?? string.Empty;
        var lWindow = new SubscriptionOptionNoteWindow(this, lOld, T.Or("lblNote", "Notitie"));
        lWindow.ShowDialog();
        string lNew = lWindow.NoteText;
        if (lNew == lOld) return;

        aRow.BeginEdit();
        aRow["note"] = lNew;
        aRow.EndEdit();
        // Redraws the rows so the memo pill's Tag reflects whether a note is now present.
        _grid.Items.Refresh();
        MarkEdited();
    }

    // ── foto ──
    // Het klikken OP de foto kiest er een (ook als de cel nog niet in
    // bewerking is). Een klik op de knoppen erbinnen doet ze zelf.
    private void Grid_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
    {
        // The clicked cell is found by walking up from the element under the mouse. Clicks on the
        // remove and crop buttons inside the cell are left to those buttons.
        if (CouponScreenParts.FindParent<DataGridCell>(e.OriginalSource as DependencyObject) is DataGridCell lCell
            && lCell.Column == _pictureColumn
            && lCell.DataContext is DataRowView lRow)
        {
            if (CouponScreenParts.FindParent<Button>(e.OriginalSource as DependencyObject) != null) return;
            e.Handled = true;
            _grid.SelectedItem = lRow;
            // The file dialog is opened later at Input priority, so it starts after the mouse
            // event has been fully handled and the row is selected.
            Dispatcher.BeginInvoke(new Action(() => PickPicture(lRow)), System.Windows.Threading.DispatcherPriority.Input);
        }
    }

    // De foto van een rij bijknippen: de nieuw gekozen foto, anders de
    // getoonde miniatuur.
    private void AdjustPicture(DataRowView aRow)
    {
        // Does nothing while the row shows no picture. If a new image was picked, it is cropped;
        // otherwise the stored 64×64 thumbnail is. The 1 passed to the crop dialog is the same
        // value PickPicture passes to the picker.
        if (!_pictures.TryGetValue(aRow.Row, out ClientDisplayContentPicture lPicture) || lPicture.Thumb == null) return;
        _grid.SelectedItem = aRow;

        System.Drawing.Image lCropped = lPicture.NewImage != null
            ? RecordPhotoWindow.CropImage(this, lPicture.NewImage, 1)
            : RecordPhotoWindow.CropImage(this, lPicture.Thumb, 1);
        if (lCropped == null) return;
        // The crop result is scaled back to 64×64 before it replaces the row's picture.
        lPicture.Set(ClubUtilities.ResizeImage(lCropped, new System.Drawing.Size(64, 64), true));
        _grid.Items.Refresh();
        MarkEdited();
    }

    private void RemovePicture(DataRowView aRow)
    {
        // Does nothing when the row has no picture to remove.
        if (!_pictures.TryGetValue(aRow.Row, out ClientDisplayContentPicture lPicture) || lPicture.Thumb == null) return;
        lPicture.Set(null);
        _grid.Items.Refresh();
        MarkEdited();
    }

    private void PickPicture(DataRowView aRow)
    {
        // Creates the picture entry when a row has none yet.
        if (!_pictures.TryGetValue(aRow.Row, out ClientDisplayContentPicture lPicture))
            _pictures[aRow.Row] = lPicture = new ClientDisplayContentPicture();

        string lPath = PosStockUi.PickPicture(this, 1);
        // A null path means the user closed the picker without choosing a file.
        if (lPath == null) return;

        Mouse.OverrideCursor = Cursors.Wait;
        try
        {
            System.Drawing.Image lNew;
            // The full-size original is disposed as soon as the 64×64 copy exists; only that copy
            // is handed to the picture.
            using (System.Drawing.Image lOriginal = PosStockUi.LoadImage(lPath))
            {
                lNew = ClubUtilities.ResizeImage(lOriginal, new System.Drawing.Size(64, 64), true);
            }
            lPicture.Set(lNew);
            _grid.Items.Refresh();
            MarkEdited();
        }
        catch (Exception lEx)
        {
            Mouse.OverrideCursor = null;
            DebugLog.Warn("popup waarden: foto kiezen: " + lEx.Message, "Activity");
            MessageDialog.Warn(this, lEx.Message);
        }
        finally
        {
            Mouse.OverrideCursor = null;
        }
    }

    // Een klik op de schakelaar zet de rij actief of niet actief.
    private void Grid_PreviewMouseLeftButtonDown(object s, MouseButtonEventArgs e)
    {
        if (CouponScreenParts.FindParent<DataGridCell>(e.OriginalSource as DependencyObject) is DataGridCell lCell
            && lCell.Column == _activeColumn
            && lCell.DataContext is DataRowView lRow)
        {

            //Commit eerst de vorige cel als er was verandering.
            CommitEdits();

            lRow.BeginEdit();
            // Anything that isn't a true bool, including DBNull, counts as inactive. So a row with
            // no value becomes active on the first click, and a row set to true becomes false.
            lRow["active"] = !(lRow["active"] is bool lActive && lActive);
            lRow.EndEdit();
            _grid.Items.Refresh();
            MarkEdited();

            // Marked handled so the grid doesn't go on to select or edit the switch cell for this
            // press.
            e.Handled = true;
        }
    }
}
