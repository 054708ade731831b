using System;
using System.Collections.Generic;
using System.Data;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using static Drabezo.TorveNo.BusinessLayer.BusinessModels;
using Drabezo.TorveNo.BusinessLayer.Integrations.Workstations;
using Microsoft.Data.SqlClient;
using Newtonsoft.Json;

namespace Drabezo.TorveNo.BusinessLayer
{
    /// <summary>
    /// The workstation register (General.STWORKSTATION) and its trail (General.STWORKSTATIONSESSION),
    /// and commands to a client through Core.
    /// </summary>
    public partial class ConnectedUser
    {
        private const string WorkstationColumns = "workstation_id, db_id, station, machine_id, club_id, company_name, client, access_mode, ask_first, windows_user, registered_on, last_seen_on";

        /// <summary>
        /// Records this workstation (database, computer name, machine id, club) in the register, or
        /// refreshes its last-seen time. With <paramref name="aForce"/> the client kind and club are
        /// written again even when the station is known.
        /// </summary>
        public Task RegisterWorkstation(int aClubId, string aClient, bool aForce = false)
        {
            string lDbId = UniqueDatabaseKey;
            string lStation = ComputerName ?? Environment.MachineName;
            string lCompany = string.Empty;
            try { lCompany = CurrentClub?.CompanyName ?? string.Empty; } catch { }
            return Task.Run(() =>
            {
                try
                {
                    WithConnection(cn =>
                    {
                        string lSql = aForce
                            ? "UPDATE General.STWORKSTATION SET machine_id = @machine, club_id = @club, company_name = @company, client = @client, windows_user = @user, last_seen_on = GETDATE() WHERE db_id = @db AND station = @station"
                            : "UPDATE General.STWORKSTATION SET machine_id = @machine, windows_user = @user, last_seen_on = GETDATE() WHERE db_id = @db AND station = @station";
                        using (var lUpdate = new SqlCommand(lSql, cn))
                        {
                            AddWorkstationParameters(lUpdate, lDbId, lStation, aClubId, lCompany, aClient);
                            if (lUpdate.ExecuteNonQuery() > 0) return;
                        }
                        using (var lInsert = new SqlCommand("INSERT INTO General.STWORKSTATION (db_id, station, machine_id, club_id, company_name, client, access_mode, ask_first, windows_user, registered_on, last_seen_on) VALUES (@db, @station, @machine, @club, @company, @client, 0, 0, @user, GETDATE(), GETDATE())", cn))
                        {
                            AddWorkstationParameters(lInsert, lDbId, lStation, aClubId, lCompany, aClient);
                            lInsert.ExecuteNonQuery();
                        }
                    });
                }
                catch (Exception ex)
                {
                    InsertLoggingInformation("Workstation registration failed: " + ex.Message, "ClubAssist");
                }
            });
        }

        private static void AddWorkstationParameters(SqlCommand aCommand, string aDbId, string aStation, int aClubId, string aCompany, string aClient)
        {
            aCommand.Parameters.AddWithValue("@db", aDbId ?? string.Empty);
            aCommand.Parameters.AddWithValue("@station", aStation ?? string.Empty);
            aCommand.Parameters.AddWithValue("@machine", WorkstationRegistry.MachineId ?? string.Empty);
            aCommand.Parameters.AddWithValue("@club", aClubId);
            aCommand.Parameters.AddWithValue("@company", aCompany ?? string.Empty);
            aCommand.Parameters.AddWithValue("@client", aClient ?? string.Empty);
            aCommand.Parameters.AddWithValue("@user", Environment.UserName ?? string.Empty);
        }

        /// <summary>This workstation's entry in the register; null when it isn't registered.</summary>
        public ClubWorkstationInfo GetOwnWorkstation()
        {
            List<ClubWorkstationInfo> lList = ReadWorkstations("SELECT " + WorkstationColumns + " FROM General.STWORKSTATION WHERE db_id = @db AND station = @station", UniqueDatabaseKey, ComputerName ?? Environment.MachineName);
            return lList.Count > 0 ? lList[0] : null;
        }

