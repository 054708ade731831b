using System;
using System.Windows.Input;
using Drabezo.TorveNo.BusinessLayer;

namespace ClubMaintenance {
    /// <summary>
    /// The admin chord: Ctrl+Shift plus the letter the club set in the parameter admin_mode_char,
    /// as in TorveNo; without that parameter there is no admin mode.
    /// </summary>
    static class AdminKey {
      public static bool IsChord(KeyEventArgs e, ConnectedUser aUser) {
        if ((Keyboard.Modifiers & (ModifierKeys.Control | ModifierKeys.Shift)) != (ModifierKeys.Control | ModifierKeys.Shift)) {
          return false;
        }
        Key lKey = Key.None;
        try {
          string lChar = aUser?.GetParameterValue("admin_mode_char", aUser.CurrentClub?.Id ?? 0);
          if (string.IsNullOrWhiteSpace(lChar) || !Enum.TryParse(lChar.Trim(), true, out lKey)) {
            lKey = Key.None;
          }
        }
        catch {
          lKey = Key.None;
        }
        return lKey != Key.None && e.Key == lKey;
      }
    }
}
