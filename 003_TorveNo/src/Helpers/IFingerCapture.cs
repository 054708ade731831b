namespace TorveNo.Helpers
{
    /// <summary>
    /// A screen that takes the fingers the reader reads (enrolling) instead of having them recognised and checked in.
    /// </summary>
    public interface IFingerCapture
    {
        void ShowScan(FingerScan aScan);
        void ShowStatus(string aText);
    }
}
