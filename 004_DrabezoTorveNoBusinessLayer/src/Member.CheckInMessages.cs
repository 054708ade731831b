/*
 * Supplies a member's check-in and display data. The picture is kept as a hash plus a database
 * write, the check-in photo as encoded bytes, and the money figures come from the current
 * MemberSubscription. Two reports are built from the member's payment rows: MemberSubscriptionList
 * gives structured MemberSubStatusResult items, and CheckInMultiMessage gives translated text
 * lines that CheckInMultiMessageLine joins. Both reports create MemberLoader if it is null and
 * keep it in the shared MemberLoader property. Each then reads all subscription rows, the rows
 * active on Now.Date, and the active cost rows. Contact properties read and write the underlying
 * data row.
 */
using Drabezo.TorveNo.DataLayer;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Linq;
using static Drabezo.TorveNo.BusinessLayer.BusinessObject;

namespace Drabezo.TorveNo.BusinessLayer
{
        public partial class Member : BaseImageEntity, IImageEntity, IEntity
        {
                #region overrides

                /// <summary>
                /// Saves the current picture and keeps the row's picture_hash column in step with
                /// it. A null picture clears the hash both in memory and in the database call.
                /// Otherwise the hash is computed from the picture bytes and passed with them, so
                /// the adapter always receives the same hash that the row now holds.
                /// </summary>
                public override void UpdateImage()
                {
                        if (_picture == null)
                        {
                                // The row is set to null before the adapter call, so ImageHash
                                // reads empty even if nothing reloads the row.
                                _row.Setpicture_hashNull();
                                Adapter.UpdatePicture(_picture, Now, null, MemberId);
                        }
                        else
                        {
                                // The hash is written to the row first so that the next line can
                                // pass the stored value to the adapter rather than hashing twice.
                                _row.picture_hash = ClubUtilities.Hash(_picture);
                                Adapter.UpdatePicture(_picture, Now, _row.picture_hash, MemberId);
                        }
                        // Runs after both branches, so cached data is refreshed whether the
                        // picture was cleared or replaced.
                        UpdateAppCaching();
                }

                /// <summary>
                /// Exposes the stored picture hash with reserved characters stripped by
                /// ClubUtilities.RemoveReservedCharacters. A null hash column, as left by
                /// UpdateImage with no picture, gives an empty string instead of null.
                /// </summary>
                public override string ImageHash
                {
                        get
                        {
                                if (!this._row.Ispicture_hashNull())
                                {
                                        return ClubUtilities.RemoveReservedCharacters(this._row.picture_hash);
                                }

                                return string.Empty;
                        }
                }

                /// <summary>
                /// Get the picture that was taken when this member checked-in
                /// </summary>
                public Bitmap CheckInPicture
                {
                        // Decodes the stored bytes into a new Bitmap on every read, so each caller
                        // gets its own object and changes to it are not stored unless it is
                        // assigned back. No stored bytes gives null.
                        get
                        {
                                if (mCheckInPicture == null)
                                {
                                        return null;
                                }

                                // A Bitmap made from a stream may need that stream for its whole
                                // life. Here the stream is left open for the Bitmap to use.
                                MemoryStream ms = new MemoryStream(mCheckInPicture);
                                return new Bitmap(ms);
                        }
                        // Stores the check-in picture as encoded bytes rather than as a Bitmap. A
                        // null value clears the stored bytes. Any other value is saved in
                        // ImageFormat and copied out of the stream.
                        set
                        {
                                if (value == null)
                                {
                                        mCheckInPicture = null;
                                }
                                else
                                {
                                        // The stream can be disposed here because ToArray copies
                                        // its contents. The stored array does not depend on the
                                        // stream, unlike the getter's stream.
                                        using (MemoryStream ms = new MemoryStream())
                                        {
                                                value.Save(ms, ImageFormat);
                                                mCheckInPicture = ms.ToArray();
                                        }
                                }
                        }
                }

                /// <summary>
                /// Read-only view of the turn card type kept in mVisitsLimitedType. It is assigned
                /// elsewhere in Member.
                /// </summary>
                public TurnCardType VisitsLimited
                {
                        get
                        {
                                return mVisitsLimitedType;
                        }
                }

                /// <summary>
                /// The number of visits left on the subscription that prevents the user from a new visit
                /// </summary>
                /// 
                public int VisitsLeft
                {
                        get
                        {
                                return mVisitsLeft;
                        }
                        set
                        {
                                mVisitsLeft = value;
                        }
                }


                /// <summary>
                /// returns true if today is this member's birthday
                /// </summary>
                public bool IsBirthDay
                {
                        get
                        {
                                // Compares only month and day with DateTime.Today and ignores the
                                // year, so any past year's date of birth matches. A null birthday
                                // column always gives false. A birthday on the leap day matches
                                // only in years that contain that day.
                                if (!_row.IsbirthdayNull())
                                {
                                        if (_row.birthday.Month == DateTime.Today.Month)
                                        {
                                                if (_row.birthday.Day == DateTime.Today.Day)
                                                {
                                                        return true;
                                                }
                                        }
                                }

                                return false;
                        }
                }

                /// <summary>
                /// Get or set the date until which the subscription is valid
                /// </summary>
                public DateTime SubscriptionValidUntil
                {
                        get
                        {
                                return mDateValidTo;
                        }
                        set
                        {
                                mDateValidTo = value;
                        }
                }

                public bool SubscriptionValidUntilIsStandIn
                {
                        get
                        {
                                return mValidUntilIsStandIn;
                        }
                }

                /// <summary>
                /// Get or set the date from which the subscription is valid
                /// </summary>
                public DateTime SubscriptionValidStart
                {
                        get
                        {
                                return mDateValidFrom;
                        }
                        set
                        {
                                mDateValidFrom = value;
                        }
                }


                /// <summary>
                /// Get or set the subscription Type
                /// </summary>
                public MemberSubscription Subscription
                {
                        get
                        {
                                return mCurrentMemberSubscription;
                        }
                        set
                        {
                                mCurrentMemberSubscription = value;
                        }
                }

