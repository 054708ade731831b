using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using System.Windows.Interop;
using Drabezo.TorveNo.DataLayer;

namespace TorveNo
{
    public partial class MemberViewModel
    {
        /// <summary>
        /// Undoes the unsaved suspension, or deletes the selected one after
        /// confirmation. A shift with a linked line asks whether to revert its
        /// free line; one with paylines asks whether to revert them; otherwise
        /// the current subscription's end date may be moved back by the
        /// suspension's length. The member is reloaded afterwards.
        /// </summary>
        public void DeleteOrUndoSuspend()
        {
            if (_suspAdd)
            {
                // Undoing an unsaved add touches nothing stored: the flags are reset and the saved
                // suspensions are read back, so the half-filled row disappears.
                _suspAdd = false;
                _suspForSeq = 0;
                _suspChanged = false;
                LoadSuspends();
                RaiseSuspendState();
                return;
            }

            MemberSuspendRowVm row = _suspRow;
            if (row == null)
            {
                Warn?.Invoke(T.Get("msgSelectRow"));
                return;
            }
            // A missing Ask handler counts as "no", so nothing is deleted without an explicit
            // confirmation.
            if (!(Ask?.Invoke(T.Get("msgAskRemoveSuspension")) ?? false))
                return;

            Drabezo.TorveNo.BusinessLayer.MemberSuspension susp = row.Suspension;
            try
            {
                if (susp.ProcessType == Drabezo.TorveNo.BusinessLayer.SuspendProcessType.AskExtend
                    && susp.PaySequence != null)
                {
                    Drabezo.TorveNo.BusinessLayer.MemberSubscription target = null;
                    // A line that can no longer be loaded for the stored sequence leaves target
                    // null, and the shift is then deleted without asking about a free line.
                    try { target = new Drabezo.TorveNo.BusinessLayer.MemberSubscription(_user, susp.PaySequence.Value, _member); }
                    catch { }

                    if (target == null)
                        susp.Delete(Emp, false);
                    else
                    {
                        // The free line's end date may be open; it is then passed as an empty
                        // string.
                        bool revertFree = Ask?.Invoke(T.Get("msgDeleteSuspensionAskRevertFreeLine",
                            target.BeginDate.ToShortDateString(), target.EndDate?.ToShortDateString() ?? "", "")) ?? false;
                        susp.Delete(Emp, revertFree);
                    }
                }
                else if (susp.HasPaylines)
                {
                    // The plural form follows the number of paylines, e.g. 1 payline takes the
                    // singular text, 3 the plural.
                    bool revert = Ask?.Invoke(Drabezo.TorveNo.BusinessLayer.ClubUtilities.ResolvePlural(
                        T.Get("msgDeleteSuspensionAskRevert", susp.PayLines().Count.ToString(), "", ""), susp.PayLines().Count)) ?? false;
                    susp.Delete(Emp, revert);
                }
                else
                {
                    Drabezo.TorveNo.BusinessLayer.MemberSubscription cur = PickSubscription();
                    // The end date is only moved back when the subscription type asks for it, the
                    // line has an end date and the suspension has a length. For example an end
                    // date of 30 June and a 14-day suspension gives 16 June.
                    if (cur?.Subscription != null && cur.Subscription.SuspendAskExtend
                        && cur.EndDate != null && susp.DurationDays != 0
                        && (Ask?.Invoke(Drabezo.TorveNo.BusinessLayer.ClubUtilities.ResolvePlural(
                            T.Get("msgSuspensionExtendSub", SubDescription(cur),
                                cur.EndDate.Value.ToLongDateString(), (-susp.DurationDays).ToString()),
                            -susp.DurationDays)) ?? false))
                    {
                        _member.Subscriptions.UpdateEndDate(cur.Id,
                            cur.EndDate.Value.AddDays(-susp.DurationDays), EmpName, ClubId, true);
                    }
                    // Without paylines or a linked line there is never anything to revert, so
                    // false is passed.
                    susp.Delete(Emp, false);
                }
            }
            catch (Exception exc)
            {
                Warn?.Invoke(exc.Message);
            }

            _suspChanged = false;
            // The member is reloaded even when the delete threw, so the screen never keeps showing
            // a suspension whose state is unknown.
            ReloadMember(0);
        }

