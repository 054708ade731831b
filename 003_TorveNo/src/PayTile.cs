using System.Windows;
using System.Windows.Interop;
using Drabezo.TorveNo.BusinessLayer;
using Drabezo.TorveNo.Logon;
using Drabezo.TorveNo.Ctep;
using Drabezo.Utilities.Beid;
using MahApps.Metro.IconPacks;

namespace TorveNo;

/// <summary>
/// Een betaaltegel. <see cref="Sub"/> is de extra regel onder de naam; een
/// lege string wordt als leeg opgeslagen in plaats van null.
/// </summary>
internal sealed class PayTile : ObservableObject
{
    public int    PayId    { get; set; }
    public string Name     { get; set; } = string.Empty;
    /// <summary>
    /// Only Sub goes through Set; changes to the other, plain properties do not pass through it.
    /// </summary>
    public string Sub
    {
        get => _sub;
        set => Set(ref _sub, value ?? string.Empty, nameof(Sub));
    }

    public PackIconLucideKind Icon      { get; set; }
    public bool IsCash                   { get; set; }
    public bool PrintsTicket             { get; set; }

    private string _sub = string.Empty;
}
