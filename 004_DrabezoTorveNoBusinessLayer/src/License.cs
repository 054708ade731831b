/*
 * Encodes and checks license strings for feature flags, a member limit and an end date.
 * CalculateLicense packs a member character, three feature characters, a yymmdd date and a
 * separator-stripped MAC value into one string. It then inserts one checksum digit after each of
 * the first four 4-character groups, joins the groups with dashes and reverses the whole string.
 * Every reader first reverses its input again and reads characters by position, and IsLicenseValid
 * also removes the checksum digits and recomputes the digit product. Keys in mOverruleKeys skip
 * all parsing, and every reader except GetEndLicense turns a parse exception into false or 0.
 */
using System;

namespace Drabezo.TorveNo.BusinessLayer
{
    public class License
    {
        // Hardcoded overrule keys (uppercase, dashes stripped). The key value itself is the
        // trigger - no date or MAC dependency.
        private static readonly string[] mOverruleKeys = { "CLUBOVERRULE", "PARTNERONE", "PARTNERTWO" };


        /// <summary>
        /// Null becomes empty, and dashes are removed before the text is uppercased and trimmed, so
        /// a key written with dashes, in lowercase or with outer spaces still matches exactly;
        /// spaces inside the key prevent a match.
        /// </summary>
        internal static bool IsOverruled(string aLicense)
        {
            string lClean = (aLicense ?? string.Empty).Replace("-", "").ToUpper().Trim();
            foreach (string lKey in mOverruleKeys)
            {
                if (lClean == lKey) return true;
            }
            return false;
        }


        /// <summary>
        /// Returns true for an overrule key. Otherwise it returns true only when the recomputed
        /// digit product ends with the four checksum digits and, if aCheckKey is set, the twelve
        /// characters after the date equal aUniqueKey. Any exception, such as a null or too-short
        /// license, gives false.
        /// </summary>
        protected internal static bool IsLicenseValid(string aLicense, string aUniqueKey, bool aCheckKey)
        {
            bool lResult = false;

            try
            {
                if (IsOverruled(aLicense)) return true;
                if (IsOverruled(aLicense)) return true;

                // Before this fixed minimum date every license that is not an overrule key is
                // rejected.
                DateTime lMinimalDate = Convert.ToDateTime("2019/01/01");
                if (DateTime.Today < lMinimalDate)
                {
                    return false; // license inactive
                }

                string lLicenseData = string.Empty;
                string lMD5 = string.Empty;
                long lNumber = 1;
                string lChecksum = string.Empty;
                string lDate = string.Empty;

                // first reverse the string: low to high significant
                for (byte lCounter = 0; lCounter < aLicense.Length; lCounter++)
                {
                    // Undoes the final reversal done by CalculateLicense, so index 0 is the member
                    // character again.
                    lLicenseData += aLicense.Substring(aLicense.Length - lCounter - 1, 1);
                }

                // Fewer than 22 non-space characters is rejected at once; a longer string that
                // still lacks a position read below throws and ends in the catch as false.
                if (aLicense.Replace(" ", "").Length < 22)
                {
                    return false; // license invalid
                }

                // Get the MD5 first: get '-' positions in order
                lMD5 = lLicenseData.Substring(4, 1) + lLicenseData.Substring(10, 1) + lLicenseData.Substring(16, 1) + lLicenseData.Substring(22, 1);

                // Remove '-' in string
                lLicenseData = lLicenseData.Remove(4, 1);
                // After Remove(4,1) each later checksum digit has shifted left one more place, so
                // original indices 10, 16 and 22 are removed as 9, 14 and 19. This leaves
                // PPPP-PPPP-PPPP-PPPP-rest.
                lLicenseData = lLicenseData.Remove(9, 1);
                lLicenseData = lLicenseData.Remove(14, 1);
                lLicenseData = lLicenseData.Remove(19, 1);

                // Strips the same separators CalculateLicense removed from the MAC, which also
                // drops the group dashes, so the product below runs over the same characters it
                // was first computed from.
                string licensedata = lLicenseData.Replace(":", "").Replace("-", "").Replace(".", "").Replace("_", "");

                // Calculate md5 number
                for (int i = 0; i < licensedata.Length; i++)
                {
                    // Each digit 1-9 multiplies the running value, while 0 and non-digits add
                    // their index instead; for example M23 gives 1+0=1, then 1*2=2, then 2*3=6.
                    if (int.TryParse(licensedata.Substring(i, 1), out _) && System.Convert.ToInt32(licensedata.Substring(i, 1)) > 0)
                    {
                        lNumber = lNumber * System.Convert.ToInt32(licensedata.Substring(i, 1));
                    }
                    else
                    {
                        lNumber = lNumber + (long)i;
                    }
                }
                // get the checksum and split it in income date format and checksum
                lChecksum = lLicenseData.Substring(12, 2) + lLicenseData.Substring(15, 2) + lLicenseData.Substring(17, 2) + lLicenseData.Substring(20, 2) +
                            lLicenseData.Substring(22, 2) + lLicenseData.Substring(24, 2);

                lDate = "20" + lLicenseData.Substring(5, 2) + "/" + lLicenseData.Substring(7, 2) + "/" + lLicenseData.Substring(10, 2);

                // The checksum digits must be the last four digits of the product; for example,
                // product 7203456 matches checksum digits 3456.
                if (!lNumber.ToString().EndsWith(lMD5))
                {
                    return false; // license invalid
                }

                if (aCheckKey)
                {
                    // lChecksum takes indices 12-13, 15-18 and 20-25, skipping the dashes at 14
                    // and 19. These are the twelve characters written after the date, which is
                    // where CalculateLicense put the stripped aMacAddress, and the comparison with
                    // aUniqueKey is case-sensitive.
                    if (lChecksum == aUniqueKey)
                    {
                        lResult = true;
                    }
                }
                else
                {
                    if (aCheckKey == false) // No Key To Check So Valid License
                    {
                        lResult = true;
                    }
                }
            }
            catch
            {
                lResult = false;
            }

            return lResult;
        }


