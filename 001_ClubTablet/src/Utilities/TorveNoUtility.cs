/*
 * Acts as a static gateway between the tablet app and the TorveNo business layer. TryLogin builds
 * the shared ConnectedUser and sets the connected flag, and most other methods check that flag
 * through IsConnected before they query members, clubs, subscriptions, options, cities, employees
 * or transactions through that user. Member lookups build text filter clauses for
 * MemberFactory.GetMembers, doubling single quotes, and usually return the last matching row. The
 * creation methods add a member, record it in GlobalValues.CreatedMembers and attach SEPA data
 * only when the IBAN parses with a BIC. Payments write an STTRANSACTION row and later read rows
 * back by member id. Login must succeed before any other call, because user stays null until then.
 */
using ClubTablet.Helpers;
using Language = ClubTablet.Helpers.Language;
using static ClubTablet.Views.MemberChoice;
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Net.NetworkInformation;
using ClubTablet.ViewModels;
using Drabezo.TorveNo.BusinessLayer;
using Drabezo.TorveNo.DataLayer;
using Drabezo.TorveNo.DataLayer.DLPosTableAdapters;
using Microsoft.Data.SqlClient;
using System.Windows.Threading;
using static ClubTablet.ViewModels.MyDialogViewModel;
using static Drabezo.TorveNo.DataLayer.DLMember;
using static Drabezo.TorveNo.DataLayer.DLPos;
using System.Windows;
using System.Windows.Data;
using System.Globalization;

namespace ClubTablet.Utilities
{
    public static class TorveNoUtility
    {
        /// <summary>
        /// Only TryLogin sets this flag. IsConnected turns a false value into an exception, and the
        /// catch blocks of most callers turn that exception into a null result.
        /// </summary>
        private static bool isconnected = false;
        /// <summary>
        /// Holds the access-group ids that GetEmployee accepts. The ids are nullable so Contains
        /// can compare them directly with AccessGroupId.
        /// </summary>
        public static readonly int?[] AllowedSalesAccessgroup = { 6, 7 };
        /// <summary>
        /// BCConnector writes the raw value 0 to transaction_status, which corresponds to Open
        /// here.
        /// </summary>
        public enum TransactionStatus
        {
            Reject = -1,
            Open = 0,
            InProcessing = 1,
            OK = 2
        }

        // Konect to torveno
        public static ConnectedUser user;

        /// <summary>
        /// Members() fills this cache once and keeps returning it for as long as it holds rows.
        /// </summary>
        public static IReadOnlyList<Drabezo.TorveNo.DataLayer.DLMember.STMEMBERRow> _members;

        //Connection checker
        private static bool IsConnected()
        {
            // Never returns false. A disconnected state comes out as an exception, and callers
            // without a catch, such as GetClubs, pass it on to their own callers.
            if (isconnected)
            {
               return isconnected;
            }
            throw new Exception("Not connected to torveno.");
        }

        private static string EscapeSqlValue(string value)
        {
            // Doubles single quotes so the value can sit inside a quoted filter literal, so
            // "O'Neil" becomes "O''Neil". Null stays null.
            return value?.Replace("'", "''");
        }

        /// <summary>
        /// Runs synchronously despite the name. It sends one ping with a 32-byte zero buffer, a
        /// 3000 ms timeout, TTL 64 and don't-fragment set. It returns true only on Success, and any
        /// exception gives false.
        /// </summary>
        public static bool CheckInternetAsync()
        {
            try
            {
                Ping myPing = new Ping();
                PingReply reply = myPing.Send("google.com", 3000, new byte[32], new PingOptions(64, true));
                if (reply.Status == IPStatus.Success)
                    return true;
                return false;
            }
            catch
            {
                return false;
            }
        }

        // INSTAP PRORATA

