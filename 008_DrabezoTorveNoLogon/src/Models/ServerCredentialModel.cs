namespace Drabezo.TorveNo.Logon.Models
{
    /// <summary>
    /// Credentials Handler
    /// </summary>
    public class ServerCredentialModel
    {
        /// <summary>
        /// Username for SQL logon
        /// </summary>
        public string UserName { get; set; } = string.Empty;

        /// <summary>
        /// Password for SQL logon
        /// </summary>
        public string Password { get; set; } = string.Empty;
        public string Catalog { get; set; } = string.Empty;
        public string Server { get; set; } = string.Empty;
        public int ClubId { get; set; }

        public string ClientId { get; set; }
        /// <summary>
        /// When true, the splash screen stores the password in settings so the next start can
        /// connect without asking; otherwise it stores an empty password.
        /// </summary>
        public bool AutoLogOn { get; set; }

        /// <summary>
        /// Credentials were produced by the token login (setup token) in
        /// TokenViewModel rather than typed by the user or read from the
        /// stored settings. The splash screen still connects and persists them.
        /// </summary>
        public bool FromToken { get; set; }
    }
}
