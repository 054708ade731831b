/*
 * Shows a modal editor for the content rows of a client display: its panels, its help items, or,
 * when opened from a panel row, the items of one panel. Each window loads one business-layer table
 * and filters it through a DataView to the owning display or panel. A DataGrid is bound to that
 * view, so text edits go straight into the DataRows, while picture changes are kept apart in a
 * dictionary keyed by DataRow. Saving writes the table first and then the changed pictures,
 * because the pictures need the row IDs that the table update gives. Every way of closing commits
 * pending cell edits and, when something changed and no save just happened, asks whether to save.
 */
using System;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Drabezo.TorveNo.BusinessLayer;
using static Drabezo.TorveNo.DataLayer.DLGeneral;

namespace TorveNo
{
    /// <summary>
    /// Klantdisplay: (sub)panelen en help-items.
    /// </summary>
    internal sealed class ClientDisplayContentWindow : ConfigWindow
    {
        private const double RowImageHeight = 64;

        private readonly ConnectedUser _user;
        /// <summary>
        /// Selects which of the three table wrappers is used; every data method switches on it,
        /// with PanelItems handled by each default branch.
        /// </summary>
        private readonly ClientDisplayContentKind _kind;
        private readonly int _ownerId; // display voor panelen/help-items, panel voor items
        /// <summary>
        /// Only the wrapper that matches _kind is created, in LoadData; the other two stay null and
        /// are never reached, because each access switches on _kind.
        /// </summary>
        private Drabezo.TorveNo.BusinessLayer.ClientDisplayPanels _panels;
        private Drabezo.TorveNo.BusinessLayer.ClientDisplayHelpItems _helpItems;
        private Drabezo.TorveNo.BusinessLayer.ClientDisplayPanelItems _panelItems;

        /// <summary>
        /// Set by Write after a successful save and returned by Open, so the caller learns that
        /// something was written even if the window was closed later by another route.
        /// </summary>
        public bool Saved { get; private set; }

        /// <summary>
        /// Opens the panels of one display; the result is true when at least one write in the
        /// window succeeded.
        /// </summary>
        public static bool ShowPanels(Window aOwner, ConnectedUser aUser, int aDisplayId, string aDisplayName)
        {
            return Open(aOwner, aUser, ClientDisplayContentKind.Panels, aDisplayId,
                T.Or("ttlClientDisplayPanels", "Panelen") + " · " + aDisplayName);
        }

        public static bool ShowHelpItems(Window aOwner, ConnectedUser aUser, int aDisplayId, string aDisplayName)
        {
            return Open(aOwner, aUser, ClientDisplayContentKind.HelpItems, aDisplayId,
                T.Or("ttlClientDisplayHelpItems", "Help-items") + " · " + aDisplayName);
        }

        /// <summary>
        /// Builds the window under a wait cursor and shows it modally. The constructor also loads
        /// the data, so any load failure lands in the catch: it is logged, shown to the user, and
        /// false is returned without showing a window. The cursor is reset before ShowDialog so it
        /// does not stay a wait cursor during the modal loop. OpenPanelItems calls this too, for a
        /// nested PanelItems window owned by this one.
        /// </summary>
        private static bool Open(Window aOwner, ConnectedUser aUser, ClientDisplayContentKind aKind, int aOwnerId, string aTitle)
        {
            Mouse.OverrideCursor = Cursors.Wait;
            ClientDisplayContentWindow lWindow;
            try
            {
                lWindow = new ClientDisplayContentWindow(aOwner, aUser, aKind, aOwnerId, aTitle);
            }
            catch (Exception lEx)
            {
                Mouse.OverrideCursor = null;
                DebugLog.Warn("klantdisplay inhoud: openen: " + lEx, "ClientDisplay");
                MessageDialog.Warn(aOwner, lEx.Message);
                return false;
            }
            finally
            {
                Mouse.OverrideCursor = null;
            }
            // Blocks until the window closes; Saved is read afterwards.
            lWindow.ShowDialog();
            return lWindow.Saved;
        }

        /// <summary>
        /// One grid instance is kept, because handlers and LoadData refer to it after the layout is
        /// built.
        /// </summary>
        private readonly DataGrid _grid = CouponScreenParts.NewGrid();
        private readonly Button _save = ConfigCode.Primary("btnSaveAndClose", "Opslaan en sluiten");
        private readonly Button _remove = ConfigCode.Delete();
        /// <summary>
        /// Picture state per DataRow, kept outside the table (thumbnail, newly chosen image,
        /// changed flag). LoadData and Add give rows an entry, the cell converters read it, Write
        /// stores the changed entries, and it is disposed on close.
        /// </summary>
        private readonly System.Collections.Generic.Dictionary<DataRow, ClientDisplayContentPicture> _pictures
            = new System.Collections.Generic.Dictionary<DataRow, ClientDisplayContentPicture>();
        /// <summary>
        /// Number of panel items per panel_id, read by the caption converter of the items button.
        /// </summary>
        private readonly System.Collections.Generic.Dictionary<int, int> _itemCounts
            = new System.Collections.Generic.Dictionary<int, int>();
        private DataView _view;
        private DataGridTemplateColumn _pictureColumn;
        /// <summary>
        /// Set only after Save has written successfully, so the Close it calls skips the save
        /// prompt.
        /// </summary>
        private bool _closingDecided;

