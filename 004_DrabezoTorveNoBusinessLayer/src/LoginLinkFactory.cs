/*
 * Finds the customer clubs whose name matches typed text, and mails staff or members of one of
 * those clubs a link to set a new password. FindClubs reads club records through the central
 * connection and turns each usable record into a CustomerClub that carries its own connection
 * string. ResolveClub narrows that list to one club, or returns a reply saying there is none or
 * several. The send methods then open a second ConnectedUser on the club database, pick up to
 * MaxAccountsPerMail matching accounts, mark each one invited, and send one localised HTML mail
 * with a button per account. Staff mails are throttled per club database and address by a static
 * map that every instance shares.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Text;
using static Drabezo.TorveNo.DataLayer.DLMember;
namespace Drabezo.TorveNo.BusinessLayer {
    //find where a person has access, and mail them the links that get them in.
    //a staff link opens the club's back-office - the account works for every club it applies to;
    //a member link opens the member portal of one club.
    public class LoginLinkFactory {
        /// <summary>
        /// Name of the setting that SenderMailbox reads on the central connection; when it is
        /// missing or blank, the fixed no-reply sender is used instead.
        /// </summary>
        private const string MailboxParameter= "loginlink_mailbox";
        /// <summary>
        /// FindClubs builds up to one club more than this, and ResolveClub trims an ambiguity reply
        /// back to this count.
        /// </summary>
        private const int    MaxCandidates   = 8;
        //the most accounts ever put in one message
        private const int    MaxAccountsPerMail= 5;
        //one staff mail per club and address within this many minutes
        private const int    StaffCooldownMinutes= 5;
        /// <summary>
        /// The central connection: it searches the club records, receives every log line the
        /// instance methods write, supplies the sender setting and sends the member mails.
        /// </summary>
        private readonly ConnectedUser ConnectedUser;
        public LoginLinkFactory(ConnectedUser aConnectedUser) {
            ConnectedUser= aConnectedUser;
        }
        /// <summary>
        /// Normalises the typed name, ranks it against every club row and keeps only the best rank.
        /// The result is empty on short input, on no match or on failure; a failure is logged and
        /// any clubs already built are still returned.
        /// </summary>
        public List<CustomerClub> FindClubs(string aName) {
            var lResult= new List<CustomerClub>();
            // The two-character minimum is checked here on the raw text, trimmed.
            if ((String.IsNullOrWhiteSpace(aName)) || (aName.Trim().Length < 2)) return lResult;
            var lWanted= Normalise(aName);
            // The minimum is checked again after Normalise because punctuation is dropped: "a."
            // passes the first test but normalises to "a" and returns an empty list.
            if (lWanted.Length < 2) return lResult;
            try {
                // Only rows with both info_6 and info_7 filled are fetched, because
                // BuildCustomerClub uses them as the server and the database.
                STMEMBERRow[] lBase= ConnectedUser.MemberFactory.GetMembers("ISNULL(info_6, '') <> '' AND ISNULL(info_7, '') <> ''","member_id, name",0);
                var lMatches= new List<KeyValuePair<int,int>>();
                foreach (STMEMBERRow lMember in lBase) {
                    // A null name becomes empty, and Rank rejects an empty name with -1.
                    string lOwner= Normalise(lMember.IsnameNull() ? String.Empty : lMember.name);
                    int lRank= Rank(lWanted,lOwner);
                    if (lRank < 0) continue;
                    lMatches.Add(new KeyValuePair<int,int>(lRank,lMember.member_id));
                }
                if (lMatches.Count == 0) return lResult;
                // Only the best tier survives: if any club matches exactly, every rank 1 and rank
                // 2 match is dropped, however many there are.
                int lBest= lMatches.Min(h => h.Key);
                // At most nine clubs (MaxCandidates + 1) are built, in query order. A club for
                // which BuildCustomerClub returns null is skipped without being replaced, so the
                // list can be shorter.
                foreach (var lHit in lMatches.Where(h => h.Key == lBest).Take(MaxCandidates + 1)) {
                    CustomerClub lFound= BuildCustomerClub(lHit.Value);
                    if (lFound != null) lResult.Add(lFound);
                }
            }
            catch (Exception lAnnotatedException) {
                // Exceptions from the query or the ranking end up here, and the clubs added so far
                // are still returned.
                ConnectedUser.InsertLoggingError(lAnnotatedException,"LoginLinkFactory.FindClubs");
            }
            return lResult;
        }
        /// <summary>
        /// Lowercases with the invariant culture and keeps only letters and digits, so "Sport-Club
        /// Noord!" becomes "sportclubnoord". Accented letters count as letters and are kept.
        /// </summary>
        private static string Normalise(string aValue) {
            if (String.IsNullOrWhiteSpace(aValue)) return String.Empty;
            var lSb= new StringBuilder(aValue.Length);
            string lLower= aValue.Trim().ToLowerInvariant();
            for (int i= 0;i < lLower.Length;i++) {
                char lC= lLower[i];
                if (Char.IsLetterOrDigit(lC)) lSb.Append(lC);
            }
            return lSb.ToString();
        }
        //best = 0 exact name, 1 wanted inside the name, 2 name inside wanted, -1 no standing at all
        private static int Rank(string aWanted,string aHave) {
            // An empty normalised club name never matches.
            if (aHave.Length == 0) return -1;
            if (aHave == aWanted) return 0;
            // Example: "sportclub" inside "sportclubnoord" ranks 1. Typed text of two or three
            // characters can only ever match exactly.
            if ((aHave.Contains(aWanted)) && (aWanted.Length >= 4)) return 1;
            // Example: typed "tennisclubgent" contains the club name "tennis" (6 characters), so
            // it ranks 2. A club name shorter than 5 characters, such as "club", never ranks 2.
            if ((aWanted.Contains(aHave)) && (aHave.Length >= 5)) return 2;
            return -1;
        }

        /// <summary>
        /// Loads the club's member record through the central connection and builds a connection
        /// string from its info fields. Returns null when Info1 or Info2 is shorter than 5
        /// characters or when Info6 or Info7 is empty; it also returns null on any exception, which
        /// it logs with the record id.
        /// </summary>
        private CustomerClub BuildCustomerClub(int aMemberId) {
            try {
                var lMember= new Member(ConnectedUser,aMemberId,false,0);
                if ((lMember.Info1.Length < 5) || (lMember.Info2.Length < 5) || (lMember.Info6.Length == 0) || (lMember.Info7.Length == 0)) return null;
                var lBuilder= new Microsoft.Data.SqlClient.SqlConnectionStringBuilder();
                // Trailing backslashes are removed from the server name.
                lBuilder.DataSource= lMember.Info6.TrimEnd('\\');
                lBuilder.InitialCatalog= lMember.Info7;
                lBuilder.UserID= lMember.Info1;
                lBuilder.Password= lMember.Info2;
                lBuilder.PersistSecurityInfo= false;
                lBuilder.MultipleActiveResultSets= false;
                // With Encrypt on and TrustServerCertificate off, SqlClient requires an encrypted
                // link and validates the server certificate. The connect timeout is 60 seconds.
                lBuilder.Encrypt= true;
                lBuilder.TrustServerCertificate= false;
                lBuilder.ConnectTimeout= 60;
                lBuilder.ApplicationName= "TorveNo login link";
                // The trimmed name stored here is what ResolveClub compares against for an exact
                // match.
                return new CustomerClub {Id=lMember.Id,Name=lMember.Name.Trim(),ConnectionString=lBuilder.ConnectionString};
            }
            catch (Exception lAnnotatedException) {
                ConnectedUser.InsertLoggingError(lAnnotatedException,String.Format("LoginLinkFactory.BuildCustomerClub({0})",aMemberId));
                return null;
            }
        }

        //a name that matches one club directly is not an ambiguity, no matter how many clubs it is
        //contained in - the caller decides what happens now, on this list
        private LoginLinkResult ResolveClub(string aClubName,out CustomerClub aClub) {
            // Contract: a null return means aClub is set and the caller may go on. A non-null
            // return is the reply to hand back, and aClub then stays null.
            aClub= null;
            List<CustomerClub> lFound= FindClubs(aClubName);
            if (lFound.Count == 0) return new LoginLinkResult {Status= LoginLinkStatus.ClubNotFound};
            if (lFound.Count > 1) {
                // The tie-break uses the raw typed name, trimmed and compared case-insensitively
                // in the current culture, not the normalised form. "Sport Club" and "Sportclub"
                // both normalise to "sportclub" and rank 0, but typing "sport club" picks only the
                // club stored as "Sport Club". If several clubs carry that exact name, the first
                // in query order wins.
                CustomerClub lExact= lFound.FirstOrDefault(c => String.Equals(c.Name,aClubName.Trim(),StringComparison.CurrentCultureIgnoreCase));
                if (lExact == null) return new LoginLinkResult {Status= LoginLinkStatus.ClubAmbiguous,Candidates= lFound.Take(MaxCandidates).ToList()};
                aClub= lExact;
                return null;
            }
            // A single hit is taken without any exact-name check, so a unique partial match goes
            // straight to that club.
            aClub= lFound[0];
            return null;
        }

        /// <summary>
        /// Each call builds a new ConnectedUser on the club database; nothing is cached.
        /// </summary>
        private ConnectedUser ClubUser(CustomerClub aClub) {
            return new ConnectedUser(aClub.ConnectionString,"TorveNo login link");
        }

        //the backend login url for a club found by its name; NotConfigured when the club has no usable url
        public LoginLinkResult FindStaffLoginUrl(string aClubName) {
            CustomerClub lClub;
            LoginLinkResult lBlocked= ResolveClub(aClubName,out lClub);
            if (lBlocked != null) return lBlocked;
            try {
                ConnectedUser lClubUser= ClubUser(lClub);
                // A null base url counts as empty. Whitespace and trailing slashes are stripped,
                // so the url returned never ends in a slash.
                string lUrl= (lClubUser.GetBaseUrlCore(0,false) ?? String.Empty).Trim().TrimEnd('/');
                if (!IsUsableUrl(lUrl)) {
                    // This is logged as information rather than as an error, and the caller gets
                    // NotConfigured.
                    ConnectedUser.InsertLoggingInformation(String.Format("No web_baseurl_core for club {0} ({1})",lClub.Id,lClub.Name),"LoginLinkFactory.FindStaffLoginUrl");
                    return new LoginLinkResult {Status= LoginLinkStatus.NotConfigured};
                }
                // Candidates carries the resolved club alongside the url.
                return new LoginLinkResult {Status= LoginLinkStatus.Accepted,LoginUrl= lUrl,Candidates= new List<CustomerClub> {lClub}};
            }
            catch (Exception lAnnotatedException) {
                // lClub is not null here, because ResolveClub returned null only after setting it.
                ConnectedUser.InsertLoggingError(lAnnotatedException,String.Format("LoginLinkFactory.FindStaffLoginUrl({0})",lClub.Id));
                return new LoginLinkResult {Status= LoginLinkStatus.Failed};
            }
        }

        //every active web account at the club with this address, capped at MaxAccountsPerMail
        public LoginLinkResult SendEmployee(string aClubName,string aEmail) {
            // The address is checked before any club search, so an invalid address gives Failed
            // rather than a club status.
            if (!IsUsableEmail(aEmail)) return new LoginLinkResult {Status= LoginLinkStatus.Failed};
            CustomerClub lClub;
            LoginLinkResult lBlocked= ResolveClub(aClubName,out lClub);
            if (lBlocked != null) return lBlocked;
            return SendEmployeeToClub(lClub,aEmail.Trim());
        }

        public LoginLinkResult SendEmployeeToClub(CustomerClub aClub,string aEmail) {
            // A null club or an empty connection string gives ClubNotFound, the same answer as a
            // failed search.
            if ((aClub == null) || (aClub.ConnectionString.Length == 0)) return new LoginLinkResult {Status= LoginLinkStatus.ClubNotFound};
            try {
                // The label "Name (Id)" is used only in log lines. This instance's sender mailbox
                // and central connection are passed in as the sender and the log user.
                return new LoginLinkResult {Status= SendEmployeeLinks(ClubUser(aClub),String.Format("{0} ({1})",aClub.Name,aClub.Id),aClub.Name,aEmail,SenderMailbox,ConnectedUser)};
            }
            catch (Exception lAnnotatedException) {
                ConnectedUser.InsertLoggingError(lAnnotatedException,String.Format("LoginLinkFactory.SendEmployeeToClub({0})",aClub.Id));
                return new LoginLinkResult {Status= LoginLinkStatus.Failed};
            }
        }

        //keyed by the target club and the address, not only the person
        private static readonly ConcurrentDictionary<string,DateTime> StaffLinkSentAt= new ConcurrentDictionary<string,DateTime>();

        /// <summary>
        /// Public and static, so it can run with any club connection and any log user. Steps in
        /// order: validate the address, check the cooldown, select the accounts, mark each one
        /// invited, send one mail, and record the send time on success.
        /// </summary>
        public static LoginLinkStatus SendEmployeeLinks(ConnectedUser aClubUser,string aLogWhere,string aClubName,string aEmail,string aSenderMailbox,ConnectedUser aLogUser) {
            string lEmail= (aEmail ?? String.Empty).Trim();
            if (!IsUsableEmail(lEmail)) return LoginLinkStatus.Failed;
            string lKey= CooldownKey(aClubUser,lEmail);
            DateTime lSent;
            // Example: if a mail went out at minute 0, a request at 4m59s is skipped. A request at
            // exactly 5m goes ahead, because the gap is no longer less than five minutes.
            if (StaffLinkSentAt.TryGetValue(lKey,out lSent) && (DateTime.UtcNow-lSent) < TimeSpan.FromMinutes(StaffCooldownMinutes)) {
                aLogUser.InsertLoggingInformation(String.Format("Employee login link for [{0}] at {1} skipped: one went out less than {2} minutes ago",lEmail,aLogWhere,StaffCooldownMinutes),"LoginLinkFactory.SendEmployeeLinks");
                // Accepted is returned here, as in the no-account case below, so the caller gets
                // the same status whether the mail was sent, skipped or had no account to go to.
                return LoginLinkStatus.Accepted;
            }
            // All employees of the club are read and then filtered. Take keeps the first five in
            // the order they are enumerated.
            List<Employee> lEmployees= new Employees(aClubUser,String.Empty,0,0).Where(e => (e.Active) && (e.AllowWebApp) && (HasAddress(e.EmailAddress,lEmail))).Take(MaxAccountsPerMail).ToList();
            if (lEmployees.Count == 0) {
                aLogUser.InsertLoggingInformation("No active web employee for [" + lEmail + "] at " + aLogWhere,"LoginLinkFactory.SendEmployeeLinks");
                return LoginLinkStatus.Accepted;
            }
            //one link per account: the mail names every account it found
            var lLinks= new List<(string FullName,string Url)>();
            foreach (Employee lEmployee in lEmployees) {
                // An account without an http url gets no button, but it still counts for the log
                // line and for the choice of language and greeting.
                string lUrl= lEmployee.CorePasswordLinkUrl;
                if (!IsUsableUrl(lUrl)) continue;
                // The invite status is saved before the mail is sent, so it stays Invited even if
                // sending fails.
                lEmployee.InviteStatus= InviteStatusTypes.Invited;
                lEmployee.Update(String.Empty);
                lLinks.Add((lEmployee.FullName,lUrl));
            }
            if (lLinks.Count == 0) {
                // Reached only when none of the matched accounts had a usable url. This is logged
                // as an error, and the caller gets NotConfigured.
                aLogUser.InsertLoggingError("No web_baseurl_core for " + aLogWhere + "; no employee login link sent","LoginLinkFactory.SendEmployeeLinks",false);
                return LoginLinkStatus.NotConfigured;
            }
            // The language and the greeting name come from the first matched employee, even if
            // that employee's link was skipped.
            string lLang= LanguageOf(lEmployees[0].LanguageId);
            string lFrom= String.IsNullOrWhiteSpace(aSenderMailbox) ? "noreply@loginlinks.example" : aSenderMailbox.Trim();
            // Blocks on the asynchronous send; true marks the body as HTML.
            bool lSent2= Drabezo.TorveNo.BusinessLayer.General.Mail.GraphMailer.TrySendMail(aLogUser,lFrom,lEmail,StaffSubject(lLang,aClubName),StaffBody(lLang,lEmployees[0].FirstName,aClubName,lLinks),true).GetAwaiter().GetResult();
            // The time is stored only on success, so a failed send can be retried at once.
            if (lSent2) StaffLinkSentAt[lKey]= DateTime.UtcNow;
            // The log lists the ids of every matched employee, including those without a button.
            aLogUser.InsertLoggingInformation(String.Format("Employee login link for {0} at {1} - sent: {2}",String.Join(", ",lEmployees.Select(e => e.Id)),aLogWhere,lSent2),"LoginLinkFactory.SendEmployeeLinks");
            return lSent2 ? LoginLinkStatus.Accepted : LoginLinkStatus.Failed;
        }

        /// <summary>
        /// The stored field may hold several addresses separated by ';' or ','. Each one is trimmed
        /// and compared with ordinal, case-insensitive rules, and a null field matches nothing.
        /// </summary>
        private static bool HasAddress(string aOnFile,string aEmail) {
            return (aOnFile ?? String.Empty).Split(new[] {';',','},StringSplitOptions.RemoveEmptyEntries).Any(a => a.Trim().Equals(aEmail,StringComparison.OrdinalIgnoreCase));
        }

        private static string CooldownKey(ConnectedUser aClubUser,string aEmail) {
            // The key is the server and database of the club connection plus the lowercased
            // address. Two club records that point at the same database share one cooldown, while
            // the same address at two databases gets two.
            var lBuilder= new Microsoft.Data.SqlClient.SqlConnectionStringBuilder(aClubUser.ConnectionString);
            return lBuilder.DataSource + "|" + lBuilder.InitialCatalog + "|" + aEmail.ToLowerInvariant();
        }

        //every account in the connected club that owns the address
        public LoginLinkResult SendMember(string aClubName,string aEmail) {
            // As on the staff path, an invalid address gives Failed before any club search is
            // made.
            if (!IsUsableEmail(aEmail)) return new LoginLinkResult {Status= LoginLinkStatus.Failed};
            CustomerClub lClub;
            LoginLinkResult lBlocked= ResolveClub(aClubName,out lClub);
            if (lBlocked != null) return lBlocked;
            return SendMemberToClub(lClub,aEmail.Trim());
        }

        public LoginLinkResult SendMemberToClub(CustomerClub aClub,string aEmail) {
            if ((aClub == null) || (aClub.ConnectionString.Length == 0)) return new LoginLinkResult {Status= LoginLinkStatus.ClubNotFound};
            try {
                ConnectedUser lClubUser= ClubUser(aClub);
                // A null list counts as empty. Members with an id of 0 or less, or with
                // HasValidEmail false, are dropped, and at most five remain.
                List<Member> lMembers= (lClubUser.MemberFactory.GetAllMembersBySameEmail(aEmail) ?? new List<Member>()).Where(m => (m.MemberId > 0) && (m.HasValidEmail)).Take(MaxAccountsPerMail).ToList();
                if (lMembers.Count == 0) {
                    ConnectedUser.InsertLoggingInformation(String.Format("No member for [{0}] at club {1} ({2})",aEmail,aClub.Id,aClub.Name),"LoginLinkFactory.SendMemberToClub");
                    // Accepted is returned with no mail sent, the same status as a successful
                    // send.
                    return new LoginLinkResult {Status= LoginLinkStatus.Accepted};
                }
                var lInvites= new List<(string Name,string Url)>();
                foreach (Member lMember in lMembers) {
                    // A member whose InviteUrl(0) does not start with http is skipped and gets no
                    // button.
                    string lLink= lMember.InviteUrl(0);
                    if (!IsUsableUrl(lLink)) continue;
                    // The invite status is set before the mail goes out, so it stays Invited even
                    // if sending fails.
                    lMember.SetInviteStatus(InviteStatusTypes.Invited);
                    lInvites.Add((lMember.FullName,lLink));
                }
                if (lInvites.Count == 0) {
                    ConnectedUser.InsertLoggingError(String.Format("No web_baseurl_core for club {0} ({1}); no member login link sent",aClub.Id,aClub.Name),"LoginLinkFactory.SendMemberToClub",false);
                    return new LoginLinkResult {Status= LoginLinkStatus.NotConfigured};
                }
                // The language, the greeting name and the recipient all come from the first
                // member. The mail goes to that member's stored address, not to the address that
                // was typed.
                string lLang= LanguageOf(lMembers[0].LanguageId);
                // The reply-to address comes from the club of the first member's OwnerId.
                bool lSent= Send(lMembers[0].EmailAddress,MemberSubject(lLang,aClub.Name),MemberBody(lLang,lMembers[0].Firstname,aClub.Name,lInvites),ClubReplyTo(lClubUser,lMembers[0].OwnerId));
                ConnectedUser.InsertLoggingInformation(String.Format("Member login link for {0} account(s) at club {1} ({2}) - sent: {3}",lInvites.Count,aClub.Id,aClub.Name,lSent),"LoginLinkFactory.SendMemberToClub");
                return new LoginLinkResult {Status= lSent ? LoginLinkStatus.Accepted : LoginLinkStatus.Failed};
            }
            catch (Exception lAnnotatedException) {
                ConnectedUser.InsertLoggingError(lAnnotatedException,String.Format("LoginLinkFactory.SendMemberToClub({0})",aClub.Id));
                return new LoginLinkResult {Status= LoginLinkStatus.Failed};
            }
        }

        private static bool IsUsableEmail(string aEmail) {
            // Null or whitespace is rejected before ClubUtilities.IsValidEmail sees the trimmed
            // address.
            return (!String.IsNullOrWhiteSpace(aEmail)) && ClubUtilities.IsValidEmail(aEmail.Trim());
        }

        private static bool IsUsableUrl(string aUrl) {
            // Accepts any value that starts with "http" in any case, which also covers https; the
            // url is not parsed any further.
            return (!String.IsNullOrWhiteSpace(aUrl)) && (aUrl.StartsWith("http",StringComparison.OrdinalIgnoreCase));
        }

        private string SenderMailbox {
            get {
                // The setting is read again on every access.
                string lConfigured= (ConnectedUser.GetParameterValue(MailboxParameter,0) ?? String.Empty).Trim();
                return lConfigured.Length > 0 ? lConfigured : "noreply@loginlinks.example";
            }
        }

        private bool Send(string aTo,string aSubject,string aBody,string aReplyTo= null) {
            // Blocks on the asynchronous send, passing true for HTML, then two nulls, then the
            // reply-to address.
            return Drabezo.TorveNo.BusinessLayer.General.Mail.GraphMailer.TrySendMail(ConnectedUser,SenderMailbox,aTo,aSubject,aBody,true,null,null,aReplyTo).GetAwaiter().GetResult();
        }

        //the club's own address, or the shared no-reply when it is unavailable
        private static string ClubReplyTo(ConnectedUser aClubUser,int aOwnerId) {
            // The shared no-reply address is returned if the club is missing, if its address fails
            // IsValidEmail, or if the lookup throws, since any exception is swallowed.
            try {
                Club lClub= aClubUser.Clubs.FindByClubId(aOwnerId);
                if ((lClub != null) && (ClubUtilities.IsValidEmail(lClub.Email))) return lClub.Email;
            }
            catch {
            }
            return "noreply@loginlinks.example";
        }

        private static string LanguageOf(string aLanguageId) {
            // Example: " NL-be " becomes "nl-be" and then "nl". "pt", null and empty all fall back
            // to "en".
            string lLang= (aLanguageId ?? String.Empty).Trim().ToLowerInvariant();
            if (lLang.Length > 2) lLang= lLang.Substring(0,2);
            switch (lLang) {
                case "nl": return "nl";
                case "fr": return "fr";
                case "de": return "de";
                default: return "en";
            }
        }

        private static string Greeting(string aLang,string aFirstName) {
            // The first name is HTML-encoded and preceded by a space. A blank name gives "Hello,"
            // with no name.
            string lName= aFirstName.Trim().Length > 0 ? " " + WebUtility.HtmlEncode(aFirstName.Trim()) : String.Empty;
            switch (aLang) {
                case "nl": return "Dag" + lName + ",";
                case "fr": return "Bonjour" + lName + ",";
                case "de": return "Hallo" + lName + ",";
                default: return "Hello" + lName + ",";
            }
        }

        private static string Button(string aLang) {
            switch (aLang) {
                case "nl": return "Nieuw wachtwoord instellen";
                case "fr": return "Définir un nouveau mot de passe";
                case "de": return "Neues Passwort festlegen";
                default: return "Set a new password";
            }
        }

        private static string NotAsked(string aLang) {
            switch (aLang) {
                case "nl": return "Heb je dit niet gevraagd? Dan hoef je niets te doen - er is niets gewijzigd.";
                case "fr": return "Vous n'avez rien demandé ? Vous n'avez rien à faire - rien n'a été modifié.";
                case "de": return "Sie haben das nicht angefordert? Dann brauchen Sie nichts zu tun - es wurde nichts geändert.";
                default: return "Didn't ask for this? Then there is nothing to do - nothing has been changed.";
            }
        }

        /// <summary>
        /// Wraps the body in one styled block, followed by a small fixed signature line.
        /// </summary>
        private static string Shell(string aBody) {
            return "<div style=\"font-family:Segoe UI,Arial,sans-serif;font-size:15px;color:#222;line-height:1.5\">" + aBody + "<p style=\"font-size:13px;color:#666\">TorveNo</p></div>";
        }

        private static string ButtonHtml(string aUrl,string aLabel) {
            // The label is inserted as it is, so it must already be HTML-safe: Buttons encodes the
            // account names, and Button returns fixed text.
            return "<p style=\"margin:24px 0\"><a href=\"" + aUrl + "\" style=\"background:#e2001a;color:#fff;text-decoration:none;padding:12px 22px;border-radius:6px;display:inline-block;font-weight:600\">" + aLabel + "</a></p>";
        }

        private static string StaffSubject(string aLang,string aClub) {
            switch (aLang) {
                // The club name goes into the subject unencoded, while the body encodes it.
                case "nl": return "Opnieuw inloggen op TorveNo (" + aClub + ")";
                case "fr": return "Se reconnecter à TorveNo (" + aClub + ")";
                case "de": return "Wieder bei TorveNo anmelden (" + aClub + ")";
                default: return "Sign in to TorveNo again (" + aClub + ")";
            }
        }

        private static string StaffBody(string aLang,string aFirstName,string aClub,List<(string Name,string Url)> aLinks) {
            // The club name is encoded because it is placed inside HTML.
            string lClub= WebUtility.HtmlEncode(aClub);
            (string Intro,string Note) lBase;
            switch (aLang) {
                case "nl":
                    // The single use and the one-hour validity are only wording in the mail;
                    // nothing in this class sets or checks them.
                    lBase= ("Je vroeg hulp om weer in te loggen op TorveNo voor <b>" + lClub + "</b>. Met de knop hieronder stel je zelf een nieuw wachtwoord in.","Je huidige wachtwoord blijft gewoon werken tot je zelf een nieuw instelt. De link werkt één keer en blijft 1 uur geldig.");
                    break;
                case "fr":
                    lBase= ("Vous avez demandé de l'aide pour vous reconnecter à TorveNo pour <b>" + lClub + "</b>. Le bouton ci-dessous vous permet de définir vous-même un nouveau mot de passe.","Votre mot de passe actuel reste valable jusqu'à ce que vous en définissiez un nouveau. Le lien ne fonctionne qu'une seule fois et reste valable 1 heure.");
                    break;
                case "de":
                    lBase= ("Sie haben um Hilfe gebeten, um sich wieder bei TorveNo für <b>" + lClub + "</b> anzumelden. Mit der Schaltfläche unten legen Sie selbst ein neues Passwort fest.","Ihr aktuelles Passwort bleibt gültig, bis Sie selbst ein neues festlegen. Der Link funktioniert einmal und ist 1 Stunde gültig.");
                    break;
                default:
                    lBase= ("You asked for help signing in to TorveNo for <b>" + lClub + "</b>. Use the button below to set a new password yourself.","Your current password keeps working until you set a new one. The link works once and stays valid for 1 hour.");
                    break;
            }
            // Body order: greeting, intro, one button per account, the note, then the not-asked
            // line.
            return Shell("<p>" + Greeting(aLang,aFirstName) + "</p><p>" + lBase.Intro + "</p>" + Buttons(aLang,aLinks) + "<p style=\"font-size:13px;color:#666\">" + lBase.Note + "</p><p style=\"font-size:13px;color:#666\">" + NotAsked(aLang) + "</p>");
        }

        //shown whether or not the address was recognised - same answer either way
        public static string StaffLinkRequested(string aLanguageId) {
            // Any language code other than nl, fr or de gets the English text through LanguageOf.
            switch (LanguageOf(aLanguageId)) {
                case "nl": return "Als dit e-mailadres bij een personeelsaccount hoort, krijg je een mail met een link om een nieuw wachtwoord in te stellen. De link blijft 1 uur geldig.";
                case "fr": return "Si cette adresse e-mail correspond à un compte du personnel, vous recevrez un e-mail avec un lien pour définir un nouveau mot de passe. Le lien reste valable 1 heure.";
                case "de": return "Wenn diese E-Mail-Adresse zu einem Mitarbeiterkonto gehört, erhalten Sie eine E-Mail mit einem Link zum Festlegen eines neuen Passworts. Der Link ist 1 Stunde gültig.";
                default: return "If this e-mail address belongs to a staff account, you will receive an e-mail with a link to set a new password. The link stays valid for 1 hour.";
            }
        }

        /// <summary>
        /// Message for an expired staff link, localised the same way as StaffLinkRequested.
        /// </summary>
        public static string StaffLinkExpired(string aLanguageId) {
            switch (LanguageOf(aLanguageId)) {
                case "nl": return "Deze link is verlopen. Vraag op het inlogscherm een nieuwe aan met \"Wachtwoord vergeten?\".";
                case "fr": return "Ce lien a expiré. Demandez-en un nouveau sur l'écran de connexion via \"Mot de passe oublié ?\".";
                case "de": return "Dieser Link ist abgelaufen. Fordern Sie auf der Anmeldeseite über \"Passwort vergessen?\" einen neuen an.";
                default: return "This link has expired. Request a new one on the login page with \"Forgot password?\".";
            }
        }

        private static string MemberSubject(string aLang,string aClub) {
            switch (aLang) {
                // As in the staff subject, the club name is not encoded here.
                case "nl": return "Opnieuw inloggen bij " + aClub;
                case "fr": return "Se reconnecter chez " + aClub;
                case "de": return "Wieder bei " + aClub + " anmelden";
                default: return "Sign in to " + aClub + " again";
            }
        }

        private static string MemberBody(string aLang,string aFirstName,string aClub,List<(string Name,string Url)> aLinks) {
            string lClub= WebUtility.HtmlEncode(aClub);
            (string Intro,string Note,string Footer) lBase;
            switch (aLang) {
                case "nl":
                    // The 48-hour validity is only wording; nothing in this class sets or checks
                    // it.
                    lBase= ("Je vroeg hulp om weer in te loggen bij <b>" + lClub + "</b>. Met de knop hieronder stel je zelf een nieuw wachtwoord in voor het ledenportaal en de app.","Je huidige wachtwoord blijft gewoon werken tot je zelf een nieuw instelt. De link blijft 48 uur geldig.","Je krijgt deze mail van TorveNo, de softwareleverancier achter " + lClub + ". Voor alle andere vragen - je abonnement, een reservatie, een factuur - neem je best rechtstreeks contact op met de club zelf.");
                    break;
                case "fr":
                    lBase= ("Vous avez demandé de l'aide pour vous reconnecter chez <b>" + lClub + "</b>. Le bouton ci-dessous vous permet de définir vous-même un nouveau mot de passe pour le portail membre et l'application.","Votre mot de passe actuel reste valable jusqu'à ce que vous en définissiez un nouveau. Le lien reste valable 48 heures.","Ce message vous est envoyé par TorveNo, le fournisseur du logiciel utilisé par " + lClub + ". Pour toute autre question - votre abonnement, une réservation, une facture - contactez directement le club.");
                    break;
                case "de":
                    lBase= ("Sie haben um Hilfe gebeten, um sich wieder bei <b>" + lClub + "</b> anzumelden. Mit der Schaltfläche unten legen Sie selbst ein neues Passwort für das Mitgliederportal und die App fest.","Ihr aktuelles Passwort bleibt gültig, bis Sie selbst ein neues festlegen. Der Link ist 48 Stunden gültig.","Diese Mail kommt von TorveNo, dem Softwareanbieter hinter " + lClub + ". Bei allen anderen Fragen - Ihr Abonnement, eine Reservierung, eine Rechnung - wenden Sie sich bitte direkt an den Club.");
                    break;
                default:
                    lBase= ("You asked for help signing in to <b>" + lClub + "</b>. Use the button below to set a new password yourself for the member portal and the app.","Your current password keeps working until you set a new one. The link stays valid for 48 hours.","This mail comes from TorveNo, the software supplier behind " + lClub + ". For anything else - your subscription, a booking, an invoice - please contact the club directly.");
                    break;
            }
            // Same layout as StaffBody, with the footer about whom to contact added at the end.
            return Shell("<p>" + Greeting(aLang,aFirstName) + "</p><p>" + lBase.Intro + "</p>" + Buttons(aLang,aLinks) + "<p style=\"font-size:13px;color:#666\">" + lBase.Note + "</p><p style=\"font-size:13px;color:#666\">" + NotAsked(aLang) + "</p><p style=\"font-size:13px;color:#666\">" + lBase.Footer + "</p>");
        }

        //one button per account, with the account's own name when there is more than one
        private static string Buttons(string aLang,List<(string Name,string Url)> aLinks) {
            // Example: accounts "An" and "Bo" give two buttons, "Set a new password - An" and "Set
            // a new password - Bo". A single account gets the plain label. The names are
            // HTML-encoded before they are used.
            var lBuilder= new StringBuilder();
            foreach ((string Name,string Url) lLink in aLinks) lBuilder.Append(ButtonHtml(lLink.Url,aLinks.Count > 1 ? Button(aLang) + " - " + WebUtility.HtmlEncode(lLink.Name) : Button(aLang)));
            return lBuilder.ToString();
        }
    }
}