        public static Subscription GetInstap(this Subscription selectedsub)
        {
            // When the AddInstap setting is off, no fee subscription is looked up at all.
            if (!ClubTablet.Properties.Settings.Default.AddInstap)
                return null;

            // The last character of the description picks the fee, so a description ending in "B"
            // yields subscription 132. An empty Description makes Last() throw, and nothing here
            // catches it.
            string last = selectedsub.Description.Last().ToString();

            switch (last)
            {
                case "A":
                    // GetSubscription throws when not connected, so this extension throws as well.
                    return TorveNoUtility.GetSubscription(35);
                case "B":
                    return TorveNoUtility.GetSubscription(132);
                case "C":
                    return TorveNoUtility.GetSubscription(84);
                default:
                    return null;
            }
        }

        // CONNECTION
        public static bool Login(string connectionstring, Dispatcher dispatcher)
        {
            // If problem with login, keep on trying until good connection
            while (!TryLogin(connectionstring, dispatcher))
            {
                // Waits 5 seconds between attempts and only returns once an attempt succeeds. It
                // must run off the dispatcher's thread, because TryLogin waits on
                // dispatcher.Invoke to show its dialog.
                System.Threading.Thread.Sleep(5000);
            }
            return true;
        }

        private static bool TryLogin(string connectionstring, Dispatcher dispatcher)
        {
            try
            {
                // Every attempt replaces the shared user, even an attempt that later fails.
                user = new ConnectedUser(connectionstring, "Club Tablet");

                // Reading the connection timeout acts as a probe: if GetConnection throws, the
                // catch below marks the state as disconnected.
                int expectedtime = user.GetConnection().ConnectionTimeout; // Validate Connection
                // Must be set before GetClubs runs, because GetClubs calls IsConnected and would
                // throw otherwise.
                isconnected = true;

                // A null club list counts as a failed login. The user object stays assigned, but
                // the flag goes back to false.
                if (GetClubs() == null)
                {
                    isconnected = false;

                    SqlConnection myconnectio = new SqlConnection(connectionstring);

                    dispatcher.Invoke(new Action(() =>
                    {
                        // The dialog is shown on the UI thread, and Invoke blocks this thread
                        // until the prompt call returns.
                        MyDialogViewModel.PromptDirect("Cannot connect to TorveNo", "ConnectionError", "", InputType.Ok);
                    }));

                    return false;
                }
                isconnected = true;

                return true;
            }
            catch (Exception)
            {
                // Any exception, including one from the ConnectedUser constructor, counts as a
                // failed attempt, so Login retries without showing a dialog.
                isconnected = false;

                SqlConnection myconnectio = new SqlConnection(connectionstring);

                return false;
            }
        }

        internal static void ResetSubscriptions()
        {
            user.Subscriptions = null;
            user.Options = null;
        }
        // MEMBER
        public static Member GetMember(int memberid) // Needed if you want all info of a member and make update
        {
            try
            {
                if (IsConnected())
                {
                    // Any failure, including a missing connection, makes this method return null.
                    return new Member(user, memberid);
                }
                return null;
            }
            catch
            {
                return null;
            }
        }
        public static List<Member> GetChildMember(int memberid) // Needed if you want all info of a member and make update
        {
            try
            {
                if (IsConnected())
                {
                    // Matches rows whose parent_member_id equals memberid. No children gives an
                    // empty list, while a failure or a missing connection gives null.
                    STMEMBERRow[] res = new MemberFactory(user).GetMembers($@" [parent_member_id] = '{memberid}' ", "", 0);
                    List<Member> lstmembers = new List<Member>();
                    foreach (STMEMBERRow memberrow in res)
                    {
                        lstmembers.Add(new Member(user, memberrow));
                    }
                    return lstmembers;
                }
                return null;
            }
            catch
            {
                return null;
            }
        }
        public static Member GetMember(BEIDCard eidnumber)
        {
            try
            {
                // Tries the national number from the card first. If rows match, the member_id of
                // the last row is loaded.
                if (IsConnected())
                    if (!string.IsNullOrEmpty(eidnumber?.NationalNr))
                    {
                        var res = new MemberFactory(user).GetMembers($@" [national_id] like '{EscapeSqlValue(eidnumber?.NationalNr)}' ", "", 0);
                        if (res.Length > 0)
                        {
                            return new Member(user, res.Last().member_id);
                        }
                    }

                // Runs when the national number is empty or finds no match. The card's Firstname
                // is matched against [surname] and its Surname against [name]. No wildcards are
                // added, so each value must match the whole column. A null card throws here and
                // the method returns null.
                var res2 = new MemberFactory(user).GetMembers($@" [surname] like '{EscapeSqlValue(eidnumber.Firstname)}' and [name] like '{EscapeSqlValue(eidnumber.Surname)}' and [street] like '{EscapeSqlValue(eidnumber.StreetAndNumber)}' ", "", 0);
                if (res2.Length > 0)
                {
                    return new Member(user, res2.Last().member_id);
                }
                return null;
            }
            catch
            {
                return null;
            }
        }

