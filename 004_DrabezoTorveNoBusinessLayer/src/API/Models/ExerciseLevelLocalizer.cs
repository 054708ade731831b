namespace Drabezo.TorveNo.BusinessLayer.API.Models
{
    /// <summary>
    /// The label of an exercise level (1 beginner, 2 medium, 3 hard) in the connected user's
    /// language; any other value gives an empty text.
    /// </summary>
    public static class ExerciseLevelLocalizer
    {
        public static string Localize(ConnectedUser aConnectedUser, int aLevel)
        {
            switch (aLevel)
            {
                case 1: return aConnectedUser.LanguageResources.Translate("lblbeginnerlevel");
                case 2: return aConnectedUser.LanguageResources.Translate("lblMediumlevel");
                case 3: return aConnectedUser.LanguageResources.Translate("lblHardLevel");
                default: return "";
            }
        }
    }
}
