/*
 * Finds a customer's own database through registry rows read over an administrative connection,
 * and turns the first usable row into a connection that can be opened. FindByDatabase fetches rows
 * whose info_7 equals the requested name and whose info_6 is filled. It puts rows on the wanted
 * server first and asks Build for each row until one yields a CustomerClub. Open then creates a
 * ConnectedUser from that club's connection string and can probe it. Failures in either step are
 * logged through the administrative connection and returned as null.
 */
using System;
using System.Collections.Generic;
using static Drabezo.TorveNo.DataLayer.DLMember;
using Microsoft.Data.SqlClient;

namespace Drabezo.TorveNo.BusinessLayer
{
    /// <summary>Vindt een klantdatabase via de gecentraliseerde registry (tabel member).</summary>
    public class CustomerRegistry
    {
        private readonly ConnectedUser ConnectedUser;   // de beheer-verbinding (registry-eigenaar)

        public CustomerRegistry(ConnectedUser aConnectedUser)
        {
            ConnectedUser = aConnectedUser;
        }

        /// <summary>Zoekt een klant op databasenaam en geeft een gereed te openen CustomerClub terug.
        /// Is aDatabaseServer opgegeven dan komen klanten op die server eerst aan de beurt.</summary>
        public CustomerClub FindByDatabase(string aDatabaseName, string aDatabaseServer = "")
        {
            if (string.IsNullOrWhiteSpace(aDatabaseName))
            {
                return null;
            }
            try
            {
                string aName = aDatabaseName.Trim();
                // The name is trimmed and each single quote is doubled before it goes into the SQL
                // literal, so O'Brien becomes 'O''Brien'.
                string aWhere = "ISNULL(info_6, '') <> '' AND info_7 = '" + aName.Replace("'", "''") + "'";   // info_7 = databasenaam
                STMEMBERRow[] aMembers = ConnectedUser.MemberFactory.GetMembers(aWhere, "member_id, name, info_6", 0);

                List<STMEMBERRow> aCandidates = new List<STMEMBERRow>();
                foreach (STMEMBERRow aMember in aMembers)
                {
                    // Server matches are inserted at the front, so among themselves they end up in
                    // reverse query order while the other rows keep their order. Rows A (match),
                    // B, C (match) become C, A, B. Without aDatabaseServer the query order is
                    // kept.
                    if (!string.IsNullOrWhiteSpace(aDatabaseServer) && !aMember.Isinfo_6Null() && SameServer(aMember.info_6, aDatabaseServer))
                    {
                        aCandidates.Insert(0, aMember);   // server-match eerst
                    }
                    else
                    {
                        aCandidates.Add(aMember);
                    }
                }
                // The first row that Build accepts wins. Rows with missing or short fields are
                // skipped and do not end the search.
                foreach (STMEMBERRow aMember in aCandidates)
                {
                    CustomerClub aClub = Build(aMember.member_id);
                    if (aClub != null)
                    {
                        return aClub;
                    }
                }
                return null;
            }
            catch (Exception ex)
            {
                // Any exception, including one from the query, is logged and reported as null.
                // Callers therefore get the same result as for an unknown name.
                ConnectedUser.InsertLoggingError(ex, "CustomerRegistry.FindByDatabase(" + aDatabaseName + ")");
                return null;
            }
        }

        /// <summary>Opent de gevonden klant. Met aVerify wordt snel gecontroleerd dat de
        /// klant-database opent.</summary>
        public ConnectedUser Open(CustomerClub aClub, string aApplicationName = "TorveNo support", bool aVerify = true)
        {
            if (aClub == null || string.IsNullOrEmpty(aClub.ConnectionString))
            {
                return null;
            }
            try
            {
                ConnectedUser aConnection = new ConnectedUser(aClub.ConnectionString, aApplicationName);
                if (aVerify)
                {
                    // The property is read only so that it runs a query. If the query throws, the
                    // catch below logs the error and returns null instead of a connection that
                    // cannot reach its database.
                    _ = aConnection.Clubs.GetFirstActiveClub;   // breekt af als deze verbinding niet werkt
                }
                return aConnection;
            }
            catch (Exception ex)
            {
                ConnectedUser.InsertLoggingError(ex, "CustomerRegistry.Open(" + aClub.Name + ")");
                return null;
            }
        }

        // Bouwt de verbinding uit de registry-rij:
        // info_1 = klant-loginnaam, info_2 = klant-wachtwoord,
        // info_6 = klant-database-server, info_7 = klant-databasenaam
        private CustomerClub Build(int aMemberId)
        {
            Member aMember = new Member(ConnectedUser, aMemberId);
            // A row needs a login and a password of at least five characters each, plus a
            // non-empty server and database name. Otherwise null lets FindByDatabase try the next
            // candidate.
            if (aMember.Info1.Length < 5 || aMember.Info2.Length < 5
                || aMember.Info6.Length == 0 || aMember.Info7.Length == 0)
            {
                return null;
            }
            // Trailing backslashes are removed from the server name. Encryption is mandatory and
            // the server certificate must validate. PersistSecurityInfo false keeps the password
            // out of the connection string that an open connection reports.
            SqlConnectionStringBuilder csb = new SqlConnectionStringBuilder
            {
                DataSource = aMember.Info6.TrimEnd('\\'),
                InitialCatalog = aMember.Info7,
                UserID = aMember.Info1,
                Password = aMember.Info2,
                PersistSecurityInfo = false,
                MultipleActiveResultSets = false,
                Encrypt = SqlConnectionEncryptOption.Mandatory,
                TrustServerCertificate = false,
                ConnectTimeout = 30,
                ApplicationName = "TorveNo support"
            };
            return new CustomerClub
            {
                Id = aMember.Id,
                Name = aMember.Name.Trim(),
                ConnectionString = csb.ConnectionString
            };
        }

        /// <summary>
        /// Both values are trimmed, stripped of trailing backslashes and compared
        /// case-insensitively. A registry value ending in a backslash therefore still matches the
        /// same server name typed in lower case.
        /// </summary>
        private static bool SameServer(string aRegistry, string aWanted)
        {
            string aR = (aRegistry ?? string.Empty).Trim().TrimEnd('\\');
            string aW = (aWanted ?? string.Empty).Trim().TrimEnd('\\');
            return string.Equals(aR, aW, StringComparison.OrdinalIgnoreCase);
        }
    }

    /// <summary>Een gevonden klant volgens de registry (info_7 = databasenaam).</summary>
    public class CustomerClub
    {
        public int Id { get; internal set; }
        public string Name { get; internal set; } = string.Empty;
        /// <summary>
        /// This is internal, so code outside this assembly cannot read the login details and must
        /// reach the database through CustomerRegistry.Open.
        /// </summary>
        internal string ConnectionString { get; set; } = string.Empty;   // server: info_6, database: info_7, login info_1, pw info_2
    }
}
