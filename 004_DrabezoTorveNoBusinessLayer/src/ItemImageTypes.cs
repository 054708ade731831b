namespace Drabezo.TorveNo.BusinessLayer
{
    /// <summary>
    /// The kind of item a picture in general.stimage belongs to (its item_type column).
    /// </summary>
    public enum ItemImageTypes
    {
        Multiset = 1,
    }
}
