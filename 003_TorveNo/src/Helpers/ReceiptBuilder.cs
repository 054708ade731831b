using System;
using System.Collections.Generic;
using System.Drawing.Printing;
using System.Linq;
using Drabezo.TorveNo.BusinessLayer;

namespace TorveNo.Helpers
{
    /// <summary>
    /// Fills the common parts of a receipt (printer, title, club header and footer, employee,
    /// customer, VAT totals) from the connected user of the running application.
    /// </summary>
    internal static class ReceiptBuilder
    {
        private static ConnectedUser User => (System.Windows.Application.Current as App)?.ConnectedUser;

        /// <summary>A new receipt for the printer, stamped now, with the club's header and footer.</summary>
        public static ReceiptModel New(string aPrinter, string aTitle, string aSubTitle = "")
        {
            ConnectedUser lUser = User;
            return new ReceiptModel
            {
                PrinterName = aPrinter ?? string.Empty,
                Title = aTitle ?? string.Empty,
                SubTitle = aSubTitle ?? string.Empty,
                When = DateTime.Now,
                Currency = lUser?.Currency ?? string.Empty,
                HeaderLines = TicketHeaderLines(),
                FooterLines = Lines(lUser?.CurrentClub?.TicketFooter),
                EmployeeFirstName = lUser?.CurrentEmployee?.FirstName ?? string.Empty
            };
        }

        /// <summary>Puts the member on the receipt; with aShowCredit also a non-zero credit balance.</summary>
        public static void SetCustomer(ReceiptModel aReceipt, Member aMember, bool aShowCredit = false)
        {
            if (aReceipt == null || aMember == null || aMember.MemberId <= 0) return;
            aReceipt.CustomerName = aMember.FullName ?? string.Empty;
            aReceipt.CustomerId = aMember.MemberId;
            if (aShowCredit && aMember.Credit != 0m)
            {
                aReceipt.ShowCredit = true;
                aReceipt.CustomerCredit = User?.RoundMoney(aMember.Credit) ?? aMember.Credit;
            }
        }

        /// <summary>Adds the VAT held in a VAT-inclusive amount to the total of its rate.</summary>
        public static void AddVat(Dictionary<decimal, decimal> aVat, decimal aPercent, decimal aAmount)
        {
            if (aVat == null || aPercent <= 0 || aAmount == 0) return;
            decimal lVat = Math.Round(aAmount - aAmount / (1 + aPercent / 100m), 2);
            aVat.TryGetValue(aPercent, out decimal lSum);
            aVat[aPercent] = lSum + lVat;
        }

        /// <summary>The number of copies a club parameter asks for, at least one.</summary>
        public static int Copies(string aParameter)
        {
            ConnectedUser lUser = User;
            string lValue = null;
            try { lValue = lUser?.GetParameterValue(aParameter, lUser.CurrentClub?.Id ?? 0); } catch { }
            return int.TryParse(lValue, out int lCopies) && lCopies > 0 ? lCopies : 1;
        }

        /// <summary>The header lines of the current club's tickets.</summary>
        public static string[] TicketHeaderLines() => Lines(User?.CurrentClub?.TicketHeader);

        public static string HelpedBy(string aFirstName) => T.Or("msgHelpedBy", "Geholpen door {0}").Replace("{0}", aFirstName ?? string.Empty);

        public static string Text(string aId, string aFallback) => T.Or(aId, aFallback);

        /// <summary>The text of the first id that has one, else the fallback.</summary>
        public static string Text(string[] aIds, string aFallback)
        {
            foreach (string lId in aIds ?? new string[0])
            {
                string lText = T.Or(lId, null);
                if (!string.IsNullOrEmpty(lText)) return lText;
            }
            return aFallback;
        }

        private static string[] Lines(string aText)
        {
            if (string.IsNullOrEmpty(aText)) return new string[0];
            return aText.Replace("\r\n", "\r").Replace('\n', '\r').Split('\r').ToArray();
        }
    }

    /// <summary>What the receipt code needs from the machine: its printers and the debug log.</summary>
    internal static class ReceiptHost
    {
        public static bool ExistsPrinter(string aName)
        {
            if (string.IsNullOrWhiteSpace(aName)) return false;
            try { return PrinterSettings.InstalledPrinters.Cast<string>().Any(p => string.Equals(p.Trim(), aName.Trim(), StringComparison.OrdinalIgnoreCase)); }
            catch { return false; }
        }

        public static void AddDebugLog(string aText, string aModule) => DebugLog.Info(aText, aModule);
    }
}
