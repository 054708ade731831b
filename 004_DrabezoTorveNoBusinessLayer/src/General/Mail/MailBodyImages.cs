/*
 * Moves large base64 data-URI images out of a mail body into blob storage and puts the returned
 * URLs in their place. HoistInlineImages is a blocking wrapper that runs HoistInlineImagesAsync on
 * the thread pool. The async method decodes each distinct image and uploads those of at least
 * MinimumBytesToHoist bytes under a name taken from their SHA-256 hash. It then replaces every
 * occurrence of the uploaded images in one regex pass. Images that are too small, fail to decode
 * or fail to upload stay inline.
 */
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text.RegularExpressions;
using System.Threading.Tasks;

namespace Drabezo.TorveNo.BusinessLayer.General.Mail
{
    public static class MailBodyImages
    {
        private const string BlobFolder = "general/mailimages";
        private const int MinimumBytesToHoist = 4096;

        private static readonly Regex InlineImageRegex = new Regex(
            @"data:image/(?<type>[A-Za-z0-9.+-]+);base64,(?<data>[A-Za-z0-9+/=]+)",
            RegexOptions.Compiled);

        public static bool MayContainInlineImages(string aBody)
        {
            return !string.IsNullOrEmpty(aBody) && aBody.IndexOf("base64,", StringComparison.OrdinalIgnoreCase) >= 0;
        }

        public static string HoistInlineImages(ConnectedUser aConnectedUser, string aBody)
        {
            if (!MayContainInlineImages(aBody)) return aBody;
            // Task.Run moves the awaited uploads off the caller's synchronization context before
            // the call blocks on the result.
            return Task.Run(() => HoistInlineImagesAsync(aConnectedUser, aBody)).GetAwaiter().GetResult();
        }

        public static async Task<string> HoistInlineImagesAsync(ConnectedUser aConnectedUser, string aBody)
        {
            if (string.IsNullOrEmpty(aBody) || aBody.IndexOf("base64,", StringComparison.OrdinalIgnoreCase) < 0) return aBody;

            var lMatches = InlineImageRegex.Matches(aBody);
            if (lMatches.Count == 0) return aBody;

            var lUrls = new Dictionary<string, string>();
            foreach (Match lMatch in lMatches)
            {
                var lWhole = lMatch.Value;
                // An image that has already been uploaded is not uploaded again, and the same
                // dictionary drives the final replace.
                if (lUrls.ContainsKey(lWhole)) continue;

                try
                {
                    var lBytes = Convert.FromBase64String(lMatch.Groups["data"].Value);
                    if (lBytes.Length < MinimumBytesToHoist) continue;

                    var lImageType = lMatch.Groups["type"].Value.ToLowerInvariant();
                    var lExtension = lImageType == "jpeg" ? "jpg" : lImageType == "svg+xml" ? "svg" : lImageType;
                    using (var lHash = SHA256.Create())
                    {
                        // The name is the first 32 hex characters of the hash plus an extension,
                        // with jpeg mapped to jpg and svg+xml to svg. Identical bytes therefore
                        // get the same blob name.
                        var lName = BitConverter.ToString(lHash.ComputeHash(lBytes)).Replace("-", string.Empty).ToLowerInvariant().Substring(0, 32) + "." + lExtension;
                        lUrls[lWhole] = await aConnectedUser.GetBlobStorageService().UploadFileAsync(BlobFolder, lName, "image/" + lImageType, lBytes, false);
                    }
                }
                catch (Exception ex)
                {
                    // Logs only the base64 length and moves on, so the image stays inline.
                    aConnectedUser.InsertLoggingError(ex, false, "MailBodyImages.HoistInlineImagesAsync", "inline image of " + lMatch.Groups["data"].Value.Length + " base64 chars");
                }
            }

            if (lUrls.Count == 0) return aBody;

            // Matches without an uploaded URL are put back unchanged.
            return InlineImageRegex.Replace(aBody, match => lUrls.TryGetValue(match.Value, out var lUrl) ? lUrl : match.Value);
        }
    }
}
