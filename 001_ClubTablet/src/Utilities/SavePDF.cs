/*
 * Fills a member contract template with member, club and subscription data and stores the result
 * as a PDF in the client data folder. _SavePDF picks a route by file extension. A Word template
 * goes through DocConvert, which replaces each bookmark's content with a value chosen by the
 * bookmark's name, saves the document as PDF and shrinks it through CompressPDF into a temp file.
 * A PDF template is copied to that temp file unchanged, and ExportAsPdf then moves the temp file
 * to a contract file named after the member id. Most filled values are read from the shared static
 * GlobalValues state, so that state must be set before a call.
 */
using Drabezo.TorveNo.BusinessLayer;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Globalization;
using System.Text.RegularExpressions;
using Spire.Doc;
using Spire.Doc.Documents;
using Spire.Pdf.Graphics;
using Spire.Pdf;
using System.IO;
using Ghostscript.NET.Processor;
using static ClubTablet.Views.MemberChoice;
using static ClubTablet.Utilities.SavePDF;
using Spire.Pdf.Exporting;
using Document = Spire.Doc.Document;
namespace ClubTablet.Utilities
{

    /// <summary>
    /// Holds no state of its own; each call reads member, club and subscription data from
    /// GlobalValues at the moment it runs.
    /// </summary>
    public static class SavePDF
    {
        /// <summary>
        /// Builds a contract PDF for member, or for GlobalValues' CurrentMember when none is given,
        /// and returns the path of the new file under ClientFolders.DataFolder. It returns null
        /// only when filepath still does not exist after the empty-file step below.
        /// </summary>
        public static string _SavePDF(string filepath,Member member = null)
        {
            if (member == null)
                member = Views.MemberChoice.GlobalValues.CurrentMember;
            // The stamp pattern yyyyMMddmmssff is year, month, day, minutes, seconds and
            // hundredths of a second.
            string path = Path.Combine(Path.GetTempPath(), "MemberDoc_" + DateTime.Now.ToString("yyyyMMddmmssff") + ".pdf");
            string path2 = Path.GetTempPath();
            if (!Directory.Exists(path2))
                Directory.CreateDirectory(path2);
            // A missing template is created as an empty file, so the File.Exists test below passes
            // for any path that can be created.
            if (!File.Exists(filepath))
            {
                using (File.Create(filepath))
                {
                }
            }
            if (File.Exists(filepath))
            {
                // The extension is lowercased first, so .DOCX matches as well. Both Word cases are
                // read as Docx inside DocConvert. Any other extension leaves no file at path
                // before ExportAsPdf runs.
                switch (Path.GetExtension(filepath).ToLower())
                {
                    case ".docx":
                        DocConvert(filepath, member, path, sepa: false);
                        break;
                    case ".doc":
                        DocConvert(filepath, member, path, sepa: false);
                        break;
                    // A PDF is used as it is, with no bookmark filling. It is copied to the temp
                    // path first, so ExportAsPdf deletes that copy and the template stays.
                    case ".pdf":
                        File.Copy(filepath, path, true);
                        break;
                }
                // The data folder is created on demand; DocConvert also writes its intermediate
                // PDF there.
                string dataFolder = ClientFolders.DataFolder;
                if (!Directory.Exists(dataFolder))
                    Directory.CreateDirectory(dataFolder);
                // The final name is Contract-, the member id, a dash, the stamp and .pdf; with
                // member id 42 it starts Contract-42-.
                string text = Path.Combine(dataFolder, "Contract-" + member.MemberId.ToString() + "-" + DateTime.Now.ToString("yyyyMMddmmssff") + ".pdf");
                ExportAsPdf(path, text);
                return text;
            }
            return null;
        }


        /// <summary>
        /// Moves pdfFilePath to filepath by copy then delete. An existing destination is removed
        /// first because File.Copy without an overwrite flag fails when the target exists. A null
        /// source skips every step and leaves filepath untouched.
        /// </summary>
        private static void ExportAsPdf(string pdfFilePath, string filepath)
        {
            if (pdfFilePath != null)
            {
              
                if (File.Exists(filepath))
                {
                    File.Delete(filepath);
                }
                File.Copy(pdfFilePath, filepath);
                // Deleting the source after the copy means the temp PDF does not outlive a
                // completed export.
                if (File.Exists(pdfFilePath))
                {
                    File.Delete(pdfFilePath);
                }
            }
        }


        /// <summary>
        /// Strips every digit from key. DocConvert uses it so numbered bookmarks share one fill
        /// value: bookmark names in a document must be unique, so a template can hold MEMBERNAME1
        /// and MEMBERNAME2, and both reduce to MEMBERNAME.
        /// </summary>
        public static string RemoveDigits(string key)
        {
            return Regex.Replace(key, "\\d", "");
        }

