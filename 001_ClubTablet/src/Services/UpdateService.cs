namespace ClubTablet.Services
{
    /// <summary>
    /// The tablet's application updater, kept by the main view model. Nothing calls it yet, so it
    /// holds no members.
    /// </summary>
    public class UpdateService
    {
    }
}
