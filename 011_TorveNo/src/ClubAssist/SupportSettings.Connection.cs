using Drabezo.TorveNo.BusinessLayer;

namespace ClubAssist
{
  internal sealed partial class SupportSettings
  {
    /// <summary>The TorveNo database this PC belongs to; empty when none was handed over.</summary>
    public string ConnectionString
    {
      get
      {
        try
        {
          return mSealedConnection.Length == 0 ? string.Empty : ClubUtilities.DecryptData(mSealedConnection).Trim();
        }
        catch
        {
          return string.Empty;
        }
      }
    }

    /// <summary>True when ClubAssist runs on its own here, with no TorveNo database.</summary>
    public bool Standalone
    {
      get { return ConnectionString.Length == 0; }
    }
  }
}
