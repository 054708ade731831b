using System;
using System.Collections.Generic;
using System.Linq;
using Drabezo.TorveNo.Logon;

namespace TorveNo;

/// <summary>
/// De betaalterminals van dit programma — een willekeurig aantal, elk met een
/// soort (<c>kind</c>) en een apparaatreferentie (IP-adres, com-poort,
/// terminal-id of Mollie-terminal-id).
/// <para>
/// Enkelvoudig opgeslagen in de ini-sleutel <c>PaymentTerminals</c> als
/// <c>kind~value~label</c>, gescheiden door een komma. De oude, kaartsoort-
/// gestuurde instellingen (<c>MollieTerminalId</c>, <c>ComPortBanksys</c>,
/// <c>BankTerminalIp</c> …) bestaan nog en worden bij opslaan meegeschreven,
/// zodat een oudere versie blijft werken.
/// </para>
/// </summary>
internal static class PaymentTerminals
{
    private const char EntrySep = ',';
    private const char FieldSep = '~';

    /// <summary>
    /// Exact lowercase comparison, so pass a normalised kind; "mollie", "ccv" and any unknown value
    /// give false.
    /// </summary>
    public static bool IsExclusive(string kind) =>
        kind == "ctep"     || kind == "banksys"
        || kind == "pax"   || kind == "zvt";

    /// <summary>
    /// Null when the current application is not an App; Load() then returns an empty list.
    /// </summary>
    private static ClientSettings Settings => (System.Windows.Application.Current as App)?.ClientSettings;

    /// <summary>
    /// De ingestelde betaalterminals. Valt bij een leeg <c>PaymentTerminals</c>
    /// terug op de oude losse ini-sleutels, zodat een bestaande opstelling na
    /// bijwerken gewoon blijft functioneren.
    /// </summary>
    public static List<PaymentTerminalDef> Load(ClientSettings cs)
    {
        if (cs == null)
            return new List<PaymentTerminalDef>();

        // A throwing getter reads as null and falls through to the legacy keys.
        var raw = Safe(() => cs.PaymentTerminals);
        // A list holding only unknown kinds parses to empty without consulting the legacy keys.
        if (!string.IsNullOrWhiteSpace(raw))
            return Parse(raw);

        return FromLegacyKeys(cs);
    }

    /// <summary>De terminals van het lopende programma.</summary>
    public static List<PaymentTerminalDef> Load() => Load(Settings);

    public static List<PaymentTerminalDef> Parse(string raw)
    {
        var list = new List<PaymentTerminalDef>();
        // Empty entries are dropped: "a,,b," yields two.
        foreach (var entry in (raw ?? string.Empty).Split(new[] { EntrySep }, StringSplitOptions.RemoveEmptyEntries))
        {
            var parts = entry.Split(FieldSep);
            if (parts.Length == 0) continue;

            var kind = Normalise(parts[0]);
            if (kind == null) continue;          // onbekende soort: weglaten

            list.Add(new PaymentTerminalDef
            {
                Kind  = kind,
                Value = parts.Length > 1 ? parts[1].Trim() : string.Empty,
                Label = parts.Length > 2 ? parts[2].Trim() : string.Empty,
            });
        }
        return list;
    }

    /// <summary>
    /// Separators inside Value and Label become spaces, so a label "Bar, left" cannot split the
    /// entry.
    /// </summary>
    public static string Serialise(IEnumerable<PaymentTerminalDef> terminals) =>
        string.Join(EntrySep.ToString(), (terminals ?? Enumerable.Empty<PaymentTerminalDef>())
            .Where(t => t != null && Normalise(t.Kind) != null)
            .Select(t => Normalise(t.Kind) + FieldSep + Clean(t.Value) + FieldSep + Clean(t.Label)));

    /// <summary>
    /// Bewaart de lijst. Schrijft de terminals ook naar de oude, kaartsoort-
    /// gestuurde ini-sleutels, zodat een oudere programmaversie daar op terug
    /// kan vallen.
    /// </summary>
    public static void Save(ClientSettings cs, IEnumerable<PaymentTerminalDef> terminals)
    {
        if (cs == null)
            return;

        var list = (terminals ?? Enumerable.Empty<PaymentTerminalDef>())
            .Where(t => t != null && Normalise(t.Kind) != null)
            .ToList();

        var raw = Serialise(list);
        DebugLog.Info("betaalterminals opslaan: " + (raw.Length == 0 ? "(geen)" : raw), "Hardware");

        // Each Set logs its own failure and carries on, so one failing key does not stop the rest.
        Set(() => cs.PaymentTerminals = raw);
        SyncLegacyKeys(cs, list);
    }

    // ------------------------------------------------------------
    // Backwards compatibility: de oude, kaart-soort-gestuurde instellingen
    // ------------------------------------------------------------

