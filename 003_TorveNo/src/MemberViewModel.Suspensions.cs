/*
 * Backs the member screen's suspension editor, plus a set of display texts and visibility flags
 * for other member tabs. LoadSuspends turns the member's suspensions into grid rows and picks one
 * to show. LoadSuspendLine copies that row into the editor fields, with the _loading flag set so
 * the setters do not mark the editor dirty. The editor setters call SuspendDirty, which sets
 * _suspChanged and raises the dependent enable flags. AddSuspend seeds a new range and sets
 * _suspAdd. SaveSuspend stores the add or edit, stores the saved id in _selectSuspAfterLoad and
 * reloads the member. The shared flags _suspAdd, _suspRow, _suspChanged, _suspSync and _loading
 * decide what every command property allows.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows;
using Drabezo.TorveNo.BusinessLayer;
using Drabezo.Utilities.SmartCard;


namespace TorveNo
{
    public partial class MemberViewModel : ObservableObject, IRecordPhoto
    {
        /// <summary>
        /// The parameter is read as one flag character per field position. With "01100", positions
        /// 1 and 2 return the hint and position 3 returns an empty string. A position past the end
        /// of the string also returns an empty string.
        /// </summary>
        private string MandatoryHint(int aPos)
        {
            string m = Param("member_mandatory_fields");
            return (m.Length > aPos && m[aPos] == '1') ? T.Or("lblmandatoryfield", "Verplicht veld") : string.Empty;
        }

        /// <summary>
        /// The four hint properties read positions 1 to 4, so position 0 of the flag string is not
        /// used by them.
        /// </summary>
        public string FirstNameHint => MandatoryHint(1);

        public string LastNameHint => MandatoryHint(2);
        public string EmailHint => MandatoryHint(3);

        public string PhoneHint => MandatoryHint(4);
        
        public string CreditTotalText
        {
            get
            {
                decimal lCredit = default(decimal);
                // A null member gives 0, and any exception while reading the credit also leaves 0.
                try { lCredit = _member?.Credit ?? 0; }
                catch { }

                return T.Get("lblTotalCredit", MoneyText(lCredit, true), "", "");
            }
        }

        /// <summary>
        /// aNoRule selects the currency formatting that skips the rounding rule. If either call
        /// throws, the amount falls back to two-decimal number formatting in the current culture,
        /// so 12.5 shows as 12.50.
        /// </summary>
        private string MoneyText(decimal aAmount, bool aNoRule = false)
        {
            try
            {
                return aNoRule ? _user.RoundMoneyNoRuleCurrency(aAmount) : _user.RoundMoneyCurrency(aAmount);
            }
            catch { return aAmount.ToString("N2"); }
        }

        public string InvoicesTotalText
        {
            get
            {
                // The text is shown once rows exist or a member is loaded. It sums Total and
                // Remainder over all invoice rows, and it is empty otherwise.
                return (InvoiceRows.Count > 0 || HasMember)
                    ? (T.Or("lbltotal", "Totaal") + ": " + MoneyText(InvoiceRows.Sum(r => r.Total)) + " | "
                       + T.Or("lblremainder", "Saldo") + ": " + MoneyText(InvoiceRows.Sum(r => r.Remainder)))
                    : "";
            }
        }

        public string CommunicationCountText
        {
            get
            {
                // The count is passed both into the message and to the plural resolver, so the
                // wording matches the number of rows.
                return HasMember
                    ? ClubUtilities.ResolvePlural(T.Get("msgFoundMsg", CommunicationRows.Count, "", ""), CommunicationRows.Count)
                    : "";
            }
        }

        public string OpenItemsTotalText
        {
            // Open items use the no-rule formatting, like the credit total.
            get { return MoneyText(OpenItemRows.Sum(r => r.Total), true); }
        }

        /// <summary>
        /// Reloads one member sub-tab while a member is loaded.
        /// </summary>
        public void RefreshTab(string aTab)
        {
            // Does nothing while no member is loaded.
            if (_member != null) ReloadTab(aTab);
        }

        /// <summary>
        /// The bar module is offered only when the parameter is exactly "2".
        /// </summary>
        public bool ShowBarModule => CanPaySub && Param("enable_bartender_launch") == "2";

        /// <summary>
        /// Any value other than "0" shows the contract, including an empty value.
        /// </summary>
        public bool ShowContract => Param("enable_member_contract") != "0";

        /// <summary>
        /// A missing employee or club hides the button.
        /// </summary>
        public bool ShowCreateInvoice => (Emp?.AllowInvoiceUpdate ?? false) && (CurrentClub?.AllowInvoices ?? false);

        public string SubOptionCountText
        {
            get
            {
                // Zero or a negative count gives an empty string, and a count of 3 gives "(3)".
                return SubOptionCount <= 0 ? string.Empty : string.Format("({0})", SubOptionCount);
            }
        }

        /// <summary>
        /// Raises the account and company texts and the subscription and suspension
        /// states after a SEPA or company change.
        /// </summary>
        public void AfterSepaOrCompany()
        {
            // The account and company texts are raised first, then the subscription state, then
            // the suspension state.
            foreach (var n in new[] { "HasAccount", "AccountAlert", "AccountText", "HasAccountText",
                                      "HasCompany", "CompanyText" })
                OnPropertyChanged(n);
            RaiseSubState();
            RaiseSuspendState();
        }

        /// <summary>
        /// With no employee loaded, the update right counts as absent.
        /// </summary>
        private bool SuspendUpdate => Emp?.AllowMemberSuspendUpdate ?? false;

        public bool SuspendsEnabled
        {
            get
            {
                // Every condition must hold: a member is loaded, the employee may pay, the club
                // allows subscriptions, updates are allowed and the SEPA check passes.
                return HasMember && Emp?.AllowMemberPay == true && (CurrentClub?.AllowMemberSubscriptions ?? false)
                       && CanUpdate && SepaOk;
            }
        }

        public bool SuspendAddMode => _suspAdd;

        /// <summary>
        /// The editor is open while an add is pending or an existing row is selected.
        /// </summary>
        public bool SuspendEditorOn => SuspendsEnabled && SuspendUpdate && (_suspAdd || _suspRow != null);

        public bool CanAddSuspend => SuspendsEnabled && SuspendUpdate && !_suspAdd;

        public bool CanDeleteSuspend
        {
            // During a pending add, delete acts as undo and does not need the suspend-update
            // right. Removing an existing row does need that right.
            get { return SuspendsEnabled && (_suspAdd || (_suspRow != null && SuspendUpdate)); }
        }

        public string DeleteSuspendText => _suspAdd
            ? T.Or("BtnUndoAdd", "Ongedaan maken")
            : T.Or("lblremove2", "Verwijderen");
        /// <summary>
        /// Saving also needs _suspChanged, which SuspendDirty and AddSuspend set.
        /// </summary>
        public bool CanSaveSuspend => SuspendsEnabled && SuspendUpdate && _suspChanged;

        public bool ShowFreezeSubTool => ShowSuspends && ShowSubLineTools;

        /// <summary>
        /// CanAddSuspend is false while an add is pending, so freezing a line is blocked until that
        /// add is saved or undone.
        /// </summary>
        public bool CanFreezeSub => HasSubLine && CanAddSuspend;

        /// <summary>Day count of the from/to range while editing.</summary>
        public string SuspendDaysText
        {
            get
            {
                if (!_suspFrom.HasValue || !_suspTo.HasValue || !SuspendEditorOn) return string.Empty;
                // The count includes both ends: a range from day 10 to day 12 gives 2 + 1 = 3,
                // shown as the lower-case plural day text.
                int lDayCount = (int)(_suspTo.Value.Date - _suspFrom.Value.Date).TotalDays + 1;
                return (lDayCount == 1 ? "1 " + T.Get("lblDay")
                    : lDayCount + " " + ClubUtilities.ResolvePlural(T.Get("lblDays"), lDayCount)).ToLower();
            }
        }

        private void RaiseSuspendState()
        {
            // These are the flags that depend on _suspAdd, _suspRow and _suspChanged, so each
            // change to those fields must raise them together.
            foreach (var n in new[] { "SuspendsEnabled", "SuspendAddMode", "SuspendEditorOn", "CanAddSuspend",
                                      "CanDeleteSuspend", "DeleteSuspendText", "CanSaveSuspend", "SuspendDaysText",
                                      "CanFreezeSub" })
                OnPropertyChanged(n);
        }

        private void SuspendDirty()
        {
            // Programmatic fills during a row rebuild or an editor load must not count as user
            // edits.
            if (_suspSync || _loading) return;
            // _suspChanged stays set until a load, a save or an editor reset clears it.
            _suspChanged = true;
            RaiseSuspendState();
        }

        public DateTime? SuspendFrom
        {
            get { return _suspFrom; }
            set
            {
                // Set returns false when the value is unchanged, and then nothing is marked dirty
                // or raised.
                if (!Set(ref _suspFrom, value)) return;
                //when the from date passes the to date, the to date is pulled up
                if (value.HasValue && _suspTo.HasValue && _suspTo.Value.Date < value.Value.Date)
                {
                    // The field is written directly, so the SuspendTo setter's clamp and dirty
                    // marking are skipped. The change is then raised by hand. A from date of day
                    // 15 with a to date of day 12 moves the to date to day 15.
                    _suspTo = value;
                    OnPropertyChanged(nameof(SuspendTo));
                }
                SuspendDirty();
                OnPropertyChanged(nameof(SuspendDaysText));
            }
        }

        public DateTime? SuspendTo
        {
            get { return _suspTo; }
            set
            {
                //a to date before the from date snaps back to the from date
                if (value.HasValue && _suspFrom.HasValue && value.Value.Date < _suspFrom.Value.Date)
                    value = _suspFrom;
                if (!Set(ref _suspTo, value)) return;
                SuspendDirty();
                OnPropertyChanged(nameof(SuspendDaysText));
            }
        }

        public SearchChoice SuspendType
        {
            get { return _suspType; }
            set { if (Set(ref _suspType, value)) SuspendDirty(); }
        }

        public string SuspendNote
        {
            get { return _suspNote; }
            // A null note is stored as an empty string, so AppendSuspendNote can read its Length.
            set { if (Set(ref _suspNote, value ?? "")) SuspendDirty(); }
        }

        /// <summary>
        /// Appends a line stamped with today's date and the employee's initials to the note.
        /// </summary>
        public void AppendSuspendNote()
        {
            // The stamp is the short date, then " -", the initials and "- ". With initials AB the
            // note line ends in "-AB- ". A missing employee leaves the initials empty.
            string lStamp = DateTime.Today.ToShortDateString() + " -" + (Emp?.Initials ?? string.Empty) + "- ";
            // The stamp goes through the SuspendNote setter, so appending marks the editor dirty.
            SuspendNote = _suspNote.Length == 0 ? lStamp : _suspNote + System.Environment.NewLine + lStamp;
        }

        private static string ProcessTypeText(SuspendProcessType aType)
        {
            // AskExtend, AskProRata and AddFreeLine each get their own label, and every other
            // value falls to the no-action label.
            switch (aType)
            {
                case SuspendProcessType.AskExtend:
                    return T.Get("mnuAutoSubs");
                case SuspendProcessType.AskProRata:
                    return T.Get("lblprorata");
                case SuspendProcessType.AddFreeLine:
                    return T.Get("lblsuspendnewpayline");
                default:
                    return T.Get("lblnoaction");
            }
        }

        private void FillSuspendTypes()
        {
            // The list is filled once. Its first entry, Id 0 with empty text, stands for "no
            // type", and it stays alone if reading the types throws.
            if (SuspendTypeChoices.Count > 0) return;
            SuspendTypeChoices.Add(new SearchChoice { Id = 0, Text = string.Empty });
            try
            {
                foreach (var t in _user.SuspendTypes)
                    SuspendTypeChoices.Add(new SearchChoice { Id = t.Id, Text = t.DescriptionTranslation(T.LanguageId) });
            }
            catch { }
        }

        private void LoadSuspends()
        {
            FillSuspendTypes();
            // _suspSync makes the SelectedSuspendRow setter and SuspendDirty ignore changes while
            // the grid rows are cleared and rebuilt.
            _suspSync = true;
            try
            {
                _suspRow = null;
                SuspendRows.Clear();
                _member.Suspensions = null;
                // Rows are listed with the newest begin date first.
                foreach (var s in _member.Suspensions.Items.OrderByDescending(x => x.BeginDate))
                {
                    string lTypeText;
                    // Type 0, a type id not found, or any exception gives an empty type text.
                    try { lTypeText = s.SuspensionType > 0 ? (_user.SuspendTypes.FindById(s.SuspensionType)?.DescriptionTranslation(T.LanguageId) ?? string.Empty) : string.Empty; }
                    catch { lTypeText = string.Empty; }
                    string lProcess; int lProcessKind = 0;
                    try
                    {
                        lProcess = ProcessTypeText(s.ProcessType);
                        // ProcessKind is 2 for pro rata, 1 for any other non-zero process type and
                        // 0 for none.
                        lProcessKind = s.ProcessType == SuspendProcessType.AskProRata ? 2 : (s.ProcessType != 0 ? 1 : 0);
                    }
                    catch { lProcess = string.Empty; }
                    SuspendRows.Add(new MemberSuspendRowVm
                    {
                        Suspension = s,
                        Id = s.Id,
                        From = s.BeginDate,
                        To = s.EndDate,
                        Days = s.DurationDays,
                        Processed = s.Processed,
                        Type = lTypeText,
                        Note = s.Note,
                        ProcessType = lProcess,
                        CreatedBy = s.CreatedBy,
                        ProcessKind = lProcessKind,
                        SourceText = SourceText(s),
                        UserNote = s.UserNote
                    });
                }
            }
            finally { _suspSync = false; }
            // Overlaps are marked only after the full list is built and _suspSync is cleared.
            MarkSuspendOverlaps();
            // After a save, the row with the saved id is selected. Otherwise the first, newest row
            // is used, and an empty list gives null, which clears the editor.
            var lTarget = SuspendRows.FirstOrDefault(r => r.Id == _selectSuspAfterLoad) ?? SuspendRows.FirstOrDefault();
            // The id is cleared so later reloads do not select that row again.
            _selectSuspAfterLoad = 0;
            // The field is set directly because the property setter would check unsaved changes
            // and the add mode.
            _suspRow = lTarget;
            OnPropertyChanged(nameof(SelectedSuspendRow));
            LoadSuspendLine(lTarget);
        }

        public MemberSuspendRowVm SelectedSuspendRow
        {
            get { return _suspRow; }
            set
            {
                // The setter ignores a repeated value and any change made while the rows are being
                // rebuilt.
                if (_suspRow == value || _suspSync) return;
                if (_suspAdd)
                {
                    // The chosen row is not loaded into the editor here, and _suspAdd remains set.
                    _suspRow = value; //leaving a pending add abandons it
                    OnPropertyChanged(nameof(SelectedSuspendRow));
                    return;
                }
                // CheckChangedSuspends decides about unsaved edits. When it returns false, the old
                // selection is kept and raised again so the view shows it.
                if (_suspChanged && !CheckChangedSuspends())
                {
                    OnPropertyChanged(nameof(SelectedSuspendRow));
                    return;
                }
                // A row that is not in the list becomes null, which clears the editor.
                if (!SuspendRows.Contains(value)) value = null; //only rows of the list can be selected
                _suspRow = value;
                OnPropertyChanged(nameof(SelectedSuspendRow));
                LoadSuspendLine(value);
            }
        }

        private void LoadSuspendLine(MemberSuspendRowVm aRow)
        {
            // While an add is pending, the row is not copied in, so the typed add values survive a
            // grid selection.
            if (_suspAdd) return; //a pending add keeps its editor values
            // The previous flag is restored rather than set to false, so a caller that already set
            // _loading keeps it set.
            bool lPrev = _loading;
            _loading = true;
            try
            {
                // The from date is set before the to date, so the to date is clamped against the
                // new from date. A null row sets both to null.
                SuspendFrom = aRow?.From.Date;
                SuspendTo = aRow?.To.Date;
                var lType = 0;
                try { lType = aRow?.Suspension.SuspensionType ?? 0; }
                catch { }
                // Types are matched by id, and an unknown id falls back to the blank first choice.
                SuspendType = SuspendTypeChoices.FirstOrDefault(c => (int)c.Id == lType) ??
                              SuspendTypeChoices.FirstOrDefault();
                SuspendNote = aRow?.Note ?? string.Empty;
            }
            finally { _loading = lPrev; }
            // The editor is marked clean even when setters changed values, because the values now
            // match the loaded row.
            _suspChanged = false;
            RaiseSuspendState();
        }

        /// <summary>
        /// Clears add mode, the dirty flag, the selection and the pay-line link. It does not touch
        /// the editor values and raises nothing.
        /// </summary>
        private void ResetSuspendEditor()
        {
            _suspForSeq = 0;
            _suspAdd = false;
            _suspChanged = false;
            _suspRow = null;
        }

        public void AddSuspend()
        {
            // CheckChangedSuspends gets the chance to deal with pending edits first, and a false
            // result cancels the add.
            if (!CanAddSuspend || !CheckChangedSuspends()) return;
            _suspForSeq = 0;
            bool lPrev = _loading;
            _loading = true;
            try
            {
                //default to date: the end date of the member's sub-line running today
                try
                {
                    var lToday = DateTime.Today;
                    // Finds the first non-deleted pay row with sub_type 1 that covers today: begin
                    // on or before today, and end empty or on or after today. Its end date seeds
                    // the to date.
                    var lCurrent = _member.Subscriptions.GetData.Cast<Drabezo.TorveNo.DataLayer.DLMember.STMEMBERPAYRow>()
                        .FirstOrDefault(r => r.RowState != DataRowState.Deleted && r.sub_type == 1
                                          && r.sub_begin.Date <= lToday && (r.Issub_endNull() || r.sub_end.Date >= lToday));
                    // An open-ended line, or no matching line, leaves the to date as it was.
                    DateTime? lEnding = (lCurrent == null || lCurrent.Issub_endNull()) ? (DateTime?)null : lCurrent.sub_end.Date;
                    // The field is written directly, so the clamp against the old from date does
                    // not apply.
                    if (lEnding.HasValue) { _suspTo = lEnding; OnPropertyChanged(nameof(SuspendTo)); }
                }
                catch { }
                _suspAdd = true;
                _suspRow = null; //the grid selection yields to the add row
                OnPropertyChanged(nameof(SelectedSuspendRow));
                DateTime lFrom = DateTime.Today;
                // The new range starts the day after the latest end among suspensions still
                // running today or later. If today is day 10 and rows end on day 20 and day 5, the
                // from date is day 21. With no such row, it is today.
                var lMaxTo = SuspendRows
                    .Where(r => r.To.Date >= DateTime.Today)
                    .Select(r => (DateTime?)r.To.Date).Max();
                if (lMaxTo.HasValue) lFrom = lMaxTo.Value.AddDays(1);
                SuspendFrom = lFrom;
                //the seeded to date is kept when it is on/after the new from date
                if (!_suspTo.HasValue || _suspTo.Value < lFrom) SuspendTo = lFrom;
                SuspendType = SuspendTypeChoices.FirstOrDefault();
                SuspendNote = string.Empty;
            }
            finally { _loading = lPrev; }
            // The add counts as a change at once, so Save is enabled before anything is typed.
            _suspChanged = true;
            RaiseSuspendState();
        }

        /// <summary>
        /// Starts adding a suspension tied to the given pay-line.
        /// </summary>
        public void FreezeSubLine(int aPaySequence)
        {
            AddSuspend();
            // The sequence is stored after AddSuspend, because AddSuspend resets it to 0. It is
            // stored only if add mode was actually entered.
            if (_suspAdd) _suspForSeq = aPaySequence;
        }

        /// <summary>
        /// Gives 0 when no subscription row is selected.
        /// </summary>
        public int SelectedSubSequence => _subRow?.PaySequence ?? 0;

        /// <summary>
        /// The member's type-0 subscription lines as chooser rows.
        /// </summary>
        private List<MemberSubRowVm> AllSubLines()
        {
            // The lines are refreshed before being read, so the chooser shows current rows.
            _member.Subscriptions.Refresh();
            // The pay-method names are looked up once and handed to every BuildSubRow call.
            Dictionary<int, string> lPay = SearchSources.Names(SearchSources.PayMethods(_user));
            return _member.Subscriptions.ItemsFilter(SubType.stNone)
                .Select(s => BuildSubRow(s, lPay)).ToList();
        }

        /// <summary>
        /// Lets the user choose one of the member's subscription lines; null when there
        /// is none, no chooser is set or nothing was chosen.
        /// </summary>
        private MemberSubscription PickSubscription()
        {
            var lLines = AllSubLines();
            // With no lines, or no chooser set, no line is chosen.
            if (lLines.Count == 0 || ChooseSubscription == null) return null;
            // The chooser returns the chosen pay sequence, or null when cancelled.
            int? lSeq = ChooseSubscription(T.Get("msgChooseSubscription") + " [" + _member.FullName + "]", lLines);
            return lSeq == null ? null : new MemberSubscription(_user, lSeq.Value, _member);
        }

        private static string SubDescription(MemberSubscription aLine)
        {
            // Any exception while reading the description gives an empty string.
            try { return aLine?.Subscription?.Description ?? string.Empty; }
            catch { return string.Empty; }
        }

        /// <summary>
        /// Offers the member's other lines that can be suspended along with the main line.
        /// </summary>
        private List<MemberSubscription> ChooseAlsoLines(DateTime aFrom, DateTime aTo, MemberSubscription aMain)
        {
            // Returns null rather than an empty list when no extra lines exist or no chooser is
            // set.
            var lLines = _member.Suspensions.GetAlsoSuspendableLines(aFrom, aTo, aMain);
            if (lLines.Count == 0 || ChooseAlsoSuspend == null) return null;
            var lChoices = lLines.Select(l => new SuspendAlsoChoice
            {
                Line = l, Text = SubDescription(l),
                Extra = ((l.Subscription.SuspendAskExtend ? T.Get("lblextendsub") : T.Get("lblprorata")).ToLower()
                         + " · " + l.BeginDate.ToShortDateString() + " - " + l.EndDate?.ToShortDateString())
            }).ToList();
            var lPicked = ChooseAlsoSuspend(lChoices);
            // A cancelled choice, a null result, passes null on to ProcessSuspension.
            return lPicked?.Select(c => c.Line).ToList();
        }

        /// <summary>
        /// Validates and saves the added or edited suspension; a new one is, after
        /// confirmation, processed against the chosen subscription line.
        /// </summary>
        public bool SaveSuspend()
        {
            // Both dates must be set, even when CanSaveSuspend holds.
            if (!CanSaveSuspend || !_suspFrom.HasValue || !_suspTo.HasValue) return false;
            // The blank choice, or no choice, saves type 0.
            int lTypeId = (int?)_suspType?.Id ?? 0;
            var lFrom = _suspFrom.Value.Date;
            var lTo = _suspTo.Value.Date;
            // Inclusive day count, the same as SuspendDaysText.
            int lDays = (int)(lTo - lFrom).TotalDays + 1;

            // An edit leaves its own id out of the overlap check, while an add passes 0.
            if (!ConfirmSuspendOverlap(lFrom, lTo, _suspAdd ? 0 : _suspRow?.Id ?? 0)) return false;
            int lSavedId;
            try
            {
                _member.Subscriptions.Refresh();
                if (_suspAdd)
                {
                    MemberSubscription lChosen = null;
                    string lSubDesc = string.Empty;
                    DateTime? lEnding = null;
                    bool lEndless = false;
                    // The automatic line is looked up only when the add is not tied to a pay-line.
                    MemberSubscription lAutomatic = _suspForSeq > 0 ? null : _member.Suspensions.GetAutomaticMemberSubscription(lFrom);
                    // The line is chosen in this order: the tied pay-line, then an automatic
                    // free-line line without asking, then the automatic line if the user agrees,
                    // then a manual pick. With no automatic line, the suspension is saved with no
                    // line.
                    if (_suspForSeq > 0)
                    {
                        lChosen = new MemberSubscription(_user, _suspForSeq, _member);
                        if (lChosen.EndDate.HasValue) lEnding = lChosen.EndDate;
                        else lEndless = true;
                        lSubDesc = SubDescription(lChosen);
                    }
                    else if (lAutomatic?.Subscription?.SuspendType == SuspendProcessType.AddFreeLine)
                    {
                        //an automatic new-payline line is used without asking
                        lChosen = lAutomatic;
                    }
                    else if (lAutomatic != null)
                    {
                        // A missing Ask callback counts as no, which leads to the manual pick.
                        if (Ask?.Invoke(T.Get("msgAskAutomaticSuspension")) ?? false)
                        {
                            lChosen = lAutomatic;
                            lSubDesc = SubDescription(lAutomatic);
                            if (lAutomatic.EndDate.HasValue) lEnding = lAutomatic.EndDate;
                            else lEndless = true;
                        }
                        else
                        {
                            lChosen = PickSubscription();
                            if (lChosen != null)
                            {
                                if (lChosen.EndDate.HasValue) lEnding = lChosen.EndDate;
                                else lEndless = true;
                                lSubDesc = SubDescription(lChosen);
                            }
                        }
                    }
                    // If this first attempt fails, it is repeated once with the override flag set
                    // to true.
                    var lRes = _member.Suspensions.AddSuspension(lFrom, lTo, _suspNote, lChosen, Emp, false, false, lTypeId);
                    if (lRes.ReturnCode != ReturnCodes.Success)
                    {
                        // With no employee, overrule counts as allowed, so the user is asked.
                        if (!(Emp?.AllowSuspendOverrule ?? true))
                        {
                            Warn?.Invoke(lRes.Message);
                            return false;
                        }
                        if (!(Ask?.Invoke(lRes.Message + System.Environment.NewLine + T.Get("msgAddSupendErrorOverrule")) ?? false))
                            return false;
                        lRes = _member.Suspensions.AddSuspension(lFrom, lTo, _suspNote, lChosen, Emp, false, true, lTypeId);
                        if (lRes.ReturnCode != ReturnCodes.Success)
                        {
                            Warn?.Invoke(lRes.Message);
                            return false;
                        }
                    }
                    // Both successful attempts leave the created id in lRes.
                    lSavedId = lRes.IdCreated;

                    // Processing is offered only for a chosen line with an end date. The automatic
                    // free-line path also gets here, because it never sets lEndless.
                    if (lChosen != null && !lEndless && lChosen.Subscription != null)
                    {
                        var lNew = new MemberSuspension(_user, lRes.IdCreated);
                        var lSus = lChosen.Subscription;
                        // For a free-line subscription, the days come from the new suspension's
                        // compensated days. Otherwise they equal the range length.
                        int lFreeDays = lSus.SuspendAddFreeLine ? lNew.GetCompensatedDays(lChosen) : lDays;
                        string lMsg = null;
                        // Extend takes precedence over pro rata, which takes precedence over a new
                        // payline. With none of these, no message is built and nothing is
                        // processed.
                        if (lSus.SuspendAskExtend)
                            lMsg = ClubUtilities.ResolvePlural(T.Get("msgSuspensionExtendSub",
                                lSubDesc, lEnding?.ToLongDateString() ?? string.Empty, lDays.ToString()), lDays);
                        else if (lSus.SuspendAskProRata)
                            lMsg = ClubUtilities.ResolvePlural(T.Get("msgSuspensionProrataSub",
                                lSubDesc, lFreeDays.ToString(), ""), lFreeDays);
                        else if (lSus.SuspendAddFreeLine)
                            lMsg = ClubUtilities.ResolvePlural(T.Get("msgAskSuspendNewPayline", lFreeDays.ToString(), "", ""), lFreeDays);
                        // Processing runs only after a yes. A missing Ask callback counts as no.
                        if (lMsg != null && (Ask?.Invoke(lMsg) ?? false))
                        {
                            // ChooseAlsoLines may return null when there are no extra lines or the
                            // user cancels.
                            var lProc = lNew.ProcessSuspension(lChosen, Emp, ChooseAlsoLines(lFrom, lTo, lChosen));
                            if (lProc.ReturnCode == ReturnCodes.Success) Info?.Invoke(lProc.Message);
                            else Warn?.Invoke(lProc.Message);
                        }
                    }
                }
                else
                {
                    var lRow = _suspRow;
                    if (lRow == null) return false;
                    var lRec = lRow.Suspension;
                    // The old and new day counts are shown side by side in the update questions.
                    string lDaysOld = lRec.DurationDays.ToString();
                    string lDaysNew = lDays.ToString();
                    // Only dates are compared, so time parts do not count as a change.
                    bool lRangeChanged = lFrom != lRec.BeginDate.Date || lTo != lRec.EndDate.Date;
                    bool lUpdateIfPossible = false;
                    // If an extended subscription was used, the user decides whether that
                    // extension is updated too.
                    if (lRec.IsExtendedSubscriptionUsed)
                        lUpdateIfPossible = Ask?.Invoke(T.Get("msgDeleteSuspensionAskUpdateExtend", lDaysOld, lDaysNew, "")) ?? false;
                    else if (lRec.ProcessType == SuspendProcessType.AskProRata)
                    {
                        // A pro-rata suspension may change only its type and note; a new range is
                        // refused.
                        if (lRangeChanged)
                        {
                            Warn?.Invoke(T.Get("msgUpdateSuspensionNotPossible"));
                            return false;
                        }
                    }
                    else if (lRec.ProcessType == SuspendProcessType.AddFreeLine && lRangeChanged)
                        lUpdateIfPossible = Ask?.Invoke(T.Get("msgDeleteSuspensionAskUpdateFreeLine", lDaysOld, lDaysNew, "")) ?? false;
                    //the type is saved first, then the range and note
                    lRec.SuspensionType = lTypeId;
                    // This first Update stores the type before the range update is called.
                    lRec.Update();
                    // lUpdateIfPossible passes on the user's answer and stays false when no
                    // question was asked.
                    var lRes = lRec.Update(lFrom, lTo, _suspNote, Emp, lUpdateIfPossible);
                    if (lRes.ReturnCode != ReturnCodes.Success)
                    {
                        Warn?.Invoke(lRes.Message);
                        return false;
                    }
                    lSavedId = lRow.Id;
                }
            }
            catch (Exception ex)
            {
                // On any exception, the editor state is kept so the user can retry.
                Warn?.Invoke(ex.Message);
                return false;
            }
            // The flags are cleared before the reload so the reloaded row fills the editor.
            // _selectSuspAfterLoad lets a later LoadSuspends select the saved row.
            _suspAdd = false;
            _suspForSeq = 0;
            _suspChanged = false;
            _selectSuspAfterLoad = lSavedId;
            ReloadMember(0);
            return true;
        }
    }
}
