using System.Globalization;
using System.Runtime.CompilerServices;
using System.Windows;
using ClubTablet.Utilities;
using ClubTablet.Views;

namespace ClubTablet
{
    /// <summary>
    /// The sign-up tablet: opens the main window, which logs on and shows the member choice.
    /// </summary>
    public partial class App : Application
    {
        public MainWindow CurrentMainWindow => MainWindow as MainWindow;

        public DebugFormWindow mDebugFormWindow = null;

        protected override void OnStartup(StartupEventArgs e)
        {
            base.OnStartup(e);
            MainWindow = new MainWindow();
        }

        /// <summary>
        /// Shows the line in the debug window, which is opened again when it was never opened or has been closed;
        /// nothing is shown while the machine's debug mode is off.
        /// </summary>
        public void AddDebugLog(string aText, System.Drawing.Color aColor = default(System.Drawing.Color), [CallerMemberName] string moduleName = "")
        {
            try
            {
                if (!Dispatcher.CheckAccess())
                {
                    Dispatcher.Invoke(() => AddDebugLog(aText, aColor, moduleName));
                    return;
                }
                if (new Drabezo.TorveNo.Logon.ClientSettings(false).DebugMode == Drabezo.TorveNo.Logon.DebugModeType.Off)
                    return;
                if (mDebugFormWindow == null || !mDebugFormWindow.IsVisible)
                {
                    mDebugFormWindow = new DebugFormWindow();
                    mDebugFormWindow.Show();
                }
                if (aColor == default(System.Drawing.Color))
                    mDebugFormWindow.AddLog(aText, moduleName);
                else
                    mDebugFormWindow.AddLog(aText, aColor, moduleName);
            }
            catch
            {
            }
        }

        /// <summary>
        /// The decimal separator of the current culture, as typed on the on-screen keyboard.
        /// </summary>
        public string DecimalSeparator()
        {
            return CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator;
        }

        /// <summary>
        /// The text of a language resource in the connected user's culture; the id itself before logon.
        /// </summary>
        public string Translate(string id)
        {
            if (TorveNoUtility.user == null)
            {
                return id;
            }

            return TorveNoUtility.user.LanguageResources.Translate(id, TorveNoUtility.user.CultureId) ?? id;
        }
    }
}
