/*
 * Code-behind for a WPF screen that maintains subscription records: a grouped, sorted and
 * filterable list drives which record the view model loads, and tabbed pages edit that record. A
 * change of record goes through PickSub, which first calls ConfirmLeave to save or discard pending
 * edits, then ShowRecord loads the record and SyncList moves the list highlight back to it. The
 * shared _sync flag, raised by Quiet, marks programmatic updates so that the selection and filter
 * handlers ignore the events those updates raise. Save, delete, add and copy, history, Excel
 * export, translations, the webshop link and grid line editing are handlers that call into the
 * view model and report failures in message dialogs.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Threading;
using ClosedXML.Excel;
using Microsoft.Win32;

using Drabezo.TorveNo.BusinessLayer;
using Drabezo.TorveNo.Logon;

namespace TorveNo
{
    public partial class SubscriptionMaintainView : UserControl
    {
        /// <summary>Fires after a successful save or delete.</summary>
        public event Action SubscriptionsChanged;

        /// <summary>
        /// The signed-in user, passed on to the view model and to the history, translation and
        /// access detail windows, and used directly for the export data.
        /// </summary>
        private readonly ConnectedUser _user;
        /// <summary>
        /// Holds the record list, the loaded record, filters and validation; this view only routes
        /// user actions to it and reacts to its change notifications.
        /// </summary>
        private readonly SubscriptionMaintainViewModel _vm;
        /// <summary>
        /// Sorted, grouped view over _vm.Rows that the list box shows; Step and SelectFirst read
        /// its order, so "first" and "next" mean what the user sees, not the order of the
        /// underlying collection.
        /// </summary>
        private readonly ListCollectionView _list;

        /// <summary>
        /// True while Quiet runs an action; the selection and filter handlers return early while it
        /// is set, so programmatic changes are not mistaken for user input.
        /// </summary>
        private bool _sync;
        /// <summary>
        /// The record id that was loaded when Add or Copy started, so Remove can return to it when
        /// the new record is dropped.
        /// </summary>
        private int _beforeAddId;

        /// <summary>
        /// Passes through the view model's Saved flag for callers outside this control.
        /// </summary>
        public bool Saved { get { return _vm.Saved; } }

        // Group expand/collapse state (names of the collapsed groups).
        private readonly HashSet<string> _collapsedGroups = new HashSet<string>(StringComparer.CurrentCultureIgnoreCase);

        /// <summary>
        /// Reads the attached Page property that a tab button carries: the Name of the page element
        /// it shows.
        /// </summary>
        public static string GetPage(DependencyObject d) { return (string)d.GetValue(PageProperty); }
        public static void SetPage(DependencyObject d, string v) { d.SetValue(PageProperty, v); }

        /// <summary>Uppercasing converter.</summary>
        public static readonly IValueConverter Upper = new UpperText();
        /// <summary>
        /// One-way converter; ConvertBack returns Binding.DoNothing, so bindings that use it never
        /// write back to the source.
        /// </summary>
        private sealed class UpperText : IValueConverter
        {
            public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
            {
                // A null value becomes an empty string, so the converter never returns null.
                string lText = value == null ? string.Empty : value.ToString();
                return (lText ?? string.Empty).ToUpper();
            }
            public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
            {
                return Binding.DoNothing;
            }
        }

        // Records list order: group order, group name, then the record's own order.
        private sealed class RowOrder : IComparer
        {
            /// <summary>
            /// Orders by GroupOrder, then GroupHeader ignoring case, then Order; for example rows
            /// with GroupOrder 1 and 2 sort by that alone, and two rows in the same group fall
            /// through to their Order values.
            /// </summary>
            public int Compare(object x, object y)
            {
                // Casts without a check, so the collection view using this comparer must hold only
                // SubscriptionMaintainRow items.
                SubscriptionMaintainRow lLeft = (SubscriptionMaintainRow)x;
                SubscriptionMaintainRow lRight = (SubscriptionMaintainRow)y;
                int lResult = lLeft.GroupOrder.CompareTo(lRight.GroupOrder);
                if (lResult == 0)
                {
                    lResult = string.Compare(lLeft.GroupHeader, lRight.GroupHeader, StringComparison.CurrentCultureIgnoreCase);
                }
                if (lResult == 0)
                {
                    return lLeft.Order.CompareTo(lRight.Order);
                }
                return lResult;
            }
        }

        /// <summary>
        /// Attached string property set on each tab button; Tab_Checked compares it with the page
        /// elements' names.
        /// </summary>
        public static readonly DependencyProperty PageProperty =
            DependencyProperty.RegisterAttached("Page", typeof(string), typeof(SubscriptionMaintainView));

        /// <summary>
        /// Captions exposed for XAML binding; T.Or supplies the Dutch fallback text given here when
        /// no translation is found for the key.
        /// </summary>
        public string InactiveText { get; } = T.Or("lblInactiveLower", "inactief");
        public string SaveFirstTip { get; } = T.Or("lblSaveTypeFirst", "Sla het type eerst op.");
        public string NotForCostTip { get; } = T.Or("lblNotForCost", "Niet van toepassing op een kost.");
        public string VisitsPerCaption { get; } = T.Or("lblVisitsPer", "bezoeken per");

        /// <summary>
        /// Builds captions, loads the view model, wires the list and filter combos inside Quiet,
        /// then subscribes to view model changes; selecting the first record waits for the Loaded
        /// event.
        /// </summary>
        public SubscriptionMaintainView(ConnectedUser aUser)
        {
            _user = aUser;
            _vm = new SubscriptionMaintainViewModel(aUser);
            InitializeComponent();
            // Both amount captions share one translated word and differ only by the appended
            // number.
            lblPrice1.Text = T.Or("lblamount", "Bedrag") + " 1";
            lblPrice2.Text = T.Or("lblamount", "Bedrag") + " 2";
            // Field titles; the required marker lives on the title.
            rowDescription.Title = T.Or("lblDescription", "Omschrijving") + " *";
            string lMandatory = T.Or("lblmandatory", "Verplichting");
            rowMandatory1.Title = lMandatory + " 1";
            rowMandatory2.Title = lMandatory + " 2";
            rowMandatory3.Title = lMandatory + " 3";

            // The wait cursor is reset in finally, so a failed Init cannot leave it stuck.
            Mouse.OverrideCursor = Cursors.Wait;
            try
            {
                _vm.Init();
            }
            catch (Exception lEx)
            {
                // A failed Init is only logged; the screen still opens with whatever state the
                // view model has.
                DebugLog.Warn("abonnementen openen: " + lEx, "Subscriptions");
            }
            finally
            {
                Mouse.OverrideCursor = null;
            }
            // DataContext is set only after Init, so the bindings see the loaded data on their
            // first read.
            DataContext = _vm;

            // CustomSort with an IComparer makes the view use RowOrder instead of
            // SortDescriptions.
            _list = new ListCollectionView(_vm.Rows) { CustomSort = new RowOrder() };
            // Rows are grouped by GroupHeader; the group names are also the keys held in
            // _collapsedGroups.
            _list.GroupDescriptions.Add(new PropertyGroupDescription("GroupHeader"));

            // Setting ItemsSource and SelectedValue raises selection events; under Quiet those
            // handlers return early, so these initial values do not reach the view model filters.
            Quiet(delegate
            {
                lstTypes.ItemsSource = _list;
                // Id -1 is the "all types" entry put before the real types;
                // TypeFilter_SelectionChanged passes it on unchanged.
                cmbTypeFilter.ItemsSource = new[] { new SubscriptionMaintainOption { Id = -1, Text = T.Or("lblAllTypes", "Alle types") } }
                    .Concat(_vm.Types).ToList();
                cmbTypeFilter.SelectedValue = -1;
                cmbActiveFilter.ItemsSource = new[]
                {
                    new SubscriptionMaintainOption { Id = 1, Text = T.Or("lblonlyactive", "Enkel actief") },
                    new SubscriptionMaintainOption { Id = 0, Text = T.Or("lblActiveAndInactive", "Actief en inactief") }
                };
                // Id 1 means active only and 0 means active and inactive;
                // ActiveFilter_SelectionChanged maps the id back with "== 1".
                cmbActiveFilter.SelectedValue = _vm.OnlyActive ? 1 : 0;
            });

            // Records reloaded -> keep the selected record marked, deferred.
            _vm.Rows.CollectionChanged += delegate
            {
                // Posted at Background priority, so the highlight is restored after the list view
                // has processed the reload, not in the middle of it.
                Dispatcher.BeginInvoke((Action)SyncList, DispatcherPriority.Background);
            };
            _vm.PropertyChanged += delegate(object s, PropertyChangedEventArgs e)
            {
                // A new record or a switch into or out of add mode moves the highlight
                // immediately.
                if (e.PropertyName == "RecordId" || e.PropertyName == "AddMode")
                {
                    SyncList();
                }
                if (e.PropertyName == "SubTypeId")
                {
                    // When the subscription type changes while the mandatory tab is open and
                    // mandatories no longer apply, the main tab is shown instead of a page that is
                    // off.
                    if (tabMandatory.IsChecked == true && !_vm.MandatoriesEnabled)
                    {
                        tabMain.IsChecked = true;
                    }
                }
            };
            // PreviewKeyDown sees the keys before child controls do, so the shortcuts work in any
            // field of this view.
            PreviewKeyDown += ConfigKeys;
            // The first record is picked on Loaded rather than in the constructor, once the list
            // is part of the visual tree.
            Loaded += View_Loaded;
        }

        /// <summary>
        /// Resolved on each use; null while the control is not in a window, in which case the
        /// export dialog is shown without an owner.
        /// </summary>
        private Window Owner
        {
            get { return Window.GetWindow(this); }
        }

        private void View_Loaded(object sender, RoutedEventArgs e)
        {
            // Unsubscribes at once, so reloading the control later does not pick the first record
            // again.
            Loaded -= View_Loaded;
            SelectFirst();
            SyncList();
            txtSearch.Focus();
        }

        /// <summary>
        /// Lets a host ask before closing or switching away; true means pending edits were saved or
        /// discarded, false means stay.
        /// </summary>
        public bool CanLeave()
        {
            return ConfirmLeave();
        }

        /// <summary>
        /// Re-reads the list and keeps the current record when it still exists; in add mode the
        /// unsaved new record is left on screen.
        /// </summary>
        public void Reload()
        {
            // Captured before LoadList, which can change the loaded record.
            int lId = _vm.RecordId;
            // Quiet keeps the list rebuild from being read as a user selection.
            Quiet(delegate { _vm.LoadList(); });
            _vm.FillMandatoryCosts();
            if (_vm.AddMode) { return; }
            // Falls back to the first visible record when the previous one was deleted or is now
            // filtered out.
            if (lId > 0 && _vm.Rows.Any(r => r.Id == lId)) { ShowRecord(lId); }
            else { SelectFirst(); }
        }

        public void RefreshStatuses()
        {
            _vm.RefreshStatuses();
        }

        public void RefreshOptions()
        {
            _vm.RefreshOptions();
        }

        public void RefreshActions()
        {
            _vm.RefreshActions();
        }

        public void RefreshGroups()
        {
            // Group refresh can regroup the list; Quiet stops that from triggering a record
            // change.
            Quiet(delegate { _vm.RefreshGroups(); });
        }

        // --- tab switching ---------------------------------------------------

        private IEnumerable<FrameworkElement> Pages
        {
            // Page elements in the same order as the tab buttons in ShowTab, so tab index 0 is the
            // main page.
            get { return new FrameworkElement[] { pageMain, pageFinancial, pageClubs, pageAccess, pageDiscount, pageMandatory, pageOptions, pageActions, pageWebshop, pageOther }; }
        }

        private void Tab_Checked(object sender, RoutedEventArgs e)
        {
            // Checked can fire while XAML is still being loaded; before IsInitialized is true
            // nothing is switched.
            RadioButton lButton = IsInitialized ? sender as RadioButton : null;
            if (lButton == null) { return; }
            string lPage = GetPage(lButton);
            foreach (FrameworkElement lElement in Pages)
            {
                // Exactly the page whose Name equals the tab's Page value is shown; the others are
                // collapsed.
                if (lElement != null) { lElement.Visibility = lElement.Name == lPage ? Visibility.Visible : Visibility.Collapsed; }
            }
        }

        private void ShowTab(int aIndex)
        {
            RadioButton[] lButtons = new[] { tabMain, tabFinancial, tabClubs, tabAccess, tabDiscount, tabMandatory, tabOptions, tabActions, tabWebshop, tabOther };
            // Indexes out of range and hidden or disabled tabs are ignored, so validation can
            // never switch to a tab the user cannot use.
            if (aIndex < 0 || aIndex >= lButtons.Length || !lButtons[aIndex].IsVisible || !lButtons[aIndex].IsEnabled) { return; }
            lButtons[aIndex].IsChecked = true;
        }

        // --- input masks -----------------------------------------------------

        private void Digits_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            // Cancels any typed text that holds a non-digit; pasted text does not go through
            // PreviewTextInput.
            e.Handled = !e.Text.All(char.IsDigit);
        }

        private void Decimal_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            // Only filters characters; whether the text is a valid number is checked elsewhere,
            // for example in Numbers_CellEditEnding.
            e.Handled = !e.Text.All(c => char.IsDigit(c) || c == ',' || c == '.' || c == '-');
        }

        // An empty amount becomes 0 when focus leaves.
        private void Money_LostFocus(object sender, RoutedEventArgs e)
        {
            TextBox lText = sender as TextBox;
            if (lText != null && lText.Text.Trim().Length == 0)
            {
                // Writing "0" leaves the bound amount at zero instead of an empty text.
                lText.Text = "0";
            }
        }

        // The first character typed into an empty description becomes upper case.
        private void Description_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            TextBox lText = sender as TextBox;
            // Acts only on the first character of an empty box; later input is left alone.
            if (lText == null || lText.Text.Length != 0 || string.IsNullOrEmpty(e.Text)) { return; }
            string lUpper = e.Text.ToUpper();
            // Text that is already upper case, or has no upper case form, is let through
            // unchanged.
            if (lUpper == e.Text) { return; }
            e.Handled = true;
            // The original input is cancelled and replaced, so the caret is moved to the end by
            // hand.
            lText.Text = lUpper;
            lText.CaretIndex = lText.Text.Length;
        }

        // --- the records list ---------------------------------------------------

        private void Quiet(Action aAction)
        {
            // Restores the previous value rather than false, so nested Quiet calls keep the outer
            // one quiet until it ends.
            bool lWasSync = _sync;
            _sync = true;
            try
            {
                aAction();
            }
            finally
            {
                _sync = lWasSync;
            }
        }

        /// <summary>Move the selection highlight next to the current record.</summary>
        private void SyncList()
        {
            // Can run from a deferred dispatcher call before the list is created.
            if (lstTypes == null) { return; }
            // In add mode no row is highlighted, since the new record is not in the list yet.
            SubscriptionMaintainRow lRow = _vm.AddMode ? null : _vm.Rows.FirstOrDefault(r => r.Id == _vm.RecordId);
            // Quiet stops this assignment from looping back through Types_SelectionChanged into
            // PickSub.
            Quiet(delegate { lstTypes.SelectedItem = lRow; });
            if (lRow != null) { lstTypes.ScrollIntoView(lRow); }
            // The empty-list label follows the full Rows count, not the filtered view.
            lblNoTypes.Visibility = _vm.Rows.Count == 0 ? Visibility.Visible : Visibility.Collapsed;
        }

        // Selection by the user only - quiet updates never call in.
        private void Types_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // During Quiet the row is treated as null, so programmatic selections never load a
            // record.
            SubscriptionMaintainRow lRow = _sync ? null : lstTypes.SelectedItem as SubscriptionMaintainRow;
            if (lRow == null) { return; }
            PickSub(lRow.Id);
        }

        private void PickSub(int aId)
        {
            // Clicking the record already shown does nothing, unless a new record is being added.
            if (!_vm.AddMode && aId == _vm.RecordId) { return; }
            // When the user cancels leaving, the highlight is moved back to the record that stays
            // loaded.
            if (!ConfirmLeave()) { SyncList(); return; }
            // The id may have gone after a save inside ConfirmLeave; then the first record is
            // used.
            if (_vm.Rows.Any(r => r.Id == aId)) { ShowRecord(aId); }
            else { SelectFirst(); }
        }

        // Alt+Up / Alt+Down - the next record in the list.
        private void Step(int aDelta)
        {
            // Snapshot of the sorted, grouped, filtered order the user sees.
            List<SubscriptionMaintainRow> lRows = _list.Cast<SubscriptionMaintainRow>().ToList();
            if (lRows.Count == 0) { return; }
            // In add mode, or when the current record is filtered out, the index is -1 and the
            // step goes to the first row.
            int lCurrent = _vm.AddMode ? -1 : lRows.FindIndex(r => r.Id == _vm.RecordId);
            // For example with three rows and the second loaded, index 1 plus -1 gives 0; from the
            // last row plus 1 gives 3, which is out of range and ignored.
            int lTarget = lCurrent < 0 ? 0 : lCurrent + aDelta;
            if (lTarget < 0 || lTarget >= lRows.Count) { return; }
            PickSub(lRows[lTarget].Id);
        }

        private void ConfigKeys(object sender, KeyEventArgs e)
        {
            // With Alt held WPF reports Key.System and puts the real key in SystemKey.
            Key lKey = e.Key == Key.System ? e.SystemKey : e.Key;
            // Modifiers must match exactly, so Ctrl+Shift+S is not treated as save.
            if (Keyboard.Modifiers == ModifierKeys.Control && lKey == Key.S)
            {
                e.Handled = true;
                // The key is marked handled even when saving is not allowed, so it never reaches
                // child controls.
                if (_vm.CanSave) { Save_Click(this, null); }
                return;
            }
            if (Keyboard.Modifiers == ModifierKeys.Control && lKey == Key.N)
            {
                e.Handled = true;
                if (_vm.CanAdd) { Add_Click(this, null); }
                return;
            }
            // Left and Right also step, as long as Alt is the only modifier.
            if (Keyboard.Modifiers == ModifierKeys.Alt && (lKey == Key.Up || lKey == Key.Left))
            {
                e.Handled = true;
                Step(-1);
                return;
            }
            if (Keyboard.Modifiers == ModifierKeys.Alt && (lKey == Key.Down || lKey == Key.Right))
            {
                e.Handled = true;
                Step(1);
            }
        }

        // --- search and filter ---------------------------------------------------

        private void Search_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Ignores text changes made from code, such as the reset in StartNew.
            if (_sync) { return; }
            ApplyListFilter(delegate { _vm.SearchText = txtSearch.Text; });
        }

        private void TypeFilter_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Ignores events before a value is selected and those raised while the combo is
            // filled.
            if (_sync || !(cmbTypeFilter.SelectedValue is int)) { return; }
            int lId = (int)cmbTypeFilter.SelectedValue;
            ApplyListFilter(delegate { _vm.TypeFilter = lId; });
        }

        private void ActiveFilter_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (_sync || !(cmbActiveFilter.SelectedValue is int)) { return; }
            int lId = (int)cmbActiveFilter.SelectedValue;
            ApplyListFilter(delegate { _vm.OnlyActive = lId == 1; });
        }

        /// <summary>
        /// The view model filter is set under Quiet so the list refresh does not load a record,
        /// then the highlight is restored if the current record is still shown.
        /// </summary>
        private void ApplyListFilter(Action aSet)
        {
            Quiet(aSet);
            SyncList();
        }

        /// <summary>Show the first record of the list, or an empty screen.</summary>
        private void SelectFirst()
        {
            // Uses the sorted, filtered view, so "first" is the top visible row.
            SubscriptionMaintainRow lFirst = _list.Cast<SubscriptionMaintainRow>().FirstOrDefault();
            // With no visible rows the record is cleared and the list state refreshed, including
            // the empty-list label.
            if (lFirst != null) { ShowRecord(lFirst.Id); }
            else { _vm.ClearRecord(); SyncList(); }
        }

        private void ShowRecord(int aId)
        {
            Mouse.OverrideCursor = Cursors.Wait;
            try
            {
                // Any failure leaves an empty record after the warning, not a partly loaded one.
                _vm.LoadRecord(aId);
            }
            catch (Exception lEx)
            {
                // Reset before the dialog so the message is not shown with a wait cursor.
                Mouse.OverrideCursor = null;
                DebugLog.Warn("abonnement laden: " + lEx, "Subscriptions");
                MessageDialog.Warn(Owner, lEx.Message, null);
                _vm.ClearRecord();
            }
            finally
            {
                Mouse.OverrideCursor = null;
            }
            // Keeps the current tab when possible; a tab that is checked but disabled or hidden
            // for this record falls back to the main tab.
            RadioButton lChecked = navParts.Children.OfType<RadioButton>().FirstOrDefault(r => r.IsChecked == true);
            if (lChecked == null || !lChecked.IsEnabled || lChecked.Visibility != Visibility.Visible)
            {
                tabMain.IsChecked = true;
            }
            SyncList();
        }

        // --- group collapse ------------------------------------------------------

        private void GroupToggle_Loaded(object sender, RoutedEventArgs e)
        {
            // Runs as each group header's toggle is created, giving it the state stored by name.
            ToggleButton lButton = sender as ToggleButton;
            CollectionViewGroup lGroup = lButton == null ? null : lButton.DataContext as CollectionViewGroup;
            if (lGroup != null)
            {
                // Checked means expanded; only names in _collapsedGroups start collapsed, so new
                // groups start expanded.
                lButton.IsChecked = !_collapsedGroups.Contains(Convert.ToString(lGroup.Name));
            }
        }

        /// <summary>
        /// Records the user's choice by group name so it survives list rebuilds that recreate the
        /// group headers.
        /// </summary>
        private void GroupToggle_Click(object sender, RoutedEventArgs e)
        {
            ToggleButton lButton = sender as ToggleButton;
            CollectionViewGroup lGroup = lButton == null ? null : lButton.DataContext as CollectionViewGroup;
            if (lGroup == null) { return; }
            string lName = Convert.ToString(lGroup.Name);
            if (lButton.IsChecked == true) { _collapsedGroups.Remove(lName); }
            else { _collapsedGroups.Add(lName); }
        }

        // --- the grids keep their own edits ------------------------------------

        private void CommitGrids()
        {
            // Pending grid edits must reach the bound rows before CanSave, validation or line
            // changes read them.
            foreach (DataGrid lGrid in new[] { gridClubs, gridAccess, gridStatuses, gridOptions, gridActions })
            {
                try
                {
                    // A row edit that cannot be committed is cancelled instead, so no grid stays
                    // in edit mode.
                    if (!lGrid.CommitEdit(DataGridEditingUnit.Row, true))
                    {
                        lGrid.CancelEdit(DataGridEditingUnit.Row);
                    }
                }
                catch { }
            }
        }

        // --- save ------------------------------------------------------------------

        /// <summary>Before the screen changes record: offer to save. True = move on.</summary>
        private bool ConfirmLeave()
        {
            // Commits first so an edit in a grid counts as a change for CanSave.
            CommitGrids();
            // Nothing to save, so leaving is allowed without asking.
            if (!_vm.CanSave) { return true; }
            if (MessageDialog.Ask(Owner, T.Or("msgSaveChanges", "Wijzigingen opslaan?"), null))
            {
                // The move goes on only when the save succeeds.
                return SaveRecord();
            }
            // Discarded: a record that was only ever an add leaves the screen.
            if (_vm.AddMode) { _vm.CancelAdd(); }
            // Discarding changes to an existing record leaves it to the next load to replace them.
            return true;
        }

        // Refusals point at the tab that holds the field.
        private bool SaveRecord()
        {
            // Grid edits are committed so validation and save see them.
            CommitGrids();
            int lTab;
            bool lInTextBox;
            // Validate returns null when the record is valid; otherwise it gives the message, the
            // tab index holding the field and whether the period quantity box is the field at
            // fault.
            string lError = _vm.Validate(out lTab, out lInTextBox);
            if (lError != null)
            {
                MessageDialog.Warn(Owner, lError, null);
                // ShowTab ignores an index for a tab that is hidden or disabled.
                ShowTab(lTab);
                if (lInTextBox)
                {
                    txtPeriodQuantity.Focus();
                }
                else if (lTab == 0)
                {
                    // On the main tab with no text box flagged, the description is the field given
                    // focus.
                    txtDescription.Focus();
                }
                return false;
            }
            Mouse.OverrideCursor = Cursors.Wait;
            try
            {
                string lRefused = null;
                // Quiet keeps list changes during the save from being read as user selections.
                Quiet(delegate { lRefused = _vm.Save(); });
                // A non-null text is a refusal from the view model, shown as a warning on the main
                // tab with focus on the period quantity box.
                if (lRefused != null)
                {
                    Mouse.OverrideCursor = null;
                    MessageDialog.Warn(Owner, lRefused, null);
                    ShowTab(0);
                    txtPeriodQuantity.Focus();
                    return false;
                }
            }
            catch (ConstraintException lEx)
            {
                // A constraint violation is shown as the generic "value already exists" message,
                // with the details only in the log.
                Mouse.OverrideCursor = null;
                DebugLog.Warn("abonnement opslaan: " + lEx.Message, "Subscriptions");
                MessageDialog.Warn(Owner, T.Or("msgUniqueKey", "Deze waarde bestaat al."), null);
                return false;
            }
            catch (Exception lEx)
            {
                Mouse.OverrideCursor = null;
                DebugLog.Warn("abonnement opslaan: " + lEx, "Subscriptions");
                MessageDialog.Warn(Owner, lEx.Message, null);
                return false;
            }
            finally
            {
                Mouse.OverrideCursor = null;
            }

            // Raised only when a save completes without refusal or exception.
            if (SubscriptionsChanged != null) { SubscriptionsChanged(); }
            // Read after Save, so a newly added record shows under the id it received.
            int lId = _vm.RecordId;
            // A saved record hidden by the filters falls back to the first visible row.
            if (lId > 0 && _vm.Rows.Any(r => r.Id == lId)) { ShowRecord(lId); }
            else { SelectFirst(); }
            return true;
        }

        private void Save_Click(object sender, RoutedEventArgs e)
        {
            SaveRecord();
        }

        // Add / Copy / Remove. Add and Copy ask about the loaded record first.
        private void Add_Click(object sender, RoutedEventArgs e)
        {
            StartNew(false);
        }

        /// <summary>
        /// Copy is ignored when the view model does not allow it, even though Add is always
        /// attempted.
        /// </summary>
        private void Copy_Click(object sender, RoutedEventArgs e)
        {
            if (!_vm.CanCopy) { return; }
            StartNew(true);
        }

        private void StartNew(bool aCopy)
        {
            // A cancelled prompt or a failed save stops the new record from being started.
            if (!ConfirmLeave()) { return; }
            if (!aCopy)
            {
                // A leftover search is cleared.
                Quiet(delegate
                {
                    // The view model filter and the text box are cleared together; Quiet stops
                    // Search_TextChanged from applying the filter a second time.
                    _vm.SearchText = string.Empty;
                    txtSearch.Text = string.Empty;
                });
            }
            // Taken before NewRecord; for a copy this is the record being copied.
            _beforeAddId = _vm.RecordId;
            // NewRecord puts the view model in add mode, so SyncList then clears the list
            // highlight.
            _vm.NewRecord(aCopy);
            SyncList();
            ShowTab(0);
            txtDescription.Focus();
            // After a copy the description already holds text, so the caret goes to its end.
            txtDescription.CaretIndex = txtDescription.Text.Length;
        }

        // Remove: drops a new record, or deletes the selected one.
        private void Remove_Click(object sender, RoutedEventArgs e)
        {
            // In add mode Remove discards the unsaved record and no delete prompt is shown.
            if (_vm.AddMode)
            {
                _vm.CancelAdd();
                // The list is re-read before going back, so the earlier record is looked up in
                // fresh data.
                Quiet(delegate { _vm.LoadList(); });
                if (_beforeAddId > 0 && _vm.Rows.Any(r => r.Id == _beforeAddId))
                {
                    ShowRecord(_beforeAddId);
                }
                else
                {
                    SelectFirst();
                }
                return;
            }
            // A record that was never saved has no id to delete.
            if (_vm.RecordId <= 0)
            {
                MessageDialog.Warn(Owner, T.Or("msgSelectRow", "Selecteer een rij."), null);
                return;
            }
            if (!MessageDialog.Ask(Owner, T.Or("msgAskDeleteSub", "Dit abonnement verwijderen?"), null)) { return; }
            Mouse.OverrideCursor = Cursors.Wait;
            bool lDeleted;
            try
            {
                bool lResult = false;
                // The view model returns false when the record cannot be deleted; exceptions are
                // handled below.
                Quiet(delegate { lResult = _vm.Delete(); });
                lDeleted = lResult;
            }
            catch (Exception lEx)
            {
                Mouse.OverrideCursor = null;
                DebugLog.Warn("abonnement verwijderen: " + lEx, "Subscriptions");
                MessageDialog.Warn(Owner, lEx.Message, null);
                return;
            }
            finally
            {
                Mouse.OverrideCursor = null;
            }
            // Reached only after the try completed, so lDeleted is assigned here.
            if (!lDeleted)
            {
                MessageDialog.Warn(Owner, T.Or("mskSubInUseCannotDelete", "Dit abonnement is in gebruik en kan niet verwijderd worden."), null);
                return;
            }
            // Listeners are told only after a delete actually happened.
            if (SubscriptionsChanged != null) { SubscriptionsChanged(); }
            SelectFirst();
        }

        // --- history / export ------------------------------------------------------

        private void History_Click(object sender, RoutedEventArgs e)
        {
            // A new record has no history yet.
            if (_vm.AddMode) { return; }
            // Captured in a local so the delegates below keep using this record's loggings after
            // the view model changes.
            SubscriptionLoggings lLoggings = _vm.Loggings;
            if (lLoggings == null) { return; }
            // The history window gets a loader delegate for its rows and, for admins, a delete
            // delegate keyed on the history sequence number.
            new HistoryWindow(Owner, _user, delegate { return lLoggings.GetData(); }, null, 820, _vm.RecordDescription)
                .WithValueKinds(ChangeLogValueKinds.ForSubscription(_user))
                .WithAdminDelete("history_sequence_no", delegate(int id) { lLoggings.Delete(id); })
                .ShowDialog();
        }

        // Snapshot of the record list to .xlsx.
        private void Export_Click(object sender, RoutedEventArgs e)
        {
            // Null when the application is not App or has no settings; the default folder then
            // falls back to Personal.
            ClientSettings lSettings = (Application.Current as App)?.ClientSettings;
            try
            {
                string lFolder = lSettings == null ? string.Empty : (lSettings.SaveAsFolder ?? string.Empty);
                // A bare drive such as "D:" gets a backslash, so Path.Combine yields a path on
                // that drive's root rather than one relative to it.
                if (lFolder.EndsWith(":")) { lFolder = lFolder + "\\"; }
                string lDefaultPath = System.IO.Path.Combine(
                    !string.IsNullOrEmpty(lFolder) && System.IO.Directory.Exists(lFolder) ? lFolder : Environment.GetFolderPath(Environment.SpecialFolder.Personal),
                    T.Or("NODESUBS", "Abonnementen"));
                // Path.Combine does not add an extension, so ".xlsx" is appended when missing.
                if (!lDefaultPath.EndsWith(".xlsx")) { lDefaultPath = lDefaultPath + ".xlsx"; }
                // An existing file name gets a fresh numbered name.
                string lExistingFile = lDefaultPath;
                if (System.IO.File.Exists(lDefaultPath))
                {
                    string lSuffix = string.Empty;
                    int lNewIndex = 1;
                    string lFileBase = System.IO.Path.GetFileNameWithoutExtension(lDefaultPath);
                    // Grows a numeric tail from the end of the base name while it still parses as
                    // a number; for "Abonnementen3" the tail is "3" and the next index is 4, and a
                    // name with no numeric tail keeps an empty suffix and index 1.
                    for (int lChar = 1; lChar <= lFileBase.Length; lChar++)
                    {
                        double lNumber;
                        if (!double.TryParse(lFileBase.Substring(lFileBase.Length - lChar), out lNumber)) { break; }
                        lSuffix = lFileBase.Substring(lFileBase.Length - lChar);
                        lNewIndex = (int)lNumber + 1;
                    }
                    // With an empty suffix, ".xlsx" is replaced by "1.xlsx"; with suffix "3" it
                    // becomes "4.xlsx".
                    lExistingFile = lDefaultPath.Replace(lSuffix + ".xlsx", lNewIndex + ".xlsx");
                    // Counts up until a name is found that does not exist yet.
                    while (System.IO.File.Exists(lExistingFile))
                    {
                        lNewIndex++;
                        lExistingFile = lDefaultPath.Replace(lSuffix + ".xlsx", lNewIndex.ToString()) + ".xlsx";
                    }
                }

                SaveFileDialog lDialog = new SaveFileDialog
                {
                    DefaultExt = ".xlsx",
                    Filter = "Excel " + T.Get("lblFiles") + " (*.xlsx)|*.xlsx",
                    InitialDirectory = System.IO.Path.GetDirectoryName(lExistingFile),
                    FileName = System.IO.Path.GetFileName(lExistingFile)
                };
                Window lOwner = Owner;
                // A cancelled dialog returns before anything is read or written.
                if (!(lOwner == null ? lDialog.ShowDialog() : lDialog.ShowDialog(lOwner)).GetValueOrDefault()) { return; }

                Mouse.OverrideCursor = Cursors.Wait;
                // The export takes every row from the data source, not just the rows the list
                // filters show.
                DataTable lExport = _user.Subscriptions.GetData();
                using (XLWorkbook lWorkbook = new XLWorkbook())
                {
                    // The localized title is passed through SheetName so it is a valid Excel sheet
                    // name.
                    IXLWorksheet lSheet = lWorkbook.Worksheets.Add(SheetName(T.Or("NODESUBS", "Abonnementen")));
                    int lCol = 1;
                    foreach (DataColumn lColumn in lExport.Columns)
                    {
                        // Row 1 holds the column titles; data starts at row 2.
                        IXLCell lCell = lSheet.Cell(1, lCol++);
                        lCell.Value = ColumnTitle(lColumn.ColumnName);
                        lCell.Style.Font.Bold = true;
                    }
                    int lRow = 1;
                    foreach (DataRow lRecord in lExport.Rows)
                    {
                        // Rows marked deleted are skipped, and their values could not be read
                        // anyway.
                        if (lRecord.RowState == DataRowState.Deleted) { continue; }
                        lRow++;
                        lCol = 1;
                        foreach (DataColumn lColumn in lExport.Columns)
                        {
                            IXLCell lCell = lSheet.Cell(lRow, lCol++);
                            object lValue = lRecord[lColumn];
                            // Database nulls become empty cells.
                            if (lValue == DBNull.Value) { lCell.Value = string.Empty; continue; }
                            // Binary columns are skipped and leave an empty cell.
                            if (lValue is byte[]) { continue; }
                            // Numeric types are written as doubles so Excel treats them as
                            // numbers.
                            if (lValue is decimal || lValue is double || lValue is float)
                            {
                                lCell.Value = Convert.ToDouble(lValue);
                                continue;
                            }
                            if (lValue is int)
                            {
                                int lWhole = (int)lValue;
                                lCell.Value = lWhole;
                                continue;
                            }
                            if (lValue is DateTime)
                            {
                                DateTime lStamp = (DateTime)lValue;
                                // The "/" in a custom format is the culture's date separator; a
                                // time of exactly midnight is dropped so date-only values show
                                // just the day, month and year.
                                lCell.Value = lStamp.ToString("dd/MM/yyyy HH:mm").Replace(" 00:00", string.Empty);
                                continue;
                            }
                            lCell.Value = lValue.ToString();
                        }
                    }
                    // Widths are fitted after all rows are written.
                    lSheet.Columns().AdjustToContents();
                    lWorkbook.SaveAs(lDialog.FileName);
                }
                // The chosen folder becomes the default for the next export.
                if (lSettings != null) { lSettings.SaveAsFolder = System.IO.Path.GetDirectoryName(lDialog.FileName); }
            }
            catch (Exception lEx)
            {
                Mouse.OverrideCursor = null;
                DebugLog.Warn("export abonnementen: " + lEx, "Subscriptions");
                MessageDialog.Warn(Owner, lEx.Message, null);
            }
            finally
            {
                Mouse.OverrideCursor = null;
            }
        }

        /// <summary>
        /// Known column names get translated titles, compared without case; any other column keeps
        /// its database name.
        /// </summary>
        private static string ColumnTitle(string aColumn)
        {
            switch (aColumn.ToUpper())
            {
                case "DESCRIPTION": return T.Get("lblDESCRIPTION");
                case "VAT": return T.Get("lblVAT");
                case "VAT2": return T.Get("lblVAT") + "2";
                case "PRO_RATA": return T.Get("lblprorata");
                case "ACTIVE": return T.Get("chkACTIVE");
                case "SUB_ID": return T.Get("lblsequenceno");
                default: return aColumn;
            }
        }

        // Excel reserves a few characters in sheet names and caps them at 31.
        private static string SheetName(string aName)
        {
            // An empty or blank name falls back to "Export".
            string lName = string.IsNullOrWhiteSpace(aName) ? "Export" : aName;
            string lReserved = ":\\/?*[]";
            for (int lIndex = 0; lIndex < lReserved.Length; lIndex++)
            {
                char lChar = lReserved[lIndex];
                // Each reserved character is replaced with a space rather than removed, so the
                // name keeps its length.
                lName = lName.Replace(lChar, ' ');
            }
            // Longer names are cut to the first 31 characters.
            return lName.Length <= 31 ? lName : lName.Substring(0, 31);
        }

        // --- translations ------------------------------------------------------------

        private void TransDescription_Click(object sender, RoutedEventArgs e)
        {
            Translations(TranslationType.SubscriptionDescription, _vm.Description);
        }

        private void TransTitle_Click(object sender, RoutedEventArgs e)
        {
            Translations(TranslationType.SubscriptionWebTitle, _vm.WebTitle);
        }

        private void TransNote_Click(object sender, RoutedEventArgs e)
        {
            Translations(TranslationType.SubscriptionWebNote, _vm.WebNote);
        }

        private void Translations(TranslationType aType, string aDefault)
        {
            // Translations are keyed by the record id, so unsaved records are skipped.
            if (_vm.AddMode || _vm.RecordId <= 0) { return; } // saved records only
            TranslationWindow.ShowFor(Owner, _user, _vm.RecordId, aType, aDefault);
        }

        // --- webshop link ------------------------------------------------------------

        private void Link_Click(object sender, RoutedEventArgs e)
        {
            string lLink = _vm.WebshopLink;
            // No link for this record means the buttons do nothing.
            if (string.IsNullOrEmpty(lLink)) { return; }
            try
            {
                // UseShellExecute hands the link to the shell so it opens with the default
                // handler; failures are only logged.
                System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo(lLink) { UseShellExecute = true });
            }
            catch (Exception lEx)
            {
                DebugLog.Warn("webshop link: " + lEx.Message, "Subscriptions");
            }
        }

        private void CopyLink_Click(object sender, RoutedEventArgs e)
        {
            string lLink = _vm.WebshopLink;
            if (string.IsNullOrEmpty(lLink)) { return; }
            try
            {
                // Clipboard access can fail while another process holds the clipboard; that is
                // logged and ignored.
                Clipboard.SetText(lLink);
            }
            catch (Exception lEx)
            {
                DebugLog.Warn("webshop link kopiëren: " + lEx.Message, "Subscriptions");
            }
        }

        // --- access details -------------------------------------------------------

        private void AccessDetails_Click(object sender, RoutedEventArgs e)
        {
            // Access details are stored against a saved subscription id.
            if (_vm.AddMode || _vm.RecordId <= 0) { return; }
            // The clicked button's DataContext is the grid row it belongs to.
            SubscriptionMaintainAccessRow lRow = (sender as FrameworkElement)?.DataContext as SubscriptionMaintainAccessRow;
            if (lRow == null) { return; }
            int lSubscriptionId = _vm.RecordId;
            // Nothing is re-read when the window returns false.
            if (!SubscriptionAccessDetailWindow.ShowForSubscription(Owner, _user, lSubscriptionId, lRow.DisplayId))
            {
                return;
            }
            try
            {
                // Re-queries the details so the row's indicator matches what was stored in the
                // window.
                lRow.HasDetails = _user.SubscriptionAccessesDetails.SubscriptionDetailsList(lSubscriptionId, lRow.DisplayId, false).Count > 0;
            }
            catch (Exception lEx)
            {
                DebugLog.Warn("abonnementen: toegangsdetails: " + lEx.Message, "Subscriptions");
            }
        }

        // --- statuses ------------------------------------------------------------
        // "Add" puts a blank line in and focuses it.

        private void AddStatus_Click(object sender, RoutedEventArgs e)
        {
            // Commits first so the new line is not added while another row is still in edit mode.
            CommitGrids();
            // Null when the view model adds no line, in which case focus is left where it is.
            SubscriptionMaintainStatusRow lRow = _vm.AddStatusLine();
            if (lRow != null)
            {
                FocusRow(gridStatuses, lRow);
            }
        }

        private void RemoveStatus_Click(object sender, RoutedEventArgs e)
        {
            CommitGrids();
            SubscriptionMaintainStatusRow lRow = gridStatuses.SelectedItem as SubscriptionMaintainStatusRow;
            if (lRow != null)
            {
                // Removes from the bound collection; the change is stored only when the record is
                // saved.
                _vm.Statuses.Remove(lRow);
            }
            else
            {
                MessageDialog.Warn(Owner, T.Or("msgSelectRow", "Selecteer een rij."), null);
            }
        }

        // --- options ---------------------------------------------------------------

        private void AddOption_Click(object sender, RoutedEventArgs e)
        {
            CommitGrids();
            SubscriptionMaintainOptionRow lRow = _vm.AddOptionLine();
            if (lRow != null)
            {
                FocusRow(gridOptions, lRow);
            }
        }

        // Read-only options cannot be removed.
        private void RemoveOption_Click(object sender, RoutedEventArgs e)
        {
            CommitGrids();
            SubscriptionMaintainOptionRow lRow = gridOptions.SelectedItem as SubscriptionMaintainOptionRow;
            if (lRow == null)
            {
                MessageDialog.Warn(Owner, T.Or("msgSelectRow", "Selecteer een rij."), null);
                return;
            }
            // Read-only options are kept silently, without a message.
            if (lRow.IsReadOnly) { return; }
            _vm.Options.Remove(lRow);
        }

        private void Options_BeginningEdit(object sender, DataGridBeginningEditEventArgs e)
        {
            SubscriptionMaintainOptionRow lRow = e.Row == null ? null : e.Row.Item as SubscriptionMaintainOptionRow;
            // Cancelling BeginningEdit keeps read-only option rows from entering edit mode.
            if (lRow != null && lRow.IsReadOnly) { e.Cancel = true; }
        }

        private void AddAction_Click(object sender, RoutedEventArgs e)
        {
            CommitGrids();
            SubscriptionMaintainActionRow lRow = _vm.AddActionLine();
            if (lRow != null)
            {
                FocusRow(gridActions, lRow);
            }
        }

        private void RemoveAction_Click(object sender, RoutedEventArgs e)
        {
            CommitGrids();
            SubscriptionMaintainActionRow lRow = gridActions.SelectedItem as SubscriptionMaintainActionRow;
            if (lRow != null)
            {
                _vm.Actions.Remove(lRow);
            }
            else
            {
                MessageDialog.Warn(Owner, T.Or("msgSelectRow", "Selecteer een rij."), null);
            }
        }

        /// <summary>
        /// Selects, scrolls to and focuses the first cell of a newly added row so the user can type
        /// straight away.
        /// </summary>
        private static void FocusRow(DataGrid aGrid, object aRow)
        {
            aGrid.SelectedItem = aRow;
            aGrid.ScrollIntoView(aRow);
            if (aGrid.Columns.Count > 0)
            {
                // A grid without columns still gets the row selected and focused.
                aGrid.CurrentCell = new DataGridCellInfo(aRow, aGrid.Columns[0]);
            }
            aGrid.Focus();
        }

        private void Numbers_CellEditEnding(object sender, DataGridCellEditEndingEventArgs e)
        {
            // Cancelled edits are not checked.
            if (e.EditAction != DataGridEditAction.Commit) { return; }
            TextBox lText = e.EditingElement as TextBox;
            if (lText == null) { return; }
            // A typed euro sign and outer spaces are stripped before the number check.
            string lValue = lText.Text.Replace("€", string.Empty).Trim();
            if (lValue != lText.Text) { lText.Text = lValue; }
            // An empty cell is accepted; otherwise DecimalInput.Normalize decides whether the text
            // is a valid number.
            if (lValue.Length == 0 || DecimalInput.Normalize(lText)) { return; }
            // Cancelling keeps the cell in edit mode so the user can fix the value.
            e.Cancel = true;
            // The message is posted rather than shown at once, so the dialog does not open in the
            // middle of the grid's edit handling.
            Dispatcher.BeginInvoke((Action)delegate { MessageDialog.Info(Owner, T.Or("msgNotNumeric", "Geen geldig getal."), null); }, DispatcherPriority.Input);
        }
    }
}
