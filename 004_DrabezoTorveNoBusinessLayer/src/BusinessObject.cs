using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Drabezo.TorveNo.DataLayer;

/// <summary>
/// This is the base class of al business objects.
/// The Connected user object must be sent with the new process
/// </summary>

namespace Drabezo.TorveNo.BusinessLayer
{
    /// <summary>
    /// Derived classes set ConnectedUser before using any other member: every property,
    /// translation, parameter and log call reads through it and fails while it is null.
    /// </summary>
    public abstract class BusinessObject
    {
        #region public properties
        private ConnectedUser _ConnectedUser;
        /// <summary>
        /// The connected user, set by the derived class
        /// </summary>
        protected internal ConnectedUser ConnectedUser
        {
            get { return _ConnectedUser; }
            set { _ConnectedUser = value; }
        }
        /// <summary>
        /// Readonly property, provides the table adapters of the connected user
        /// </summary>
        public TableAdapters TableAdapters
        {
            get { return this.ConnectedUser.TableAdapters; }
        }
        public DateTime Now
        {
            get
            {
                return this.ConnectedUser.Now;
            }
        }
        public virtual string Translate(String aId)
        {
            return this.ConnectedUser.LanguageResources.Translate(aId);
        }
        public virtual string Translate(String aId, String aLanguageId)
        {
            return this.ConnectedUser.LanguageResources.Translate(aId, aLanguageId);
        }
        public virtual string Translate(String aId, String aLanguageId, String aArg1, String aArg2 = "", String aArg3 = "", String aArg4 = "")
        {
            return this.ConnectedUser.LanguageResources.Translate(aId, aLanguageId, aArg1, aArg2, aArg3, aArg4);
        }
        public virtual string GetParameterValue(string aParameterName, int aOwnerId = 0)
        {
            return this.ConnectedUser.Parameters.GetParameterValue(aParameterName, aOwnerId, false);
        }
        public string Currency
        {
            get
            {
                return this.ConnectedUser.Currency;
            }
        }
        public string ComputerName
        {
            get
            {
                return this.ConnectedUser.ComputerName;
            }
        }
        #endregion

        #region Change logging helpers
        /// <summary>
        /// Truncates a value to a maximum length.
        /// </summary>
        public static string Truncate(string value, int maxLength)
        {
            return ClubUtilities.Truncate(value, maxLength);
        }

        /// <summary>
        /// The field changes of a modified row: for each column whose original value differs
        /// from its current one, the column name with both values.
        /// </summary>
        protected static List<(string ValueType, string OldValue, string NewValue)> CollectRowChanges(DataRow aRow)
        {
            var lChanges = new List<(string ValueType, string OldValue, string NewValue)>();
            // An added row has no original version, and an unchanged or deleted one has nothing to
            // compare, so only modified rows yield changes.
            if (aRow == null || aRow.RowState != DataRowState.Modified || !aRow.HasVersion(DataRowVersion.Original))
            {
                return lChanges;
            }
            foreach (DataColumn lColumn in aRow.Table.Columns)
            {
                // Both versions go through FormatHistoryValue, so a difference in type or culture
                // alone, such as 1.50 against 1.5, is not reported as a change.
                string lOldValue = FormatHistoryValue(aRow[lColumn, DataRowVersion.Original]);
                string lNewValue = FormatHistoryValue(aRow[lColumn, DataRowVersion.Current]);
                if (lOldValue != lNewValue)
                {
                    lChanges.Add((lColumn.ColumnName, lOldValue, lNewValue));
                }
            }
            return lChanges;
        }

        /// <summary>
        /// The row with the given id in a table, skipping rows that are deleted or added.
        /// </summary>
        protected static DataRow FindHistoryRow(DataTable aTable, string aIdColumn, int aId)
        {
            if (aTable == null || !aTable.Columns.Contains(aIdColumn))
            {
                return null;
            }
            foreach (DataRow lRow in aTable.Rows)
            {
                // Added rows are skipped because they have no stored id yet, and deleted rows
                // because reading their current version throws.
                if ((lRow.RowState != DataRowState.Deleted) && (lRow.RowState != DataRowState.Added) &&
                    (lRow[aIdColumn] != DBNull.Value) && (Convert.ToInt32(lRow[aIdColumn]) == aId))
                {
                    return lRow;
                }
            }
            return null;
        }

