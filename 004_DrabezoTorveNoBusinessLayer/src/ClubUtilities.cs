using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Numerics;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;
using QRCoder;

namespace Drabezo.TorveNo.BusinessLayer
{
    /// <summary>
    /// Helpers shared by all parts: texts, numbers, dates, bank and VAT numbers, images, QR codes,
    /// the local picture cache and the cipher of stored secrets.
    /// </summary>
    public static partial class ClubUtilities
    {
        #region texts
        public static string Truncate(string aValue, int aMaxLength)
        {
            if (string.IsNullOrEmpty(aValue) || aValue.Length <= aMaxLength) return aValue;
            return aValue.Substring(0, aMaxLength);
        }

        private static readonly Regex PluralChoice = new Regex(@"\{([^{}|]*)\|([^{}|]*)\}", RegexOptions.Compiled);
        private static readonly Regex PluralSuffix = new Regex(@"(?<=\p{L})\((\p{L}{1,4})\)", RegexOptions.Compiled);

        /// <summary>
        /// Picks the singular or plural form in a text for a count: "{visit|visits}" gives the
        /// first form for 1 and the second otherwise, and "beurt(en)" drops or keeps its ending.
        /// </summary>
        public static string ResolvePlural(string aText, decimal aCount)
        {
            if (string.IsNullOrEmpty(aText)) return aText ?? string.Empty;
            bool lSingular = Math.Abs(aCount) == 1m;
            string lResult = PluralChoice.Replace(aText, m => lSingular ? m.Groups[1].Value : m.Groups[2].Value);
            return PluralSuffix.Replace(lResult, m => lSingular ? string.Empty : m.Groups[1].Value);
        }

        public static string ResolvePlural(string aText, long aCount)
        {
            return ResolvePlural(aText, (decimal)aCount);
        }

        /// <summary>
        /// Only the characters that are the same in every character set: accents are taken off.
        /// </summary>
        public static string MakeAnsi(string aText)
        {
            if (string.IsNullOrEmpty(aText)) return string.Empty;
            string lDecomposed = aText.Normalize(NormalizationForm.FormD);
            var lBuilder = new StringBuilder(lDecomposed.Length);
            foreach (char c in lDecomposed)
            {
                if (CharUnicodeInfo.GetUnicodeCategory(c) == UnicodeCategory.NonSpacingMark) continue;
                lBuilder.Append(c < 256 ? c : '?');
            }
            return lBuilder.ToString().Normalize(NormalizationForm.FormC);
        }

        /// <summary>
        /// A text in the character set SEPA files allow, at most aMaxLength long.
        /// </summary>
        public static string MakeSepaText(string aText, int aMaxLength)
        {
            string lText = MakeAnsi(aText ?? string.Empty);
            var lBuilder = new StringBuilder(lText.Length);
            foreach (char c in lText)
            {
                if ((c >= 'a' && c <= 'z') || (c >= 'A' && c <= 'Z') || (c >= '0' && c <= '9') || "/-?:().,'+ ".IndexOf(c) >= 0)
                    lBuilder.Append(c);
                else if (c == '&')
                    lBuilder.Append('+');
                else
                    lBuilder.Append(' ');
            }
            return Truncate(Regex.Replace(lBuilder.ToString(), " {2,}", " ").Trim(), aMaxLength);
        }

        /// <summary>
        /// The digits of a text, in order; "SERIESID=12;" gives "12".
        /// </summary>
        public static string GetNumericPart(string aText)
        {
            if (aText == null) return null;
            return new string(aText.Where(char.IsDigit).ToArray());
        }

        /// <summary>
        /// A hash without the characters that are not allowed in a file name or an address.
        /// </summary>
        public static string RemoveReservedCharacters(this string aText)
        {
            if (string.IsNullOrEmpty(aText)) return string.Empty;
            var lBuilder = new StringBuilder(aText.Length);
            foreach (char c in aText)
            {
                if ("/\\+=?&#%:*\"<>| ".IndexOf(c) < 0) lBuilder.Append(c);
            }
            return lBuilder.ToString();
        }

        /// <summary>
        /// The first and last characters of a secret with stars between, for logs.
        /// </summary>
        public static string MaskSecret(string aSecret, int aVisible)
        {
            if (string.IsNullOrEmpty(aSecret)) return string.Empty;
            if (aSecret.Length <= aVisible * 2) return new string('*', aSecret.Length);
            return aSecret.Substring(0, aVisible) + new string('*', aSecret.Length - aVisible * 2) + aSecret.Substring(aSecret.Length - aVisible);
        }

