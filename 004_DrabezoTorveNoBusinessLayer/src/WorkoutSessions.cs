using Drabezo.TorveNo.DataLayer;
using static Drabezo.TorveNo.DataLayer.DLFitness;
using Drabezo.TorveNo.DataLayer.DLFitnessTableAdapters;
using Microsoft.Data.SqlClient;
using System;
using System.Collections.Generic;
using Drabezo.TorveNo.BusinessLayer.Coach.Domain;
using System.Data.SqlTypes;
using System.Linq;
using System.Text;
using System.Security.Cryptography;
using System.Text.Json;
using System.Text.Json.Serialization;
using System.Web;

namespace Drabezo.TorveNo.BusinessLayer
{
    /// <summary>
    /// Voltooide trainingssessies (<c>ST_WORKOUT_SESSION</c>) om verslagen en metingen bij te houden
    /// </summary>
    public class WorkoutSessions : BusinessObject
    {
        public WorkoutSessions(ConnectedUser aConnectedUser)
        {
            ConnectedUser = aConnectedUser;
        }

        /// <summary>
        /// Sla een <b>voltooide</b> sessie op inclusief alle geziene sets.
        /// Rekent gelijktijdig de records en maxima bij én geeft de nieuw gezette records terug.
        /// </summary>
        public LogSessionResult LogCompletedSession(int aMemberId, int aOwnerId, int? aMemberSchemeId, string aSchemeDescription,
            int aProgramSequenceNo, string aDayDescription, DateTime aStartedOn, DateTime aEndedOn, int? aRpe, string aNote,
            List<WorkoutSessionSet> aSets, string aIdempotencyKey = null)
        {
            if (aSets == null)
                aSets = new List<WorkoutSessionSet>();

            // Blank or whitespace keys become null, which turns off duplicate detection for this
            // call.
            string lKey = NormalizeIdempotencyKey(aIdempotencyKey);
            if (lKey != null)
            {
                // Called before the timestamps are clamped and the sets normalized. A repeated
                // submission returns the stored session, or fills in missing sets, and never
                // creates a second row.
                LogSessionResult lExisting = FindExistingOrRepair(aMemberId, aOwnerId, lKey, aSets, aNoRepair: false);
                if (lExisting != null)
                    return lExisting;
            }

            DateTime lNow = ConnectedUser.Now;        // club-tijdzone
            DateTime lStartedOn = ToClubTime(aStartedOn);
            DateTime lEndedOn = ToClubTime(aEndedOn);
            // Onrealistische tijdstempels (vóór 2000 of meer dan een uur in de toekomst) klemmen op nu;
            // een start na het einde wordt gelijkgezet aan het einde.
            if (lEndedOn.Year < 2000 || lEndedOn > lNow.AddHours(1))
                lEndedOn = lNow;
            if (lStartedOn.Year < 2000 || lStartedOn > lEndedOn)
                lStartedOn = lEndedOn;
            // Tussen start en einde kan niet meer dan een dag liggen (historiek moet netjes blijven)
            if (lEndedOn - lStartedOn > TimeSpan.FromHours(24))
                lEndedOn = lStartedOn.AddHours(24);
            // An RPE outside 1 to 10 is stored as null rather than rejected.
            int? lRpe = (aRpe.HasValue && aRpe.Value >= 1 && aRpe.Value <= 10) ? aRpe : null;

            NormalizeSets(aSets);

            // Kengetallen meteen berekenen en opslaan, zo werkt dashboard/verslagen flink vlotter.
            int lSetsPlanned = 0;
            int lSetsDone = 0;
            int lTotalReps = 0;
            decimal lTotalVolume = 0;
            foreach (WorkoutSessionSet lSet in aSets)
            {
                // A repeat of 0 or less counts as one set, so a set never contributes zero to the
                // planned total.
                int lSetPlannedRepeat = lSet.PlannedRepeat > 0 ? lSet.PlannedRepeat : 1;
                lSetsPlanned = lSetsPlanned + lSetPlannedRepeat;

                if (lSet.Done)
                {
                    lSetsDone = lSetsDone + lSetPlannedRepeat;

                    // Volume only counts sets done in kg and counted in reps, with a positive
                    // count and weight. Time or distance sets add nothing.
                    if (string.Equals(lSet.WeightUnit, "kg", StringComparison.OrdinalIgnoreCase) &&
                        string.Equals(lSet.RepUnit, "reps", StringComparison.OrdinalIgnoreCase) &&
                        lSet.ActualNumber.HasValue && lSet.ActualNumber.Value > 0 &&
                        lSet.ActualWeight.HasValue && lSet.ActualWeight.Value > 0)
                    {
                        // The volume is multiplied by the repeat count. For example, 8 reps × 60
                        // kg × 3 repeats = 1440.
                        lTotalVolume = lTotalVolume + (lSet.ActualNumber.Value * lSet.ActualWeight.Value * lSetPlannedRepeat);
                    }

                    if (string.Equals(lSet.RepUnit, "reps", StringComparison.OrdinalIgnoreCase))
                        lTotalReps = lTotalReps + (int)Math.Round((lSet.ActualNumber ?? 0) * lSetPlannedRepeat);
                }
            }
            // The total volume is capped at 9999999999.99 so that an extreme total cannot make the
            // insert fail.
            lTotalVolume = Math.Min(lTotalVolume, 9999999999.99m);

            WorkoutSession lSession = new WorkoutSession
            {
                MemberId = aMemberId,
                MemberSchemeId = aMemberSchemeId,
                SchemeDescription = Truncate(aSchemeDescription ?? "", 150),
                ProgramSequenceNo = aProgramSequenceNo,
                DayDescription = Truncate(aDayDescription, 100),
                Status = "COMPLETED",
                StartedOn = lStartedOn,
                EndedOn = lEndedOn,
                DurationSec = (int)Math.Round((lEndedOn - lStartedOn).TotalSeconds),
                Rpe = lRpe,
                Note = Truncate(aNote ?? "", 1000),
                SetsDone = lSetsDone,
                SetsPlanned = lSetsPlanned,
                TotalReps = lTotalReps,
                TotalVolume = lTotalVolume,
                ExercisesPlanned = aSets.Select(s => s.ExerciseSequenceNo).Distinct().Count(),
                Sets = aSets
            };

            using (STWORKOUTSESSIONTableAdapter lAdapter = TableAdapters.WorkoutSessionTableAdapter)
            {
                STWORKOUTSESSIONDataTable lTable = new STWORKOUTSESSIONDataTable();
                STWORKOUTSESSIONRow lRow = lTable.NewSTWORKOUTSESSIONRow();
                lRow.member_id = aMemberId;

                if (aMemberSchemeId.HasValue)
                    lRow.memberscheme_id = aMemberSchemeId.Value;
                else
                    lRow.Setmemberscheme_idNull();

                lRow.scheme_description = lSession.SchemeDescription;
                lRow.program_sequence_no = aProgramSequenceNo;

                if (!string.IsNullOrEmpty(lSession.DayDescription))
                    lRow.day_description = lSession.DayDescription;
                else
                    lRow.Setday_descriptionNull();

                lRow.status = "COMPLETED";
                lRow.started_on = lStartedOn;
                lRow.ended_on = lEndedOn;
                lRow.duration_sec = lSession.DurationSec.Value;

                if (lRpe.HasValue)
                    lRow.rpe = lRpe.Value;
                else
                    lRow.SetrpeNull();

                lRow.note = lSession.Note;
                lRow.sets_done = lSetsDone;
                lRow.sets_planned = lSetsPlanned;
                lRow.total_reps = lTotalReps;
                lRow.total_volume = lTotalVolume;
                lRow.exercises_planned = lSession.ExercisesPlanned;
                if (lKey != null)
                    lRow.idempotency_key = lKey;
                else
                    lRow.Setidempotency_keyNull();
                lRow.owner_id = aOwnerId;
                lRow.created_on = lNow;

                lTable.AddSTWORKOUTSESSIONRow(lRow);

                try
                {
                    lAdapter.Update(lTable);
                }
                catch (SqlException lException) when (lKey != null && (lException.Number == 2601 || lException.Number == 2627))
                {
                    // Error 2601 or 2627 means a concurrent request stored the same key between
                    // the lookup and this insert. The stored session is returned as it is, with no
                    // repair, so the sets are not inserted a second time.
                    LogSessionResult lRepaired = FindExistingOrRepair(aMemberId, aOwnerId, lKey, aSets, aNoRepair: true);
                    if (lRepaired != null)
                        return lRepaired;
                    // No matching session was found after the duplicate-key error, so the original
                    // SQL error is rethrown unchanged.
                    throw;
                }

                lSession.SessionId = lRow.session_id;

                try
                {
                    // The sets are written after the session row because they need the generated
                    // session_id.
                    InsertSets(lSession.SessionId, aSets);
                }
                catch
                {
                    // best-effort cleanup; als delete ook faalt, beter de originele fout tonen
                    try { lAdapter.Delete(lSession.SessionId); } catch (Exception) { }
                    throw;
                }

                // Records and maxima are computed only after the session and all its sets are
                // stored, and they read the normalized kg values.
                MemberRecords lRecords = new MemberRecords(ConnectedUser);
                List<MemberRecord> lNewRecords = lRecords.RecomputeForSession(aMemberId, aOwnerId, lSession);

                MemberMaxes lMaxes = new MemberMaxes(ConnectedUser);
                List<MemberMax> lNewMaxes = lMaxes.UpdateFromSession(aMemberId, aOwnerId, lSession);

                return new LogSessionResult
                {
                    Session = lSession,
                    NewRecords = lNewRecords,
                    NewMaxes = lNewMaxes
                };
            }
        }

