/*
 * Builds a member's one-week training draft in three steps. FilterLibrary loads the active
 * exercise library from SQL Server and drops exercises ruled out by the avoid text, the avoid tags
 * and the chosen material. GenerateAsync sends that library, the clamped request and a JSON schema
 * to the messages API and joins the returned text blocks into one JSON object. Map turns that JSON
 * into a WorkoutAiResult, skipping ids outside the filtered library and forcing set rows onto
 * allowed types and units. LogDraft stores the result and records its own failures without
 * rethrowing. Database access and error logging all go through the ConnectedUser given to the
 * constructor.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading.Tasks;
using Microsoft.Data.SqlClient;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Drabezo.TorveNo.BusinessLayer {

    /// <summary>
    /// Builds a one week training programme with AI. The exercises come only from the club's
    /// exercise library, given by id, with sets per exercise and superset grouping.
    /// Every generated draft is logged.
    ///
    /// The output uses the club's exercise format: a set row has a type, a repeat count, a number
    /// and a unit (reps, s, min, m, km, km/h, resistance, incline %, max time), a weight and a
    /// weight unit (kg, min/km, incline %, resistance, level; weight 0 = bodyweight) and a rest.
    /// The allowed units follow the type of the exercise (ExerciseKinds). Drop sets use numbers
    /// like "10 → 8 → 6". Supersets are several exercises sharing the same number.
    ///
    /// The API key comes from the server secrets; the model is the parameter 'workout_ai_model'
    /// (blank = claude-sonnet-5-5).
    /// </summary>
    public class WorkoutAiGenerator : BusinessObject {
        /// <summary>
        /// Endpoint for the POST; the key and version headers are added to each request.
        /// </summary>
        private const string ApiUrl = "https://api.anthropic.com/v1/messages";
        private const string ApiVersion = "2023-06-01";
        private const string DefaultModel = "claude-sonnet-5-5";

        /// <summary>
        /// One HttpClient is shared by all instances and allows three minutes per call. Headers go
        /// on each request message, so the shared client holds nothing request-specific.
        /// </summary>
        private static readonly HttpClient mHttp = new HttpClient { Timeout = TimeSpan.FromMinutes(3) };

        /// <summary>
        /// SetTypes feeds the schema enum and Map's type check. RepUnits and WeightUnits also
        /// appear in the prompt text and act as Map's fallback lists, so editing an array changes
        /// every one of those places at once.
        /// </summary>
        private static readonly string[] SetTypes = { "N", "W", "D", "F", "A", "E", "M" };
        private static readonly string[] RepUnits = { "reps", "s", "min", "m", "km", "km/h", "resistance", "incline %", "max time" };
        private static readonly string[] WeightUnits = { "kg", "min/km", "incline %", "resistance", "level" };

        /// <summary>
        /// The connected user supplies the database connections, the current club for the owner id
        /// and the error logging used by LogDraft.
        /// </summary>
        public WorkoutAiGenerator(ConnectedUser aConnectedUser) {
            ConnectedUser = aConnectedUser;
        }

        /// <summary>Generate the week. Throws when the key is missing, the API fails or nothing matches.</summary>
        public async Task<WorkoutAiResult> GenerateAsync(WorkoutAiRequest aRequest, int aMemberSchemeId, int aMemberId, int aEmployeeId, string aLanguageId, bool aTemplate = false) {
            // The key is checked before the library is loaded, so a missing key fails before any
            // database call.
            string lApiKey = GetApiKey();
            if (lApiKey.Length == 0)
                throw new Exception("AI generation is not configured (missing API key).");

            (List<WorkoutExerciseHit> lLibrary, int lExcludedCount, int lExcludedMaterial) = FilterLibrary(aRequest);

            // A missing or blank parameter both fall back to DefaultModel.
            string lModel = GetParameterValue("workout_ai_model") ?? DefaultModel;
            if (string.IsNullOrWhiteSpace(lModel))
                lModel = DefaultModel;

            // Sets the static ServicePointManager protocol before the call; because it is static,
            // the setting applies to the whole process.
            ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12 | (SecurityProtocolType)12288;

            // The id is upper-cased first, so "fr" gives French. Null or any other id gives Dutch.
            string lLanguage = (aLanguageId ?? "").ToUpperInvariant() switch {
                "FR" => "French",
                "EN" => "English",
                "DE" => "German",
                _ => "Dutch"
            };

            // The rep and weight unit lists are joined in from the same arrays the schema uses, so
            // the prompt and the enums name the same units.
            string lSystem =
                $"You are an experienced strength and conditioning coach in a fitness club. Build a complete training programme for one member " +
                $"from the club's exercise library ONLY: every exercise_id must be one of the ids in the library the user gives; never invent exercises. " +
                $"The programme is one week template that the member repeats for the given number of weeks (the club applies progression). " +
                $"Each exercise has 1 to 8 set rows. A set row: type (N normal, W warm-up only as the first row, " +
                $"D drop set, F to failure, A AMRAP bounded by time or distance, E EMOM, M one-rep max), repeat (how many times the row is done), " +
                $"number + rep_unit (the target: " + string.Join(", ", RepUnits) + "), weight + weight_unit (the load or setting: " + string.Join(", ", WeightUnits) + "; " +
                $"weight 0 = bodyweight or none), rest_sec (0 = no rest; EMOM has no rest). Be type-aware: strength in reps + kg; a tempo run as number 5 rep_unit km with weight 5.5 weight_unit min/km; " +
                $"rowing as 500 m AMRAP with resistance 7; a bike EMOM; " +
                $"an incline treadmill walk in min with incline %. Drop sets use number like '10 → 8 → 6'. " +
                $"Every library exercise has a kind; its set rows must fit it: strength = reps with kg, % 1RM or level; " +
                $"bodyweight = reps with weight 0; timed = s or min with weight 0; cardio = min, s, m or km with level, incline %, km/h or min/km, " +
                $"never kg. Supersets: give the exercises of one superset the same superset number (1, 2, ...) and put them next to each other, " +
                $"with superset_rounds and superset_rest_sec; 0 = no superset. Fit each day in the requested minutes. Respect the movements to avoid. " +
                $"Suggest realistic starting loads for the level; use weight 0 when unsure. Write day names and notes in {lLanguage}, short. " +
                $"Rationale: two or three sentences in {lLanguage}. " +
                $"For every exercise, 'why' is one short sentence in {lLanguage} on why it fits this member and goal. " +
                $"Follow goal_guidance for sets, reps and rest; it overrides your own habits.";

            // Request values are clamped before sending. For example, DaysPerWeek 0 becomes 1,
            // Minutes 240 becomes 180 and Weeks 20 becomes 16. Level 3 maps to advanced, 2 to
            // intermediate and anything else to beginner. Each library entry carries its tags as
            // one comma-joined string.
            string lUser = JsonConvert.SerializeObject(new {
                goal_type = aRequest.GoalType,
                goal_guidance = GoalGuidance(aRequest.GoalType),
                goal = aRequest.Goal,
                level = aRequest.Level == 3 ? "advanced" : (aRequest.Level == 2 ? "intermediate" : "beginner"),
                days_per_week = Math.Min(7, Math.Max(1, aRequest.DaysPerWeek)),
                minutes = Math.Min(180, Math.Max(10, aRequest.Minutes)),
                weeks = Math.Min(16, Math.Max(1, aRequest.Weeks)),
                equipment = aRequest.Equipment,
                avoid = aRequest.Avoid,
                library = lLibrary.Select(e => new { exercise_id = e.ExerciseId, name = e.Name, kind = e.Kind, muscles = e.Muscles, equipment = e.Equipment, movements = string.Join(",", e.Movements) })
            });

            // Obj marks every listed property as required and forbids others. The model must
            // therefore send every field, including superset fields as 0 when there is no
            // superset.
            JObject lSetSchema = Obj(new() {
                ["type"] = new JObject { ["type"] = "string", ["enum"] = new JArray(SetTypes) },
                ["repeat"] = new JObject { ["type"] = "integer" },
                ["number"] = new JObject { ["type"] = "string" },
                ["rep_unit"] = new JObject { ["type"] = "string", ["enum"] = new JArray(RepUnits) },
                ["weight"] = new JObject { ["type"] = "number" },
                ["weight_unit"] = new JObject { ["type"] = "string", ["enum"] = new JArray(WeightUnits) },
                ["rest_sec"] = new JObject { ["type"] = "integer" }
            });
            JObject lExerciseSchema = Obj(new() {
                ["exercise_id"] = new JObject { ["type"] = "integer" },
                ["superset"] = new JObject { ["type"] = "integer" },
                ["superset_rounds"] = new JObject { ["type"] = "integer" },
                ["superset_rest_sec"] = new JObject { ["type"] = "integer" },
                ["note"] = new JObject { ["type"] = "string" },
                ["why"] = new JObject { ["type"] = "string" },
                ["sets"] = new JObject { ["type"] = "array", ["items"] = lSetSchema }
            });
            JObject lSchema = Obj(new() {
                ["weeks"] = new JObject { ["type"] = "integer" },
                ["rationale"] = new JObject { ["type"] = "string" },
                ["days"] = new JObject {
                    ["type"] = "array",
                    ["items"] = Obj(new() {
                        ["name"] = new JObject { ["type"] = "string" },
                        ["exercises"] = new JObject { ["type"] = "array", ["items"] = lExerciseSchema }
                    })
                }
            });

            // The schema goes under output_config as a json_schema format. The conversation is one
            // user message whose content is the serialized request JSON.
            JObject lBody = new JObject {
                ["model"] = lModel,
                ["max_tokens"] = 16000,
                ["system"] = lSystem,
                ["output_config"] = new JObject {
                    ["format"] = new JObject { ["type"] = "json_schema", ["schema"] = lSchema }
                },
                ["messages"] = new JArray {
                    new JObject { ["role"] = "user", ["content"] = lUser }
                }
            };

            using HttpRequestMessage lHttpRequest = new(HttpMethod.Post, ApiUrl);
            // TryAddWithoutValidation adds the headers without format checks and only to this
            // request message.
            lHttpRequest.Headers.TryAddWithoutValidation("x-api-key", lApiKey);
            lHttpRequest.Headers.TryAddWithoutValidation("anthropic-version", ApiVersion);
            lHttpRequest.Content = new StringContent(lBody.ToString(Formatting.None), Encoding.UTF8, "application/json");

            using HttpResponseMessage lResponse = await mHttp.SendAsync(lHttpRequest);
            // The body is read before the status check so that an error exception carries the
            // status code and the returned text.
            string lResponseBody = await lResponse.Content.ReadAsStringAsync();
            if (!lResponse.IsSuccessStatusCode)
                throw new Exception($"Claude API {(int)lResponse.StatusCode}: {lResponseBody}");

            JObject lParsedResponse = JObject.Parse(lResponseBody);
            StringBuilder lText = new();
            // Only blocks of type text are concatenated, in order. If content is missing or holds
            // no text, the string stays empty and the parse below fails.
            if (lParsedResponse["content"] is JArray lContent) {
                foreach (JToken lBlock in lContent) {
                    if (lBlock is JObject lTextBlock && (string)lTextBlock["type"] == "text")
                        lText.Append((string)lTextBlock["text"]);
                }
            }

            // Empty text, invalid JSON or a top-level value that is not an object all end in the
            // same generic exception.
            JObject lOut;
            try {
                lOut = JObject.Parse(lText.ToString());
            }
            catch {
                throw new Exception("The AI returned an unexpected response.");
            }

            // Map gets the filtered library keyed by id, so ids the model returns that were
            // filtered out are dropped. ToDictionary needs the library ids to be distinct.
            WorkoutAiResult lResult = Map(lOut, lLibrary.ToDictionary(e => e.ExerciseId));
            lResult.Excluded = lExcludedCount;
            lResult.ExcludedMaterial = lExcludedMaterial;
            // A template stores no member scheme or member id. The version is the model name
            // reported in the response, or the requested model when none is reported. The logged
            // output is the parsed JSON in compact form.
            LogDraft(aTemplate ? (int?)null : aMemberSchemeId, aTemplate ? (int?)null : aMemberId, aEmployeeId, aRequest, lModel, (string)lParsedResponse["model"] ?? lModel, lOut.ToString(Formatting.None), lResult.Rationale);
            return lResult;
        }

        /// <summary>What each goal type asks for in sets, reps and rest.</summary>
        public static string GoalGuidance(string aGoalType) {
            // Matching is case-insensitive through lowercasing, and null goes to the fallback. The
            // chosen text is sent as goal_guidance, which the prompt says overrides the model's
            // habits.
            return (aGoalType ?? "").ToLowerInvariant() switch {
                "strength" => "Strength: compound lifts first, 3-5 sets of 3-6 reps at a heavy load, rest 120-180 s; accessories 2-3 x 6-10, rest 90 s.",
                "hypertrophy" => "Muscle mass: 3-4 sets of 8-12 reps, rest 60-90 s, 2-4 exercises per muscle group per session, supersets allowed for accessories.",
                "endurance" => "Muscular endurance: 2-3 sets of 15-20 reps or 40-60 s, rest 30-45 s, circuits allowed.",
                "fatloss" => "Fat loss: full-body supersets or circuits of 10-15 reps, rest 30-45 s, plus 10-20 min of intervals (AMRAP, EMOM or cardio).",
                "conditioning" => "Conditioning: intervals and metabolic work (EMOM, AMRAP, rowing, bike, running) in time or distance, short rests; a little strength work.",
                "mobility" => "Mobility: controlled movements and stretches, 2-3 sets of 30-60 s or 8-10 slow reps, rest 15-30 s, no heavy loads.",
                "rehab" => "Rehabilitation: light loads, 2-3 sets of 10-15 slow controlled reps, rest 60 s, bodyweight or bands first; nothing painful or explosive.",
                "general" => "General fitness: balanced full body, 3 sets of 10-12 reps, rest 60 s, some cardio.",
                _ => "No goal type given: use the free goal text."
            };
        }

        /// <summary>
        /// Builds a strict object schema: every property is required and additionalProperties is
        /// false.
        /// </summary>
        private static JObject Obj(JObject aProperties) =>
            new JObject {
                ["type"] = "object",
                ["properties"] = aProperties,
                ["required"] = new JArray(aProperties.Properties().Select(p => p.Name)),
                ["additionalProperties"] = false
            };

        /// <summary>
        /// Converts the model JSON into result items. Names, images, muscles, equipment and kind
        /// come from the library entry, not from the model, and each value the model gives is
        /// clamped or replaced by a default.
        /// </summary>
        private static WorkoutAiResult Map(JObject aOut, Dictionary<int, WorkoutExerciseHit> aLibrary) {
            WorkoutAiResult lResult = new() {
                Weeks = (int?)aOut["weeks"] ?? 0,
                Rationale = (string)aOut["rationale"] ?? string.Empty
            };
            // Missing or non-array days, exercises and sets are treated as empty, and items that
            // are not objects are skipped.
            foreach (JObject lDay in (aOut["days"] as JArray ?? new JArray()).OfType<JObject>()) {
                WorkoutDayItem lDayItem = new() { Name = ((string)lDay["name"] ?? string.Empty).Trim() };
                foreach (JObject lExercise in (lDay["exercises"] as JArray ?? new JArray()).OfType<JObject>()) {
                    // A missing id becomes 0. Ids not in the filtered library are skipped, so only
                    // library exercises reach the result.
                    int lId = (int?)lExercise["exercise_id"] ?? 0;
                    if (!aLibrary.TryGetValue(lId, out WorkoutExerciseHit hit))
                        continue;
                    // A negative superset becomes 0.
                    int lSuperset = Math.Max(0, (int?)lExercise["superset"] ?? 0);
                    // Rounds and superset rest are kept only when superset is above 0 and the
                    // value is at least 1. Superset 2 with rounds 0 gives null rounds; superset 0
                    // with rounds 3 also gives null.
                    WorkoutExerciseItem lItem = new() {
                        ExerciseId = lId,
                        Name = hit.Name,
                        Image = hit.Image,
                        Muscles = hit.Muscles,
                        Equipment = hit.Equipment,
                        Kind = hit.Kind,
                        Note = ((string)lExercise["note"] ?? string.Empty).Trim(),
                        Why = ((string)lExercise["why"] ?? string.Empty).Trim(),
                        Superset = lSuperset,
                        SupersetRounds = lSuperset > 0 && (int?)lExercise["superset_rounds"] is >= 1 ? (int?)lExercise["superset_rounds"] : null,
                        SupersetRest = lSuperset > 0 && (int?)lExercise["superset_rest_sec"] is >= 1 ? (int?)lExercise["superset_rest_sec"] : null
                    };
                    // Take(8) keeps at most the first eight rows, the upper bound the prompt
                    // gives.
                    foreach (JObject lSet in (lExercise["sets"] as JArray ?? new JArray()).OfType<JObject>().Take(8)) {
                        // An unknown or missing type becomes N.
                        string lType = SetTypes.Contains((string)lSet["type"]) ? (string)lSet["type"] : "N";
                        decimal lWeight = (decimal?)lSet["weight"] ?? 0;
                        int lRest = (int?)lSet["rest_sec"] ?? 0;
                        // W survives only on the first row because Sets.Count is read before the
                        // add, so W, W, N becomes W, N, N. Repeat is clamped to 1–99, zero or
                        // negative weight becomes null, and unknown units become reps and kg.
                        // Rest: E gets null, a positive rest_sec is kept, otherwise D gets 0 and
                        // other types get null. So D with rest_sec 0 gives 0, while N with 0 gives
                        // null.
                        lItem.Sets.Add(new WorkoutSetRow {
                            Type = lType == "W" && lItem.Sets.Count > 0 ? "N" : lType,
                            Repeat = Math.Min(99, Math.Max(1, (int?)lSet["repeat"] ?? 1)),
                            Number = ((string)lSet["number"] ?? string.Empty).Trim(),
                            RepUnit = RepUnits.Contains((string)lSet["rep_unit"]) ? (string)lSet["rep_unit"] : "reps",
                            Weight = lWeight > 0 ? lWeight : (decimal?)null,
                            WeightUnit = WeightUnits.Contains((string)lSet["weight_unit"]) ? (string)lSet["weight_unit"] : "kg",
                            Rest = lType == "E" ? null : (lRest > 0 ? lRest : (lType == "D" ? 0 : (int?)null))
                        });
                    }
                    // The exercise's kind decides the allowed units. The first entry of each list
                    // is the default below, so both lists are indexed at 0.
                    IReadOnlyList<string> lRepAllowed = ExerciseKinds.RepUnits(lItem.Kind);
                    IReadOnlyList<string> lLoadAllowed = ExerciseKinds.LoadUnits(lItem.Kind);
                    // An exercise with no rows gets one: repeat 3, number "10" only when the
                    // kind's first rep unit is reps, the kind's first load unit and 60 s rest.
                    if (lItem.Sets.Count == 0)
                        lItem.Sets.Add(new WorkoutSetRow { Repeat = 3, Number = lRepAllowed[0] == "reps" ? "10" : string.Empty,
                            RepUnit = lRepAllowed[0], WeightUnit = lLoadAllowed[0], Rest = 60 });
                    // Rows may still carry a unit from the global lists that this kind forbids,
                    // such as kg on a cardio exercise. The rep unit is then replaced by the kind's
                    // first one. A foreign weight unit is replaced and its weight cleared, since
                    // the number would mean something else under the new unit.
                    foreach (WorkoutSetRow lSetRow in lItem.Sets) {
                        if (!System.Linq.Enumerable.Contains(lRepAllowed, lSetRow.RepUnit)) lSetRow.RepUnit = lRepAllowed[0];
                        if (!System.Linq.Enumerable.Contains(lLoadAllowed, lSetRow.WeightUnit)) { lSetRow.WeightUnit = lLoadAllowed[0]; lSetRow.Weight = null; }
                        // A weight unit of none never keeps a weight.
                        if (lSetRow.WeightUnit == "none") lSetRow.Weight = null;
                    }
                    lDayItem.Exercises.Add(lItem);
                }
                // Days whose exercises were all dropped are left out, so Days can be shorter than
                // the model's list.
                if (lDayItem.Exercises.Count > 0)
                    lResult.Days.Add(lDayItem);
            }
            return lResult;
        }

        /// <summary>
        /// The ids of the library exercises the member must not do, deduced from the avoid text:
        /// exercises carrying a movement tag the text names, and exercises whose name, muscles or groups
        /// contain a phrase of the text.
        /// Sentences are split on punctuation and conjunctions (en, and, et, und, of, or, ou, oder),
        /// stop words are removed ("geen zware overhead oefeningen" leaves "overhead"). Longer words
        /// match as well, and a plural s is dropped. Synonyms are expanded: a knee to avoid drops box jumps too.
        /// </summary>
        public static HashSet<int> ExcludedByAvoid(string aAvoid, IEnumerable<WorkoutExerciseHit> aLibrary) {
            // Empty or blank avoid text excludes nothing.
            HashSet<int> lExcluded = new();
            if (string.IsNullOrWhiteSpace(aAvoid))
                return lExcluded;

            HashSet<string> lWords = new(StringComparer.OrdinalIgnoreCase);
            HashSet<string> lTags = new(StringComparer.OrdinalIgnoreCase);
            // The text is lowercased and split on , ; / line breaks and full stops. Each piece is
            // split again on a listed conjunction with whitespace on both sides, so "knee and
            // shoulder" gives two phrases.
            foreach (string lPhrase in aAvoid.ToLowerInvariant().Split(',', ';', '/', '\r', '\n', '.')
                .SelectMany(p => System.Text.RegularExpressions.Regex.Split(p, @"\s+(?:en|and|et|und|of|or|ou|oder)\s+"))) {
                // Stop words are removed word by word and the rest is rejoined with single spaces.
                // "geen zware overhead oefeningen" leaves "overhead", while "knee pain" keeps both
                // words.
                string lClean = string.Join(" ", lPhrase.Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries)
                    .Where(w => !AvoidStopWords.Contains(w)));
                // Phrases under three characters after cleaning are skipped, including phrases
                // that held only stop words.
                if (lClean.Length < 3)
                    continue;
                lWords.Add(lClean);
                // "squats" (six characters) also adds "squat"; "abs" is too short for the plural
                // rule.
                if (lClean.Length > 4 && lClean.EndsWith("s"))
                    lWords.Add(lClean.Substring(0, lClean.Length - 1));
                // A trigger must start at the phrase start or after a non-word character, with no
                // end boundary. So "knee pain" triggers knee and adds squat, lunge, jump and the
                // rest of that list as words.
                foreach ((string[] lTriggers, string[] lNames) in AvoidSynonyms) {
                    if (lTriggers.Any(trigger => System.Text.RegularExpressions.Regex.IsMatch(lClean, @"(^|\W)" + System.Text.RegularExpressions.Regex.Escape(trigger))))
                        foreach (string lName in lNames)
                            lWords.Add(lName);
                }
                // The same trigger matching collects movement tags; "knee pain" adds squat and
                // impact.
                foreach ((string[] lTriggers, string[] lTagList) in AvoidTags) {
                    if (lTriggers.Any(trigger => System.Text.RegularExpressions.Regex.IsMatch(lClean, @"(^|\W)" + System.Text.RegularExpressions.Regex.Escape(trigger))))
                        foreach (string lTag in lTagList)
                            lTags.Add(lTag);
                }
                // A phrase naming a movement code adds that tag directly, but here the code must
                // stand as a whole word.
                foreach (string lTag in ExerciseMovements.Codes)
                    if (System.Text.RegularExpressions.Regex.IsMatch(lClean, @"(^|\W)" + lTag + @"(\W|$)"))
                        lTags.Add(lTag);
            }
            // Nothing usable was found, so nothing is excluded.
            if (lWords.Count == 0 && lTags.Count == 0)
                return lExcluded;

            // Tag exclusion runs first and needs no words: an exercise goes when any of its tags
            // was collected. Untagged exercises are only reached by the word match below.
            foreach (WorkoutExerciseHit lExercise in aLibrary)
                if (lExercise.Movements.Any(lTags.Contains))
                    lExcluded.Add(lExercise.ExerciseId);

            if (lWords.Count == 0)
                return lExcluded;

            // One case-insensitive regex holds every word, escaped and longest first. Like the
            // triggers, it needs a word start but no word end, so "lunge" also hits "lunges" and
            // "walking lunge".
            System.Text.RegularExpressions.Regex lRegex = new(
                @"(^|\W)(" + string.Join("|", lWords.OrderByDescending(w => w.Length).Select(System.Text.RegularExpressions.Regex.Escape)) + @")",
                System.Text.RegularExpressions.RegexOptions.IgnoreCase | System.Text.RegularExpressions.RegexOptions.CultureInvariant);
            // The fields are joined with " | " so a word can also start at the beginning of the
            // muscles or groups text. A hit in any field excludes the exercise.
            foreach (WorkoutExerciseHit lExercise in aLibrary)
                if (lRegex.IsMatch(lExercise.Name + " | " + lExercise.Muscles + " | " + lExercise.Groups))
                    lExcluded.Add(lExercise.ExerciseId);

            return lExcluded;
        }

        /// <summary>
        /// The library offered to the AI: removes the exercises the member must not do ("Geen zware overhead oefeningen": every overhead
        /// press drops out) and, with specified material, every exercise that needs material the club does not have.
        /// Returns the filtered library and how many were dropped for each reason.
        /// </summary>
        public (List<WorkoutExerciseHit> Library, int ExcludedByAvoid, int ExcludedByMaterial) FilterLibrary(WorkoutAiRequest aRequest) {
            // An empty library throws before any filtering.
            List<WorkoutExerciseHit> lLibrary = LoadLibrary();
            if (lLibrary.Count == 0)
                throw new Exception("The exercise library is empty.");

            // Text exclusions and request-tag exclusions share one set, so an exercise hit by both
            // is counted once.
            HashSet<int> lExcluded = ExcludedByAvoid(aRequest.Avoid, lLibrary);
            List<string> lAvoidTags = ExerciseMovements.Normalize(aRequest.AvoidTags);
            // Tagged exercises are judged only by their tags. Untagged ones fall back to
            // ExerciseMovements.NameMatches, which is called only when at least one avoid tag was
            // given.
            foreach (WorkoutExerciseHit lExercise in lLibrary)
                if ((lExercise.Movements.Count > 0 ? lExercise.Movements.Any(lAvoidTags.Contains) : lAvoidTags.Count > 0 && ExerciseMovements.NameMatches(lExercise.Name, lAvoidTags)))
                    lExcluded.Add(lExercise.ExerciseId);
            if (lExcluded.Count > 0)
                lLibrary = lLibrary.Where(e => !lExcluded.Contains(e.ExerciseId)).ToList();
            // Throws when avoidance alone removes the whole library, before the material filter
            // runs.
            if (lLibrary.Count == 0)
                throw new Exception("Every exercise of the library matches the movements to avoid.");

            int lExcludedMaterial = 0;
            // Blank names are ignored and the rest trimmed and compared case-insensitively. An
            // empty set means no material filter.
            HashSet<string> lMaterials = new(
                (aRequest.Materials ?? new List<string>()).Where(m => !string.IsNullOrWhiteSpace(m)).Select(m => m.Trim()),
                StringComparer.OrdinalIgnoreCase);
            if (lMaterials.Count > 0) {
                int lBefore = lLibrary.Count;
                // An exercise stays only when each comma-separated material is chosen or is "Geen
                // materiaal". With {Dumbbell, Bench}, "Dumbbell, Bench" stays and "Barbell, Bench"
                // is dropped. An empty equipment string has no entries and stays.
                lLibrary = lLibrary
                    .Where(e => e.Equipment.Split(',').Select(s => s.Trim()).Where(s => s.Length > 0)
                        .All(s => lMaterials.Contains(s) || s.Equals("Geen materiaal", StringComparison.OrdinalIgnoreCase)))
                    .ToList();
                // Counted on the library left after avoidance, so no exercise is counted under
                // both reasons.
                lExcludedMaterial = lBefore - lLibrary.Count;
                if (lLibrary.Count == 0)
                    throw new Exception("No exercise of the library can be done with the chosen material.");
            }
            // lExcluded.Count equals the avoid drops because every id in it comes from the loaded
            // library.
            return (lLibrary, lExcluded.Count, lExcludedMaterial);
        }

        /// <summary>Words of the avoid text that say nothing about the exercise and would exclude every exercise with the word in its name (barbell shoulder press, behind the neck press, pallof wall press...).</summary>
        private static readonly HashSet<string> AvoidStopWords = new(StringComparer.OrdinalIgnoreCase) {
            "geen", "niet", "zonder", "vermijd", "vermijden", "zware", "zwaar", "lichte", "oefeningen", "oefening", "bewegingen", "beweging", "met", "voor", "van", "de", "het", "een",
            "no", "not", "without", "avoid", "heavy", "light", "exercises", "exercise", "movements", "movement", "with", "the", "any",
            "pas", "sans", "eviter", "éviter", "lourd", "lourds", "exercices", "mouvements", "avec", "les", "des",
            "kein", "keine", "ohne", "vermeiden", "schwere", "übungen", "bewegungen", "mit", "die", "der", "das"
        };

        /// <summary>Concepts the matching has too: a phrase matching a trigger excludes the names as well. boven het hoofd = overhead, schouder = shoulder...</summary>
        private static readonly (string[] Triggers, string[] Names)[] AvoidSynonyms = {
            (new[] { "overhead", "boven het hoofd", "boven hoofd", "au-dessus", "über kopf", "uber kopf" }, new[] { "overhead", "military", "schouderpers", "shoulder press", "push press", "snatch", "jerk", "handstand", "arnold" }),
            (new[] { "schouder", "shoulder", "épaule", "epaule", "schulter" }, new[] { "schouder", "shoulder", "overhead", "military", "lateral raise", "front raise", "upright row" }),
            (new[] { "knie", "knee", "genou" }, new[] { "squat", "lunge", "jump", "sprong", "pistol", "leg extension", "step-up", "step up", "box", "burpee" }),
            (new[] { "onderrug", "lower back", "lombaire", "lendenwirbel", "rug", "back", "dos", "rücken", "rucken" }, new[] { "onderrug", "deadlift", "good morning", "back extension", "hyperextension", "rugstrek", "row", "swing" }),
            (new[] { "springen", "sprong", "jump", "impact", "plyo", "sauter", "saut", "springen" }, new[] { "jump", "sprong", "box", "burpee", "plyo", "skipping", "rope", "touw", "hop" }),
            (new[] { "pols", "wrist", "poignet", "handgelenk" }, new[] { "push-up", "push up", "opdruk", "plank", "handstand", "front squat", "clean" }),
            (new[] { "nek", "neck", "cou", "nacken" }, new[] { "shrug", "neck", "nek", "headstand", "overhead" }),
            (new[] { "heup", "hip", "hanche", "hüfte" }, new[] { "hip", "heup", "abductor", "adductor", "lunge", "squat" })
        };

        /// <summary>Movement tags for words of the avoid text (overhead, impact, squat, hinge, rotation, push, pull).</summary>
        private static readonly (string[] Triggers, string[] Tags)[] AvoidTags = {
            (new[] { "overhead", "boven het hoofd", "boven hoofd", "au-dessus", "über kopf", "uber kopf", "schouder", "shoulder", "épaule", "epaule", "schulter" }, new[] { "overhead" }),
            (new[] { "springen", "sprong", "jump", "impact", "plyo", "sauter", "saut", "landen", "landing", "lopen", "running", "course", "laufen" }, new[] { "impact" }),
            (new[] { "knie", "knee", "genou", "squat", "hurken", "kniebuiging", "accroupi", "kniebeuge" }, new[] { "squat", "impact" }),
            (new[] { "onderrug", "lower back", "lombaire", "lendenwirbel", "rug", "back", "dos", "rücken", "rucken", "hinge", "bukken", "heffen", "lifting" }, new[] { "hinge" }),
            (new[] { "rotatie", "rotation", "draaien", "twist", "torsie", "torsion", "drehen" }, new[] { "rotation" }),
            (new[] { "duwen", "push", "pousser", "drücken", "drucken", "pols", "wrist", "poignet", "handgelenk", "borst", "chest" }, new[] { "push" }),
            (new[] { "trekken", "pull", "tirer", "ziehen", "elleboog", "elbow", "coude", "ellbogen" }, new[] { "pull" })
        };
        /// <summary>
        /// Every active library exercise with the muscles it works, the material it needs, its groups, its movement tags and its kind.
        /// The movement tags and the deleted filter are only read when their columns exist; without the tag column every exercise has an empty tag list.
        /// </summary>
        private List<WorkoutExerciseHit> LoadLibrary() {
            List<WorkoutExerciseHit> lLibrary = new();
            using SqlConnection lConnection = ConnectedUser.GetConnection();
            // COL_LENGTH is NULL for a missing column, so the deleted_on condition is appended
            // only when that column exists.
            bool lHasDeleted;
            using (SqlCommand lCheck = new("SELECT CASE WHEN COL_LENGTH('Fitness.STEXERCISE', 'deleted_on') IS NULL THEN 0 ELSE 1 END", lConnection))
                lHasDeleted = Convert.ToInt32(lCheck.ExecuteScalar()) == 1;
            // Without the tag column the query selects an empty string, which parses to an empty
            // tag list.
            bool lHasTags = ExerciseMovements.HasColumn(lConnection);
            using SqlCommand lCommand = new(@"
SELECT x.exercise_id, ISNULL(x.description, ''),
       ISNULL((SELECT STRING_AGG(m.description, ', ') FROM Fitness.STEXERCISEMUSCLE em JOIN Fitness.STMUSCLE m ON m.muscle_id = em.muscle_id WHERE em.exercise_id = x.exercise_id), ''),
       ISNULL((SELECT STRING_AGG(t.description, ', ') FROM Fitness.STEXERCISEMATERIAL et JOIN Fitness.STMATERIAL t ON t.material_id = et.material_id WHERE et.exercise_id = x.exercise_id), ''),
       ISNULL((SELECT STRING_AGG(g.description, ', ') FROM Fitness.STEXERCISEGROUP eg JOIN Fitness.STGROUP g ON g.group_id = eg.group_id WHERE eg.exercise_id = x.exercise_id), ''),
       " + (lHasTags ? "ISNULL(x.movement_tags, '')" : "''") + @",
       " + ExerciseKinds.Sql("x", ExerciseKinds.HasColumn(lConnection)) + @"
FROM Fitness.STEXERCISE x
WHERE ISNULL(x.active, 1) = 1 AND LTRIM(ISNULL(x.description, '')) <> '' " + (lHasDeleted ? "AND x.deleted_on IS NULL" : ""), lConnection) { CommandTimeout = 60 };
            using SqlDataReader lReader = lCommand.ExecuteReader();
            // The STRING_AGG columns arrive as ", "-joined text. FilterLibrary splits the
            // materials on commas, and ExcludedByAvoid searches the muscles and groups. Only rows
            // with active 1 or null and a non-blank description are read.
            while (lReader.Read())
                lLibrary.Add(new WorkoutExerciseHit {
                    ExerciseId = lReader.GetInt32(0),
                    Name = lReader.GetString(1).Trim(),
                    Muscles = lReader.GetString(2),
                    Equipment = lReader.GetString(3),
                    Groups = lReader.GetString(4),
                    Movements = ExerciseMovements.Parse(lReader.GetString(5)),
                    Kind = lReader.GetString(6)
                });
            return lLibrary;
        }

        /// <summary>The API key from the server secrets.</summary>
        private static string GetApiKey() {
            // GenerateAsync treats an empty value as not configured.
            return ServerSecrets.Get(ServerSecret.AnthropicAssistant);
        }

        /// <summary>
        /// Stores one draft row with status KEPT and sequence number 0, containing the request
        /// JSON, the model names, the output and the rationale.
        /// </summary>
        private void LogDraft(int? aMemberSchemeId, int? aMemberId, int aEmployeeId, WorkoutAiRequest aRequest, string aModel, string aModelVersion, string aOutput, string aRationale) {
            // Any exception, from connecting to inserting, goes to InsertLoggingError and is not
            // rethrown, so a logging failure never fails the generation.
            try {
                using SqlConnection lConnection = ConnectedUser.GetConnection();
                using SqlCommand lCommand = new(@"
IF OBJECT_ID('Fitness.STAIWORKOUTDRAFT', 'U') IS NOT NULL
    INSERT INTO Fitness.STAIWORKOUTDRAFT (memberscheme_id, program_sequence_no, input_json, model, model_version, output_json, rationale, status, emp_id, member_id, owner_id, created_on)
    VALUES (@ms, 0, @input, @model, @version, @output, @rationale, 'KEPT', @emp, @member, @owner, @now)", lConnection);
                // The insert runs only when the draft table exists; otherwise the batch does
                // nothing. A null scheme or member id is stored as DBNull.
                lCommand.Parameters.AddWithValue("@ms", aMemberSchemeId ?? (object)DBNull.Value);
                lCommand.Parameters.AddWithValue("@input", JsonConvert.SerializeObject(aRequest));
                // Model names are cut to 50 characters by Truncate.
                lCommand.Parameters.AddWithValue("@model", Truncate(aModel, 50));
                lCommand.Parameters.AddWithValue("@version", Truncate(aModelVersion, 50));
                lCommand.Parameters.AddWithValue("@output", aOutput);
                lCommand.Parameters.AddWithValue("@rationale", aRationale ?? string.Empty);
                // An employee id of zero or less is stored as NULL.
                lCommand.Parameters.AddWithValue("@emp", aEmployeeId > 0 ? aEmployeeId : (object)DBNull.Value);
                lCommand.Parameters.AddWithValue("@member", aMemberId ?? (object)DBNull.Value);
                // With no current club, the owner id is 1.
                lCommand.Parameters.AddWithValue("@owner", ConnectedUser.CurrentClub?.Id ?? 1);
                lCommand.Parameters.AddWithValue("@now", Now);
                lCommand.ExecuteNonQuery();
            }
            catch (Exception lException) {
                ConnectedUser.InsertLoggingError(lException);
            }
        }
    }
}
