/*
 * Searches open membership payment terms in SQL Server and returns either one page of terms or one
 * page of members grouped from those terms, plus totals over every matching row. SearchTerms and
 * SearchMembers both take a shared FROM/WHERE clause and its parameters from BuildFrom. Each puts
 * the Totals statement in front of its own paged SELECT and sends both through Fill as a single
 * batch. As a result, the first result table holds the totals and the second holds the page.
 * ReadTotals maps the first table, and the page rows are mapped with Text, RoundMoney and Today.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text.RegularExpressions;
using Drabezo.TorveNo.DataLayer;
using Microsoft.Data.SqlClient;

namespace Drabezo.TorveNo.BusinessLayer
{
  public class OpenMembershipPaymentSearch
  {
    public List<int> OwnerIds { get; set; } = new List<int>();
    /// <summary>
    /// Defaults to true, so terms that begin after today are left out unless the caller turns this
    /// off.
    /// </summary>
    public bool DueOnly { get; set; } = true;
    public int? MemberId { get; set; }
    /// <summary>
    /// Applied only when greater than zero; null, zero and negative values add no filter.
    /// </summary>
    public int? MinDaysOverdue { get; set; }
    public string MembershipSearch { get; set; }
    public string PayMethodSearch { get; set; }
    public bool RejectedOnly { get; set; }
    public bool OldestFirst { get; set; }
  }

  public class OpenMembershipPaymentResult
  {
    public int TotalTerms { get; set; }
    public int TotalMembers { get; set; }
    public decimal TotalRemainder { get; set; }
    public decimal Due { get; set; }
    public decimal NotDueYet { get; set; }
    public decimal Due0To30 { get; set; }
    public decimal Due31To60 { get; set; }
    public decimal Due61To90 { get; set; }
    public decimal DueOver90 { get; set; }
    public int RejectedTerms { get; set; }
    /// <summary>
    /// Only SearchTerms fills Terms and only SearchMembers fills Members, so the other list stays
    /// empty.
    /// </summary>
    public List<OpenMembershipTerm> Terms { get; set; } = new List<OpenMembershipTerm>();
    public List<OpenMembershipMember> Members { get; set; } = new List<OpenMembershipMember>();
  }

  public class OpenMembershipTerm
  {
    public int PaySequence { get; set; }
    public int MemberId { get; set; }
    public int OwnerId { get; set; }
    public string MemberName { get; set; } = string.Empty;
    public string Membership { get; set; } = string.Empty;
    public DateTime Begin { get; set; }
    public DateTime? End { get; set; }
    public decimal Amount { get; set; }
    public decimal Remainder { get; set; }
    public string PayMethod { get; set; } = string.Empty;
    public int? InvoiceId { get; set; }
    public decimal? InvoiceRemainder { get; set; }
    public DateTime? ReminderSentOn { get; set; }
    public int? DaysOverdue { get; set; }
    public DateTime? RejectedOn { get; set; }
    public string RejectionCode { get; set; }
  }

  public class OpenMembershipMember
  {
    public int MemberId { get; set; }
    public int OwnerId { get; set; }
    public string MemberName { get; set; } = string.Empty;
    public string Email { get; set; } = string.Empty;
    public int Terms { get; set; }
    public decimal Remainder { get; set; }
    public DateTime OldestBegin { get; set; }
    public int? DaysOverdue { get; set; }
    public int RejectedTerms { get; set; }
    public List<string> PayMethods { get; set; } = new List<string>();
    public List<string> Memberships { get; set; } = new List<string>();
  }

  public class MembershipPaymentOverview : BusinessObject
  {
    public const int MaxPageSize = 100;
    /// <summary>
    /// Written into the SQL as a literal, so terms whose remainder is below half of 0.01 count as
    /// settled and are not listed or totalled.
    /// </summary>
    private const string OpenThreshold = "0.005";

    /// <summary>
    /// Matches two capital letters followed by two digits as a whole word, so "Reason XY12 given"
    /// yields "XY12".
    /// </summary>
    private static readonly Regex SepaCode = new Regex(@"\b([A-Z]{2}\d{2})\b", RegexOptions.Compiled);

    public MembershipPaymentOverview(ConnectedUser aConnectedUser)
    {
      this.ConnectedUser = aConnectedUser;
    }

    public OpenMembershipPaymentResult SearchTerms(OpenMembershipPaymentSearch aSearch, int aSkip, int aTake)
    {
      var query = this.BuildFrom(aSearch);
      var from = query.From;
      var parameters = query.Parameters;
      // pay_sequence is the last sort key, which keeps the order fixed across calls so that OFFSET
      // pages neither repeat nor skip rows.
      var order = aSearch.OldestFirst ? "p.sub_begin, p.pay_sequence" : "p.remainder DESC, p.sub_begin, p.pay_sequence";
      // The totals statement ends with a semicolon and ignores skip and take, so the totals cover
      // every match while the second statement returns only the page.
      var sql = Totals(from) + @"
            SELECT p.pay_sequence, p.member_id, p.owner_id, LTRIM(RTRIM(ISNULL(m.surname, '') + ' ' + ISNULL(m.name, ''))) AS member_name,
                   s.description AS sub_name, p.sub_begin, p.sub_end, p.amount, p.remainder, pm.description AS pay_name,
                   p.invoice_id, inv.remainder AS invoice_remainder, p.reminder_sent,
                   rj.executed_on AS rejected_on, rj.description_1 AS rejected_text, rj.transaction_code AS rejected_code
            " + from + @"
            ORDER BY " + order + @"
            OFFSET " + Math.Max(0, aSkip) + " ROWS FETCH NEXT " + PageSize(aTake) + " ROWS ONLY";
      using (var data = this.Fill(sql, parameters.ToArray()))
      {
        // An aggregate without GROUP BY always returns one row, even when nothing matches, so
        // Rows[0] exists.
        var result = this.ReadTotals(data.Tables[0].Rows[0]);
        foreach (DataRow row in data.Tables[1].Rows)
        {
          var begin = Convert.ToDateTime(row["sub_begin"]);
          result.Terms.Add(new OpenMembershipTerm
          {
            PaySequence = Convert.ToInt32(row["pay_sequence"]),
            MemberId = Convert.ToInt32(row["member_id"]),
            OwnerId = row["owner_id"] is DBNull ? 0 : Convert.ToInt32(row["owner_id"]),
            MemberName = Text(row, "member_name"),
            Membership = Text(row, "sub_name"),
            Begin = begin,
            End = row["sub_end"] is DBNull ? null : (DateTime?)Convert.ToDateTime(row["sub_end"]),
            Amount = this.RoundMoney(Convert.ToDecimal(row["amount"] is DBNull ? 0m : row["amount"])),
            Remainder = this.RoundMoney(Convert.ToDecimal(row["remainder"])),
            PayMethod = Text(row, "pay_name"),
            InvoiceId = row["invoice_id"] is DBNull || Convert.ToInt32(row["invoice_id"]) <= 0 ? (int?)null : Convert.ToInt32(row["invoice_id"]),
            InvoiceRemainder = row["invoice_remainder"] is DBNull ? (decimal?)null : this.RoundMoney(Convert.ToDecimal(row["invoice_remainder"])),
            ReminderSentOn = row["reminder_sent"] is DBNull ? (DateTime?)null : Convert.ToDateTime(row["reminder_sent"]),
            DaysOverdue = begin.Date > this.Today ? (int?)null : (this.Today - begin.Date).Days,
            RejectedOn = row["rejected_on"] is DBNull ? (DateTime?)null : Convert.ToDateTime(row["rejected_on"]),
            RejectionCode = row["rejected_on"] is DBNull ? null : RejectionCode(Text(row, "rejected_text"), Text(row, "rejected_code"))
          });
        }
        return result;
      }
    }

    public OpenMembershipPaymentResult SearchMembers(OpenMembershipPaymentSearch aSearch, int aSkip, int aTake)
    {
      var query = this.BuildFrom(aSearch);
      var from = query.From;
      var parameters = query.Parameters;
      // Member pages sort on aggregates, with member_id as the final key so that paging order
      // stays stable.
      var order = aSearch.OldestFirst ? "MIN(p.sub_begin), p.member_id" : "SUM(p.remainder) DESC, p.member_id";
      var sql = Totals(from) + @"
            SELECT p.member_id, MAX(p.owner_id) AS owner_id, MAX(LTRIM(RTRIM(ISNULL(m.surname, '') + ' ' + ISNULL(m.name, '')))) AS member_name,
                   MAX(m.email_address) AS email, COUNT(*) AS terms, SUM(p.remainder) AS remainder, MIN(p.sub_begin) AS oldest,
                   SUM(CASE WHEN rj.executed_on IS NOT NULL THEN 1 ELSE 0 END) AS rejected,
                   STRING_AGG(CAST(ISNULL(pm.description, '') AS nvarchar(max)), '|') AS pay_names,
                   STRING_AGG(CAST(ISNULL(s.description, '') AS nvarchar(max)), '|') AS sub_names
            " + from + @"
            GROUP BY p.member_id
            ORDER BY " + order + @"
            OFFSET " + Math.Max(0, aSkip) + " ROWS FETCH NEXT " + PageSize(aTake) + " ROWS ONLY";
      using (var data = this.Fill(sql, parameters.ToArray()))
      {
        var result = this.ReadTotals(data.Tables[0].Rows[0]);
        foreach (DataRow row in data.Tables[1].Rows)
        {
          // The earliest begin date among the member's matching terms, which makes DaysOverdue
          // measure the age of the oldest open term.
          var oldest = Convert.ToDateTime(row["oldest"]);
          result.Members.Add(new OpenMembershipMember
          {
            MemberId = Convert.ToInt32(row["member_id"]),
            OwnerId = row["owner_id"] is DBNull ? 0 : Convert.ToInt32(row["owner_id"]),
            MemberName = Text(row, "member_name"),
            Email = Text(row, "email"),
            Terms = Convert.ToInt32(row["terms"]),
            Remainder = this.RoundMoney(Convert.ToDecimal(row["remainder"])),
            OldestBegin = oldest,
            DaysOverdue = oldest.Date > this.Today ? (int?)null : (this.Today - oldest.Date).Days,
            RejectedTerms = Convert.ToInt32(row["rejected"]),
            PayMethods = Distinct(Text(row, "pay_names")),
            Memberships = Distinct(Text(row, "sub_names"))
          });
        }
        return result;
      }
    }

    private (string From, List<(string Name, object Value)> Parameters) BuildFrom(OpenMembershipPaymentSearch aSearch)
    {
      var parts = new List<string>
      {
        "p.deleted IS NULL",
        "p.remainder >= " + OpenThreshold
      };
      var parameters = new List<(string Name, object Value)>
      {
        ("@today", this.Today)
      };
      if (aSearch.OwnerIds != null && aSearch.OwnerIds.Count > 0)
      {
        // Owner ids are integers written straight into an IN list, with duplicates dropped first;
        // for example, [3, 3, 5] becomes "3,5".
        parts.Add("p.owner_id IN (" + String.Join(",", aSearch.OwnerIds.Distinct()) + ")");
      }

      if (aSearch.MemberId != null)
      {
        parts.Add("p.member_id = @member_id");
        parameters.Add(("@member_id", aSearch.MemberId.Value));
      }
      if (aSearch.DueOnly)
      {
        // With DueOnly off, terms that begin later still match and are counted under NotDueYet in
        // the totals.
        parts.Add("p.sub_begin <= @today");
      }
      // For example, 30 days with today as the 31st keeps terms that began on or before the 1st.
      if (aSearch.MinDaysOverdue is int days && days > 0)
      {
        parts.Add("p.sub_begin <= @overdue_since");
        parameters.Add(("@overdue_since", this.Today.AddDays(-days)));
      }
      if (!String.IsNullOrWhiteSpace(aSearch.MembershipSearch))
      {
        // In C# '\\' is one backslash, so SQL receives ESCAPE '\', the same escape character that
        // ContainsPattern inserts.
        parts.Add("s.description LIKE @sub ESCAPE '\\'");
        parameters.Add(("@sub", ContainsPattern(aSearch.MembershipSearch)));
      }
      if (!String.IsNullOrWhiteSpace(aSearch.PayMethodSearch))
      {
        parts.Add("pm.description LIKE @pay ESCAPE '\\'");
        parameters.Add(("@pay", ContainsPattern(aSearch.PayMethodSearch)));
      }
      if (aSearch.RejectedOnly)
      {
        parts.Add("rj.executed_on IS NOT NULL");
      }

      // The inner join drops payment rows that have no member. OUTER APPLY picks the most recently
      // executed batch line of type 1 or 6 for the pay sequence, and keeps the term with null
      // columns when there is none.
      var from = @"
            FROM Member.STMEMBERPAY p
            JOIN Member.STMEMBER m ON m.member_id = p.member_id
            LEFT JOIN Member.STSUB s ON s.sub_id = p.sub_id
            LEFT JOIN General.STPAY pm ON pm.pay_id = p.pay_id
            LEFT JOIN Pos.STINVOICE inv ON p.invoice_id > 0 AND inv.invoice_id = p.invoice_id
            OUTER APPLY (SELECT TOP 1 b.executed_on, l.description_1, l.transaction_code
                         FROM Member.STBANKBATCHLINE l JOIN Member.STBANKBATCH b ON b.batch_id = l.batch_id
                         WHERE l.pay_sequence_no = p.pay_sequence AND l.line_type IN (1, 6)
                         ORDER BY b.executed_on DESC) rj
            WHERE " + String.Join(" AND ", parts);
      return (from, parameters);
    }

    private static string Totals(string aFrom)
    {
      // Each bucket wraps SUM in ISNULL so that an empty match gives 0. The 0–30 bucket needs
      // sub_begin <= @today because DATEDIFF is negative for future terms. The later buckets need
      // a positive DATEDIFF, which already implies a past begin date.
      return @"
        SELECT COUNT(*) AS terms, COUNT(DISTINCT p.member_id) AS members, ISNULL(SUM(p.remainder), 0) AS remainder,
               ISNULL(SUM(CASE WHEN p.sub_begin <= @today THEN p.remainder END), 0) AS due,
               ISNULL(SUM(CASE WHEN p.sub_begin > @today THEN p.remainder END), 0) AS not_due,
               ISNULL(SUM(CASE WHEN p.sub_begin <= @today AND DATEDIFF(day, p.sub_begin, @today) <= 30 THEN p.remainder END), 0) AS d0,
               ISNULL(SUM(CASE WHEN DATEDIFF(day, p.sub_begin, @today) BETWEEN 31 AND 60 THEN p.remainder END), 0) AS d31,
               ISNULL(SUM(CASE WHEN DATEDIFF(day, p.sub_begin, @today) BETWEEN 61 AND 90 THEN p.remainder END), 0) AS d61,
               ISNULL(SUM(CASE WHEN DATEDIFF(day, p.sub_begin, @today) > 90 THEN p.remainder END), 0) AS d90,
               SUM(CASE WHEN rj.executed_on IS NOT NULL THEN 1 ELSE 0 END) AS rejected
        " + aFrom + ";";
    }

    /// <summary>
    /// The rejected sum has no ISNULL, so it is DBNull when nothing matches, and that is mapped to
    /// 0 here.
    /// </summary>
    private OpenMembershipPaymentResult ReadTotals(DataRow aRow)
    {
      return new OpenMembershipPaymentResult
      {
        TotalTerms = Convert.ToInt32(aRow["terms"]),
        TotalMembers = Convert.ToInt32(aRow["members"]),
        TotalRemainder = this.RoundMoney(Convert.ToDecimal(aRow["remainder"])),
        Due = this.RoundMoney(Convert.ToDecimal(aRow["due"])),
        NotDueYet = this.RoundMoney(Convert.ToDecimal(aRow["not_due"])),
        Due0To30 = this.RoundMoney(Convert.ToDecimal(aRow["d0"])),
        Due31To60 = this.RoundMoney(Convert.ToDecimal(aRow["d31"])),
        Due61To90 = this.RoundMoney(Convert.ToDecimal(aRow["d61"])),
        DueOver90 = this.RoundMoney(Convert.ToDecimal(aRow["d90"])),
        RejectedTerms = aRow["rejected"] is DBNull ? 0 : Convert.ToInt32(aRow["rejected"])
      };
    }

    /// <summary>
    /// Looks in the batch line description first and then in the transaction code. If neither holds
    /// a matching code, it returns "UNKNOWN", which RejectionDescription recognises.
    /// </summary>
    private static string RejectionCode(string aText, string aTransactionCode)
    {
      var match = SepaCode.Match(aText ?? String.Empty);
      if (match.Success)
      {
        return match.Groups[1].Value;
      }
      match = SepaCode.Match(aTransactionCode ?? String.Empty);
      return match.Success ? match.Groups[1].Value : "UNKNOWN";
    }

    /// <summary>
    /// Empty input and "UNKNOWN" get a fixed text. Otherwise the code is looked up through
    /// BankBatch, and the code itself is returned when the lookup yields nothing usable.
    /// </summary>
    public static string RejectionDescription(string aCode)
    {
      if (String.IsNullOrEmpty(aCode) || aCode == "UNKNOWN")
      {
        return "Reason not provided";
      }
      var standard = BankBatch.GetUnpaidSepaDescription(aCode);
      return !String.IsNullOrEmpty(standard) && standard != "UNKOWN" ? standard : aCode;
    }

    private DateTime Today => this.ConnectedUser.Now.Date;

    /// <summary>
    /// Clamps the page size to 1 through MaxPageSize; for example, 0 becomes 1 and 250 becomes 100.
    /// </summary>
    private static int PageSize(int aTake)
    {
      return Math.Min(Math.Max(aTake, 1), MaxPageSize);
    }

    /// <summary>
    /// Splits on '|', trims, drops empty entries and removes case-insensitive duplicates, keeping
    /// the first spelling. An empty input gives an empty list.
    /// </summary>
    private static List<string> Distinct(string aJoined)
    {
      return aJoined.Split('|').Select(x => x.Trim()).Where(x => x.Length > 0).Distinct(StringComparer.OrdinalIgnoreCase).ToList();
    }

    private static string Text(DataRow aRow, string aColumn)
    {
      // Returns trimmed text and never null, so DBNull and null both become an empty string.
      return aRow[aColumn] is DBNull ? String.Empty : Convert.ToString(aRow[aColumn])?.Trim() ?? String.Empty;
    }

    private static string ContainsPattern(string aText)
    {
      // Backslashes are doubled first so that the escapes added next are not escaped again; for
      // example, "50%_off" becomes "%50\%\_off%".
      var escaped = aText.Trim().Replace("\\", "\\\\").Replace("%", "\\%").Replace("_", "\\_").Replace("[", "\\[");
      return "%" + escaped + "%";
    }

    private DataSet Fill(string aQuery, params (string Name, object Value)[] aParameters)
    {
      var data = new DataSet();
      // Opens a new connection for each call with a 60-second command timeout. The adapter opens
      // and closes the connection itself, and every result set of the batch becomes a table in the
      // returned DataSet.
      using (var connection = new SqlConnection(this.ConnectedUser.ConnectionString))
      using (var command = new SqlCommand(aQuery, connection) { CommandTimeout = 60 })
      {
        foreach (var parameter in aParameters)
        {
          // AddWithValue infers the SQL type from each value, such as DateTime for @today and int
          // for @member_id.
          command.Parameters.AddWithValue(parameter.Name, parameter.Value);
        }
        using (var adapter = new SqlDataAdapter(command))
        {
          adapter.Fill(data);
        }
      }
      return data;
    }

    private decimal RoundMoney(decimal aAmount)
    {
      // All money values go through the connected user's rounding, so totals and rows are rounded
      // the same way.
      return this.ConnectedUser.RoundMoney(aAmount);
    }
  }
}
