namespace Drabezo.Utilities.SmartCard
{
    /// <summary>How a connection shares the reader with other applications (PC/SC share mode).</summary>
    public enum SHARE
    {
        Exclusive = 1,
        Shared = 2,
        Direct = 3
    }

    /// <summary>Card protocols a connection accepts; T0 | T1 equals T0orT1.</summary>
    [System.Flags]
    public enum PROTOCOL
    {
        Undefined = 0,
        T0 = 1,
        T1 = 2,
        T0orT1 = T0 | T1
    }

    /// <summary>What happens to the card when a connection is closed.</summary>
    public enum DISCONNECT
    {
        Leave = 0,
        Reset = 1,
        Unpower = 2,
        Eject = 3
    }

    /// <summary>Raised on the card's watch thread; the argument is the tag given to StartCardEvents.</summary>
    public delegate void CardInsertedEventHandler(object aObject);

    /// <summary>Raised on the card's watch thread; the argument is the tag given to StartCardEvents.</summary>
    public delegate void CardRemovedEventHandler(object aObject);
}
