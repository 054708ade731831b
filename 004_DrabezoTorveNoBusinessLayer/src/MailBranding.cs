/*
 * Works out the brand color, logo and font used in mail for one owner from stored parameters. Each
 * value comes from a mail-specific parameter first and falls back to a club-wide one. Colors are
 * normalized to "#" plus three or six hex digits, or empty. When no logo parameter is set and the
 * club has an image, the logo becomes a placeholder token.
 */
using System;
using System.Text.RegularExpressions;




namespace Drabezo.TorveNo.BusinessLayer
{
    public static class MailBranding
    {
        public const string ColorParam = "mail_brand_color";
        public const string LogoParam = "mail_brand_logo_url";
        public const string FontParam = "mail_font_family";
        public const string ClubColorParam = "web_css_color1";
        public const string ClubFontParam = "club_font_family";
        public const string ClubLogoToken = "[CLUBLOGOURL]";

        /// <summary>
        /// Accepts "#" followed by exactly three or six hex digits.
        /// </summary>
        private static readonly Regex HexColor = new Regex(@"^#([0-9a-fA-F]{3}|[0-9a-fA-F]{6})$", RegexOptions.Compiled);

        private static string Param(ConnectedUser aUser, string aName, int aOwnerId)
        {
            // A missing parameter reads as an empty string, and values are trimmed.
            return (aUser.Parameters.GetParameterValue(aName, aOwnerId, false) ?? string.Empty).Trim();
        }

        /// <summary>
        /// Examples: " ff8800 " gives "#ff8800", "#12345" gives "" (five digits), and null or empty
        /// gives "".
        /// </summary>
        public static string CleanColor(string aValue)
        {
            string c = (aValue ?? string.Empty).Trim();
            if (c.Length > 0 && !c.StartsWith("#"))
            {
                c = "#" + c;
            }

            return HexColor.IsMatch(c) ? c : string.Empty;
        }

        public static string OwnColor(ConnectedUser aUser, int aOwnerId)
        {
            return CleanColor(Param(aUser, ColorParam, aOwnerId));
        }

        public static string ClubColor(ConnectedUser aUser, int aOwnerId)
        {
            return CleanColor(Param(aUser, ClubColorParam, aOwnerId));
        }

        public static string Color(ConnectedUser aUser, int aOwnerId)
        {
            string own = OwnColor(aUser, aOwnerId);
            // An own color that fails validation comes back empty, so the club color is used
            // instead.
            return own.Length > 0 ? own : ClubColor(aUser, aOwnerId);
        }

        public static string OwnLogo(ConnectedUser aUser, int aOwnerId)
        {
            // Logo URLs are only trimmed, not checked.
            return Param(aUser, LogoParam, aOwnerId);
        }

        public static string Logo(ConnectedUser aUser, int aOwnerId)
        {
            string own = OwnLogo(aUser, aOwnerId);
            if (own.Length > 0)
            {
                return own;
            }

            Club club = aUser.Clubs.FindByClubId(aOwnerId);
            // Returns the literal token rather than a URL. Empty results when no club matches the
            // owner id or the club has no image.
            return club != null && club.HasImage ? ClubLogoToken : string.Empty;
        }

        public static string OwnFont(ConnectedUser aUser, int aOwnerId)
        {
            return Param(aUser, FontParam, aOwnerId);
        }

        public static string ClubFont(ConnectedUser aUser, int aOwnerId)
        {
            return Param(aUser, ClubFontParam, aOwnerId);
        }

        public static string Font(ConnectedUser aUser, int aOwnerId)
        {
            string own = OwnFont(aUser, aOwnerId);
            // Fonts are not validated; any non-empty own value takes precedence.
            return own.Length > 0 ? own : ClubFont(aUser, aOwnerId);
        }
    }
}