        /// <summary>
        /// The command bar and grid are built before LoadData, because LoadData binds the view to
        /// the grid and sets the enabled state of the buttons. The panel list is narrower because
        /// it lacks the phone, e-mail and link columns.
        /// </summary>
        private ClientDisplayContentWindow(Window aOwner, ConnectedUser aUser, ClientDisplayContentKind aKind, int aOwnerId, string aTitle)
        {
            _user = aUser;
            _kind = aKind;
            _ownerId = aOwnerId;
            Owner = aOwner;
            // A null title becomes an empty string.
            Title = aTitle ?? string.Empty;
            Width = aKind == ClientDisplayContentKind.Panels ? 1040 : 1260;
            Height = 560;
            MinWidth = aKind == ClientDisplayContentKind.Panels ? 720 : 860;
            MinHeight = 400;
            // Centred on the owner when there is one, for example the panels window that opens a
            // panel's items.
            WindowStartupLocation = aOwner != null ? WindowStartupLocation.CenterOwner : WindowStartupLocation.CenterScreen;
            try
            {
                // A missing or unreadable icon is ignored; the window works without it.
                Icon = AppIcons.Source("Settings/preferences.ico");
            }
            catch
            {
            }
            ContentScrolls = false;
            CommandBar = BuildCommandBar();
            Content = BuildContent();
            LoadData();
            Closing += Window_Closing;
            // Every picture entry is disposed only after the window has closed, because the cell
            // converters read the dictionary while it is open.
            Closed += (s, e) =>
            {
                foreach (ClientDisplayContentPicture lPicture in _pictures.Values)
                {
                    lPicture.Dispose();
                }
                _pictures.Clear();
            };
            // The base window's save request goes through the same enabled check as the button, so
            // nothing is written when nothing changed.
            SaveRequested += () => { if (_save.IsEnabled) Save(); };
            AddRequested += Add;

            // Escape closes the window, which runs Window_Closing with its save prompt.
            PreviewKeyDown += (s, e) =>
            {
                if (e.Key != Key.Escape)
                {
                    return;
                }
                // Esc in een bewerkte cel breekt alleen het bewerken af; het venster blijft open.
                DataGridCell lEditing = CouponScreenParts.FindParent<DataGridCell>(Keyboard.FocusedElement as DependencyObject);
                if (lEditing != null && lEditing.IsEditing)
                {
                    return;
                }
                // Marked handled so the grid does not also act on the key.
                e.Handled = true;
                Close();
            };
        }

        /// <summary>
        /// Save, cancel, add, remove and translate. Cancel only closes, so the prompt in
        /// Window_Closing decides what happens to unsaved edits.
        /// </summary>
        private UIElement BuildCommandBar()
        {
            StackPanel lBar = new StackPanel { Orientation = Orientation.Horizontal };
            _save.Click += delegate { Save(); };
            lBar.Children.Add(_save);
            Button lCancel = ConfigCode.TextButton(T.Or("btnNeoCancel", "Annuleren"));
            lCancel.ToolTip = "Esc";
            lCancel.Click += delegate { Close(); };
            lBar.Children.Add(lCancel);
            lBar.Children.Add(ConfigCode.Sep());

            Button lAdd = ConfigCode.Add(null, true);
            lAdd.Click += delegate { Add(); };
            lBar.Children.Add(lAdd);
            _remove.Click += delegate { Remove(); };
            lBar.Children.Add(_remove);
            lBar.Children.Add(ConfigCode.Sep());

            // Translation works on one saved row at a time; see Translate.
            Button lTranslate = ConfigCode.TextButton(null);
            StackPanel lCaption = new StackPanel { Orientation = Orientation.Horizontal };
            lCaption.Children.Add(new MahApps.Metro.IconPacks.PackIconLucide
            {
                Kind = MahApps.Metro.IconPacks.PackIconLucideKind.Languages,
                Width = 14,
                Height = 14,
                Margin = new Thickness(0, 0, 6, 0),
                VerticalAlignment = VerticalAlignment.Center
            });
            lCaption.Children.Add(new TextBlock
            {
                Text = T.Or("lblTranslateCaption", "Vertalen"),
                VerticalAlignment = VerticalAlignment.Center
            });
            lTranslate.Content = lCaption;
            lTranslate.ToolTip = T.Or("lblTranslateAfterSave", "Vertalen per rij, na opslaan");
            lTranslate.Click += delegate { Translate(); };
            lBar.Children.Add(lTranslate);
            return lBar;
        }

        private UIElement BuildContent()
        {
            // Help line docked at the top; the grid fills the rest inside a styled card.
            DockPanel lPanel = new DockPanel();
            UIElement lHelp = MemberInfoFieldValuesWindow.HelpLine(T.Or("lblClientDisplayContentHelp",
                "Foto: klik = kiezen, ✕ = verwijderen. Vertalen per rij, na opslaan."));
            DockPanel.SetDock(lHelp, Dock.Top);
            lPanel.Children.Add(lHelp);

            _grid.HeadersVisibility = DataGridHeadersVisibility.Column;
            _grid.ColumnHeaderStyle = MemberInfoFieldValuesWindow.HeaderStyle();
            // A fixed row height gives the 56-pixel picture tile room in every row.
            _grid.RowHeight = 76;
            // Both events fire before the new value reaches the DataRow, so the save-button check
            // is deferred until the edit has landed.
            _grid.CellEditEnding += delegate { SetButtonsLater(); };
            _grid.PreviewTextInput += delegate { SetButtonsLater(); };
            // Clicks in the picture column are handled here instead of by cell editing, because
            // that column is read-only.
            _grid.PreviewMouseLeftButtonUp += Grid_PreviewMouseLeftButtonUp;
            // Remove is only usable while a data row is selected.
            _grid.SelectionChanged += delegate { _remove.IsEnabled = _grid.SelectedItem is DataRowView; };
            AddColumns();

            Border lGridCard = new Border { Child = _grid };
            lGridCard.SetResourceReference(StyleProperty, "ExeCardGridCard");
            lPanel.Children.Add(lGridCard);
            return lPanel;
        }

        /// <summary>
        /// The column set depends on the kind. Panels get title, description, long description,
        /// picture and an items button. Help items and panel items get phone, e-mail and link
        /// columns before the picture, and no items button.
        /// </summary>
        private void AddColumns()
        {
            bool lPanels = _kind == ClientDisplayContentKind.Panels;
            // Title is bold and capped at 100 characters; description is muted and capped at 255.
            _grid.Columns.Add(TextColumn(T.Or("lblTitle", "Titel"), "title", lPanels ? 170 : 140, 100, true, false));
            _grid.Columns.Add(TextColumn(T.Or("lblDescription", "Omschrijving"), "description", lPanels ? 220 : 180, 255, false, true));
            // Lange omschrijving krijgt de rest van de breedte.
            DataGridTextColumn lLong = TextColumn(T.Or("lbllongdescription", "Lange omschrijving"), "long_description", 0, 0, false, false);
            // TextColumn turns the width 0 into Auto; the star width set here replaces that, so
            // this column takes the remaining space, but never less than its MinWidth.
            lLong.Width = new DataGridLength(1, DataGridLengthUnitType.Star);
            lLong.MinWidth = lPanels ? 200 : 160;
            _grid.Columns.Add(lLong);
            if (!lPanels)
            {
                _grid.Columns.Add(DashColumn(T.Or("LBLTELEPHONE", "Telefoon"), "phone_number", 120, 50));
                _grid.Columns.Add(DashColumn(T.Or("lblEmail", "E-mail"), "email", 170, 255));
                _grid.Columns.Add(LinkColumn());
            }
            _pictureColumn = PictureColumn();
            _grid.Columns.Add(_pictureColumn);
            if (lPanels)
            {
                _grid.Columns.Add(ItemsColumn());
            }
        }

