using System;
using System.Collections.Generic;
using System.Linq;
using Dapper;
using Microsoft.Data.SqlClient;

namespace Drabezo.TorveNo.DataLayer
{
    /// <summary>
    /// Data access for invoice auto-send: CodaBox toggle per status and the send/retry markers.
    /// The retry cap is a fixed fail-safe (no configuration).
    /// </summary>
    public static class DLInvoiceAutoSend
    {
        /// <summary>Fixed attempt cap for the CodaBox retry, not configurable.</summary>
        public const int MaxCodaboxAttempts = 5;

        /// <summary>
        /// Statuses whose invoices are forwarded automatically to CodaBox; empty set when none are
        /// switched on.
        /// </summary>
        public static HashSet<int> GetCodaboxStatusIds(SqlConnection aConnection) =>
            new HashSet<int>(aConnection.Query<int>(
                "SELECT status_id FROM Pos.STINVOICESTATUS WHERE auto_codabox = 1"));

        public static void SetStatusCodabox(SqlConnection aConnection, int aStatusId, bool aOn) =>
            aConnection.Execute(
                "UPDATE Pos.STINVOICESTATUS SET auto_codabox = @on WHERE status_id = @id",
                new { on = aOn, id = aStatusId });

        /// <summary>
        /// True only when the invoice exists and its channel is 'email'.
        /// </summary>
        public static bool IsSentByEmail(SqlConnection aConnection, int aInvoiceId) =>
            aConnection.ExecuteScalar<int>(
                "SELECT COUNT(*) FROM Pos.STINVOICE WHERE invoice_id = @id AND channel = 'email'",
                new { id = aInvoiceId }) > 0;

        /// <summary>Records a sent email invoice; an already pending CodaBox flag is kept.</summary>
        public static void MarkSentByEmail(SqlConnection aConnection, int aInvoiceId, DateTime aNow, bool aToCodabox) =>
            aConnection.Execute(
                "UPDATE Pos.STINVOICE SET channel = 'email', sent_on = ISNULL(sent_on, @now),\r\n                codabox_pending = CASE WHEN @codabox = 1 THEN 1 ELSE codabox_pending END WHERE invoice_id = @id",
                new { now = aNow, codabox = aToCodabox, id = aInvoiceId });

        /// <summary>Arms the CodaBox watchdog.</summary>
        public static void MarkCodaboxPending(SqlConnection aConnection, int aInvoiceId) =>
            aConnection.Execute(
                "UPDATE Pos.STINVOICE SET codabox_pending = 1 WHERE invoice_id = @id",
                new { id = aInvoiceId });

        /// <summary>
        /// Pending CodaBox invoices that are ready: not interfaced, under the attempt cap, and either
        /// sent via Peppol or with a sent item on record.
        /// </summary>
        public static List<int> GetCodaboxReady(SqlConnection aConnection) =>
            aConnection.Query<int>(
                "SELECT i.invoice_id FROM Pos.STINVOICE i\r\n                WHERE i.codabox_pending = 1 AND ISNULL(i.interfaced, 0) = 0 AND ISNULL(i.codabox_retry, 0) < @max\r\n                AND (i.peppol_sent_on IS NOT NULL OR EXISTS (SELECT 1 FROM Planner.STSENTITEMS s WHERE s.invoice_id = i.invoice_id))\r\n                ORDER BY i.invoice_id",
                new { max = MaxCodaboxAttempts })
            .ToList();

        /// <summary>
        /// Clears the pending flag only; the attempt counter is left as it is.
        /// </summary>
        public static void SetCodaboxDone(SqlConnection aConnection, int aInvoiceId) =>
            aConnection.Execute(
                "UPDATE Pos.STINVOICE SET codabox_pending = 0 WHERE invoice_id = @id",
                new { id = aInvoiceId });

        /// <summary>Counts one more CodaBox attempt for the invoice.</summary>
        public static void AddCodaboxAttempt(SqlConnection aConnection, int aInvoiceId) =>
            aConnection.Execute(
                "UPDATE Pos.STINVOICE SET codabox_retry = ISNULL(codabox_retry, 0) + 1 WHERE invoice_id = @id",
                new { id = aInvoiceId });
    }
}