        /// <summary>Every workstation registered for this database, by station name.</summary>
        public List<ClubWorkstationInfo> GetWorkstations()
        {
            return ReadWorkstations("SELECT " + WorkstationColumns + " FROM General.STWORKSTATION WHERE db_id = @db ORDER BY station", UniqueDatabaseKey, null);
        }

        private List<ClubWorkstationInfo> ReadWorkstations(string aSql, string aDbId, string aStation)
        {
            return WithConnection(cn =>
            {
                var lList = new List<ClubWorkstationInfo>();
                using (var lCommand = new SqlCommand(aSql, cn))
                {
                    lCommand.Parameters.AddWithValue("@db", aDbId ?? string.Empty);
                    if (aStation != null) lCommand.Parameters.AddWithValue("@station", aStation);
                    using (SqlDataReader lReader = lCommand.ExecuteReader())
                    {
                        while (lReader.Read())
                        {
                            lList.Add(new ClubWorkstationInfo
                            {
                                Id = Convert.ToInt32(lReader["workstation_id"]),
                                DbId = WsText(lReader["db_id"]),
                                Station = WsText(lReader["station"]),
                                MachineId = WsText(lReader["machine_id"]),
                                ClubId = lReader["club_id"] == DBNull.Value ? 0 : Convert.ToInt32(lReader["club_id"]),
                                CompanyName = WsText(lReader["company_name"]),
                                Client = WsText(lReader["client"]),
                                AccessMode = lReader["access_mode"] == DBNull.Value ? 0 : Convert.ToInt32(lReader["access_mode"]),
                                AskFirst = lReader["ask_first"] != DBNull.Value && Convert.ToBoolean(lReader["ask_first"]),
                                WindowsUser = WsText(lReader["windows_user"]),
                                RegisteredOn = WsWhen(lReader["registered_on"]),
                                LastSeenOn = WsWhen(lReader["last_seen_on"])
                            });
                        }
                    }
                }
                return lList;
            });
        }

        /// <summary>Stores the remote access mode of a workstation.</summary>
        public ReturnModel SetWorkstationAccessMode(string aDbId, string aStation, int aMode)
        {
            try
            {
                int lCount = WithConnection(cn =>
                {
                    using (var lCommand = new SqlCommand("UPDATE General.STWORKSTATION SET access_mode = @mode WHERE db_id = @db AND station = @station", cn))
                    {
                        lCommand.Parameters.AddWithValue("@mode", aMode);
                        lCommand.Parameters.AddWithValue("@db", aDbId ?? string.Empty);
                        lCommand.Parameters.AddWithValue("@station", aStation ?? string.Empty);
                        return lCommand.ExecuteNonQuery();
                    }
                });
                return lCount > 0 ? new ReturnModel("ClubAssist", ReturnCodes.Ok) : new ReturnModel("This workstation is not registered.", ReturnCodes.Error);
            }
            catch (Exception ex)
            {
                return new ReturnModel(ex);
            }
        }

        /// <summary>The sessions and interventions on a workstation in the last <paramref name="aDays"/> days, newest first.</summary>
        public List<ClubWorkstationSessionInfo> GetWorkstationSessions(string aStation, int aDays, string aDbId)
        {
            return WithConnection(cn =>
            {
                var lList = new List<ClubWorkstationSessionInfo>();
                using (var lCommand = new SqlCommand("SELECT * FROM General.STWORKSTATIONSESSION WHERE db_id = @db AND station = @station AND started_on >= @from ORDER BY started_on DESC", cn))
                {
                    lCommand.Parameters.AddWithValue("@db", aDbId ?? string.Empty);
                    lCommand.Parameters.AddWithValue("@station", aStation ?? string.Empty);
                    lCommand.Parameters.Add("@from", SqlDbType.DateTime).Value = DateTime.Now.AddDays(-Math.Min(Math.Max(aDays, 0), 36500));
                    using (SqlDataReader lReader = lCommand.ExecuteReader())
                    {
                        while (lReader.Read())
                        {
                            lList.Add(new ClubWorkstationSessionInfo
                            {
                                Id = Convert.ToInt32(lReader["session_id"]),
                                DbId = WsText(lReader["db_id"]),
                                Station = WsText(lReader["station"]),
                                Kind = WsText(lReader["kind"]),
                                ViewerEmployee = WsText(lReader["viewer_employee"]),
                                ViewerStation = WsText(lReader["viewer_station"]),
                                Permission = WsText(lReader["permission"]),
                                Mode = WsText(lReader["mode"]),
                                StartedOn = Convert.ToDateTime(lReader["started_on"]),
                                FirstInputOn = WsWhen(lReader["first_input_on"]),
                                EndedOn = WsWhen(lReader["ended_on"]),
                                EndReason = WsText(lReader["end_reason"]),
                                Screen = WsText(lReader["screen"]),
                                Quality = WsText(lReader["quality"]),
                                FramesSent = WsCount(lReader["frames_sent"]),
                                InputCount = WsCount(lReader["input_count"]),
                                ClipboardGetCount = WsCount(lReader["clipboard_get_count"]),
                                ClipboardSetCount = WsCount(lReader["clipboard_set_count"]),
                                ReportedBy = WsText(lReader["reported_by"]),
                                WindowsUser = WsText(lReader["windows_user"])
                            });
                        }
                    }
                }
                return lList;
            });
        }

