namespace TorveNo
{
    /// <summary>A widget of the start screen.</summary>
    public interface IStartWidget
    {
    }
}