        /// <summary>
        /// Builds a wrapping text column bound to one field of the DataRowView. A width of 0 or
        /// less gives Auto, and a max length of 0 or less leaves the editor unlimited. For example,
        /// ("Titel", "title", 170, 100, true, false) gives a 170-pixel semibold column whose edit
        /// box takes at most 100 characters.
        /// </summary>
        private static DataGridTextColumn TextColumn(string aHeader, string aField, double aWidth, int aMaxLength, bool aBold, bool aMuted)
        {
            Style lElement = new Style(typeof(TextBlock));
            lElement.Setters.Add(new Setter(TextBlock.TextWrappingProperty, TextWrapping.Wrap));
            lElement.Setters.Add(new Setter(TextBlock.TextTrimmingProperty, TextTrimming.CharacterEllipsis));
            lElement.Setters.Add(new Setter(VerticalAlignmentProperty, VerticalAlignment.Center));
            lElement.Setters.Add(new Setter(TextBlock.FontSizeProperty, 13.0));
            if (aBold)
            {
                lElement.Setters.Add(new Setter(TextBlock.FontWeightProperty, FontWeights.SemiBold));
            }
            if (aMuted)
            {
                lElement.Setters.Add(new Setter(TextBlock.ForegroundProperty, new DynamicResourceExtension("CardGridMuted")));
            }
            Style lEdit = new Style(typeof(TextBox));
            if (aMaxLength > 0)
            {
                lEdit.Setters.Add(new Setter(TextBox.MaxLengthProperty, aMaxLength));
            }
            return new DataGridTextColumn
            {
                Header = aHeader.ToUpper(),
                Binding = new System.Windows.Data.Binding("[" + aField + "]") { UpdateSourceTrigger = System.Windows.Data.UpdateSourceTrigger.PropertyChanged },
                Width = aWidth > 0 ? new DataGridLength(aWidth) : DataGridLength.Auto,
                ElementStyle = lElement,
                EditingElementStyle = lEdit
            };
        }

        /// <summary>
        /// Template column for phone and e-mail. The display TextBlock goes through
        /// ClientDisplayDashConverter, and the editor is a two-way text box that takes focus.
        /// SortMemberPath is needed because a template column has no binding to sort on by itself.
        /// </summary>
        private static DataGridTemplateColumn DashColumn(string aHeader, string aField, double aWidth, int aMaxLength)
        {
            FrameworkElementFactory lText = new FrameworkElementFactory(typeof(TextBlock));
            lText.SetBinding(TextBlock.TextProperty, new System.Windows.Data.Binding("[" + aField + "]") { Converter = new ClientDisplayDashConverter(true) });
            lText.SetValue(TextBlock.FontSizeProperty, 13.0);
            lText.SetValue(TextBlock.TextTrimmingProperty, TextTrimming.CharacterEllipsis);
            lText.SetValue(VerticalAlignmentProperty, VerticalAlignment.Center);
            return new DataGridTemplateColumn
            {
                Header = aHeader.ToUpper(),
                Width = aWidth,
                SortMemberPath = aField,
                CellTemplate = new DataTemplate { VisualTree = lText },
                CellEditingTemplate = new DataTemplate { VisualTree = EditBox(aField, aMaxLength, true) }
            };
        }

        /// <summary>
        /// Template for an editing TextBox bound two-way to one field and updated per keystroke; a
        /// max length of 0 or less means no limit.
        /// </summary>
        private static FrameworkElementFactory EditBox(string aField, int aMaxLength, bool aFocus)
        {
            FrameworkElementFactory lBox = new FrameworkElementFactory(typeof(TextBox));
            lBox.SetBinding(TextBox.TextProperty, new System.Windows.Data.Binding("[" + aField + "]") { Mode = System.Windows.Data.BindingMode.TwoWay, UpdateSourceTrigger = System.Windows.Data.UpdateSourceTrigger.PropertyChanged });
            if (aMaxLength > 0)
            {
                lBox.SetValue(TextBox.MaxLengthProperty, aMaxLength);
            }
            lBox.SetValue(VerticalAlignmentProperty, VerticalAlignment.Center);
            lBox.SetValue(Control.FontSizeProperty, 13.0);
            // With aFocus the box takes keyboard focus and selects its text when it loads, so
            // typing in a freshly opened cell replaces the value without a second click.
            if (aFocus)
            {
                lBox.AddHandler(LoadedEvent, new RoutedEventHandler(delegate (object s, RoutedEventArgs ev)
                {
                    TextBox lBox2 = s as TextBox;
                    if (lBox2 != null)
                    {
                        lBox2.Focus();
                        lBox2.SelectAll();
                    }
                }));
            }
            return lBox;
        }

