using System;
using System.Security.Cryptography;
using System.Text;

namespace Drabezo.TorveNo.BusinessLayer.Integrations.Workstations
{
    /// <summary>
    /// What this workstation is known by for remote support: its machine id, the support id
    /// shown to the user, and the remote access mode last read or chosen here.
    /// </summary>
    public static class WorkstationRegistry
    {
        /// <summary>
        /// The id of this machine (MachineIdentity.Get), set by the program at its start.
        /// </summary>
        public static string MachineId { get; set; } = string.Empty;

        /// <summary>
        /// The remote access mode last read from or stored on the server; 0 while unknown.
        /// </summary>
        public static int CachedAccessMode { get; set; }

        /// <summary>
        /// A nine-digit number that stands for the machine id, to read out to the support desk;
        /// empty while the machine id is unknown.
        /// </summary>
        public static string SupportId
        {
            get
            {
                if (string.IsNullOrEmpty(MachineId)) return string.Empty;
                using (SHA256 lSha = SHA256.Create())
                {
                    byte[] lHash = lSha.ComputeHash(Encoding.UTF8.GetBytes(MachineId));
                    ulong lNumber = BitConverter.ToUInt64(lHash, 0) % 1000000000UL;
                    return lNumber.ToString("000000000");
                }
            }
        }

        /// <summary>
        /// A support id in groups of three digits: "123456789" becomes "123 456 789".
        /// </summary>
        public static string FormatSupportId(string aSupportId)
        {
            if (string.IsNullOrWhiteSpace(aSupportId)) return string.Empty;
            string lDigits = aSupportId.Replace(" ", string.Empty);
            var lBuilder = new StringBuilder();
            for (int i = 0; i < lDigits.Length; i++)
            {
                if (i > 0 && (lDigits.Length - i) % 3 == 0) lBuilder.Append(' ');
                lBuilder.Append(lDigits[i]);
            }
            return lBuilder.ToString();
        }
    }
}