                /// <summary>
                /// The way this person pays for the subscription
                /// </summary>
                public int SubscriptionPayway
                {
                        get
                        {
                                // A member with no current subscription reports pay method 0
                                // instead of throwing. Otherwise the value is taken straight from
                                // the MemberSubscription's PayMethodId.
                                if (mCurrentMemberSubscription == null)
                                {
                                        return 0;
                                }
                                else
                                {
                                        return mCurrentMemberSubscription.PayMethodId;
                                }
                        }
                }

                /// <summary>
                /// Get the amount to pay for the subscription
                /// </summary>
                public decimal SubscriptionAmount
                {
                        get
                        {
                                if (mCurrentMemberSubscription == null)
                                {
                                        return 0;
                                }
                                else
                                {
                                        // The amount passes through ConnectedUser.RoundMoneyNoRule
                                        // before it is returned, so callers see the rounded
                                        // figure. No current subscription gives 0.
                                        return ConnectedUser.RoundMoneyNoRule(mCurrentMemberSubscription.SubscriptionAmount);
                                }
                        }
                }

                public string SubscriptionNote
                {
                        get
                        {
                                if (mCurrentMemberSubscription == null)
                                {
                                        return string.Empty;
                                }
                                else
                                {
                                        // Reads the note from the subscription definition behind
                                        // the member's subscription. No current member
                                        // subscription gives an empty string.
                                        return mCurrentMemberSubscription.Subscription.Note;
                                }
                        }

                }

                /// <summary>
                /// Get the prorata amount to be paid for the subscription, 0 if n/a
                /// </summary>
                public decimal SubscriptionProrataAmount
                {
                        get
                        {
                                if (mCurrentMemberSubscription == null)
                                {
                                        return 0;
                                }
                                else
                                {
                                        // Same pattern as SubscriptionAmount: 0 without a current
                                        // subscription, otherwise the rounded ProRataAmount.
                                        return ConnectedUser.RoundMoneyNoRule(mCurrentMemberSubscription.ProRataAmount);
                                }
                        }
                }


                /// <summary>
                /// Get the optional extra amount to be paid for the subscription (in addition to Amount)
                /// </summary>
                public decimal SubscriptionOptionAmount
                {
                        get
                        {
                                if (mCurrentMemberSubscription == null)
                                {
                                        return 0;
                                }
                                else
                                {
                                        // Rounded OptionsAmount of the current subscription, or 0
                                        // when there is none.
                                        return ConnectedUser.RoundMoneyNoRule(mCurrentMemberSubscription.OptionsAmount);
                                }
                        }
                }


                /// <summary>
                /// Get the remainder of the amount outstanding
                /// </summary>
                public decimal SubscriptionRemainder
                {
                        get
                        {
                                if (mCurrentMemberSubscription == null)
                                {
                                        return 0;
                                }
                                else
                                {
                                        // Rounded Remainder of the current subscription, or 0 when
                                        // there is none.
                                        return ConnectedUser.RoundMoneyNoRule(mCurrentMemberSubscription.Remainder);
                                }
                        }
                }

                public string CheckInMessage
                {
                        get
                        {
                                return mCheckInMessage;
                        }
                        set
                        {
                                mCheckInMessage = value;
                        }
                }

                /// <summary>
                /// The setter is private, so only code inside Member can mark a check-in as coming
                /// through access.
                /// </summary>
                public bool CheckInViaAccess { get; private set; }

                /// <summary>
                /// Joins the lines from CheckInMultiMessage into one string. Each read re-runs that
                /// property, so it queries the database again. Lines are separated by
                /// Environment.NewLine, with no separator before the first line or after the last.
                /// For example, the lines "Gold: …" and "Card: …" become "Gold: …", a new line,
                /// then "Card: …".
                /// </summary>
                public string CheckInMultiMessageLine
                {
                        get
                        {

                                List<string> lst = CheckInMultiMessage;
                                string sSMessage = string.Empty;
                                foreach (string sMessage in lst)
                                {
                                        // Adding the separator only when text already exists keeps
                                        // a leading new line out of the result.
                                        if (sSMessage.Length > 0)
                                        {
                                                sSMessage += Environment.NewLine;
                                        }

                                        sSMessage += sMessage;
                                }

                                // When there are no lines, including when CheckInMultiMessage
                                // caught an error and returned an empty list, the single
                                // CheckInMessage is shown instead.
                                if (sSMessage == string.Empty)
                                {
                                        return CheckInMessage;
                                }
                                else
                                {
                                        return sSMessage;
                                }
                        }
                }