        /// <summary>
        /// Shows the URL, capped at 150 pixels wide, next to a label worked out from the whole row.
        /// In edit mode the URL and its label sit side by side in a two-column UniformGrid. Only
        /// the URL box takes focus; the URL has no length cap and the label is capped at 100
        /// characters.
        /// </summary>
        private static DataGridTemplateColumn LinkColumn()
        {
            FrameworkElementFactory lPanel = new FrameworkElementFactory(typeof(StackPanel));
            lPanel.SetValue(StackPanel.OrientationProperty, Orientation.Horizontal);
            lPanel.SetValue(VerticalAlignmentProperty, VerticalAlignment.Center);

            FrameworkElementFactory lUrl = new FrameworkElementFactory(typeof(TextBlock));
            lUrl.SetBinding(TextBlock.TextProperty, new System.Windows.Data.Binding("[url]") { Converter = new ClientDisplayDashConverter(false) });
            lUrl.SetResourceReference(TextBlock.ForegroundProperty, "CardGridLink");
            lUrl.SetValue(TextBlock.FontSizeProperty, 13.0);
            lUrl.SetValue(TextBlock.TextTrimmingProperty, TextTrimming.CharacterEllipsis);
            lUrl.SetValue(MaxWidthProperty, 150.0);
            lPanel.AppendChild(lUrl);

            FrameworkElementFactory lLabel = new FrameworkElementFactory(typeof(TextBlock));
            // Bound to the row itself (".") so the converter can see more than one field.
            lLabel.SetBinding(TextBlock.TextProperty, new System.Windows.Data.Binding(".") { Converter = new ClientDisplayLinkLabelConverter() });
            lLabel.SetValue(TextBlock.FontSizeProperty, 13.0);
            lLabel.SetValue(TextBlock.TextTrimmingProperty, TextTrimming.CharacterEllipsis);
            lPanel.AppendChild(lLabel);

            FrameworkElementFactory lEdit = new FrameworkElementFactory(typeof(System.Windows.Controls.Primitives.UniformGrid));
            lEdit.SetValue(System.Windows.Controls.Primitives.UniformGrid.ColumnsProperty, 2);
            lEdit.SetValue(VerticalAlignmentProperty, VerticalAlignment.Center);
            FrameworkElementFactory lUrlBox = EditBox("url", 0, true);
            lUrlBox.SetValue(MarginProperty, new Thickness(0, 0, 4, 0));
            lUrlBox.SetValue(ToolTipProperty, "URL");
            lEdit.AppendChild(lUrlBox);
            FrameworkElementFactory lLabelBox = EditBox("url_label", 100, false);
            lLabelBox.SetValue(ToolTipProperty, T.Or("lblUrlLabel", "Label"));
            lEdit.AppendChild(lLabelBox);

            return new DataGridTemplateColumn
            {
                Header = T.Or("lblLinkUrlLabel", "Link (URL · label)").ToUpper(),
                Width = 220,
                SortMemberPath = "url",
                CellTemplate = new DataTemplate { VisualTree = lPanel },
                CellEditingTemplate = new DataTemplate { VisualTree = lEdit }
            };
        }

        /// <summary>
        /// Builds the read-only picture cell: a 56×56 tile with the row's thumbnail, a small corner
        /// button to clear it and a badge to crop it. Every part is bound to the whole row and
        /// resolved through ClientDisplayContentPictureConverter against _pictures. That dictionary
        /// raises no change notifications, so after a picture change the grid must be refreshed
        /// with Items.Refresh for these bindings to run again.
        /// </summary>
        private DataGridTemplateColumn PictureColumn()
        {
            FrameworkElementFactory lContent = new FrameworkElementFactory(typeof(Grid), "picturecell");
            // A transparent rather than null background makes the whole tile hit-testable, so a
            // click anywhere on it reaches Grid_PreviewMouseLeftButtonUp.
            lContent.SetValue(BackgroundProperty, System.Windows.Media.Brushes.Transparent);
            lContent.SetValue(CursorProperty, System.Windows.Input.Cursors.Hand);
            lContent.SetValue(ToolTipProperty, T.Or("lblPickPicture", "Klik om een foto te kiezen"));
            lContent.SetValue(WidthProperty, 56.0);
            lContent.SetValue(HeightProperty, 56.0);
            lContent.SetValue(HorizontalAlignmentProperty, HorizontalAlignment.Left);

            FrameworkElementFactory lTile = new FrameworkElementFactory(typeof(Border), "tile");
            lTile.SetValue(Border.CornerRadiusProperty, new CornerRadius(8));
            lTile.SetValue(Border.BorderThicknessProperty, new Thickness(1));
            lTile.SetResourceReference(Border.BackgroundProperty, "ExeMutedSurface");
            lTile.SetResourceReference(Border.BorderBrushProperty, "CardGridBorder");
            lTile.SetValue(RoundedClip.RadiusProperty, 8.0);

            FrameworkElementFactory lImage = new FrameworkElementFactory(typeof(Image), "picture");
            lImage.SetValue(Image.StretchProperty, System.Windows.Media.Stretch.UniformToFill);
            lImage.SetValue(System.Windows.Media.RenderOptions.BitmapScalingModeProperty, System.Windows.Media.BitmapScalingMode.HighQuality);
            lImage.SetBinding(Image.SourceProperty, new System.Windows.Data.Binding(".")
            {
                Converter = new ClientDisplayContentPictureConverter(_pictures)
            });
            lTile.AppendChild(lImage);
            lContent.AppendChild(lTile);

            FrameworkElementFactory lIcon = new FrameworkElementFactory(typeof(MahApps.Metro.IconPacks.PackIconLucide));
            lIcon.SetValue(MahApps.Metro.IconPacks.PackIconLucide.KindProperty, MahApps.Metro.IconPacks.PackIconLucideKind.X);
            lIcon.SetValue(WidthProperty, 10.0);
            lIcon.SetValue(HeightProperty, 10.0);
            lIcon.SetValue(HorizontalAlignmentProperty, HorizontalAlignment.Center);
            lIcon.SetValue(VerticalAlignmentProperty, VerticalAlignment.Center);
            lIcon.SetResourceReference(Control.ForegroundProperty, "CardGridText");
            FrameworkElementFactory lRemoveBorder = new FrameworkElementFactory(typeof(Border), "xbd");
            lRemoveBorder.SetValue(Border.CornerRadiusProperty, new CornerRadius(9));
            lRemoveBorder.SetValue(Border.BorderThicknessProperty, new Thickness(1));
            lRemoveBorder.SetResourceReference(Border.BackgroundProperty, "CardGridRow");
            lRemoveBorder.SetResourceReference(Border.BorderBrushProperty, "CardToolBorder");
            lRemoveBorder.AppendChild(lIcon);
            // A custom button template whose hover trigger switches the round background, found by
            // the name xbd, to the red chip brush.
            ControlTemplate lRemoveTemplate = new ControlTemplate(typeof(Button)) { VisualTree = lRemoveBorder };
            Trigger lRemoveHover = new Trigger { Property = IsMouseOverProperty, Value = true };
            lRemoveHover.Setters.Add(new Setter(Border.BackgroundProperty, new DynamicResourceExtension("ChipRedBg"), "xbd"));
            lRemoveTemplate.Triggers.Add(lRemoveHover);
            FrameworkElementFactory lRemove = new FrameworkElementFactory(typeof(Button), "removepicture");
            lRemove.SetValue(TemplateProperty, lRemoveTemplate);
            lRemove.SetValue(WidthProperty, 18.0);
            lRemove.SetValue(HeightProperty, 18.0);
            lRemove.SetValue(HorizontalAlignmentProperty, HorizontalAlignment.Right);
            lRemove.SetValue(VerticalAlignmentProperty, VerticalAlignment.Top);
            // Negative margins push the button partly outside the tile's top-right corner.
            lRemove.SetValue(MarginProperty, new Thickness(0, -5, -5, 0));
            // Not focusable, so clicking it does not pull focus away from a cell being edited.
            lRemove.SetValue(FocusableProperty, false);
            lRemove.SetValue(CursorProperty, System.Windows.Input.Cursors.Hand);
            lRemove.SetValue(ToolTipProperty, T.Or("BTNREMOVEPICTURE", "Foto verwijderen"));
            lRemove.SetValue(System.Windows.Automation.AutomationProperties.NameProperty, T.Or("BTNREMOVEPICTURE", "Foto verwijderen"));
            // The same converter with the "visibility" parameter shows the button only in rows
            // that the converter reports as having a picture.
            lRemove.SetBinding(VisibilityProperty, new System.Windows.Data.Binding(".")
            {
                Converter = new ClientDisplayContentPictureConverter(_pictures),
                ConverterParameter = "visibility"
            });
            // The click is marked handled so it does not bubble further. Separately, the grid's
            // mouse-up handler ignores clicks inside a button, so no file dialog opens as well.
            lRemove.AddHandler(System.Windows.Controls.Button.ClickEvent, new RoutedEventHandler(delegate (object s, RoutedEventArgs ev)
            {
                ev.Handled = true;
                DataRowView lRow = (s as FrameworkElement)?.DataContext as DataRowView;
                if (lRow != null)
                {
                    RemovePicture(lRow);
                }
            }));
            lContent.AppendChild(lRemove);

            // Badge under the same visibility rule as the remove button; its handler opens the
            // crop dialog for that row.
            lContent.AppendChild(RecordPhoto.CellBadge(new System.Windows.Data.Binding(".")
            {
                Converter = new ClientDisplayContentPictureConverter(_pictures),
                ConverterParameter = "visibility"
            }, new RoutedEventHandler(delegate (object s, RoutedEventArgs ev)
            {
                DataRowView lRow = (s as FrameworkElement)?.DataContext as DataRowView;
                if (lRow != null)
                {
                    AdjustPicture(lRow);
                }
            }), 18));

            // Read-only so the cell never enters edit mode; picking is started by
            // Grid_PreviewMouseLeftButtonUp instead.
            return new DataGridTemplateColumn
            {
                Header = T.Or("lblpicture", "Foto").ToUpper(),
                Width = 84,
                IsReadOnly = true,
                CanUserSort = false,
                CellTemplate = new DataTemplate { VisualTree = lContent }
            };
        }

