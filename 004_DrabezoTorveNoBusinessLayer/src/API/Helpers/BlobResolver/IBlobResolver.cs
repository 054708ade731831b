namespace Drabezo.TorveNo.BusinessLayer.API.Helpers.BlobResolver
{
    /// <summary>
    /// Format-agnostic byte resolver. Sibling of <see cref="Helpers.ImageResolvers.IImageResolver"/>
    /// but without the image-only semantics.
    /// </summary>
    public interface IBlobResolver
    {
        /// <summary>
        /// Resolves the front-end compound-primary-key pairs to a blob and stamps the right content-type.
        /// </summary>
        /// <param name="pairs">The entity-route pairs identifying the blob.</param>
        /// <param name="contentType">The derived content-type.</param>
        /// <returns>The bytes as stored.</returns>
        byte[] Resolve(ConnectedUser _connectUser, string[] pairs, out string contentType);
    }
}
