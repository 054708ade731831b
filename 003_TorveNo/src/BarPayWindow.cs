using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Drabezo.TorveNo.BusinessLayer;

namespace TorveNo
{
    /// <summary>
    /// Splits what is left to pay at the bar over several pay methods (and the member's credit): one amount a
    /// method; OK once the amounts add up to the rest.
    /// </summary>
    internal sealed class BarPayWindow : Window
    {
        private readonly decimal _rest;
        private readonly List<Tuple<PayMethod, TextBox>> _rows = new List<Tuple<PayMethod, TextBox>>();
        private readonly TextBlock _open = new TextBlock { Margin = new Thickness(0, 8, 0, 8), FontWeight = FontWeights.Bold };
        private readonly Button _ok = new Button { IsDefault = true, MinWidth = 90, Margin = new Thickness(0, 0, 8, 0) };
        private readonly ConnectedUser _user;
        private List<BarTender> _result;

        /// <summary>The tenders chosen for aRest, or null when cancelled; aReceived gets the amount handed over.</summary>
        public static List<BarTender> Ask(Window aOwner, ConnectedUser aUser, Member aMember, decimal aRest, decimal aVouchers, Action<decimal> aReceived)
        {
            var lWindow = new BarPayWindow(aUser, aMember, aRest, aVouchers) { Owner = aOwner };
            if (lWindow.ShowDialog() != true) return null;
            aReceived?.Invoke(lWindow._result.Sum(t => t.Amount));
            return lWindow._result;
        }

        private BarPayWindow(ConnectedUser aUser, Member aMember, decimal aRest, decimal aVouchers)
        {
            _user = aUser;
            _rest = aRest;
            Title = T.Or("lblSplitPayment", "Betaling splitsen");
            SizeToContent = SizeToContent.WidthAndHeight;
            WindowStartupLocation = WindowStartupLocation.CenterOwner;
            ResizeMode = ResizeMode.NoResize;

            var lPanel = new StackPanel { Margin = new Thickness(16), MinWidth = 320 };
            lPanel.Children.Add(new TextBlock { Text = T.Or("lblToPay", "Te betalen") + ": " + aUser.RoundMoneyCurrency(aRest), FontSize = 16 });
            if (aVouchers > 0)
                lPanel.Children.Add(new TextBlock { Text = T.Or("lblVouchers", "Cadeaubonnen") + ": " + aUser.RoundMoneyCurrency(aVouchers) });
            int lClubId = aUser.CurrentClub?.Id ?? 0;
            foreach (PayMethod lPay in aUser.PayMethods.Cast<PayMethod>().Where(p => p.HasClubAccess(lClubId) && p.ShowMemberSub))
                AddRow(lPanel, lPay, lPay.Description);
            // Credit is a tender without a pay method, only for a member.
            if (aMember != null && aMember.MemberId > 0) AddRow(lPanel, null, T.Or("lblcredit", "Krediet"));
            lPanel.Children.Add(_open);

            var lButtons = new StackPanel { Orientation = Orientation.Horizontal, HorizontalAlignment = HorizontalAlignment.Right };
            _ok.Content = T.Or("btnOk", "OK");
            _ok.Click += (s, e) => { _result = Tenders(); DialogResult = true; };
            lButtons.Children.Add(_ok);
            lButtons.Children.Add(new Button { Content = T.Or("btnCancel", "Annuleren"), IsCancel = true, MinWidth = 90 });
            lPanel.Children.Add(lButtons);
            Content = lPanel;
            Update();
        }

        private void AddRow(Panel aPanel, PayMethod aPay, string aCaption)
        {
            var lRow = new DockPanel { Margin = new Thickness(0, 4, 0, 0) };
            var lBox = new TextBox { Width = 100, TextAlignment = TextAlignment.Right };
            DockPanel.SetDock(lBox, Dock.Right);
            lRow.Children.Add(lBox);
            lRow.Children.Add(new TextBlock { Text = aCaption ?? string.Empty, VerticalAlignment = VerticalAlignment.Center });
            lBox.TextChanged += (s, e) => Update();
            aPanel.Children.Add(lRow);
            _rows.Add(Tuple.Create(aPay, lBox));
        }

        private static decimal Amount(TextBox aBox)
        {
            string lText = (aBox.Text ?? string.Empty).Trim().Replace(',', '.');
            return decimal.TryParse(lText, NumberStyles.Number, CultureInfo.InvariantCulture, out decimal lAmount) ? lAmount : 0m;
        }

        private List<BarTender> Tenders() =>
            _rows.Where(r => Amount(r.Item2) != 0m).Select(r => new BarTender(r.Item1, Amount(r.Item2))).ToList();

        private void Update()
        {
            decimal lOpen = _rest - _rows.Sum(r => Amount(r.Item2));
            _open.Text = T.Or("lblOpen", "Open") + ": " + _user.RoundMoneyCurrency(lOpen);
            _ok.IsEnabled = lOpen == 0m && _rows.Any(r => Amount(r.Item2) != 0m);
        }
    }
}