        /// <summary>
        /// The text of a HTML page without its tags, scripts and styles.
        /// </summary>
        public static string HTMLToText(string aHtml)
        {
            if (string.IsNullOrEmpty(aHtml)) return string.Empty;
            string lText = Regex.Replace(aHtml, @"<(script|style)[^>]*>.*?</\1>", string.Empty, RegexOptions.Singleline | RegexOptions.IgnoreCase);
            lText = Regex.Replace(lText, @"<br\s*/?>|</p>|</div>|</li>|</tr>|</h\d>", Environment.NewLine, RegexOptions.IgnoreCase);
            lText = Regex.Replace(lText, "<[^>]+>", string.Empty);
            lText = WebUtility.HtmlDecode(lText);
            lText = Regex.Replace(lText, @"[ \t]+", " ");
            return Regex.Replace(lText, @"(\r?\n\s*){3,}", Environment.NewLine + Environment.NewLine).Trim();
        }

        public static string GetSecureRandomPassword(int aLength)
        {
            const string cChars = "abcdefghijkmnpqrstuvwxyzABCDEFGHJKLMNPQRSTUVWXYZ23456789";
            byte[] lBytes = new byte[aLength];
            using (var lRandom = RandomNumberGenerator.Create()) lRandom.GetBytes(lBytes);
            var lBuilder = new StringBuilder(aLength);
            foreach (byte b in lBytes) lBuilder.Append(cChars[b % cChars.Length]);
            return lBuilder.ToString();
        }

        public static string GetMimeType(string aExtension)
        {
            switch ((aExtension ?? string.Empty).TrimStart('.').ToLowerInvariant())
            {
                case "pdf": return "application/pdf";
                case "jpg":
                case "jpeg": return "image/jpeg";
                case "png": return "image/png";
                case "gif": return "image/gif";
                case "webp": return "image/webp";
                case "bmp": return "image/bmp";
                case "txt": return "text/plain";
                case "csv": return "text/csv";
                case "htm":
                case "html": return "text/html";
                case "xml": return "application/xml";
                case "json": return "application/json";
                case "zip": return "application/zip";
                case "doc": return "application/msword";
                case "docx": return "application/vnd.openxmlformats-officedocument.wordprocessingml.document";
                case "xls": return "application/vnd.ms-excel";
                case "xlsx": return "application/vnd.openxmlformats-officedocument.spreadsheetml.sheet";
                case "mp4": return "video/mp4";
                case "mp3": return "audio/mpeg";
                default: return "application/octet-stream";
            }
        }
        #endregion

        #region numbers
        public static bool IsNum(object aValue)
        {
            double lValue;
            return aValue != null && aValue != DBNull.Value && double.TryParse(Convert.ToString(aValue), out lValue);
        }

        public static bool IsNum(string aValue, ref int aResult)
        {
            int lValue;
            if (int.TryParse(aValue, out lValue)) { aResult = lValue; return true; }
            return false;
        }

        public static bool IsNum(string aValue, ref long aResult)
        {
            long lValue;
            if (long.TryParse(aValue, out lValue)) { aResult = lValue; return true; }
            return false;
        }

        public static bool IsNum(string aValue, ref decimal aResult)
        {
            decimal lValue;
            if (decimal.TryParse(aValue, out lValue)) { aResult = lValue; return true; }
            return false;
        }

        public static bool IsNum(string aValue, ref double aResult)
        {
            double lValue;
            if (double.TryParse(aValue, out lValue)) { aResult = lValue; return true; }
            return false;
        }

        public static int CInt(object aValue)
        {
            if (aValue == null || aValue == DBNull.Value) return 0;
            int lValue;
            if (int.TryParse(Convert.ToString(aValue, CultureInfo.InvariantCulture).Trim(), out lValue)) return lValue;
            return Convert.ToInt32(Convert.ToDecimal(aValue, CultureInfo.InvariantCulture));
        }

        public static decimal RoundMoney(decimal aAmount)
        {
            return Math.Round(aAmount, 2, MidpointRounding.AwayFromZero);
        }

        /// <summary>
        /// A number typed by a user, with a point or a comma as the decimal separator.
        /// </summary>
        public static bool TryParseUserDecimal(string aText, out decimal aValue)
        {
            aValue = 0m;
            if (string.IsNullOrWhiteSpace(aText)) return false;
            string lText = aText.Trim().Replace(" ", string.Empty);
            int lComma = lText.LastIndexOf(','), lPoint = lText.LastIndexOf('.');
            if (lComma >= 0 && lPoint >= 0)
            {
                // The last of the two is the decimal separator, the other groups thousands.
                lText = lComma > lPoint ? lText.Replace(".", string.Empty).Replace(',', '.') : lText.Replace(",", string.Empty);
            }
            else
            {
                lText = lText.Replace(',', '.');
            }
            return decimal.TryParse(lText, NumberStyles.Number, CultureInfo.InvariantCulture, out aValue);
        }

        /// <summary>
        /// A parameter holding an amount; null when it is empty or not a number.
        /// </summary>
        public static decimal? ParameterToDecimal(string aValue)
        {
            decimal lValue;
            return TryParseUserDecimal(aValue, out lValue) ? lValue : (decimal?)null;
        }

