/*
 * Tracks devices in General.ATDEVICE. Registration goes through the dbo.sp_register_device stored
 * procedure, PingDevice refreshes a device's heartbeat, and GetByLastHeartbeat finds notifying
 * devices whose heartbeat has gone stale. Every method runs on a connection the caller supplies
 * and keeps no state between calls.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Dapper;
using Microsoft.Data.SqlClient;

namespace Drabezo.TorveNo.DataLayer
{
    public static class DLDevices
    {
        #region SQL Statements

        private const string GetByLastHeartbeatSql =
@"SELECT device_config, device_id, device_info, device_name, first_startup, ip_address, last_heartbeat, last_startup, mac_address, notification, notification_customer, notification_customer_email FROM General.ATDEVICE WHERE (notification = 1) AND (last_heartbeat < @date)";

        private const string PingDeviceSql =
@"UPDATE [general].[atdevice] SET [last_heartbeat] = @last_heartbeat WHERE device_id = @device_id";

        #endregion
        #region Get By Method

        /// <summary>
        /// Selects devices with notification = 1 whose last_heartbeat is before date, and Dapper
        /// maps each row onto DeviceRecord by column name. With date set to 10:00, a device last
        /// seen at 09:55 is returned and one seen at 10:00 is not. A device with notification 0, or
        /// with a NULL last_heartbeat, never matches.
        /// </summary>
        public static List<DeviceRecord> GetByLastHeartbeat(
                    SqlConnection aConnection,
                    DateTime date)
        {
            return aConnection.Query<DeviceRecord>(GetByLastHeartbeatSql, new AdapterParameters()
                        .Add("@date", SqlDbType.DateTime, 8, date)).ToList<DeviceRecord>();
        }

        #endregion
        #region Ping Device

        /// <summary>
        /// Sets last_heartbeat for the device with this id and returns the affected-row count, so 0
        /// means no device has that id.
        /// </summary>
        public static int PingDevice(
            SqlConnection aConnection,
            Nullable<DateTime> last_heartbeat,
            string device_id)
        {
            // A null id is rejected before the update is sent.
            if (device_id == null)
            {
                throw new ArgumentNullException("device_id");
            }
            return aConnection.Execute(PingDeviceSql, new AdapterParameters()
                        .Add("@last_heartbeat", SqlDbType.DateTime, 8, last_heartbeat)
                        .Add("@device_id", SqlDbType.NVarChar, 100, device_id));
        }

        #endregion
        #region Stored Procedures

        public static Nullable<Int32> RegisterDevice(
            SqlConnection aConnection,
            String id,
            String devicename,
            String version,
            String config,
            String ip,
            String mac,
            Int32 days,
            String info)
        {
            // The inputs are added without explicit types, so Dapper infers each type from its
            // value; only @action is declared, as an Int32 output.
            var parameters = new DynamicParameters();

            parameters.Add("@id", id);
            parameters.Add("@devicename", devicename);
            parameters.Add("@version", version);
            parameters.Add("@config", config);
            parameters.Add("@ip", ip);
            parameters.Add("@mac", mac);
            parameters.Add("@days", days);
            parameters.Add("@info", info);
            parameters.Add("@action", dbType: DbType.Int32, direction: ParameterDirection.Output);
            aConnection.Execute("dbo.sp_register_device", parameters, commandType: CommandType.StoredProcedure);
            // The output is readable only after Execute has run the procedure, and it is null when
            // the procedure leaves @action unset.
            Int32? action = parameters.Get<Nullable<Int32>>("@action");

            return action;
        }

        #endregion
    }

}
