using System;
using System.Collections.Generic;
using System.IO;
using Microsoft.Data.SqlClient;
using Drabezo.TorveNo.DataLayer;

#nullable enable

namespace Drabezo.TorveNo.BusinessLayer
{
    /// <summary>
    /// Manages the SQL Server backup devices and full backups of the current database.
    /// </summary>
    public class DatabaseBackup : BusinessObject
    {
		public DatabaseBackup(ConnectedUser aConnectedUser)
		{
			this.ConnectedUser = aConnectedUser;
		}

        public const string NoBackupDevice = "NOBACKUP";

        /// <summary>Lists all SQL Server ‘FOR BACKUP’ dump devices visible to the current user.</summary>
        public List<string> GetDevices()
        {
            // Each row holds only the name column, so the inner loop adds exactly one entry per
            // registered device; an empty list means no devices exist.
            List<string> resultList = new List<string>();

            using SqlConnection myConnection = ConnectedUser.GetConnection();
            using SqlCommand myCommand = new SqlCommand("SELECT name FROM sys.backup_devices ORDER BY name", myConnection);
            using SqlDataReader myReader = myCommand.ExecuteReader();
            while (myReader.Read())
            {
                for (int showCounter = 0; showCounter < myReader.FieldCount; showCounter++)
                {
                    resultList.Add(Convert.ToString(myReader[showCounter]));
                }
            }

            return resultList;
        }

        /// <summary>Returns the OS-level physical file path of the requested backup device, or an empty string if no such device is registered.</summary>
        public string GetDevicePath(string aDeviceName)
        {
            using SqlConnection myConnection = ConnectedUser.GetConnection();
            using SqlCommand myCommand = new SqlCommand(
                "SELECT physical_name FROM sys.backup_devices WHERE name = @DeviceName", myConnection);
            // A null name is sent as an empty string, which matches no device and yields an empty
            // path instead of a DBNull parameter error.
            myCommand.Parameters.AddWithValue("@DeviceName", aDeviceName ?? string.Empty);
            using SqlDataReader myReader = myCommand.ExecuteReader();
            // A missing device or a NULL physical name both return an empty string rather than
            // throwing.
            return myReader.Read() && !myReader.IsDBNull(0) ? myReader.GetString(0) : string.Empty;
        }

        /// <summary>Backs up the current database to the given device, using a day-of-week-versioned filename (overwrites same weekday weekly).</summary>
        public string Backup(string aDeviceName)
        {
            // Only the ".bak" text is replaced, so a path like "D:\Backup\club.bak" on a Monday
            // becomes "D:\Backup\club_monday.bak" and is overwritten a week later. A path without
            // ".bak" is used unchanged, so every weekday writes the same file. An unknown device
            // gives an empty file name.
            string backupFileName = GetDevicePath(aDeviceName).Replace(".bak", "_" + ConnectedUser.Now.DayOfWeek.ToString().ToLower() + ".bak");

            using (SqlConnection myConnection = ConnectedUser.GetConnection())
            using (SqlCommand myCommand = new SqlCommand(
                "BACKUP DATABASE @Database TO DISK = @FileName WITH FORMAT, INIT, NAME = @SetName, SKIP", myConnection))
            {
                // The database name is passed as a parameter, so no identifier quoting is done
                // here.
                myCommand.Parameters.AddWithValue("@Database", ConnectedUser.DatabaseName);
                myCommand.Parameters.AddWithValue("@FileName", backupFileName);
                myCommand.Parameters.AddWithValue("@SetName", ConnectedUser.DatabaseName + " - Full Database Backup");
                // Twenty minutes, because a full backup of a large database can far exceed the
                // default command timeout.
                myCommand.CommandTimeout = 1200;
                myCommand.ExecuteNonQuery();

                return backupFileName;
            }
        }

        /// <summary>Registers a new SQL Server backup (dump) device at the given folder and creates the folder if missing.</summary>
        /// <returns>The full physical file path actually registered.</returns>
        public string AddDevice(string aDeviceName, string? aFolder, string aBackupFileName)
        {
            // A null folder becomes empty, and Directory.CreateDirectory throws on an empty path
            // before any device is registered.
            string folder = (aFolder ?? string.Empty).Trim();
            // The folder is created on the machine running this code; the server writes to the
            // same path, so both must see the same location.
            if (!Directory.Exists(folder))
            {
                Directory.CreateDirectory(folder);
            }
            // A trailing backslash is added only when missing, so "D:\Backup" and "D:\Backup\"
            // both give "D:\Backup\file.bak".
            folder += folder.EndsWith("\\") ? string.Empty : "\\";
            folder += aBackupFileName;

            using (SqlConnection myConnection = ConnectedUser.GetConnection())
            using (SqlCommand myCommand = new SqlCommand("EXEC master.dbo.sp_addumpdevice @devtype = N'disk', @logicalname = @DeviceName, @physicalname = @PhysicalName", myConnection))
            {
                myCommand.Parameters.AddWithValue("@DeviceName", aDeviceName ?? string.Empty);
                myCommand.Parameters.AddWithValue("@PhysicalName", folder);
                myCommand.CommandTimeout = 300;
                myCommand.ExecuteNonQuery();

                return folder;
            }
        }

        /// <summary>Deletes a registered SQL Server dump device by logical name.</summary>
        public void DropDevice(string aDeviceName)
        {
            using (SqlConnection myConnection = ConnectedUser.GetConnection())
            using (SqlCommand myCommand = new SqlCommand("EXEC master.dbo.sp_dropdevice @logicalname = @DeviceName", myConnection))
            {
                // Dropping a device unregisters it; sp_dropdevice does not remove the physical
                // file unless told to delete it.
                myCommand.Parameters.AddWithValue("@DeviceName", aDeviceName ?? string.Empty);
                myCommand.CommandTimeout = 300;
                myCommand.ExecuteNonQuery();
            }
        }
    }
}
