using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Drabezo.TorveNo.BusinessLayer;

namespace TorveNo
{
    /// <summary>
    /// The extra cards (badges, barcodes) of a member. A code is typed or scanned in: while the
    /// window is open the card scanner hands its codes to AddBarcode. A code another member or an
    /// employee already carries is refused.
    /// </summary>
    public class MemberCardsWindow : Window
    {
        private readonly ConnectedUser _user;
        private readonly Member _member;
        private readonly MemberCards _cards;
        private readonly ListBox _list = new ListBox { MinHeight = 180, Margin = new Thickness(0, 0, 0, 8) };
        private readonly TextBox _code = new TextBox { Margin = new Thickness(0, 0, 8, 0) };

        public static void ShowFor(Window aOwner, ConnectedUser aUser, Member aMember)
        {
            if (aUser == null || aMember == null) return;
            MemberCardsWindow lWindow = new MemberCardsWindow(aUser, aMember);
            if (aOwner != null && aOwner.IsVisible) lWindow.Owner = aOwner;
            lWindow.ShowDialog();
        }

        private MemberCardsWindow(ConnectedUser aUser, Member aMember)
        {
            _user = aUser;
            _member = aMember;
            _cards = new MemberCards(aUser, aMember.MemberId);
            Title = T.Or("lblMemberCards", "Kaarten") + " - " + aMember.FullName;
            Width = 420;
            SizeToContent = SizeToContent.Height;
            WindowStartupLocation = WindowStartupLocation.CenterOwner;
            ResizeMode = ResizeMode.NoResize;

            DockPanel lAdd = new DockPanel { Margin = new Thickness(0, 0, 0, 8) };
            Button lAddButton = new Button { Content = T.Or("btnAdd", "Toevoegen"), MinWidth = 90, IsDefault = true };
            lAddButton.Click += (s, e) => AddBarcode(_code.Text);
            DockPanel.SetDock(lAddButton, Dock.Right);
            lAdd.Children.Add(lAddButton);
            lAdd.Children.Add(_code);

            StackPanel lButtons = new StackPanel { Orientation = Orientation.Horizontal, HorizontalAlignment = HorizontalAlignment.Right };
            Button lDelete = new Button { Content = T.Or("btnDelete", "Verwijderen"), MinWidth = 90, Margin = new Thickness(0, 0, 8, 0) };
            lDelete.Click += (s, e) => DeleteSelected();
            Button lClose = new Button { Content = T.Or("btnClose", "Sluiten"), MinWidth = 90, IsCancel = true };
            lButtons.Children.Add(lDelete);
            lButtons.Children.Add(lClose);

            StackPanel lRoot = new StackPanel { Margin = new Thickness(16) };
            lRoot.Children.Add(new TextBlock { Text = T.Or("msgScanOrTypeCard", "Scan een kaart of typ de code."), Margin = new Thickness(0, 0, 0, 8), TextWrapping = TextWrapping.Wrap });
            lRoot.Children.Add(lAdd);
            lRoot.Children.Add(_list);
            lRoot.Children.Add(lButtons);
            Content = lRoot;
            _list.KeyDown += (s, e) => { if (e.Key == Key.Delete) DeleteSelected(); };
            Loaded += (s, e) => _code.Focus();
            Fill();
        }

        /// <summary>Adds a code as a card of the member and saves it.</summary>
        public void AddBarcode(string aCode)
        {
            string lCode = (aCode ?? string.Empty).Trim();
            if (lCode.Length == 0) return;
            try
            {
                if (_cards.FindById(lCode) != null) { Fill(lCode); return; }
                bool lEmployee;
                int? lOwner = _cards.FindBarcodeOwner(lCode, out lEmployee);
                if (lOwner.HasValue && (lEmployee || lOwner.Value != _member.MemberId))
                {
                    MessageDialog.Warn(this, lEmployee
                        ? T.Or("msgCardOfEmployee", "Deze kaart is al van een medewerker.")
                        : T.Or("msgCardOfMember", "Deze kaart is al van lid") + " " + lOwner.Value);
                    return;
                }
                _cards.AddNew(_member.MemberId, lCode).Update(_user.CurrentEmployee?.FullName ?? string.Empty);
                _code.Clear();
                _cards.Refresh();
                Fill(lCode);
            }
            catch (Exception lEx)
            {
                MessageDialog.Warn(this, lEx.Message);
            }
        }

        private void DeleteSelected()
        {
            if (!(_list.SelectedItem is string lCode)) return;
            if (!MessageDialog.Ask(this, T.Or("msgDeleteCard", "Kaart verwijderen?"), lCode)) return;
            try
            {
                _cards.FindById(lCode)?.Delete(_user.CurrentEmployee?.FullName ?? string.Empty);
                _cards.Refresh();
                Fill();
            }
            catch (Exception lEx)
            {
                MessageDialog.Warn(this, lEx.Message);
            }
        }

        private void Fill(string aSelect = null)
        {
            _list.ItemsSource = _cards.Select(c => c.UID).ToList();
            if (aSelect != null) _list.SelectedItem = aSelect;
        }
    }
}
