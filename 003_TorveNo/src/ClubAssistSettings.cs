using System;
using System.IO;

using Drabezo.TorveNo.BusinessLayer;

namespace TorveNo
{
  /// <summary>
  /// ClubAssist's settings file: the connection string (encrypted) on the first line,
  /// then this workstation's club id in clear text.
  /// </summary>
  internal static class ClubAssistSettings
  {
    private const string FileName = "ClubAssist.dat";

    /// <summary>True when the file already holds this exact connection string (ignoring
    /// surrounding whitespace and case).</summary>
    public static bool HasSameConnection(string aFolder, string aConnectionString)
    {
      try
      {
        var lPath = Path.Combine(aFolder, FileName);
        if (!File.Exists(lPath) || string.IsNullOrEmpty(aConnectionString))
          return false;
        // The connection string is only on the first line. An empty file, or a line that will not
        // decrypt, counts as not the same.
        var lLines = File.ReadAllLines(lPath);
        return lLines.Length > 0
          && string.Equals(ClubUtilities.DecryptData(lLines[0]).Trim(), aConnectionString.Trim(), StringComparison.OrdinalIgnoreCase);
      }
      catch
      {
        return false;
      }
    }

    public static void Write(string aFolder, string aConnectionString, int aClubId)
    {
      var lLines = new[]
      {
        ClubUtilities.EncryptData(aConnectionString ?? string.Empty),
        aClubId.ToString()
      };
      // The whole file is replaced each time, first the encrypted connection, then the club id. A
      // null connection is stored as the encryption of an empty string.
      File.WriteAllLines(Path.Combine(aFolder, FileName), lLines);
    }
  }
}