        /// <summary>
        /// A time of day typed as "9", "930", "9:30" or "09.30", as "HH:mm".
        /// </summary>
        public static bool TryParseTimeOfDay(string aText, out string aTime)
        {
            aTime = null;
            if (string.IsNullOrWhiteSpace(aText)) return false;
            string lText = aText.Trim().Replace('.', ':').Replace('h', ':').Replace('u', ':');
            int lHour, lMinute = 0;
            if (lText.Contains(":"))
            {
                string[] lParts = lText.Split(':');
                if (!int.TryParse(lParts[0], out lHour)) return false;
                if (lParts.Length > 1 && lParts[1].Length > 0 && !int.TryParse(lParts[1], out lMinute)) return false;
            }
            else
            {
                if (!int.TryParse(lText, out int lNumber)) return false;
                if (lText.Length <= 2) { lHour = lNumber; }
                else { lHour = lNumber / 100; lMinute = lNumber % 100; }
            }
            if (lHour < 0 || lHour > 23 || lMinute < 0 || lMinute > 59) return false;
            aTime = lHour.ToString("00") + ":" + lMinute.ToString("00");
            return true;
        }

        /// <summary>
        /// The minutes of a calendar's time scale (256 = 60 min ... 32768 = 1 min).
        /// </summary>
        public static int TimespanToMinutes(int aTimespan)
        {
            switch (aTimespan)
            {
                case 128: return 120;
                case 256: return 60;
                case 512: return 30;
                case 1024: return 20;
                case 2048: return 15;
                case 4096: return 10;
                case 8192: return 6;
                case 16384: return 5;
                case 32768: return 1;
                default: return 15;
            }
        }
        #endregion

        #region dates
        public static int GetAge(DateTime aBirthDate)
        {
            DateTime lToday = DateTime.Today;
            int lAge = lToday.Year - aBirthDate.Year;
            if (aBirthDate.Date > lToday.AddYears(-lAge)) lAge--;
            return lAge;
        }

        /// <summary>
        /// The Monday of the week of a date.
        /// </summary>
        public static DateTime FirstDateInWeek(DateTime aDate)
        {
            int lOffset = ((int)aDate.DayOfWeek + 6) % 7;
            return aDate.Date.AddDays(-lOffset);
        }

        /// <summary>
        /// The number of days two periods share, both ends included; 0 when they do not meet.
        /// </summary>
        public static int GetOverlappingDays(DateTime aStart1, DateTime aEnd1, DateTime aStart2, DateTime aEnd2)
        {
            DateTime lStart = aStart1.Date > aStart2.Date ? aStart1.Date : aStart2.Date;
            DateTime lEnd = aEnd1.Date < aEnd2.Date ? aEnd1.Date : aEnd2.Date;
            return lEnd < lStart ? 0 : (lEnd - lStart).Days + 1;
        }

        /// <summary>
        /// The whole months from one date to another.
        /// </summary>
        public static int CompleteMonthsBetween(DateTime aFrom, DateTime aTo)
        {
            if (aTo < aFrom) return -CompleteMonthsBetween(aTo, aFrom);
            int lMonths = (aTo.Year - aFrom.Year) * 12 + aTo.Month - aFrom.Month;
            if (aFrom.AddMonths(lMonths) > aTo) lMonths--;
            return lMonths;
        }

        /// <summary>
        /// The difference between two dates in years, months and days.
        /// </summary>
        public struct DateTimeSpan
        {
            public int Years { get; private set; }
            public int Months { get; private set; }
            public int Days { get; private set; }

            public static DateTimeSpan CompareDates(DateTime aFrom, DateTime aTo)
            {
                if (aTo < aFrom) { DateTime lSwap = aFrom; aFrom = aTo; aTo = lSwap; }
                int lMonths = CompleteMonthsBetween(aFrom.Date, aTo.Date);
                DateTime lAfterMonths = aFrom.Date.AddMonths(lMonths);
                return new DateTimeSpan { Years = lMonths / 12, Months = lMonths % 12, Days = (aTo.Date - lAfterMonths).Days };
            }
        }
        #endregion

        #region versions and network
        public static string Version()
        {
            return (Assembly.GetEntryAssembly() ?? Assembly.GetExecutingAssembly()).GetName().Version.ToString();
        }

        /// <summary>
        /// Whether the running version is lower than the minimum; an empty or unreadable minimum
        /// asks for nothing.
        /// </summary>
        public static bool IsVersionBelowMinimum(string aRunning, string aMinimum)
        {
            System.Version lRunning, lMinimum;
            if (string.IsNullOrWhiteSpace(aMinimum) || !System.Version.TryParse(aMinimum.Trim(), out lMinimum)) return false;
            if (!System.Version.TryParse((aRunning ?? string.Empty).Trim(), out lRunning)) return false;
            return lRunning < lMinimum;
        }

