/*
 * Keeps the clubs from the General.STDBPROFILE table in memory, one Club per row, and runs
 * club-wide database jobs. Refresh, or the constructor that takes a table, fills the private table
 * and rebuilds Items from it. AddNew, Delete and CopyClub change both the table and Items, and
 * Update writes the table back and then reloads. Most reads and writes of Items are done under the
 * base class Lock. The scheduled jobs call stored procedures or other business objects, and most
 * of them log their failures instead of throwing.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using static Drabezo.TorveNo.DataLayer.DLGeneral;
using Drabezo.TorveNo.DataLayer.DLGeneralTableAdapters;
using Drabezo.TorveNo.DataLayer.DLMemberTableAdapters;
using Microsoft.Data.SqlClient;

namespace Drabezo.TorveNo.BusinessLayer
{
  public class Clubs : BaseEntities<Club>
  {
    /// <summary>
    /// Backing table for Items: each Club is built around one of its rows, and Update saves the
    /// table as a whole. Both constructors set it before returning.
    /// </summary>
    private STDBPROFILEDataTable _data = null;

    protected override string TitleKey => "lblClubs";
    protected override string SubtitleKey => "lblAddEditClubs";

    public Clubs(ConnectedUser connectedUser) : base(connectedUser)
    {
      // Set before the load, since a club's company profile made during the load reads the clubs.
      connectedUser.Clubs = this;
      Refresh();
    }

    /// <summary>
    /// Wraps a table the caller already filled, without touching the database. Unlike the other
    /// constructor, it does not set connectedUser.Clubs and does not pre-load company profiles.
    /// </summary>
    public Clubs(ConnectedUser connectedUser, ref STDBPROFILEDataTable data) :base(connectedUser)
    {
      _data = data;
      BuildItemsFromData();
    }

    /// <summary>
    /// Fills a new table first and swaps it in under the lock, so readers never see a half-filled
    /// table. Any unsaved changes in the old table are dropped.
    /// </summary>
    public override void Refresh()
    {
      var dt = new STDBPROFILEDataTable();
      try
      {
        using( var adapter = new STDBPROFILETableAdapter(ConnectedUser.ConnectionString))
        {
          adapter.Fill(dt);
        }
      }
      catch // If the social media or picture hash columns are missing we want to create them
      {
        ConnectedUser.ExecuteSQL("ALTER TABLE General.STDBPROFILE ADD social_media_tag_1 nvarchar(500)", false);
        ConnectedUser.ExecuteSQL("ALTER TABLE General.STDBPROFILE ADD social_media_tag_2 nvarchar(500)", false); ;
        ConnectedUser.ExecuteSQL("ALTER TABLE General.STDBPROFILE ADD social_media_tag_3 nvarchar(500)", false); ;
        ConnectedUser.ExecuteSQL("ALTER TABLE General.STDBPROFILE ADD social_media_tag_4 nvarchar(500)", false);
        ConnectedUser.ExecuteSQL("ALTER TABLE General.STDBPROFILE ADD picture_hash nvarchar(50)", false);
        // This second Fill is outside any try, so if it still fails the exception leaves Refresh.
        using (var adapter = new STDBPROFILETableAdapter(ConnectedUser.ConnectionString))
        {
          adapter.Fill(dt);
        }
      }
      // Rebuilding under the same lock that the Find methods take keeps them from reading a list
      // that belongs to a different table.
      lock (Lock)
      {
        _data = dt;
        BuildItemsFromData();
      }

      // Pre-load all CompanyProfile objects for Club objects
      foreach (var item in this)
      {
        // The Id is discarded; reading the property is what makes the profile load. This runs
        // after the swap, so profiles that read the clubs see the new list.
        var tempCompanyProfile = item.CompanyProfile?.Id;
      }
    }

    /// <summary>
    /// Without the flag, returns the live table itself, so a caller that edits it edits this
    /// object's data. With the flag, returns a copy with an extra "Multi-Club" row whose owner is
    /// 0. That row is never saved, because the copy is not the backing table.
    /// </summary>
    public override DataTable GetData(bool includeMultiClub = false)
    {
      if (!includeMultiClub)
        return this._data;
      else
      {
        STDBPROFILEDataTable dtClone = null;
        // Copy clones the schema and the rows, so adding the extra row leaves _data unchanged.
        dtClone = (STDBPROFILEDataTable)this._data.Copy();
        var dr = dtClone.NewSTDBPROFILERow();
        dr.owner = 0;
        dr.name = "Multi-Club";
        dr.address = "";
        dr.zip = "";
        dr.country = "";
        dr.telephone_nbr = "";
        dr.url = "";
        dr.email_address = "";
        dr.email_display_name = "";
        dr.member_id_start = 1;
        dr.allow_add_members = true;
        dr.allow_member_pays = true;
        dr.allow_remove_members = true;
        dr.allow_subs = true;
        dr.bank_account_nbr = "";
        dr.bank_bic = "";
        dr.bank_creditor_id = "";
        dr.fin_code = "";
        dr.vat = "";
        dr.active = true;
        dr.allow_invoices = true;
        dr.allow_members = true;
        dr.allow_checkin = true;
        dr.allow_planner = true;
        dr.allow_pos = true;
        dr.allow_ticketdesk = false;
        dr.allow_sales = false;
        dtClone.Rows.Add(dr);
        return dtClone;
      }
    }

    /// <summary>
    /// Adds a pending row with owner 0 and default flags to the table, and a matching Club to
    /// Items. Nothing reaches the database until Update.
    /// </summary>
    public override Club AddNew()
    {
      var dr = _data.NewSTDBPROFILERow();
      dr.owner = 0;
      dr.active = true;
      dr.name = string.Empty;
      dr.address = "";
      dr.zip = "";
      dr.country = "";
      dr.telephone_nbr = "";
      dr.url = "";
      dr.email_address = "";
      dr.email_display_name = "";
      dr.member_id_start = 1;
      dr.allow_add_members = true;
      dr.allow_member_pays = true;
      dr.allow_remove_members = true;
      dr.allow_subs = true;
      dr.bank_account_nbr = "";
      dr.bank_bic = "";
      dr.bank_creditor_id = "";
      dr.fin_code = "";
      dr.vat = "";
      dr.active = true;
      dr.allow_invoices = true;
      dr.allow_members = true;
      dr.allow_checkin = true;
      dr.allow_planner = true;
      dr.allow_pos = true;
      dr.allow_ticketdesk = false;
      dr.allow_sales = false;
      _data.Rows.Add(dr);
      var item = new Club(ConnectedUser, dr);
      lock (Lock)
      {
        Items.Add(item);
      }
      return item;
    }

    /// <summary>
    /// Saves every pending insert, edit and delete in the table. It then gives each club without a
    /// logo the logo and picture hash of the club with owner 1, and reloads. Club objects held by
    /// callers belong to the old list after this.
    /// </summary>
    public override void Update()
    {
      using( var adapter = new STDBPROFILETableAdapter(ConnectedUser.ConnectionString) )
      {
        adapter.Update(this._data);
        ConnectedUser.ExecuteSQL("update general.stdbprofile set logo = (select logo from general.stdbprofile where owner = 1), picture_hash = (select picture_hash from general.stdbprofile where owner = 1) where logo is null", true);
        Refresh();
      }
    }

    /// <summary>
    /// Returns false when no row has that owner. Otherwise it drops the Club from Items and marks
    /// the row deleted; the database delete happens at Update. A row that was added and never saved
    /// is removed from the table outright by DataRow.Delete.
    /// </summary>
    public override bool Delete(int id)
    {
      var dataRow = _data.FindByowner(id);
      if (dataRow == null)
      {
        return false;
      }
      lock (Lock)
      {
        var item = Items.FirstOrDefault(c => c.Id == id);
        if (item != null)
        {
          this.Items.Remove(item);
        }
      }
      dataRow.Delete();
      return true;
    }

    /// <summary>
    /// Id 0 gets a fresh Club for id 0 on every call, and that Club is not in Items. An id that is
    /// not loaded gives null.
    /// </summary>
    public Club FindByClubId(int id)
    {
      if (id == 0)
        return new Club(ConnectedUser, 0);
      lock (Lock)
        return Items.FirstOrDefault(c => c.Id == id);
    }

    public Club FindByClubMemberId(int memberId)
    {
      // Clubs with no member id hold 0, so this keeps them from ever matching.
      if (memberId == 0)
        return null;
      lock (Lock)
        return Items.FirstOrDefault(c => c.ClubMemberId == memberId);
    }

    public Club FindByClubName(string name)
    {
      // Null and empty compare equal on both sides, so a null name matches the first club whose
      // Description is null or empty.
      lock (Lock)
        return Items.FirstOrDefault(c => (c.Description ?? "") == (name ?? ""));
    }


    public int ActiveCount
    {
      get
      {
        // Counts rows in the table, not Items. Deleted rows are skipped, because reading active on
        // a deleted row throws. Added rows that are not yet saved do count.
        return _data.Rows.Cast<STDBPROFILERow>().Count(r => r.RowState != DataRowState.Deleted && r.active);
      }
    }

    public bool HasPeppolClubs
    {
      get
      {
        // A missing profile or PeppolId makes the comparison false, so such clubs count as not
        // having one.
        return this.Any(c => c.Active && c.CompanyProfile?.PeppolId?.Length > 0);
      }
    }

    public Club GetFirstActiveClub
    {
      get
      {
        // Id > 0 skips the unsaved rows with owner 0 that AddNew creates.
        return this.FirstOrDefault(c => c.Id > 0 && c.Active);
      }
    }

    private void BuildItemsFromData()
    {
      // Replaces the list rather than editing it. Refresh calls this under Lock; the table
      // constructor runs before the object is shared.
      Items = _data.Cast<STDBPROFILERow>().Select(r => new Club(this.ConnectedUser, r)).ToList();
    }

    /// <summary>Returns the logo bytes of any club that serves an image with this hash, or null.</summary>
    public byte[] FindLogoByHash(string aHash)
    {
      // Rejects a blank hash, or one outside 20 to 50 characters, before touching the database.
      // The 50 matches the nvarchar(50) picture_hash column created in Refresh.
      if (string.IsNullOrWhiteSpace(aHash) || aHash.Length < 20 || aHash.Length > 50)
        return null;
      try
      {
        using (var cn = ConnectedUser.GetConnection())
        using (var cmd = new Microsoft.Data.SqlClient.SqlCommand(
            "SELECT TOP 1 logo FROM General.STDBPROFILE WHERE LOWER(picture_hash) = @hash AND logo IS NOT NULL", cn))
        {
          // Both sides are lowercased, so the match ignores case whatever the column collation.
          cmd.Parameters.AddWithValue("@hash", aHash.ToLowerInvariant());
          // ExecuteScalar gives null when no row matches, and the as cast turns DBNull into null
          // too.
          return cmd.ExecuteScalar() as byte[];
        }
      }
      catch
      {
        // Any failure, including a connection error, reads the same as no match.
        return null;
      }
    }

    /// <summary>
    /// Gives an empty string both for unknown ids and for clubs without a description.
    /// </summary>
    public string SafeClubDescription(int id)
    {
      return FindByClubId(id)?.Description ?? string.Empty;
    }

    /// <summary>
    /// Filters only on Active. A pending AddNew club has Active set and owner 0, so it adds an id
    /// of 0.
    /// </summary>
    public Int32[] GetActiveAndCurrentClubs()
    {
      lock (Lock)
        return Items.Where(c => c.Active).Select(c => c.Id).ToArray();
    }

    private ClubAccesses mClubAccesses = null;
    /// <summary>
    /// Created on the first get. Setting it to null makes the next get build a new one.
    /// </summary>
    public ClubAccesses ClubAccesses { get => mClubAccesses == null ? mClubAccesses = new ClubAccesses(ConnectedUser) : mClubAccesses; set => mClubAccesses = value; }

    /// <summary>
    /// Both stamps start when this object is built, so a job without aAlwaysExecute first runs only
    /// after its interval. For example, retention runs 120 minutes after construction at the
    /// earliest.
    /// </summary>
    private DateTime _lastRetentionUpdate = DateTime.Now;
    private DateTime _lastTrendsUpdate = DateTime.Now;

    /// <summary>
    /// Returns true when the procedure ran or the parameter disables it. Returns false when the
    /// interval skips it or it fails.
    /// </summary>
    public bool UpdateRetentionStatus(bool aAlwaysExecute = false)
    {
      try
      {
        if (GetParameterValue("update_retention_status") == "0")
        {
          return true;  // return true as we don't want any error email if this param value is set to 0
        }
        if (DateTime.Now.Subtract(_lastRetentionUpdate).TotalMinutes > 120 || aAlwaysExecute)
        {
          // The stamp is set before the call, so a failing procedure still waits out the next 120
          // minutes. It is also the start point for the elapsed time measured below.
          _lastRetentionUpdate = DateTime.Now;
          using (var con = this.ConnectedUser.GetConnection())
          using (var sqlCommand = new SqlCommand("dbo.sp_update_retention", con))
          {
            sqlCommand.CommandType = CommandType.StoredProcedure;
            sqlCommand.CommandTimeout = 10000;
            sqlCommand.Parameters.Clear();
            sqlCommand.ExecuteNonQuery();
          }
          var timeElapsed = DateTime.Now.Subtract(_lastRetentionUpdate);
          string clubText = this.Count > 1 ? "clubs" : "club";
          if (this.Count > 0)
          {
            // The warning threshold scales with the club count: with 3 clubs, a run over 30
            // minutes sends a warning.
            if (timeElapsed.TotalMinutes > this.Count * 10)
            {
              this.ConnectedUser.SendClubError($"Warning: sp_update_retention is taking {Math.Round(timeElapsed.TotalMinutes)} minutes for {this.Count} {clubText}.", "");
            }
          }
          // Runs under a minute are logged in seconds. For example, 0.75 minutes is logged as 45
          // seconds.
          if (timeElapsed.TotalMinutes > 1)
          {
            this.InsertLoggingInformation($"Took {Math.Round(timeElapsed.TotalMinutes, 2)} minutes for {this.Count} {clubText}", "UpdateRetentionStatus");
          }
          else
          {
            this.InsertLoggingInformation($"Took {Math.Round(timeElapsed.TotalSeconds, 2)} seconds for {this.Count} {clubText}", "UpdateRetentionStatus");
          }
          return true;
        }
        return false;
      }
      catch (Exception ex)
      {
        this.InsertLoggingError(ex, true, "UpdateRetentionStatus");
        return false;
      }
    }
    
    /// <summary>
    /// Same shape as UpdateRetentionStatus, with a 240-minute interval and two procedures.
    /// </summary>
    public bool InsertTrends(bool aAlwaysExecute = false)
    {
      try
      {
        if (GetParameterValue("insert_trends") == "0")
        {
          return true;  // return true as we don't want any error email if this param value is set to 0
        }
        if (DateTime.Now.Subtract(_lastTrendsUpdate).TotalMinutes > 240 ||aAlwaysExecute)
        {
          _lastTrendsUpdate = DateTime.Now;
          // The default is 3 days unless insert_trends_days holds a number.
          int days = 3;
          if (IsNum(GetParameterValue("insert_trends_days")))
            days = ConnectedUser.Parameters.GetParameterValueNumeric("insert_trends_days");
          // Runs first and inside the try, so an exception here skips both procedures and is
          // logged.
          new BankBatchFactory(ConnectedUser).MarkSentByEvidence();
          using (var con = this.ConnectedUser.GetConnection())
          {
            using (var sqlCommand = new SqlCommand("dbo.sp_update_trends", con))
            {
              sqlCommand.CommandType = CommandType.StoredProcedure;
              sqlCommand.CommandTimeout = 10000;
              sqlCommand.Parameters.Clear();
              var clubId = 0;
              sqlCommand.Parameters.Add(new SqlParameter("@owner_id", clubId));
              sqlCommand.Parameters.Add(new SqlParameter("@days", days));
              sqlCommand.ExecuteNonQuery();
            }

            // The dashboard procedure is optional and is skipped when the database does not have
            // it.
            if (this.ConnectedUser.ObjectExists("dbo.sp_update_dashboard_months"))
            {
              using (var sqlCommand = new SqlCommand("dbo.sp_update_dashboard_months", con))
              {
                sqlCommand.CommandType = CommandType.StoredProcedure;
                sqlCommand.CommandTimeout = 10000;
                sqlCommand.Parameters.Add(new SqlParameter("@owner_id", System.Data.SqlDbType.Int) { Value = 0 });
                sqlCommand.Parameters.Add(new SqlParameter("@months", System.Data.SqlDbType.Int) { Value = 3 });
                sqlCommand.ExecuteNonQuery();
              }
            }
          }
          var timeElapsed = DateTime.Now.Subtract(_lastTrendsUpdate);
          string clubText = this.Count > 1 ? "clubs" : "club";
          if (this.Count > 0)
          {
            if (timeElapsed.TotalMinutes > this.Count * 10)
            {
              this.ConnectedUser.SendClubError($"Warning: sp_update_trends is taking {Math.Round(timeElapsed.TotalMinutes)} minutes for {this.Count} {clubText}", "");
            }
          }
          if (timeElapsed.TotalMinutes > 1)
          {
            this.InsertLoggingInformation($"Took {Math.Round(timeElapsed.TotalMinutes,2)} minutes for {this.Count} {clubText}", "InsertTrends");
          }
          else
          {
            this.InsertLoggingInformation($"Took {Math.Round(timeElapsed.TotalSeconds,2)} seconds for {this.Count} {clubText}", "InsertTrends");
          }
          return true;
        }
        return false;
      }
      catch (Exception ex)
      {
        this.InsertLoggingError(ex, true, "InsertTrends");
        return false;
      }
    }



    /// <summary>
    /// Returns false when the source is not loaded, when a non-deleted club already uses the target
    /// id, or when the source row is missing. The copy is saved straight to the database with the
    /// new owner and sequence number, a cleared member id and license key, and a "COPY - " name
    /// prefix.
    /// </summary>
    public bool CopyClub(Int32 fromClubId, Int32 toClubId)
    {
      // Copy any existing club to a different club
      lock (Lock) // to make sure the club is not deleted while copying
      {
        var club = Items.FirstOrDefault(c => c.Id == fromClubId);
        if (club == null)
        {
          return false;
        }
        if (Items.Any(c => !c.IsDeleted && c.Id == toClubId))
        {
          return false;
        }
      }
      using (var dt = new STDBPROFILEDataTable())
      {
        // This lookup is outside the lock, so the source can be deleted in between; the null check
        // covers that.
        var dr1 = this._data.FindByowner(fromClubId);
        if (dr1 == null)
        {
          return false;
        }
        // ImportRow keeps the row state, and SetAdded only works on an unchanged row.
        // AcceptChanges first therefore makes the row a pending insert whatever state the source
        // had.
        dt.ImportRow(dr1);
        var dr2 = (STDBPROFILERow)dt.Rows[0];
        dr2.owner = toClubId;
        dr2.sequence_no = toClubId;
        dr2.club_member_id = 0;
        dr2.license_key = string.Empty;
        dr2.name = "COPY - " + dr2.name;
        dt.AcceptChanges();
        dr2.SetAdded();
        using (var stdbprofileTA = TableAdapters.DBProfileTableAdapter)
        {
          stdbprofileTA.Update(dr2);
          // The saved copy joins the loaded clubs instead of a reload, so clubs added, edited or
          // deleted and not yet saved with Update keep their changes.
          lock (Lock)
          {
            // After the adapter's Update the row is unchanged, so importing it does not make the
            // next Update insert it again.
            _data.ImportRow(dr2);
            Items.Add(new Club(ConnectedUser, _data.FindByowner(toClubId)));
          }
          return true;
        }
      }
    }

    /// <summary>
    /// Runs at most once every 90 days. A missing or unparsable last-run value counts as a year
    /// ago, so the job runs.
    /// </summary>
    public void SendClubLogos()
    {
      DateTime lastRun = ConnectedUser.Today.AddYears(-1);
      // The short date pattern is forced to dd/MM/yyyy to match the format written back at the
      // end.
      DateTimeFormatInfo myDTFI = new CultureInfo(string.Empty, false).DateTimeFormat;
      myDTFI.ShortDatePattern = "dd/MM/yyyy";
      if (IsDate(GetParameterValue("send_club_logos_last_run")))
        lastRun = DateTime.Parse(this.GetParameterValue("send_club_logos_last_run"), myDTFI);
      if (ConnectedUser.Today.Subtract(lastRun).TotalDays < 90) return;

      foreach (var club in this)
      {
        // Only active clubs with a member id and an image are sent.
        if (club.ClubMemberId > 0 && club.Active && club.HasImage)
        {
          club.SendClubFile("LOGO", club.NonTransparantImage, $"MyTorveNo [{club.Id}]", ConnectedUser.ComputerName);
        }
      }
      ConnectedUser.InsertServiceLoggingInformation("SendClubLogos", "SendClubLogos");
      // The stamp is written after the loop, so if the loop throws part way, the next call sends
      // every logo again.
      ConnectedUser.Parameters.Update(ConnectedUser.Today.ToString("dd/MM/yyyy"), "send_club_logos_last_run", "SendClubLogos");
    }

    /// <summary>
    /// The procedure name can be overridden by a parameter. The last-run stamp is written before
    /// the months check, so a disabled run is still recorded. Errors are logged and returned as a
    /// ReturnModel.
    /// </summary>
    public ReturnModel AutoExtendSubscriptions(string aFrom)
    {
      try
      {
        var procName = "sp_auto_extend_subscriptions";
        if (GetParameterValue("auto_extend_proc_name").Length > 0)
        {
          procName = GetParameterValue("auto_extend_proc_name");
        }
        var extend_subscriptions_months = GetParameterValueNumeric("auto_extend_subscription_months");
        using (var con = ConnectedUser.GetConnection())
        using (var sqlCommand = new SqlCommand(procName, con))
        {
          sqlCommand.CommandTimeout = 10000;
          sqlCommand.CommandType = CommandType.StoredProcedure;
          // Uses DateTime.Today, while RunAutoExtendSubscriptions uses ConnectedUser.Today.
          var referenceDate = DateTime.Today.AddMonths(-1);
          ConnectedUser.Parameters.Update(ConnectedUser.Today.ToString("dd/MM/yyyy"), "auto_extend_subscriptions_last_run", aFrom);
          if (extend_subscriptions_months > 0)
          {
            // Moves to the first day of that month. For example, 15 March becomes 15 February,
            // then 1 February.
            referenceDate = referenceDate.AddDays(-1 * referenceDate.Day + 1);
            sqlCommand.Parameters.Clear();
            sqlCommand.Parameters.Add(new SqlParameter("@CurrentDate", SqlDbType.DateTime, 8, ParameterDirection.Input, 0, 0, "CurrentDate", DataRowVersion.Current, false, referenceDate, "", "", ""));
            sqlCommand.ExecuteNonQuery();
            // The bound is inclusive. With 2 months the loop calls for 1 March, 1 April and 1 May,
            // after the first call for 1 February: four calls in all.
            for (int i = 0; i <= extend_subscriptions_months; i++)
            {
              referenceDate = referenceDate.AddMonths(1);
              sqlCommand.Parameters.Clear();
              sqlCommand.Parameters.Add(new SqlParameter("@CurrentDate", SqlDbType.DateTime, 8, ParameterDirection.Input, 0, 0, "CurrentDate", DataRowVersion.Current, false, referenceDate, "", "", ""));
              sqlCommand.ExecuteNonQuery();
            }
            ConnectedUser.InsertServiceLoggingInformation("AutoExtendSubscriptions", aFrom);
          }
          else
            return new ReturnModel(Translate("lblDisabled"), ReturnCodes.Error);
          return new ReturnModel(Translate("msgSubAutoExtendSuccess"), ReturnCodes.Success);
        }
      }
      catch (Exception ex)
      {
        InsertLoggingError(ex, true, "AutoExtendSubscriptions");
        return new ReturnModel(Translate("msgErrorOccured"), ReturnCodes.Error);
      }
    }

    /// <summary>
    /// Reads the parameters for one club and returns false when months is 0 or less. Exceptions are
    /// not caught, the timeout is 120 seconds, and no last-run stamp or service log is written.
    /// </summary>
    public bool RunAutoExtendSubscriptions(int aClubId)
    {
      int extend_subscriptions_months = GetParameterValueNumeric("auto_extend_subscription_months", aClubId);
      var procName = "sp_auto_extend_subscriptions";
      if (GetParameterValue("auto_extend_proc_name", aClubId).Length > 0)
      {
        procName = GetParameterValue("auto_extend_proc_name", aClubId);
      }
      if (extend_subscriptions_months <= 0) return false;
      using (var con = ConnectedUser.GetConnection())
      using (var sqlCommand = new SqlCommand(procName, con))
      {
        sqlCommand.CommandType = CommandType.StoredProcedure;
        sqlCommand.CommandTimeout = 120;
        var referenceDate = ConnectedUser.Today.AddMonths(-1);
        referenceDate = referenceDate.AddDays(-1 * referenceDate.Day + 1);
        sqlCommand.Parameters.Clear();
        sqlCommand.Parameters.Add(new SqlParameter("@CurrentDate", SqlDbType.DateTime, 8, ParameterDirection.Input, 0, 0, "CurrentDate", DataRowVersion.Current, false, referenceDate, "", "", ""));
        sqlCommand.ExecuteNonQuery();
        for (int i = 0; i <= extend_subscriptions_months; i++)
        {
          referenceDate = referenceDate.AddMonths(1);
          sqlCommand.Parameters.Clear();
          sqlCommand.Parameters.Add(new SqlParameter("@CurrentDate", SqlDbType.DateTime, 8, ParameterDirection.Input, 0, 0, "CurrentDate", DataRowVersion.Current, false, referenceDate, "", "", ""));
          sqlCommand.ExecuteNonQuery();
        }
        return true;
      }
    }

    /// <summary>
    /// Passes the current time, one day back and 30 minutes back to CancelUnpaid, which decides
    /// what each one means. Errors are logged, not thrown.
    /// </summary>
    public void CancelUnpaidReservations()
    {
      try
      {
        using (new STMEMBERSETTableAdapter(ConnectedUser.ConnectionString))
          ConnectedUser.WithConnection(cn =>
            DataLayer.DLMemberReservations.CancelUnpaid(cn,
              Translate("msgReservationUnpaid"),
              Now,
              Now.AddDays(-1),
              Now.AddMinutes(-30)));
      }
      catch (Exception ex)
      {
        InsertLoggingError(ex, true, "CancelUnpaidReservations");
      }
    }

    public void PlannerRatingJob()
    {
      var failures = NewJobFailures("PlannerRatingJob");
      try
      {
        // Hour > 6 means the job only works from 07:00 on.
        if (DateTime.Now.Hour > 6)
        {
          if (ConnectedUser.Activities.ContainsRating)
          {
            CalendarItems calendarItems = new CalendarItems(ConnectedUser, CalendarItems.CalendarItemsType.Rating);
            foreach (var lCalendarItem in calendarItems.GetItems)
              failures.Run($"Calendar item {lCalendarItem.Id}", () =>
              {
                ReturnModel result = lCalendarItem.SendRatingNotifications();
                ConnectedUser.InsertServiceLoggingInformation(result.Message, "PlannerRatingJob");
              });
          }
        }
      }
      catch (Exception ex)
      {
        InsertLoggingError(ex, true, "PlannerRatingJob");
      }
      finally
      {
        failures.Report();
      }
    }

    public void AutoCancelJob()
    {
      var failures = NewJobFailures("AutoCancelJob");
      try
      {
        AutoCancelJobRun(failures);
      }
      catch (Exception ex)
      {
        InsertLoggingError(ex, true, "AutoCancelJob");
      }
      finally
      {
        failures.Report();
      }
    }

    /// <summary>
    /// Stamps the auto-cancel check time before cancelling anything, then cancels each item the
    /// query returned.
    /// </summary>
    private void AutoCancelJobRun(BusinessObject.JobFailures aFailures)
    {
      if (ConnectedUser.Activities.ContainsAutoCancel)
      {
        CalendarItems calendarItems = new CalendarItems(ConnectedUser, CalendarItems.CalendarItemsType.AutoCancel);
        using (SqlConnection cn = ConnectedUser.GetConnection())
        {
          DataLayer.DLCalendarItems.UpdateAutoCancelTimestampChecked(cn, Now);
        }
        // Track events cancelled via series-cascade so that they are not cancelled
        // or processed again in this pass.
        var cascadeCancelledIds = new System.Collections.Generic.HashSet<Int32>();
        foreach (var lCalendarItem in calendarItems.GetItems)
        {
          // Skips items already cancelled, whether before this pass or by a series cascade earlier
          // in it.
          if (lCalendarItem.Cancelled || cascadeCancelledIds.Contains(lCalendarItem.Id))
            continue;
          aFailures.Run($"Calendar item {lCalendarItem.Id}", () =>
          {
            ReturnModel result = lCalendarItem.Cancel(true, "AutoCancelJob");
            ConnectedUser.InsertServiceLoggingInformation(result.Message, "AutoCancelJob");

            // Cancelling one item of a series also cancels its uncancelled siblings. Their ids are
            // recorded so the outer loop does not cancel or log them a second time.
            if (lCalendarItem.SeriesId != null)
            {
              foreach (CalendarItem lCalendarItemOther in lCalendarItem.GetSeriesSiblings())
              {
                if (!lCalendarItemOther.Cancelled)
                {
                  ReturnModel resultOther = lCalendarItemOther.Cancel(true, "AutoCancelJob");
                  ConnectedUser.InsertServiceLoggingInformation(resultOther.Message, "AutoCancelJob");
                  cascadeCancelledIds.Add(lCalendarItemOther.Id);
                }
              }
            }
          });
        }
      }
    }

  }
}
