namespace TorveNo
{
    /// <summary>
    /// A hardware row that a device test reports to; both calls may come from any thread.
    /// </summary>
    public interface IHwRow
    {
        void SetStatus(string aText);
        void SetTestBusy(bool aBusy, bool aCancellable = false);
    }
}
