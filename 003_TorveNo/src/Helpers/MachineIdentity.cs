using Microsoft.Win32;
using System;
using System.IO;

namespace TorveNo.Helpers
{
    /// <summary>
    /// This PC's lasting identity, for the relay and the workstation register: Windows' machine GUID, or, where
    /// there is none, an id made once and kept in the common application data.
    /// </summary>
    internal static class MachineIdentity
    {
        private static string mId;

        public static string Get()
        {
            if (mId != null)
                return mId;
            try
            {
                using (RegistryKey lBase = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry64))
                using (RegistryKey lKey = lBase.OpenSubKey("SOFTWARE\\Microsoft\\Cryptography"))
                {
                    string lGuid = lKey?.GetValue("MachineGuid") as string;
                    if (!string.IsNullOrWhiteSpace(lGuid))
                        return mId = lGuid.Trim().ToLowerInvariant();
                }
            }
            catch { }
            string lFile = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "TorveNo", "machine-id.txt");
            try
            {
                if (File.Exists(lFile) && File.ReadAllText(lFile).Trim().Length > 0)
                    return mId = File.ReadAllText(lFile).Trim();
                Directory.CreateDirectory(Path.GetDirectoryName(lFile));
                File.WriteAllText(lFile, Guid.NewGuid().ToString());
                return mId = File.ReadAllText(lFile).Trim();
            }
            catch
            {
                // Not kept: this run still answers with one id throughout.
                return mId = Guid.NewGuid().ToString();
            }
        }
    }
}
