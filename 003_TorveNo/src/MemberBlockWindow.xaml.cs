using System;
using System.Windows;
using Drabezo.TorveNo.BusinessLayer;

namespace TorveNo
{
  /// <summary>Blocks one member, or lifts the block, with the message shown at check-in.</summary>
  public partial class MemberBlockWindow : Window
  {
    private readonly ConnectedUser _user;
    private readonly Member _member;

    private MemberBlockWindow(Window aOwner, ConnectedUser aUser, Member aMember)
    {
      _user = aUser;
      _member = aMember;
      InitializeComponent();
      Owner = aOwner;
      Title = T.Or("lblBlock", "Blokkeren");
      txtMember.Text = aMember.FullName;
      chkBlock.IsChecked = aMember.Blocked;
      txtMessage.Text = aMember.BlockMessage;
      Loaded += (s, e) => chkBlock.Focus();
    }

    /// <summary>Shows the window; true when the member's block was saved.</summary>
    public static bool Open(Window aOwner, ConnectedUser aUser, Member aMember)
    {
      if (aMember == null) return false;
      return new MemberBlockWindow(aOwner, aUser, aMember).ShowDialog() == true;
    }

    // The default text only fills an empty message.
    private void Block_Checked(object sender, RoutedEventArgs e)
    {
      if ((txtMessage.Text ?? string.Empty).Length == 0)
        txtMessage.Text = T.Get("msgBlockedMessage");
    }

    private void Save_Click(object sender, RoutedEventArgs e)
    {
      try
      {
        _member.UpdateBlocked(chkBlock.IsChecked == true, txtMessage.Text ?? string.Empty,
          _user.CurrentEmployee?.FullName ?? string.Empty);
      }
      catch (Exception ex)
      {
        MessageDialog.Warn(this, ex.Message);
        return;
      }
      DialogResult = true;
    }
  }
}
