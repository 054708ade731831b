namespace TorveNo
{
    /// <summary>
    /// A record with a photo (member, lead, employee): what the photo window shows, and where an edited photo goes.
    /// </summary>
    public interface IRecordPhoto
    {
        byte[] PhotoBytes { get; }
        string PhotoTitle { get; }
        bool CanEditPhoto { get; }
        void SetPicture(System.Drawing.Image aImage, byte[] aBytes);
    }
}