        /// <summary>
        /// Whether a failure is a passing network problem (timeout, no route, reset) rather than a fault.
        /// </summary>
        public static bool IsTransientNetworkError(Exception aException)
        {
            for (Exception lEx = aException; lEx != null; lEx = lEx.InnerException)
            {
                if (lEx is TimeoutException || lEx is SocketException || lEx is System.Threading.Tasks.TaskCanceledException || lEx is IOException)
                    return true;
                if (lEx is WebException lWeb && lWeb.Status != WebExceptionStatus.ProtocolError)
                    return true;
                if (lEx is HttpRequestException && lEx.InnerException == null)
                    return true;
            }
            return false;
        }
        #endregion

        #region e-mail, cards
        private static readonly Regex EmailPattern = new Regex(@"^[A-Za-z0-9._%+'\-]+@[A-Za-z0-9.\-]+\.[A-Za-z]{2,}$", RegexOptions.Compiled);

        /// <summary>
        /// Whether a text holds valid e-mail addresses; several are separated by ';'.
        /// </summary>
        public static bool IsValidEmail(string aEmail)
        {
            if (string.IsNullOrWhiteSpace(aEmail)) return false;
            string[] lAddresses = aEmail.Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
            return lAddresses.Length > 0 && lAddresses.All(a => EmailPattern.IsMatch(a.Trim()) && !a.Contains(".."));
        }

        /// <summary>
        /// An address without spaces, control characters and separators at its ends.
        /// </summary>
        public static string CleanEmail(string aEmail)
        {
            if (string.IsNullOrWhiteSpace(aEmail)) return string.Empty;
            string lText = new string(aEmail.Where(c => !char.IsWhiteSpace(c) && !char.IsControl(c)).ToArray());
            return lText.Trim(';', ',').Replace(',', ';');
        }

        /// <summary>
        /// A Mifare card number: the hexadecimal UID of 4 or 7 bytes.
        /// </summary>
        public static bool IsValidMifare(string aId)
        {
            if (string.IsNullOrEmpty(aId)) return false;
            return (aId.Length == 8 || aId.Length == 14) && aId.All(Uri.IsHexDigit);
        }

        /// <summary>
        /// Turns the byte order of a hexadecimal card UID around: "0A1B2C3D" becomes "3D2C1B0A".
        /// </summary>
        public static void ReverseUID(ref string aUid)
        {
            if (string.IsNullOrEmpty(aUid) || aUid.Length % 2 != 0) return;
            var lBuilder = new StringBuilder(aUid.Length);
            for (int i = aUid.Length - 2; i >= 0; i -= 2) lBuilder.Append(aUid, i, 2);
            aUid = lBuilder.ToString();
        }
        #endregion

        #region bank and VAT numbers
        private static string Digits(string aText) => new string((aText ?? string.Empty).Where(char.IsLetterOrDigit).ToArray()).ToUpperInvariant();

        /// <summary>
        /// Whether an account number is a valid IBAN; without aIbanOnly a Belgian account number
        /// of 12 digits is accepted too.
        /// </summary>
        public static bool CheckAccountNbr(string aAccount, bool aIbanOnly = false)
        {
            string lAccount = Digits(aAccount);
            if (lAccount.Length == 0) return false;
            if (!aIbanOnly && lAccount.Length == 12 && lAccount.All(char.IsDigit)) return CheckAccount(lAccount);
            return CheckIban(lAccount);
        }

        private static bool CheckIban(string aIban)
        {
            if (aIban.Length < 15 || aIban.Length > 34 || !char.IsLetter(aIban[0]) || !char.IsLetter(aIban[1]) || !char.IsDigit(aIban[2]) || !char.IsDigit(aIban[3]))
                return false;
            return IbanRemainder(aIban.Substring(4) + aIban.Substring(0, 4)) == 1;
        }

        private static int IbanRemainder(string aText)
        {
            var lNumber = new StringBuilder();
            foreach (char c in aText)
            {
                if (char.IsDigit(c)) lNumber.Append(c);
                else if (c >= 'A' && c <= 'Z') lNumber.Append(c - 'A' + 10);
                else return -1;
            }
            return (int)(BigInteger.Parse(lNumber.ToString()) % 97);
        }

        /// <summary>
        /// A Belgian account number: 12 digits whose last two are the first ten modulo 97 (97 for 0).
        /// </summary>
        public static bool CheckAccount(string aAccount)
        {
            string lAccount = Digits(aAccount);
            if (lAccount.Length != 12 || !lAccount.All(char.IsDigit)) return false;
            long lBase = long.Parse(lAccount.Substring(0, 10));
            int lCheck = int.Parse(lAccount.Substring(10, 2));
            int lExpected = (int)(lBase % 97);
            return lCheck == (lExpected == 0 ? 97 : lExpected);
        }