                /// <summary>
                /// Builds one status entry per subscription, turn card or cost row, for display.
                /// Entry types are 1 for subscriptions, 2 for turn cards and 3 for costs.
                /// Subscription rows are filtered by date so that an auto-extending subscription
                /// does not list every future period. Turn card rows are always listed. Cost rows
                /// are listed only while they have not ended.
                /// </summary>
                public List<MemberSubStatusResult> MemberSubscriptionList
                {
                        get
                        {
                                // Created outside the try block, so an exception partway through
                                // still returns the entries added before it.
                                List<MemberSubStatusResult> lstMSub = new List<MemberSubStatusResult>();
                                try {
                                        string sStatus = string.Empty;
                                        string sPeriodInfo = string.Empty;
                                        System.Globalization.CultureInfo _tcultureInfo = GetCultureInfo;
                                        // The loader is created on first use with this member's Id
                                        // and kept in the shared property. Later calls, and
                                        // CheckInMultiMessage, reuse it.
                                        if (MemberLoader == null)
                                        {
                                                MemberLoader = new MemberLoader(ConnectedUser, 0, Id, "");
                                        }
                                        DLMember.STMEMBERPAYDataTable MemberInfo = new DLMember.STMEMBERPAYDataTable();
                                        // Fills MemberInfo with every subscription row of the
                                        // member. Several rows can share a sub_id, one for each
                                        // period, which the loops below rely on.
                                        MemberLoader.GetAllSubscriptions(ref MemberInfo, Id);

                                        DLMember.STMEMBERPAYDataTable MemberInfoAct = new DLMember.STMEMBERPAYDataTable();
                                        // Only the sub_id values of the rows active on Now.Date
                                        // are used, to tell active subscriptions apart from ones
                                        // that exist only in the future.
                                        MemberLoader.GetActiveSubscriptions(ref MemberInfoAct, Now.Date, Id);
                                        HashSet<int> actSubs = new HashSet<int>();

                                        // Collecting the ids in a HashSet removes duplicates when
                                        // one subscription has several active rows, and makes the
                                        // Contains checks below cheap.
                                        foreach (var subRow in MemberInfoAct)
                                        {
                                                actSubs.Add(subRow.sub_id);
                                        }

                                        // Maps each sub_id to the earliest begin date after today.
                                        // Only non-cost subscriptions with no active row today are
                                        // included.
                                        Dictionary<int, DateTime> firstFutureSubBegin = new Dictionary<int, DateTime>();

                                        // For example, a subscription with no active row and
                                        // future periods starting in one month and in two months
                                        // keeps only the one-month date. A subscription that is
                                        // active today gets no entry, even if it has future
                                        // periods.
                                        foreach (DLMember.STMEMBERPAYRow subBegin in MemberInfo)
                                        {
                                                if (subBegin.sub_begin > DateTime.Today && subBegin.sub_type != (int)SubType.Cost && !actSubs.Contains(subBegin.sub_id))
                                                {
                                                        // Stores the date when the sub_id is not yet in the
                                                        // map, or when this row begins earlier than the
                                                        // stored date, so the minimum survives whatever
                                                        // order the rows arrive in.
                                                        if (!firstFutureSubBegin.TryGetValue(subBegin.sub_id, out var current) || current > subBegin.sub_begin)
                                                        {
                                                                firstFutureSubBegin[subBegin.sub_id] = subBegin.sub_begin;
                                                        }
                                                }
                                        }

                                        foreach (DLMember.STMEMBERPAYRow row in MemberInfo)
                                        {
                                                // Wraps the row so that description, remainder,
                                                // options and stop information come from
                                                // MemberSubscription rather than from the raw
                                                // columns.
                                                MemberSubscription _Membersub = new MemberSubscription(ConnectedUser, row, this);

                                                // These values are reset for each row so that a
                                                // previous row's status text, final date or stopped
                                                // flag cannot carry over into this entry.
                                                sStatus = string.Empty;
                                                sPeriodInfo = string.Empty;
                                                bool stopped = false;
                                                DateTime? finalDate = null;
                                                string sFrom;
                                                // The year is left out of the begin date only when
                                                // the begin year is the current year and the row
                                                // either has no end or ends in the current year. For
                                                // example, a period running from this year into next
                                                // year shows both dates with their years.
                                                if (row.sub_begin.Year == DateTime.Today.Year && (row.Issub_endNull() || row.sub_end.Year == DateTime.Today.Year))
                                                {
                                                        sFrom = row.sub_begin.ToString("d MMM", _tcultureInfo);
                                                }
                                                else
                                                {
                                                        sFrom = row.sub_begin.ToString("d MMM yyyy", _tcultureInfo);
                                                }

                                                // Open-ended rows get the no-end-date text, which
                                                // carries only the begin date.
                                                if (row.Issub_endNull())
                                                {
                                                        sStatus = Translate("msgSubStatusNoEndDate", sFrom, "", "");
                                                }
                                                else
                                                {
                                                        string sStop;
                                                        // The end date follows the same rule as the begin
                                                        // date, so both dates in one status text either show
                                                        // the year or both omit it.
                                                        if (row.sub_begin.Year == DateTime.Today.Year && row.sub_end.Year == DateTime.Today.Year)
                                                        {
                                                                sStop = row.sub_end.ToString("d MMM", _tcultureInfo);
                                                        }
                                                        else
                                                        {
                                                                sStop = row.sub_end.ToString("d MMM yyyy", _tcultureInfo);
                                                        }

                                                        // Auto-extending rows get a status text for the
                                                        // current period. The future variant is chosen when
                                                        // the period begins after Now.Date.
                                                        if (row.auto_extend)
                                                        {
                                                                sStatus = row.sub_begin > Now.Date ? Translate("msgCurrentSubPeriodFuture", sFrom, sStop, "") : Translate("msgCurrentSubPeriod", sFrom, sStop, "");

                                                                DLMember.STMEMBERPAYRow lastRow = row;
                                                                foreach (DLMember.STMEMBERPAYRow rowN in MemberInfo)
                                                                {
                                                                        if (rowN.sub_id == row.sub_id && 
                                                                            !rowN.Issub_endNull() && rowN.sub_end > lastRow.sub_end)
                                                                        {
                                                                                lastRow = rowN;
                                                                        }
                                                                }

                                                                // When Subscriptions.FinalEnddate returns a date,
                                                                // the period info announces that end date and
                                                                // stopped is set. The stopped flag later hides the
                                                                // stop option, because a final end has already been
                                                                // found.
                                                                finalDate = Subscriptions.FinalEnddate(_Membersub);
                                                                if (finalDate.HasValue)
                                                                {
                                                                        string sDate = finalDate.Value.ToString("d MMM yyyy", _tcultureInfo);
                                                                        sPeriodInfo = Translate("msgFoundAutoEndDate", sDate, "", "");
                                                                        stopped = true;
                                                                }
                                                        }
                                                        else
                                                        {
                                                                // Rows that do not auto-extend get the plain
                                                                // begin-to-end status text.
                                                                sStatus = Translate("msgSubStatus", sFrom, sStop, "");
                                                        }
                                                }


                                                // Subscription:
                                                if (row.sub_type == (int)SubType.Subscription)
                                                {
                                                        string sSubDescrNew = _Membersub.Subscription.CommercialDescription(LanguageId);
                                                        MemberSubStatusResult msgSubscription = new MemberSubStatusResult() {
                                                                Description = sSubDescrNew, Remainder = _Membersub.Remainder,
                                                                SubscriptionType = 1, TurnsLeftInfo = string.Empty
                                                        };
                                                        // Stop is offered only when MemberSubscription
                                                        // allows it and no final end date was found for this
                                                        // row above.
                                                        msgSubscription.ShowStop = _Membersub.ShowStop && !stopped;
                                                        msgSubscription.ShowSuspend = _Membersub.Subscription.MemberSuspend;
                                                        msgSubscription.Id = _Membersub.Id;
                                                        msgSubscription.EndDate = row.Issub_endNull() ? null : (DateTime?)row.sub_end;
                                                        msgSubscription.FinalEnddate = finalDate;
                                                        msgSubscription.BeginDate = _Membersub.BeginDate;
                                                        // The stop message is copied only when stop is
                                                        // offered. ShowStopError is true for every return
                                                        // code other than Success, so the interface can show
                                                        // the message as an error.
                                                        if (msgSubscription.ShowStop)
                                                        {
                                                                msgSubscription.ShowStopMessage = _Membersub.ShowStopMessage.Message;
                                                                msgSubscription.ShowStopError = _Membersub.ShowStopMessage.ReturnCode != ReturnCodes.Success;
                                                        }
                                                        // Options are copied into result objects only when
                                                        // there are any. Otherwise the Options property of
                                                        // the entry is not assigned.
                                                        if (_Membersub.Options.Count > 0)
                                                        {
                                                                List<MemberSubStatusOptionResult> msgOptions = new List<MemberSubStatusOptionResult>();
                                                                foreach (MemberOption m in _Membersub.Options)
                                                                {
                                                                        MemberSubStatusOptionResult msgOption = new MemberSubStatusOptionResult() { OptionDescription = m.Description, OptionId = m.OptionId, OptionsAmount = m.Amount };
                                                                        msgOptions.Add(msgOption);
                                                                }
                                                                msgSubscription.Options = msgOptions;
                                                        }


                                                        // Open-ended subscription rows are always added,
                                                        // whatever their begin date, with the no-end-date
                                                        // text as both status and first period line.
                                                        if (row.Issub_endNull())
                                                        {
                                                                sStatus = Translate("msgSubStatusNoEndDate", sFrom, "", "");
                                                                msgSubscription.PeriodInfo1 = sStatus;
                                                                msgSubscription.PeriodInfo2 = "";
                                                                msgSubscription.Status = sStatus;
                                                                lstMSub.Add(msgSubscription);
                                                        }
                                                        else
                                                        {
                                                                // A row with an end date is listed when any one of
                                                                // these holds. It began on or before today. It does
                                                                // not auto-extend. It is the only row loaded. It is
                                                                // the earliest future period of a subscription with
                                                                // no active row. Because && binds tighter than ||,
                                                                // the last two checks form one alternative. For
                                                                // example, an active auto-extending subscription
                                                                // with a period starting next month lists only its
                                                                // current row.
                                                                if (row.sub_begin <= DateTime.Today || (!row.auto_extend || MemberInfo.Rows.Count == 1)
                                                                    || firstFutureSubBegin.TryGetValue(row.sub_id, out var current) && current == row.sub_begin)
                                                                {
                                                                        msgSubscription.PeriodInfo1 = sStatus;
                                                                        msgSubscription.PeriodInfo2 = sPeriodInfo;
                                                                        msgSubscription.Status = sStatus;
                                                                        lstMSub.Add(msgSubscription);
                                                                }
                                                        }
                                                }
                                                else if (row.sub_type == (int)SubType.VisitsLimited)//turncard
                                                {
                                                        string sSubDescrNew = _Membersub.Subscription.CommercialDescription(LanguageId);
                                                        string sStats = string.Empty;
                                                        TurnCardType turnCardType = GetSubscription(row.sub_id).TurncardType;
                                                        bool isCredits = GetSubscription(row.sub_id).TurncardType == TurnCardType.Credits;
                                                        if (row.Ismax_visits_leftNull())
                                                        {  //dit kan gebeuren als iemand met een ander abo AUTOMATISCH door rollover diezelfde of een andere turnkaart krijgt
                                                                // A null count of visits left is treated as 0 in the
                                                                // loaded row, so TurnsLeft below never reads a null
                                                                // column.
                                                                row.max_visits_left = 0;
                                                        }

                                                        // For turn cards the Status shown is the
                                                        // MemberSubscription's own status description, while
                                                        // PeriodInfo1 keeps the date text built above.
                                                        sStats = _Membersub.GetStatusDescription;
                                                        MemberSubStatusResult msgSubscription = new MemberSubStatusResult() {
                                                                Description = sSubDescrNew, Remainder = _Membersub.Remainder,
                                                                PeriodInfo1 = sStatus, PeriodInfo2 = sPeriodInfo,
                                                                SubscriptionType = 2, TurnsLeft = row.max_visits_left,
                                                                TurnsLeftInfo = sStats
                                                        };
                                                        msgSubscription.ShowStop = _Membersub.ShowStop && !stopped;
                                                        msgSubscription.ShowSuspend = _Membersub.Subscription.MemberSuspend;
                                                        msgSubscription.Id = _Membersub.Id;
                                                        msgSubscription.EndDate = row.Issub_endNull() ? null : (DateTime?)row.sub_end;
                                                        msgSubscription.FinalEnddate = finalDate;
                                                        msgSubscription.Status = sStats;
                                                        msgSubscription.BeginDate = _Membersub.BeginDate;
                                                        if (msgSubscription.ShowStop)
                                                        {
                                                                msgSubscription.ShowStopMessage = _Membersub.ShowStopMessage.Message;
                                                                msgSubscription.ShowStopError = _Membersub.ShowStopMessage.ReturnCode != ReturnCodes.Success;
                                                        }

                                                        if (_Membersub.Options.Count > 0)
                                                        {
                                                                List<MemberSubStatusOptionResult> msgOptions = new List<MemberSubStatusOptionResult>();
                                                                foreach (MemberOption m in _Membersub.Options)
                                                                {
                                                                        MemberSubStatusOptionResult msgOption = new MemberSubStatusOptionResult() { OptionDescription = m.Description, OptionId = m.OptionId, OptionsAmount = m.Amount };
                                                                        msgOptions.Add(msgOption);
                                                                }
                                                                msgSubscription.Options = msgOptions;
                                                        }
                                                        lstMSub.Add(msgSubscription);
                                                }
                                        }

                                        // Costs are read separately as rows active on Now.Date for
                                        // MemberId. They are handled after all subscriptions and
                                        // turn cards, so cost entries come last in the list.
                                        DLMember.STMEMBERPAYDataTable MemberInfo3 = new DLMember.STMEMBERPAYDataTable();
                                        if (MemberLoader != null)
                                        {
                                                MemberLoader.GetActiveCosts(ref MemberInfo3, Now.Date, MemberId);

                                                foreach (DLMember.STMEMBERPAYRow row in MemberInfo3)
                                                {
                                                        // Only rows of type Cost are turned into entries,
                                                        // whatever else the query returns.
                                                        if (row.sub_type == (int)SubType.Cost) // Cost
                                                        {
                                                                MemberSubscription _Membersub = new MemberSubscription(ConnectedUser,
                                                                    row, this);

                                                                string sFrom;
                                                                // The cost loop keeps its own final date and stopped
                                                                // flag, so values from the subscription loop cannot
                                                                // affect cost entries.
                                                                bool stopped3 = false;
                                                                DateTime? finalDate3 = null;
                                                                sStatus = string.Empty;
                                                                sPeriodInfo = string.Empty;
                                                                // Date texts for costs follow the same year rule as
                                                                // for subscriptions: the year is shown unless both
                                                                // begin and end fall in the current year.
                                                                if (row.sub_begin.Year == DateTime.Today.Year && (row.Issub_endNull() || row.sub_end.Year == DateTime.Today.Year))
                                                                {
                                                                        sFrom = row.sub_begin.ToString("d MMM", _tcultureInfo);
                                                                }
                                                                else
                                                                {
                                                                        sFrom = row.sub_begin.ToString("d MMM yyyy", _tcultureInfo);
                                                                }

                                                                if (row.Issub_endNull())
                                                                {
                                                                        sStatus = Translate("msgSubStatusNoEndDate", sFrom, "", "");
                                                                }
                                                                else
                                                                {
                                                                        string sStop;
                                                                        if (row.sub_begin.Year == DateTime.Today.Year && row.sub_end.Year == DateTime.Today.Year)
                                                                        {
                                                                                sStop = row.sub_end.ToString("d MMM", _tcultureInfo);
                                                                        }
                                                                        else
                                                                        {
                                                                                sStop = row.sub_end.ToString("d MMM yyyy", _tcultureInfo);
                                                                        }

                                                                        if (row.auto_extend)
                                                                        {
                                                                                sStatus = row.sub_begin > Now.Date ? Translate("msgCurrentSubPeriodFuture", sFrom, sStop, "") : Translate("msgCurrentSubPeriod", sFrom, sStop, "");


                                                                                DLMember.STMEMBERPAYRow lastRow = row;
                                                                                foreach (DLMember.STMEMBERPAYRow rowN in MemberInfo)
                                                                                {
                                                                                        if (rowN.sub_id == row.sub_id 
                                                                                            && !rowN.Issub_endNull() 
                                                                                            && rowN.sub_end > lastRow.sub_end)
                                                                                        {
                                                                                                lastRow = rowN;
                                                                                        }
                                                                                }
                                                                                // A found final end date again adds the auto-end
                                                                                // period text and suppresses the stop option for
                                                                                // this cost entry.
                                                                                finalDate3 = Subscriptions.FinalEnddate(_Membersub);
                                                                                if (finalDate3.HasValue)
                                                                                {
                                                                                        sPeriodInfo = Translate("msgFoundAutoEndDate", finalDate3.Value, "", "");
                                                                                        stopped3 = true;
                                                                                }
                                                                        }
                                                                        else
                                                                        {
                                                                                sStatus = Translate("msgSubStatus", sFrom, sStop, "");
                                                                        }
                                                                }

                                                                {
                                                                        // The inner block scopes the description and the
                                                                        // entry to this cost row.
                                                                        string sSubDescrNew = _Membersub.Subscription.CommercialDescription(LanguageId);

                                                                        // Cost rows are listed only when open-ended or when
                                                                        // their end date is today or later. The comparison
                                                                        // uses DateTime.Now.Date here.
                                                                        if (row.Issub_endNull() || row.sub_end >= DateTime.Now.Date)
                                                                        {
                                                                                // Costs become entries of type 3, carrying the date
                                                                                // texts built above and no turns information.
                                                                                MemberSubStatusResult msgSubscription = new MemberSubStatusResult() {
                                                                                        Description = sSubDescrNew,
                                                                                        Remainder = _Membersub.Remainder, PeriodInfo1 = sStatus,
                                                                                        PeriodInfo2 = sPeriodInfo,
                                                                                        SubscriptionType = 3, TurnsLeftInfo = string.Empty
                                                                                };
                                                                                msgSubscription.ShowStop = _Membersub.ShowStop && !stopped3;
                                                                                msgSubscription.ShowSuspend = _Membersub.Subscription.MemberSuspend;
                                                                                msgSubscription.Id = _Membersub.Id;
                                                                                msgSubscription.EndDate = row.Issub_endNull() ? null : (DateTime?)row.sub_end;
                                                                                msgSubscription.FinalEnddate = finalDate3;
                                                                                msgSubscription.BeginDate = _Membersub.BeginDate;
                                                                                if (msgSubscription.ShowStop)
                                                                                {
                                                                                        msgSubscription.ShowStopMessage = _Membersub.ShowStopMessage.Message;
                                                                                        msgSubscription.ShowStopError = _Membersub.ShowStopMessage.ReturnCode != ReturnCodes.Success;
                                                                                }

                                                                                if (_Membersub.Options.Count > 0)
                                                                                {
                                                                                        List<MemberSubStatusOptionResult> msgOptions = new List<MemberSubStatusOptionResult>();
                                                                                        foreach (MemberOption m in _Membersub.Options)
                                                                                        {
                                                                                                MemberSubStatusOptionResult msgOption = new MemberSubStatusOptionResult()
                                                                                                {
                                                                                                        OptionDescription = m.Description,
                                                                                                        OptionId = m.OptionId,
                                                                                                        OptionsAmount = m.Amount
                                                                                                };
                                                                                                msgOptions.Add(msgOption);
                                                                                        }
                                                                                        msgSubscription.Options = msgOptions;
                                                                                }
                                                                                lstMSub.Add(msgSubscription);
                                                                        }
                                                                }
                                                        }
                                                }
                                        }
                                }
                                catch (Exception ex)
                                {
                                        // Errors are logged under this property's name, and the
                                        // list returned below may then hold only the entries built
                                        // before the failure.
                                        InsertLoggingError(ex, true, "MemberSubscriptionList", "");
                                }
                                return lstMSub;
                        }
                }

