/*
 * Saves the subscription line being edited in the member's subscription panel, either adding a new
 * line or updating the selected one. SaveSub checks the entries and asks the user for options, a
 * home-club change, stop signatures or a voucher, each through an optional callback. It then
 * writes the line, books any difference as a payment and reloads the member. Across saves it keeps
 * pending mandatory cost products in _processCost2 and _processCost3, and the begin date for a
 * following cost line in _costBeginFrom. StartCostAdd opens that cost product in the add panel,
 * and its own save runs through SaveSub again.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Drabezo.TorveNo.BusinessLayer;
using Drabezo.TorveNo.DataLayer;

namespace TorveNo
{
    public partial class MemberViewModel : ObservableObject, IRecordPhoto
    {
        public event Action StateChanged;
        public event Action Deleted;
        public event Action FieldsMissing;

        public event Action MemberShown;

        /// <summary>Save the filled subscription. Returns false on refusal.</summary>
        public bool SaveSub()
        {
            // When subscriptions are disabled the save is refused without a message, as are the
            // missing-row and missing-begin cases below.
            if (!SubsEnabled)
            {
                return false;
            }
            Subscription lSub = CurrentSub;
            if (lSub == null)
            {
                Warn?.Invoke(T.Get("msgChooseSubscription"));
                return false;
            }
            // Updating needs a selected row; adding does not.
            if (!_subAdd && _subRow == null)
            {
                return false;
            }
            if (!_subBegin.HasValue)
            {
                return false;
            }
            // The subscription layer's checks before the line is saved.
            try
            {
                (bool block, string message) = _member.Subscriptions.CheckBeforeUpdate(lSub.Id, _subAdd ? 0 : _subRow.PaySequence);
                // A false first value refuses the save and shows any message as a warning; a true
                // value lets it go on and shows the message as information.
                if (!block)
                {
                    if (message.Length > 0)
                    {
                        Warn?.Invoke(message);
                    }
                    return false;
                }
                if (message.Length > 0)
                {
                    Info?.Invoke(message);
                }
            }
            catch (Exception lChk)
            {
                Warn?.Invoke(lChk.Message);
                return false;
            }
            // The pay method is read once here and used both for the mandatory-method check and
            // for the payment booking.
            int lPayId = PayId;
            // Club line added: the home club changes when the rights allow it,
            // after asking; elsewhere it stays a plain club line.
            int lClubId = ClubId == 0 ? _member.OwnerId : ClubId;
            // The automatic end counts only when its switch is on and a date is set, and only its
            // date part is kept.
            DateTime? lAutoEnd = _subHasAutoEnd && _subAutoEnd.HasValue ? _subAutoEnd.Value.Date : (DateTime?)null;
            decimal lPrice = Dec(_subPrice);
            // A subscription with named options asks for them; every id really
            // taken is written, only the taken amounts count towards the
            // options_amount column.
            List<(int optionId, decimal amount)> lOptions = null;
            // Options are asked only when adding, and only when the subscription has options for
            // the chosen club.
            if (_subAdd && lSub.get_OptionList(lClubId).Count > 0)
            {
                // A missing callback or a cancelled choice gives null and refuses the save.
                System.Collections.Generic.List<SubOptionChoice> lChosen = ChooseOptions?.Invoke(OptionChoices(lSub, lClubId));
                if (lChosen == null)
                {
                    return false;
                }
                lOptions = new List<(int, decimal)>();
                decimal lTotalOpts = 0;
                foreach (SubOptionChoice lOpt in lChosen)
                {
                    // Percentages apply to the price plus the options chosen before them, so order
                    // matters: price 100, 10% gives 10, then 5% gives (100 + 10) / 100 × 5 = 5.5,
                    // total 15.5.
                    decimal lAmount = lOpt.Amount ?? (lOpt.Percentage.HasValue
                        ? (lPrice + lTotalOpts) / 100 * lOpt.Percentage.Value
                        : decimal.Zero);
                    lTotalOpts += lAmount;
                    lOptions.Add((lOpt.OptionId, lAmount));
                }
                // The SubOptions setter fires the dependent calculations
                // (pro-rata, discounts); set silently, recalculate once.
                _subSync = true;
                // The finally block resets _subSync even when the recalculation throws.
                try
                {
                    SubOptions = Money(lTotalOpts);
                    Recalc(false);
                    if (lTotalOpts != decimal.Zero)
                    {
                        // Pro-rata is recalculated only when the chosen options add a nonzero
                        // amount.
                        CalculateProRata(decimal.Zero);
                    }
                }
                finally
                {
                    _subSync = false;
                }
            }
            // Changing the home club is asked when it would differ from the
            // current one (a club adds a line only).
            if (lClubId != _member.OwnerId && (Emp?.AllowMemberChangeHomeClub ?? false))
            {
                string lFromClub = string.Empty;
                string lToClub = string.Empty;
                // A failed lookup leaves the club names empty and does not stop the save.
                try
                {
                    lFromClub = _user.Clubs.FindByClubId(_member.OwnerId)?.Description ?? string.Empty;
                    lToClub = _user.Clubs.FindByClubId(lClubId)?.Description ?? string.Empty;
                }
                catch { }
                if (Ask?.Invoke(T.Get("msgchangehomeclub", lFromClub, lToClub, "")) ?? false)
                {
                    try
                    {
                        _member.UpdateClubOwner(lClubId, "", Emp);
                        // The previous _loading value is restored even if assigning Club throws.
                        bool lPrevLoading = _loading;
                        _loading = true;
                        try
                        {
                            // The club with the matching int id is selected; when none matches,
                            // the current club stays.
                            Club = Clubs.FirstOrDefault(c => c.Id is int lId && lId == lClubId) ?? Club;
                        }
                        finally
                        {
                            _loading = lPrevLoading;
                        }
                    }
                    catch (Exception lchg)
                    {
                        Warn?.Invoke(lchg.Message);
                    }
                }
            }
            // The panel's options, pro-rata, remainder and discount fields are read as decimals
            // only after the option step, so they include the options total it set.
            decimal lMemberOptions = Dec(_subOptions);
            decimal lProRata = Dec(_subProRata);
            decimal lRemainder = Dec(_subRemainder);
            decimal lDiscount = Dec(_subDiscount);
            // Mandatory method still free while a part is open: do not save.
            if (lRemainder != lPrice + lMemberOptions + lProRata - lDiscount && lPayId == 0 && Param("member_mandatory_pay_type") == "1")
            {
                PayMethodRed = true;
                Warn?.Invoke(T.Get("msgNotAllFieldsFilledIn"));
                return false;
            }
            PayMethodRed = false;
            // Pending payment edits are saved before the line itself.
            SavePaymentEdits();
            decimal? lActionDiscount = null;
            int? lActionId = null;
            // When the action was removed, neither discount nor action id is sent. The flag is
            // cleared either way, so it affects this save only.
            if (!_actionRemoved)
            {
                if (lDiscount != decimal.Zero)
                {
                    lActionDiscount = lDiscount;
                }
                if (_action != null)
                {
                    lActionId = _action.Id;
                }
            }
            _actionRemoved = false;
            DateTime lBegin = _subBegin.Value.Date;
            DateTime? lEnd = _subHasEnd && _subEnd.HasValue ? _subEnd.Value.Date : (DateTime?)null;
            // An open end counts as the last possible date in the overlap checks.
            DateTime lEndVal = lEnd ?? DateTime.MaxValue.Date;
            bool lNextExists = false;
            int lProcess = 0;
            // The stop signature object is used only on the update path; on the add path it stays
            // idle.
            MembershipStopSignature lSign = new MembershipStopSignature(_user);
            MembershipStopRequest lToSign = null;
            int lastPayId = 0;
            try
            {
                if (_subAdd)
                {
                    if (lSub.ShowNote)
                    {
                        if ((lSub.Note ?? string.Empty).Length > 0)
                        {
                            Info?.Invoke(lSub.Note);
                        }
                    }
                    // The remainder now becomes the amount to book. Example: total 50 and entered
                    // remainder 20 give 30 to book.
                    lRemainder = lPrice + lMemberOptions + lProRata - lDiscount - lRemainder;
                    // A one-pass subscription may not overlap another line of
                    // the same subscription; an always-valid one may be stopped.
                    if (lSub.SubscriptionType == SubType.Cost)
                    {
                        foreach (DLMember.STMEMBERPAYRow lRow in _member.Subscriptions.GetData)
                        {
                            if (lRow.sub_id == lSub.Id)
                            {
                                DateTime lLineEnd = lRow.Issub_endNull() ? DateTime.MaxValue.Date : lRow.sub_end.Date;
                                if (Overlaps(lBegin, lEndVal, lRow.sub_begin.Date, lLineEnd))
                                {
                                    // Only an open-ended overlapping line may be stopped. The loop
                                    // then breaks, so later rows are not checked against the moved
                                    // begin date.
                                    if (lRow.Issub_endNull())
                                    {
                                        if (!(Ask?.Invoke(T.Get("msgStopAlwaysValidFirst", lSub.Description, "", "")) ?? false))
                                        {
                                            return false;
                                        }
                                        // Ends yesterday; the new one begins today.
                                        _member.Subscriptions.UpdateEndDate(lRow.pay_sequence, DateTime.Today.AddDays(-1),
                                            EmpName, lClubId, false);
                                        lBegin = DateTime.Today;
                                        break;
                                    }
                                    Warn?.Invoke(T.Get("msgActiveSubFound", lSub.Description, "", ""));
                                    return false;
                                }
                            }
                        }
                    }
                    // Certificate subscriptions with a maximum start with the
                    // entered visits.
                    int lVisits = lSub.HasMaximumVisits && lSub.SubscriptionType == SubType.VisitsLimited ? SubVisitsValue : -1;
                    MemberOptions lOpts = new MemberOptions(lMemberOptions);
                    if (lOptions != null)
                    {
                        foreach ((int optionId, decimal optionAmount) in lOptions)
                        {
                            lOpts.AddOption(optionId, optionAmount);
                        }
                    }
                    ReturnModel lNew = _member.Subscriptions.AddSubscription(lSub.Id, lClubId, lPrice, lOpts, lProRata,
                        lBegin, lEnd, _subNote, _subRef, lPayId, EmpName, _subPeriodic, lAutoEnd, lVisits, lVisits, lActionDiscount, lActionId, _user.CultureId,
                        false, default(SubscriptionLineType), Emp, false, false);
                    if (lNew.ReturnCode != ReturnCodes.Success)
                    {
                        Warn?.Invoke(lNew.Message);
                        return false;
                    }
                    // The new line's id is used for the payment booking, the reload and the
                    // selection afterwards.
                    lastPayId = lNew.IdCreated;
                    // Remember the begin date for a following cost line.
                    if (lSub.SubscriptionType != SubType.Cost)
                    {
                        // Cost lines leave _costBeginFrom as it was, so a chain of cost lines
                        // keeps the begin of the main subscription.
                        _costBeginFrom = lBegin;
                    }
                    if (lSub.SubscriptionType != SubType.Cost)
                    {
                        // Cost saves skip this reset. Pending second and third costs therefore
                        // survive the save of the first cost and are offered on later saves,
                        // unless that cost product sets them again below.
                        _processCost2 = 0;
                        _processCost3 = 0;
                    }
                    // With mandatory cost: first ask for the first mandatory
                    // cost; the second and third are offered afterwards.
                    if (Param("sub_mandatory_ask_add") == "1")
                    {
                        if (lSub.HasMandatoryCost1)
                        {
                            // Only the first mandatory cost is asked now; a yes keeps its id in
                            // lProcess for after the reload.
                            if (lSub.MandatoryCost1.HasValue && (Ask?.Invoke(T.Get("msgCostMandatoryAdd", SubName(lSub.MandatoryCost1.Value), "", ""))) == true)
                            {
                                lProcess = lSub.MandatoryCost1.Value;
                            }
                            if (lSub.MandatoryCost2.HasValue)
                            {
                                _processCost2 = lSub.MandatoryCost2.Value;
                            }
                            if (lSub.MandatoryCost3.HasValue)
                            {
                                _processCost3 = lSub.MandatoryCost3.Value;
                            }
                        }
                        else
                        {
                            if (lSub.MandatoryCost2.HasValue)
                            {
                                _processCost2 = lSub.MandatoryCost2.Value;
                            }
                            if (lSub.MandatoryCost3.HasValue)
                            {
                                _processCost3 = lSub.MandatoryCost3.Value;
                            }
                        }
                    }
                }
                else
                {
                    // Update of an existing line; a new stop date is checked
                    // first.
                    MemberSubscription lMemSub = _subRow.Line;
                    // The row before the update supplies the old amounts for the booking
                    // difference below.
                    DLMember.STMEMBERPAYRow lRowBefore = lMemSub._row;
                    if (lAutoEnd.HasValue)
                    {
                        // A refusal text from the line blocks the save whenever an automatic end
                        // is set.
                        string lRefusal = lMemSub.StaffStopRefusal(Emp, lAutoEnd.Value);
                        if (lRefusal != null)
                        {
                            Warn?.Invoke(lRefusal);
                            return false;
                        }
                    }
                    // A new stop date is checked and, where needed, signed.
                    if (!lMemSub.AutoEndDate.HasValue && lAutoEnd.HasValue)
                    {
                        // A failed check hands over to the signing callback. When that gives no
                        // request, or the callback is missing, the save is cancelled.
                        lToSign = lSign.CheckStop(lMemSub, lAutoEnd.Value, null, EmpName, out string lFail);
                        if (lFail != null)
                        {
                            lToSign = SignStop?.Invoke(_member, lMemSub, lAutoEnd.Value, EmpName);
                            if (lToSign == null)
                            {
                                return false;
                            }
                        }
                        // When the request's Status is 1, its stop date replaces the entered one
                        // and is pushed back to SubAutoEnd.
                        if (lToSign != null && lToSign.Status == 1)
                        {
                            lAutoEnd = lToSign.StopDate.Date;
                            SubAutoEnd = lAutoEnd;
                        }
                    }
                    // A new stop date may leave later lines of the same
                    // subscription behind.
                    if (!lMemSub.AutoEndDate.HasValue && lAutoEnd.HasValue)
                    {
                        // Later lines are looked up before the update. The question about removing
                        // them comes only after the line and any payment are saved.
                        lNextExists = _member.Subscriptions.GetData.Cast<DLMember.STMEMBERPAYRow>().Any(r => r.pay_sequence != _subRow.PaySequence && r.sub_id == lSub.Id);
                    }
                    // What the subscription amount does to the account: the
                    // bonus lines count too and follow the replaced amounts.
                    decimal lPrevOpts = lRowBefore.Isoptions_amountNull() ? 0 : lRowBefore.options_amount;
                    decimal lPrevDisc = lRowBefore.Isaction_discountNull() ? 0 : lRowBefore.action_discount;
                    // Example: old remainder 0, old amount 40, no options, pro-rata or discounts,
                    // new price 50 and entered remainder 0 give 0 − 0 − 40 + 50 = 10 to book.
                    lRemainder = lRowBefore.remainder - lRemainder - lRowBefore.amount - lPrevOpts + lPrice + lMemberOptions - lRowBefore.pro_rata + lProRata + lPrevDisc - lDiscount;
                    // One-fee memberships and one-pass lines may not overlap
                    // another line of the same subscription.
                    if (lSub.SubscriptionType == SubType.Subscription || lSub.SubscriptionType == SubType.Cost)
                    {
                        foreach (DLMember.STMEMBERPAYRow lRow in _member.Subscriptions.GetData)
                        {
                            // A one-fee subscription is compared only with other one-fee lines of
                            // it; a cost line is compared with every other line of the same
                            // subscription.
                            if (lRow.pay_sequence != _subRow.PaySequence && lRow.sub_id == lSub.Id && (lSub.SubscriptionType != SubType.Subscription || lRow.sub_type == (int)SubType.Subscription))
                            {
                                DateTime lLineEnd = lRow.Issub_endNull() ? DateTime.MaxValue.Date : lRow.sub_end.Date;
                                if (Overlaps(lBegin, lEndVal, lRow.sub_begin.Date, lLineEnd))
                                {
                                    Warn?.Invoke(T.Get("msgActiveSubFound", lSub.Description, "", ""));
                                    return false;
                                }
                            }
                        }
                    }
                    // Visits are passed only for visits-limited subscriptions and null otherwise.
                    int? lVisitsValue = lSub.SubscriptionType == SubType.VisitsLimited ? SubVisitsValue : (int?)null;
                    ReturnModel lUpd = lMemSub.UpdateSubscription(lPrice, lMemberOptions, lProRata, lBegin, lEnd,
                        _subNote, _subRef, lPayId, EmpName, _subPeriodic, lAutoEnd, lVisitsValue, lActionDiscount, lActionId, string.Empty);
                    if (lUpd.ReturnCode != ReturnCodes.Success)
                    {
                        Warn?.Invoke(lUpd.Message);
                        return false;
                    }
                    // The signing request is marked processed only after a successful update; it
                    // may be null here.
                    lSign.MarkProcessed(lToSign, lMemSub, EmpName);
                    lastPayId = _subRow.PaySequence;
                }
                // A difference to settle books a payment line on the member,
                // positive or negative (refund).
                if (lRemainder != decimal.Zero && lastPayId > 0)
                {
                    // A pay id of 0 books the payment without a pay method.
                    PayMethod lxPay = lPayId > 0 ? _user.PayMethods.FindById(lPayId) : null;
                    MemberSubscription lxSub = new MemberSubscription(_user, lastPayId, _member);
                    Coupon lxVoucher = null;
                    // A coupon pays at most its own remainder; without a
                    // coupon nothing is booked.
                    if (lxPay != null && lxPay.IsCoupon && lRemainder > decimal.Zero)
                    {
                        // Example: voucher remainder 25 and difference 40 book 25 and leave 15
                        // open. A missing voucher, or a claim that fails, books nothing.
                        lxVoucher = AskVoucher?.Invoke();
                        if (lxVoucher == null)
                        {
                            Warn?.Invoke(T.Or("msgVoucherPaymentNotBooked", "Geen cadeaubon: de betaling is niet geboekt, het bedrag blijft open."));
                            lRemainder = default;
                        }
                        else
                        {
                            if (lxVoucher.Remainder < lRemainder)
                            {
                                lRemainder = lxVoucher.Remainder;
                            }
                            if (!VoucherPayment.Claim(lxVoucher, lRemainder, Warn))
                            {
                                lxVoucher = null;
                                lRemainder = default;
                            }
                        }
                    }
                    // The difference is zero here when the voucher step cancelled the booking.
                    if (lRemainder != decimal.Zero)
                    {
                        try
                        {
                            lxSub.AddPayment(lxPay, lClubId, EmpName, lRemainder, SafeNow(), string.Empty, null, string.Empty, null, false,
                                lxVoucher?.Id, null, _settings?.PosPointId ?? 0, null, 0, null);
                        }
                        catch
                        {
                            // A failed booking hands the claimed voucher amount back before the
                            // error reaches the outer catch.
                            VoucherPayment.Refund(_user, lxVoucher, lRemainder, Warn);
                            throw;
                        }
                        // The cash drawer opens only after a booked payment whose method asks for
                        // it.
                        if (lxPay != null && lxPay.OpenDrawer)
                        {
                            TorveNo.Helpers.CashDrawer.Open(true);
                        }
                    }
                }
                // A new stop date can remove the later lines of the same
                // subscription.
                if (lNextExists)
                {
                    if (Ask?.Invoke(T.Get("msgremovenextsubs", lSub.Description, lAutoEnd.Value.ToString("dd/MM/yyyy"), "")) ?? false)
                    {
                        // Future lines are removed only after a yes; a no keeps them.
                        _member.Subscriptions.DeleteFutureLines(lSub.Id, lBegin, lAutoEnd.Value, EmpName);
                    }
                }
            }
            catch (Exception lEx)
            {
                Warn?.Invoke(lEx.Message);
                // A line that was already created is not added a second time on the next save.
                if (_subAdd && lastPayId > 0)
                {
                    _subAdd = false;
                    _subChanged = false;
                    // Reloading also selects the created line, so a second save changes that line.
                    ReloadMember(lastPayId);
                }
                return false;
            }
            // The add and changed flags are cleared after everything above succeeded, or once a new line exists.
            _subAdd = false;
            _subChanged = false;
            // Reload and select the last staged subscription (keep list).
            ReloadMember(lastPayId);
            // The first mandatory cost was already confirmed above.
            if (lProcess > 0)
            {
                // At most one cost product is opened per save; the pending costs are checked in
                // order, first, second, then third.
                StartCostAdd(lProcess);
            }
            else if (_processCost2 > 0)
            {
                int lCost = _processCost2;
                // The pending cost is cleared before asking, so a no does not offer it again.
                _processCost2 = 0;
                if (Ask?.Invoke(T.Get("msgCostMandatoryAdd", SubName(lCost), "", "")) ?? false)
                {
                    StartCostAdd(lCost);
                }
            }
            else if (_processCost3 > 0)
            {
                int lCost = _processCost3;
                _processCost3 = 0;
                if (Ask?.Invoke(T.Get("msgCostMandatoryAdd", SubName(lCost), "", "")) ?? false)
                {
                    StartCostAdd(lCost);
                }
            }
            else if (_subPeriodic && lAutoEnd.HasValue && lSub.HasMandatoryCost1 && Param("sub_mandatory_ask_stop") == "1")
            {
                // A periodic subscription with a stop date: offer to stop its
                // running, open-ended first mandatory cost on the same date.
                try
                {
                    int lCost1 = lSub.MandatoryCost1.Value;
                    // Only the first row of that cost begun by today with no end date is offered
                    // for stopping, and only after a yes.
                    if (_member.CheckCost(lCost1, _member.Id))
                    {
                        DLMember.STMEMBERPAYRow lRowOne = _member.Subscriptions.GetData.Cast<DLMember.STMEMBERPAYRow>()
                            .FirstOrDefault(x => x.sub_id == lCost1 && x.sub_begin <= DateTime.Today && x.Issub_endNull());
                        if (lRowOne != null && (Ask?.Invoke(T.Get("msgStopCostOnDate", SubName(lCost1), lAutoEnd.Value.ToShortDateString(), ""))) == true)
                        {
                            _member.Subscriptions.UpdateEndDate(lRowOne.pay_sequence,
                                lAutoEnd.Value, EmpName, lClubId, false);
                            ReloadMember(lastPayId);
                        }
                    }
                }
                catch (Exception lchk)
                {
                    // Errors in this offer are only warned about, because the subscription itself
                    // is already saved.
                    Warn?.Invoke(lchk.Message);
                }
            }
            // The saved notice is raised only on success; every refusal returns false before this
            // point.
            RaiseSubscriptionSaved();
            return true;
        }

        /// <summary>
        /// The subscription's description is returned, or its id as text when it is not found or
        /// the lookup throws.
        /// </summary>
        private string SubName(int aSubId)
        {
            try
            {
                return _user.Subscriptions.FindSubscriptionById(aSubId)?.Description ?? aSubId.ToString();
            }
            catch
            {
                return aSubId.ToString();
            }
        }

        // The cost product opens in the add panel directly; its save runs the
        // regular checks.
        private void StartCostAdd(int aSubId)
        {
            // The product continues where the one just saved began.
            _costBeginNext = _costBeginFrom;
            _subType = SubType.Cost;
            _subContracts = false;
            RaiseSubFilters();
            FillSubs();
            AddSub(aSubId);
        }

        // Reload one member's Lidmaatschap tab (after a payment or removal);
        // an optional sequence is selected once the tab has filled.
        private void ReloadMember(int aSelectSeq = 0)
        {
            // Without a member there is nothing to reload.
            if (_member == null)
            {
                return;
            }
            try
            {
                // When loading fails, the old member stays and the tabs are not reloaded.
                Member lReloaded = new Member(_user, _member.Id, true, 1);
                _member = lReloaded;
                _subKeepKindFor = lReloaded;
                _blocked = lReloaded.Blocked;
            }
            catch (Exception lEx)
            {
                Warn?.Invoke(lEx.Message);
                return;
            }
            // The sequence to select is stored before the tab loads, so the load can pick it up.
            _selectSeqAfterLoad = aSelectSeq;
            ClearTabs();
            RaiseState();
            LoadTab(_currentTab);
        }
    }
}