        /// <summary>
        /// Asks to save a changed suspension; declining drops the change
        /// (and the unsaved row, if one was being added).
        /// </summary>
        public bool CheckChangedSuspends()
        {
            // Nothing to ask when nothing changed, or when suspensions cannot be edited at all;
            // the caller may go on.
            if (!_suspChanged || !SuspendsEnabled)
                return true;

            if (Ask?.Invoke(T.Get("msgSaveChanges")) ?? false)
                return SaveSuspend();

            // Declining drops the change; an unsaved added row is also dropped by reading the
            // stored suspensions again.
            _suspChanged = false;
            if (_suspAdd)
            {
                _suspAdd = false;
                _suspForSeq = 0;
                LoadSuspends();
            }
            RaiseSuspendState();
            return true;
        }

        #region Subscriptions and payments

        /// <summary>
        /// The card captions, each with the number of lines of its kind.
        /// </summary>
        public string SubsCaption { get { return T.Or("lblMpSubscriptions", "Abonnementen") + string.Format(" ({0})", _subCounts[1]); } }
        /// <summary>
        /// The badge counts are indexed by the kind's number: 1 subscriptions, 2 turn cards, 3
        /// other lines.
        /// </summary>
        public string TurnCardsCaption { get { return T.Or("lblMpTurnCards", "Beurtenkaarten") + string.Format(" ({0})", _subCounts[2]); } }
        public string OthersCaption { get { return T.Or("lblMpOtherLines", "Andere") + string.Format(" ({0})", _subCounts[3]); } }
        public string ContractsCaption { get { return T.Or("lblMpContracts", "Contracten") + string.Format(" ({0})", _contractCount); } }

        /// <summary>
        /// The center block's message title when there are no lines of the
        /// shown kind, or no contracts in the contracts view.
        /// </summary>
        public string SubsEmptyTitle
        {
            get
            {
                if (_subContracts)
                    return T.Or("lblNoContractsTitle", "Geen contracten");
                if (_subType == Drabezo.TorveNo.BusinessLayer.SubType.VisitsLimited)
                    return T.Or("lblNoTurnCardsTitle", "Geen beurtenkaarten");
                if (_subType == Drabezo.TorveNo.BusinessLayer.SubType.Cost)
                    return T.Or("lblNoOtherLinesTitle", "Geen andere lijnen");
                return T.Or("lblNoSubscriptionsTitle", "Geen abonnementen");
            }
        }

        public string SubsEmptyText
        {
            get
            {
                return _subContracts
                    ? T.Or("lblNoContractsText", "Er zijn nog geen ondertekende contracten voor dit lid.")
                    : T.Or("lblNoSubLinesText", "Er zijn nog geen lijnen van deze soort voor dit lid.");
            }
        }

        /// <summary>True while the payments pane should be visible (a line
        /// exists to watch).</summary>
        public bool HasPaymentsPane { get { return SubRows.Count > 0; } }

        /// <summary>The payments pane's watermark, depending on whether a line
        /// is selected.</summary>
        public string PaymentsEmptyText
        {
            get
            {
                return _subRow != null
                    ? T.Or("lblNoPaymentsForLine", "Er zijn nog geen betalingen voor deze lijn.")
                    : T.Or("lblChooseLineForPayments", "Kies hierboven een lijn om haar betalingen te zien.");
            }
        }