        private void InsertSets(int aSessionId, List<WorkoutSessionSet> aSets)
        {
            // With no sets there is nothing to insert, so the per-side save is skipped as well.
            if (aSets.Count == 0)
                return;

            DateTime lNow = ConnectedUser.Now;

            using (STWORKOUTSESSIONSETTableAdapter lAdapter = TableAdapters.WorkoutSessionSetTableAdapter)
            {
                STWORKOUTSESSIONSETDataTable lTable = new STWORKOUTSESSIONSETDataTable();

                foreach (WorkoutSessionSet lSet in aSets)
                {
                    STWORKOUTSESSIONSETRow lRow = lTable.NewSTWORKOUTSESSIONSETRow();
                    lRow.session_id = aSessionId;
                    lRow.exercise_sequence_no = lSet.ExerciseSequenceNo;

                    if (lSet.ExerciseId.HasValue)
                        lRow.exercise_id = lSet.ExerciseId.Value;
                    else
                        lRow.Setexercise_idNull();

                    lRow.exercise_description = Truncate(lSet.ExerciseDescription ?? "", 100);
                    lRow.set_no = lSet.SetNo;

                    if (lSet.Superset.HasValue && lSet.Superset.Value > 0)
                        lRow.superset = lSet.Superset.Value;
                    else
                        lRow.SetsupersetNull();

                    lRow.planned_type = lSet.PlannedType ?? "N";

                    if (!string.IsNullOrEmpty(lSet.PlannedNumber))
                        lRow.planned_number = lSet.PlannedNumber;
                    else
                        lRow.Setplanned_numberNull();

                    if (lSet.PlannedWeight.HasValue)
                        lRow.planned_weight = lSet.PlannedWeight.Value;
                    else
                        lRow.Setplanned_weightNull();

                    lRow.planned_repeat = lSet.PlannedRepeat > 0 ? lSet.PlannedRepeat : 1;

                    if (lSet.PlannedRestSec.HasValue)
                        lRow.planned_rest_sec = lSet.PlannedRestSec.Value;
                    else
                        lRow.Setplanned_rest_secNull();

                    lRow.rep_unit = lSet.RepUnit ?? "reps";
                    lRow.weight_unit = lSet.WeightUnit ?? "kg";

                    if (lSet.ActualNumber.HasValue)
                        lRow.actual_number = lSet.ActualNumber.Value;
                    else
                        lRow.Setactual_numberNull();

                    if (lSet.ActualWeight.HasValue)
                        lRow.actual_weight = lSet.ActualWeight.Value;
                    else
                        lRow.Setactual_weightNull();

                    lRow.done = lSet.Done;

                    if (lSet.Done)
                        lRow.completed_on = lNow;
                    else
                        lRow.Setcompleted_onNull();

                    lTable.AddSTWORKOUTSESSIONSETRow(lRow);
                }

                lAdapter.Update(lTable);

                // Per-zij-detail in apart object, alleen waar de client het stuurde; aparte
                // tabel zodat niets historisch hydrateert als vorm/naam evolueert.
                List<(int, int)> lPerSideSets = aSets
                    .Where(s => s.PerSide).Select(s => (s.ExerciseSequenceNo, s.SetNo)).ToList();
                if (lPerSideSets.Count > 0)
                {
                    try
                    {
                        using (SqlConnection lPerSideConnection = ConnectedUser.GetConnection())
                            DLWorkoutPerSide.SaveSessionSets(lPerSideConnection, aSessionId, lPerSideSets);
                    }
                    catch (SqlException lException) when (lException.Number == 207)
                    {
                        // Migratie nog niet uitgerold; per-zij-data droppen zonder de workout.
                    }
                }
            }
        }

