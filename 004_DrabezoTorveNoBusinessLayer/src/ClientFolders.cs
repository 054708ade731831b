/*
 * Builds file-system paths rooted at the application base directory, which is read once with
 * trailing slashes and backslashes removed. Data, App and Content all combine their parts onto
 * that same root, and a null part counts as empty. ContentRelative returns rooted or empty paths
 * unchanged and resolves anything else against the root into a full path.
 */
using System;
using System.IO;

namespace Drabezo.TorveNo.BusinessLayer
{
    public static class ClientFolders
    {
        private static readonly string _folder = TrimSlash(AppDomain.CurrentDomain.BaseDirectory);

        public static string AppFolder { get { return _folder; } }

        public static string DataFolder { get { return _folder; } }

        public static string Data(params string[] aParts) { return Combine(_folder, aParts); }
        public static string App(params string[] aParts) { return Combine(_folder, aParts); }

        public static string Content(params string[] aParts) { return Combine(_folder, aParts); }

        public static string ContentRelative(string aPath)
        {
            if (string.IsNullOrEmpty(aPath) || Path.IsPathRooted(aPath)) return aPath;
            return Path.GetFullPath(Path.Combine(_folder, aPath));
        }

        private static string Combine(string aFolder, string[] aParts)
        {
            string lResult = aFolder;
            // Path.Combine drops everything before a rooted part, so an absolute part replaces the
            // base directory entirely.
            foreach (string lPart in aParts) lResult = Path.Combine(lResult, lPart ?? string.Empty);
            return lResult;
        }

        private static string TrimSlash(string aPath)
        {
            return (aPath ?? string.Empty).TrimEnd('\\', '/');
        }
    }
}
