/*
 * Stores dated subsidy amounts per item kind and item id, and turns them into pairs of invoice
 * lines. Rates are read newest first, and the rate for a day is the first one whose start date is
 * on or before that day. SaveRate is the only path that creates the tables and the insert trigger
 * on Member.STMEMBERPOS, once per database per process. The trigger snapshots each new POS line
 * into Pos.STPRICESUBSIDYLINE, and InvoiceLinesForPosLine later reads that snapshot, while
 * InvoiceLinesForReservation looks up the live program rate. Two static dictionaries keyed by
 * database name share existence checks across all instances.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Data.SqlClient;
using Drabezo.TorveNo.DataLayer;

namespace Drabezo.TorveNo.BusinessLayer
{
    /// <summary>
    /// Subsidised prices: dated prices per article and per program, snapshot-booked, split invoice lines.
    /// </summary>
    public class PriceSubsidies : BusinessObject
    {
        #region Fields

        /// <summary>
        /// IsEnabled compares this parameter's value with "1", so any other value, including an
        /// unset one, turns subsidy invoicing off for that owner.
        /// </summary>
        public const string cEnabledParameter = "subsidy_invoicing_enabled";
        private const string cTable = "Pos.STPRICESUBSIDY";

        /// <summary>
        /// Each object is created only when it is missing, so the script can run again without
        /// harm. Rate rows are soft-deleted through active; the line table is keyed on
        /// pos_sequence_id, so a POS line has at most one snapshot.
        /// </summary>
        private const string cCreateTablesSql = @"
IF OBJECT_ID('Pos.STPRICESUBSIDY', 'U') IS NULL
    CREATE TABLE Pos.STPRICESUBSIDY (
        subsidy_id int IDENTITY(1,1) NOT NULL CONSTRAINT PK_STPRICESUBSIDY PRIMARY KEY,
        item_kind tinyint NOT NULL,
        item_id int NOT NULL,
        valid_from date NOT NULL,
        amount decimal(18,4) NOT NULL,
        active bit NOT NULL CONSTRAINT DF_STPRICESUBSIDY_active DEFAULT 1,
        created_on datetime NOT NULL,
        created_by nvarchar(100) NULL,
        changed_on datetime NOT NULL,
        changed_by nvarchar(100) NULL);
IF NOT EXISTS (SELECT 1 FROM sys.indexes WHERE name = 'IX_STPRICESUBSIDY_item' AND object_id = OBJECT_ID('Pos.STPRICESUBSIDY'))
    CREATE INDEX IX_STPRICESUBSIDY_item ON Pos.STPRICESUBSIDY (item_kind, item_id, valid_from) INCLUDE (amount, active);
IF OBJECT_ID('Pos.STPRICESUBSIDYLINE', 'U') IS NULL
    CREATE TABLE Pos.STPRICESUBSIDYLINE (
        pos_sequence_id int NOT NULL CONSTRAINT PK_STPRICESUBSIDYLINE PRIMARY KEY,
        subsidy_id int NULL,
        unit_amount decimal(18,4) NOT NULL,
        quantity int NOT NULL,
        amount decimal(18,4) NOT NULL,
        vat decimal(5,2) NOT NULL,
        source_pos_sequence_id int NULL,
        created_on datetime NOT NULL);";

        /// <summary>
        /// The first insert handles counter-bookings: lines whose extra_info is '#' plus digits,
        /// and which are marked COUNTERBOOK or have quantity &lt;= 0. The source id is the run of
        /// digits after '#', so "#1234 x" yields 1234, and the line copies that source snapshot's
        /// subsidy id, unit amount and VAT. With quantity 0 the amount is the negated source total;
        /// a source without a snapshot drops out of the JOIN, and the second insert excludes it
        /// too. The second insert snapshots other lines with the latest active item_kind 1 rate
        /// starting on or before the book date (or created_on). Without a rate, no row is written.
        /// </summary>
        private const string cSnapshotTriggerSql = @"
CREATE OR ALTER TRIGGER Member.TR_STMEMBERPOS_PRICESUBSIDY ON Member.STMEMBERPOS
AFTER INSERT
AS
BEGIN
    SET NOCOUNT ON;
    IF NOT EXISTS (SELECT 1 FROM inserted WHERE item_id > 0)
        RETURN;

    -- counter-bookings: the amount the source line was booked with, never today's rate
    INSERT INTO Pos.STPRICESUBSIDYLINE (pos_sequence_id, subsidy_id, unit_amount, quantity, amount, vat, source_pos_sequence_id, created_on)
    SELECT i.pos_sequence_id, o.subsidy_id, o.unit_amount, ISNULL(i.quantity, 0),
           CASE WHEN ISNULL(i.quantity, 0) = 0 THEN -o.amount ELSE o.unit_amount * i.quantity END,
           o.vat, o.pos_sequence_id, dbo.datenow()
    FROM inserted i
    CROSS APPLY (SELECT TRY_CAST(SUBSTRING(i.extra_info, 2, PATINDEX('%[^0-9]%', SUBSTRING(i.extra_info, 2, 20) + ' ') - 1) AS int) AS source_id) s
    JOIN Pos.STPRICESUBSIDYLINE o ON o.pos_sequence_id = s.source_id
    WHERE i.item_id > 0
      AND ISNULL(i.extra_info, '') LIKE '#[0-9]%'
      AND (ISNULL(i.pos_source, '') = 'COUNTERBOOK' OR ISNULL(i.quantity, 0) <= 0)
      AND NOT EXISTS (SELECT 1 FROM Pos.STPRICESUBSIDYLINE x WHERE x.pos_sequence_id = i.pos_sequence_id);

    -- sales: the rate valid on the delivery day
    INSERT INTO Pos.STPRICESUBSIDYLINE (pos_sequence_id, subsidy_id, unit_amount, quantity, amount, vat, source_pos_sequence_id, created_on)
    SELECT i.pos_sequence_id, r.subsidy_id, r.amount, ISNULL(i.quantity, 0), r.amount * ISNULL(i.quantity, 0), ISNULL(i.vat, 0), NULL, dbo.datenow()
    FROM inserted i
    CROSS APPLY (SELECT TOP 1 p.subsidy_id, p.amount FROM Pos.STPRICESUBSIDY p
                 WHERE p.item_kind = 1 AND p.item_id = i.item_id AND p.active = 1
                   AND p.valid_from <= CAST(COALESCE(i.book_date, i.created_on) AS date)
                 ORDER BY p.valid_from DESC) r
    WHERE i.item_id > 0
      AND NOT (ISNULL(i.extra_info, '') LIKE '#[0-9]%' AND (ISNULL(i.pos_source, '') = 'COUNTERBOOK' OR ISNULL(i.quantity, 0) <= 0))
      AND NOT EXISTS (SELECT 1 FROM Pos.STPRICESUBSIDYLINE x WHERE x.pos_sequence_id = i.pos_sequence_id);
END";

        /// <summary>
        /// Holds database names whose rate table is known to exist; only positive results are
        /// stored, so a missing table is checked again on each call.
        /// </summary>
        private static readonly ConcurrentDictionary<string, bool> sTableChecked = new ConcurrentDictionary<string, bool>(StringComparer.OrdinalIgnoreCase);
        /// <summary>
        /// Holds database names where EnsureTable has run both scripts in this process.
        /// </summary>
        private static readonly ConcurrentDictionary<string, bool> sObjectsEnsured = new ConcurrentDictionary<string, bool>(StringComparer.OrdinalIgnoreCase);
        #endregion
        public PriceSubsidies(ConnectedUser aConnectedUser)
        {
            ConnectedUser = aConnectedUser;
        }

        public bool IsEnabled(int aOwnerId)
        {
            return GetParameterValue(cEnabledParameter, aOwnerId) == "1";
        }

        #region Rates

        /// <summary>
        /// Returns active rates newest first. When the table is missing it returns an empty list
        /// without creating anything, so reads never create schema.
        /// </summary>
        public List<PriceSubsidyRate> GetRates(PriceSubsidyKind aKind, int aItemId)
        {
            List<PriceSubsidyRate> resultList = new List<PriceSubsidyRate>();
            using (SqlConnection conn = ConnectedUser.GetConnection())
            {
                if (!TableExists(conn))
                {
                    return resultList;
                }
                using (SqlCommand cmd = new SqlCommand("SELECT subsidy_id, valid_from, amount, ISNULL(changed_by, ''), changed_on FROM Pos.STPRICESUBSIDY " +
                                                "WHERE item_kind = @kind AND item_id = @item AND active = 1 ORDER BY valid_from DESC", conn))
                {
                    cmd.Parameters.AddWithValue("@kind", (int)aKind);
                    cmd.Parameters.AddWithValue("@item", aItemId);
                    using (SqlDataReader rdr = cmd.ExecuteReader())
                    {
                        while (rdr.Read())
                        {
                            resultList.Add(new PriceSubsidyRate { Id = rdr.GetInt32(0), Kind = aKind, ItemId = aItemId, ValidFrom = rdr.GetDateTime(1), Amount = rdr.GetDecimal(2), ChangedBy = rdr.GetString(3), ChangedOn = rdr.GetDateTime(4) });
                        }
                        return resultList;
                    }
                }
            }
        }

        /// <summary>
        /// The rate valid on a day: the start date itself onwards until the next period starts.
        /// </summary>
        public PriceSubsidyRate GetRate(PriceSubsidyKind aKind, int aItemId, DateTime aDeliveryDate)
        {
            // Because the list is sorted descending, the first match is the latest period already
            // started. With periods starting on day 10 and day 20, day 15 skips day 20 and gets
            // day 10, while day 20 gets day 20. Before every start date the result is null.
            return GetRates(aKind, aItemId).FirstOrDefault(r => r.ValidFrom.Date <= aDeliveryDate.Date);
        }

        /// <summary>Saves a period; one row per start date, so saving the same start date again updates it.</summary>
        public void SaveRate(PriceSubsidyKind aKind, int aItemId, DateTime aValidFrom, decimal aAmount, string aChangedBy)
        {
            using (SqlConnection conn = ConnectedUser.GetConnection())
            {
                // Creates the tables and trigger before the first write, so snapshots only start
                // once a rate has been saved in that database.
                EnsureTable(conn);
                // Updates the active row with the same start date, or inserts one when none
                // matched; a removed period is not revived, and a new row is added instead.
                const string sql = "UPDATE Pos.STPRICESUBSIDY SET amount = @amount, changed_on = dbo.datenow(), changed_by = @by " +
                                   "WHERE item_kind = @kind AND item_id = @item AND valid_from = @from AND active = 1; " +
                                   "IF @@ROWCOUNT = 0 INSERT INTO Pos.STPRICESUBSIDY (item_kind, item_id, valid_from, amount, active, created_on, created_by, changed_on, changed_by) " +
                                   "VALUES (@kind, @item, @from, @amount, 1, dbo.datenow(), @by, dbo.datenow(), @by);";
                using (SqlCommand cmd = new SqlCommand(sql, conn))
                {
                    cmd.Parameters.AddWithValue("@kind", (int)aKind);
                    cmd.Parameters.AddWithValue("@item", aItemId);
                    // Typed as date, so any time part is dropped, matching the date column and the
                    // trigger's CAST to date.
                    cmd.Parameters.Add("@from", System.Data.SqlDbType.Date).Value = aValidFrom.Date;
                    // Rounded to four decimals to match decimal(18,4).
                    cmd.Parameters.Add("@amount", System.Data.SqlDbType.Decimal).Value = Math.Round(aAmount, 4);
                    // Null becomes empty, and the value is cut to the 100 characters of
                    // changed_by.
                    cmd.Parameters.AddWithValue("@by", Truncate(aChangedBy ?? String.Empty, 100));
                    cmd.ExecuteNonQuery();
                }
            }
        }

        public void RemoveRate(PriceSubsidyKind aKind, int aRateId, string aChangedBy)
        {
            using (SqlConnection conn = ConnectedUser.GetConnection())
            {
                if (!TableExists(conn))
                {
                    return;
                }
                // A soft delete: existing snapshots keep their subsidy_id and amounts, and GetRate
                // falls back to the previous period. The kind must also match, so an id of the
                // other kind is left untouched.
                using (SqlCommand cmd = new SqlCommand("UPDATE Pos.STPRICESUBSIDY SET active = 0, changed_on = dbo.datenow(), changed_by = @by WHERE subsidy_id = @id AND item_kind = @kind", conn))
                {
                    cmd.Parameters.AddWithValue("@id", aRateId);
                    cmd.Parameters.AddWithValue("@kind", (int)aKind);
                    cmd.Parameters.AddWithValue("@by", Truncate(aChangedBy ?? String.Empty, 100));
                    cmd.ExecuteNonQuery();
                }
            }
        }

        #endregion

        #region Invoicing

        /// <summary>
        /// The two subsidy invoice line items for an activity reservation on its start date.
        /// Empty when the switch is off, the program has no rate or the rate is zero.
        /// </summary>
        public List<PriceSubsidyInvoiceLine> InvoiceLinesForReservation(Reservation aReservation, int aOwnerId)
        {
            CalendarItem calItem = aReservation?.CalendarItem;
            if (calItem == null || !calItem.HasProgram || !IsEnabled(aOwnerId))
            {
                return new List<PriceSubsidyInvoiceLine>();
            }
            // The program rate is read live on the start date, not from a snapshot.
            PriceSubsidyRate rate = GetRate(PriceSubsidyKind.Activity, calItem.Program.Id, aReservation.StartTime);
            if (rate == null || rate.Amount == decimal.Zero)
            {
                return new List<PriceSubsidyInvoiceLine>();
            }
            // The template takes {0} as start time and {1} as stop time, both as HH:mm; with the
            // default it gives "(van 09:00 tot 10:30)".
            string suffix = String.Format(Param("subsidy_time_format", aOwnerId, "(van {0} tot {1})"), aReservation.StartTime.ToString("HH:mm"), aReservation.StopTime.ToString("HH:mm"));
            return BuildInvoiceLines(rate.Amount, calItem.Program.Vat, aReservation.Quantity, calItem.Program.Description, suffix, aOwnerId);
        }

        /// <summary>
        /// The two subsidy invoice line items for a POS line, read from the booked snapshot.
        /// Empty when the switch is off or the line carries no snapshot.
        /// </summary>
        public List<PriceSubsidyInvoiceLine> InvoiceLinesForPosLine(int aPosSequenceId, string aArticleName, int aOwnerId)
        {
            List<PriceSubsidyInvoiceLine> resultList = new List<PriceSubsidyInvoiceLine>();
            if (aPosSequenceId <= 0 || !IsEnabled(aOwnerId))
            {
                return resultList;
            }
            using (SqlConnection conn = ConnectedUser.GetConnection())
            {
                // The line table is checked on every call; this check is not cached.
                using (SqlCommand tableCmd = new SqlCommand("SELECT CASE WHEN OBJECT_ID('Pos.STPRICESUBSIDYLINE', 'U') IS NULL THEN 0 ELSE 1 END", conn))
                {
                    if (Convert.ToInt32(tableCmd.ExecuteScalar()) != 1)
                    {
                        return resultList;
                    }
                }
                using (SqlCommand cmd = new SqlCommand("SELECT unit_amount, quantity, vat, amount FROM Pos.STPRICESUBSIDYLINE WHERE pos_sequence_id = @id", conn))
                {
                    cmd.Parameters.AddWithValue("@id", aPosSequenceId);
                    using (SqlDataReader rdr = cmd.ExecuteReader())
                    {
                        // No snapshot row or a zero unit amount yields no lines.
                        if (!rdr.Read() || rdr.GetDecimal(0) == decimal.Zero)
                        {
                            return resultList;
                        }
                        // VAT comes from the snapshot row, so later changes to the article's VAT
                        // do not alter old lines.
                        // A zero-quantity line with a booked total uses that total as its single-unit amount.
                        decimal unitAmount = rdr.GetInt32(1) == 0 && rdr.GetDecimal(3) != decimal.Zero ? rdr.GetDecimal(3) : rdr.GetDecimal(0);
                        // The booked quantity is passed as is, so a counter-booking keeps its
                        // negative sign.
                        return BuildInvoiceLines(unitAmount, rdr.GetDecimal(2), rdr.GetInt32(1), aArticleName, String.Empty, aOwnerId);
                    }
                }
            }
        }

        /// <summary>The two lines: the municipality share (negative price) and the subsidy line at the amount ex VAT.</summary>
        private List<PriceSubsidyInvoiceLine> BuildInvoiceLines(decimal aAmountInclVat, decimal aVat, int aQuantity, string aArticleName, string aSuffix, int aOwnerId)
        {
            // A counter-booking carries a negative quantity: the invoice lines carry it too.
            int lineQuantity = aQuantity == 0 ? 1 : aQuantity;
            // A non-empty suffix is set off from the description by one space.
            string suffix = String.IsNullOrEmpty(aSuffix) ? String.Empty : " " + aSuffix;
            // With 12.10 incl VAT at 21, the municipality line is -12.10 at 0% VAT and the subsidy
            // line is 12.10 / 1.21 = 10.00 ex VAT at 21%, so the pair nets to zero incl VAT. A
            // quantity of 0 becomes 1, and the division is not rounded here.
            return new List<PriceSubsidyInvoiceLine>
            {
                new PriceSubsidyInvoiceLine { Description = Param("subsidy_municipality_label", aOwnerId, "Aandeel van de gemeente") + suffix, UnitPriceExVat = -aAmountInclVat, Vat = decimal.Zero, Quantity = lineQuantity },
                new PriceSubsidyInvoiceLine { Description = (Param("subsidy_label", aOwnerId, "Prijssubsidie") + " " + (aArticleName ?? String.Empty)).Trim() + suffix, UnitPriceExVat = aVat == decimal.Zero ? aAmountInclVat : aAmountInclVat / (decimal.One + aVat / 100m), Vat = aVat, Quantity = lineQuantity }
            };
        }

        /// <summary>
        /// A blank or whitespace parameter value falls back to the given default.
        /// </summary>
        private string Param(string aName, int aOwnerId, string aDefault)
        {
            string value = GetParameterValue(aName, aOwnerId);
            return String.IsNullOrWhiteSpace(value) ? aDefault : value;
        }

        #endregion

        #region Guards and bootstrap

        private static bool TableExists(SqlConnection aConnection)
        {
            // Once present it stays; the existence check runs once per database.
            if (sTableChecked.ContainsKey(aConnection.Database))
            {
                return true;
            }
            // Only a found table is cached.
            using (SqlCommand cmd = new SqlCommand("SELECT CASE WHEN OBJECT_ID('Pos.STPRICESUBSIDY', 'U') IS NULL THEN 0 ELSE 1 END", aConnection))
            {
                bool exists = Convert.ToInt32(cmd.ExecuteScalar()) == 1;
                if (exists)
                {
                    sTableChecked[aConnection.Database] = true;
                }
                return exists;
            }
        }

        /// <summary>
        /// If either script throws, nothing is cached, so the next SaveRate tries again. The
        /// trigger script uses CREATE OR ALTER, so a rerun replaces the trigger.
        /// </summary>
        private static void EnsureTable(SqlConnection aConnection)
        {
            if (sObjectsEnsured.ContainsKey(aConnection.Database))
            {
                return;
            }
            using (SqlCommand cmd = new SqlCommand(cCreateTablesSql, aConnection))
            {
                cmd.ExecuteNonQuery();
            }
            using (SqlCommand cmd = new SqlCommand(cSnapshotTriggerSql, aConnection))
            {
                cmd.ExecuteNonQuery();
            }
            // Also marks the table as present, so TableExists skips its query afterwards.
            sTableChecked[aConnection.Database] = true;
            sObjectsEnsured[aConnection.Database] = true;
        }

        #endregion
    }
}
