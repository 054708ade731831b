/*
 * Drives the subscription part of a member form. When a row is selected, LoadSubLine fills the
 * detail fields and the discount picker; the discount and amount fields are then kept consistent
 * through RecalculateDiscount and ActionPicked. The add, delete or undo, extend, pay, ticket and
 * option commands act on the selected row, and most of them first go through CheckChangedSubs so
 * unsaved edits are saved or discarded. The shared flags _subSync, _subAdd and _subChanged track
 * whether fields are being filled by code, whether a new line is being drafted, and whether there
 * are unsaved edits. Most commands end with ReloadMember.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Runtime.CompilerServices;
using Drabezo.TorveNo.BusinessLayer;
using static Drabezo.TorveNo.DataLayer.DLMember;

namespace TorveNo;

/// <summary>
/// Abonnementen-beheer van de ledenfiche: detailformulier van een abonnementsregel,
/// toevoegen, verwijderen en verlengen, kortingsacties, ticket en opties.
/// </summary>
public partial class MemberViewModel : ObservableObject, IRecordPhoto
{
    /// <summary>
    /// Vult de kortingsactie-kiezer met de geldige acties.
    /// </summary>
    private void FillActionChoices(List<ClubAction> aValid)
    {
        // The previous value of the guard is saved and restored rather than cleared, so a caller
        // that already holds _subSync keeps it after this returns.
        bool lSync = _subSync;
        _subSync = true;
        try
        {
            _subActions.Clear();
            // Id 0 is the "no discount" entry, always first, so there is always an entry to fall
            // back on.
            _subActions.Add(new SearchChoice { Id = 0, Text = T.Or("lblNoDiscount", "Geen korting") });
            foreach (var l in aValid)
                _subActions.Add(new SearchChoice { Id = l.Id, Text = l.Description });
            // Selects the entry matching the current action, or "no discount" when there is no
            // action or it is not among the valid ones.
            _subActionChoice = _subActions.FirstOrDefault(c => (int)c.Id == (_action?.Id ?? 0)) ?? _subActions[0];
            OnPropertyChanged(nameof(SubActionChoice));
        }
        finally { _subSync = lSync; }
        // Raised after the guard is restored, because the list change can alter whether the
        // discount is shown.
        OnPropertyChanged(nameof(ShowDiscount));
    }

    /// <summary>
    /// The discount applies to price plus options plus pro rata and is capped at that sum. For
    /// example, a fixed amount of 20 on a base of 15 gives 15 - 20 &lt; 0, so the discount becomes
    /// 15. A fixed amount is ignored when the base is zero. With no action the discount stays "0".
    /// Recalc(false) then updates the dependent totals.
    /// </summary>
    private void RecalculateDiscount()
    {
        SubDiscount = "0";
        if (_action != null)
        {
            decimal lAmount = Dec(_subPrice) + Dec(_subOptions) + Dec(_subProRata);
            if (_action.DiscountPercentage != null)
            {
                decimal lApplied = _action.CalculateDiscount(lAmount, null);
                // If the percentage discount would exceed the base, the whole base is used
                // instead.
                SubDiscount = Money(lAmount - lApplied < 0 ? lAmount : lApplied);
            }
            else if (_action.FixedAmount != null && lAmount != 0)
            {
                SubDiscount = Money(lAmount - _action.FixedAmount.Value < 0 ? lAmount : _action.FixedAmount.Value);
            }
        }
        OnPropertyChanged(nameof(ShowDiscount));
        Recalc(false);
    }

    /// <summary>
    /// Verwerkt de gekozen kortingsactie en herrekent de korting; een reeds ingevuld
    /// betaald bedrag blijft staan en het restbedrag wordt herrekend.
    /// </summary>
    private void ActionPicked()
    {
        // A null choice is treated as 0, meaning no discount.
        int lId = ((int?)_subActionChoice?.Id) ?? 0;
        // Nothing changes when the choice equals the current action, which also stops re-entry
        // when the list reselects the same item.
        if (lId == (_action?.Id ?? 0)) return;
        // The paid amount is read before the recalculation so that it can be put back afterwards.
        decimal lPaid = Dec(_subPaid);
        if (lId == 0)
        {
            _action = null;
            // Marks that the discount was removed on purpose, as opposed to there never having
            // been one.
            _actionRemoved = true;
        }
        else
        {
            // If the lookup fails, the line ends up without a discount instead of throwing.
            try { _action = _user.Actions.FindById(lId); } catch { _action = null; }
            _actionRemoved = false;
        }
        RecalculateDiscount();
        if (lPaid != 0)
        {
            SubPaid = Money(lPaid);
            decimal total = Dec(_subPrice) + Dec(_subOptions) + Dec(_subProRata) - Dec(_subDiscount);
            // The remainder is recomputed around the kept paid amount. For example, price 100 with
            // discount 10 and paid 50 gives a remainder of 40.
            SubRemainder = Money(total - lPaid);
            Recalc(true);
        }
    }

    #region LoadSubLine
    /// <summary>
    /// Vult het detailformulier met de gegevens van de gekozen abonnementsregel.
    /// </summary>
    private void LoadSubLine(MemberSubRowVm aRow)
    {
        // Tijdens het toevoegen het formulier niet overschrijven.
        if (_subAdd) return;

        // Every field assignment below runs under the guard. The finally block clears it
        // unconditionally.
        _subSync = true;
        try
        {
            _actionRemoved = false;
            PayMethodRed = false;

            if (aRow == null)
            {
                _action = null;
                // With no row selected, the form is blanked and the method returns early. The
                // finally block still clears the guard.
                SubPrice = SubOptions = SubProRata = SubNote = SubRef = SubRemainder = SubPaid = string.Empty;
                SubDiscount = "0";
                SubPayMethod = PayChoice(0);
                _subPeriodic = false;
                SubHasAutoEnd = false;
                _subShowVisits = false;
                _subActions.Clear();
                PayRows.Clear();
                _subChanged = false;
                return;
            }

            // This can be null when the subscription is no longer known. The pay-type check below
            // treats that case as allowed.
            Subscription lSub = _user.Subscriptions.FindSubscriptionById(aRow.SubscriptionId);
            _action = aRow.ActionId > 0 ? SafeAction(aRow.ActionId) : null;
            SubNote = aRow.Note ?? string.Empty;
            SubRef = aRow.Reference ?? string.Empty;

            _subTypeChoice = SubTypes.FirstOrDefault(c => c.Id == aRow.SubscriptionId);
            // If the row's type is missing from the list, the list is refreshed once and the
            // lookup is tried again. The choice may still end up null.
            if (_subTypeChoice == null)
            {
                RefreshSubTypes();
                // The guard is set again after the refresh so that the reassignment and
                // notifications below still run under it.
                _subSync = true;
                _subTypeChoice = SubTypes.FirstOrDefault(c => c.Id == aRow.SubscriptionId);
            }
            OnPropertyChanged(nameof(SubTypeChoice));

            SubPayMethod = PayChoice(Math.Max(0, aRow.PayMethodId));
            _subPeriodic = aRow.AutoExtend;
            // Periodic payment is allowed only when the subscription is unknown or its duration
            // unit is years, weeks or months. For any other unit the periodic flag is forced off.
            _payTypeAllowed = lSub == null
                || lSub.DurationUnit == TimeTypes.Type.Years
                || lSub.DurationUnit == TimeTypes.Type.Weeks
                || lSub.DurationUnit == TimeTypes.Type.Months
                || lSub.DurationUnit == TimeTypes.Type.Years;
            if (!_payTypeAllowed)
                _subPeriodic = false;
            OnPropertyChanged(nameof(SubPayTypeIndex));

            SubBegin = aRow.Begin.Date;
            SubHasEnd = aRow.End != null;
            // With no end date, the end field falls back to the begin date so the date picker
            // always has a value.
            SubEnd = (aRow.End ?? aRow.Begin).Date;
            if (aRow.AutoEnd == null)
                SubHasAutoEnd = false;
            else
            {
                SubAutoEnd = aRow.AutoEnd.Value.Date;
                // The auto-end date is shown only for periodic lines, even when the row carries
                // one.
                SubHasAutoEnd = _subPeriodic;
            }
            // When there is no auto end but there is an end date, the auto-end field mirrors that
            // end date.
            if (!_subHasAutoEnd && _subHasEnd) SubAutoEnd = _subEnd;

            _subShowVisits = aRow.VisitsLeft != null;
            // Visits are clamped to zero or more. The field shows "0" when the row does not track
            // visits.
            SubVisits = aRow.VisitsLeft != null ? Math.Max(0, aRow.VisitsLeft.Value).ToString() : "0";

            decimal lDiscountAmount = aRow.Discount ?? 0;
            SubDiscount = Money(lDiscountAmount);
            SubPrice     = Money(aRow.Amount);
            SubProRata   = Money(aRow.ProRata);
            SubOptions   = Money(aRow.Options);
            SubRemainder = Money(aRow.Remainder);
            // The paid amount is not stored on the row and is derived instead. For example, 50 +
            // 10 options + 0 pro rata - 5 discount - 15 remainder gives 40.
            SubPaid      = Money(aRow.Amount + aRow.Options + aRow.ProRata - lDiscountAmount - aRow.Remainder);

            LoadActions();
            Recalc(false);
            ShowPayments(aRow);
            // Filling the form is not counted as a user change.
            _subChanged = false;
        }
        catch (Exception x)
        {
            // Any failure while loading is reported as a warning, and the form keeps whatever was
            // filled up to that point.
            Warn?.Invoke(x.Message);
        }
        finally
        {
            _subSync = false;
        }

        // These notifications are raised after the guard is cleared.
        OnPropertyChanged(nameof(ShowAutoEnd));
        RaiseSubState();
    }

    private ClubAction SafeAction(int aId)
    {
        // If the lookup throws, the line is treated as having no discount.
        try { return _user.Actions.FindById(aId); } catch { return null; }
    }
    #endregion

    #region Kommandos
    /// <summary>
    /// Start het toevoegen van een abonnement, eventueel met een vooraf gekozen abonnementstype;
    /// anders wordt het type van de geselecteerde regel voorgesteld.
    /// </summary>
    public void AddSub(int aPreselectSubId = 0)
    {
        // AddSub does nothing when subscriptions are disabled, or when the user cancels the save
        // prompt or saving fails.
        if (!SubsEnabled) return;
        if (!CheckChangedSubs()) return;

        SubDetailCollapsed = false;
        // The type is preselected from the argument, otherwise from the selected row's type,
        // otherwise 0, which matches no type.
        int lPrevious = aPreselectSubId > 0 ? aPreselectSubId : _subRow?.SubscriptionId ?? 0;
        // The contracts filter is switched off and the list refilled before drafting, so the full
        // subscription list is shown.
        if (_subContracts)
        {
            _subContracts = false;
            RaiseSubFilters();
            FillSubs();
        }
        // _subAdd is set before the fields are cleared. While it is set, LoadSubLine returns at
        // once, so selection changes cannot overwrite the draft.
        _subAdd = true;
        _subSync = true;
        try
        {
            _action = null;
            _actionRemoved = false;
            PayMethodRed = false;
            SubPayMethod = PayChoice(0);
            SubOptions = string.Empty;
            SubDiscount = "0";
            _subPeriodic = false;
            OnPropertyChanged(nameof(SubPayTypeIndex));
            SubHasEnd = true;
            SubNote = SubRef = string.Empty;
            SubPrice = SubProRata = SubPaid = SubRemainder = string.Empty;
            _subActions.Clear();
            PayRows.Clear();
            RefreshSubTypes();
            // The guard is set again after RefreshSubTypes, so the choice below is assigned under
            // it.
            _subSync = true;
            _subTypeChoice = SubTypes.FirstOrDefault(c => c.Id == lPrevious);
            OnPropertyChanged(nameof(SubTypeChoice));
        }
        finally { _subSync = false; }

        if (_subTypeChoice != null)
            SubRun(SubTypeChosen);
        // The draft counts as unsaved from the start, so leaving it triggers the save prompt.
        _subChanged = true;
        RaiseSubState();
    }

    public void DeleteOrUndoSub(List<MemberSubRowVm> aRows)
    {
        // While drafting, this command works as undo: it drops the draft and refills the list
        // without deleting anything or asking.
        if (_subAdd)
        {
            _subAdd = false;
            _subChanged = false;
            FillSubs();
            return;
        }
        if (aRows == null || aRows.Count == 0 || !CanDeleteSub) return;
        // If no Ask handler is set, the answer counts as no and nothing is deleted.
        if (!(Ask?.Invoke(T.Get("msgAskDeleteSub")) ?? false)) return;
        try
        {
            // All selected rows are deleted in a single call, identified by their pay sequences.
            ReturnModel lModel = _member.Subscriptions.Delete(aRows.Select(r => r.PaySequence).ToList(), EmpName, ClubId);
            // A failed delete raises a warning only when a message came back.
            if (lModel.ReturnCode != ReturnCodes.Success && !string.IsNullOrEmpty(lModel.Message))
                Warn?.Invoke(lModel.Message);
        }
        catch (Exception x)
        {
            Warn?.Invoke(x.Message);
        }
        // The member is reloaded whether or not the delete succeeded. Passing 0 requests no
        // specific row.
        _subChanged = false;
        ReloadMember(0);
    }

    public void ExtendSub()
    {
        // The row is captured first, so the reload after extending selects that row by its pay
        // sequence.
        MemberSubRowVm lRow = _subRow;
        if (lRow == null || !CanExtendSub || !CheckChangedSubs()) return;
        try
        {
            // A null result counts as success. Only a non-success result raises a warning.
            ReturnModel lResult = lRow.Line.AutoExtendSubscription(Emp);
            if (lResult != null && lResult.ReturnCode != ReturnCodes.Success)
                Warn?.Invoke(lResult.Message);
        }
        catch (Exception x)
        {
            Warn?.Invoke(x.Message);
        }
        // The detail panel is expanded so the extended line is visible after the reload.
        SubDetailCollapsed = false;
        ReloadMember(lRow.PaySequence);
    }

    /// <summary>
    /// Geeft het lid terug voor de betaaldialoog, of <c>null</c> als betalen niet kan.
    /// </summary>
    public Member PaymentMember()
    {
        // Unsaved edits must be saved or discarded first. Null tells the caller not to open the
        // payment dialog.
        if (!CanPaySub || !CheckChangedSubs()) return null;
        return _member;
    }

    /// <summary>
    /// Ticket voor het geselecteerde abonnement: abonnementsnaam, periode in de notitie,
    /// bedrag en betaalwijze. Nul bij niets te printen (geen regel, <c>_subAdd</c>).
    /// </summary>
    internal Helpers.ReceiptModel SubTicket(string aPrinter)
    {
        if (_member == null || _subRow == null || _subAdd) return null;
        var lReceipt = Helpers.ReceiptBuilder.New(aPrinter,
            Helpers.ReceiptBuilder.Text("btnTicket", "Ticket"));
        Helpers.ReceiptBuilder.SetCustomer(lReceipt, _member);
        // The period is built from the form's current dates, falling back to the row's begin date.
        // The end date is added only when an end is set, and visits left only when the line tracks
        // visits.
        string lPeriod = T.Get("lblFrom") + " " + (_subBegin ?? _subRow.Begin).ToShortDateString();
        if (_subHasEnd && _subEnd.HasValue)
            lPeriod += " " + T.Get("lblTo") + " " + _subEnd.Value.ToShortDateString();
        if (_subShowVisits)
            lPeriod += " · " + T.Get("lblvisitsleft") + ": " + _subVisits;
        // The total uses the same formula as in ActionPicked: price plus options plus pro rata
        // minus discount. Unsaved form values are included.
        decimal lTotal = Dec(_subPrice) + Dec(_subOptions) + Dec(_subProRata) - Dec(_subDiscount);
        lReceipt.Lines.Add(new Helpers.ReceiptLineModel
        {
            Quantity = 1,
            Name = _subTypeChoice?.Text ?? _subRow.Type,
            Note = lPeriod,
            Total = Round(lTotal)
        });
        lReceipt.TotalQuantity = 1;
        lReceipt.TotalAmount = Round(lTotal);
        lReceipt.PayMethodName = _subPay?.Text ?? string.Empty;
        // BTW per tarief opgesplitst over de abonnementsbetalingen van het abonnement.
        try
        {
            // The VAT dictionary is keyed by rate. Each payment contributes up to three rate and
            // amount pairs, and amounts for equal rates are combined through AddVat.
            var lVats = new Dictionary<decimal, decimal>();
            foreach (MemberPayment lPayment in new MemberSubscription(_user, _subRow.PaySequence, _member).Payments())
            {
                Helpers.ReceiptBuilder.AddVat(lVats, lPayment.Vat1, lPayment.Amount1);
                Helpers.ReceiptBuilder.AddVat(lVats, lPayment.Vat2, lPayment.Amount2);
                Helpers.ReceiptBuilder.AddVat(lVats, lPayment.Vat3, lPayment.Amount3);
            }
            // VAT lines are added in ascending rate order.
            foreach (var l in lVats.OrderBy(x => x.Key))
                lReceipt.Vat.Add(new Helpers.ReceiptVatModel { Percent = l.Key, Amount = l.Value });
        }
        catch { }
        decimal lOwn = Dec(_subRemainder);
        // An open-balance line is added only for a positive remainder.
        if (lOwn > 0)
            lReceipt.Extras.Add(new Helpers.ReceiptPayModel
            {
                Name = Helpers.ReceiptBuilder.Text("lblOpenRemainder", "Openstaand saldo"),
                Amount = Round(lOwn)
            });
        return lReceipt;
    }

    /// <summary>
    /// Herlaadt het lid na de betaaldialoog, met de geselecteerde abonnementsregel.
    /// </summary>
    public void AfterPayment()
    {
        ReloadMember(_subRow?.PaySequence ?? 0);
    }

    #endregion

    #region Intern
    /// <summary>
    /// Vraagt bij niet-bewaarde wijzigingen of ze bewaard moeten worden. Bij ja wordt het
    /// resultaat van het bewaren teruggegeven; anders worden de wijzigingen verworpen
    /// en wordt <c>true</c> teruggegeven.
    /// </summary>
    public bool CheckChangedSubs()
    {
        // When there is nothing unsaved, or subscriptions are disabled, the caller may proceed at
        // once.
        if (!_subChanged || !SubsEnabled) return true;
        // If no Ask handler is set, this counts as no, so the edits are discarded.
        if (Ask?.Invoke(T.Get("msgSaveChanges")) ?? false)
            return SaveSub();
        _subChanged = false;
        // A discarded draft is removed by refilling the list from stored data.
        if (_subAdd)
        {
            _subAdd = false;
            FillSubs();
        }
        RaiseSubState();
        return true;
    }

    private List<SubOptionChoice> OptionChoices(Subscription aSub, int aClubId)
    {
        // Option amounts are multiplied by the number of months the non-periodic subscription
        // covers. For example, a 6-month term with an option of 5 gives 30. Units other than
        // months count as 12. Periodic lines, and subscriptions without a pay period or a positive
        // quantity, use 1.
        int lMonths = 1;
        if (!_subPeriodic && aSub.HasPayPeriod && aSub.Quantity > 0)
            lMonths = aSub.DurationUnit == TimeTypes.Type.Months ? aSub.Quantity : 12;
        var lGroup = Emp?.AccessGroupId;
        var lSeen = new HashSet<int>();
        var lChoices = new List<SubOptionChoice>();
        foreach (SubscriptionOption lOption in aSub.get_OptionList(aClubId))
        {
            // Duplicate option ids are skipped, and only the first occurrence is kept.
            if (!lSeen.Add(lOption.OptionId)) continue;
            Option lItem = null;
            // If the option lookup fails, the choice shows the option id as its text.
            try { lItem = lOption.Option; } catch { }
            var lChoice = new SubOptionChoice { OptionId = lOption.OptionId, Text = lItem?.Description ?? lOption.OptionId.ToString(), Exclusive = lOption.Exclusive };
            if (lOption.HasAmount)
            {
                lChoice.Amount = lMonths * lOption.Amount;
                lChoice.Extra = SafeCurrency(lChoice.Amount.Value);
                // A pro-rata note is added unless the club parameter is set to "1" or the
                // subscription has no pro rata.
                if (Param("disable_prorata_options") != "1" && aSub.ProRata)
                    lChoice.Extra += " + " + T.Get("LBLPRORATA");
            }
            else if (lOption.HasPercentage)
            {
                lChoice.Percentage = lOption.Percentage;
                lChoice.Extra = lOption.Percentage + "%";
            }
            // An option is blocked when it has an access group and the employee has no group or a
            // different one. Blocked options are shown but disabled.
            lChoice.Blocked = lItem?.AccessGroupId != null && (lGroup == null || lItem.AccessGroupId.Value != lGroup.Value);
            lChoice.IsEnabled = !lChoice.Blocked;
            lChoices.Add(lChoice);
        }
        return lChoices;
    }

    /// <summary>
    /// If currency formatting through the user throws, plain Money formatting is used instead.
    /// </summary>
    private string SafeCurrency(decimal d) { try { return _user.RoundMoneyCurrency(d); } catch { return Money(d); } }
    #endregion

    #region Opties
    /// <summary>
    /// Opties wijzigen kan bij een geselecteerde abonnementsregel, als de medewerker
    /// betalingen mag toevoegen en het SEPA-akkoord in orde is.
    /// </summary>
    public bool CanEditSubOptions { get { return HasSubLine && Emp?.AllowMemberPayAdd == true && SepaOk; } }

    /// <summary>Aantal opties van de geselecteerde abonnementsregel.</summary>
    public int SubOptionCount { get { if (!HasSubLine) return 0; try { return _subRow.Line?.Options.Count ?? 0; } catch { return 0; } } }

    /// <summary>Wijzigt de opties van de geselecteerde abonnementsregel en herrekent het abonnement.</summary>
    public void EditSubOptions()
    {
        // Options are edited only when allowed. Pending form edits are resolved first, and the
        // method stops if the row is then gone.
        if (!CanEditSubOptions || _member == null) return;
        if (!CheckChangedSubs() || _subRow == null) return;
        int lPay = _subRow.PaySequence;
        // Club 0 falls back to the member's owner club.
        int lClub = ClubId == 0 ? _member.OwnerId : ClubId;
        string lAuthor = Emp?.FullName ?? string.Empty;
        MemberSubscriptionOptionsChange lChange;
        // The change object is built from the form's current price. A failure here aborts with a
        // warning.
        try { lChange = new MemberSubscriptionOptionsChange(_user, _member, lPay, Dec(_subPrice)); }
        catch (Exception x) { Warn?.Invoke(x.Message); return; }
        List<SubOptionChoice> lPicked = ChooseOptions?.Invoke(EditOptionChoices(lChange, lClub));
        // A null result means the dialog was cancelled.
        if (lPicked == null) return;
        IReadOnlyList<int> lBefore = lChange.OptionIdsBefore;
        List<int> lPickedIds = lPicked.Select(c => c.OptionId).ToList();
        // Options to remove are those present before but not picked. Options to add are picked
        // ones that were not present before, with their amount or percentage.
        List<int> lRemove = lBefore.Where(id => !lPickedIds.Contains(id)).ToList();
        List<(int OptionId, decimal? Amount, decimal? Percentage)> lAdd = lPicked
            .Where(c => !lBefore.Contains(c.OptionId))
            .Select(c => (c.OptionId, c.Amount, c.Percentage))
            .ToList();
        // An unchanged selection saves nothing and skips the reload.
        if (lRemove.Count == 0 && lAdd.Count == 0) return;
        try
        {
            ReturnModel lModel = lChange.SaveOptions(lRemove, lAdd, lAuthor);
            // On a failed save, the method returns before the reload, so the form stays as it was.
            if (lModel.ReturnCode != ReturnCodes.Success) { Warn?.Invoke(lModel.Message); return; }
            // Per toegevoegde of verwijderde optie vragen of ze ook in de toekomstige
            // betalingen verwerkt moet worden.
            foreach (int lAdded in lChange.AddedOptionIds)
                if (Ask?.Invoke(T.Get("msgAddFutureOption", OptionName(lAdded), "", "")) ?? false)
                    lChange.AddFutureOption(lAdded, lAuthor);
            foreach (int lRemoved in lChange.RemovedOptionIds)
                if (Ask?.Invoke(T.Get("msgDeleteFutureOption", OptionName(lRemoved), "", "")) ?? false)
                    lChange.DeleteFutureOption(lRemoved, lAuthor);
            // Herrekent het abonnement met de nieuwe opties.
            lChange.Recalculate(PayId, lAuthor, lClub, CurrentClub?.Id ?? 0);
        }
        catch (Exception x) { Warn?.Invoke(x.Message); }
        // The reload selects the same line again by its pay sequence.
        _subChanged = false;
        ReloadMember(lPay);
    }

    private string OptionName(int aOptionId)
    {
        // If the option is unknown or the lookup fails, the option id is shown instead of a name.
        try { return _user.Options.FindById(aOptionId)?.Description ?? aOptionId.ToString(); }
        catch { return aOptionId.ToString(); }
    }

    /// <summary>
    /// Keuzelijst voor <see cref="EditSubOptions"/>: eerst de huidige opties (aangevinkt,
    /// eventueel geblokkeerd), daarna de nog niet gekozen opties van het abonnement.
    /// Na een exclusieve optie worden de volgende keuzes uitgeschakeld.
    /// </summary>
    private List<SubOptionChoice> EditOptionChoices(MemberSubscriptionOptionsChange aChange, int aClubId)
    {
        var lResult = new List<SubOptionChoice>();
        Subscription lSubscription = aChange.Subscription;
        List<SubscriptionOption> lSubOptions = null;
        // If loading the option list fails, no current option is marked exclusive, and the
        // additional choices are still added.
        try { lSubOptions = lSubscription?.get_OptionList(aClubId); } catch { }
        var lGroup = Emp?.AccessGroupId;
        bool lAllow = true;
        foreach (STMEMBERPAYOPTIONRow lRow in aChange.Options)
        {
            Option lItem = null;
            try { lItem = _user.Options.FindById(lRow.option_id); } catch { }
            var lChoice = new SubOptionChoice
            {
                OptionId = lRow.option_id,
                Text = lItem?.Description ?? lRow.option_id.ToString(),
                IsChecked = true
            };
            // For current options, the stored amount is shown as is, without the month multiplier
            // that OptionChoices applies.
            if (!lRow.IsamountNull())
            {
                lChoice.Amount = lRow.amount;
                lChoice.Extra = SafeCurrency(lRow.amount);
                if (Param("disable_prorata_options") != "1" && lSubscription?.ProRata == true)
                    lChoice.Extra += " + " + T.Get("LBLPRORATA");
            }
            lChoice.Exclusive = lSubOptions?.Any(o => o.OptionId == lRow.option_id && o.Exclusive) == true;
            lChoice.Blocked = lItem?.AccessGroupId != null && (lGroup == null || lItem.AccessGroupId.Value != lGroup.Value);
            // Only the first exclusive current option stays enabled. Every choice after it,
            // current or new, is disabled. For example, current options A (exclusive) and B leave
            // A enabled, while B and all unpicked options are disabled.
            lChoice.IsEnabled = lAllow && !lChoice.Blocked;
            if (lAllow && lChoice.Exclusive) lAllow = false;
            lResult.Add(lChoice);
        }
        // Without a known subscription, only the current options are offered.
        if (lSubscription == null) return lResult;
        var lHave = new HashSet<int>(lResult.Select(c => c.OptionId));
        // Unpicked options keep their blocked state from OptionChoices, and they start unchecked.
        foreach (SubOptionChoice lChoice in OptionChoices(lSubscription, aClubId).Where(c => !lHave.Contains(c.OptionId)))
        {
            if (!lAllow) lChoice.IsEnabled = false;
            lResult.Add(lChoice);
        }
        return lResult;
    }

    /// <summary>
    /// The two ranges have inclusive bounds. They overlap when either end of the first range lies
    /// in the second, or the first range covers the second. For example, 1–10 against 5–20 overlaps
    /// because 10 lies in 5–20.
    /// </summary>
    private static bool Overlaps(DateTime aBegin, DateTime aEnd, DateTime aRowBegin, DateTime aRowEnd)
    {
        return ((aBegin >= aRowBegin && aBegin <= aRowEnd) || (aEnd >= aRowBegin && aEnd <= aRowEnd)
                 || (aBegin <= aRowBegin && aEnd >= aRowEnd));
    }
    #endregion
}