        /// <summary>
        /// What a change is called in a page, specific to the kind it belongs to. A nested value
        /// type is labelled part by part. A translation that only returns its key falls back to
        /// a readable form of the value type.
        /// </summary>
        /// <param name="aGroup">The label group of the kind of object</param>
        protected string ChangeLogLabel(string aGroup, string aValueType)
        {
            if (string.IsNullOrEmpty(aValueType))
            {
                return aValueType;
            }
            int lDot = aValueType.IndexOf('.');
            // "access.option" is one value type with its own label, so it is not split at its dot
            // like a nested type.
            if (lDot > 0 && aValueType != "access.option")
            {
                // Each part is labelled on its own, so "a.b" becomes "label of a - label of b",
                // and a deeper path splits again on its remaining dots.
                return ChangeLogLabel(aGroup, aValueType.Substring(0, lDot)) + " - " + ChangeLogLabel(aGroup, aValueType.Substring(lDot + 1));
            }
            string lKey = ChangeLogLabels.KeyFor(aGroup, aValueType);
            if (lKey != null)
            {
                string lResult = Translate(lKey);
                // A translation equal to its key, ignoring case, means no text exists, so the
                // readable form of the value type is used instead.
                if (!string.IsNullOrWhiteSpace(lResult) && !string.Equals(lResult, lKey, StringComparison.OrdinalIgnoreCase))
                {
                    // The ampersand marks a shortcut in a page caption and the trailing colon
                    // belongs to a field label; neither belongs in a log entry.
                    return lResult.Replace("&", string.Empty).TrimEnd(':', ' ');
                }
            }
            return ChangeLogLabels.Humanize(aValueType);
        }

        /// <summary>
        /// The label group a change to an entity is written against.
        /// </summary>
        private static string ChangeLogGroupOf(string aEntityType)
        {
            // An unlisted entity type gets a null group, which ChangeLogLabels.KeyFor receives as
            // it is.
            switch (aEntityType)
            {
                case "POSITEM": return "STPOSITEM";
                case "ACTIVITY": return "STSET";
                case "MULTIACTIVITY": return "STMULTISET";
                case "CLIENTDISPLAY": return "STCLIENTDISPLAY";
                case "POSPOINT": return "STPOSPOINT";
                default: return null;
            }
        }

        /// <summary>
        /// Writes one change of an entity to the change log. Without an employee the current
        /// one is written.
        /// </summary>
        protected void WriteChangeLog(string aEntityType, int aEntityId, string aEmployee, string aValueType, string aOldValue, string aNewValue, int aOwnerId = 0)
        {
            try
            {
                // An explicit employee name wins; otherwise the current employee's full name, or
                // empty when there is none.
                string lEmployee = !string.IsNullOrWhiteSpace(aEmployee) ? aEmployee : (this.ConnectedUser.CurrentEmployee?.FullName ?? string.Empty);
                string lValueType = ChangeLogLabel(ChangeLogGroupOf(aEntityType), aValueType);
                using (var lConnection = this.ConnectedUser.GetConnection())
                {
                    // The lengths 100, 50 and 1000 cut each value to fit the change log columns,
                    // so longer values are stored shortened rather than rejected.
                    DLChangeLog.InsertLog(lConnection, aEntityType, aEntityId, Truncate(lEmployee, 100), Truncate(lValueType ?? string.Empty, 50),
                        Truncate(aOldValue ?? string.Empty, 1000), Truncate(aNewValue ?? string.Empty, 1000), aOwnerId, this.Now);
                }
            }
            catch (Exception ex)
            {
                // A save must not fail because its history could not be written, but the
                // failure is reported.
                this.ConnectedUser.SendClubError(ex, nameof(WriteChangeLog), $"change log {aEntityType} {aEntityId}");
            }
        }

        /// <summary>
        /// Writes each change of a save that changed more than one field.
        /// </summary>
        protected void WriteChangeLog(string aEntityType, int aEntityId, string aEmployee, System.Collections.Generic.IEnumerable<(string ValueType, string OldValue, string NewValue)> aChanges, int aOwnerId = 0)
        {
            // Each change is written on its own, so a failure on one is reported and the others
            // are still written.
            foreach (var lChange in aChanges)
            {
                WriteChangeLog(aEntityType, aEntityId, aEmployee, lChange.ValueType, lChange.OldValue, lChange.NewValue, aOwnerId);
            }
        }

