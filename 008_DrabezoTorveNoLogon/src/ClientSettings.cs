/*
 * Stores per-machine client settings in an INI file named after the machine, using the Win32
 * private-profile functions to read and write it. Every typed property reads through INIRead and
 * writes through WriteClientSetting, either directly or via the Common, Gui and Io section
 * helpers. Nothing but the file path is kept in memory, so each get or set is a separate file
 * access and any change made to the file outside this class shows up on the next read. The
 * constructor fixes the path once and, unless told not to, runs CheckAndCreateIniFile, which
 * creates the Settings folder, seeds defaults into a fresh file and stamps the last connection
 * time. Getters turn missing or unparsable text into per-property fallbacks, and a few of them
 * also write that fallback back into the file.
 */
using System.ComponentModel;
using System.IO;
using System.Runtime.InteropServices;
using System.Security;
using System.Windows;
using Drabezo.TorveNo.BusinessLayer;
using System.Diagnostics.CodeAnalysis;
using System.Net;
using DataTable = System.Data.DataTable;
using Exception = System.Exception;
using MemoryStream = System.IO.MemoryStream;
using System;

namespace Drabezo.TorveNo.Logon
{
    /// <summary>
    /// The only per-instance state is the file path, so two instances built for the same machine
    /// read and write the same file and see each other's changes on their next access.
    /// </summary>
    public class ClientSettings
    {
        /// <summary>
        /// Full path of the settings file, assigned once in the constructor and passed as the file
        /// argument on every profile read and write.
        /// </summary>
        private readonly string mIniFile;

        /// <summary>
        /// Bound to the wide-character entry point with Unicode marshalling so non-ASCII values
        /// keep their characters. A null string argument deletes the key and a null key deletes the
        /// whole section, which the INIDelete overloads rely on. Its return value is ignored
        /// everywhere in this class, so a failed write gives the caller no signal.
        /// </summary>
        [DllImport("kernel32", EntryPoint = "WritePrivateProfileStringW", CharSet = CharSet.Unicode)]
        private static extern int WritePrivateProfileString(string lpApplicationName, string lpKeyName, string lpString, string lpFileName);

        /// <summary>
        /// Copies the stored value, or lpDefault when the key is absent, into the supplied buffer
        /// and returns how many characters it copied, not counting the terminating null.
        /// </summary>
        [DllImport("kernel32", EntryPoint = "GetPrivateProfileStringW", CharSet = CharSet.Unicode)]
        private static extern int GetPrivateProfileString(string lpApplicationName, string lpKeyName, string lpDefault, string lpReturnedString, int nSize, string lpFileName);

        /// <summary>
        /// Read-only view of the path chosen in the constructor; the class never changes it
        /// afterwards.
        /// </summary>
        public string IniFilePath
        {
            get
            {
                return mIniFile;
            }
        }
        /// <summary>
        /// Reads into a string of 1024 spaces, so a stored value longer than 1023 characters comes
        /// back cut short. The returned count is used to trim off the unused padding. For example,
        /// a stored "COM3" gives a count of 4, and Substring(0, 4) yields "COM3".
        /// </summary>
        public string INIRead(string INIPath, string SectionName, string KeyName, string DefaultValue)
        {
            int intCharCount = 0;
            string lpReturnedString = new string(' ', 1024);

            intCharCount = GetPrivateProfileString(SectionName, KeyName, DefaultValue, lpReturnedString, lpReturnedString.Length, INIPath);
            // A count of 0 covers both an absent key and a key stored with an empty value. Both
            // read as an empty string, so callers never receive null and cannot tell the two
            // apart.
            if (intCharCount > 0)
            {
                return lpReturnedString.Substring(0, intCharCount);
            }
            else
            {
                return "";
            }
        }

        /// <summary>
        /// Reads with an empty default, the same form every property below uses. A missing key
        /// therefore always arrives as an empty string, and each getter applies its own fallback.
        /// </summary>
        public string INIRead(string INIPath, string SectionName, string KeyName)
        {
            return INIRead(INIPath, SectionName, KeyName, "");
        }
        /// <summary>
        /// With a null key the profile API returns all key names of the section packed into one
        /// string and separated by null characters, rather than a single value.
        /// </summary>
        public string INIRead(string INIPath, string SectionName)
        {
            return INIRead(INIPath, SectionName, null, "");
        }
        /// <summary>
        /// With both section and key null, the profile API returns the names of all sections,
        /// separated by null characters.
        /// </summary>
        public string INIRead(string INIPath)
        {
            return INIRead(INIPath, null, null, "");
        }
        /// <summary>
        /// Adds or replaces one value, and the profile API creates the section and key when they
        /// are missing. A null TheValue removes the key instead, the same call INIDelete makes.
        /// </summary>
        public void INIWrite(string INIPath, string SectionName, string KeyName, string TheValue)
        {
            WritePrivateProfileString(SectionName, KeyName, TheValue, INIPath);
        }
        /// <summary>
        /// Removes a single key by writing a null value.
        /// </summary>
        public void INIDelete(string INIPath, string SectionName, string KeyName)
        {
            WritePrivateProfileString(SectionName, KeyName, null, INIPath);
        }
        /// <summary>
        /// Removes a whole section, including every key in it, by passing a null key and a null
        /// value.
        /// </summary>
        public void INIDelete(string INIPath, string SectionName)
        {
            WritePrivateProfileString(SectionName, null, null, INIPath);
        }

