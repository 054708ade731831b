/*
 * Checks a member and the people listed on their card in at the desk in one pass. Run gathers the
 * party and builds a choice list per person with Options. It then marks prepaid guests, adds group
 * bookings and an access rule, and either opens CheckinFlowWindow or goes on directly. After the
 * mandatory-email step, DoCheckin runs once per included person and the results are folded into
 * one toast. The CheckinPersonVm list, with the host inserted at index 0, is the shared state:
 * selections made on it before and in the dialog decide what DoCheckin does.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Drabezo.TorveNo.BusinessLayer;
using Drabezo.TorveNo.BusinessLayer.Integrations.Unitouch;

namespace Club_Desk
{
    public static class CheckinFlow
    {
        // ---- Entry points -------------------------------------------------

        // Run checkin for a member given from anywhere in Club Desk (a search
        // result, a reservation card, ...). Builds the member data for the
        // member and for each member listed on their card, so the host takes
        // them along and checks all of them in at once. Opens the screen when
        // there is a real choice; confirms straight away otherwise.
        public static bool Run(Window owner, ConnectedUser cu, Member host, CheckinVm row, Action<string> toast)
        {
            // Discards the checked-in count; the return value alone says whether a non-guest
            // person got in.
            return Run(owner, cu, host, row, toast, out _);
        }

        public static bool Run(Window owner, ConnectedUser cu, Member host, CheckinVm row, Action<string> toast,
            out int aPersonsCheckedIn)
        {
            // Treats the call as not coming from a scan, so the scan shortcut further down never
            // applies.
            return Run(owner, cu, host, row, toast, out aPersonsCheckedIn, false);
        }

        public static bool Run(Window owner, ConnectedUser cu, Member host, CheckinVm row, Action<string> toast,
            out int aPersonsCheckedIn, bool aFromScan)
        {
            DebugLog.Method("member " + row?.MemberId, "Run");
            // Set before the early returns so every exit path hands the caller a count of zero.
            aPersonsCheckedIn = 0;
            if (cu == null || host == null || row == null)
                return false;
            if (EidPresentWindow.Blocks(owner, T.Get("LBLCHECKIN")))
                return false;   // card signing in progress (PIN / wrong-card)
            bool useLinked = false;
            try
            {
                // Any failure reading the parameter leaves linked-card mode off.
                useLinked = cu.GetParameterValue("checkin_use_linked_member_card", 0) == "1";
            }
            catch { }
            var persons = new List<CheckinPersonVm>();
            var linked = new List<Member>();
            // Starts with the host; each resolved card member is appended, including linked and
            // already-present ones, so the access check and group places see the whole party.
            var partyIds = new List<int> { host.MemberId };
            int guestsInside = 0;
            // Loaded once and reused both for the host's busy state and for each guest below.
            var present = PosCheckinsLoader.PresentPersonIds(cu);
            bool hostBusy = present.Contains(host.MemberId);
            try
            {
                // Chips without a child member are dropped and duplicates collapse, so each listed
                // member is considered once.
                foreach (var ch in PosCheckinsLoader.LoadMemberChips(cu, row.MemberId)
                             .Where(c => c.ChildMemberId > 0)
                             .Select(c => c.ChildMemberId).Distinct())
                {
                    try
                    {
                        // The id is only added to the party after the member loads; a failing load
                        // leaves it out of partyIds as well as the list.
                        var guest = new Member(cu, ch, false, 0);
                        partyIds.Add(ch);
                        // In linked mode nobody becomes a separate row, and present linked members
                        // are not counted in guestsInside.
                        if (useLinked)
                        {
                            // Their cards are offered on the host's row instead.
                            linked.Add(guest);
                            continue;
                        }
                        // Already in the building (earlier checkin today): skip
                        // and count.
                        if (present.Contains(ch) || guest.IsCheckedIn)
                        {
                            // The count feeds MarkGuestsOnBookedPlaces, where each guest already
                            // inside uses up one of the host's booked places.
                            guestsInside++;
                            continue;
                        }
                        var gp = new CheckinPersonVm
                        {
                            Member = guest, Name = guest.FullName, Num = "#" + guest.MemberId,
                            IsGuest = true,
                            Options = Options(cu, guest, host, true)
                        };
                        persons.Add(gp);
                    }
                    catch
                    {
                        // A listed "#<n>" that does not resolve to a member is
                        // skipped.
                    }
                }
            }
            catch { }
            // The host goes to index 0 after the guests are gathered; later code reads persons[0]
            // as the host. Name and number come from the row, not the member object.
            persons.Insert(0, new CheckinPersonVm
            {
                Member = host, Name = row.Name, Num = row.Num,
                Options = Options(cu, host, host, false, linked)
            });
            // Runs before the default selection below, so a guest given "reserved" keeps it as the
            // pre-selected choice.
            MarkGuestsOnBookedPlaces(cu, host, persons, guestsInside);
            // A host who is already in the building gets "none" pre-selected.
            if (hostBusy)
            {
                // Options always ends with a "none" entry, so for the host this finds one and
                // overrides any earlier selection.
                var none = persons[0].Options.FirstOrDefault(o => o.Kind == "none");
                if (none != null)
                    foreach (var o in persons[0].Options)
                        o.Selected = o == none;
            }
            // The back-reference lets each option reach its row; a row with nothing selected falls
            // back to its first option, for example the earliest full subscription, else a punch
            // card, else the day pass, else "none".
            foreach (var person in persons)
            {
                foreach (var o in person.Options)
                    o.Person = person;
                if (person.Options.Count > 0 && !person.Options.Any(o => o.Selected))
                    person.Options[0].Selected = true;
            }
            // Access loaded once for the whole party.
            var access = CheckinAccessCheck.For(cu, host.MemberId, partyIds);
            if (access != null)
                AddGroupPlaces(cu, access, persons, partyIds);
            // A function rather than a value: each call recounts from the current Include flags
            // and choices, so the dialog and the later checks see the live state.
            Func<string> accessProblem = access == null ? null : AccessProblem(access, persons);
            // The dialog opens when there is a real choice and never
            // silently when there are not enough places.
            bool manyChoices = persons.Count > 1 || persons[0].Options.Count > 1
                || !string.IsNullOrEmpty(accessProblem?.Invoke());
            // Scan shortcut: a lone member whose pre-selected choice is a
            // subscription and who fits goes through without the list.
            if (manyChoices && aFromScan && persons.Count == 1)
            {
                // Only a pre-selected subscription or punch card of the member's own qualifies; a
                // day pass or "none" still shows the list.
                var sub = persons[0].Chosen?.Kind == "sub";
                if (sub && string.IsNullOrEmpty(accessProblem?.Invoke()))
                {
                    DebugLog.Info("scan: lid " + host.MemberId + " rechtstreeks op '" +
                                  persons[0].Chosen.Label + "'", "Checkin");
                    manyChoices = false;
                }
            }
            if (manyChoices)
            {
                var dlg = new CheckinFlowWindow(persons, accessProblem)
                {
                    Owner = owner
                };
                // Cancel or close returns before anything is changed, with the count still zero.
                if (dlg.ShowDialog() != true) return false;
                // Drops unticked rows; the access closure still holds the full list but filters on
                // Include itself, so both agree.
                persons = persons.Where(p => p.Include).ToList();
                // Back from the dialog with nobody in it: nothing is
                // checked in.
                if (persons.Count == 0)
                    return false;
            }
            // Checked again after the dialog, or for the first time when it was skipped, so no one
            // is checked in while the party lacks places.
            string denial = accessProblem?.Invoke();
            if (!string.IsNullOrEmpty(denial))
            {
                // The refusal is shown for the host only, even when guest choices caused the
                // shortfall.
                CustomerDisplay.ShowRefused(host);
                toast?.Invoke(denial);
                return false;
            }
            // Mandatory fields: confirm for everyone actually being checked
            // in, before any checkin is done.
            int mandClub = cu.CurrentClub?.Id ?? 0;
            // Every included person is confirmed first; one refusal aborts the whole party before
            // any checkin is written.
            foreach (var mp in persons)
                if (!MemberMandatoryFields.EnsureEmail(owner, cu, mandClub, mp.Member, mp.Name))
                    return false;
            int done = 0;
            bool holderDone = false;   // a non-guest person checked in
            string doneWho = null;
            var extraNotes = new List<string>();
            var reservationTickets = new List<Member>();
            // The host's party size is passed to every individual checkin, guests included.
            int dropSize = host.PartySize;
            foreach (var p in persons)
            {
                // Each person is handled on its own: a failure is toasted and the loop continues
                // with the next person.
                if (DoCheckin(cu, p, host, dropSize, out var drinkInfo, out var failure))
                {
                    done++;
                    doneWho = p.Name;
                    // Every successful person, guest or not, gets today's reservations added below
                    // when that feature is enabled.
                    reservationTickets.Add(p.Member);
                    if (!p.IsGuest)
                        holderDone = true;
                    if (!string.IsNullOrWhiteSpace(drinkInfo))
                        extraNotes.Add(p.Name + ": " + drinkInfo);
                }
                else if (!string.IsNullOrWhiteSpace(failure))
                    toast?.Invoke(failure);
            }
            // Reservations are added after all checkins, as one call on the host with the list of
            // successful members.
            if (reservationTickets.Count > 0 && PosActivitiesLoader.AddReservationsEnabled(cu))
                PosActivitiesLoader.AddTodaysReservations(cu, host, reservationTickets,
                    cu.CurrentEmployee?.FullName ?? string.Empty);
            if (done > 0)
            {
                // One confirmation for the whole party.
                string msg = done == 1
                    ? T.Get("msgCheckedInName", doneWho ?? row.Name)
                    : T.Get("msgCheckedInCount", done);
                if (extraNotes.Count > 0)
                    msg += " · " + string.Join(" · ", extraNotes);
                try
                {
                    // Free drinks are looked up for the host whenever anyone got in, even when the
                    // host did not; a failure only drops this part of the message.
                    var drinks = CheckinFreeDrink.For(cu, host.MemberId);
                    if (drinks != null && drinks.Remaining > 0)
                        msg += " · " + T.Get("msgFreeDrinkEntitled", drinks.Remaining, drinks.Item.Description);
                }
                catch { }
                toast?.Invoke(msg);
            }
            aPersonsCheckedIn = done;
            // Guests alone getting in returns false while the out count is still positive.
            return holderDone;
        }

        // Mark one guest per free booked place of the host (after the host
        // and the guests already inside) as reserved, and each guest with a
        // booking of their own, with a pre-selected "reserved" option.
        private static void MarkGuestsOnBookedPlaces(ConnectedUser cu, Member host, List<CheckinPersonVm> persons, int guestsInside)
        {
            try
            {
                // Example: the host booked 4 places and 1 guest is already inside, so 4 - 1 - 1 =
                // 2 extra places remain for guests without a booking. With no booking the value
                // goes negative and only self-booked guests are marked.
                int bookedExtra = host.PlacesPaidUponReservationNow() - 1 - guestsInside;
                // Places are handed out in list order, so the first unbooked guests take them and
                // later ones stay unmarked.
                foreach (var gp in persons.Where(x => x.IsGuest))
                {
                    // A guest with a booking of their own is marked without using one of the
                    // host's places.
                    bool booked = gp.Member.PlacesPaidUponReservationNow() > 0;
                    if (!booked && bookedExtra > 0)
                    {
                        booked = true;
                        bookedExtra--;
                    }
                    if (!booked)
                        continue;
                    // Clearing first keeps exactly one option selected once "reserved" is put in
                    // front.
                    foreach (var o in gp.Options)
                        o.Selected = false;
                    // "reserved" needs no place in the access count and checks in via access in
                    // DoCheckin.
                    gp.Options.Insert(0, new CheckinOptionVm
                    {
                        Kind = "reserved", Label = T.Get("lblReserved") + " · " + T.Get("lblAlreadyPaid"), Selected = true
                    });
                }
            }
            catch { }
        }

        // Group bookings the party can use, offered to the host as choices
        // of their own, just before "none".
        private static void AddGroupPlaces(ConnectedUser cu, CheckinAccessCheck access, List<CheckinPersonVm> persons, List<int> partyIds)
        {
            try
            {
                // Relies on the host being at index 0 of the list built in Run.
                var host = persons[0];
                // Only offered when the party would NOT get access otherwise.
                if (host.IsGuest || string.IsNullOrEmpty(AccessProblem(access, persons)()))
                    return;
                // When "none" is missing, group places are appended at the end instead.
                int none = host.Options.FindIndex(o => o.Kind == "none");   // "Zonder abonnement"
                if (none < 0)
                    none = host.Options.Count;
                // The index increments after each insert, so the group places keep their returned
                // order, all placed directly before "none".
                foreach (var g in CheckinAccessCheck.GroupPlacesNow(cu, partyIds))
                    host.Options.Insert(none++, new CheckinOptionVm
                    {
                        Kind = "groupplace", GroupPlace = g, Person = host,
                        Label = "Groep van " + g.HolderName + " · " + g.Start.ToString("H:mm") +
                                " (" + g.Free + " van " + g.Places + " vrij)"
                    });
            }
            catch (Exception ex) { DebugLog.Warn("groepsboekingen lezen mislukt: " + ex.Message, "Checkin"); }
        }

        // The access rule presented to the dialog: a message while the
        // included persons need more places than are available, else null.
        private static Func<string> AccessProblem(CheckinAccessCheck access, List<CheckinPersonVm> persons)
        {
            // Caches the booked-place lookup per member id for the life of the closure, so
            // repeated evaluations from the dialog call PlacesPaidUponReservationNow at most once
            // per member.
            var bookedNow = new Dictionary<int, bool>();
            bool PlacesFree(Member m)
            {
                if (!bookedNow.TryGetValue(m.MemberId, out var v))
                    bookedNow[m.MemberId] = v = m.PlacesPaidUponReservationNow() > 0;
                return v;
            }
            // Whether the person's choice needs a place of its own.
            bool MustVisit(CheckinPersonVm p)
            {
                // A person with no chosen option never claims a place.
                var opt = p.Chosen;
                if (opt == null)
                    return false;
                switch (opt.Kind)
                {
                    // These kinds always need a place of their own.
                    case "daypass":
                    case "hostpunch":
                    case "groupplace":
                        return true;
                    case "sub":
                    case "linkedcard":
                        break;
                    default:
                        // "none", "reserved" and any other kind are counted as needing no place of
                        // their own.
                        return false;
                }
                // For sub and linkedcard: a guest, a missing card, or any card that is not
                // visit-limited needs a place.
                if (p.IsGuest || opt.Card == null ||
                    opt.Card.SubscriptionType != SubType.VisitsLimited)
                    return true;
                var calcType = opt.Card.Subscription?.TurncardType;
                // A visit-limited card counts as needing a place unless its turn card type is
                // Reservations.
                if (calcType != TurnCardType.Reservations)
                    return true;
                // A shared punch card on a member who already booked a place
                // uses that place.
                return !PlacesFree(opt.LinkedMember ?? p.Member);
            }
            return () =>
            {
                try
                {
                    // Only ticked rows with a member take part, so unticking a guest in the dialog
                    // can clear the shortfall.
                    var members = persons
                        .Where(p => p.Include && p.Member != null)
                        .ToList();
                    var mustVisitIds = members
                        .Where(MustVisit)
                        .Select(p => p.Member.MemberId)
                        .ToList();
                    // Except also removes duplicate ids, so each remaining member is passed once
                    // as "other".
                    var otherIds = members
                        .Select(p => p.Member.MemberId)
                        .Except(mustVisitIds)
                        .ToList();
                    int shortfall = access.Shortfall(otherIds, mustVisitIds);
                    if (shortfall <= 0)
                        return null;
                    // The first figure is the total needed: with 2 available and a shortfall of 1,
                    // the message reports 3 needed, 2 available, 1 short.
                    return T.Get("msgCheckInAccessShort", shortfall + access.Available,
                        access.Available.ToString(), shortfall.ToString());
                }
                catch (Exception ex)
                {
                    DebugLog.Warn("toegangen tellen mislukt: " + ex.Message, "Checkin");
                    // A counting failure reports no problem, so it never blocks the checkin.
                    return null;
                }
            };
        }

        // Current subscriptions and punch cards with visits left, the host's
        // shared punch card for a guest, the linked members' cards, the day
        // pass product of this club and "none".
        private static List<CheckinOptionVm> Options(ConnectedUser cu, Member p, Member host, bool isGuest, List<Member> linkedMembers = null)
        {
            var opts = new List<CheckinOptionVm>();
            var today = DateTime.Today;
            try
            {
                // Full subscriptions come before punch cards, each group ordered from the earliest
                // begin date.
                foreach (var c in CurrentSubs(p, today).OrderBy(m => m.SubscriptionType == SubType.Subscription ? 0 : 1).ThenBy(m => m.BeginDate))
                {
                    var label = c.Subscription?.Description ?? "Abonnement";
                    if (c.SubscriptionType == SubType.VisitsLimited)
                    {
                        // Punch cards without visits left are not offered; a missing count counts
                        // as zero.
                        int left = c.MaxVisitsLeft ?? 0;
                        if (left > 0)
                            opts.Add(new CheckinOptionVm { Kind = "sub", SubId = c.SubscriptionId, PunchCard = c, Card = c, Label = label + " (" + left + " over)" });
                    }
                    else if (c.SubscriptionType == SubType.Subscription)
                    {
                        // A full subscription has no PunchCard, so no visit is subtracted for it.
                        opts.Add(new CheckinOptionVm { Kind = "sub", SubId = c.SubscriptionId, Card = c, Label = label });
                    }
                }
            }
            catch { }
            // A guest can also use the host's punch card.
            if (isGuest)
            {
                try
                {
                    // Only the host's earliest-begun punch card with visits left is offered, not
                    // every card.
                    var hostCard = CurrentSubs(host, today)
                        .Where(m => m.SubscriptionType == SubType.VisitsLimited && (m.MaxVisitsLeft ?? 0) > 0)
                        .OrderBy(m => m.BeginDate).FirstOrDefault();
                    if (hostCard != null)
                    {
                        // The first word of the first name, else of the full name, else the
                        // literal "host", goes in the label.
                        var firstName = (host.Firstname ?? host.FullName ?? "host").Split(' ')[0];
                        opts.Add(new CheckinOptionVm
                        {
                            Kind = "hostpunch", HostCard = hostCard,
                            Label = "Beurtenkaart van " + firstName + " (" + (hostCard.MaxVisitsLeft ?? 0) + " over)"
                        });
                    }
                }
                catch { }
            }
            // The cards of each linked member listed on the scanned card.
            if (linkedMembers != null)
            {
                foreach (var g in linkedMembers)
                {
                    try
                    {
                        // An empty name gives an empty first word, so the label then ends in " van
                        // ".
                        var gfirst = (g.Firstname ?? g.FullName ?? string.Empty).Split(' ')[0];
                        foreach (var c in CurrentSubs(g, today).OrderBy(m => m.SubscriptionType == SubType.Subscription ? 0 : 1).ThenBy(m => m.BeginDate))
                        {
                            var label = c.Subscription?.Description ?? "Abonnement";
                            if (c.SubscriptionType == SubType.VisitsLimited)
                            {
                                int left = c.MaxVisitsLeft ?? 0;
                                if (left <= 0) continue;
                                label = label + " (" + left + " over)";
                            }
                            else if (c.SubscriptionType != SubType.Subscription)
                                continue;
                            // Carries the linked member so DoCheckin can book the checkin on that
                            // member's card.
                            opts.Add(new CheckinOptionVm { Kind = "linkedcard", SubId = c.SubscriptionId, Card = c, LinkedMember = g, Label = label + " van " + gfirst });
                        }
                    }
                    catch { }
                }
            }
            // A day pass can be sold from the same prompt.
            try
            {
                // Offered only when the parameter parses to a positive id that exists among the
                // POS items.
                if (int.TryParse(cu.GetParameterValue("clubdesk_daypass_item_id", 0), out var ticketItemId) &&
                    ticketItemId > 0)
                {
                    var ticket = cu.PosItems?.FindById(ticketItemId);
                    if (ticket != null)
                        opts.Add(new CheckinOptionVm { Kind = "daypass", DayPassItem = ticket, Label = "Dagpas · " + Currency.Fmt(ticket.TotalCost) });
                }
            }
            catch { }
            // Added outside any try block, so every list ends with "none" and is never empty.
            opts.Add(new CheckinOptionVm { Kind = "none", Label = "Zonder abonnement" });
            return opts;
        }

        // Subscriptions that have begun and have not ended on the given day.
        private static IEnumerable<MemberSubscription> CurrentSubs(Member m, DateTime today)
        {
            // A member without a subscription list gives an empty sequence; null entries are
            // skipped.
            return (m.Subscriptions?.Items ?? new List<MemberSubscription>())
                .Where(ms => ms != null
                    && ms.BeginDate.Date <= today
                    && (!ms.EndDate.HasValue || ms.EndDate.Value.Date >= today));
        }

        // Checks one person in with their chosen option. A guest is checked
        // in on the host; info gets any message for the toast, err the reason
        // of a failure.
        private static bool DoCheckin(ConnectedUser cu, CheckinPersonVm p, Member host, int party, out string info, out string err)
        {
            info = null;
            err = null;
            var opt = p.Chosen;
            int hostId = host.MemberId;
            string employee = cu.CurrentEmployee?.FullName ?? string.Empty;
            // Falls back to point 3 when no client setting is present.
            int checkInPointId = ((App)Application.Current).ClientSettings?.ClubDeskCheckInPointId ?? 3;
            try
            {
                // A blocked member is refused before any visit is subtracted or any item is added.
                if (p.Member.Blocked)
                {
                    if (!p.IsGuest)
                        CustomerDisplay.ShowRefused(p.Member);
                    string reason = p.Member.BlockMessage;
                    err = string.IsNullOrWhiteSpace(reason) ? p.Name + " is geblokkeerd" : p.Name + ": " + reason;
                    return false;
                }
                // A guest is checked in on the host, so a blocked host refuses the guest too.
                if (p.IsGuest && host.Blocked)
                {
                    string hostName = string.IsNullOrWhiteSpace(host.FullName) ? "de hoofdboeker" : host.FullName;
                    string reason = host.BlockMessage;
                    err = p.Name + ": " + hostName + " is geblokkeerd" +
                          (string.IsNullOrWhiteSpace(reason) ? string.Empty : " (" + reason + ")");
                    return false;
                }
                if (opt != null && opt.Kind == "hostpunch" && opt.HostCard != null)
                {
                    // The host's card loses one visit before the checkin itself; if that
                    // subtraction fails, the guest is not checked in.
                    if (!opt.HostCard.SubstractVisits(1, true, employee))
                    {
                        err = T.Get("msgNoTurnsLeftSharedCard", p.Name);
                        return false;
                    }
                }
                else if (opt != null && opt.Kind == "daypass" && opt.DayPassItem != null)
                {
                    // The day pass goes on the counter table for payment.
                    var item = opt.DayPassItem;
                    int clubId = cu.CurrentClub?.Id ?? 0;
                    // Table 1 is created when it is not found, and reactivated before saving when
                    // it is inactive.
                    var table = cu.PosTables?.FindById(1) ?? new PosTable(cu, 1);
                    table.AddItem(item.Id, item.Description, 1, item.TotalCost, hostId, employee, item.Vat1, item.RevenueId,
                        string.Empty, string.Empty, clubId, null, 0, string.Empty, null, null, null, null, null, null);
                    if (!table.Active)
                        table.Active = true;
                    table.Update();
                    table.RefreshItems();
                    try
                    {
                        // A failing promo push does not undo the day pass or stop the checkin.
                        UnitouchService.QueuePromoPush(cu, hostId, item.Id, 1);
                    }
                    catch { }
                }
                bool asGuest = p.IsGuest;
                // A guest's checkin is written on the host's record, with the guest's id passed
                // separately.
                var checkInMember = asGuest ? host : p.Member;
                int? guestId = asGuest ? p.Member.MemberId : (int?)null;
                // A guest using their own punch card loses one visit before the checkin; a full
                // subscription has no PunchCard and skips this.
                if (asGuest && opt != null && opt.Kind == "sub" && opt.PunchCard != null &&
                    !opt.PunchCard.SubstractVisits(1, true, employee))
                {
                    err = T.Get("msgNoTurnsLeftOwnCard", p.Name);
                    return false;
                }
                // A guest's own subscription id is never passed on; only a non-guest "sub" books
                // on a subscription.
                int subId = !asGuest && opt != null && opt.Kind == "sub" ? opt.SubId : 0;
                int? subOwnerId = null;
                if (!asGuest && opt != null && opt.Kind == "linkedcard" && opt.LinkedMember != null)
                {
                    subId = opt.SubId;
                    subOwnerId = opt.LinkedMember.MemberId;
                }
                int? reservationId = null;
                if (!asGuest && opt != null && opt.Kind == "groupplace" && opt.GroupPlace != null)
                {
                    // Re-checked at this moment, because other members may have filled the group's
                    // places since the list was built.
                    if (CheckinAccessCheck.GroupPlacesNow(cu, new[] { p.Member.MemberId }, opt.GroupPlace.HolderMemberId).Count == 0)
                    {
                        err = p.Name + ": de groep van " + opt.GroupPlace.HolderName + " heeft geen vrije plaats meer";
                        return false;
                    }
                    reservationId = opt.GroupPlace.ReservationId;
                }
                // Guests and every non-guest choice other than sub and linkedcard (none, day pass,
                // group place, reserved) check in via access; a null choice does not.
                bool viaAccess = asGuest || opt != null && opt.Kind != "sub" && opt.Kind != "linkedcard";
                int ownerClubId = cu.CurrentClub?.Id ?? 0;
                if (ownerClubId > 0)
                    checkInMember.CheckInOwnerId = ownerClubId;
                checkInMember.SubscriptionOwnerMemberId = subOwnerId;
                checkInMember.CheckInOnReservationId = reservationId;
                CheckInResultType result;
                try
                {
                    result = checkInMember.CheckIn(checkInPointId, subId, null, employee, party, guestId, viaAccess);
                }
                finally
                {
                    // Cleared even when CheckIn throws; the host object serves every guest's
                    // checkin, so these values must not carry over to the next person.
                    checkInMember.SubscriptionOwnerMemberId = null;
                    checkInMember.CheckInOnReservationId = null;
                }
                // The guest's last visit is stamped whenever the host checkin was not blocked; a
                // failure here is ignored.
                if (asGuest && result != CheckInResultType.Blocked)
                {
                    try { p.Member.StampLastVisit(); } catch { }
                }
                if (!asGuest)
                    CustomerDisplay.ShowMember(checkInMember);
                if (result == CheckInResultType.Blocked)
                {
                    string message = checkInMember.CheckInMessage;
                    err = string.IsNullOrWhiteSpace(message) ? p.Name + " is geblokkeerd" : p.Name + ": " + message;
                    return false;
                }
                // Any result other than Blocked counts as a success; its message is passed on as
                // info when the result is not Success or the checkin went via access.
                if (result != CheckInResultType.Success || checkInMember.CheckInViaAccess)
                {
                    if (!string.IsNullOrWhiteSpace(checkInMember.CheckInMessage))
                        info = checkInMember.CheckInMessage;
                }
                try
                {
                    // Ticket printing comes after the checkin is written, so a print failure only
                    // logs a warning and the person still counts as checked in.
                    PosReservationTickets.PrintForCheckIn(cu, p.Member, out var ticketInfo);
                    if (!string.IsNullOrWhiteSpace(ticketInfo))
                        info = string.IsNullOrWhiteSpace(info) ? ticketInfo : info + " · " + ticketInfo;
                }
                catch (Exception ex)
                {
                    DebugLog.Warn("reservatietickets printen mislukt: " + ex.Message, "Checkin");
                }
                return true;
            }
            catch (Exception ex)
            {
                // Any other exception becomes a per-person failure with its message, and Run
                // continues with the next person.
                err = T.Get("msgCheckInFailedName", p.Name, ex.Message);
                return false;
            }
        }
    }
}
