namespace Drabezo.TorveNo.BusinessLayer
{
    /// <summary>
    /// With no explicit values, CloseApplication is 0 and the default.
    /// </summary>
    public enum AutoCloseTask
    {
        CloseApplication,
        ShutdownPC,
        RestartPC,
        // The desktop's POS settings: Standard (times but no task of its own) and log off.
        None,
        Logoff
    }
}
