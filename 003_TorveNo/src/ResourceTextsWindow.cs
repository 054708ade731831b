using System;
using System.Collections.Generic;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Drabezo.TorveNo.BusinessLayer;
using static Drabezo.TorveNo.DataLayer.DLGeneral;

namespace TorveNo
{
    /// <summary>
    /// Beheer van de schermteksten en tooltips per taal, met een filter bovenaan.
    /// Standaardteksten zijn niet aanpasbaar, alleen het Custom-vinkje.
    ///
    /// Dubbelklikken op een Tekst- of Tooltipcel (of F4) opent een venster om in te typen; voor standaardteksten is het
    /// alleen een blik, geen wijziging.
    /// </summary>
    internal sealed class ResourceTextsWindow : Window
    {
        /// <summary>
        /// User whose language list and culture id fill the language picker, and who is passed to
        /// the ResourceTexts instance that loads and saves the rows.
        /// </summary>
        private readonly ConnectedUser _user;
        private readonly ResourceTexts _texts;
        private readonly DataGrid _grid = SalesConfigGrid.NewGrid();
        private readonly TextBox _filter = new TextBox();
        private readonly ComboBox _language;
        /// <summary>
        /// Runs parallel to the picker's items: the entry at each index is the language id for the
        /// picker item at that same index, so SelectedIndex can be used directly to look up the id.
        /// </summary>
        private readonly List<string> _languageIds = new List<string>();
        /// <summary>
        /// Rows for the language currently selected; replaced and disposed on each reload, disposed
        /// again when the window closes, and null until the first successful load.
        /// </summary>
        private STGUIRESOURCESDataTable _table;
        /// <summary>
        /// Kept as fields so the edit handlers can tell the Text and Tooltip columns apart from the
        /// rest by reference.
        /// </summary>
        private DataGridTextColumn _idColumn, _textColumn, _tooltipColumn;

        /// <summary>True = wijzigingen opgeslagen.</summary>
        public bool Saved { get; private set; }

        public ResourceTextsWindow(Window aOwner, ConnectedUser aUser)
        {
            _user = aUser;
            _texts = new ResourceTexts(aUser);
            Title = T.Or("lblresources", "Teksten");
            Width = 1060;
            Height = 620;
            MinWidth = 820;
            MinHeight = 460;
            SalesConfigGrid.Chrome(this, aOwner, "Settings/preferences.ico");

            _language = MemberConfigUi.PickerCombo(180);
            Content = Build();
            // The languages are filled only once the window is loaded; setting the selection there
            // raises SelectionChanged, which was already wired in Build, and that performs the
            // first LoadData.
            Loaded += delegate { FillLanguages(); };
            PreviewKeyDown += delegate (object s, KeyEventArgs e)
            {
                if (e.Key != Key.Escape) return;
                e.Handled = true;
                Close();
            };
            // Bij het sluiten de teksten opnieuw inlezen.
            Closing += delegate
            {
                // Reload runs on every close, whether or not anything was saved; a failure is only
                // logged, so it never keeps the window open.
                try { _texts.Reload(); }
                catch (Exception exception) { DebugLog.Warn("teksten: verversen: " + exception.Message, "Translations"); }
            };
            Closed += delegate
            {
                // The grid is detached from the view before the table is disposed, so it no longer
                // points at a released table.
                _grid.ItemsSource = null;
                _table?.Dispose();
                _table = null;
            };
        }

        public static bool Open(Window aOwner, ConnectedUser aUser)
        {
            if (aUser == null) return false;
            // The wait cursor covers only construction, which builds the whole UI; the finally
            // block resets it even if the constructor throws, before ShowDialog is reached.
            Mouse.OverrideCursor = Cursors.Wait;
            ResourceTextsWindow dialog;
            try { dialog = new ResourceTextsWindow(aOwner, aUser); }
            finally { Mouse.OverrideCursor = null; }
            dialog.ShowDialog();
            // Saved is set only by a successful Update in Save, so cancelling, pressing Escape or
            // failing to save all return false.
            return dialog.Saved;
        }

