/*
 * Static checks and formatters for typed-in bank, contact and address data: IBAN by the mod-97
 * rule, e-mail, phone numbers read as Belgian by default, street, city, birth date and postal
 * code, plus phone formatting, IBAN normalising and an online IBAN lookup. The boolean checks
 * return false rather than throwing; GetInternationalNumber and ParseIBAN have no such guard.
 */
using System;
using System.Linq;
using System.Net.Mail;
using System.Text;
using System.Text.RegularExpressions;
using OpenIbanSharp.Clients;
using OpenIbanSharp.Models;
using PhoneNumbers;
namespace ClubTablet.Utilities
{
    public static class Validate
    {
        public static bool ValidateBankAccount(string bankAccount)
        {
            try
            {
                bankAccount = bankAccount?.ToUpper();
                // A null or empty account counts as valid.
                if (string.IsNullOrEmpty(bankAccount)) return true;
                // The pattern is anchored only at the start, so just the first character is
                // tested.
                if (Regex.IsMatch(bankAccount, "^[A-Z0-9]"))
                {
                    bankAccount = bankAccount.Replace(" ", string.Empty);
                    // Moves the four leading characters (country code and check digits) to the
                    // end: "XX12ABCD" becomes "ABCDXX12". Fewer than four characters makes
                    // Substring throw, which returns false.
                    string ibanToValidate = bankAccount.Substring(4, bankAccount.Length - 4) + bankAccount.Substring(0, 4);
                    // Maps 'A' (65) to 10 through 'Z' (90) to 35, so "XX12" becomes "333312".
                    int asciiShift = 55;
                    StringBuilder sb = new StringBuilder();
                    foreach (char c in ibanToValidate)
                    {
                        int v;
                        if (char.IsLetter(c)) v = c - asciiShift;
                        else v = int.Parse(c.ToString());
                        sb.Append(v);
                    }
                    string checkSumString = sb.ToString();
                    int firstChecksumDigit = int.Parse(checkSumString.Substring(0, 1));
                    // Reduces the long digit string mod 97 one digit at a time so the running
                    // value stays below 970 and fits an int: digits 1, 2, 3 give 1, 12, then 123 %
                    // 97 = 26.
                    for (int i = 1; i < checkSumString.Length; ++i)
                    {
                        int v = int.Parse(checkSumString.Substring(i, 1));
                        firstChecksumDigit *= 10;
                        firstChecksumDigit += v;
                        firstChecksumDigit %= 97;
                    }
                    // A valid IBAN leaves remainder 1.
                    return firstChecksumDigit == 1;
                }
                return false;
            }
            catch
            {
                return false;
            }
        }
        public static bool IsValidEmail(string email)
        {
            try
            {
                if (string.IsNullOrWhiteSpace(email)) return false;
                var addr = new System.Net.Mail.MailAddress(email);
                // Requiring the parsed address to equal the input rejects text that MailAddress
                // accepts with a display name or angle brackets around the address.
                return addr.Address == email;
            }
            catch
            {
                return false;
            }
        }
        public static bool IsPhoneNumber(string number)
        {
            try
            {
                var phoneNumberUtil = PhoneNumberUtil.GetInstance();
                // Numbers without a country prefix are read as Belgian; unparsable input throws
                // and returns false.
                PhoneNumber phone = phoneNumberUtil.Parse(number, "BE");
                if (phoneNumberUtil.IsValidNumber(phone)) return true;
                else return false;
            }
            catch
            {
                return false;
            }
        }
        public static bool IsValidAddress(string street)
        {
            // Needs at least five characters and at least one digit: "Main Street" fails, "Main
            // Street 5" passes.
            if (string.IsNullOrWhiteSpace(street) || street.Length < 5 || (string.IsNullOrEmpty(Regex.Match(street, @"\d+").Value)))
                return false;
            return true;
        }
        public static bool IsValidCity(string city)
        {
            if (string.IsNullOrWhiteSpace(city) || city.Length < 3) return false;
            return true;
        }
        public static bool IsValidBirthDate(DateTime? date)
        {
            // A null date, or one not strictly before now, fails; there is no lower bound.
            if (date != null && date.Value < DateTime.Now) return true;
            else return false;
        }
        public static bool IsValidZIP(string zip)
        {
            // Whatever int.TryParse accepts passes, e.g. "1000" or "-5"; "B-1000" fails.
            if (int.TryParse(zip, out int zipverif)) return true;
            else return false;
        }
        public static string GetInternationalNumber(string number)
        {
            if (string.IsNullOrWhiteSpace(number)) return number;
            var phoneNumberUtil = PhoneNumberUtil.GetInstance();
            // Unlike IsPhoneNumber, a parse error reaches the caller here.
            PhoneNumber phoneNumber = phoneNumberUtil.Parse(number, "BE");
            return phoneNumberUtil.Format(phoneNumber, PhoneNumberFormat.INTERNATIONAL);
        }
        /// <summary>
        /// The number as stored: without any spaces and in capitals, e.g. an IBAN typed in groups.
        /// </summary>
        public static string GetInternationalNumberNoSpaces(string number)
        {
            if (string.IsNullOrWhiteSpace(number)) return number;
            // Removes all whitespace and upper-cases: "be68 5390" gives "BE685390".
            return Regex.Replace(number, @"\s+", string.Empty).ToUpperInvariant();
        }
        public static BankResponse ParseIBAN(string ibancode)
        {
            // Each call builds a new client and asks the OpenIBAN web service, so it needs network
            // access.
            var client = new OpenIbanClient("https://openiban.com");
            return client.Validate(ibancode);
        }
    }
}