        /// <summary>
        /// Zoekt een eerder bewaarde sessie met dezelfde idempotency key.
        /// Geen sessie gevonden: <c>null</c>.
        /// Met <c>aNoRepair</c>, zonder meegegeven sets of als de sessie minder dan 2 minuten oud is,
        /// wordt de bestaande sessie teruggegeven. Anders worden, als de bestaande sessie nog geen sets
        /// heeft, de meegegeven sets alsnog opgeslagen en records en maxima herberekend.
        /// </summary>
        private LogSessionResult FindExistingOrRepair(int aMemberId, int aOwnerId,
            string aIdempotencyKey, List<WorkoutSessionSet> aSets, bool aNoRepair)
        {
            using (STWORKOUTSESSIONTableAdapter lAdapter = TableAdapters.WorkoutSessionTableAdapter)
            {
                // Only the first row is used; a key is looked up per member.
                STWORKOUTSESSIONDataTable lExisting = lAdapter.GetDataByIdempotencyKey(aMemberId, aIdempotencyKey);
                if (lExisting.Rows.Count == 0)
                    return null;

                STWORKOUTSESSIONRow lRow = (STWORKOUTSESSIONRow)lExisting.Rows[0];
                WorkoutSession lSession = MapRow(lRow);

                // Under two minutes old, the first request may still be inserting its sets. Adding
                // sets now could store them twice, so the session is returned as it is.
                if (aNoRepair || aSets.Count == 0 || ConnectedUser.Now - lRow.created_on < TimeSpan.FromMinutes(2))
                    return new LogSessionResult { Session = lSession };

                // Sets alleen aanvullen als de bestaande sessie er nog geen heeft
                using (STWORKOUTSESSIONSETTableAdapter lSetAdapter = TableAdapters.WorkoutSessionSetTableAdapter)
                {
                    // Sets are only filled in when the stored session has none. A session with
                    // even one stored set is never topped up.
                    if (lSetAdapter.GetDataBySessionId(lSession.SessionId).Rows.Count > 0)
                        return new LogSessionResult { Session = lSession };

                    // A repaired session must store sets the same way a fresh insert does, so the
                    // same normalization runs first.
                    NormalizeSets(aSets);
                    InsertSets(lSession.SessionId, aSets);
                    lSession.Sets = aSets;

                    List<MemberRecord> lNewRecords = new MemberRecords(ConnectedUser).RecomputeForSession(aMemberId, aOwnerId, lSession);
                    List<MemberMax> lNewMaxes = new MemberMaxes(ConnectedUser).UpdateFromSession(aMemberId, aOwnerId, lSession);

                    return new LogSessionResult { Session = lSession, NewRecords = lNewRecords, NewMaxes = lNewMaxes };
                }
            }
        }