        /// <summary>Which kind of line the body shows (the cards above it read 1-2-3, contracts 4).</summary>
        public bool IsSubFilter1 { get { return !IsSuspendsShown && !_subContracts && _subType == Drabezo.TorveNo.BusinessLayer.SubType.Subscription; } set { if (value) ChangeSubView(Drabezo.TorveNo.BusinessLayer.SubType.Subscription, false); } }
        public bool IsSubFilter2 { get { return !IsSuspendsShown && !_subContracts && _subType == Drabezo.TorveNo.BusinessLayer.SubType.VisitsLimited; } set { if (value) ChangeSubView(Drabezo.TorveNo.BusinessLayer.SubType.VisitsLimited, false); } }
        public bool IsSubFilter3 { get { return !IsSuspendsShown && !_subContracts && _subType == Drabezo.TorveNo.BusinessLayer.SubType.Cost; } set { if (value) ChangeSubView(Drabezo.TorveNo.BusinessLayer.SubType.Cost, false); } }
        /// <summary>
        /// The contracts view keeps the current kind; it only switches the contracts flag on.
        /// </summary>
        public bool IsSubFilter4 { get { return !IsSuspendsShown && _subContracts; } set { if (value) ChangeSubView(_subType, true); } }
        public bool IsSubFilterOn(int aFilter)
        {
            // Any number outside 1 to 4 is never on.
            return aFilter == 1 ? IsSubFilter1 : aFilter == 2 ? IsSubFilter2 : aFilter == 3 ? IsSubFilter3 : aFilter == 4 && IsSubFilter4;
        }
        public void ChooseSubFilter(int aFilter)
        {
            if (aFilter == 1) IsSubFilter1 = true;
            else if (aFilter == 2) IsSubFilter2 = true;
            else if (aFilter == 3) IsSubFilter3 = true;
            else if (aFilter == 4) IsSubFilter4 = true;
            // Raised even when the view did not change, so a card that was clicked but not taken
            // shows as unchecked again.
            RaiseSubFilters();
        }

        private void ChangeSubView(Drabezo.TorveNo.BusinessLayer.SubType aType, bool aContracts)
        {
            // Choosing the view already shown does nothing, so the unsaved-changes question is not
            // asked again.
            if (_subType == aType && _subContracts == aContracts)
                return;
            if (!CheckChangedSubs())
                return;
            // An unsaved new line cannot move to another kind, so it is dropped along with its
            // change flag.
            if (_subAdd)
            {
                _subAdd = false;
                _subChanged = false;
            }
            _subType = aType;
            _subContracts = aContracts;
            RaiseSubFilters();
            // Without a member only the card state changes; there are no lines to fill.
            if (_member != null)
                FillSubs();
        }

        /// <summary>The cards and the center block read these.</summary>
        private void RaiseSubFilters()
        {
            OnPropertyChanged("IsSubFilter1");
            OnPropertyChanged("IsSubFilter2");
            OnPropertyChanged("IsSubFilter3");
            OnPropertyChanged("IsSubFilter4");
            OnPropertyChanged("SubsEmptyTitle");
            OnPropertyChanged("SubsEmptyText");
            OnPropertyChanged("HasPaymentsPane");
            OnPropertyChanged("ShowPaymentsGrid");
            OnPropertyChanged("AddSubText");
        }

        private void LoadSubs()
        {
            _member.Subscriptions.Refresh();
            // Counts of the three kinds for the card badges. A count failure
            // leaves zeros.
            for (int lType = 1; lType <= 3; lType++)
            {
                // The kind number is cast straight to SubType, so the loop depends on 1 to 3
                // matching those values.
                try { _subCounts[lType] = _member.Subscriptions.Count((Drabezo.TorveNo.BusinessLayer.SubType)lType); }
                catch { _subCounts[lType] = 0; }
            }
            // The number of contracts: the lines bound to one, counted by
            // their contract.
            try { _contractCount = _member.Subscriptions.ItemsFilter(Drabezo.TorveNo.BusinessLayer.SubType.stNone).Where(s => s.ContractId > 0).Select(s => s.ContractId).Distinct().Count(); }
            catch { _contractCount = 0; }
            OnPropertyChanged("SubsCaption");
            OnPropertyChanged("TurnCardsCaption");
            OnPropertyChanged("OthersCaption");
            OnPropertyChanged("ContractsCaption");
            // A member switch follows that member's current line; otherwise
            // the kind being read is kept.
            if (!ReferenceEquals(_subKeepKindFor, _member))
                AutoSwitchSubKind();
            // The keep-kind marker applies to one load only; it is cleared here so the next load
            // of another member switches kinds again.
            _subKeepKindFor = null;
            FillSubs();
        }

