namespace Drabezo.TorveNo.BusinessLayer
{
    /// <summary>The [EMAILBEACON] superlink, filled when ClubServer sends the mail.</summary>
    public partial class ConnectedUser
    {
        /// <summary>
        /// Puts a one-pixel image in place of [EMAILBEACON] in an HTML body; the web site marks the
        /// outbox message as read when the image is fetched. A plain-text body cannot load an image,
        /// so there the superlink is removed.
        /// </summary>
        public string ApplyEmailBeacon(string aBody, int aOutboxId, bool aIsHtml)
        {
            if (string.IsNullOrEmpty(aBody) || aBody.IndexOf("[EMAILBEACON]", System.StringComparison.OrdinalIgnoreCase) < 0)
                return aBody;
            string lBeacon = string.Empty;
            if (aIsHtml)
                lBeacon = "<img src=\"" + GetBaseUrlCore(0, true) + "/api/General/EmailBeacon?id=" + aOutboxId + "\" width=\"1\" height=\"1\" alt=\"\" style=\"border:0\" />";
            return System.Text.RegularExpressions.Regex.Replace(aBody, System.Text.RegularExpressions.Regex.Escape("[EMAILBEACON]"), lBeacon.Replace("$", "$$"), System.Text.RegularExpressions.RegexOptions.IgnoreCase);
        }
    }
}
