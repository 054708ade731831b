using System.Globalization;
using System.Windows;
using ClubTablet.Utilities;

namespace ClubTablet
{
    /// <summary>
    /// The sign-up tablet: opens the main window, which logs on and shows the member choice.
    /// </summary>
    public partial class App : Application
    {
        public MainWindow CurrentMainWindow => MainWindow as MainWindow;

        protected override void OnStartup(StartupEventArgs e)
        {
            base.OnStartup(e);
            MainWindow = new MainWindow();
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