        /// <summary>Kolom met een knop die de items van het panel opent; het aantal staat op de knop.</summary>
        private DataGridTemplateColumn ItemsColumn()
        {
            // The caption comes from _itemCounts through the converter. CountItems fills the
            // dictionary, and the grid is refreshed after a recount so the caption follows.
            FrameworkElementFactory lButton = new FrameworkElementFactory(typeof(Button), "items");
            lButton.SetBinding(ContentProperty, new System.Windows.Data.Binding(".")
            {
                Converter = new ClientDisplayItemsCaptionConverter(_itemCounts)
            });
            lButton.SetValue(VerticalAlignmentProperty, VerticalAlignment.Center);
            lButton.SetValue(HorizontalAlignmentProperty, HorizontalAlignment.Left);
            // Not focusable, so clicking it leaves keyboard focus in the grid.
            lButton.SetValue(FocusableProperty, false);
            lButton.SetResourceReference(StyleProperty, "ConfigSetupButton");
            lButton.AddHandler(Button.ClickEvent, new RoutedEventHandler(delegate (object s, RoutedEventArgs ev)
            {
                DataRowView lRow = (s as FrameworkElement)?.DataContext as DataRowView;
                if (lRow != null)
                {
                    OpenPanelItems(lRow);
                }
            }));

            return new DataGridTemplateColumn
            {
                Header = T.Or("lblItems", "Items").ToUpper(),
                CellTemplate = new DataTemplate { VisualTree = lButton },
                Width = 120,
                IsReadOnly = true,
                CanUserSort = false
            };
        }

