/*
 * Holds the state of one tablet signup session and the settings that come from the machine and the
 * app configuration. Static members come from the machine name prefix or app settings: the owner
 * id, the club, the start language, colors, and the created-by user. Instance fields collect the
 * chosen subscriptions, options, pay method, family members, contracts, pictures and members
 * created so far. The price getters pass that state to LSAboConversion. Most getters go through
 * currentsub, so CurrentSubs must hold at least one subscription before they are read. Clear
 * resets the instance for the next session.
 */
using Egelke.Eid.Client;
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.IO;
using System.Linq;
using System.Windows.Media;

using Drabezo.TorveNo.BusinessLayer;
using Drabezo.TorveNo.DataLayer;
using ClubTablet.Helpers;
using Language = ClubTablet.Helpers.Language;
using PayMethod = ClubTablet.Helpers.PayMethod;
using static Drabezo.TorveNo.BusinessLayer.TimeTypes;
using System.Xml.Linq;
using ClubTablet.Utilities;
using PayMethods = ClubTablet.Helpers.PayMethods;

namespace ClubTablet.Utilities
{
    public class GlobalValues
    {
        /// <summary>
        /// The first entry is the main subscription (currentsub). Entries after index 0 are summed
        /// as the entry fee unless overrideextrakost is set.
        /// </summary>
        public List<Subscription> CurrentSubs;
        public List<SubscriptionOption> CurrentOptions;
        public PayMethod SubPayMethod;
        public PayMethod PayNowMethod;
        /// <summary>
        /// Start date used by subend. Clear sets it to DateTime.MinValue.
        /// </summary>
        public DateTime subbegin;
        public static Readers bEIDConnector;
        /// <summary>
        /// When non-null, replaces the summed extra subscription amounts as the entry fee. entryfee
        /// reads it through MemberChoice.GlobalValues, not through this instance.
        /// </summary>
        public decimal? overrideextrakost;
        public static List<CountryModel> Countries { get; set; }
        public static int currentOwner
        {
            get
            {
                // The owner id comes from the first four characters of the machine name,
                // upper-cased. An unknown prefix, or a name shorter than four characters, falls
                // back to owner 1.
                switch (Environment.MachineName.PadRight(4).Substring(0, 4).ToUpper())
                {
                    case "LSKE": return 8;
                    case "LSAA": return 4;
                    case "LSHU": return 5;
                    case "LSTI": return 6;
                    case "LSRO": return 7;
                    case "LSHE": return 3;
                    case "LSOV": return 9;
                    case "LSME": return 10;
                    case "LSKA": return 11;
                    case "LSLU": return 12;
                    case "LSSG": return 13;
                    case "LSLE": return 1;

                    default: return 1;
                }
            }
        }
        /// <summary>
        /// Calls TorveNoUtility.GetClubs on every access and keeps no cached result.
        /// </summary>
        public static Club currentClub { get { return TorveNoUtility.GetClubs(currentOwner); } }

        public int FamilyCount { get { return FamilyMembers.Count; } }

        /// <summary>
        /// A non-blank overridecreatedby takes precedence over the CreatedBy app setting.
        /// </summary>
        public static string CreatedBy { get
            { if (!string.IsNullOrWhiteSpace(overridecreatedby)) { return overridecreatedby; }
                return ClubTablet.Properties.Settings.Default.CreatedBy;
            } }
        public List<Club> otherselectedclubs = new List<Club>();
        public List<Member> FamilyMembers = new List<Member>();
        public List<RequiredContracts> Contracts = new List<RequiredContracts>();
        public List<RequiredPictures> Pictures = new List<RequiredPictures>();
        public List<Member> CreatedMembers = new List<Member>();

        public bool AddFreeMonth { get; set; }
        public Member CurrentMember { get; set; }
        public decimal TotalKorting { get; set; }
        public MemberSubscription CurrentMemberSub {
            get
            {
                if (CurrentMember.Subscriptions != null && CurrentMember.Subscriptions.Items != null)
                {
                    // Picks the earliest-starting subscription that has a positive amount and is
                    // open-ended or ends in the future. CurrentMember must be set first, because
                    // this reads CurrentMember.Subscriptions without a null check on
                    // CurrentMember.
                    return CurrentMember.Subscriptions.Items.Where(t => (t.SubscriptionAmount > 0) && (t.EndDate > DateTime.Now || t.EndDate==null)).OrderBy(t => t.BeginDate).FirstOrDefault();
                }
                else { return null; }
            } }
        public bool IsNewMember { get; set; }
        /// <summary>
        /// Evaluated once, when the type is first used, from the machine name prefix. Assigning it
        /// later changes the language for the rest of the run.
        /// </summary>
        public static Language GlobalLanguage { get; set; } = StartingDefaultLanguage();

