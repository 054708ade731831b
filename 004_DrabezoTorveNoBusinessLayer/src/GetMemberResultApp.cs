namespace Drabezo.TorveNo.BusinessLayer
{
    /// <summary>
    /// A member as the app shows it beside a booking, a comment or a family.
    /// </summary>
    public class GetMemberResultApp
    {
        public int Id { get; set; }
        public int OwnerId { get; set; }
        public string OwnerName { get; set; }
        public string FullName { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public ImageInfo Picture { get; set; }
        public string PictureUrl { get; set; }
    }
}
