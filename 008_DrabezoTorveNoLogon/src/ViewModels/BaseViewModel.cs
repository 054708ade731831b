using System;
using System.Runtime.CompilerServices;
using System.Linq;
using Drabezo.TorveNo.BusinessLayer;
using System.Xml;
using System.ComponentModel;
using System.IO;
using Microsoft.Data.SqlClient;
namespace Drabezo.TorveNo.Logon.ViewModels
{
    /// <summary>
    /// Base for the sign-in view models: raises property change notifications, reads and writes the
    /// encrypted settings file, and writes diagnostic log lines.
    /// </summary>
    public class BaseViewModel : INotifyPropertyChanged
    {
        /// <summary>
        /// Public fields that hold the values loaded from settings or passed in; derived view
        /// models fill them in their constructors.
        /// </summary>
        public string mUserId = string.Empty;
        public string mDatasource = string.Empty;
        public string mInitialCatalog = string.Empty;
        public bool AlwaysAutoLogon;
        // A user name containing '@' is an Active Directory account and uses the default
        // Active Directory authentication; otherwise a SQL login with password is used.
        public static void SetCredentials(SqlConnectionStringBuilder aBuilder, string aUser, string aPassword)
        {
            // An empty or null user name falls through to the SQL login branch, so UserID and
            // Password are then set to whatever was passed.
            if (!string.IsNullOrEmpty(aUser) && aUser.Contains("@"))
            {
                // No UserID or Password is set on the builder here, so the password argument is
                // ignored for these accounts.
                aBuilder.Authentication = SqlAuthenticationMethod.ActiveDirectoryDefault;
            }
            else
            {
                aBuilder.UserID = aUser;
                aBuilder.Password = aPassword;
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;
        protected void OnPropertyChanged(string propertyName)
        {
            if (this.PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// Adds a default instance and, for dynamic-DNS hosts, a port. For example "club.no-ip.org"
        /// becomes "club.no-ip.org\SQLEXPRESS,1433", while "srv\INST,1500" is left as it is.
        /// </summary>
        public string GetAutoCorrectedServer(string asServer)
        {
            // Throws on a null server; callers pass the combo box text, which starts as an empty
            // string.
            string lsServer = asServer;
            // No instance given: use the standard SQL Express instance on that host.
            if (!lsServer.Contains(@"\"))
            {
                lsServer += @"\SQLEXPRESS";
            }

            // Remote dynamic-DNS hosts require the default TCP port to be spelled out.
            if (lsServer.Contains("no-ip") || lsServer.Contains("dyndns") || lsServer.Contains("mine.nu"))
            {
                if(!lsServer.Contains(",")){
                  // An explicit port already given after a comma is kept and never doubled.
                  lsServer += ",1433";
                }
            }
            // The original argument is tested, not the corrected value, so "azure" in any casing
            // replaces everything built above.
            if (asServer.ToUpper() == "AZURE")
            {
                lsServer = "dbcloud01.example\\";
            }

            return lsServer;
        }

        /// <summary>
        /// Key file used for all client settings. Always the target when writing.
        /// </summary>
        static string KeyFileTarget =>ClientFolders.Data("TorveNo.key");

        /// <summary>
        /// Settings are read from the new location first; a file left beside the executable by an
        /// older install is still honoured when the new one is absent, so existing settings survive.
        /// </summary>
        static string KeyFile => ExistingSetting("TorveNo.key");
        static string ConfigFile => ExistingSetting("TorveNo.config");

        /// <summary>
        /// Resolves an existing settings file: the new folder wins, then the legacy application
        /// folder; returns the (possibly non-existent) new-folder path when neither exists.
        /// </summary>
        static string ExistingSetting(string aName)
        {
            string lsPreferred = ClientFolders.Data(aName);
            if (File.Exists(lsPreferred))
            {
                return lsPreferred;
            }

            try
            {
                // Resolved against the current working directory, so the legacy file is only found
                // when the program runs from its own folder.
                string lsLegacy = Path.GetFullPath(aName);
                return File.Exists(lsLegacy) ? lsLegacy : lsPreferred;
            }
            catch
            {
                return lsPreferred;
            }
        }

        /// <summary>
        /// Sets one setting value and saves the whole document encrypted to the new key file.
        /// Returns false when the key is not present in the document or when anything throws.
        /// </summary>
        public bool writeXMLValue(string key, string NewValue)
        {

            try
            {
                XmlDocument settingsXmlDocument = new XmlDocument();

                var loadedText = string.Empty;
                if (File.Exists(KeyFile))
                {
                    try
                    {
                        // A file that fails to decrypt or parse leaves the document empty. The
                        // node lookup below then throws, and the method returns false.
                        loadedText = ClubUtilities.DecryptData(File.ReadAllText(KeyFile));

                        settingsXmlDocument.LoadXml(loadedText);
                    }
                    catch (Exception)
                    {
                        // Settings file is corrupted
                    }

                }
                else if (File.Exists(ConfigFile))
                {

                    // A plain legacy config is loaded unencrypted. It is deleted below once a
                    // value has been written, so the encrypted key file becomes the only copy.
                    settingsXmlDocument.Load(ConfigFile);
                }
                else
                {
                    // Settings file is missing
                    loadedText = "<?xml version=\"1.0\" encoding=\"utf-8\"?>\r\n" +
"<configuration>\r\n" +
"<applicationSettings>\r\n" +
"<Drabezo.TorveNo.Logon>\r\n"+
"<setting name=\"user_id\" serializeAs=\"String\">\r\n" +
"<value>clubadmin</value>\r\n" +
"</setting>\r\n" +
"<setting name=\"password\" serializeAs=\"String\">\r\n" +
"<value></value>\r\n" +
"</setting>\r\n" +
"<setting name=\"datasource\" serializeAs=\"String\">\r\n" +
"<value>azure</value>\r\n" +
"</setting>\r\n" +
"<setting name=\"catalog\" serializeAs=\"String\">\r\n" +
"<value>TorveNo</value>\r\n" +
"</setting>\r\n"+
"</Drabezo.TorveNo.Logon>\r\n" +
" </applicationSettings>\r\n" +
"</configuration>";

                    settingsXmlDocument.LoadXml(loadedText);
                }

                // The key is placed straight into the XPath, so a key containing a single quote
                // makes the query invalid and the method returns false.
                XmlNode setting = settingsXmlDocument.DocumentElement.SelectSingleNode("/configuration/applicationSettings/Drabezo.TorveNo.Logon/setting[@name='" + key + "']/value");

                if (setting != null)
                {
                    setting.InnerText = NewValue;

                    if (File.Exists(ConfigFile))
                    {
                        try
                        {
                            File.Delete(ConfigFile);

                        }
                        catch (Exception)
                        {
                        }
                    }

                    // The file is written only when the text differs from what was read. For a
                    // legacy config "loadedText" is empty, so that case always writes.
                    if ((loadedText??"") != (settingsXmlDocument.OuterXml ?? "")) {

                        File.WriteAllText(KeyFileTarget, ClubUtilities.EncryptData(settingsXmlDocument.OuterXml));
                    }

                    return true;
                }
                else
                {
                    return false;
                }
            }
            catch (Exception)
            {
                
                return false;
            }
        }

        /// <summary>
        /// Returns the stored value, or an empty string when the file or key is missing or anything
        /// fails; it never returns null.
        /// </summary>
        public string GetXMLValue(string key)
        {
            try
            {
                XmlDocument settingsXmlDocument = new XmlDocument();

               
                if (File.Exists(KeyFile))
                {


                    try
                    {
                        string xmlContent = ClubUtilities.DecryptData(File.ReadAllText(KeyFile));
                        settingsXmlDocument.LoadXml(xmlContent);
                    }
                    catch (Exception)
                    {

                        // When decrypting fails, a plain legacy config is used instead. If none
                        // exists, the load throws and the outer catch returns an empty string.
                        settingsXmlDocument.Load(ConfigFile);
                    }
                }
                else if (File.Exists(ConfigFile))
                {

                    settingsXmlDocument.Load(ConfigFile);
                }
                else
                {
                    return string.Empty;
                }



                XmlNode setting = settingsXmlDocument.DocumentElement.SelectSingleNode("/configuration/applicationSettings/Drabezo.TorveNo.Logon/setting[@name='" + key + "']/value");


                if (setting != null)
                {
                    return setting.InnerText;
                }
                else
                {
                    return string.Empty;
                }

            }
            catch (Exception)
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// The success result of the write is discarded.
        /// </summary>
        public void SetSetting(string Setting, string value)
        {
            writeXMLValue(Setting, value);
        }


        public void AddDebugLog(string aText, [CallerMemberName] string moduleName = "")
        {
            AddTextLoggingFile($"[{moduleName}] {aText}");
        }
        public void AddDebugLog(Exception ex, [CallerMemberName] string moduleName = "")
        {
            // A null exception is logged as a marker text instead of throwing.
            AddDebugLog(ex?.ToString() ?? "(null exception)", moduleName);
        }

        /// <summary>
        /// Append one timestamped line to the daily log file.
        /// </summary>
        public void AddTextLoggingFile(string aText)
        {
            try
            {
                string file = System.Reflection.Assembly.GetEntryAssembly()?.GetName().Name ?? "torveno";
                file = file.Replace(" ", "").ToLowerInvariant();

                // One file per entry assembly per day. The name uses the day-month-year order, so
                // the files do not sort by date.
                string filename = Path.Combine(ClientFolders.DataFolder, $"{file}-{DateTime.Now:dd-MM-yyyy}.log");
                byte[] encodedText = new System.Text.UTF8Encoding().GetBytes(
                    DateTime.Now.ToString("HH:mm:ss:fff ") + aText + "\r\n");

                // ReadWrite sharing lets several windows or processes append to the same daily
                // file at once.
                using (FileStream sourceStream = new FileStream(filename, FileMode.Append, FileAccess.Write, FileShare.ReadWrite))
                {
                    sourceStream.Write(encodedText, 0, encodedText.Length);
                }
            }
            catch
            {
                // Never let diagnostics logging break the application flow.
            }
        }
    }
}
