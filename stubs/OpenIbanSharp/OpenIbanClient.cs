// Stand-in for OpenIbanSharp: the IBAN is checked on this machine (format, country length, mod 97). The bank
// lookup service is not reachable from here, so BankData never holds a "bic" and Messages says why.
using System;
using System.Collections.Generic;
using System.Text;
using OpenIbanSharp.Models;

namespace OpenIbanSharp.Clients
{
    public class OpenIbanClient
    {
        public OpenIbanClient(string aBaseUrl)
        {
            BaseUrl = aBaseUrl;
        }

        public string BaseUrl { get; }

        /// <summary>
        /// Checks the IBAN and answers as the service would; the BIC is left out as the service cannot be reached.
        /// </summary>
        public BankResponse Validate(string aIban)
        {
            BankResponse lResponse = new BankResponse();
            string lIban = Normalize(aIban);
            lResponse.Iban = lIban;

            string lError = Check(lIban);
            lResponse.IsValid = lError == null;
            if (lError != null)
            {
                lResponse.Messages.Add(lError);
                return lResponse;
            }

            lResponse.CheckResults["length"] = true;
            lResponse.CheckResults["checksum"] = true;
            lResponse.Messages.Add("Bank lookup at " + BaseUrl + " is not reachable: no BIC.");
            return lResponse;
        }

        private static string Normalize(string aIban)
        {
            StringBuilder lBuilder = new StringBuilder();
            foreach (char lChar in aIban ?? string.Empty)
            {
                if (!char.IsWhiteSpace(lChar) && lChar != '-')
                {
                    lBuilder.Append(char.ToUpperInvariant(lChar));
                }
            }

            return lBuilder.ToString();
        }

        private static string Check(string aIban)
        {
            if (aIban.Length < 5)
            {
                return "Invalid IBAN: too short.";
            }

            for (int i = 0; i < aIban.Length; i++)
            {
                char c = aIban[i];
                bool lLetter = c >= 'A' && c <= 'Z';
                bool lDigit = c >= '0' && c <= '9';
                if ((i < 2 && !lLetter) || (i >= 2 && i < 4 && !lDigit) || (!lLetter && !lDigit))
                {
                    return "Invalid IBAN: bad character at position " + (i + 1) + ".";
                }
            }

            if (IbanCountries.Lengths.TryGetValue(aIban.Substring(0, 2), out int lLength) && aIban.Length != lLength)
            {
                return "Invalid IBAN: " + aIban.Substring(0, 2) + " takes " + lLength + " characters.";
            }

            if (aIban.Length > 34)
            {
                return "Invalid IBAN: too long.";
            }

            // Mod 97 over the rearranged number (first four characters moved to the end, letters as 10..35).
            string lRearranged = aIban.Substring(4) + aIban.Substring(0, 4);
            int lRemainder = 0;
            foreach (char c in lRearranged)
            {
                int lValue = c <= '9' ? c - '0' : c - 'A' + 10;
                lRemainder = (lValue > 9 ? lRemainder * 100 + lValue : lRemainder * 10 + lValue) % 97;
            }

            return lRemainder == 1 ? null : "Invalid IBAN: checksum does not match.";
        }
    }
}

namespace OpenIbanSharp.Models
{
    /// <summary>
    /// The answer to one IBAN check: valid or not, the bank data found ("bic", "name", ...) and messages.
    /// </summary>
    public class BankResponse
    {
        public bool IsValid { get; set; }

        public string Iban { get; set; }

        public Dictionary<string, string> BankData { get; } = new Dictionary<string, string>();

        public Dictionary<string, bool> CheckResults { get; } = new Dictionary<string, bool>();

        public List<string> Messages { get; } = new List<string>();
    }
}

namespace OpenIbanSharp
{
    internal static class IbanCountries
    {
        // IBAN lengths by country (ISO 13616 registry), for the SEPA countries and their neighbours.
        internal static readonly Dictionary<string, int> Lengths = new Dictionary<string, int>
        {
            { "AD", 24 }, { "AT", 20 }, { "BE", 16 }, { "BG", 22 }, { "CH", 21 }, { "CY", 28 }, { "CZ", 24 },
            { "DE", 22 }, { "DK", 18 }, { "EE", 20 }, { "ES", 24 }, { "FI", 18 }, { "FR", 27 }, { "GB", 22 },
            { "GI", 23 }, { "GR", 27 }, { "HR", 21 }, { "HU", 28 }, { "IE", 22 }, { "IS", 26 }, { "IT", 27 },
            { "LI", 21 }, { "LT", 20 }, { "LU", 20 }, { "LV", 21 }, { "MC", 27 }, { "MT", 31 }, { "NL", 18 },
            { "NO", 15 }, { "PL", 28 }, { "PT", 25 }, { "RO", 24 }, { "SE", 24 }, { "SI", 19 }, { "SK", 24 },
            { "SM", 27 }, { "TR", 26 }, { "VA", 22 }
        };
    }
}
