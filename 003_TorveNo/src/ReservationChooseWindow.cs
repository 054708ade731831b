using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Drabezo.TorveNo.BusinessLayer;
using CalendarItem = Drabezo.TorveNo.BusinessLayer.CalendarItem;

namespace TorveNo
{
    /// <summary>
    /// Asks staff how a member is booked into a class: on one of the member's subscriptions, on the club balance,
    /// unpaid or as a free entry, with the number of places and the price.
    /// </summary>
    public class ReservationChooseWindow : Window
    {
        private readonly Dictionary<ReservationByEmployeeType, RadioButton> _choices = new Dictionary<ReservationByEmployeeType, RadioButton>();
        private readonly ComboBox _subscriptions = new ComboBox { DisplayMemberPath = "FullName", Margin = new Thickness(20, 2, 0, 6) };
        private readonly ComboBox _prices = new ComboBox { DisplayMemberPath = "Description", Margin = new Thickness(0, 2, 0, 6) };
        private readonly TextBox _quantity = new TextBox { Text = "1", Width = 60, HorizontalAlignment = HorizontalAlignment.Left };

        public ReservationByEmployeeType Choice { get; private set; }
        public int Quantity { get; private set; } = 1;
        public MemberSubscription Subscription { get; private set; }
        public ActivityPrice Price { get; private set; }

        private ReservationChooseWindow(Window aOwner, Member aMember, CalendarItem aItem)
        {
            Owner = aOwner;
            Title = aMember.FullName;
            Width = 420;
            SizeToContent = SizeToContent.Height;
            WindowStartupLocation = WindowStartupLocation.CenterOwner;
            ResizeMode = ResizeMode.NoResize;

            StackPanel lPanel = new StackPanel { Margin = new Thickness(12) };
            AddChoice(lPanel, ReservationByEmployeeType.UseGivenSubscription, T.Or("lblSubscription", "Abonnement"));
            lPanel.Children.Add(_subscriptions);
            AddChoice(lPanel, ReservationByEmployeeType.UseClubBalance, T.Or("lblBalance", "Saldo"));
            AddChoice(lPanel, ReservationByEmployeeType.AddAsUnpaid, T.Or("lblUnpaid", "Onbetaald"));
            AddChoice(lPanel, ReservationByEmployeeType.ManualFreeEntry, T.Or("lblFree", "Gratis"));

            List<MemberSubscription> lSubs = aMember.Subscriptions?.Items?.Where(s => s.IsActive).ToList() ?? new List<MemberSubscription>();
            _subscriptions.ItemsSource = lSubs;
            _subscriptions.SelectedIndex = lSubs.Count > 0 ? 0 : -1;
            _choices[lSubs.Count > 0 ? ReservationByEmployeeType.UseGivenSubscription : ReservationByEmployeeType.AddAsUnpaid].IsChecked = true;

            List<ActivityPrice> lPrices = aItem?.Activity?.Prices?.Where(p => p.Active).ToList() ?? new List<ActivityPrice>();
            if (lPrices.Count > 0)
            {
                lPanel.Children.Add(new TextBlock { Text = T.Or("price", "Prijs") });
                _prices.ItemsSource = lPrices;
                lPanel.Children.Add(_prices);
            }

            lPanel.Children.Add(new TextBlock { Text = T.Or("lblQuantity", "Aantal") });
            lPanel.Children.Add(_quantity);

            StackPanel lButtons = new StackPanel { Orientation = Orientation.Horizontal, HorizontalAlignment = HorizontalAlignment.Right, Margin = new Thickness(0, 12, 0, 0) };
            Button lOk = new Button { Content = T.Or("btnOk", "OK"), IsDefault = true, MinWidth = 80, Margin = new Thickness(0, 0, 8, 0) };
            lOk.Click += (s, e) => Confirm();
            lButtons.Children.Add(lOk);
            lButtons.Children.Add(new Button { Content = T.Or("btncancel", "Annuleren"), IsCancel = true, MinWidth = 80 });
            lPanel.Children.Add(lButtons);
            Content = lPanel;
        }

        private void AddChoice(Panel aPanel, ReservationByEmployeeType aType, string aText)
        {
            RadioButton lButton = new RadioButton { Content = aText, GroupName = "choice", Margin = new Thickness(0, 4, 0, 0) };
            _choices[aType] = lButton;
            aPanel.Children.Add(lButton);
        }

        private void Confirm()
        {
            if (!int.TryParse(_quantity.Text, out int lQuantity) || lQuantity < 1)
            {
                MessageDialog.Warn(this, T.Or("msgQuantity", "Aantal?"));
                return;
            }
            Choice = _choices.First(c => c.Value.IsChecked == true).Key;
            if (Choice == ReservationByEmployeeType.UseGivenSubscription)
            {
                Subscription = _subscriptions.SelectedItem as MemberSubscription;
                if (Subscription == null)
                {
                    MessageDialog.Warn(this, T.Or("lblSubscription", "Abonnement"));
                    return;
                }
            }
            Quantity = lQuantity;
            Price = _prices.SelectedItem as ActivityPrice;
            DialogResult = true;
        }

        /// <summary>
        /// Shows the choice; null when staff cancel.
        /// </summary>
        public static ReservationChooseWindow Ask(Window aOwner, ConnectedUser aUser, Member aMember, CalendarItem aItem)
        {
            ReservationChooseWindow lWindow = new ReservationChooseWindow(aOwner, aMember, aItem);
            return lWindow.ShowDialog() == true ? lWindow : null;
        }
    }
}