        /// <summary>
        /// Example for the duration-unit branch: subbegin 1 March, periodlength 3, unit Months,
        /// PromoPeriod 31 days gives 1 June, then 2 July, then minus one day, so 1 July.
        /// </summary>
        public DateTime subend {
            get { 
                if(periodlength!=null && currentsub.DurationUnit!=TimeTypes.Type.Unknown)
                {
                    switch (currentsub.DurationUnit)
                    {
                        case TimeTypes.Type.Days:return subbegin.AddDays(Math.Abs(periodlength.Value)).Add(PromoPeriod).AddDays(-1);
                        case TimeTypes.Type.Months: return subbegin.AddMonths(Math.Abs(periodlength.Value)).Add(PromoPeriod).AddDays(-1);
                        case TimeTypes.Type.Weeks: return subbegin.AddDays(Math.Abs(periodlength.Value) * 7).Add(PromoPeriod).AddDays(-1);
                        case TimeTypes.Type.Years: return subbegin.AddYears(Math.Abs(periodlength.Value)).Add(PromoPeriod).AddDays(-1);
                    }
                }
                // A negative PayPeriodMonths uses a fixed 364 days plus the promo period, minus
                // one day.
                if(currentsub.PayPeriodMonths < 0)
                {
                    return subbegin.AddDays(364).Add(PromoPeriod).AddDays(-1);
                }
                
                // In the contract branch, one day is taken off before the promo period is added.
                // In the CalculateEndDate branch no day is taken off, and .Value throws if that
                // call returns null.
                return (currentsub.HasContractPeriod ?
                            currentsub.AddContractDuration(subbegin).AddDays(-1)
                            : currentsub.CalculateEndDate(subbegin,CurrentMember.OwnerId).Value).Add(PromoPeriod);
            }
        }
        /// <summary>
        /// Each of the four brushes is a new SolidColorBrush built from the settings color every
        /// time it is read.
        /// </summary>
        public static Brush ForeGround { get { return new SolidColorBrush(ForeGroundColor); } }
        public static Brush ForeGround2 { get { return new SolidColorBrush(ForeGround2Color); } }
        public static Brush HighlightColor { get { return new SolidColorBrush(HighlightColorColor); } }
        public static Brush BackGround { get { return new SolidColorBrush(BackGroundColor); } }
        /// <summary>
        /// Converts the System.Drawing color stored in settings to a WPF color, keeping alpha and
        /// all three channels.
        /// </summary>
        public static System.Windows.Media.Color ForeGroundColor
        {
            get { System.Drawing.Color drawingColor = ClubTablet.Properties.Settings.Default.ForeGroundColor;
                return System.Windows.Media.Color.FromArgb(drawingColor.A, drawingColor.R, drawingColor.G, drawingColor.B);
            }
        }
        public static System.Windows.Media.Color ForeGround2Color
        {
            get
            {
                System.Drawing.Color drawingColor = ClubTablet.Properties.Settings.Default.ForeGround2Color;
                return System.Windows.Media.Color.FromArgb(drawingColor.A, drawingColor.R, drawingColor.G, drawingColor.B);
            }
        }
        public static System.Windows.Media.Color HighlightColorColor { get {
                System.Drawing.Color drawingColor = ClubTablet.Properties.Settings.Default.HighLightColor;
                return System.Windows.Media.Color.FromArgb(drawingColor.A, drawingColor.R, drawingColor.G, drawingColor.B);
            } }
        public static System.Windows.Media.Color BackGroundColor
        {
            get
            {
                System.Drawing.Color drawingColor = ClubTablet.Properties.Settings.Default.BackGroundColor;
                return System.Windows.Media.Color.FromArgb(drawingColor.A, drawingColor.R, drawingColor.G, drawingColor.B);
            }
        }
        /// <summary>
        /// Null when CurrentSubs is empty. It throws when CurrentSubs is null, which is the state
        /// Clear leaves behind.
        /// </summary>
        public Subscription currentsub { get { return CurrentSubs.FirstOrDefault(); } }
        public decimal noticeperiod { get { 
                return ClubTablet.Properties.Settings.Default.Abo_Notice_Period; } }
        /// <summary>
        /// The getters from here to subprice pass this instance's pay method, subscriptions and
        /// options to LSAboConversion on every read.
        /// </summary>
        public decimal periodprice { get { return LSAboConversion.PeriodPrice(this.SubPayMethod, this.currentsub); } }
        public decimal periodoptionprice { get { return LSAboConversion.PeriodOptionPrice(this.SubPayMethod, this.currentsub, this.CurrentOptions); } }
        public decimal optionsprice { get { return LSAboConversion.OptionsPrice(this.currentsub, this.CurrentOptions); } }
        public decimal alloptionsprice { get { return LSAboConversion.OptionsSummary(this.currentsub, this.CurrentOptions); } }
        public decimal optionsdiscount { get { return LSAboConversion.OptionsDiscount(this.currentsub, this.CurrentOptions); } }
        public decimal subprice { get { return LSAboConversion.ContractSubPrice(this.currentsub, this.CurrentSubs); } }
        public decimal totalamountpaynow
        {
            get
            {
                // Pay-now methods charge the whole contract up front. For example, subprice 500
                // (entry fee included), alloptionsprice 10, contractduration 12 and extradiscount
                // 20 give 500 + 120 - 20 = 600.
                if (PayMethods.PayNowMethods.Contains(SubPayMethod))
                {
                    return subprice + (alloptionsprice * contractduration)-extradiscount;
                }
                else if (PayMethod.Dom == SubPayMethod && PromoPeriod > TimeSpan.Zero)
                {
                    return entryfee ;
                }
                else if (PayMethod.Dom == SubPayMethod)
                {
                    // Without a promo period, direct debit charges the entry fee plus the first
                    // period and the net option price, because optionsdiscount is returned as a
                    // positive amount.
                    return entryfee+ periodprice + optionsprice - optionsdiscount;
                }
                else { return entryfee; }
            }
        }
        public int contractduration
        {
            get
            {
                // Uses the same rules as LSAboConversion.ContractDuration: 13 for a negative
                // PayPeriodMonths, 1 when PayMethodId is 1, otherwise Quantity.
                if (currentsub.PayPeriodMonths < 0)
                {
                    return 13;
                }
                else if (currentsub.PayMethodId == 1)
                {
                    return 1;
                }
                else { return currentsub.Quantity; }
            }
        }
        public decimal entryfee
        {
            get
            {
                // Sums get_Amount(false) over every subscription after the first. For example,
                // [main, 25, 15] gives 40. IndexOf returns the first match, so a repeated
                // reference to the first subscription is also skipped.
                if (ClubTablet.Views.MemberChoice.GlobalValues.overrideextrakost == null)
                    return this.CurrentSubs.Where(t => this.CurrentSubs.IndexOf(t) > 0)?.Select(t => t.get_Amount(false)).Sum() ?? 0;
                else
                    return ClubTablet.Views.MemberChoice.GlobalValues.overrideextrakost ?? 0;
            }
        }
        public int? periodlength
        {
            get
            {
                // Both branches return Quantity, whatever the sign of PayPeriodMonths.
                return currentsub.PayPeriodMonths >= 0 ? currentsub.Quantity : currentsub.Quantity;
            }
        }
        public string ContractDuration { get { return Translate.TranslateCodeBehind(currentsub.DurationUnit.ToString(), GlobalLanguage); } }
        public string currentpromo { get { return _currentpromo; } set { _currentpromo = value; } }
        public List<string> BlockMessage { get; set; } = new List<string>();
        public List<string> ExtraSubMessage { get; set; } = new List<string>();
        public TimeSpan PromoPeriod { get { return _promoperiod; } set { _promoperiod = value; } }
        public List<int> PayNowOptions
        {
            get
            {
                // The setting holds XML. Every descendant "string" element is parsed as an int, so
                // a non-numeric value throws FormatException. The XML is parsed again on each
                // read.
                return XDocument.Parse(ClubTablet.Properties.Settings.Default.PayNowOptionID).Descendants("string").Select(x => Int32.Parse(x.Value)).ToList(); ;
            }
        }
        /// <summary>
        /// Counts the family members plus the main member.
        /// </summary>
        public int totalmembers { get { return FamilyMembers.Count + 1; } }
        public decimal grandtotal
        {
            get
            {
                // The same formula as the pay-now branch of totalamountpaynow, applied whatever
                // the pay method is.
                return subprice + (alloptionsprice * contractduration)-extradiscount;
            }
        }
        /// <summary>
        /// For example, a Quantity of 12 with unit Months gives "12" followed by the translated
        /// unit name.
        /// </summary>
        public string payperiod { get { return periodlength + " " + ContractDuration; } }
        public static bool AddNote { get { return ClubTablet.Properties.Settings.Default.Add_Member_Note; } }
        public decimal extradiscount { get { return ClubTablet.Properties.Settings.Default.Extra_Discount + extrainstapdiscount; } }
        /// <summary>
        /// The extra entry discount from settings applies only when the main subscription has
        /// HasMandatoryCost1.
        /// </summary>
        public decimal extrainstapdiscount { get { return !currentsub.HasMandatoryCost1? 0 : ClubTablet.Properties.Settings.Default.Extra_Instap_Discount; } }
        public string _currentpromo = ClubTablet.Properties.Settings.Default.CurrentPromo_Name;
        public static string overridecreatedby = null;
        /// <summary>
        /// Defaults to the number of days in the month current at construction, for example 28 or
        /// 29 when created in February.
        /// </summary>
        public TimeSpan _promoperiod = new TimeSpan(DateTime.DaysInMonth(DateTime.Now.Year, DateTime.Now.Month), 0, 0, 0);