                /// <summary>
                /// Culture for the member's LanguageId, used when formatting dates so that month
                /// names appear in the member's language.
                /// </summary>
                public System.Globalization.CultureInfo GetCultureInfo
                {
                        get
                        {
                                return base.GetCultureInfo(LanguageId);
                        }
                }

                /// <summary>
                /// Builds one translated text line for each relevant subscription, turn card or
                /// active cost, for the check-in screen. Any exception is logged and gives an empty
                /// list, which makes CheckInMultiMessageLine fall back to CheckInMessage.
                /// </summary>
                public List<string> CheckInMultiMessage
                {
                        get
                        {
                                try
                                {

                                        List<string> lstMessages = new List<string>();
                                        string sMessage = string.Empty;
                                        System.Globalization.CultureInfo _tcultureInfo = GetCultureInfo;
                                        // The translated word for "always" is fetched once and
                                        // reused for every open-ended turn card line.
                                        string sAlways = Translate("lblAlways");
                                        // Same lazy creation as in MemberSubscriptionList, but
                                        // keyed with MemberId. Whichever property runs first
                                        // decides the loader that both then share.
                                        if (MemberLoader == null)
                                        {
                                                MemberLoader = new MemberLoader(ConnectedUser, 0, MemberId, "");
                                        }
                                        DLMember.STMEMBERPAYDataTable MemberInfo = new DLMember.STMEMBERPAYDataTable();
                                        MemberLoader.GetAllSubscriptions(ref MemberInfo, MemberId);
                                        DLMember.STMEMBERPAYDataTable MemberInfoAct = new DLMember.STMEMBERPAYDataTable();
                                        // Only the number of active rows matters here. It decides
                                        // whether an upcoming subscription should be announced.
                                        MemberLoader.GetActiveSubscriptions(ref MemberInfoAct, Now.Date, Id);

                                        bool bhasActiveSubs = MemberInfoAct.Count > 0;
                                        DateTime? dtNextSubBegin = null;
                                        // Only when nothing is active, this finds the single
                                        // earliest future begin date over all non-cost rows,
                                        // across subscriptions. This differs from the
                                        // per-subscription map in MemberSubscriptionList. For
                                        // example, with no active rows and futures starting in one
                                        // week and in one month, only the one-week row qualifies
                                        // below.
                                        if (!bhasActiveSubs)
                                        {
                                                foreach (DLMember.STMEMBERPAYRow row in MemberInfo)
                                                {
                                                        if (row.sub_begin > DateTime.Today && row.sub_type != (int)SubType.Cost)  // Cost
                                                        {
                                                                if (!dtNextSubBegin.HasValue)
                                                                {
                                                                        dtNextSubBegin = row.sub_begin;
                                                                }
                                                                else if (dtNextSubBegin.Value > row.sub_begin)
                                                                {
                                                                        dtNextSubBegin = row.sub_begin;
                                                                }
                                                        }
                                                }
                                        }


                                        // Every line starts with the subscription's commercial
                                        // description and a colon. Rows of types other than
                                        // Subscription and VisitsLimited produce no line in this
                                        // loop.
                                        foreach (DLMember.STMEMBERPAYRow row in MemberInfo)
                                        {
                                                sMessage = GetSubscription(row.sub_id).CommercialDescription(LanguageId) + ": ";
                                                if (row.sub_type == (int)SubType.Subscription)
                                                {// Subscription:

                                                        // Open-ended subscriptions always get the
                                                        // always-valid text, whatever their begin date.
                                                        if (row.Issub_endNull())
                                                        {
                                                                sMessage += Translate("msgSubAlwaysValid");
                                                                lstMessages.Add(sMessage);
                                                        }
                                                        else
                                                        {
                                                                // A dated subscription row gets a line when it has
                                                                // begun, when it is the only row loaded, or when it
                                                                // starts on the earliest upcoming date found above.
                                                                // Later future periods are therefore left out.
                                                                if (row.sub_begin <= DateTime.Today || MemberInfo.Rows.Count == 1 || (dtNextSubBegin.HasValue && dtNextSubBegin.Value == row.sub_begin))
                                                                {
                                                                        // Days from today to the end date. The value is
                                                                        // negative for a period that has already ended. It
                                                                        // fills the first placeholder of the until-text and
                                                                        // the date fills the second.
                                                                        TimeSpan t = row.sub_end.Date.Subtract(DateTime.Today);
                                                                        string sendTxt = Translate("msgSubValidUntil");
                                                                        // An auto-extending subscription with no auto_end
                                                                        // shows the ongoing text instead of any date or day
                                                                        // count.
                                                                        if (row.auto_extend && row.Isauto_endNull())
                                                                        {
                                                                                sMessage += Translate("msgSubOngoingValid");
                                                                        }
                                                                        else
                                                                        {
                                                                                string endDate;
                                                                                // When an auto_end later than sub_end is set, both
                                                                                // the shown date and the day count move to auto_end.
                                                                                // For example, a period ending in 10 days with an
                                                                                // auto_end in 40 days reads 40 days and the auto_end
                                                                                // date.
                                                                                if (row.auto_extend && !row.Isauto_endNull() && row.auto_end > row.sub_end)
                                                                                {
                                                                                        endDate = row.auto_end.ToString("d MMMM yyyy", _tcultureInfo);
                                                                                        t = row.auto_end.Date.Subtract(DateTime.Today);
                                                                                }
                                                                                else
                                                                                {
                                                                                        endDate = row.sub_end.ToString("d MMMM yyyy", _tcultureInfo);
                                                                                }
                                                                                sMessage += string.Format(sendTxt, t.TotalDays, endDate);
                                                                        }
                                                                        // A subscription that has not yet begun also gets
                                                                        // its start date in parentheses, after the validity
                                                                        // text.
                                                                        if (row.sub_begin > DateTime.Today)
                                                                        {
                                                                                sMessage += " (" + Translate("OPFROM") + " " + row.sub_begin.ToString("d MMMM yyyy", _tcultureInfo) + ")";
                                                                        }
                                                                        lstMessages.Add(sMessage);
                                                                }
                                                        }
                                                }
                                                else
                                                    if (row.sub_type == (int)SubType.VisitsLimited) //turncard
                                                {
                                                        TurnCardType turnCardType = GetSubscription(row.sub_id).TurncardType;
                                                        bool isCredits = GetSubscription(row.sub_id).TurncardType == TurnCardType.Credits;
                                                        // Whether the turn card counts credits or visits
                                                        // picks the wording used for every message about it.
                                                        string sCardLeftMessage = isCredits ? Translate("msgCreditsLeft") : Translate("msgVisitsLeft");
                                                        if (row.Ismax_visits_leftNull())
                                                        {  //dit kan gebeuren als iemand met een ander abo AUTOMATISCH door rollover diezelfde of een andere turnkaart krijgt
                                                                row.max_visits_left = 0;
                                                        }

                                                        // A count of zero, including one that was null and
                                                        // set to zero just above, gives the no-credits or
                                                        // no-visits text without any date.
                                                        if (row.max_visits_left == 0)
                                                        {
                                                                sMessage += isCredits ? Translate("msgNoCreditsLeft") : Translate("msgNoVisitsLeft");
                                                        }
                                                        else
                                                        {
                                                                // Open-ended cards show the remaining count with the
                                                                // translated "always" in parentheses in place of a
                                                                // date.
                                                                if (row.Issub_endNull())
                                                                {
                                                                        sMessage += string.Format(sCardLeftMessage, row.max_visits_left, "(" + sAlways + ")");
                                                                }
                                                                else
                                                                {
                                                                        // bestaande tot datum
                                                                        if (row.sub_begin > DateTime.Today)
                                                                        {
                                                                                // A card that has not yet begun shows only its start
                                                                                // date, without the remaining count.
                                                                                sMessage += " " + Translate("OPFROM") + " " + row.sub_begin.ToString("d MMMM yyyy", _tcultureInfo);
                                                                        }
                                                                        else if (row.sub_end.Date < DateTime.Today)
                                                                        {
                                                                                sMessage += string.Format(sCardLeftMessage, row.max_visits_left, "(" + sAlways + ")");
                                                                        }
                                                                        else
                                                                        {
                                                                                // A current card with an end date shows the
                                                                                // remaining count and the end date written out with
                                                                                // the full month name.
                                                                                string endDate = row.sub_end.ToString("d MMMM yyyy", _tcultureInfo);
                                                                                sMessage += string.Format(sCardLeftMessage, row.max_visits_left, endDate);
                                                                        }
                                                                }
                                                        }
                                                        // Turn card lines are always added, whatever the
                                                        // dates, unlike dated subscription lines.
                                                        lstMessages.Add(sMessage);
                                                }
                                        }

                                        DLMember.STMEMBERPAYDataTable MemberInfo3 = new DLMember.STMEMBERPAYDataTable();
                                        if (MemberLoader != null)
                                        {
                                                // Active costs for Now.Date are appended after the
                                                // subscription and turn card lines.
                                                MemberLoader.GetActiveCosts(ref MemberInfo3, Now.Date, MemberId);

                                                foreach (DLMember.STMEMBERPAYRow row in MemberInfo3)
                                                {
                                                        if (row.sub_type == (int)SubType.Cost) // Cost
                                                        {
                                                                sMessage = GetSubscription(row.sub_id).CommercialDescription(LanguageId) + ": ";
                                                                // Only cost rows with an end date of today or later
                                                                // produce a line here, so open-ended costs are not
                                                                // listed in this text.
                                                                if (!row.Issub_endNull() && row.sub_end >= DateTime.Now.Date)
                                                                {
                                                                        TimeSpan t = row.sub_end.Date.Subtract(DateTime.Today);
                                                                        string sendTxt = Translate("msgSubValidUntil");
                                                                        // Cost lines use the same ongoing, auto_end and
                                                                        // day-count rules as the subscription lines above.
                                                                        if (row.auto_extend && row.Isauto_endNull())
                                                                        {
                                                                                sMessage += Translate("msgSubOngoingValid");
                                                                        }
                                                                        else
                                                                        {
                                                                                string endDate;
                                                                                if (row.auto_extend && !row.Isauto_endNull() && row.auto_end > row.sub_end)
                                                                                {
                                                                                        endDate = row.auto_end.ToString("d MMMM yyyy", _tcultureInfo);
                                                                                        t = row.auto_end.Date.Subtract(DateTime.Today);
                                                                                }
                                                                                else
                                                                                {
                                                                                        endDate = row.sub_end.ToString("d MMMM yyyy", _tcultureInfo);
                                                                                }
                                                                                sMessage += string.Format(sendTxt, t.TotalDays, endDate);
                                                                        }
                                                                        // Costs that start after today also show their start
                                                                        // date in parentheses.
                                                                        if (row.sub_begin > DateTime.Today)
                                                                        {
                                                                                sMessage += " (" + Translate("OPFROM") + " " + row.sub_begin.ToString("d MMMM yyyy", _tcultureInfo) + ")";
                                                                        }
                                                                        lstMessages.Add(sMessage);
                                                                }
                                                        }
                                                }
                                        }
                                        return lstMessages;
                                }
                                catch (Exception ex)
                                {
                                        // The failure is logged under this property's name and an
                                        // empty list is returned, so callers never receive a
                                        // partial message list.
                                        InsertLoggingError(ex, true, "CheckInMultiMessage", "");
                                        return new List<string>();
                                }
                        }
                }