        /// <summary>
        /// Whether a table holds rows that have an original version.
        /// </summary>
        protected static bool HasOriginalRows(DataTable aTable)
        {
            // Rows added since the last accept have no original version and would make the earlier
            // reading look non-empty.
            return (aTable != null) && aTable.Rows.Cast<DataRow>().Any(r => r.RowState != DataRowState.Added && r.HasVersion(DataRowVersion.Original));
        }

        /// <summary>
        /// The rows of a table in the given version: for Original the rows that were not added,
        /// otherwise the rows that are not deleted or detached.
        /// </summary>
        protected static IEnumerable<DataRow> RowsOf(DataTable aTable, DataRowVersion aVersion)
        {
            if (aTable == null)
            {
                yield break;
            }
            foreach (DataRow lRow in aTable.Rows)
            {
                // Original takes the rows that existed before the edits, deleted ones included;
                // any other version takes the rows still present, added ones included.
                bool lInVersion = (aVersion == DataRowVersion.Original)
                    ? (lRow.RowState != DataRowState.Added && lRow.HasVersion(DataRowVersion.Original))
                    : (lRow.RowState != DataRowState.Deleted && lRow.RowState != DataRowState.Detached);
                if (lInVersion)
                {
                    yield return lRow;
                }
            }
        }

        /// <summary>
        /// A cell of a row in the given version, empty when the table lacks the column.
        /// </summary>
        protected static string Cell(DataRow aRow, string aColumn, DataRowVersion aVersion)
        {
            // A missing column reads as empty, so one collection can be read with columns that
            // only some of its tables have.
            return (aRow.Table.Columns.Contains(aColumn)) ? FormatHistoryValue(aRow[aColumn, aVersion]) : string.Empty;
        }

        /// <summary>
        /// Reads one collection in the given version, one entry per row, keyed on the key
        /// columns and holding the value columns.
        /// </summary>
        protected static List<ChildState> ChildStates(DataTable aTable, DataRowVersion aVersion, string[] aKeyColumns, Func<DataRow, DataRowVersion, string> aName, params string[] aValueColumns)
        {
            var lResult = new List<ChildState>();
            foreach (var lRow in RowsOf(aTable, aVersion))
            {
                // Key columns are joined with "/", so keys 3 and 12 give "3/12"; the key has to be
                // the same in both readings for a row to match itself.
                string lKey = string.Join("/", aKeyColumns.Select(c => Cell(lRow, c, aVersion)));
                var lValues = aValueColumns.ToDictionary(c => c, c => Cell(lRow, c, aVersion));
                lResult.Add(new ChildState(lKey, aName(lRow, aVersion), lValues));
            }
            return lResult;
        }

        /// <summary>
        /// Writes the changes between two readings of a collection, the one taken before the save
        /// and the one taken after it. A row that is not in the earlier one has been added, one
        /// that is not in the later one has been removed, and one that is in both is changed on
        /// each column their two readings give differently.
        /// </summary>
        protected static void LogChildChanges(string aKind, IEnumerable<ChildState> aBefore, IEnumerable<ChildState> aAfter,
            Action<string, string, string> aWrite)
        {
            var lBefore = new Dictionary<string, ChildState>();
            foreach (var lState in aBefore ?? Enumerable.Empty<ChildState>())
            {
                // When two entries share a key the first one is kept and the rest are ignored.
                if (!lBefore.ContainsKey(lState.Key))
                {
                    lBefore.Add(lState.Key, lState);
                }
            }
            var lAfter = new Dictionary<string, ChildState>();
            foreach (var lState in aAfter ?? Enumerable.Empty<ChildState>())
            {
                if (!lAfter.ContainsKey(lState.Key))
                {
                    lAfter.Add(lState.Key, lState);
                }
            }
            // Removals are written before additions, and changed values come last.
            foreach (var lState in lBefore.Values.Where(b => !lAfter.ContainsKey(b.Key)))
            {
                aWrite(aKind, lState.Name, string.Empty);
            }
            foreach (var lState in lAfter.Values.Where(a => !lBefore.ContainsKey(a.Key)))
            {
                aWrite(aKind, string.Empty, lState.Name);
            }
            foreach (var lState in lAfter.Values.Where(a => lBefore.ContainsKey(a.Key)))
            {
                var lOriginal = lBefore[lState.Key];
                foreach (var lValue in lState.Values)
                {
                    string lOldValue;
                    lOriginal.Values.TryGetValue(lValue.Key, out lOldValue);
                    // A missing value counts as empty, so a column that appears only in the later
                    // reading is logged only when it has a value.
                    if ((lOldValue ?? string.Empty) != (lValue.Value ?? string.Empty))
                    {
                        // The value type becomes kind.column, which ChangeLogLabel later labels
                        // part by part.
                        aWrite(aKind + "." + lValue.Key, lState.Name + ": " + lOldValue, lState.Name + ": " + lValue.Value);
                    }
                }
            }
        }
        