        private static string NormalizeIdempotencyKey(string aKey)
        {
            if (string.IsNullOrWhiteSpace(aKey))
                return null;

            string lKey = aKey.Trim();
            // Keys up to 64 characters are stored as they are after trimming. Longer keys become a
            // 64-character hash, so the stored value never exceeds 64 characters and equal long
            // keys map to the same value.
            if (lKey.Length <= 64)
                return lKey;

            // Langere sleutels worden als SHA-256-hex (64 tekens) bewaard.
            using (SHA256 lSha256 = SHA256.Create())
            {
                byte[] lHash = lSha256.ComputeHash(Encoding.UTF8.GetBytes(lKey));
                return BitConverter.ToString(lHash).Replace("-", "").ToLowerInvariant();
            }
        }

        /// <summary>
        /// Maak de door de client geziene sets klaar voor opslag: omschrijvingen en eenheden inkorten
        /// met standaardwaarden, gewichten in lbs omzetten naar kg, getallen afronden op 2 decimalen
        /// en een herhaling van minstens 1 afdwingen.
        /// </summary>
        private static void NormalizeSets(List<WorkoutSessionSet> aSets)
        {
            foreach (WorkoutSessionSet lSet in aSets)
            {
                lSet.ExerciseDescription = Truncate(lSet.ExerciseDescription ?? "", 100);
                lSet.PlannedType = Truncate(string.IsNullOrWhiteSpace(lSet.PlannedType) ? "N" : lSet.PlannedType, 10);
                lSet.PlannedNumber = Truncate(lSet.PlannedNumber, 20);
                lSet.RepUnit = Truncate(string.IsNullOrWhiteSpace(lSet.RepUnit) ? "reps" : lSet.RepUnit, 20);
                lSet.WeightUnit = Truncate(string.IsNullOrWhiteSpace(lSet.WeightUnit) ? "kg" : lSet.WeightUnit, 20);

                // Gewichten in lbs worden als kg opgeslagen; andere eenheden worden genormaliseerd.
                if (lSet.WeightUnit == "lbs")
                {
                    // Only Item1 of the result is used, which is the stored load.
                    lSet.PlannedWeight = UnitRules.ToStoredLoad(lSet.PlannedWeight, lSet.WeightUnit).Item1;
                    lSet.ActualWeight = UnitRules.ToStoredLoad(lSet.ActualWeight, lSet.WeightUnit).Item1;
                    lSet.WeightUnit = "kg";
                }
                else
                {
                    lSet.WeightUnit = UnitRules.NormalizeLoadUnit(lSet.WeightUnit);
                }

                // Numeric(8,2): waarden buiten bereik worden null
                lSet.PlannedWeight = FitDecimal(lSet.PlannedWeight);
                lSet.ActualNumber = FitDecimal(lSet.ActualNumber);
                lSet.ActualWeight = FitDecimal(lSet.ActualWeight);

                if (lSet.PlannedRepeat <= 0)
                    lSet.PlannedRepeat = 1;
            }
        }

        /// <summary>Rond af op 2 decimalen en laat alleen waarden tot 999999,99 (absoluut) door;
        /// grotere waarden worden null, zodat een uitschieter de sessie nooit laat mislukken.</summary>
        private static decimal? FitDecimal(decimal? aValue)
        {
            if (!aValue.HasValue)
                return null;
            decimal lValue = Math.Round(aValue.Value, 2);
            // Rounding happens before the range check. For example, 999999.994 rounds to 999999.99
            // and is kept, while 1000000 becomes null.
            return Math.Abs(lValue) <= 999999.99m ? lValue : (decimal?)null;
        }

