/*
 * Validates and converts member bank data (account number, IBAN, BIC and SEPA mandate id) by
 * wrapping ClubUtilities checks and conversions so that an exception yields false or leaves the
 * input unchanged. ConvertAsync runs the account-to-IBAN and account-to-BIC steps on a background
 * task and returns both values. The other helpers build a default mandate id from club data and
 * read a club parameter. They also adjust WPF text boxes: SetText keeps the caret in place when
 * the text is reformatted, and AppendBic completes a typed BIC from KnownBics.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Controls;
using Drabezo.TorveNo.BusinessLayer;
using Club = Drabezo.TorveNo.BusinessLayer.Club;
using Member = Drabezo.TorveNo.BusinessLayer.Member;

namespace TorveNo
{
    /// <summary>
    /// Controles en invoerhulp voor rekeningnummer, BIC en mandaatnummer van leden.
    /// </summary>
    internal static class MemberSepaRules
    {
        // bekende BIC-codes om bij het typen aan te vullen
        internal static readonly string[] KnownBics = new[]
        {
            "AXABBE22", "BBRUBEBB", "GEBABEBB", "GKCCBEBB", "CREGBEBB", "KREDBEBB",
            "VDSPBE91", "HBKABE22", "SPAABE22", "ARSPBE22", "NICABEBB", "CTBKBEBX",
            "BPOTBEB1", "BNAGBEBB", "DEUTBEBE", "BKCPBEB1BKB", "ABNABE2AIPC",
            "FTNOBEB1", "EURBBE99", "JVBABE22", "CPHBBE75", "KEYTBEBB",
        };

        internal static bool AccountValid(string aAccount)
        {
            string lAccount = aAccount ?? string.Empty;
            try
            {
                // Dashes and spaces are ignored only for counting: a 12-character number goes to
                // CheckAccount and any other length to CheckAccountNbr, both with the original
                // text; an exception counts as invalid.
                return lAccount.Replace("-", "").Replace(" ", "").Length == 12
                    ? ClubUtilities.CheckAccount(lAccount)
                    : ClubUtilities.CheckAccountNbr(lAccount, false);
            }
            catch
            {
                return false;
            }
        }

        internal static bool IbanValid(string aAccount)
        {
            try
            {
                return ClubUtilities.CheckAccountNbr(aAccount, false);
            }
            catch
            {
                return false;
            }
        }

        internal static bool BicValid(string aBic)
        {
            try
            {
                return ClubUtilities.CheckBIC(aBic);
            }
            catch
            {
                return false;
            }
        }

        // zet een oud rekeningnummer om naar IBAN en zoekt de bijhorende BIC
        internal static Task<(string iban, string bic)> ConvertAsync(string aAccount, string aBic)
        {
            // The work runs through Task.Run; on a failure the values reached so far are returned,
            // so the caller gets its own input back when nothing converted.
            return Task.Run(() =>
            {
                string lAccount = aAccount ?? string.Empty;
                string lBic = aBic;

                try
                {
                    // Only dashes are removed for this length check; when the conversion returns
                    // OK its message becomes the account, otherwise the old number is kept.
                    if (lAccount.Replace("-", "").Length == 12)
                    {
                        ReturnModel lIban = ClubUtilities.ConvertBBAN2IBAN(lAccount);
                        if (lIban.ReturnCode == ReturnCodes.OK)
                        {
                            lAccount = lIban.Message;
                        }
                    }

                    // Numbers starting with BE use ConvertBBAN2BIC and all others use
                    // ConvertIBAN2BIC; the given BIC is replaced only on an OK result.
                    ReturnModel lBicResult = lAccount.StartsWith("BE")
                        ? ClubUtilities.ConvertBBAN2BIC(lAccount)
                        : ClubUtilities.ConvertIBAN2BIC(lAccount);
                    if (lBicResult.ReturnCode == ReturnCodes.OK)
                    {
                        lBic = lBicResult.Message;
                    }
                }
                catch (Exception e)
                {
                    DebugLog.Warn("sepa: iban-conversie: " + e.Message, "Members");
                }

                return (lAccount, lBic);
            });
        }

        internal static string DefaultMandateId(ConnectedUser aUser, Member aMember, string aPrefix)
        {
            Club? lClub = aUser?.CurrentClub;
            string lPrefix = string.Empty;
            try
            {
                lPrefix = lClub?.SepaPrefix ?? string.Empty;
            }
            catch { }

            // With a club SEPA prefix the id is the given prefix, the club prefix and the member
            // number, with casing unchanged, e.g. RCUR, TV and 42 give RCURTV42.
            if (lPrefix.Length > 0)
            {
                return aPrefix + lPrefix + aMember.MemberId.ToString();
            }

            string lShort = string.Empty;
            try
            {
                // Otherwise the member's owning club, or else the current club, supplies a name
                // without spaces, cut to 5 by Truncate, followed by a dash and the member number,
                // and the whole id is upper-cased.
                Club? lOwner = aMember.Owner ?? lClub;
                lShort = lOwner?.NameANSI ?? string.Empty;
            }
            catch { }

            string lRaw = ClubUtilities.Truncate(lShort.Replace(" ", ""), 5)
                + "-" + aMember.MemberId.ToString();
            return (aPrefix + lRaw).ToUpper();
        }

        internal static bool IsMorocco(ConnectedUser aUser)
        {
            try
            {
                // A null user or club compares an empty string and gives false.
                return string.Equals(aUser?.CurrentClub?.CountryCode ?? string.Empty,
                    "MAROC", StringComparison.OrdinalIgnoreCase);
            }
            catch
            {
                return false;
            }
        }

        internal static string Param(ConnectedUser aUser, string aName)
        {
            try
            {
                return aUser.GetParameterValue(aName,
                    aUser.CurrentClub?.Id ?? 0) ?? string.Empty;
            }
            catch
            {
                return string.Empty;
            }
        }

        internal static void SetText(TextBox aBox, string aText)
        {
            // Equal text is not reassigned, since assigning it would move the caret.
            if (aBox.Text == aText)
            {
                return;
            }
            // The caret moves back by as many characters as the text shrank, e.g. caret 7 in BE12
            // 34 becomes 6 in BE1234, and is then clamped to the new length.
            int lCaret = aBox.CaretIndex - (aBox.Text.Length - aText.Length);
            aBox.Text = aText;
            aBox.CaretIndex = Math.Max(0, Math.Min(lCaret, aText.Length));
        }

        internal static void AppendBic(TextBox aBox, int aPreviousLength)
        {
            string lText = aBox.Text;
            // Completion runs only when the text grew, as when typing rather than deleting, and
            // the caret sits at the end.
            if (lText.Length == 0 || lText.Length <= aPreviousLength
                || aBox.CaretIndex != lText.Length)
            {
                return;
            }

            // The first entry in array order that is longer than the typed text and starts with
            // it, ignoring case, wins.
            string? lMatch = KnownBics.FirstOrDefault(
                b => b.Length > lText.Length && b.StartsWith(lText, StringComparison.OrdinalIgnoreCase));
            if (lMatch == null)
            {
                return;
            }

            // The typed part keeps its own casing; the added tail is selected so the next
            // keystroke replaces it, e.g. GEBA becomes GEBABEBB with BEBB selected.
            aBox.Text = lText + lMatch.Substring(lText.Length);
            aBox.Select(lText.Length, lMatch.Length - lText.Length);
        }
    }
}
