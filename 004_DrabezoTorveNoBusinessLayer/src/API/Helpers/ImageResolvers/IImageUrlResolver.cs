namespace Drabezo.TorveNo.BusinessLayer.API.Helpers.ImageResolvers
{
    /// <summary>
    /// Top-level URL-string-keyed resolver. Callers either hand it a flat path string
    /// (e.g. <c>"/exercise/166"</c>, <c>"/logo"</c>) or a pre-split array of entity-route pairs.
    /// </summary>
    public interface IImageUrlResolver
    {
        /// <param name="path">
        /// A raw path string (<c>"/exercise/166"</c>).
        /// </param>
        /// <param name="pairs">
        /// An array of pre-split entity-route pairs (<c>["exercise","166"]</c>).
        /// </param>
        byte[] Resolve(ConnectedUser _connectUser, string path, string[] pairs);
    }
}