        /// <summary>
        /// The IBAN of a Belgian account number; the message holds the IBAN or the error.
        /// </summary>
        public static ReturnModel ConvertBBAN2IBAN(string aAccount)
        {
            string lAccount = Digits(aAccount);
            if (!CheckAccount(lAccount)) return new ReturnModel("Invalid account number", ReturnCodes.Error);
            int lCheck = 98 - IbanRemainder(lAccount + "BE00");
            return new ReturnModel("BE" + lCheck.ToString("00") + lAccount, ReturnCodes.Success);
        }

        // The protocol ranges of the Belgian bank codes (the first three digits of the account
        // number) and the BIC of the bank that holds each range.
        private static readonly (int From, int To, string Bic)[] BelgianBankCodes =
        {
            (0, 0, "BPOTBEB1"), (1, 49, "GEBABEBB"), (50, 99, "GKCCBEBB"), (103, 108, "NICABEBB"),
            (200, 299, "GEBABEBB"), (300, 399, "BBRUBEBB"), (400, 499, "KREDBEBB"), (523, 523, "TRIOBEBB"),
            (550, 569, "GKCCBEBB"), (630, 631, "BBRUBEBB"), (634, 636, "BNAGBEBB"), (645, 645, "JVBABE22"),
            (647, 649, "GKCCBEBB"), (651, 651, "KEYTBEBB"), (679, 679, "PCHQBEBB"), (730, 749, "CREGBEBB"),
            (750, 774, "AXABBE22"), (775, 799, "GKCCBEBB"), (850, 853, "NICABEBB"), (859, 863, "SPAABE22"),
            (890, 899, "VDSPBE91"), (950, 959, "CTBKBEBX"), (970, 971, "BBRUBEBB"), (973, 973, "ARSPBE22"),
            (975, 975, "AXABBE22"), (976, 976, "BBRUBEBB"), (978, 980, "ARSPBE22"),
        };

        /// <summary>
        /// The BIC of a Belgian account, given as account number or as BE IBAN, found from its bank
        /// code; the message holds the BIC or the error.
        /// </summary>
        public static ReturnModel ConvertBBAN2BIC(string aAccount)
        {
            string lAccount = Digits(aAccount);
            if (lAccount.StartsWith("BE") && CheckIban(lAccount)) lAccount = lAccount.Substring(4);
            if (!CheckAccount(lAccount)) return new ReturnModel("Invalid account number", ReturnCodes.Error);
            int lBankCode = int.Parse(lAccount.Substring(0, 3));
            foreach (var lRange in BelgianBankCodes)
            {
                if (lBankCode >= lRange.From && lBankCode <= lRange.To)
                    return new ReturnModel(lRange.Bic, ReturnCodes.Success);
            }
            return new ReturnModel("No BIC known for bank code " + lAccount.Substring(0, 3), ReturnCodes.Error);
        }

        /// <summary>
        /// The BIC of an IBAN: a Belgian IBAN through its bank code; for other countries no bank register is kept, so
        /// the message says no BIC is known.
        /// </summary>
        public static ReturnModel ConvertIBAN2BIC(string aIban)
        {
            string lIban = Digits(aIban);
            if (!CheckIban(lIban)) return new ReturnModel("Invalid IBAN", ReturnCodes.Error);
            if (lIban.StartsWith("BE")) return ConvertBBAN2BIC(lIban);
            return new ReturnModel("No BIC known for " + lIban.Substring(0, 2) + " accounts", ReturnCodes.Error);
        }

        public static bool CheckBIC(string aBic)
        {
            return !string.IsNullOrEmpty(aBic) && Regex.IsMatch(aBic.Trim().ToUpperInvariant(), "^[A-Z]{6}[A-Z0-9]{2}([A-Z0-9]{3})?$");
        }

        /// <summary>
        /// A Belgian VAT or company number: ten digits whose last two are 97 minus the first eight modulo 97.
        /// </summary>
        public static bool CheckVATNbrModulo97(string aVat)
        {
            string lVat = Digits(aVat);
            if (lVat.StartsWith("BE")) lVat = lVat.Substring(2);
            if (lVat.Length == 9) lVat = "0" + lVat;
            if (lVat.Length != 10 || !lVat.All(char.IsDigit)) return false;
            int lBase = int.Parse(lVat.Substring(0, 8));
            int lCheck = int.Parse(lVat.Substring(8, 2));
            return lCheck == 97 - (lBase % 97);
        }

        public static bool IsValidBelgianVat(string aVat)
        {
            string lVat = Digits(aVat);
            if (!lVat.StartsWith("BE")) return false;
            return CheckVATNbrModulo97(lVat);
        }

        /// <summary>
        /// A VAT number with its country code; Belgian ones are checked modulo 97, others by form.
        /// </summary>
        public static bool IsValidVat(string aVat)
        {
            string lVat = Digits(aVat);
            if (lVat.Length < 4 || !char.IsLetter(lVat[0]) || !char.IsLetter(lVat[1])) return false;
            if (lVat.StartsWith("BE")) return CheckVATNbrModulo97(lVat);
            return lVat.Length <= 14 && lVat.Substring(2).Any(char.IsDigit);
        }

