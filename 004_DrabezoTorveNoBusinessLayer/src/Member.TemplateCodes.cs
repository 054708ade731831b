/*
 * Holds the static data shared by every Member for template codes: a catalog of bracketed
 * placeholder tokens, each paired with a readable description and a category group, plus three
 * short lists of bare code names that pick out some of those tokens. It also declares two lock
 * objects, default image settings and one shared HTTP client, all created once when the type is
 * initialized. Field initializers in this file run in the order written, so each field is ready
 * before the next is built. Nothing here changes per instance, so a change to the catalog or the
 * lists affects every member at once.
 */
using System;
using System.Collections.Concurrent;
using System.Drawing.Imaging;
using System.Linq;
using QRCoder;
using Drabezo.TorveNo.DataLayer;
using System.Net.Mail;
using System.Net.Http;
using System.Security.Cryptography;
using Microsoft.SqlServer.Server;
using System.Diagnostics;
using Microsoft.AspNetCore.WebUtilities;


namespace Drabezo.TorveNo.BusinessLayer
{
    public partial class Member : BaseImageEntity, IImageEntity, IEntity
    {
        /// <summary>
        /// Being static, this one lock object is shared by every Member in the process, so code
        /// that locks on it runs one thread at a time across all members, not per member. It is a
        /// private object of its own, so no code outside this class can lock on it and cause
        /// contention or deadlock.
        /// </summary>
        private static readonly object OutboxAttachmentLock = new object();
        /// <summary>
        /// A lock kept apart from the one above, so code guarded by one does not wait on code
        /// guarded by the other. Like that lock it is static, so it serializes across every Member
        /// instance, and it is private, so only this class can take it.
        /// </summary>
        private static readonly object CreditSequenceLock = new object();

        /// <summary>
        /// A public static field that is not readonly: any code can assign a new format, and the
        /// change applies at once to every Member in the process, with no locking around reads or
        /// writes. Its default is the JPEG encoder format from System.Drawing.Imaging.
        /// </summary>
        public static ImageFormat ImageFormat = ImageFormat.Jpeg;
        /// <summary>
        /// Also public, static and writable, so one assignment changes the value for every Member
        /// process-wide, with no bounds check at this declaration. Nothing here stops zero or a
        /// negative number from being assigned.
        /// </summary>
        public static int ImageMaxSize = 256;

        /// <summary>
        /// Built once during type initialization and then reused, which is how HttpClient is meant
        /// to be used, since creating a new client per request can exhaust sockets. If
        /// CreatePushClient throws, the runtime raises TypeInitializationException, and Member's
        /// static members cannot be used for the rest of the process.
        /// </summary>
        private static readonly HttpClient s_pushClient = CreatePushClient();

        /// <summary>
        /// Built with the three-argument DateTime constructor, so the value is midnight at the
        /// start of that day with Kind set to Unspecified. DateTime comparisons ignore Kind, so the
        /// exact moment it is passed depends on whether it is compared with local time or UTC.
        /// </summary>
        private static readonly DateTime cWaitingListOptOutIgnoredUntil = new DateTime(2026, 10, 15);

