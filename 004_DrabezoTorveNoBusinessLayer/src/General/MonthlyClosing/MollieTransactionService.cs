/*
 * Loads payment-provider transaction exports into General.ATMOLLIETRANSACTIONS, reports margins
 * over a date range, and turns those margins into monthly invoices through the stored procedure
 * dbo.sp_create_invoice_mollie. Import bulk-copies a DataTable into a session temp table and then
 * merges only ids not yet stored. GetTotals, GetTopClients and GetInvoicedTotals each open their
 * own connection and filter on the date part of paid_at. Invoicing takes two steps: GetClients
 * supplies the client list from a JSON parameter, and PreviewInvoices builds one line per selected
 * client with totals and problem flags. CreateInvoices then acts on that preview, skipping lines
 * marked as already invoiced or without margin.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Microsoft.Data.SqlClient;
using Newtonsoft.Json;

namespace Drabezo.TorveNo.BusinessLayer.General.MonthlyClosing
{
  /// <summary>
  /// Every method opens a new SqlConnection from ConnectedUser.ConnectionString, so no connection
  /// is shared between calls; only Import keeps one connection across several steps.
  /// </summary>
  public class MollieTransactionService : BusinessObject
  {
    public const string ClientsParameterName = "monthclose_mollie_clients";
    private const string TableName = "General.ATMOLLIETRANSACTIONS";
    /// <summary>
    /// Net revenue per row is the application fee less the transaction fee and its VAT, with each
    /// null counted as 0; for example 0.50 - 0.29 - 0.06 = 0.15. GetTotals writes the same formula
    /// inline, so a change here must be made there too.
    /// </summary>
    private const string NetRevenueExpression = "ISNULL(application_fee_amount, 0) - ISNULL(transaction_fee_amount, 0) - ISNULL(transaction_fee_vat_amount, 0)";

    public MollieTransactionService(ConnectedUser aConnectedUser)
    {
      ConnectedUser = aConnectedUser;
    }

    public string ReportUrl
    {
      get
      {
        string lValue = GetParameterValue("monthclose_mollie_report_url");
        // A null or empty parameter value falls back to the built-in report address.
        return (lValue != null && lValue.Length > 0) ? lValue : "https://my.mollie.com/dashboard/org_0000000/reports/transaction-margin";
      }
    }

    // onProgress: (statustekst, gelezen rijen, totaal rijen)
    public Action<string, int, int> OnProgress { get; set; }


    // ---------------------------------------------------------------- bulkinlading + samenvoegen op id
    public MollieImportResult Import(DataTable aTable)
    {
      // ReadCount counts every row, duplicates included. An empty table returns before indexes or
      // connections are touched, leaving the other counts at zero.
      MollieImportResult lResult = new MollieImportResult();
      lResult.ReadCount = aTable.Rows.Count;
      if (aTable.Rows.Count == 0)
        return lResult;

      // Indexes are ensured on a separate connection before the merge, so the NOT EXISTS probe on
      // id can use IX_ATMOLLIETRANSACTIONS_id.
      EnsureIndexes();

      using (SqlConnection lConnection = new SqlConnection(ConnectedUser.ConnectionString))
      {
        lConnection.Open();
        // A # name makes a session temp table that exists only on this connection. The bulk copy
        // and the merge below must therefore run on lConnection, and disposing the connection
        // drops the table.
        string lStagingTable = "#mollie_import";
        CreateStagingTable(lConnection, aTable, lStagingTable);

        int lTotal = aTable.Rows.Count;
        SqlBulkCopy lBulkCopy = new SqlBulkCopy(lConnection);
        lBulkCopy.DestinationTableName = lStagingTable;
        // Rows go to the server in batches of 2000 with no timeout, and SqlRowsCopied fires after
        // every 1000 rows.
        lBulkCopy.BatchSize = 2000;
        lBulkCopy.BulkCopyTimeout = 0;
        lBulkCopy.NotifyAfter = 1000;
        using (lBulkCopy)
        {
          // The staging columns were created from this same DataTable, so mapping each column to
          // its own name always lines up.
          foreach (DataColumn lColumn in aTable.Columns)
            lBulkCopy.ColumnMappings.Add(lColumn.ColumnName, lColumn.ColumnName);

          lBulkCopy.SqlRowsCopied += (s, e) =>
          {
            // Math.Min keeps the reported count from exceeding the table size.
            OnProgress?.Invoke("Transacties inlezen", (int)Math.Min(e.RowsCopied, lTotal), lTotal);
          };
          lBulkCopy.WriteToServer(aTable);
        }

        // Zero counts report a step that has no row progress while the merge runs.
        OnProgress?.Invoke("Nieuwe transacties wegschrijven", 0, 0);
        // Names are bracket-quoted with ] doubled, so a column name containing ] cannot end the
        // identifier early.
        string lColumns = string.Join(", ", aTable.Columns.Cast<DataColumn>().Select(c => "[" + c.ColumnName.Replace("]", "]]") + "]"));
        // ROW_NUMBER keeps one arbitrary row per id within the file, and NOT EXISTS drops ids
        // already in the table, so re-importing the same export inserts nothing. Example: three
        // rows, two sharing a new id and one with a stored id, insert 1 row. The INSERT itself
        // converts the staged text columns to the target column types.
        using (SqlCommand lCommand = new SqlCommand(
           "\n            INSERT INTO General.ATMOLLIETRANSACTIONS (" + lColumns + ")\n" +
           "            SELECT " + lColumns + " FROM (SELECT *, ROW_NUMBER() OVER (PARTITION BY id ORDER BY (SELECT NULL)) AS import_rownr FROM " + lStagingTable + ") s\n" +
           "            WHERE s.import_rownr = 1 AND NOT EXISTS (SELECT 1 FROM General.ATMOLLIETRANSACTIONS t WHERE t.id = s.id);",
           lConnection))
        {
          lCommand.CommandTimeout = 0;
          lResult.InsertedCount = lCommand.ExecuteNonQuery();
        }
      }

      // Skipped covers both in-file duplicates and ids that were already stored; for the example
      // above that is 3 - 1 = 2.
      lResult.SkippedCount = lResult.ReadCount - lResult.InsertedCount;
      return lResult;
    }


    // ---------------------------------------------------------------- totalen over een periode
    public MollieTransactionTotals GetTotals(DateTime aPeriodStart, DateTime aPeriodEnd)
    {
      // Combines transaction aggregates with the invoice totals and the top 20 clients for the
      // same range, using three separate connections one after another.
      MollieTransactionTotals lTotals = new MollieTransactionTotals();
      using (SqlConnection lConnection = new SqlConnection(ConnectedUser.ConnectionString))
      {
        lConnection.Open();
        using (SqlCommand lCommand = new SqlCommand(
           "\n                SELECT COUNT(*), COUNT(DISTINCT client_id), ISNULL(SUM(ISNULL(application_fee_amount, 0) - ISNULL(transaction_fee_amount, 0) - ISNULL(transaction_fee_vat_amount, 0)), 0)\n" +
           "                FROM General.ATMOLLIETRANSACTIONS\n" +
           "                WHERE convert(date, paid_at) >= @from AND convert(date, paid_at) <= @to;",
           lConnection))
        {
          // Only the date part is compared, so both bounds are inclusive: a payment late on the
          // end date still counts.
          lCommand.Parameters.AddWithValue("@from", aPeriodStart.Date);
          lCommand.Parameters.AddWithValue("@to", aPeriodEnd.Date);
          lCommand.CommandTimeout = 300;
          using (SqlDataReader lReader = lCommand.ExecuteReader())
          {
            // An aggregate without GROUP BY always returns one row. ISNULL around SUM turns an
            // empty range into 0 instead of NULL, which GetDecimal could not read.
            if (lReader.Read())
            {
              lTotals.TransactionCount = lReader.GetInt32(0);
              // COUNT(DISTINCT client_id) ignores rows whose client_id is NULL.
              lTotals.ClientCount = lReader.GetInt32(1);
              lTotals.NetRevenue = lReader.GetDecimal(2);
            }
          }
        }
      }

      MollieTransactionTotals lInvoiced = GetInvoicedTotals(aPeriodStart, aPeriodEnd);
      lTotals.InvoiceCount = lInvoiced.InvoiceCount;
      lTotals.InvoicedAmountInclVat = lInvoiced.InvoicedAmountInclVat;
      lTotals.TopClients.AddRange(GetTopClients(aPeriodStart, aPeriodEnd, 20));
      return lTotals;
    }

    /// <summary>
    /// Groups the range per client_id and returns at most aCount clients, highest net revenue
    /// first; an aCount of 0 returns no rows.
    /// </summary>
    public List<MollieClientMargin> GetTopClients(DateTime aPeriodStart, DateTime aPeriodEnd, int aCount)
    {
      List<MollieClientMargin> lList = new List<MollieClientMargin>();
      using (SqlConnection lConnection = new SqlConnection(ConnectedUser.ConnectionString))
      {
        lConnection.Open();
        using (SqlCommand lCommand = new SqlCommand(
           "\n            SELECT TOP (@count)\n" +
           "                   client_id, MAX(ISNULL(client_name, '')), MAX(ISNULL(client_country_code, '')),\n" +
           "                   COUNT(*), ISNULL(SUM(amount), 0),\n" +
           "                   ISNULL(SUM(application_fee_amount), 0), ISNULL(SUM(transaction_fee_amount), 0),\n" +
           "                   ISNULL(SUM(" + NetRevenueExpression + "), 0),\n" +
           "                   SUM(CASE WHEN method = 'mistercash' THEN 1 ELSE 0 END),\n" +
           "                   SUM(CASE WHEN method = 'creditcard' THEN 1 ELSE 0 END),\n" +
           "                   SUM(CASE WHEN method = 'pointofsale' THEN 1 ELSE 0 END),\n" +
           "                   SUM(CASE WHEN method = 'directdebit' THEN 1 ELSE 0 END)\n" +
           "            FROM General.ATMOLLIETRANSACTIONS\n" +
           "            WHERE convert(date, paid_at) >= @from AND convert(date, paid_at) <= @to\n" +
           "            GROUP BY client_id\n" +
           "            ORDER BY SUM(" + NetRevenueExpression + ") DESC;",
           lConnection))
        {
          lCommand.Parameters.AddWithValue("@count", aCount);
          lCommand.Parameters.AddWithValue("@from", aPeriodStart.Date);
          lCommand.Parameters.AddWithValue("@to", aPeriodEnd.Date);
          lCommand.CommandTimeout = 300;
          using (SqlDataReader lReader = lCommand.ExecuteReader())
          {
            while (lReader.Read())
            {
              // Name and country are taken with MAX over the group, so a client whose name differs
              // between rows gets the highest value under the column collation. MollieCost is the
              // transaction fee sum without its VAT. The method counts map mistercash, creditcard,
              // pointofsale and directdebit to the four count properties, in that order.
              lList.Add(new MollieClientMargin
              {
                ClientId = lReader.GetString(0),
                ClientName = lReader.GetString(1),
                CountryCode = lReader.GetString(2),
                TransactionCount = lReader.GetInt32(3),
                TransactionAmount = lReader.GetDecimal(4),
                ApplicationFee = lReader.GetDecimal(5),
                MollieCost = lReader.GetDecimal(6),
                NetRevenue = lReader.GetDecimal(7),
                BancontactCount = lReader.GetInt32(8),
                CardCount = lReader.GetInt32(9),
                TerminalCount = lReader.GetInt32(10),
                DirectDebitCount = lReader.GetInt32(11)
              });
            }
          }
        }
      }
      return lList;
    }


    // ---------------------------------------------------------------- facturen van sp_create_invoice_mollie, herkend aan created_by en ref_yours
    public MollieTransactionTotals GetInvoicedTotals(DateTime aPeriodStart, DateTime aPeriodEnd)
    {
      // Invoices are matched by creator and by a reference text built in SQL from both bounds.
      // Only invoices whose ref_yours was written for exactly this start and end date, in the same
      // dd-MMM-yy form, are counted.
      MollieTransactionTotals lTotals = new MollieTransactionTotals();
      using (SqlConnection lConnection = new SqlConnection(ConnectedUser.ConnectionString))
      {
        lConnection.Open();
        using (SqlCommand lCommand = new SqlCommand(
           "\n            SELECT COUNT(*), ISNULL(SUM(amount), 0)\n" +
           "            FROM Pos.STINVOICE\n" +
           "            WHERE created_by = 'sp_create_invoice_mollie'\n" +
           "              AND ref_yours = 'MOLLIE ' + FORMAT(@from, 'dd-MMM-yy') + ' / ' + FORMAT(@to, 'dd-MMM-yy');",
           lConnection))
        {
          lCommand.Parameters.AddWithValue("@from", aPeriodStart.Date);
          lCommand.Parameters.AddWithValue("@to", aPeriodEnd.Date);
          lCommand.CommandTimeout = 120;
          using (SqlDataReader lReader = lCommand.ExecuteReader())
          {
            if (lReader.Read())
            {
              lTotals.InvoiceCount = lReader.GetInt32(0);
              lTotals.InvoicedAmountInclVat = lReader.GetDecimal(1);
            }
          }
        }
      }
      return lTotals;
    }


    // ---------------------------------------------------------------- indexen, o.a. op id zodat de import herhaalbaar is
    private void EnsureIndexes()
    {
      // Does nothing when the table is missing and creates each index only when its name is
      // absent, so it can run before every import. The second index covers client_id and paid_at
      // and includes the fee, amount and method columns.
      string lSql =
         "\n            IF OBJECT_ID('" + TableName + "') IS NOT NULL\n" +
         "            BEGIN\n" +
         "                IF NOT EXISTS (SELECT 1 FROM sys.indexes WHERE object_id = OBJECT_ID('" + TableName + "') AND name = 'IX_ATMOLLIETRANSACTIONS_id')\n" +
         "                    CREATE INDEX IX_ATMOLLIETRANSACTIONS_id ON " + TableName + " (id);\n\n" +
         "                IF NOT EXISTS (SELECT 1 FROM sys.indexes WHERE object_id = OBJECT_ID('" + TableName + "') AND name = 'IX_ATMOLLIETRANSACTIONS_client_paid')\n" +
         "                    CREATE INDEX IX_ATMOLLIETRANSACTIONS_client_paid ON " + TableName + " (client_id, paid_at) INCLUDE (application_fee_source, application_fee_amount, amount, method);\n" +
         "            END";

      using (SqlConnection lConnection = new SqlConnection(ConnectedUser.ConnectionString))
      {
        lConnection.Open();
        using (SqlCommand lCommand = new SqlCommand(lSql, lConnection))
        {
          lCommand.CommandTimeout = 0;
          lCommand.ExecuteNonQuery();
        }
      }
    }

    /// <summary>
    /// Builds one nullable column per DataTable column, typed by SqlTypeOf.
    /// </summary>
    private static void CreateStagingTable(SqlConnection aConnection, DataTable aTable, string aStagingTable)
    {
      var lColumns = aTable.Columns.Cast<DataColumn>().Select(c => "[" + c.ColumnName.Replace("]", "]]") + "] " + SqlTypeOf(c));
      using (SqlCommand lCommand = new SqlCommand("CREATE TABLE " + aStagingTable + " (" + string.Join(", ", lColumns) + ");", aConnection))
        lCommand.ExecuteNonQuery();
    }

    private static string SqlTypeOf(DataColumn aColumn)
    {
      // Only decimal and DateTimeOffset keep a SQL type. Every other .NET type, including int,
      // DateTime and bool, is staged as nvarchar(500) text.
      if (aColumn.DataType == typeof(decimal))
        return "money NULL";
      if (aColumn.DataType == typeof(DateTimeOffset))
        return "datetimeoffset NULL";
      return "nvarchar(500) NULL";
    }


    // ---------------------------------------------------------------- klanten die in aanmerking komen voor een facturatie
    public List<MollieInvoiceClient> GetClients()
    {
      // The JSON parameter is used only when it parses to a non-empty list. Blank, null, empty or
      // unparsable values all yield DefaultClients, so saving an empty list brings the defaults
      // back on the next read.
      string lStored = GetParameterValue(ClientsParameterName);
      if (!string.IsNullOrWhiteSpace(lStored))
      {
        try
        {
          List<MollieInvoiceClient> lList = JsonConvert.DeserializeObject<List<MollieInvoiceClient>>(lStored);
          if (lList != null && lList.Count > 0)
            return lList;
        }
        catch (Exception)
        {
          // onleesbare parameter, standaardlijst terug
        }
      }
      return DefaultClients();
    }

    public void SaveClients(List<MollieInvoiceClient> aClients, string aEmployee)
    {
      // Stores the whole list as JSON, replacing the previous value; aEmployee is passed on to the
      // parameter write.
      ConnectedUser.Parameters.SetParameterValueInDatabase(ClientsParameterName, JsonConvert.SerializeObject(aClients), aEmployee);
    }

    // de standaardlijst van klanten waarvoor maandelijks gefactureerd wordt
    private static List<MollieInvoiceClient> DefaultClients()
    {
      // Builds a new list on each call, so a caller changing Selected does not affect later calls.
      return new List<MollieInvoiceClient>
      {
        new MollieInvoiceClient { MemberId = 2218, ClientId = "org_19272095" },
        new MollieInvoiceClient { MemberId = 2058, ClientId = "org_18571929" },
        new MollieInvoiceClient { MemberId = 819, ClientId = "org_3102564" },
        new MollieInvoiceClient { MemberId = 1011, ClientId = "org_19277373" },
        new MollieInvoiceClient { MemberId = 1835, ClientId = "org_13941947" },
        new MollieInvoiceClient { MemberId = 1978, ClientId = "org_18776769" },
        new MollieInvoiceClient { MemberId = 1650, ClientId = "org_19195168" },
        new MollieInvoiceClient { MemberId = 721, ClientId = "org_19260957" },
        new MollieInvoiceClient { MemberId = 2060, ClientId = "org_19206117" },
        new MollieInvoiceClient { MemberId = 2430, ClientId = "org_19554005" },
        new MollieInvoiceClient { MemberId = 788, ClientId = "org_10573527" }
      };
    }


    // ---------------------------------------------------------------- wat zou gefactureerd worden, zonder iets aan te maken
    public MollieInvoicePreview PreviewInvoices(List<MollieInvoiceClient> aClients, DateTime aPeriodStart)
    {
      // Only reads data and never creates invoices. Each selected client becomes one line whatever
      // its problems, and CreateInvoices later decides per line from the flags set here.
      MollieInvoicePreview lPreview = new MollieInvoicePreview();
      lPreview.PeriodStart = aPeriodStart.Date;
      // The period runs from the given date through the last day of its month; for example, a
      // start on the 1st of a 30-day month ends on the 30th.
      lPreview.PeriodEnd = MonthlyClosingContext.EndOfMonth(aPeriodStart);    // de hele maand

      // Unselected clients produce no line at all.
      foreach (MollieInvoiceClient lClient in aClients.Where(c => c.Selected))
      {
        MollieInvoiceLine lLine = new MollieInvoiceLine { Client = lClient };

        try
        {
          // A failed member lookup does not stop the preview. The line keeps the member id as its
          // name and carries a problem text, but its totals are still filled.
          Member lMember = new Member(ConnectedUser, lClient.MemberId);
          lLine.Name = lMember.FullName;
        }
        catch (Exception)
        {
          lLine.Name = "#" + lClient.MemberId;
          lLine.Problem = "Klantenfiche niet gevonden";
        }

        // Totals are filled before the invoice check, so an already-invoiced problem overwrites a
        // missing-member or no-transactions problem.
        FillClientTotals(lLine, lPreview.PeriodStart, lPreview.PeriodEnd);

        if (IsAlreadyInvoiced(lClient.MemberId, lPreview.PeriodStart, lPreview.PeriodEnd))
        {
          lLine.AlreadyInvoiced = true;
          lLine.Problem = "Al gefactureerd voor deze periode";
        }

        lPreview.Lines.Add(lLine);
      }

      return lPreview;
    }

    /// <summary>
    /// Unlike GetInvoicedTotals, this matches invoices from any creator, limited to one member, on
    /// the same reference text.
    /// </summary>
    private bool IsAlreadyInvoiced(int aMemberId, DateTime aPeriodStart, DateTime aPeriodEnd)
    {
      using (SqlConnection lConnection = new SqlConnection(ConnectedUser.ConnectionString))
      {
        lConnection.Open();
        using (SqlCommand lCommand = new SqlCommand(
           "\n            SELECT COUNT(*) FROM Pos.STINVOICE\n" +
           "            WHERE member_id = @member\n" +
           "              AND ref_yours = 'MOLLIE ' + FORMAT(@from, 'dd-MMM-yy') + ' / ' + FORMAT(@to, 'dd-MMM-yy');",
           lConnection))
        {
          lCommand.Parameters.AddWithValue("@member", aMemberId);
          lCommand.Parameters.AddWithValue("@from", aPeriodStart);
          lCommand.Parameters.AddWithValue("@to", aPeriodEnd);
          lCommand.CommandTimeout = 60;
          return Convert.ToInt32(lCommand.ExecuteScalar()) > 0;
        }
      }
    }

    /// <summary>
    /// Only rows with application_fee_source resell_pricing count, so this margin can differ from
    /// GetTopClients. The summed application fee becomes MarginInclVat with no cost deducted.
    /// </summary>
    private void FillClientTotals(MollieInvoiceLine aLine, DateTime aPeriodStart, DateTime aPeriodEnd)
    {
      using (SqlConnection lConnection = new SqlConnection(ConnectedUser.ConnectionString))
      {
        lConnection.Open();
        using (SqlCommand lCommand = new SqlCommand(
           "\n            SELECT COUNT(*), ISNULL(SUM(amount), 0), ISNULL(SUM(application_fee_amount), 0)\n" +
           "            FROM General.ATMOLLIETRANSACTIONS\n" +
           "            WHERE client_id = @client\n" +
           "              AND application_fee_source = 'resell_pricing'\n" +
           "              AND convert(date, paid_at) >= @from AND convert(date, paid_at) <= @to;",
           lConnection))
        {
          lCommand.Parameters.AddWithValue("@client", aLine.Client.ClientId);
          lCommand.Parameters.AddWithValue("@from", aPeriodStart);
          lCommand.Parameters.AddWithValue("@to", aPeriodEnd);
          lCommand.CommandTimeout = 300;
          using (SqlDataReader lReader = lCommand.ExecuteReader())
          {
            if (lReader.Read())
            {
              aLine.TransactionCount = lReader.GetInt32(0);
              aLine.TransactionAmount = lReader.GetDecimal(1);
              aLine.MarginInclVat = lReader.GetDecimal(2);
            }
            // The no-transactions text is set only when no earlier problem was recorded, so a
            // missing member keeps its own message.
            if (aLine.TransactionCount == 0 && aLine.Problem.Length == 0)
              aLine.Problem = "Geen transacties in deze periode";
          }
        }
      }
    }

    /// <summary>
    /// Lines are handled independently, each on its own connection with no shared transaction. A
    /// failure on one line leaves earlier invoices in place and the loop continues.
    /// </summary>
    public MollieInvoiceResult CreateInvoices(MollieInvoicePreview aPreview)
    {
      MollieInvoiceResult lResult = new MollieInvoiceResult();
      foreach (MollieInvoiceLine lLine in aPreview.Lines)
      {
        if (lLine.AlreadyInvoiced)
        {
          lResult.SkippedCount++;
          lResult.Messages.Add(lLine.Name + ": al gefactureerd voor deze periode, overgeslagen.");
          continue;
        }
        // Zero or negative margin is skipped. Other preview problems, such as a missing member
        // record, do not block invoicing when the margin is positive.
        if (lLine.MarginInclVat <= 0)
        {
          lResult.SkippedCount++;
          lResult.Messages.Add(lLine.Name + ": geen marge in deze periode, geen factuur.");
          continue;
        }

        try
        {
          using (SqlConnection lConnection = new SqlConnection(ConnectedUser.ConnectionString))
          {
            lConnection.Open();
            using (SqlCommand lCommand = new SqlCommand("dbo.sp_create_invoice_mollie", lConnection))
            {
              lCommand.CommandType = CommandType.StoredProcedure;
              lCommand.CommandTimeout = 600;
              // The procedure gets the period start and a one-month span. The result total below
              // adds the margin from the preview, not a value returned by the procedure.
              lCommand.Parameters.AddWithValue("@date", aPreview.PeriodStart);
              lCommand.Parameters.AddWithValue("@member_id", lLine.Client.MemberId);
              lCommand.Parameters.AddWithValue("@client_id", lLine.Client.ClientId);
              lCommand.Parameters.AddWithValue("@months", 1);
              lCommand.ExecuteNonQuery();
            }
          }

          lResult.CreatedCount++;
          lResult.TotalInclVat += lLine.MarginInclVat;
          lResult.Messages.Add(lLine.Name + ": factuur aangemaakt, " + ConnectedUser.RoundMoneyCurrency(lLine.MarginInclVat) + " over " + lLine.TransactionCount + " transacties.");
        }
        catch (SqlException lException) when (lException.Message.Contains("Invoice already generated"))
        {
          // een tweede start van deze procedure is geen fout, we tellen het als overgeslagen
          lResult.SkippedCount++;
          lResult.Messages.Add(lLine.Name + ": er bestond al een factuur voor deze periode, overgeslagen.");
        }
        catch (Exception lException)
        {
          // Any other failure is recorded as a problem and neither counter is raised.
          lResult.Problems.Add(lLine.Name + ": " + lException.Message);
        }
      }

      return lResult;
    }
  }
}