        /// <summary>Zet een tijdstempel om naar club-tijd (Unspecified).
        /// Tijdstempels zonder tijdzone (of vóór 2000) blijven ongewijzigd; UTC- of lokale
        /// tijdstempels worden omgerekend naar de tijdzone van de club.</summary>
        private DateTime ToClubTime(DateTime aValue)
        {
            // Unspecified values are taken to be club time already and are not shifted. This is
            // also why values before 2000 are not converted: they are clamped afterwards anyway.
            if (aValue.Kind == DateTimeKind.Unspecified || aValue.Year < 2000)
                return DateTime.SpecifyKind(aValue, DateTimeKind.Unspecified);
            DateTime lUtc = aValue.Kind == DateTimeKind.Utc ? aValue : aValue.ToUniversalTime();
            // The result is marked Unspecified so that it compares directly with ConnectedUser.Now
            // and the stored club times.
            return DateTime.SpecifyKind(TimeZoneInfo.ConvertTimeFromUtc(lUtc, ClubTimeZone()), DateTimeKind.Unspecified);
        }

        private TimeZoneInfo ClubTimeZone()
        {
            try
            {
                string lZone = ConnectedUser.GetParameterValue("timezone", 0);
                if (!string.IsNullOrEmpty(lZone) && lZone != "W.Europe Standard Time")
                    return TimeZoneInfo.FindSystemTimeZoneById(lZone);
            }
            catch (Exception) { }

            // If the timezone parameter is missing or cannot be found, the Windows id and then the
            // IANA id are tried, so the lookup works on either platform. Server local time is the
            // last fallback.
            string[] lCandidates = { "W. Europe Standard Time", "Europe/Brussels" };
            foreach (string lCandidate in lCandidates)
            {
                try { return TimeZoneInfo.FindSystemTimeZoneById(lCandidate); }
                catch (Exception) { }
            }
            return TimeZoneInfo.Local;
        }

        /// <summary>
        /// Opzoek naar een eerder bewaarde sessie met de gegeven idempotency key (bv. na
        /// een mislukte sync met responseverlies).
        /// </summary>
        public WorkoutSession FindByIdempotencyKey(int aMemberId, string aIdempotencyKey)
        {
            string lKey = NormalizeIdempotencyKey(aIdempotencyKey);
            if (lKey == null)
                return null;

            using (STWORKOUTSESSIONTableAdapter lAdapter = TableAdapters.WorkoutSessionTableAdapter)
            {
                STWORKOUTSESSIONDataTable lData = lAdapter.GetDataByIdempotencyKey(aMemberId, lKey);
                if (lData.Rows.Count == 0)
                    return null;

                return MapRow((STWORKOUTSESSIONRow)lData.Rows[0]);
            }
        }

        /// <summary>
        /// Alle voltooide sessies van een lid (historiek), optioneel per abonnementsversie.
        /// </summary>
        public List<WorkoutSession> GetHistory(int aMemberId, DateTime aSince, int? aMemberSchemeId = null)
        {
            using (STWORKOUTSESSIONTableAdapter lAdapter = TableAdapters.WorkoutSessionTableAdapter)
            {
                STWORKOUTSESSIONDataTable lData = lAdapter.GetDataCompletedByMemberIdSince(aMemberId, aSince);
                List<WorkoutSession> lSessions = new List<WorkoutSession>();

                foreach (STWORKOUTSESSIONRow lRow in lData.Rows)
                {
                    if (lRow.RowState == System.Data.DataRowState.Deleted)
                        continue;
                    // With a scheme filter, sessions without a scheme are skipped.
                    if (aMemberSchemeId.HasValue && (lRow.Ismemberscheme_idNull() || lRow.memberscheme_id != aMemberSchemeId.Value))
                        continue;

                    lSessions.Add(MapRow(lRow));
                }

                // The history is returned newest start first.
                return lSessions.OrderByDescending(s => s.StartedOn).ToList();
            }
        }

        /// <summary>
        /// Starttijdstip van de laatst voltooide sessie van een lid binnen deze abonnementsversie.
        /// </summary>
        public DateTime? GetLastLoggedOn(int aMemberId, int aMemberSchemeId)
        {
            using (STWORKOUTSESSIONTableAdapter lAdapter = TableAdapters.WorkoutSessionTableAdapter)
            {
                STWORKOUTSESSIONDataTable lData = lAdapter.GetDataByMemberSchemeId(aMemberSchemeId);

                DateTime? lLastLoggedOn = null;
                foreach (STWORKOUTSESSIONRow lRow in lData.Rows)
                {
                    // The query is by scheme, so rows for other members and statuses not marked
                    // COMPLETED are filtered out here.
                    if (lRow.RowState == System.Data.DataRowState.Deleted || lRow.status != "COMPLETED" || lRow.member_id != aMemberId)
                        continue;

                    if (!lLastLoggedOn.HasValue || lRow.started_on > lLastLoggedOn.Value)
                        lLastLoggedOn = lRow.started_on;
                }

                return lLastLoggedOn;
            }
        }

