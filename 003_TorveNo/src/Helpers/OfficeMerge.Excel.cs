/*
 * Fills bracketed tokens in an Excel template through late-bound automation. The template opens
 * read-only and is saved at once under a temporary .xls path, so every replacement lands in that
 * copy. Tokens are then filled with member fields, the current test's values and the previous
 * test's values, or blanked when there is no previous test. Decimal values use the user's own
 * separator, while the thread culture stays en-US during the automation calls and is restored
 * afterwards.
 */
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Threading;
using Drabezo.TorveNo.BusinessLayer;

namespace TorveNo.Helpers
{
    internal static partial class OfficeMerge
    {
        /// <summary>
        /// aExcel is used as an Excel application object; aTest and aPrevious may each be null, and
        /// a null aTest leaves its tokens in the sheet unchanged.
        /// </summary>
        public static void FillExcel(dynamic aExcel, string aFile, Member aMember, MemberTest aTest, MemberTest aPrevious)
        {
            dynamic lExcel = aExcel;
            string lSeparator = CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator;
            string lNumber(decimal aValue) => aValue.ToString(CultureInfo.InvariantCulture).Replace(".", lSeparator);

            CultureInfo lOldCulture = Thread.CurrentThread.CurrentCulture;
            // Every automation call below runs under en-US; the finally block restores the
            // caller's culture even when Excel throws.
            Thread.CurrentThread.CurrentCulture = new CultureInfo("en-US");
            try
            {
            // Suppresses Excel dialogs, such as prompts that SaveAs could raise, so the calls
            // below run without user input.
            lExcel.DisplayAlerts = false;
            dynamic lWorkbook = lExcel.Workbooks.Open(aFile, ReadOnly: true);
            // GetTempFileName creates a .tmp file; only the changed path with an .xls extension is
            // used as the save target.
            string lTempFile = Path.ChangeExtension(Path.GetTempFileName(), ".xls");
            lWorkbook.SaveAs(lTempFile);
            // Replacements act on the application's current selection, not on an explicit range.
            dynamic lSelection = lWorkbook.Application.Selection;
            void lReplace(string aWhat, object aValue)
            {
                // LookAt 1 matches whole cells, so a token is replaced only when it is the cell's
                // entire content. A null value becomes an empty string, which clears the token.
                lSelection.Replace(What: aWhat, Replacement: aValue ?? string.Empty, LookAt: 1, SearchOrder: 1, MatchCase: false, SearchFormat: false, ReplaceFormat: false);
            }

            lReplace("[MEMBERID]", aMember.MemberId);
            lReplace("[MEMBERFIRSTNAME]", aMember.Firstname);
            lReplace("[MEMBERNAME]", aMember.Name);
            lReplace("[MEMBERADDRESS]", aMember.AddressLine);
            lReplace("[MEMBERCOUNTRY]", aMember.Country);
            lReplace("[MEMBERZIP]", aMember.Zip);
            lReplace("[MEMBERCITY]", aMember.City);
            lReplace("[MEMBERBIRTHDATE]", aMember.BirthDate.ToString(DateFormat));
            lReplace("[MEMBERTELEPHONE]", aMember.TelephoneNumber);
            lReplace("[MEMBEREMAIL]", aMember.EmailAddress);
            lReplace("[MEMBERMOBILE]", aMember.MobileNumber);
            lReplace("[MEMBERAGE]", aMember.Age);
            lReplace("[MEMBERSEX]", aMember.Male ? T.Get("CHKMALE") : T.Get("CHKFEMALE"));
            if (aTest != null)
            {
                lReplace("[FAT]", lNumber(aTest.Fat));
                lReplace("[WEIGHT]", lNumber(aTest.Weight));
                lReplace("[VO2MAX]", lNumber(aTest.VO2Max));
                lReplace("[LENGTH]", lNumber(aTest.Length));
                lReplace("[BMI]", lNumber(aTest.BMI));
                decimal[] lNumbers = { aTest.Numeric1, aTest.Numeric2, aTest.Numeric3, aTest.Numeric4, aTest.Numeric5, aTest.Numeric6, aTest.Numeric7, aTest.Numeric8, aTest.Numeric9, aTest.Numeric10 };
                for (int idx = 0; idx < lNumbers.Length; idx++)
                {
                    // idx 0 to 9 maps Numeric1 to Numeric10 onto [NUM1] to [NUM10].
                    lReplace(string.Format("[NUM{0}]", idx + 1), lNumber(lNumbers[idx]));
                }
                string[] lTexts = { aTest.Info1, aTest.Info2, aTest.Info3, aTest.Info4, aTest.Info5 };
                for (int idx = 0; idx < lTexts.Length; idx++)
                {
                    lReplace(string.Format("[TEXT{0}]", idx + 1), lTexts[idx]);
                }
                lReplace("[EMPLOYEE]", aTest.CreatedBy);
                lReplace("[DATE]", aTest.CreatedOn.ToString(DateFormat));
            }
            if (aPrevious != null)
            {
                lReplace("[OLDFAT]", lNumber(aPrevious.Fat));
                lReplace("[OLDWEIGHT]", lNumber(aPrevious.Weight));
                lReplace("[OLDVO2MAX]", lNumber(aPrevious.VO2Max));
                lReplace("[OLDLENGTH]", lNumber(aPrevious.Length));
                lReplace("[OLDBMI]", lNumber(aPrevious.BMI));
                decimal[] lOldNumbers = { aPrevious.Numeric1, aPrevious.Numeric2, aPrevious.Numeric3, aPrevious.Numeric4, aPrevious.Numeric5, aPrevious.Numeric6, aPrevious.Numeric7, aPrevious.Numeric8, aPrevious.Numeric9, aPrevious.Numeric10 };
                for (int idx = 0; idx < lOldNumbers.Length; idx++)
                {
                    lReplace(string.Format("[OLDNUM{0}]", idx + 1), lNumber(lOldNumbers[idx]));
                }
                string[] lOldTexts = { aPrevious.Info1, aPrevious.Info2, aPrevious.Info3, aPrevious.Info4, aPrevious.Info5 };
                for (int idx = 0; idx < lOldTexts.Length; idx++)
                {
                    lReplace(string.Format("[OLDTEXT{0}]", idx + 1), lOldTexts[idx]);
                }
                lReplace("[OLDEMPLOYEE]", aPrevious.CreatedBy);
                lReplace("[OLDDATE]", aPrevious.CreatedOn.ToString(DateFormat));
            }
            else
            {
                // With no previous test, this blanks the same set of old tokens the branch above
                // fills: five named, ten numeric, five text, employee and date.
                foreach (string lPlaceholder in new[] { "[OLDFAT]", "[OLDWEIGHT]", "[OLDVO2MAX]", "[OLDLENGTH]", "[OLDBMI]" })
                {
                    lReplace(lPlaceholder, string.Empty);
                }
                for (int idx = 1; idx <= 10; idx++)
                {
                    lReplace(string.Format("[OLDNUM{0}]", idx), string.Empty);
                }
                for (int idx = 1; idx <= 5; idx++)
                {
                    lReplace(string.Format("[OLDTEXT{0}]", idx), string.Empty);
                }
                lReplace("[OLDEMPLOYEE]", string.Empty);
                lReplace("[OLDDATE]", string.Empty);
            }
            }
            finally
            {
                Thread.CurrentThread.CurrentCulture = lOldCulture;
            }
            // Shown only after the culture is restored; an exception above skips this line.
            lExcel.Visible = true;
        }

        /// <summary>
        /// As a class, one instance passed around is shared, so writes to Asked and Chosen are seen
        /// by every holder.
        /// </summary>
        private sealed class ChooseState
        {
            public bool Asked;
            public MemberSubscription Chosen;
        }
    }
}
