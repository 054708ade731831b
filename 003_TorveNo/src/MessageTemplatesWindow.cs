/*
 * Shows a modal window for maintaining the connected user's message templates and folders as a
 * tree. RefreshTree loads the tree recursively from folder id 0. Each TreeViewItem carries a
 * TemplatesNode in its Tag, holding the Template and the caption TextBlock. Renames, moves with
 * the arrow buttons or drag and drop, and new folders change only the tree until SaveAndClose
 * walks it with SaveLevel and writes names, order and parents. Deleting an existing template and
 * importing cloud templates write to the store at once. Maintain opens the window and reports
 * through Saved whether anything was written.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;
using Drabezo.TorveNo.BusinessLayer;
using Drabezo.TorveNo.BusinessLayer.General.Mail;
using MahApps.Metro.IconPacks;

namespace TorveNo
{
    /// <summary>Beheer van de e-mail- en SMS-sjablonen: een boom met mappen en sjablonen.
    /// Sleep in de boom om te ordenen; een sjabloon is een blad en kan geen andere items bevatten.</summary>
    public sealed class MessageTemplatesWindow : Window
    {
        /// <summary>
        /// Top-level items stand for parent id 0; every item's Tag is a TemplatesNode built by
        /// NewItem.
        /// </summary>
        private readonly TreeView _tree = new TreeView();
        private readonly TextBox _name = new TextBox { Width = 240 };
        private readonly TextBlock _id = new TextBlock();
        private readonly Button _save = new Button();
        /// <summary>
        /// The import button starts collapsed and becomes visible through the admin key chord in
        /// the constructor.
        /// </summary>
        private readonly Button _import, _add, _remove, _up, _down;
        private readonly ConnectedUser _user;
        private readonly MessageComposition _composition;
        private readonly TextBlock _subtitle = new TextBlock();
        /// <summary>
        /// Set while TreeSelectionChanged copies a caption into the name box, so Name_TextChanged
        /// does not write that same text back into the caption.
        /// </summary>
        private bool _settingName;
        /// <summary>
        /// Maps a template id to its language codes; reloaded on every RefreshTree and read by
        /// NewItem and SetButtons.
        /// </summary>
        private Dictionary<int, List<string>> _languages = new Dictionary<int, List<string>>();
        /// <summary>
        /// Mouse position at the last left press on the tree, the reference point for the drag
        /// threshold in Tree_PreviewMouseMove.
        /// </summary>
        private Point _dragStart;
        /// <summary>
        /// Item under the mouse at the last press; cleared as soon as a drag starts, so one press
        /// starts at most one drag.
        /// </summary>
        private TreeViewItem _dragItem;

        /// <summary>
        /// True once something has been written to the store: a delete, an import or a successful
        /// save.
        /// </summary>
        public bool Saved { get; private set; }

        public MessageTemplatesWindow(Window aOwner, ConnectedUser aUser)
        {
            _user = aUser;
            _composition = new MessageComposition(aUser);
            Owner = aOwner;
            Title = T.Or("lblTemplates", "Favorieten");
            try
            {
                // A non-blank screen title from the templates overrides the default title; a
                // failure is only logged and the default stays.
                string aScreenTitle = aUser.EmailTemplates.ScreenTitle(null);
                if (!string.IsNullOrWhiteSpace(aScreenTitle)) { Title = aScreenTitle; }
            }
            catch (Exception theException) { DebugLog.Warn("favorieten: titel: " + theException.Message, "Mail"); }
            Width = 900;
            Height = 680;
            MinWidth = 700;
            MinHeight = 480;
            WindowStartupLocation = aOwner != null ? WindowStartupLocation.CenterOwner : WindowStartupLocation.CenterScreen;
            ShowInTaskbar = false;
            UseLayoutRounding = true;
            FontFamily = new FontFamily("Segoe UI");
            TextOptions.SetTextFormattingMode(this, TextFormattingMode.Display);
            SetResourceReference(BackgroundProperty, "Bg");
            SetResourceReference(TextElement.ForegroundProperty, "Text");
            try { Icon = AppIcons.Source("PosArticles/star.png", null); } catch { }

            // The buttons are created before Build, because Build places them in the bar.
            _import = BarButton(T.Or("lblImportCloudTemplatesCaption", "Importeren"), Glyph(PackIconLucideKind.CloudDownload));
            _import.Visibility = Visibility.Collapsed;
            _add = BarButton(T.Or("btnAdd", "Map toevoegen"), Glyph(PackIconLucideKind.FolderPlus, Color.FromRgb(22, 163, 74)));
            Path aDeleteIcon = new Path();
            aDeleteIcon.SetResourceReference(FrameworkElement.StyleProperty, "ExeDeleteIcon");
            _remove = BarButton(T.Or("BtnRemove", "Verwijderen"), aDeleteIcon);
            _up = BarButton(null, Glyph(PackIconLucideKind.ArrowUp));
            _up.Margin = new Thickness(16, 0, 6, 0);
            _down = BarButton(null, Glyph(PackIconLucideKind.ArrowDown));
            // Build copies Title into the heading at this moment, so the title must already be
            // final here.
            Content = Build();
            _import.Click += delegate { Import(); };
            _add.Click += delegate { AddFolder(); };
            _remove.Click += delegate { Remove(); };
            _up.Click += delegate { MoveNode(-1); };
            _down.Click += delegate { MoveNode(1); };
            _save.Click += delegate { SaveAndClose(); };
            _name.TextChanged += Name_TextChanged;
            _id.MouseLeftButtonUp += delegate { ToggleSystem(); };
            _tree.SelectedItemChanged += delegate { TreeSelectionChanged(); };
            _tree.PreviewMouseLeftButtonDown += Tree_PreviewMouseLeftButtonDown;
            _tree.PreviewMouseMove += Tree_PreviewMouseMove;
            _tree.DragOver += Tree_DragOver;
            _tree.Drop += Tree_Drop;
            // The admin chord shows the import button and enables remove, until the next
            // SetButtons call recomputes remove from the selection.
            PreviewKeyDown += delegate(object s, KeyEventArgs e)
            {
                if (AdminHotkey.IsChord(e, _user))
                {
                    _import.Visibility = Visibility.Visible;
                    _remove.IsEnabled = true;
                    e.Handled = true;
                }
            };
            // Filled before SetButtons; nothing is selected yet, so up, down and remove start
            // disabled.
            RefreshTree();
            SetButtons();
            Loaded += delegate { _name.Focus(); };
        }

        private UIElement Build()
        {
            // Heading and bar dock at the top and the subtitle at the bottom; the framed tree is
            // added last so it fills the remaining space.
            DockPanel aRoot = new DockPanel { Margin = new Thickness(12) };
            TextBlock aHeading = new TextBlock { Text = Title, Margin = new Thickness(0, 0, 0, 8) };
            aHeading.SetResourceReference(FrameworkElement.StyleProperty, "ExeScreenTitle");
            DockPanel.SetDock(aHeading, Dock.Top);
            aRoot.Children.Add(aHeading);

            StackPanel aBar = new StackPanel { Orientation = Orientation.Horizontal, Margin = new Thickness(0, 0, 0, 10) };
            DockPanel.SetDock(aBar, Dock.Top);
            _save.SetResourceReference(FrameworkElement.StyleProperty, "ExeSaveButton");
            _save.Content = T.Or("btnSaveAndClose", "Opslaan en sluiten");
            _save.Margin = new Thickness(0, 0, 16, 0);
            aBar.Children.Add(_save);
            aBar.Children.Add(_import);
            aBar.Children.Add(_add);
            aBar.Children.Add(_remove);
            aBar.Children.Add(_up);
            aBar.Children.Add(_down);
            TextBlock aLabel = new TextBlock { Text = T.Or("lblname", "Naam"), Margin = new Thickness(24, 0, 8, 0), VerticalAlignment = VerticalAlignment.Center };
            aLabel.SetResourceReference(FrameworkElement.StyleProperty, "ExeFieldLabel");
            aBar.Children.Add(aLabel);
            _name.SetResourceReference(FrameworkElement.StyleProperty, "ExeTextBox");
            _name.Margin = new Thickness(0);
            // Limits what the user can type for a caption to 50 characters.
            _name.MaxLength = 50;
            _name.VerticalAlignment = VerticalAlignment.Center;
            aBar.Children.Add(_name);
            _id.Margin = new Thickness(24, 0, 0, 0);
            _id.VerticalAlignment = VerticalAlignment.Center;
            // The hand cursor marks the id text as clickable; a click runs ToggleSystem.
            _id.Cursor = Cursors.Hand;
            _id.SetResourceReference(FrameworkElement.StyleProperty, "ExeScreenSubtitle");
            aBar.Children.Add(_id);
            aRoot.Children.Add(aBar);

            _subtitle.TextWrapping = TextWrapping.Wrap;
            _subtitle.Margin = new Thickness(2, 8, 2, 0);
            _subtitle.FontSize = 12;
            _subtitle.SetResourceReference(TextBlock.ForegroundProperty, "Text3");
            DockPanel.SetDock(_subtitle, Dock.Bottom);
            try
            {
                // The subtitle is hidden when it is blank or when reading it fails.
                string aScreenSubtitle = _user.EmailTemplates.ScreenSubtitle(null);
                _subtitle.Text = aScreenSubtitle ?? string.Empty;
                _subtitle.Visibility = string.IsNullOrWhiteSpace(aScreenSubtitle) ? Visibility.Collapsed : Visibility.Visible;
            }
            catch { _subtitle.Visibility = Visibility.Collapsed; }
            aRoot.Children.Add(_subtitle);

            _tree.BorderThickness = new Thickness(0);
            _tree.Background = System.Windows.Media.Brushes.Transparent;
            _tree.FontSize = 13;
            // Without AllowDrop the tree raises no DragOver or Drop events.
            _tree.AllowDrop = true;
            Border aFrame = new Border { Child = _tree };
            aFrame.SetResourceReference(StyleProperty, "ExeCard");
            aRoot.Children.Add(aFrame);
            return aRoot;
        }

        /// <summary>
        /// Builds a flat bar button with an icon, followed by a label when aText is not empty.
        /// </summary>
        private static Button BarButton(string aText, UIElement aIcon)
        {
            Button aButton = new Button { Margin = new Thickness(0, 0, 6, 0) };
            aButton.SetResourceReference(FrameworkElement.StyleProperty, "ExeFlatButton");
            StackPanel aContent = new StackPanel { Orientation = Orientation.Horizontal };
            FrameworkElement aGlyph = aIcon as FrameworkElement;
            if (aGlyph != null)
            {
                // The gap after the icon is only kept when a label follows, so the icon-only arrow
                // buttons stay compact.
                aGlyph.Margin = new Thickness(0, 0, string.IsNullOrEmpty(aText) ? 0 : 7, 0);
                aGlyph.VerticalAlignment = VerticalAlignment.Center;
            }
            aContent.Children.Add(aIcon);
            if (!string.IsNullOrEmpty(aText)) { aContent.Children.Add(new TextBlock { Text = aText, VerticalAlignment = VerticalAlignment.Center }); }
            aButton.Content = aContent;
            return aButton;
        }

        /// <summary>
        /// Builds a 16×16 Lucide icon, using either the given colour or the theme's subtle-text
        /// brush.
        /// </summary>
        private static PackIconLucide Glyph(PackIconLucideKind aKind, Color? aColor = null)
        {
            PackIconLucide anIcon = new PackIconLucide { Kind = aKind, Width = 16, Height = 16 };
            if (aColor.HasValue) { anIcon.Foreground = new SolidColorBrush(aColor.Value); }
            else { anIcon.SetResourceReference(PackIconLucide.ForegroundProperty, "ExeSubtleText"); }
            return anIcon;
        }

        /// <summary>
        /// If the image cannot be loaded it stays empty but still takes its 16×16 space, so rows
        /// keep lining up.
        /// </summary>
        private static Image Png(string aPath)
        {
            Image anImage = new Image { Width = 16, Height = 16, Margin = new Thickness(0, 0, 6, 0), VerticalAlignment = VerticalAlignment.Center };
            try { anImage.Source = AppIcons.Source(aPath, null); } catch { }
            return anImage;
        }

        // De boom ======================================================================================================================

        /// <summary>Leest de mappen en de sjablonen uit, elk met haar talen rechts in de rij.</summary>
        private void RefreshTree()
        {
            // Languages are reloaded first, because NewItem reads _languages while building each
            // row.
            _languages = _composition.LanguagesPerTemplate();
            _tree.Items.Clear();
            // If loading fails, the tree keeps whatever was added before the failure and the
            // message is shown to the user.
            try { AddChildren(0, _tree.Items); }
            catch (Exception theException)
            {
                DebugLog.Warn("favorieten: " + theException.Message, "Mail");
                MessageDialog.Warn(this, theException.Message);
            }
        }

        /// <summary>
        /// Depth-first: each folder's children are loaded under its own item before the next
        /// sibling is handled.
        /// </summary>
        private void AddChildren(int aParentId, ItemCollection aItems)
        {
            foreach (Template aTemplate in _user.EmailTemplates.GetItemsInFolder(aParentId))
            {
                TreeViewItem anItem = NewItem(aTemplate, aTemplate.Description);
                aItems.Add(anItem);
                if (aTemplate.Type == TemplateType.Folder) { AddChildren(aTemplate.Id, anItem.Items); }
            }
        }

        private TreeViewItem NewItem(Template aTemplate, string aCaption)
        {
            // A null template means a folder added in this window and not yet stored, so it is
            // drawn as a folder.
            bool aFolder = aTemplate == null || aTemplate.Type == TemplateType.Folder;
            TextBlock aText = new TextBlock
            {
                Text = aCaption ?? string.Empty,
                VerticalAlignment = VerticalAlignment.Center,
                FontWeight = aFolder ? FontWeights.SemiBold : FontWeights.Normal
            };
            StackPanel aRow = new StackPanel { Orientation = Orientation.Horizontal, Margin = new Thickness(0, 2, 0, 2) };
            // Icon choice: folder, then SMS, then the star for any other template type.
            aRow.Children.Add(Png(aFolder ? "Invoices/folder.png" : aTemplate.Type == TemplateType.SMS ? "Sales/SMS4.png" : "PosArticles/star.png"));
            aRow.Children.Add(aText);

            // New items start expanded. The caption TextBlock is kept in the node, because renames
            // edit it directly and SaveLevel reads the name from it.
            TreeViewItem anItem = new TreeViewItem { Header = aRow, IsExpanded = true, Tag = new TemplatesNode { Template = aTemplate, Caption = aText } };
            List<string> aCodes;
            // Example: codes {"nl", "en"} give the pills EN and NL in that order and the tooltip
            // "Vertalingen: EN, NL".
            if (aTemplate != null && _languages.TryGetValue(aTemplate.Id, out aCodes) && aCodes.Count > 0)
            {
                foreach (string aCode in aCodes.OrderBy(delegate(string l) { return l; }))
                {
                    aRow.Children.Add(Pill(aCode.ToUpperInvariant()));
                }
                anItem.ToolTip = T.Or("lbltranslations", "Vertalingen") + ": " + string.Join(", ", aCodes.OrderBy(delegate(string l) { return l; }).Select(delegate(string l) { return l.ToUpperInvariant(); }));
            }
            return anItem;
        }

        /// <summary>Taalcode als pil in een lichte kleur.</summary>
        private static Border Pill(string aCode)
        {
            return new Border
            {
                Child = new TextBlock { Text = aCode, FontSize = 10, FontWeight = FontWeights.Bold, Foreground = new SolidColorBrush(Color.FromRgb(30, 100, 220)) },
                Background = new SolidColorBrush(Color.FromRgb(226, 236, 250)),
                CornerRadius = new CornerRadius(4),
                Padding = new Thickness(5, 0, 5, 1),
                Margin = new Thickness(6, 0, 0, 0),
                VerticalAlignment = VerticalAlignment.Center
            };
        }

        // Hulp =========================================================================================================================

        private static TemplatesNode NodeOf(TreeViewItem anItem) { return anItem == null ? null : anItem.Tag as TemplatesNode; }
        private TreeViewItem Selected { get { return _tree.SelectedItem as TreeViewItem; } }

        /// <summary>De kinderen van de ouder, de boom zelf is geen item.</summary>
        private ItemCollection SiblingsOf(TreeViewItem anItem)
        {
            // Returns the parent TreeViewItem, or the TreeView for a top-level item; the null case
            // falls back to the root collection.
            ItemsControl aParent = ItemsControl.ItemsControlFromItemContainer(anItem);
            return aParent == null ? _tree.Items : aParent.Items;
        }

        private void TreeSelectionChanged()
        {
            // The flag is cleared in finally, so a failing assignment cannot leave renaming
            // switched off.
            _settingName = true;
            try { _name.Text = NodeOf(Selected) == null ? string.Empty : NodeOf(Selected).Caption.Text ?? string.Empty; }
            finally { _settingName = false; }
            SetButtons();
        }

        private void Name_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (_settingName) { return; }
            TemplatesNode aNode = NodeOf(Selected);
            if (aNode == null) { return; }
            // Only the visible caption changes here; the Template's Description is updated later
            // by SaveLevel.
            aNode.Caption.Text = _name.Text;
        }

        /// <summary>Zet de knoppen en het nummer van het sjabloon, een nieuwe map heeft er nog geen.</summary>
        private void SetButtons()
        {
            TreeViewItem aSelected = Selected;
            if (aSelected == null)
            {
                _up.IsEnabled = _down.IsEnabled = _remove.IsEnabled = false;
                _id.Text = string.Empty;
                return;
            }
            // Example: with three siblings and the selection at index 2, up is enabled and down is
            // disabled.
            ItemCollection aSiblings = SiblingsOf(aSelected);
            int aIndex = aSiblings.IndexOf(aSelected);
            _up.IsEnabled = aIndex > 0;
            _down.IsEnabled = aIndex >= 0 && aIndex < aSiblings.Count - 1;
            Template aTemplate = NodeOf(aSelected) == null ? null : NodeOf(aSelected).Template;
            if (aTemplate != null)
            {
                List<string> aCodes;
                // Shows the id and the sorted language codes, for example "[12] EN NL", or only
                // "[12]" when there are none.
                _id.Text = _languages.TryGetValue(aTemplate.Id, out aCodes) && aCodes.Count > 0
                    ? string.Format("[{0}] {1}", aTemplate.Id, string.Join(" ", aCodes.OrderBy(delegate(string l) { return l; }).Select(delegate(string l) { return l.ToUpperInvariant(); })))
                    : string.Format("[{0}]", aTemplate.Id);
                bool aRemovable;
                // If reading CanBeRemoved throws, the item is treated as not removable.
                try { aRemovable = aTemplate.CanBeRemoved; }
                catch (Exception theException)
                {
                    DebugLog.Warn("favorieten: " + theException.Message, "Mail");
                    aRemovable = false;
                }
                // Only an item without children can be removed.
                _remove.IsEnabled = aSelected.Items.Count == 0 && aRemovable;
                _remove.ToolTip = aTemplate.IsSystemTemplate ? T.Or("mskSubInUseCannotDelete", "In gebruik, kan niet verwijderd worden") : null;
            }
            else
            {
                _id.Text = string.Empty;
                // A folder added in this window has no id yet and may be removed while it is
                // empty.
                _remove.IsEnabled = aSelected.Items.Count == 0;
                _remove.ToolTip = null;
            }
        }

        /// <summary>Zet of wist de systeemmarkering van het gekozen sjabloon; enkel voor medewerker 1.</summary>
        private void ToggleSystem()
        {
            // A missing current employee counts as id 0, so only employee id 1 gets past this
            // check.
            if ((_user.CurrentEmployee == null ? 0 : _user.CurrentEmployee.EmployeeId) != 1) { return; }
            Template aTemplate = NodeOf(Selected) == null ? null : NodeOf(Selected).Template;
            if (aTemplate == null) { return; }
            try
            {
                // The flag is flipped and written to the store at once, independent of Save and
                // close.
                aTemplate.IsSystemTemplate = !aTemplate.IsSystemTemplate;
                aTemplate.Update();
            }
            catch (Exception theException) { MessageDialog.Warn(this, theException.Message); }
            // Refreshes the remove button and its tooltip, which depend on the system flag.
            SetButtons();
        }

        // Aanpassen ====================================================================================================================

        private void AddFolder()
        {
            // The new folder gets no Template and is appended at the end of the root level; it is
            // only created in the store by SaveLevel.
            string aCaption = T.Or("lblnew", "Nieuw");
            TreeViewItem anItem = NewItem(null, aCaption);
            _tree.Items.Add(anItem);
            // Selecting the item fills the name box through TreeSelectionChanged; SelectAll then
            // lets typing replace the default caption.
            anItem.IsSelected = true;
            anItem.BringIntoView();
            _name.Focus();
            _name.SelectAll();
            SetButtons();
        }

        private void MoveNode(int aDirection)
        {
            TreeViewItem aSelected = Selected;
            if (aSelected == null) { return; }
            ItemCollection aSiblings = SiblingsOf(aSelected);
            // aDirection is -1 or +1. Example: index 1 of 3 with +1 becomes 2; index 0 with -1
            // becomes -1 and the move is dropped.
            int aIndex = aSiblings.IndexOf(aSelected) + aDirection;
            if (aIndex < 0 || aIndex >= aSiblings.Count) { return; }
            aSiblings.Remove(aSelected);
            aSiblings.Insert(aIndex, aSelected);
            // The item is reselected after being taken out and put back, so the name box and
            // buttons stay on it.
            aSelected.IsSelected = true;
            SetButtons();
        }

        /// <summary>Een bestaand sjabloon wordt na bevestiging meteen verwijderd.</summary>
        private void Remove()
        {
            TreeViewItem aSelected = Selected;
            if (aSelected == null) { return; }
            Template aTemplate = NodeOf(aSelected) == null ? null : NodeOf(aSelected).Template;
            if (aTemplate != null)
            {
                // System templates are refused before any confirmation is asked.
                if (aTemplate.IsSystemTemplate)
                {
                    MessageDialog.Warn(this, T.Get("mskSubInUseCannotDelete"));
                    return;
                }
                if (!MessageDialog.Ask(this, T.Or("msgAskDelete", "Verwijderen?"), aTemplate.Description)) { return; }
                // An existing template is deleted in the store right away; a BLException is
                // reported as the in-use message.
                try { aTemplate.Delete(); }
                catch (BLException)
                {
                    MessageDialog.Warn(this, T.Get("mskSubInUseCannotDelete"));
                    return;
                }
                catch (Exception theException)
                {
                    MessageDialog.Warn(this, theException.Message);
                    return;
                }
                Saved = true;
            }
            // A folder added in this window is only taken out of the tree; nothing is stored for
            // it.
            SiblingsOf(aSelected).Remove(aSelected);
            SetButtons();
        }

        private async void Import()
        {
            if (!MessageDialog.Ask(this, T.Or("lblImportCloudTemplatesCaption", "Importeren") + "?")) { return; }
            Mouse.OverrideCursor = Cursors.Wait;
            // The window stays disabled while the import runs, so no edits can happen during it.
            IsEnabled = false;
            try
            {
                // The import runs on a worker thread; after the await, execution continues on the
                // UI thread, so the controls can be touched again.
                await System.Threading.Tasks.Task.Run(delegate { _composition.ImportCloudTemplates(); });
                Saved = true;
                _import.Visibility = Visibility.Collapsed;
                // The tree is rebuilt from the store, which drops renames, moves and new folders
                // that had not been saved yet.
                RefreshTree();
                SetButtons();
            }
            catch (Exception theException)
            {
                DebugLog.Warn("favorieten: importeren: " + theException.Message, "Mail");
                MessageDialog.Warn(this, theException.Message);
            }
            finally
            {
                IsEnabled = true;
                Mouse.OverrideCursor = null;
            }
        }

        private void SaveAndClose()
        {
            // On failure the window stays open; items handled before the error may already have
            // been written.
            try { SaveLevel(0, _tree.Items); }
            catch (Exception theException)
            {
                DebugLog.Warn("favorieten: opslaan: " + theException.Message, "Mail");
                MessageDialog.Warn(this, theException.Message);
                return;
            }
            // The user's template collection is set to null only after a successful save.
            _user.EmailTemplates = null;
            Saved = true;
            Close();
        }

        /// <summary>Schrijft naam, volgorde en ouder van elk item weg; nieuwe mappen worden aangemaakt.</summary>
        private void SaveLevel(int aParentId, ItemCollection aItems)
        {
            // Sequence numbers restart at 0 on each level and follow tree order. Example: root A,
            // B get 0 and 1; B's children get B's id as parent and start again at 0.
            int aSeq = 0;
            // Works on a snapshot of the items; entries without a TemplatesNode are skipped and do
            // not use up a sequence number.
            foreach (TreeViewItem anItem in aItems.OfType<TreeViewItem>().ToList())
            {
                TemplatesNode aNode = NodeOf(anItem);
                if (aNode != null)
                {
                    string aCaption = aNode.Caption.Text ?? string.Empty;
                    Template aTemplate = aNode.Template;
                    if (aTemplate != null)
                    {
                        // Only templates whose name, position or parent differ are updated.
                        if (aTemplate.Description != aCaption || aTemplate.SequenceNo != aSeq || aTemplate.ParentId != aParentId)
                        {
                            aTemplate.Description = aCaption;
                            aTemplate.SequenceNo = aSeq;
                            aTemplate.ParentId = aParentId;
                            aTemplate.Update();
                        }
                    }
                    else
                    {
                        // A new folder is inserted as type Folder with empty strings and 0.
                        // Storing the result in the node keeps a later pass from inserting it
                        // again and gives its children a parent id.
                        aTemplate = _user.EmailTemplates.InsertTemplate(aCaption, aSeq, TemplateType.Folder, aParentId, "", "", 0);
                        aNode.Template = aTemplate;
                    }
                    SaveLevel(aTemplate.Id, anItem.Items);
                    aSeq++;
                }
            }
        }

        // Slepen =======================================================================================================================

        private static TreeViewItem ItemAt(DependencyObject aSource)
        {
            // Walks up to the enclosing TreeViewItem. Visual and Visual3D parents come from the
            // visual tree; other elements, such as text content elements, use the logical tree.
            // The result is null outside any item.
            DependencyObject aVisual = aSource;
            while (aVisual != null && !(aVisual is TreeViewItem))
            {
                aVisual = (aVisual is Visual || aVisual is System.Windows.Media.Media3D.Visual3D) ? VisualTreeHelper.GetParent(aVisual) : LogicalTreeHelper.GetParent(aVisual);
            }
            return aVisual as TreeViewItem;
        }

        private void Tree_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Runs in the preview phase, before the tree item handles the click, so the press
            // point and item are always recorded.
            _dragStart = e.GetPosition(_tree);
            _dragItem = ItemAt(e.OriginalSource as DependencyObject);
        }

        private void Tree_PreviewMouseMove(object sender, MouseEventArgs e)
        {
            if (e.LeftButton != MouseButtonState.Pressed || _dragItem == null) { return; }
            Vector aMove = e.GetPosition(_tree) - _dragStart;
            // A drag starts only when the mouse has moved past the system threshold on at least
            // one axis.
            if (Math.Abs(aMove.X) < SystemParameters.MinimumHorizontalDragDistance && Math.Abs(aMove.Y) < SystemParameters.MinimumVerticalDragDistance) { return; }
            TreeViewItem aDragged = _dragItem;
            _dragItem = null;
            // The dragged TreeViewItem itself is the drag data; DoDragDrop returns only when the
            // drag has ended.
            DragDrop.DoDragDrop(_tree, aDragged, DragDropEffects.Move);
        }

        private bool CanDrop(TreeViewItem aDragged, TreeViewItem aTarget)
        {
            if (aDragged == null) { return false; }
            // A null target means the empty tree area, which is the root level and always accepts.
            // Templates that are not folders cannot take children, but folders not yet stored can.
            if (aTarget != null)
            {
                Template aTemplate = NodeOf(aTarget) == null ? null : NodeOf(aTarget).Template;
                if (aTemplate != null && aTemplate.Type != TemplateType.Folder) { return false; }
            }
            // Walks up from the target through its parent items; meeting the dragged item means
            // the target is that item or one of its descendants, which would create a cycle.
            DependencyObject aWalk = aTarget;
            while (aWalk != null)
            {
                if (aWalk == aDragged) { return false; }
                aWalk = ItemsControl.ItemsControlFromItemContainer(aWalk) as TreeViewItem;
            }
            return true;
        }

        private void Tree_DragOver(object sender, DragEventArgs e)
        {
            TreeViewItem aDragged = e.Data.GetData(typeof(TreeViewItem)) as TreeViewItem;
            // Handled keeps the tree's own drag handling from overriding the effect set here.
            e.Effects = CanDrop(aDragged, ItemAt(e.OriginalSource as DependencyObject)) ? DragDropEffects.Move : DragDropEffects.None;
            e.Handled = true;
        }

        private void Tree_Drop(object sender, DragEventArgs e)
        {
            TreeViewItem aDragged = e.Data.GetData(typeof(TreeViewItem)) as TreeViewItem;
            TreeViewItem aTarget = ItemAt(e.OriginalSource as DependencyObject);
            if (!CanDrop(aDragged, aTarget)) { return; }
            ItemsControl aSource = ItemsControl.ItemsControlFromItemContainer(aDragged);
            // Dropping onto the current parent, or onto empty space for a root item, changes
            // nothing.
            if (aSource == (aTarget == null ? (ItemsControl)_tree : aTarget)) { return; }
            SiblingsOf(aDragged).Remove(aDragged);
            if (aTarget == null) { _tree.Items.Add(aDragged); }
            else
            {
                // The dragged item goes to the end of the target's children; its new order and
                // parent are stored by SaveLevel on save.
                aTarget.Items.Add(aDragged);
                aTarget.IsExpanded = true;
            }
            aDragged.IsSelected = true;
            aDragged.BringIntoView();
            SetButtons();
            e.Handled = true;
        }

        /// <summary>Toont het venster. True als er iets veranderd is.</summary>
        public static bool Maintain(Window aOwner, ConnectedUser aUser)
        {
            MessageTemplatesWindow aWindow = new MessageTemplatesWindow(aOwner, aUser);
            // ShowDialog blocks until the window closes. Saved can also be true after closing
            // without saving, if a delete or import was done.
            aWindow.ShowDialog();
            return aWindow.Saved;
        }

        /// <summary>
        /// Links a tree item to its Template and caption. Template is null for a folder added in
        /// this window until SaveLevel inserts it; Caption holds the name as edited.
        /// </summary>
        private sealed class TemplatesNode
        {
            public Template Template;
            public TextBlock Caption;
        }
    }
}
