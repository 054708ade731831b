using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Drabezo.TorveNo.BusinessLayer;
using Drabezo.TorveNo.Logon;

namespace TorveNo
{
  /// <summary>
  /// Pays the open subscription lines of a member: the chosen lines (or all started ones), an
  /// amount and a pay method, booked through <see cref="MembershipSale.PayOpenLines"/>.
  /// </summary>
  public partial class MemberPaymentWindow : Window
  {
    private sealed class OpenLine
    {
      public int Id { get; set; }
      public string Name { get; set; }
      public DateTime Begin { get; set; }
      public decimal Remainder { get; set; }
    }

    private readonly ConnectedUser _user;
    private readonly Member _member;
    private readonly List<OpenLine> _lines;

    private MemberPaymentWindow(Window aOwner, ConnectedUser aUser, ClientSettings aSettings, Member aMember)
    {
      _user = aUser;
      _member = aMember;
      InitializeComponent();
      Owner = aOwner;
      Title = T.Or("btnPay", "Betalen");
      txtMember.Text = aMember.FullName;

      _lines = new MemberSubscriptions(aUser, aMember).GetWithRemainder()
        .Where(l => l.Remainder > 0)
        .OrderBy(l => l.BeginDate)
        .Select(l => new OpenLine { Id = l.Id, Name = l.Subscription?.Description ?? string.Empty, Begin = l.BeginDate, Remainder = l.Remainder })
        .ToList();
      gridLines.ItemsSource = _lines;

      int lClub = aUser.CurrentClub?.Id ?? 0;
      List<SearchChoice> lMethods = aUser.PayMethods.Cast<PayMethod>()
        .Where(p => p.Id > 0 && p.HasClubAccess(lClub) && p.ShowMemberSub)
        .Select(p => new SearchChoice { Id = p.Id, Text = p.Description })
        .ToList();
      cmbPayMethod.ItemsSource = lMethods;
      if (lMethods.Count > 0) cmbPayMethod.SelectedIndex = 0;
      ShowOpenAmount();
    }

    /// <summary>Shows the window; true when a payment was booked.</summary>
    public static bool Open(Window aOwner, ConnectedUser aUser, ClientSettings aSettings, Member aMember)
    {
      if (aMember == null) return false;
      MemberPaymentWindow lWindow = new MemberPaymentWindow(aOwner, aUser, aSettings, aMember);
      if (lWindow._lines.Count == 0)
      {
        MessageDialog.Info(aOwner, T.Get("msgNothingToPay"));
        return false;
      }
      return lWindow.ShowDialog() == true;
    }

    /// <summary>The chosen lines, or with none chosen the lines that have started.</summary>
    private List<OpenLine> PayLines()
    {
      List<OpenLine> lChosen = gridLines.SelectedItems.Cast<OpenLine>().ToList();
      return lChosen.Count > 0 ? lChosen : _lines.Where(l => l.Begin.Date <= DateTime.Today).ToList();
    }

    private void ShowOpenAmount()
      => txtAmount.Text = PayLines().Sum(l => l.Remainder).ToString("0.00", CultureInfo.CurrentCulture);

    private void Lines_SelectionChanged(object sender, SelectionChangedEventArgs e) => ShowOpenAmount();

    private void Pay_Click(object sender, RoutedEventArgs e)
    {
      if (!decimal.TryParse(txtAmount.Text, NumberStyles.Number, CultureInfo.CurrentCulture, out decimal lAmount) || lAmount <= 0)
      {
        MessageDialog.Warn(this, T.Get("msgInvalidAmount"));
        return;
      }
      if (!(cmbPayMethod.SelectedItem is SearchChoice lMethod))
      {
        MessageDialog.Warn(this, T.Get("msgChoosePayMethod"));
        return;
      }
      List<int> lIds = gridLines.SelectedItems.Cast<OpenLine>().Select(l => l.Id).ToList();
      MembershipPaymentResult lResult;
      try
      {
        lResult = new MembershipSale(_user).PayOpenLines(_member, lIds, lAmount, (int)lMethod.Id,
          txtNote.Text ?? string.Empty, _user.CurrentEmployee?.FullName ?? string.Empty);
      }
      catch (Exception ex)
      {
        MessageDialog.Warn(this, ex.Message);
        return;
      }
      if (lResult.Paid <= 0)
      {
        string lWhy = string.Join(Environment.NewLine, lResult.Skipped.Select(s => s.Message).Where(m => m.Length > 0));
        MessageDialog.Warn(this, T.Get("msgNothingPaid"), lWhy);
        return;
      }
      DialogResult = true;
    }
  }
}