                /// <summary>
                /// Read-only view of mCheckInColor, which is assigned elsewhere in Member.
                /// </summary>
                public Color CheckInColor
                {
                        get
                        {
                                return mCheckInColor;
                        }
                }

                public string CheckInColorHtml
                {
                        get
                        {
                                // ColorTranslator.ToHtml gives a colour name for named colours and
                                // a #RRGGBB string for others, ready for HTML markup.
                                return ColorTranslator.ToHtml(CheckInColor);
                        }
                }

                /// <summary>
                /// Reads trim surrounding spaces and turn a null column into an empty string.
                /// Writes are cut to 50 characters by BusinessObject.Truncate and change only the
                /// in-memory row.
                /// </summary>
                public string City
                {
                        get
                        {
                                if (!_row.IscityNull())
                                {
                                        return _row.city.Trim();
                                }
                                else
                                {
                                        return string.Empty;
                                }
                        }
                        set
                        {
                                _row.city = BusinessObject.Truncate(value, 50);
                        }
                }

                /// <summary>
                /// The street column, with the same trim-on-read, empty-on-null and 50-character
                /// truncation on write as City.
                /// </summary>
                public string AddressLine
                {
                        get
                        {
                                if (!_row.IsstreetNull())
                                {
                                        return _row.street.Trim();
                                }
                                else
                                {
                                        return string.Empty;
                                }
                        }
                        set
                        {
                                _row.street = BusinessObject.Truncate(value, 50);
                        }
                }

