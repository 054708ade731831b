/*
 * Describes the configured payment terminals and runs one payment on a chosen terminal. Resolve
 * loads the stored list, drops unusable entries and falls back to the club's Mollie terminal
 * setting. Run picks a terminal, asking the user when there are several, and refuses bridge-based
 * kinds while the shared bridge is busy. It then opens the kind-specific wait window through RunOn
 * and fills in card details with WithCard. Static state lasts for the process: the last used key,
 * which preselects the picker, and Busy, which is true while RunOn and WithCard run.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using Drabezo.TorveNo.BusinessLayer;
using Drabezo.TorveNo.DataLayer;
using MahApps.Metro.IconPacks;

namespace TorveNo
{
    /// <summary>
    /// Eén betaalterminal die de gebruiker mag gebruiken.
    /// </summary>
    public sealed class PaymentTerminalDef
    {
        /// <summary>
        /// Kind strings are compared exactly and case-sensitively by KindName, Glyph, CanRun, Run
        /// and RunOn.
        /// </summary>
        public const string KindMollie    = "mollie";
        public const string KindCtep      = "ctep";
        public const string KindCcv       = "ccv";
        public const string KindBanksys   = "banksys";
        public const string KindPax  = "pax";
        public const string KindZvt  = "zvt";

        /// <summary>
        /// Defaults to Mollie, so an entry without a kind is shown and run as a Mollie terminal.
        /// </summary>
        public string Kind  { get; set; } = KindMollie;
        public string Value { get; set; } = string.Empty;
        public string Label { get; set; } = string.Empty;

        /// <summary>Stabiele sleutel om "laatst gebruikt" en toegangsmatches te vergelijken.</summary>
        public string Key { get { return (Kind ?? string.Empty) + "|" + (Value ?? string.Empty).Trim(); } }

        /// <summary>Wat de gebruiker ziet.</summary>
        public string Title
        {
            get
            {
                // Falls back from Label to Value to the kind's display name, ignoring blank
                // values.
                string label = (Label ?? string.Empty).Trim();
                if (label.Length > 0) return label;
                string value = (Value ?? string.Empty).Trim();
                return value.Length > 0 ? value : KindName;
            }
        }

        /// <summary>Regel eronder: het typeveld en — indien anders — de varianttekst.</summary>
        public string Sub
        {
            get
            {
                string value = (Value ?? string.Empty).Trim();
                // Example: Kind ccv, Label "Bar", Value "pos1" give Title "Bar" and Sub
                // "CCV-terminal (IP) · pos1". Without a label, Title is already "pos1", so Sub is
                // just the kind name.
                return value.Length > 0 && !string.Equals(value, Title, StringComparison.OrdinalIgnoreCase)
                    ? KindName + " · " + value
                    : KindName;
            }
        }

        public string KindName
        {
            get
            {
                switch (Kind)
                {
                    case KindCtep:     return "C-TEP (Worldline/Banksys)";
                    case KindCcv:      return "CCV-terminal (IP)";
                    case KindBanksys:  return "Banksys (IP/COM-bridge)";
                    case KindPax:      return "PAX / PayWorld (IP)";
                    case KindZvt:      return "ZVT (IP)";
                    // Covers Mollie and any unrecognised kind.
                    default:           return "Mollie betaalterminal";
                }
            }
        }

        public PackIconLucideKind Glyph
        {
            get
            {
                switch (Kind)
                {
                    // Only Mollie gets the receipt icon; every other kind, unknown ones included,
                    // shows a card.
                    case KindMollie:   return PackIconLucideKind.Receipt;
                    default:           return PackIconLucideKind.CreditCard;
                }
            }
        }
    }

    /// <summary>
    /// Alle bruikbare betaalterminals, met de keuze- en betaalroutine.
    /// </summary>
    internal static class TerminalGateway
    {
        /// <summary>
        /// De bruikbare terminals (kind + adres/poort). Een C-TEP-regel telt pas mee als C-TEP ook geconfigureerd is.
        /// </summary>
        public static List<PaymentTerminalDef> Resolve(ConnectedUser cu)
        {
            // Exceptions are logged, not thrown. Entries added before the failure are kept, and a
            // failing Load also skips the Mollie fallback.
            List<PaymentTerminalDef> list = new List<PaymentTerminalDef>();
            try
            {
                foreach (PaymentTerminalDef pick in PaymentTerminals.Load())
                    if (CanRun(pick)) list.Add(pick);

                // Geen bruikbare terminal in de lijst → de Mollie-terminal van de clubinstelling.
                if (list.Count == 0)
                {
                    // Used only when no stored entry is usable. A null user gives an empty value
                    // and therefore no fallback.
                    string mollie = (cu?.GetParameterValue("mollie_terminal_id", 0) ?? string.Empty).Trim();
                    if (mollie.Length > 0)
                        list.Add(new PaymentTerminalDef { Kind = PaymentTerminalDef.KindMollie, Value = mollie, Label = "Mollie (clubinstelling)" });
                }
            }
            catch (Exception ex) { DebugLog.Warn("betaalterminals uitlezen faalde: " + ex.Message, "Terminal"); }
            return list;
        }

        /// <summary>Een onvolledige of leeg geconfigureerde terminal van de keuzelijst overslaan.</summary>
        private static bool CanRun(PaymentTerminalDef t)
        {
            // A blank Value drops an entry of any kind, and C-TEP entries also need CtepWaitWindow
            // to report a configuration.
            if (t == null || string.IsNullOrWhiteSpace(t.Value)) return false;
            return t.Kind != PaymentTerminalDef.KindCtep || CtepWaitWindow.IsConfigured();
        }

        /// <summary>Is er minstens één terminal bereikbaar voor dit toestel?</summary>
        public static bool IsConfigured(ConnectedUser cu)
        {
            // Reloads and filters the whole terminal list on every call.
            return Resolve(cu).Count > 0;
        }

        /// <summary>
        /// Vraagt betaling en geeft terug of hij gelukt is.
        /// Eén terminal → meteen hem gebruiken; meerdere → eerst laten kiezen (laatst gebruikte vooraf geselecteerd).
        /// Geen geldige terminal meer? → terminalstap overslaan (Paid = false).
        /// </summary>
        public static TerminalResult Run(Window owner, ConnectedUser cu, int memberId, decimal amount)
        {
            DebugLog.Method("member " + memberId + " · " + Currency.Fmt(amount), "Run", "D:\\Git\\wt-release-7090\\TorveNo\\Terminals\\TerminalGateway.cs");
            List<PaymentTerminalDef> terminals = Resolve(cu);
            if (terminals.Count == 0)
            {
                DebugLog.Info("geen betaalterminal geconfigureerd — terminalstap overgeslagen", "Terminal");
                return new TerminalResult { Paid = false, Brand = string.Empty };
            }

            // A single usable terminal is used without showing the picker.
            PaymentTerminalDef pick = terminals[0];
            if (terminals.Count > 1)
            {
                DebugLog.Info(terminals.Count + " betaalterminals — keuze vragen", "Terminal");
                // The picker gets the last used key for preselection. Closing it without a result,
                // or with nothing selected, ends the payment as not paid.
                TerminalPickerWindow picker = new TerminalPickerWindow(terminals, amount, _lastUsedKey) { Owner = owner };
                if (!picker.ShowDialog().GetValueOrDefault() || picker.Selected == null)
                {
                    DebugLog.Info("terminalkeuze geannuleerd", "Terminal");
                    return new TerminalResult { Paid = false, Brand = string.Empty };
                }
                pick = picker.Selected;
            }

            // Stored before paying, so a failed or cancelled payment still preselects this
            // terminal next time.
            _lastUsedKey = pick.Key;
            DebugLog.Info("terminal: " + pick.Title + " (" + pick.Key + ")", "Terminal");

            // Mollie en Banksys lopen niet via de gedeelde terminalbridge; de andere soorten wel.
            if (pick.Kind != PaymentTerminalDef.KindMollie
                && pick.Kind != PaymentTerminalDef.KindBanksys
                && TerminalBridge.Instance.Busy)
            {
                MessageDialog.Warn(owner, T.Or("msgTerminalBusyOtherPc",
                    "De betaalterminal verwerkt nu een betaling van een andere pc. Probeer zo meteen opnieuw."), null);
                return new TerminalResult { Paid = false, Brand = string.Empty };
            }

            // The finally block clears Busy even when a wait window throws; the exception still
            // reaches the caller.
            Busy = true;
            try { return WithCard(cu, RunOn(owner, cu, memberId, amount, pick)); }
            finally { Busy = false; }
        }

        /// <summary>
        /// Vult bij een gelukte betaling het merk (indien nog leeg) en het kaartnummer aan uit de opgeslagen
        /// terminaltransactie; anders worden transactie-id en kaartnummer gewist.
        /// </summary>
        private static TerminalResult WithCard(ConnectedUser cu, TerminalResult r)
        {
            // Example: a paid result with TransactionId 0 or null loses its card and id but keeps
            // its brand. Only a positive id triggers a database read.
            if (!r.Paid || !r.TransactionId.HasValue || r.TransactionId.Value <= 0)
            {
                r.TransactionId = null;
                r.Card          = string.Empty;
                return r;
            }
            string merk, kaart;
            TerminalTransactions.ReadCard(cu, r.TransactionId.Value, out merk, out kaart);
            // The brand reported by the wait window (C-TEP or Banksys) wins over the stored one.
            if (string.IsNullOrEmpty(r.Brand)) r.Brand = merk;
            r.Card = kaart;
            return r;
        }

        /// <summary>
        /// Loopt er op deze pc nu een terminalbetaling?
        /// </summary>
        public static bool Busy { get; private set; }
        private static TerminalResult RunOn(Window owner, ConnectedUser cu, int memberId, decimal amount, PaymentTerminalDef pick)
        {
            // ShowDialog returning true means paid; false or null means not paid. Only C-TEP and
            // Banksys give a brand, and only when paid. The default branch serves Mollie and any
            // unknown kind and sets no TransactionId, so WithCard then clears the card.
            switch (pick.Kind)
            {
                case PaymentTerminalDef.KindCtep:     { CtepWaitWindow          w = new CtepWaitWindow(cu, memberId, amount)                   { Owner = owner }; bool paid = w.ShowDialog() == true; return new TerminalResult { Paid = paid, Brand = paid ? w.Brand : string.Empty, TransactionId = w.TransactionId }; }
                case PaymentTerminalDef.KindCcv:      { CcvWaitWindow           w = new CcvWaitWindow(cu, memberId, amount, pick.Value)        { Owner = owner }; return new TerminalResult { Paid = w.ShowDialog() == true, Brand = string.Empty, TransactionId = w.TransactionId }; }
                case PaymentTerminalDef.KindPax:      { PaxWaitWindow         w = new PaxWaitWindow(cu, memberId, amount, pick.Value)       { Owner = owner }; return new TerminalResult { Paid = w.ShowDialog() == true, Brand = string.Empty, TransactionId = w.TransactionId }; }
                case PaymentTerminalDef.KindZvt:      { ZvtWaitWindow         w = new ZvtWaitWindow(cu, memberId, amount, pick.Value)       { Owner = owner }; return new TerminalResult { Paid = w.ShowDialog() == true, Brand = string.Empty, TransactionId = w.TransactionId }; }
                case PaymentTerminalDef.KindBanksys:  { BanksysWaitWindow     w = new BanksysWaitWindow(cu, memberId, amount, pick.Value)    { Owner = owner }; bool paid = w.ShowDialog() == true; return new TerminalResult { Paid = paid, Brand = paid ? w.Brand : string.Empty, TransactionId = w.TransactionId }; }
                default:           { TerminalWaitWindow      w = new TerminalWaitWindow(cu, memberId, amount, pick.Value)   { Owner = owner }; return new TerminalResult { Paid = w.ShowDialog() == true, Brand = string.Empty }; }
            }
        }

        /// <summary>
        /// Process-wide and empty until the first payment; it is shared by every caller of Run.
        /// </summary>
        private static string _lastUsedKey = string.Empty;
    }
}