        /// <summary>
        /// Creates the wrapper for _kind, reads its table and filters it with a DataView on
        /// display_id or panel_id; for example, owner 12 gives "display_id = 12". The invariant
        /// culture keeps the filter text independent of the user's number format. Each visible row
        /// then gets a picture entry, with a 64×64 thumbnail when its entity has an image. Finally
        /// the grid is bound and the first row is selected.
        /// </summary>
        private void LoadData()
        {
            System.Data.DataTable lTable;
            string lFilter;
            switch (_kind)
            {
                case ClientDisplayContentKind.Panels:
                    _panels = new Drabezo.TorveNo.BusinessLayer.ClientDisplayPanels(_user, _ownerId);
                    lTable = _panels.GetData(false);
                    lFilter = "display_id = " + _ownerId.ToString(CultureInfo.InvariantCulture);
                    break;
                case ClientDisplayContentKind.HelpItems:
                    _helpItems = new Drabezo.TorveNo.BusinessLayer.ClientDisplayHelpItems(_user, _ownerId);
                    lTable = _helpItems.GetData(false);
                    lFilter = "display_id = " + _ownerId.ToString(CultureInfo.InvariantCulture);
                    break;
                default:
                    _panelItems = new Drabezo.TorveNo.BusinessLayer.ClientDisplayPanelItems(_user, _ownerId);
                    lTable = _panelItems.GetData(false);
                    lFilter = "panel_id = " + _ownerId.ToString(CultureInfo.InvariantCulture);
                    break;
            }
            _view = new DataView(lTable) { RowFilter = lFilter };
            // If reading one picture fails, the warning is logged and the row still gets an empty
            // entry, so afterwards every row in the view has an entry.
            foreach (DataRowView lRow in _view)
            {
                ClientDisplayContentPicture lPicture = new ClientDisplayContentPicture();
                try
                {
                    // The entity and the resized image are both disposed here; only the converted
                    // thumbnail is kept.
                    using (BaseImageEntity lEntity = Entity(lRow.Row))
                    {
                        System.Drawing.Image lImage = lEntity?.Image;
                        if (lImage != null)
                        {
                            using (System.Drawing.Image lSmall = ClubUtilities.ResizeImage(
                                lImage, new System.Drawing.Size(64, 64)))
                            {
                                lPicture.Thumb = PosConfigUi.ToSource(lSmall);
                            }
                        }
                    }
                }
                catch (Exception lEx)
                {
                    DebugLog.Warn("klantdisplay inhoud: foto: " + lEx.Message, "ClientDisplay");
                }
                _pictures[lRow.Row] = lPicture;
            }
            // Counted before binding so the items captions are right when first shown.
            CountItems();
            _grid.ItemsSource = _view;
            // Selecting the first row gives Remove and Translate a target straight away.
            if (_grid.Items.Count > 0)
            {
                _grid.SelectedIndex = 0;
            }
            _remove.IsEnabled = _grid.SelectedItem is DataRowView;
            SetButtons();
        }

        /// <summary>
        /// Counts panel items per panel_id over the whole panel-item table, read without an owner
        /// filter, so every panel of the display is covered. Deleted rows and rows whose panel_id
        /// is not an int are skipped. For example, items with panel_id 3, 3 and 5 give {3: 2, 5:
        /// 1}. Only panels windows count. On an error the warning is logged and whatever was
        /// counted so far stays in place.
        /// </summary>
        private void CountItems()
        {
            if (_kind != ClientDisplayContentKind.Panels)
            {
                return;
            }
            _itemCounts.Clear();
            try
            {
                foreach (DataRow lRow in new Drabezo.TorveNo.BusinessLayer.ClientDisplayPanelItems(_user).GetData(false).Rows)
                {
                    if (lRow.RowState == DataRowState.Deleted)
                    {
                        continue;
                    }
                    object lPanelId = lRow["panel_id"];
                    if (lPanelId is int lId)
                    {
                        _itemCounts[lId] = _itemCounts.TryGetValue(lId, out int lCount) ? lCount + 1 : 1;
                    }
                }
            }
            catch (Exception lEx)
            {
                DebugLog.Warn("klantdisplay inhoud: items tellen: " + lEx.Message, "ClientDisplay");
            }
        }

        /// <summary>
        /// Wraps a row in the business entity for _kind; the cast needs a row from the table loaded
        /// for that kind. Callers dispose the result.
        /// </summary>
        private BaseImageEntity Entity(DataRow aRow)
        {
            switch (_kind)
            {
                case ClientDisplayContentKind.Panels:
                    return new Drabezo.TorveNo.BusinessLayer.ClientDisplayPanel(_user, (STCLIENTDISPLAYPANELRow)aRow);
                case ClientDisplayContentKind.HelpItems:
                    return new Drabezo.TorveNo.BusinessLayer.ClientDisplayHelpItem(_user, (STCLIENTDISPLAYHELPITEMRow)aRow);
                default:
                    return new Drabezo.TorveNo.BusinessLayer.ClientDisplayPanelItem(_user, (STCLIENTDISPLAYPANELITEMRow)aRow);
            }
        }

        /// <summary>
        /// Key column name for the current kind, used by Remove and Translate.
        /// </summary>
        private string IdField
        {
            get
            {
                switch (_kind)
                {
                    case ClientDisplayContentKind.Panels:
                        return "panel_id";
                    case ClientDisplayContentKind.HelpItems:
                        return "help_item_id";
                    default:
                        return "panel_item_id";
                }
            }
        }

        /// <summary>
        /// True when ConfigChanges.HasRealChanges, called with the picture_hash column name,
        /// reports changes in the loaded table. Any exception counts as unchanged, so Save then
        /// depends only on the picture entries.
        /// </summary>
        private bool IsChanged
        {
            get
            {
                try
                {
                    switch (_kind)
                    {
                        case ClientDisplayContentKind.Panels:
                            return ConfigChanges.HasRealChanges(_panels.GetData(false), "picture_hash");
                        case ClientDisplayContentKind.HelpItems:
                            return ConfigChanges.HasRealChanges(_helpItems.GetData(false), "picture_hash");
                        default:
                            return ConfigChanges.HasRealChanges(_panelItems.GetData(false), "picture_hash");
                    }
                }
                catch
                {
                    return false;
                }
            }
        }

        /// <summary>
        /// Save is enabled when the table changed or any picture entry reports Changed, and the
        /// base window's record state mirrors that.
        /// </summary>
        private void SetButtons()
        {
            _save.IsEnabled = IsChanged || _pictures.Values.Any(delegate (ClientDisplayContentPicture aP) { return aP.Changed; });
            RecordState = _save.IsEnabled ? ConfigRecordState.Dirty : ConfigRecordState.Saved;
        }

        /// <summary>
        /// Single hook called after add, remove and picture changes to re-evaluate Save.
        /// </summary>
        private void MarkEdited()
        {
            SetButtons();
        }

        /// <summary>
        /// Background priority runs SetButtons after pending input and binding work, when the typed
        /// character or the ended edit has reached the row.
        /// </summary>
        private void SetButtonsLater()
        {
            Dispatcher.BeginInvoke(new Action(SetButtons), System.Windows.Threading.DispatcherPriority.Background);
        }

        private void CommitEdits()
        {
            // Wat midden in een tekstcel staat, moet in de onderliggende rij belanden.
            _grid.CommitEdit(DataGridEditingUnit.Cell, true);
            // The row commit ends the row's edit transaction, so the DataRow holds the values
            // before its state is read or written.
            _grid.CommitEdit(DataGridEditingUnit.Row, true);
        }

