/*
 * Launches one of two companion programs for a member, passing the member's stored database user,
 * password, server and database name as positional command-line arguments. StartTorveNo and
 * StartClubMaintenance both go through Start, which checks that all four values are present,
 * builds a quoted argument string with QuoteArgument, checks that the executable exists and then
 * starts it. Each outcome is logged under "Members", and the user is warned when the start fails,
 * or when credentials are incomplete and the caller asked to be told.
 */
namespace TorveNo;

/// <summary>
/// Starts TorveNo / ClubMaintenance for a member, using the database credentials
/// stored on the member (user, password, server and database).
/// </summary>
public static class CustomerClubLauncher
{
    public static bool IsBvbaDatabase(Drabezo.TorveNo.BusinessLayer.ConnectedUser aUser)
    {
        try
        {
            // A null user compares null with "1" and yields false. A missing club looks up club id
            // 0. Any exception from the lookup also counts as false.
            return aUser?.GetParameterValue("is_portal_db", aUser.CurrentClub?.Id ?? 0) == "1";
        }
        catch
        {
            return false;
        }
    }

    /// <summary>
    /// The extra text starts with a space so it follows the quoted database argument as separate
    /// arguments.
    /// </summary>
    public static void StartTorveNo(System.Windows.Window? aOwner, Drabezo.TorveNo.BusinessLayer.Member? aMember, bool aTellIncomplete = false) =>
        Start(aOwner, aMember, Drabezo.TorveNo.BusinessLayer.ClientFolders.App("TorveNo.exe"), " 1 1", aTellIncomplete);

    public static void StartClubMaintenance(System.Windows.Window? aOwner, Drabezo.TorveNo.BusinessLayer.Member? aMember) =>
        Start(aOwner, aMember, Drabezo.TorveNo.BusinessLayer.ClientFolders.App("ClubMaintenance.exe"), "", false);

    private static void Start(System.Windows.Window? aOwner, Drabezo.TorveNo.BusinessLayer.Member? aMember, string aFilePath, string aExtra, bool aTellIncomplete)
    {
        if (aMember == null)
        {
            return;
        }
        var user = aMember.Info1 ?? "";
        var pasword = aMember.Info2 ?? "";
        var hostName = aMember.Info6 ?? "";
        var databaseName = aMember.Info7 ?? "";
        var parameters = QuoteArgument(user, false) + " " + QuoteArgument(pasword, false) + " " + QuoteArgument(hostName, false) + " " + QuoteArgument(databaseName, true) + aExtra;
        // The password is shown as ***** so the text can go to the log.
        var description = string.Format("{0} for member {1}: {2} ***** {3} \"{4}\"{5}", System.IO.Path.GetFileName(aFilePath), aMember.MemberId, user, hostName, databaseName, aExtra);
        // Any value shorter than two characters, including an empty one, stops the launch.
        if (user.Length < 2 || pasword.Length < 2 || hostName.Length < 2 || databaseName.Length < 2)
        {
            DebugLog.Warn(string.Format("{0}: not started - member {1} has incomplete credentials (user {2}, password {3}, server {4}, database {5} chars)",
                System.IO.Path.GetFileName(aFilePath), aMember.MemberId, user.Length, pasword.Length, hostName.Length, databaseName.Length), "Members");
            if (aTellIncomplete)
            {
                MessageDialog.Warn(aOwner, T.Or("msgNoClubCredentials",
                    "Deze klant heeft geen volledige databankgegevens (DB user, wachtwoord, server en databank)."));
            }
            return;
        }
        if (!System.IO.File.Exists(aFilePath))
        {
            DebugLog.Warn("Not started - " + aFilePath + " does not exist", "Members");
            return;
        }
        try
        {
            // The using statement releases only the Process handle; the started program keeps
            // running. Start can return null, hence the "?" fallback.
            using var process = System.Diagnostics.Process.Start(aFilePath, parameters);
            DebugLog.Info("Started " + description + " (pid " + (process?.Id.ToString() ?? "?") + ")", "Members");
        }
        catch (System.Exception e)
        {
            DebugLog.Warn("Start failed - " + description + ": " + e.GetType().Name + ": " + e.Message, "Members");
            MessageDialog.Warn(aOwner, e.Message);
        }
    }

    /// <summary>Quotes a value as a single command line argument, escaping quotes and trailing backslashes.</summary>
    private static string QuoteArgument(string aValue, bool aAlways)
    {
        // Empty values are always quoted so their position in the argument list is kept.
        if (!aAlways && aValue.Length > 0 && aValue.IndexOfAny(new[] { ' ', '\t', '"' }) < 0)
        {
            return aValue;
        }
        var builder = new System.Text.StringBuilder("\"");
        var backslashes = 0;
        foreach (var ch in aValue)
        {
            if (ch == '\\')
            {
                backslashes++;
                continue;
            }
            // Backslashes are doubled only before a quote, plus one to escape it: a\"b becomes
            // "a\\\"b".
            builder.Append('\\', ch == '"' ? backslashes * 2 + 1 : backslashes);
            builder.Append(ch);
            backslashes = 0;
        }
        // Trailing backslashes are doubled so the closing quote is not escaped: C:\dir\ becomes
        // "C:\dir\\".
        builder.Append('\\', backslashes * 2);
        builder.Append('"');
        return builder.ToString();
    }
}