        private UIElement Build()
        {
            DockPanel root = new DockPanel { Margin = new Thickness(12) };
            root.Children.Add(SalesConfigGrid.ScreenTitle(Title));

            StackPanel toolbar = new StackPanel { Orientation = Orientation.Horizontal, Margin = new Thickness(0, 0, 0, 10) };
            DockPanel.SetDock(toolbar, Dock.Top);
            Button save = SalesConfigGrid.SaveButton();
            save.IsEnabled = true;
            save.Margin = new Thickness(0, 0, 24, 0);
            save.Click += delegate { Save(); };
            toolbar.Children.Add(save);
            TextBlock filterLabel = MemberConfigUi.PickerLabel(T.Or("lblFilter", "Filter")); filterLabel.Margin = new Thickness(0, 0, 8, 0);
            toolbar.Children.Add(filterLabel);
            toolbar.Children.Add(SearchPill());
            TextBlock languageLabel = MemberConfigUi.PickerLabel(T.Or("lbllanguage", "Taal")); languageLabel.Margin = new Thickness(24, 0, 8, 0);
            toolbar.Children.Add(languageLabel);
            // Every change of language reloads the grid from scratch, so unsaved edits in the
            // current table are dropped when another language is chosen.
            _language.SelectionChanged += delegate { LoadData(); };
            toolbar.Children.Add(_language);
            root.Children.Add(toolbar);

            _grid.Columns.Add(SalesConfigGrid.TextColumn(T.Or("lbllanguage", "Taal"), "lang_id", 80, true));
            _grid.Columns.Add(SalesConfigGrid.CheckColumn("Custom", "custom", 70));
            _idColumn = SalesConfigGrid.TextColumn("ID", "resource_id", 240, true);
            _grid.Columns.Add(_idColumn);
            _textColumn = SalesConfigGrid.FillColumn(T.Or("lbltext", "Tekst"), "text", 200);
            _grid.Columns.Add(_textColumn);
            _tooltipColumn = SalesConfigGrid.TextColumn("Tooltip", "tooltip", 220);
            _grid.Columns.Add(_tooltipColumn);
            // Rows whose custom value is off are shown in grey, matching the rule that only custom
            // rows may have their text edited.
            SalesConfigGrid.GreyWhenOff(_grid, "custom", System.Windows.Media.Brushes.Gray);
            SalesConfigGrid.OneClickChecks(_grid);
            // These three handlers together enforce read-only standard texts: in-place edits are
            // cancelled, and the double-click and F4 pop-ups open read-only for those rows.
            _grid.BeginningEdit += Grid_BeginningEdit;
            _grid.MouseDoubleClick += Grid_MouseDoubleClick;
            _grid.PreviewKeyDown += Grid_PreviewKeyDown;
            root.Children.Add(SalesConfigGrid.Card(_grid));
            return root;
        }

        private UIElement SearchPill()
        {
            Border pill = new Border { Width = 220, Height = 30, CornerRadius = new CornerRadius(15), BorderThickness = new Thickness(1), VerticalAlignment = VerticalAlignment.Center };
            pill.SetResourceReference(Border.BackgroundProperty, "ExeFieldBg");
            pill.SetResourceReference(Border.BorderBrushProperty, "Border");
            DockPanel inner = new DockPanel { Margin = new Thickness(10, 0, 10, 0) };
            MahApps.Metro.IconPacks.PackIconLucide glass = new MahApps.Metro.IconPacks.PackIconLucide { Kind = MahApps.Metro.IconPacks.PackIconLucideKind.Search, Width = 14, Height = 14, VerticalAlignment = VerticalAlignment.Center };
            glass.SetResourceReference(Control.ForegroundProperty, "Text3");
            inner.Children.Add(glass);
            _filter.BorderThickness = new Thickness(0);
            _filter.Background = System.Windows.Media.Brushes.Transparent;
            _filter.VerticalContentAlignment = VerticalAlignment.Center;
            _filter.Margin = new Thickness(6, 0, 0, 0);
            _filter.ToolTip = T.Or("BTNSEARCH", "Zoeken");
            // The filter is applied on every keystroke against the view of the current table;
            // before the first load, ApplyFilter returns without doing anything.
            _filter.TextChanged += delegate { ApplyFilter(); };
            inner.Children.Add(_filter);
            pill.Child = inner;
            return pill;
        }

        private void FillLanguages()
        {
            // Index 0 is a blank entry with an empty id, which keeps both lists aligned from the
            // start.
            _language.Items.Add(string.Empty); _languageIds.Add(string.Empty);
            int cultureIndex = -1;
            try
            {
                foreach (Language language in _user.Languages)
                {
                    _language.Items.Add(language.Description ?? language.Id);
                    _languageIds.Add(language.Id);
                    // The comparison ignores case, so with languages nl and fr and a culture id of
                    // FR the ids become "", "nl", "fr" and cultureIndex becomes 2.
                    if (string.Equals(language.Id, _user.CultureId, StringComparison.OrdinalIgnoreCase)) cultureIndex = _languageIds.Count - 1;
                }
            }
            catch (Exception exception) { DebugLog.Warn("teksten: talen: " + exception.Message, "Translations"); }
            // If no language matches, or reading the languages failed, nothing is selected and the
            // grid stays empty until the user picks a language.
            if (cultureIndex >= 0) _language.SelectedIndex = cultureIndex;
        }

