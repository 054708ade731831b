/*
 * Maps the ClassLevel enum to and from integers, text keys, filter strings and default labels, and
 * stores per-language texts for each level. Parse accepts either a number or a text key,
 * ParseFilter builds a set by running each list entry through Parse, and MatchesFilter tests a
 * level against that set. LevelTexts keys its inner dictionaries with ToKey, so stored texts use
 * the same keys that Parse reads. LevelSuggestion is a plain data holder.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Drabezo.TorveNo.BusinessLayer.Levels
{
	/// <summary>
	/// Helpers for class levels: validation, parsing, keys and default labels.
	/// </summary>
	public static class ClassLevelExtensions
	{
		/// <summary>
		/// The levels a user can choose; None is left out here, and IsValid accepts it separately.
		/// </summary>
		public static readonly ClassLevel[] Selectable =
		{
			ClassLevel.Beginner, ClassLevel.Medium, ClassLevel.Advanced, ClassLevel.AllLevels
		};

		/// <summary>
		/// Accepts None's integer or any Selectable value; any other integer casts to an enum value
		/// that Contains rejects.
		/// </summary>
		public static bool IsValid(int aValue)
		{
			if (aValue == (int)ClassLevel.None)
				return true;
			return Selectable.Contains((ClassLevel)aValue);
		}

		public static ClassLevel FromValue(this int aValue)
		{
			// An invalid integer becomes None instead of throwing, so callers cannot tell it apart
			// from a stored None.
			return IsValid(aValue) ? (ClassLevel)aValue : ClassLevel.None;
		}

		public static string ToKey(this ClassLevel aLevel)
		{
			// These keys must match the ones Parse accepts and the ones LevelTexts stores under;
			// any other value gives "none".
			return aLevel switch
			{
				ClassLevel.Beginner => "beginner",
				ClassLevel.Medium => "medium",
				ClassLevel.Advanced => "advanced",
				ClassLevel.AllLevels => "all_levels",
				_ => "none"
			};
		}

		public static ClassLevel? Parse(string aText)
		{
			if (string.IsNullOrWhiteSpace(aText)) return null;
			var vKey = aText.Trim().ToLowerInvariant();
			// Numeric text is checked with IsValid, so a number outside the valid set returns null
			// and is not matched against the text keys.
			if (int.TryParse(vKey, out int vNumber)) return IsValid(vNumber) ? (ClassLevel)vNumber : null;
			// Unknown text returns null, which is distinct from an explicit "none".
			return vKey switch
			{
				"none" => ClassLevel.None,
				"beginner" => ClassLevel.Beginner,
				"medium" => ClassLevel.Medium,
				"advanced" => ClassLevel.Advanced,
				"all_levels" or "alllevels" or "all" => ClassLevel.AllLevels,
				_ => null
			};
		}

		public static HashSet<ClassLevel> ParseFilter(string aText)
		{
			var vResult = new HashSet<ClassLevel>();
			if (string.IsNullOrWhiteSpace(aText)) return vResult;
			// Commas and semicolons both separate entries: "beginner;advanced,,x" gives {Beginner,
			// Advanced}, because the empty entry is dropped and "x" parses to null.
			foreach (var vPart in aText.Split(new[] { ',', ';' }, StringSplitOptions.RemoveEmptyEntries))
			{
				var vLevel = Parse(vPart);
				// None is dropped so that it can never act as a filter value.
				if (vLevel.HasValue && vLevel.Value != ClassLevel.None)
					vResult.Add(vLevel.Value);
			}
			return vResult;
		}

		public static bool MatchesFilter(this ClassLevel aLevel, ICollection<ClassLevel> aFilter)
		{
			// A null or empty filter means no filtering, so every level passes, including None.
			if (aFilter == null || aFilter.Count == 0) return true;
			if (aLevel == ClassLevel.None) return false;
			// AllLevels passes any non-empty filter, even one that does not contain it.
			return aLevel == ClassLevel.AllLevels || aFilter.Contains(aLevel);
		}

		public static string ResourceKey(this ClassLevel aLevel)
		{
			return aLevel switch
			{
				ClassLevel.Beginner => "lblClassLevelBeginner",
				ClassLevel.Medium => "lblClassLevelMedium",
				ClassLevel.Advanced => "lblClassLevelAdvanced",
				ClassLevel.AllLevels => "lblClassLevelAll",
				_ => "lblClassLevelNone"
			};
		}

		public static string DefaultLabel(this ClassLevel aLevel, string aLanguageId)
		{
			// A null language id is treated as empty and falls through to the English text.
			var vLanguage = (aLanguageId ?? string.Empty).Trim().ToUpperInvariant();
			return aLevel switch
			{
				ClassLevel.Beginner => vLanguage switch { "FR" => "Débutant", "DE" => "Anfänger", _ => "Beginner" },
				ClassLevel.Medium => vLanguage switch { "NL" => "Gemiddeld", "FR" => "Intermédiaire", "DE" => "Mittel", _ => "Medium" },
				ClassLevel.Advanced => vLanguage switch { "NL" => "Gevorderd", "FR" => "Avancé", "DE" => "Fortgeschritten", _ => "Advanced" },
				ClassLevel.AllLevels => vLanguage switch { "NL" => "Alle niveaus", "FR" => "Tous niveaux", "DE" => "Alle Level", _ => "All levels" },
				_ => vLanguage switch { "NL" => "Geen niveau", "FR" => "Aucun niveau", "DE" => "Kein Level", _ => "No level" }
			};
		}
	}

	public class LevelTexts
	{
		/// <summary>
		/// Write truncates texts to these lengths instead of rejecting them.
		/// </summary>
		public const int MaxLabelLength = 20;
		public const int MaxDescriptionLength = 120;

		/// <summary>
		/// Outer keys are language ids compared without case; inner keys are ToKey strings.
		/// </summary>
		public Dictionary<string, Dictionary<string, string>> Labels { get; set; } = new Dictionary<string, Dictionary<string, string>>(StringComparer.OrdinalIgnoreCase);
		public Dictionary<string, Dictionary<string, string>> Descriptions { get; set; } = new Dictionary<string, Dictionary<string, string>>(StringComparer.OrdinalIgnoreCase);

		public string Label(ClassLevel aLevel, string aLanguageId) => Read(Labels, aLevel, aLanguageId);
		public string Description(ClassLevel aLevel, string aLanguageId) => Read(Descriptions, aLevel, aLanguageId);
		public void SetLabel(ClassLevel aLevel, string aLanguageId, string aText) => Write(Labels, aLevel, aLanguageId, aText, MaxLabelLength);
		public void SetDescription(ClassLevel aLevel, string aLanguageId, string aText) => Write(Descriptions, aLevel, aLanguageId, aText, MaxDescriptionLength);

		static string Read(Dictionary<string, Dictionary<string, string>> aTexts, ClassLevel aLevel, string aLanguageId)
		{
			if (string.IsNullOrEmpty(aLanguageId) || !aTexts.TryGetValue(aLanguageId.Trim(), out var vLanguage) || vLanguage == null)
				return string.Empty;
			// A missing or whitespace-only text reads as empty, never null.
			return vLanguage.TryGetValue(aLevel.ToKey(), out var vText) && !string.IsNullOrWhiteSpace(vText) ? vText.Trim() : string.Empty;
		}

		static void Write(Dictionary<string, Dictionary<string, string>> aTexts, ClassLevel aLevel, string aLanguageId, string aText, int aMaxLength)
		{
			// A blank language id or the None level is ignored without error.
			if (string.IsNullOrWhiteSpace(aLanguageId) || aLevel == ClassLevel.None)
				return;
			var vLanguageId = aLanguageId.Trim().ToLowerInvariant();
			if (!aTexts.TryGetValue(vLanguageId, out var vLanguage) || vLanguage == null)
			{
				vLanguage = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
				aTexts[vLanguageId] = vLanguage;
			}
			// Blank text deletes the entry; a 25-character label is stored as its first 20
			// characters.
			var vText = (aText ?? string.Empty).Trim();
			if (vText.Length == 0)
				vLanguage.Remove(aLevel.ToKey());
			else
				vLanguage[aLevel.ToKey()] = vText.Length > aMaxLength ? vText.Substring(0, aMaxLength) : vText;
			// Removes a language left empty, including one just created above for a delete.
			if (vLanguage.Count == 0)
				aTexts.Remove(vLanguageId);
		}
	}

	public class LevelSuggestion
	{
		public int ActivityId { get; set; }
		public string SetId { get; set; }
		public string Description { get; set; }
		public ClassLevel Suggested { get; set; }
		public string MatchedWord { get; set; }
	}
}