        /// <summary>
        /// Opens a Word template, fills each bookmark, saves the result as a PDF in the data folder
        /// and compresses that into savepath. The Document constructor runs outside the try, so a
        /// template that cannot be opened throws to the caller. Any exception in the fill, save or
        /// compression steps is swallowed by the catch, and savepath is then not written.
        /// </summary>
        private static void DocConvert(string input, Member mem, string savepath, bool sepa)
        {
            Document document = null;
            document = new Document(input, Spire.Doc.FileFormat.Docx);
            try
            {
                string tempPath = ClientFolders.DataFolder;
                // The intermediate PDF written here is the input to CompressPDF; savepath receives
                // the compressed copy.
                string tmpfile = Path.Combine(tempPath, "Temp_" + DateTime.Now.ToString("MMddyyyyhhmmssff") + ".pdf");
                // One navigator is reused for every bookmark; MoveToBookmark repositions it before
                // each edit.
                BookmarksNavigator bookmarksNavigator = new BookmarksNavigator(document);

                foreach (Bookmark bookmark in document.Bookmarks)
                {
                    // Starts empty for each bookmark, so a name that matches no case, or a case
                    // that sets nothing, has its content replaced by an empty string.
                    string textToInsert = "";
                    DateTime date;
                    bookmarksNavigator.MoveToBookmark(bookmark.Name);
                    #region fillings

                    // Names are uppercased and stripped of digits before matching, which makes
                    // matching case-insensitive; for example memberFullName3 becomes
                    // MEMBERFULLNAME.
                    string cleanstring = RemoveDigits(bookmark.Name.ToUpper());
                   
                    switch (cleanstring)
                    {
                        case "MEMBERADDRESS":
                            textToInsert = mem.AddressLine;
                            break;
                        case "MEMBERCOUNTRY":
                            textToInsert = mem.Country;
                            break;
                        case "ABOEXPIRYDATE":
                            // Needs a latest subscription with an end date: a null from
                            // GetLatestSub, or an EndDate with no value, throws and the catch ends
                            // the whole conversion.
                            date = GetLatestSub(mem).EndDate.Value;
                            textToInsert = date.ToShortDateString();
                            break;
                        case "ADDRESSOPDRACHTGEVER":
                            textToInsert = mem.AddressLine;
                            break;
                        case "COUNTRYOPDRACHTGEVER":
                            textToInsert = mem.Country;
                            break;
                        case "ABOPRICEBEFOREMEMBER":
                            // Takes the options whose description contains Familie (a
                            // case-sensitive match) off subprice. A fixed-amount option counts
                            // Amount times contractduration; a percentage option counts that
                            // percentage of currentsub.get_Amount(false). Example: with a subprice
                            // of 50 and one fixed option of 2 over a contractduration of 12, the
                            // sum is 24 and the output is 26.00.
                            decimal _pricetoadd = 0M;
                            Views.MemberChoice.GlobalValues.CurrentOptions.Where(t => t.Option.Description.Contains("Familie")).ToList().ForEach(t => _pricetoadd += t.HasAmount ? t.Amount * Views.MemberChoice.GlobalValues.contractduration : Views.MemberChoice.GlobalValues.currentsub.get_Amount(false) * t.Percentage / 100);
                            decimal amount = Views.MemberChoice.GlobalValues.subprice- _pricetoadd;
                            textToInsert = amount.ToString("0.00");
                            break;
                        case "ABOPRICEBEFOREFAMILY":
                            // For MaandAJ subscriptions the price comes from another subscription,
                            // looked up from the Id of the first entry in CurrentSubs; each of the
                            // six Ids checked maps to one fixed subscription number. An Id outside
                            // those six leaves textToInsert empty. Other duration units use
                            // currentsub's own get_Amount(true).
                            if (Views.MemberChoice.GlobalValues.currentsub.DurationUnit == TimeTypes.Type.MaandAJ)
                            {
                                if (Views.MemberChoice.GlobalValues.CurrentSubs[0].Id == 370)
                                {
                                    amount = TorveNoUtility.GetSubscription(37).get_Amount(true);
                                    textToInsert = amount.ToString("0.00");
                                }
                                else if (Views.MemberChoice.GlobalValues.CurrentSubs[0].Id == 372)
                                {
                                    amount = TorveNoUtility.GetSubscription(134).get_Amount(true);
                                    textToInsert = amount.ToString("0.00");
                                }
                                else if (Views.MemberChoice.GlobalValues.CurrentSubs[0].Id == 373)
                                {
                                    amount = TorveNoUtility.GetSubscription(87).get_Amount(true);
                                    textToInsert = amount.ToString("0.00");
                                }
                                else if (Views.MemberChoice.GlobalValues.CurrentSubs[0].Id == 374)
                                {
                                    amount = TorveNoUtility.GetSubscription(38).get_Amount(true);
                                    textToInsert = amount.ToString("0.00");
                                }
                                else if (Views.MemberChoice.GlobalValues.CurrentSubs[0].Id == 375)
                                {
                                    amount = TorveNoUtility.GetSubscription(135).get_Amount(true);
                                    textToInsert = amount.ToString("0.00");
                                }
                                else if (Views.MemberChoice.GlobalValues.CurrentSubs[0].Id == 376)
                                {
                                    amount = TorveNoUtility.GetSubscription(88).get_Amount(true);
                                    textToInsert = amount.ToString("0.00");
                                }
                            }
                            else
                            {
                                amount = Views.MemberChoice.GlobalValues.currentsub.get_Amount(true);
                                textToInsert = amount.ToString("0.00");
                            }
                            break;
                        case "ABOPRICEAFTERSTUDENT":
                            decimal pricetoadd = 0M;
                            // Mirrors ABOPRICEBEFOREMEMBER, but adds instead of subtracting and
                            // matches student case-insensitively through ToLower. Example: a
                            // subprice of 40 and a 10 percent option with get_Amount(false) of 30
                            // gives 40 + 3 = 43.00.
                            Views.MemberChoice.GlobalValues.CurrentOptions.Where(t => t.Option.Description.ToLower().Contains("student")).ToList().ForEach(t => pricetoadd += t.HasAmount ? Views.MemberChoice.GlobalValues.contractduration * t.Amount : Views.MemberChoice.GlobalValues.currentsub.get_Amount(false) * t.Percentage / 100);
                            amount = Views.MemberChoice.GlobalValues.subprice + pricetoadd;
                            textToInsert = amount.ToString("0.00");
                            break;
                        case "FAMILYMEMBERFULLNAME":
                            // Reads CurrentMember from GlobalValues rather than mem, so when mem
                            // is another member this still shows the current member's name.
                            textToInsert = Views.MemberChoice.GlobalValues.CurrentMember.FullName;
                            break;
                        case "MEMBERCITY":
                            textToInsert = mem.City;
                            break;
                        case "MEMBERNAME":
                            textToInsert = mem.Name;
                            break;
                        case "ADMINEMAIL":
                            textToInsert = GlobalValues.currentClub.Email;
                            break;
                        // ADMINSREET and STREETCLUB both print the full club address with no
                        // length trim.
                        case "ADMINSREET":
                            textToInsert = GlobalValues.currentClub.Address;
                            break;
                        case "STREETCLUB":
                            textToInsert = GlobalValues.currentClub.Address;
                            break;
                        case "CREDITORID":
                            textToInsert = GlobalValues.currentClub.CreditorId;
                            break;
                        case "DATE14DAYS":
                            // Today's date at midnight plus 14 days, shown in the current
                            // culture's short date format.
                            date = DateTime.Now;
                            date = date.Date;
                            date = date.AddDays(14d);
                            textToInsert = date.ToShortDateString();
                            break;
                        case "MEDEDELING":
                            string memberexport = mem.MemberId.ToString();
                            // Builds a reference from the member id plus a two-digit check number.
                            // The check is the remainder of MemberId divided by 97, recovered from
                            // the fraction of the decimal quotient: for 1234 the quotient is
                            // 12.7216..., and 0.7216... times 97 rounds to 70. An exact multiple
                            // of 97 gives no fraction part, so the check keeps its starting value
                            // of 97.
                            int checksum = 97;

                            decimal quotient = (decimal)mem.MemberId / 97;
                            // The quotient is formatted and parsed with the invariant culture, so
                            // the decimal separator is always '.'.
                            string[] quotientParts = quotient.ToString(CultureInfo.InvariantCulture).Split(char.Parse("."));
                            if (quotientParts.Length >= 2)
                            {
                                // Prefixing 0. rebuilds the fraction as a number, and
                                // Convert.ToInt32 rounds the product to the nearest integer, which
                                // absorbs the small error of the double multiply.
                                checksum = Convert.ToInt32(double.Parse("0." + quotientParts[1], CultureInfo.InvariantCulture) * 97.0);
                            }

                            // The id is left-padded with zeros to 10 digits and cut into groups of
                            // 3, 4 and 3, with the check appended to the last group. For 1234 that
                            // is 0000001234, giving +++000/0001/23470+++. A remainder below 10 is
                            // padded to two digits, so 5 becomes 05.
                            while (memberexport.Length < 10)
                                memberexport = "0" + memberexport;
                            textToInsert = "+++" + memberexport.Substring(0, 3) + "/" + memberexport.Substring(3, 4) + "/" + memberexport.Substring(7, 3) + checksum.ToString().PadLeft(2, '0') + "+++";
                            break;
                        case "MEMBERFIRSTNAME":
                            textToInsert = mem.Firstname;
                            break;
                        case "MEMBERBIRTHDATE":
                            // The birth date is printed day/month/year; in a .NET custom format
                            // the / is replaced by the current culture's date separator.
                            date = mem.BirthDate;
                            textToInsert = date.ToString("dd/MM/yyyy");
                            break;
                        case "CITYBEGUNSTIGDE":
                            // Puts the words of the club address that do not fit in 26 characters,
                            // as found by ADDFormatstring, in front of the club zip and city.
                            // STREETBEGUNSTIGDE prints the part that fits, so the two bookmarks
                            // together carry the full address.
                            textToInsert = ADDFormatstring(26, GlobalValues.currentClub.Address) + GlobalValues.currentClub.Zip + " " + GlobalValues.currentClub.City;
                            break;
                        case "IBANBEGUNSTIGDE":
                            textToInsert = GlobalValues.currentClub.IBAN;
                            break;
                        case "NAMEBEGUNSTIGDE":
                            textToInsert = GlobalValues.currentClub.Description;
                            break;
                        case "MEMBERFULLNAME":
                            textToInsert = mem.FullName;
                            break;
                        case "EXPIRATIONDATE":
                            // Uses GetSub, the most recently begun paid subscription, and needs it
                            // to exist with an end date.
                            date = GetSub(mem).EndDate.Value;
                            textToInsert = date.ToShortDateString();
                            break;
                        case "ENDSTUDENTYEAR":
                            // From September on, the end year is next year; from January to August
                            // it is this year. BEGINSTUDENTYEAR uses the same cut-off, so in any
                            // month the two years differ by one.
                            if (DateTime.Now.Month >= 9)
                            {
                                date = DateTime.Now;
                                date = date.AddYears(1);
                                string nextyear2 = date.ToString("yyyy");
                                textToInsert = nextyear2;
                            }
                            else
                            {
                                date = DateTime.Now;
                                string currentyear2 = date.ToString("yyyy");
                                textToInsert = currentyear2;
                            }
                            break;
                        case "FAMILYMEMBERID":
                            // Like FAMILYMEMBERFULLNAME, this reads CurrentMember, not mem.
                            textToInsert = Views.MemberChoice.GlobalValues.CurrentMember.MemberId.ToString();
                            break;
                        case "MEMBERZIP":
                            textToInsert = mem.Zip;
                            break;
                        case "ABODPROMO":
                            textToInsert = Views.MemberChoice.GlobalValues.currentpromo;
                            break;
                        case "ABOINSTAP":
                            // ABOINSTAP and ABOENTRYFEE both print the entry fee with two
                            // decimals, using the current culture's decimal separator.
                            amount = Views.MemberChoice.GlobalValues.entryfee;
                            textToInsert = amount.ToString("0.00");
                            break;
                        case "MEMBEREMAIL":
                            textToInsert = mem.EmailAddress;
                            break;
                        case "ABODISCOUNT":
                            // The 0.## format drops trailing zeros: 12.50 prints as 12.5 and 12.00
                            // prints as 12.
                            amount = Views.MemberChoice.GlobalValues.extradiscount + Views.MemberChoice.GlobalValues.optionsdiscount;
                            textToInsert = amount.ToString("0.##");
                            break;
                        case "ONEABOPRICE":
                            // Sum of the period price and the period option price, with the same
                            // 0.## formatting as ABODISCOUNT.
                            amount = Views.MemberChoice.GlobalValues.periodprice + Views.MemberChoice.GlobalValues.periodoptionprice;
                            textToInsert = amount.ToString("0.##");
                            break;
                        case "ABODURATION":

                            // For MaandAJ the Quantity is multiplied by 12, so a Quantity of 2
                            // prints 24; other units print Quantity as stored.
                            if (Views.MemberChoice.GlobalValues.currentsub.DurationUnit == TimeTypes.Type.MaandAJ)
                            {
                                int duration = Views.MemberChoice.GlobalValues.currentsub.Quantity * 12;

                                textToInsert = duration.ToString();
                            }
                            else
                            {
                                int duration = Views.MemberChoice.GlobalValues.currentsub.Quantity;
                                textToInsert = duration.ToString();
                            }

                            break;
                        case "ABODOMSTART":
                            // The debit start is the end date that currentsub calculates from
                            // subbegin for the current member's OwnerId; CleanDateTime unwraps the
                            // nullable result.
                            date = CleanDateTime(Views.MemberChoice.GlobalValues.currentsub.CalculateEndDate(Views.MemberChoice.GlobalValues.subbegin, Views.MemberChoice.GlobalValues.CurrentMember.OwnerId));
                            textToInsert = date.ToString("dd/MM/yyyy");
                            break;
                        case "ABOENTRYFEE":
                            amount = Views.MemberChoice.GlobalValues.entryfee;
                            textToInsert = amount.ToString("0.00");
                            break;
                        case "STUDENT":
                            // textToInsert starts as an empty string, so this bookmark is emptied
                            // whatever the age.
                            if (mem.Age < 18)
                                textToInsert = "";
                            break;
                        case "DATENOW":
                            date = DateTime.Now;
                            textToInsert = date.ToShortDateString();
                            break;
                        case "CLUBZIP":
                            textToInsert = GlobalValues.currentClub.Zip;
                            break;
                        case "CLUBBTW":
                            textToInsert = GlobalValues.currentClub.CompanyNumber;
                            break;
                        case "CLUBIBAN":
                            textToInsert = GlobalValues.currentClub.IBAN;
                            break;
                        case "CLUBBIC":
                            textToInsert = GlobalValues.currentClub.BIC;
                            break;
                        case "ZIPCLUB":
                            textToInsert = GlobalValues.currentClub.Zip;
                            break;
                        case "TELCLUB":
                            textToInsert = GlobalValues.currentClub.TelephoneNumber;
                            break;
                        case "ABOTYPE":
                            textToInsert = Views.MemberChoice.GlobalValues.currentsub.Description;
                            break;
                        case "MEMBERID":
                            int memberid = mem.MemberId;
                            textToInsert = memberid.ToString();
                            break;
                        case "CITYCLUB":
                            textToInsert = GlobalValues.currentClub.City;
                            break;
                        case "CLUBNAME":
                            textToInsert = GlobalValues.currentClub.Description;
                            break;
                        case "CLUBMAIL":
                            textToInsert = GlobalValues.currentClub.Email;
                            break;
                        case "MAILCLUB":
                            textToInsert = GlobalValues.currentClub.Email;
                            break;
                        case "COMMENTS":
                            // The promo line depends on whether the member already has a
                            // subscription. With none, the promo runs from subbegin to one month
                            // later minus a day; with one, it runs from the day after subbegin to
                            // one month after subbegin. The middle word is the translation of tot
                            // for GlobalLanguage. When PromoPeriod is not positive, only the promo
                            // text is shown.
                            if (GetLatestSub(mem) == null)
                            {
                                string comment;
                                if (Views.MemberChoice.GlobalValues.PromoPeriod > TimeSpan.Zero)
                                    comment = string.Format("{0} van {1:dd/MM/yyyy} {2} {3:dd/MM/yyyy}", Views.MemberChoice.GlobalValues.currentpromo, Views.MemberChoice.GlobalValues.subbegin, Translate.TranslateCodeBehind("tot",GlobalValues.GlobalLanguage), Views.MemberChoice.GlobalValues.subbegin.AddMonths(1).AddDays(-1));
                                else
                                    comment = $"{Views.MemberChoice.GlobalValues.currentpromo}";
                                // After the promo line come the option descriptions joined with
                                // commas, when any exist. When FamilyCount is above zero, these
                                // are followed by a Fam abo heading and one indented id: name line
                                // for each family member.
                                textToInsert = $"{comment}{System.Environment.NewLine}" +
                                    $"{((Views.MemberChoice.GlobalValues.CurrentOptions.Any()) ? "Options: " + string.Join(",", Views.MemberChoice.GlobalValues.CurrentOptions.Select(t => t.Option.Description)) : "")}" +
                                    $"{((Views.MemberChoice.GlobalValues.FamilyCount > 0) ? $"{Environment.NewLine}Fam abo:{Environment.NewLine}" + string.Join(Environment.NewLine, Views.MemberChoice.GlobalValues.FamilyMembers.Select(t => string.Format("   {0}: {1}", t.MemberId, t.FullName))) : "")}";
                            }
                            else
                            {
                                textToInsert = $"{((Views.MemberChoice.GlobalValues.PromoPeriod > TimeSpan.Zero) ? string.Format("{0} van {1:dd/MM/yyyy} {2} {3:dd/MM/yyyy}", Views.MemberChoice.GlobalValues.currentpromo, Views.MemberChoice.GlobalValues.subbegin.AddDays(1), Translate.TranslateCodeBehind("tot",GlobalValues.GlobalLanguage), Views.MemberChoice.GlobalValues.subbegin.AddMonths(1)) : Views.MemberChoice.GlobalValues.currentpromo)}{Environment.NewLine}" +
                                    $"{((Views.MemberChoice.GlobalValues.CurrentOptions.Any()) ? "Options: " + string.Join(",", Views.MemberChoice.GlobalValues.CurrentOptions.Select(t => t.Option.Description)) : "")}" +
                                    $"{((Views.MemberChoice.GlobalValues.FamilyCount > 0) ? $"{Environment.NewLine}Fam abo:{Environment.NewLine}" + string.Join(Environment.NewLine, Views.MemberChoice.GlobalValues.FamilyMembers.Select(t => string.Format("   {0}: {1}", t.MemberId, t.FullName))) : "")}";
                            }
                            break;
                        case "ABOPRICE":
                            // ABOPRICE, ABOPRICEAFTERMEMBER and ABOPRICEAFTERDISCOUNT all print
                            // grandtotal with two decimals.
                            amount = Views.MemberChoice.GlobalValues.grandtotal;
                            textToInsert = amount.ToString("0.00");
                            break;
                        case "ABOSTART":
                            GetLatestSub(mem);
                            // With no existing subscription, a zero PromoPeriod starts on subbegin
                            // itself (adding zero), and any promo starts one month after subbegin.
                            // With an existing subscription, each of those dates moves one day
                            // later. Only whether PromoPeriod is zero matters here, not its
                            // length.
                            if (GetLatestSub(mem) == null)
                            {
                                if (Views.MemberChoice.GlobalValues.PromoPeriod == TimeSpan.Zero)
                                {
                                    date = Views.MemberChoice.GlobalValues.subbegin.Add(Views.MemberChoice.GlobalValues.PromoPeriod);
                                    textToInsert = date.ToShortDateString();
                                }
                                else
                                {
                                    date = Views.MemberChoice.GlobalValues.subbegin.AddMonths(1);
                                    textToInsert = date.ToShortDateString();
                                }
                            }
                            else
                            {
                                if (Views.MemberChoice.GlobalValues.PromoPeriod == TimeSpan.Zero)
                                {
                                    date = Views.MemberChoice.GlobalValues.subbegin.AddDays(1.0);
                                    textToInsert = date.ToShortDateString();
                                }
                                else
                                {
                                    date = Views.MemberChoice.GlobalValues.subbegin.AddMonths(1);
                                    date = date.AddDays(1.0);
                                    textToInsert = date.ToShortDateString();
                                }
                            }
                            break;
                        case "MEMBERNUMBER":
                            textToInsert = mem.MobileNumber.ToString();
                            break;
                        case "MEMBERGENDER":
                            // Male true prints M; false prints F.
                            string gender = ((!mem.Male) ? "F" : "M");
                            textToInsert = gender;
                            break;
                        case "ORGANISATION":
                            textToInsert = GlobalValues.currentClub.CompanyName;
                            break;
                        case "BTWLIFESTYLE":
                            string btwclub = GlobalValues.currentClub.CompanyNumber;
                            // CompanyNumber needs at least 9 characters. It is printed as a
                            // leading 0 and three groups of three separated by dots, so 123456789
                            // becomes 0123.456.789, followed by the RPM label and the club city.
                            textToInsert = "0" + btwclub.Substring(0, 3) + "." + btwclub.Substring(3, 3) + "." + btwclub.Substring(6, 3) + " • RPM " + GlobalValues.currentClub.City;
                            break;
                        case "STREETOPDRACHTGEVER":
                            textToInsert = mem.AddressLine;
                            break;
                        case "ABOPRICEAFTERMEMBER":
                            amount = Views.MemberChoice.GlobalValues.grandtotal;
                            textToInsert = amount.ToString("0.00");
                            break;
                        case "ABOPRICEAFTERFAMILY":
                            // Uses the same subscription lookup as ABOPRICEBEFOREFAMILY, plus the
                            // Amount of the first option whose description contains Familie. That
                            // option must exist: otherwise FirstOrDefault returns null, reading
                            // Amount throws, and the catch abandons the conversion.
                            if (Views.MemberChoice.GlobalValues.currentsub.DurationUnit == TimeTypes.Type.MaandAJ)
                            {
                                if (Views.MemberChoice.GlobalValues.CurrentSubs[0].Id == 370)
                                {
                                    amount = TorveNoUtility.GetSubscription(37).get_Amount(true) + Views.MemberChoice.GlobalValues.CurrentOptions.Where(t => t.Option.Description.Contains("Familie")).FirstOrDefault().Amount;
                                    textToInsert = amount.ToString("0.00");
                                }
                                else if (Views.MemberChoice.GlobalValues.CurrentSubs[0].Id == 372)
                                {
                                    amount = TorveNoUtility.GetSubscription(134).get_Amount(true) + Views.MemberChoice.GlobalValues.CurrentOptions.Where(t => t.Option.Description.Contains("Familie")).FirstOrDefault().Amount;
                                    textToInsert = amount.ToString("0.00");
                                }
                                else if (Views.MemberChoice.GlobalValues.CurrentSubs[0].Id == 373)
                                {
                                    amount = TorveNoUtility.GetSubscription(87).get_Amount(true) + Views.MemberChoice.GlobalValues.CurrentOptions.Where(t => t.Option.Description.Contains("Familie")).FirstOrDefault().Amount;
                                    textToInsert = amount.ToString("0.00");
                                }
                                else if (Views.MemberChoice.GlobalValues.CurrentSubs[0].Id == 374)
                                {
                                    amount = TorveNoUtility.GetSubscription(38).get_Amount(true) + Views.MemberChoice.GlobalValues.CurrentOptions.Where(t => t.Option.Description.Contains("Familie")).FirstOrDefault().Amount;
                                    textToInsert = amount.ToString("0.00");
                                }
                                else if (Views.MemberChoice.GlobalValues.CurrentSubs[0].Id == 375)
                                {
                                    amount = TorveNoUtility.GetSubscription(135).get_Amount(true) + Views.MemberChoice.GlobalValues.CurrentOptions.Where(t => t.Option.Description.Contains("Familie")).FirstOrDefault().Amount;
                                    textToInsert = amount.ToString("0.00");
                                }
                                else if (Views.MemberChoice.GlobalValues.CurrentSubs[0].Id == 376)
                                {
                                    amount = TorveNoUtility.GetSubscription(88).get_Amount(true) + Views.MemberChoice.GlobalValues.CurrentOptions.Where(t => t.Option.Description.Contains("Familie")).FirstOrDefault().Amount;
                                    textToInsert = amount.ToString("0.00");
                                }
                            }
                            else
                            {
                                amount = Views.MemberChoice.GlobalValues.currentsub.get_Amount(true) + Views.MemberChoice.GlobalValues.CurrentOptions.Where(t => t.Option.Description.Contains("Familie")).FirstOrDefault().Amount;
                                textToInsert = amount.ToString("0.00");
                            }
                            break;
                        case "CITYOPDRACHTGEVER":
                            // Member zip and city joined with one space.
                            textToInsert = mem.Zip + " " + mem.City;
                            break;
                        case "ABOPAYMENTOPTIONS":
                            textToInsert = string.Join(",", Views.MemberChoice.GlobalValues.CurrentOptions.Select(t => t.Option.Description));
                            break;
                        case "IBANOPDRACHTGEVER":
                            // All spaces are removed, so a grouped IBAN prints as one unbroken run
                            // of characters.
                            textToInsert = mem.IBAN.Replace(" ", "");
                            break;
                        case "NAMEOPDRACHTGEVER":
                        
                            // Cut to the first 26 characters when longer.
                            textToInsert = LimitLength(mem.FullName, 26);
                            break;
                        case "STREETBEGUNSTIGDE":
                            // Keeps the leading words of the club address that fit within 26
                            // characters; CITYBEGUNSTIGDE carries the remainder.
                            textToInsert = REMOVEFormatstring(26, GlobalValues.currentClub.Address);
                            break;
                        case "ABOPRICEAFTERDISCOUNT":
                            amount = Views.MemberChoice.GlobalValues.grandtotal;
                            textToInsert = amount.ToString("0.00");
                            break;
                        case "ABOPRICEBEFORESTUDENT":
                            amount = Views.MemberChoice.GlobalValues.subprice;
                            textToInsert = amount.ToString("0.00");
                            break;
                        case "BEGINSTUDENTYEAR":
                            // From September on, the begin year is this year; otherwise it is last
                            // year.
                            if (DateTime.Now.Month >= 9)
                            {
                                string pastyear = DateTime.Now.ToString("yyyy");
                                textToInsert = pastyear;
                            }
                            else
                            {
                                date = DateTime.Now;
                                date = date.AddYears(-1);
                                string pastyear2 = date.ToString("yyyy");
                                textToInsert = pastyear2;
                            }
                            break;
                        case "MANDATEREFERENCE":
                            string memberexport2 = mem.MemberId.ToString();
                            int checksum2 = 97;




                            // Same modulo-97 derivation as MEDEDELING, reusing the quotient variable.
                            // The same invariant-culture formatting applies.
                            quotient = (decimal)mem.MemberId / 97;
                            string[] divide = quotient.ToString(CultureInfo.InvariantCulture).Split(char.Parse("."));
                            if (divide.Length >= 2)
                            {
                                checksum2 = Convert.ToInt32(double.Parse("0." + divide[1], CultureInfo.InvariantCulture) * 97.0);
                            }

                            while (memberexport2.Length < 10)
                                memberexport2 = "0" + memberexport2;
                            // Unlike MEDEDELING, the check number is not padded, so a remainder of
                            // 5 yields a single digit and the reference is one character shorter.
                            textToInsert = "+++" + memberexport2.Substring(0, 3) + "/" + memberexport2.Substring(3, 4) + "/" + memberexport2.Substring(7, 3) + checksum2.ToString() + "+++";
                            break;
                        case "BICOPDRACHTGEVER":
                            // The member BIC goes through the same 26-character word trim as the
                            // club street.
                            textToInsert = REMOVEFormatstring(26, mem.BIC);
                            break;
                        case "PARENTMEMBERNAME":
                            // Inserts the translated word Parent for GlobalLanguage, not a
                            // member's name.
                            textToInsert = Translate.TranslateCodeBehind("Parent", GlobalValues.GlobalLanguage);
                            break;
                        case "FIRSTNAMEOPDRACHTGEVER":
                            textToInsert = mem.Firstname;
                            break;
                        case "MEMBER":
                            // TC followed by the member id, a space and the full name; id 1234
                            // gives TC1234 and then the name.
                            textToInsert = "TC" + mem.MemberId + " " + mem.FullName;
                            break;
                        case "ABODATEFOREXTRADISCOUNT":
                            // Blank when the member has no subscription; otherwise the latest
                            // subscription's end date, which must then have a value.
                            MemberSubscription latestSub = GetLatestSub(mem);
                            string text;
                            if (latestSub == null)
                            {
                                text = null;
                            }
                            else
                            {
                                date = latestSub.EndDate.Value;
                                text = date.ToShortDateString();
                            }
                            textToInsert = text ?? "";
                            break;
                        case "BIC":
                            textToInsert = GlobalValues.currentClub.BIC;
                            break;
                        case "DATE":
                            // DATE is explicitly set to an empty string.
                            textToInsert = "";
                            break;
#endregion fillings
                    }

                    // The old bookmark content is removed while its text formatting is kept, so
                    // the inserted value takes on the template's font and style.
                    bookmarksNavigator.DeleteBookmarkContent(isKeepingTextFormat: true);
                    bookmarksNavigator.InsertText(textToInsert);

                }

                // Saving and closing happen only after every bookmark is filled; the PDF written
                // here becomes the input for compression into savepath.
                document.SaveToFile(tmpfile, Spire.Doc.FileFormat.PDF);
                document.Close();
               
             
                CompressPDF(tmpfile, savepath);

            }
            catch
            {
                return;
            }
            finally
            {
                // Disposing in finally releases the document whether the conversion finished or
                // was abandoned.
                document?.Dispose();
            }
        }
        /// <summary>
        /// Writes a smaller copy of inputFile to outputFile. Ghostscript is tried first. Any
        /// exception on that path, such as no installed version being found, falls back to
        /// Spire.Pdf recompressing the images. Exceptions from the fallback propagate to the
        /// caller.
        /// </summary>
        public static void CompressPDF(string inputFile, string outputFile)
        {
            try
            {
                using (var processor = new GhostscriptProcessor(Ghostscript.NET.GhostscriptVersionInfo.GetLastInstalledVersion(),true))
                {
                    List <string> switches = new List<string>();
                    // Ghostscript treats the first argument as the program name and ignores it, so
                    // a placeholder fills that slot.
                    switches.Add("-empty");
                    // pdfwrite re-renders the input with the /ebook preset as PDF 1.4 output.
                    // -dNOPAUSE, -dQUIET and -dBATCH run it without prompts and exit when done,
                    // and -dSAFER restricts file access during interpretation.
                    switches.Add("-dSAFER");
                    switches.Add("-sDEVICE=pdfwrite");
                    switches.Add("-dCompatibilityLevel=1.4");
                    switches.Add("-dPDFSETTINGS=/ebook");
                    switches.Add("-dNOPAUSE");
                    switches.Add("-dQUIET");
                    switches.Add("-dBATCH");
                    // Fonts are embedded as subsets, and colour, gray and mono images are all
                    // bicubically downsampled to 144 dpi.
                    switches.Add("-dEmbedAllFonts=true");
                    switches.Add("-dSubsetFonts=true");
                    switches.Add("-dColorImageDownsampleType=/Bicubic");
                    switches.Add("-dColorImageResolution=144");
                    switches.Add("-dGrayImageDownsampleType=/Bicubic");
                    switches.Add("-dGrayImageResolution=144");
                    switches.Add("-dMonoImageDownsampleType=/Bicubic");
                    switches.Add("-dMonoImageResolution=144");
                    switches.Add("-sOutputFile=" + outputFile);
                    // -f precedes the input file name, which is the last argument.
                    switches.Add("-f");
                    switches.Add(inputFile);
                    processor.Process(switches.ToArray());
                }
            }
            catch
            {
                // Fallback: each page's images are extracted, re-encoded at quality 10 and put
                // back under the same index, and then Spire's own per-image compression runs on
                // each listed image.
                PdfDocument pdfDocument = new PdfDocument();
                pdfDocument.FileInfo.IncrementalUpdate = false;
                pdfDocument.CompressionLevel = PdfCompressionLevel.Best;
                pdfDocument.LoadFromFile(inputFile);
                foreach (PdfPageBase page in pdfDocument.Pages)
                {
                    Image[] images = page.ExtractImages();

                    if (images != null && images.Length != 0)
                    {         
                        for (int i = 0; i < images.Length; i++)
                        {
                            // ReplaceImage uses the loop index, so it relies on ExtractImages
                            // returning images in the page's image index order.
                            PdfBitmap bitmap = new PdfBitmap(images[i]);
                            bitmap.Quality = 10L;
                            page.ReplaceImage(i, bitmap);
                        }
                    }

                    if (page != null && page.ImagesInfo != null)
                    {
                        foreach (PdfImageInfo imageInfo in page.ImagesInfo) 
                        {
                            page.TryCompressImage(imageInfo.Index);
                        }
                    }
                }
                // inputFile is only read, never changed; the recompressed document goes to
                // outputFile.
                pdfDocument.SaveToFile(outputFile);
                pdfDocument.Close();
            }
        }
        /// <summary>
        /// Picks a subscription in priority order: Subscription, then CurrentSubscription, then the
        /// first entry in Subscriptions active today (begun on or before today, with no end date or
        /// one today or later). If entries exist but none is active, FirstOrDefault gives null and
        /// reading .Subscription throws. Returns null when the member has no entries.
        /// </summary>
        private static Subscription GetAbo(Member member)
        {
            if (member.Subscription != null)
            {
                return member.Subscription.Subscription;
            }

            if (member.CurrentSubscription != null)
            {
                return member.CurrentSubscription.Subscription;
            }

            if (member.Subscriptions.Items.Count > 0)
            {
                return member.Subscriptions.Items.Where((MemberSubscription t) => t.BeginDate.Date <= DateTime.Now.Date).Where((MemberSubscription t) => !t.EndDate.HasValue || t.EndDate.Value >= DateTime.Now.Date).FirstOrDefault().Subscription;
            }

            return null;

        }

