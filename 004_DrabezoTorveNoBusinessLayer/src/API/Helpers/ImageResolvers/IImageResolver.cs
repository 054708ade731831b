namespace Drabezo.TorveNo.BusinessLayer.API.Helpers.ImageResolvers
{
    /// <summary>
    /// "Fetch by entity + compound primary key" resolver. Implementations convert the URL pairs into
    /// a specific entity's lookup call and return the raw bytes.
    /// </summary>
    public interface IImageResolver
    {
        /// <summary>
        /// Unlike IBlobResolver, this returns only bytes and gives no content type.
        /// </summary>
        byte[] Resolve(ConnectedUser _connectUser, string[] pairs);
    }
}
