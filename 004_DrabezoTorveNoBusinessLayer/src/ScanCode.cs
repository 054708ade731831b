using System;
using System.Globalization;
using System.Linq;

namespace Drabezo.TorveNo.BusinessLayer
{
    /// <summary>
    /// A barcode as scanned. A network barcode is written as #CP{clubnr}#{code}: the club the
    /// card belongs to plus the code itself. A barcode without this prefix is local.
    /// </summary>
    public sealed class ScanCode
    {
        /// <summary>The sign that marks a network barcode.</summary>
        public const string Prefix = "#CP";

        const char Separator = '#';

        /// <summary>What was scanned.</summary>
        public string Raw { get; private set; }

        /// <summary>The code, without prefix. Equals Raw when the barcode is not a network one.</summary>
        public string Code { get; private set; }

        /// <summary>The club the barcode belongs to, 0 when the barcode is not a network one.</summary>
        public int ClubNr { get; private set; }

        /// <summary>True when the barcode belongs to a club that is not in this installation.</summary>
        public bool IsForeign { get; private set; }

        /// <summary>True when the barcode belongs to a club in the network.</summary>
        public bool IsNetwork { get { return ClubNr > 0; } }

        /// <summary>Build the network barcode for a club and a code.</summary>
        public static string Build(int aClubNr, string aCode)
        {
            // Example: club 476 and code 1234 give "#CP476#1234".
            return string.Format("{0}{1}{2}{3}", Prefix, aClubNr, Separator, aCode);
        }

        /// <summary>The name of the outbound check in parameter of a club.</summary>
        public static string OutboundParameterName(int aClubNr)
        {
            return string.Format("checkin_outbound_${0}", aClubNr);
        }

        /// <summary>
        /// The club from a legacy network barcode ($476-1234).
        /// </summary>
        public static int LegacyClubNr(string aValue)
        {
            if (string.IsNullOrEmpty(aValue) || !aValue.StartsWith("$"))
                return 0;
            int lDash = aValue.IndexOf('-');
            int lClubNr;
            // The club number must have at least one digit before the dash; NumberStyles.None
            // rejects signs and spaces, e.g. "$476-1234" gives 476 and "$-1234" gives 0.
            return lDash > 1 && int.TryParse(aValue.Substring(1, lDash - 1), NumberStyles.None, CultureInfo.InvariantCulture, out lClubNr) ? lClubNr : 0;
        }

        /// <summary>True when the barcode has the network prefix.</summary>
        public static bool IsReserved(string aBarcode)
        {
            // The check is case insensitive and ignores surrounding spaces, like TryParse.
            return aBarcode != null && aBarcode.Trim().StartsWith(Prefix, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// The code of a network barcode of a club in this installation; any other value is
        /// returned as it is.
        /// </summary>
        public static string Unwrap(ConnectedUser aConnectedUser, string aValue)
        {
            ScanCode lScanCode = Resolve(aConnectedUser, aValue);
            return lScanCode.IsNetwork && !lScanCode.IsForeign ? lScanCode.Code : aValue;
        }

        /// <summary>
        /// The value a member's barcode is shown as. When the parameter qr_code_network_format
        /// is 1 a local code is shown in network form, otherwise the code is shown as it is.
        /// </summary>
        public static string ForMember(ConnectedUser aConnectedUser, int aOwnerId, string aCode)
        {
            // Values that are already legacy or network barcodes are returned unchanged, so a code
            // is never wrapped twice.
            if (string.IsNullOrEmpty(aCode) || aCode.StartsWith("$") || TryParse(aCode, out int lClubNr, out _))
                return aCode;
            if (aConnectedUser.GetParameterValue("qr_code_network_format", aOwnerId) != "1")
                return aCode;

            Club lClub = aConnectedUser.Clubs.FindByClubId(aOwnerId);
            int lClubMemberId = lClub == null ? 0 : lClub.ClubMemberId;
            // When the owner's club has no ClubMemberId, the first club of the installation that
            // has one is used.
            if (lClubMemberId <= 0)
                lClubMemberId = aConnectedUser.Clubs.FirstOrDefault(club => club.ClubMemberId > 0)?.ClubMemberId ?? 0;

            return lClubMemberId > 0 ? Build(lClubMemberId, aCode) : aCode;
        }

        /// <summary>
        /// Split a scanned value in the club and the code. Returns false when the value is a
        /// normal barcode, which is to be taken literally.
        /// </summary>
        public static bool TryParse(string aValue, out int aClubNr, out string aCode)
        {
            aClubNr = 0;
            aCode = null;
            string lValue = aValue == null ? null : aValue.Trim();
            if (string.IsNullOrEmpty(lValue) || !lValue.StartsWith(Prefix, StringComparison.OrdinalIgnoreCase))
                return false;

            int lSeparator = lValue.IndexOf(Separator, Prefix.Length);
            // Both the club number and the code must be non-empty: "#CP#12" and "#CP476#" are
            // taken literally.
            if (lSeparator <= Prefix.Length || lSeparator == lValue.Length - 1)
                return false;

            // Only a positive plain number is a club; on failure aClubNr is reset because TryParse
            // has already written to it.
            if (!int.TryParse(lValue.Substring(Prefix.Length, lSeparator - Prefix.Length), NumberStyles.None, CultureInfo.InvariantCulture, out aClubNr) || aClubNr <= 0)
            {
                aClubNr = 0;
                return false;
            }
            // The code is everything after the first separator, so it may itself contain '#'.
            aCode = lValue.Substring(lSeparator + 1);
            return true;
        }

        /// <summary>
        /// Interpret a scanned value. The club is looked up in the clubs of this installation: a
        /// barcode of a club which is not in this installation is foreign.
        /// </summary>
        public static ScanCode Resolve(ConnectedUser aConnectedUser, string aValue)
        {
            if (!TryParse(aValue, out int lClubNr, out string lCode))
                return new ScanCode { Raw = aValue, Code = aValue };

            bool lKnownClub = aConnectedUser?.Clubs?.FindByClubMemberId(lClubNr) != null;
            // Raw is trimmed for a network barcode but kept as scanned for a local one.
            return new ScanCode { Raw = aValue.Trim(), Code = lCode, ClubNr = lClubNr, IsForeign = !lKnownClub };
        }
    }
}
