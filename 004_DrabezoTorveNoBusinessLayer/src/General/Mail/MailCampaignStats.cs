/*
 * Loads the statistics for one sent message from a stored procedure and exports them as CSV. Load
 * resets all state and then reads up to three result sets in order: a single headline row, then
 * one row per metric, then one row per recipient when recipients were asked for. A missing
 * procedure is caught and reported through DatabaseNotUpgraded instead of an exception. Every
 * percentage, including each metric's Share, divides by the headline Members, so the headline row
 * has to be read before the metrics. The rating, average-open and CSV members only derive values
 * from what was loaded.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Text;
using Drabezo.TorveNo.BusinessLayer;
using Microsoft.Data.SqlClient;

namespace Drabezo.TorveNo.BusinessLayer.General.Mail
{
  /// <summary>
  /// Mailing statistics for one sent message, loaded from the GetMailCampaignStats stored procedure.
  /// </summary>
  public class MailCampaignStats : BusinessObject
  {
    public const int WindowHours = 48;

    /// <summary>
    /// Load catches only a SqlException with this number; every other SQL error reaches the caller.
    /// </summary>
    private const int MissingProcedureError = 2812;

    /// <summary>
    /// Metrics starts empty, so Find and BuildCsv work even before Load has run.
    /// </summary>
    public MailCampaignStats(ConnectedUser aConnectedUser)
    {
      this.ConnectedUser = aConnectedUser;
      this.Metrics = new List<MailCampaignMetric>();
    }

    /// <summary>Everyone this message went out to; only filled when recipients were requested.</summary>
    public List<MailCampaignRecipient> Recipients { get; private set; } = new List<MailCampaignRecipient>();

    public int MessageOutId { get; private set; }
    public string Subject { get; private set; }
    public System.Nullable<System.DateTime> FirstSent { get; private set; }
    public System.Nullable<System.DateTime> LastSent { get; private set; }

    /// <summary>
    /// Written to the CSV as the recipient count; unlike Members, it is never used as a divisor.
    /// </summary>
    public int SentRows { get; private set; }

    /// <summary>
    /// Denominator of every percentage; when it is zero, Percentage returns 0 instead of dividing.
    /// </summary>
    public int Members { get; private set; }
    /// <summary>
    /// Read as an int column where any non-zero value counts as true; when false, BuildCsv leaves
    /// the opened count and open rate blank.
    /// </summary>
    public bool Tracked { get; private set; }
    public int Opened { get; private set; }

    /// <summary>Opens inside 24 hours.</summary>
    public int Opened24H { get; private set; }

    /// <summary>Opens inside 7 days.</summary>
    public int Opened7D { get; private set; }

    /// <summary>
    /// Null when the column is DBNull; AverageOpenUnit then returns None, and every derived value
    /// falls back to null, 0 or an empty key.
    /// </summary>
    public System.Nullable<long> AverageOpenMinutes { get; private set; }
    public bool HasForm { get; private set; }
    public bool FormAnonymous { get; private set; }
    public bool FormLocked { get; private set; }
    /// <summary>
    /// When WindowTo is null, BuildCsv writes "vandaag" in its place.
    /// </summary>
    public System.Nullable<System.DateTime> WindowFrom { get; private set; }
    public System.Nullable<System.DateTime> WindowTo { get; private set; }
    public List<MailCampaignMetric> Metrics { get; private set; }
    public System.Nullable<int> WindowDays { get; private set; }
    /// <summary>
    /// Stays true when no headline row came back, when first_sent was null, or when the procedure
    /// was missing.
    /// </summary>
    public bool IsEmpty => !this.FirstSent.HasValue;
    /// <summary>
    /// For example, 45 opened out of 300 members gives 15.0.
    /// </summary>
    public double OpenRate => this.Percentage(this.Opened);

    public double Opened24HRate => this.Percentage(this.Opened24H);

    public double Opened7DRate => this.Percentage(this.Opened7D);

    /// <summary>
    /// Not rounded: 90 minutes gives 1.5, while AverageOpenValue gives 1 hour.
    /// </summary>
    public System.Nullable<double> AverageOpenHours => this.AverageOpenMinutes.HasValue
      ? this.AverageOpenMinutes.Value / 60.0
      : (System.Nullable<double>)null;

    /// <summary>
    /// Below 60 minutes the unit is Minutes, below 1440 minutes (one day) it is Hours, and
    /// otherwise it is Days.
    /// </summary>
    public MailCampaignDurationUnit AverageOpenUnit
    {
      get
      {
        if (!this.AverageOpenMinutes.HasValue)
        {
          return MailCampaignDurationUnit.None;
        }

        if (this.AverageOpenMinutes.Value < 60)
        {
          return MailCampaignDurationUnit.Minutes;
        }

        return this.AverageOpenMinutes.Value < 1440 ? MailCampaignDurationUnit.Hours : MailCampaignDurationUnit.Days;
      }
    }

    /// <summary>
    /// Integer division truncates: 150 minutes is Hours with value 2, and 2879 minutes is Days with
    /// value 1. The None case falls to the default arm, so Value is only read when a value exists.
    /// </summary>
    public long AverageOpenValue => this.AverageOpenUnit switch
    {
      MailCampaignDurationUnit.Minutes => this.AverageOpenMinutes.Value,
      MailCampaignDurationUnit.Hours => this.AverageOpenMinutes.Value / 60,
      MailCampaignDurationUnit.Days => this.AverageOpenMinutes.Value / 1440,
      _ => 0
    };

    /// <summary>
    /// The None unit yields an empty key.
    /// </summary>
    public string AverageOpenUnitKey => this.AverageOpenUnit switch
    {
      MailCampaignDurationUnit.Minutes => "lblMinutes",
      MailCampaignDurationUnit.Hours => "lblhour",
      MailCampaignDurationUnit.Days => "lblDays",
      _ => string.Empty
    };

    /// <summary>
    /// Five-step scale of the open rate, for the one line that evaluates the mailing at a glance.
    /// </summary>
    public MailCampaignRating Rating => RatingFor(this.OpenRate);

    public string RatingResourceKey => RatingKey(this.Rating);

    /// <summary>
    /// Each bound is the lowest rate of the next step: 9.99 is Poor, 10 is Fair, and 40 or more is
    /// Excellent. This relies on RatingBounds holding four ascending values.
    /// </summary>
    public static MailCampaignRating RatingFor(double aOpenRate) => aOpenRate < RatingBounds[0]
      ? MailCampaignRating.Poor
      : aOpenRate < RatingBounds[1]
        ? MailCampaignRating.Fair
        : aOpenRate < RatingBounds[2]
          ? MailCampaignRating.Good
          : aOpenRate < RatingBounds[3] ? MailCampaignRating.VeryGood : MailCampaignRating.Excellent;

    /// <summary>
    /// Any value other than the four named ones falls to the excellent key.
    /// </summary>
    public static string RatingKey(MailCampaignRating aRating) => aRating switch
    {
      MailCampaignRating.Poor => "lblmailstatsratepoor",
      MailCampaignRating.Fair => "lblmailstatsratefair",
      MailCampaignRating.Good => "lblmailstatsrategood",
      MailCampaignRating.VeryGood => "lblmailstatsrateverygood",
      _ => "lblmailstatsrateexcellent"
    };

    /// <summary>
    /// True when the stored procedure is missing from the database (SQL error 2812).
    /// </summary>
    public bool DatabaseNotUpgraded { get; private set; }

    /// <summary>
    /// Every field is reset before the query, so a failed or partial load never shows figures from
    /// an earlier message. Recipients and Metrics get new lists rather than being cleared, so lists
    /// handed out earlier keep their contents.
    /// </summary>
    public void Load(int aMessageOutId, System.Nullable<int> aWindowDays = null, bool aIncludeRecipients = false)
    {
      this.MessageOutId = aMessageOutId;
      this.WindowDays = aWindowDays;
      this.Recipients = new List<MailCampaignRecipient>();
      this.Subject = string.Empty;
      this.FirstSent = null;
      this.LastSent = null;
      this.SentRows = 0;
      this.Members = 0;
      this.Tracked = false;
      this.Opened = 0;
      this.Opened24H = 0;
      this.Opened7D = 0;
      this.AverageOpenMinutes = null;
      this.HasForm = false;
      this.FormAnonymous = false;
      this.FormLocked = false;
      this.WindowFrom = null;
      this.WindowTo = null;
      this.DatabaseNotUpgraded = false;
      this.Metrics = new List<MailCampaignMetric>();

      try
      {
        // If the procedure is missing, the fields keep the reset values set above, so IsEmpty is
        // true.
        this.LoadFromDatabase(aMessageOutId, aWindowDays, aIncludeRecipients);
      }
      catch (SqlException lException) when (lException.Number == MissingProcedureError)
      {
        this.DatabaseNotUpgraded = true;
      }
    }

    /// <summary>
    /// Reads the result sets strictly in order. Returning early at any point leaves the later
    /// collections empty.
    /// </summary>
    private void LoadFromDatabase(int aMessageOutId, System.Nullable<int> aWindowDays, bool aIncludeRecipients)
    {
      using (SqlConnection lConnection = this.ConnectedUser.GetConnection())
      using (SqlCommand lCommand = new SqlCommand("dbo.GetMailCampaignStats", lConnection))
      {
        lCommand.CommandType = CommandType.StoredProcedure;
        // The timeout is in seconds, so this allows five minutes instead of the 30-second default.
        lCommand.CommandTimeout = 300;
        lCommand.Parameters.Add(new SqlParameter("@message_out_id", aMessageOutId));
        // A null window is sent as DBNull.Value so that it reaches SQL as NULL; a C# null value
        // would leave the parameter without a value.
        lCommand.Parameters.Add(new SqlParameter("@window_days", aWindowDays.HasValue ? (object)aWindowDays.Value : DBNull.Value));
        lCommand.Parameters.Add(new SqlParameter("@window_hours", MailCampaignStats.WindowHours));
        // The flag is sent as 1 or 0.
        lCommand.Parameters.Add(new SqlParameter("@include_recipients", aIncludeRecipients ? 1 : 0));

        using (IDataReader lReader = lCommand.ExecuteReader())
        {
          // Only the first headline row is read. With no row, the headline keeps its reset values.
          if (lReader.Read())
          {
            this.Subject = DecodeSubject(ReadString(lReader, "subject"));
            this.FirstSent = ReadDate(lReader, "first_sent");
            this.LastSent = ReadDate(lReader, "last_sent");
            this.SentRows = ReadInt(lReader, "sent_rows");
            this.Members = ReadInt(lReader, "members");
            this.Tracked = ReadInt(lReader, "tracked") != 0;
            this.Opened = ReadInt(lReader, "opened");
            this.Opened24H = ReadInt(lReader, "opened_24h");
            this.Opened7D = ReadInt(lReader, "opened_7d");
            this.AverageOpenMinutes = ReadLong(lReader, "avg_open_minutes");
            this.WindowFrom = ReadDate(lReader, "window_from");
            this.WindowTo = ReadDate(lReader, "window_to");
            // These three columns are optional. A procedure that does not return them yields
            // false, whereas GetOrdinal would throw on a missing column.
            this.HasForm = ReadIntIfPresent(lReader, "has_form") != 0;
            this.FormAnonymous = ReadIntIfPresent(lReader, "form_anonymous") != 0;
            this.FormLocked = ReadIntIfPresent(lReader, "form_locked") != 0;
          }

          // Without a second result set, both Metrics and Recipients stay empty.
          if (!lReader.NextResult())
          {
            return;
          }

          while (lReader.Read())
          {
            MailCampaignMetric lMetric = new MailCampaignMetric
            {
              Code = ReadString(lReader, "code"),
              Members = ReadInt(lReader, "members"),
              Opened = ReadInt(lReader, "opened"),
              NotOpened = ReadInt(lReader, "not_opened"),
              Amount = ReadDecimal(lReader, "amount")
            };
            // Needs Members from the headline row read above; for example, 30 out of 200 members
            // gives a Share of 15.
            lMetric.Share = this.Percentage(lMetric.Members);
            this.Metrics.Add(lMetric);
          }

          // The recipient result set is only consumed when it was requested and actually exists.
          if (!aIncludeRecipients || !lReader.NextResult())
          {
            return;
          }

          while (lReader.Read())
          {
            // A null spent amount becomes 0. The two form flags stay null when their column is
            // absent or DBNull.
            this.Recipients.Add(new MailCampaignRecipient
            {
              MemberId = ReadInt(lReader, "member_id"),
              FullName = ReadString(lReader, "fullname"),
              EmailAddress = ReadString(lReader, "email_address"),
              SentOn = ReadDate(lReader, "sent_on"),
              ReadOn = ReadDate(lReader, "read_on"),
              WasOnline = ReadInt(lReader, "was_online") != 0,
              DidCheckIn = ReadInt(lReader, "did_checkin") != 0,
              DidReserve = ReadInt(lReader, "did_reserve") != 0,
              DidSubscribe = ReadInt(lReader, "did_sub") != 0,
              DidSubscribeNew = ReadInt(lReader, "did_subnew") != 0,
              DidPurchase = ReadInt(lReader, "did_purchase") != 0,
              DidWebshop = ReadInt(lReader, "did_webshop") != 0,
              Spent = ReadDecimal(lReader, "spent") ?? 0m,
              DidOpenForm = ReadBoolIfPresent(lReader, "did_open_form"),
              DidFillForm = ReadBoolIfPresent(lReader, "did_fill_form")
            });
          }
        }
      }
    }

    /// <summary>
    /// Undoes the form encoding of the stored subject; falls back to the raw text when that fails.
    /// </summary>
    private static string DecodeSubject(string aSubject)
    {
      // Null or empty input gives an empty string.
      if (string.IsNullOrEmpty(aSubject))
      {
        return string.Empty;
      }

      try
      {
        // Percent escapes are decoded; for example, "Week+%26+sale" becomes "Week & sale".
        return WebUtility.UrlDecode(aSubject.Replace("+", " "));
      }
      catch
      {
        // Any exception thrown while decoding returns the stored text unchanged.
        return aSubject;
      }
    }

    /// <summary>
    /// The subject (plus the date), reduced to letters, digits and dashes
    /// so it stays safe as a file name.
    /// </summary>
    public string ExportFileName
    {
      // Example without a send date: "Summer sale!" becomes "mailing-Summer-sale-", and after
      // trimming the result is "mailing-Summer-sale.csv". Letters include non-ASCII ones, so "é"
      // is kept.
      get
      {
        StringBuilder lSlug = new StringBuilder("mailing-");
        string lSubject = this.Subject ?? string.Empty;
        for (int lIndex = 0; lIndex < lSubject.Length; lIndex++)
        {
          char lChar = lSubject[lIndex];
          // Checked before each append, so the name is capped at 60 characters before the date;
          // with the 8-character prefix, that leaves at most 52 characters of the subject.
          if (lSlug.Length >= 60)
          {
            break;
          }
          lSlug.Append(char.IsLetterOrDigit(lChar) ? lChar : '-');
        }
        if (this.FirstSent.HasValue)
        {
          lSlug.Append('-').Append(this.FirstSent.Value.ToString("yyyyMMdd"));
        }
        // Double dashes become one and dashes at either end are removed before ".csv" is added.
        return lSlug.ToString().Replace("--", "-").Trim('-') + ".csv";
      }
    }

    /// <summary>
    /// Semicolon-delimited, CRLF line endings: the headline figures, the
    /// metrics and, when loaded, one row per recipient.
    /// </summary>
    public string BuildCsv()
    {
      StringBuilder lCsv = new StringBuilder();
      // Joins the cells with semicolons and ends the line with CRLF; an empty array writes a blank
      // separator line.
      void Line(string[] aCells) => lCsv.Append(string.Join(";", aCells)).Append("\r\n");

      Line(new[] { Csv("Mailing"), Csv(this.Subject) });
      Line(new[] { Csv("Verzonden"), Csv(this.FirstSent.HasValue ? this.FirstSent.Value.ToString("yyyy-MM-dd HH:mm") : string.Empty) });
      Line(new[] { Csv("Ontvangers"), Csv(this.SentRows.ToString(CultureInfo.InvariantCulture)) });
      Line(new[] { Csv("Leden"), Csv(this.Members.ToString(CultureInfo.InvariantCulture)) });
      Line(new[] { Csv("Gemeten van"), Csv(this.WindowFrom.HasValue ? this.WindowFrom.Value.ToString("yyyy-MM-dd") : string.Empty) });
      Line(new[] { Csv("Gemeten tot"), Csv(this.WindowTo.HasValue ? this.WindowTo.Value.ToString("yyyy-MM-dd") : "vandaag") });
      Line(new[] { Csv("Leesbevestiging"), Csv(this.Tracked ? "ja" : "nee") });
      // When tracking is off, the cell is left blank rather than showing a misleading 0.
      Line(new[] { Csv("Geopend"), Csv(this.Tracked ? this.Opened.ToString(CultureInfo.InvariantCulture) : string.Empty) });
      Line(new[] { Csv("Openingsratio %"), Csv(this.Tracked ? Number(this.OpenRate) : string.Empty) });
      if (this.HasForm)
      {
        // FormLocked wins over FormAnonymous.
        Line(new[] { Csv("Formulier"), Csv(this.FormLocked ? "anoniem, zichtbaar vanaf 5 ingevuld" : (this.FormAnonymous ? "anoniem" : "ja")) });
      }

      Line(Array.Empty<string>());
      // Metrics are listed under their raw Code, not a translated label.
      Line(new[] { Csv("Meting"), Csv("Leden"), Csv("Aandeel %"), Csv("Las de mail"), Csv("Las niet"), Csv("Extra") });
      foreach (MailCampaignMetric lMetric in this.Metrics)
      {
        Line(new[] {
          Csv(lMetric.Code), Csv(lMetric.Members.ToString(CultureInfo.InvariantCulture)), Csv(Number(lMetric.Share)),
          Csv(lMetric.Opened.ToString(CultureInfo.InvariantCulture)), Csv(lMetric.NotOpened.ToString(CultureInfo.InvariantCulture)),
          Csv(lMetric.Amount.HasValue ? Number((double)lMetric.Amount.Value) : string.Empty)
        });
      }

      // Without recipients the export ends after the metrics, with no trailing blank line.
      if (this.Recipients.Count == 0)
      {
        return lCsv.ToString();
      }

      Line(Array.Empty<string>());
      // Form columns appear only for a form that is not anonymous. The header and every row use
      // this same flag, so the column counts always match.
      bool lHasFormData = this.HasForm && !this.FormAnonymous;
      List<string> lHeader = new List<string>
      {
        Csv("Lid"), Csv("Naam"), Csv("E-mail"), Csv("Verzonden"), Csv("Geopend op"), Csv("Online"), Csv("Ingecheckt"), Csv("Reservatie"),
        Csv("Abonnement"), Csv("Nieuw abonnement"), Csv("Gekocht"), Csv("Webshop"), Csv("Uitgegeven")
      };
      if (lHasFormData)
      {
        lHeader.AddRange(new[] { Csv("Formulier geopend"), Csv("Formulier ingevuld") });
      }
      Line(lHeader.ToArray());
      foreach (MailCampaignRecipient lRecipient in this.Recipients)
      {
        List<string> lCells = new List<string>
        {
          Csv(lRecipient.MemberId.ToString(CultureInfo.InvariantCulture)), Csv(lRecipient.FullName), Csv(lRecipient.EmailAddress),
          Csv(lRecipient.SentOn.HasValue ? lRecipient.SentOn.Value.ToString("yyyy-MM-dd HH:mm") : string.Empty),
          Csv(lRecipient.ReadOn.HasValue ? lRecipient.ReadOn.Value.ToString("yyyy-MM-dd HH:mm") : string.Empty),
          Csv(Flag(lRecipient.WasOnline)), Csv(Flag(lRecipient.DidCheckIn)), Csv(Flag(lRecipient.DidReserve)),
          Csv(Flag(lRecipient.DidSubscribe)), Csv(Flag(lRecipient.DidSubscribeNew)), Csv(Flag(lRecipient.DidPurchase)),
          Csv(Flag(lRecipient.DidWebshop)), Csv(Number((double)lRecipient.Spent))
        };
        if (lHasFormData)
        {
          // A null form flag is written as 0.
          lCells.AddRange(new[] { Csv(Flag(lRecipient.DidOpenForm ?? false)), Csv(Flag(lRecipient.DidFillForm ?? false)) });
        }
        Line(lCells.ToArray());
      }
      return lCsv.ToString();
    }

    public byte[] BuildCsvBytes()
    {
      UTF8Encoding lUtf8 = new UTF8Encoding(true);
      // GetBytes does not emit the byte order mark, so the preamble from UTF8Encoding(true) is
      // prepended explicitly.
      return lUtf8.GetPreamble().Concat(lUtf8.GetBytes(this.BuildCsv())).ToArray();
    }

    private static string Flag(bool aValue) => aValue ? "1" : "0";

    /// <summary>
    /// Rounds to two decimals, formats with the invariant culture and swaps in a decimal comma; for
    /// example, 33.3333 gives "33,33" and 15 gives "15".
    /// </summary>
    private static string Number(double aValue) => Math.Round(aValue, 2).ToString("0.##", CultureInfo.InvariantCulture).Replace('.', ',');

    /// <summary>
    /// A cell containing a semicolon, quote or line break is wrapped in quotes with inner quotes
    /// doubled, so a;b becomes "a;b". Null or empty input gives an empty cell.
    /// </summary>
    private static string Csv(string aValue) => string.IsNullOrEmpty(aValue)
      ? string.Empty
      : aValue.IndexOfAny(new[] { ';', '"', '\r', '\n' }) >= 0 ? "\"" + aValue.Replace("\"", "\"\"") + "\"" : aValue;

    /// <summary>
    /// Returns the first metric whose code matches, ignoring case, or null when none matches.
    /// </summary>
    public MailCampaignMetric Find(string aCode)
    {
      foreach (MailCampaignMetric lMetric in this.Metrics)
      {
        if (string.Equals(lMetric.Code, aCode, StringComparison.OrdinalIgnoreCase))
        {
          return lMetric;
        }
      }

      return null;
    }

    /// <summary>
    /// With no members the result is 0 rather than a division by zero.
    /// </summary>
    public double Percentage(int aCount) => this.Members > 0 ? aCount * 100.0 / this.Members : 0.0;

    private static string ReadString(IDataReader aReader, string aName)
    {
      int lOrdinal = aReader.GetOrdinal(aName);
      // DBNull reads as an empty string; GetOrdinal throws when the column is missing.
      return aReader.IsDBNull(lOrdinal) ? string.Empty : Convert.ToString(aReader.GetValue(lOrdinal));
    }

    private static int ReadInt(IDataReader aReader, string aName)
    {
      int lOrdinal = aReader.GetOrdinal(aName);
      // DBNull reads as 0, so a missing count is indistinguishable from a real zero.
      return aReader.IsDBNull(lOrdinal) ? 0 : Convert.ToInt32(aReader.GetValue(lOrdinal));
    }

    private static System.Nullable<long> ReadLong(IDataReader aReader, string aName)
    {
      int lOrdinal = aReader.GetOrdinal(aName);
      // Unlike ReadInt, DBNull stays null here, so "no average" is kept apart from zero minutes.
      return aReader.IsDBNull(lOrdinal) ? (System.Nullable<long>)null : (long?)Convert.ToInt64(aReader.GetValue(lOrdinal));
    }

    private static System.Nullable<decimal> ReadDecimal(IDataReader aReader, string aName)
    {
      int lOrdinal = aReader.GetOrdinal(aName);
      return aReader.IsDBNull(lOrdinal) ? (System.Nullable<decimal>)null : (decimal?)Convert.ToDecimal(aReader.GetValue(lOrdinal));
    }

    /// <summary>
    /// Scans every column by name, ignoring case, on each call.
    /// </summary>
    private static bool HasColumn(IDataReader aReader, string aName)
    {
      for (int lIndex = 0; lIndex < aReader.FieldCount; lIndex++)
      {
        if (string.Equals(aReader.GetName(lIndex), aName, StringComparison.OrdinalIgnoreCase))
        {
          return true;
        }
      }

      return false;
    }

    /// <summary>
    /// A missing column reads as 0.
    /// </summary>
    private static int ReadIntIfPresent(IDataReader aReader, string aName) => MailCampaignStats.HasColumn(aReader, aName)
      ? MailCampaignStats.ReadInt(aReader, aName)
      : 0;

    private static System.Nullable<bool> ReadBoolIfPresent(IDataReader aReader, string aName)
    {
      if (!MailCampaignStats.HasColumn(aReader, aName))
      {
        return null;
      }

      int lOrdinal = aReader.GetOrdinal(aName);
      // Bit or numeric values convert to true when non-zero.
      return aReader.IsDBNull(lOrdinal) ? (System.Nullable<bool>)null : (bool?)Convert.ToBoolean(aReader.GetValue(lOrdinal));
    }

    private static System.Nullable<System.DateTime> ReadDate(IDataReader aReader, string aName)
    {
      int lOrdinal = aReader.GetOrdinal(aName);
      return aReader.IsDBNull(lOrdinal) ? (System.Nullable<System.DateTime>)null : (DateTime?)Convert.ToDateTime(aReader.GetValue(lOrdinal));
    }

    /// <summary>
    /// Open-rate percentages in ascending order, the lower bound of each step above Poor.
    /// </summary>
    public static readonly double[] RatingBounds = { 10d, 20d, 30d, 40d };

    /// <summary>
    /// Four fixed periods: the whole period since sending, then 1, 7 and 30 days, each paired with
    /// a resource key and fallback text.
    /// </summary>
    public static readonly MailCampaignPeriod[] Periods =
    {
      new MailCampaignPeriod(null, "lblmailstatssincesend", "Sinds de verzending"),
      new MailCampaignPeriod(1, "lblmailstatsfirst24h", "Eerste 24 uur"),
      new MailCampaignPeriod(7, "lblmailstatsfirst7d", "Eerste 7 dagen"),
      new MailCampaignPeriod(30, "lblmailstatsfirst30d", "Eerste 30 dagen")
    };
  }
}