        /// <summary>
        /// Reads only the first character after reversing. M means unlimited and a digit 1-9 means
        /// licensed, while 0 gives false. Any other character makes Convert.ToInt32 throw, and null
        /// or empty input fails on Length or Substring; both are caught as false.
        /// </summary>
        protected internal static bool IsMemberLicensed(string aLicense)
        {
            bool lResult;

            try
            {
                if (IsOverruled(aLicense)) return true;
                if (IsOverruled(aLicense)) return true;

                string lLicenseData = string.Empty;
                string lChecksum = string.Empty;
                string lDate = string.Empty;

                // first reverse the string: low to high significant
                for (byte lCounter = 0; lCounter < aLicense.Length; lCounter++)
                {
                    lLicenseData += aLicense.Substring(aLicense.Length - lCounter - 1, 1);
                }

                string lValue = lLicenseData.Substring(0, 1);
                if (lValue == "M")
                {
                    lResult = true; // unlimited users
                }
                else
                {
                    lResult = Convert.ToInt32(lValue) > 0;
                }
            }
            catch
            {
                lResult = false;
            }

            return lResult;
        }


        /// <summary>
        /// Returns 0 unless IsMemberLicensed passes, 1000000 for an overrule key or M, and
        /// otherwise 250 per unit of the member digit; for example, 3 gives 750. This matches
        /// CalculateLicense, which divides the member count by 250.
        /// </summary>
        protected internal static int GetMaxUsersLicensed(string aLicense)
        {
            if (!IsMemberLicensed(aLicense)) return 0;

            int lResult = 0;

            try
            {
                if (IsOverruled(aLicense)) return 1000000;
                if (IsOverruled(aLicense)) return 1000000;

                string lLicenseData = string.Empty;
                string lChecksum = string.Empty;
                string lDate = string.Empty;

                // first reverse the string: low to high significant
                for (byte lCounter = 0; lCounter < aLicense.Length; lCounter++)
                {
                    lLicenseData += aLicense.Substring(aLicense.Length - lCounter - 1, 1);
                }

                string lValue = lLicenseData.Substring(0, 1);
                if (lValue == "M")
                {
                    return 1000000; // unlimited users
                }
                lResult = Convert.ToInt32(lValue);
                lResult = (250 * lResult);
            }
            catch
            {
                lResult = 0;
            }

            return lResult;
        }


        /// <summary>
        /// Index 1 holds the planner character that CalculateLicense copies from aKey, and it is
        /// compared with a fixed character; a license too short to have it throws and is caught as
        /// false.
        /// </summary>
        protected internal static bool IsPlannerLicensed(string aLicense)
        {
            bool lResult;

            try
            {
                if (IsOverruled(aLicense)) return true;
                if (IsOverruled(aLicense)) return true;

                string lLicenseData = string.Empty;
                string lChecksum = string.Empty;
                string lDate = string.Empty;

                // first reverse the string: low to high significant
                for (byte lCounter = 0; lCounter < aLicense.Length; lCounter++)
                {
                    lLicenseData += aLicense.Substring(aLicense.Length - lCounter - 1, 1);
                }

                lResult = lLicenseData.Substring(1, 1) == "2"; // Planner Licensed?
            }
            catch
            {
                lResult = false;
            }

            return lResult;
        }