        private MemberSubRowVm BuildSubRow(Drabezo.TorveNo.BusinessLayer.MemberSubscription s, Dictionary<int, string> aPayNames)
        {
            string lTypeName;
            try { lTypeName = s.Subscription?.Description ?? string.Empty; } catch { lTypeName = string.Empty; }

            var pSt2 = s._row;
            return new MemberSubRowVm
            {
                LineType = pSt2.Ispay_typeNull() ? 0 : pSt2.pay_type,
                Line = s,                            // the line, for the editor
                PaySequence = s.Id,
                SubscriptionId = s.SubscriptionId,
                ContractId = s.ContractId,
                Amount = s.SubscriptionAmount,
                ProRata = s.ProRataAmount,
                Remainder = s.Remainder,
                PayMethodId = s.PayMethodId,
                PayMethod = aPayNames.TryGetValue(s.PayMethodId, out string p) ? p : string.Empty,
                CreatedOn = s.CreatedOn,
                Type = lTypeName,
                Begin = s.BeginDate,
                End = s.EndDate,
                MaxVisits = s.MaxVisits,
                VisitsLeft = s.MaxVisitsLeft,
                LastModifiedOn = s.LastModifiedOn,
                Employee = s.Employee,
                AutoExtend = s.AutoExtend,
                AutoEnd = s.AutoEndDate,
                Note = s.Note,
                Reference = s.Reference,
                Discount = pSt2.Isaction_discountNull() ? (decimal?)null : pSt2.action_discount,
                Options = pSt2.Isoptions_amountNull() ? 0 : pSt2.options_amount,
                ActionId = pSt2.Isaction_idNull() ? 0 : pSt2.action_id,
                Today = SafeNow()
            };
        }

        private void FillSubs()
        {
            // While the grid is rebuilt the sync flag keeps selection changes and edits from
            // counting as user changes or asking to save.
            _subSync = true;
            try
            {
                _subRow = null;

                // The contracts view groups the lines per contract; the other
                // views are not grouped.
                var pView = CollectionViewSource.GetDefaultView(SubRows);
                // The grouping is only added or removed when it differs, so a refill in the same
                // view leaves it as it is.
                if (_subContracts && pView.GroupDescriptions.Count == 0)
                    pView.GroupDescriptions.Add(new PropertyGroupDescription("Contract"));
                else if (!_subContracts && pView.GroupDescriptions.Count > 0)
                    pView.GroupDescriptions.Clear();

                SubRows.Clear();
                PayRows.Clear();
                Dictionary<int, string> lPayNames = SearchSources.Names(SearchSources.PayMethods(_user));

                if (_subContracts)
                {
                    FillContractRows(lPayNames);
                }
                else
                {
                    foreach (Drabezo.TorveNo.BusinessLayer.MemberSubscription lSt in _member.Subscriptions.ItemsFilter(_subType))
                        SubRows.Add(BuildSubRow(lSt, lPayNames));
                }
            }
            finally
            {
                _subSync = false;
            }
            // The type list is built from the rows just filled, so it must run after them; types
            // already on the member's lines are kept even when inactive.
            RefreshSubTypes();
            // A remembered line (the after-save pick) wins; else the member's
            // current line; else the first in the view.
            MemberSubRowVm lSelect = SubRows.FirstOrDefault(r => r.PaySequence == _selectSeqAfterLoad)
                ?? SubRows.FirstOrDefault(IsCurrentSubLine)
                ?? SubRows.FirstOrDefault();
            // The remembered sequence is used once; 0 matches no saved line.
            _selectSeqAfterLoad = 0;
            _subRow = lSelect;
            OnPropertyChanged("SelectedSubRow");
            LoadSubLine(lSelect);
            RaiseSubState();
        }

        /// <summary>
        /// One group per contract, filled with the lines bound to it (in the
        /// list's row order). Lines without a contract are left out.
        /// </summary>
        private void FillContractRows(Dictionary<int, string> aPayNames)
        {
            var lGroups = new Dictionary<int, MemberContractGroupVm>();
            foreach (Drabezo.TorveNo.BusinessLayer.MemberSubscription lSt in _member.Subscriptions.ItemsFilter(Drabezo.TorveNo.BusinessLayer.SubType.stNone))
            {
                // A null contract is treated like 0 and leaves the line out of every group.
                int lContract = lSt.ContractId ?? 0;
                if (lContract <= 0)
                    continue;
                if (!lGroups.TryGetValue(lContract, out MemberContractGroupVm lGroup))
                    lGroups[lContract] = lGroup = BuildContractGroup(lContract, lSt);
                MemberSubRowVm lRow = BuildSubRow(lSt, aPayNames);
                lRow.Contract = lGroup;
                // The group's total is the sum of its lines' amounts, e.g. two lines of 30 and 45
                // give 75.
                lGroup.Total += lRow.Amount;
                // The first line met in list order gives the group's sequence; a saved line never
                // has sequence 0, so 0 means none has been set yet.
                if (lGroup.FirstPaySequence == 0)
                    lGroup.FirstPaySequence = lRow.PaySequence;
                SubRows.Add(lRow);
            }
            // Every group starts collapsed.
            foreach (MemberContractGroupVm lGroup in lGroups.Values)
                lGroup.IsExpanded = false;
        }