    private static void SyncLegacyKeys(ClientSettings cs, List<PaymentTerminalDef> list)
    {
        // Mollie: de ini kent drie slots. Eerste = actief, dan terugval.
        var mollie = list.Where(t => t.Kind == "mollie")
                         .Select(t => (t.Value ?? string.Empty).Trim())
                         .Where(v => v.Length > 0).ToList();
        // Only three Mollie ids fit; unused slots are cleared so stale ids do not remain.
        Set(() => cs.MollieTerminalId  = mollie.ElementAtOrDefault(0) ?? string.Empty);
        Set(() => cs.MollieTerminalId2 = mollie.ElementAtOrDefault(1) ?? string.Empty);
        Set(() => cs.MollieTerminalId3 = mollie.ElementAtOrDefault(2) ?? string.Empty);

        // Only the first terminal of each kind reaches the legacy keys.
        string ctep     = First(list, "ctep");
        string ccv      = First(list, "ccv");
        string pax      = First(list, "pax");
        string zvt      = First(list, "zvt");
        string banksys  = First(list, "banksys");

        Set(() => cs.ComPortBanksys      = ctep);
        Set(() => cs.BanksysTerminalId   = banksys);

        // BankTerminalIp was de dubbelzinnige sleutel: com-poort bij C-TEP, het
        // IP-adres bij de internetmodellen. Wij schrijven hem als IP-adres
        // (eerst-ingestelde), en laten BankTerminalProtocol het type zeggen.
        string ip = new[] { ccv, pax, zvt }.FirstOrDefault(v => v.Length > 0) ?? string.Empty;
        Set(() => cs.BankTerminalIp = ip);

        // First match wins: with a C-TEP and a PAX terminal the protocol is "C-TEP" while
        // BankTerminalIp holds the PAX address.
        string protocol = ctep.Length > 0 ? "C-TEP"
                        : ccv.Length  > 0 ? "CCV"
                        : pax.Length  > 0 ? "PAX"
                        : zvt.Length  > 0 ? "ZVT"
                        : banksys.Length > 0 ? "Banksys"
                        : string.Empty;
        Set(() => cs.BankTerminalProtocol = protocol);
    }

    /// <summary>
    /// Returns an empty string, never null, when the kind is absent.
    /// </summary>
    private static string First(List<PaymentTerminalDef> list, string kind) =>
        (list.FirstOrDefault(t => t.Kind == kind)?.Value ?? string.Empty).Trim();

    /// <summary>
    /// Rebuilds up to three Mollie terminals plus one other, picked by BankTerminalProtocol
    /// ignoring case; when that protocol's key is empty, a set BanksysTerminalId still yields a
    /// banksys terminal.
    /// </summary>
    private static List<PaymentTerminalDef> FromLegacyKeys(ClientSettings cs)
    {
        var list = new List<PaymentTerminalDef>();

        foreach (var raw in new[] { Safe(() => cs.MollieTerminalId),
                                    Safe(() => cs.MollieTerminalId2),
                                    Safe(() => cs.MollieTerminalId3) })
        {
            if (!string.IsNullOrWhiteSpace(raw))
                list.Add(new PaymentTerminalDef { Kind = "mollie", Value = raw.Trim() });
        }

        string protocol = (Safe(() => cs.BankTerminalProtocol) ?? string.Empty).Trim();
        string com      = (Safe(() => cs.ComPortBanksys)             ?? string.Empty).Trim();
        string ip       = (Safe(() => cs.BankTerminalIp)             ?? string.Empty).Trim();
        string terminal = (Safe(() => cs.BanksysTerminalId)          ?? string.Empty).Trim();

        if      (string.Equals(protocol, "CCV",     StringComparison.OrdinalIgnoreCase) && ip.Length  > 0)
            list.Add(new PaymentTerminalDef { Kind = "ccv",     Value = ip });
        else if (string.Equals(protocol, "C-TEP",   StringComparison.OrdinalIgnoreCase) && com.Length > 0)
            list.Add(new PaymentTerminalDef { Kind = "ctep",    Value = com });
        else if (string.Equals(protocol, "PAX",     StringComparison.OrdinalIgnoreCase) && ip.Length > 0)
            list.Add(new PaymentTerminalDef { Kind = "pax",     Value = ip });
        else if (string.Equals(protocol, "ZVT",     StringComparison.OrdinalIgnoreCase) && ip.Length > 0)
            list.Add(new PaymentTerminalDef { Kind = "zvt",     Value = ip });
        else if (terminal.Length > 0)
            list.Add(new PaymentTerminalDef { Kind = "banksys", Value = terminal });

        // Nothing is saved here, so this fallback and log repeat on every Load until Save stores a
        // list.
        if (list.Count > 0)
            DebugLog.Info("betaalterminals overgenomen uit de losse ini-sleutels: " + Serialise(list), "Hardware");

        return list;
    }

    /// <summary>
    /// Unknown kinds return null and are dropped by Parse, Serialise and Save.
    /// </summary>
    private static string Normalise(string kind)
    {
        switch ((kind ?? string.Empty).Trim().ToLowerInvariant())
        {
            case "mollie":   return "mollie";
            case "ctep":     return "ctep";
            case "ccv":      return "ccv";
            case "banksys":  return "banksys";
            case "pax":      return "pax";
            case "zvt":      return "zvt";
            default:         return null;
        }
    }

    private static string Clean(string s) =>
        (s ?? string.Empty).Replace(EntrySep, ' ').Replace(FieldSep, ' ').Trim();

    private static string Safe(Func<string> f)
    {
        try { return f(); }
        catch { return null; }
    }

    private static void Set(Action a)
    {
        try { a(); }
        catch (Exception ex) { DebugLog.Warn("ini schrijven mislukt: " + ex.Message, "Hardware"); }
    }
}
