namespace Drabezo.TorveNo.BusinessLayer.Forms;

/// <summary>
/// FormClub (WP-09 6.96) - club a form is bound to: the owner club when one is set;
/// otherwise the club the caller is in, or the first active one when there is none.
/// </summary>
public static class FormClub
{
  public static Club For(ConnectedUser aConnectedUser, int aOwnerId)
  {
    // An owner id of 0 means no owner club.
    Club lClub = aOwnerId == 0 ? null : aConnectedUser.Clubs.FindByClubId(aOwnerId);
    if (lClub == null) lClub = aConnectedUser.CurrentClub;
    // A current club with id 0 is treated as absent; if no active club exists, the original value
    // is kept.
    if (lClub == null || lClub.Id == 0) lClub = aConnectedUser.Clubs.GetFirstActiveClub ?? lClub;
    return lClub;
  }
}