        /// <summary>
        /// Aantal voltooide sessies van deze versie vanaf een datum.
        /// </summary>
        public int CountCompletedSince(int aMemberId, int aMemberSchemeId, DateTime aSince)
        {
            using (STWORKOUTSESSIONTableAdapter lAdapter = TableAdapters.WorkoutSessionTableAdapter)
            {
                STWORKOUTSESSIONDataTable lData = lAdapter.GetDataByMemberSchemeId(aMemberSchemeId);
                int lCount = 0;

                foreach (STWORKOUTSESSIONRow lRow in lData.Rows)
                {
                    if (lRow.RowState == System.Data.DataRowState.Deleted || lRow.status != "COMPLETED" || lRow.member_id != aMemberId)
                        continue;
                    if (lRow.started_on >= aSince)
                        lCount++;
                }

                return lCount;
            }
        }

        /// <summary>
        /// Per abonnementsversie: aantal voltooide sessies in het lopende weekvenster van de versie
        /// en in de lopende kalenderweek, plus het tijdstip van de laatste sessie.
        /// </summary>
        /// <param name="aValidFromByScheme">
        /// Per abonnementsversie de startdatum waarop het weekvenster begint te lopen.
        /// Ontbreekt een versie, dan wordt <c>aNow</c> gebruikt.
        /// </param>
        public Dictionary<int, SchemeAdherence> GetAdherenceByScheme(int aMemberId,
            Dictionary<int, DateTime> aValidFromByScheme, DateTime aNow)
        {
            using (STWORKOUTSESSIONTableAdapter lAdapter = TableAdapters.WorkoutSessionTableAdapter)
            {
                STWORKOUTSESSIONDataTable lData = lAdapter.GetDataByMemberId(aMemberId);
                Dictionary<int, SchemeAdherence> lResult = new Dictionary<int, SchemeAdherence>();

                DateTime lCalendarWeekStart = CalendarWeekStart(aNow);

                foreach (STWORKOUTSESSIONRow lRow in lData.Rows)
                {
                    if (lRow.RowState == System.Data.DataRowState.Deleted || lRow.status != "COMPLETED" || lRow.Ismemberscheme_idNull())
                        continue;

                    int lSchemeId = lRow.memberscheme_id;
                    if (!lResult.TryGetValue(lSchemeId, out SchemeAdherence lAdherence))
                    {
                        DateTime lValidFrom;
                        (DateTime lWeekStart, int lWeekIndex, bool lHasStarted) =
                            GetSchemeWeek(aValidFromByScheme.TryGetValue(lSchemeId, out lValidFrom) ? lValidFrom : aNow, aNow);
                        lAdherence = new SchemeAdherence
                        {
                            WeekStart = lWeekStart,
                            WeekIndex = lWeekIndex,
                            HasStarted = lHasStarted
                        };
                        lResult[lSchemeId] = lAdherence;
                    }

                    // WeekDone counts every session on or after the start of the scheme's current
                    // window. Sessions in a future window are also counted.
                    if (lRow.started_on >= lAdherence.WeekStart)
                        lAdherence.WeekDone++;
                    if (lRow.started_on >= lCalendarWeekStart)
                        lAdherence.CalendarWeekDone++;
                    if (!lAdherence.LastLoggedOn.HasValue || lRow.started_on > lAdherence.LastLoggedOn.Value)
                        lAdherence.LastLoggedOn = lRow.started_on;
                }

                return lResult;
            }
        }

        /// <summary>Maandag van de lopende kalenderweek.</summary>
        public static DateTime CalendarWeekStart(DateTime aNow)
        {
            // Sunday (0) gives 6 and Monday (1) gives 0, so weeks start on Monday.
            int lDaysSinceMonday = ((int)aNow.DayOfWeek + 6) % 7;
            return aNow.Date.AddDays(-lDaysSinceMonday);
        }

        /// <summary>
        /// Weekvenster van een abonnementsversie die start op <c>aValidFrom</c>: vensters van 7 dagen
        /// vanaf de startdatum. Geeft de start van het lopende venster en het volgnummer ervan terug;
        /// <c>HasStarted=false</c> als de versie pas in de toekomst start.
        /// </summary>
        public static (DateTime WeekStart, int WeekIndex, bool HasStarted) GetSchemeWeek(
            DateTime aValidFrom, DateTime aNow)
        {
            DateTime lFrom = aValidFrom.Date;
            // If the start date is in the future, the result is (MinValue, 0, false). With a
            // WeekStart of MinValue, every session counts as this week's.
            if (aNow.Date < lFrom)
                return (DateTime.MinValue, 0, false);

            // Whole 7-day windows are counted from the start date. For example, a start on the 1st
            // with now on the 16th gives 15/7 = index 2, and that window starts on the 15th.
            int lWeekIndex = (aNow.Date - lFrom).Days / 7;
            DateTime lWeekStart = lFrom.AddDays(lWeekIndex * 7);
            return (lWeekStart, lWeekIndex, true);
        }

