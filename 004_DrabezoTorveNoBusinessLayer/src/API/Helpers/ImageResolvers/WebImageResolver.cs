/*
 * Base for image resolvers that fetch picture bytes over HTTP or HTTPS. DownloadImage accepts only
 * absolute http or https URLs and checks the host with IsBlockedHost. It then follows redirects by
 * hand, so each Location target gets the same checks before it is requested. A URL that fails any
 * check returns null; the final non-redirect response is read fully into a byte array.
 */
namespace Drabezo.TorveNo.BusinessLayer.API.Helpers.ImageResolvers
{
    using System;
    using System.IO;
    using System.Net;
    using System.Net.Sockets;

    public abstract class WebImageResolver : IImageResolver
    {
        public abstract byte[] Resolve(ConnectedUser _connectUser, string[] pairs);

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

            HttpWebResponse response;
            var lRedirectCount = 0;
            while (true)
            {
                var request = (HttpWebRequest)WebRequest.Create(imageUri);
                // Automatic redirects are off so each hop can be checked; the loop ends on a
                // non-3xx status or on a 3xx without Location.
                request.AllowAutoRedirect = false;
                // GetResponse throws WebException for error statuses, so those propagate rather
                // than returning null.
                response = (HttpWebResponse)request.GetResponse();
                var lStatusCode = (int)response.StatusCode;
                var lLocation = response.Headers[HttpResponseHeader.Location];
                if (lStatusCode < 300 || lStatusCode > 399 || string.IsNullOrEmpty(lLocation))
                {
                    break;
                }
                response.Close();
                // The hop count is capped by the request's MaximumAutomaticRedirections, and a
                // relative Location is resolved against the current URI.
                if (++lRedirectCount > request.MaximumAutomaticRedirections
                    || !Uri.TryCreate(imageUri, lLocation, out imageUri)
                    || (imageUri.Scheme != Uri.UriSchemeHttp && imageUri.Scheme != Uri.UriSchemeHttps)
                    || IsBlockedHost(imageUri))
                {
                    return null;
                }
            }

            using (response)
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
        /// A host name that is not an IP literal is resolved and blocked when any resolved address is blocked.
        /// IP literals are checked by address below.
        /// </summary>
        private static bool IsBlockedHost(Uri aUri)
        {
            // Loopback names such as localhost are caught before any DNS lookup; a failed lookup
            // counts as blocked.
            if (aUri.IsLoopback)
            {
                return true;
            }
            if (!IPAddress.TryParse(aUri.Host, out var lIpAddress))
            {
                IPAddress[] lResolved;
                try
                {
                    lResolved = Dns.GetHostAddresses(aUri.DnsSafeHost);
                }
                catch (SocketException)
                {
                    return true;
                }
                foreach (var lAddress in lResolved)
                {
                    if (IsBlockedAddress(lAddress))
                    {
                        return true;
                    }
                }
                return false;
            }
            return IsBlockedAddress(lIpAddress);
        }

        private static bool IsBlockedAddress(IPAddress lIpAddress)
        {
            if (lIpAddress.IsIPv4MappedToIPv6)
            {
                lIpAddress = lIpAddress.MapToIPv4();
            }
            if (IPAddress.IsLoopback(lIpAddress))
            {
                return true;
            }
            if (lIpAddress.AddressFamily == AddressFamily.InterNetworkV6)
            {
                // Apart from loopback, only IPv6 link-local (fe80::/10) and site-local (fec0::/10)
                // addresses are blocked.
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
