/*
 * Guesses from a first name alone whether a person is likely female. A name counts if it is in a
 * fixed set of full names, matched case-insensitively, or if it starts with one of a short list of
 * uppercase prefixes.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Drabezo.TorveNo.BusinessLayer.Sales
{
	public static class SaleGenderGuess
	{
		private static readonly HashSet<string> Names = new(StringComparer.OrdinalIgnoreCase)
		{
			"AN", "CLAUDIA", "MARGRIET", "MARLEEN", "NICOLE", "MARIJKE", "EVA", "ELISE", "EMMA",
			"THEA", "FEMKE", "ELS", "HEIDI", "VERA", "LAURA", "SYLVIE", "CHARLOTTE", "SOFIE",
			"ANJA", "GRIET", "LENA", "VANESSA", "CAROLINE", "KATRIEN", "KAREN", "ELLEN", "VALERIE",
			"CAROLA", "GWEN", "HILDE", "EVY", "INGEBORG", "JOKE", "MIRIAM", "ELKE", "AMBER",
			"TESSA", "VEERLE", "ANKE", "SABINE",
		};

		private static readonly string[] Prefixes = { "JESS", "HANNE", "ELI", "ROSA", "TIN", "CAT", "EEF", "YASM", "ANN" };

		public static bool IsLikelyFemale(string aFirstName)
		{
			// Null becomes empty, and uppercasing lets the ordinal prefix test match the uppercase
			// prefixes: "jessica" becomes "JESSICA", which starts with "JESS".
			var lName = (aFirstName ?? string.Empty).ToUpperInvariant();
			if (lName.Length == 0)
			{
				// Null or empty input is reported as not likely female.
				return false;
			}

			return Names.Contains(lName)
				|| Prefixes.Any(p => lName.StartsWith(p, StringComparison.Ordinal));
		}
	}
}