        /// <summary>
        /// Voortgangs-KPI's over de voltooide sessies van het lid:
        /// <list type="bullet">
        /// <item><b>Sessies en volume</b> over de huidige en de 3 vorige kalenderweken.</item>
        /// <item><b>Adherentie</b> = % van het weekdoel per abonnementsversie dat gehaald werd over
        /// de laatste 4 weekvensters, vanaf het eerste venster met een sessie; de lopende week telt
        /// alleen mee voor wat al gedaan is.</item>
        /// <item><b>Streak</b> = aantal opeenvolgende weekvensters waarin elke versie haar weekdoel haalde;
        /// een nog niet gehaalde lopende week breekt de reeks niet.</item>
        /// </list>
        /// </summary>
        /// <param name="aValidFromByScheme">
        /// Per abonnementsversie de startdatum waarop het weekvenster begint te lopen
        /// (= <c>valid_from</c> uit <c>ST_MEMBERSCHEME</c>). Niet meegegeven: opgehaald uit de
        /// abonnementsversies van het lid.
        /// </param>
        public HistoryKpis GetHistoryKpis(int aMemberId, Dictionary<int, int> aWeekTargetsByScheme,
            DateTime aNow, Dictionary<int, DateTime> aValidFromByScheme = null)
        {
            DateTime lNow = aNow;
            DateTime lWeekStart = StartOfWeek(lNow);
            DateTime lWindowStart = lWeekStart.AddDays(-3 * 7);   // huidige + 3 vorige weken

            using (STWORKOUTSESSIONTableAdapter lAdapter = TableAdapters.WorkoutSessionTableAdapter)
            {
                STWORKOUTSESSIONDataTable lData = lAdapter.GetDataByMemberId(aMemberId);

                List<STWORKOUTSESSIONRow> lCompleted = new List<STWORKOUTSESSIONRow>();
                foreach (STWORKOUTSESSIONRow lRow in lData.Rows)
                {
                    if (lRow.RowState == System.Data.DataRowState.Deleted || lRow.status != "COMPLETED")
                        continue;
                    lCompleted.Add(lRow);
                }

                List<STWORKOUTSESSIONRow> lCompletedInWindow = lCompleted.Where(r => r.started_on >= lWindowStart).ToList();

                int lSessionsCount = lCompletedInWindow.Count;
                // SessionsCount and VolumeKg cover all completed sessions from Monday three weeks
                // back until now, whatever their scheme.
                decimal lVolumeKg = lCompletedInWindow.Sum(r => r.total_volume);

                // Startdata ophalen uit de abonnementsversies van het lid als ze niet meegegeven zijn.
                if (aValidFromByScheme == null && aWeekTargetsByScheme.Count > 0)
                {
                    aValidFromByScheme = new Dictionary<int, DateTime>();
                    MemberSchemes lSchemes = new MemberSchemes(ConnectedUser, aMemberId, false);
                    foreach (int lSchemeId in aWeekTargetsByScheme.Keys)
                    {
                        STMEMBERSCHEMERow lScheme = lSchemes.Schemes.FindBymemberscheme_id(lSchemeId);
                        if (lScheme != null)
                            aValidFromByScheme[lSchemeId] = lScheme.valid_from;
                    }
                }
                aValidFromByScheme = aValidFromByScheme ?? new Dictionary<int, DateTime>();

                // Per abonnementsversie met een weekdoel: startdatum, lopende week en eerste week met een sessie.
                var lWindows = new List<(int SchemeId, int Target, DateTime From, int FirstWeek, int LastWeek)>();
                foreach (KeyValuePair<int, int> lTarget in aWeekTargetsByScheme)
                {
                    if (lTarget.Value <= 0)
                        continue;

                    // A scheme with no start date falls back to the first day of the 4-week
                    // window.
                    DateTime lFrom = aValidFromByScheme.TryGetValue(lTarget.Key, out DateTime lValidFrom)
                        ? lValidFrom.Date
                        : lWindowStart;
                    // Schemes that start in the future are skipped, and so are schemes without a
                    // positive target or without any session.
                    if (lFrom > lNow.Date)
                        continue;   // version starts in the future: nothing logged yet

                    // This takes the earliest session of this scheme, which is Min rather than
                    // Max. The adherence window starts no earlier than the week of the first
                    // session.
                    DateTime? lLastLoggedOn = lCompleted
                        .Where(r => !r.Ismemberscheme_idNull() && r.memberscheme_id == lTarget.Key)
                        .Min(r => (DateTime?)r.started_on);
                    if (!lLastLoggedOn.HasValue)
                        continue;   // never logged this version: that is not missed duty

                    int lCurrentVersionWeek = (lNow.Date - lFrom).Days / 7;
                    // The earliest session's week is limited to 0 at the low end and to the
                    // current week at the high end. The tuple stores the current week as FirstWeek
                    // and the earliest session's week as LastWeek.
                    int lLastWorkedWeek = Math.Min(lCurrentVersionWeek,
                        Math.Max(0, (int)Math.Floor((lLastLoggedOn.Value.Date - lFrom).TotalDays / 7)));
                    lWindows.Add((lTarget.Key, lTarget.Value, lFrom, lCurrentVersionWeek, lLastWorkedWeek));
                }

                int lAdherencePlanned = 0;
                int lAdherenceDone = 0;
                foreach (var lWindow in lWindows)
                {
                    // At most 4 windows are counted, ending with the current one, and never before
                    // the first session's window.
                    for (int lWeekIndex = Math.Max(lWindow.LastWeek, lWindow.FirstWeek - 3); lWeekIndex <= lWindow.FirstWeek; lWeekIndex++)
                    {
                        // Sessions above the target are capped, so an extra session cannot make up
                        // for a missed week.
                        int lDone = Math.Min(CountCompletedInWeek(lCompleted, lWindow.SchemeId, lWindow.From, lWeekIndex), lWindow.Target);
                        // The current window adds only what has been done to the planned count, so
                        // an unfinished week never lowers the percentage. For example, with a
                        // target of 3, done counts of 3 and 2, and 1 in the current week, the
                        // result is 6 of 7, which is 86%.
                        lAdherencePlanned = lAdherencePlanned + (lWeekIndex == lWindow.FirstWeek ? lDone : lWindow.Target);
                        lAdherenceDone = lAdherenceDone + lDone;
                    }
                }

                // Null when there is nothing planned, meaning no scheme has a target and a
                // session.
                int? lAdherencePct = lAdherencePlanned > 0
                    ? (int?)Math.Min(100, (int)Math.Round((decimal)lAdherenceDone * 100 / lAdherencePlanned))
                    : null;

                // Streak = opeenvolgende weken (terugtellend vanaf de lopende, hoogstens 4 jaar) waarin
                // elke versie die toen al liep haar weekdoel haalde.
                int lStreakWeeks = 0;
                int lWeeksBack = 0;
                // The loop looks back at most 209 windows, and it never runs without a scheme
                // window.
                while (lWeeksBack <= 4 * 52 && lWindows.Count > 0)
                {
                    // Only schemes whose window at this offset is not earlier than their first
                    // session's window take part in this week.
                    var lWeek = lWindows.Where(w => w.FirstWeek - lWeeksBack >= w.LastWeek).ToList();
                    if (lWeek.Count == 0)
                        break;
                    if (lWeek.All(w => CountCompletedInWeek(lCompleted, w.SchemeId, w.From, w.FirstWeek - lWeeksBack) >= w.Target))
                    {
                        lStreakWeeks++;
                    }
                    else if (lWeeksBack > 0)
                    {
                        break;
                    }
                    lWeeksBack++;
                }

                return new HistoryKpis
                {
                    SessionsCount = lSessionsCount,
                    AdherencePct = lAdherencePct,
                    AdherenceDone = lAdherenceDone,
                    AdherencePlanned = lAdherencePlanned,
                    VolumeKg = lVolumeKg,
                    StreakWeeks = lStreakWeeks
                };
            }
        }

