namespace Drabezo.TorveNo.BusinessLayer.API.Helpers.ImageResolvers
{
    using System;
    using System.IO;
    using System.Net;
    using System.Net.Sockets;

    public abstract class WebImageResolver : IImageResolver
    {
        public abstract byte[] Resolve(ConnectedUser _connectUser, string[] pairs);

        /// <summary>
        /// Downloads only absolute http or https URLs whose host passes IsBlockedHost. Any refused
        /// URL returns null, the same as a missing response stream.
        /// </summary>
        protected static byte[] DownloadImage(string url)
        {
            if (!Uri.TryCreate((url ?? string.Empty).Trim(), UriKind.Absolute, out var imageUri))
            {
                return null;
            }
            if (imageUri.Scheme != Uri.UriSchemeHttp && imageUri.Scheme != Uri.UriSchemeHttps)
            {
                return null;
            }
            if (IsBlockedHost(imageUri))
            {
                return null;
            }

            var request = WebRequest.Create(imageUri);
            using (var response = request.GetResponse())
            using (var stream = response.GetResponseStream())
            {
                if (stream == null) return null;

                using (var memoryStream = new MemoryStream())
                {
                    stream.CopyTo(memoryStream);

                    return memoryStream.ToArray();
                }
            }
        }

        /// <summary>
        /// A host name that is not an IP literal is blocked only when Uri reports it as loopback.
        /// IP literals are checked by address below.
        /// </summary>
        private static bool IsBlockedHost(Uri aUri)
        {
            if (aUri.IsLoopback)
            {
                return true;
            }
            if (!IPAddress.TryParse(aUri.Host, out var lIpAddress))
            {
                return false;
            }
            if (IPAddress.IsLoopback(lIpAddress))
            {
                return true;
            }
            if (lIpAddress.AddressFamily == AddressFamily.InterNetworkV6)
            {
                return lIpAddress.IsIPv6LinkLocal || lIpAddress.IsIPv6SiteLocal;
            }

            var lBytes = lIpAddress.GetAddressBytes();

            return lBytes[0] == 10
                   || (lBytes[0] == 172 && lBytes[1] >= 16 && lBytes[1] <= 31)
                   || (lBytes[0] == 192 && lBytes[1] == 168)
                   || (lBytes[0] == 169 && lBytes[1] == 254)
                   || lBytes[0] == 0;
        }
    }
}