        /// <summary>
        /// Returns the most recently begun entry that has started by today, has a positive
        /// SubscriptionAmount and is of SubType.Subscription, or null when none qualifies. Free and
        /// future entries are never chosen.
        /// </summary>
        private static MemberSubscription GetSub(Member member)
        {
            return member.Subscriptions.Items.Where((MemberSubscription t) => t.BeginDate.Date <= DateTime.Now.Date).Where((MemberSubscription t) => t.SubscriptionAmount > 0.0M).Where((MemberSubscription t) => t.SubscriptionType == SubType.Subscription).OrderByDescending((MemberSubscription t) => t.BeginDate)
                .FirstOrDefault();


        }
        /// <summary>
        /// Prefers the member's LastSubscription; failing that, returns the entry with the latest
        /// begin date (time ignored), or null when there are no entries. In the fallback, an entry
        /// beginning in the future can be returned.
        /// </summary>
        private static MemberSubscription GetLatestSub(Member member)
        {
            if (member.LastSubscription != null)
                return member.LastSubscription;
            if (member.Subscriptions.Items.Count > 0)
                return member.Subscriptions.Items.OrderByDescending((MemberSubscription t) => t.BeginDate.Date).FirstOrDefault();
            return null;
        }
        /// <summary>
        /// Returns the trailing words that push source past length characters, followed by a space.
        /// It returns "" when source fits. Each further word is placed before the previous one, so
        /// the words keep their original order.
        /// </summary>
        static string ADDFormatstring(int length, string source)
        {
            if (source.Length > length)
            {
                int fullstringcount = source.Length;
           
                // Words are split on single spaces, and each removed word takes its length plus
                // one for the preceding space off the running count. Example with length 26 and
                // the 30-character source alpha beta gamma delta epsilon: removing epsilon drops
                // the count to 22, the loop does not run, and the result is epsilon followed by a
                // space. A source with no space returns the whole source plus a space.
                var splitstring = source.Split(char.Parse(" "));
                string resultstring = splitstring.Last();
                fullstringcount -= splitstring.Last().Length + 1;
                splitstring = splitstring.Take(splitstring.Count() - 1).ToArray();

                // Words are taken from the end until the remaining text fits; a source that
                // already fits returns before this point.
                while (fullstringcount > length)
                {
                    resultstring = splitstring.Last() + " " + resultstring;
                    fullstringcount -= (splitstring.Last().Length + 1);
                    splitstring = splitstring.Take(splitstring.Count() - 1).ToArray();
                }
                 return resultstring + " ";
            }
            return "";

        }
        /// <summary>
        /// Counterpart of ADDFormatstring: it finds the same trailing words and returns the source
        /// with them, and their leading space, cut off. A source that fits comes back unchanged.
        /// With length 26 and alpha beta gamma delta epsilon (30 characters), the tail is epsilon
        /// and the result is alpha beta gamma delta, which is 22 characters.
        /// </summary>
        static string REMOVEFormatstring(int length, string source)
        {
            if (source.Length > length)
            {
                int fullstringcount = source.Length;
                
                var splitstring = source.Split(char.Parse(" "));
                string resultstring = splitstring.Last();
                fullstringcount -= splitstring.Last().Length + 1;
                splitstring = splitstring.Take(splitstring.Count() - 1).ToArray();

                while (fullstringcount > length)
                {
                    resultstring = splitstring.Last()+ " "+ resultstring ;
                    fullstringcount -= (splitstring.Last().Length + 1);
                    splitstring = splitstring.Take(splitstring.Count() - 1).ToArray();
                }


                // Remove cuts at the first place where a space plus the tail occurs, dropping the
                // tail and everything after it.
                return source.Remove(source.IndexOf(" " + resultstring));
            }
            return source;

        }

