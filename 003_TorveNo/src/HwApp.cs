using System;

namespace TorveNo
{
    /// <summary>The programs a hardware setting belongs to; a setting can belong to several.</summary>
    [Flags]
    public enum HwApp
    {
        TorveNo = 1,
        ClubDesk = 2,
        ClubCheckIn = 4,
        ClubKiosk = 8
    }
}
