/*
 * Carries one named binary blob together with its content type.
 */
namespace Drabezo.TorveNo.BusinessLayer.API.Models.Common
{
    public class BlobRequestDTO
    {
        public string BlobName { get; set; }

        public BlobContentType ContentType { get; set; }

        public byte[] Blob { get; set; }
    }
}
