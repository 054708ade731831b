using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using Drabezo.TorveNo.BusinessLayer;
using Drabezo.TorveNo.DataLayer;

namespace TorveNo
{
  /// <summary>
  /// How an employee books a member into an activity: on one of the member's subscriptions, on
  /// the club balance at one of the activity's prices, unpaid or free; and for how many places.
  /// </summary>
  public partial class ReservationChooseWindow : Window
  {
    private readonly ConnectedUser _user;

    public ReservationByEmployeeType Choice { get; private set; }

    public int Quantity { get; private set; } = 1;

    public MemberSubscription Subscription { get; private set; }

    public ActivityPrice Price { get; private set; }

    private ReservationChooseWindow(Window aOwner, ConnectedUser aUser, Member aMember, CalendarItem aItem)
    {
      _user = aUser;
      InitializeComponent();
      Owner = aOwner;
      Title = T.Or("lblReservation", "Reservatie");
      txtMember.Text = aMember.FullName;

      // The member's subscriptions that the check for this item left standing.
      List<SearchChoice> lSubs = new List<SearchChoice>();
      if (aMember.mMemberPay != null)
      {
        foreach (DLMember.STMEMBERPAYRow lRow in aMember.mMemberPay.Rows.Cast<DLMember.STMEMBERPAYRow>()
          .Where(r => r.RowState != System.Data.DataRowState.Deleted))
        {
          MemberSubscription lSub = new MemberSubscription(aUser, lRow, aMember);
          lSubs.Add(new SearchChoice { Id = lSub, Text = lSub.Subscription?.Description ?? lRow.pay_sequence.ToString() });
        }
      }
      cmbSubscription.ItemsSource = lSubs;
      if (lSubs.Count > 0) cmbSubscription.SelectedIndex = 0;

      List<SearchChoice> lPrices = new List<SearchChoice>();
      try
      {
        foreach (ActivityPrice lPrice in aItem?.Activity?.Prices?.ActivePrices ?? new List<ActivityPrice>())
          lPrices.Add(new SearchChoice { Id = lPrice, Text = lPrice.Description + " (" + lPrice.Cost.ToString("0.00") + ")" });
      }
      catch (Exception ex)
      {
        DebugLog.Warn("reservatie: prijzen: " + ex.Message, "Activity");
      }
      cmbPrice.ItemsSource = lPrices;
      if (lPrices.Count > 0) cmbPrice.SelectedIndex = 0;

      Employee lEmployee = aUser.CurrentEmployee;
      rbSubscription.IsEnabled = lSubs.Count > 0;
      rbUnpaid.IsEnabled = lEmployee?.AllowPlannerAddUnpaid ?? false;
      rbFree.IsEnabled = lEmployee?.AllowPlannerAddFree ?? false;
      if (lSubs.Count > 0) rbSubscription.IsChecked = true;
      else rbBalance.IsChecked = true;
    }

    /// <summary>Shows the choice; the window with the choice made, or null on cancel.</summary>
    public static ReservationChooseWindow Ask(Window aOwner, ConnectedUser aUser, Member aMember, CalendarItem aItem)
    {
      if (aMember == null) return null;
      ReservationChooseWindow lWindow = new ReservationChooseWindow(aOwner, aUser, aMember, aItem);
      return lWindow.ShowDialog() == true ? lWindow : null;
    }

    private void Choice_Checked(object sender, RoutedEventArgs e)
    {
      if (!IsInitialized) return;
      cmbSubscription.IsEnabled = rbSubscription.IsChecked == true;
      cmbPrice.IsEnabled = rbBalance.IsChecked == true;
    }

    private void Quantity_PreviewTextInput(object sender, TextCompositionEventArgs e)
      => e.Handled = !e.Text.All(char.IsDigit);

    private void Ok_Click(object sender, RoutedEventArgs e)
    {
      if (!int.TryParse(txtQuantity.Text, out int lQuantity) || lQuantity <= 0)
      {
        MessageDialog.Warn(this, T.Get("msgInvalidQuantity"));
        return;
      }
      Quantity = lQuantity;
      if (rbSubscription.IsChecked == true)
      {
        Choice = ReservationByEmployeeType.UseGivenSubscription;
        Subscription = (cmbSubscription.SelectedItem as SearchChoice)?.Id as MemberSubscription;
        if (Subscription == null) return;
      }
      else if (rbBalance.IsChecked == true)
      {
        Choice = ReservationByEmployeeType.UseClubBalance;
        Price = (cmbPrice.SelectedItem as SearchChoice)?.Id as ActivityPrice;
      }
      else if (rbUnpaid.IsChecked == true) Choice = ReservationByEmployeeType.AddAsUnpaid;
      else if (rbFree.IsChecked == true) Choice = ReservationByEmployeeType.ManualFreeEntry;
      else return;
      DialogResult = true;
    }
  }
}
