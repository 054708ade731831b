/*
 * Prints the automatic check-in output for one member and reports a failure as a message string
 * instead of throwing. Print reads a club parameter through Param and TryNumber. When that
 * parameter holds a number, it picks a member-card layout handed to MemberCardPrint.PrintTo.
 * Otherwise CheckInTickets.Print gets RenderTicket as its page callback, which draws the club
 * title, member details, time and the point's print text. Exceptions from lookup or printing
 * become the returned message, while exceptions while drawing are only logged.
 */
using System;
using System.Drawing;
using System.Drawing.Printing;
using System.IO;
using System.Windows.Forms;
using Drabezo.TorveNo.BusinessLayer;
using Drabezo.TorveNo.Logon;

namespace TorveNo
{
    /// <summary>
    /// Auto check-in ticket: prints a member card when checkin_auto_ticket_membercard_id is set,
    /// otherwise a ticket with the member data and the point's print text.
    /// </summary>
    internal static class CheckInAutoTicket
    {
        private const string FontName = "Segoe UI";

        /// <summary>Returns the print error message or null.</summary>
        public static string Print(ConnectedUser aUser, ClientSettings aSettings, ClientDisplay aPoint,
            Member aMember, CheckInResultType aResult)
        {
            // With no user or no member there is nothing to print, and this is reported as success
            // (null), the same as a completed print.
            if (aUser == null || aMember == null) return null;
            try
            {
                string lPrinter = string.Empty;
                // The printer name falls back to an empty string when settings are missing, the
                // property is null or its getter throws, so the lookup cannot abort the print.
                try { lPrinter = aSettings == null ? string.Empty : (aSettings.TicketPrinter ?? string.Empty); }
                catch { lPrinter = string.Empty; }

                int lMembercardId;
                // A parameter that is missing, blank, unreadable or not numeric sends control to
                // the plain ticket branch instead of the member card.
                if (TryNumber(Param(aUser, "checkin_auto_ticket_membercard_id"), out lMembercardId))
                {
                    // The card is skipped, and only logged, for a refused result or when the
                    // member has no subscription today; no error message is returned for this
                    // case.
                    if (!aResult.IsAccepted()
                        || !aMember.HasSubscription(DateTime.Today, 0, true))
                        DebugLog.Info("Will not print, invalid member status: " + aResult.ToString(), "CheckIn");
                    else
                        MemberCardPrint.PrintTo(aUser, lMembercardId,
                            MemberCardInfo.For(aMember, null, true), lPrinter);
                }
                else
                {
                    string lPrintText = aPoint == null ? string.Empty : (aPoint.PrintText ?? string.Empty);
                    // The lambda captures the user, the member and the print text, so the page
                    // callback can draw them whenever the print code asks for the page.
                    CheckInTickets.Print(lPrinter, (sender, e) => RenderTicket(e.Graphics, aUser, aMember, lPrintText));
                }
                return null;
            }
            catch (Exception ex)
            {
                // Failures from either the card call or the ticket call end here, are logged and
                // are returned so the caller can show the message.
                DebugLog.Warn("PrintTickets: " + ex.Message, "CheckIn");
                return ex.Message;
            }
        }

        private static void RenderTicket(Graphics g, ConnectedUser aUser, Member aMember, string aPrintText)
        {
            try
            {
                using (Font lTitle = new Font(FontName, 12, FontStyle.Bold))
                using (Font lText = new Font(FontName, 8, FontStyle.Italic))
                using (StringFormat lFormat = new StringFormat())
                {
                    // The logo is optional. A missing file is skipped and the title is still drawn
                    // at x=60, which leaves room for the 50x50 logo box at (5,5).
                    string lLogo = ClientFolders.Content("logo_ticket.bmp");
                    if (File.Exists(lLogo))
                    {
                        using (Bitmap lImage = (Bitmap)ClubUtilities.ReadImageFromFile(lLogo))
                        {
                            if (lImage != null) g.DrawImage(lImage, new Rectangle(5, 5, 50, 50));
                        }
                    }
                    // The layout walks y down the page: title at 24, red rule at 64, member id at
                    // 84, mobile at 104, email at 124, subscription at 144 and date at 164. y is
                    // then 184, so any print text starts at 209.
                    float y = 24;
                    g.DrawString(aUser.CurrentClub == null ? string.Empty : (aUser.CurrentClub.Description ?? string.Empty),
                        lTitle, Brushes.Black, 60, y, lFormat);
                    y += 40;
                    g.DrawLine(Pens.Red, 5, y, 300, y);
                    y += 20;
                    g.DrawString(T.Get("lblMemberId") + " " + aMember.MemberId.ToString() + "  " + aMember.FullName,
                        lText, Brushes.Black, 5, y, lFormat);
                    y += 20;
                    g.DrawString(T.Get("lblMobile") + ": " + aMember.MobileNumber, lText, Brushes.Black, 5, y, lFormat);
                    y += 20;
                    g.DrawString(T.Get("lblEmail") + ": " + aMember.EmailAddress, lText, Brushes.Black, 5, y, lFormat);
                    y += 20;
                    g.DrawString(aMember.CurrentSub ?? string.Empty, lText, Brushes.Black, 5, y, lFormat);
                    y += 20;
                    // The printed time comes from aUser.Now, not from DateTime.Now.
                    g.DrawString(T.Get("lbldate") + ": " + aUser.Now.ToString("dd-MM-yyyy HH:mm"), lText, Brushes.Black, 5, y, lFormat);
                    y += 20;
                    if (!string.IsNullOrEmpty(aPrintText))
                    {
                        y += 25;
                        CheckInTickets.DrawSplit(g, aPrintText, lText, y, lFormat);
                    }
                }
            }
            catch (Exception ex)
            {
                // Drawing errors are logged and swallowed here, so they are not rethrown to the
                // printing code and do not become Print's returned message.
                DebugLog.Warn("PrintAutoTicket_PrintPage: " + ex.Message, "CheckIn");
            }
        }

        private static bool TryNumber(string aText, out int aValue)
        {
            aValue = 0;
            if (string.IsNullOrWhiteSpace(aText)) return false;
            // Integers are tried first with the invariant culture. Otherwise a decimal in the
            // current culture is accepted and rounded by Math.Round's default to-even rule, so
            // with a '.' separator "12.5" gives 12 and "13.5" gives 14. Values outside the int
            // range fail.
            if (int.TryParse(aText.Trim(), System.Globalization.NumberStyles.Integer,
                System.Globalization.CultureInfo.InvariantCulture, out aValue)) return true;
            double d;
            if (double.TryParse(aText.Trim(), System.Globalization.NumberStyles.Float,
                System.Globalization.CultureInfo.CurrentCulture, out d)
                && d >= int.MinValue && d <= int.MaxValue) { aValue = (int)Math.Round(d); return true; }
            return false;
        }

        private static string Param(ConnectedUser aUser, string aName)
        {
            // Club id 0 is passed when no club is selected. An exception or a null result becomes
            // an empty string, which TryNumber rejects.
            try { return aUser.GetParameterValue(aName, aUser.CurrentClub == null ? 0 : aUser.CurrentClub.Id) ?? string.Empty; }
            catch { return string.Empty; }
        }
    }
}