                /// <summary>
                /// The zip column, handled the same way as City: trimmed on read, empty when null,
                /// cut to 50 characters on write.
                /// </summary>
                public string Zip
                {
                        get
                        {
                                if (!_row.IszipNull())
                                {
                                        return _row.zip.Trim();
                                }
                                else
                                {
                                        return string.Empty;
                                }
                        }
                        set
                        {
                                _row.zip = BusinessObject.Truncate(value, 50);
                        }
                }

                /// <summary>
                /// The mobile number column, trimmed on read, empty when null, cut to 50 characters
                /// on write. Unlike MobileNumberValidated, the setter does not write to the
                /// database.
                /// </summary>
                public string MobileNumber
                {
                        get
                        {
                                if (!_row.Ismobile_nbrNull())
                                {
                                        return _row.mobile_nbr.Trim();
                                }
                                else
                                {
                                        return string.Empty;
                                }
                        }
                        set
                        {
                                _row.mobile_nbr = BusinessObject.Truncate(value, 50);
                        }
                }
                /// <summary>
                /// Unlike the contact setters, this setter writes to the database immediately
                /// through ConnectedUser.WithConnection. Null clears the column. Any other value is
                /// stored in the row, while the database call receives Now rather than the given
                /// value.
                /// </summary>
                public DateTime? MobileNumberValidated
                {
                        get
                        {
                                if (!_row.Ismobile_validatedNull())
                                {
                                        return _row.mobile_validated;
                                }
                                else
                                {
                                        return null;
                                }
                        }
                        set
                        {
                                if (value == null)
                                {
                                        _row.Setmobile_validatedNull();
                                        ConnectedUser.WithConnection<int>(cn => Drabezo.TorveNo.DataLayer.DLMembers.UpdateMobileValidated(cn, null, MemberId));
                                }
                                else
                                {
                                        _row.mobile_validated = (DateTime)value;
                                        ConnectedUser.WithConnection<int>(cn => Drabezo.TorveNo.DataLayer.DLMembers.UpdateMobileValidated(cn, Now, MemberId));
                                }
                        }
                }

