namespace Drabezo.TorveNo.BusinessLayer
{
    /// <summary>
    /// With no explicit values, CloseApplication is 0 and the default.
    /// </summary>
    public enum AutoCloseTask
    {
        CloseApplication,
        ShutdownPC,
        RestartPC
    }
}
