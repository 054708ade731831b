/*
 * Stores at most one profile requirement per club action in Member.STACTIONREQUIREMENT and checks
 * members against it when the action is sold. The requirement names one member field: the zip
 * code, the street address, or an additional member data field written as the prefix plus its
 * number. A zip requirement may also carry a list of allowed codes. Get reads a requirement, Save
 * replaces it, and Copy passes one from Get to Save. Refusal uses ValueOf, FieldCaption and
 * ZipAllowed to turn a requirement into a translated reason or null. Zip lists are made uppercase
 * and space-free on save by Entries and Compact, and are parsed again when checked.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Data.SqlClient;

namespace Drabezo.TorveNo.BusinessLayer
{
    public class ActionRequirements : BusinessObject
    {
        /// <summary>
        /// These are the values stored in required_field; an additional member data field is stored
        /// as FieldExtraPrefix followed by its id, so "info_7" means field 7.
        /// </summary>
        public const string FieldZip = "zip";
        public const string FieldAddress = "street";
        public const string FieldExtraPrefix = "info_";

        public ActionRequirements(ConnectedUser aConnectedUser)
        {
            ConnectedUser = aConnectedUser;
        }

        // Null when the action has none.
        public ActionRequirement Get(int aActionId)
        {
            // When the table is missing, every action reads as having no requirement instead of
            // failing.
            if (!TableExists())
                return null;

            using (SqlConnection con = new SqlConnection(ConnectedUser.ConnectionString))
            using (SqlCommand cmd = new SqlCommand("SELECT required_field, allowed_zipcodes FROM Member.STACTIONREQUIREMENT WHERE action_id = @id", con))
            {
                cmd.CommandTimeout = 30;
                cmd.Parameters.AddWithValue("@id", aActionId);
                con.Open();
                using (SqlDataReader r = cmd.ExecuteReader())
                {
                    // Only the first matching row is read.
                    if (!r.Read())
                        return null;
                    ActionRequirement lResult = new ActionRequirement
                    {
                        Field = r.IsDBNull(0) ? string.Empty : r.GetString(0).Trim(),
                        AllowedZipCodes = r.IsDBNull(1) ? string.Empty : r.GetString(1).Trim()
                    };
                    // A stored row whose field is blank after trimming counts as no requirement.
                    return lResult.Field.Length == 0 ? null : lResult;
                }
            }
        }

        // Empty field removes the requirement.
        public void Save(int aActionId, string aField, string aAllowedZipCodes, string aBy)
        {
            // Unlike Get, which reports no requirement when the table is missing, Save throws, so
            // a requirement is never dropped without notice.
            if (!TableExists())
                throw new InvalidOperationException("Member.STACTIONREQUIREMENT does not exist yet: restart the site so the database is upgraded.");

            string lField = (aField ?? string.Empty).Trim();
            // The batch first removes any existing row for the action and inserts a new one only
            // when the field is non-empty, so an action keeps at most one row written by Save.
            using (SqlConnection con = new SqlConnection(ConnectedUser.ConnectionString))
            using (SqlCommand cmd = new SqlCommand(@"
            DELETE FROM Member.STACTIONREQUIREMENT WHERE action_id = @id;
            IF @field <> N''
                INSERT INTO Member.STACTIONREQUIREMENT (action_id, required_field, allowed_zipcodes, modified_on, modified_by)
                VALUES (@id, @field, NULLIF(@zips, N''), @now, @by);", con))
            {
                cmd.CommandTimeout = 30;
                cmd.Parameters.AddWithValue("@id", aActionId);
                cmd.Parameters.AddWithValue("@field", lField);
                // The allowed list is kept only for the zip field, and an empty list is stored as
                // NULL; for example " 1000 ; sw11 1aa,1000" is stored as "1000" and "SW111AA" on
                // separate lines.
                cmd.Parameters.AddWithValue("@zips", lField == ActionRequirements.FieldZip ? NormalizeZipList(aAllowedZipCodes) : string.Empty);
                cmd.Parameters.AddWithValue("@now", ConnectedUser.Now);
                // The editor name is kept to at most 100 characters.
                cmd.Parameters.AddWithValue("@by", Cut(aBy ?? string.Empty, 100));
                con.Open();
                cmd.ExecuteNonQuery();
            }
        }

        public void Copy(int aFromActionId, int aToActionId, string aBy)
        {
            ActionRequirement lFrom = Get(aFromActionId);
            // When the source action has no requirement, the target is left as it is rather than
            // cleared.
            if (lFrom != null)
                Save(aToActionId, lFrom.Field, lFrom.AllowedZipCodes, aBy);
        }

        // Null when the member may be sold the action, else the reason in the user's language.
        public string Refusal(ClubAction aAction, Member aMember)
        {
            // A missing action or member never produces a refusal.
            if (aAction == null || aMember == null)
                return null;
            ActionRequirement lRequirement = Get(aAction.Id);
            if (lRequirement == null)
                return null;

            // An additional member data field switched off for this club asks nothing: members
            // are judged on the fields that are still in use.
            int lFieldId;
            // This applies only when the suffix after the prefix parses as an integer.
            if (lRequirement.Field.StartsWith(ActionRequirements.FieldExtraPrefix, StringComparison.Ordinal) &&
                int.TryParse(lRequirement.Field.Substring(ActionRequirements.FieldExtraPrefix.Length), out lFieldId) &&
                ConnectedUser.MemberFieldInactive(lFieldId, aMember.OwnerId))
                return null;

            string lValue = ActionRequirements.ValueOf(aMember, lRequirement.Field);
            // The translated text has its {0} replaced by the quoted caption from FieldCaption.
            if (lValue.Length == 0)
                return Translate("msgPromocodeNeedsProfileField").Replace("{0}", FieldCaption(lRequirement.Field, aMember.OwnerId));
            // An empty allowed list accepts any non-empty zip code; the list is only checked for
            // the zip field.
            if (lRequirement.Field == ActionRequirements.FieldZip &&
                lRequirement.AllowedZipCodes.Length > 0 &&
                !ActionRequirements.ZipAllowed(lValue, lRequirement.AllowedZipCodes))
                return Translate("msgPromocodeZipNotAllowed");
            return null;
        }

        public static string ValueOf(Member aMember, string aField)
        {
            // Any other field name, including the prefix with a non-numeric suffix, yields an
            // empty string, so Refusal reports it as a missing value.
            if (aField == ActionRequirements.FieldZip)
                return aMember.Zip;
            if (aField == ActionRequirements.FieldAddress)
                return aMember.AddressLine;
            int lFieldId;
            if (aField.StartsWith(ActionRequirements.FieldExtraPrefix, StringComparison.Ordinal) &&
                int.TryParse(aField.Substring(ActionRequirements.FieldExtraPrefix.Length), out lFieldId))
                return aMember.ExtraFieldValue(lFieldId);
            return string.Empty;
        }

        // «'Label'» in the user's language (the club's own name overrides the built-in one).
        public string FieldCaption(string aField, int aOwnerId)
        {
            // The raw field name is the fallback caption when no translation or club parameter
            // applies.
            string lName = aField;
            if (aField == ActionRequirements.FieldZip)
                lName = Translate("lblPostalCode");
            else if (aField == ActionRequirements.FieldAddress)
                lName = Translate("lbladdress");
            else if (aField.StartsWith(ActionRequirements.FieldExtraPrefix, StringComparison.Ordinal))
            {
                string lId = aField.Substring(ActionRequirements.FieldExtraPrefix.Length);
                // For "info_7" this reads "member_fields_7_text" for the member's owner first,
                // then for owner 0 when the owner's value is blank.
                string lParameter = GetParameterValue("member_fields_" + lId + "_text", aOwnerId);
                if (string.IsNullOrWhiteSpace(lParameter))
                    lParameter = GetParameterValue("member_fields_" + lId + "_text", 0);
                if (!string.IsNullOrWhiteSpace(lParameter))
                    lName = lParameter.Trim();
            }
            return "'" + lName + "'";
        }

        // Tokens separated by , ; newline or tab:
        //   1000            a single zip code
        //   1000-1100       an inclusive range of zip codes
        //   SW1,SW11 1AA    exact values, compared without spaces
        public static bool ZipAllowed(string aZip, string aList)
        {
            // The zip is compacted the same way as the list tokens, so a member's "sw11 1aa"
            // matches the stored token "SW111AA".
            string lZip = Compact(aZip);
            if (lZip.Length == 0)
                return false;
            foreach (string lToken in Entries(aList))
            {
                int lDash = lToken.IndexOf('-');
                int lMin, lMax;
                // A token counts as a range only if its dash is not the first character and both
                // sides parse as integers; the bounds may come in either order, so "1100-1000"
                // acts like "1000-1100". For example, "1050" lies in that range, while "SW1"
                // cannot parse and skips to the next token. A token such as "SW1-2" is not a range
                // and falls through to the exact comparison.
                if (lDash > 0 && int.TryParse(lToken.Substring(0, lDash), out lMin) && int.TryParse(lToken.Substring(lDash + 1), out lMax))
                {
                    int lValue;
                    if (!int.TryParse(lZip, out lValue) || lValue < Math.Min(lMin, lMax) || lValue > Math.Max(lMin, lMax))
                        continue;
                    return true;
                }
                if (string.Equals(lToken, lZip, StringComparison.OrdinalIgnoreCase))
                    return true;
            }
            return false;
        }

        public static string NormalizeZipList(string aList)
        {
            // One token per line, duplicates dropped ignoring case; a token like "SW11 1AA" is kept
            // as one entry, without its space.
            return string.Join("\n", Entries(aList).Distinct(StringComparer.OrdinalIgnoreCase));
        }

        /// <summary>
        /// Tokens that compact to nothing, such as one made only of spaces, are dropped.
        /// </summary>
        private static IEnumerable<string> Entries(string aList)
        {
            // Spaces do not split, so a multi-part code like "SW11 1AA" stays one token.
            return (aList ?? string.Empty)
                .Split(new char[] { ',', ';', '\n', '\r', '\t' }, StringSplitOptions.RemoveEmptyEntries)
                .Select(Compact)
                .Where(e => e.Length > 0);
        }

        private static string Compact(string aValue)
        {
            // Removes every whitespace character and uppercases with invariant rules; null becomes
            // an empty string.
            return new string((aValue ?? string.Empty).Where(c => !Char.IsWhiteSpace(c)).ToArray()).ToUpperInvariant();
        }

        private static string Cut(string aValue, int aLength)
        {
            return aValue.Length <= aLength ? aValue : aValue.Substring(0, aLength);
        }

        private bool TableExists()
        {
            using (SqlConnection con = new SqlConnection(ConnectedUser.ConnectionString))
            using (SqlCommand cmd = new SqlCommand("SELECT OBJECT_ID('Member.STACTIONREQUIREMENT', 'U')", con))
            {
                cmd.CommandTimeout = 30;
                con.Open();
                object lResult = cmd.ExecuteScalar();
                return !(lResult == null || lResult is DBNull);
            }
        }
    }

    /// <summary>
    /// Holds one stored requirement as read by Get; AllowedZipCodes holds the normalized,
    /// newline-separated list, or an empty string.
    /// </summary>
    public class ActionRequirement
    {
        public string Field { get; set; } = string.Empty;
        public string AllowedZipCodes { get; set; } = string.Empty;
    }
}
