using System.IO;

namespace ClubAssist
{
  /// <summary>
  /// The settings TorveNo hands ClubAssist in ClubAssist.dat beside the agent: the connection string (sealed) on
  /// the first line, then this workstation's club id.
  /// </summary>
  internal sealed partial class SupportSettings
  {
    private const string FileName = "ClubAssist.dat";

    private string mSealedConnection = string.Empty;

    /// <summary>The settings in <paramref name="aFolder"/>, or null when TorveNo never handed any over.</summary>
    public static SupportSettings Read(string aFolder)
    {
      try
      {
        string lPath = Path.Combine(aFolder ?? string.Empty, FileName);
        if (!File.Exists(lPath))
          return null;
        string[] lLines = File.ReadAllLines(lPath);
        return new SupportSettings { mSealedConnection = lLines.Length > 0 ? lLines[0].Trim() : string.Empty };
      }
      catch
      {
        return null;
      }
    }
  }
}