        private static string WsText(object aValue) => aValue == null || aValue == DBNull.Value ? string.Empty : Convert.ToString(aValue);
        private static DateTime? WsWhen(object aValue) => aValue == null || aValue == DBNull.Value ? (DateTime?)null : Convert.ToDateTime(aValue);
        private static int WsCount(object aValue) => aValue == null || aValue == DBNull.Value ? 0 : Convert.ToInt32(aValue);

        /// <summary>
        /// Sends a command to a client (by its station name) through Core (web_baseurl_core) and waits
        /// for its answer. A missing Core address or a failed call comes back as a failed result.
        /// </summary>
        public ClientCommandResult SendClientCommand(string aStation, string aType, string aData = "", int aTimeoutSeconds = 30, string aKind = "")
        {
            string lBase = GetParameterValue("web_baseurl_core", CurrentClub?.Id ?? 0).TrimEnd('/');
            if (lBase.Length == 0) lBase = GetParameterValue("web_baseurl_core", 0).TrimEnd('/');
            if (lBase.Length == 0)
                return new ClientCommandResult { Success = false, ClientConnected = false, Message = "No web_baseurl_core" };
            var lModel = new ClientCommandModel { Receiver = aStation ?? string.Empty, Type = aType, Data = aData ?? string.Empty, From = ComputerName ?? Environment.MachineName, Kind = aKind ?? string.Empty, TimeoutSeconds = aTimeoutSeconds };
            return ClientCommandPost.Send(lBase + "/api/clientcommand?owner=" + Uri.EscapeDataString((CurrentClub?.Id ?? 0).ToString()), lModel, null, aTimeoutSeconds);
        }
    }

    /// <summary>Posts a client command as JSON and reads the answer as a <see cref="ClientCommandResult"/>.</summary>
    internal static class ClientCommandPost
    {
        public static ClientCommandResult Send(string aUrl, ClientCommandModel aModel, string aKey, int aTimeoutSeconds)
        {
            try
            {
                using (var lClient = new HttpClient { Timeout = TimeSpan.FromSeconds(Math.Max(aTimeoutSeconds, 1) + 10) })
                {
                    if (!string.IsNullOrEmpty(aKey)) lClient.DefaultRequestHeaders.Add("X-Support-Key", aKey);
                    var lContent = new StringContent(JsonConvert.SerializeObject(aModel), Encoding.UTF8, "application/json");
                    HttpResponseMessage lResponse = lClient.PostAsync(aUrl, lContent).GetAwaiter().GetResult();
                    string lBody = lResponse.Content.ReadAsStringAsync().GetAwaiter().GetResult();
                    if (!lResponse.IsSuccessStatusCode)
                        return new ClientCommandResult { Success = false, ClientConnected = false, Message = ((int)lResponse.StatusCode) + " " + lBody };
                    return JsonConvert.DeserializeObject<ClientCommandResult>(lBody) ?? new ClientCommandResult { Success = false, Message = "No answer" };
                }
            }
            catch (Exception ex)
            {
                return new ClientCommandResult { Success = false, ClientConnected = false, Message = ex.Message };
            }
        }
    }
}
