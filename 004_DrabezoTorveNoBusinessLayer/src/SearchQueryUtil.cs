using System;
using System.Text;

namespace Drabezo.TorveNo.BusinessLayer
{
    public static class SearchQueryUtil
    {
        /// <summary>
        /// Extracts the phone-relevant digits from a search term. Returns null when the term is not
        /// phone-like, so callers can skip the phone comparison entirely for plain names/descriptions.
        /// Spaces and common phone formatting separators are allowed, letters are not.
        /// </summary>
        public static string PhoneDigits(string aQuery)
        {
            if (string.IsNullOrWhiteSpace(aQuery))
            {
                return null;
            }

            StringBuilder digits = new StringBuilder();
            foreach (char lChar in aQuery)
            {
                if (Char.IsDigit(lChar))
                {
                    digits.Append(lChar);
                    continue;
                }

                // Formatting characters are skipped; any other character, such as a letter, makes
                // the term non-phone.
                if (" +./-()".IndexOf(lChar) >= 0)
                {
                    continue;
                }

                return null;
            }

            // Fewer than six digits is not treated as a phone number: "12345" gives null.
            if (digits.Length < 6)
            {
                return null;
            }

            string result = digits.ToString();
            if (result.Length > 8)
            {
                // Only the last eight digits are kept, e.g. "+32 470 12 34 56" gives "70123456",
                // which drops country and area prefixes.
                return result.Substring(result.Length - 8);
            }

            // A leading 0 is dropped.
            return result.StartsWith("0") ? result.Substring(1) : result;
        }

        // Strips common formatting characters from a phone column so the digits can be compared.
        public static string SqlPhoneDigits(string aColumn)
        {
            // Removes the same separators as PhoneDigits except "+", so stored numbers and terms
            // compare as digits.
            return $"REPLACE(REPLACE(REPLACE(REPLACE(REPLACE(REPLACE({aColumn},' ',''),'.',''),'/',''),'-',''),'(',''),')','')";
        }

        /// <summary>
        /// Builds an " OR ..." SQL fragment comparing the digit-only term against the given phone columns.
        /// Returns an empty string when the term carries no phone digits.
        /// </summary>
        public static string PhoneFilterSql(string aQuery, params string[] aColumns)
        {
            string lDigits = PhoneDigits(aQuery);
            if (lDigits == null)
            {
                return "";
            }

            StringBuilder sql = new StringBuilder();
            foreach (string lColumn in aColumns)
            {
                // The returned digits contain only characters accepted by Char.IsDigit, which is
                // what lets them be inlined in the LIKE pattern.
                sql.Append(" OR ").Append(SqlPhoneDigits(lColumn)).Append(" LIKE '%").Append(lDigits).Append("%'");
            }

            return sql.ToString();
        }
    }
}
