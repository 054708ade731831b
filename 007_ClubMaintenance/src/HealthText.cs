/*
 * Turns server health checks into display rows. Rows maps each check through Row and then sorts
 * them. Row keeps an error check's own message unless the key builds its detail locally; otherwise
 * Detail picks a translated message for the key from Count, When and Detail. Title gives each key
 * a label, and Markers expands brace tokens inside codabox and ponto details. The class keeps no
 * state of its own, and every text goes through T.Get, so the wording follows the connected user's
 * language resources.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Drabezo.TorveNo.BusinessLayer;

namespace ClubMaintenance {
    // A HealthCheck rendered for the views: translated title, status and detail line.
    public class HealthRow {
        public HealthStatus Status { get; set; }
        public string Title { get; set; }
        public string Detail { get; set; }
        // Brush key of the status dot (Good/Warn/Bad, else Text3).
        public string Brush {
            get {
                if (Status == HealthStatus.Ok) {
                    return "Good";
                }
                if (Status == HealthStatus.Warning) {
                    return "Warn";
                }
                if (Status == HealthStatus.Error) {
                    return "Bad";
                }
                return "Text3";
            }
        }
    }

    internal static class HealthText {
        // Rows orders worst state first; the sort is stable, so ties keep the input order.
        public static List<HealthRow> Rows(IEnumerable<HealthCheck> aChecks) {
            // Descending order puts the highest enum value first, so this reads worst first only
            // while Error has the largest HealthStatus value and Ok the smallest.
            return aChecks.Select(Row).OrderByDescending(r => r.Status).ToList();
        }

        public static HealthRow Row(HealthCheck c) {
            // Title is set the same way for every check; only the choice of Detail depends on the
            // branch below.
            HealthRow vRow = new HealthRow { Status = c.Status, Title = Title(c.Key) };
            // A failed check with a message of its own: show the server's message as is.
            if (c.Status == HealthStatus.Error && !string.IsNullOrEmpty(c.Detail) && !HasOwnDetail(c.Key)) {
                // For example, an Error check with key "space" and Detail "query failed" shows
                // "query failed", while an Error check with key "modules" goes to Detail(c), where
                // c.Detail is only an argument of msgHealthModulesBad.
                vRow.Detail = c.Detail;
            }
            else {
                // Reached by Ok and Warning checks, by errors with an empty Detail, and by the
                // four keys listed in HasOwnDetail.
                vRow.Detail = Detail(c);
            }
            return vRow;
        }

        // Keys whose whole Detail is produced by the switch, not carried through verbatim as above.
        static bool HasOwnDetail(string aKey) {
            // Detail(c) passes the Detail of these keys into a message or through Markers, so
            // showing it verbatim would skip that formatting.
            return aKey == "modules" || aKey == "database_jobs" || aKey == "codabox" || aKey == "ponto";
        }

        // Title = the localized label, or the product name for integrations.
        static string Title(string aKey) {
            switch (aKey) {
            case "modules":         return T.Get("lblHealthModules");
            case "getdate_defaults": return T.Get("lblHealthGetdate");
            case "errors_24h":      return T.Get("lblHealthErrors");
            case "space":           return T.Get("lblSpaceRemaining");
            case "daily_jobs": case "daily_jobs_off": return T.Get("lblNightlyJobs");
            case "database_jobs":   return T.Get("lblDatabaseJobs");
            // This literal is returned in every UI language.
            case "token": case "token_template": case "token_empty": return "Web interface token";  // no translation key
            case "mail_azure": case "mail_smtp": case "mail_none": return T.Get("lblHealthMail");
            case "mollie_none": case "mollie": return "Mollie";
            case "codabox": case "codabox_none": return "CodaBox";
            case "ponto_noaccounts": case "ponto_none": case "ponto": return "Ponto";
            case "whatsapp_none": case "whatsapp": return "WhatsApp";
            case "sms_none": case "sms": return "SMS";
            case "technogym": return "Technogym";
            case "egym": return "eGym";
            case "milon": return "Milon";
            case "inbody": return "InBody";
            case "unitouch": return "Unitouch";
            // An unknown key is shown as the raw key, just as the default branch of Detail shows
            // the server text unchanged.
            default:                return aKey;
            }
        }

        static string Date(System.DateTime? aWhen) {
            // A null date shows "-". In a .NET custom format "/" is the culture's date separator,
            // so the output need not contain slashes.
            return aWhen.HasValue ? aWhen.Value.ToString("dd/MM/yyyy") : "-";
        }

        // {key args} -> "(translated text)"; an unknown key is left as written.
        static string Markers(string aDetail) {
            if (string.IsNullOrEmpty(aDetail)) {
                return aDetail;
            }
            // Matches a word key, optionally followed by a space and arguments up to the closing
            // brace. "{never}" becomes "(" plus the lblNeverRan text plus ")", and "{sync x}"
            // passes "x" to lblLastSync.
            return Regex.Replace(aDetail, @"\{(\w+)( [^}]*)?\}", vMatch => {
                // Group 2 keeps its leading space, and Trim removes it; the value is empty when
                // the marker has no arguments.
                string vArgs = vMatch.Groups[2].Value.Trim();
                switch (vMatch.Groups[1].Value) {
                case "credentials": return "(" + T.Get("lblNoCredentials") + ")";
                case "never":       return "(" + T.Get("lblNeverRan") + ")";
                case "since":       return "(" + T.Get("lblNotRunSince", vArgs) + ")";
                case "expired":     return "(" + T.Get("lblAuthExpired", vArgs) + ")";
                case "expires":     return "(" + T.Get("lblAuthExpires", vArgs) + ")";
                case "sync":        return "(" + T.Get("lblLastSync", vArgs) + ")";
                // An unrecognised marker such as "{foo bar}" is kept exactly as matched.
                default:            return vMatch.Value;
                }
            });
        }

        static string Detail(HealthCheck c) {
            // A missing Count becomes "0", so messages that print vCount show 0 rather than a
            // blank.
            string vCount = c.Count.GetValueOrDefault().ToString();
            switch (c.Key) {
            case "modules":
                return c.Status == HealthStatus.Ok
                    ? T.Get("msgHealthModulesOk")
                    : T.Get("msgHealthModulesBad", vCount, c.Detail);
            case "getdate_defaults":
                // A null, zero or negative Count gives msgHealthNone. The two empty strings fill
                // the second and third arguments of the string overload.
                return (c.Count ?? 0) > 0 ? T.Get("msgHealthGetdate", vCount, "", "") : T.Get("msgHealthNone");
            case "errors_24h":
                return (c.Count ?? 0) > 0 ? T.Get("msgHealthErrors", vCount, "", "") : T.Get("msgHealthNone");
            case "space":
                // Unlike the cases above, a Count of 0 still prints the space message; only a
                // missing Count gives "-".
                return c.Count.HasValue ? T.Get("msgHealthSpace", vCount, "", "") : "-";
            case "daily_jobs":
                // A missing When is checked before the status, so a job that never ran shows
                // msgNightlyNever whatever its status.
                if (!c.When.HasValue) {
                    return T.Get("msgNightlyNever");
                }
                // Any status other than Ok, Warning or Error, uses the late text with the last run
                // date and the count.
                return c.Status != HealthStatus.Ok
                    ? T.Get("msgNightlyLate", Date(c.When), vCount)
                    : T.Get("msgNightlyOk", Date(c.When));
            case "daily_jobs_off":
                return T.Get("msgNightlyOff");
            case "database_jobs":
                return c.Status == HealthStatus.Ok
                    ? T.Get("msgHealthNone")
                    : T.Get("msgDatabaseJobsBad", vCount, c.Detail);
            case "token":
                return c.Status == HealthStatus.Ok ? T.Get("msgTokenOk", vCount) : T.Get("msgTokenShort", vCount);
            case "token_template":
                return T.Get("msgTokenTemplate");
            case "token_empty":
                return T.Get("msgTokenEmpty");
            case "mail_azure":
                return T.Get("msgMailAzure", c.Detail);
            case "mail_smtp":
                return T.Get("msgMailSmtp", c.Detail);
            case "mail_none":
                return T.Get("msgMailNone");
            case "mollie_none":
                return T.Get("msgNotUsed");
            case "mollie":
                return T.Get("msgMollieOk", vCount);
            case "codabox_none":
                return T.Get("msgNotUsed");
            case "codabox": {
                // With a When value the text gives count and date, without one only the count. A
                // non-empty Detail then adds " - " and msgCheck around the expanded markers.
                string vStatus = c.When.HasValue ? T.Get("msgCodaboxOk", vCount, Date(c.When)) : T.Get("msgCodaboxCount", vCount);
                return vStatus + (string.IsNullOrEmpty(c.Detail) ? string.Empty : " - " + T.Get("msgCheck", Markers(c.Detail)));
            }
            case "ponto_noaccounts":
                return T.Get("msgPontoNoAccounts", vCount);
            case "ponto": {
                // Date(c.When) is passed even when When is null, so the message then shows "-".
                string vStatus = T.Get("msgPontoOk", vCount, Date(c.When));
                return vStatus + (string.IsNullOrEmpty(c.Detail) ? string.Empty : " - " + T.Get("msgCheck", Markers(c.Detail)));
            }
            case "ponto_none":
                return T.Get("msgNotUsed");
            case "whatsapp_none":
                return T.Get("msgNotUsed");
            case "whatsapp":
                return T.Get("msgIntegrationOnWith", c.Detail);
            case "sms_none":
                return T.Get("msgNotUsed");
            case "technogym":
                // For technogym a non-empty Detail is shown as the last-run part of the message.
                return string.IsNullOrEmpty(c.Detail) ? T.Get("msgIntegrationOn") : T.Get("msgIntegrationOnLastRun", c.Detail);
            case "sms":
            case "egym":
            case "milon":
            case "inbody":
            case "unitouch":
                return T.Get("msgIntegrationOn");
            default:
                // Any other key shows the server's text unchanged, and a null Detail becomes an
                // empty string.
                return c.Detail ?? string.Empty;  // the server's text as sent
            }
        }
    }
}
