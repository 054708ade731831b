/*
 * Turns the stored terminal list into the terminals this station can actually use, and runs one
 * payment on the chosen terminal. Resolve keeps the usable entries and, if none remain, falls back
 * to a Mollie terminal id taken from a club parameter. Run asks the cashier to choose when more
 * than one remains and remembers the chosen key for the next picker. RunOn then opens the
 * kind-specific modal wait window, whose dialog result becomes Paid. _lastUsedKey is static, so
 * one value is shared by all calls in the process.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using Drabezo.TorveNo.BusinessLayer;

namespace Club_Desk
{
    /// <summary>Afhandeling per terminaltype: <c>ctep</c> · <c>ccv</c> · <c>pax</c> · <c>banksys</c> · <c>mollie</c>.</summary>
    internal static class TerminalGateway
    {
        /// <summary>
        /// De bruikbare lijst voor het huidige station: de instelling gefilterd op wat
        /// op dit toestel ook werkelijk aangesproken kan worden. C-TEP zonder configuratie
        /// en ZVT vallen weg.
        ///
        /// Blijft er niets over, dan is de mollie-terminal uit de clubinstelling het
        /// laatste redmiddel.
        /// </summary>
        public static List<PaymentTerminalDef> Resolve(ConnectedUser cu)
        {
            // If loading throws, the error is logged and whatever was collected before the failure
            // is returned instead of an exception.
            var result = new List<PaymentTerminalDef>();
            try
            {
                foreach (var t in PaymentTerminals.Load())
                    if (CanRun(t)) result.Add(t);

                if (result.Count == 0)
                {
                    // The club parameter is consulted only when no configured terminal survived
                    // CanRun.
                    var legacy = (cu?.GetParameterValue("mollie_terminal_id", 0) ?? string.Empty).Trim();
                    if (legacy.Length > 0)
                        result.Add(new PaymentTerminalDef { Kind = PaymentTerminalDef.KindMollie, Value = legacy, Label = "Mollie (clubinstelling)" });
                }
            }
            catch (Exception ex)
            {
                DebugLog.Warn("betaalterminals uitlezen faalde: " + ex.Message, "Terminal");
            }
            return result;
        }

        private static bool CanRun(PaymentTerminalDef t)
        {
            // A blank value rules out every kind, Mollie included. C-TEP additionally needs its
            // own configuration check, ZVT is always excluded, and the remaining kinds pass with
            // any non-empty value.
            if (t == null || string.IsNullOrWhiteSpace(t.Value)) return false;
            if (t.Kind == PaymentTerminalDef.KindCtep)
                return CtepWaitWindow.IsConfigured();
            if (t.Kind == PaymentTerminalDef.KindZvt) return false;
            return true;
        }

        /// <summary>Is er minstens één bruikbare terminal?</summary>
        public static bool IsConfigured(ConnectedUser cu) => Resolve(cu).Count > 0;

        /// <summary>
        /// Kiest, rekent af en meldt het resultaat.
        /// Bij meer dan één bruikbare terminal verschijnt eerst een keuze —
        /// de gekozen terminal draait daarna het volledige flow.
        /// </summary>
        public static TerminalResult Run(Window owner, ConnectedUser cu, int memberId, decimal amount)
        {
            DebugLog.Method($"member {memberId} · {Currency.Fmt(amount)}");

            var terminals = Resolve(cu);
            if (terminals.Count == 0)
            {
                DebugLog.Info("geen betaalterminal geconfigureerd — terminalstap overgeslagen", "Terminal");
                return new TerminalResult { Paid = false, Brand = string.Empty };
            }

            // With exactly one usable terminal it is used directly, without showing the picker.
            var pick = terminals[0];
            if (terminals.Count > 1)
            {
                DebugLog.Info($"{terminals.Count} betaalterminals — keuze vragen", "Terminal");
                var chooser = new TerminalPickerWindow(terminals, amount, _lastUsedKey) { Owner = owner };
                // Cancelling or closing the picker, or confirming without a selection, returns
                // unpaid with an empty brand and leaves _lastUsedKey unchanged.
                if (chooser.ShowDialog() != true || chooser.Selected == null)
                {
                    DebugLog.Info("terminalkeuze geannuleerd", "Terminal");
                    return new TerminalResult { Paid = false, Brand = string.Empty };
                }

                pick = chooser.Selected;
            }

            // The key is stored before the payment runs, so a terminal counts as last used even
            // when its payment fails.
            _lastUsedKey = pick.Key;
            DebugLog.Info($"terminal: {pick.Title} ({pick.Key})", "Terminal");
            return RunOn(owner, cu, memberId, amount, pick);
        }

        private static string _lastUsedKey = string.Empty;

        private static TerminalResult RunOn(Window owner, ConnectedUser cu, int memberId, decimal amount, PaymentTerminalDef pick)
        {
            // C-TEP is opened without pick.Value. CCV and the default Mollie window never report a
            // brand, and the other windows' Brand is read only when the payment succeeded. Any
            // unrecognised kind falls to the Mollie window.
            switch (pick.Kind)
            {
                case PaymentTerminalDef.KindCtep:
                    {
                        var w = new CtepWaitWindow(cu, memberId, amount) { Owner = owner };
                        var paid = w.ShowDialog() == true;
                        return new TerminalResult { Paid = paid, Brand = paid ? w.Brand : string.Empty };
                    }
                case PaymentTerminalDef.KindCcv:
                    {
                        var w = new CcvWaitWindow(cu, memberId, amount, pick.Value) { Owner = owner };
                        return new TerminalResult { Paid = w.ShowDialog() == true, Brand = string.Empty };
                    }
                case PaymentTerminalDef.KindPax:
                    {
                        var w = new PaxWaitWindow(cu, memberId, amount, pick.Value) { Owner = owner };
                        var paid = w.ShowDialog() == true;
                        return new TerminalResult { Paid = paid, Brand = paid ? w.Brand : string.Empty };
                    }
                case PaymentTerminalDef.KindBanksys:
                    {
                        var w = new BanksysWaitWindow(cu, memberId, amount, pick.Value) { Owner = owner };
                        var paid = w.ShowDialog() == true;
                        return new TerminalResult { Paid = paid, Brand = paid ? w.Brand : string.Empty };
                    }
                default:
                    {
                        var w = new TerminalWaitWindow(cu, memberId, amount, pick.Value) { Owner = owner };
                        return new TerminalResult { Paid = w.ShowDialog() == true, Brand = string.Empty };
                    }
            }
        }
    }
}