        public static Member GetMember(string aEmailAddress)
        {
            try
            {
                if (IsConnected())
                {
                    // No wildcards are added, so the whole address must match. The last matching
                    // row wins.
                    var res = new MemberFactory(user).GetMembers($@" [email_address] like '{EscapeSqlValue(aEmailAddress)}' ", "", 0);
                    if (res.Length > 0)
                    {
                        return new Member(user, res.Last().member_id);
                    }
                }
                return null;
            }
            catch
            {
                return null;
            }
        }

        public static Member GetMemberByName(string name)
        {
            try
            {
                if (IsConnected())
                {
                    // Matches the whole [name] value. When several members share it, the last row
                    // returned wins.
                    var res = new MemberFactory(user).GetMembers($@" [name] like '{EscapeSqlValue(name)}' ", "", 0);
                    if (res.Length > 0)
                    {
                        return new Member(user, res.Last().member_id);
                    }
                }
                return null;
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Returns null when not connected, when the input is blank, when nothing matches or when
        /// an error occurs.
        /// </summary>
        public static STMEMBERRow[] GetMembersByName(string name)
        {
            try
            {
                if (!IsConnected()) return null;
                if (string.IsNullOrWhiteSpace(name)) return null;

                string trimmed = EscapeSqlValue(name.Trim());
                string[] parts = trimmed.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                string whereClause = string.Empty;

                // A single word is prefix-matched on both name columns, so "Jan" gives name LIKE
                // 'Jan%' OR surname LIKE 'Jan%'.
                if (parts.Length == 1)
                {
                    string value = parts[0];

                    whereClause = $@"
                ([name] LIKE '{value}%'
                 OR [surname] LIKE '{value}%')";

                    int memberId;
                    if (int.TryParse(value, out memberId))
                    {
                        // Numeric input also matches a member id exactly, so "42" finds names
                        // starting with 42 as well as member 42.
                        whereClause += $" OR [member_id] = {memberId}";
                    }
                }
                else if (parts.Length >= 2)
                {
                    // Only the first two words feed the per-column match. The full trimmed text is
                    // still prefix-matched against both orders of the joined names. For "Jan de
                    // Vries", part1 is "Jan", part2 is "de", and the joined names are tested
                    // against 'Jan de Vries%'.
                    string part1 = parts[0];
                    string part2 = parts[1];

                    whereClause = $@"
                ([name] LIKE '{part2}%'
                 AND [surname] LIKE '{part1}%')
                OR ([surname] LIKE '{part1}%'
                 AND [name] LIKE '{part2}%')
                OR ([surname] + ' ' + [name]) LIKE '{trimmed}%'
                OR ([name] + ' ' + [surname]) LIKE '{trimmed}%'";
                }

                // Passes 50 as the third argument, where the other lookups pass 0.
                var res = new MemberFactory(user).GetMembers(whereClause, "", 50);

                return res.Length > 0 ? res : null;
            }
            catch
            {
                return null;
            }
        }


        public static Member CreateMember(string firstname, string lastname, string streetaddress, string zip, string city, DateTime birthdate, string landline, string mobile, string email, string country, Language language, GenderType gendertype, string createdby, int ownerid, string accountnbr, string nationalid, string countryisocode, Image Picture)
        {
            try
            {
                if (IsConnected())
                {
                    int? memberId;
                    // The member is saved before the subscription page, when no subscription is chosen yet.
                    var firstSubHasNoPayPeriod = ClubTablet.Views.MemberChoice.GlobalValues.CurrentSubs?.FirstOrDefault()?.HasPayPeriod == false;

                    memberId = null;

                    // AddMember fills memberId through the ref argument. Phone numbers are
                    // normalised first. The flag is true only when the first current subscription
                    // exists and has no pay period; a null CurrentSubs gives false.
                    var resultModel = user.MemberFactory.AddMember(ref memberId, null, firstname, lastname, streetaddress, zip, city, birthdate, Validate.GetInternationalNumber(landline), Validate.GetInternationalNumber(mobile), email, country, language.ToString(), gendertype, createdby, ownerid, new string[] { }, null, null, null, nationalid, countryisocode, firstSubHasNoPayPeriod, Picture, false);

                    if(resultModel.ReturnCode == ReturnCodes.Ok)
                    {
                        var memberret = resultModel.BusinessObjectCreated;
                        // Each created member is recorded in the session-wide list before any SEPA
                        // step runs.
                        ClubTablet.Views.MemberChoice.GlobalValues.CreatedMembers.Add(memberret);

                        // SEPA data is added only when the IBAN is valid and yields a BIC.
                        // Otherwise the member is returned without it.
                        if (!string.IsNullOrEmpty(accountnbr))
                        {
                            var resultiban = Validate.ParseIBAN(accountnbr);
                            if (resultiban.IsValid && resultiban.BankData.TryGetValue("bic", out var bic))
                            {
                                // Uses GlobalValues.CreatedBy as the creator here, not the
                                // createdby parameter, and stores the account number with spaces
                                // removed.
                                memberret.UpdateSepa(memberId.ToString(), Validate.GetInternationalNumberNoSpaces(accountnbr) + "", bic + "", false, DateTime.Now, true, GlobalValues.CreatedBy);
                            }
                        }

                        return memberret;
                    }
                }
                return null;
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Works like CreateMember, except it always passes true for the pay-period flag and then
        /// links and saves the parent.
        /// </summary>
        public static Member CreateFamilyMember(string firstname, string lastname, string streetaddress, string zip, string city, DateTime birthdate, string landline, string mobile, string email, string country, Language language, GenderType gendertype, string createdby, int ownerid, string accountnbr, string nationalid, string countryisocode, Image Picture, int parentid)
        {
            try
            {
                if (IsConnected())
                {
                    int? memberId;

                    memberId = null;

                    var resultModel = user.MemberFactory.AddMember(ref memberId, null, firstname, lastname, streetaddress, zip, city, birthdate, Validate.GetInternationalNumber(landline), Validate.GetInternationalNumber(mobile), email, country, language.ToString(), gendertype, createdby, ownerid, new string[] { }, null, null, null, nationalid, countryisocode, true, Picture, false);

                    if (resultModel.ReturnCode == ReturnCodes.Ok)
                    {
                        var memberret = resultModel.BusinessObjectCreated;
                        ClubTablet.Views.MemberChoice.GlobalValues.CreatedMembers.Add(memberret);

                        // The parent link needs a second Update call, because the member already
                        // exists once AddMember succeeds.
                        memberret.ParentMemberId = parentid;
                        memberret.Update(createdby);

                        try
                        {
                            if (!string.IsNullOrEmpty(accountnbr))
                            {
                                var resultiban = Validate.ParseIBAN(accountnbr);
                                if (resultiban.IsValid && resultiban.BankData.TryGetValue("bic", out var bic))
                                {
                                    // Any SEPA failure is swallowed by the empty catch, so the new
                                    // family member is still returned.
                                    memberret.UpdateSepa(memberId.ToString(), Validate.GetInternationalNumberNoSpaces(accountnbr) + "", bic + "", false, DateTime.Now, true, createdby);
                                }
                            }
                        }catch{ }
              

                        return memberret;
                    }

                }
                return null;
            }
            catch
            {
                return null;
            }
        }


        // CLUB
        public static List<Club> GetClubs()
        {
            // Returns only active, non-null clubs sorted by description. TryLogin relies on this
            // list to confirm the connection.
            if (IsConnected())
                return
                        user.Clubs
                        .Where(t => t != null && t.Active).ToList()
                        .OrderBy(t => t.Description)
                        .ToList();
            return null;
        }
        public static Club GetClubs(int id)
        {
            if (IsConnected())
                return user.Clubs.FindByClubId(id);
            return null;
        }

        // SUBSCRIPTIONS
        public static List<Subscription> GetMinimumSubscription(List<Club> selectedclubs)
        {
            // Simply returns the same result as GetSubscriptions.
            return GetSubscriptions(selectedclubs);
        }
        
        public static List<Subscription> GetSubscriptions(List<Club> selectedclubs)
        {

            if (IsConnected())
                return user.Subscriptions.SubscriptionList.Where(t => HasSubAccessInClubs(selectedclubs, t) && t.SubscriptionType == SubType.Subscription && t.Active && t.get_Amount(false)>0).ToList();
            return null;
        }

        private static bool HasSubAccessInClubs(List<Club> clubs, Subscription sub)
        {
            // Every selected club must allow sales of the subscription. An empty club list returns
            // true, so every subscription passes this check.
            foreach (var item in clubs)
            {
                if (!sub.get_HasClubAccessSales(item.Id))
                    return false;
            }

            return true;
        }

        public static List<Subscription> GetCosts(List<Club> selectedclubs)
        {
            if (IsConnected())
                return user.Subscriptions.SubscriptionList.Where(t => HasSubAccessInClubs(selectedclubs, t) && t.SubscriptionType == SubType.Cost && t.Active).ToList();
            return null;
        }
        public static Subscription GetSubscription(int id)
        {
            if (IsConnected())
                return user.Subscriptions.FindSubscriptionById(id);
            return null;
        }

        // OPTIONS
        public static List<SubscriptionOption> GetOptions(this Subscription selectedsub)
        {
            try
            {
                // Options are resolved for GlobalValues.currentOwner. Any exception returns null.
                if (IsConnected())
                    return selectedsub.get_OptionList(GlobalValues.currentOwner);
                return null;
            }
            catch (Exception ex)
            {
                return null;
            }
        }
        public static SubscriptionOption GetOption(int id)
        {
            if (IsConnected())
                return ClubTablet.Views.MemberChoice.GlobalValues.currentsub.get_OptionList(GlobalValues.currentOwner).FirstOrDefault(t => t.OptionId == id);
            return null;
        }

        // PAYMETHODS
        public static Drabezo.TorveNo.BusinessLayer.PayMethod GetPayMethod(int id)
        {
            // Has no connection check, so a null user throws to the caller.
            return user.PayMethods.FindById(id);
        }

        // CITIES
        public static string GetZipFromCity(string city)
        {
            try
            {
                // Errors are written to the console and the method returns null.
                return user.Cities.GetCityData(city, CitySearchMode.CityName, true);
            }
            catch(Exception ex)
            {
                Console.WriteLine("Error in GetZipFromCity: "+ex.Message);
                return null;
            }
        }

        public static string GetCityFromZip(string zip)
        {
            // Zip mode returns a collection here. The first entry is returned, or null when there
            // is none. Nothing here catches exceptions.
            var t = user.Cities.GetCityData(zip, CitySearchMode.Zip);
            if (t == null)
                return null;
            return t.FirstOrDefault();
        }

        // BC
        public static bool BCConnector(decimal price, Member member)
        {
            //C# Connection
            STTRANSACTIONTableAdapter myTableAdapter =
                new STTRANSACTIONTableAdapter(user.ConnectionString);
            STTRANSACTIONDataTable myDataTable = new STTRANSACTIONDataTable();
            // Builds one new row in a fresh table, so the adapter only ever sees this transaction.
            STTRANSACTIONRow myRow = myDataTable.NewSTTRANSACTIONRow();

            myRow.member_id = member.MemberId;
            myRow.amount = price;
            myRow.created_on = DateTime.Now;
            myRow.created_by = GlobalValues.CreatedBy;
            myRow.send_from = Environment.MachineName;
            myRow.owner_id = GlobalValues.currentOwner;
            // Status 0 is Open, which marks the transaction as awaiting processing.
            myRow.transaction_status = 0;
            
            myDataTable.AddSTTRANSACTIONRow(myRow);


            // Ensures the row is in the Added state so the adapter issues an insert for it.
            if (myRow.RowState != DataRowState.Added)
            {
                myRow.SetAdded();
            }

            // Returns true only when exactly one row was written.
            return myTableAdapter.Update(myRow) == 1;
        }

        public static STTRANSACTIONRow GetPaymentStatus(Member member)
        {
            STTRANSACTIONTableAdapter myTableAdapter =
                new STTRANSACTIONTableAdapter(user.ConnectionString);
            // Takes the last row in the order the adapter returns them, or null when the member
            // has none.
            return myTableAdapter.GetDataByMemberId(member.MemberId).LastOrDefault();
        }

        public static IReadOnlyList<STMEMBERRow> Members()
        {
            if (IsConnected())
            {
                if (_members != null && _members.Count > 0)
                    return _members;
                else
                {
                    // An empty filter loads every member, but only the member_id, name and surname
                    // columns.
                    _members = new MemberFactory(user).GetMembers("", " member_id, name, surname ", 0).ToList();
                    return _members;
                }
            }
            return null;
        }

        public static bool IsPayed()
        {
            STTRANSACTIONTableAdapter myTableAdapter =
                new STTRANSACTIONTableAdapter(user.ConnectionString);
            // Reads the transactions of the session's current member.
            var transactionrow = myTableAdapter.GetDataByMemberId(ClubTablet.Views.MemberChoice.GlobalValues.CurrentMember.MemberId);
            var currentorder = transactionrow.Select();
            if (currentorder.Any())
            {
                // Only the first row decides the result: true when processed_on is set, false when
                // it is null. A member with no rows counts as paid.
                if (!((STTRANSACTIONRow)currentorder.FirstOrDefault()).Isprocessed_onNull())
                    return true;
                else
                    return false;
            }
            return true;
        }

        public static List<string> GetEmployee()
        {
            try
            {
                // These exceptions are caught below, so the caller always gets a list, empty on
                // failure.
                if (user == null)
                    throw new ArgumentNullException("Connecteduser not initiated");
                if (user.Employees == null)
                    throw new ArgumentNullException("Employees from torveno null");

                // Keeps active employees who have access to the current owner's club and belong to
                // an allowed access group, then returns their full names in alphabetical order.
                return user.Employees
                .Where(t => (t.HasClubAccess(GlobalValues.currentOwner) && t.Active && AllowedSalesAccessgroup.ToList().Contains(t.AccessGroupId)))
                .Select(t => t.FullName)
                .OrderBy(t => t)
                .ToList();
            }
            catch (Exception ex)
            {
                return new List<string>() ;
            }

          
        }

        public static void AddTask(Member member, string task, string createdby, EmployeeTask.TaskTypeType type, int owner)
        {
            // The values 1 and owner are passed through unchanged.
            EmployeeTasks mytasks = new EmployeeTasks(user, 1, owner);

            mytasks.AddTask(task, createdby, type); // custom task for pos
            // Finds the new task by its subject and today's date. When several tasks match, the
            // first one is taken.
            var taskRow = mytasks.GetData.Where(t => t.subject == task && t.created_on.Date == DateTime.Now.Date).FirstOrDefault();
            var employeeTask = new EmployeeTask(user, taskRow)
            { MemberId = member.MemberId }; ;
            // Links the task to the member, then saves it with an empty string argument.
            employeeTask.Update("");
        }
    }

    /// <summary>
    /// Lets WPF bindings show a CountryModel as text in the app's global language.
    /// </summary>
    public class CountryNameConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            CountryModel country = value as CountryModel;
            if (country == null)
            {
                return string.Empty;
            }

            // Falls back to CountryName when no translation exists. A non-country value shows as
            // an empty string.
            return country.GetTranslationOfCountry(GlobalValues.GlobalLanguage.ToString()) ?? country.CountryName;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Returns the edited value unchanged, so a binding gets back text rather than a
            // CountryModel.
            return value;
        }
    }
}
