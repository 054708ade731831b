using System;
using System.Windows;
using System.Windows.Controls;
using Drabezo.TorveNo.BusinessLayer;

namespace TorveNo
{
    /// <summary>
    /// Registers a new member from the few fields staff type while booking: first name, name, mobile and e-mail.
    /// </summary>
    public class QuickMemberWindow : Window
    {
        private readonly ConnectedUser _user;
        private readonly TextBox _firstName = new TextBox();
        private readonly TextBox _name = new TextBox();
        private readonly TextBox _mobile = new TextBox();
        private readonly TextBox _email = new TextBox();

        public Member Member { get; private set; }

        private QuickMemberWindow(Window aOwner, ConnectedUser aUser)
        {
            _user = aUser;
            Owner = aOwner;
            Title = T.Or("lblNewMember", "Nieuw lid");
            Width = 360;
            SizeToContent = SizeToContent.Height;
            WindowStartupLocation = WindowStartupLocation.CenterOwner;
            ResizeMode = ResizeMode.NoResize;

            StackPanel lPanel = new StackPanel { Margin = new Thickness(12) };
            AddField(lPanel, T.Or("lblFirstName", "Voornaam"), _firstName);
            AddField(lPanel, T.Or("LBLname", "Naam"), _name);
            AddField(lPanel, T.Or("lblMobile", "GSM"), _mobile);
            AddField(lPanel, T.Or("lblEmail", "E-mail"), _email);

            StackPanel lButtons = new StackPanel { Orientation = Orientation.Horizontal, HorizontalAlignment = HorizontalAlignment.Right, Margin = new Thickness(0, 12, 0, 0) };
            Button lOk = new Button { Content = T.Or("btnSave", "Opslaan"), IsDefault = true, MinWidth = 80, Margin = new Thickness(0, 0, 8, 0) };
            lOk.Click += (s, e) => Create();
            lButtons.Children.Add(lOk);
            lButtons.Children.Add(new Button { Content = T.Or("btncancel", "Annuleren"), IsCancel = true, MinWidth = 80 });
            lPanel.Children.Add(lButtons);
            Content = lPanel;
            Loaded += (s, e) => _firstName.Focus();
        }

        private static void AddField(Panel aPanel, string aCaption, TextBox aBox)
        {
            aPanel.Children.Add(new TextBlock { Text = aCaption, Margin = new Thickness(0, 6, 0, 2) });
            aPanel.Children.Add(aBox);
        }

        private void Create()
        {
            int? lId = null;
            int lOwner = _user.CurrentClub?.Id ?? 0;
            // A birthday of 1900 is stored as unknown.
            ReturnModel<Member> lModel = _user.MemberFactory.AddMember(ref lId, string.Empty, _firstName.Text.Trim(), _name.Text.Trim(),
                string.Empty, string.Empty, string.Empty, new DateTime(1900, 1, 1), string.Empty, _mobile.Text.Trim(), _email.Text.Trim(),
                string.Empty, _user.CultureId, GenderType.Unknown, _user.CurrentEmployee?.FullName ?? string.Empty, lOwner > 0 ? lOwner : 1);
            if (lModel.ReturnCode != ReturnCodes.Success || lModel.BusinessObjectCreated == null)
            {
                MessageDialog.Warn(this, lModel.Message);
                return;
            }
            Member = lModel.BusinessObjectCreated;
            DialogResult = true;
        }

        /// <summary>
        /// The member registered, or null when staff cancel.
        /// </summary>
        public static Member Ask(Window aOwner, ConnectedUser aUser)
        {
            QuickMemberWindow lWindow = new QuickMemberWindow(aOwner, aUser);
            return lWindow.ShowDialog() == true ? lWindow.Member : null;
        }
    }
}
