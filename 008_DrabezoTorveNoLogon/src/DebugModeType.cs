namespace Drabezo.TorveNo.Logon
{
    /// <summary>
    /// Values follow declaration order: Off 0, On 1, LogMode 2, OnFirstOfTheMonth 3.
    /// </summary>
    public enum DebugModeType
    {
        Off,
        On,
        LogMode,
        // Club Server's names for Off and On.
        DebugOff = Off,
        DebugOn = On,
        // The desktop's mode that switches itself off on the first of the month.
        OnFirstOfTheMonth = 3
    }
}