        /// <summary>
        /// A Peppol participant id: a four-digit scheme, a colon and the identifier, "0208:0123456789".
        /// </summary>
        public static bool IsValidPeppolId(string aId)
        {
            return !string.IsNullOrWhiteSpace(aId) && Regex.IsMatch(aId.Trim(), @"^\d{4}:[A-Za-z0-9\-._]{2,50}$");
        }

        /// <summary>
        /// The Belgian structured message of a number: +++ddd/dddd/ddddd+++, the last two digits
        /// being the first ten modulo 97 (97 for 0).
        /// </summary>
        public static string CalculatedStructuredMsg(long aNumber)
        {
            long lBase = Math.Abs(aNumber) % 10000000000L;
            int lCheck = (int)(lBase % 97);
            if (lCheck == 0) lCheck = 97;
            string lDigits = lBase.ToString("0000000000") + lCheck.ToString("00");
            return "+++" + lDigits.Substring(0, 3) + "/" + lDigits.Substring(3, 4) + "/" + lDigits.Substring(7, 5) + "+++";
        }
        #endregion

        #region hashing and ciphers
        /// <summary>
        /// The SHA-1 of the bytes in base 64; null for no bytes.
        /// </summary>
        public static string Hash(this byte[] aData)
        {
            if (aData == null) return null;
            using (SHA1 lSha = SHA1.Create())
            {
                return Convert.ToBase64String(lSha.ComputeHash(aData));
            }
        }

        // The secrets stored by the programs (TorveNo.key, passwords in settings) are sealed with
        // AES under a key derived from this phrase; each value carries its own random IV.
        private const string cCipherPhrase = "TorveNo.BusinessLayer.StoredSecrets";
        private static readonly byte[] cCipherSalt = Encoding.UTF8.GetBytes("TorveNo-ClubUtilities");

        private static byte[] CipherKey()
        {
            using (var lDerive = new Rfc2898DeriveBytes(cCipherPhrase, cCipherSalt, 10000))
            {
                return lDerive.GetBytes(32);
            }
        }

        /// <summary>
        /// Seals a text for storing; DecryptData gives it back.
        /// </summary>
        public static string EncryptData(string aText)
        {
            if (aText == null) return null;
            using (Aes lAes = Aes.Create())
            {
                lAes.Key = CipherKey();
                lAes.GenerateIV();
                using (ICryptoTransform lEncryptor = lAes.CreateEncryptor())
                {
                    byte[] lPlain = Encoding.UTF8.GetBytes(aText);
                    byte[] lSealed = lEncryptor.TransformFinalBlock(lPlain, 0, lPlain.Length);
                    byte[] lResult = new byte[lAes.IV.Length + lSealed.Length];
                    Buffer.BlockCopy(lAes.IV, 0, lResult, 0, lAes.IV.Length);
                    Buffer.BlockCopy(lSealed, 0, lResult, lAes.IV.Length, lSealed.Length);
                    return Convert.ToBase64String(lResult);
                }
            }
        }