        /// <summary>
        /// Runs on every close, whether from Esc, Cancel, the title bar or Save. Pending edits are
        /// committed first so the change check sees them. After a successful Save the flag skips
        /// the prompt, and with no changes the window simply closes. Otherwise the user chooses:
        /// dismissing the dialog (null) keeps the window open, Save writes and keeps it open if the
        /// write fails, and Don't save closes without writing.
        /// </summary>
        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            CommitEdits();
            if (_closingDecided)
            {
                return;
            }
            SetButtons();
            if (!_save.IsEnabled)
            {
                return;
            }
            bool? lReply = MessageDialog.AskChoice(this, T.Or("msgSaveChanges", "Wijzigingen opslaan?"),
                null, T.Or("btnSave", "Opslaan"), T.Or("btnDontSave", "Niet opslaan"));
            if (lReply == null)
            {
                e.Cancel = true;
                return;
            }
            if (lReply == true && !Write())
            {
                e.Cancel = true;
            }
        }

        /// <summary>
        /// Writes and closes; if the write fails the window stays open with the edits still in
        /// place. The flag stops Window_Closing from asking again about what was just saved.
        /// </summary>
        private void Save()
        {
            CommitEdits();
            if (!Write())
            {
                return;
            }
            _closingDecided = true;
            Close();
        }

        /// <summary>
        /// Writes the table through the wrapper for _kind, then every changed picture. A picture
        /// cleared by RemovePicture is written as a null image. Any exception is logged and shown,
        /// and false is returned; Saved is only set when the whole write succeeded.
        /// </summary>
        private bool Write()
        {
            Mouse.OverrideCursor = Cursors.Wait;
            try
            {
                switch (_kind)
                {
                    case ClientDisplayContentKind.Panels:
                        _panels.Update();
                        break;
                    case ClientDisplayContentKind.HelpItems:
                        _helpItems.Update();
                        break;
                    default:
                        _panelItems.Update();
                        break;
                }
                // Na het wegschrijven van de rijen, want die moeten ID's hebben.
                foreach (System.Collections.Generic.KeyValuePair<DataRow, ClientDisplayContentPicture> lItem
                    in _pictures.Where(delegate (System.Collections.Generic.KeyValuePair<DataRow, ClientDisplayContentPicture> aP) { return aP.Value.Changed; }).ToList())
                {
                    DataRow lRow = lItem.Key;
                    // Pictures of rows that were deleted or removed from their table are skipped,
                    // because no entity can be written for them.
                    if (lRow.RowState == DataRowState.Deleted || lRow.RowState == DataRowState.Detached)
                    {
                        continue;
                    }
                    // A fresh entity per row, made after the table update so it sees the row's ID.
                    using (BaseImageEntity lEntity = Entity(lRow))
                    {
                        lEntity.Image = lItem.Value.NewImage;
                        lEntity.UpdateImage();
                    }
                }
            }
            catch (Exception lEx)
            {
                Mouse.OverrideCursor = null;
                DebugLog.Warn("klantdisplay inhoud: opslaan: " + lEx, "ClientDisplay");
                MessageDialog.Warn(this, lEx.Message);
                return false;
            }
            finally
            {
                Mouse.OverrideCursor = null;
            }
            Saved = true;
            return true;
        }

        /// <summary>
        /// Adds a row through the wrapper and takes the last row of the filtered view as the new
        /// one, so it relies on the new row passing the filter and coming last. That row gets an
        /// empty picture entry if it has none, is selected, and Save is re-evaluated. Errors are
        /// logged and shown, and the window stays open.
        /// </summary>
        private void Add()
        {
            try
            {
                CommitEdits();
                switch (_kind)
                {
                    case ClientDisplayContentKind.Panels:
                        _panels.AddNew();
                        break;
                    case ClientDisplayContentKind.HelpItems:
                        _helpItems.AddNew();
                        break;
                    default:
                        _panelItems.AddNew();
                        break;
                }
                DataRowView lRow = _view.Cast<DataRowView>().LastOrDefault();
                if (lRow != null)
                {
                    if (!_pictures.ContainsKey(lRow.Row))
                    {
                        _pictures[lRow.Row] = new ClientDisplayContentPicture();
                    }
                    CouponScreenParts.SelectRow(_grid, lRow);
                }
                MarkEdited();
            }
            catch (Exception lEx)
            {
                DebugLog.Warn("klantdisplay inhoud: toevoegen: " + lEx, "ClientDisplay");
                MessageDialog.Warn(this, lEx.Message);
            }
        }

        private void Remove()
        {
            try
            {
                CommitEdits();
                DataRowView lRow = _grid.SelectedItem as DataRowView;
                int lId;
                // With no selection, or no int key in the selected row, the user gets a message
                // and nothing is deleted.
                if (lRow == null || !(lRow[IdField] is int))
                {
                    MessageDialog.Info(this, T.Or("msgSelectRow", "Selecteer eerst een rij."));
                    return;
                }
                lId = (int)lRow[IdField];
                bool lDeleted;
                // Delete reports whether the row was removed; on false the selection and buttons
                // stay as they are.
                switch (_kind)
                {
                    case ClientDisplayContentKind.Panels:
                        lDeleted = _panels.Delete(lId);
                        break;
                    case ClientDisplayContentKind.HelpItems:
                        lDeleted = _helpItems.Delete(lId);
                        break;
                    default:
                        lDeleted = _panelItems.Delete(lId);
                        break;
                }
                if (!lDeleted)
                {
                    return;
                }
                // After a delete the selection moves to the last remaining row, or to none when
                // the view is empty, and Remove follows it.
                CouponScreenParts.SelectRow(_grid, _view.Cast<DataRowView>().LastOrDefault());
                _remove.IsEnabled = _grid.SelectedItem is DataRowView;
                MarkEdited();
            }
            catch (Exception lEx)
            {
                DebugLog.Warn("klantdisplay inhoud: verwijderen: " + lEx, "ClientDisplay");
                MessageDialog.Warn(this, lEx.Message);
            }
        }

