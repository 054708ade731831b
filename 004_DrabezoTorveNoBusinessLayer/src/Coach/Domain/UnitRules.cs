/*
 * Defines the units offered for workout sets and converts loads between what a user types, what is
 * stored and what a club displays. Mass loads are stored in kilograms: ToStoredLoad turns pounds
 * into kilograms and legacy weight codes into level, and ToDisplayLoad converts mass values back
 * to the club's unit, which NormalizeClubWeightUnit reduces to lbs or kg. Non-mass units such as
 * level or % 1RM pass through unchanged. UnitInfo pairs each stored code with labels in four
 * languages, English being the fallback.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace Drabezo.TorveNo.BusinessLayer.Coach.Domain
{
    /// <summary>A workout unit and its translated name. The code is the stored
    /// and protocol value; <see cref="Label"/> is the name to show.</summary>
    public sealed class UnitInfo
    {
        /// <summary>
        /// The code is never translated; only Labels vary by language.
        /// </summary>
        public string Code { get; }
        public IReadOnlyDictionary<string, string> Labels { get; }

        public UnitInfo(string code, string en, string nl, string fr, string de)
        {
            Code = code;
            // Keys are upper-case, which is why Label upper-cases its argument.
            Labels = new Dictionary<string, string>
            {
                { "EN", en }, { "NL", nl }, { "FR", fr }, { "DE", de }
            };
        }

        public string Label(string languageId)
        {
            // Null means English; e.g. "fr" matches FR, while "ES" is absent and falls back to the
            // EN label.
            string lLanguage = (languageId ?? "EN").ToUpperInvariant();
            return Labels.TryGetValue(lLanguage, out string lValue) ? lValue : Labels["EN"];
        }
    }

    /// <summary>
    /// Workout units and the per-club weight unit.
    /// </summary>
    public static class UnitRules
    {
        public const string WeightUnitParameter = "workout_weight_unit";
        public const string Kg = "kg";
        public const string Lbs = "lbs";
        public const string None = "none";
        public const string Level = "level";
        public const string PctOneRm = "% 1RM";

        public const string LoadStepParameter = "workout_load_step";

        /// <summary>2.5 kg on a kilogram club, 5 lbs on a pound club.</summary>
        public static decimal DefaultLoadStep(string aClubWeightUnit)
        {
            // Any club unit other than lbs, including null, counts as kilograms.
            return NormalizeClubWeightUnit(aClubWeightUnit) == Lbs ? 5M : 2.5M;
        }

        /// <summary>Rounds to two decimals and rejects zero, negatives and steps
        /// above 50. Returns the club default when the value is not usable,
        /// rather than storing it.</summary>
        public static decimal NormalizeLoadStep(string aValue, string aClubWeightUnit)
        {
            // Commas become dots, so "2,5" parses as 2.5 under the invariant culture.
            string lText = (aValue ?? "").Trim().Replace(',', '.');
            if (decimal.TryParse(lText, NumberStyles.Number, CultureInfo.InvariantCulture, out decimal lStep)
                && lStep > 0M && lStep <= 50M)
            {
                // Math.Round here rounds midpoints to even, so 1.125 becomes 1.12 while 1.135
                // becomes 1.14.
                return Math.Round(lStep, 2);
            }
            // E.g. "0", "-1", "60" or "abc" give 2.5 on a kilogram club.
            return DefaultLoadStep(aClubWeightUnit);
        }

        /// <summary>
        /// Stored codes offered for the rep field, shown through each UnitInfo's Label.
        /// </summary>
        public static readonly IReadOnlyList<UnitInfo> RepUnits = new List<UnitInfo>
        {
            new UnitInfo("reps", "reps", "herh.", "rép.", "Wdh."),
            new UnitInfo("s", "s", "s", "s", "s"),
            new UnitInfo("min", "min", "min", "min", "min"),
            new UnitInfo("m", "m", "m", "m", "m"),
            new UnitInfo("km", "km", "km", "km", "km"),
            new UnitInfo("max time", "max time", "max. tijd", "temps max", "max. Zeit")
        };

        /// <summary>
        /// Both kg and lbs are listed; WeightUnitsFor hides whichever one the club does not use.
        /// </summary>
        public static readonly IReadOnlyList<UnitInfo> WeightUnits = new List<UnitInfo>
        {
            new UnitInfo("kg", "kg", "kg", "kg", "kg"),
            new UnitInfo("lbs", "lbs", "lbs", "lbs", "lbs"),
            new UnitInfo("% 1RM", "% 1RM", "% 1RM", "% 1RM", "% 1RM"),
            new UnitInfo("level", "level", "niveau", "niveau", "Stufe"),
            new UnitInfo("incline %", "incline %", "helling %", "inclinaison %", "Steigung %"),
            new UnitInfo("min/km", "min/km", "min/km", "min/km", "min/km"),
            new UnitInfo("km/h", "km/h", "km/u", "km/h", "km/h"),
            new UnitInfo("none", "none", "geen", "aucun", "keine")
        };

        /// <summary>
        /// Kept apart from both unit lists.
        /// </summary>
        public static readonly UnitInfo PerSide = new UnitInfo("per side", "per side", "per kant", "par côté", "pro Seite");

        /// <summary>Older rep-unit codes.</summary>
        public static readonly IReadOnlyList<string> LegacyRepUnits = new[]
        {
            "km/h", "resistance", "incline %"
        };

        /// <summary>Older weight-unit codes; <see cref="NormalizeLoadUnit"/> reads
        /// them as level.</summary>
        public static readonly IReadOnlyList<string> LegacyWeightUnits = new[]
        {
            "stand", "resistance"
        };

        public static string NormalizeClubWeightUnit(string aValue)
        {
            // Case and surrounding spaces are ignored; anything but lbs, including empty or null,
            // becomes kg.
            return string.Equals((aValue ?? "").Trim(), Lbs, StringComparison.OrdinalIgnoreCase) ? Lbs : Kg;
        }

        public static IReadOnlyList<UnitInfo> WeightUnitsFor(string aClubWeightUnit)
        {
            // E.g. a pound club gets every weight unit except kg.
            string lHidden = NormalizeClubWeightUnit(aClubWeightUnit) == Lbs ? Kg : Lbs;
            return WeightUnits.Where(u => u.Code != lHidden).ToList();
        }

        public static bool IsMassUnit(string aCode)
        {
            // Empty or null counts as mass, so ToDisplayLoad converts an unset unit like
            // kilograms.
            return string.IsNullOrWhiteSpace(aCode) || aCode == Kg || aCode == Lbs;
        }

        public static string NormalizeLoadUnit(string aCode)
        {
            // The match is exact and case-sensitive; null is returned unchanged.
            return aCode != null && LegacyWeightUnits.Contains(aCode) ? Level : aCode;
        }

        public static (decimal? Weight, string Unit) ToStoredLoad(decimal? aWeight, string aUnit)
        {
            string lUnit = NormalizeLoadUnit(aUnit);
            // Under none any typed weight is dropped.
            if (lUnit == None)
            {
                return (null, None);
            }

            if (lUnit == Lbs)
            {
                // Pounds are stored as kg; e.g. 100 lbs becomes 45.36 kg.
                return (aWeight == null ? (decimal?)null : LbsToKg(aWeight.Value), Kg);
            }

            // Every other unit, including kg, level and null, keeps its number as typed.
            return (aWeight, lUnit);
        }

        public static (List<decimal?> Weights, string Unit, List<string> SlotUnits) ToStoredSlots(
            IList<decimal?> aWeights, string aUnit, IList<string> aSlotUnits)
        {
            // Slots run to the longer of the two lists; a slot with no weight gets null.
            int lCount = Math.Max(aWeights?.Count ?? 0, aSlotUnits?.Count ?? 0);
            var lWeights = new List<decimal?>();
            var lUnits = new List<string>();
            for (int lPos = 0; lPos < lCount; lPos++)
            {
                string lTyped = aSlotUnits != null && lPos < aSlotUnits.Count ? aSlotUnits[lPos] : null;
                // A slot with its own unit is converted with it, otherwise with the shared aUnit.
                bool lExplicit = !string.IsNullOrWhiteSpace(lTyped);
                var lStored = ToStoredLoad(aWeights != null && lPos < aWeights.Count ? aWeights[lPos] : null,
                    lExplicit ? lTyped : aUnit);
                lWeights.Add(lStored.Weight);
                // A slot without its own unit keeps what was typed (null or blank), not the
                // converted shared unit.
                lUnits.Add(lExplicit ? lStored.Unit : lTyped);
            }

            // The shared unit is converted on its own, so lbs becomes kg; e.g. weights [100, 50],
            // aUnit lbs and slot units [null, kg] give [45.36, 50], kg, [null, kg]. Null input
            // lists stay null.
            return (aWeights == null ? null : lWeights, ToStoredLoad(null, aUnit).Unit,
                aSlotUnits == null ? null : lUnits);
        }

        public static (decimal? Weight, string Unit) ToDisplayLoad(decimal? aStoredWeight, string aStoredUnit,
            string aClubWeightUnit)
        {
            string lUnit = NormalizeLoadUnit(aStoredUnit);
            // Non-mass units are shown as stored, without conversion.
            if (!IsMassUnit(lUnit))
            {
                return (aStoredWeight, lUnit);
            }

            // A value stored under lbs is first brought to kg.
            decimal? lKg = lUnit == Lbs && aStoredWeight.HasValue ? LbsToKg(aStoredWeight.Value) : aStoredWeight;
            if (NormalizeClubWeightUnit(aClubWeightUnit) == Lbs)
            {
                // E.g. 45.36 kg on a pound club shows as 100 lbs.
                return (lKg == null ? (decimal?)null : KgToLbs(lKg.Value), Lbs);
            }

            // A kilogram club sees kg, also when the stored unit was null or blank.
            return (lKg, Kg);
        }

        public static string DisplayLoadUnit(string aStoredUnit, string aClubWeightUnit)
        {
            // Passing null as the weight yields only the unit, e.g. stored kg on a pound club
            // gives lbs.
            return ToDisplayLoad(null, aStoredUnit, aClubWeightUnit).Unit;
        }

        /// <summary>
        /// The exact definition of one pound in kilograms.
        /// </summary>
        public const decimal KgPerLb = 0.45359237M;

        public static decimal LbsToKg(decimal aLbs)
        {
            // Rounded to two decimals, halves away from zero.
            return Math.Round(aLbs * KgPerLb, 2, MidpointRounding.AwayFromZero);
        }

        /// <summary>Converts kilograms to pounds, rounded to the nearest half pound
        /// with halves rounded away from zero. Decimal keeps the conversion exact.</summary>
        public static decimal KgToLbs(decimal aKg)
        {
            // E.g. 20 kg: 20 / 0.45359237 = 44.09 lbs, doubled 88.18, rounded to 88, halved to 44.
            return Math.Round(aKg / KgPerLb * 2M, MidpointRounding.AwayFromZero) / 2M;
        }
    }
}
