/*
 * Hosts two search views of bills, per bill and per payment, and creates each one on first use.
 * One segmented switch is moved into the toolbar of whichever screen is shown. On a switch, the
 * shared filters are copied from the old view model to the new one, and a search is queued when
 * the old view had searched. The chosen view is stored per employee in the client settings and
 * read back at construction.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Drabezo.TorveNo.BusinessLayer;
using Drabezo.TorveNo.Logon;

namespace TorveNo
{
    /// <summary>
    /// Bonnen en betalingen: twee weergaven van dezelfde zoekkaart. "Per bon" toont de
    /// rekeningen, "Per betaling" de betalingen daarvan. Vraag je in "Per bon" alle
    /// betalingen van een rekening op, dan wissel je naar "Per betaling" met het
    /// bonnummer ingevuld.
    /// </summary>
    public class BillsAndPaymentsView : UserControl
    {
        /// <summary>
        /// Stored under this key with "_" and the employee id appended.
        /// </summary>
        private const string cSetting = "bills_payments_view";

        private readonly ConnectedUser _user;
        private readonly Border _switch;
        private readonly RadioButton _perBill;
        private readonly RadioButton _perPayment;

        /// <summary>
        /// Set while Show checks a segment itself, so the Checked handler does not run Show again
        /// or rewrite the setting.
        /// </summary>
        private bool _syncing;
        private BillSearchView _bills;
        private BillItemSearchView _payments;

        public BillsAndPaymentsView(ConnectedUser aUser)
        {
            _user = aUser;
            Focusable = false;

            _perBill = Segment(T.Or("lblViewPerBill", "Per bon"), aPerPayment: false);
            _perPayment = Segment(T.Or("lblViewPerPayment", "Per betaling"), aPerPayment: true);
            _perBill.BorderThickness = new Thickness(0);   // de linker zit op de rand

            var lStack = new StackPanel { Orientation = Orientation.Horizontal };
            lStack.Children.Add(_perBill);
            lStack.Children.Add(_perPayment);
            _switch = new Border { Child = lStack };
            _switch.SetResourceReference(FrameworkElement.StyleProperty, "CardSegments");

            // "1" means per payment; anything else, including an empty value, means per bill.
            // There is no current view yet, so nothing is copied.
            Show(aPerPayment: ReadSetting() == "1", aSearch: false);
        }

        private RadioButton Segment(string aText, bool aPerPayment)
        {
            // The group name is tied to this instance so buttons of another instance are not
            // treated as the same group.
            var lButton = new RadioButton { Content = aText, GroupName = "bills_payments_" + GetHashCode() };
            lButton.SetResourceReference(FrameworkElement.StyleProperty, "CardSegment");
            lButton.Checked += (s, e) =>
            {
                if (_syncing) return;
                WriteSetting(aPerPayment ? "1" : "0");
                Show(aPerPayment, aSearch: false);
            };
            return lButton;
        }

        private static string Title { get { return T.Or("lblBillsAndPayments", "Bonnen en betalingen"); } }

        /// <summary>
        /// Only the bill view subscribes to the request to show all payments of a bill.
        /// </summary>
        private BillSearchView Bills
        {
            get
            {
                if (_bills != null) return _bills;
                _bills = new BillSearchView(_user);
                _bills.Vm.HostTitle = Title;
                _bills.AllPaymentsOfBill += ShowPaymentsOf;
                return _bills;
            }
        }

        private BillItemSearchView Payments
        {
            get
            {
                if (_payments != null) return _payments;
                _payments = new BillItemSearchView(_user);
                _payments.Vm.HostTitle = Title;
                return _payments;
            }
        }

        private void Show(bool aPerPayment, bool aSearch)
        {
            // This is the view being left; it is null on the first call.
            var lFrom = (this.Content as BillSearchView)?.Vm as IBillSharedFilters
                ?? (this.Content as BillItemSearchView)?.Vm as IBillSharedFilters;
            var lOldScreen = (this.Content as BillSearchView)?.Screen ?? (this.Content as BillItemSearchView)?.Screen;

            UserControl lContent;
            SearchScreen lScreen;
            IBillSharedFilters lTo;
            if (aPerPayment)
            {
                lContent = Payments;
                lScreen = _payments.Screen;
                lTo = _payments.Vm;
            }
            else
            {
                lContent = Bills;
                lScreen = _bills.Screen;
                lTo = _bills.Vm;
            }
            // Already showing the requested view, so nothing is copied or moved.
            if (ReferenceEquals(lContent, this.Content)) return;

            // Searches when asked to, or when the view being left had searched.
            var lSearch = aSearch || (lFrom?.HasSearched ?? false);
            if (lFrom != null) CopyShared(lFrom, lTo);
            // The switch is detached from the old toolbar first, because a WPF element can have
            // only one logical parent.
            if (lOldScreen != null) lOldScreen.ToolbarRight = null;

            lScreen.ToolbarRight = _switch;
            _syncing = true;
            try { (aPerPayment ? _perPayment : _perBill).IsChecked = true; }
            finally { _syncing = false; }

            Content = lContent;
            // No automatic search over unsaved row edits. It is queued at Loaded priority so it
            // runs after the new content is loaded.
            if (lSearch && !lTo.HasRowEdits)
                Dispatcher.BeginInvoke((Action)lScreen.SearchNow, System.Windows.Threading.DispatcherPriority.Loaded);
        }

        /// <summary>Filters meenemen, ook als je van weergave wisselt.</summary>
        private static void CopyShared(IBillSharedFilters aFrom, IBillSharedFilters aTo)
        {
            // Only the bill id, member filters and book date move over; pos points and revenue
            // stay per view.
            aTo.BillId = aFrom.BillId;
            aTo.MemberOp = aFrom.MemberOp;
            aTo.MemberId = aFrom.MemberId;
            aTo.MemberId2 = aFrom.MemberId2;
            aTo.BookDate.CopyFrom(aFrom.BookDate);
        }

        /// <summary>
        /// Geeft de betalingen van rekening aBillId, want een bon kan uit betalingen bestaan
        /// die op verschillende dagen zijn gemaakt.
        /// </summary>
        private void ShowPaymentsOf(int aBillId)
        {
            // Nothing changes while the payments view has unsaved edits.
            if (_payments?.Vm.HasRowEdits ?? false)
            {
                MessageDialog.Warn(Window.GetWindow(this), T.Or("msgSaveChangesFirst", "Bewaar eerst je wijzigingen."));
                return;
            }

            var lItems = Payments.Vm;
            // These filters are set on the bill view model because Show copies the shared filters
            // from the current view, the bill view, into the payments view.
            Bills.Vm.BillId = aBillId.ToString();
            var lBills = Bills.Vm;
            lBills.MemberId = lBills.MemberId2 = lBills.MemberOp = string.Empty;
            lBills.BookDate.Period = SearchPeriod.None;     // moment van aanmaken kan van de datum van het bonnen verschillen
            // The other payment filters are cleared first; CopyShared then overwrites the shared
            // ones.
            lItems.ClearFilters();

            // Stored here because the Checked handler is suppressed while Show checks the segment.
            WriteSetting("1");   // vervolgens wisselen
            Show(aPerPayment: true, aSearch: true);
        }

        private string ReadSetting()
        {
            try
            {
                var lSettings = (Application.Current as App)?.ClientSettings;
                var lEmpNr = _user?.CurrentEmployee?.Id ?? 0;
                // Without settings or a known employee, the view falls back to per bill.
                if (lSettings == null || lEmpNr <= 0) return string.Empty;
                return lSettings.INIRead(lSettings.IniFilePath, "Gui", cSetting + "_" + lEmpNr) ?? string.Empty;
            }
            catch { return string.Empty; }
        }

        private void WriteSetting(string aValue)
        {
            try
            {
                var lSettings = (Application.Current as App)?.ClientSettings;
                var lEmpNr = _user?.CurrentEmployee?.Id ?? 0;
                // Without settings or a known employee, nothing is stored.
                if (lSettings == null || lEmpNr <= 0) return;
                lSettings.WriteGuiClientSetting(cSetting + "_" + lEmpNr, aValue);
            }
            catch (Exception ex) { DebugLog.Warn("bonnen en betalingen: weergave: " + ex.Message, "Pos"); }
        }
    }
}