        /// <summary>
        /// Each tuple has unnamed parts read as Item1, Item2 and Item3: the token with its square
        /// brackets, a description for people, and a category key. Entries of one category sit next
        /// to each other, from general through invoice. Some descriptions repeat because two tokens
        /// share one meaning, such as MEMBERSUBVALIDSTART and MEMBERSUBSTARTDATE. A few entries are
        /// patterns, not literal tokens: [MEMBERINFO1] stands for 1 to 30, [PLAYER0FULLNAME] for 0
        /// to 10, and DOCUMENTURL_1, FORMURL_abc123 and CONFIRMRESERVATION_XXXX need a real value.
        /// An exact lookup of [MEMBERINFO7] therefore finds no entry. Readonly fixes only the array
        /// reference; its entries can still be replaced.
        /// </summary>
        private static readonly (string, string, string)[] _templateSuperlinkList = new (string, string, string)[]
        {
            ("[DATENOW]", "Today's date (dd/MM/yyyy)", "general"),
            ("[YEARNOW]", "Current year (yyyy)", "general"),
            ("[MONTHNOW]", "Current month (M)", "general"),
            ("[DAYNOW]", "Today (d)", "general"),
            ("[GREETING]", "Greeting + first name (e.g., \"Good morning Tom\")", "member"),
            ("[MEMBERID]", "Membership number", "member"),
            ("[MEMBERFIRSTNAME]", "First name", "member"),
            ("[MEMBERNAME]", "Name", "member"),
            ("[MEMBERGENDER]", "Gender (description)", "member"),
            ("[MEMBERSEX]", "Gender (code)", "member"),
            ("[MEMBERADDRESS]", "Address", "member"),
            ("[MEMBERZIP]", "Postcode", "member"),
            ("[MEMBERCITY]", "City", "member"),
            ("[MEMBERCOUNTRY]", "Country", "member"),
            ("[MEMBERBIRTHDATE]", "Date of birth", "member"),
            ("[MEMBERAGE]", "Age", "member"),
            ("[MEMBEREMAIL]", "Email address", "member"),
            ("[MEMBERMOBILE]", "Mobile phone number", "member"),
            ("[MEMBERTELEPHONE]", "Phone number", "member"),
            ("[MEMBERNATIONALID]", "National Register Number", "member"),
            ("[MEMBERVAT]", "VAT number", "member"),
            ("[MEMBERCOMPANY]", "Company name", "member"),
            ("[MEMBERNOTE]", "Comments field of the member form", "member"),
            ("[MEMBERBARCODE]", "Barcode / badge number", "member"),
            ("[MEMBERCREATEDBY]", "Staff member who created the member", "member"),
            ("[MEMBERSINCE]", "Member since", "member"),
            ("[MEMBERLASTVISIT]", "Last visit", "member"),
            ("[MEMBERLASTVISITDATE]", "Last visit", "member"),
            ("[RETENTIONSTATUS]", "Retention status (Low, Medium, High Risk, ...)", "member"),
            ("[RETENTIONSCORE]", "Retention score 0-100", "member"),
            ("[RETENTIONREASON]", "Main reason of the retention score, as a sentence to the member", "member"),
            ("[MEMBERVISITS]", "Number of visits", "member"),
            ("[MEMBERPOINTS]", "Number of points", "member"),
            ("[MEMBERSTREAK]", "Current streak (periods in a row)", "member"),
            ("[MEMBERLONGESTSTREAK]", "Longest streak ever", "member"),
            ("[MEMBERSTREAKGRACE]", "Missed periods still forgiven", "member"),
            ("[MEMBERBADGELAST]", "Last badge earned", "member"),
            ("[MEMBERVISITSTOTAL]", "Total qualifying visits", "member"),
            ("[MEMBERVISITSTHISWEEK]", "Visits in the running streak period", "member"),
            ("[REFERRALCODE]", "Personal referral code", "member"),
            ("[REFERRALLINK]", "Personal referral link (invite a friend)", "member"),
            ("[MEMBERBUDDYPASSESLEFT]", "Bring a Buddy passes left", "member"),
            ("[MEMBERPASSWORD]", "Current password of the member", "member"),
            ("[MEMBERNEWPASSWORD]", "Automatically creates a new password and displays it", "member"),
            ("[MEMBERINFO1]", "Information field 1-30 of the member form - use MEMBERINFO1 through MEMBERINFO30", "member"),
            ("[MEMBERACCOUNT]", "Bank account number (IBAN)", "bank"),
            ("[MEMBERBANK]", "BIC code", "bank"),
            ("[MEMBERMANDATEID]", "Mandate number", "bank"),
            ("[MEMBERDOM]", "Direct debit / SEPA mandate indicator", "bank"),
            ("[MEMBERNEXTDOMDATE]", "Date of the next direct debit", "bank"),
            ("[MEMBERNEXTDOMMONTH]", "Month of the next direct debit", "bank"),
            ("[MEMBERNEXTDOMAMOUNT]", "Amount of the next direct debit", "bank"),
            ("[MEMBERCREDIT]", "Outstanding credit", "bank"),
            ("[MEMBERSUB]", "Subscription (description)", "subscription"),
            ("[MEMBERSUBTYPE]", "Type of subscription (subscription / turn card / cost)", "subscription"),
            ("[MEMBERSUBVALIDSTART]", "Subscription start date", "subscription"),
            ("[MEMBERSUBSTARTDATE]", "Subscription start date", "subscription"),
            ("[MEMBERSUBVALIDUNTIL]", "Subscription end date", "subscription"),
            ("[MEMBERSUBENDDATE]", "Subscription end date", "subscription"),
            ("[MEMBERSUBPERIODSTART]", "Start date of the first full period (with pro rata type 2 the date of the follow-up line, otherwise the start date)", "subscription"),
            ("[MEMBERSUBPERIODEND]", "End date of the first full period", "subscription"),
            ("[MEMBERVISITSLEFT]", "Remaining number of turns on the turn card", "subscription"),
            ("[MEMBERSUBAMOUNT]", "Total subscription amount", "subscription"),
            ("[MEMBERSUBAMOUNTPERIOD]", "Amount paid per period (monthly)", "subscription"),
            ("[MEMBERSUBPERIODTOTAL]", "Amount per full period incl. options (MEMBERSUBAMOUNTPERIOD + options - action discount)", "subscription"),
            ("[MEMBERSUBPRORATAAMOUNT]", "Pro rata amount", "subscription"),
            ("[MEMBERSUBPAYWAY]", "Payment method for the subscription", "subscription"),
            ("[SUBPAYMENTPERIOD]", "Payment period label (weeks / months / Prepaid)", "subscription"),
            ("[MEMBERSUBREMAINDER]", "Outstanding subscription balance", "subscription"),
            ("[MEMBERSUBNOTE]", "Memo regarding the selected subscription", "subscription"),
            ("[MEMBERSUBOPTIONS]", "Description of the options (comma-separated)", "subscription"),
            ("[MEMBERSUBOPTIONAMOUNT]", "Amount of the options", "subscription"),
            ("[MEMBERSUBTOTAL]", "Pro rata sum + first month + options (Word documents only)", "subscription"),
            ("[MEMBERSTATUS]", "Subscription status (valid days - end date - outstanding balance)", "subscription"),
            ("[MEMBEROPTIONS]", "Member's option list", "subscription"),
            ("[MEMBERALLREMAINDER]", "Sum of all outstanding balances", "subscription"),
            ("[MEMBEROPENBALANCE]", "Outstanding balance as on the member card: started lines of the member itself, every payment method", "subscription"),
            ("[MEMBERALLSUBAMOUNT]", "Sum of all subscriptions", "subscription"),
            ("[MEMBERALLSUBAMOUNTCURRENT]", "Sum of currently active subscriptions", "subscription"),
            ("[MEMBERALLSUBPAID]", "Sum of all paid subscriptions", "subscription"),
            ("[SUBSCRIPTIONSTOP]", "Name of the subscription cancelled by the customer", "subscription"),
            ("[SUBSCRIPTIONSTOPDATE]", "End date of the terminated subscription", "subscription"),
            ("[MEMBERLASTSUB]", "Recently purchased subscription", "lastsubscription"),
            ("[MEMBERLASTSUBVALIDSTART]", "Valid start date of the last purchased subscription", "lastsubscription"),
            ("[MEMBERLASTSUBVALIDUNTIL]", "End date of the last purchased subscription", "lastsubscription"),
            ("[MEMBERLASTVISITSLEFT]", "Remaining turns on the last subscription", "lastsubscription"),
            ("[MEMBERLASTSUBAMOUNT]", "Amount of the last subscription", "lastsubscription"),
            ("[MEMBERLASTSUBPRORATAAMOUNT]", "Pro rata on the last purchased subscription", "lastsubscription"),
            ("[MEMBERLASTSUBREMAINDER]", "Balance of the last subscription", "lastsubscription"),
            ("[MEMBERLASTSUBPAYWAY]", "Payment method of the last subscription", "lastsubscription"),
            ("[MEMBERLASTSUBOPTIONAMOUNT]", "Total amount of the options on the last subscription", "lastsubscription"),
            ("[MEMBERSUBCONTRACTQUANTITY]", "Number of periods the subscription is valid, without unit (e.g. \"12\")", "contract"),
            ("[MEMBERSUBCONTRACTUNIT]", "Unit of the period (Days/Weeks/Months/Years), in the language of the member", "contract"),
            ("[MEMBERSUBCONTRACTDURATION]", "Contract duration (recommended instead of the old MEMBERSUBCONTRACTMONTHS token)", "contract"),
            ("[MEMBERSUBCONTRACTMONTHSTOTAL]", "Total contract value = number of payments x price per payment (incl. status discounts)", "contract"),
            ("[MEMBERSUBCONTRACTTOTAL]", "Total amount of the contract", "contract"),
            ("[MEMBERSUBTOTALAMOUNT]", "Subscription + pro rata + options - promotional discount", "contract"),
            ("[MEMBERSUBTOTALWITHCOSTSAMOUNT]", "MEMBERSUBTOTALAMOUNT + cost 1 + cost 2 + cost 3", "contract"),
            ("[MEMBERSUBOPTIONSAMOUNT]", "Total amount of the selected options", "contract"),
            ("[CONTRACT_SIGN_URL]", "Link to the signing page (a subscription must be selected)", "contract"),
            ("[MEMBERSUBCONTRACTMONTHS]", "Number of months - deprecated, use MEMBERSUBCONTRACTDURATION or QUANTITY+UNIT instead", "contract"),
            ("[MEMBERCOSTS]", "Total costs", "costs"),
            ("[MEMBERCOST1]", "Description of cost 1", "costs"),
            ("[MEMBERCOST2]", "Description of cost 2", "costs"),
            ("[MEMBERCOST3]", "Description of cost 3", "costs"),
            ("[MEMBERCOST1AMOUNT]", "Amount of cost 1", "costs"),
            ("[MEMBERCOST2AMOUNT]", "Amount of cost 2", "costs"),
            ("[MEMBERCOST3AMOUNT]", "Amount of cost 3", "costs"),
            ("[MEMBERCOST1REMAINDER]", "Balance of cost 1", "costs"),
            ("[MEMBERCOST2REMAINDER]", "Balance of cost 2", "costs"),
            ("[MEMBERCOST3REMAINDER]", "Balance of cost 3", "costs"),
            ("[MEMBERPARENTID]", "Parent's customer number", "parent"),
            ("[MEMBERPARENTFIRSTNAME]", "First name of the parent", "parent"),
            ("[MEMBERPARENTNAME]", "Family name of the parent", "parent"),
            ("[MEMBERPARENTNATIONALID]", "National Register number of the parent", "parent"),
            ("[MEMBERPARENTADDRESS]", "Parent's address", "parent"),
            ("[MEMBERPARENTZIP]", "Parent's postcode", "parent"),
            ("[MEMBERPARENTCITY]", "City of the parent", "parent"),
            ("[MEMBERIMAGE64]", "Member profile picture, 64px (Word documents only)", "images"),
            ("[MEMBERIMAGE96]", "Member profile picture, 96px (Word documents only)", "images"),
            ("[MEMBERIMAGE128]", "Member profile picture, 128px (Word documents only)", "images"),
            ("[EMPLOYEENAME]", "Name of the staff member", "staff"),
            ("[EMPLOYEEFIRSTNAME]", "First name of the staff member", "staff"),
            ("[WEBAUTOLOGONURL]", "URL that logs in directly online to the homepage", "urls"),
            ("[WEBSHOPOPENURL]", "URL that logs in and shows the outstanding subscriptions", "urls"),
            ("[WEBSHOPURL]", "URL that logs in and displays the webshop", "urls"),
            ("[E-INVOICEURL]", "URL that logs in and displays your own invoices", "urls"),
            ("[RESERVATIONSURL]", "URL that logs in and shows current reservations (customer only)", "urls"),
            ("[COMMUNITYURL]", "URL that logs in and displays the community (customer or staff)", "urls"),
            ("[MEMBERTESTSURL]", "URL that logs in and displays the fitness tests (customer only)", "urls"),
            ("[TABLEBOOKERURL]", "URL to the TableBooker", "urls"),
            ("[HOMEWORKOUTURL]", "URL to the home workout", "urls"),
            ("[INVITEURL]", "URL with which the customer resets their password", "urls"),
            ("[UNSUBSCRIBEURL]", "URL to unsubscribe from the newsletter (email address pre-filled)", "urls"),
            ("[CONFIRMEMAILADDRESSURL]", "URL that verifies the email address", "urls"),
            ("[CONFIRMMOBILEURL]", "URL that verifies the mobile number", "urls"),
            ("[MEMBERSTOPSUBSCRIPTIONSURL]", "URL with which the customer can cancel an automatically renewing subscription while logged in", "urls"),
            ("[DOCUMENTURL_1]", "Signature link for a specific HTML document - replace the number with the real document ID", "urls"),
            ("[FORMURL_abc123]", "Personal link to a form of the Form Builder - replace abc123 with the form's link code (Forms > Share)", "urls"),
            ("[EMAILBEACON]", "Places a beacon in the HTML email so you can see when it has been read", "urls"),
            ("[CLUBNAME]", "Name of the club", "club"),
            ("[CLUBCOMPANYNAME]", "Company name of the club", "club"),
            ("[CLUBCOMPANY]", "Company name of the club", "club"),
            ("[CLUBADDRESS]", "Address of the club", "club"),
            ("[CLUBZIP]", "Postcode of the club", "club"),
            ("[CLUBCITY]", "City of the club", "club"),
            ("[CLUBVAT]", "VAT number of the club", "club"),
            ("[CLUBBANKACCOUNTNUMBER]", "IBAN of the club", "club"),
            ("[CLUBPHONENUMBER]", "Phone number of the club", "club"),
            ("[CLUBPHONE]", "Phone number of the club", "club"),
            ("[CLUBEMAIL]", "Email address of the club", "club"),
            ("[CLUBURL]", "URL of the club's website", "club"),
            ("[CLUBWEBSITE]", "URL of the club's website", "club"),
            ("[CLUBBASEURL]", "Base URL of MyTorveNo (e.g. https://demo.sportclub.example)", "club"),
            ("[CLUBFACEBOOK]", "Club Facebook", "club"),
            ("[CLUBINSTAGRAM]", "Club Instagram", "club"),
            ("[CLUBCOLOR]", "Theme color (#ABCDEF), without square brackets in the result", "club"),
            ("[CLUBLOGOURL]", "URL of the club logo", "club"),
            ("[CLUBLOGO64]", "Club logo, 64px (Word documents only)", "club"),
            ("[CLUBLOGO96]", "Club logo, 96px (Word documents only)", "club"),
            ("[CLUBLOGO128]", "Club logo, 128px (Word documents only)", "club"),
            ("[CLUBCREDITORID]", "Club creditor number (Creditor Identifier)", "club"),
            ("[CLUBTERMSANDCONDITIONS]", "URL of the general terms and conditions", "club"),
            ("[CLUBPRIVACYPOLICY]", "URL of the privacy policy", "club"),
            ("[CLUBRESPONSIBLE]", "Club representative / contact person", "club"),
            ("[CLUBSIGNATURE]", "Club email signature", "club"),
            ("[ACTIVITY]", "Description of the activity", "activity"),
            ("[ACTIVITYDAY]", "Day / date of the activity", "activity"),
            ("[ACTIVITYDATE]", "Day / date of the activity", "activity"),
            ("[ACTIVITYTIME]", "Start time of the activity", "activity"),
            ("[ACTIVITYHOUR]", "Start time of the activity", "activity"),
            ("[ACTIVITYSTART]", "Start time of the activity", "activity"),
            ("[ACTIVITYEND]", "End time of the activity", "activity"),
            ("[SERIESDATES]", "All days of a series (stage/camp) with start and end time; one confirmation mail per series", "activity"),
            ("[ACTIVITYMEMO]", "Activity memo", "activity"),
            ("[ACTIVITYROOM]", "Room (brief description)", "activity"),
            ("[ACTIVITYROOMLONGDESCRIPTION]", "Room (long description)", "activity"),
            ("[ACTIVITYEMPLOYEEFIRSTNAME]", "First name of the instructor", "activity"),
            ("[CLASSLANGUAGES]", "Language(s) the class is taught in, e.g. English, French (only with teaching languages switched on)", "activity"),
            ("[LOCATION]", "Location", "activity"),
            ("[POPUPQUESTION]", "Optional popup question asked during booking", "activity"),
            ("[POPUPANSWER]", "Answer given to the optional popup question during booking", "activity"),
            ("[BOOKINGSTATUS]", "Booking status (e.g. used subscription or price)", "activity"),
            ("[CONFIRMRESERVATION]", "Confirmation link (only in emails with a set sequence number)", "activity"),
            ("[CONFIRMRESERVATION_XXXX]", "Direct confirmation link for one reservation - replace XXXX with the real reservation ID", "activity"),
            ("[MEMBERQRCODE]", "Adds the check-in QR code as a PDF (email only)", "activity"),
            ("[RESERVATIONCERTIFICATE]", "Attaches the reservation certificate as a PDF (only in emails with a set sequence number)", "activity"),
            ("[AMOUNTCHARGED]", "Amount paid minus the refunded amount", "activity"),
            ("[PLAYER0FULLNAME]", "Name of a fellow player in a group booking - use PLAYER0FULLNAME through PLAYER10FULLNAME", "activity"),
            ("[PLAYER0STATUS]", "Status of a teammate in a group booking - use PLAYER0STATUS through PLAYER10STATUS", "activity"),
            ("[ONLINEPURCHASEDESCRIPTION]", "Description of the online purchase", "webshop"),
            ("[ONLINEPURCHASEAMOUNT]", "Amount of the online purchase", "webshop"),
            ("[ONLINEORDERNBR]", "Order number", "webshop"),
            ("[ONLINEORDERMEMO]", "Memo with the order", "webshop"),
            ("[ONLINEPURCHASEOPTIONS]", "Selected options", "webshop"),
            ("[ONLINEPURCHASEARTICLES]", "Ordered items", "webshop"),
            ("[ONLINERESERVATIONNBR]", "Reservation number", "webshop"),
            ("[BOOKINGWIZARDCALENDAR]", "Booking wizard calendar", "webshop"),
            ("[BOOKINGWIZARDCLUB]", "Club of the Booking Wizard", "webshop"),
            ("[COUPONKEY]", "Coupon code", "webshop"),
            ("[COUPONID]", "Coupon ID", "webshop"),
            ("[COUPONAMOUNT]", "Value of the coupon", "webshop"),
            ("[COUPONVALID]", "Validity of the coupon", "webshop"),
            ("[SALEFIRSTNAME]", "First name of the lead", "lead"),
            ("[SALENAME]", "Name of the lead", "lead"),
            ("[SALESEX]", "Gender of the lead", "lead"),
            ("[SALEID]", "Lead ID", "lead"),
            ("[SALEADDRESS]", "Address of the lead", "lead"),
            ("[SALEZIP]", "Postcode of the lead", "lead"),
            ("[SALECITY]", "City of the lead", "lead"),
            ("[SALEBIRTHDATE]", "Date of birth of the lead", "lead"),
            ("[SALETELEPHONE]", "Phone number of the lead", "lead"),
            ("[SALEEMAIL]", "Email address of the lead", "lead"),
            ("[SALEMOBILE]", "Mobile phone number of the lead", "lead"),
            ("[SALENOTE]", "Note on the lead", "lead"),
            ("[SALECREATEDON]", "Date the lead was created", "lead"),
            ("[APPOINTMENT_DATE]", "Date of the appointment", "lead"),
            ("[APPOINTMENT_TIME]", "Time of the appointment", "lead"),
            ("[INVOICEID]", "Invoice number", "invoice"),
            ("[INVOICEPDF]", "Attaches the invoice PDF (the invoice_id column must be filled in; language follows the member's language)", "invoice")
        };