        /// <summary>
        /// Returns true only when this call created the file. It returns false at design time, when
        /// the file already exists, and when File.Create throws, for instance because the folder is
        /// missing or access is denied. CheckAndCreateIniFile treats a true result as its signal to
        /// write the default set.
        /// </summary>
        private bool CreateSettingsFile()
        {
            // Skips all file work when LicenseManager reports design-time use, so opening a
            // designer does not create files on disk.
            if (LicenseManager.UsageMode == LicenseUsageMode.Designtime)
                return false;

            var retVal = false;

            if (!File.Exists(mIniFile))
            {
                // File doesn't exist - create it and close it
                try
                {
                    // Creates an empty file and closes the stream at once. File.Create opens the
                    // file without sharing, so the profile writes that follow would otherwise have
                    // to wait for the handle to be released.
                    var fileStream = File.Create(mIniFile);
                    fileStream.Close();
                    fileStream.Dispose();
                    retVal = true;
                }
                catch (Exception)
                {
                    retVal = false;
                }
            }
            else
                return false;

            return retVal;
        }
        /// <summary>
        /// Loads an XML settings file and returns the value text of the setting element whose name
        /// attribute equals key, under the ClubCheckIn.My.MySettings group. A missing node and any
        /// load or parse failure both yield an empty string, so a caller cannot tell an absent
        /// setting from an unreadable file.
        /// </summary>
        private string GetXMLValue(string aFile, string key)
        {
            try
            {
                var xmlDoc = new System.Xml.XmlDocument();
                xmlDoc.Load(aFile);
                var node = xmlDoc.DocumentElement.SelectSingleNode(@"/configuration/applicationSettings/ClubCheckIn.My.MySettings/setting[@name='" + key + @"']/value");
                if (node != null)
                    return node.InnerText;
                else
                    return string.Empty;
            }
            catch(Exception)
            {
                return string.Empty;
            }
        }
        /// <summary>
        /// Chooses one of three paths. When Common/db_owner holds any text, the file counts as
        /// initialised and only lastconnected is updated. When CreateSettingsFile makes a new file,
        /// the full default set is written. Otherwise, when the file exists without db_owner or
        /// could not be created, only lastconnected and ipaddress are written. On an ordinary
        /// restart the first path is taken, so ipaddress keeps the value recorded when the file was
        /// first set up.
        /// </summary>
        private void CheckAndCreateIniFile()
        {
            if (LicenseManager.UsageMode == LicenseUsageMode.Designtime)
                return;

            // The Settings folder must exist before CreateSettingsFile runs. Otherwise File.Create
            // throws, the method returns false, and the defaults are skipped.
            if (!new DirectoryInfo(ClientFolders.Data("Settings")).Exists)
                new DirectoryInfo(ClientFolders.Data("Settings")).Create();

            // db_owner serves as the marker of a seeded file because the default block writes it.
            // The DbOwner getter also writes it back when it is missing, so reading DbOwner on an
            // unseeded file marks the file as seeded for the next construction.
            if (INIRead(mIniFile, @"Common", @"db_owner").Length > 0)
            {
                WriteCommonClientSetting("lastconnected", DateTime.Now.ToString());
                return;
            }

            // A failure inside CreateSettingsFile arrives here as false, not as an exception, and
            // leads to the else branch.
            bool isNewIni = CreateSettingsFile();
            if (isNewIni)
            {
                #region Io Settings
                // Io defaults: most switches and ports start at 0 or empty. The seeded serial-port
                // pause of 1500 ms equals the fallback used by SerialPortTimebetweenMs.
                WriteIoClientSetting("checkin_valvozo_smartcard", "0");
                WriteIoClientSetting("udplistener_port", "0");
                WriteIoClientSetting("udpsendfingerimage_port", "0");
                WriteIoClientSetting("ethernet_relay_checkin", "0");
                WriteIoClientSetting("ethernet_relay_checkin_port", "0");
                WriteIoClientSetting("ethernet_relay_checkin_ip", "");
                WriteIoClientSetting("ethernet_relay_checkin_text", "");
                WriteIoClientSetting("serialport_timebetween_ms", "1500");
                // false.ToString() writes "False". The getters compare case-insensitively, so this
                // reads the same as a lowercase "false".
                WriteIoClientSetting("smartcardreader_disabled", false.ToString());
                WriteIoClientSetting("checkinbutton1displayid", "");          // Display ID for the first button of our PD-16 box
                WriteIoClientSetting("checkinbutton2displayid", "");          // Display ID for the second button of our PD-16 box
                WriteIoClientSetting("fingerprintwriteidfolder", "");         // Folder to put the memberid in for an valvozo device
                WriteIoClientSetting("mifarereverse", "false");               // For LECO card readers
                #endregion

                #region Common Settings
                // The screen ids below start at -1, the same value their getters return when the
                // stored text cannot be parsed.
                WriteCommonClientSetting("torvenopalette", "Office365Silver");
                WriteCommonClientSetting("torvenoscreenid", "-1");             // Last screen id of TorveNo
                WriteCommonClientSetting("torvenoclientcheckinscreenid", "-1");// Last screen id of ClientCheckin
                WriteCommonClientSetting("torvenocheckinscreenid", "-1");      // Last screen id of Checkin
                WriteCommonClientSetting("bartenderscreenid", "-1");               // Last screen id of Bartender
                WriteCommonClientSetting("clubcheckinscreenid", "-1");             // Last screen id of Clubcheckin host
                WriteCommonClientSetting("lighttheme", Convert.ToString(true));    // Light
                WriteCommonClientSetting("fullscreenmode", Convert.ToString(true));// Full screen
                WriteCommonClientSetting("debugmode", false.ToString());           // Debug mode false
                WriteCommonClientSetting("singleinstancetorveno", true.ToString());                     // One instance
                WriteCommonClientSetting("employeedefault", "0");                  // No default employee
                WriteCommonClientSetting("employeeidletime", "0");                 // Idle time for employees (auto return to ClubCheckin)
                // Every branch of the culture check further down writes language again, so this
                // first value is always replaced.
                WriteCommonClientSetting("language", "NL");
                WriteCommonClientSetting("checkinticketprinter", "");
                WriteCommonClientSetting("barticketprinter", "");
                WriteCommonClientSetting("qrcodeprinter", "");
                WriteCommonClientSetting("qrcodebuttonprinter", "");
                WriteCommonClientSetting("bartablebookerprinter", "");
                WriteCommonClientSetting("checkinautoticket", false.ToString());       // AutoTicket for printer only ticket printers
                WriteCommonClientSetting("autobackup", true.ToString());
                WriteCommonClientSetting("saveasfolder", @"c:\torveno");
                WriteCommonClientSetting("sepasaveasfolder", "");
                WriteCommonClientSetting("receptionscanner", "");
                // The display ids seeded here, 1 and 3, are the same values CheckinDisplayId and
                // TorveNoDisplayId write back when their stored text is unparsable.
                WriteCommonClientSetting("checkindisplayid", "1");                // Server Checkin form on display 1;
                WriteCommonClientSetting("torvenodisplayid", "3");             // Client Checkin form on display;  
                WriteCommonClientSetting("pospointid", "1");
                WriteCommonClientSetting("showcheckinonstartup", "0");
                WriteCommonClientSetting("showcheckinpictureonudp", "0");
                WriteCommonClientSetting("webreporting", true.ToString());
                // Sets the language from the current culture's two-letter code. A French culture
                // gives FR, a German one DE and a Dutch one NL; any other, such as en-US or it-IT,
                // gives EN.
                if (System.Globalization.CultureInfo.CurrentCulture.TwoLetterISOLanguageName.ToUpper() == "FR")
                    WriteCommonClientSetting("language", "FR");
                else if (System.Globalization.CultureInfo.CurrentCulture.TwoLetterISOLanguageName.ToUpper() == "DE")
                    WriteCommonClientSetting("language", "DE");
                else if (System.Globalization.CultureInfo.CurrentCulture.TwoLetterISOLanguageName.ToUpper() == "NL")
                    WriteCommonClientSetting("language", "NL");
                else
                    WriteCommonClientSetting("language", "EN");

                // db_owner is the key the early-return check above tests, so once this line has
                // run, a later construction will not seed the file again.
                WriteCommonClientSetting("db_owner", "1");// Default owner 
                WriteCommonClientSetting("db_owner_bar", "-1");
                // A db_owner_fixed of "0" leaves the DbOwner and DbOwnerBar setters free to write.
                WriteCommonClientSetting("db_owner_fixed", "0");// false
                WriteCommonClientSetting("club_id", "0");
                WriteCommonClientSetting("idcardprinter", "");
                WriteCommonClientSetting("finger_print_bar", "1");// Fingerprint in client checkin
                WriteCommonClientSetting("checkin_only_check", false.ToString());
                WriteCommonClientSetting("upgrade_ask_dialog_days", "365");
                #endregion Common

                #region Gui Settings
                // Checkin sizes of -1 read back as -1. The empty member-file sizes fail integer
                // parsing and read back as 0.
                WriteGuiClientSetting("checkinwidth", "-1");
                WriteGuiClientSetting("checkinheight", "-1");
                WriteGuiClientSetting("clientcheckinwidth", "200");
                WriteGuiClientSetting("clientcheckinheight", "200");
                WriteGuiClientSetting("memberfileformwidth", "");
                WriteGuiClientSetting("memberfileformheight", "");
                WriteGuiClientSetting("mainsplitterdistance", "200");
                WriteGuiClientSetting("splittertabsub1", "250");
                WriteGuiClientSetting("splittertabsub2", "200");
                WriteGuiClientSetting("splittertabsuspend", "200");
                WriteGuiClientSetting("barselectedtableindex", "0");
                WriteGuiClientSetting("barkeyboardpopup", "false");
                #endregion Gui
                // bartenderprint is written as lowercase "true", while most other booleans here
                // use True/False. The getters compare case-insensitively, so both forms read as
                // true.
                WriteCommonClientSetting("bartenderprint", "true");      // Always print
                WriteCommonClientSetting("checkin2nddisplay", (true).ToString());

                // DateTime.Now is formatted with the current culture's default pattern, so the
                // stored text depends on the machine's regional settings.
                WriteCommonClientSetting("lastconnected", DateTime.Now.ToString());

                // Dns.GetHostEntry with an empty name resolves the local host. The first entry of
                // its AddressList is stored, and that can be an IPv4 or an IPv6 address depending
                // on the order the resolver returns.
                var findLocalHostIp = Dns.GetHostEntry("");
                WriteCommonClientSetting("ipaddress", findLocalHostIp.AddressList.GetValue(0).ToString());
            }
            else
            {
                // Reached when the file exists without db_owner, or when it could not be created.
                // No defaults are written, so any key not already in the file reads through its
                // getter's fallback.
                WriteCommonClientSetting("lastconnected", DateTime.Now.ToString());

                var findLocalHostIp = Dns.GetHostEntry("");
                WriteCommonClientSetting("ipaddress", findLocalHostIp.AddressList.GetValue(0).ToString());
            }
        }

        /// <summary>
        /// The single write path for every setter and section helper. aName and aValue go straight
        /// to the profile API, so a null aValue deletes the key instead of storing an empty one.
        /// </summary>
        public void WriteClientSetting(string aSection, string aName, string aValue)
        {
            INIWrite(mIniFile, aSection, aName, aValue);
        }

        /// <summary>
        /// The section helpers only fix the section name. Common, Gui and Io are the only sections
        /// this class reads from.
        /// </summary>
        public void WriteCommonClientSetting(string aName, string aValue)
        {
            WriteClientSetting("Common", aName, aValue);
        }
        public void WriteGuiClientSetting(string aName, string aValue)
        {
            WriteClientSetting("Gui", aName, aValue);
        }
        public void WriteIoClientSetting(string aName, string aValue)
        {
            WriteClientSetting("Io", aName, aValue);
        }

