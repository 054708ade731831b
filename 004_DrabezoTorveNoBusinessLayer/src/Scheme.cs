/*
 * Wraps one scheme row of the typed data set and exposes its columns as properties. The row is
 * loaded by id, taken as given, or built with defaults for a new scheme. Update inserts when mId
 * is -1 and otherwise writes the row through the scheme table adapter; Update, Delete and
 * CopyWorkout all set ConnectedUser.Schemes to null afterwards. Exercises and SchemeProgramDays
 * are created on first read for the current Id and kept in fields, and CopyWorkout inserts a new
 * scheme and replays this scheme's days and exercises into it. Day tab names come from stored
 * descriptions, with a label built from the translation key lblday used when a name is blank or
 * already matches that label in one of four languages.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using static Drabezo.TorveNo.DataLayer.DLFitness;
using Drabezo.TorveNo.DataLayer;
using Microsoft.Data.SqlClient;
using Drabezo.TorveNo.BusinessLayer;

namespace Drabezo.TorveNo.BusinessLayer
{
    public class Scheme : BusinessObject
    {
        /// <summary>
        /// Looked up in the user's scheme groups by GroupId on every read; nothing is kept here.
        /// </summary>
        public SchemeGroup SchemeGroup
        {
            get
            {
                return ConnectedUser.SchemeGroups.FindById(GroupId);
            }
        }

        /// <summary>
        /// Set to the loaded id by the id constructor and to -1 by the new-scheme constructor,
        /// while the row constructor leaves it at 0, so only a new scheme takes the insert branch
        /// of Update. Id reads the row's scheme_id, not this field.
        /// </summary>
        private int mId;
        private readonly STSCHEMERow mRow;
        private SchemeExercises mSchemeExercises;
        private SchemeDays mSchemeDays;

        /// <summary>
        /// Throws BLException with SchemeNotFound unless GetDataBySchemeID returns exactly one row.
        /// </summary>
        public Scheme(ConnectedUser aConnectedUser, int aSchemeId)
        {
            ConnectedUser = aConnectedUser;
            mId = aSchemeId;
            using (var ta = TableAdapters.SchemeTableAdapter)
            {
                var table = ta.GetDataBySchemeID(mId);
                if (table.Rows.Count != 1)
                {
                    throw new BLException(ReturnCodes.SchemeNotFound);
                }
                mRow = table[0];
            }
        }

        /// <summary>
        /// The row is used as given, with no load; mId stays 0, so Update writes changes rather
        /// than inserting.
        /// </summary>
        public Scheme(ConnectedUser aConnectedUser, STSCHEMERow aRow)
        {
            ConnectedUser = aConnectedUser;
            mRow = aRow;
        }

        /// <summary>
        /// New unsaved scheme: mId of -1 makes the first Update insert, and the defaults fill the
        /// non-null columns the insert and later updates read.
        /// </summary>
        public Scheme(ConnectedUser aConnectedUser)
        {
            ConnectedUser = aConnectedUser;
            mId = -1;
            var table = new STSCHEMEDataTable();
            mRow = table.NewSTSCHEMERow();
            mRow.active = true;
            mRow.archived = false;
            mRow.description = String.Empty;
            mRow.group_id = 0;
            mRow.level = 1;
            mRow.note = String.Empty;
            mRow.owner_id = 1;
            mRow.favorite = false;
            mRow.template_id = 0;
        }

        public int Id
        {
            get { return mRow.scheme_id; }
            set { mRow.scheme_id = value; }
        }

        public int TemplateId
        {
            get { return mRow.template_id; }
            set { mRow.template_id = value; }
        }

        public int? EmployeeId
        {
            // A database null maps to a null EmployeeId, and setting null writes a database null.
            get { return !mRow.Isemp_idNull() ? (int?)mRow.emp_id : null; }
            set
            {
                if (value == null) mRow.Setemp_idNull();
                else mRow.emp_id = value.Value;
            }
        }

        public string Description
        {
            get { return mRow.description; }
            // Passed through Truncate with a limit of 150, the same length CopyWorkout applies
            // itself with Substring.
            set { mRow.description = Truncate(value, 150); }
        }

        public bool Active
        {
            get { return mRow.active; }
            set { mRow.active = value; }
        }

        public bool Favorite
        {
            get { return mRow.favorite; }
            set { mRow.favorite = value; }
        }

        public string Note
        {
            // A null note column reads as an empty string.
            get { return mRow.IsnoteNull() ? "" : mRow.note; }
            set { mRow.note = Truncate(value, 255); }
        }

        public string CreatedBy
        {
            get { return mRow.Iscreated_byNull() ? String.Empty : mRow.created_by; }
            set { mRow.created_by = value; }
        }

        public DateTime CreatedOn
        {
            get { return mRow.created_on; }
            set { mRow.created_on = value; }
        }

        public int Level
        {
            get { return mRow.level; }
            set { mRow.level = value; }
        }

        public int GroupId
        {
            get { return mRow.group_id; }
            set { mRow.group_id = value; }
        }

        public int DurationMinutes
        {
            get { return mRow.Isduration_minutesNull() ? 0 : mRow.duration_minutes; }
            set { mRow.duration_minutes = value; }
        }

        public int OwnerId
        {
            get { return mRow.owner_id; }
            set { mRow.owner_id = value; }
        }

        /// <summary>
        /// Another name for Favorite; both read and write the favorite column.
        /// </summary>
        public bool ClubWorkout
        {
            get { return Favorite; }
            set { Favorite = value; }
        }

        public bool Archived
        {
            // A null archived column reads as false.
            get { return !mRow.IsarchivedNull() && mRow.archived; }
            set { mRow.archived = value; }
        }

        public int Version
        {
            // A null version column reads as 1.
            get { return mRow.IsversionNull() ? 1 : mRow.version; }
            set { mRow.version = value; }
        }

        public int? Weeks
        {
            get { return mRow.IsweeksNull() ? (int?)null : mRow.weeks; }
            set { if (value.HasValue) mRow.weeks = value.Value; else mRow.SetweeksNull(); }
        }

        public string Progression
        {
            get { return mRow.IsprogressionNull() ? null : mRow.progression; }
            // Empty or whitespace-only text is stored as a database null, and that null reads back
            // as null, not as an empty string.
            set { if (String.IsNullOrWhiteSpace(value)) mRow.SetprogressionNull(); else mRow.progression = value; }
        }

        public int? LockEmpId
        {
            get { return mRow.Islock_emp_idNull() ? (int?)null : mRow.lock_emp_id; }
            set { if (value.HasValue) mRow.lock_emp_id = value.Value; else mRow.Setlock_emp_idNull(); }
        }

        public DateTime? LockExpiresOn
        {
            get { return mRow.Islock_expires_onNull() ? (DateTime?)null : mRow.lock_expires_on; }
            set { if (value.HasValue) mRow.lock_expires_on = value.Value; else mRow.Setlock_expires_onNull(); }
        }

        public DateTime? LastModifiedOn
        {
            get { return mRow.Islast_modified_onNull() ? (DateTime?)null : mRow.last_modified_on; }
            set { if (value.HasValue) mRow.last_modified_on = value.Value; else mRow.Setlast_modified_onNull(); }
        }

        public string LastModifiedBy
        {
            get { return mRow.Islast_modified_byNull() ? null : mRow.last_modified_by; }
            // Blank text is stored as null, the same rule Progression uses.
            set { if (String.IsNullOrWhiteSpace(value)) mRow.Setlast_modified_byNull(); else mRow.last_modified_by = value; }
        }

        /// <summary>
        /// Deletes in the database by Id on a new connection. The in-memory row is left as it is,
        /// and only the user's scheme list is cleared.
        /// </summary>
        public void Delete()
        {
            using (var aConnection = ConnectedUser.GetConnection())
            {
                DLSchemes.DeleteBySchemeID(aConnection, Id);
            }
            ConnectedUser.Schemes = null;
        }

        public void Update()
        {
            
            // Only a scheme made by the new-scheme constructor arrives here with -1; after the
            // insert mId holds the real id, so later calls take the update branch.
            if (mId == -1)
            {
                using (var ta = TableAdapters.SchemeTableAdapter)
                {
                    // The insert returns the new id, read in the same batch.
                    mId = ta.Insert(Description, Active, Note, OwnerId, Level, GroupId, CreatedBy, Now, TemplateId,
                              Favorite, DurationMinutes, EmployeeId, 1, false,
                              mRow.IsweeksNull() ? (int?)null : mRow.weeks,
                              mRow.IsprogressionNull() ? null : mRow.progression,
                              null, null, Now, CreatedBy);
                    // Copies the values just inserted into the row so that the in-memory row
                    // matches the stored record.
                    mRow.created_on = Now;
                    mRow.scheme_id = mId;
                    // The row joins its table unchanged, so a later Update writes its changes.
                    mRow.Table.Rows.Add(mRow);
                    mRow.AcceptChanges();
                    // An exercises collection created before the insert was built for the unsaved
                    // Id, so it is pointed at the new id. The days collection is dropped, so the
                    // next SchemeProgramDays read loads it for the new id.
                    if (mSchemeExercises != null)
                    {
                        mSchemeExercises.mSchemeId = mId;
                    }
                    mSchemeDays = null;
                }

            }
            else
            {
                using (var ta = TableAdapters.SchemeTableAdapter)
                {
                    // Writes only the row's pending changes; a row with no changes causes no
                    // database write.
                    ta.Update(mRow);
                }
            }

            // Runs after either branch, so the user's scheme list no longer holds the old state of
            // this scheme.
            ConnectedUser.Schemes = null;
        }

        /// <summary>
        /// Inserts a new scheme with this scheme's settings, but with the given description,
        /// favorite set to false, and the employee as creator and employee id. It then reloads that
        /// scheme and copies the day names and exercises into it.
        /// </summary>
        public Scheme CopyWorkout(string aDescription, Employee employee)
        {
            if (aDescription.Length > 150)
            {
                aDescription = aDescription.Substring(0, 150);
            }
            using (var ta = TableAdapters.SchemeTableAdapter)
            {
                int newSchemeId = ta.Insert(
                    aDescription,
                    Active,
                    Note,
                    OwnerId,
                    Level,
                    GroupId,
                    employee.FullName,
                    Now,
                    TemplateId,
                    false,
                    DurationMinutes,
                    employee.Id,
                    1,
                    false,
                    mRow.IsweeksNull() ? (int?)null : mRow.weeks,
                    mRow.IsprogressionNull() ? null : mRow.progression,
                    null,
                    null,
                    Now,
                    employee.FullName
                );

                // Loading through the id constructor gives newScheme its real mId, so its final
                // Update takes the update branch and does not insert again.
                var newScheme = new Scheme(ConnectedUser, newSchemeId);
                // Holds the program numbers that already have a day row, so each program gets one
                // day. For example, with stored days 1 and 2 and exercises on programs 1 and 3, a
                // day 3 is added with the lblday label followed by 3.
                var existingDays = new HashSet<int>();
                if (SchemeProgramDays != null)
                {
                    foreach (var schemeProgramDay in SchemeProgramDays)
                    {
                        // SchemeDays.Add writes to the database at once, so each copied day is
                        // stored on this call.
                        newScheme.SchemeProgramDays.Add(schemeProgramDay.ProgramSequenceNo, schemeProgramDay.Description);
                        existingDays.Add(schemeProgramDay.ProgramSequenceNo);
                    }
                }
                if (Exercises != null)
                {
                    foreach (var schemeExercise in Exercises)
                    {
                        var aWeights = new List<decimal?>();
                        // Slots 1 to 8 are copied for weight, sets and repeats, with null where
                        // the matching Has check is false. Rest times and types below are copied
                        // as returned, without a Has check.
                        for (int i = 1; i <= 8; i++)
                        {
                            if (schemeExercise.get_HasWeight(i))
                                aWeights.Add(schemeExercise.get_Weight(i));
                            else
                                aWeights.Add(null);
                        }
                        var aSets = new List<int?>();
                        for (int i = 1; i <= 8; i++)
                        {
                            if (schemeExercise.get_HasSets(i))
                                aSets.Add(schemeExercise.get_Sets(i));
                            else
                                aSets.Add(null);
                        }
                        var aRepeats = new List<string>();
                        for (int i = 1; i <= 8; i++)
                        {
                            if (schemeExercise.get_HasRepeats(i))
                                aRepeats.Add(schemeExercise.get_Repeats(i));
                            else
                                aRepeats.Add(null);
                        }
                        var aRestTimes = new List<TimeSpan?>();
                        var aTypes = new List<string>();
                        for (int i = 1; i <= 8; i++)
                        {
                            aRestTimes.Add(schemeExercise.get_RestTime(i));
                            aTypes.Add(schemeExercise.get_Type(i));
                        }

                        int? aLevel = null;
                        TimeSpan? aRest = null;
                        TimeSpan? aDuration = null;
                        if (schemeExercise.HasLevel)
                            aLevel = schemeExercise.Level;
                        if (schemeExercise.HasRestTime)
                            aRest = schemeExercise.RestTime;
                        if (schemeExercise.HasDuration)
                            aDuration = schemeExercise.Duration;

                        // Each exercise is only added in memory here; the whole set is written by
                        // the single Exercises.Update(true) after the loop.
                        newScheme.Exercises.AddExercise(
                            schemeExercise.ExerciseId,
                            schemeExercise.Program,
                            aWeights,
                            aSets,
                            aRepeats,
                            aLevel,
                            aDuration,
                            aRest,
                            schemeExercise.Note,
                            schemeExercise.Superset,
                            null,
                            false,
                            aRestTimes,
                            aTypes,
                            schemeExercise.RepUnit,
                            schemeExercise.WeightUnit,
                            schemeExercise.HasSupersetRounds ? (int?)schemeExercise.SupersetRounds : null,
                            schemeExercise.HasSupersetRest ? (TimeSpan?)schemeExercise.SupersetRest : null,
                            schemeExercise.PerSideList
                        );

                        // Covers exercises on a program that had no stored day row, giving that
                        // program a day named with the lblday label and the program number.
                        if (!existingDays.Contains(schemeExercise.Program))
                        {
                            newScheme.SchemeProgramDays.Add(schemeExercise.Program, string.Format("{0} {1}", Translate("lblday"), schemeExercise.Program));
                            existingDays.Add(schemeExercise.Program);
                        }
                    }
                    newScheme.Exercises.Update(true);
                }
                // Writes newScheme's row through the adapter and clears the user's scheme list,
                // which the next line clears again.
                newScheme.Update();
                ConnectedUser.Schemes = null;
                return newScheme;
            }
        }



        /// <summary>
        /// Created on first read for the Id at that moment and kept from then on, so it is never
        /// null once read.
        /// </summary>
        public SchemeExercises Exercises
        {
            get
            {
                if (mSchemeExercises == null)
                {
                    mSchemeExercises = new SchemeExercises(ConnectedUser, Id);
                }
                return mSchemeExercises;
            }
        }

        /// <summary>
        /// Created on first read like Exercises; the insert in Update resets it to null so that it
        /// reloads under the new id.
        /// </summary>
        public SchemeDays SchemeProgramDays
        {
            get
            {
                if (mSchemeDays == null)
                {
                    mSchemeDays = new SchemeDays(ConnectedUser, Id);
                }
                return mSchemeDays;
            }
        }

        public IDictionary<int, string> GetSchemeProgramTabDetails(string? aLanguageId = null)
        {
            return GetSchemeProgramTabDetails(SchemeProgramDays, Exercises, aLanguageId);
        }

        /// <summary>
        /// Merges stored day names with the programs used by exercises, keyed and sorted by program
        /// number. For example, days {2: "Legs"} with exercises on programs 1 and 2 give {1: lblday
        /// label and 1, 2: "Legs"}.
        /// </summary>
        public IDictionary<int, string> GetSchemeProgramTabDetails(SchemeDays? aDays, SchemeExercises? aExercises, string? aLanguageId = null)
        {
            var aRawDays = new SortedDictionary<int, string?>();
            if (aDays != null)
            {
                foreach (var aDay in aDays)
                {
                    aRawDays[aDay.ProgramSequenceNo] = aDay.Description;
                }
            }
            if (aExercises != null)
            {
                foreach (var aExercise in aExercises)
                {
                    // A program that has exercises but no stored day row gets a null name, which
                    // DayDisplayName turns into the default label.
                    if (!aRawDays.ContainsKey(aExercise.Program))
                    {
                        aRawDays[aExercise.Program] = null;
                    }
                }
            }
            // A scheme with no days and no exercises still yields one tab, program 1.
            if (aRawDays.Count == 0)
            {
                aRawDays[1] = null;
            }

            var returnData = new SortedDictionary<int, string>();
            foreach (var aDay in aRawDays)
            {
                returnData[aDay.Key] = DayDisplayName(aDay.Key, aDay.Value, aLanguageId);
            }
            return returnData;
        }

        /// <summary>
        /// The languages in which a stored name is recognised as a default day label.
        /// </summary>
        private static readonly string[] DefaultDayNameLanguages = { "NL", "EN", "FR", "DE" };

        public string? DefaultDayName(int aProgram, string? aLanguageId = null)
        {
            return DefaultDayName((BusinessObject)this, aProgram, aLanguageId);
        }

        public string? DayDisplayName(int aProgram, string? aStoredName, string? aLanguageId = null)
        {
            return DayDisplayName((BusinessObject)this, aProgram, aStoredName, aLanguageId);
        }

        internal static string? DefaultDayName(BusinessObject aOwner, int aProgram, string? aLanguageId)
        {
            // Uses the lblday translation in aLanguageId, or the default translation when
            // aLanguageId is null or empty, followed by a space and the program number.
            return string.Format("{0} {1}", string.IsNullOrEmpty(aLanguageId) ? aOwner.Translate("lblday") : aOwner.Translate("lblday", aLanguageId), aProgram);
        }

        /// <summary>
        /// A blank stored name becomes the default label. A name that is the lblday label in any of
        /// the four languages followed by a number is shown again in the requested language. Any
        /// other name is returned as stored, without trimming.
        /// </summary>
        internal static string? DayDisplayName(BusinessObject aOwner, int aProgram, string? aStoredName, string? aLanguageId)
        {
            if (string.IsNullOrWhiteSpace(aStoredName))
            {
                return DefaultDayName(aOwner, aProgram, aLanguageId);
            }

            var aTrimmedName = aStoredName.Trim();
            foreach (var aKnownLanguageId in DefaultDayNameLanguages)
            {
                var aDayLabel = aOwner.Translate("lblday", aKnownLanguageId);
                if (string.IsNullOrWhiteSpace(aDayLabel))
                {
                    continue;
                }

                // The label is escaped so that characters in a translation match literally. The
                // anchors make the whole trimmed name match, \s+ allows any run of whitespace
                // before the number, and case is ignored.
                var aMatch = Regex.Match(aTrimmedName, "^" + Regex.Escape(aDayLabel.Trim()) + "\\s+(\\d+)$", RegexOptions.IgnoreCase);
                if (aMatch.Success && int.TryParse(aMatch.Groups[1].Value, out var aNumber))
                {
                    // Uses the number parsed from the stored name, not aProgram, so a name such as
                    // the label followed by 3 keeps 3 even on another program.
                    return DefaultDayName(aOwner, aNumber, aLanguageId);
                }
            }

            return aStoredName;
        }

        /// <summary>Geeft per program het aantal exercises terug (uit geladen cache).</summary>
        public IDictionary<int, int> GetDayExerciseCounts()
        {
            // Counts the exercises held in Exercises per program. A program with no exercises has
            // no entry.
            var counts = new Dictionary<int, int>();
            foreach (var se in Exercises)
            {
                int cnt;
                counts[se.Program] = counts.TryGetValue(se.Program, out cnt) ? cnt + 1 : 1;
            }
            return counts;
        }

        /// <summary>Vervangt het exercise op positie (aSequenceNo, aProgramSeqNo).</summary>
        public void ReplaceExercise(int aSequenceNo, int aNewExerciseId, int aProgramSeqNo)
        {
            if (Exercises == null) return;
            var current = Exercises.FirstOrDefault(e => e.SequenceNo == aSequenceNo && e.Program == aProgramSeqNo);
            if (current != null)
            {
                current.ExerciseId = aNewExerciseId;
                Exercises.Update(true);
                return;
            }

            Exercises.ReplaceExercise(aSequenceNo, aProgramSeqNo);
            Exercises.AddExercise(aNewExerciseId, aProgramSeqNo, null, null, null, null, null, null, null, null, aSequenceNo, false, null, null, null, null, null, null, null);
            Exercises.Update(true);
        }

        public int CheckWorkOutDescription(string aDescription)
        {
            using (var aConnection = ConnectedUser.GetConnection())
            {
                var count = DLSchemes.CountByDescription(aConnection, aDescription);
                // A null count from the data layer is returned as 0.
                return (int)(count != null ? count : 0);
            }
        }

        public void UseSuperset(int aSequenceNo, int aProgramSeqNo, int aSuperset)
        {
            if (Exercises != null)
            {
                Exercises.UseSuperset(aSequenceNo, aProgramSeqNo, aSuperset);
                // Writes the superset change to the database at once.
                Exercises.Update(true);
            }
        }


        public bool MoveExercise(int aSequenceNo, int aProgramSeqNo, int aNewSequenceNo)
        {
            if (Exercises == null) return false;
            // Unlike UseSuperset and ReplaceExercise, no Exercises.Update follows here; the result
            // is the collection's own return value.
            return Exercises.MoveExercise(aSequenceNo, aProgramSeqNo, aNewSequenceNo);
        }
        
    }
}
