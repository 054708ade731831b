/*
 * Formats money for display with one currency symbol. The symbol is read from the logged-in user
 * the first time it is needed and then cached in _symbol, so later changes to the user do not
 * alter it.
 */
using System.Globalization;
using static System.Math;

namespace TorveNo
{
    /// <summary>
    /// Gecentraliseerd valutasymbool en bedrag-opmaak.
    /// </summary>
    public static class Currency
    {
        private static string _symbol;

        /// <summary>Valutasymbool van de ingelogde gebruiker; "€" als er geen is.</summary>
        public static string Symbol
        {
            get
            {
                if (_symbol == null)
                {
                    string aS = null;
                    // Any failure reading the user, like a blank currency, leaves the default euro
                    // sign.
                    try { aS = (App.Current as App)?.ConnectedUser?.Currency; } catch { }
                    _symbol = string.IsNullOrWhiteSpace(aS) ? "€" : aS.Trim();
                }
                return _symbol;
            }
        }

        /// <summary>
        /// Uses Belgian Dutch separators: 1234.5 becomes "€ 1.234,50" with the default symbol.
        /// </summary>
        public static string Fmt(decimal n) => Symbol + " " + n.ToString("#,##0.00", Nl);

        private static readonly CultureInfo Nl = CultureInfo.GetCultureInfo("nl-BE");
    }
}
