using System;
using System.Linq;
using System.Net.NetworkInformation;
using System.Security.Cryptography;
using System.Text;

namespace Drabezo.TorveNo.BusinessLayer
{
    /// <summary>
    /// A stable id of this computer: the same on every start, different between computers.
    /// </summary>
    public static class MachineIdentity
    {
        private static string mId;

        /// <summary>
        /// 32 hexadecimal characters made from the computer's name and the address of its first
        /// network card that is not a loopback.
        /// </summary>
        public static string Get()
        {
            if (mId != null) return mId;
            string lMac = string.Empty;
            try
            {
                lMac = NetworkInterface.GetAllNetworkInterfaces()
                    .Where(n => n.NetworkInterfaceType != NetworkInterfaceType.Loopback)
                    .Select(n => n.GetPhysicalAddress().ToString())
                    .Where(a => a.Length > 0)
                    .OrderBy(a => a, StringComparer.Ordinal)
                    .FirstOrDefault() ?? string.Empty;
            }
            catch (NetworkInformationException)
            {
                // Without network information the name alone identifies the computer.
            }
            using (SHA256 lSha = SHA256.Create())
            {
                byte[] lHash = lSha.ComputeHash(Encoding.UTF8.GetBytes(Environment.MachineName.ToUpperInvariant() + "|" + lMac));
                mId = BitConverter.ToString(lHash, 0, 16).Replace("-", string.Empty);
            }
            return mId;
        }
    }
}