        private MemberContractGroupVm BuildContractGroup(int aId, Drabezo.TorveNo.BusinessLayer.MemberSubscription aFirst)
        {
            string lTitle;
            try { lTitle = aFirst.Subscription?.Description ?? string.Empty; } catch { lTitle = string.Empty; }
            var lGroup = new MemberContractGroupVm
            {
                ContractId = aId,
                Title = lTitle,
                Today = SafeNow(),
                // The first line's own range until the contract loads.
                Start = aFirst.BeginDate,
                End = aFirst.EndDate
            };
            try
            {
                // When the contract cannot be loaded the group keeps the first line's dates, and
                // the failure is only logged.
                var pContract = new Drabezo.TorveNo.BusinessLayer.MemberContract(_user, aId);
                lGroup.Start = pContract.StartDate;
                lGroup.ContractEnd = pContract.ContractEndDate(aFirst);
                lGroup.SuspendedDays = pContract.GetSuspendedDays(_member, aFirst);
                lGroup.End = pContract.EffectiveEndDate(_member, aFirst);
            }
            catch (Exception exc)
            {
                DebugLog.Warn("contract " + aId + ": " + exc.Message, "Members");
            }
            return lGroup;
        }

        /// <summary>The line the subscriptions pane is reading.</summary>
        public MemberSubRowVm SelectedSubRow
        {
            get { return _subRow; }
            set
            {
                // Only a click on another line asks about the unsaved one;
                // filling the grid does not.
                if (ReferenceEquals(_subRow, value) || _subSync)
                    return;

                // While a new line is being added the selection just moves.
                if (_subAdd)
                {
                    _subRow = value;
                    OnPropertyChanged("SelectedSubRow");
                    return;
                }

                // A declined save keeps the old line; the change notice puts the grid's selection
                // back on it.
                if (_subChanged && !CheckChangedSubs())
                {
                    OnPropertyChanged("SelectedSubRow");
                    return;
                }

                // A row that is no longer in the list, for example after a refill, selects
                // nothing.
                if (!SubRows.Contains(value))
                    value = null;
                _subRow = value;
                OnPropertyChanged("SelectedSubRow");
                LoadSubLine(value);
                RaiseSubState();
            }
        }

        /// <summary>
        /// The payments pane's table for the chosen line.
        /// </summary>
        private void ShowPayments(MemberSubRowVm aRow) { FillPayRows(aRow); }

        /// <summary>
        /// The SEPA fence for changing a line: employees allowed to handle the
        /// Coda file may always change; others may not once the member's
        /// mandate is exhausted.
        /// </summary>
        private bool SepaOk
        {
            get
            {
                // Without a member nothing is fenced off.
                return _member == null
                    || (Emp?.AllowCoda ?? false)
                    || _member.SepaMandateStatus != Drabezo.TorveNo.BusinessLayer.SepaStatusType.DebtCollection;
            }
        }

        /// <summary>
        /// The employee may take payments on a subscription line.
        /// </summary>
        private bool SubPay { get { return Emp?.AllowMemberSubPay ?? false; } }

        /// <summary>The subscription buttons need the right and the club's module.</summary>
        public bool SubsEnabled { get { return HasMember && (Emp?.AllowMemberPay ?? false) && (CurrentClub?.AllowMemberSubscriptions ?? false); } }

        #endregion

        #region Subscription line editor

        public bool SubAddMode { get { return _subAdd; } }

        /// <summary>Can the line editor be shown (a line selected or being added)?</summary>
        public bool SubEditorOn { get { return SubsEnabled && (_subAdd || _subRow != null); } }

        public bool CanSaveSub { get { return SubsEnabled && _subChanged; } }

