/*
 * Wraps one row of the member suspension table and applies that suspension to the member's
 * subscription lines. ProcessSuspension picks one of three ways from the subscription's settings:
 * add a free line after the existing lines, push the line's end date out by the suspension length,
 * or cut the price of one or more lines pro rata, creating auto-extend lines while days remain.
 * Each change is stored as a suspension pay row holding the original and new amounts or end dates.
 * Delete and the date-changing Update read those rows to undo or shift the changes. Property
 * setters change only the in-memory row until Update() saves it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using System.Data.Common;
using Microsoft.Data.SqlClient;
using Drabezo.TorveNo.DataLayer;
using Drabezo.TorveNo.DataLayer.DLMemberTableAdapters;

namespace Drabezo.TorveNo.BusinessLayer
{
    /// <summary>
    /// Every property reads or writes the single row held in mRow. The pay rows for this suspension
    /// are loaded once and then cached.
    /// </summary>
    public class MemberSuspension : BusinessObject
    {
        /// <summary>
        /// Not stored in a column. The Source property works it out from marker text in the note.
        /// </summary>
        public enum SuspensionSource
        {
            MemberFile,
            MobileApp,
            WebApp,
        }

        /// <summary>
        /// Backing row for every property. It is set only in the constructors and never replaced,
        /// so property setters change this row until Update() writes it back.
        /// </summary>
        private readonly DLMember.STMEMBERSUSPENDRow mRow;
        /// <summary>
        /// Marker text that Source looks for in the note and UserNote removes from it. It is
        /// matched case-insensitively.
        /// </summary>
        private const string NoteMobileApp = "Added via mobile app";
        private const string NoteWebApp = "Added via react core app";
        /// <summary>
        /// Cache filled on the first PayLines call and never cleared, so pay rows inserted later
        /// through this instance are not seen by the same object.
        /// </summary>
        private DLMember.STMEMBERSUSPENDPAYDataTable _paylines;

        public int Id { get { return mRow.suspend_sequence; } }
        public int MemberId { get { return mRow.member_id; } }
        /// <summary>
        /// Counts both ends and ignores the time of day. For 1 Mar to 3 Mar it computes 4 Mar minus
        /// 1 Mar, which is 3 days.
        /// </summary>
        public TimeSpan Duration { get { return (EndDate.Date.AddDays(1)).Subtract(BeginDate.Date); } }
        /// <summary>
        /// Both ends are whole dates, so truncating TotalDays loses nothing. An end date before the
        /// begin date gives zero or a negative number.
        /// </summary>
        public int DurationDays { get { return (int)Duration.TotalDays; } }

        /// <summary>
        /// Without a subscription line, or for a subscription with a pay period, the result is the
        /// full DurationDays. For a line with no pay period and an end date, it is capped at the
        /// days from BeginDate to the line's end, both ends counted. Example: a 10-day suspension
        /// from 1 Mar on a line ending 5 Mar gives min(10, 4 + 1) = 5. A line ending before
        /// BeginDate makes the cap negative, and Math.Max turns that into 0.
        /// </summary>
        public int GetCompensatedDays(MemberSubscription aMemberSubscription) {
            var lDuration = DurationDays;
            if (aMemberSubscription != null && !aMemberSubscription.Subscription.HasPayPeriod) {
                if (aMemberSubscription.EndDate != null) lDuration = Math.Min(lDuration, (int)(aMemberSubscription.EndDate.Value.Date).Subtract(BeginDate.Date).TotalDays + 1);
            }
            return Math.Max(lDuration, 0);
        }
        /// <summary>
        /// True when GetCompensatedDays cut days from the full suspension length, so only part of
        /// it can be given back on the line.
        /// </summary>
        public bool IsCompensationLimited(MemberSubscription aMemberSubscription) {
            return GetCompensatedDays(aMemberSubscription) < DurationDays;
        }



        /// <summary>
        /// Loads the row by suspension sequence. It throws BLException with SuspensionNotFound when
        /// no row matches. The table adapter is disposed before the constructor returns.
        /// </summary>
        public MemberSuspension(ConnectedUser aConnectedUser, int Id) : base() {
            ConnectedUser = aConnectedUser;
            using (DLMemberTableAdapters.STMEMBERSUSPENDTableAdapter lSuspensionTa = TableAdapters.MemberSuspendTableAdapter) {
                DLMember.STMEMBERSUSPENDDataTable lSusp = lSuspensionTa.GetDataById(Id);
                if (lSusp.Rows.Count == 0) throw new BLException(ReturnCodes.SuspensionNotFound);
                mRow = lSusp[0];
            }
        }

        /// <summary>
        /// Wraps a row the caller already holds, without any database read. Changes made through
        /// this object are written into that same row object.
        /// </summary>
        public MemberSuspension(ConnectedUser aConnectedUser, DLMember.STMEMBERSUSPENDRow aRow) {
            ConnectedUser = aConnectedUser;
            mRow = aRow;
        }

        public DateTime BeginDate
        {
            get { return mRow.suspend_from; }
            set { mRow.suspend_from = value; }
        }
        /// <summary>
        /// A null type reads as 0, and SuspensionTypeDescription treats 0 as "no type".
        /// </summary>
        public int SuspensionType
        {
            get {
                if (mRow.Issuspend_typeNull()) {
                    return 0;}
                else {
                    return mRow.suspend_type; }}
            set { mRow.suspend_type = value; }
        }

        /// <summary>
        /// Looks the type up in the connected user's suspend type list. A missing entry, either a
        /// null result or a BLException, gives an empty string instead of an error.
        /// </summary>
        public string SuspensionTypeDescription
        {
            get {
                if (SuspensionType > 0) {
                    try {
                        return ConnectedUser.SuspendTypes.FindById(SuspensionType)?.Description ?? string.Empty;}
                    catch (BLException) {
                        //ignore if suspension type not found, the original suspension might be deleted.
                        return string.Empty;}}
                else {
                    return string.Empty;}}
        }
        /// <summary>
        /// A null process_type reads as NoAction. ProcessMainLine sets the value when it applies
        /// the suspension, and Delete and Update check it for AddFreeLine.
        /// </summary>
        public SuspendProcessType ProcessType
        {
            get {
                if (mRow.Isprocess_typeNull()) {
                    return SuspendProcessType.NoAction;}
                else {
                    return (SuspendProcessType)mRow.process_type; }}
            set { mRow.process_type = (int)value; }
        }
        /// <summary>
        /// Counts both ends. BeginDate and EndDate are compared whole against today at midnight.
        /// </summary>
        public bool IsActive
        {
            get
            {
                if (BeginDate <= DateTime.Today && EndDate >= DateTime.Today) { return true; } else { return false; }
            }
        }
        public DateTime EndDate
        {
            get { return mRow.suspend_to; }
            set { mRow.suspend_to = value; }
        }
        /// <summary>
        /// Null means the suspension has not yet been applied to any line. ProcessMainLine returns
        /// early when the value is set and stamps it with Now after applying.
        /// </summary>
        public DateTime? Processed
        {
            get
            {
                if (mRow.IsprocessedNull()) {
                    return null;
                } else {
                    return mRow.processed; }
            }
            set {
                if (value.HasValue) {
                    mRow.processed = value.Value;
                } else {
                    mRow.SetprocessedNull(); }
            }
        }
        /// <summary>
        /// Id of the subscription line this suspension is tied to: the added free line, the
        /// extended line, or the first line reduced pro rata. A null value is stored as a database
        /// null.
        /// </summary>
        public int? PaySequence
        {
            get {
                if (mRow.Ispay_sequenceNull()) {
                    return null;
                } else {
                    return mRow.pay_sequence; }}
            set
            {
                if (value.HasValue) {
                    mRow.pay_sequence = value.Value;
                } else {
                    mRow.Setpay_sequenceNull(); }}
        }
        /// <summary>
        /// A null note reads as empty, so Source and UserNote never have to handle null. The setter
        /// stores the value as given.
        /// </summary>
        public string Note
        {
            get {
                if (mRow.Issuspend_noteNull()) {
                    return string.Empty;}
                else {
                    return mRow.suspend_note; }}
            set { mRow.suspend_note = value; }
        }

        /// <summary>
        /// Read-only here. A null creator reads as an empty string.
        /// </summary>
        public string CreatedBy
        {
            get {
                if (mRow.Iscreated_byNull()) {
                    return string.Empty;}
                else {
                    return mRow.created_by;}}
        }

        /// <summary>
        /// The web marker is checked first, so a note that holds both markers reports WebApp. A
        /// note with neither marker counts as entered on the member file.
        /// </summary>
        public SuspensionSource Source
        {
            get
            {
                var lNote = Note;
                if (lNote.IndexOf(NoteWebApp, StringComparison.OrdinalIgnoreCase) >= 0) { return SuspensionSource.WebApp; }
                if (lNote.IndexOf(NoteMobileApp, StringComparison.OrdinalIgnoreCase) >= 0) { return SuspensionSource.MobileApp; }
                return SuspensionSource.MemberFile;
            }
        }

        /// <summary>
        /// Removes the first occurrence of each marker and then trims spaces, line breaks and the
        /// separators '-', ':' and ','. Example: a note of the mobile marker followed by " - sick"
        /// becomes "sick".
        /// </summary>
        public string UserNote
        {
            get {
                var lUserNote = Note;
                foreach (var lNoteText in new[] { NoteWebApp, NoteMobileApp }) {
                    var lStart = lUserNote.IndexOf(lNoteText, StringComparison.OrdinalIgnoreCase);
                    if (lStart >= 0) { lUserNote = lUserNote.Remove(lStart, lNoteText.Length); }}
                return lUserNote.Trim(' ', '\r', '\n', '-', ':', ',');}
        }

        /// <summary>
        /// Compares dates only and counts both ends as inside. Example: a suspension from 1 to 10
        /// Mar overlaps the range 10 to 20 Mar, because 1 Mar &lt;= 20 Mar and 10 Mar &gt;= 10 Mar.
        /// </summary>
        public bool Overlaps(DateTime aFrom, DateTime aTo)
        {
            if (BeginDate.Date <= aTo.Date) { return EndDate.Date >= aFrom.Date; }
            return false;
        }

        /// <summary>
        /// Pay rows that link this suspension to subscription lines. A table adapter is created and
        /// disposed on every call, even when the cached table is returned.
        /// </summary>
        public DLMember.STMEMBERSUSPENDPAYDataTable PayLines()
        {
            using (DLMemberTableAdapters.STMEMBERSUSPENDPAYTableAdapter lta = TableAdapters.MemberSUSPENDpayTableAdapter) {
                if (_paylines == null) {
                    _paylines = lta.GetDataBySuspendSequence(Id); }
                return _paylines;}
        }

        /// <summary>
        /// Calling this loads and caches the pay rows if they are not loaded yet.
        /// </summary>
        public bool HasPaylines { get { return PayLines().Count > 0; } }

        /// <summary>
        /// Sorts the pay row whose line equals PaySequence to the front. OrderBy is a stable sort,
        /// so the other rows keep their order. When PaySequence is null every row gets key 1 and
        /// the order does not change.
        /// </summary>
        private IEnumerable<DLMember.STMEMBERSUSPENDPAYRow> PayLinesMainFirst() {
            return PayLines().OrderBy(row =>
                (!PaySequence.HasValue || row.pay_sequence != PaySequence.Value) ? 1 : 0);
        }

        /// <summary>
        /// Answers from the first pay row whose subscription line can be loaded. A line that fails
        /// to load is skipped and the next row is tried. A suspension of the free-line kind, or one
        /// without pay rows, returns false.
        /// </summary>
        public bool IsExtendedSubscriptionUsed {
            get {
                if (!HasPaylines || ProcessType == SuspendProcessType.AddFreeLine) { return false; }
                foreach (var lRowPay in PayLinesMainFirst()) {
                    try {
                        var lLine = new MemberSubscription(ConnectedUser, lRowPay.pay_sequence);
                        return lLine.Subscription.SuspendAskExtend;
                    } catch {
                        // ignored
                    }}
                return false;}
        }

        /// <summary>
        /// Same search as IsExtendedSubscriptionUsed, but reports SuspendAskProRata and has no
        /// exception for free-line suspensions.
        /// </summary>
        public bool IsProrataSubscriptionUsed {
            get {
                if (!HasPaylines) { return false; }
                foreach (var lRowPay in PayLinesMainFirst()) {
                    try {
                        var lLine = new MemberSubscription(ConnectedUser, lRowPay.pay_sequence);
                        return lLine.Subscription.SuspendAskProRata;
                    } catch {
                        // ignored
                    }}
                return false;}
        }

        /// <summary>
        /// Creates the payment line that follows aLastLine. This only happens when auto-extend is
        /// on, the line has an end date and a non-zero pay period, and that end date comes before
        /// AutoEndDate (when one is set). It returns the new line from the refreshed subscription
        /// list, or null when no line is created.
        /// </summary>
        private MemberSubscription AddAutoExtendLine(MemberSubscription aLastLine, string aCreatedBy) {
            var lSubscription = aLastLine.Subscription;

            if (aLastLine.AutoExtend && aLastLine.EndDate.HasValue && lSubscription.HasPayPeriod && lSubscription.PayPeriodMonths != 0) {
                var addDateTime = aLastLine.EndDate.Value.Date;
                if (!aLastLine.AutoEndDate.HasValue || addDateTime < aLastLine.AutoEndDate.Value.Date) {
                    var lPayPeriodMonths = lSubscription.PayPeriodMonths.Value;
                    // The new line starts the day after the last line ends.
                    var lNewEndDate = addDateTime.AddDays(1);
                    DateTime lEndDate;
                    int lPaymethodId;
                    if (lPayPeriodMonths > 0) {
                        // A positive value counts months. When the new line starts on the 1st, it
                        // ends on the last day of the period: from 1 Apr with 1 month it ends 30
                        // Apr. Otherwise the months are added to the old end date: an old end of
                        // 14 Apr gives a line from 15 Apr to 14 May.
                        lEndDate = lNewEndDate.Day == 1 ? lNewEndDate.AddMonths(lPayPeriodMonths).AddDays(-1) : addDateTime.AddMonths(lPayPeriodMonths);
                        // The pay method comes from the auto_extend_pay_id parameter. Weekly lines
                        // below try auto_extend_pay_id_week first.
                        lPaymethodId = GetParameterValueNumeric("auto_extend_pay_id", 0);
                    } else {
                        // A negative period counts weeks. For example, -2 adds 14 days to the old
                        // end date.
                        lEndDate = addDateTime.AddDays(-7 * lPayPeriodMonths);
                        lPaymethodId = GetParameterValueNumeric("auto_extend_pay_id_week", 0);
                        if (lPaymethodId == 0) lPaymethodId = GetParameterValueNumeric("auto_extend_pay_id", 0);
                    }
                    // The parameter value 0 reuses the last line's pay method. The value -1 takes
                    // the subscription's default, or 0 when it has none.
                    if (lPaymethodId == 0) {
                        lPaymethodId = aLastLine.PayMethodId;
                    } else if (lPaymethodId == -1) {
                        lPaymethodId = lSubscription.PayMethodId.GetValueOrDefault();
                    }
                    decimal lSubscriptionAmount = aLastLine.SubscriptionAmount, lOptionsAmount = aLastLine.OptionsAmount;
                    // Takes the pay row with the lowest suspend_sequence that recorded an original
                    // amount. The new line is then priced from the amount as it was before a
                    // pro-rata suspension cut the last line, not from the reduced amount.
                    var lOrigPaySus =
                        aLastLine.SuspensionPaylines().OrderBy(pay => pay.suspend_sequence).Where(pay => !pay.Isoriginal_amountNull()).FirstOrDefault();
                    if (lOrigPaySus != null) {
                        lSubscriptionAmount = lOrigPaySus.original_amount;
                        if (!lOrigPaySus.Isoriginal_options_amountNull()) {
                            lOptionsAmount = lOrigPaySus.original_options_amount; }}
                    // SubscriptionPriceSteps may change the base amount for the member, the
                    // subscription and the new start date.
                    lSubscriptionAmount = new SubscriptionPriceSteps(ConnectedUser).PriceFor(aLastLine.MemberId, aLastLine.SubscriptionId,
                        lNewEndDate, lSubscriptionAmount); 
                    using (DLMemberTableAdapters.STMEMBERPAYTableAdapter lPaymentTa = TableAdapters.MemberPayTableAdapter) {
                        using (SqlConnection lSqlConnection = ConnectedUser.GetConnection()) {
                            // Inserts the payment row and gets back its new sequence. The total
                            // passed is the subscription amount plus the options amount, and
                            // MaxVisits fills both visit fields.
                            var lSequenceNo = (int)lPaymentTa.InsertPayReturnId(aLastLine.MemberId, aLastLine.SubscriptionId, lSubscriptionAmount, 0,
                                lNewEndDate, lEndDate, string.Empty, Now, string.Empty, lPaymethodId, Now, aLastLine.MaxVisits, aLastLine.MaxVisits,
                                aCreatedBy, lSubscriptionAmount + lOptionsAmount, true, (int)lSubscription.SubscriptionType,
                                aLastLine.AutoEndDate, aLastLine.OwnerId, lOptionsAmount, lOptionsAmount, null, null, null, null, null);
                            // The contract link of the last line is copied onto the new sequence.
                            if (aLastLine.ContractId != null) {
                                DLMemberSubscriptions.UpdateContractId(lSqlConnection, aLastLine.ContractId, lSequenceNo,
                                    aLastLine.MemberId, aLastLine.SubscriptionId);}
                            using (DLMemberTableAdapters.STMEMBERPAYOPTIONTableAdapter lPayOptionsTa = TableAdapters.MemberPayoptionTableAdapter) {
                                // Each option of the last line is copied with its percentage and
                                // amount.
                                foreach (var lOption in aLastLine.Options) {
                                    lPayOptionsTa.Insert(lSequenceNo, lOption.OptionId, lOption.Percentage, lOption.Amount, Now, aCreatedBy);}
                                // Actions.ApplyRecurring gets the old and new line ids.
                                Actions.ApplyRecurring(ConnectedUser, aLastLine.Id, lSequenceNo);
                                using (DLMemberTableAdapters.STMEMBERPAYHISTORYTableAdapter lPayHistoryTa = TableAdapters.MemberPayhistoryTableAdapter) {
                                    lPayHistoryTa.InsertLog(aLastLine.MemberId, aCreatedBy, lSequenceNo, Translate("btnAdd"), string.Empty,
                                        lSubscription.Description, aLastLine.OwnerId, Now);
                                    // Refreshes the list so the inserted line can be found there
                                    // by its sequence. FirstOrDefault returns null if it is not
                                    // present.
                                    aLastLine.Member.Subscriptions.Refresh();
                                    return aLastLine.Member.Subscriptions.Items.FirstOrDefault(subscription => subscription.Id == lSequenceNo);}}}}}}
            return null;
        }

        /// <summary>
        /// Always writes a removal history row and deletes the suspension row. With aRestoreValues
        /// it first deletes an added free line and reverses each pay row on its subscription line.
        /// After deleting, the member's retention status is worked out again.
        /// </summary>
        public ReturnModel Delete(Employee aEmployee, bool aRestoreValues = false)
        {
            var lDetail = aEmployee.Translate("lblbegin") + " " + BeginDate.ToString("dd/MM/yyyy") + " - " + aEmployee.Translate("lblend") + " " + EndDate.ToString("dd/MM/yyyy");
            using (DLMemberTableAdapters.STMEMBERSUSPENDHISTORYTableAdapter lHistoryTa = TableAdapters.MemberSUSPENDhistoryTableAdapter) {
                lHistoryTa.Insert(MemberId, aEmployee.FullName, Id, aEmployee.Translate("btnremove"), lDetail, string.Empty, Now, 0);
                if (aRestoreValues) {
                    if (ProcessType == SuspendProcessType.AddFreeLine) {
                        if (PaySequence != null) {
                            new MemberSubscription(ConnectedUser, PaySequence.Value).Delete(aEmployee.FullName);}}
                    foreach (var lSusPayRow in PayLines()) {
                        try {
                            var lLine = new MemberSubscription(ConnectedUser, lSusPayRow.pay_sequence);
                            var lAmount = lLine.SubscriptionAmount;
                            var lProrataAmount = lLine.ProRataAmount;
                            var lOptionsAmount = lLine.OptionsAmount;
                            DateTime? lNewEndDate = null;
                            if (!lSusPayRow.Isoriginal_amountNull()) {
                                // Adds back the difference between original and new amounts to the
                                // line's current amount, so later edits to the line are kept.
                                // Example: a line cut from 100 to 80 and not changed since gives
                                // 80 + 100 - 80 = 100.
                                lAmount = lLine.SubscriptionAmount + lSusPayRow.original_amount - lSusPayRow.new_amount;}
                            if (!lSusPayRow.Isoriginal_prorata_amountNull()) {
                                lProrataAmount = lLine.ProRataAmount + lSusPayRow.original_prorata_amount - lSusPayRow.new_prorata_amount;}
                            if (!lSusPayRow.Isoriginal_options_amountNull()) {
                                lOptionsAmount = lLine.OptionsAmount + lSusPayRow.original_options_amount - lSusPayRow.new_options_amount;}
                            if (!lSusPayRow.Isoriginal_enddateNull() && !lSusPayRow.Isnew_enddateNull()) {
                                // Moves the end date by original minus new end, in days. A line
                                // extended from 31 Mar to 10 Apr is moved by -10 days.
                                if (lLine.EndDate != null) { lNewEndDate = lLine.EndDate.Value.AddDays(lSusPayRow.original_enddate.Subtract(lSusPayRow.new_enddate).Days);}
                            } else { lNewEndDate = lLine.EndDate; }
                            // A reversed end date is never allowed to fall before the line's begin
                            // date.
                            if (lNewEndDate != null && lNewEndDate < lLine.BeginDate) { lNewEndDate = lLine.BeginDate; }
                            var lRetVal = lLine.UpdateSubscription(lAmount, lOptionsAmount, lProrataAmount, lLine.BeginDate, lNewEndDate, lLine.Note, lLine.Reference,
                                lLine.PayMethodId, aEmployee.FullName, lLine.AutoExtend, lLine.AutoEndDate, lLine.MaxVisitsLeft, lLine.ActionDiscount, lLine.ActionId);
                            // A failed line update returns at once. The suspension row is not
                            // deleted, but the history row inserted above stays.
                            if (lRetVal.ReturnCode != ReturnCodes.Success) { return lRetVal; }
                        } catch (BLException) { }}}

                using (var lConn = ConnectedUser.GetConnection()) {
                    DLMemberSuspensions.DeleteBySuspendSequence(lConn, Id);}
            }
            ConnectedUser.MemberFactory.SetRetentionStatus(MemberId);
            return new ReturnModel(aEmployee.Translate("msgSuspensionRemoved"), ReturnCodes.Success);
        }

        /// <summary>
        /// Checks that the new period lasts at least one day and does not overlap the member's
        /// other suspensions. When restoring and the dates changed, it re-applies the suspension to
        /// the linked lines. It then writes dates and note to the database, logs each changed
        /// field, and updates the in-memory row last.
        /// </summary>
        public ReturnModel Update(DateTime aBeginDate, DateTime aEndDate, string aNote, Employee aEmployee, bool aRestoreValues = false)
        {
            var lRv = new ReturnModel();

            // The day count is end + 1 - begin, so an end before the begin gives 0 or less.
            // Example: begin 5 Mar and end 4 Mar gives 0.
            if ((aEndDate.Date.AddDays(1).Subtract(aBeginDate.Date)).Days < 1) {
                lRv.Message = aEmployee.Translate("msgSuspensionToShort", aEndDate.Date.AddDays(1).Subtract(aBeginDate.Date).Days);
                lRv.ReturnCode = ReturnCodes.SuspensionToShort;
                return lRv;}
            string oldBeginDate, oldEndDate;

            using (DLMemberTableAdapters.STMEMBERSUSPENDTableAdapter susTa = TableAdapters.MemberSuspendTableAdapter) {
                // Checks every suspension of the member except this one. It uses the same
                // inclusive date overlap rule as Overlaps.
                foreach (DLMember.STMEMBERSUSPENDRow rws in susTa.GetDataByMemberId(MemberId).Rows) {
                    if (rws.suspend_sequence != Id) {
                        if (aBeginDate.Date <= rws.suspend_to.Date && aEndDate.Date >= rws.suspend_from.Date) {
                            lRv.Message = aEmployee.Translate("msgSuspensionAlreadyActive");
                            lRv.ReturnCode = ReturnCodes.SuspensionAlreadyActive;
                            return lRv; }}}
                // Restore previous adjustments
                if (aRestoreValues) {
                    // Full DateTime values are compared here, so a change only in the time part
                    // also counts as a change of dates.
                    if (BeginDate != aBeginDate || EndDate != aEndDate) {

                        // Not possible when subs have a prorata calculation
                        foreach (var lPaylineRow in PayLines()) {
                            try {
                                var lLine = new MemberSubscription(ConnectedUser, lPaylineRow.pay_sequence);
                                if (lLine.Subscription.SuspendAskProRata) {
                                    lRv.Message = aEmployee.Translate("msgUpdateSuspensionNotPossible");
                                    lRv.ReturnCode = ReturnCodes.SuspendUpdateNotPossible;
                                    return lRv; }
                            } catch (BLException) { } }

                        if (ProcessType == SuspendProcessType.AddFreeLine && PaySequence != null) {
                            var lLine = new MemberSubscription(ConnectedUser, PaySequence.Value);
                            // Resizes the free line to the new length, counted from its own begin
                            // date. Example: a new period of 1 to 10 Mar is 10 days, so the free
                            // line ends 9 days after it begins.
                            lLine.UpdateSubscription(lLine.SubscriptionAmount, lLine.OptionsAmount, lLine.ProRataAmount,
                                lLine.BeginDate, lLine.BeginDate.AddDays((aEndDate.Date.AddDays(1).Subtract(aBeginDate.Date).Days - 1)),
                                lLine.Note, lLine.Reference, lLine.PayMethodId, aEmployee.FullName, lLine.AutoExtend, lLine.AutoEndDate,
                                lLine.MaxVisitsLeft, lLine.ActionDiscount, lLine.ActionId);}

                        foreach (var lPaylineRow in PayLines()) {
                            try {
                                var lLine = new MemberSubscription(ConnectedUser, lPaylineRow.pay_sequence);
                                if (lLine.Subscription.SuspendAskProRata) {
                                    lRv.Message = aEmployee.Translate("msgUpdateSuspensionNotPossible");
                                    lRv.ReturnCode = ReturnCodes.SuspendUpdateNotPossible;
                                    return lRv; }
                                if (lLine.EndDate == null) {
                                    lRv.Message = aEmployee.Translate("msgSubNoEndDate");
                                    lRv.ReturnCode = ReturnCodes.SubscriptionNoEndDate;
                                    return lRv; }
                                // The suspension length must fall within the subscription's
                                // SuspendMin and SuspendMax. The too-short message reports
                                // SuspendMin - 1.
                                if (aEndDate.Date.AddDays(1).Subtract(aBeginDate.Date).Days < lLine.Subscription.SuspendMin) {
                                    lRv.Message = aEmployee.Translate("msgSuspensionToShort", lLine.Subscription.SuspendMin - 1);
                                    lRv.ReturnCode = ReturnCodes.SuspensionToShort;
                                    return lRv; }
                                if (lLine.Subscription.SuspendMax != null && aEndDate.Date.AddDays(1).Subtract(aBeginDate.Date).Days > lLine.Subscription.SuspendMax) {
                                    lRv.Message = aEmployee.Translate("msgSuspensionToLong", lLine.Subscription.SuspendMax.Value);
                                    lRv.ReturnCode = ReturnCodes.SuspensionToLong;
                                    return lRv; }
                                DateTime? lNewEndDate = null;
                                if (!lPaylineRow.Isoriginal_enddateNull() && !lPaylineRow.Isnew_enddateNull() && lLine.EndDate != null) {
                                    // Undoes the earlier shift (original minus new end, a negative
                                    // number of days) and then adds the new length. Example: a
                                    // line extended from 31 Mar to 10 Apr goes back to 31 Mar, and
                                    // a new 5-day suspension ends it on 5 Apr. new_enddate is
                                    // moved the same way, so the pay row stays in step with the
                                    // line.
                                    lNewEndDate = lLine.EndDate.Value.AddDays(lPaylineRow.original_enddate.Subtract(lPaylineRow.new_enddate).Days).AddDays(aEndDate.Date.AddDays(1).Subtract(aBeginDate.Date).Days);
                                    lPaylineRow.new_enddate = lPaylineRow.new_enddate.AddDays(lPaylineRow.original_enddate.Subtract(lPaylineRow.new_enddate).Days).AddDays(aEndDate.Date.AddDays(1).Subtract(aBeginDate.Date).Days);
                                } else {
                                    lNewEndDate = lLine.EndDate;}
                                using (DLMemberTableAdapters.STMEMBERSUSPENDPAYTableAdapter lSuspPayTa = TableAdapters.MemberSUSPENDpayTableAdapter) {
                                    // The pay row is saved before the line is updated. A failed
                                    // line update returns after that save.
                                    lSuspPayTa.Update(lPaylineRow);
                                    var lRetVal = lLine.UpdateSubscription(lLine.SubscriptionAmount, lLine.OptionsAmount, lLine.ProRataAmount, lLine.BeginDate, lNewEndDate, lLine.Note, lLine.Reference,
                                        lLine.PayMethodId, aEmployee.FullName, lLine.AutoExtend, lLine.AutoEndDate, lLine.MaxVisitsLeft, lLine.ActionDiscount, lLine.ActionId);
                                    if (lRetVal.ReturnCode != ReturnCodes.Success) { return lRetVal; }}
                            } catch (BLException) { }}}}

                // Writes the new dates and note straight to the database. mRow is still unchanged
                // at this point.
                using (var lConn = ConnectedUser.GetConnection()) {
                    DLMemberSuspensions.UpdateSuspend(lConn, aBeginDate, aEndDate, aNote, Id); }
                using (DLMemberTableAdapters.STMEMBERSUSPENDHISTORYTableAdapter lHistoryTa = TableAdapters.MemberSUSPENDhistoryTableAdapter) {
                    // BeginDate and EndDate still hold the old values here. That is why the
                    // in-memory row is only assigned after the history rows are written.
                    if (aBeginDate.Date != BeginDate) {
                        oldBeginDate = aEmployee.Translate("lblbegin");
                        lHistoryTa.Insert(MemberId, aEmployee.FullName, Id, oldBeginDate, BeginDate.ToShortDateString(), aBeginDate.ToShortDateString(), Now, 0);}
                    if (aEndDate != EndDate) {
                        oldEndDate = aEmployee.Translate("lblend");
                        lHistoryTa.Insert(MemberId, aEmployee.FullName, Id, oldEndDate, EndDate.ToShortDateString(), aEndDate.ToShortDateString(), Now, 0);}
                    if (aNote != null) {
                        // Notes are compared with all spaces removed. A changed note longer than
                        // 255 characters is cut to 255 for the history row and for the in-memory
                        // row, after the database write above.
                        if (((aNote.Replace(" ", "")) ?? "") != ((Note.Replace(" ", "")) ?? "")) {
                            if (aNote.Length > 255) { aNote = aNote.Substring(0, 255); }
                            oldEndDate = aEmployee.Translate("lblnote");
                            lHistoryTa.Insert(MemberId, aEmployee.FullName, Id, oldEndDate, Note, aNote, Now, 0);}}
                }
            }

            // The in-memory row is updated without calling Update(), because UpdateSuspend has
            // already stored the values.
            ConnectedUser.MemberFactory.SetRetentionStatus(MemberId);
            BeginDate = aBeginDate;
            EndDate = aEndDate;
            if (aNote == null) { mRow.Setsuspend_noteNull(); } else { Note = aNote; }
            lRv.ReturnCode = ReturnCodes.Success;
            return lRv;}

        /// <summary>
        /// Other lines are processed only on the first successful processing of the suspension. A
        /// suspension that was already processed returns the main-line result alone. Duplicate line
        /// ids are removed, and each non-empty result of an other line is added to the message on a
        /// new line.
        /// </summary>
        public ReturnModel ProcessSuspension(MemberSubscription memberSubscription, Employee aEmployee = null, IEnumerable<MemberSubscription> aAlsoLines = null)
        {
            var lWasProcessed = Processed.HasValue;
            
            var rv = ProcessMainLine(memberSubscription, aEmployee);
            if (lWasProcessed || rv.ReturnCode != ReturnCodes.Success) { return rv; }
            
            var lCreatedBy = aEmployee != null ? aEmployee.FullName : memberSubscription.Member.FullName;
            foreach (var lAlsoLineId in aAlsoLines == null ? new int[] { } :
                aAlsoLines.Select(line => line.Id).Distinct()) {
                var lAlsoLineMessage = ProcessAlsoLine(lAlsoLineId, memberSubscription, lCreatedBy, aEmployee);
                if (!string.IsNullOrEmpty(lAlsoLineMessage)) { rv.Message = rv.Message + Environment.NewLine + lAlsoLineMessage; }}
            return rv;
        }

        /// <summary>
        /// Applies the suspension to another line of the member. It returns a message line, or an
        /// empty string when the line is skipped. Exceptions thrown while changing the line become
        /// a message instead of being passed on.
        /// </summary>
        private string ProcessAlsoLine(int aPaySequence, MemberSubscription aMainLine, string aCreatedBy, Employee aEmployee)
        {
            MemberSubscription lLine;
            try {
                lLine = new MemberSubscription(ConnectedUser, aPaySequence, aMainLine.Member);
            } catch (BLException) {
                return string.Empty;
            }
            // skip if member not equal, subscription id equal, other subscription not active or it adds a free line
            if (lLine.MemberId != MemberId || lLine.SubscriptionId == aMainLine.SubscriptionId ||
                lLine.Deleted != null || lLine.EndDate == null || lLine.Subscription == null || lLine.Subscription.SuspendAddFreeLine) {
                return string.Empty;}

            string employeeTranslate(string text) {
                if (aEmployee == null) { return lLine.Member.Translate(text); }
                return aEmployee.Translate(text); }
            string lRetVal = lLine.Subscription.Description;
            try {
                if (lLine.Subscription.SuspendAskExtend) {
                    // Extension case: the line's end date moves out by the full DurationDays.
                    // Example: an end of 31 Mar with 10 days gives 10 Apr. The pay row records the
                    // old and new end dates, which Delete and Update use later.
                    var lSusEnd = lLine.EndDate.Value.Date;
                    var slLineEnd = lSusEnd.AddDays(DurationDays);
                    using (var lConn = ConnectedUser.GetConnection()) {
                        DLMemberSuspensionLines.InsertPay(lConn, Id, lLine.Id, lLine.EndDate.Value, null, null, null, slLineEnd, null, null, null);}
                    lLine.Member.Subscriptions.UpdateEndDate(lLine.Id, slLineEnd, aCreatedBy, lLine.OwnerId, true);
                    return $"{lRetVal} {employeeTranslate("lblend")}: {employeeTranslate("lblOldValue")} {lSusEnd:dd/MM/yy} {employeeTranslate("lblNewValue")} {slLineEnd:dd/MM/yy}";
                } else if (lLine.Subscription.SuspendAskProRata) {
                    var lReturn1 = new ReturnModel(string.Empty, ReturnCodes.Success);
                    // Pro-rata case: ProRataSeries writes its per-line summary into a fresh
                    // ReturnModel, and that text is returned.
                    ProRataSeries(lLine, aCreatedBy, lReturn1, aEmployee);
                    return lReturn1.Message.TrimEnd();}
            } catch (Exception lException) {
                return lRetVal + ": " + lException.Message;
            }
            return string.Empty;
        }

        /// <summary>
        /// Applies the suspension to the given main line in the subscription's suspension mode. On
        /// success it stores PaySequence, ProcessType and Processed on the row.
        /// </summary>
        private ReturnModel ProcessMainLine(MemberSubscription memberSubscription, Employee aEmployee)
        {
            // A null employee means the member started the request. Only an employee needs the
            // suspend permission.
            if (aEmployee != null && !aEmployee.AllowMemberSuspend) { return ReturnModelNoAccessEmployee; }

            string employeeOrMemberTranslate(string text, string arg1 = "", string arg2 = "", string arg3 = "") {
                if (aEmployee != null) { return aEmployee.Translate(text, arg1, arg2, arg3); }
                return memberSubscription.Member.Translate(text, arg1, arg2, arg3); }

            // An already processed suspension returns success with a message and changes nothing.
            if (Processed.HasValue) {
                var lRetVal = new ReturnModel(employeeOrMemberTranslate("msgsuspendaddedmemberprocessed", BeginDate.ToString("d/M/yy"), EndDate.ToString("d/M/yy"), ""), ReturnCodes.Success);
                return lRetVal;}

            string lCreatedBy = aEmployee != null ? aEmployee.FullName : memberSubscription.Member.FullName;

            var retVal = new ReturnModel(employeeOrMemberTranslate("LBLFREEZE") + " " + DurationDays + " " + employeeOrMemberTranslate("lbldays") + ": " + Environment.NewLine, ReturnCodes.Success);

            // The list is refreshed so the checks below and the date search see the current lines.
            memberSubscription.Member.Subscriptions.Refresh();
            if (!memberSubscription.EndDate.HasValue) {
                retVal.ReturnCode = ReturnCodes.Error;
                retVal.Message += "Suspension not possible without enddate";
                return retVal;}
            
            // validation for freezing on the freezeline itself is not allowed
            if (!memberSubscription.Member.HasSubscription(BeginDate)) {
                retVal.ReturnCode = ReturnCodes.Error;
                retVal.Message = employeeOrMemberTranslate("msgnovalidsubfoundondate", BeginDate.ToString("dd/MM/yyyy"));
                    return retVal;}
            
            // A free line created by a suspension cannot be suspended again, unless its
            // subscription itself works by adding free lines.
            if (memberSubscription.SubscriptionLineType == SubscriptionLineType.SuspensionAddFreeLine && !memberSubscription.Subscription.SuspendAddFreeLine) {
                retVal.Message = employeeOrMemberTranslate("msgSuspensionAlreadyActive");
                retVal.ReturnCode = ReturnCodes.SuspensionNotAllowedOnFreeLine;
                return retVal; }

            string lOldValue = BeginDate.ToString("d/M/yy");
            string lNewValue = EndDate.ToString("d/M/yy");
            // Free-line case: the free line starts the day after the latest end date among lines
            // of the same subscription. It is never earlier than the main line's begin date.
            // Example: lines ending 31 Mar and 30 Apr put the start at 1 May.
            if (memberSubscription.Subscription.SuspendAddFreeLine) {
                // find first date after all subscriptions have ended for this subscription
                var lDate = memberSubscription.BeginDate;
                foreach (var lSub in memberSubscription.Member.Subscriptions.Items.Where(subscription =>
                    subscription.SubscriptionId == memberSubscription.SubscriptionId)) {
                    if (lSub.EndDate.HasValue && lSub.EndDate.Value > lDate) {lDate = lSub.EndDate.Value.AddDays(1);}}
                // Subscriptions without a pay period may limit the free days to the part of the
                // suspension that falls inside the main line.
                var lWholeDuration = GetCompensatedDays(memberSubscription);
                if (lWholeDuration <= 0) {
                    retVal.Message = employeeOrMemberTranslate("msgnovalidsubfoundondate", BeginDate.ToString("dd/MM/yyyy"));
                    retVal.ReturnCode = ReturnCodes.Error;
                    return retVal; }
                // Adds a zero-priced line that counts both ends: a start of 1 May with 10 days
                // ends on 10 May.
                var lRet = memberSubscription.Member.Subscriptions.AddSubscription(memberSubscription.SubscriptionId, memberSubscription.OwnerId, 0,
                    null, 0, lDate, lDate.AddDays(lWholeDuration - 1), string.Empty, string.Empty, 0, lCreatedBy, false, null, -1, -1, null, null, string.Empty,
                    aSubscriptionLineType: SubscriptionLineType.SuspensionAddFreeLine, employee: aEmployee);
                if (lRet.ReturnCode != ReturnCodes.Success) { return lRet; }
                var lLine = (MemberSubscription) lRet.BusinessObjectCreated;
                // Options are copied onto the free line with 0 as the first argument.
                foreach (var lOptLine in memberSubscription.Options) { lLine.AddOption(0, lOptLine.OptionId, lCreatedBy); }
                PaySequence = lLine.Id;
                ProcessType = memberSubscription.Subscription.SuspendType;
                Processed = Now;
                Update();
                retVal.Message = employeeOrMemberTranslate("msgsuspendaddedmemberaddnew", lOldValue, lNewValue, lWholeDuration.ToString());
                if (lWholeDuration < DurationDays) {
                    if (memberSubscription.EndDate.HasValue) {
                        var lAdd = employeeOrMemberTranslate("msgSuspendFreeLineLimited", DurationDays.ToString(), lWholeDuration.ToString(), memberSubscription.EndDate.Value.ToString("dd/MM/yyyy"));
                        if (!string.IsNullOrEmpty(lAdd)) {retVal.Message += Environment.NewLine + lAdd;}}}
                retVal.ReturnCode = ReturnCodes.Success;
                return retVal;
            } else if (memberSubscription.Subscription.SuspendAskExtend) {
                var lDate = (memberSubscription.EndDate.Value).Date;
                var lEnd = lDate.AddDays(DurationDays);
                using (var conn = ConnectedUser.GetConnection()) {
                    DLMemberSuspensionLines.InsertPay(conn, Id, memberSubscription.Id, memberSubscription.EndDate.Value, null, null, null, lEnd, null, null, null);}
                memberSubscription.Member.Subscriptions.UpdateEndDate(memberSubscription.Id, lEnd, lCreatedBy, memberSubscription.OwnerId, true);
                memberSubscription.EndDate = lEnd;
                PaySequence = memberSubscription.Id;
                ProcessType = memberSubscription.Subscription.SuspendType;
                Processed = Now;
                Update();
                retVal.Message = employeeOrMemberTranslate("msgsuspendaddedmemberprolong", lOldValue, lNewValue, DurationDays.ToString());
                retVal.ReturnCode = ReturnCodes.Success;
                return retVal;
            } else if (memberSubscription.Subscription.SuspendAskProRata) {
                // PaySequence is cleared so that SuspendDays sets it to the first line it reduces.
                PaySequence = null;
                ProRataSeries(memberSubscription, lCreatedBy, retVal, aEmployee);
                ProcessType = memberSubscription.Subscription.SuspendType;
                Processed = Now;
                Update();
                // Puts the processed message in front of the per-line summary built by
                // ProRataSeries.
                retVal.Message = employeeOrMemberTranslate("msgsuspendaddedmemberprocessed", lOldValue, lNewValue) + Environment.NewLine + retVal.Message;
                // The stored process type ends up as AskProRata, whatever the subscription's
                // SuspendType is.
                ProcessType = SuspendProcessType.AskProRata;
                Processed = Now;
                Update();
                retVal.ReturnCode = ReturnCodes.Success;
                return retVal; }
            // None of the three modes is set on the subscription, so the suspension cannot be
            // applied.
            retVal.ReturnCode = ReturnCodes.Error;
            retVal.Message += "Not possible";
            return retVal;
        }

        /// <summary>
        /// True for a line that runs from the 1st to the last day of the same month. Example: 1 Feb
        /// to 28 Feb, where the next day 1 Mar equals 1 Feb plus one month.
        /// </summary>
        private static bool IsCalendarMonthLine(MemberSubscription aLine) {
            return aLine.EndDate.HasValue && aLine.BeginDate.Day == 1 && aLine.EndDate.Value.AddDays(1).Day == 1 && aLine.EndDate.Value.AddDays(1) == aLine.BeginDate.Date.AddMonths(1);
        }

        /// <summary>
        /// Spreads DurationDays over lines of the same subscription by cutting their amounts
        /// through SuspendDays. Creates auto-extend lines when days remain, and appends one summary
        /// line per changed or added line to lReturn.Message.
        /// </summary>
        private void ProRataSeries(MemberSubscription memberSubscription, string lCreatedBy, ReturnModel lReturn, Employee aEmployee) {
            string employeeOrMemberTranslate(string text, string arg1 = "", string arg2 = "", string arg3 = "") {
                if (aEmployee == null) { return memberSubscription.Member.Translate(text, arg1, arg2, arg3); }
                return aEmployee.Translate(text, arg1, arg2, arg3); }
            var lNoOfDaysOverlap = 0;
            bool lUseFullMonths = false;
            // The whole-month count of the suspension. Full-month mode uses it to decide when to
            // stop.
            var ldiffMonthsRemainder = ClubUtilities.CompleteMonthsBetween(BeginDate, EndDate.AddDays(1));
            // Full-month mode applies when the suspension covers whole calendar months and the
            // main line is a monthly calendar-month line with no earlier suspension pay rows. Each
            // line is then suspended for its whole length.
            if (BeginDate.Day == 1 && EndDate.AddDays(1).Day == 1 && !memberSubscription.HasSuspensionPaylines &&
                memberSubscription.Subscription.HasPayPeriod && memberSubscription.Subscription.PayPeriodMonths == 1 &&
                memberSubscription.EndDate.HasValue && IsCalendarMonthLine(memberSubscription)) {
                lUseFullMonths = true;
            }
            // True when the suspension starts on or after this line's begin, so the overlapping
            // part of this line is handled first.
            var lwriteThis = BeginDate >= memberSubscription.BeginDate;
            // A line that cannot be used is replaced by the first later usable line of the same
            // subscription. In that case the overlap step is skipped.
            if (memberSubscription.Subscription.SuspendAskProRata && !memberSubscription.CanBeUsedForProrataSuspension) {
                foreach (var subscription in memberSubscription.Member.Subscriptions.Items.Where(subscription =>
                    subscription.SubscriptionId == memberSubscription.SubscriptionId &&
                    subscription.EndDate.HasValue && subscription.BeginDate >= memberSubscription.BeginDate &&
                    subscription.CanBeUsedForProrataSuspension).OrderBy(
                    subscription => subscription.BeginDate)) {
                    memberSubscription = subscription;
                    lwriteThis = false;
                    break;}
            }
            var DurationDaysRemainder = DurationDays;

            // Suspends one line, either for its full length in full-month mode or for up to the
            // days remaining. It returns false once nothing is left. Full-month mode is switched
            // off for good by a line that is not a calendar month, or when SuspendDays applies
            // fewer days than asked.
            bool UpdateMemberSubscription(MemberSubscription memberSubscriptionNext) {
                bool lContinue = true;
                int lNoOfDays, lReturnValue;
                if (lUseFullMonths && !IsCalendarMonthLine(memberSubscriptionNext)) { lUseFullMonths = false; }
                
                if (lUseFullMonths) {
                    lReturn.Message += string.Format("{0} {1:dd/MM/yy} - {2:dd/MM/yy}: {3} {4} ", memberSubscriptionNext.Subscription.Description,
                        memberSubscriptionNext.BeginDate.Date, memberSubscriptionNext.EndDate.Value.Date, employeeOrMemberTranslate("lblOldValue"),
                        ConnectedUser.RoundMoneyCurrency(memberSubscriptionNext.TotalAmount));
                    int Susdays = SuspendDays(memberSubscriptionNext, memberSubscriptionNext.DurationDays, lCreatedBy);
                    lReturn.Message = lReturn.Message + employeeOrMemberTranslate("lblNewValue") + " " + ConnectedUser.RoundMoneyCurrency(memberSubscriptionNext.TotalAmount);
                    DurationDaysRemainder -= Susdays;
                    ldiffMonthsRemainder--;
                    if (Susdays != memberSubscriptionNext.DurationDays) { lUseFullMonths = false; }
                    // && binds tighter than ||, so the loop stops when full-month mode has used
                    // all its months, or when no days remain.
                    if ((lUseFullMonths) && (ldiffMonthsRemainder <= 0) || DurationDaysRemainder <= 0) { lContinue = false; } else { lReturn.Message += Environment.NewLine; }
                } else {
                    // Example: with 45 days remaining, a 30-day line takes 30 days, and the next
                    // 31-day line then takes the remaining 15.
                    lNoOfDays = Math.Min(memberSubscriptionNext.DurationDays, DurationDaysRemainder);
                    lReturn.Message += string.Format("{0} {1:dd/MM/yy} - {2:dd/MM/yy}: {3} {4} ", memberSubscriptionNext.Subscription.Description,
                        memberSubscriptionNext.BeginDate.Date, memberSubscriptionNext.EndDate.Value.Date, employeeOrMemberTranslate("lblOldValue"), 
                        ConnectedUser.RoundMoneyCurrency(memberSubscriptionNext.TotalAmount));
                    lReturnValue = SuspendDays(memberSubscriptionNext, lNoOfDays, lCreatedBy);
                    lReturn.Message = lReturn.Message + employeeOrMemberTranslate("lblNewValue") + " " + ConnectedUser.RoundMoneyCurrency(memberSubscriptionNext.TotalAmount);
                    DurationDaysRemainder = DurationDaysRemainder - lReturnValue;
                    if (DurationDaysRemainder <= 0) { lContinue = false; } else {lReturn.Message += Environment.NewLine; }}
                return lContinue; }

            // 15/4/14 Overlap found in begin of suspension line
            if (lwriteThis) {
                // Only the days of this line that fall inside the suspension are cut here.
                lNoOfDaysOverlap = ClubUtilities.GetOverlappingDays(memberSubscription.BeginDate, memberSubscription.EndDate.Value, BeginDate, EndDate);
                if (lNoOfDaysOverlap > 0) {
                    lReturn.Message = string.Format("{0} {1:dd/MM/yy} - {2:dd/MM/yy}: {3} {4} ",
                        memberSubscription.Subscription.Description, memberSubscription.BeginDate.Date, memberSubscription.EndDate.Value.Date,
                        employeeOrMemberTranslate("lblOldValue"), ConnectedUser.RoundMoneyCurrency(memberSubscription.TotalAmount));
                    int Susdays = SuspendDays(memberSubscription, lNoOfDaysOverlap, lCreatedBy);
                    lReturn.Message = lReturn.Message + employeeOrMemberTranslate("lblNewValue") + " " + ConnectedUser.RoundMoneyCurrency(memberSubscription.TotalAmount);
                    DurationDaysRemainder = DurationDaysRemainder - Susdays;
                    ldiffMonthsRemainder--;
                    if (Susdays != lNoOfDaysOverlap) { lUseFullMonths = false; }
                    if (DurationDaysRemainder > 0) { lReturn.Message += Environment.NewLine; }
                } else {
                    lwriteThis = false; }}

            // Goes through later lines in order of begin date: same subscription, ending on or
            // after the current line's begin, and usable. When the overlap was already applied,
            // the current line is excluded by requiring a later begin. ToList takes a snapshot, so
            // changes made while looping do not affect the enumeration.
            if (DurationDaysRemainder > 0) {
                // do the rest of the line(s) of this subscription type
                foreach (var memberSubscription2 in memberSubscription.Member.Subscriptions.Items.Where(subscription =>
                    subscription.SubscriptionId == memberSubscription.SubscriptionId && subscription.EndDate.HasValue && subscription.EndDate.Value >=
                        memberSubscription.BeginDate && (lNoOfDaysOverlap == 0 || subscription.BeginDate > memberSubscription.BeginDate) &&
                        subscription.CanBeUsedForProrataSuspension).OrderBy(subscription => subscription.BeginDate).ToList()) {
                    if (!UpdateMemberSubscription(memberSubscription2)) {break; }}}

            // At most 60 rounds. Each round reloads the list and extends from the latest
            // non-deleted line of the subscription.
            for (int il = 0; il < 60; il++) {
                memberSubscription.Member.Subscriptions.Refresh();
                MemberSubscription memberSubscriptionNext =
                (from mn_At in memberSubscription.Member.Subscriptions.Items
                                                       where (mn_At.SubscriptionId == memberSubscription.SubscriptionId) && !mn_At.Deleted.HasValue
                                                       orderby mn_At.BeginDate descending
                                                       select mn_At).FirstOrDefault();
                // A new line is needed while days remain, and in full-month mode only while whole
                // months remain.
                var lDoCreateNewLine = DurationDaysRemainder > 0 && (!lUseFullMonths || ldiffMonthsRemainder > 0);

                if (memberSubscriptionNext == null) { break; }

                // With nothing left to suspend, one more line is still added when the latest line
                // carries a recorded original amount, so the price before the cut continues. The
                // loop then runs again with the new latest line.
                if (!lDoCreateNewLine) {
                    var lAnyOriginalAmount =
                        memberSubscriptionNext.SuspensionPaylines().Any(pay => !pay.Isoriginal_amountNull());
                    if (!lAnyOriginalAmount) { break; } }
                // make a new one...
                var lNewMemberSubscription = AddAutoExtendLine(memberSubscriptionNext, lCreatedBy);
                if (lNewMemberSubscription != null) {
                    if (lReturn.Message.Length > 0 && !lReturn.Message.EndsWith(Environment.NewLine)) {lReturn.Message += Environment.NewLine; }
                    lReturn.Message += string.Format("{0} {1:dd/MM/yy} - {2:dd/MM/yy}: {3} {4}", lNewMemberSubscription.Subscription.Description,
                        lNewMemberSubscription.BeginDate.Date, lNewMemberSubscription.EndDate.Value.Date, employeeOrMemberTranslate("btnAdd"),
                        ConnectedUser.RoundMoneyCurrency(lNewMemberSubscription.TotalAmount));
                    // A usable new line is suspended and the loop goes on. One that cannot be used
                    // ends the loop while days still remain.
                    if (lDoCreateNewLine && lNewMemberSubscription.CanBeUsedForProrataSuspension) {   // keep repeating
                        lReturn.Message += Environment.NewLine;
                        UpdateMemberSubscription(lNewMemberSubscription); 
                    } else if (lDoCreateNewLine) { break; }}
                else {
                    // The loop stops as soon as no auto-extend line can be created.
                    break; }}
        }

        /// <summary>
        /// Cuts the line's amounts by the share days / DurationDays and records the original and
        /// new amounts as a pay row. It returns the number of days actually applied, which may be
        /// fewer after a retry, or 0 when no day can be applied.
        /// </summary>
        private int SuspendDays(MemberSubscription memberSubscription, int days, string createdBy)
        {
            if (memberSubscription.EndDate == null) { throw new Exception("memberSubscription must have EndDate"); }
            // Throws when days is 0 or less or more than the line's length.
            if (memberSubscription.Duration.Days < days || days <= 0) { throw new Exception("memberSubscription duration less than number of days to suspend and bigger than 0"); }

            // Example: an amount of 30 on a 30-day line with 10 days suspended gives 30 - 30 × 10
            // / 30 = 20.
            var lSubscriptionAmount = memberSubscription.SubscriptionAmount - ((memberSubscription.SubscriptionAmount * days) / memberSubscription.DurationDays);
            var lProrataAmount = memberSubscription.ProRataAmount - ((memberSubscription.ProRataAmount * days) / memberSubscription.DurationDays);
            var lOptionsAmount = memberSubscription.OptionsAmount - ((memberSubscription.OptionsAmount * days) / memberSubscription.DurationDays);
            using (SqlConnection lConn = ConnectedUser.GetConnection()) {
                int lNewDays = days;
                // For a line that was already cut, the share is taken from the original amount
                // recorded by the earliest suspension, not from the current reduced amount.
                if (memberSubscription.HasSuspensionPaylines) {
                    var lFirstId = 0;
                    foreach (var lSusPayRow in memberSubscription.SuspensionPaylines()) {
                        if (lFirstId == 0) lFirstId = lSusPayRow.suspend_sequence;
                        if (lSusPayRow.suspend_sequence < lFirstId) lFirstId = lSusPayRow.suspend_sequence;}
                    foreach (var lSusPayRow in memberSubscription.SuspensionPaylines()) {
                        if (lSusPayRow.suspend_sequence == lFirstId) {
                            if (!lSusPayRow.Isoriginal_amountNull()) {
                                lSubscriptionAmount = memberSubscription.SubscriptionAmount - ((lSusPayRow.original_amount * days) / memberSubscription.DurationDays);
                                if (Math.Round(lSubscriptionAmount, 2) == 0) { lSubscriptionAmount = 0.0M; }
                                if (lSubscriptionAmount < 0.0M) {
                                    // When the cut would go below zero, the days are recalculated
                                    // from amount / original × DurationDays, held below the
                                    // requested days, and the call is retried. Example: an amount
                                    // of 10 with an original of 30 on a 30-day line, asked for 20
                                    // days, gives 10 days.
                                    lNewDays = (int)(Math.Round((memberSubscription.SubscriptionAmount / lSusPayRow.original_amount) * memberSubscription.DurationDays));
                                    if (lNewDays >= days) { lNewDays = days - 1; }
                                    if (lNewDays <= 0) { return 0; }
                                    return SuspendDays(memberSubscription, lNewDays, createdBy); } // try again with fewer days
                                var lOneDayAmount = memberSubscription.SubscriptionAmount / memberSubscription.DurationDays;
                                // A result worth less than one day's amount is set to zero.
                                if (lSubscriptionAmount < lOneDayAmount) { lSubscriptionAmount = 0; }}
                            if (!lSusPayRow.Isoriginal_prorata_amountNull()) {
                                lProrataAmount = memberSubscription.ProRataAmount - ((lSusPayRow.original_prorata_amount * days) / memberSubscription.DurationDays);}
                            if (!lSusPayRow.Isoriginal_options_amountNull()) {
                                lOptionsAmount = memberSubscription.OptionsAmount - ((lSusPayRow.original_options_amount * days) / memberSubscription.DurationDays);}}}}

                lSubscriptionAmount = ConnectedUser.RoundMoneyNoRule(lSubscriptionAmount);
                lProrataAmount = ConnectedUser.RoundMoneyNoRule(lProrataAmount);
                lOptionsAmount = ConnectedUser.RoundMoneyNoRule(lOptionsAmount);
                var lCurrentAmountPaid = memberSubscription.TotalAmount - memberSubscription.Remainder;
                // This value is the line total minus the cut amounts, net of the action discount.
                var lNewRemainderAfterApply = memberSubscription.TotalAmount - (lSubscriptionAmount + lProrataAmount + lOptionsAmount - memberSubscription.ActionDiscount);
                // When something has been paid and that value rounds above the current remainder,
                // the days are scaled down by remainder / value (rounded down, held below days)
                // and the call is retried. Example: a remainder of 5, a value of 10 and 10 days
                // gives 5 days.
                if (lCurrentAmountPaid > 0 && lNewRemainderAfterApply > 0 &&
                    ConnectedUser.RoundMoney(lNewRemainderAfterApply) > ConnectedUser.RoundMoney(memberSubscription.Remainder)) {
                    lNewDays = (int)Math.Floor((memberSubscription.Remainder * days) / lNewRemainderAfterApply);
                    if (lNewDays >= days) { lNewDays = days - 1; }
                    if (lNewDays <= 0) { return 0; }
                    return SuspendDays(memberSubscription, lNewDays, createdBy); } // try again with fewer days
                
                // The note reports the days finally applied, since a retry returns before reaching
                // this line.
                var lNote = Translate("LBLFREEZE") + " " + days + " " + Translate("lbldays");
                if (lSubscriptionAmount > memberSubscription.SubscriptionAmount) { lSubscriptionAmount = memberSubscription.SubscriptionAmount; }

                // Stores the line's current amounts as original and the cut amounts as new. Delete
                // and later cuts on this line read them.
                DLMemberSuspensionLines.InsertPay(lConn, Id, memberSubscription.Id, null, memberSubscription.SubscriptionAmount, memberSubscription.ProRataAmount, memberSubscription.OptionsAmount, null,
                    lSubscriptionAmount, lProrataAmount, lOptionsAmount);
                memberSubscription.UpdateAmount(lSubscriptionAmount, lOptionsAmount, lProrataAmount, createdBy, lNote, memberSubscription.OwnerId);
                // The first line reduced becomes the suspension's PaySequence.
                if (PaySequence == null) {PaySequence = memberSubscription.Id;}
                return days;}
        }

        /// <summary>
        /// Writes all changes made through the property setters in mRow to the database. Those
        /// setters save nothing themselves.
        /// </summary>
        public void Update()
        {
            using (DLMemberTableAdapters.STMEMBERSUSPENDTableAdapter lSuspensionTa = TableAdapters.MemberSuspendTableAdapter) {
                lSuspensionTa.Update(mRow);}
        }
    }
}
