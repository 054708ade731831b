/*
 * Reads and writes the terminal list kept in one client-settings string, with entries separated by
 * commas and fields by tildes as kind~value~label. Load parses that string when it is present and
 * otherwise rebuilds a list from older single-purpose keys. Save writes the string and then
 * rewrites those older keys from the same list so both forms agree. Settings reads go through Safe
 * and writes through Set, so a failing property gives null or a logged warning instead of an
 * exception. Unknown kinds are dropped on both parse and save.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Drabezo.TorveNo.Logon;

namespace Club_Desk
{
    /// <summary>Configuratie van de betaalterminals: een lijst in de client-instellingen,
    /// met terugval op de losse ini-sleutels van oudere versies.</summary>
    internal static class PaymentTerminals
    {
        /// <summary>
        /// Clean replaces both separators inside values and labels with spaces, so serialised text
        /// always splits back into the same entries and fields.
        /// </summary>
        private const char EntrySep = ',';
        private const char FieldSep = '~';

        /// <summary>
        /// Terminals die samen maar één toestel kunnen bedienen. Mollie Pointer heeft een
        /// eigen verbinding en valt hier buiten.
        /// </summary>
        public static bool IsExclusive(string kind)
        {
            // Returns true for ctep, banksys, pax and zvt, and false for mollie, ccv and anything
            // else.
            return kind == PaymentTerminalDef.KindCtep || kind == PaymentTerminalDef.KindBanksys
                || kind == PaymentTerminalDef.KindPax || kind == PaymentTerminalDef.KindZvt;
        }

        /// <summary>
        /// This is null when the running application is not App, and Load(null) then returns an
        /// empty list.
        /// </summary>
        private static ClientSettings Settings => (System.Windows.Application.Current as App)?.ClientSettings;

        /// <summary>De geconfigureerde lijst. Geen ingave → overgenomen uit de losse ini-sleutels.</summary>
        public static List<PaymentTerminalDef> Load(ClientSettings cs)
        {
            if (cs == null) return new List<PaymentTerminalDef>();
            // A null result from a throwing getter counts as blank, so both a missing and an
            // unreadable value lead to the legacy keys.
            var raw = Safe(() => cs.PaymentTerminals);
            if (!string.IsNullOrWhiteSpace(raw)) return Parse(raw);
            return FromLegacyKeys(cs);
        }

        /// <summary>Overload die zelf <c>Application.Current.ClientSettings</c> pakt.</summary>
        public static List<PaymentTerminalDef> Load() => Load(Settings);

        public static List<PaymentTerminalDef> Parse(string raw)
        {
            var result = new List<PaymentTerminalDef>();
            foreach (var entry in (raw ?? string.Empty).Split(new[] { EntrySep }, StringSplitOptions.RemoveEmptyEntries))
            {
                var f = entry.Split(FieldSep);
                if (f.Length == 0) continue;
                var kind = Normalise(f[0]);
                if (kind == null) continue;
                result.Add(new PaymentTerminalDef
                {
                    Kind = kind,
                    Value = f.Length > 1 ? f[1].Trim() : string.Empty,
                    Label = f.Length > 2 ? f[2].Trim() : string.Empty
                });
            }
            return result;
        }

        public static string Serialise(IEnumerable<PaymentTerminalDef> terminals)
        {
            // Every entry is written with all three fields, so a terminal with kind "CCV ", value
            // "1,2" and no label becomes "ccv~1 2~".
            return string.Join(EntrySep.ToString(),
                (terminals ?? Enumerable.Empty<PaymentTerminalDef>())
                .Where(t => t != null && Normalise(t.Kind) != null)
                .Select(t => Normalise(t.Kind) + FieldSep + Clean(t.Value) + FieldSep + Clean(t.Label)));
        }

        public static void Save(ClientSettings cs, IEnumerable<PaymentTerminalDef> terminals)
        {
            if (cs == null) return;
            // The list is filtered once so that the stored string and the legacy keys are built
            // from the same terminals.
            var list = (terminals ?? Enumerable.Empty<PaymentTerminalDef>())
                .Where(t => t != null && Normalise(t.Kind) != null).ToList();

            var serialised = Serialise(list);
            DebugLog.Info("betaalterminals opslaan: " + (serialised.Length == 0 ? "(geen)" : serialised), "Hardware");
            Set(() => cs.PaymentTerminals = serialised);

            // Oudere builds lezen <c>PaymentTerminals</c> niet — de losse sleutels
            // moeten dus consistent meekomen.
            SyncLegacyKeys(cs, list);
        }

        private static void SyncLegacyKeys(ClientSettings cs, List<PaymentTerminalDef> list)
        {
            // Up to three Mollie ids fill the three legacy slots in list order. Unused slots are
            // cleared, and ids beyond the third live only in the new string.
            var mollie = list.Where(t => t.Kind == PaymentTerminalDef.KindMollie)
                .Select(t => (t.Value ?? string.Empty).Trim()).Where(v => v.Length > 0).ToList();
            Set(() => cs.MollieTerminalId = mollie.ElementAtOrDefault(0) ?? string.Empty);
            Set(() => cs.MollieTerminalId2 = mollie.ElementAtOrDefault(1) ?? string.Empty);
            Set(() => cs.MollieTerminalId3 = mollie.ElementAtOrDefault(2) ?? string.Empty);

            string ctep = First(list, PaymentTerminalDef.KindCtep);
            string ccv = First(list, PaymentTerminalDef.KindCcv);
            string pax = First(list, PaymentTerminalDef.KindPax);
            string zvt = First(list, PaymentTerminalDef.KindZvt);
            string banksys = First(list, PaymentTerminalDef.KindBanksys);

            Set(() => cs.ComPortBanksys = ctep);
            Set(() => cs.BanksysTerminalId = banksys);
            // The legacy keys hold one IP, so only the first non-empty value among ccv, pax and
            // zvt is kept. The protocol is picked by the priority ctep, ccv, pax, zvt, banksys.
            // With both pax and ccv configured, the IP is the ccv value and the protocol is "CCV".
            string ip = new[] { ccv, pax, zvt }.FirstOrDefault(v => v.Length > 0) ?? string.Empty;
            Set(() => cs.BankTerminalIp = ip);
            string protocol = ctep.Length > 0 ? "C-TEP"
                : ccv.Length > 0 ? "CCV"
                : pax.Length > 0 ? "PAX"
                : zvt.Length > 0 ? "ZVT"
                : banksys.Length > 0 ? "Banksys" : string.Empty;
            Set(() => cs.BankTerminalProtocol = protocol);
        }

        /// <summary>
        /// Takes the first terminal of that kind and returns its trimmed value, or empty when there
        /// is none.
        /// </summary>
        private static string First(List<PaymentTerminalDef> list, string kind)
            => (list.FirstOrDefault(t => t.Kind == kind)?.Value ?? string.Empty).Trim();

        /// <summary>Installaties zonder de nieuwe sleutel moeten blijven werken.</summary>
        private static List<PaymentTerminalDef> FromLegacyKeys(ClientSettings cs)
        {
            var result = new List<PaymentTerminalDef>();
            foreach (var v in new[] { Safe(() => cs.MollieTerminalId), Safe(() => cs.MollieTerminalId2), Safe(() => cs.MollieTerminalId3) })
                if (!string.IsNullOrWhiteSpace(v))
                    result.Add(new PaymentTerminalDef { Kind = PaymentTerminalDef.KindMollie, Value = v.Trim() });

            var protocol = (Safe(() => cs.BankTerminalProtocol) ?? string.Empty).Trim();
            var ctep = (Safe(() => cs.ComPortBanksys) ?? string.Empty).Trim();
            var ip = (Safe(() => cs.BankTerminalIp) ?? string.Empty).Trim();
            var banksys = (Safe(() => cs.BanksysTerminalId) ?? string.Empty).Trim();
            // Mollie ids come first in slot order, then at most one bank terminal chosen by the
            // stored protocol. The Banksys id is used only when no protocol branch matched with a
            // non-empty value.
            if (string.Equals(protocol, "CCV", StringComparison.OrdinalIgnoreCase) && ip.Length > 0)
                result.Add(new PaymentTerminalDef { Kind = PaymentTerminalDef.KindCcv, Value = ip });
            else if (string.Equals(protocol, "PAX", StringComparison.OrdinalIgnoreCase) && ip.Length > 0)
                result.Add(new PaymentTerminalDef { Kind = PaymentTerminalDef.KindPax, Value = ip });
            else if (string.Equals(protocol, "C-TEP", StringComparison.OrdinalIgnoreCase) && ctep.Length > 0)
                result.Add(new PaymentTerminalDef { Kind = PaymentTerminalDef.KindCtep, Value = ctep });
            else if (banksys.Length > 0)
                result.Add(new PaymentTerminalDef { Kind = PaymentTerminalDef.KindBanksys, Value = banksys });

            if (result.Count > 0)
                DebugLog.Info("betaalterminals overgenomen uit de losse ini-sleutels: " + Serialise(result), "Hardware");
            return result;
        }

        private static string Normalise(string kind)
        {
            // Matching trims the input and ignores case. Null, blank or unknown input returns
            // null, which callers treat as an invalid kind.
            switch ((kind ?? string.Empty).Trim().ToLowerInvariant())
            {
                case PaymentTerminalDef.KindMollie: return PaymentTerminalDef.KindMollie;
                case PaymentTerminalDef.KindCtep: return PaymentTerminalDef.KindCtep;
                case PaymentTerminalDef.KindCcv: return PaymentTerminalDef.KindCcv;
                case PaymentTerminalDef.KindBanksys: return PaymentTerminalDef.KindBanksys;
                case PaymentTerminalDef.KindPax: return PaymentTerminalDef.KindPax;
                case PaymentTerminalDef.KindZvt: return PaymentTerminalDef.KindZvt;
                default: return null;
            }
        }

        private static string Clean(string s) => (s ?? string.Empty).Replace(EntrySep, ' ').Replace(FieldSep, ' ').Trim();

        private static string Safe(Func<string> f)
        {
            // The bare catch turns any failure into null, which callers read as "not set".
            try { return f(); } catch { return null; }
        }

        private static void Set(Action a)
        {
            try { a(); }
            catch (Exception ex) { DebugLog.Warn("ini schrijven mislukt: " + ex.Message, "Hardware"); }
        }
    }
}