        public static bool promptstudent = false;
        /// <summary>
        /// Maps the same machine name prefixes as currentOwner to NL or FR. Any other prefix gets
        /// NL.
        /// </summary>
        private static Language StartingDefaultLanguage()
        {
            switch (Environment.MachineName.PadRight(4).Substring(0, 4).ToUpper())
            {
                case "LSKE":
                case "LSKA":
                case "LSAA":
                case "LSTI":
                case "LSHE":
                case "LSOV":
                case "LSME":
                    return Language.NL;
                case "LSHU":
                case "LSRO":
                case "LSLU":
                case "LSSG":
                    return Language.FR;
                default: return Language.NL;
            }
        }
        /// <summary>
        /// Resets the per-session lists and selections, deletes the members created this session,
        /// and removes the Temp*.pdf and Contract*.pdf files from the data folder. Static fields,
        /// overrideextrakost, PromoPeriod, currentpromo, TotalKorting and IsNewMember are not reset
        /// here.
        /// </summary>
        public void Clear()
        {
            otherselectedclubs = new List<Club>();
            Contracts = new List<RequiredContracts>();
            FamilyMembers = new List<Member>();
            Pictures = new List<RequiredPictures>();
            CurrentMember = null;
            CurrentSubs = null;
            CurrentOptions = null;
            SubPayMethod = PayMethod.Empty;
            subbegin = DateTime.MinValue;
            BlockMessage = new List<string>();
            ExtraSubMessage = new List<string>();
            PayNowMethod = PayMethod.Empty;
            SubPayMethod = PayMethod.Empty;
            AddFreeMonth = false;
            foreach (var m in CreatedMembers)
            {
                // Each delete failure is swallowed so the loop goes on. The list is replaced
                // afterwards, so a member that failed to delete is not tried again.
                try { m.Delete(GlobalValues.CreatedBy); } catch (Exception e) { }
            }
            CreatedMembers = new List<Member>();
            // GetFiles throws DirectoryNotFoundException if the data folder does not exist. A file
            // that cannot be deleted is left in place.
            DirectoryInfo tempfolder = new DirectoryInfo(ClientFolders.DataFolder);
            foreach (FileInfo f in tempfolder.GetFiles("Temp*.pdf"))
            {
                try { f.Delete(); } catch {}
            }
            foreach (FileInfo f in tempfolder.GetFiles("Contract*.pdf"))
            {
                try { f.Delete(); } catch { }
            }
        }
    }
}
