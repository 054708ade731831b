/*
 * Edits the current employee's default filter for invoice search. The filter has three rows:
 * relation, period and employee, and each row is a switch paired with a combo box. The constructor
 * builds the UI. `Fill` then loads the lists and applies the stored JSON setting while `_loading`
 * is true, so nothing is marked edited during load. After that, switch and selection changes set
 * `_edited` and the dirty state. `Write` serializes every row that is switched on and has a value
 * into a `DefaultSearchFilterModel` and stores it as an employee setting. Closing with unsaved
 * edits asks whether to save, discard or stay.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Newtonsoft.Json;
using Drabezo.TorveNo.BusinessLayer;
using Drabezo.TorveNo.DataLayer;

namespace TorveNo
{
    // Standaard filter voor het zoekscherm facturen, bewaard op medewerkerniveau
    // (EmployeeSettingsType.InvoiceDefaultSearchFilter).
    public sealed class InvoiceSearchSettingsWindow : ConfigWindow
    {
        private readonly ConnectedUser _user;
        private readonly Button        _save = ConfigCode.Primary("btnSaveAndClose", "Opslaan en sluiten");

        /// <summary>
        /// Items are `KeyValuePair&lt;int, string&gt;` entries of relation id and description, so
        /// `SelectedValue` is the int relation id that `Fill` sets and `Write` reads back.
        /// </summary>
        private readonly ComboBox _relation = new ComboBox { DisplayMemberPath = "Value", SelectedValuePath = "Key", IsEnabled = false };
        private readonly CheckBox _chkRelation = new CheckBox();
        /// <summary>
        /// The period is stored by index, not by text, so the item order built in `Fill` defines
        /// what a saved value means.
        /// </summary>
        private readonly ComboBox _period = new ComboBox { IsEnabled = false };
        private readonly CheckBox _chkPeriod = new CheckBox();
        private readonly ComboBox _employee = new ComboBox { IsEnabled = false };
        private readonly CheckBox _chkEmployee = new CheckBox();

        public bool Saved { get; private set; }

        /// <summary>
        /// `_edited` means there are changes since the load or the last successful `Write`.
        /// `_closingDecided` is set by `Save` so `Window_Closing` does not ask a second time.
        /// </summary>
        private bool _edited, _closingDecided;
        /// <summary>
        /// Starts true so the `Checked` and `SelectionChanged` events raised while `Fill` restores
        /// the saved filter do not mark the window dirty.
        /// </summary>
        private bool _loading = true;

        public InvoiceSearchSettingsWindow(Window aOwner, ConnectedUser aUser)
        {
            _user = aUser;
            Owner = aOwner;
            Title = T.Or("lblstdfilter", "Standaard filter");
            Width = 600;
            MinWidth = 480;
            SizeToContent = SizeToContent.Height;
            ResizeMode = ResizeMode.NoResize;
            WindowStartupLocation = aOwner == null ? WindowStartupLocation.CenterScreen : WindowStartupLocation.CenterOwner;
            // A missing or failing icon is ignored, and the window still opens without it.
            try { Icon = AppIcons.Source("Invoices/gear.png"); } catch { }

            foreach (ComboBox c in new[] { _relation, _period, _employee })
            {
                c.SetResourceReference(StyleProperty, "ConfigCombo");
                c.SelectionChanged += (s, e) => MarkEdited();
            }
            Switch(_chkRelation, _relation, T.Or("lblInvoicerelation", "Dossier"));
            Switch(_chkPeriod, _period, T.Or("LBLPERIOD", "Periode"));
            Switch(_chkEmployee, _employee, T.Or("lblEmployee", "Personeelslid"));

            CommandBar = BuildCommandBar();
            Content = BuildContent();

            // `Fill` runs after `Switch` has wired the checkboxes, so checking a switch during
            // load still enables its combo box, while `_loading` keeps `MarkEdited` quiet.
            Fill();
            _loading = false;

            // These handlers are attached only after loading, so `Fill` cannot trigger a save or a
            // close prompt.
            Closing += Window_Closing;
            SaveRequested += Save;
            // Escape sluit, behalve zolang een keuzelijst openstaat (die sluit zichzelf dan eerst).
            PreviewKeyDown += (s, e) =>
            {
                // While a dropdown is open, Escape is left unhandled so only the list closes; a
                // second Escape then closes the window.
                if (e.Key != Key.Escape || _relation.IsDropDownOpen || _period.IsDropDownOpen || _employee.IsDropDownOpen) return;
                e.Handled = true;
                Close();
            };
        }

        // ---------------------------------------------------------------- command bar

        private UIElement BuildCommandBar()
        {
            StackPanel bar = new StackPanel { Orientation = Orientation.Horizontal };
            _save.IsEnabled = true;
            _save.Click += (s, e) => Save();
            bar.Children.Add(_save);

            Button cancel = ConfigCode.TextButton(T.Or("btnNeoCancel", "Annuleren"));
            cancel.ToolTip = "Esc";
            cancel.Click += (s, e) => Close();
            bar.Children.Add(cancel);
            return bar;
        }

        // ---------------------------------------------------------------- indeling

        private UIElement BuildContent()
        {
            StackPanel stack = new StackPanel { Margin = new Thickness(0, 0, 0, 4) };

            TextBlock note = ConfigCode.Note(T.Or("lblInvoiceDefaultFilterHelp", "Zoeken facturen start met deze filters (per medewerker)."));
            note.Margin = new Thickness(0, 0, 0, 14);
            stack.Children.Add(note);

            Grid grid = new Grid();
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(190) });
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
            int r = 0;
            // The rows are laid out in a fixed order. The checkbox goes in the 190-wide first
            // column with a right gap of 12, and the combo box goes in the star column. Each row
            // after the first gets a top margin of 12.
            foreach ((CheckBox Check, ComboBox Field) row in new[] { (_chkRelation, _relation), (_chkPeriod, _period), (_chkEmployee, _employee) })
            {
                grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                Thickness m = new Thickness(0, r == 0 ? 0 : 12, 0, 0);
                row.Check.Margin = new Thickness(m.Left, m.Top, 12, 0);
                Grid.SetRow(row.Check, r);
                grid.Children.Add(row.Check);
                row.Field.Margin = m;
                Grid.SetRow(row.Field, r);
                Grid.SetColumn(row.Field, 1);
                grid.Children.Add(row.Field);
                r++;
            }
            stack.Children.Add(grid);

            TextBlock hint = ConfigCode.Note(T.Or("lblInvoiceDefaultFilterEmpty", "Aan zonder waarde wordt niet bewaard."));
            hint.Margin = new Thickness(0, 14, 0, 0);
            hint.FontSize = 12;
            stack.Children.Add(hint);

            return stack;
        }

        /// <summary>
        /// Ties the field's `IsEnabled` to the switch state. `Write` tests `IsEnabled`, so a row
        /// that is switched off is not saved even if it still has a selection.
        /// </summary>
        private void Switch(CheckBox aCheck, Control aField, string aLabel)
        {
            aCheck.SetResourceReference(StyleProperty, "ConfigSwitch");
            aCheck.Content = new TextBlock { Text = aLabel, FontSize = 13, FontWeight = FontWeights.SemiBold, TextWrapping = TextWrapping.Wrap };
            ((TextBlock)aCheck.Content).SetResourceReference(TextBlock.ForegroundProperty, "CardGridText");
            aCheck.Checked += (s, e) => { aField.IsEnabled = true; MarkEdited(); };
            aCheck.Unchecked += (s, e) => { aField.IsEnabled = false; MarkEdited(); };
        }

        private void MarkEdited()
        {
            if (_loading) return;
            _edited = true;
            RecordState = ConfigRecordState.Dirty;
        }

        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // There is no prompt after a successful `Save` or when nothing was changed.
            if (_closingDecided || !_edited) return;
            bool? answer = MessageDialog.AskChoice(this, T.Or("msgSaveChanges", "Wijzigingen opslaan?"),
                null, T.Or("btnSave", "Opslaan"), T.Or("btnDontSave", "Niet opslaan"));
            // `null` means the dialog was dismissed, so the window stays open. If "save" was
            // chosen and `Write` fails, the close is cancelled so the user can retry. "Don't save"
            // lets the window close and discards the edits.
            if (answer == null) { e.Cancel = true; return; }
            if (answer == true && !Write()) e.Cancel = true;
        }

        private void Fill()
        {
            try
            {
                List<string> names = new List<string>();
                // A null `fullname` becomes an empty string, and the names are stored in the order
                // the rows arrive.
                foreach (DLEmployee.STEMPRow row in _user.Employees.GetData(true)) names.Add((row["fullname"] as string) ?? string.Empty);
                _employee.ItemsSource = names;
            }
            catch (Exception ex) { DebugLog.Warn("standaard filter facturen: personeel: " + ex.Message, "Invoices"); }
            try
            {
                List<KeyValuePair<int, string>> relations = new List<KeyValuePair<int, string>>();
                // The relations are queried for the current club's id, or 0 when there is no club,
                // and for the current employee.
                foreach (DLPos.STINVOICERELATIONRow row in _user.InvoiceRelations.GetData(false, true, _user.CurrentClub?.Id ?? 0, _user.CurrentEmployee))
                    relations.Add(new KeyValuePair<int, string>(row.relation_id, (row["description"] as string) ?? string.Empty));
                _relation.ItemsSource = relations;
            }
            catch (Exception ex) { DebugLog.Warn("standaard filter facturen: dossiers: " + ex.Message, "Invoices"); }
            // The index order is 0 current month, 1 last 30 days, 2 last 3 months, 3 last 6
            // months, 4 last 12 months, 5 this year. Reordering this list changes the meaning of
            // filters that are already saved.
            _period.ItemsSource = new List<string>
            {
                T.Get("lblcurrentmonth"),
                ClubUtilities.ResolvePlural(T.Get("lbllastdays", 30, "", ""), 30),
                ClubUtilities.ResolvePlural(T.Get("lbllastmonths", 3, "", ""), 3),
                ClubUtilities.ResolvePlural(T.Get("lbllastmonths", 6, "", ""), 6),
                ClubUtilities.ResolvePlural(T.Get("lbllastmonths", 12, "", ""), 12),
                T.Get("lblthisyear")
            };

            try
            {
                EmployeeSetting es = _user.CurrentEmployee?.EmployeeSettings.FindByType(EmployeeSettingsType.InvoiceDefaultSearchFilter);
                // Without a stored setting every switch stays off and every combo box stays
                // disabled.
                if (es == null || string.IsNullOrEmpty(es.Value)) return;
                // `DeserializeObject` returning null, or a model with null `Filters`, both end up
                // as an empty list. Filter names other than the three handled below are skipped.
                List<DefaultSearchFilterItemModel> filters = JsonConvert.DeserializeObject<DefaultSearchFilterModel>(es.Value,
                        new JsonSerializerSettings { DefaultValueHandling = DefaultValueHandling.Ignore })?.Filters
                    ?? new List<DefaultSearchFilterItemModel>();
                foreach (DefaultSearchFilterItemModel f in filters)
                {
                    if (f.Filter == "EMPLOYEE")
                    {
                        _chkEmployee.IsChecked = true;
                        // The saved name is matched case-insensitively. If no employee matches,
                        // the switch is on but nothing is selected, and `Write` will then drop
                        // this row.
                        _employee.SelectedItem = (_employee.ItemsSource as List<string>)?.FirstOrDefault(n => string.Equals(n, f.Value, StringComparison.OrdinalIgnoreCase));
                    }
                    else if (f.Filter == "RELATION")
                    {
                        _chkRelation.IsChecked = true;
                        // An id that is missing from the loaded relations leaves the switch on
                        // with no selection.
                        if (int.TryParse(f.Value, out int id)) _relation.SelectedValue = id;
                    }
                    else if (f.Filter == "PERIOD")
                    {
                        _chkPeriod.IsChecked = true;
                        // The index is range-checked against the items. For example, "3" selects
                        // last 6 months, while "9" leaves the switch on with no period selected.
                        if (int.TryParse(f.Value, out int i) && i >= 0 && i < _period.Items.Count) _period.SelectedIndex = i;
                    }
                }
            }
            catch (Exception ex) { DebugLog.Warn("standaard filter facturen: " + ex.Message, "Invoices"); }
        }

        // ---------------------------------------------------------------- opslaan

        private void Save()
        {
            // The window closes only after `Write` succeeds, and `_closingDecided` stops
            // `Window_Closing` from prompting again.
            if (!Write()) return;
            _closingDecided = true;
            Close();
        }

        /// <summary>
        /// Returns true when the setting was stored. On any exception it logs the error, shows the
        /// message and returns false.
        /// </summary>
        private bool Write()
        {
            try
            {
                DefaultSearchFilterModel model = new DefaultSearchFilterModel();
                string employee = _employee.SelectedItem as string ?? string.Empty;
                // A row is written only if its switch is on and it has a value. For example, the
                // employee switch on with no name selected writes no `EMPLOYEE` entry, as the hint
                // under the rows tells the user.
                if (_employee.IsEnabled && employee.Length > 0)
                    model.Filters.Add(new DefaultSearchFilterItemModel { Filter = "EMPLOYEE", Value = employee });
                // Only a positive int relation id is kept, and it is stored as text.
                if (_relation.IsEnabled && _relation.SelectedValue is int relation && relation > 0)
                    model.Filters.Add(new DefaultSearchFilterItemModel { Filter = "RELATION", Value = relation.ToString() });
                if (_period.IsEnabled && _period.SelectedIndex >= 0)
                    model.Filters.Add(new DefaultSearchFilterItemModel { Filter = "PERIOD", Value = _period.SelectedIndex.ToString() });
                Employee ouser = _user.CurrentEmployee;
                // The whole model is serialized to JSON and stored under the
                // `InvoiceDefaultSearchFilter` type, passing the employee's full name. An empty
                // model is still written, which clears any previous filter.
                ouser.EmployeeSettings.AddSetting(EmployeeSettingsType.InvoiceDefaultSearchFilter, JsonConvert.SerializeObject(model), ouser.FullName);
            }
            catch (Exception ex)
            {
                DebugLog.Warn("standaard filter facturen: opslaan: " + ex, "Invoices");
                MessageDialog.Warn(this, ex.Message);
                return false;
            }
            // `Saved` lets the caller know something was stored. Resetting `_edited` means a later
            // `Close` will not prompt.
            Saved = true;
            _edited = false;
            return true;
        }
    }
}