        /// <summary>
        /// Same pattern as the planner check, reading the bar character at index 2.
        /// </summary>
        protected internal static bool IsBarLicensed(string aLicense)
        {
            bool lResult;

            try
            {
                if (IsOverruled(aLicense)) return true;
                if (IsOverruled(aLicense)) return true;

                string lLicenseData = string.Empty;
                string lChecksum = string.Empty;
                string lDate = string.Empty;

                // first reverse the string: low to high significant
                for (byte lCounter = 0; lCounter < aLicense.Length; lCounter++)
                {
                    lLicenseData += aLicense.Substring(aLicense.Length - lCounter - 1, 1);
                }

                lResult = lLicenseData.Substring(2, 1) == "4"; // Bar Licensed?
            }
            catch
            {
                lResult = false;
            }

            return lResult;
        }


        /// <summary>
        /// Same pattern again, reading the employee character at index 3.
        /// </summary>
        protected internal static bool IsEmployeeLicensed(string aLicense)
        {
            bool lResult = false;

            try
            {
                if (IsOverruled(aLicense)) return true;
                if (IsOverruled(aLicense)) return true;

                string lLicenseData = string.Empty;
                string lChecksum = string.Empty;
                string lDate = string.Empty;

                // first reverse the string: low to high significant
                for (byte lCounter = 0; lCounter < aLicense.Length; lCounter++)
                {
                    lLicenseData += aLicense.Substring(aLicense.Length - lCounter - 1, 1);
                }

                lResult = lLicenseData.Substring(3, 1) == "8"; // Employee Licensed?
            }
            catch
            {
                lResult = false;
            }

            return lResult;
        }


        /// <summary>
        /// Produces the string the readers above parse: member character, planner, bar and employee
        /// characters, yymmdd end date, then aMacAddress with ':', '-', '.' and '_' removed. The
        /// three feature characters come from aKey, so its characters shape the result.
        /// </summary>
        public static string CalculateLicense(string aKey, DateTime aDateUntil, string aMacAddress, bool aMemberEnabled,
                bool aPlannerEnabled, bool aBarEnabled, bool aEmployeeEnabled, int aMaxMembers)
        {
            byte lCounter = 0;
            long lNumber = 1;
            string lChecksum = string.Empty;
            string lData = string.Empty;
            string lDate = string.Empty;
            string lLicense = string.Empty;

            // Any other aKey gets a string built from the current second instead of a license.
            if (aKey != "13254789") // wrong key: return a meaningless value
            {
                return (DateTime.Now.Second * 123).ToString() + "-CD" + (DateTime.Now.Second * 15).ToString();
            }

            if (aMemberEnabled) // Format = MPBE (BE = date until) checksum
            {
                // 0 and 1000000 both encode as M. Other counts become a digit of 250-member units,
                // rounded half away from zero and clamped to 1-9; for example, 600 gives 2, 125
                // gives 1 and 3000 gives 9.
                if (aMaxMembers == 0 | aMaxMembers == 1000000)
                {
                    lData += "M"; // unlimited users
                }
                else
                {
                    int lValue = (int)Math.Round(aMaxMembers / 250d, MidpointRounding.AwayFromZero);
                    if (lValue < 1) lValue = 1;
                    if (lValue > 9) lValue = 9;
                    lData += lValue.ToString();
                }
            }
            else
            {
                lData += "0"; // member checking off
            }

            if (aPlannerEnabled) // Check Planner
            {
                lData += aKey.Substring(2, 1);
            }
            else
            {
                lData += aKey.Substring(3, 1);
            }

            if (aBarEnabled) // Check Bar
            {
                lData += aKey.Substring(4, 1);
            }
            else
            {
                lData += aKey.Substring(5, 1);
            }

            if (aEmployeeEnabled) // Check Employee
            {
                lData += aKey.Substring(6, 1);
            }
            else
            {
                lData += aKey.Substring(7, 1);
            }

            // Takes the last two digits of the year, then the month and day, each padded to two
            // digits, so month 3 and day 7 become 03 and 07.
            lDate = aDateUntil.Year.ToString().Substring(2, 2);
            if (aDateUntil.Month < 10)
            {
                lDate = lDate + "0" + aDateUntil.Month.ToString();
            }
            else
            {
                lDate += aDateUntil.Month.ToString();
            }
            if (aDateUntil.Day < 10)
            {
                lDate = lDate + "0" + aDateUntil.Day.ToString();
            }
            else
            {
                lDate += aDateUntil.Day.ToString();
            }

            lData = lData + lDate; // Append Date

            // The Substring calls below need at least 16 data characters, so at least six MAC
            // characters must remain after stripping; the aUniqueKey check in IsLicenseValid reads
            // twelve.
            lData += aMacAddress.Replace(":", "").Replace("-", "").Replace(".", "").Replace("_", ""); // Append MAC

            // CALCULATE A MD5 NUMBER
            for (lCounter = 0; lCounter < lData.Length; lCounter++) // calculate md5 number
            {
                // IsLicenseValid recomputes the same product to verify the checksum digits.
                if (int.TryParse(lData.Substring(lCounter, 1), out _) && System.Convert.ToInt32(lData.Substring(lCounter, 1)) > 0) // cannot multiple with 0 (zero)
                {
                    lNumber = lNumber * System.Convert.ToInt32(lData.Substring(lCounter, 1));
                }
                else
                {
                    lNumber = lNumber + (long)lCounter;
                }
            }
            lChecksum = lNumber.ToString();

            // A product under four digits is right-padded; for example, 6 gives 6000. A longer
            // product keeps its last four digits; for example, 7203456 gives 3456.
            if (lNumber.ToString().Length < 4) // Right-Pad to Specified Length
            {
                lChecksum = lChecksum.PadRight(4, '0');
            }
            else
            {
                lChecksum = lChecksum.Substring(lChecksum.Length - 4, 4);
            }

            // name format = PPPPX-PPPPX-PPPPX-PPPPX-PPP with X=checksum and PPPP=basedata
            lData = lData.Substring(0, 4) + lChecksum.Substring(0, 1) + "-" +
                    lData.Substring(4, 4) + lChecksum.Substring(1, 1) + "-" +
                    lData.Substring(8, 4) + lChecksum.Substring(2, 1) + "-" +
                    lData.Substring(12, 4) + lChecksum.Substring(3, 1) + "-" +
                    lData.Substring(16);

            // first reverse the string: low to high significant
            for (lCounter = 0; lCounter < lData.Length; lCounter++)
            {
                // The reversal puts the MAC tail first and the member character last, and every
                // reader reverses it back.
                lLicense += lData.Substring(lData.Length - lCounter - 1, 1);
            }

            return lLicense;
        }