        private void LoadData()
        {
            int index = _language.SelectedIndex;
            // Guards against SelectedIndex -1, which can happen while the picker has no selection.
            if (index < 0 || index >= _languageIds.Count) return;
            Mouse.OverrideCursor = Cursors.Wait;
            try
            {
                STGUIRESOURCESDataTable previous = _table;
                // If GetData throws, _table still holds the previous table and the grid keeps
                // showing it.
                _table = _texts.GetData(_languageIds[index]);
                _grid.ItemsSource = _table.DefaultView;
                // The old table is disposed only after the grid has switched to the new view.
                previous?.Dispose();
                // Reapplies the current filter text, because RowFilter belongs to the view of the
                // old table and is not carried over to the new one.
                ApplyFilter();
            }
            catch (Exception exception)
            {
                DebugLog.Warn("teksten: lezen: " + exception, "Translations");
                Mouse.OverrideCursor = null;
                MessageDialog.Warn(this, exception.Message);
            }
            finally { Mouse.OverrideCursor = null; }
        }

        private void ApplyFilter()
        {
            if (_table == null) return;
            string text = _filter.Text ?? string.Empty;
            // An empty filter clears RowFilter, so all rows are shown again.
            if (text.Length == 0) { _table.DefaultView.RowFilter = string.Empty; return; }
            // LIKE '%…%' op id en tekst (een ongeldig teken laat het filter gewoon weg).
            System.Text.StringBuilder escaped = new System.Text.StringBuilder();
            foreach (char c in text)
            {
                // Quotes are doubled to stay inside the string literal, and wildcard and bracket
                // characters are wrapped in brackets so they match literally; for example, a'b%
                // becomes a''b[%].
                if (c == '\'') escaped.Append("''");
                else if (c == '[' || c == ']' || c == '*' || c == '%') escaped.Append('[').Append(c).Append(']');
                else escaped.Append(c);
            }
            // The text is matched anywhere in the id or in the text column; if the expression is
            // still rejected, the warning is logged and the previous RowFilter stays in effect.
            try { _table.DefaultView.RowFilter = string.Format("resource_id LIKE '%{0}%' OR text LIKE '%{0}%'", escaped); }
            catch (Exception exception) { DebugLog.Warn("teksten: filter: " + exception.Message, "Translations"); }
        }

        private static bool IsCustom(DataRowView aRow)
        {
            // DBNull, a missing column, any non-bool value and a null row all count as not custom.
            try { return aRow != null && aRow["custom"] is bool b && b; } catch { return false; }
        }

        /// <summary>Standaardteksten (Custom uit) mogen niet bewerkt worden — alleen het Custom-vinkje.</summary>
        private void Grid_BeginningEdit(object sender, DataGridBeginningEditEventArgs e)
        {
            // Only Text and Tooltip are blocked, so the Custom checkbox stays editable; the
            // current value is read from the row, so ticking Custom first makes the text editable
            // right away.
            if ((e.Column == _textColumn || e.Column == _tooltipColumn) && !IsCustom(e.Row?.Item as DataRowView))
                e.Cancel = true;
        }

        private void Grid_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // The original source is the element that was clicked inside the cell, so the code
            // walks up the visual tree to the DataGridCell that holds the row and column.
            DataGridCell cell = SalesConfigGrid.FindParent<DataGridCell>(e.OriginalSource as DependencyObject);
            if (cell == null) return;
            // The event is marked handled only when the cell belongs to the Text or Tooltip
            // column, so double-clicks anywhere else keep their normal behaviour.
            if (EditPopup(cell.DataContext as DataRowView, cell.Column)) e.Handled = true;
        }

