using System;
using System.Text;

namespace Drabezo.TorveNo.BusinessLayer
{
    /// <summary>
    /// The member's auto-logon links into the club's web portal: the target page is named in an
    /// encrypted payload, the same way as the invite link.
    /// </summary>
    public partial class Member
    {
        /// <summary>
        /// Payload: member id, target, Unix time stamp and Guid, separated by '#'; the portal opens
        /// the target for a user of type aUserType. Throws CryptographicException when the key
        /// cannot be used.
        /// </summary>
        private string MakeCoreAutoLogonUrl(string aTarget, string aUserType)
        {
            var lPublicKeyXml = "<RSAKeyValue>RSA_KEY_PLACEHOLDER</RSAKeyValue>";
            byte[] lEncrypted;
            using (var lRsa = new System.Security.Cryptography.RSACryptoServiceProvider())
            {
                lRsa.FromXmlString(lPublicKeyXml);
                long lTimestamp = new DateTimeOffset(ConnectedUser.Now).ToUnixTimeSeconds();
                string lRaw = $"{MemberId}#{aTarget}#{lTimestamp}#{Guid}";
                lEncrypted = lRsa.Encrypt(Encoding.UTF8.GetBytes(lRaw), false);
            }
            string lUrl = ConnectedUser.GetBaseUrlCore(OwnerId, true);
            if (!lUrl.EndsWith("/"))
                lUrl += "/";
            return lUrl + "client/" + aUserType.ToLowerInvariant() + "/autologon?id=" + ClubUtilities.EncodeURL(lEncrypted);
        }

        public string WebAutoLogonUrl => MakeCoreAutoLogonUrl("WebAutoLogonUrl", "Member");

        public string EInvoiceUrl => MakeCoreAutoLogonUrl("EInvoiceUrl", "Member");

        public string UnsubscribeUrl => MakeCoreAutoLogonUrl("UnsubscribeUrl", "Member");

        public string ConfirmEmailUrl(string aEmailAddress) => MakeCoreAutoLogonUrl("ConfirmEmail:" + aEmailAddress, "Member");

        public string ConfirmMobileNumberUrl(string aMobileNumber) => MakeCoreAutoLogonUrl("ConfirmMobile:" + aMobileNumber, "Member");

        /// <summary>The member's page to pay open card charges of a location or to put another card on file.</summary>
        public string CardSwitchUrl(int aOwnerId) => MakeCoreAutoLogonUrl("CardSwitch:" + aOwnerId, "Member");
    }
}
