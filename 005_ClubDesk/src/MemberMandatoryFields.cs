/*
 * Decides whether a member's e-mail address is required and asks for one when it is. EmailRequired
 * reads a club parameter and looks at one position in it. CheckEmail validates a typed address and
 * is passed to the input dialogs as their check. TryAskEmail asks for an address without storing
 * it, and EnsureEmail asks for one and saves it on an existing member. A missing user, a failed
 * parameter read or a code that is too short all count as not required.
 */
using System;
using System.Windows;
using Drabezo.TorveNo.BusinessLayer;

namespace Club_Desk
{
    /// <summary>
    /// Verplichte ledengegevens uit de clubparameter member_mandatory_fields: een reeks cijfers, een '1' op de
    /// positie van een veld maakt dat veld verplicht.
    /// </summary>
    internal static class MemberMandatoryFields
    {
        /// <summary>Positie van het e-mailveld in die reeks.</summary>
        private const Int32 EmailPos = 3;

        public static Boolean EmailRequired(ConnectedUser cu, Int32 clubId)
        {
            if (cu == null)
            {
                return false;
            }
            try
            {
                String lCode = cu.GetParameterValue("member_mandatory_fields", clubId) ?? String.Empty;
                // Position 3 is zero-based, so it is the fourth digit: "0001" requires an e-mail,
                // while "0010" and "000" do not.
                return lCode.Length > EmailPos && lCode[EmailPos] == '1';
            }
            catch (Exception lEx)
            {
                DebugLog.Warn("member_mandatory_fields lezen mislukt: " + lEx.Message, "Member");
                return false;
            }
        }

        /// <summary>null = ok, anders de melding.</summary>
        public static String CheckEmail(ConnectedUser cu, Int32 clubId, String email)
        {
            email = (email ?? String.Empty).Trim();
            if (email.Length == 0)
            {
                // Blank input is accepted unless the club requires an address; the returned text
                // is the message for the user.
                return EmailRequired(cu, clubId) ? T.Get("msgEmailRequired") : null;
            }
            return ClubUtilities.IsValidEmail(email) ? null : T.Get("msgEmailAddressNotValid");
        }

        /// <summary>Vraagt een e-mailadres als dat verplicht is. false = weggeklikt, geen actie. hostEmail: een geldig
        /// adres wordt als extra keuze aangeboden.</summary>
        public static Boolean TryAskEmail(Window owner, ConnectedUser cu, Int32 clubId, out String email, String hostEmail = null)
        {
            email = String.Empty;
            if (!EmailRequired(cu, clubId))
            {
                // When an address is not required, this returns true with an empty address and
                // shows no dialog.
                return true;
            }
            hostEmail = (hostEmail ?? String.Empty).Trim();
            // The host address is offered only when it is valid itself, so the extra choice cannot
            // supply an invalid address.
            Boolean lHasHost = hostEmail.Length > 0 && ClubUtilities.IsValidEmail(hostEmail);
            TextInputWindow lWindow = new TextInputWindow(
                T.Get("lblEMailAddress"), String.Empty, v => CheckEmail(cu, clubId, v),
                null, false,
                lHasHost ? T.Get("lblSameEmailAsHost") : null,
                lHasHost ? hostEmail : null)
            { Owner = owner };
            if (lWindow.ShowDialog() != true)
            {
                return false;
            }
            email = lWindow.Value;
            return true;
        }

        /// <summary>Vraagt een ontbrekend verplicht e-mailadres en slaat het op bij het lid. false = weggeklikt,
        /// niets opgeslagen.</summary>
        public static Boolean EnsureEmail(Window owner, ConnectedUser cu, Int32 clubId, Member member, String name)
        {
            if (member == null || !EmailRequired(cu, clubId))
            {
                return true;
            }
            // A member who already has any non-blank address is not asked, even if that address
            // would fail CheckEmail.
            if (!String.IsNullOrWhiteSpace(member.EmailAddress))
            {
                return true;
            }
            TextInputWindow lWindow = new TextInputWindow(
                T.Get("lblEMailAddress") + (String.IsNullOrWhiteSpace(name) ? String.Empty : " · " + name.Trim()),
                String.Empty, v => CheckEmail(cu, clubId, v), null, false, null, null)
            { Owner = owner };
            if (lWindow.ShowDialog() != true)
            {
                return false;
            }
            try
            {
                // A failed save is only logged; the method still returns true, so check-in goes
                // on.
                member.UpdateEmailAddress((lWindow.Value ?? String.Empty).Trim(), cu.CurrentEmployee?.FullName ?? String.Empty);
            }
            catch (Exception lEx)
            {
                DebugLog.Warn("e-mailadres bewaren bij check-in mislukt (lid " + member.MemberId + "): " + lEx.Message, "Member");
            }
            return true;
        }
    }
}