        /// <summary>Aantal voltooide sessies van een abonnementsversie in weekvenster <c>aWeek</c> vanaf <c>aFrom</c>.</summary>
        private static int CountCompletedInWeek(List<STWORKOUTSESSIONRow> aCompleted, int aSchemeId, DateTime aFrom, int aWeek)
        {
            DateTime lWeekFrom = aFrom.AddDays(7 * aWeek);
            // The end of the window is exclusive, so a session exactly on a window boundary counts
            // only in the later window.
            DateTime lWeekUntil = aFrom.AddDays(7 * (aWeek + 1));
            return aCompleted.Count(r => !r.Ismemberscheme_idNull() && r.memberscheme_id == aSchemeId
                && r.started_on >= lWeekFrom && r.started_on < lWeekUntil);
        }

        /// <summary>Eerste dag (maandag) van de week behorend bij een datum.</summary>
        public static DateTime StartOfWeek(DateTime aDate)
        {
            // This gives the same Monday as CalendarWeekStart.
            int lDaysSinceMonday = ((int)aDate.DayOfWeek - (int)DayOfWeek.Monday + 7) % 7;
            return aDate.Date.AddDays(-lDaysSinceMonday);
        }

        private WorkoutSession MapRow(STWORKOUTSESSIONRow aRow)
        {
            return new WorkoutSession
            {
                SessionId = aRow.session_id,
                MemberId = aRow.member_id,
                MemberSchemeId = aRow.Ismemberscheme_idNull() ? null : (int?)aRow.memberscheme_id,
                SchemeDescription = aRow.scheme_description,
                ProgramSequenceNo = aRow.program_sequence_no,
                DayDescription = aRow.Isday_descriptionNull() ? null : aRow.day_description,
                Status = aRow.status,
                StartedOn = aRow.started_on,
                EndedOn = aRow.Isended_onNull() ? null : (DateTime?)aRow.ended_on,
                DurationSec = aRow.Isduration_secNull() ? null : (int?)aRow.duration_sec,
                Rpe = aRow.IsrpeNull() ? null : (int?)aRow.rpe,
                Note = aRow.IsnoteNull() ? "" : aRow.note,
                SetsDone = aRow.sets_done,
                SetsPlanned = aRow.sets_planned,
                TotalReps = aRow.total_reps,
                TotalVolume = aRow.total_volume,
                ExercisesPlanned = aRow.exercises_planned
            };
        }
    }
}