        /// <summary>
        /// Returns today plus one year for an overrule key, and a fixed past date when fewer than
        /// 22 non-space characters remain; otherwise it parses the encoded date. There is no catch,
        /// so null, malformed or unparsable input throws to the caller.
        /// </summary>
        protected internal static DateTime GetEndLicense(string aLicense)
        {
            string lLicenseData = string.Empty;
            string lChecksum = string.Empty;
            long lNumber = 1;
            string lMD5 = string.Empty;
            string lDate = string.Empty;

            DateTime lResult;

            if (IsOverruled(aLicense))
            {
                lResult = DateTime.Now;
                lResult = lResult.AddYears(1);
                return lResult.Date;
            }
            if (IsOverruled(aLicense))
            {
                lResult = DateTime.Now;
                lResult = lResult.AddYears(1);
                return lResult.Date;
            }

            // first reverse the string: low to high significant
            for (byte lCounter = 0; lCounter < aLicense.Length; lCounter++)
            {
                lLicenseData += aLicense.Substring(aLicense.Length - lCounter - 1, 1);
            }

            if (lLicenseData.Replace(" ", "").Length < 22)
            {
                return Convert.ToDateTime("2000/01/01"); // license invalid
            }

            lMD5 = lLicenseData.Substring(4, 1) + lLicenseData.Substring(10, 1) + lLicenseData.Substring(16, 1) + lLicenseData.Substring(22, 1);

            // Remove '-' in string
            lLicenseData = lLicenseData.Remove(4, 1);
            // These removals drop the checksum digits as described in IsLicenseValid, so the date
            // positions below line up with it.
            lLicenseData = lLicenseData.Remove(9, 1);
            lLicenseData = lLicenseData.Remove(14, 1);
            lLicenseData = lLicenseData.Remove(19, 1);

            string licensedata = lLicenseData.Replace(":", "").Replace("-", "").Replace(".", "").Replace("_", "");

            // Calculate md5 number
            for (byte lCounter = 0; lCounter < licensedata.Length; lCounter++)
            {
                if (int.TryParse(licensedata.Substring(lCounter, 1), out _) && Convert.ToInt32(licensedata.Substring(lCounter, 1)) > 0)
                {
                    lNumber = lNumber * Convert.ToInt32(licensedata.Substring(lCounter, 1));
                }
                else
                {
                    lNumber = lNumber + lCounter;
                }
            }

            lChecksum = lLicenseData.Substring(12, 2) + lLicenseData.Substring(15, 2) + lLicenseData.Substring(17, 2) + lLicenseData.Substring(20, 2) +
                        lLicenseData.Substring(22, 2) + lLicenseData.Substring(24, 2);

            // Builds yyyy/mm/dd text from positions 5-6, 7-8 and 10-11, where index 9 is the dash
            // between the first two data groups, and Convert.ToDateTime parses it with the current
            // culture.
            lDate = "20" + lLicenseData.Substring(5, 2) + "/" + lLicenseData.Substring(7, 2) + "/" + lLicenseData.Substring(10, 2);

            return Convert.ToDateTime(lDate);
        }
    }
}
