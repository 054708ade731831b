namespace TorveNo.Helpers
{
  /// <summary>
  /// Eén gelezen vinger: het beeld of raw image zoals het uit de API komt,
  /// met de afmetingen
  /// </summary>
  public sealed class FingerScan
  {
    /// <summary>
    /// Image stays as the API supplied it: a byte array or a raw COM image. Res is the resolution;
    /// SecuGen scans pass 500.
    /// </summary>
    public FingerScan(object aImage, int aWidth, int aHeight, int aRes)
    {
      Image  = aImage;
      Width  = aWidth;
      Height = aHeight;
      Res    = aRes;
    }

    public object Image { get; }
    public int    Width { get; }
    public int    Height { get; }
    public int    Res { get; }
  }
}
