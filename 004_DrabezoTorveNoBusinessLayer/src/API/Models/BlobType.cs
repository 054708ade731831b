/*
 * Blob categories with explicit values; None is 0, so an unset BlobType reads as None.
 */
namespace Drabezo.TorveNo.BusinessLayer.API.Models
{
    public enum BlobType
    {
        None = 0,
        Image = 1,
        Video = 2,
        File = 3
    }
}