        /// <summary>
        /// Passing false skips folder creation, seeding and the timestamp, and only fixes the path.
        /// Getters still work on a missing file and return their fallbacks, although the
        /// self-repairing ones try to write their default.
        /// </summary>
        public ClientSettings(bool checkAndCreateIniFile = true)
        {
            // The file name is the machine name plus .ini, so each machine name gets its own file
            // inside the Settings data folder.
            mIniFile = ClientFolders.Data("Settings", Environment.MachineName + ".ini");

            if (checkAndCreateIniFile)
                CheckAndCreateIniFile();
        }
        public string ComPort
        {
            get
            {
                // Returns the raw text, which is empty when unset; the port name is not checked.
                return INIRead(mIniFile, "Io", "comport");
            }
            set
            {
                WriteIoClientSetting("comport", value);
            }
        }
        /// <summary>
        /// Baudrate for fixed serial readers (LECO: 9600). Falls back to 9600 when not configured.
        /// </summary>
        public int ComPortBaudrate
        {
            // Any integer, including 0 or a negative number, is returned as stored. Only missing
            // or non-numeric text, such as "9600bps", falls back to 9600.
            get
            {
                var lcomPortBaudrate = INIRead(mIniFile, "Io", "comportbaudrate");
                int intH;
                // TryParse only validates here; Convert.ToInt32 then parses the same text again,
                // so the result equals intH. Both accept surrounding whitespace and a leading
                // sign, so " -5 " reads as -5. The same two-step pattern recurs in many getters
                // below.
                if (int.TryParse(lcomPortBaudrate, out intH))
                    return Convert.ToInt32(lcomPortBaudrate);
                return 9600;
            }
            set
            {
                WriteIoClientSetting("comportbaudrate", value.ToString());
            }
        }
        /// <summary>
        /// How long to wait for the card reader COM-port to open before giving up (ms). Default 5000.
        /// </summary>
        public int ComPortOpenTimeoutMs
        {
            get
            {
                var lcomPortOpenTimeoutMs = INIRead(mIniFile, "Io", "comportopentimeoutms");
                int timeoutMs;
                // Requires a positive integer: "0" or "-100" fall back to 5000, just as a missing
                // key does.
                if (int.TryParse(lcomPortOpenTimeoutMs, out timeoutMs) && timeoutMs > 0)
                    return timeoutMs;
                return 5000;
            }
            set
            {
                WriteIoClientSetting("comportopentimeoutms", value.ToString());
            }
        }
        public bool MifareReverse
        {
            get
            {
                // Trimmed and case-insensitive, so the seeded "false" and the setter's
                // "True"/"False" from Convert.ToString both read correctly. Any other text, such
                // as "1" or "yes", reads as false.
                if (INIRead(mIniFile, "Io", "mifarereverse").ToLower().Trim() == "true")
                    return true;
                else
                    return false;
            }
            set
            {
                WriteIoClientSetting("mifarereverse", Convert.ToString(value));
            }
        }
        /// <summary>
        /// When true, the card UID is sent as a decimal string.
        /// </summary>
        public bool SerialDecimalUid
        {
            get
            {
                // Not seeded, so it reads as false until set. Only "true" in any case counts as
                // true.
                return INIRead(mIniFile, "Io", "serial_decimal_uid").ToLower().Trim() == "true";
            }
            set
            {
                WriteIoClientSetting("serial_decimal_uid", Convert.ToString(value));
            }
        }
        public string ComPortCheckOut
        {
            get
            {
                // Reads and writes the comport2 key.
                return INIRead(mIniFile, "Io", "comport2");
            }
            set
            {
                WriteIoClientSetting("comport2", value);
            }
        }
        public string ComPortBar
        {
            get
            {
                return INIRead(mIniFile, "Io", "comportbar");
            }
            set
            {
                WriteIoClientSetting("comportbar", value);
            }
        }
        public string ComPortBanksys
        {
            get
            {
                // Like ComPort, the value is returned raw and stored as given, so assigning null
                // deletes the key.
                return INIRead(mIniFile, "Io", "comportbanksys");
            }
            set
            {
                WriteIoClientSetting("comportbanksys", value);
            }
        }
        public string ComPortTanita
        {
            get
            {
                return INIRead(mIniFile, "Io", "comporttanita");
            }
            set
            {
                WriteIoClientSetting("comporttanita", value);
            }
        }
        public string ComPortMobileModem
        {
            get
            {
                return INIRead(mIniFile, "Io", "comportmobilemodem");
            }
            set
            {
                WriteIoClientSetting("comportmobilemodem", value);
            }
        }
        public string BankTerminalMaster
        {
            get
            {
                return INIRead(mIniFile, "Io", "bankterminal_master");
            }
            set
            {
                WriteIoClientSetting("bankterminal_master", value);
            }
        }
        /// <summary>
        /// IP address of the terminal.
        /// </summary>
        public string BankTerminalIp
        {
            get
            {
                return INIRead(mIniFile, "Io", "bankterminal_ip");
            }
            set
            {
                WriteIoClientSetting("bankterminal_ip", value);
            }
        }
        public string ShopMasterUrl
        {
            get
            {
                // Returned untrimmed, unlike the Mollie terminal ids, so surrounding spaces in the
                // file reach the caller.
                return INIRead(mIniFile, "Io", "shopmaster_url");
            }
            set
            {
                WriteIoClientSetting("shopmaster_url", value);
            }
        }
        public string BankTerminalProtocol
        {
            get
            {
                // An empty value or "ctep" in any case is normalised to "C-TEP". Anything else is
                // returned exactly as stored, so "CTEP " with a trailing space does not match and
                // comes back unchanged.
                string protocol = INIRead(mIniFile, "Io", "bankterminal_protocol");
                if (protocol.Length == 0 || protocol.ToLower() == "ctep")
                    return "C-TEP";
                return protocol;
            }
            set
            {
                WriteIoClientSetting("bankterminal_protocol", value);
            }
        }
        /// <summary>
        /// True when the POS prints the ticket, false when the terminal does.
        /// </summary>
        public bool CtepTicketByPos
        {
            get
            {
                // Only "pos" in any case, ignoring surrounding spaces, gives true. A missing key,
                // "terminal" or any other text gives false.
                return string.Equals(INIRead(mIniFile, "Io", "ctep_ticket").Trim(), "pos", StringComparison.OrdinalIgnoreCase);
            }
            set
            {
                WriteIoClientSetting("ctep_ticket", value ? "pos" : "terminal");
            }
        }
        /// <summary>
        /// Mollie terminal id.
        /// </summary>
        public string MollieTerminalId
        {
            get
            {
                // Trimmed on read, so stray spaces in the file do not become part of the terminal
                // id; the setter stores the value untrimmed.
                return INIRead(mIniFile, "Io", "mollieterminalid").Trim();
            }
            set
            {
                WriteIoClientSetting("mollieterminalid", value);
            }
        }
        /// <summary>
        /// Mollie terminal id of a second terminal.
        /// </summary>
        public string MollieTerminalId2
        {
            get
            {
                return INIRead(mIniFile, "Io", "mollieterminalid2").Trim();
            }
            set
            {
                WriteIoClientSetting("mollieterminalid2", value);
            }
        }
        /// <summary>
        /// Mollie terminal id of a third terminal.
        /// </summary>
        public string MollieTerminalId3
        {
            get
            {
                return INIRead(mIniFile, "Io", "mollieterminalid3").Trim();
            }
            set
            {
                WriteIoClientSetting("mollieterminalid3", value);
            }
        }
        /// <summary>
        /// Terminal id used by the Banksys protocol.
        /// </summary>
        public string BanksysTerminalId
        {
            get
            {
                return INIRead(mIniFile, "Io", "banksysterminalid");
            }
            set
            {
                WriteIoClientSetting("banksysterminalid", value);
            }
        }
        public string PaymentTerminals
        {
            get
            {
                // Returned as trimmed raw text; this class neither splits nor checks it.
                return INIRead(mIniFile, "Io", "payment_terminals").Trim();
            }
            set
            {
                WriteIoClientSetting("payment_terminals", value);
            }
        }
        public string ComPortRelayController
        {
            get
            {
                return INIRead(mIniFile, "Io", "comportrelaycontroller");
            }
            set
            {
                WriteIoClientSetting("comportrelaycontroller", value);
            }
        }
        public string Comport2ndCheckin
        {
            get
            {
                return INIRead(mIniFile, "Io", "comport2ndcheckin");
            }
            set
            {
                WriteIoClientSetting("comport2ndcheckin", value);
            }
        }
        public string Comport3thCheckin
        {
            get
            {
                // The key is spelled comport3thcheckin, and existing files depend on that exact
                // spelling; Gate3thCheckIn uses the same form.
                return INIRead(mIniFile, "Io", "comport3thcheckin");
            }
            set
            {
                WriteIoClientSetting("comport3thcheckin", value);
            }
        }
        public string ComPort2ndCheckOut
        {
            get
            {
                // Reads and writes the comport2ndout key.
                return INIRead(mIniFile, "Io", "comport2ndout");
            }
            set
            {
                WriteIoClientSetting("comport2ndout", value);
            }
        }
        public string CheckInButton1HttpCall
        {
            get
            {
                // This class has no typed setter for this key, so it can only be changed through
                // the file or WriteIoClientSetting.
                return INIRead(mIniFile, "Io", "checkinbutton1httpcall");
            }
        }
        public string CheckInButton1DisplayId
        {
            get
            {
                // Seeded as empty by CheckAndCreateIniFile and read-only here, like the second
                // button's id below.
                return INIRead(mIniFile, "Io", "checkinbutton1displayid");
            }
        }
        public string CheckInButton2DisplayId
        {
            get
            {
                return INIRead(mIniFile, "Io", "checkinbutton2displayid");
            }
        }
        public int GateCheckIn
        {
            get
            {
                // Falls back to 1 when missing or unparsable. GateCheckOut falls back to 2, and
                // the second and third gate properties fall back to 0.
                var lgateCheckIn = INIRead(mIniFile, "Io", "gatecheckin");
                int intH;
                if (int.TryParse(lgateCheckIn, out intH))
                    return Convert.ToInt32(lgateCheckIn);
                return 1;
            }
            set
            {
                int testValue = 0;
                if (int.TryParse(value.ToString(), out testValue))
                    WriteIoClientSetting("gatecheckin", value.ToString());
                else
                    WriteIoClientSetting("gatecheckin", "0");
            }
        }
        public int GateCheckInBuzzer
        {
            get
            {
                var lgateCheckInBuzzer = INIRead(mIniFile, "Io", "gatecheckinbuzzer");
                int intH;
                if (int.TryParse(lgateCheckInBuzzer, out intH))
                    return Convert.ToInt32(lgateCheckInBuzzer);
                return 0;
            }
            set
            {
                int testValue = 0;
                if (int.TryParse(value.ToString(), out testValue))
                    WriteIoClientSetting("gatecheckinbuzzer", value.ToString());
                else
                    WriteIoClientSetting("gatecheckinbuzzer", "0");
            }
        }
        public int ChipSmartcardCheckin
        {
            get
            {
                // Reads the checkin_valvozo_smartcard key, which is seeded to "0". Only a missing
                // or unparsable value gives -1, so -1 sets a removed or damaged key apart from the
                // seeded 0.
                var lchipSmartcardCheckin = INIRead(mIniFile, "Io", "checkin_valvozo_smartcard");
                int intH;
                if (int.TryParse(lchipSmartcardCheckin, out intH))
                    return Convert.ToInt32(lchipSmartcardCheckin);
                return -1;
            }
            set
            {
                int testValue = 0;
                if (int.TryParse(value.ToString(), out testValue))
                    WriteIoClientSetting("checkin_valvozo_smartcard", value.ToString());
                else
                    WriteIoClientSetting("checkin_valvozo_smartcard", "0");
            }
        }
        public bool LightTheme
        {
            get
            {
                bool result;
                // A missing key reads as false, although new files are seeded with True.
                var resLightTheme = INIRead(mIniFile, "Common", "lighttheme").ToLower().Trim();
                if (resLightTheme == "true")
                    result = true;
                else
                    result = false;
                return result;
            }
            set
            {
                WriteCommonClientSetting("lighttheme", Convert.ToString(value));
            }
        }
        public bool FullScreenMode
        {
            get
            {
                bool funcReturn;
                // Same case-insensitive "true" test. A missing key reads as false even though new
                // files are seeded with True.
                var lFullScreen = INIRead(mIniFile, "Common", "fullscreenmode").ToLower().Trim();
                if (lFullScreen == "true")
                    funcReturn = true;
                else
                    funcReturn = false;
                return funcReturn;
            }
            set
            {
                WriteCommonClientSetting("fullscreenmode", Convert.ToString(value));
            }
        }
        public int UdpListenerPort
        {
            get
            {
                // 0 is both the seeded value and the fallback. There is no range check, so a value
                // above 65535 is returned as stored.
                var ludpListenerPort = INIRead(mIniFile, "Io", "udplistener_port");
                int intH;
                if (int.TryParse(ludpListenerPort, out intH))
                    return Convert.ToInt32(ludpListenerPort);
                return 0;
            }
            set
            {
                int testValue = 0;
                if (int.TryParse(value.ToString(), out testValue))
                    WriteIoClientSetting("udplistener_port", value.ToString());
                else
                    WriteIoClientSetting("udplistener_port", "0");
            }
        }
        public int UdpSendFingerImagePort
        {
            get
            {
                var ludpSendFingerImagePort = INIRead(mIniFile, "Io", "udpsendfingerimage_port");
                int intH;
                if (int.TryParse(ludpSendFingerImagePort, out intH))
                    return Convert.ToInt32(ludpSendFingerImagePort);
                return 0;
            }
            set
            {
                int testValue = 0;
                if (int.TryParse(value.ToString(), out testValue))
                    WriteIoClientSetting("udpsendfingerimage_port", value.ToString());
                else
                    WriteIoClientSetting("udpsendfingerimage_port", "0");
            }
        }

        public int SerialPortTimebetweenMs
        {
            get
            {
                // The fallback of 1500 matches the seeded value, so a missing key and a freshly
                // seeded file behave the same.
                var lserialPortTimebetweenMs = INIRead(mIniFile, "Io", "serialport_timebetween_ms");
                int intH;
                if (int.TryParse(lserialPortTimebetweenMs, out intH))
                    return Convert.ToInt32(lserialPortTimebetweenMs);
                return 1500;
            }
            set
            {
                int testValue = 0;
                if (int.TryParse(value.ToString(), out testValue))
                    WriteIoClientSetting("serialport_timebetween_ms", value.ToString());
                else
                    WriteIoClientSetting("serialport_timebetween_ms", "1500");
            }
        }

