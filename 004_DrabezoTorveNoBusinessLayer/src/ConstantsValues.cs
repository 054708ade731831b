using System;

namespace Drabezo.TorveNo.BusinessLayer
{
    /// <summary>
    /// Fixed texts used when composing mails and logs.
    /// </summary>
    public static class Constants
    {
        /// <summary>
        /// The line break of mail and log texts.
        /// </summary>
        public const string NewLine = "\r\n";

        /// <summary>
        /// The name of this computer, as sender of reports.
        /// </summary>
        public static string ComputerName => Environment.MachineName;
    }

    public static class StringExtensions
    {
        /// <summary>
        /// The text cut to at most aMaxLength characters.
        /// </summary>
        public static string Truncate(this string aValue, int aMaxLength)
        {
            return ClubUtilities.Truncate(aValue, aMaxLength);
        }
    }
}
