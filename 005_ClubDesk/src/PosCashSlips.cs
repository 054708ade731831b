/*
 * Builds and prints cash-drawer slips: cash put in or taken out, and the start or end balance of a
 * till. PrintCashMovement and PrintBalance each call Build for the shared header data, fill in
 * their own amounts, then hand the model to Print. Build returns null when printing is off or no
 * receipt printer is set, and the caller then quietly stops with no warning. Print passes the
 * model to ReceiptPrinter.PrintCashSlip and turns a refusal or an exception into a warning text,
 * so none of these methods throws. Counts turns the entered denomination rows into the count lines
 * PrintBalance expects.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Drabezo.TorveNo.BusinessLayer;
using Drabezo.TorveNo.Logon;
using ClientSettings = Drabezo.TorveNo.Logon.ClientSettings;

namespace Club_Desk
{
    /// <summary>
    /// De kassabonnen: inschrijven, uitschrijven en de start- of eindbalans.
    /// Een mislukte afdruk komt terug als waarschuwing.
    /// </summary>
    internal static class PosCashSlips
    {
        /// <summary>
        /// Het inschrijven of uitschrijven van geld in de lade. Het teken van het bedrag kiest
        /// tussen inschrijven en uitschrijven.
        /// </summary>
        internal static void PrintCashMovement(ConnectedUser aConnectedUser, int aPosPointId,
                                               decimal aAmount, string aNote, out string aWarning)
        {
            // The warning is cleared first, so a slip that is skipped because printing is off
            // reports no warning; only Print sets one.
            aWarning = null;
            // A zero amount counts as CashIn. For example, -20 gives CashOut.
            CashSlipModel model = Build(aConnectedUser, aPosPointId,
                                        aAmount >= 0 ? CashSlipKind.CashIn : CashSlipKind.CashOut);
            if (model == null)
                return;

            // The amount keeps its sign, so a cash-out of 20 is stored on the model as -20.
            model.Amount = aAmount;
            model.Note = aNote ?? string.Empty;
            Print(model, out aWarning);
        }

        /// <summary>
        /// De start- of eindbalans. <paramref name="aCounts"/> is de ingegeven
        /// muntverdeling. Bij de eindbalans gaat de verwachte cash mee, dan drukt de bon het verschil.
        /// </summary>
        internal static void PrintBalance(ConnectedUser aConnectedUser, int aPosPointId,
                                          bool aStart, decimal aTotal,
                                          List<CashSlipCountLine> aCounts,
                                          decimal? aExpectedCash, out string aWarning)
        {
            aWarning = null;
            CashSlipModel model = Build(aConnectedUser, aPosPointId,
                                        aStart ? CashSlipKind.StartBalance : CashSlipKind.EndBalance);
            if (model == null)
                return;

            model.Amount = aTotal;
            // A null list keeps the model's own empty list, so the slip never holds a null Counts.
            if (aCounts != null)
                model.Counts = aCounts;
            // On a start balance ExpectedCash stays null and Difference equals Amount. On an end
            // balance with a total of 480 and 500 expected, Difference is -20.
            if (!aStart)
                model.ExpectedCash = aExpectedCash;

            Print(model, out aWarning);
        }

        /// <summary>De ingegeven verdeling als bonregels — alleen de biljetten en munten met een aantal.</summary>
        internal static List<CashSlipCountLine> Counts(IEnumerable<DenomRow> aRows)
        {
            List<CashSlipCountLine> lLines = new List<CashSlipCountLine>();
            if (aRows == null)
                return lLines;

            foreach (DenomRow lRow in aRows)
            {
                // Null rows and rows with a zero or negative count are dropped. Each line's Amount
                // is value times count, so a value of 0.50 with count 4 gives 2.00.
                if (lRow == null || lRow.Count <= 0)
                    continue;
                lLines.Add(new CashSlipCountLine
                {
                    Label = lRow.Label,
                    Count = lRow.Count,
                    Amount = lRow.Value * lRow.Count,
                });
            }
            return lLines;
        }

        /// <summary>
        /// De gemeenschappelijke kopij. Geeft niets terug als het printen uit staat of er geen
        /// kassabon-printer is gekozen.
        /// </summary>
        private static CashSlipModel Build(ConnectedUser aConnectedUser, int aPosPointId, CashSlipKind aKind)
        {
            try
            {
                // Each early return gives null, which both callers read as nothing to print,
                // without a warning.
                if (aConnectedUser == null)
                    return null;
                ClientSettings lSettings = (System.Windows.Application.Current as App)?.ClientSettings;
                if (lSettings == null)
                    return null;
                if (!lSettings.BartenderPrint)
                    return null;
                string lPrinter = (lSettings.BarTicketPrinter ?? string.Empty).Trim();
                if (lPrinter.Length == 0)
                    return null;

                return new CashSlipModel
                {
                    Kind = aKind,
                    PrinterName = lPrinter,
                    Currency = aConnectedUser.Currency,
                    When = DateTime.Now,
                    Title = Title(aKind),
                    HeaderLines = SellViewModel.TicketHeaderLines(aConnectedUser),
                    PosPointName = PosPointName(aConnectedUser, aPosPointId),
                    EmployeeName = aConnectedUser.CurrentEmployee?.FullName ?? string.Empty,
                };
            }
            catch (Exception lEx)
            {
                // A failure while gathering header lines, the point name or the employee also
                // gives null. It is only logged, and the caller sees no warning.
                DebugLog.Warn("kassabon opbouwen mislukt: " + lEx.Message, "CashSlip");
                return null;
            }
        }

        private static string Title(CashSlipKind aKind)
        {
            switch (aKind)
            {
                case CashSlipKind.CashIn:
                    return T.Get("lblMoneyInDrawer");
                case CashSlipKind.CashOut:
                    return T.Get("lblMoneyOutDrawer");
                case CashSlipKind.StartBalance:
                    return T.Get("lblstartbalance");
                default:
                    // The default branch covers EndBalance and any other value.
                    return T.Get("lblClosingCash");
            }
        }

        private static string PosPointName(ConnectedUser aConnectedUser, int aPosPointId)
        {
            try
            {
                // An unknown id, a missing point list or an exception all give an empty name.
                return aConnectedUser.PosPoints?.FindById(aPosPointId)?.Description ?? string.Empty;
            }
            catch
            {
                return string.Empty;
            }
        }

        private static void Print(CashSlipModel aModel, out string aWarning)
        {
            aWarning = null;
            try
            {
                if (ReceiptPrinter.PrintCashSlip(aModel, out string lError))
                    return;
                // A null error becomes an empty string. The two empty strings are passed as
                // further arguments to the text lookup.
                aWarning = T.Get("msgCashSlipNotPrinted", lError ?? string.Empty, "", "");
                DebugLog.Warn("kassabon niet geprint: " + lError, "CashSlip");
            }
            catch (Exception lEx)
            {
                // An exception from the printer also becomes a warning instead of propagating to
                // the caller.
                aWarning = T.Get("msgCashSlipNotPrinted", lEx.Message, "", "");
                DebugLog.Warn("kassabon printen mislukt: " + lEx.Message, "CashSlip");
            }
        }
    }
}