        /// <summary>
        /// To add a subscription the employee needs the right.
        /// </summary>
        public bool CanAddSub { get { return SubsEnabled && !_subAdd && (Emp?.AllowMemberPayAdd ?? false); } }

        /// <summary>
        /// An unsaved new line may always be undone; a saved one needs the delete right and the
        /// SEPA fence.
        /// </summary>
        public bool CanDeleteSub { get { return SubsEnabled && ((_subAdd || (_subRow != null && (Emp?.AllowMemberPayDelete ?? false) && SepaOk))); } }

        /// <summary>Undoes the unsaved line when one is being filled in.</summary>
        public string DeleteSubText { get { return _subAdd ? T.Or("msgUndoChanges", "Ongedaan maken") : T.Or("lblremove2", "Verwijderen"); } }

        public bool CanExtendSub { get { return SubsEnabled && !_subAdd && _subRow != null && _subPeriodic && SubPay; } }

        /// <summary>A saved line is selected.</summary>
        public bool HasSubLine { get { return SubsEnabled && !_subAdd && _subRow != null; } }

        public bool ShowSubLineTools { get { return HasSubLine; } }

        /// <summary>No lines of the shown kind and none being added.</summary>
        public bool SubsIdleEmpty { get { return SubsEnabled && !_subAdd && SubRows.Count == 0; } }

        public bool ShowSubBar { get { return !SubsIdleEmpty; } }

        /// <summary>The add button's caption follows the kind shown.</summary>
        public string AddSubText
        {
            get
            {
                if (_subType == Drabezo.TorveNo.BusinessLayer.SubType.VisitsLimited && !_subContracts)
                    return T.Or("lblAddTurnCard", "Beurtenkaart toevoegen");
                if (_subType == Drabezo.TorveNo.BusinessLayer.SubType.Cost && !_subContracts)
                    return T.Or("btnadd", "Toevoegen");
                return T.Or("lbladdmembership", "Abonnement toevoegen");
            }
        }

        public bool ShowSubOptionsTool { get { return HasSubLine || _subAdd; } }

        public bool ShowSubPayTool { get { return HasSubLine || _subAdd; } }

        public bool ShowContractTool { get { return ShowContract && HasSubLine; } }

        public bool ShowCreateInvoiceTool { get { return ShowCreateInvoice && HasSubLine; } }

        /// <summary>
        /// The subscription type can only be chosen while adding a line.
        /// </summary>
        public bool CanSubType { get { return SubsEnabled && _subAdd; } }

        /// <summary>
        /// The begin date of a new line may always be set; on a saved line it needs the date right
        /// and the SEPA fence.
        /// </summary>
        public bool CanSubBegin { get { return SubEditorOn && (_subAdd || ((Emp?.AllowMemberSubChangeDate ?? false) && SepaOk)); } }

        /// <summary>
        /// The end date always needs the date right; only a saved line also needs the SEPA fence.
        /// </summary>
        public bool CanSubEnd { get { return SubEditorOn && (Emp?.AllowMemberSubChangeDate ?? false) && (_subAdd || SepaOk); } }

        public bool CanSubPrice { get { return SubEditorOn && (Emp?.AllowMemberSubChangePrice ?? false) && SepaOk; } }

        /// <summary>Pro rata only on pro-rata subscriptions.</summary>
        public bool CanSubProRata { get { return CanSubPrice && (CurrentSub?.ProRata ?? false); } }

        /// <summary>Options only on a saved line that has an option amount.</summary>
        public bool CanSubOptions
        {
            get
            {
                return SubEditorOn && !_subAdd && (_subRow?.Options ?? 0) != 0
                    && (Emp?.AllowMemberSubChangePrice ?? false) && SepaOk;
            }
        }

        public bool CanSubPay { get { return SubEditorOn && SubPay; } }

        /// <summary>The kind switch also needs the pay type to be allowed.</summary>
        public bool CanSubPayType { get { return CanSubPay && _payTypeAllowed; } }

        public bool CanSubAutoEnd { get { return SubEditorOn && (Emp?.AllowMemberSubChangeEndDate ?? false); } }

        public bool CanSubText { get { return SubEditorOn; } }

        /// <summary>
        /// Whether the number-of-visits controls are shown.
        /// </summary>
        public bool ShowSubVisits { get { return _subShowVisits; } }

