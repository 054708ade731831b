/*
 * Keeps an in-memory copy of the scheme table plus matching Scheme items. Refresh replaces both
 * under the shared Lock, and Contains, FindInData and GetList read them under the same Lock. An id
 * lookup that misses reloads once before giving up. The remaining methods query the database
 * directly with their own connections: counts per scheme, current assignments, a global text
 * search, and a static filtered search. The filtered search builds its WHERE clause from
 * parameters.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Globalization;
using System.Linq;
using Microsoft.Data.SqlClient;
using Drabezo.TorveNo.DataLayer;
using static Drabezo.TorveNo.DataLayer.DLFitness;
using Drabezo.TorveNo.DataLayer.DLFitnessTableAdapters;

namespace Drabezo.TorveNo.BusinessLayer
{
    public class Schemes : BaseEnumerable<Scheme>
    {
        public int mSchemeIdCreated;
        public Exception SchemeException;

        /// <summary>
        /// Replaced as a whole by Refresh, never edited in place by the code here. Readers take
        /// Lock so they see either the old table or the new one.
        /// </summary>
        private STSCHEMEDataTable mData;

        /// <summary>
        /// Get scheme data
        /// </summary>
        /// <param name="aWithBlank"></param>
        public STSCHEMEDataTable GetData(bool aWithBlank = false) => mData;
  
        /// <summary>
        /// True if the scheme list contains a scheme with given id
        /// </summary>
        /// <param name="aId">The scheme id</param>
        public bool Contains(int aId)
        {
            lock (Lock)
            {
                return mData.FindByscheme_id(aId) != null;
            }
        }

        /// <summary>
        /// Creates a new empty list of schemes
        /// </summary>
        /// <param name="aConnectedUser">The connected user</param>
        public Schemes(ConnectedUser aConnectedUser) : base(aConnectedUser)
        {
            // Loading in the constructor means mData is set before any other member can be called.
            Refresh();
        }

        /// <summary>
        /// Refresh the list of schemes with fresh data, discard all changes made to the current data
        /// </summary>
        public void Refresh()
        {
            using (var schemeAdapter = TableAdapters.SchemeTableAdapter)
            {
                // The database round trip runs outside the lock, so readers are blocked only while
                // the table is swapped and the items rebuilt.
                STSCHEMEDataTable tempData = schemeAdapter.GetData();
                lock (Lock)
                {
                    mData = tempData;
                    Items.Clear();
                    foreach (STSCHEMERow lRow in mData)
                    {
                        // Skipping Deleted rows matches FindInData, so Items and id lookups agree.
                        if (lRow.RowState != DataRowState.Deleted)
                        {
                            Items.Add(new Scheme(ConnectedUser, lRow));
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Find a specific scheme by id
        /// </summary>
        /// <param name="aId">The id</param>
        public Scheme FindById(int aId)
        {
            // A miss triggers a full reload, which also discards unsaved row changes. For example,
            // a scheme created in another session after this list loaded is found on the second
            // try. An id that does not exist always costs one reload and returns null.
            Scheme lScheme = FindInData(aId);
            if (lScheme == null)
            {
                Refresh();
                lScheme = FindInData(aId);
            }
            return lScheme;
        }

        private Scheme FindInData(int aId)
        {
            lock (Lock)
            {
                // This is a linear scan over all rows, skipping Deleted ones, and each call
                // returns a new Scheme instance.
                foreach (STSCHEMERow lRow in mData.Rows)
                {
                    if (lRow.RowState != DataRowState.Deleted && lRow.scheme_id == aId)
                    {
                        // Each call wraps the row in a new Scheme, so two lookups of the same id
                        // give two distinct objects over one row.
                        return new Scheme(ConnectedUser, lRow);
                    }
                }
                return null;
            }
        }

        public List<Scheme> GetList()
        {
            lock (Lock)
            {
                // Copies under the lock, so callers can enumerate the result while a Refresh
                // rebuilds Items.
                return Items.ToList();
            }
        }

        /// <summary>
        /// Number of distinct days and number of exercises per scheme.
        /// </summary>
        public Dictionary<int, MemberSchemes.SchemeCounts> GetCountsByScheme(IEnumerable<int> aSchemeIds)
        {
            Dictionary<int, MemberSchemes.SchemeCounts> lCounts = new Dictionary<int, MemberSchemes.SchemeCounts>();
            // Null or empty input returns an empty dictionary without opening a connection.
            // Duplicates are removed first, so {3, 3, 7} becomes "3,7" in the IN list.
            List<int> idList = (aSchemeIds?.Distinct().ToList()) ?? new List<int>();
            if (idList.Count == 0)
            {
                return lCounts;
            }
            string lIds = string.Join(",", idList);
            using (SqlConnection lConnection = ConnectedUser.GetConnection())
            {
                // Day count is the number of distinct program_sequence_no values and exercise
                // count is all rows. A scheme with no exercise rows gets no entry in the result.
                using (SqlCommand lCommand = new SqlCommand(
                    "SELECT scheme_id, COUNT(DISTINCT program_sequence_no), COUNT(*) FROM Fitness.STSCHEMEEXERCISE " +
                    "WHERE scheme_id IN (" + lIds + ") GROUP BY scheme_id", lConnection))
                {
                    using (SqlDataReader lReader = lCommand.ExecuteReader())
                    {
                        while (lReader.Read())
                        {
                            // One row comes back per scheme_id because of GROUP BY, so the indexer
                            // never overwrites an earlier entry.
                            lCounts[lReader.GetInt32(0)] = new MemberSchemes.SchemeCounts
                            {
                                DayCount = lReader.GetInt32(1),
                                ExerciseCount = lReader.GetInt32(2)
                            };
                        }
                        return lCounts;
                    }
                }
            }
        }

        /// <summary>
        /// Current assignment per scheme for the names card.
        /// </summary>
        public Dictionary<int, int> GetAssignedMemberCounts(IEnumerable<int> aSchemeIds)
        {
            Dictionary<int, int> lCounts = new Dictionary<int, int>();
            // Same input handling as GetCountsByScheme: null or empty returns an empty dictionary,
            // and duplicates are dropped.
            List<int> idList = (aSchemeIds?.Distinct().ToList()) ?? new List<int>();
            if (idList.Count == 0)
            {
                return lCounts;
            }
            string lIds = string.Join(",", idList);
            using (SqlConnection lConnection = ConnectedUser.GetConnection())
            {
                // Only non-archived member-scheme rows count, keyed by the scheme they were copied
                // from. Schemes with no current assignment are absent rather than zero.
                using (SqlCommand lCommand = new SqlCommand(
                    "SELECT source_scheme_id, COUNT(*) FROM Fitness.STMEMBERSCHEME " +
                    "WHERE archived = 0 AND source_scheme_id IN (" + lIds + ") GROUP BY source_scheme_id", lConnection))
                {
                    using (SqlDataReader lReader = lCommand.ExecuteReader())
                    {
                        while (lReader.Read())
                        {
                            lCounts[lReader.GetInt32(0)] = lReader.GetInt32(1);
                        }
                        return lCounts;
                    }
                }
            }
        }

        /// <summary>
        /// Who currently has this exact workout assigned (non-archived
        /// member-scheme rows whose source is this scheme), newest first.
        /// </summary>
        public List<(int MemberId, int MemberSchemeId, DateTime? CreatedOn)> GetAssignedMembers(int aSchemeId)
        {
            // An unknown id or a scheme with no current assignment yields an empty list.
            List<(int, int, DateTime?)> lList = new List<(int, int, DateTime?)>();
            using (SqlConnection lConnection = ConnectedUser.GetConnection())
            {
                using (SqlCommand lCommand = new SqlCommand(
                    "SELECT member_id, memberscheme_id, created_on FROM Fitness.STMEMBERSCHEME " +
                    "WHERE source_scheme_id = @id AND archived = 0 ORDER BY created_on DESC", lConnection))
                {
                    lCommand.Parameters.AddWithValue("@id", aSchemeId);
                    using (SqlDataReader lReader = lCommand.ExecuteReader())
                    {
                        while (lReader.Read())
                        {
                            // A NULL created_on becomes null instead of throwing from GetDateTime.
                            lList.Add((lReader.GetInt32(0), lReader.GetInt32(1),
                                lReader.IsDBNull(2) ? (DateTime?)null : lReader.GetDateTime(2)));
                        }
                        return lList;
                    }
                }
            }
        }

        /// <summary>
        /// Global search on schemes. Plain LIKE on the description
        /// column, case and accent insensitive; a numeric query also matches the id.
        /// </summary>
        public List<SearchHit> SearchForGlobal(string aQuery, int aLimit)
        {
            List<SearchHit> lOut = new List<SearchHit>();
            // Null, empty or whitespace-only queries return no hits without touching the database.
            if (string.IsNullOrWhiteSpace(aQuery))
            {
                return lOut;
            }

            List<SqlParameter> lParams = new List<SqlParameter>
            {
                new SqlParameter("@query", SqlDbType.NVarChar, 4000) { Value = aQuery.Trim() }
            };

            // The collation is applied to both sides, so matching ignores case and accents
            // whatever the column's own collation is.
            string lWhere = "description COLLATE Latin1_General_CI_AI LIKE '%' + @query + '%' COLLATE Latin1_General_CI_AI";
            int lId;
            // A numeric query also matches by id. For example, " 12 " trims to "12", which returns
            // scheme 12 plus every description containing "12".
            if (int.TryParse(aQuery.Trim(), out lId))
            {
                lWhere += " OR scheme_id = @id";
                lParams.Add(new SqlParameter("@id", SqlDbType.Int) { Value = lId });
            }

            using (SqlConnection lConnection = ConnectedUser.GetConnection())
            using (DLSchemeSearch lSearch = new DLSchemeSearch(lConnection))
            {
                STSCHEMEDataTable lData = new STSCHEMEDataTable();
                // The WHERE text is wrapped in parentheses so the optional OR on scheme_id stays
                // grouped before ORDER BY.
                lSearch.FillByParms("WHERE (" + lWhere + ") ORDER BY description", lData, lParams.ToArray());
                foreach (STSCHEMERow lRow in lData)
                {
                    // The limit is applied while copying rows, after all matches are fetched. A
                    // limit of zero or less returns an empty list.
                    if (lOut.Count >= aLimit)
                    {
                        break;
                    }
                    lOut.Add(new SearchHit
                    {
                        Id = lRow.scheme_id.ToString(),
                        Title = lRow.IsNull(lData.descriptionColumn) ? "" : lRow.description,
                        Subtitle = "Workout"
                    });
                }
                return lOut;
            }
        }

        /// <summary>
        /// Filtered query on schemes. Each id filter is a comma separated list
        /// of numeric values; rows with 0 always match the filter.
        /// </summary>
        public static List<Scheme> Search(ConnectedUser aConnectedUser, string aName, string aGroupIds, string aLevels,
            bool aFavoriteOnly)
        {
            List<SqlParameter> lParams = new List<SqlParameter>();
            // The always-true start lets every optional filter be appended with a leading AND.
            string lWhere = "WHERE 1 = 1 ";
            if (!string.IsNullOrWhiteSpace(aName))
            {
                lWhere += " AND (description COLLATE Latin1_General_CI_AI LIKE '%' + @name + '%' COLLATE Latin1_General_CI_AI) ";
                lParams.Add(new SqlParameter("@name", SqlDbType.NVarChar, 4000) { Value = aName.Trim() });
            }
            // An invalid value in either id list throws ArgumentException here, before any
            // connection is opened.
            lWhere += BuildIdInFilter("level", "@level", aLevels, lParams);
            lWhere += BuildIdInFilter("group_id", "@group", aGroupIds, lParams);
            if (aFavoriteOnly)
            {
                lWhere += " AND favorite = 1";
            }
            lWhere += " ORDER BY description";

            using (SqlConnection lConnection = aConnectedUser.GetConnection())
            using (DLSchemeSearch lSearch = new DLSchemeSearch(lConnection))
            {
                STSCHEMEDataTable lData = new STSCHEMEDataTable();
                lSearch.FillByParms(lWhere, lData, lParams.ToArray());
                List<Scheme> lList = new List<Scheme>();
                foreach (STSCHEMERow lRow in lData)
                {
                    // Results are returned only and are not stored in any Schemes instance, since
                    // this method is static.
                    lList.Add(new Scheme(aConnectedUser, lRow));
                }
                return lList;
            }
        }

        private static string BuildIdInFilter(string aColumn, string aParameterPrefix, string aIdList,
            List<SqlParameter> aParameters)
        {
            if (string.IsNullOrWhiteSpace(aIdList))
            {
                return "";
            }

            List<string> lParameterNames = new List<string>();
            foreach (string lRawValue in aIdList.Split(','))
            {
                string lValue = lRawValue.Trim();
                if (lValue.Length == 0)
                {
                    continue;
                }
                // Parsing uses the invariant culture with NumberStyles.Integer, so a leading sign
                // is accepted but thousands separators and decimals cause the exception.
                if (!int.TryParse(lValue, NumberStyles.Integer, CultureInfo.InvariantCulture, out int lNumber))
                {
                    throw new ArgumentException("Invalid " + aColumn + " filter value.", nameof(aIdList));
                }
                // The suffix comes from the number of accepted values, so names stay contiguous
                // when blank entries are skipped.
                string lParameterName = aParameterPrefix + lParameterNames.Count;
                lParameterNames.Add(lParameterName);
                aParameters.Add(new SqlParameter(lParameterName, SqlDbType.Int) { Value = lNumber });
            }
            if (lParameterNames.Count == 0)
            {
                return "";
            }
            // The extra 0 means rows whose column is 0 match every non-empty filter on that
            // column.
            return " AND " + aColumn + " IN (" + string.Join(", ", lParameterNames) + ", 0) ";
        }
    }
}