        private static string NameOr(string aName, string aId)
        {
            // An unknown or blank name shows as "#" followed by the id, for example "#42", so a
            // removed record still leaves a trace.
            return !string.IsNullOrWhiteSpace(aName) ? aName : "#" + aId;
        }

        private static bool TryId(string aId, out int aValue)
        {
            return int.TryParse(aId, out aValue);
        }

        /// <summary>
        /// An activity option as it is called, with the club it belongs to when given one.
        /// </summary>
        protected string OptionName(string aOptionId, string aOwnerId = "0")
        {
            int lOptionId;
            string lName = NameOr(TryId(aOptionId, out lOptionId) ? this.ConnectedUser.Options.FindById(lOptionId)?.Description : null, aOptionId);
            // An owner of "0" or empty means no club, so no club name is added.
            return (aOwnerId == "0" || string.IsNullOrEmpty(aOwnerId)) ? lName : lName + " (" + this.ClubName(aOwnerId) + ")";
        }

        /// <summary>
        /// A status as it is called.
        /// </summary>
        protected string StatusName(string aStatusId)
        {
            int lStatusId;
            return NameOr(TryId(aStatusId, out lStatusId) ? this.ConnectedUser.Statusses.FirstOrDefault(s => s.Id == lStatusId)?.Description : null, aStatusId);
        }

        /// <summary>
        /// An action as it is called, with the club it belongs to when given one.
        /// </summary>
        protected string ActionName(string aActionId, string aOwnerId = "0")
        {
            int lActionId;
            string lName = NameOr(TryId(aActionId, out lActionId) ? this.ConnectedUser.Actions.FindById(lActionId)?.Description : null, aActionId);
            return (aOwnerId == "0" || string.IsNullOrEmpty(aOwnerId)) ? lName : lName + " (" + this.ClubName(aOwnerId) + ")";
        }

        /// <summary>
        /// A club as it is called.
        /// </summary>
        protected string ClubName(string aOwnerId)
        {
            int lOwnerId;
            return TryId(aOwnerId, out lOwnerId) ? this.ClubName(lOwnerId) : aOwnerId;
        }

        protected string ClubName(int aOwnerId)
        {
            return NameOr(this.ConnectedUser.Clubs.SafeClubDescription(aOwnerId), aOwnerId.ToString());
        }

        /// <summary>
        /// A display as it is called.
        /// </summary>
        protected string DisplayName(string aDisplayId)
        {
            int lDisplayId;
            return NameOr(TryId(aDisplayId, out lDisplayId) ? this.ConnectedUser.ClientDisplays.FindById(lDisplayId)?.Description : null, aDisplayId);
        }

        /// <summary>
        /// An employee as it is called.
        /// </summary>
        protected string EmployeeName(string aEmpId)
        {
            int lEmpId;
            return NameOr(TryId(aEmpId, out lEmpId) ? this.ConnectedUser.Employees.FindById(lEmpId)?.FullName : null, aEmpId);
        }

        protected string SubscriptionName(string aSubId)
        {
            int lSubId;
            return NameOr(TryId(aSubId, out lSubId) ? this.ConnectedUser.Subscriptions.FindSubscriptionById(lSubId)?.Description : null, aSubId);
        }

