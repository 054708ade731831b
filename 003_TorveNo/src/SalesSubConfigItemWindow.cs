/*
 * Edits the sales sub-settings in one window: either a grid of sub-items or a single call-script
 * text, depending on whether the loaded maintenance object reports IsCallScript. The constructor
 * loads the screen info and the maintenance object, builds the layout, then binds either the text
 * box or the default data view. Every edit goes through MarkEdited, which enables the save button,
 * while SetButtons combines that flag with the maintenance object's own change state. Save, Add
 * and Remove commit pending grid edits before touching the data, and they log and show any
 * exception. Saved becomes true only after a successful Update.
 */
using System;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using Drabezo.TorveNo.BusinessLayer;
using Drabezo.TorveNo.BusinessLayer.Sales;
using Drabezo.TorveNo.DataLayer;

namespace TorveNo
{
    /// <summary>
    /// Het scherm met de sub-instellingen van de verkoop: een lijst
    /// met sub-bronnen of sub-redenen, of de tekst van een belscript.
    /// </summary>
    internal sealed class SalesSubConfigItemWindow : Window
    {
        private readonly ConnectedUser _user;
        private readonly SubConfigItemMaintenance _items;
        private readonly DataGrid _grid = SalesConfigGrid.NewGrid();
        private readonly Button _save = SalesConfigGrid.SaveButton();
        private readonly TextBox _text = new TextBox();
        private DataView _view;
        private DataGridColumn _description;
        /// <summary>
        /// Set by any edit seen in the window, separately from _items.IsChanged, so save stays
        /// enabled even when the change has not yet reached the data.
        /// </summary>
        private bool _edited;

        /// <summary>waar als er opgeslagen werd</summary>
        public bool Saved { get; private set; }

        public SalesSubConfigItemWindow(Window aOwner, ConnectedUser aUser, int aConfigId, ConfigItemType aKind)
        {
            _user = aUser;
            Width = 820;
            Height = 560;
            MinWidth = 620;
            MinHeight = 420;
            SalesConfigGrid.Chrome(this, aOwner, "Settings/preferences.ico");
            // de schermgegevens zijn te laden voor de titel, maar een
            // hapering erin mag het scherm niet onbereikbaar maken
            IScreenInfo aInfo = null;
            // A failure here is only logged; aInfo stays null and the title falls back to
            // KindTitle.
            try { aInfo = new SubConfigItems(aUser) { ScreenType = aKind }; }
            catch (Exception aException) { DebugLog.Warn("salessubitems: scherm: " + aException.Message, "Sales"); }
            Title = SalesConfigGrid.TitleOf(aInfo, KindTitle(aKind));
            // If this throws, _items stays null, so the return skips Build and the bindings, which
            // both read _items. The window then closes itself once it has loaded.
            try { _items = new SubConfigItemMaintenance(aUser, aConfigId, aKind); }
            catch (Exception aException)
            {
                DebugLog.Warn("salessubitems: laden: " + aException, "Sales");
                MessageDialog.Warn(aOwner, aException.Message);
                Loaded += (_, __) => Close();
                return;
            }

            // Must come after _items is set, because Build reads _items.IsCallScript to choose
            // between the text card and the grid.
            Content = Build(aInfo);

            if (_items.IsCallScript)
            {
                _text.Text = _items.CallScript;
                _text.TextChanged += (_, __) => MarkEdited();
                // Puts the caret after the existing script, so typing continues at its end.
                Loaded += (_, __) => { _text.Focus(); _text.CaretIndex = _text.Text.Length; };
            }
            else
            {
                _view = _items.GetData().DefaultView;
                _grid.ItemsSource = _view;
            }
            // Initial state: save is disabled unless the maintenance object already reports
            // changes.
            SetButtons();

            // Escape closes without saving, and Saved stays false.
            PreviewKeyDown += (_, aEvent) =>
            {
                if (aEvent.Key != Key.Escape) return;
                aEvent.Handled = true;
                Close();
            };
        }

        /// <summary>
        /// Gives the title used when the screen info cannot supply one. The three reason kinds
        /// share a single label, and any kind not listed gets the exit-conversation label.
        /// </summary>
        private static string KindTitle(ConfigItemType aKind)
        {
            switch (aKind)
            {
                case ConfigItemType.Source:
                    return T.Or("lblSalesSubSources", "Sub-Bronnen");
                case ConfigItemType.ReasonNotSignIn:
                case ConfigItemType.ReasonForExit:
                case ConfigItemType.ReasonNotProlong:
                    return T.Or("lblSalesSubReasons", "Sub-Redenen");
                case ConfigItemType.CallScriptSales:
                    return T.Or("lblSalesCallScript", "Belscript verkoopsgesprek");
                case ConfigItemType.CallScriptSignOut:
                    return T.Or("lblSalesExitCallScript", "Belscript Exitgesprek");
                default:
                    return T.Or("lblSalesExits", "Exitgesprek");
            }
        }