                /// <summary>
                /// Returns the email address normalised for use. A set of accented letters is
                /// replaced with their plain letters and the text is trimmed. Then only characters
                /// with codes 33 to 255 are kept, which removes every space, tab or control
                /// character, including ones inside the text. A null column gives an empty string.
                /// </summary>
                public string EmailAddress
                {
                        get
                        {
                                string sBackString = _row.Isemail_addressNull() ? string.Empty : _row.email_address;
                                sBackString = sBackString.Replace("é", "e").Replace("è", "e").Replace("á", "a").Replace("à", "a").Replace("ë", "e").Replace("ê", "e")
                                                .Replace("ù", "u").Replace("ï", "i").Replace("ç", "c").Replace("ö", "o").Replace("ä", "a").Replace("ü", "u").Replace("ô", "o")
                                                .Replace("î", "i").Replace("ñ", "n").Replace("Ü", "U").Replace("Ö", "O").Replace("Ï", "I").Replace("õ", "o").Replace("â", "a")
                                                .Replace("i̎", "i").Replace("ñ", "n").Trim();
                                // The result is rebuilt one character at a time from the array, so
                                // each character can be tested before it is kept.
                                char[] charArray = sBackString.ToCharArray();
                                sBackString = string.Empty;
                                foreach (char sitem in charArray)
                                {
                                        // The check below 256 runs first so that Convert.ToByte,
                                        // which throws on values above 255, is reached only for
                                        // characters that fit in a byte. Values of 32 and below,
                                        // such as space, are dropped.
                                        if (sitem < 256 && Convert.ToByte(sitem) > 32)
                                        {
                                                sBackString = sBackString + Convert.ToString(sitem);
                                        }
                                }
                                return sBackString;
                        }

                        // The setter keeps only characters with codes 33 to 255, like the getter,
                        // but does no accent replacement. Accented letters below 256 are therefore
                        // stored as given and are replaced only when read through EmailAddress.
                        set
                        {
                                char[] charArray = value.ToCharArray();
                                value = string.Empty;
                                foreach (char sitem in charArray)
                                {
                                        if (sitem < 256 && Convert.ToByte(sitem) > 32)
                                        {
                                                value = value + Convert.ToString(sitem);
                                        }
                                }
                                _row.email_address = value;
                        }
                }
                /// <summary>
                /// Gives the raw email column without accent replacement, trimming or character
                /// filtering, or an empty string when the column is null.
                /// </summary>
                public string EmailAddressOrginal
                {
                        get
                        {
                                if (!_row.Isemail_addressNull())
                                {
                                        return _row.email_address;
                                }
                                else
                                {
                                        return string.Empty;
                                }
                        }
                }

                #endregion
        }

}
