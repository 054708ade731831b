using System;
using System.Windows;
using Drabezo.TorveNo.BusinessLayer;

namespace TorveNo
{
  /// <summary>
  /// Registers a new member with only a name and a way to reach them, for a booking made at the
  /// desk. Returns the new member, or null on cancel.
  /// </summary>
  public partial class QuickMemberWindow : Window
  {
    private readonly ConnectedUser _user;

    public Member Created { get; private set; }

    private QuickMemberWindow(Window aOwner, ConnectedUser aUser)
    {
      _user = aUser;
      InitializeComponent();
      Owner = aOwner;
      Title = T.Or("lblNewMember", "Nieuw lid");
      Loaded += (s, e) => txtFirstName.Focus();
    }

    public static Member Ask(Window aOwner, ConnectedUser aUser)
    {
      QuickMemberWindow lWindow = new QuickMemberWindow(aOwner, aUser);
      return lWindow.ShowDialog() == true ? lWindow.Created : null;
    }

    private void Save_Click(object sender, RoutedEventArgs e)
    {
      string lFirst = (txtFirstName.Text ?? string.Empty).Trim();
      string lLast = (txtLastName.Text ?? string.Empty).Trim();
      string lEmail = (txtEmail.Text ?? string.Empty).Trim();
      int lClub = _user.CurrentClub?.Id ?? 0;
      if (lClub <= 0) lClub = 1;

      ReturnModel lCheck = _user.MemberFactory.CheckRegistration(lFirst, lLast, lEmail, lClub);
      if (lCheck.ReturnCode != ReturnCodes.Ok && !MessageDialog.Ask(this, lCheck.Message))
        return;

      string lCulture;
      try { lCulture = _user.GetParameterValue("club_culture", lClub) ?? string.Empty; }
      catch { lCulture = string.Empty; }

      int? lNewId = null;
      ReturnModel<Member> lModel;
      try
      {
        lModel = _user.MemberFactory.AddMember(ref lNewId, string.Empty, lFirst, lLast, string.Empty, string.Empty, string.Empty,
          DateTime.MinValue, string.Empty, (txtMobile.Text ?? string.Empty).Trim(), lEmail, string.Empty, lCulture,
          GenderType.Unknown, _user.CurrentEmployee?.FullName ?? string.Empty, lClub);
      }
      catch (Exception ex)
      {
        MessageDialog.Warn(this, ex.Message);
        return;
      }
      if (lModel.ReturnCode != ReturnCodes.Ok)
      {
        MessageDialog.Warn(this, lModel.Message);
        return;
      }
      Created = lModel.BusinessObjectCreated ?? (lNewId.HasValue ? new Member(_user, lNewId.Value, false) : null);
      DialogResult = Created != null;
    }
  }
}
