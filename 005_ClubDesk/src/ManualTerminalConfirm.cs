using System;
using System.Windows;
using Drabezo.TorveNo.BusinessLayer;

namespace Club_Desk
{
    /// <summary>
    /// Noodweg wanneer het betaalterminaal onbereikbaar is maar de betaling fysiek goed is.
    ///
    /// De knop is per definitie het bewijs dat er niets gevalideerd werd. Daarom achter het
    /// eigen recht <see cref="EmployeeAccess.CanConfirmTerminalManually"/>, met per keer een
    /// bewustzijnsvinkje en een spoor in transactie en historiek.
    /// </summary>
    internal static class ManualTerminalConfirm
    {
        /// <summary>
        /// Written as the result text of the transaction, so manually confirmed payments stay
        /// recognisable.
        /// </summary>
        public const string ResultMessage = "MANUEEL BEVESTIGD";

        /// <summary>
        /// Voert de bevestiging uit. Retourneert <c>true</c> bij geslaagde bevestiging.
        /// </summary>
        /// <param name="transId">0 = nieuwe transactie aanmaken, anders bestaande transactie.</param>
        public static bool Run(Window owner, ConnectedUser cu, int memberId, decimal amount,
            int transId, string serialNo, string model)
        {
            DebugLog.Method($"member {memberId} · {Currency.Fmt(amount)} · trans {transId}");
            // No connected user means no rights check is possible, so the confirmation is refused.
            if (cu == null) return false;

            if (!EmployeeAccess.CanConfirmTerminalManually(cu))
            {
                ConfirmWindow.Info(owner, T.Get("lblManualTerminalConfirm"),
                    T.Get("msgManualTerminalNoRight"), "OK", "\uE897", "Bad");
                return false;
            }

            bool acked = ConfirmWindow.AskWithAck(owner,
                T.Get("lblManualTerminalConfirm"),
                T.Get("msgManualTerminalConfirm", Currency.Fmt(amount)),
                T.Get("chkManualTerminalReceiptSeen", Currency.Fmt(amount)),
                T.Get("btnManualTerminalConfirm"), T.Get("BTNCANCEL"), "\uF083", "Warn");
            // Without the acknowledgement checkbox confirmed, nothing is written.
            if (!acked) return false;

            var who = cu.CurrentEmployee?.FullName ?? string.Empty;
            var result = ResultMessage + (who.Length > 0 ? " door " + who : string.Empty);

            try
            {
                // An existing transaction keeps its own serial and model when they are set; the
                // passed values are only a fallback.
                if (transId > 0)
                {
                    var t = cu.TransactionFactory.Get(transId);
                    if (t.SerialNo.Length > 0) serialNo = t.SerialNo;
                    if (t.Model.Length > 0) model = t.Model;
                }
                else
                {
                    transId = cu.TransactionFactory.Create(memberId, amount,
                        cu.CurrentClub?.Id ?? 0, Environment.MachineName, serialNo ?? string.Empty, model ?? string.Empty);
                }
                // Create may return 0; then no result is written but the history and success
                // return still follow.
                if (transId > 0)
                    cu.TransactionFactory.WriteResult(transId,
                        Drabezo.TorveNo.BusinessLayer.Transaction.TransactionStatus.OK,
                        string.Empty, string.Empty, result, serialNo ?? string.Empty, model ?? string.Empty);
            }
            catch (Exception ex)
            {
                DebugLog.Warn("transactie niet bijgewerkt: " + ex.Message, "Terminal");
            }

            // Historiek op het lid — zodat later nog te zien is dat dit niet door de
            // terminal werd gevalideerd.
            if (memberId > 0)
            {
                try
                {
                    var member = new Drabezo.TorveNo.BusinessLayer.Member(cu, memberId, false, 0);
                    member.AddHistoryLog(who, "Club Desk - BAR",
                        "Terminalbetaling manueel bevestigd (transactie " + transId + ")", Currency.Fmt(amount));
                }
                catch (Exception ex)
                {
                    DebugLog.Warn("historiek niet geschreven: " + ex.Message, "Terminal");
                }
            }

            // Logged as a warning so manual confirmations stand out in the log.
            DebugLog.Warn($"terminalbetaling {Currency.Fmt(amount)} manueel bevestigd door {who} · trans {transId}", "Terminal");
            return true;
        }
    }
}
