using System;
using System.Windows.Input;
using Drabezo.TorveNo.BusinessLayer;
using Drabezo.Utilities;

namespace Club_Desk
{
    /// <summary>
    /// F1..F10 shortcuts: maps a function key to the article bound to that shortcut
    /// in the current club.
    /// </summary>
    internal static class PosShortcut
    {
        /// <summary>WPF Key -> "F1".."F10", or null when the key carries no shortcut.</summary>
        public static string FromKey(Key key) => key >= Key.F1 && key <= Key.F10
            ? "F" + ((int)key - (int)Key.F1 + 1)
            : null;

        /// <summary>The article bound to that shortcut in the current club (first match),
        /// or null.</summary>
        public static PosItem Find(ConnectedUser cu, Key key)
        {
            // FromKey relies on F1..F10 being consecutive Key values. Key.F3 gives "F3", and F11
            // and F12 give null.
            var sc = FromKey(key);
            if (sc is null) return null;                          // not an F1..F10 shortcut key
            // Failures are logged and return null, so a key press never throws from here.
            if (cu is null) { DebugLog.Warn($"shortcut {sc}: no connected user", "Find"); return null; }
            try
            {
                // Without a current club the lookup uses club id 0.
                var item = cu.PosItems?.FindByShortcut(sc, cu.CurrentClub?.Id ?? 0);
                if (item is null)
                    DebugLog.Warn($"shortcut {sc}: no active article for club {(cu.CurrentClub?.Id ?? 0)}", "Find");
                return item;
            }
            catch (Exception ex) { DebugLog.Error($"shortcut {sc} lookup failed: {ex.Message}", "Find"); return null; }
        }
    }
}
