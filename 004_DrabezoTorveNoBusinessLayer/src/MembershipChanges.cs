using Drabezo.TorveNo.DataLayer;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Drabezo.TorveNo.BusinessLayer
{
    /// <summary>
    /// Wijzigingen aan de lopende en toekomstige diensten van een lid: het overzicht,
    /// stoppen, hervatten, pauzeren, de prijs aanpassen en omzetten naar een andere dienst.
    /// </summary>
    public class MembershipChanges : BusinessObject
    {
        public MembershipChanges(ConnectedUser aConnectedUser)
        {
            ConnectedUser = aConnectedUser;
        }

        /// <summary>
        /// 'Vandaag', volgens de klok van de club.
        /// </summary>
        private DateTime Today => ConnectedUser.Now.Date;

        // ------------------------------------------------------------------
        // Overzicht van de lopende/toekomstige diensten
        // ------------------------------------------------------------------

        /// <summary>
        /// De lopende en toekomstige diensten van een lid, per dienst tot een run
        /// gegroepeerd, op volgorde van begindatum.
        ///
        /// Kosten die niet prolongeren worden niet getoond.
        /// </summary>
        /// <param name="aMember">Het lid</param>
        public List<MembershipRun> Runs(Member aMember)
        {
            return Runs(aMember, false);
        }

        /// <param name="aWithCosts">Ook prolongerende kosten meenemen.</param>
        public List<MembershipRun> Runs(Member aMember, bool aWithCosts)
        {
            MemberSubscriptions lMemberSubscriptions = new MemberSubscriptions(ConnectedUser, aMember);
            MembershipStopSignature lSignature = new MembershipStopSignature(ConnectedUser);
            List<MembershipRun> lRuns = new List<MembershipRun>();

            // Only lines that are not deleted and end today or later count; a line without an end
            // date is always kept. Ordering comes before grouping, so each group keeps begin-date
            // order and groups appear in the order of their earliest line.
            foreach (var lGroup in lMemberSubscriptions.Items
                .Where(l => (l.SubscriptionType == SubType.Subscription || (aWithCosts && l.SubscriptionType == SubType.Cost))
                    && !l.Deleted.HasValue
                    && (!l.EndDate.HasValue || l.EndDate.Value.Date >= Today))
                .OrderBy(l => l.BeginDate)
                .ThenBy(l => l.Id)
                .GroupBy(l => l.SubscriptionId))
            {
                List<MemberSubscription> lLines = lGroup.ToList();
                // Lines are ordered by begin date, so this picks the earliest period that has
                // already started; when every period lies in the future the first upcoming one
                // stands in as the current period.
                MemberSubscription lFirst = lLines.FirstOrDefault(l => l.BeginDate.Date <= Today) ?? lLines[0];
                // The last line by begin date carries the prolongation settings (AutoExtend,
                // AutoEndDate) for the whole run.
                MemberSubscription lLast = lLines[lLines.Count - 1];
                bool lIsCost = lFirst.SubscriptionType == SubType.Cost;

                // Een kost telt alleen mee als ze prolongeert
                if (lIsCost && !lLast.AutoExtend)
                {
                    continue;
                }

                MembershipRun lRun = new MembershipRun
                {
                    SubscriptionId = lGroup.Key,
                    Name = lFirst.Subscription?.Description ?? string.Empty,
                    IsCost = lIsCost,
                    Lines = lLines,
                    Current = lFirst,
                    Last = lLast,
                    Prolongs = lLast.AutoExtend,
                    ProlongsUntil = lLast.AutoEndDate,
                    NeedsSignature = lSignature.RequiresSignature(lFirst)
                };

                // De vroegste einddatum die het lid zelf kan kiezen
                if (lRun.Prolongs)
                {
                    // If ShowStopEndDate throws, the run is still listed, just without an earliest
                    // member stop, so the Stop check against it is skipped.
                    try
                    {
                        lRun.EarliestMemberStop = lFirst.ShowStopEndDate;
                    }
                    catch (Exception)
                    {
                        lRun.EarliestMemberStop = null;
                    }
                }

                if (lRun.NeedsSignature)
                {
                    lRun.OpenStopRequest = lSignature.OpenFor(lFirst.Id);
                }

                lRuns.Add(lRun);
            }

            return lRuns;
        }

        // ------------------------------------------------------------------
        // Stoppen
        // ------------------------------------------------------------------

        /// <summary>
        /// Stopt per 'aStopDate' - de stopdatum schuift op naar het einde van de periode
        /// waarin ze valt; vóór de vroegste einddatum stoppen kan alleen met 'aBeforeContractEnd'.
        ///
        /// Stoppen is afkorten: regels na de stopdatum worden verwijderd.
        /// </summary>
        /// <param name="aLineId">Een van de regels van de run - dezelfde uitkomst ongeacht welke</param>
        /// <param name="aStopDate">Afgelopen per deze datum</param>
        /// <param name="aOverrideReason">Reden om zonder handtekening te stoppen</param>
        /// <param name="aCreatedBy">Mutatielog</param>
        public MembershipStopResult Stop(Member aMember, int aLineId, DateTime aStopDate, string aOverrideReason, bool aBeforeContractEnd, string aCreatedBy)
        {
            MembershipStopResult lResult = new MembershipStopResult();

            // Costs are included, so a prolonging cost can also be stopped; Switch and ChangePrice
            // look up memberships only.
            List<MembershipRun> lRuns = Runs(aMember, true);
            MembershipRun lRun = lRuns.FirstOrDefault(r => r.Lines.Any(l => l.Id == aLineId));

            if (lRun == null)
            {
                return lResult.Refuse("That line is not a running or coming membership or prolonging cost of this member.");
            }

            lResult.Run = lRun;

            if (!lRun.Prolongs)
            {
                return lResult.Refuse("'" + lRun.Name + "' does not prolong: it ends on its own"
                    + (lRun.Last.EndDate.HasValue ? $" on {lRun.Last.EndDate.Value:yyyy-MM-dd}." : "."));
            }

            DateTime lStop = aStopDate.Date;
            if (lStop < lRun.Current.BeginDate.Date)
            {
                return lResult.Refuse(string.Format("The stop date is before the start of the current period ({0:yyyy-MM-dd}).", lRun.Current.BeginDate));
            }

            // De periode waarin de stopdatum valt, loopt tot haar einde
            MemberSubscription lCoveringPeriod = lRun.Lines.FirstOrDefault(l =>
                l.BeginDate.Date <= lStop && l.EndDate.HasValue && l.EndDate.Value.Date >= lStop);

            if (lCoveringPeriod != null)
            {
                lStop = lCoveringPeriod.EndDate.Value.Date;
            }

            // ProlongsUntil is the date the run is already set to end. A stop on or after that
            // date would change nothing, so it is refused.
            if (lRun.ProlongsUntil.HasValue && lStop >= lRun.ProlongsUntil.Value.Date)
            {
                return lResult.Refuse(string.Format(
                    "'{0}' already ends on {1:yyyy-MM-dd}. Give an earlier date, or resume it to let it prolong again.", lRun.Name, lRun.ProlongsUntil.Value));
            }

            // This test uses the stop date after it has moved to the period end, so a date inside
            // the period that holds EarliestMemberStop is allowed.
            if (lRun.EarliestMemberStop.HasValue && lStop < lRun.EarliestMemberStop.Value.Date && !aBeforeContractEnd)
            {
                lResult.EarliestWithoutOverride = lRun.EarliestMemberStop.Value.Date;

                return lResult.Refuse(string.Format(
                    "The member can only stop '{0}' from {1:yyyy-MM-dd} on (contract and paid periods). Stopping earlier has to be asked for explicitly.", lRun.Name, lRun.EarliestMemberStop.Value));
            }

            // De handtekening voor het stoppen
            MembershipStopSignature lSignature = new MembershipStopSignature(ConnectedUser);
            // A non-null lMissing means the stop may not go ahead. The pending-signature case is
            // recognised only by this exact key.
            MembershipStopRequest lRequest = lSignature.CheckStop(lRun.Current, lStop, aOverrideReason, aCreatedBy, out string lMissing);

            if (lMissing != null)
            {
                lResult.SignatureMissing = true;

                return lResult.Refuse(lMissing == "msgStopSignaturePending"
                    ? "'" + lRun.Name + "' needs the member's signed stop form, and the request sent to the member is not signed yet."
                    : "'" + lRun.Name + "' needs the member's signed stop form. Start it in TorveNo (member file, stop), or give a reason to stop without a signature.");
            }

            // A signed request wins over the computed date, even if its date lies outside the
            // checks above.
            if (lRequest != null && lRequest.Status == StopRequestStatus.Signed)
            {
                // De ondertekende aanvraag bepaalt de stopdatum
                lStop = lRequest.StopDate.Date;
            }

            MemberSubscriptions lMemberSubscriptions = new MemberSubscriptions(ConnectedUser, aMember);
            // The lines are deleted before the request is marked processed. If deleting throws,
            // the request stays open and can be used again.
            lMemberSubscriptions.DeleteFutureLines(lRun.SubscriptionId, lRun.Current.BeginDate, lStop, aCreatedBy);

            lSignature.MarkProcessed(lRequest, lRun.Current, aCreatedBy);

            lResult.EndsOn = lStop;
            lResult.StoppedWithoutSignature = lRequest?.Status == StopRequestStatus.Override;

            // Wat er na de stopdatum van deze dienst overblijft
            MemberSubscriptions lAfterStop = new MemberSubscriptions(ConnectedUser, aMember);

            foreach (MemberSubscription lLine in lAfterStop.Items.Where(l =>
                l.SubscriptionId == lRun.SubscriptionId && l.BeginDate.Date > lStop))
            {
                if (lLine.Deleted.HasValue)
                {
                    lResult.RemovedLines.Add(lLine);
                }
                else
                {
                    lResult.KeptLinesAfterStop.Add(lLine);
                }
            }

            // Andere diensten die na de stopdatum nog prolongeren
            lResult.StillProlonging.AddRange(Runs(aMember, true)
                .Where(r => r.SubscriptionId != lRun.SubscriptionId
                    && r.Prolongs
                    && (!r.ProlongsUntil.HasValue || r.ProlongsUntil.Value.Date > lStop)));

            return lResult;
        }

        // ------------------------------------------------------------------
        // Hervatten
        // ------------------------------------------------------------------

        /// <summary>
        /// Haalt de einddatum van een gestopte dienst weg, zodat ze weer prolongeert.
        /// Een open stopaanvraag wordt geannuleerd.
        /// </summary>
        /// <param name="aEmployee">Indien gegeven wordt meteen de volgende periode aangemaakt</param>
        public MembershipStopResult Resume(Member aMember, int aLineId, string aCreatedBy, Employee aEmployee)
        {
            MembershipStopResult lResult = new MembershipStopResult();

            MembershipRun lRun = Runs(aMember, true).FirstOrDefault(r => r.Lines.Any(l => l.Id == aLineId));

            if (lRun == null)
            {
                return lResult.Refuse("That line is not a running or coming membership or prolonging cost of this member. A membership that has already ended cannot be resumed: add a new one.");
            }

            lResult.Run = lRun;

            if (!lRun.ProlongsUntil.HasValue)
            {
                return lResult.Refuse("'" + lRun.Name + "' has no end date: it already prolongs until it is stopped.");
            }

            lResult.EndedOn = lRun.ProlongsUntil;

            // A null auto end date lets the last period prolong again with no end.
            lRun.Last.UpdateAutoEndDate(null, aCreatedBy);

            // Any open stop request is cancelled so it cannot stop the run again later. It is
            // keyed on the current line, as Runs looks up requests by the current line, or on the
            // last line, which holds the stop date.
            new MembershipStopSignature(ConnectedUser).CancelOpen(lRun.Current.Id, aCreatedBy);
            new MembershipStopSignature(ConnectedUser).CancelOpen(lRun.Last.Id, aCreatedBy);

            if (aEmployee != null)
            {
                // The outcome of the extension only sets NextPeriodAdded; the resume itself counts
                // as done either way.
                ReturnModel lExtended = lRun.Last.AutoExtendSubscription(aEmployee);
                lResult.NextPeriodAdded = lExtended.ReturnCode == ReturnCodes.Success;
            }

            return lResult;
        }

        // ------------------------------------------------------------------
        // Pauzeren
        // ------------------------------------------------------------------

        /// <summary>
        /// De regels die op of na 'aFrom' eindigen en gepauzeerd kunnen worden (geen kosten).
        /// </summary>
        public List<MemberSubscription> PauseLines(Member aMember, DateTime aFrom)
        {
            return aMember.Subscriptions.Items
                .Where(l => l.SubscriptionType != SubType.Cost
                    && !l.Deleted.HasValue
                    && l.EndDate.HasValue
                    && l.EndDate.Value.Date >= aFrom.Date)
                .OrderBy(l => l.BeginDate)
                .ToList();
        }

        public MembershipPauseCheck CheckPause(Member aMember, DateTime aFrom, DateTime aTo, Employee aEmployee)
        {
            return CheckPause(aMember, aFrom, aTo, aEmployee, null, false);
        }

        /// <summary>
        /// Controleert of een pauze van 'aFrom' tot en met 'aTo' kan, zonder ze vast te leggen.
        /// </summary>
        /// <param name="aLineId">De te pauzeren regel - anders de automatisch gekozen dienst</param>
        public MembershipPauseCheck CheckPause(Member aMember, DateTime aFrom, DateTime aTo, Employee aEmployee, int? aLineId, bool aOverrule)
        {
            MembershipPauseCheck lCheck = new MembershipPauseCheck
            {
                From = aFrom.Date,
                To = aTo.Date,
                Days = (aTo.Date - aFrom.Date).Days + 1
            };

            MemberSuspensions lSuspensions = new MemberSuspensions(ConnectedUser, aMember);

            lCheck.Existing = lSuspensions.Items
                .Where(s => s.EndDate.Date >= Today.AddYears(-1))
                .OrderByDescending(s => s.BeginDate)
                .ToList();

            lCheck.Line = aLineId.HasValue
                ? PauseLines(aMember, lCheck.From).FirstOrDefault(l => l.Id == aLineId.Value)
                : lSuspensions.GetAutomaticMemberSubscription(lCheck.From);

            if (lCheck.Line == null)
            {
                lCheck.Refusal = aLineId.HasValue
                    ? "That line is not a membership or turn card of this member that ends on or after the start of the pause."
                    : "The member has no membership on that date that can be paused (none running, or its type does not allow a pause).";

                return lCheck;
            }

            Subscription lType = lCheck.Line.Subscription;
            lCheck.Compensation = lType.SuspendType;
            lCheck.AlsoLines = lSuspensions.GetAlsoSuspendableLines(lCheck.From, lCheck.To, lCheck.Line);
            lCheck.MinDays = lType.SuspendMin;
            lCheck.MaxDays = lType.SuspendMax;

            // The true argument asks AddSuspension for a check only, so its rules decide the
            // refusal without storing anything.
            ReturnModel lTry = lSuspensions.AddSuspension(lCheck.From, lCheck.To, string.Empty, lCheck.Line, aEmployee, true, aOverrule, null);

            if (lTry.ReturnCode != ReturnCodes.Success)
            {
                lCheck.Refusal = string.IsNullOrEmpty(lTry.Message) ? lTry.ReturnCode.ToString() : lTry.Message;
            }

            return lCheck;
        }

        public MembershipPauseCheck Pause(Member aMember, DateTime aFrom, DateTime aTo, string aNote, bool aCompensate, int? aSuspendTypeId, Employee aEmployee)
        {
            return Pause(aMember, aFrom, aTo, aNote, aCompensate, aSuspendTypeId, aEmployee, null, false, null);
        }

        /// <summary>
        /// Legt een pauze vast en compenseert ze desgewenst.
        /// </summary>
        /// <param name="aAlsoLineIds">Andere regels die mee gecompenseerd worden</param>
        public MembershipPauseCheck Pause(Member aMember, DateTime aFrom, DateTime aTo, string aNote, bool aCompensate, int? aSuspendTypeId, Employee aEmployee, int? aLineId, bool aOverrule, IEnumerable<int> aAlsoLineIds = null)
        {
            // Pause repeats the full check first, so a refusal from the check stops it before any
            // write.
            MembershipPauseCheck lCheck = CheckPause(aMember, aFrom, aTo, aEmployee, aLineId, aOverrule);

            if (lCheck.Refusal != null)
            {
                return lCheck;
            }

            MemberSuspensions lSuspensions = new MemberSuspensions(ConnectedUser, aMember);
            ReturnModel lAdded = lSuspensions.AddSuspension(lCheck.From, lCheck.To, aNote ?? string.Empty, lCheck.Line, aEmployee, false, aOverrule, aSuspendTypeId);

            if (lAdded.ReturnCode != ReturnCodes.Success)
            {
                lCheck.Refusal = string.IsNullOrEmpty(lAdded.Message) ? lAdded.ReturnCode.ToString() : lAdded.Message;

                return lCheck;
            }

            lCheck.SuspensionId = lAdded.IdCreated;

            // default stands for a suspend type with no compensation; in that case the pause is
            // stored without compensating.
            if (aCompensate && lCheck.Compensation != default)
            {
                MemberSuspension lSuspension = new MemberSuspension(ConnectedUser, lAdded.IdCreated);
                lCheck.CompensatedDays = lSuspension.GetCompensatedDays(lCheck.Line);

                HashSet<int> lAlsoIds = new HashSet<int>(aAlsoLineIds ?? Enumerable.Empty<int>());
                // Extra lines are compensated only when the caller asks for them and they were
                // offered in AlsoLines. Unknown ids are ignored.
                ReturnModel lProcessed = lSuspension.ProcessSuspension(lCheck.Line, aEmployee,
                    lCheck.AlsoLines.Where(l => lAlsoIds.Contains(l.Id)).ToList());

                // If compensation fails, the pause is still stored; SuspensionId stays set and
                // only Compensated reports false.
                lCheck.Compensated = lProcessed.ReturnCode == ReturnCodes.Success;
                lCheck.CompensationMessage = lProcessed.Message;
            }

            return lCheck;
        }

        // ------------------------------------------------------------------
        // Prijs aanpassen
        // ------------------------------------------------------------------

        /// <summary>
        /// Past de prijs aan van de perioden van een lopende dienst vanaf deze datum.
        ///
        /// Alleen wat nog volledig open staat wordt aangepast: een betaalde, gedeeltelijk
        /// betaalde of gekorte periode houdt haar prijs.
        /// </summary>
        /// <param name="aLineId">Een van de regels van de dienst - dezelfde uitkomst ongeacht welke</param>
        /// <param name="aNewAmount">De nieuwe periodeprijs</param>
        /// <param name="aFrom">Perioden die op of na deze datum beginnen</param>
        /// <param name="aReason">Waarom - komt bij de wijziging van de periode</param>
        public MembershipPriceResult ChangePrice(Member aMember, int aLineId, decimal aNewAmount, DateTime aFrom, string aReason, string aCreatedBy, bool aCheckOnly)
        {
            MembershipPriceResult lResult = new MembershipPriceResult
            {
                NewAmount = ConnectedUser.RoundMoney(aNewAmount),
                From = aFrom.Date
            };

            MembershipRun lRun = Runs(aMember).FirstOrDefault(r => r.Lines.Any(l => l.Id == aLineId));

            if (lRun == null)
            {
                return lResult.Refuse("That line is not a running or coming membership of this member.");
            }

            lResult.Run = lRun;

            if (aNewAmount < 0)
            {
                return lResult.Refuse("The price cannot be below 0.");
            }

            // De perioden vanaf 'aFrom' die nog volledig open staan
            List<MemberSubscription> lOpen = new List<MemberSubscription>();

            foreach (MemberSubscription lLine in lRun.Lines.Where(l => l.BeginDate.Date >= lResult.From))
            {
                if (lLine.IsProRataType2RemainderLine)
                {
                    lResult.Skipped.Add((lLine, "the remainder period of a pro rata"));
                }
                else if (Math.Abs(lLine.Remainder - lLine.TotalAmount) >= 0.005m)
                {
                    lResult.Skipped.Add((lLine, "already paid, partly paid or reduced"));
                }
                else if (lLine.SubscriptionAmount == lResult.NewAmount)
                {
                    lResult.AlreadyAtPrice.Add(lLine);
                }
                else
                {
                    lOpen.Add(lLine);
                }
            }

            // This is a first estimate for the dry run. It is worked out again after the update
            // because the club's check may hold the last period.
            lResult.StaysAfterProlongation = lRun.Prolongs
                && (lOpen.Contains(lRun.Last) || lResult.AlreadyAtPrice.Contains(lRun.Last));

            if (lOpen.Count == 0)
            {
                return lResult.Refuse(lResult.AlreadyAtPrice.Count > 0
                    ? string.Format("The open periods of '{0}' from {1:yyyy-MM-dd} on already have that price.", lRun.Name, lResult.From)
                    : string.Format("'{0}' has no period starting on or after {1:yyyy-MM-dd} that is still fully open. A paid period keeps its price, and the next period only exists once the prolongation has prepared it.", lRun.Name, lResult.From));
            }

            // Proefrit: alleen tonen wat er zou veranderen
            if (aCheckOnly)
            {
                foreach (MemberSubscription lLine in lOpen)
                {
                    // In a dry run the old amount is recorded; the club's own check is not run, so
                    // a real run may change fewer periods.
                    lResult.Changed.Add((lLine, lLine.SubscriptionAmount));
                }

                return lResult;
            }

            foreach (MemberSubscription lLine in lOpen)
            {
                // De eigen controle van de club kan een periode tegenhouden
                Tuple<bool, string> lHeld = lLine.CheckBeforeMemberPayUpdate(lLine.SubscriptionId);

                if (!lHeld.Item1)
                {
                    lResult.Skipped.Add((lLine, string.IsNullOrWhiteSpace(lHeld.Item2) ? "held by the club's own check" : lHeld.Item2));
                    continue;
                }

                decimal lOldAmount = lLine.SubscriptionAmount;

                lLine.UpdateAmount(
                    lResult.NewAmount,
                    lLine.OptionsAmount,
                    lLine.ProRataAmount,
                    aCreatedBy,
                    aReason ?? string.Empty,
                    lLine.OwnerId);

                lResult.Changed.Add((lLine, lOldAmount));
            }

            if (lResult.Changed.Count == 0)
            {
                return lResult.Refuse("The club's own check on membership lines held every period; nothing was changed.");
            }

            lResult.StaysAfterProlongation = lRun.Prolongs
                && (lResult.Changed.Any(c => c.Item1.Id == lRun.Last.Id) || lResult.AlreadyAtPrice.Contains(lRun.Last));

            return lResult;
        }

        /// <summary>
        /// Zet een lopende dienst om in 'aNewType', met de dag na 'aLastDayOld' als begin
        /// van de nieuwe dienst.
        ///
        /// De nieuwe dienst wordt voorgesteld en toegevoegd zoals bij Aanschaffen. Prolongeert
        /// de oude dienst nog na 'aLastDayOld', dan wordt ze eerst gestopt; lukt het toevoegen
        /// daarna niet, dan wordt de oude dienst weer hervat.
        /// </summary>
        /// <param name="aMember">Het lid</param>
        /// <param name="aLineId">Een van de regels van de lopende dienst</param>
        /// <param name="aNewType">De gewenste nieuwe dienst</param>
        /// <param name="aOwnerId">De eigenaar van de nieuwe dienst</param>
        /// <param name="aLastDayOld">De laatste dag van het oude lidmaatschap</param>
        /// <param name="aBeforeContractEnd">Stoppen vóór de vroegste einddatum toestaan</param>
        /// <param name="aOverrideReason">Reden om zonder handtekening te stoppen</param>
        /// <param name="aPayMethodId">De betaalwijze - anders die van het voorstel, of die van de lopende periode</param>
        /// <param name="aNote">Bij de nieuwe dienst</param>
        /// <param name="aCheckOnly">Proefrit: een overzicht zonder iets te veranderen</param>
        public MembershipSwitchResult Switch(Member aMember, int aLineId, Subscription aNewType, int aOwnerId, DateTime aLastDayOld, bool aBeforeContractEnd, string aOverrideReason, int? aPayMethodId, string aNote, string aCreatedBy, bool aCheckOnly)
        {
            MembershipSwitchResult lResult = new MembershipSwitchResult();

            MembershipRun lRun = Runs(aMember).FirstOrDefault(r => r.Lines.Any(l => l.Id == aLineId));

            if (lRun == null)
            {
                return lResult.Refuse("That line is not a running or coming membership of this member.");
            }

            lResult.Run = lRun;

            if (aNewType.Id == lRun.SubscriptionId)
            {
                return lResult.Refuse("The member already has '" + lRun.Name + "'; choose another membership type.");
            }

            if (aNewType.SubscriptionType != SubType.Subscription)
            {
                return lResult.Refuse("'" + aNewType.Description + "' is not a membership (a turn card or a cost is added, not switched to).");
            }

            DateTime lLastDay = aLastDayOld.Date;

            if (lLastDay < lRun.Current.BeginDate.Date)
            {
                return lResult.Refuse(string.Format("The switch date is before the start of the current period ({0:yyyy-MM-dd}).", lRun.Current.BeginDate));
            }

            MemberSubscription lCoveringPeriod = lRun.Lines.FirstOrDefault(l =>
                l.BeginDate.Date <= lLastDay && l.EndDate.HasValue && l.EndDate.Value.Date >= lLastDay);

            if (lCoveringPeriod != null)
            {
                lLastDay = lCoveringPeriod.EndDate.Value.Date;
            }

            // A run that does not prolong ends at the end date of its last line; a prolonging one
            // ends at ProlongsUntil, or never when that is null.
            DateTime? lRunEnd = lRun.Prolongs ? lRun.ProlongsUntil : lRun.Last.EndDate;

            bool lStopNeeded = lRun.Prolongs
                ? (!lRunEnd.HasValue || lRunEnd.Value.Date > lLastDay)
                : false;

            // When no stop is needed, the old run ends on its own, so the new membership starts
            // the day after that end and not after the requested date.
            if (!lStopNeeded && lRunEnd.HasValue)
            {
                lLastDay = lRunEnd.Value.Date;
            }

            lResult.OldEndsOn = lLastDay;
            lResult.StopNeeded = lStopNeeded;

            if (lStopNeeded && lRun.EarliestMemberStop.HasValue
                && lLastDay < lRun.EarliestMemberStop.Value.Date
                && !aBeforeContractEnd)
            {
                lResult.EarliestWithoutOverride = lRun.EarliestMemberStop.Value.Date;

                return lResult.Refuse(string.Format(
                    "The member can only stop '{0}' from {1:yyyy-MM-dd} on (contract and paid periods). Switching earlier has to be asked for explicitly.", lRun.Name, lRun.EarliestMemberStop.Value));
            }

            MembershipSale lMembershipSale = new MembershipSale(ConnectedUser);
            // The proposal is made before anything changes, so a dry run and a blocked switch
            // leave the member untouched.
            MembershipProposal lProposal = lMembershipSale.Propose(aMember, aNewType, aOwnerId, lLastDay.AddDays(1));
            lResult.Proposal = lProposal;

            if (lProposal.Blockers.Count > 0)
            {
                return lResult.Refuse("'" + aNewType.Description + "' cannot be added: " + string.Join(" ", lProposal.Blockers));
            }

            if (aCheckOnly)
            {
                return lResult;
            }

            // Eerst de oude dienst stoppen
            if (lStopNeeded)
            {
                // This Stop call runs its own checks again and may refuse, for example when a
                // signature is missing, before anything is added.
                MembershipStopResult lStopped = Stop(aMember, aLineId, lLastDay, aOverrideReason, aBeforeContractEnd, aCreatedBy);

                if (lStopped.Refusal != null)
                {
                    lResult.SignatureMissing = lStopped.SignatureMissing;

                    return lResult.Refuse(lStopped.Refusal);
                }

                lResult.Stopped = lStopped;

                // Eindigt de oude dienst op een andere dag, dan begint de nieuwe de dag daarna
                if (lStopped.EndsOn.HasValue && lStopped.EndsOn.Value.Date != lLastDay)
                {
                    lResult.OldEndsOn = lStopped.EndsOn.Value.Date;

                    lProposal = lMembershipSale.Propose(aMember, aNewType, aOwnerId, lStopped.EndsOn.Value.Date.AddDays(1));
                    lResult.Proposal = lProposal;
                }
            }

            // The payment method comes from the caller first, then the proposal, then the current
            // period.
            int lPayMethodId = aPayMethodId ?? lProposal.DefaultPayMethodId ?? lRun.Current.PayMethodId;

            // The new proposal can pick up blockers too; these count as a failed add, so the stop
            // is undone below.
            ReturnModel lCreated = lProposal.Blockers.Count > 0
                ? new ReturnModel { ReturnCode = ReturnCodes.Error, Message = string.Join(" ", lProposal.Blockers) }
                : lMembershipSale.Add(aMember, lProposal, lPayMethodId, false, aNote ?? string.Empty, string.Empty, aCreatedBy);

            if (lCreated.ReturnCode != ReturnCodes.Success)
            {
                // De nieuwe dienst kon niet worden toegevoegd: het stoppen ongedaan maken
                if (lStopNeeded)
                {
                    // Undoing the stop clears the auto end date and cancels the open request.
                    // Lines already deleted by Stop are not restored; StopUndone reports whether
                    // Resume succeeded.
                    lResult.StopUndone = Resume(aMember, aLineId, aCreatedBy, null).Refusal == null;
                }

                return lResult.Refuse("'" + aNewType.Description + "' was refused: "
                    + (string.IsNullOrEmpty(lCreated.Message) ? lCreated.ReturnCode.ToString() : lCreated.Message));
            }

            lResult.NewLine = new MemberSubscription(ConnectedUser, lCreated.IdCreated, aMember);

            return lResult;
        }
    }

    public class MembershipPriceResult
    {
        public string Refusal { get; set; }
        public MembershipRun Run { get; set; }
        public decimal NewAmount { get; set; }
        public DateTime From { get; set; }
        public List<(MemberSubscription Line, decimal OldAmount)> Changed { get; } = new List<(MemberSubscription, decimal)>();
        public List<MemberSubscription> AlreadyAtPrice { get; } = new List<MemberSubscription>();
        public List<(MemberSubscription Line, string Reason)> Skipped { get; } = new List<(MemberSubscription, string)>();
        public bool StaysAfterProlongation { get; set; }

        public MembershipPriceResult Refuse(string aMessage)
        {
            Refusal = aMessage;

            return this;
        }
    }

    public class MembershipSwitchResult
    {
        public string Refusal { get; set; }

        public MembershipRun Run { get; set; }
        public DateTime? OldEndsOn { get; set; }

        /// <summary>De oude dienst moet gestopt worden</summary>
        public bool StopNeeded { get; set; }

        /// <summary>De vroegste einddatum zonder expliciete toestemming</summary>
        public DateTime? EarliestWithoutOverride { get; set; }

        /// <summary>Het stoppen wacht op de handtekening van het lid</summary>
        public bool SignatureMissing { get; set; }

        public MembershipStopResult Stopped { get; set; }
        public MembershipProposal Proposal { get; set; }
        public MemberSubscription NewLine { get; set; }
        public bool StopUndone { get; set; }

        public MembershipSwitchResult Refuse(string aMessage)
        {
            Refusal = aMessage;

            return this;
        }
    }

    /// <summary>
    /// Alle perioden van één dienst van een lid, in volgorde.
    /// </summary>
    public class MembershipRun
    {
        public int SubscriptionId { get; set; }
        public string Name { get; set; } = string.Empty;
        public bool IsCost { get; set; }

        /// <summary>De lopende periode</summary>
        public MemberSubscription Current { get; set; }

        /// <summary>De laatste periode</summary>
        public MemberSubscription Last { get; set; }

        public List<MemberSubscription> Lines { get; set; } = new List<MemberSubscription>();

        public bool Prolongs { get; set; }

        /// <summary>De datum tot wanneer de dienst nog prolongeert</summary>
        public DateTime? ProlongsUntil { get; set; }

        /// <summary>De vroegste einddatum die het lid zelf kan kiezen</summary>
        public DateTime? EarliestMemberStop { get; set; }

        /// <summary>Stoppen vraagt een handtekening van het lid</summary>
        public bool NeedsSignature { get; set; }

        /// <summary>De open stopaanvraag, indien er een is</summary>
        public MembershipStopRequest OpenStopRequest { get; set; }
    }
}