        /// <summary>
        /// Bare names without brackets, unlike the catalog's Item1, so matching the two requires
        /// adding or stripping the brackets first. Both entries are password codes, and the catalog
        /// describes MEMBERNEWPASSWORD as creating a new password when it is filled. Bare matching
        /// also needs care with substrings: MEMBERPASSWORD does not occur inside MEMBERNEWPASSWORD,
        /// so these two do not collide, but other codes in this file do.
        /// </summary>
        private static readonly string[] PreviewKeptCodes = new string[] { "MEMBERNEWPASSWORD", "MEMBERPASSWORD" };
        /// <summary>
        /// Bare names again. The catalog describes both codes as having effects in a sent email:
        /// EMAILBEACON places a read beacon in HTML mail, and MEMBERQRCODE adds the check-in QR
        /// code as a PDF. Both appear in the catalog, under the urls and activity groups.
        /// </summary>
        private static readonly string[] PreviewSendFilledCodes = new string[] { "EMAILBEACON", "MEMBERQRCODE" };
        /// <summary>
        /// The nine streak, visit, badge, referral and buddy-pass codes; each appears in the
        /// catalog under the member category. MEMBERVISITS is not in this list even though it sits
        /// next to them in the catalog. Match these by their bracketed form, because bare names
        /// overlap: MEMBERSTREAK is a substring of MEMBERSTREAKGRACE and of MEMBERLONGESTSTREAK,
        /// and MEMBERVISITS is a substring of MEMBERVISITSTOTAL. [MEMBERSTREAK], with brackets, is
        /// not found inside [MEMBERSTREAKGRACE].
        /// </summary>
        private static readonly string[] EngagementTokens = new string[] { "MEMBERSTREAK", "MEMBERLONGESTSTREAK", "MEMBERSTREAKGRACE", "MEMBERBADGELAST", "MEMBERVISITSTOTAL", "MEMBERVISITSTHISWEEK", "REFERRALCODE", "REFERRALLINK", "MEMBERBUDDYPASSESLEFT" };
    }
}
