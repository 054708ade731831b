/*
 * Reads and writes the agent conversation threads in Automation.STAGENTTHREAD, one row per
 * conversation between an owner and a phone address. It also handles the contact opt-out list, and
 * it rebuilds message histories from the planner inbox, sent items and outbox. Every method opens
 * its own connection through ConnectedUser, so no two calls share a transaction, and a sequence
 * such as Insert followed by HandOver is two separate writes. Wherever an address is stored or
 * matched, it goes through NormalizeAddress first, so lookups compare the same digit string that
 * Insert wrote. Most methods that change a thread update both its row and the AgentThread passed
 * in, so the caller's object shows the new values without a reload.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Text;
using Microsoft.Data.SqlClient;
using Drabezo.TorveNo.DataLayer;

namespace Drabezo.TorveNo.BusinessLayer.Automation
{
  /// <summary>
  /// Each query gets its connection from ConnectedUser, and every time written or compared comes
  /// from Now rather than the database clock, so stored times follow the application's clock.
  /// </summary>
  public class AgentThreadStore : BusinessObject
  {
    /// <summary>
    /// SQL fragment for queries that alias STAGENTTHREAD as t. For channel 2, turns are capped at
    /// one unit per started 24 hours between opened_on and last_outbound_on; otherwise the value is
    /// turns. Example: 50 hours apart gives 50/24 = 2 in integer division, so the cap is 3, 7 turns
    /// bill 3 and 2 turns bill 2. With no outbound time, DATEDIFF is null, ISNULL makes it 0 and
    /// the cap is 1.
    /// </summary>
    public const string BillableUnitsSql = "CASE WHEN t.channel = 2 AND t.turns > 1 + ISNULL(DATEDIFF(hour, t.opened_on, t.last_outbound_on), 0) / 24\r\n            THEN 1 + ISNULL(DATEDIFF(hour, t.opened_on, t.last_outbound_on), 0) / 24\r\n            ELSE t.turns END";
    /// <summary>
    /// CloseOpenForMember writes this prefix followed by " by employee #" and an id.
    /// HasRecentThread matches it with a LIKE prefix, so threads closed this way do not count
    /// towards the cooldown.
    /// </summary>
    public const string CloseReasonRestarted = "Restarted from the member search";
    /// <summary>
    /// This prefix and the next one are followed by an employee id and stored as created_by through
    /// Insert, which takes created_by from CloseReason. FindLatestTest matches both exact strings
    /// for one employee, so prefix plus id must fit in the 50 characters Insert keeps.
    /// </summary>
    public const string TestMemberSource = "Test from settings by employee #";
    public const string TestNumberSource = "Test on own number by employee #";
    /// <summary>
    /// TakeOverChatbotChat puts this in CloseReason before Insert, so it becomes created_by;
    /// HandOver then replaces CloseReason with the caller's reason.
    /// </summary>
    public const string ChatbotTakeOverSource = "Chatbot chat taken over";

    /// <summary>
    /// Read reads these columns by index, from thread_id at 0 to pending_reply_on at 22, so adding
    /// or moving a column means changing Read too. GetForPerson edits this text by replacing its
    /// single "SELECT " keyword.
    /// </summary>
    private const string SelectColumns = @"
SELECT thread_id, owner_id, channel, address, member_id, sale_id, conversation_id, automation_id, run_id, node_id,
       status, outcome, opened_on, last_inbound_on, last_outbound_on, window_until, turns,
       handed_over_emp_id, handed_over_on, closed_on, close_reason, pending_reply, pending_reply_on
FROM Automation.STAGENTTHREAD";
    /// <summary>
    /// ReadOverview reads indexes 0 to 13. The joins are LEFT, so a thread without a member,
    /// automation or assistant conversation still appears, with empty names and cost 0 from the
    /// ISNULL defaults. member_name is trimmed to remove the space left when surname or name is
    /// missing.
    /// </summary>
    private const string OverviewSelect = @"
SELECT t.thread_id, t.channel, t.address, t.member_id, t.sale_id, t.conversation_id, t.status, t.outcome,
       t.opened_on, t.last_inbound_on, t.turns,
       ISNULL(LTRIM(RTRIM(ISNULL(m.surname, '') + ' ' + ISNULL(m.name, ''))), '') AS member_name,
       ISNULL(a.name, '') AS automation_name,
       ISNULL(c.cost, 0) AS cost
FROM Automation.STAGENTTHREAD t
LEFT JOIN Member.STMEMBER m ON m.member_id = t.member_id
LEFT JOIN Automation.STAUTOMATION a ON a.automation_id = t.automation_id
LEFT JOIN General.STASSISTANTCONV c ON c.conversation_id = t.conversation_id";

    /// <summary>
    /// Keeps the user whose GetConnection opens the connection for every call below; each call
    /// opens and disposes its own connection.
    /// </summary>
    public AgentThreadStore(ConnectedUser aConnectedUser)
    {
      ConnectedUser = aConnectedUser;
    }

    /// <summary>
    /// Keeps only the digits and drops one leading "00", so "+41 79 123 45 67" and "0041 79 123 45
    /// 67" both become "41791234567". A null input gives an empty string, and a single leading 0 is
    /// kept as it is.
    /// </summary>
    public static string NormalizeAddress(string aNumber)
    {
      var lDigits = new StringBuilder();
      foreach (var lChar in aNumber ?? "")
      {
        if (Char.IsDigit(lChar)) { lDigits.Append(lChar); }
      }
      string lResult = lDigits.ToString();
      if (lResult.StartsWith("00")) { lResult = lResult.Substring(2); }
      return lResult;
    }

    /// <summary>
    /// Returns the thread with this id, or null when no row exists; unlike GetOverview, it does not
    /// check the owner.
    /// </summary>
    public AgentThread Get(int aThreadId)
    {
      using (SqlConnection lConnection = ConnectedUser.GetConnection())
      using (SqlCommand lCommand = new SqlCommand(SelectColumns + @"
WHERE thread_id = @thread_id", lConnection) { CommandTimeout = 120 })
      {
        lCommand.Parameters.AddWithValue("@thread_id", aThreadId);
        using (SqlDataReader lReader = lCommand.ExecuteReader())
        {
          return lReader.Read() ? Read(lReader) : null;
        }
      }
    }

    public AgentThread FindOpen(int aOwnerId, string aAddress)
    {
      return FindByStatus(aOwnerId, aAddress, AgentThreadStatus.Open);
    }

    public AgentThread FindActive(int aOwnerId, string aAddress)
    {
      // Looks for a thread in status 0 or 1 (HandOver writes 1). Sorting puts status 0 ahead of 1
      // and then the newest first, so a status-0 thread wins over a status-1 thread even if it is
      // older.
      string lAddress = NormalizeAddress(aAddress);
      // A normalised address shorter than 4 digits is treated as no match and returns null without
      // a query; FindByStatus applies the same cut-off.
      if (lAddress.Length < 4) { return null; }
      using (SqlConnection lConnection = ConnectedUser.GetConnection())
      using (SqlCommand lCommand = new SqlCommand(SelectColumns + @"
WHERE owner_id = @owner_id AND address = @address AND status IN (0, 1)
ORDER BY status, opened_on DESC", lConnection) { CommandTimeout = 120 })
      {
        lCommand.Parameters.AddWithValue("@owner_id", aOwnerId);
        lCommand.Parameters.AddWithValue("@address", lAddress);
        using (SqlDataReader lReader = lCommand.ExecuteReader())
        {
          return lReader.Read() ? Read(lReader) : null;
        }
      }
    }

    private AgentThread FindByStatus(int aOwnerId, string aAddress, AgentThreadStatus aStatus)
    {
      // Backs FindOpen: returns the newest thread of one exact status for the owner and normalised
      // address. The status goes in as a byte, the form Read reads back with GetByte.
      string lAddress = NormalizeAddress(aAddress);
      if (lAddress.Length < 4) { return null; }
      using (SqlConnection lConnection = ConnectedUser.GetConnection())
      using (SqlCommand lCommand = new SqlCommand(SelectColumns + @"
WHERE owner_id = @owner_id AND address = @address AND status = @status
ORDER BY opened_on DESC", lConnection) { CommandTimeout = 120 })
      {
        lCommand.Parameters.AddWithValue("@owner_id", aOwnerId);
        lCommand.Parameters.AddWithValue("@address", lAddress);
        lCommand.Parameters.AddWithValue("@status", (byte)aStatus);
        using (SqlDataReader lReader = lCommand.ExecuteReader())
        {
          return lReader.Read() ? Read(lReader) : null;
        }
      }
    }

    public AgentThread FindByRun(int aRunId)
    {
      // A run can have several threads; ORDER BY thread_id DESC returns the one inserted last.
      using (SqlConnection lConnection = ConnectedUser.GetConnection())
      using (SqlCommand lCommand = new SqlCommand(SelectColumns + @"
WHERE run_id = @run_id ORDER BY thread_id DESC", lConnection) { CommandTimeout = 120 })
      {
        lCommand.Parameters.AddWithValue("@run_id", aRunId);
        using (SqlDataReader lReader = lCommand.ExecuteReader())
        {
          return lReader.Read() ? Read(lReader) : null;
        }
      }
    }

    /// <summary>Most recent conversation with one person, for the member record page.</summary>
    public AgentThread FindLatestForMember(int aOwnerId, int aMemberId)
    {
      // Matches on member_id only, in any status, closed ones included, so threads opened by
      // number without a member are not found.
      using (SqlConnection lConnection = ConnectedUser.GetConnection())
      using (SqlCommand lCommand = new SqlCommand(SelectColumns + @"
WHERE owner_id = @owner_id AND member_id = @member_id
ORDER BY opened_on DESC", lConnection) { CommandTimeout = 120 })
      {
        lCommand.Parameters.AddWithValue("@owner_id", aOwnerId);
        lCommand.Parameters.AddWithValue("@member_id", aMemberId);
        using (SqlDataReader lReader = lCommand.ExecuteReader())
        {
          return lReader.Read() ? Read(lReader) : null;
        }
      }
    }

    /// <summary>
    /// The agent's conversations about one person: by member for people already in the club database, by
    /// sale for a prospect. Newest first, at most 20; without a member or a sale nothing is returned.
    /// </summary>
    public List<AgentThread> GetForPerson(int aOwnerId, int aMemberId, int aSaleId)
    {
      var lResult = new List<AgentThread>();
      // With neither id positive, nothing is queried. A missing id is sent as -1 below, so its
      // half of the OR matches no positive id and only the given id filters.
      if (aMemberId <= 0 && aSaleId <= 0) { return lResult; }
      using (SqlConnection lConnection = ConnectedUser.GetConnection())
      using (SqlCommand lCommand = new SqlCommand(SelectColumns.Replace("SELECT ", "SELECT TOP 20 ") + @"
WHERE owner_id = @owner_id AND (member_id = @member_id OR sale_id = @sale_id)
ORDER BY thread_id DESC", lConnection) { CommandTimeout = 120 })
      {
        lCommand.Parameters.AddWithValue("@owner_id", aOwnerId);
        lCommand.Parameters.AddWithValue("@member_id", aMemberId > 0 ? aMemberId : -1);
        lCommand.Parameters.AddWithValue("@sale_id", aSaleId > 0 ? aSaleId : -1);
        using (SqlDataReader lReader = lCommand.ExecuteReader())
        {
          while (lReader.Read()) { lResult.Add(Read(lReader)); }
          return lResult;
        }
      }
    }

    /// <summary>Whether a member was already contacted recently, to skip someone spoken to yesterday.</summary>
    public bool HasRecentThread(int aOwnerId, int aMemberId, int aCooldownDays)
    {
      // Counts threads of any status opened since Now minus the cooldown. Example: with 7 days, a
      // thread opened 6 days ago makes the result true, while one opened 8 days ago does not. A
      // cooldown of 0 only counts threads opened from this moment on.
      using (SqlConnection lConnection = ConnectedUser.GetConnection())
      using (SqlCommand lCommand = new SqlCommand(@"
SELECT COUNT(*) FROM Automation.STAGENTTHREAD
WHERE owner_id = @owner_id AND member_id = @member_id AND opened_on >= @since
  AND (close_reason IS NULL OR close_reason NOT LIKE @restarted + '%')", lConnection) { CommandTimeout = 120 })
      {
        lCommand.Parameters.AddWithValue("@owner_id", aOwnerId);
        lCommand.Parameters.AddWithValue("@member_id", aMemberId);
        lCommand.Parameters.AddWithValue("@since", Now.AddDays(-aCooldownDays));
        // The close reason is compared as a prefix because CloseOpenForMember appends the employee
        // number; threads closed by restarting from the search are left out of the count.
        lCommand.Parameters.AddWithValue("@restarted", CloseReasonRestarted);
        return (int)lCommand.ExecuteScalar() > 0;
      }
    }

    /// <summary>
    /// Finds members by member number or by name in either order, ignoring case and accents. The club's own
    /// members sort first.
    /// </summary>
    public List<AgentTestCandidate> SearchMembers(int aOwnerId, string aSearch, int aTop = 8)
    {
      var lResult = new List<AgentTestCandidate>();
      // Blank or whitespace input returns an empty list without a query.
      string lSearch = (aSearch ?? "").Trim();
      if (lSearch.Length == 0) { return lResult; }
      // Input that parses as an int is used only as a member number, so a purely numeric search
      // never matches names.
      bool lIsId = int.TryParse(lSearch, out int lMemberId);
      // The name condition tries both "surname name" and "name surname" against %search%, so "anna
      // smith" also finds "Smith Anna". The Latin1_General_CI_AI collation makes the comparison
      // ignore case and accents. Only the chosen fragment is put in the SQL, and only its
      // parameter is added below.
      string lSql = @"
SELECT TOP (@top) m.member_id, ISNULL(m.surname, '') + ' ' + ISNULL(m.name, '') AS full_name, ISNULL(m.mobile_nbr, '') AS mobile, m.last_visit, ISNULL(m.newsletter, 0) AS newsletter
FROM Member.STMEMBER m
WHERE " + (lIsId ? "m.member_id = @id" : @"(ISNULL(m.surname, '') + ' ' + ISNULL(m.name, '') COLLATE Latin1_General_CI_AI LIKE @like OR ISNULL(m.name, '') + ' ' + ISNULL(m.surname, '') COLLATE Latin1_General_CI_AI LIKE @like)") + @"
ORDER BY CASE WHEN m.owner = @owner_id THEN 0 ELSE 1 END, m.surname, m.name";
      using (SqlConnection lConnection = ConnectedUser.GetConnection())
      using (SqlCommand lCommand = new SqlCommand(lSql, lConnection) { CommandTimeout = 120 })
      {
        // TOP (@top) limits the rows in SQL. Members whose owner equals aOwnerId come first, then
        // all others, each group sorted by surname and name.
        lCommand.Parameters.AddWithValue("@top", aTop);
        lCommand.Parameters.AddWithValue("@owner_id", aOwnerId);
        if (lIsId) { lCommand.Parameters.AddWithValue("@id", lMemberId); }
        else { lCommand.Parameters.AddWithValue("@like", "%" + lSearch + "%"); }
        using (SqlDataReader lReader = lCommand.ExecuteReader())
        {
          while (lReader.Read())
          {
            // Name is trimmed because the concatenation leaves a space at one end when surname or
            // name is empty. Newsletter goes through Convert.ToBoolean, so a bit or a numeric
            // column both convert.
            lResult.Add(new AgentTestCandidate
            {
              MemberId = lReader.GetInt32(0),
              Name = lReader.GetString(1).Trim(),
              Mobile = lReader.GetString(2),
              LastVisit = lReader.IsDBNull(3) ? (DateTime?)null : lReader.GetDateTime(3),
              Newsletter = Convert.ToBoolean(lReader.GetValue(4))
            });
          }
          return lResult;
        }
      }
    }

    /// <summary>An employee's most recent test thread since the given moment, to show the result of the last one.</summary>
    public AgentThread FindLatestTest(int aOwnerId, int aEmployeeId, DateTime aSince)
    {
      // Finds test threads by created_by, built from the two test prefixes and the employee id
      // exactly as Insert stored them. thread_id breaks ties between threads opened at the same
      // moment.
      using (SqlConnection lConnection = ConnectedUser.GetConnection())
      using (SqlCommand lCommand = new SqlCommand(SelectColumns + @"
WHERE owner_id = @owner_id AND opened_on >= @since AND created_by IN (@by_member, @by_number)
ORDER BY opened_on DESC, thread_id DESC", lConnection) { CommandTimeout = 120 })
      {
        lCommand.Parameters.AddWithValue("@owner_id", aOwnerId);
        lCommand.Parameters.AddWithValue("@since", aSince);
        lCommand.Parameters.AddWithValue("@by_member", TestMemberSource + aEmployeeId);
        lCommand.Parameters.AddWithValue("@by_number", TestNumberSource + aEmployeeId);
        using (SqlDataReader lReader = lCommand.ExecuteReader())
        {
          return lReader.Read() ? Read(lReader) : null;
        }
      }
    }

    /// <summary>Closes a member's open conversations so the search can pick one up again from the top.</summary>
    public int CloseOpenForMember(int aOwnerId, int aMemberId, int aEmployeeId)
    {
      // Closes every status 0 or 1 thread of the member in one UPDATE. It writes status 2 as Close
      // does, the enum's default outcome, and a reason made of the restart prefix and the employee
      // id. It also clears the pending reply, so GetPendingReplies will not release it. Returns
      // the number of rows changed, 0 when nothing was open; AgentThread objects already loaded
      // are not changed.
      using (SqlConnection lConnection = ConnectedUser.GetConnection())
      using (SqlCommand lCommand = new SqlCommand(@"
UPDATE Automation.STAGENTTHREAD
SET status = 2, outcome = @outcome, closed_on = @now, close_reason = @reason, pending_reply = NULL, pending_reply_on = NULL
WHERE owner_id = @owner_id AND member_id = @member_id AND status IN (0, 1)", lConnection) { CommandTimeout = 120 })
      {
        lCommand.Parameters.AddWithValue("@owner_id", aOwnerId);
        lCommand.Parameters.AddWithValue("@member_id", aMemberId);
        lCommand.Parameters.AddWithValue("@outcome", (byte)default(AgentOutcome));
        lCommand.Parameters.AddWithValue("@now", Now);
        lCommand.Parameters.AddWithValue("@reason", CloseReasonRestarted + " by employee #" + aEmployeeId);
        return lCommand.ExecuteNonQuery();
      }
    }

    public List<int> GetOwnersWithActiveThreads()
    {
      var lResult = new List<int>();
      // Returns each owner id that has at least one thread in status 0 or 1 once, or an empty list
      // when there are none.
      using (SqlConnection lConnection = ConnectedUser.GetConnection())
      using (SqlCommand lCommand = new SqlCommand("SELECT DISTINCT owner_id FROM Automation.STAGENTTHREAD WHERE status IN (0, 1)", lConnection) { CommandTimeout = 120 })
      using (SqlDataReader lReader = lCommand.ExecuteReader())
      {
        while (lReader.Read()) { lResult.Add(lReader.GetInt32(0)); }
        return lResult;
      }
    }

    /// <summary>
    /// Threads in the given status where nothing has happened from either side since the cut-off. By default
    /// this means untouched open conversations.
    /// </summary>
    public List<AgentThread> GetStale(int aOwnerId, int aNoReplyDays, int aTop = 200, AgentThreadStatus aStatus = AgentThreadStatus.Open)
    {
      var lResult = new List<AgentThread>();
      // A thread counts as stale when both its last inbound and its last outbound time are before
      // Now minus aNoReplyDays; a null time falls back to opened_on. Example: with 3 days, a
      // thread opened 5 days ago with no messages qualifies, but one whose member wrote yesterday
      // does not.
      using (SqlConnection lConnection = ConnectedUser.GetConnection())
      using (SqlCommand lCommand = new SqlCommand(SelectColumns + @"
WHERE owner_id = @owner_id AND status = @status
  AND ISNULL(last_inbound_on, opened_on) < @cutoff
  AND ISNULL(last_outbound_on, opened_on) < @cutoff
ORDER BY opened_on", lConnection) { CommandTimeout = 120 })
      {
        lCommand.Parameters.AddWithValue("@owner_id", aOwnerId);
        lCommand.Parameters.AddWithValue("@cutoff", Now.AddDays(-aNoReplyDays));
        lCommand.Parameters.AddWithValue("@status", (byte)aStatus);
        using (SqlDataReader lReader = lCommand.ExecuteReader())
        {
          // aTop is applied while reading rather than in SQL: the query selects every match,
          // oldest opened first, and the loop stops once aTop threads are in the list.
          while (lReader.Read() && lResult.Count < aTop) { lResult.Add(Read(lReader)); }
          return lResult;
        }
      }
    }

    public List<AgentThread> GetPendingReplies(int aTop = 100)
    {
      var lResult = new List<AgentThread>();
      // Covers all owners: threads in status 0 with a queued reply whose release time has come,
      // earliest release first, up to aTop of them. HandOver, Close, CloseOpenForMember and
      // TouchOutbound all set pending_reply to NULL, so a thread leaves this list after any of
      // them.
      using (SqlConnection lConnection = ConnectedUser.GetConnection())
      using (SqlCommand lCommand = new SqlCommand(SelectColumns + @"
WHERE status = 0 AND pending_reply IS NOT NULL AND pending_reply_on <= @now
ORDER BY pending_reply_on", lConnection) { CommandTimeout = 120 })
      {
        lCommand.Parameters.AddWithValue("@now", Now);
        using (SqlDataReader lReader = lCommand.ExecuteReader())
        {
          while (lReader.Read() && lResult.Count < aTop) { lResult.Add(Read(lReader)); }
          return lResult;
        }
      }
    }

    public List<AgentThreadOverview> GetOverviews(int aOwnerId, DateTime aFrom, DateTime aTo)
    {
      var lResult = new List<AgentThreadOverview>();
      // Both dates are cut to whole days, and the upper bound is the day after aTo, so all of the
      // last day is included. Example: a range from day 3 at 15:00 to day 5 at 09:00 covers
      // opened_on from day 3 00:00 up to day 6 00:00. Conversation ids starting with "wa_" are
      // left out; the brackets make the underscore literal, since a bare _ in LIKE matches any one
      // character.
      using (SqlConnection lConnection = ConnectedUser.GetConnection())
      using (SqlCommand lCommand = new SqlCommand(OverviewSelect + @"
WHERE t.owner_id = @owner_id AND t.opened_on >= @from AND t.opened_on < @to
  AND (t.conversation_id IS NULL OR t.conversation_id NOT LIKE 'wa[_]%')
ORDER BY t.opened_on DESC", lConnection) { CommandTimeout = 120 })
      {
        lCommand.Parameters.AddWithValue("@owner_id", aOwnerId);
        lCommand.Parameters.AddWithValue("@from", aFrom.Date);
        lCommand.Parameters.AddWithValue("@to", aTo.Date.AddDays(1));
        using (SqlDataReader lReader = lCommand.ExecuteReader())
        {
          while (lReader.Read()) { lResult.Add(ReadOverview(lReader)); }
          return lResult;
        }
      }
    }

    public AgentThreadOverview GetOverview(int aOwnerId, int aThreadId)
    {
      // Requires the owner as well as the id, so a thread of another owner gives null.
      using (SqlConnection lConnection = ConnectedUser.GetConnection())
      using (SqlCommand lCommand = new SqlCommand(OverviewSelect + @" WHERE t.thread_id = @thread_id AND t.owner_id = @owner_id", lConnection) { CommandTimeout = 120 })
      {
        lCommand.Parameters.AddWithValue("@thread_id", aThreadId);
        lCommand.Parameters.AddWithValue("@owner_id", aOwnerId);
        using (SqlDataReader lReader = lCommand.ExecuteReader())
        {
          return lReader.Read() ? ReadOverview(lReader) : null;
        }
      }
    }

    private static AgentThreadOverview ReadOverview(SqlDataReader aReader)
    {
      // Reads by index in OverviewSelect's column order, casting the stored bytes for channel,
      // status and outcome to their enums. Cost goes through Convert.ToDecimal, so any numeric
      // column type converts.
      return new AgentThreadOverview
      {
        ThreadId = aReader.GetInt32(0),
        Channel = (AgentChannel)aReader.GetByte(1),
        Address = aReader.GetString(2),
        MemberId = aReader.IsDBNull(3) ? (int?)null : aReader.GetInt32(3),
        SaleId = aReader.IsDBNull(4) ? (int?)null : aReader.GetInt32(4),
        ConversationId = aReader.IsDBNull(5) ? null : aReader.GetString(5),
        Status = (AgentThreadStatus)aReader.GetByte(6),
        Outcome = (AgentOutcome)aReader.GetByte(7),
        OpenedOn = aReader.GetDateTime(8),
        LastInboundOn = aReader.IsDBNull(9) ? (DateTime?)null : aReader.GetDateTime(9),
        Turns = aReader.GetInt32(10),
        MemberName = aReader.GetString(11),
        AutomationName = aReader.GetString(12),
        CostUsd = aReader.IsDBNull(13) ? 0 : Convert.ToDecimal(aReader.GetValue(13))
      };
    }

    /// <summary>
    /// Rebuilds one conversation from the club's own records: what the member wrote, and what was sent or is
    /// still waiting in the outbox. Outgoing messages up to the agent's last message (or the hand-over) count
    /// as the agent's, later ones as an employee's.
    /// </summary>
    public List<AgentThreadMessage> GetMessages(AgentThread aThread)
    {
      var lResult = new List<AgentThreadMessage>();
      // A null thread gives an empty list.
      if (aThread == null) { return lResult; }
      if (aThread.Channel == AgentChannel.WhatsApp)
      {
        /// The opener is not in the message records, so a placeholder marks where the conversation began.
        lResult.Add(new AgentThreadMessage { On = aThread.OpenedOn, From = AgentMessageFrom.Agent, Channel = AgentChannel.WhatsApp, IsOpening = true });
      }
      // Messages are matched on the last 9 digits of the normalised address. Example:
      // "41791234567" gives the pattern "%791234567", which also matches "0791234567" and
      // "+41791234567". With fewer than 9 digits, only the WhatsApp placeholder, if any, is
      // returned.
      string lAddress = NormalizeAddress(aThread.Address);
      if (lAddress.Length < 9) { return lResult; }
      string lTail = "%" + lAddress.Substring(lAddress.Length - 9);
      // The search window ends at the latest of the close time (or Now while the thread is open),
      // the last inbound time and the last outbound time. A null time compares false and leaves
      // lTo unchanged.
      DateTime lTo = aThread.ClosedOn ?? Now;
      if (aThread.LastInboundOn > lTo) { lTo = aThread.LastInboundOn.Value; }
      if (aThread.LastOutboundOn > lTo) { lTo = aThread.LastOutboundOn.Value; }
      /// Two minutes of tolerance for records written with a slightly different clock.
      lTo = lTo.AddMinutes(2);
      /// What the agent said, separate from the club's, which is decided by when the thread was handed over.
      DateTime lAgentUntil = aThread.LastOutboundOn ?? aThread.OpenedOn;
      lAgentUntil = lAgentUntil.AddMinutes(2);
      // An earlier hand-over lowers the limit to the hand-over time. Example: last outbound at
      // 10:00 and hand-over at 09:30 give 09:30, so a message sent at 09:45 shows as the club's.
      if (aThread.HandedOverOn.HasValue && aThread.HandedOverOn.Value < lAgentUntil) { lAgentUntil = aThread.HandedOverOn.Value; }
      // @member_owner is the owner of the thread's member, or the thread owner when there is no
      // member or no such row. Sent-item and outbox rows are searched under both owners, inbox
      // rows only under the thread owner. The three sources share one column order, with inbound,
      // pending and failed as flags, and are sorted together by time. The WhatsApp placeholder,
      // added before the loop, stays first.
      using (SqlConnection lConnection = ConnectedUser.GetConnection())
      using (SqlCommand lCommand = new SqlCommand(@"
DECLARE @member_owner int = ISNULL((SELECT owner FROM Member.STMEMBER WHERE member_id = @member_id), @owner_id);
SELECT CAST(1 AS bit) AS inbound, i.received_on AS sent_on, i.message, ISNULL(i.subject, '') AS address, i.emp_id, '' AS sender, CAST(0 AS bit) AS pending, CAST(0 AS bit) AS failed
  FROM Planner.STINBOX i
 WHERE i.owner_id = @owner_id AND i.received_on >= @from AND i.received_on < @to AND i.originator_address LIKE @tail
UNION ALL
SELECT CAST(0 AS bit), s.sent_on, s.message, s.recipient_address, s.emp_id, ISNULL(s.sender, ''), CAST(0 AS bit), CAST(0 AS bit)
  FROM Planner.STSENTITEMS s
 WHERE s.owner_id IN (@owner_id, @member_owner) AND s.sent_on >= @from AND s.sent_on < @to AND s.recipient_address LIKE @tail
UNION ALL
SELECT CAST(0 AS bit), o.created_on, o.message, o.recipient_address, o.emp_id, ISNULL(o.sender, ''), CAST(1 AS bit), ISNULL(o.failed, 0)
  FROM Planner.STOUTBOX o
 WHERE o.owner_id IN (@owner_id, @member_owner) AND o.created_on >= @from AND o.created_on < @to AND o.recipient_address LIKE @tail
ORDER BY sent_on", lConnection) { CommandTimeout = 120 })
      {
        lCommand.Parameters.AddWithValue("@owner_id", aThread.OwnerId);
        lCommand.Parameters.AddWithValue("@member_id", aThread.MemberId ?? (object)DBNull.Value);
        lCommand.Parameters.AddWithValue("@from", aThread.OpenedOn);
        lCommand.Parameters.AddWithValue("@to", lTo);
        lCommand.Parameters.AddWithValue("@tail", lTail);
        using (SqlDataReader lReader = lCommand.ExecuteReader())
        {
          while (lReader.Read())
          {
            // Inbound rows always belong to the member; outbound rows belong to the agent up to
            // lAgentUntil and to the club after it.
            bool lInbound = lReader.GetBoolean(0);
            DateTime lSentOn = lReader.GetDateTime(1);
            // Column 3 holds the inbox subject for inbound rows and the recipient address for
            // outbound rows. Inbound is WhatsApp only when the subject is exactly "WhatsApp";
            // outbound is WhatsApp when the address starts with "whatsapp:" in any case.
            // Everything else counts as SMS.
            string lMedium = lReader.IsDBNull(3) ? "" : lReader.GetString(3);
            lResult.Add(new AgentThreadMessage
            {
              On = lSentOn,
              From = lInbound ? AgentMessageFrom.Member : (lSentOn <= lAgentUntil ? AgentMessageFrom.Agent : AgentMessageFrom.Club),
              Channel = lInbound ? (lMedium == "WhatsApp" ? AgentChannel.WhatsApp : AgentChannel.Sms)
                     : (lMedium.StartsWith("whatsapp:", StringComparison.OrdinalIgnoreCase) ? AgentChannel.WhatsApp : AgentChannel.Sms),
              Text = lReader.IsDBNull(2) ? "" : lReader.GetString(2).Trim(),
              EmployeeId = lReader.IsDBNull(4) ? (int?)null : lReader.GetInt32(4),
              Sender = lReader.GetString(5).Trim(),
              Pending = lReader.GetBoolean(6),
              Failed = lReader.GetBoolean(7)
            });
          }
          return lResult;
        }
      }
    }

    public int CountOverviews(int aOwnerId, DateTime aFrom, DateTime aTo)
    {
      // Counts threads opened from the start of aFrom's day up to, but not including, the day
      // after aTo, the same bounds GetOverviews uses.
      using (SqlConnection lConnection = ConnectedUser.GetConnection())
      using (SqlCommand lCommand = new SqlCommand(@"
SELECT COUNT(*) FROM Automation.STAGENTTHREAD
WHERE owner_id = @owner_id AND opened_on >= @from AND opened_on < @to", lConnection) { CommandTimeout = 120 })
      {
        lCommand.Parameters.AddWithValue("@owner_id", aOwnerId);
        lCommand.Parameters.AddWithValue("@from", aFrom.Date);
        lCommand.Parameters.AddWithValue("@to", aTo.Date.AddDays(1));
        return (int)lCommand.ExecuteScalar();
      }
    }

    public AgentThread FindByConversation(string aConversationId)
    {
      // A null, empty or whitespace id returns null without a query; otherwise the trimmed id must
      // match exactly.
      if (string.IsNullOrWhiteSpace(aConversationId)) { return null; }
      using (SqlConnection lConnection = ConnectedUser.GetConnection())
      using (SqlCommand lCommand = new SqlCommand(SelectColumns + @"
WHERE conversation_id = @conversation_id", lConnection) { CommandTimeout = 120 })
      {
        lCommand.Parameters.AddWithValue("@conversation_id", aConversationId.Trim());
        using (SqlDataReader lReader = lCommand.ExecuteReader())
        {
          return lReader.Read() ? Read(lReader) : null;
        }
      }
    }

    /// <summary>Opens a new thread and returns its id.</summary>
    public int Insert(AgentThread aThread)
    {
      // Every new row starts with status 0, outcome 0 and 0 turns. The id comes back from
      // SCOPE_IDENTITY in the same batch and is stored on the object.
      using (SqlConnection lConnection = ConnectedUser.GetConnection())
      using (SqlCommand lCommand = new SqlCommand(@"
INSERT INTO Automation.STAGENTTHREAD (owner_id, channel, address, member_id, sale_id, conversation_id, automation_id, run_id, node_id,
                                      status, outcome, opened_on, turns, created_by)
VALUES (@owner_id, @channel, @address, @member_id, @sale_id, @conversation_id, @automation_id, @run_id, @node_id,
        0, 0, @now, 0, @created_by);
SELECT CAST(SCOPE_IDENTITY() AS int);", lConnection) { CommandTimeout = 120 })
      {
        lCommand.Parameters.AddWithValue("@owner_id", aThread.OwnerId);
        lCommand.Parameters.AddWithValue("@channel", (byte)aThread.Channel);
        // The address is stored normalised, the form that FindActive, FindOpen and GetMessages
        // search for.
        lCommand.Parameters.AddWithValue("@address", NormalizeAddress(aThread.Address));
        lCommand.Parameters.AddWithValue("@member_id", aThread.MemberId ?? (object)DBNull.Value);
        lCommand.Parameters.AddWithValue("@sale_id", aThread.SaleId ?? (object)DBNull.Value);
        lCommand.Parameters.AddWithValue("@conversation_id", aThread.ConversationId ?? (object)DBNull.Value);
        lCommand.Parameters.AddWithValue("@automation_id", aThread.AutomationId ?? (object)DBNull.Value);
        lCommand.Parameters.AddWithValue("@run_id", aThread.RunId ?? (object)DBNull.Value);
        lCommand.Parameters.AddWithValue("@node_id", aThread.NodeId ?? (object)DBNull.Value);
        lCommand.Parameters.AddWithValue("@now", Now);
        // created_by comes from CloseReason, which callers such as TakeOverChatbotChat set to a
        // source text before inserting; it falls back to "Reactivation agent" and is cut to 50
        // characters.
        lCommand.Parameters.AddWithValue("@created_by", Truncate(aThread.CloseReason ?? "Reactivation agent", 50));
        aThread.ThreadId = (int)lCommand.ExecuteScalar();
        // The object's OpenedOn is taken from Now after the insert; the starting status, outcome
        // and turns given to the row are not copied onto the object.
        aThread.OpenedOn = Now;
        return aThread.ThreadId;
      }
    }

    /// <summary>Records an inbound message and, for WhatsApp, opens a fresh 24-hour window.</summary>
    public void TouchInbound(AgentThread aThread)
    {
      // The object and the row get the same Now value. A WhatsApp thread gets a window ending 24
      // hours after this message; for other channels, the existing WindowUntil, possibly null, is
      // written back unchanged.
      DateTime lEarlier = Now;
      aThread.LastInboundOn = lEarlier;
      if (aThread.Channel == AgentChannel.WhatsApp)
      {
        aThread.WindowUntil = lEarlier.AddHours(24);
      }
      using (SqlConnection lConnection = ConnectedUser.GetConnection())
      using (SqlCommand lCommand = new SqlCommand(@"
UPDATE Automation.STAGENTTHREAD SET last_inbound_on = @now, window_until = @window_until WHERE thread_id = @thread_id", lConnection) { CommandTimeout = 120 })
      {
        lCommand.Parameters.AddWithValue("@thread_id", aThread.ThreadId);
        lCommand.Parameters.AddWithValue("@now", lEarlier);
        lCommand.Parameters.AddWithValue("@window_until", aThread.WindowUntil ?? (object)DBNull.Value);
        lCommand.ExecuteNonQuery();
      }
    }

    public void TouchOutbound(AgentThread aThread)
    {
      // Records one sent message. turns is incremented from the stored value in SQL, and
      // separately on the object. Clearing the pending reply means a reply queued by
      // SetPendingReply is dropped once any message goes out.
      DateTime lEarlier = Now;
      aThread.LastOutboundOn = lEarlier;
      aThread.Turns += 1;
      aThread.PendingReply = null;
      aThread.PendingReplyOn = null;
      using (SqlConnection lConnection = ConnectedUser.GetConnection())
      using (SqlCommand lCommand = new SqlCommand(@"
UPDATE Automation.STAGENTTHREAD
SET last_outbound_on = @now, turns = turns + 1, pending_reply = NULL, pending_reply_on = NULL
WHERE thread_id = @thread_id", lConnection) { CommandTimeout = 120 })
      {
        lCommand.Parameters.AddWithValue("@thread_id", aThread.ThreadId);
        lCommand.Parameters.AddWithValue("@now", lEarlier);
        lCommand.ExecuteNonQuery();
      }
    }

    public void SetPendingReply(AgentThread aThread, string aReply, DateTime aReleaseOn)
    {
      // Queues a reply: GetPendingReplies returns the thread once aReleaseOn has passed, provided
      // it is still in status 0. A null reply is stored as an empty string, and text over 1000
      // characters is cut in the row but kept whole on the object. A second call replaces the
      // earlier queued reply.
      aThread.PendingReply = aReply;
      aThread.PendingReplyOn = aReleaseOn;
      using (SqlConnection lConnection = ConnectedUser.GetConnection())
      using (SqlCommand lCommand = new SqlCommand(@"
UPDATE Automation.STAGENTTHREAD SET pending_reply = @reply, pending_reply_on = @release_on WHERE thread_id = @thread_id", lConnection) { CommandTimeout = 120 })
      {
        lCommand.Parameters.AddWithValue("@thread_id", aThread.ThreadId);
        lCommand.Parameters.AddWithValue("@reply", Truncate(aReply ?? "", 1000) ?? (object)DBNull.Value);
        lCommand.Parameters.AddWithValue("@release_on", aReleaseOn);
        lCommand.ExecuteNonQuery();
      }
    }

    public void SetConversation(AgentThread aThread, string aConversationId)
    {
      // Overwrites the conversation id on the object and the row; null clears it.
      aThread.ConversationId = aConversationId;
      using (SqlConnection lConnection = ConnectedUser.GetConnection())
      using (SqlCommand lCommand = new SqlCommand("UPDATE Automation.STAGENTTHREAD SET conversation_id = @conversation_id WHERE thread_id = @thread_id", lConnection) { CommandTimeout = 120 })
      {
        lCommand.Parameters.AddWithValue("@thread_id", aThread.ThreadId);
        lCommand.Parameters.AddWithValue("@conversation_id", aConversationId ?? (object)DBNull.Value);
        lCommand.ExecuteNonQuery();
      }
    }

    /// <summary>Links a thread to its Lead prospect once one is created.</summary>
    public void SetSale(AgentThread aThread, int aSaleId)
    {
      // Overwrites any earlier sale id on the object and the row without checking it.
      aThread.SaleId = aSaleId;
      using (SqlConnection lConnection = ConnectedUser.GetConnection())
      using (SqlCommand lCommand = new SqlCommand("UPDATE Automation.STAGENTTHREAD SET sale_id = @sale_id WHERE thread_id = @thread_id", lConnection) { CommandTimeout = 120 })
      {
        lCommand.Parameters.AddWithValue("@thread_id", aThread.ThreadId);
        lCommand.Parameters.AddWithValue("@sale_id", aSaleId);
        lCommand.ExecuteNonQuery();
      }
    }

    /// <summary>
    /// Remembers the message the agent opened the chat with, in STAGENTTHREAD.opening. Where that column does
    /// not exist yet nothing is written.
    /// </summary>
    public void SetOpening(AgentThread aThread, string aText)
    {
      // Does nothing for a null thread, one not yet inserted (id 0 or less), or blank text. The
      // UPDATE runs through sp_executesql behind COL_LENGTH, so the batch still compiles on a
      // database without the opening column; there, the call writes nothing.
      if (aThread == null || aThread.ThreadId <= 0 || string.IsNullOrWhiteSpace(aText)) { return; }
      using (SqlConnection lConnection = ConnectedUser.GetConnection())
      using (SqlCommand lCommand = new SqlCommand(@"
IF COL_LENGTH('Automation.STAGENTTHREAD', 'opening') IS NOT NULL
    EXEC sp_executesql N'UPDATE Automation.STAGENTTHREAD SET opening = @text WHERE thread_id = @thread_id',
                       N'@thread_id int, @text nvarchar(2000)', @thread_id = @thread_id, @text = @text;", lConnection) { CommandTimeout = 120 })
      {
        lCommand.Parameters.AddWithValue("@thread_id", aThread.ThreadId);
        // @text is declared as nvarchar(2000), and the trimmed text is cut to the same length
        // before it goes in.
        lCommand.Parameters.Add("@text", SqlDbType.NVarChar, 2000).Value = Truncate(aText.Trim(), 2000);
        lCommand.ExecuteNonQuery();
      }
    }

    /// <summary>The opener recorded for the thread, or null where the column does not exist or the thread has none.</summary>
    public string GetOpening(AgentThread aThread)
    {
      // Where the column is missing, no result set comes back and ExecuteScalar gives null. A NULL
      // opening comes back as DBNull, which the as cast also turns into null.
      if (aThread == null || aThread.ThreadId <= 0) { return null; }
      using (SqlConnection lConnection = ConnectedUser.GetConnection())
      using (SqlCommand lCommand = new SqlCommand(@"
IF COL_LENGTH('Automation.STAGENTTHREAD', 'opening') IS NOT NULL
    EXEC sp_executesql N'SELECT opening FROM Automation.STAGENTTHREAD WHERE thread_id = @thread_id', N'@thread_id int', @thread_id = @thread_id;", lConnection) { CommandTimeout = 120 })
      {
        lCommand.Parameters.AddWithValue("@thread_id", aThread.ThreadId);
        return lCommand.ExecuteScalar() as string;
      }
    }

    /// <summary>
    /// Lifts an ordinary WhatsApp chatbot chat of this club into a supervised takeover: a thread is opened on
    /// its conversation, tied to the member or sale the chat is linked to, and handed at once to the employee.
    /// Nothing is sent by this. A number that already has an active thread, or a chat belonging to another
    /// club, is left as it is.
    /// </summary>
    public AgentThread TakeOverChatbotChat(string aConversationId, int aClubId, int aEmployeeId, string aReason)
    {
      // Returns null without writing anything when no number can be taken from the conversation
      // id, or when the club already has a status 0 or 1 thread for that number as FindActive sees
      // it.
      string lNumber = LeadBotWhatsApp.NumberOf(aConversationId);
      if (string.IsNullOrEmpty(lNumber) || FindActive(aClubId, lNumber) != null) { return null; }
      AgentThread lThread = new AgentThread { OwnerId = aClubId, Channel = AgentChannel.WhatsApp, Address = lNumber,
        ConversationId = aConversationId.Trim(), CloseReason = ChatbotTakeOverSource };
      /// The chat is taken over only if it is a chatbot conversation belonging to this club.
      using (SqlConnection lConnection = ConnectedUser.GetConnection())
      using (SqlCommand lCommand = new SqlCommand(
        "IF COL_LENGTH('General.STASSISTANTCONV', 'sale_id') IS NOT NULL AND COL_LENGTH('General.STASSISTANTCONV', 'member_id') IS NOT NULL\r\n" +
        "    EXEC sp_executesql N'SELECT club_id, member_id, sale_id FROM General.STASSISTANTCONV WHERE conversation_id = @id AND employee_id = 0',\r\n" +
        "                       N'@id varchar(50)', @id = @id;\r\n" +
        "ELSE\r\n" +
        "    SELECT club_id, CAST(NULL AS int) AS member_id, CAST(NULL AS int) AS sale_id FROM General.STASSISTANTCONV WHERE conversation_id = @id AND employee_id = 0;",
        lConnection) { CommandTimeout = 120 })
      {
        // Where STASSISTANTCONV lacks the member_id or sale_id column, the ELSE branch returns
        // nulls for both, and the thread is then opened without a member or sale.
        lCommand.Parameters.Add("@id", SqlDbType.VarChar, 50).Value = lThread.ConversationId;
        using (SqlDataReader lReader = lCommand.ExecuteReader())
        {
          // Only rows with employee_id 0 are read. No row, a null club or a different club all
          // return null before anything is inserted.
          if (!lReader.Read() || lReader.IsDBNull(0) || lReader.GetInt32(0) != aClubId) { return null; }
          lThread.MemberId = lReader.IsDBNull(1) ? (int?)null : lReader.GetInt32(1);
          lThread.SaleId = lReader.IsDBNull(2) ? (int?)null : lReader.GetInt32(2);
        }
      }
      // Insert must run first because HandOver updates the row by the ThreadId that Insert
      // assigns. HandOver then sets status 1, records the employee and replaces the source text in
      // CloseReason with aReason.
      Insert(lThread);
      HandOver(lThread, aEmployeeId, aReason);
      return lThread;
    }

    public void HandOver(AgentThread aThread, int aEmployeeId, string aReason)
    {
      // The row gets status 1 and outcome 6 while the object gets HandedOver for both. Status 1
      // keeps the thread visible to FindActive and GetOwnersWithActiveThreads, and any queued
      // reply is dropped.
      DateTime lEarlier = Now;
      aThread.Status = AgentThreadStatus.HandedOver;
      aThread.Outcome = AgentOutcome.HandedOver;
      aThread.HandedOverEmpId = aEmployeeId;
      aThread.HandedOverOn = lEarlier;
      aThread.CloseReason = aReason;
      using (SqlConnection lConnection = ConnectedUser.GetConnection())
      using (SqlCommand lCommand = new SqlCommand(@"
UPDATE Automation.STAGENTTHREAD
SET status = 1, outcome = 6, handed_over_emp_id = @emp_id, handed_over_on = @now, close_reason = @reason,
    pending_reply = NULL, pending_reply_on = NULL
WHERE thread_id = @thread_id", lConnection) { CommandTimeout = 120 })
      {
        lCommand.Parameters.AddWithValue("@thread_id", aThread.ThreadId);
        // An employee id of 0 or less is stored as NULL in the row, while the object keeps the
        // value given; the reason is cut to 200 characters.
        lCommand.Parameters.AddWithValue("@emp_id", aEmployeeId > 0 ? (object)aEmployeeId : DBNull.Value);
        lCommand.Parameters.AddWithValue("@now", lEarlier);
        lCommand.Parameters.AddWithValue("@reason", Truncate(aReason ?? "", 200) ?? (object)DBNull.Value);
        lCommand.ExecuteNonQuery();
      }
    }

    public void SetOutcome(AgentThread aThread, AgentOutcome aOutcome, string aReason)
    {
      // Changes only the outcome and the reason; unlike Close, it leaves status, times and any
      // pending reply as they are.
      aThread.Outcome = aOutcome;
      aThread.CloseReason = aReason;
      using (SqlConnection lConnection = ConnectedUser.GetConnection())
      using (SqlCommand lCommand = new SqlCommand(@"
UPDATE Automation.STAGENTTHREAD SET outcome = @outcome, close_reason = @reason WHERE thread_id = @thread_id", lConnection) { CommandTimeout = 120 })
      {
        lCommand.Parameters.AddWithValue("@thread_id", aThread.ThreadId);
        lCommand.Parameters.AddWithValue("@outcome", (byte)aOutcome);
        lCommand.Parameters.AddWithValue("@reason", Truncate(aReason ?? "", 200) ?? (object)DBNull.Value);
        lCommand.ExecuteNonQuery();
      }
    }

    public void Close(AgentThread aThread, AgentOutcome aOutcome, string aReason)
    {
      // Writes status 2, the outcome and the time from Now, and clears the pending reply.
      // FindActive, GetPendingReplies and GetOwnersWithActiveThreads look only at status 0 or 1,
      // so they no longer see the thread. The reason is cut to 200 characters, and a null reason
      // is stored as empty.
      DateTime lEarlier = Now;
      aThread.Status = AgentThreadStatus.Closed;
      aThread.Outcome = aOutcome;
      aThread.ClosedOn = lEarlier;
      aThread.CloseReason = aReason;
      using (SqlConnection lConnection = ConnectedUser.GetConnection())
      using (SqlCommand lCommand = new SqlCommand(@"
UPDATE Automation.STAGENTTHREAD
SET status = 2, outcome = @outcome, closed_on = @now, close_reason = @reason, pending_reply = NULL, pending_reply_on = NULL
WHERE thread_id = @thread_id", lConnection) { CommandTimeout = 120 })
      {
        lCommand.Parameters.AddWithValue("@thread_id", aThread.ThreadId);
        lCommand.Parameters.AddWithValue("@outcome", (byte)aOutcome);
        lCommand.Parameters.AddWithValue("@now", lEarlier);
        lCommand.Parameters.AddWithValue("@reason", Truncate(aReason ?? "", 200) ?? (object)DBNull.Value);
        lCommand.ExecuteNonQuery();
      }
    }

    public bool IsOptedOut(int aOwnerId, string aAddress, AgentChannel aChannel)
    {
      // An empty normalised address returns false without a query. A row matches when its channel
      // is the one asked for or 0, so an opt-out stored with channel 0 blocks every channel.
      string lAddress = NormalizeAddress(aAddress);
      if (lAddress.Length == 0) { return false; }
      using (SqlConnection lConnection = ConnectedUser.GetConnection())
      using (SqlCommand lCommand = new SqlCommand(@"
SELECT COUNT(*) FROM Member.STCONTACTOPTOUT
WHERE owner_id = @owner_id AND address = @address AND channel IN (0, @channel)", lConnection) { CommandTimeout = 120 })
      {
        lCommand.Parameters.AddWithValue("@owner_id", aOwnerId);
        lCommand.Parameters.AddWithValue("@address", lAddress);
        lCommand.Parameters.AddWithValue("@channel", (byte)aChannel);
        return (int)lCommand.ExecuteScalar() > 0;
      }
    }

    public void OptOut(int aOwnerId, string aAddress, AgentChannel aChannel, int? aMemberId, string aSource)
    {
      // An empty normalised address does nothing.
      string lAddress = NormalizeAddress(aAddress);
      if (lAddress.Length == 0) { return; }
      // Inserts one opt-out row per owner, address and channel and skips the insert when one
      // exists, so repeating the call adds no duplicate. When a member id is given, that member's
      // newsletter flag is set to 0 on every call, even if the opt-out row already existed.
      using (SqlConnection lConnection = ConnectedUser.GetConnection())
      using (SqlCommand lCommand = new SqlCommand(@"
IF NOT EXISTS (SELECT 1 FROM Member.STCONTACTOPTOUT WHERE owner_id = @owner_id AND address = @address AND channel = @channel)
    INSERT INTO Member.STCONTACTOPTOUT (owner_id, address, channel, member_id, created_on, source)
    VALUES (@owner_id, @address, @channel, @member_id, @now, @source);
IF @member_id IS NOT NULL
    UPDATE Member.STMEMBER SET newsletter = 0 WHERE member_id = @member_id;", lConnection) { CommandTimeout = 120 })
      {
        lCommand.Parameters.AddWithValue("@owner_id", aOwnerId);
        lCommand.Parameters.AddWithValue("@address", lAddress);
        lCommand.Parameters.AddWithValue("@channel", (byte)aChannel);
        lCommand.Parameters.AddWithValue("@member_id", aMemberId ?? (object)DBNull.Value);
        lCommand.Parameters.AddWithValue("@now", Now);
        lCommand.Parameters.AddWithValue("@source", Truncate(aSource ?? "", 50));
        lCommand.ExecuteNonQuery();
      }
    }

    /// <summary>
    /// Maps a SelectColumns row by index, checking nullable columns with IsDBNull. thread_id,
    /// owner_id, channel, address, status, outcome, opened_on and turns are read directly, so a
    /// NULL in any of them throws.
    /// </summary>
    private static AgentThread Read(SqlDataReader aReader)
    {
      return new AgentThread
      {
        ThreadId = aReader.GetInt32(0),
        OwnerId = aReader.GetInt32(1),
        Channel = (AgentChannel)aReader.GetByte(2),
        Address = aReader.GetString(3),
        MemberId = aReader.IsDBNull(4) ? (int?)null : aReader.GetInt32(4),
        SaleId = aReader.IsDBNull(5) ? (int?)null : aReader.GetInt32(5),
        ConversationId = aReader.IsDBNull(6) ? null : aReader.GetString(6),
        AutomationId = aReader.IsDBNull(7) ? (int?)null : aReader.GetInt32(7),
        RunId = aReader.IsDBNull(8) ? (int?)null : aReader.GetInt32(8),
        NodeId = aReader.IsDBNull(9) ? null : aReader.GetString(9),
        Status = (AgentThreadStatus)aReader.GetByte(10),
        Outcome = (AgentOutcome)aReader.GetByte(11),
        OpenedOn = aReader.GetDateTime(12),
        LastInboundOn = aReader.IsDBNull(13) ? (DateTime?)null : aReader.GetDateTime(13),
        LastOutboundOn = aReader.IsDBNull(14) ? (DateTime?)null : aReader.GetDateTime(14),
        WindowUntil = aReader.IsDBNull(15) ? (DateTime?)null : aReader.GetDateTime(15),
        Turns = aReader.GetInt32(16),
        HandedOverEmpId = aReader.IsDBNull(17) ? (int?)null : aReader.GetInt32(17),
        HandedOverOn = aReader.IsDBNull(18) ? (DateTime?)null : aReader.GetDateTime(18),
        ClosedOn = aReader.IsDBNull(19) ? (DateTime?)null : aReader.GetDateTime(19),
        CloseReason = aReader.IsDBNull(20) ? null : aReader.GetString(20),
        PendingReply = aReader.IsDBNull(21) ? null : aReader.GetString(21),
        PendingReplyOn = aReader.IsDBNull(22) ? (DateTime?)null : aReader.GetDateTime(22)
      };
    }
  }
}
