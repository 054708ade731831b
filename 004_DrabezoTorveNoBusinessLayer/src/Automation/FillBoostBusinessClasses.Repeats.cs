using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Drabezo.TorveNo.BusinessLayer.Automation;
using Microsoft.Data.SqlClient;
using Newtonsoft.Json;
namespace Drabezo.TorveNo.BusinessLayer.Automation
{
  public class FillBoostClassRow
  {
    public int CalId;
    public DateTime Start;
    public string Activity;
    public string Coach;
    public int Capacity;
    public int BookedBefore;
    public int BookedNow;
    public int Invites;
    public int Bookings;
    public decimal Revenue;
  }

  public class FillBoostClassPanel
  {
    public FillBoostClass Class;
    /// <summary>boosted, missed, excluded, full, late, hopeless, off, cancelled</summary>
    public string State;
    public string ExcludedBy;
    public List<FillBoostInviteRow> Invites = new List<FillBoostInviteRow> ();
    public int Invited;
    public int Booked;
    public bool CanBoostNow;
  }

  /// <summary>Wohin der Link aus der Einladung führt.</summary>
  public class FillBoostLinkTarget
  {
    public int InviteId;
    public int OwnerId;
    public int MemberId;
    public int CalId;
    public int CalGroupId;
    public DateTime Start;
    public bool Expired;
  }
}
