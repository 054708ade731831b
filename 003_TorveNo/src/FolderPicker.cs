/*
 * Shows the Windows Forms folder dialog, optionally starting in an existing folder and owned by a
 * WPF window, and returns the chosen path or null.
 */
using System;
using System.Windows;
using System.Windows.Forms;
using System.Windows.Interop;
using IWin32Window = System.Windows.Forms.IWin32Window;

namespace TorveNo {
    public static class FolderPicker {

        public static string Choose(Window aOwner, string aStart = null) {
            using(FolderBrowserDialog dialog = new FolderBrowserDialog()) {
                dialog.ShowNewFolderButton = true;
                try {
                    // Directory.Exists is false for null or an invalid path; any other failure is
                    // ignored and the dialog opens in its default folder.
                    if(System.IO.Directory.Exists(aStart)) {
                        dialog.SelectedPath = aStart;
                    }
                } catch { }
                DialogResult result = aOwner == null ? dialog.ShowDialog() : dialog.ShowDialog(new Win32Owner(aOwner));
                return result == DialogResult.OK ? dialog.SelectedPath : null;
            }
        }

        /// <summary>
        /// Wraps a WPF window's handle so the Windows Forms dialog can be modal to it.
        /// </summary>
        private sealed class Win32Owner : IWin32Window {

            public Win32Owner(Window aWindow) {
                Handle = new WindowInteropHelper(aWindow).Handle;
            }

            public IntPtr Handle { get; }
        }
    }
}