        public int UpgradeAskDialogDays
        {
            get
            {
                // The fallback of 365 matches the seeded value.
                var lupgradeWarningDays = INIRead(mIniFile, "Common", "upgrade_ask_dialog_days");
                int intH;
                if (int.TryParse(lupgradeWarningDays, out intH))
                    return Convert.ToInt32(lupgradeWarningDays);
                return 365;
            }
            set
            {
                int testValue = 0;
                if (int.TryParse(value.ToString(), out testValue))
                    WriteCommonClientSetting("upgrade_ask_dialog_days", value.ToString());
                else
                    WriteCommonClientSetting("upgrade_ask_dialog_days", "365");
            }
        }
        public int EthernetRelayCheckIn
        {
            get
            {
                var lethernetRelayCheckIn = INIRead(mIniFile, "Io", "ethernet_relay_checkin");
                int intH;
                if (int.TryParse(lethernetRelayCheckIn, out intH))
                    return Convert.ToInt32(lethernetRelayCheckIn);
                return 0;
            }
            set
            {
                int testValue = 0;
                if (int.TryParse(value.ToString(), out testValue))
                    WriteIoClientSetting("ethernet_relay_checkin", value.ToString());
                else
                    WriteIoClientSetting("ethernet_relay_checkin", "0");
            }
        }
        public int EthernetRelayCheckInPort
        {
            get
            {
                var lethernetRelayCheckInPort = INIRead(mIniFile, "Io", "ethernet_relay_checkin_port");
                int intH;
                if (int.TryParse(lethernetRelayCheckInPort, out intH))
                    return Convert.ToInt32(lethernetRelayCheckInPort);
                return 0;
            }
            set
            {
                int testValue = 0;
                if (int.TryParse(value.ToString(), out testValue))
                    WriteIoClientSetting("ethernet_relay_checkin_port", value.ToString());
                else
                    WriteIoClientSetting("ethernet_relay_checkin_port", "0");
            }
        }
        public string EthernetRelayCheckInIP
        {
            get
            {
                // Text that parses as an integer comes back in canonical form; for example, " 007"
                // becomes "7". A dotted address fails integer parsing and is returned unchanged,
                // and so is the seeded empty value.
                var lethernetRelayCheckInIp = INIRead(mIniFile, "Io", "ethernet_relay_checkin_ip");
                int intH;
                if (int.TryParse(lethernetRelayCheckInIp, out intH))
                    return Convert.ToInt32(lethernetRelayCheckInIp).ToString();
                return lethernetRelayCheckInIp;
            }
            set
            {
                // A dotted address is stored as given; null is stored as an empty string.
                WriteIoClientSetting("ethernet_relay_checkin_ip", value ?? "");
            }
        }
        public string EthernetRelayCheckInText
        {
            get
            {
                return INIRead(mIniFile, "Io", "ethernet_relay_checkin_text");
            }
            set
            {
                WriteIoClientSetting("ethernet_relay_checkin_text", value);
            }
        }
        public int GateCheckOut
        {
            get
            {
                // Falls back to 2, unlike the other gate properties, so with no stored value
                // check-in and check-out use different gates.
                var lgateCheckOut = INIRead(mIniFile, "Io", "gatecheckout");
                int intH;
                if (int.TryParse(lgateCheckOut, out intH))
                    return Convert.ToInt32(lgateCheckOut);
                return 2;
            }
            set
            {
                int testValue = 0;
                if (int.TryParse(value.ToString(), out testValue))
                    WriteIoClientSetting("gatecheckout", value.ToString());
                else
                    WriteIoClientSetting("gatecheckout", "0");
            }
        }
        public int Gate2ndCheckOut
        {
            get
            {
                var lgate2ndCheckOut = INIRead(mIniFile, "Io", "gate2ndcheckout");
                int intH;
                if (int.TryParse(lgate2ndCheckOut, out intH))
                    return Convert.ToInt32(lgate2ndCheckOut);
                return 0;
            }
            set
            {
                int testValue = 0;
                if (int.TryParse(value.ToString(), out testValue))
                    WriteIoClientSetting("gate2ndcheckout", value.ToString());
                else
                    WriteIoClientSetting("gate2ndcheckout", "0");
            }
        }
        public int Gate2ndCheckIn
        {
            get
            {
                var lgate2ndCheckIn = INIRead(mIniFile, "Io", "gate2ndcheckin");
                int intH;
                if (int.TryParse(lgate2ndCheckIn, out intH))
                    return Convert.ToInt32(lgate2ndCheckIn);
                return 0;
            }
            set
            {
                int testValue = 0;
                if (int.TryParse(value.ToString(), out testValue))
                    WriteIoClientSetting("gate2ndcheckin", value.ToString());
                else
                    WriteIoClientSetting("gate2ndcheckin", "0");
            }
        }
        public int Gate3thCheckIn
        {
            get
            {
                var lgate3thCheckIn = INIRead(mIniFile, "Io", "gate3thcheckin");
                int intH;
                if (int.TryParse(lgate3thCheckIn, out intH))
                    return Convert.ToInt32(lgate3thCheckIn);
                return 0;
            }
            set
            {
                int testValue = 0;
                if (int.TryParse(value.ToString(), out testValue))
                    WriteIoClientSetting("gate3thcheckin", value.ToString());
                else
                    WriteIoClientSetting("gate3thcheckin", "0");
            }
        }
        public string ComPortDrawer
        {
            get
            {
                return INIRead(mIniFile, "Io", "comportdrawer");
            }
            set
            {
                WriteIoClientSetting("comportdrawer", value);
            }
        }
        public string ComPortDrawerBar
        {
            get
            {
                return INIRead(mIniFile, "Io", "comportdrawerbar");
            }
            set
            {
                WriteIoClientSetting("comportdrawerbar", value);
            }
        }
        public int ComPortHandshake
        {
            get
            {
                // Stored as an integer code. The setter writes whatever int it receives without a
                // range check.
                var lcomPortHandshake = INIRead(mIniFile, "Io", "comporthandshake");
                int intH;
                if (int.TryParse(lcomPortHandshake, out intH))
                    return Convert.ToInt32(lcomPortHandshake);
                return 0;
            }
            set
            {
                WriteIoClientSetting("comporthandshake", value.ToString());
            }
        }
        /// <summary>
        /// Disables or enables the windows smartcard-reader
        /// </summary>
        public bool SmartcardReaderDisabled
        {
            get
            {
                bool result;
                // Seeded as False. Any text other than "true" in any case reads as false.
                var resSmartcardreaderDisabled = INIRead(mIniFile, "Io", "smartcardreader_disabled").ToLower().Trim();
                if (resSmartcardreaderDisabled == "true")
                    result = true;
                else
                    result = false;
                return result;
            }
            set
            {
                WriteIoClientSetting("smartcardreader_disabled", value.ToString());
            }
        }
        /// <summary>
        /// Enables/disables ACR122U checkin via the smartcard reader. When the setting is absent the
        /// default is on.
        /// </summary>
        public bool Acr122Enabled
        {
            get
            {
                // INIRead already returns an empty string for a missing key, and that matches none
                // of the off words, so it reads as true. Only 0, false, no, nee and off switch it
                // off, in any case and with spaces trimmed. For example, " Off" gives false and
                // "2" gives true.
                var raw = (INIRead(mIniFile, "Io", "acr122_enabled") ?? string.Empty).Trim().ToLowerInvariant();
                return raw != "0" && raw != "false" && raw != "no" && raw != "nee" && raw != "off";
            }
            set
            {
                // Writes 1 or 0 rather than True/False; the getter accepts either form.
                WriteIoClientSetting("acr122_enabled", value ? "1" : "0");
            }
        }
        public int EmployeeDefault
        {
            get
            {
                // Seeded as "0", which is also the fallback for missing or unparsable text.
                var lemployeeDefault = INIRead(mIniFile, "Common", "employeedefault");
                int intH;
                if (int.TryParse(lemployeeDefault, out intH))
                    return Convert.ToInt32(lemployeeDefault);
                return 0;
            }
            set
            {
                WriteCommonClientSetting("employeedefault", value.ToString());
            }
        }
        public int EmployeeIdleTime
        {
            get
            {
                var lemployeeIdleTime = INIRead(mIniFile, "Common", "employeeidletime");
                int intH;
                if (int.TryParse(lemployeeIdleTime, out intH))
                    return Convert.ToInt32(lemployeeIdleTime);
                return 0;
            }
            set
            {
                WriteCommonClientSetting("employeeidletime", value.ToString());
            }
        }
        public string TorveNoPalette
        {
            get
            {
                return INIRead(mIniFile, "Common", "torvenopalette");
            }
            set
            {
                WriteCommonClientSetting("torvenopalette", value);
            }
        }
        public string Language
        {
            get
            {
                // Any value that is two characters long after trimming is returned trimmed, with
                // its case kept: "fr" gives "fr". A value like "ENG" or an empty one gives "NL".
                var lLanguage = INIRead(mIniFile, "Common", "language");
                if (lLanguage.Trim().Length == 2)
                    return lLanguage.Trim();
                return "NL";
            }
            set
            {
                // Stores the value untrimmed and unchecked, so a three-letter value written here
                // reads back as NL.
                WriteCommonClientSetting("language", value);
            }
        }
        public string ReceptionScanner
        {
            get
            {
                return INIRead(mIniFile, "Common", "receptionscanner");
            }
            set
            {
                WriteCommonClientSetting("receptionscanner", value);
            }
        }
        public string IdentifyRecentEmployees
        {
            get
            {
                return INIRead(mIniFile, "Common", "identifyrecentemployees");
            }
            set
            {
                WriteCommonClientSetting("identifyrecentemployees", value);
            }
        }
        public string GetRecentMember(int aIndex)
        {
            // The index becomes part of the key, so index 3 reads recentmember3. There is no bound
            // on the index, and an unset slot reads as empty.
            return INIRead(mIniFile, "Common", "recentmember" + aIndex.ToString());
        }
        public void SetRecentMember(int aIndex, string aValue)
        {
            // Writes to the same indexed key the getter reads, so SetRecentMember(3, x) followed
            // by GetRecentMember(3) returns x.
            WriteCommonClientSetting("recentmember" + aIndex.ToString(), aValue);
        }
        public int RecentMembersDbOwner
        {
            get
            {
                int anInt;
                // Returns 0 on missing or unparsable text and writes nothing back.
                if (int.TryParse(INIRead(mIniFile, "Common", "recentmembersdbowner"), out anInt))
                    return anInt;
                else
                    return 0;
            }
            set
            {
                WriteCommonClientSetting("recentmembersdbowner", value.ToString());
            }
        }
        public string BarTicketPrinter
        {
            get
            {
                return INIRead(mIniFile, "Common", "barticketprinter");
            }
            set
            {
                WriteCommonClientSetting("barticketprinter", value);
            }
        }
        public string TicketPrinter
        {
            get
            {
                // The TicketPrinter property maps to the checkinticketprinter key, which is seeded
                // as empty.
                return INIRead(mIniFile, "Common", "checkinticketprinter");
            }
            set
            {
                WriteCommonClientSetting("checkinticketprinter", value);
            }
        }
        public string ReservationPrinter
        {
            get
            {
                // reservationprinter and invoiceprinter are not seeded, so they read as empty
                // until set.
                return INIRead(mIniFile, "Common", "reservationprinter");
            }
            set
            {
                WriteCommonClientSetting("reservationprinter", value);
            }
        }
        public string InvoicePrinter
        {
            get
            {
                return INIRead(mIniFile, "Common", "invoiceprinter");
            }
            set
            {
                WriteCommonClientSetting("invoiceprinter", value);
            }
        }
        public string QRCodePrinter
        {
            get
            {
                return INIRead(mIniFile, "Common", "qrcodeprinter");
            }
            set
            {
                WriteCommonClientSetting("qrcodeprinter", value);
            }
        }
        public string QRCodeButtonPrinter
        {
            get
            {
                return INIRead(mIniFile, "Common", "qrcodebuttonprinter");
            }
            set
            {
                WriteCommonClientSetting("qrcodebuttonprinter", value);
            }
        }
        public string IDCardPrinter
        {
            get
            {
                return INIRead(mIniFile, "Common", "idcardprinter");
            }
            set
            {
                WriteCommonClientSetting("idcardprinter", value);
            }
        }
        public string BarTableBookerPrinter
        {
            get
            {
                return INIRead(mIniFile, "Common", "bartablebookerprinter");
            }
            set
            {
                WriteCommonClientSetting("bartablebookerprinter", value);
            }
        }
        public bool FingerPrintTorveNo
        {
            get
            {
                // Defaults to on: only an exact "0" after trimming gives false, so a missing key,
                // "false" and "False" all read as true. The setter writes 1 or 0.
                if (INIRead(mIniFile, "Common", "finger_print_torveno").Trim() == "0")
                {
                    return false;
                }
                else
                {
                    return true;
                }
            }
            set
            {
                if (value == true)
                {
                    WriteCommonClientSetting("finger_print_torveno", "1");
                }
                else
                {
                    WriteCommonClientSetting("finger_print_torveno", "0");
                }
            }
        }
        public bool ShowCheckinOnStartup
        {
            get
            {
                // The opposite rule: only "1" gives true, so "true" or a missing key reads as
                // false. The seeded value is "0".
                if (INIRead(mIniFile, "Common", "showcheckinonstartup").Trim() == "1")
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            set
            {
                if (value == true)
                {
                    WriteCommonClientSetting("showcheckinonstartup", "1");
                }
                else
                {
                    WriteCommonClientSetting("showcheckinonstartup", "0");
                }
            }
        }
        public bool ShowPopupSMS
        {
            get
            {
                // Defaults to on like FingerPrintTorveNo: only "0" gives false, and the key is not
                // seeded.
                if (INIRead(mIniFile, "Common", "showpopupsms").Trim() == "0")
                {
                    return false;
                }
                else
                {
                    return true;
                }
            }
            set
            {
                if (value == true)
                {
                    WriteCommonClientSetting("showpopupsms", "1");
                }
                else
                {
                    WriteCommonClientSetting("showpopupsms", "0");
                }
            }
        }

        public bool ShowPopupLeads
        {
            get
            {
                // Uses the singular key showpopuplead. Only "0" gives false.
                if (INIRead(mIniFile, "Common", "showpopuplead").Trim() == "0")
                {
                    return false;
                }
                else
                {
                    return true;
                }
            }
            set
            {
                if (value == true)
                {
                    WriteCommonClientSetting("showpopuplead", "1");
                }
                else
                {
                    WriteCommonClientSetting("showpopuplead", "0");
                }
            }
        }

        public bool ShowPopupEid
        {
            get
            {
                // Defaults to on: only "0" gives false.
                if (INIRead(mIniFile, "Common", "showpopupeid").Trim() == "0")
                {
                    return false;
                }
                else
                {
                    return true;
                }
            }
            set
            {
                if (value == true)
                {
                    WriteCommonClientSetting("showpopupeid", "1");
                }
                else
                {
                    WriteCommonClientSetting("showpopupeid", "0");
                }
            }
        }

        public string ShowCheckinPictureOnStartup
        {
            get
            {
                // Reads and writes the showcheckinpictureonudp key, which is seeded with "0", and
                // returns it as raw text rather than a bool.
                return INIRead(mIniFile, "Common", "showcheckinpictureonudp");
            }
            set
            {
                WriteCommonClientSetting("showcheckinpictureonudp", value);
            }
        }
        public bool FingerPrintBar
        {
            get
            {
                // Seeded as "1". Only "0" switches it off, so a missing key also reads as true.
                if (INIRead(mIniFile, "Common", "finger_print_bar").Trim() == "0")
                {
                    return false;
                }
                else
                {
                    return true;
                }
            }
            set
            {
                if (value == true)
                {
                    WriteCommonClientSetting("finger_print_bar", "1");
                }
                else
                {
                    WriteCommonClientSetting("finger_print_bar", "0");
                }
            }
        }
        public bool CheckinAutoTicket
        {
            get
            {
                bool result;
                // Seeded as False. Only "true" in any case reads as true.
                var resCheckinAutoTicket = INIRead(mIniFile, "Common", "checkinautoticket").ToLower().Trim();
                if (resCheckinAutoTicket == "true")
                    result = true;
                else
                    result = false;
                return result;
            }
            set
            {
                WriteCommonClientSetting("checkinautoticket", Convert.ToString(value));
            }
        }
        public bool CheckinClassicColors
        {
            get
            {
                // Not seeded, so it reads as false until set.
                return INIRead(mIniFile, "Common", "checkinclassiccolors").ToLower().Trim() == "true";
            }
            set
            {
                WriteCommonClientSetting("checkinclassiccolors", Convert.ToString(value));
            }
        }


        public DebugModeType DebugMode
        {
            get
            {
                // Accepts the seeded True/False text as well as numeric forms. "true" or "1" gives
                // On, "2" gives LogMode, and anything else, including the seeded "False", gives
                // Off.
                var lDebugMode = INIRead(mIniFile, "Common", "debugmode");
                if (lDebugMode.ToLower().Trim() == "true" || lDebugMode.ToLower().Trim() == "1")
                    return DebugModeType.On; //True
                else if (lDebugMode.ToLower().Trim() == "2")
                    return DebugModeType.LogMode;
                else
                    return DebugModeType.Off; //False
            }
            set
            {
                // Stores the enum's underlying integer, so after the first set the file holds a
                // number instead of the seeded True/False text.
                WriteCommonClientSetting("debugmode", Convert.ToInt32(value).ToString());
            }
        }
        public DebugModeType ClubDeskDebugMode
        {
            get
            {
                // Empty means unset and defers to DebugMode, so it follows the general setting
                // until clubdesk_debugmode has a value of its own. "0" is not empty, so it gives
                // Off even while DebugMode is On.
                var lDebugMode = INIRead(mIniFile, "Common", "clubdesk_debugmode").ToLower().Trim();
                if (lDebugMode.Length == 0)
                    return DebugMode;
                if (lDebugMode == "true" || lDebugMode == "1")
                    return DebugModeType.On;
                else if (lDebugMode == "2")
                    return DebugModeType.LogMode;
                else
                    return DebugModeType.Off;
            }
            set
            {
                WriteCommonClientSetting("clubdesk_debugmode", Convert.ToInt32(value).ToString());
            }
        }
        public bool SingleInstanceTorveNo
        {
            get
            {
                // Read-only. "true" in any case gives true, and the seed writes True.
                var lDebugMode = INIRead(mIniFile, "Common", "singleinstancetorveno");
                if (lDebugMode.ToLower().Trim() == "true")
                    return true;
                else
                    return false;
            }
        }

        public bool SingleInstanceTorveNoKill
        {
            get
            {
                // Not seeded, so it reads as false until the key is added to the file.
                var lDebugMode = INIRead(mIniFile, "Common", "singleinstancetorvenokill");
                if (lDebugMode.ToLower().Trim() == "true")
                    return true;
                else
                    return false;
            }
        }

        public bool Checkin2ndDisplay
        {
            get
            {
                // Seeded as True. Only "true" in any case reads as true, so a missing key reads as
                // false.
                var lCheckin2ndDisplay = INIRead(mIniFile, "Common", "checkin2nddisplay");
                if (lCheckin2ndDisplay.ToLower().Trim() == "true")
                    return true;
                else
                    return false;
            }
            set
            {
                WriteCommonClientSetting("checkin2nddisplay", Convert.ToString(value));
            }
        }
        public int TorveNoScreenId
        {
            get
            {
                // -1 is both the seeded value and the fallback for this and the other screen ids
                // that follow.
                var ltorveNoScreenId = INIRead(mIniFile, "Common", "torvenoscreenid");
                int intH;
                if (int.TryParse(ltorveNoScreenId, out intH))
                    return Convert.ToInt32(ltorveNoScreenId);
                return -1;
            }
            set
            {
                WriteCommonClientSetting("torvenoscreenid", value.ToString());
            }
        }
        public int TorveNoClientCheckinScreenId
        {
            get
            {
                var ltorveNoClientCheckinScreenId = INIRead(mIniFile, "Common", "torvenoclientcheckinscreenid");
                int intH;
                if (int.TryParse(ltorveNoClientCheckinScreenId, out intH))
                    return Convert.ToInt32(ltorveNoClientCheckinScreenId);
                return -1;
            }
            set
            {
                WriteCommonClientSetting("torvenoclientcheckinscreenid", value.ToString());
            }
        }
        public int TorveNoCheckinScreenId
        {
            get
            {
                var ltorveNoCheckinScreenId = INIRead(mIniFile, "Common", "torvenocheckinscreenid");
                int intH;
                if (int.TryParse(ltorveNoCheckinScreenId, out intH))
                    return Convert.ToInt32(ltorveNoCheckinScreenId);
                return -1;
            }
            set
            {
                WriteCommonClientSetting("torvenocheckinscreenid", value.ToString());
            }
        }
        public int BartenderScreenId
        {
            get
            {
                var lbartenderScreenId = INIRead(mIniFile, "Common", "bartenderscreenid");
                int intH;
                if (int.TryParse(lbartenderScreenId, out intH))
                    return Convert.ToInt32(lbartenderScreenId);
                return -1;
            }
            set
            {
                WriteCommonClientSetting("bartenderscreenid", value.ToString());
            }
        }
        public bool BartenderPrint
        {
            get
            {
                // Defaults to on: an empty value or "true" gives true, while "false" or any other
                // text gives false.
                var lBartendePrint = INIRead(mIniFile, "Common", "bartenderprint").ToLower().Trim();
                if (String.IsNullOrEmpty(lBartendePrint.ToLower().Trim()) || lBartendePrint == "true")
                    return true;
                else
                    return false;
            }
            set
            {
                WriteCommonClientSetting("bartenderprint", Convert.ToString(value));
            }
        }
        public int BarTenderClientCheckinScreenId
        {
            get
            {
                // Not seeded, so it reads as -1 until set.
                var lBartenderClientCheckinScreenId = INIRead(mIniFile, "Common", "bartenderclientcheckinscreenid");
                int intH;
                if (int.TryParse(lBartenderClientCheckinScreenId, out intH))
                    return Convert.ToInt32(lBartenderClientCheckinScreenId);
                return -1;
            }
            set
            {
                WriteCommonClientSetting("bartenderclientcheckinscreenid", value.ToString());
            }
        }
        public int ClubCheckinScreenId
        {
            get
            {
                var lClubCheckinScreenId = INIRead(mIniFile, "Common", "clubcheckinscreenid");
                int intH;
                if (int.TryParse(lClubCheckinScreenId, out intH))
                    return Convert.ToInt32(lClubCheckinScreenId);
                return -1;
            }
            set
            {
                WriteCommonClientSetting("clubcheckinscreenid", value.ToString());
            }
        }
        public string SaveAsFolder
        {
            get
            {
                return INIRead(mIniFile, "Common", "saveasfolder");
            }
            set
            {
                WriteCommonClientSetting("saveasfolder", value);
            }
        }
        public string SepaSaveAsFolder
        {
            get
            {
                return INIRead(mIniFile, "Common", "sepasaveasfolder");
            }
            set
            {
                WriteCommonClientSetting("sepasaveasfolder", value);
            }
        }
        public string FingerPrintWriteIdFolder
        {
            get
            {
                // Kept in the Io section rather than Common, matching where the seed writes it.
                return INIRead(mIniFile, "Io", "fingerprintwriteidfolder");
            }
            set
            {
                WriteIoClientSetting("fingerprintwriteidfolder", value);
            }
        }

        public bool WebReporting
        {
            get
            {
                // Seeded as True. A missing key reads as false.
                if (INIRead(mIniFile, "Common", "webreporting").ToLower().Trim() == "true")
                    return true;
                else
                    return false;
            }
            set
            {
                WriteCommonClientSetting("webreporting", Convert.ToString(value));
            }
        }

        public bool AutoBackup
        {
            get
            {
                bool result;
                var resAutoBackup = INIRead(mIniFile, "Common", "autobackup").ToLower().Trim();
                if (resAutoBackup == "true")
                    result = true;
                else
                    result = false;
                return result;
            }
            set
            {
                WriteCommonClientSetting("autobackup", Convert.ToString(value));
            }
        }
        public bool CheckInOnlyCheck
        {
            get
            {
                bool result;
                // Seeded as False. Only "true" in any case turns it on.
                var resAutoBackup = INIRead(mIniFile, "Common", "checkin_only_check").ToLower().Trim();
                if (resAutoBackup == "true")
                    result = true;
                else
                    result = false;
                return result;
            }
            set
            {
                WriteCommonClientSetting("checkin_only_check", Convert.ToString(value));
            }
        }
        public int ClientCheckinWidth
        {
            get 
            {
                // The fallback of 100 differs from the seeded 200, so a deleted key and a newly
                // seeded file give different sizes; the height below behaves the same way.
                var lclientCheckinWidth = INIRead(mIniFile, "Gui", "clientcheckinwidth");

                int intH;
                if (int.TryParse(lclientCheckinWidth, out intH))
                    return Convert.ToInt32(lclientCheckinWidth);
                return 100;
            }
            set 
            {
                WriteGuiClientSetting("clientcheckinwidth", value.ToString());
            }
        }
        public int ClientCheckinHeight
        {
            get 
            {
                var lclientCheckinHeight = INIRead(mIniFile, "Gui", "clientcheckinheight");

                int intH;
                if (int.TryParse(lclientCheckinHeight, out intH))
                    return Convert.ToInt32(lclientCheckinHeight);
                return 100;
            }
            set 
            {
                WriteGuiClientSetting("clientcheckinheight", value.ToString());
            }
        }
        public int CheckinWidth
        {
            get 
            {
                // -1 is both the seeded value and the fallback.
                var lcheckinWidth = INIRead(mIniFile, "Gui", "checkinwidth");

                int intH;
                if (int.TryParse(lcheckinWidth, out intH))
                    return Convert.ToInt32(lcheckinWidth);
                return -1;
            }
            set 
            {
                WriteGuiClientSetting("checkinwidth", value.ToString());
            }
        }
        public int CheckinHeight
        {
            get 
            {
                var lcheckinHeight = INIRead(mIniFile, "Gui", "checkinheight");

                int intH;
                if (int.TryParse(lcheckinHeight, out intH))
                    return Convert.ToInt32(lcheckinHeight);
                return -1;
            }
            set 
            {
                WriteGuiClientSetting("checkinheight", value.ToString());
            }
        }
        public int MemberFileFormWidth
        {
            get
            {
                // Seeded as empty, which fails to parse and reads as 0.
                var lmemberFileFormWidth = INIRead(mIniFile, "Gui", "memberfileformwidth");

                int intH;
                if (int.TryParse(lmemberFileFormWidth, out intH))
                    return Convert.ToInt32(lmemberFileFormWidth);
                return 0;
            }
            set
            {
                WriteGuiClientSetting("memberfileformwidth", value.ToString());
            }
        }
        public int MemberFileFormHeight
        {
            get
            {
                var lmemberFileFormHeight = INIRead(mIniFile, "Gui", "memberfileformheight");
                int intH;
                if (int.TryParse(lmemberFileFormHeight, out intH))
                    return Convert.ToInt32(lmemberFileFormHeight);
                return 0;
            }
            set
            {
                WriteGuiClientSetting("memberfileformheight", value.ToString());
            }
        }
        public int MemberFormWidth
        {
            get
            {
                // Not seeded, so it reads as 0 until set; the height below works the same way.
                var raw = INIRead(mIniFile, "Gui", "memberformwidth");

                int intH;
                if (int.TryParse(raw, out intH))
                    return Convert.ToInt32(raw);
                return 0;
            }
            set
            {
                WriteGuiClientSetting("memberformwidth", value.ToString());
            }
        }
        public int MemberFormHeight
        {
            get
            {
                var raw = INIRead(mIniFile, "Gui", "memberformheight");

                int intH;
                if (int.TryParse(raw, out intH))
                    return Convert.ToInt32(raw);
                return 0;
            }
            set
            {
                WriteGuiClientSetting("memberformheight", value.ToString());
            }
        }
        public int MainSplitterDistance
        {
            get
            {
                // The fallback of 200 matches the seeded value.
                var lSplitterTab1 = INIRead(mIniFile, "Gui", "mainsplitterdistance"); //"200";

                int intH;
                if (int.TryParse(lSplitterTab1, out intH))
                    return Convert.ToInt32(lSplitterTab1);
                return 200;
            }
            set
            {
                WriteGuiClientSetting("mainsplitterdistance", value.ToString());
            }
        }
        public double MemberSubDetailHeight
        {
            get
            {
                // Parsed with the invariant culture, so a comma decimal separator in the machine's
                // culture does not change the reading. Zero, negative or unparsable text gives 0.
                var raw = INIRead(mIniFile, "Gui", "membersubdetailheight");
                double value;
                if (double.TryParse(raw, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out value) && value > 0)
                    return value;
                return 0;
            }
            set
            {
                // The "0" format rounds to a whole number, so 123.6 is stored as "124".
                WriteGuiClientSetting("membersubdetailheight", value.ToString("0", System.Globalization.CultureInfo.InvariantCulture));
            }
        }
        public double MemberSubOverviewShare
        {
            get
            {
                var raw = INIRead(mIniFile, "Gui", "membersuboverviewshare");
                double value;
                // Accepted only when strictly between 0 and 1; anything else, a missing key
                // included, falls back to 0.6.
                if (double.TryParse(raw, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out value) && value > 0 && value < 1)
                    return value;
                return 0.6;
            }
            set
            {
                // The "0.###" format keeps at most three decimals, so 0.66666 is stored as
                // "0.667". A value that rounds to 0 or 1, such as 1.0 stored as "1", reads back as
                // 0.6.
                WriteGuiClientSetting("membersuboverviewshare", value.ToString("0.###", System.Globalization.CultureInfo.InvariantCulture));
            }
        }
        public double MemberSubOverviewMinHeight
        {
            get
            {
                // Same invariant parsing as MemberSubDetailHeight; only positive values count, and
                // the setter rounds to a whole number.
                var raw = INIRead(mIniFile, "Gui", "membersuboverviewminheight");
                double value;
                if (double.TryParse(raw, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out value) && value > 0)
                    return value;
                return 0;
            }
            set
            {
                WriteGuiClientSetting("membersuboverviewminheight", value.ToString("0", System.Globalization.CultureInfo.InvariantCulture));
            }
        }
        public bool MemberSubDetailCollapsed
        {
            // Compared exactly, without trimming or case folding: only "1" is true, so "true" or "
            // 1" reads as false.
            get { return INIRead(mIniFile, "Gui", "membersubdetailcollapsed") == "1"; }
            set { WriteGuiClientSetting("membersubdetailcollapsed", value ? "1" : "0"); }
        }
        public bool MemberSubPaymentsCollapsed
        {
            get { return INIRead(mIniFile, "Gui", "membersubpaymentscollapsed") == "1"; }
            set { WriteGuiClientSetting("membersubpaymentscollapsed", value ? "1" : "0"); }
        }
        public int SplittertabSub1
        {
            get
            {
                // Falls back to 100, while the seed writes 250.
                var lSplitterTab3 = INIRead(mIniFile, "Gui", "splittertabsub1");

                int intH;
                if (int.TryParse(lSplitterTab3, out intH))
                    return Convert.ToInt32(lSplitterTab3);
                return 100;
            }
            set
            {
                WriteGuiClientSetting("splittertabsub1", value.ToString());
            }
        }
        public int SplittertabSub2
        {
            get
            {
                // Falls back to 100, while the seed writes 200.
                var lSplitterTab4 = INIRead(mIniFile, "Gui", "splittertabsub2");

                int intH;
                if (int.TryParse(lSplitterTab4, out intH))
                    return Convert.ToInt32(lSplitterTab4);
                return 100;
            }
            set
            {
                WriteGuiClientSetting("splittertabsub2", value.ToString());
            }
        }
        public int SplittertabSuspend
        {
            get
            {
                // Falls back to 100, while the seed writes 200.
                var lSplitterTab5 = INIRead(mIniFile, "Gui", "splittertabsuspend");

                int intH;
                if (int.TryParse(lSplitterTab5, out intH))
                    return Convert.ToInt32(lSplitterTab5);
                return 100;
            }
            set
            {
                WriteGuiClientSetting("splittertabsuspend", value.ToString());
            }
        }
        public int BarSelectedTableIndex
        {
            get
            {
                // 0 is both the seeded value and the fallback.
                var lSplitterTab1 = INIRead(mIniFile, "Gui", "barselectedtableindex");

                int intH;
                if (int.TryParse(lSplitterTab1, out intH))
                    return Convert.ToInt32(lSplitterTab1);
                return 0;
            }
            set
            {
                WriteGuiClientSetting("barselectedtableindex", value.ToString());
            }
        }
        public bool BarShowPopupKeyboard
        {
            get
            {
                var lShowKeyboard = INIRead(mIniFile, "Gui", "barkeyboardpopup");
                // Accepts "1" or "true" in any case. The setter always writes lowercase
                // true/false, and the seed is "false".
                if (lShowKeyboard.Trim() == "1" || lShowKeyboard.ToLower().Trim() == "true")
                    return true;
                else
                    return false;
            }
            set
            {
                if (value == true)
                    WriteGuiClientSetting("barkeyboardpopup", "true");
                else
                    WriteGuiClientSetting("barkeyboardpopup", "false");
            }
        }
        public int PosPointId
        {
            get
            {
                // The fallback of 1 matches the seeded value.
                var lPosPointId = INIRead(mIniFile, "Common", "pospointid");
                int intH;
                if (int.TryParse(lPosPointId, out intH))
                    return Convert.ToInt32(lPosPointId);
                return 1;
            }
            set
            {
                WriteCommonClientSetting("pospointid", value.ToString());
            }
        }
        /// <summary>
        /// Terminal identifier sent as pospoint on ClubDesk check-ins. Without a setting the
        /// TorveNo display id is used, and 3 when that is not set either.
        /// </summary>
        public int ClubDeskCheckInPointId
        {
            get
            {
                int value;
                // Any integer stored in clubdeskcheckinpointid is used as is, including 0 and
                // negatives. Otherwise torvenodisplayid is used only when it is positive: with no
                // own key and torvenodisplayid "2" the result is 2, and with it "0" or missing the
                // result is 3. Unlike the TorveNoDisplayId getter, nothing is written back.
                if (int.TryParse(INIRead(mIniFile, "Common", "clubdeskcheckinpointid"), out value))
                    return value;
                int displayId;
                if (int.TryParse(INIRead(mIniFile, "Common", "torvenodisplayid"), out displayId) && displayId > 0)
                    return displayId;
                return 3;
            }
            set
            {
                WriteCommonClientSetting("clubdeskcheckinpointid", value.ToString());
            }
        }
        /// <summary>
        /// Screenid of the ClubCheckin.Client group behind the check-in buttons
        /// on the ClubDesk counter screen (-2 = not configured).
        /// </summary>
        public int ClubDeskClientScreenId
        {
            get
            {
                int value;
                // Returns -2 when missing or unparsable; any stored integer, -1 included, is
                // returned as is.
                if (int.TryParse(INIRead(mIniFile, "Common", "clubdeskclientscreenid"), out value))
                    return value;
                return -2;
            }
            set
            {
                WriteCommonClientSetting("clubdeskclientscreenid", value.ToString());
            }
        }
        /// <summary>
        /// Use the card reader on the ClubDesk counter screen to check members in.
        /// </summary>
        public bool ClubDeskScanChecksIn
        {
            get
            {
                // Not seeded, so it reads as false until set to True.
                return INIRead(mIniFile, "Common", "clubdeskscancheckin").ToLower().Trim() == "true";
            }
            set
            {
                WriteCommonClientSetting("clubdeskscancheckin", Convert.ToString(value));
            }
        }
        /// <summary>
        /// Connect card scans to a local eID reader.
        /// </summary>
        public bool ConnectEid
        {
            get
            {
                // Not seeded. Only "true" in any case turns it on.
                return INIRead(mIniFile, "Common", "connecteid").ToLower().Trim() == "true";
            }
            set
            {
                WriteCommonClientSetting("connecteid", Convert.ToString(value));
            }
        }
        public int CheckinDisplayId
        {
            get 
            {
                // This getter repairs the file: when the text is missing or unparsable it writes
                // "1" back before returning 1, so reading can change the file on disk.
                var lcheckinDisplayId = INIRead(mIniFile, "Common", "checkindisplayid");
                int intH;
                if (int.TryParse(lcheckinDisplayId, out intH))
                    return Convert.ToInt32(lcheckinDisplayId);
                else
                    WriteCommonClientSetting("checkindisplayid", "1");
                return 1;
            }
            set 
            {
                WriteCommonClientSetting("checkindisplayid", value.ToString());
            }
        }
        public int TorveNoDisplayId
        {
            get 
            {
                // Repairs itself in the same way with 3. ClubDeskCheckInPointId reads this key
                // directly and ignores values that are not positive.
                var lclubCheckinDisplayId = INIRead(mIniFile, "Common", "torvenodisplayid");

                int intH;
                if (int.TryParse(lclubCheckinDisplayId, out intH))
                    return Convert.ToInt32(lclubCheckinDisplayId);
                else
                    WriteCommonClientSetting("torvenodisplayid", "3");
                return 3;
            }
            set 
            {
                WriteCommonClientSetting("torvenodisplayid", value.ToString());
            }
        }
        public int BarTenderDisplayId
        {
            get
            {
                // Not seeded and never written back; returns -1 when missing.
                var lbartenderDisplayId = INIRead(mIniFile, "Common", "bartenderdisplayid");
                int intH;
                if (int.TryParse(lbartenderDisplayId, out intH))
                    return Convert.ToInt32(lbartenderDisplayId);
                return -1;
            }
            set
            {
                WriteCommonClientSetting("bartenderdisplayid", value.ToString());
            }
        }
        public int DbOwner
        {
            get 
            {
                // Writes "1" back when missing or unparsable. Because db_owner is also the marker
                // CheckAndCreateIniFile tests, this write makes a later construction treat the
                // file as already seeded.
                var ldbOwner = INIRead(mIniFile, "Common", "db_owner");
                int intH;
                if (int.TryParse(ldbOwner, out intH))
                    return Convert.ToInt32(ldbOwner);
                else
                    WriteCommonClientSetting("db_owner", "1");
                return 1;
            }
            set 
            {
                // Ignored while DbOwnerFixed is true, that is, while db_owner_fixed is exactly
                // "1". The caller gets no sign that the value was not stored.
                if (!DbOwnerFixed)
                    WriteCommonClientSetting("db_owner", value.ToString());
            }
        }
        public int DbOwnerBar
        {
            get
            {
                // Writes "-1" back when the stored text is missing or unparsable.
                var ldbOwnerBar = INIRead(mIniFile, "Common", "db_owner_bar");

                int intH;
                if (int.TryParse(ldbOwnerBar, out intH))
                    return Convert.ToInt32(ldbOwnerBar);
                else
                {
                    WriteCommonClientSetting("db_owner_bar", "-1");
                }
                return -1;
            }
            set 
            {
                // Uses the same DbOwnerFixed guard as DbOwner, so a fixed owner blocks both keys
                // at once.
                if (!DbOwnerFixed)
                    WriteCommonClientSetting("db_owner_bar", value.ToString());
            }
        }
        public int DeviceManagerId
        {
            // Device belongs to this Device Manager (0 = not linked to a Device Manager).
            get
            {
                // Writes "0" back when missing or unparsable, so the key exists after the first
                // read.
                int intH;
                if (int.TryParse(INIRead(mIniFile, "Common", "device_mgr_id"), out intH))
                    return intH;
                WriteCommonClientSetting("device_mgr_id", "0");
                return 0;
            }
            set
            {
                WriteCommonClientSetting("device_mgr_id", value.ToString());
            }
        }
        public bool DbOwnerFixed
        {
            get 
            {
                // Only "1" locks the owner; "true" or "True" do not. The setter writes 1 or 0 to
                // match.
                if (INIRead(mIniFile, "Common", "db_owner_fixed").Trim() == "1")
                {
                    return true;
                }
                else
                    return false;
            }
            set 
            {
                if (value == true)
                    WriteCommonClientSetting("db_owner_fixed", "1");
                else
                    WriteCommonClientSetting("db_owner_fixed", "0");
            }
        }
        public int DbOwnerLocked
        {
            // -1 = unlocked
            get
            {
                // Writes "-1" back when missing or unparsable. No setter in this class checks this
                // value; only DbOwnerFixed guards the owner setters.
                var ldbOwnerLocked = INIRead(mIniFile, "Common", "db_owner_locked");
                int intH;
                if (int.TryParse(ldbOwnerLocked, out intH))
                    return Convert.ToInt32(ldbOwnerLocked);
                else
                    WriteCommonClientSetting("db_owner_locked", "-1");
                return -1;
            }
            set
            {
                WriteCommonClientSetting("db_owner_locked", value.ToString());
            }
        }
        public int ClubId
        {
            get 
            {
                // Writes "0" back when missing or unparsable.
                var lclubId = INIRead(mIniFile, "Common", "club_id");

                int intH;
                if (int.TryParse(lclubId, out intH))
                    return intH;
                else
                    WriteCommonClientSetting("club_id", "0");
                return 0;
            }
            set 
            {
                WriteCommonClientSetting("club_id", value.ToString());
            }
        }
        public int BarcodeEndLineChar
        {
            get
            {
                int anInt;
                // Read-only. Returns 13 when missing or unparsable, and otherwise any stored
                // integer, with no check that it is a valid character code.
                if (int.TryParse(INIRead(mIniFile, "Io", "barcode_eol_ascii"), out anInt))
                    return anInt;
                else
                    return 13;
            }
        }
        public string BarcodeIgnoreChar
        {
            get
            {
                // Raw text, empty when unset; read-only.
                return INIRead(mIniFile, "Io", "barcode_ignore_char");
            }
        }
        public int SaleCalendarView
        {
            get
            {
                // Returns 8 when missing or unparsable; EmployeeCalendarView uses the same
                // fallback.
                var lSaleCalendarView = INIRead(mIniFile, "Common", "salecalendarview");
                int intH;
                if (int.TryParse(lSaleCalendarView, out intH))
                    return Convert.ToInt32(lSaleCalendarView);
                return 8;
            }
            set
            {
                WriteCommonClientSetting("salecalendarview", value.ToString());
            }
        }
        public int EmployeeCalendarView
        {
            get
            {
                var lEmployeeCalendarView = INIRead(mIniFile, "Common", "employeecalendarview");
                int intH;
                if (int.TryParse(lEmployeeCalendarView, out intH))
                    return Convert.ToInt32(lEmployeeCalendarView);
                return 8;
            }
            set
            {
                WriteCommonClientSetting("employeecalendarview", value.ToString());
            }
        }
        /// <summary>
        /// Comma-separated SUBSCRIPTION_PROJECT ids the ticket search filters on,
        /// empty = all projects.
        /// </summary>
        public string TicketSearchProjectIds
        {
            get
            {
                // Returned as raw text; splitting on commas is left to the caller.
                return INIRead(mIniFile, "Common", "ticketsearchprojectids");
            }
            set
            {
                // Null is stored as an empty string rather than deleting the key, and that reads
                // back the same as an unset key.
                WriteCommonClientSetting("ticketsearchprojectids", value ?? string.Empty);
            }
        }
        /// <summary>
        /// Comma-separated state ids the ticket search filters on, empty = all states.
        /// </summary>
        public string TicketSearchStatusIds
        {
            get
            {
                return INIRead(mIniFile, "Common", "ticketsearchstatusids");
            }
            set
            {
                WriteCommonClientSetting("ticketsearchstatusids", value ?? string.Empty);
            }
        }
        /// <summary>
        /// The SUBSCRIPTION_PROJECT id the ticket maintenance works in. 0 = not chosen yet.
        /// </summary>
        public int TicketMaintainProjectId
        {
            get
            {
                int value;
                // Returns 0 when missing or unparsable; nothing is written back.
                if (int.TryParse(INIRead(mIniFile, "Common", "ticketmaintainprojectid"), out value))
                    return value;
                return 0;
            }
            set
            {
                WriteCommonClientSetting("ticketmaintainprojectid", value.ToString());
            }
        }
        /// <summary>
        /// The SUBSCRIPTION_PROJECT id the project dashboard works in. 0 = not chosen yet.
        /// </summary>
        public int TicketDashboardProjectId
        {
            get
            {
                int value;
                if (int.TryParse(INIRead(mIniFile, "Common", "ticketdashboardprojectid"), out value))
                    return value;
                return 0;
            }
            set
            {
                WriteCommonClientSetting("ticketdashboardprojectid", value.ToString());
            }
        }
        /// <summary>
        /// The staff id of the employee the project dashboard works in. 0 = not chosen yet.
        /// </summary>
        public int TicketDashboardEmployeeId
        {
            get
            {
                int value;
                if (int.TryParse(INIRead(mIniFile, "Common", "ticketdashboardemployeeid"), out value))
                    return value;
                return 0;
            }
            set
            {
                WriteCommonClientSetting("ticketdashboardemployeeid", value.ToString());
            }
        }
        public int LastSaleIdShown
        {
            get
            {
                // Writes "0" back when missing or unparsable, so the first read on a new file
                // creates the key. The three counters below follow the same pattern.
                var llastSaleIdShown = INIRead(mIniFile, "Common", "last_sale_id_shown"); //"0";
                int intH;
                if (int.TryParse(llastSaleIdShown, out intH))
                    return Convert.ToInt32(llastSaleIdShown);
                WriteCommonClientSetting("last_sale_id_shown", "0");
                return 0;
            }
            set
            {
                WriteCommonClientSetting("last_sale_id_shown", value.ToString());
            }
        }
        public int LastSubscriptionSaleIdShown
        {
            get
            {
                // Uses the last_sub_sale_id_shown key and repairs it to "0" in the same way.
                var llastSubscriptionSaleIdShown = INIRead(mIniFile, "Common", "last_sub_sale_id_shown"); //"0";
                int intH;
                if (int.TryParse(llastSubscriptionSaleIdShown, out intH))
                    return Convert.ToInt32(llastSubscriptionSaleIdShown);
                WriteCommonClientSetting("last_sub_sale_id_shown", "0");
                return 0;
            }
            set
            {
                WriteCommonClientSetting("last_sub_sale_id_shown", value.ToString());
            }
        }
        public int LastCodaboxIdShown
        {
            get
            {
                // Uses the last_coda_id_shown key and repairs it to "0".
                var llastCodaboxIdShown = INIRead(mIniFile, "Common", "last_coda_id_shown"); //"0";
                int intH;
                if (int.TryParse(llastCodaboxIdShown, out intH))
                    return Convert.ToInt32(llastCodaboxIdShown);
                WriteCommonClientSetting("last_coda_id_shown", "0");
                return 0;
            }
            set
            {
                WriteCommonClientSetting("last_coda_id_shown", value.ToString());
            }
        }
        public int LastSMSIdShown
        {
            get
            {
                // Uses the last_sms_id_shown key and repairs it to "0".
                var llastSmsIdShown = INIRead(mIniFile, "Common", "last_sms_id_shown"); //"0";
                int intH;
                if (int.TryParse(llastSmsIdShown, out intH))
                    return Convert.ToInt32(llastSmsIdShown);
                WriteCommonClientSetting("last_sms_id_shown", "0");
                return 0;
            }
            set
            {
                WriteCommonClientSetting("last_sms_id_shown", value.ToString());
            }
        }
        public bool SalesDashboardNewLeads
        {
            get
            {
                // Defaults to on: only "false" in any case gives false, so a missing key or "0"
                // gives true. The setter writes True or False; the other dashboard flags below
                // follow the same rule.
                if (INIRead(mIniFile, "Common", "saledashboardnewleads").ToLower().Trim() == "false")
                    return false;
                else
                    return true;
            }
            set
            {
                WriteCommonClientSetting("saledashboardnewleads", Convert.ToString(value));
            }
        }
        public bool SalesDashboardInterrupted
        {
            get
            {
                if (INIRead(mIniFile, "Common", "saledashboardinterrupted").ToLower().Trim() == "false")
                    return false;
                else
                    return true;
            }
            set
            {
                WriteCommonClientSetting("saledashboardinterrupted", Convert.ToString(value));
            }
        }
        public bool SalesDashboardToLate
        {
            get
            {
                // The key is spelled saledashboardtolate, to match the property name.
                if (INIRead(mIniFile, "Common", "saledashboardtolate").ToLower().Trim() == "false")
                    return false;
                else
                    return true;
            }
            set
            {
                WriteCommonClientSetting("saledashboardtolate", Convert.ToString(value));
            }
        }
        public bool SalesDashboardToday
        {
            get
            {
                if (INIRead(mIniFile, "Common", "saledashboardtoday").ToLower().Trim() == "false")
                    return false;
                else
                    return true;
            }
            set
            {
                WriteCommonClientSetting("saledashboardtoday", Convert.ToString(value));
            }
        }
        public bool SalesDashboardPlanned
        {
            get
            {
                if (INIRead(mIniFile, "Common", "saledashboardplanned").ToLower().Trim() == "false")
                    return false;
                else
                    return true;
            }
            set
            {
                WriteCommonClientSetting("saledashboardplanned", Convert.ToString(value));
            }
        }

        public bool SalesDashboardFinished
        {
            get
            {
                if (INIRead(mIniFile, "Common", "saledashboardfinished").ToLower().Trim() == "false")
                    return false;
                else
                    return true;
            }
            set
            {
                WriteCommonClientSetting("saledashboardfinished", Convert.ToString(value));
            }
        }

        public int SalesDashboardFinishedDays
        {
            get
            {
                // Returns 0 when missing; there is no range check.
                var lSalesDashboardFinishedDays = INIRead(mIniFile, "Common", "saledashboardfinisheddays");
                int intH;
                if (int.TryParse(lSalesDashboardFinishedDays, out intH))
                    return Convert.ToInt32(lSalesDashboardFinishedDays);
                return 0;
            }
            set
            {
                WriteCommonClientSetting("saledashboardfinisheddays", value.ToString());
            }
        }

        /// <summary>
        /// Comma separated statuses hidden on the orders dashboard(by ID)
        /// </summary>
        public string OrdersDashboardHiddenStatuses
        {
            get
            {
                // INIRead never returns null, so the coalesce is only a guard; the result is empty
                // when unset.
                return INIRead(mIniFile, "Common", "ordersdashboardhiddenstatuses") ?? string.Empty;
            }
            set
            {
                WriteCommonClientSetting("ordersdashboardhiddenstatuses", value ?? string.Empty);
            }
        }

        /// <summary>
        /// When for status closed you want to see the closed orders for the last number of  days. Setting is optional
        /// </summary>
        public int OrdersDashboardClosedDays
        {
            get
            {
                // Returns 30 when missing or unparsable. 0 and negatives are returned as stored.
                var raw = INIRead(mIniFile, "Common", "ordersdashboardcloseddays");
                int value;
                if (int.TryParse(raw, out value))
                    return value;
                return 30;
            }
            set
            {
                WriteCommonClientSetting("ordersdashboardcloseddays", value.ToString());
            }
        }

        /// <summary>
        /// Per expander-panel collapsed state, keyed by a stable logical key derived from the caption.
        /// Stored in the Gui section under collapsed_&lt;key&gt;; default is expanded.
        /// </summary>
        public bool GetPanelCollapsed(string aKey)
        {
            // The key is lowercased, so "Payments" and "payments" both map to collapsed_payments,
            // and a null key maps to the bare collapsed_ entry. Only "true" in any case, after
            // trimming, means collapsed.
            return INIRead(mIniFile, "Gui", "collapsed_" + (aKey ?? string.Empty).ToLower()).Trim().ToLower() == "true";
        }

        public void SetPanelCollapsed(string aKey, bool aCollapsed)
        {
            // Writes lowercase true/false, which the getter reads back case-insensitively.
            WriteGuiClientSetting("collapsed_" + (aKey ?? string.Empty).ToLower(), aCollapsed ? "true" : "false");
        }
    }
}