        public bool CanSubVisits { get { return SubEditorOn && (Emp?.AllowMemberSubChangeTurns ?? false); } }

        public string SubVisitsCaption { get { return CurrentSub?.TurncardType == Drabezo.TorveNo.BusinessLayer.TurnCardType.Credits ? T.Get("lblcredits") : T.Get("lblNumberVisits"); } }

        /// <summary>
        /// Any open remainder, positive or negative, shows red.
        /// </summary>
        public bool SubRemainderRed { get { return Dec(_subRemainder) != 0; } }

        /// <summary>
        /// The set-paid button shows on an open line unless the
        /// show_setpaid_btn setting is "0".
        /// </summary>
        public bool ShowSetPaid { get { return SubEditorOn && SubRemainderRed && SubPay && Param("show_setpaid_btn") != "0"; } }

        public bool CanPaySub { get { return HasSubLine && SubRemainderRed && SubPay; } }

        /// <summary>
        /// The discount shows when there is an action to choose or one applied.
        /// </summary>
        public bool ShowDiscount { get { return _subActions.Count > 1 || Dec(_subDiscount) != 0; } }

        public bool PayMethodRed { get { return _payMethodRed; } private set { Set(ref _payMethodRed, value); } }

        private void RaiseSubState()
        {
            // Every name the grids and tools bind to moves together.
            foreach (string pName in new[] { "SubsEnabled", "SubAddMode", "SubEditorOn", "SubBeginNotice",
                "SubParallelInfo", "SubChainAfterText", "CanSaveSub", "CanAddSub", "CanDeleteSub",
                "DeleteSubText", "CanExtendSub", "HasSubLine", "ShowFreezeSubTool", "CanFreezeSub", "CanSubType", "CanSubBegin",
                "CanSubEnd", "CanSubPrice", "CanSubProRata", "CanSubOptions", "CanSubPay",
                "CanSubPayType", "CanSubAutoEnd", "CanSubText", "ShowSubVisits", "CanSubVisits",
                "SubVisitsCaption", "SubRemainderRed", "ShowSetPaid", "CanPaySub", "ShowDiscount",
                "ShowAutoEnd", "SubPeriodText", "SubTotal", "SubPayTypeIndex", "ShowBarModule",
                "CanEditSubOptions", "SubOptionCount", "SubOptionCountText", "SubThePayCaption",
                "CanEditPayLines", "SubMonthExVatText", "SubFullyPaid", "SubHasOpen", "PaymentsTitle",
                "PaymentsEmptyText", "SubLineTitle", "ShowSubLineTools", "ShowSubOptionsTool", "ShowContractTool", "ShowCreateInvoiceTool", "SubsIdleEmpty", "ShowSubBar", "ShowSubPayTool" })
                OnPropertyChanged(pName);
        }

        private void SubDirty()
        {
            // Changes made while filling or loading are not user edits.
            if (_subSync || _loading)
                return;
            _subChanged = true;
            RaiseSubState();
        }

        /// <summary>The line editor's run-and-recalculate wrapper.</summary>
        private void SubRun(Action aHandler)
        {
            _subSync = true;
            try { aHandler(); }
            catch (Exception exc) { Warn?.Invoke(exc.Message); }
            finally { _subSync = false; }
            // The line counts as changed even when the handler threw, so the partly applied edit
            // can still be saved or undone.
            _subChanged = true;
            RaiseSubState();
        }

        /// <summary>
        /// The subscription types, grouped by their subscription group.
        /// </summary>
        public System.ComponentModel.ICollectionView SubTypesView
        {
            get
            {
                if (_subTypesView == null)
                {
                    _subTypesView = new ListCollectionView(SubTypes);
                    _subTypesView.GroupDescriptions.Add(new PropertyGroupDescription("Group"));
                }
                return _subTypesView;
            }
        }

        public ObservableCollection<SearchChoice> SubActions { get { return _subActions; } }

