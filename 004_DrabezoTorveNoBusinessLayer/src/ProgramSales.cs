using System;
using System.Collections.Generic;

namespace Drabezo.TorveNo.BusinessLayer
{
    /// <summary>
    /// A scheme that can be assigned to members as a bonus program.
    /// </summary>
    public class SellableProgram
    {
        public int Id { get; set; }
        public string Description { get; set; } = "";
        public int? Weeks { get; set; }
    }

    /// <summary>
    /// Links webshop articles and club membership types to workout schemes.
    /// When a member purchases such an article or a membership, the linked
    /// scheme is assigned to the member as a bonus workout schedule.
    /// </summary>
    public class ProgramSales : BusinessObject
    {
        /// <summary>
        /// Shown as author of schemes that were assigned automatically.
        /// </summary>
        public const string CreatedBy = "Webshop";

        public ProgramSales(ConnectedUser aConnectedUser)
        {
            ConnectedUser = aConnectedUser;
        }

        /// <summary>
        /// The templates that can be sold: templates which are neither
        /// archived nor inactive and have at least one exercise.
        /// </summary>
        public List<SellableProgram> GetSellablePrograms()
        {
            // Sorted by description for display; templates without exercises are left out because
            // they would give an empty program.
            var lResult = new List<SellableProgram>();
            using (var lConnection = ConnectedUser.GetConnection())
            using (var lCommand = new Microsoft.Data.SqlClient.SqlCommand(@"
SELECT s.scheme_id, s.description, s.weeks
FROM Fitness.STSCHEME s
WHERE ISNULL(s.archived, 0) = 0 AND ISNULL(s.active, 1) = 1
  AND EXISTS (SELECT 1 FROM Fitness.STSCHEMEEXERCISE x WHERE x.scheme_id = s.scheme_id)
ORDER BY s.description", lConnection))
            using (var lReader = lCommand.ExecuteReader())
            {
                while (lReader.Read())
                {
                    lResult.Add(new SellableProgram
                    {
                        Id = lReader.GetInt32(0),
                        Description = lReader.IsDBNull(1) ? "" : lReader.GetString(1),
                        Weeks = lReader.IsDBNull(2) ? (int?)null : lReader.GetInt32(2),
                    });
                }
            }
            return lResult;
        }

        /// <summary>
        /// The scheme linked to an article, or null when not (yet) available.
        /// </summary>
        public int? GetArticleProgram(int aPosItemId)
        {
            return GetScheme("Pos.STPOSITEM", "item_id", aPosItemId);
        }

        /// <summary>
        /// The scheme linked to a membership type, or null when not (yet) available.
        /// </summary>
        public int? GetMembershipProgram(int aSubId)
        {
            return GetScheme("Member.STSUB", "sub_id", aSubId);
        }

        public void SetArticleProgram(int aPosItemId, int? aSchemeId)
        {
            SetScheme("Pos.STPOSITEM", "item_id", aPosItemId, aSchemeId);
        }

        public void SetMembershipProgram(int aSubId, int? aSchemeId)
        {
            SetScheme("Member.STSUB", "sub_id", aSubId, aSchemeId);
        }

        /// <summary>
        /// Assigns the program of a webshop article, starting today.
        /// </summary>
        /// <returns>The memberscheme id of the new assignment, or null.</returns>
        public int? AssignForArticle(Member aMember, int aPosItemId)
        {
            // Article programs always start today.
            return Assign(aMember, () => GetArticleProgram(aPosItemId), ConnectedUser.Now.Date,
                $"article {aPosItemId}");
        }

        /// <summary>
        /// Assigns the program of a membership type, valid from the given date
        /// when the membership is still in the future at purchase time.
        /// </summary>
        /// <returns>The memberscheme id of the new assignment, or null.</returns>
        public int? AssignForMembership(Member aMember, int aSubId, DateTime? aStartDate)
        {
            // A membership program starts on the membership start date, or today when none is
            // given; only the date part is used.
            return Assign(aMember, () => GetMembershipProgram(aSubId),
                (aStartDate ?? ConnectedUser.Now).Date, $"membership type {aSubId}");
        }

        private int? Assign(Member aMember, Func<int?> aScheme, DateTime aStart, string aSource)
        {
            try
            {
                // Coaching is required: without the coach module no program
                // is assigned.
                if (aMember == null || aMember.Owner == null || !aMember.Owner.CoachEnabled)
                {
                    return null;
                }
                // The link is only looked up after the coach check, so members without the coach
                // module cause no query.
                int? lSchemeId = aScheme();
                if (!lSchemeId.HasValue || lSchemeId.Value <= 0)
                {
                    return null;
                }
                var lScheme = new Scheme(ConnectedUser, lSchemeId.Value);
                if (lScheme.Archived || lScheme.Exercises == null || lScheme.Exercises.Count == 0)
                {
                    // A link to a template that is archived or empty is logged as a warning and
                    // skipped, not thrown.
                    ConnectedUser.InsertLoggingWarning($"Webshop program not assigned to member {aMember.MemberId}: template {lSchemeId} of {aSource} is archived or has no exercises", nameof(Assign));
                    return null;
                }
                // The same program must not be assigned twice while it is
                // still valid.
                if (aMember.Schemes.SchemeList.Exists(s => s.SourceSchemeId == lSchemeId.Value
                    && !s.Archived && (!s.HasValidUntil || s.ValidUntil.Date >= aStart)))
                {
                    return null;
                }

                int lResult = aMember.Schemes.AddScheme(
                    aSchemeId: lSchemeId.Value,
                    aCreatedBy: CreatedBy,
                    empid: lScheme.EmployeeId,
                    aValidFrom: aStart);
                // The member's token cache is refreshed so the new program can be seen right away.
                aMember.RefreshTokenCaching();
                return lResult;
            }
            catch (Exception e)
            {
                // Every failure is logged and gives null, so a purchase never fails because of the
                // program assignment.
                ConnectedUser.InsertLoggingError(e, false, nameof(Assign), $"Webshop program of {aSource} for member {aMember?.MemberId}");
                return null;
            }
        }

        private int? GetScheme(string aTable, string aKey, int aId)
        {
            // The query only runs when the table has a scheme_id column; otherwise ExecuteScalar
            // returns null and so does this method.
            string lSql = @"
IF COL_LENGTH('" + aTable + @"', 'scheme_id') IS NOT NULL
    EXEC sp_executesql N'SELECT scheme_id FROM " + aTable + @" WHERE " + aKey + @" = @id', N'@id int', @id;";
            using (var lConnection = ConnectedUser.GetConnection())
            using (var lCommand = new Microsoft.Data.SqlClient.SqlCommand(lSql, lConnection))
            {
                lCommand.Parameters.AddWithValue("@id", aId);
                object lValue = lCommand.ExecuteScalar();
                return lValue == null || lValue == DBNull.Value ? (int?)null : Convert.ToInt32(lValue);
            }
        }

        private void SetScheme(string aTable, string aKey, int aId, int? aSchemeId)
        {
            string lSql = @"
IF COL_LENGTH('" + aTable + @"', 'scheme_id') IS NOT NULL
    EXEC sp_executesql N'UPDATE " + aTable + @" SET scheme_id = @scheme_id WHERE " + aKey + @" = @id', N'@id int, @scheme_id int', @id, @scheme_id;";
            using (var lConnection = ConnectedUser.GetConnection())
            using (var lCommand = new Microsoft.Data.SqlClient.SqlCommand(lSql, lConnection))
            {
                lCommand.Parameters.AddWithValue("@id", aId);
                // Zero, negative or null scheme ids remove the link by storing NULL.
                lCommand.Parameters.AddWithValue("@scheme_id", aSchemeId.HasValue && aSchemeId.Value > 0 ? (object)aSchemeId.Value : DBNull.Value);
                lCommand.ExecuteNonQuery();
            }
        }
    }
}
