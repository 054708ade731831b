/*
 * Shows a modal dialog that applies one home club, one status and up to 30 configurable extra info
 * fields to many members at once. The status and each extra field only take effect when their row
 * checkbox is ticked. Open counts the configured field titles and active clubs first, and refuses
 * to show the window when there is nothing to edit. The constructor builds the rows, FillFields
 * creates a view model and row checkbox per configured field, and FieldEditor binds an editor to
 * that view model. Save loads each member and writes the changed fields, the owner club and the
 * status. Failures are gathered per member and shown at the end.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Drabezo.TorveNo.BusinessLayer;

namespace TorveNo
{
    // Het "Meerdere leden tegelijkertijd bewerken" venster: club, status en de extra velden,
    // elk achter een selectievakje.
    internal sealed class MemberBulkEditWindow : Window
    {
        private readonly ConnectedUser _user;
        private readonly List<int> _ids;
        private readonly ComboBox _club, _status;
        private readonly CheckBox _chkStatus;
        /// <summary>
        /// Pairs each extra field's row checkbox with its view model. FillFields must fill this
        /// list before FieldEditor runs, because FieldEditor finds the checkbox by reference here.
        /// </summary>
        private readonly List<(CheckBox Check, MemberInfoFieldVm Field)>
            _fields = new List<(CheckBox, MemberInfoFieldVm)>();

        public bool Saved { get; private set; }

        private MemberBulkEditWindow(Window aOwner, ConnectedUser aUser, List<int> aIds)
        {
            _user = aUser; _ids = aIds;
            _club = SearchBulkUi.MakeComboBox(240); _status = SearchBulkUi.MakeComboBox(240);
            _chkStatus = SearchBulkUi.MakeCheckBox(false);
            SearchBulkUi.InitWindow(this, aOwner,
                T.Or("lblbulkoperations", "Bulkbewerking") + " (" + aIds.Count + ")",
                "Sidebar/memberedit.png");

            var root = new DockPanel { Margin = new Thickness(12) };
            root.Children.Add(SearchBulkUi.ScreenTitle(Title));
            var bar = SearchBulkUi.Bar();
            var save = SearchBulkUi.SaveButton();
            save.Click += (s, e) => Save();
            bar.Children.Add(save);
            root.Children.Add(bar);

            _club.ItemsSource = SearchBulkUi.Clubs(aUser); _club.SelectedIndex = 0;
            // With two or fewer items, or without the employee right, the combo stays disabled on
            // index 0, and Save then uses whatever id that item carries.
            _club.IsEnabled = _club.Items.Count > 2
                && aUser.CurrentEmployee != null
                && aUser.CurrentEmployee.AllowMemberChangeHomeClub;
            try
            {
                // A lookup error leaves the combo empty, and the next line then selects -1.
                _status.ItemsSource = SearchBulkUi.Choices(aUser.Statusses.GetData(true), "status_id", "status_name", "status_name");
            }
            catch (Exception ex) { DebugLog.Warn("leden bulk: statussen: " + ex.Message, "Search"); }
            _status.SelectedIndex = _status.Items.Count > 0 ? 0 : -1;
            SearchBulkUi.Enables(_chkStatus, _status);

            Grid g = SearchBulkUi.Rows(160);
            SearchBulkUi.AddRow(g, T.Or("lblclub", "Club"), _club);
            SearchBulkUi.AddRow(g, T.Or("lblStatus", "Status"),
                _chkStatus, _status);

            FillFields();
            if (_fields.Count > 0)
            {
                SearchBulkUi.AddSection(g, T.Or("lblExtraFields", "Extra velden"));
                foreach ((CheckBox c, MemberInfoFieldVm f) in _fields)
                    SearchBulkUi.AddRow(g, f.Caption, c, FieldEditor(f));
            }

            var scroll = new ScrollViewer
            {
                Content = g, VerticalScrollBarVisibility = ScrollBarVisibility.Auto,
                HorizontalScrollBarVisibility = ScrollBarVisibility.Disabled,
                MaxHeight = Math.Max(300, SystemParameters.WorkArea.Height - 220)
            };
            root.Children.Add(SearchBulkUi.Card(T.Or("lblbulkoperations", "Bulkbewerkingen"), scroll));
            this.Content = root;
        }

        /// <summary>
        /// A null result or an exception both give an empty string, which FillFields reads as
        /// "field number not configured".
        /// </summary>
        private string Param(string aName)
        {
            try { return _user.GetParameterValue(aName, _user.CurrentClub?.Id ?? 0) ?? string.Empty; }
            catch { return string.Empty; }
        }

        private void Save()
        {
            // The club has no checkbox. Any chosen id above 0 that differs from a member's OwnerId
            // moves that member.
            int ownerId = SearchBulkUi.ChosenId(_club);
            bool chkStatus   = _chkStatus.IsChecked == true;
            // Clamps a negative id, such as -1 when nothing is selected, to 0.
            int statusId = Math.Max(0, SearchBulkUi.ChosenId(_status));
            // Takes a snapshot of the ticked fields once, so the same set and values apply to
            // every member.
            var fields = _fields.Where(x => x.Check.IsChecked == true)
                .Select(x => x.Field).ToList();
            Employee curEmp = _user.CurrentEmployee;
            string userId = curEmp?.FullName ?? string.Empty;
            var failures = new List<string>();
            System.Windows.Input.Mouse.OverrideCursor = System.Windows.Input.Cursors.Wait;
            try
            {
                foreach (int aid in _ids)
                {
                    try
                    {
                        // An exception while loading or updating one id is recorded as "id:
                        // message", and the loop moves on.
                        var m = new Member(_user, aid, false, 0);
                        bool saved = false;
                        foreach (MemberInfoFieldVm f in fields)
                        {
                            string val = f.Value ?? string.Empty;
                            // A null stored value counts as empty. If field 4 is ticked with "A"
                            // and the member already has "A", nothing is set for it.
                            if ((m.InfoField(f.Number) ?? string.Empty) != val)
                            { m.SetInfoField(f.Number, val); saved = true; }
                        }
                        // Update runs only when at least one field differed. The steps run in
                        // order: fields, then owner, then status. A member can therefore receive
                        // two Update calls.
                        if (saved) { m.Update(userId); Saved = true; }

                        // Eigen club afwijkend van geselecteerd = member_club.
                        if (ownerId > 0 && m.OwnerId != ownerId)
                        {
                            m.UpdateClubOwner(ownerId, "", curEmp);
                            Saved = true;
                        }

                        // Statusmuteatie.
                        if (chkStatus)
                        {
                            // The status is written whenever its checkbox is ticked, even if the
                            // member already has that status.
                            m.StatusId = statusId;
                            m.Update(userId);
                            Saved = true;
                        }
                    }
                    catch (Exception ex) { failures.Add(aid + ": " + ex.Message); }
                }
            }
            finally { System.Windows.Input.Mouse.OverrideCursor = null; }
            if (failures.Count > 0)
                MessageDialog.Warn(this, string.Join(Environment.NewLine, failures.Take(20)));
            Close();
        }

        private void FillFields()
        {
            int clubId = _user.CurrentClub?.Id ?? 0;
            // Field numbers run from 1 to 30, the same range Open counts.
            for (int i = 1; i <= 30; i++)
            {
                string title = Param("member_fields_" + i + "_text");
                if (title.Length == 0) continue;
                var field = new MemberInfoFieldVm { Number = i, Caption = title };
                try { field.Layout = _user.GetLayoutType(i, clubId); }
                catch { field.Layout = MemberFieldLayout.Text; }
                // The blank first option lets combo and list fields be cleared. Multi fields skip
                // it, and MultiMenu also ignores empty options.
                if (field.IsCombo || field.IsList || field.IsMulti)
                {
                    // Een lege eerste regel, daarna de actieve beschrijvingen.
                    try
                    {
                        if (field.IsCombo || field.IsList) field.Options.Add(string.Empty);
                        foreach (InfoField o in _user.InfoFields(i).Cast<InfoField>().Where(c => c.Active))
                            field.Options.Add(o.Description);
                    }
                    catch (Exception ex) { DebugLog.Warn("leden bulk: veld " + i + ": " + ex.Message, "Search"); }
                }
                // CheckBox wordt als boolean (0/1)
                if (field.IsCheck) field.Value = "0";
                // This is the row's enable checkbox, separate from the editor checkbox of
                // check-type fields.
                CheckBox chk = SearchBulkUi.MakeCheckBox(false);
                _fields.Add((chk, field));            // let op: wel blijven bijhouden op de rij-CheckBox
            }
        }

        // Editor per layouttype; meervoudige keuze is een knop met een menu.
        private FrameworkElement FieldEditor(MemberInfoFieldVm f)
        {
            FrameworkElement editor;
            if (f.IsCombo)
            {
                ComboBox cb = SearchBulkUi.MakeComboBox(240);
                cb.IsEditable = true; cb.ItemsSource = f.Options;
                // The editable combo binds Text with PropertyChanged, so typed text that is not in
                // Options reaches Value immediately. The list combo below binds SelectedItem and
                // so only yields listed options.
                cb.SetBinding(ComboBox.TextProperty, new System.Windows.Data.Binding("Value")
                { Source = f, Mode = System.Windows.Data.BindingMode.TwoWay,
                  UpdateSourceTrigger = System.Windows.Data.UpdateSourceTrigger.PropertyChanged });
                editor = cb;
            }
            else if (f.IsList)
            {
                ComboBox lc = SearchBulkUi.MakeComboBox(240);
                lc.ItemsSource = f.Options;
                lc.SetBinding(ComboBox.SelectedItemProperty,
                    new System.Windows.Data.Binding("Value")
                    { Source = f, Mode = System.Windows.Data.BindingMode.TwoWay });
                editor = lc;
            }
            else if (f.IsCheck)
            {
                CheckBox chk = SearchBulkUi.MakeCheckBox(false);
                // Check and date editors bind IsChecked and DateValue on the view model instead of
                // Value.
                chk.SetBinding(System.Windows.Controls.Primitives.ToggleButton.IsCheckedProperty,
                    new System.Windows.Data.Binding("IsChecked")
                    { Source = f, Mode = System.Windows.Data.BindingMode.TwoWay });
                editor = chk;
            }
            else if (f.IsDate)
            {
                DatePicker dp = SearchBulkUi.MakeDatePicker(160);
                dp.SetBinding(DatePicker.SelectedDateProperty,
                    new System.Windows.Data.Binding("DateValue")
                    { Source = f, Mode = System.Windows.Data.BindingMode.TwoWay });
                editor = dp;
            }
            else if (f.IsMulti)
            {
                // The button shows the current Value through a one-way label and opens the option
                // menu when clicked.
                Button btn = new Button { Width = 240 };
                btn.SetResourceReference(FrameworkElement.StyleProperty, "ExeComboButton");
                var label = new TextBlock { TextTrimming = TextTrimming.CharacterEllipsis };
                label.SetBinding(TextBlock.TextProperty, new System.Windows.Data.Binding("Value") { Source = f });
                btn.Content = label;
                btn.Click += (s, e) => MultiMenu(btn, f);
                editor = btn;
            }
            else
            {
                TextBox tb = SearchBulkUi.MakeTextBox(240, 250);
                tb.SetBinding(TextBox.TextProperty, new System.Windows.Data.Binding("Value")
                { Source = f, Mode = System.Windows.Data.BindingMode.TwoWay,
                  UpdateSourceTrigger = System.Windows.Data.UpdateSourceTrigger.PropertyChanged });
                editor = tb;
            }
            // First cannot miss here, because the constructor only passes view models taken from
            // _fields.
            SearchBulkUi.Enables(_fields.First(x => ReferenceEquals(x.Field, f)).Check, editor);
            return editor;
        }

        private static void MultiMenu(Button aButton, MemberInfoFieldVm f)
        {
            // StaysOpen together with StaysOpenOnClick keeps the menu open while several options
            // are toggled. Each click calls Toggle on the view model.
            var menu = new ContextMenu
            { PlacementTarget = aButton, Placement = System.Windows.Controls.Primitives.PlacementMode.Bottom, StaysOpen = true };
            foreach (string option in f.Options.Where(o => o.Length > 0))
            {
                string o = option;
                var item = new MenuItem { Header = o, IsCheckable = true,
                    IsChecked = f.Chosen.Contains(o), StaysOpenOnClick = true };
                item.Click += (s, e) => f.Toggle(o);
                menu.Items.Add(item);
            }
            // The menu opens only when at least one non-empty option exists.
            menu.IsOpen = menu.Items.Count > 0;
        }

        public static bool Open(Window aOwner, ConnectedUser aUser, IEnumerable<int> aMemberIds)
        {
            // Only positive ids are kept, and duplicates are not removed here, so a repeated id is
            // processed twice in Save.
            var ids = aMemberIds?.Where(i => i > 0).ToList() ?? new List<int>();
            if (ids.Count == 0)
            { MessageDialog.Warn(aOwner, T.Get("msgNoRowsSelected")); return false; }

            // Counts configured fields with the same parameter names and club id that Param uses.
            int extra = 0;
            for (int i = 1; i <= 30; i++)
            {
                string title;
                try { title = aUser.GetParameterValue("member_fields_" + i + "_text", aUser.CurrentClub?.Id ?? 0) ?? string.Empty; }
                catch { title = string.Empty; }
                if (title.Length > 0) extra++;
            }

            int otherClubs;
            // If the club count cannot be read, it is taken as 1, which alone does not justify
            // opening.
            try { otherClubs = aUser.Clubs.ActiveCount; } catch { otherClubs = 1; }
            // With extra 0 and otherClubs 1 the user is warned and false is returned. With extra 0
            // and otherClubs 3 the window opens with only club and status.
            if (extra == 0 && otherClubs < 2)
            { MessageDialog.Warn(aOwner, T.Or("No additional fields configured", "Geen extra velden ingesteld")); return false; }

            var w = new MemberBulkEditWindow(aOwner, aUser, ids);
            w.ShowDialog();
            return w.Saved;
        }
    }
}