        /// <summary>
        /// Stamps the first page of source1 onto every page of source2 at the top-left corner and
        /// saves the result as destination, so source1 is the overlay and source2 the base. Both
        /// sources are deleted after the save. The catch rethrows unchanged, so failures reach the
        /// caller, and sources are kept when the failure comes before the deletes.
        /// </summary>
        public static void MergePDF(string source1, string source2,string destination)
        {
            try
            {
                PdfDocument pdf = new PdfDocument();
                pdf.CompressionLevel = PdfCompressionLevel.Best;
                pdf.LoadFromFile(source1);
                PdfDocument pdf2 = new PdfDocument();
                pdf2.FileInfo.IncrementalUpdate = false;
                pdf2.ConvertOptions.SetXpsToPdfOptions(false);
                pdf2.CompressionLevel = PdfCompressionLevel.Best;
                pdf2.LoadFromFile(source2);
                // The template captures the whole first page of source1; no other page of source1
                // is used.
                var tempTemplate = pdf.Pages[0].CreateTemplate();
                foreach (PdfPageBase page in pdf2.Pages )
                {
                    page.Canvas.DrawTemplate(tempTemplate, PointF.Empty);
                }
                pdf2.SaveToFile(destination);
                pdf.Close();
                pdf2.Close();
                if (File.Exists(source1))
                {
                    File.Delete(source1);
                }

                if (File.Exists(source2))
                {
                    File.Delete(source2);
                }


            }
            catch { throw; }

        }
        /// <summary>
        /// Truncates to maxLength characters; strings that are shorter or equal come back
        /// unchanged. With maxLength 26, a 30-character name keeps its first 26 characters.
        /// </summary>
        public static string LimitLength(string source,int maxLength)
        {   if (source.Length<=maxLength)
                return source;
            return source.Substring(0, maxLength);
        }
        /// <summary>
        /// Unwraps a nullable date; a null value throws InvalidOperationException, so callers must
        /// pass a date that is set.
        /// </summary>
        public static DateTime CleanDateTime(DateTime? myDate)
        {
            return myDate.Value;
        }
    }
}