        protected string PosItemName(string aItemId)
        {
            int lItemId;
            return NameOr(TryId(aItemId, out lItemId) ? this.ConnectedUser.PosItems.FindById(lItemId)?.Description : null, aItemId);
        }

        protected static string ActivityName(string aSetId)
        {
            // An empty activity id shows as just "#".
            return !string.IsNullOrWhiteSpace(aSetId) ? aSetId : "#";
        }

        /// <summary>
        /// One value of a change, as the change log keeps it: empty when there is nothing, 1 or 0
        /// for a bit, a date as day/month/year, a number with a point as decimal separator and
        /// binary data as its length.
        /// </summary>
        protected static string FormatHistoryValue(object aValue)
        {
            if (aValue == null || aValue is DBNull)
            {
                return string.Empty;
            }
            if (aValue is bool)
            {
                return ((bool)aValue) ? "1" : "0";
            }
            if (aValue is DateTime)
            {
                var lDate = (DateTime)aValue;
                // Midnight gives the date only, so 5 March 2024 00:00 becomes "05/03/2024" and
                // 14:30 that day "05/03/2024 14:30".
                return lDate.ToString(lDate.TimeOfDay == TimeSpan.Zero ? "dd/MM/yyyy" : "dd/MM/yyyy HH:mm", CultureInfo.InvariantCulture);
            }
            if (aValue is decimal)
            {
                // A money value is the same whatever its decimal separator, and a change that
                // differed between two cultures would be recorded twice.
                var lMoney = (decimal)aValue;
                // Up to four decimals without trailing zeros: 12.50m gives "12.5", 3m gives "3"
                // and 1.23456m gives "1.2346".
                return lMoney.ToString("0.####", CultureInfo.InvariantCulture);
            }
            if (aValue is byte[])
            {
                // Binary values are logged as their size only, for example "[512 bytes]".
                return string.Format("[{0} bytes]", ((byte[])aValue).Length);
            }
            return Convert.ToString(aValue, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// One entry of a collection: the key it is matched on, the name that is shown and the
        /// values that are compared to say what changed in it.
        /// </summary>
        protected sealed class ChildState
        {
            public ChildState(string aKey, string aName, Dictionary<string, string> aValues = null)
            {
                Key = aKey;
                Name = aName;
                Values = aValues ?? new Dictionary<string, string>();
            }

            public string Key { get; }

            public string Name { get; }

            public Dictionary<string, string> Values { get; }
        }

        /// <summary>
        /// Collects the failures of a job that goes on past them: each failure is logged when it
        /// happens, and Report sends them together once the job is done.
        /// </summary>
        public sealed class JobFailures
        {
            // How many records get written out in the message, the total is always complete.
            private const int cMaxDetailed = 20;

            private readonly BusinessObject mOwner;
            private readonly string mStep;
            private readonly List<string> mDetails = new List<string>();
            private int mCount;

            internal JobFailures(BusinessObject aOwner, string aStep)
            {
                mOwner = aOwner;
                mStep = aStep;
            }

            public int Count
            {
                get { return mCount; }
            }

            /// <summary>
            /// Runs <paramref name="aAction"/> and logs whatever it throws with the record it was
            /// doing it for, instead of giving up on everything behind it.
            /// </summary>
            public void Run(string aContext, Action aAction)
            {
                try
                {
                    aAction();
                }
                catch (Exception ex)
                {
                    Add(ex, aContext);
                }
            }

            public void Add(Exception ex, string aContext)
            {
                mCount++;

                // Every failure is logged as it happens, so one beyond the report limit is still
                // in the log.
                mOwner.InsertLoggingError(ex, mStep, aContext);

                if (mDetails.Count < cMaxDetailed)
                {
                    mDetails.Add(ex.GetType().Name + ": " + ex.Message + Environment.NewLine + aContext);
                }
            }

            public void Report()
            {
                if (mCount == 0)
                {
                    return;
                }

                string lMessage = string.Format("{0}: {1} failure(s), the job continued with the next step.{2}{3}",
                    mStep, mCount, Environment.NewLine, Environment.NewLine)
                    + string.Join(Environment.NewLine + Environment.NewLine, mDetails);
                // Only failures beyond the detailed ones are counted as "more", which points to
                // the log table for the rest.
                if (mCount > mDetails.Count)
                {
                    lMessage += string.Format("{0}{1}... and {2} more, see General.STLOGGING.",
                        Environment.NewLine, Environment.NewLine, mCount - mDetails.Count);
                }

                mOwner.ConnectedUser.SendClubError(lMessage, mOwner.ComputerName);
            }
        }
        #endregion

        #region Return messages
        public String ReturnMessage(ReturnCodes aReturnCode, String aLanguageId)
        {
            if (aReturnCode == ReturnCodes.CalenderItemNotFound)
            {
                return Translate("msgcalitemdeleted", aLanguageId);
            }
            else
            {
                return "";
            }
        }
        public ReturnModel ReturnModelNoAccessEmployee
        {
            get
            {
                return new ReturnModel(Translate("msgEmployeeNoAccess"), ReturnCodes.NoAccessEmployee);
            }
        }

        public ReturnModel ReturnModelSuccess
        {
            get
            {
                return new ReturnModel("", ReturnCodes.Success);
            }
        }

        public ReturnModel ReturnModelException(Exception ex)
        {
            return new ReturnModel(ex);
        }

        public CultureInfo GetCultureInfo(String LanguageId)
        {
            // An explicit language wins; otherwise the user's culture id, with NL-be for anything
            // unknown, NL included.
            if (LanguageId == "FR") { return new CultureInfo("FR-fr"); }
            if (LanguageId == "EN") { return new CultureInfo("EN-us"); }
            if (LanguageId == "NL") { return new CultureInfo("NL-be"); }
            if (LanguageId == "DE") { return new CultureInfo("DE-de"); }

            if (ConnectedUser.CultureId == "FR") { return new CultureInfo("FR-fr"); }
            if (ConnectedUser.CultureId == "EN") { return new CultureInfo("EN-us"); }
            if (ConnectedUser.CultureId == "DE") { return new CultureInfo("DE-de"); }
            return new CultureInfo("NL-be");
        }

        #endregion

        #region Validators
        public static bool IsDate(object obj)
        {
            if (obj == null || obj == DBNull.Value)
            {
                return false;
            }

            string strDate = obj.ToString();
            try
            {
                DateTime dt = DateTime.Parse(strDate);
                // Parsing uses the current culture, and the minimum and maximum dates count as no
                // date.
                if (dt != DateTime.MinValue && dt != DateTime.MaxValue)
                {
                    return true;
                }
                return false;
            }
            catch
            {
                return false;
            }
        }
        public bool IsNum(Object aValue)
        {
            if ((aValue == null) || (aValue == DBNull.Value))
            {
                return false;
            }
            Double lValue;
            return Double.TryParse(Convert.ToString(aValue), out lValue);
        }
        public bool IsNum(Object aValue, [Optional, DefaultParameterValue(0)]ref double aReturn)
        {
            if ((aValue == null) || (aValue == DBNull.Value))
            {
                return false;
            }
            return Double.TryParse(Convert.ToString(aValue), out aReturn);
        }
        #endregion

        #region Logging
        /// <summary>
        /// Insert general logging information.
        /// </summary>
        public void InsertLoggingInformation(String aText, [CallerMemberName] string aModuleName = "")
        {
            ConnectedUser.InsertLoggingInformation(aText, aModuleName);
        }

        /// <summary>
        /// Insert general logging information.
        /// </summary>
        public void InsertLoggingError(String aText, [CallerMemberName] string aModuleName = "")
        {
            ConnectedUser.InsertLoggingError(aText, aModuleName, false);
        }

        /// <summary>
        /// Insert general logging information.
        /// </summary>
        public void InsertLoggingWarning(String aText, [CallerMemberName] string aModuleName = "")
        {
            ConnectedUser.InsertLoggingWarning(aText, aModuleName);
        }

        /// <summary>
        /// Insert general logging information to the log with provided exception.
        /// </summary>
        public void InsertLoggingError(Exception ex, [CallerMemberName] string aModuleName = "", string aExtraInfo = "")
        {
            ConnectedUser.InsertLoggingError(ex, false, aModuleName, aExtraInfo, null);
        }

        /// <summary>
        /// Insert general logging information to the log with provided exception.
        /// </summary>
        public void InsertLoggingError(Exception ex, bool aSendError, [CallerMemberName] string aModuleName = "", string aExtraInfo = "")
        {
            ConnectedUser.InsertLoggingError(ex, aSendError, aModuleName, aExtraInfo, null);
        }

        /// <summary>
        /// Runs one step of a job that must not stop the steps after it. A failure is logged
        /// and sent.
        /// </summary>
        public void RunJobStep(string aStep, Action aAction)
        {
            try
            {
                aAction();
            }
            catch (Exception ex)
            {
                // Passing true sends the error as well as logging it, with the step name as the
                // module.
                InsertLoggingError(ex, true, aStep, "");
            }
        }

        /// <summary>
        /// Starts collecting the failures of a job in which a failure on one record must not
        /// stop the others.
        /// </summary>
        public JobFailures NewJobFailures([CallerMemberName] string aStep = "")
        {
            return new JobFailures(this, aStep);
        }

        public int GetParameterValueNumeric(string aParameterName, int aOwnerId = 0)
        {
            string lResult = ConnectedUser.Parameters.GetParameterValue(aParameterName, aOwnerId, false);
            int lValue = 0;
            if (ClubUtilities.IsNum(lResult, ref lValue))
            {
                return lValue;
            }
            else
            {
                // A missing or non-numeric parameter gives 0, so 0 also stands for "not set".
                return 0;
            }
        }
        #endregion

        #region Dataset queries where NULL is expected
        /// <summary>
        /// Fills a dataset like Adapter.Fill, but first replaces NULLs in columns that do not
        /// allow them by the column's default, or else the default of its type. Otherwise
        /// enabling the constraints raises a ConstraintException ('Column requires a valid
        /// value'); such NULLs can come from left joins, subqueries or conditional aggregates.
        /// The columns that got a default are logged as a warning.
        /// </summary>
        protected void FillAllowingMissingColumns(Microsoft.Data.SqlClient.SqlDataAdapter aAdapter, System.Data.DataSet aData)
        {
            // Constraints stay off while filling, or a NULL in a non-null column would throw
            // before it could be replaced.
            aData.EnforceConstraints = false;
            aAdapter.Fill(aData);

            var lApplied = new System.Collections.Generic.List<string>();
            foreach (DataTable lTable in aData.Tables)
            {
                if (lTable.Rows.Count == 0) { continue; }

                bool lAnyTable = false;
                foreach (DataColumn lColumn in lTable.Columns)
                {
                    // Read-only and computed columns cannot be assigned, so they are left as they
                    // are.
                    if (lColumn.AllowDBNull || lColumn.ReadOnly || lColumn.Expression.Length > 0) { continue; }
                    object lDefault = lColumn.DefaultValue != DBNull.Value
                        ? lColumn.DefaultValue
                        : (lColumn.DataType == typeof(string)
                            ? (object)string.Empty
                            : (lColumn.DataType.IsValueType ? Activator.CreateInstance(lColumn.DataType) : null));
                    // A reference type other than string has no default to substitute, so its
                    // NULLs stay.
                    if (lDefault == null) { continue; }

                    bool lApplied2 = false;
                    foreach (DataRow lRow in lTable.Rows)
                    {
                        if (lRow.IsNull(lColumn))
                        {
                            lRow[lColumn] = lDefault;
                            lApplied2 = true;
                        }
                    }
                    if (lApplied2)
                    {
                        lAnyTable = true;
                        lApplied.Add(lTable.TableName + "." + lColumn.ColumnName);
                    }
                }
                if (lAnyTable)
                {
                    // Accepting changes makes the substituted values look loaded rather than
                    // edited, so a later update does not write them back.
                    lTable.AcceptChanges();
                }
            }

            // a substituted default would otherwise hide a query that lost its column
            if (lApplied.Count > 0)
            {
                InsertLoggingWarning(aAdapter.SelectCommand.CommandText + " returned no value for: " + string.Join(", ", lApplied), "FillAllowingMissingColumns");
            }

            try
            {
                // Turning constraints back on checks every row and throws when one is still
                // invalid.
                aData.EnforceConstraints = true;
            }
            catch (ConstraintException ex)
            {
                // Do not lose the whole dataset over a remaining constraint violation: the
                // callers read specific columns from it. Log it instead.
                InsertLoggingError(ex, "FillAllowingMissingColumns", "");
            }
        }
        #endregion
    }
}