        private UIElement Build(IScreenInfo aInfo)
        {
            // Top-docked children stack in the order they are added (title, then button bar); the
            // subtitle and the card follow.
            DockPanel aPanel = new DockPanel { Margin = new Thickness(12) };

            aPanel.Children.Add(SalesConfigGrid.ScreenTitle(Title));

            StackPanel aBar = new StackPanel { Orientation = Orientation.Horizontal, Margin = new Thickness(0, 0, 0, 10) };
            DockPanel.SetDock(aBar, Dock.Top);
            _save.Click += (_, __) => Save();
            aBar.Children.Add(_save);
            // bij een belscript is er niets toe te voegen of te verwijderen
            if (!_items.IsCallScript)
            {
                Button aAdd = SalesConfigGrid.AddButton();
                aAdd.Click += (_, __) => Add();
                aBar.Children.Add(aAdd);
                Button aRemove = SalesConfigGrid.RemoveButton();
                aRemove.Click += (_, __) => Remove();
                aBar.Children.Add(aRemove);
            }
            aPanel.Children.Add(aBar);

            aPanel.Children.Add(SalesConfigGrid.Subtitle(aInfo));

            // The call-script branch returns early, so the grid columns and grid hooks below are
            // never set up for a script.
            if (_items.IsCallScript)
            {
                // een randloos tekstveld op de kaart
                _text.AcceptsReturn = true;
                _text.TextWrapping = TextWrapping.Wrap;
                _text.VerticalScrollBarVisibility = ScrollBarVisibility.Auto;
                _text.BorderThickness = new Thickness(0);
                _text.Background = Brushes.Transparent;
                _text.FontSize = 13;
                _text.Padding = new Thickness(8, 6, 8, 6);
                _text.SetResourceReference(Control.ForegroundProperty, "Text");
                aPanel.Children.Add(SalesConfigGrid.Card(_text));
                return aPanel;
            }

            _grid.Columns.Add(SalesConfigGrid.CheckColumn(T.Or("chkActive", "Actief"), "active", 70));
            _description = SalesConfigGrid.FillColumn(T.Or("lblDescription", "Omschrijving"), "description", 200);
            _grid.Columns.Add(_description);
            _grid.Columns.Add(SalesConfigGrid.TextColumn(T.Or("lblCreation", "Aanmaak"), "created_by", 170, true, 0, false, null));
            _grid.Columns.Add(SalesConfigGrid.TextColumn(T.Or("lblCreatedon", "Aanmaakdatum"), "created_on", 130, true, 0, false, "dd-MM-yyyy HH:mm"));

            SalesConfigGrid.GreyWhenOff(_grid, "active", Brushes.DarkGray);
            // Typed text, an ended cell edit and a one-click checkbox toggle each mark the window
            // as edited, even before the row holds the new value.
            _grid.CellEditEnding += (_, __) => MarkEdited();
            _grid.PreviewTextInput += (_, __) => MarkEdited();
            SalesConfigGrid.OneClickChecks(_grid, MarkEdited);
            aPanel.Children.Add(SalesConfigGrid.Card(_grid));
            return aPanel;
        }

        private void SetButtons()
        {
            bool aChanged;
            // If reading IsChanged fails, it is treated as "no changes", so only _edited decides.
            try { aChanged = _items.IsChanged; }
            catch { aChanged = false; }
            _save.IsEnabled = _edited | aChanged;
        }

        private void MarkEdited()
        {
            _edited = true;
            _save.IsEnabled = true;
        }

        private void Save()
        {
            try
            {
                // A script is handed over with the employee name of the user; a list first commits
                // the open cell and row, so the last edit is in the view before Update.
                if (_items.IsCallScript)
                    _items.SetCallScript(_text.Text, SalesConfigGrid.EmployeeName(_user));
                else
                    SalesConfigGrid.CommitEdits(_grid);
                _items.Update();
            }
            catch (Exception aException)
            {
                DebugLog.Warn("salessubitems: opslaan: " + aException, "Sales");
                MessageDialog.Warn(this, aException.Message);
                return;
            }
            // Reached only when Update did not throw; on failure the window stays open with its
            // edits.
            Saved = true;
            Close();
        }

        private void Add()
        {
            try
            {
                // Commits any open edit before the new row is added, so the half-edited row keeps
                // its value.
                SalesConfigGrid.CommitEdits(_grid);
                DLSales.STSUBCONFIGRow aRow = _items.AddNew(SalesConfigGrid.EmployeeName(_user));
                // Selects the new row and starts editing its description, so the user can type
                // straight away.
                SalesConfigGrid.SelectAndEdit(_grid, _view, aRow, _description);
                SetButtons();
            }
            catch (Exception aException)
            {
                DebugLog.Warn("salessubitems: toevoegen: " + aException, "Sales");
                MessageDialog.Warn(this, aException.Message);
            }
        }

        private void Remove()
        {
            try
            {
                SalesConfigGrid.CommitEdits(_grid);
                // An id of 0 is treated as "no row selected" and triggers the notice instead of a
                // delete.
                int aId = SalesConfigGrid.IdOf(_grid.SelectedItem as DataRowView, "sub_config_id");
                if (aId == 0) { MessageDialog.Info(this, T.Or("msgSelectRow", "Gelieve een rij te selecteren")); return; }
                // The buttons are refreshed only when Delete reports that it removed something.
                if (_items.Delete(aId)) SetButtons();
            }
            catch (Exception aException)
            {
                DebugLog.Warn("salessubitems: verwijderen: " + aException, "Sales");
                MessageDialog.Warn(this, aException.Message);
            }
        }
    }
}
