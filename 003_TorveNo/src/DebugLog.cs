using System;
using System.Diagnostics;
using System.IO;
using System.Runtime.CompilerServices;

namespace TorveNo
{
    /// <summary>
    /// Twee uitlaten voor innerlijke werking:
    ///  - Trace.WriteLine  (met tijdstip, niveau en module)
    ///  - DebugConsole     (de eigen debug-console)
    /// Zonder opgegeven module wordt, via CallerMemberName, de naam van de aanroepende methode gebruikt.
    /// </summary>
    public static class DebugLog
    {
        /// <summary>Methode-trace; detail = de argumenten van deze methode, als die er zijn.</summary>
        public static void Method(string detail = null, [CallerMemberName] string method = "", [CallerFilePath] string file = "")
        {
            // The module name is built from file and member, e.g. "ShopMasterWaitWindow.Send".
            Add("Method", Path.GetFileNameWithoutExtension(file) + "." + method, detail ?? string.Empty);
        }

        /// <summary>
        /// When no module is passed, CallerMemberName fills in the calling method's name.
        /// </summary>
        public static void Info(string text, [CallerMemberName] string module = "") => Add("Info", module, text);

        public static void Ui(string text, [CallerMemberName] string module = "") => Add("Ui", module, text);

        public static void Warn(string text, [CallerMemberName] string module = "") => Add("Warn", module, text);

        public static void Error(string text, [CallerMemberName] string module = "") => Add("Error", module, text);

        private static void Add(string aLevel, string aModule, string aText)
        {
            // Only the time of day is written; the date does not appear in trace lines.
            Trace.WriteLine(string.Format("{0:HH:mm:ss} [{1}] [{2}] {3}", DateTime.Now, aLevel, aModule, aText));
            DebugConsole.Write(aLevel, aModule, aText);
        }
    }
}