        /// <summary>
        /// Translation needs a saved row: a row still in the Added state, or one whose key is
        /// missing or not positive, makes the user save first. The entity is disposed once the
        /// translation window returns.
        /// </summary>
        private void Translate()
        {
            CommitEdits();
            DataRowView lRow = _grid.SelectedItem as DataRowView;
            if (lRow == null)
            {
                MessageDialog.Info(this, T.Or("msgSelectRow", "Selecteer eerst een rij."));
                return;
            }
            if (lRow.Row.RowState == DataRowState.Added || !(lRow[IdField] is int) || (int)lRow[IdField] <= 0)
            {
                MessageDialog.Info(this, T.Or("msgSaveFirst", "Sla eerst op."));
                return;
            }
            using (BaseImageEntity lEntity = Entity(lRow.Row))
            {
                TranslationWindow.ShowFor(this, _user, lEntity);
            }
        }

        /// <summary>Opent de items van een opgeslagen panel.</summary>
        private void OpenPanelItems(DataRowView aRow)
        {
            // Items hang off a panel_id, so a panel that is new or has no positive id must be
            // saved before its items can be opened.
            CommitEdits();
            if (aRow.Row.RowState == DataRowState.Added || !(aRow["panel_id"] is int) || (int)aRow["panel_id"] <= 0)
            {
                MessageDialog.Info(this, T.Or("msgSaveFirst", "Sla eerst op."));
                return;
            }
            int lPanelId = (int)aRow["panel_id"];
            string lPanelName = Convert.ToString(aRow["title"], CultureInfo.CurrentCulture);
            // Opens a nested PanelItems window for this panel. Only when it saved are the counts
            // read again and the grid refreshed, so the items caption shows the new total.
            if (Open(this, _user, ClientDisplayContentKind.PanelItems, lPanelId,
                T.Or("ttlClientDisplayPanelItems", "Panel-items") + " · " + lPanelName))
            {
                CountItems();
                _grid.Items.Refresh();
            }
        }

        /// <summary>
        /// Starts the file picker for a click in the picture column. Clicks outside that column,
        /// outside a data row, or on a button inside the cell are ignored. The event is marked
        /// handled and the row selected at once, while the dialog is posted at Input priority so it
        /// opens only after this mouse-up has finished.
        /// </summary>
        private void Grid_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            DependencyObject lOriginal = e.OriginalSource as DependencyObject;
            DataGridCell lCell = CouponScreenParts.FindParent<DataGridCell>(lOriginal);
            if (lCell == null || !ReferenceEquals(lCell.Column, _pictureColumn))
            {
                return;
            }
            DataRowView lRow = lCell.DataContext as DataRowView;
            if (lRow == null)
            {
                return;
            }
            if (CouponScreenParts.FindParent<Button>(lOriginal) != null)
            {
                // Klik op een knop in de cel: niet opnieuw kiezen.
                return;
            }
            // Het dialoogvenster pas openen nadat de muisknop is losgelaten.
            e.Handled = true;
            _grid.SelectedItem = lRow;
            Dispatcher.BeginInvoke(new Action(delegate
            {
                PickPicture(lRow);
            }), System.Windows.Threading.DispatcherPriority.Input);
        }

        /// <summary>
        /// Makes sure the row has a picture entry, then asks for a file; null means the user
        /// cancelled. The loaded image is shrunk to 64×64 and given to the entry's Set. The refresh
        /// makes the converter-bound cell show the new thumbnail, and MarkEdited re-evaluates Save.
        /// </summary>
        private void PickPicture(DataRowView aRow)
        {
            ClientDisplayContentPicture lPicture;
            if (!_pictures.TryGetValue(aRow.Row, out lPicture))
            {
                _pictures[aRow.Row] = lPicture = new ClientDisplayContentPicture();
            }
            string lPath = PosStockUi.PickPicture(this, 1d);
            if (lPath == null)
            {
                return;
            }
            Mouse.OverrideCursor = Cursors.Wait;
            try
            {
                System.Drawing.Image lSmall;
                // The full-size loaded image is disposed here; only the resized result goes into
                // the entry.
                using (System.Drawing.Image lLoaded = PosStockUi.LoadImage(lPath))
                {
                    lSmall = ClubUtilities.ResizeImage(lLoaded, new System.Drawing.Size(64, 64), true);
                }
                lPicture.Set(lSmall);
                _grid.Items.Refresh();
                MarkEdited();
            }
            catch (Exception lEx)
            {
                Mouse.OverrideCursor = null;
                DebugLog.Warn("klantdisplay inhoud: foto kiezen: " + lEx.Message, "ClientDisplay");
                MessageDialog.Warn(this, lEx.Message);
            }
            finally
            {
                Mouse.OverrideCursor = null;
            }
        }

        /// <summary>
        /// Crops the current picture, using the newly chosen image when there is one and the loaded
        /// thumbnail otherwise; rows without a thumbnail are ignored. A null result means the crop
        /// was cancelled. The cropped image is shrunk to 64×64 again before it replaces the entry's
        /// picture.
        /// </summary>
        private void AdjustPicture(DataRowView aRow)
        {
            ClientDisplayContentPicture lPicture;
            if (!_pictures.TryGetValue(aRow.Row, out lPicture) || lPicture.Thumb == null)
            {
                return;
            }
            _grid.SelectedItem = aRow;
            System.Drawing.Image lImage = lPicture.NewImage != null
                ? RecordPhotoWindow.CropImage(this, lPicture.NewImage, 1d)
                : RecordPhotoWindow.CropImage(this, lPicture.Thumb, 1d);
            if (lImage == null)
            {
                return;
            }
            lPicture.Set(ClubUtilities.ResizeImage(lImage, new System.Drawing.Size(64, 64), true));
            _grid.Items.Refresh();
            MarkEdited();
        }

        /// <summary>
        /// Clears the row's picture with Set(null), which Write later stores as a null image; rows
        /// without a thumbnail are left alone. Edits are committed first because Items.Refresh is
        /// not allowed while a row is still in an edit transaction.
        /// </summary>
        private void RemovePicture(DataRowView aRow)
        {
            CommitEdits();
            ClientDisplayContentPicture lPicture;
            if (!_pictures.TryGetValue(aRow.Row, out lPicture) || lPicture.Thumb == null)
            {
                return;
            }
            lPicture.Set(null);
            _grid.SelectedItem = aRow;
            _grid.Items.Refresh();
            MarkEdited();
        }
    }
}