        /// <summary>
        /// The subscription types of the current kind, grouped and in display
        /// order. An inactive type still shows for the member's existing lines
        /// (not while adding); with multiple clubs, only types sold at the
        /// club or already on the member's lines. The chosen type is kept.
        /// </summary>
        private void RefreshSubTypes()
        {
            var lOwn = new HashSet<int>(SubRows.Select(r => r.SubscriptionId));
            bool lMulti = Param("multi_club_type") == "1";
            var lFill = new List<SubTypeChoice>();
            try
            {
                foreach (Drabezo.TorveNo.BusinessLayer.Subscription lSub in _user.Subscriptions)
                {
                    if (lSub.SubscriptionType != _subType)
                        continue;
                    // An inactive type is only offered for a line the member already has, and
                    // never while adding a new one.
                    if (!lSub.Active && (_subAdd || !lOwn.Contains(lSub.Id)))
                        continue;
                    // With multi_club_type set to "1", a type not sold at this club shows only if
                    // it is already on the member's lines.
                    if (lMulti && !lSub.get_HasClubAccessSales(ClubId) && !lOwn.Contains(lSub.Id))
                        continue;
                    string lGroup;
                    try { lGroup = lSub.SubscriptionGroup?.Description ?? string.Empty; } catch { lGroup = string.Empty; }
                    lFill.Add(new SubTypeChoice { Id = lSub.Id, Text = lSub.Description, Group = lGroup, Inactive = !lSub.Active });
                }
            }
            catch
            {
            }

            _subSync = true;
            try
            {
                // The chosen type is looked up by id in the new list; if it is no longer there the
                // choice becomes null.
                int lKeep = _subTypeChoice?.Id ?? 0;
                SubTypes.Clear();
                foreach (SubTypeChoice lSub in lFill
                    .OrderBy(c => c.Group, StringComparer.CurrentCultureIgnoreCase)
                    .ThenBy(c => c.Text, StringComparer.CurrentCultureIgnoreCase))
                    SubTypes.Add(lSub);
                _subTypeChoice = SubTypes.FirstOrDefault(c => c.Id == lKeep);
                OnPropertyChanged("SubTypeChoice");
            }
            finally
            {
                _subSync = false;
            }
        }

        private void FillSubPayMethods(int aKeep)
        {
            SubPayMethods.Clear();
            // The empty first choice, id 0, stands for no pay method.
            SubPayMethods.Add(new SearchChoice { Id = 0, Text = string.Empty });
            try
            {
                foreach (Drabezo.TorveNo.BusinessLayer.PayMethod lPayMethod in _user.PayMethods.Cast<Drabezo.TorveNo.BusinessLayer.PayMethod>().Where(p => p.Id > 0))
                    SubPayMethods.Add(new SearchChoice { Id = lPayMethod.Id, Text = lPayMethod.Description });
                // The club balance choice, id -1, is only added when a line already uses it.
                if (aKeep == -1)
                    SubPayMethods.Add(new SearchChoice { Id = -1, Text = T.Or("lblCredit", "Clubsaldo") });
            }
            catch (Exception exc)
            {
                DebugLog.Warn("betaalwijzen abonnementen: " + exc.Message, "Members");
            }
        }

        private SearchChoice PayChoice(int aId)
        {
            // An id not in the list refills it, so a line paid from the club balance gets that
            // choice; an unknown id falls back to the empty first choice.
            if (!SubPayMethods.Any(c => (int)c.Id == aId))
                FillSubPayMethods(aId);
            return SubPayMethods.FirstOrDefault(c => (int)c.Id == aId) ?? SubPayMethods.FirstOrDefault();
        }

        private Drabezo.TorveNo.BusinessLayer.Subscription CurrentSub
        {
            get
            {
                if (_subTypeChoice == null)
                    return null;
                try { return _user.Subscriptions.FindSubscriptionById(_subTypeChoice.Id); }
                catch { return null; }
            }
        }

        public SubTypeChoice SubTypeChoice
        {
            get { return _subTypeChoice; }
            set
            {
                // Choosing a type only recalculates while adding; a change made while filling does
                // not.
                if (Set(ref _subTypeChoice, value) && !_subSync && _subAdd)
                    SubRun(SubTypeChosen);
            }
        }

        public DateTime? SubBegin
        {
            get { return _subBegin; }
            set
            {
                // Clearing the begin date does not recalculate the line.
                if (Set(ref _subBegin, value) && !_subSync && value != null)
                    SubRun(BeginChanged);
            }
        }
        #endregion
    }
}