        private void Grid_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key != Key.F4)
                return;
            // Committing first writes a pending cell edit into its row before CurrentCell is read,
            // for example a Custom checkbox that was just toggled.
            SalesConfigGrid.CommitEdits(_grid);
            if (EditPopup(_grid.CurrentCell.Item as DataRowView, _grid.CurrentCell.Column)) e.Handled = true;
        }

        /// <summary>Toont een pop-upvenster met de celtekst (standaardteksten alleen lezen). True = het ging om zo'n cel.</summary>
        private bool EditPopup(DataRowView aRow, DataGridColumn aColumn)
        {
            // Returns false for any other column or for a missing row, so callers leave the key or
            // click unhandled.
            if (aRow == null || (aColumn != _textColumn && aColumn != _tooltipColumn)) return false;
            string columnName = aColumn == _textColumn ? "text" : "tooltip";
            bool custom = IsCustom(aRow);
            // Convert.ToString turns a DBNull value into an empty string, so the pop-up always
            // receives a string.
            string current = Convert.ToString(aRow[columnName]);
            string resourceId = Convert.ToString(aRow["resource_id"]);
            // The pending grid edit is committed before the modal window opens, so no cell stays
            // in edit mode underneath it.
            SalesConfigGrid.CommitEdits(_grid);
            string updated = TranslationTextWindow.EditResource(this, resourceId, current, !custom);
            // True is returned even when the user cancels or the cell is read-only, because the
            // event still concerned a text cell and must count as handled.
            if (updated == null || !custom) return true;
            // The value is written through the DataRowView's BeginEdit and EndEdit into the table
            // row, so the next Save passes the change on to Update.
            aRow.BeginEdit(); aRow[columnName] = updated; aRow.EndEdit();
            return true;
        }

        private void Save()
        {
            // Committing first ensures an edit still open in the grid is part of the table that is
            // saved.
            SalesConfigGrid.CommitEdits(_grid);
            if (_table != null)
            {
                Mouse.OverrideCursor = Cursors.Wait;
                // Saved becomes true only after Update has succeeded without an exception.
                try { _texts.Update(_table); Saved = true; }
                catch (Exception exception)
                {
                    DebugLog.Warn("teksten: opslaan: " + exception, "Translations");
                    Mouse.OverrideCursor = null;
                    MessageDialog.Warn(this, exception.Message);
                    // After a failed save the window stays open with the edits intact, so the user
                    // can retry or cancel.
                    return;
                }
                finally { Mouse.OverrideCursor = null; }
            }
            // With no table loaded there is nothing to save, and the window just closes while
            // Saved stays false.
            Close();
        }
    }

    /// <summary>Pop-up editor voor een tekst (cel in de DataGrids).</summary>
    internal sealed class TranslationTextWindow : Window
    {
        /// <summary>
        /// Starting text with null replaced by an empty string; Window_Closing compares the current
        /// text against it to detect a change.
        /// </summary>
        private readonly string _original;
        /// <summary>
        /// _askOnClose enables the save prompt on closing and disables Ctrl+Enter; _readOnly hides
        /// the accept button and blocks Ctrl+Enter.
        /// </summary>
        private readonly bool _askOnClose, _readOnly;
        private readonly TextBox _text = new TextBox();
        /// <summary>
        /// Set only by accepting, or by answering yes to the closing prompt; the static entry
        /// points return the text only when this is true.
        /// </summary>
        private bool _accepted;

        private TranslationTextWindow(Window aOwner, string aTitle, string aText, bool aReadOnly, bool aAskOnClose, string aOkCaption,
            double aWidth, double aHeight, double aMinWidth, double aMinHeight, bool aCaretAtEnd)
        {
            _original = aText ?? string.Empty;
            _askOnClose = aAskOnClose;
            _readOnly = aReadOnly;
            Title = aTitle ?? string.Empty;
            SalesConfigGrid.Chrome(this, aOwner, "MultiActivities/Language2.png");
            Rect work = SystemParameters.WorkArea;
            // The size is capped at 80 percent of the work area, so a requested width of 1000 on a
            // work area 1100 wide becomes min(1000, 880) = 880; the minimum sizes are not capped.
            Width = Math.Min(aWidth, work.Width * 0.8); // ook kleinere schermen passen
            Height = Math.Min(aHeight, work.Height * 0.8);
            MinWidth = aMinWidth;
            MinHeight = aMinHeight;

            DockPanel root = new DockPanel { Margin = new Thickness(12) };
            root.Children.Add(SalesConfigGrid.ScreenTitle(Title));
            StackPanel buttons = new StackPanel { Orientation = Orientation.Horizontal, HorizontalAlignment = System.Windows.HorizontalAlignment.Right, Margin = new Thickness(0, 10, 0, 0) };
            DockPanel.SetDock(buttons, Dock.Bottom);
            Button cancel = new Button { Content = T.Or("btncancel", "Annuleer"), Margin = new Thickness(8, 0, 0, 0) };
            cancel.SetResourceReference(FrameworkElement.StyleProperty, "ExeCancelButton");
            cancel.Click += delegate { Close(); };
            buttons.Children.Add(cancel);
            // A read-only window gets only the cancel button, so the only ways out are cancel,
            // Escape or closing the window.
            if (!aReadOnly)
            {
                Button accept = new Button { Content = aOkCaption, Margin = new Thickness(8, 0, 0, 0) };
                accept.SetResourceReference(FrameworkElement.StyleProperty, "ExeAccentButton");
                accept.Click += delegate { Accept(); };
                buttons.Children.Add(accept);
            }
            root.Children.Add(buttons);

            _text.Text = _original;
            _text.IsReadOnly = aReadOnly;
            _text.AcceptsReturn = true;
            _text.AcceptsTab = false;
            _text.TextWrapping = TextWrapping.Wrap;
            _text.VerticalScrollBarVisibility = ScrollBarVisibility.Auto;
            _text.BorderThickness = new Thickness(0);
            _text.Background = System.Windows.Media.Brushes.Transparent;
            _text.FontSize = 13;
            _text.Padding = new Thickness(8, 6, 8, 6);
            _text.SetResourceReference(Control.ForegroundProperty, "Text");
            root.Children.Add(SalesConfigGrid.Card(_text));
            Content = root;

            // The caret is placed once the window is loaded: at the end for resource edits and at
            // the start for Zoom.
            Loaded += delegate { _text.Focus(); _text.CaretIndex = aCaretAtEnd ? _text.Text.Length : 0; };
            PreviewKeyDown += Window_PreviewKeyDown;
            Closing += Window_Closing;
        }

        /// <summary>Groot inkijkvenster voor een willekeurige lange tekst (bv. mededelingen). Opslaan verwerkt je bewerking — ongewijzigd sluiten doet niets. Null als je annuleert.</summary>
        public static string Zoom(Window aOwner, string aTitle, string aText)
        {
            // Opens with the closing prompt on: an unsaved change produces a yes/no/cancel
            // question, and Ctrl+Enter does not accept.
            TranslationTextWindow dialog = new TranslationTextWindow(aOwner, aTitle, aText, false, true, T.Or("btnSaveAndClose", "Opslaan en sluiten"),
                1000, 760, 520, 340, false);
            dialog.ShowDialog();
            // Returns null after cancelling, after answering no, or after closing without any
            // change.
            return dialog._accepted ? dialog._text.Text : null;
        }

        /// <summary>
        /// Venster met de tekst van een resource: bewerkbaar bij een eigen tekst, alleen lezen bij een standaardtekst.
        /// Null als er niet bevestigd is of als het venster alleen lezen was.
        /// </summary>
        public static string EditResource(Window aOwner, string aResourceId, string aText, bool aReadOnly)
        {
            // Opens without the closing prompt, so closing without OK or Ctrl+Enter discards the
            // edit silently.
            TranslationTextWindow dialog = new TranslationTextWindow(aOwner, aResourceId, aText, aReadOnly, false,
                T.Or("btnOK", "OK"), 640, 420, 420, 280, true);
            dialog.ShowDialog();
            // A read-only window always returns null, so the caller does not need to check the
            // read-only flag again.
            return dialog._accepted && !aReadOnly ? dialog._text.Text : null;
        }

        private void Accept() { _accepted = true; Close(); }

        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Escape)
            {
                e.Handled = true;
                // Escape goes through Close and so through Window_Closing, which means Zoom still
                // asks before discarding a change.
                Close();
                return;
            }
            // The modifiers must be exactly Control; plain Enter or Ctrl+Shift+Enter is not
            // handled here, so with AcceptsReturn the text box inserts a newline.
            if (e.Key == Key.Return && Keyboard.Modifiers == ModifierKeys.Control && !_askOnClose && !_readOnly)
            {
                e.Handled = true;
                Accept();
            }
        }

        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Returns without asking when the text was accepted, when prompting is off, or when
            // the text is unchanged.
            if (_accepted || !_askOnClose || _text.Text == _original) return;
            bool? save = MessageDialog.AskYesNoCancel(this, T.Or("msgsavechanges", "Wijzigingen opslaan"));
            // Cancel keeps the window open; No closes it with _accepted still false, so the edit
            // is discarded.
            if (save == null) { e.Cancel = true; return; }
            if (save == true) _accepted = true;
        }
    }
}