        /// <summary>
        /// Opens a text sealed by EncryptData; a text that is not sealed comes back empty.
        /// </summary>
        public static string DecryptData(string aSealed)
        {
            if (string.IsNullOrEmpty(aSealed)) return string.Empty;
            try
            {
                byte[] lData = Convert.FromBase64String(aSealed.Trim());
                using (Aes lAes = Aes.Create())
                {
                    lAes.Key = CipherKey();
                    byte[] lIv = new byte[lAes.BlockSize / 8];
                    if (lData.Length <= lIv.Length) return string.Empty;
                    Buffer.BlockCopy(lData, 0, lIv, 0, lIv.Length);
                    lAes.IV = lIv;
                    using (ICryptoTransform lDecryptor = lAes.CreateDecryptor())
                    {
                        byte[] lPlain = lDecryptor.TransformFinalBlock(lData, lIv.Length, lData.Length - lIv.Length);
                        return Encoding.UTF8.GetString(lPlain);
                    }
                }
            }
            catch (FormatException)
            {
                return string.Empty;
            }
            catch (CryptographicException)
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// Bytes as a value that can stand in an address.
        /// </summary>
        public static string EncodeURL(byte[] aData)
        {
            return aData == null ? string.Empty : Uri.EscapeDataString(Convert.ToBase64String(aData));
        }

        public static string EncodeURL(string aText)
        {
            return aText == null ? string.Empty : Uri.EscapeDataString(aText);
        }

        /// <summary>
        /// A text encrypted with the public RSA key (XML form) of the web portal, for an address.
        /// </summary>
        public static string UrlEncryptDataRSA(string aKeyXml, string aText)
        {
            using (var lRsa = new RSACryptoServiceProvider())
            {
                lRsa.FromXmlString(aKeyXml);
                return EncodeURL(lRsa.Encrypt(Encoding.UTF8.GetBytes(aText ?? string.Empty), false));
            }
        }
        #endregion

        #region colours and images
        /// <summary>
        /// A colour as "#RRGGBB", with an opacity ("80") put in front of the colour when given.
        /// </summary>
        public static string ToHtmlHexadecimal(Color aColor, string aOpacity = "")
        {
            return "#" + (aOpacity ?? string.Empty) + aColor.R.ToString("X2") + aColor.G.ToString("X2") + aColor.B.ToString("X2");
        }

        /// <summary>
        /// A new image of at most the given size; with aPreserveAspectRatio the proportions stay.
        /// </summary>
        public static Image ResizeImage(Image aImage, Size aSize, bool aPreserveAspectRatio = true)
        {
            int lWidth = aSize.Width, lHeight = aSize.Height;
            if (aPreserveAspectRatio)
            {
                double lRatio = Math.Min((double)aSize.Width / aImage.Width, (double)aSize.Height / aImage.Height);
                lWidth = Math.Max(1, (int)Math.Round(aImage.Width * lRatio));
                lHeight = Math.Max(1, (int)Math.Round(aImage.Height * lRatio));
            }
            var lResult = new Bitmap(lWidth, lHeight);
            using (Graphics g = Graphics.FromImage(lResult))
            {
                g.CompositingQuality = CompositingQuality.HighQuality;
                g.InterpolationMode = InterpolationMode.HighQualityBicubic;
                g.SmoothingMode = SmoothingMode.HighQuality;
                g.DrawImage(aImage, 0, 0, lWidth, lHeight);
            }
            return lResult;
        }

        /// <summary>
        /// The picture bytes scaled down to at most the given size, keeping the proportions, and
        /// encoded in aFormat.
        /// </summary>
        public static byte[] ResizeImage(byte[] aPicture, int aMaxWidth, int aMaxHeight, ImageFormat aFormat)
        {
            using (var lStream = new MemoryStream(aPicture))
            using (Image lImage = Image.FromStream(lStream))
            using (Image lResized = ResizeImage(lImage, new Size(Math.Min(aMaxWidth, lImage.Width), Math.Min(aMaxHeight, lImage.Height))))
            using (var lOut = new MemoryStream())
            {
                lResized.Save(lOut, aFormat);
                return lOut.ToArray();
            }
        }

        /// <summary>
        /// The image filled into the size, centred and cut, with rounded corners.
        /// </summary>
        public static Image CreateSmoothRoundedCenteredImage(Image aImage, int aWidth, int aHeight, float aRadius)
        {
            var lResult = new Bitmap(aWidth, aHeight, PixelFormat.Format32bppArgb);
            double lScale = Math.Max((double)aWidth / aImage.Width, (double)aHeight / aImage.Height);
            int lDrawWidth = (int)Math.Ceiling(aImage.Width * lScale), lDrawHeight = (int)Math.Ceiling(aImage.Height * lScale);
            using (Graphics g = Graphics.FromImage(lResult))
            using (var lPath = new GraphicsPath())
            {
                g.SmoothingMode = SmoothingMode.AntiAlias;
                g.InterpolationMode = InterpolationMode.HighQualityBicubic;
                g.Clear(Color.Transparent);
                float d = Math.Max(1f, aRadius * 2);
                lPath.AddArc(0, 0, d, d, 180, 90);
                lPath.AddArc(aWidth - d - 1, 0, d, d, 270, 90);
                lPath.AddArc(aWidth - d - 1, aHeight - d - 1, d, d, 0, 90);
                lPath.AddArc(0, aHeight - d - 1, d, d, 90, 90);
                lPath.CloseFigure();
                g.SetClip(lPath);
                g.DrawImage(aImage, (aWidth - lDrawWidth) / 2, (aHeight - lDrawHeight) / 2, lDrawWidth, lDrawHeight);
            }
            return lResult;
        }

        /// <summary>
        /// Turns a photo upright as its EXIF orientation says, and drops that tag.
        /// </summary>
        public static void ExifRotate(this Image aImage)
        {
            const int cOrientation = 0x0112;
            if (aImage == null || !aImage.PropertyIdList.Contains(cOrientation)) return;
            int lValue = aImage.GetPropertyItem(cOrientation).Value[0];
            RotateFlipType lRotate;
            switch (lValue)
            {
                case 2: lRotate = RotateFlipType.RotateNoneFlipX; break;
                case 3: lRotate = RotateFlipType.Rotate180FlipNone; break;
                case 4: lRotate = RotateFlipType.Rotate180FlipX; break;
                case 5: lRotate = RotateFlipType.Rotate90FlipX; break;
                case 6: lRotate = RotateFlipType.Rotate90FlipNone; break;
                case 7: lRotate = RotateFlipType.Rotate270FlipX; break;
                case 8: lRotate = RotateFlipType.Rotate270FlipNone; break;
                default: return;
            }
            aImage.RotateFlip(lRotate);
            aImage.RemovePropertyItem(cOrientation);
        }

        public static byte[] ImageToBytes(Image aImage, ImageFormat aFormat)
        {
            if (aImage == null) return null;
            using (var lStream = new MemoryStream())
            {
                aImage.Save(lStream, aFormat);
                return lStream.ToArray();
            }
        }

        /// <summary>
        /// An image of its own from bytes; the bytes are copied so no stream has to stay open.
        /// </summary>
        public static Image ByteArrayToImage(byte[] aData)
        {
            if (aData == null || aData.Length == 0) return null;
            using (var lStream = new MemoryStream(aData))
            using (Image lImage = Image.FromStream(lStream))
            {
                return new Bitmap(lImage);
            }
        }

        /// <summary>
        /// An image from a file without keeping the file locked.
        /// </summary>
        public static Image ReadImageFromFile(string aPath)
        {
            return ByteArrayToImage(File.ReadAllBytes(aPath));
        }
        #endregion

        #region QR codes
        private static byte[] QrPng(string aText, int aPixelsPerModule)
        {
            using (var lGenerator = new QRCodeGenerator())
            using (QRCodeData lData = lGenerator.CreateQrCode(aText ?? string.Empty, QRCodeGenerator.ECCLevel.Q))
            {
                return new PngByteQRCode(lData).GetGraphic(aPixelsPerModule);
            }
        }

        /// <summary>
        /// A QR code of the text as an image.
        /// </summary>
        public static Image GetQrImage(string aText)
        {
            if (string.IsNullOrEmpty(aText)) return null;
            return ByteArrayToImage(QrPng(aText, 10));
        }

        /// <summary>
        /// A QR code of the text as PNG bytes, for receipts.
        /// </summary>
        public static byte[] GetQrImageRaw(string aText)
        {
            if (string.IsNullOrEmpty(aText)) return null;
            return QrPng(aText, 10);
        }

        /// <summary>
        /// A QR code of the text as PNG bytes, made without System.Drawing.
        /// </summary>
        public static byte[] GetQrImageCore(string aText)
        {
            if (string.IsNullOrEmpty(aText)) return null;
            return QrPng(aText, 20);
        }
        #endregion

        #region local cache
        private static string CacheFolder(string aFolder)
        {
            string lPath = Path.Combine(Path.GetTempPath(), "TorveNo", "Cache", RemoveReservedCharacters(aFolder ?? "General"));
            Directory.CreateDirectory(lPath);
            return lPath;
        }

        private static string CacheFile(string aHash, string aFolder, string aExtension)
        {
            string lExtension = (aExtension ?? string.Empty).TrimStart('.');
            return Path.Combine(CacheFolder(aFolder), RemoveReservedCharacters(aHash) + (lExtension.Length > 0 ? "." + lExtension : string.Empty));
        }

        /// <summary>
        /// Keeps a picture on this computer under its hash, so it is not fetched again.
        /// </summary>
        public static void StorePictureInCache(string aHash, string aFolder, Image aImage, ImageFormat aFormat)
        {
            if (string.IsNullOrEmpty(aHash) || aImage == null) return;
            try
            {
                string lExtension = aFormat.Equals(ImageFormat.Png) ? "png" : aFormat.Equals(ImageFormat.Jpeg) ? "jpg" : aFormat.ToString().ToLowerInvariant();
                File.WriteAllBytes(CacheFile(aHash, aFolder, lExtension), ImageToBytes(aImage, aFormat));
            }
            catch (IOException)
            {
                // Another program writes the same picture; either copy will do.
            }
            catch (UnauthorizedAccessException)
            {
            }
        }

        /// <summary>
        /// The picture kept under its hash, or null.
        /// </summary>
        public static Image GetPictureFromCache(string aHash, string aFolder, string aExtension)
        {
            byte[] lData = GetFileFromCache(aHash, aFolder, aExtension);
            try
            {
                return lData == null ? null : ByteArrayToImage(lData);
            }
            catch (ArgumentException)
            {
                return null;
            }
        }

        public static void StoreFileInCache(string aHash, string aFolder, string aFileName, byte[] aData)
        {
            if (string.IsNullOrEmpty(aHash) || aData == null) return;
            try
            {
                File.WriteAllBytes(CacheFile(aHash, aFolder, Path.GetExtension(aFileName ?? string.Empty)), aData);
            }
            catch (IOException)
            {
            }
            catch (UnauthorizedAccessException)
            {
            }
        }

        /// <summary>
        /// The bytes kept under a hash, or null.
        /// </summary>
        public static byte[] GetFileFromCache(string aHash, string aFolder, string aExtension)
        {
            if (string.IsNullOrEmpty(aHash)) return null;
            try
            {
                string lFile = CacheFile(aHash, aFolder, aExtension);
                return File.Exists(lFile) ? File.ReadAllBytes(lFile) : null;
            }
            catch (IOException)
            {
                return null;
            }
            catch (UnauthorizedAccessException)
            {
                return null;
            }
        }
        #endregion
    }
}
